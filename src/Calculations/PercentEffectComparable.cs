namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	/// <summary>
	/// Percent effect comparison based on the percent effect value.
	/// </summary>

	public class PercentEffectComparable : DataPointComparable
	{
		#region Constructors

		/// <summary>
		///	Constructor to initialize DataPointComparable.
		/// </summary>
		/// <param name="point">DataPoint object to act as a Comparable object.</param>
		public PercentEffectComparable(DataPoint point)
			: base(point)
		{
		}

		#endregion

		#region Properties
		
		/// <summary>
		/// Get the value of a percent effect comparison.
		/// </summary>
		public override double Value
		{
			// Comparisons and sorting use PercentEffect, which may be NaN for points that were
			// never calculated.
			get { return m_point.PercentEffect; }
		}

		#endregion
	}
}
