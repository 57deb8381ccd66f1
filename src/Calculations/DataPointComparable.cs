/*
 * Wraps a DataPoint so lists of them can be sorted by a Value each subclass supplies. The
 * constructor rejects null points, and CompareTo reads the other object as PercentEffectComparable
 * and compares the two Values with double.CompareTo.
 */
using System;
using GARDETRA.MicrotoxOmni.Core.Calculations;

namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	/// <summary>
	/// Summary description for DataPointComparable.
	/// </summary>
	public abstract class DataPointComparable : IComparable
	{
		protected DataPoint m_point;
		public abstract double Value 
		{
			get;
		}
		
		public DataPointComparable(DataPoint point)
		{
			if(point == null) { throw new ArgumentNullException(); }
			m_point = point;
		}
		
		public DataPoint Point
		{
			get { return m_point; }
		}
		
		public int CompareTo(object obj)
		{
			PercentEffectComparable comparable = obj as PercentEffectComparable;
			if(obj == null) { throw new ArgumentException(); }
			return this.Value.CompareTo(comparable.Value);
		}
	} // end class DataPointComparable
} // end namespace GARDETRA.MicrotoxOmni.Core.Calculations
