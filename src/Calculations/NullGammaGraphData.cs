namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	/// <summary>
	/// Null gamma graph data for various bioassay calculated test results.
	/// </summary>

	public class NullGammaGraphData : GammaGraphData
	{
		#region Constructors

		/// <summary>
		///	Constructor to initialize a NullGammaGraphData class.
		/// </summary>
		public NullGammaGraphData()
		{
		}

		#endregion
	

		#region Methods

		/// <summary>
		/// override plotting point
		/// </summary>
		protected override bool PlotPoint(DataPoint point)
		{
			// No gamma points are plotted for the null variant.
			return false;
		}
		#endregion
	}
}
