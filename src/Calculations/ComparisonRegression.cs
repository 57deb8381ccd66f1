/*
 * Compares sample time-T readings with control readings instead of fitting a dose-response line,
 * so Calculate replaces the base version outright. It takes the sample variance of the control
 * readings and of the sample readings scaled by the reduction's mean correction factor. The ratio
 * of the two variances picks one of two multipliers, which sets the width of a band around the
 * reduction's percent difference. Only the significance limits and the homogeneity flag are
 * written here.
 */
using System;

using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Protocol;

namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	/// <summary>
	/// Summary description for ComparisonRegression.
	/// </summary>
	public class ComparisonRegression : Regression
	{
		/// <summary>
		/// When the larger-over-smaller variance ratio exceeds this, ConfLimitB is used instead of
		/// ConfLimitA.
		/// </summary>
		protected const double CriticalFValue = 9.6;
		protected const double ConfLimitA = 2.306;
		protected const double ConfLimitB = 2.776;

		public ComparisonRegression(Reduction reduction) : base(reduction)
		{
			// Does Not Override Base Regress()
		}

		public override void Calculate(double ec)
		{
			double controlVariance = 0.0;
			double sampleVariance = 0.0;
			double avgStdDev = 0.0;
			double fStat = 0.0;
			double confidenceLevel = 0.0;
			double stdDiffMean = 0.0;
			m_sigLevelLow = 0.0;
			m_sigLevelHigh = 0.0;
			double stdDiffMeanSquare = 0.0;
			foreach (DataPoint point in m_reduction.ControlPoints)
			{
				stdDiffMeanSquare += Math.Pow(point.TimeTReading - m_reduction.MeanTimeTControl, 2);
			} // end foreach
			// Divides by n − 1, so at least two control points are needed; with one, 0/0 gives
			// NaN, which the zero-variance test below does not catch.
			controlVariance = stdDiffMeanSquare / (m_reduction.ControlPoints.Count - 1);

			stdDiffMeanSquare = 0;
			foreach (DataPoint point in m_reduction.SamplePoints)
			{
				stdDiffMeanSquare += Math.Pow(point.TimeTReading * m_reduction.MeanCorrectionFactor - 
					                          m_reduction.MeanTimeTSample, 2);
			} // end foreach
			sampleVariance = stdDiffMeanSquare / (m_reduction.SamplePoints.Count - 1);

			if((controlVariance == 0.0) || (sampleVariance == 0.0))
			{
				throw new RegressionException(RegressionException.Code.ZeroVariance);
			} // end if

			// Mean of the two standard deviations, e.g. variances 4 and 1 give (2 + 1) / 2 = 1.5.
			avgStdDev = (Math.Sqrt(controlVariance) + Math.Sqrt(sampleVariance)) / 2.0;

			// The larger variance always goes on top, so fStat is at least 1; a larger control
			// variance clears m_homogeneous.
			if(controlVariance > sampleVariance)
			{
				fStat = controlVariance / sampleVariance;
				m_homogeneous = false;
			}
			else
			{
				fStat = sampleVariance / controlVariance;
				m_homogeneous = true;
			} // end if-else

			if(fStat > CriticalFValue)
			{
				confidenceLevel = ConfLimitB;
			}
			else
			{
				confidenceLevel = ConfLimitA;
			} // end if-else

			// Half-width as a percent of the control mean: avgStdDev 1.5 with ConfLimitA and
			// MeanTimeTControl 100 gives 1.5 × 2.306 / 100 × 100 ≈ 3.46, so the limits are
			// PercentDifference ± 3.46.
			stdDiffMean = (avgStdDev * confidenceLevel / m_reduction.MeanTimeTControl) * 100.0;
			m_sigLevelLow = m_reduction.PercentDifference - stdDiffMean;
			m_sigLevelHigh = m_reduction.PercentDifference + stdDiffMean;
		} // end Calculate()
	} // end class ComparisonRegression
} // end namespace GARDETRA.MicrotoxOmni.Core.Calculations
