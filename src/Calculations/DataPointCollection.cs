/*
 * Typed list of DataPoint objects built on CollectionBase. Copying, AddRange and
 * FindCalculationPoints add references, so every collection shares the same DataPoint objects and
 * a flag changed through one is seen through all. Remove ignores null.
 */
using System;
using System.Collections;

namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	public class DataPointCollection : CollectionBase
	{
		#region Constructors
		public DataPointCollection()
		{
		}
			
		/// <summary>
		/// Shares the source's points rather than cloning them.
		/// </summary>
		public DataPointCollection(DataPointCollection source)
		{
			foreach(DataPoint point in source)
			{
				List.Add(point);
			}		
		}
		#endregion
			
		#region Collection Methods
		//# Collection Getter/Setter
		public DataPoint this[int iIndex]
		{
			get{ return (DataPoint)List[iIndex]; }
			set{ List[iIndex] = value; }
		}
			
		public int Add(DataPoint item)
		{
			return List.Add(item);
		}
			
		public void Remove(DataPoint item)
		{
			if(item != null)
			{
				List.Remove(item);
			}
		}
			
		public bool Contains(DataPoint item)
		{
			return List.Contains(item);
		}
			
		public int IndexOf(DataPoint item)
		{
			return List.IndexOf(item);
		}
			
		public void Insert(int iIndex, DataPoint item)
		{
			List.Insert(iIndex, item);
		}
			
		public void AddRange(DataPointCollection source)
		{
			foreach(DataPoint point in source)
			{
				List.Add(point);
			}
		}
		
		/// <summary>
		/// Returns a new collection of the valid, non-deleted points in their original order; the
		/// result is empty when none qualify.
		/// </summary>
		public DataPointCollection FindCalculationPoints()
		{
			DataPointCollection calcPoints = new DataPointCollection();
			foreach(DataPoint point in this)
			{
				if(!point.Invalid && !point.Deleted)
				{
					calcPoints.Add(point);
				}
			}
			return calcPoints;
		}
		#endregion
	} // end class DataPointCollection 
} // end namespace GARDETRA.MicrotoxOmni.Core.Calculations
