namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	/// <summary>
	/// Null percent effect graph data for various bioassay calculated test results.
	/// </summary>

	public class NullPercentEffectGraphData : PercentEffectGraphData
	{
		#region Constructors

		/// <summary>
		///	Constructor to initialize a NullPercentEffectGraphData class.
		/// </summary>
		public NullPercentEffectGraphData()
		{
		}

		#endregion
	

		#region Methods

		/// <summary>
		/// override plotting point
		/// </summary>
		protected override bool PlotPoint(DataPoint point)
		{
			// No percent-effect points are plotted for the null variant.
			return false;
		}
		#endregion
	}
}
