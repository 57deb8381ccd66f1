/*
 * Builds one time period's data points by pairing each time-zero reading with the matching reading
 * at that period. It derives the correction factor from the control light ratios, and the sample
 * gammas from that factor. The correction factor is the mean time-T to time-zero ratio of the
 * controls, after outliers are dropped one at a time. Sample gammas use that factor, an optional
 * manual color correction and the two readings. Points within the gamma limits count toward the
 * regression, and hormesis is flagged from how many samples fall below the hormesis limit or
 * inside the gamma range.
 */
using System;
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	public class TimeZeroReduction : Reduction
	{
		public TimeZeroReduction(Reduction.TimePeriod timePeriod, SampleResult sampleResult)
			: base(timePeriod, sampleResult)
		{
		}

		protected override void InitDataPoints()
		{
			DataPoint point;

			ReadingCollection
				time0Controls = m_sampleResult.Time0Controls,
				time0Samples = m_sampleResult.Time0Samples,
				timeTControls = null,
				timeTSamples = null;

			// Time-zero readings are shared by all periods and only the time-T set depends on the
			// period; Count leaves that set null, so the check below throws.
			switch (m_timePeriod)
			{
				case TimePeriod.Time1:
					timeTControls = m_sampleResult.Time1Controls;
					timeTSamples = m_sampleResult.Time1Samples;
					break;
				case TimePeriod.Time2:
					timeTControls = m_sampleResult.Time2Controls;
					timeTSamples = m_sampleResult.Time2Samples;
					break;
				case TimePeriod.Time3:
					timeTControls = m_sampleResult.Time3Controls;
					timeTSamples = m_sampleResult.Time3Samples;
					break;
			}
			// can't create data points without readings collections
			if ((time0Controls == null) || (timeTControls == null))
			{
				throw (new ReductionException(
					ReductionException.Code.ReadingCollectionError,
					Core.Common.MicrotoxOmniException.Severity.Fatal));
			}
			// Readings are paired by index, so each time-T collection must be as long as its
			// time-zero collection.
			if ((time0Controls.Count != timeTControls.Count) || (time0Samples.Count != timeTSamples.Count))
			{
				throw (new ReductionException(
					ReductionException.Code.ReadingCollectionError,
					Core.Common.MicrotoxOmniException.Severity.Fatal));
			}

			// Control data points
			for (int i = 0; i < timeTControls.Count; i++)
			{
				point = new DataPoint();
				
				point.Deleted				 = timeTControls[i].Ignore;
				point.DataIndex				 = timeTControls[i].DataIndex;
				point.Time0Reading			 = time0Controls[i].LightReading;
				point.Time0Edited			 = time0Controls[i].Edited;
				point.TimeTReading			 = timeTControls[i].LightReading;
				point.TimeTEdited			 = timeTControls[i].Edited;
				//Put this in here to initialize the values for drawing the control error bar.
				point.PercentEffect			 = Double.NaN;

				if (this.Protocol is WMPTestProtocol)
				{
					point.PercentEffectThreshold = ((WMPTestProtocol)this.Protocol).PercentEffectThreshold;
				}
			
				m_controlPoints.Add(point);
			}

			// Sample data points
			for (int i = 0; i < timeTSamples.Count; i++)
			{
				point = new DataPoint();

				point.Deleted = timeTSamples[i].Ignore;
				point.DataIndex = timeTSamples[i].DataIndex;
				if (this.Protocol.ConcentrationSeries != null)
				{
					// The concentration is taken from the series at the sample's position, so the
					// series needs at least as many entries as there are samples.
					point.Concentration = this.Protocol.ConcentrationSeries[i];
				}
				else
				{
					point.Concentration = this.Protocol.InitialConcentration;
				}
				point.Time0Reading = time0Samples[i].LightReading;
				point.Time0Edited = time0Samples[i].Edited;
				point.TimeTReading = timeTSamples[i].LightReading;
				point.TimeTEdited = timeTSamples[i].Edited;
				point.Absorbance = timeTSamples[i].ColorCorrection;
				if (this.Protocol is WMPTestProtocol)
				{
					point.PercentEffectThreshold = ((WMPTestProtocol)this.Protocol).PercentEffectThreshold;
					// On a WMP protocol, the first Replicates samples form the positive control
					// group, which WMPPositiveControlSpecificationFailure checks through the first
					// point.
					if (i < this.Protocol.Replicates)
					{
						point.PositiveControl = true;
					}
				}

				m_samplePoints.Add(point);
			}
		}

		protected override bool CalcCorrectionFactor()
		{
			double 
				ratio,
				meanRatio,
				meanTime0,
				sumRatios,
				sumTime0,
				numRatioRange = 0,
				maxCfTest = 0;
			int
				ignore = 0,
				validPoints = 0,
				xIndex = 0;
			
			//Once again, there's no plate initialization error trap
			foreach(DataPoint point in m_controlPoints)
			{
				if(point.Time0Reading != 0)
				{
					// Gamma holds the control's light ratio here. Controls with a zero time-zero
					// reading get no ratio, and a ratio below 0.20 is not marked valid by this
					// loop.
					ratio = point.TimeTReading / point.Time0Reading;
					point.Gamma = ratio;
					if(ratio >= Reduction.CorrectionFactorMin)
					{
						point.Invalid = false;
						point.UsedInCalculation = true;
					}
				}
			}

			int time = 
					(m_timePeriod == Reduction.TimePeriod.Time1 ? this.Protocol.TestTime1 : 
					(m_timePeriod == Reduction.TimePeriod.Time2 ? this.Protocol.TestTime2 : this.Protocol.TestTime3));

			// Example: a test time of 5 allows a 3 percent spread around the mean ratio, a time of
			// 30 allows 4 percent, and times from 10 to 20 inclusive allow 5 percent.
			if(time<10)
			{
				numRatioRange = Reduction.CorrectionFactorRatioA;
			}
			else if (time>20)
			{
				numRatioRange = Reduction.CorrectionFactorRatioB;
			}
			else
			{
				numRatioRange = CorrectionFactorRatioC;
			}

			// Each pass averages the valid controls. It stops when none deviate past the allowed
			// spread or when only one or two remain; otherwise it invalidates the single furthest
			// control.
			while(true)
			{
				validPoints = 0;
				ignore = 0;
				xIndex = 0;
				sumTime0 = 0;
				sumRatios = 0;
				maxCfTest = 0;

				foreach(DataPoint point in m_controlPoints)
				{
					if(!point.Invalid)
					{
						sumRatios += point.Gamma;
						sumTime0 += point.Time0Reading;
						validPoints++;
					}
				}
				if(validPoints == 0)
				{
					// With no valid controls there is no factor; hormesis is set, but Calculate
					// then throws on the false result.
					m_hormesis = true;
					return false;
				}

				meanRatio = sumRatios/validPoints;
				meanTime0 = sumTime0/validPoints;

				if(validPoints == 1)
				{
					break;
				}

				foreach(DataPoint point in m_controlPoints)
				{
					if(!point.Invalid)
					{
						point.CorrectionFactorTest = Math.Abs(point.Gamma-meanRatio);
						if(point.CorrectionFactorTest > (meanRatio * numRatioRange))
						{
							ignore++;
						}
					}
				}
				// Example at 5 percent: ratios 0.90, 0.92 and 0.80 have a mean of about 0.873 and
				// a tolerance of about 0.044. Two of them deviate beyond it, so 0.80, the
				// furthest, is dropped, and the next pass stops at two points with a factor of
				// 0.91.
				if(ignore == 0 || validPoints == 2)
				{
					break;
				}
				foreach(DataPoint point in m_controlPoints)
				{
					if(!point.Invalid)
					{
						if(point.CorrectionFactorTest >= maxCfTest)
						{
							maxCfTest = point.CorrectionFactorTest;
							// Ties go to the later point because of >=. The index assumes
							// DataIndex is one more than the control's position in
							// m_controlPoints.
							xIndex = point.DataIndex - 1;
						}
					}
				}
				m_controlPoints[xIndex].Invalid = true;
				m_controlPoints[xIndex].UsedInCalculation = false;
			}
			m_meanCorrectionFactor = meanRatio;
			return true;
		}

		protected override void CalcGammaSet()
		{
			double
				colorCorr = 1.0;

			foreach (DataPoint point in m_samplePoints)
			{
				// trap for divide by zero error - Matches original version
				if (point.TimeTReading == Reduction.GammaDivZeroTrap)
				{
					point.TimeTReading = Reduction.GammaDivZeroCorrect;
				}
				// get the color correction factor
				if (m_sampleResult.ColorCorrection == ColorCorrectionMode.Manual)
				{
					colorCorr = this.CalcManualColorCorrection(point.Absorbance);
				}
				// calc gamma
				point.Gamma = m_meanCorrectionFactor * colorCorr * point.Time0Reading / point.TimeTReading - 1.0;

				if (this.ValidateGamma(point))
				{
					point.Invalid = false;
					// A deleted point with a valid gamma is still marked valid but is not counted
					// for the regression.
					if (!point.Deleted)
					{
						m_regressionPointCount++;
					}
				}
			}

			// check for hormesis
			int
				hormesisCount = 0;
			foreach (DataPoint point in m_samplePoints)
			{
				// Deleted points are counted as if they were below the limit, so they never block
				// the flag.
				if (point.Gamma < Reduction.GammaHormesisLimit || point.Deleted)
				{
					hormesisCount++;
				}
			}
			// Hormesis is flagged when every sample point that is not deleted is below -0.05, or
			// when no point has a gamma inside the valid range.
			if (hormesisCount == m_samplePoints.Count || m_regressionPointCount == 0)
			{
				m_hormesis = true;
			}
		}
	}
}
