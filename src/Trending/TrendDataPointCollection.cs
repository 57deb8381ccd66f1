/*
 * Typed list of trend data points that can be copied, appended to and sorted by monitor value.
 * First and Last give the two ends of the current order.
 */
using System;
using System.Collections;
using System.Diagnostics;

namespace GARDETRA.MicrotoxOmni.Core.Trending
{
	public class TrendDataPointCollection : CollectionBase
	{
		public TrendDataPointCollection()
		{
		}
		public TrendDataPointCollection(TrendDataPointCollection source)
		{
			foreach (TrendDataPoint point in source)
			{
				List.Add(point);
			}
		}
		public TrendDataPoint this[int iIndex]
		{
			get { return (TrendDataPoint) List[iIndex]; }
			set { List[iIndex] = value; }
		}
		public int Add(TrendDataPoint item)
		{
			return List.Add(item);
		}
		public void Remove(TrendDataPoint item)
		{
			if (item != null)
			{
				List.Remove(item);
			}
		}
		public bool Contains(TrendDataPoint item)
		{
			return List.Contains(item);
		}
		public int IndexOf(TrendDataPoint item)
		{
			return List.IndexOf(item);
		}
		public void Insert(int iIndex, TrendDataPoint item)
		{
			List.Insert(iIndex, item);
		}
		public void AddRange(TrendDataPointCollection source)
		{
			foreach (TrendDataPoint point in source)
			{
				List.Add(point);
			}
		}
		public void Sort()
		{
			// ArrayList.Sort calls TrendDataPoint.CompareTo, so the list ends up in ascending
			// monitor value. Each point needs its monitor field set, and for most fields Calculate
			// run, or the sort fails.
			InnerList.Sort();
		}
		public TrendDataPoint First
		{
			get
			{
				// An empty collection gives null rather than throwing.
				if (Count > 0)
				{
					return this[0];
				}
				return null;
			}
		}
		public TrendDataPoint Last
		{
			get
			{
				if (Count > 0)
				{
					return this[Count - 1];
				}
				return null;
			}
		}

		/// <summary>
		/// Calls to this method are compiled only when DEBUG is defined.
		/// </summary>
		[Conditional("DEBUG")]
		public void Dump()
		{
			foreach (TrendDataPoint point in this)
			{
			}
		}
	}
}
