/*
 * Comparison graph data that plots only points whose percent effect lies between zero and
 * PercentEffectMax, both ends included.
 */
using GARDETRA.MicrotoxOmni.Core.Resources;
using C1.Win.C1Chart;

namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	/// <summary>
	/// Summary description for WMPGraphData.
	/// </summary>
	public class WMPGraphData : ComparisonGraphData
	{
		public WMPGraphData()
		{
		}

		protected override bool PlotPoint(DataPoint point)
		{
			return (point.PercentEffect >= 0) && (point.PercentEffect <= PercentEffectMax);
		}
	}
}
