namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	/// <summary>
	///	Create the simple Concentration versus the 15 minute percent effect reading xy map.
	/// </summary>

	public class ScreeningGraphData : ComparisonGraphData
	{
		#region Constructors
	
		/// <summary>
		///	Constructor to initialize a class.
		/// </summary>
		public ScreeningGraphData()
		{
		}
		#endregion
	
		#region Methods
	
		// Include all points
		protected override bool PlotPoint(DataPoint point) 
		{
			// Every point is plotted, including invalid and deleted ones.
			return true;
		}
	
		#endregion
	}
}
