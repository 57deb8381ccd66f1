/*
 * Typed list of incubator slots kept in read order, built on CollectionBase so each entry is cast
 * to and from IncubatorSlot. A sequence can be copied from, or appended with, another sequence,
 * and slots are added in the source's order.
 */
using System;
using System.Collections;

namespace GARDETRA.MicrotoxOmni.Core.TestWell
{
	public class ReadSequence : CollectionBase
	{
		public ReadSequence()
		{
		}
		public ReadSequence(ReadSequence source)
		{
			foreach (IncubatorSlot slot in source)
			{
				List.Add(slot);
			}
		}

		public IncubatorSlot this[int iIndex]
		{
			get { return (IncubatorSlot) List[iIndex]; }
			set { List[iIndex] = value; }
		}
		public int Add(IncubatorSlot item)
		{
			return List.Add(item);
		}
		public void Remove(IncubatorSlot item)
		{
			// CollectionBase rejects null with ArgumentNullException, so this guard makes removing
			// null do nothing.
			if (item != null)
			{
				List.Remove(item);
			}
		}
		public bool Contains(IncubatorSlot item)
		{
			return List.Contains(item);
		}
		public int IndexOf(IncubatorSlot item)
		{
			return List.IndexOf(item);
		}
		public void Insert(int iIndex, IncubatorSlot item)
		{
			List.Insert(iIndex, item);
		}
		public void AddRange(ReadSequence source)
		{
			foreach (IncubatorSlot slot in source)
			{
				List.Add(slot);
			}
		}
	}
}
