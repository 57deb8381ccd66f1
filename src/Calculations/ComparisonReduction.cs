/*
 * Compares one sample against the controls for a single time period. It reuses the base reading
 * setup but swaps in a correction factor built from time-zero means and a gamma built from the
 * control light ratio. After the base Calculate fills gammas and percent effects, the mean
 * corrected time-T sample reading is compared with the mean time-T control to set the percent
 * difference and the hormesis flag. That last step relies on m_meanTimeTControl from CalcGammaSet
 * and on m_meanCorrectionFactor from CalcCorrectionFactor.
 */
using System;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	public class ComparisonReduction : TimeZeroReduction
	{
		protected const double ControlAvgDivZeroTrap = 0.0;
		protected const double ControlAvgDivZeroCorrect = 0.0001;

		public ComparisonReduction(Reduction.TimePeriod timePeriod, SampleResult sampleResult)
			: base(timePeriod, sampleResult)
		{
		}

		public override void Calculate()
		{
			base.Calculate();

			this.CalcTimeTMeanSample();
			this.CheckForHormesis();
		}

		protected override bool CalcCorrectionFactor()
		{
			if (m_controlPoints.Count <= 0 || m_samplePoints.Count <= 0)
			{
				return (false);
			}

			m_meanTime0Control = 0;
			foreach (DataPoint point in m_controlPoints)
			{
				m_meanTime0Control += point.Time0Reading;
			}
			m_meanTime0Control /= m_controlPoints.Count;

			if (m_meanTime0Control <= ControlAvgDivZeroTrap)
			{
				return (false);
			}

			m_meanTime0Sample = 0;
			foreach (DataPoint point in m_samplePoints)
			{
				m_meanTime0Sample += point.Time0Reading;
			}
			m_meanTime0Sample /= m_samplePoints.Count;

			// calculate the correction factor
			m_meanCorrectionFactor = 1.0 + (1.0 - (m_meanTime0Sample / m_meanTime0Control));
			
			// a valid correction factor is always returned
			return (true);
		}

		protected override void CalcGammaSet()
		{
			m_meanTimeTControl = 0;
			foreach (DataPoint point in m_controlPoints)
			{
				m_meanTimeTControl += point.TimeTReading;
			}
			m_meanTimeTControl /= m_controlPoints.Count;

			m_percentCorrectionFactor = m_meanTimeTControl / m_meanTime0Control;
			
			foreach (DataPoint point in m_samplePoints)
			{
				// trap for divde by zero error - matches original version
				if (point.TimeTReading == Reduction.GammaDivZeroTrap)
				{
					point.TimeTReading = Reduction.GammaDivZeroCorrect;
				}
				// calc gamma
				point.Gamma = m_percentCorrectionFactor * point.Time0Reading / point.TimeTReading - 1.0;
				point.UsedInCalculation = true;
				point.Invalid = false;
				m_regressionPointCount++;
			}
		}

		protected virtual void CalcTimeTMeanSample()
		{
			m_meanTimeTSample = 0;
			foreach (DataPoint point in m_samplePoints)
			{
				m_meanTimeTSample += point.TimeTReading * m_meanCorrectionFactor;
			}
			// The count is above zero here because CalcCorrectionFactor returns false on an empty
			// sample set, and Calculate then throws before reaching this step.
			m_meanTimeTSample /= m_samplePoints.Count;
		}

		protected virtual void CheckForHormesis()
		{			
			if (m_meanTimeTControl == ControlAvgDivZeroTrap)
			{
				m_meanTimeTControl = ControlAvgDivZeroCorrect;
			}

			double sub = m_meanTimeTControl - m_meanTimeTSample;
			m_percentDifference = (sub / m_meanTimeTControl) * 100;
			// Example: a control mean of 80 and a corrected sample mean of 88 give (80 - 88) / 80
			// * 100 = -10, and that negative difference marks hormesis.
			if (m_percentDifference < 0.0)
			{
				m_hormesis = true;
			}
			else
			{
				m_hormesis = false;
			}
		}
	}
}
