/*
 * Typed list of read sequences, one ReadSequence per entry, built on CollectionBase with the same
 * add, remove, insert and copy operations as the slot list it holds.
 */
using System;
using System.Collections;

namespace GARDETRA.MicrotoxOmni.Core.TestWell
{
	public class ReadSequenceCollection: CollectionBase
	{
		public ReadSequenceCollection()
		{
		}
		/// <summary>
		/// Copies references only: the new collection holds the same ReadSequence objects, so a
		/// change to a sequence through either collection shows in both.
		/// </summary>
		public ReadSequenceCollection(ReadSequenceCollection source)
		{
			foreach (ReadSequence item in source)
			{
				List.Add(item);
			}
		}

		public ReadSequence this[int iIndex]
		{
			get { return (ReadSequence) List[iIndex]; }
			set { List[iIndex] = value; }
		}
		public int Add(ReadSequence item)
		{
			return List.Add(item);
		}
		public void Remove(ReadSequence item)
		{
			if (item != null)
			{
				List.Remove(item);
			}
		}
		public bool Contains(ReadSequence item)
		{
			return List.Contains(item);
		}
		public int IndexOf(ReadSequence item)
		{
			return List.IndexOf(item);
		}
		public void Insert(int iIndex, ReadSequence item)
		{
			List.Insert(iIndex, item);
		}
		public void AddRange(ReadSequenceCollection source)
		{
			foreach (ReadSequence item in source)
			{
				List.Add(item);
			}
		}
	}
}
