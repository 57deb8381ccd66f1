/*
 * Scales a percent-effect chart whose x axis is concentration and whose y axis is percent effect.
 * The x maximum comes from the largest counted concentration. That value is brought to a mantissa
 * above 1 and at most 10, then rounded up to 2.5, 5 or 10 times a power of ten. The y range starts
 * from the default EC value and snaps to fixed bands. Only points with a gamma at or under the
 * upper limit count for the axes and for plotting.
 */
using System;
using GARDETRA.MicrotoxOmni.Core.Resources;

namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	public class PercentEffectGraphData : GraphData
	{
		protected const double CalcEcMultiplier = 2.0;
		protected const double CalcEcDivider = 10.0;

		protected const double ScaleXUpLim = 1.0;
        protected const double ScaleXDownLim = 10.0;
        protected const double ScaleXFactor = 10.0;

        protected const double XMaxLim1 = 2.0;
        protected const double XMaxLim2 = 4.5;
        protected const double XMaxMultiplier1 = 2.5;
        protected const double XMaxMultiplier2 = 5.0;

		protected const double YMinLim1 = -15.0;
		protected const double YMinLim2 = -40.0;
		protected const double YMaxLim1 = 40.0;

		protected const double PercentEffectMax =  100.0;
		protected const double PercentEffectPosHalf = 50.0;
		protected const double PercentEffectNegQuarter = -25.0;
		protected const double PercentEffectNegHalf = -50.0;
		protected const double PercentEffectMin = -100.0;

		public PercentEffectGraphData()
		{
		}

		protected override void ScaleXAxis(out double xAxisMin, out double xAxisMax)
		{
			int	count = 0;
			double	maxVal = 1.0;
			xAxisMin = 0.0;
			xAxisMax = 0.0;

			for (int set = 0; set < (int)Reduction.TimePeriod.Count; set++)
			{
				if (m_timeEnableSet[set])
				{
					Regression regression = m_regressionSet[set];
					DataPointCollection sourcePoints = regression.Reduction.SamplePoints;

					if ((Reduction.TimePeriod)set == Reduction.TimePeriod.Time1)
					{
						// The Time1 pass resets the running maximum to 1. An EC concentration is
						// taken only from later periods, and only when it is less than twice the
						// current maximum.
						maxVal = 1.0;
					}
					else if (regression.EcConcentration > maxVal &&
						regression.EcConcentration < (maxVal * CalcEcMultiplier))
					{
						maxVal = regression.EcConcentration;
					}

					foreach (DataPoint point in sourcePoints)
					{
						if (point.Gamma <= regression.Reduction.GammaUpperLimit)
						{
							if (point.Concentration > maxVal)
							{
								maxVal = point.Concentration;
							}
						}
					}
				}
			}

			// The maximum never falls below 1, so the upward loop runs only for exactly 1.
			// Example: 37 is divided once to 3.7 with count 1 and gives 5 * 10 = 50; 1.0 becomes
			// 10 with count -1 and gives 10^0 = 1.
			if (maxVal != 0.0)
			{
				if (maxVal <= ScaleXUpLim)
				{
					do
					{
						maxVal *= ScaleXFactor;
						count--;
					}
					while (maxVal <= ScaleXUpLim);
				}
				else if (maxVal > ScaleXDownLim)
				{
					do
					{
						maxVal /= ScaleXFactor;
						count++;
					}
					while (maxVal > ScaleXDownLim);				
				}

				if (maxVal < XMaxLim1)
				{
					xAxisMax = XMaxMultiplier1 * Math.Pow(ScaleXFactor, count);
				}
				else if (maxVal < XMaxLim2)
				{
					xAxisMax = XMaxMultiplier2 * Math.Pow(ScaleXFactor, count);
				}
				else
				{
					xAxisMax = Math.Pow(ScaleXFactor, count + 1);
				}
			}
		}

		protected override void ScaleYAxis(out double yAxisMin, out double yAxisMax)
		{
			// Both bounds start at the default EC value, so the range always includes it.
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

					foreach (DataPoint point in sourcePoints)
					{
						// Points above the gamma limit or at the -100 effect floor are left out,
						// so they do not stretch the axis.
						if (point.Gamma <= regression.Reduction.GammaUpperLimit &&
							point.PercentEffect > PercentEffectMin)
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
			}
			
			AdjYAxisRange(yMinVal, yMaxVal, out yAxisMin, out yAxisMax);
		}

		protected override bool PlotPoint(DataPoint point)
		{
			Regression regression = m_regressionSet[(int)Reduction.TimePeriod.Time1];

			// Every series is filtered with the Time1 regression's gamma limit, so a Time1
			// regression must have been added before Plot.
			return (point.Gamma <= regression.Reduction.GammaUpperLimit);
		}

		protected virtual void AdjYAxisRange(double yMin, double yMax, out double yAxisMin, out double yAxisMax)
		{
			yAxisMin = 0;
			yAxisMax = 0;

			// Example: a lowest effect of -20 and a highest of 30 fall in the second negative band
			// and give -50 to 50; a highest of 60 would give -50 to 100.
			if (yMin >= 0)
			{
				yAxisMin = 0.0;
				yAxisMax = PercentEffectMax;
			}
			else if (yMin > YMinLim1)
			{
				yAxisMin = PercentEffectNegQuarter;
				yAxisMax = PercentEffectMax;
			}
			else if (yMin > YMinLim2)
			{
				yAxisMin = PercentEffectNegHalf;
				if (yMax <= YMaxLim1)
				{
					yAxisMax = PercentEffectPosHalf;
				}
				else
				{
					yAxisMax = PercentEffectMax;
				}
			}
			else
			{
				yAxisMin = PercentEffectMin;
				if (yMax <= YMaxLim1)
				{
					yAxisMax = PercentEffectPosHalf;
				}
				else
				{
					yAxisMax = PercentEffectMax;
				}
			}
		}
	}
}
