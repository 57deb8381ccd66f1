/*
 * Sizes the axes of a comparison chart. The x axis spans the Time1 sample points plus one spare
 * slot. The y axis covers every percent effect of each enabled period and is then snapped to the
 * fixed bands chosen by AdjYAxisRange.
 */
using GARDETRA.MicrotoxOmni.Core.Resources;

namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	public class ComparisonGraphData : PercentEffectGraphData
	{
		protected const int XAxisExtension = 1;

		public ComparisonGraphData()
		{
		}

		protected override void ScaleXAxis(out double xAxisMin, out double xAxisMax)
		{
			xAxisMin = 0.0;
			// This needs a Time1 regression to be stored; five sample points give an x range of 0
			// to 6.
			xAxisMax = m_regressionSet[(int)Reduction.TimePeriod.Time1].Reduction.SamplePoints.Count + XAxisExtension;
		}

		protected override void ScaleYAxis(out double yAxisMin, out double yAxisMax)
		{
			double	yMinVal = ((MicrotoxOmniSettings.Instance()).Calculations).DefaultECValue;
			double	yMaxVal = ((MicrotoxOmniSettings.Instance()).Calculations).DefaultECValue;
			yAxisMin = 0;
			yAxisMax = 0;

			for (int set = 0; set < (int)Reduction.TimePeriod.Count; set++)
			{
				if (m_timeEnableSet[set])
				{
					Regression regression = m_regressionSet[set];
					DataPointCollection sourcePoints = regression.Reduction.SamplePoints;

					// Unlike the base class, no point is skipped here for the gamma limit or the
					// -100 floor.
					foreach (DataPoint point in sourcePoints)
					{
						if (point.PercentEffect > yMaxVal)
						{
							yMaxVal = point.PercentEffect;
						}
						if (point.PercentEffect < yMinVal)
						{
							yMinVal = point.PercentEffect;
						}
					}
				}
			}
			
			AdjYAxisRange(yMinVal, yMaxVal, out yAxisMin, out yAxisMax);
		}
	}
}
