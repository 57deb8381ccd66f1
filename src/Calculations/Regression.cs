/*
 * Fits a line between log10 concentration and log10 gamma over a reduction's sample points and
 * derives the concentration at a requested effect level, a toxicity value at gamma 1, and
 * confidence ranges for both. Calculate clears all results, converts the effect percentage to a
 * target gamma and dispatches on the regression point count. Regress(3) stores its line only when
 * its confidence factor is no worse than m_confFactor, so the full-range fit and AutoCalc's
 * windows compete through that field. A setting picks forward or reverse regression, and every
 * later step follows it. Failures throw RegressionException, often after diagnostics are filled.
 */
using System;

using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Protocol;

namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	public class Regression
	{
		#region Constants
		/// <summary>
		/// Calculate throws ArgumentException for ec outside this closed range, so ec / (100 − ec)
		/// is always finite and positive.
		/// </summary>
		public const double EcMin = 1.0D;
		public const double EcMax = 99.0D;

		/// <summary>
		/// Also the starting value of m_confFactor; ValidConfidenceFactor compares against it
		/// exactly.
		/// </summary>
		protected const double InvalidConfFactor    = 9999.0; // Regression Is Invalid Flag
		/// <summary>
		/// Regress(3) replaces any factor above this with InvalidConfFactor, so a fit counts as
		/// valid only at 1.5 or below.
		/// </summary>
		protected const double MaxConfFactor        = 1.5;
		/// <summary>
		/// Floors for a non-positive residual variance and a zero gamma slope, keeping the later
		/// square roots and divisions defined.
		/// </summary>
		protected const double ResidualVarianceLowValue = .0001;
		protected const double GammaSlopeLowValue   = .0001;
		/// <summary>
		/// Seeds for the scans in HandleBadRegression; a scan that finds nothing leaves its seed in
		/// place, and the later tests rely on that.
		/// </summary>
		protected const double SortMaxInit          = -1000.0;
		protected const double SortMinInit          = +1000.0;
		/// <summary>
		/// HandleBadRegression gives TestRecommendation2 for "%" units only when the protocol's
		/// initial concentration is below this.
		/// </summary>
		protected const double RecommendationInitConc = 80.0;

		/// <summary>
		/// Regress(3) reads TData[min(numPoints, TData.Length) − 3], so 3 points use the first
		/// entry and 30 or more use entry 27.
		/// </summary>
		protected const int ConfFactorTDataAdj      = 3;
		/// <summary>
		/// AutoCalc needs at least six regression points; its windows span AutoCalcPassOffset + 1 =
		/// 6 indexes, and the edge cases run AutoCalcWindow = 4 shrinking fits.
		/// </summary>
		protected const int AutoCalcMinPoints       = 6;
		protected const int AutoCalcWindow          = 4;
		protected const int AutoCalcPassOffset      = 5; 
		/// <summary>
		/// Regress(3) returns without storing anything when fewer valid points fall in its window.
		/// </summary>
		protected const int MinStdRegressionPoints  = 3;

		// T Data (p < 0.05)
		protected static readonly double[] TData = 
			{ 12.706, 4.303, 3.182, 2.776, 
			  2.571,  2.447, 2.365, 2.306, 
			  2.262,  2.228, 2.201, 2.179, 
			  2.160,  2.145, 2.131, 2.120,
			  2.110,  2.101, 2.093, 2.086, 
			  2.080,  2.074, 2.069, 2.064, 
			  2.060,  2.056, 2.052, 2.048, 
			  2.045,  2.042};
		#endregion
		
		#region Enumerations
		/// <summary>
		/// Set only by HandleBadRegression; None means neither recommendation applied.
		/// </summary>
		public enum Recommendation
		{
			None				= 0,
			TestRecommendation1	= 1,
			TestRecommendation2	= 2
		};
		#endregion

		#region Fields
		protected Reduction m_reduction = null;
		protected Regression.Recommendation m_recommendation = Regression.Recommendation.None;
		/// <summary>
		/// Reset to the invalid flag by Calculate; any fit that reaches the comparison in
		/// Regress(3) has a factor of at most 9999, so the first such fit always lands.
		/// </summary>
		protected double m_confFactor = InvalidConfFactor;
		protected double m_gammaSlope = 0.0;
		protected double m_concSlope = 0.0;
		protected double m_gammaIntercept = 0.0;
		protected double m_concIntercept = 0.0;
		protected double m_coeffOfDetermination = 0.0;
		/// <summary>
		/// Mean logs and sums of squared log deviations of the stored fit, reused by
		/// OnStandardRegression for the toxicity standard error.
		/// </summary>
		protected double m_meanLogGamma = 0.0;
		protected double m_squareDiffGamma = 0.0;
		protected double m_meanLogConc = 0.0;
		protected double m_squareDiffConc = 0.0;
		protected int m_numPoints = 0;
		protected double m_residualVariance = 0.0;
		protected double m_toxicityConc = 0.0;
		protected double m_toxicityConfLow = 0.0;
		protected double m_toxicityConfHigh = 0.0;
		protected double m_ecxxConc = 0.0;
		protected double m_ecConfLow = 0.0;
		protected double m_ecConfHigh = 0.0;
		protected double m_ecGamma = 0.0;
		protected double m_highPercentEffect = 0.0;
		protected double m_lowPercentEffect = 0.0;
		/// <summary>
		/// Remain NaN in this class; only ComparisonRegression writes them.
		/// </summary>
		protected double m_sigLevelLow = Double.NaN;
		protected double m_sigLevelHigh = Double.NaN;
		/// <summary>
		/// Index window of the stored fit within SamplePoints, used to mark points and to choose
		/// the toxicity t value.
		/// </summary>
		protected int m_lowPointIndex = 0;
		protected int m_highPointIndex = 0;
		protected bool m_ecxxConcExtrap = false;
		protected bool m_autoCalc = false;
		protected bool m_showHighPercentEffect = false;
		protected bool m_showLowPercentEffect = false;
		protected bool m_goodRegression = false;
		/// <summary>
		/// Calculate does not reset this; only ComparisonRegression changes it.
		/// </summary>
		protected bool m_homogeneous = true;
		#endregion

		#region Public Constructors
		/// <summary>
		/// A null reduction throws NullReferenceException.
		/// </summary>
		public Regression(Reduction reduction)
		{
			if(reduction == null) { throw new NullReferenceException(); }
			m_reduction = reduction;
		}
		#endregion

		#region Public Methods And Functions
		/// <summary>
		/// Resets every result so nothing from a previous call survives, then dispatches. The
		/// branches for fewer than three points always throw RegressionException after storing what
		/// they could, so properties read after a caught exception show that partial work.
		/// </summary>
		public virtual void Calculate(double ec) 
		{
			// Global Init (Before Regression)
			m_recommendation = Regression.Recommendation.None;
			m_confFactor = InvalidConfFactor;
			m_gammaSlope = 0.0;
			m_concSlope = 0.0;
			m_gammaIntercept = 0.0;
			m_concIntercept = 0.0;
			m_coeffOfDetermination = 0.0;
			m_meanLogGamma = 0.0;
			m_squareDiffGamma = 0.0;
			m_meanLogConc = 0.0;
			m_squareDiffConc = 0.0;
			m_numPoints = 0;
			m_residualVariance = 0.0;
			m_toxicityConc = 0.0;
			m_toxicityConfLow = 0.0;
			m_toxicityConfHigh = 0.0;
			m_ecxxConc = 0.0;
			m_ecConfLow = 0.0;
			m_ecConfHigh = 0.0;
			m_ecGamma = 0.0;
			m_highPercentEffect = 0.0;
			m_lowPercentEffect = 0.0;
			m_sigLevelLow = Double.NaN;
			m_sigLevelHigh = Double.NaN;
			m_lowPointIndex = 0;
			m_highPointIndex = 0;
			m_ecxxConcExtrap = false;
			m_autoCalc = false;
			m_showHighPercentEffect = false;
			m_showLowPercentEffect = false;
			m_goodRegression = false;

			// Read from settings on every call, so a settings change takes effect at the next
			// Calculate.
			m_autoCalc = MicrotoxOmniSettings.Instance().Calculations.AutoCalc;

			// Check EC Value
			if(ec < EcMin || ec > EcMax) { throw new ArgumentException(); }
			// Turns the effect percentage into a gamma ratio: ec 50 gives 1, and ec 20 gives 20 /
			// 80 = 0.25.
			m_ecGamma = ec / ( 100.0 - ec );
			
			// Counts of 0 and 1 only report diagnostics; 2 gives a line with no confidence factor;
			// 3 or more run the full fit.
			switch(m_reduction.RegressionPointCount)
			{
				case 0:
					OnNoPoints();
					break;
				case 1:
					OnOnePoint();
					break;
				case 2:
					OnTwoPoints();
					break;
				default:
					OnStandardRegression();
					break;
			} // end switch
		} // end Calculate()
		#endregion

		#region Properties
		public virtual Reduction Reduction
		{  get { return m_reduction; }  }

		public virtual double ConfidenceFactor
		{  get { return m_confFactor; }  }

		public virtual double GammaSlope
		{  get { return m_gammaSlope; }  }
		
		public virtual double GammaIntercept
		{  get { return m_gammaIntercept; }  }		
		
		public virtual double ConcentrationSlope
		{  get { return m_concSlope; }  }		
		
		public virtual double ConcentrationIntercept
		{  get { return m_concIntercept; }  }		
		
		public virtual double CoeffOfDetermination
		{  get { return m_coeffOfDetermination; }  }		
		
		/// <summary>
		/// Square root of r², so this is never negative whatever the sign of the slope.
		/// </summary>
		public virtual double CorrelationCoefficient
		{  get { return System.Math.Sqrt(m_coeffOfDetermination); }  }		
		
		public virtual double ToxicityConcentration
		{  get { return m_toxicityConc; }  }
		
		public virtual double ToxicityConfidenceLow
		{  get { return m_toxicityConfLow; }  }
		
		public virtual double ToxicityConfidenceHigh
		{  get { return m_toxicityConfHigh; }  }
		
		public virtual double EcConcentration
		{  get { return m_ecxxConc; }  }
		
		public virtual double EcConfidenceLow
		{  get { return m_ecConfLow; }  }
		
		public virtual double EcConfidenceHigh
		{  get { return m_ecConfHigh; }  }
		
		public virtual double EcGamma
		{  get { return m_ecGamma; }  }
		
		public virtual double HighPercentEffect
		{  get { return m_highPercentEffect; }  }
		
		public virtual double LowPercentEffect
		{  get { return m_lowPercentEffect; }  }

		public virtual double SigLevelLow
		{  get { return m_sigLevelLow; }  }
		
		public virtual double SigLevelHigh
		{  get { return m_sigLevelHigh; }  }
		
		public virtual bool EcConcentrationExtrapolated
		{  get { return m_ecxxConcExtrap; }  }

		public virtual bool ShowHighPercentEffect
		{  get { return m_showHighPercentEffect; }  }

		public virtual bool ShowLowPercentEffect
		{  get { return m_showLowPercentEffect; }  }

		public virtual Regression.Recommendation RecommendationCode
		{  get { return m_recommendation; }  }
	
		public virtual bool GoodRegression
		{  get { return m_goodRegression; }  }

		public virtual bool Homogeneous
		{  get { return m_homogeneous; }  }
		
		public virtual double ResidualVariance
		{  get { return m_residualVariance; }  }
		
		/// <summary>
		/// Read from settings on each access, so every step uses the setting as it stands at that
		/// moment.
		/// </summary>
		public virtual bool IsReverseRegression
		{  get { return MicrotoxOmniSettings.Instance().Calculations.UseReverseRegression; }  }				
		#endregion
		
		#region Protected Properties
		protected virtual bool ValidConfidenceFactor
		{  get { return m_confFactor != Regression.InvalidConfFactor; }  }
		#endregion
		
		#region Protected Methods And Functions
		/// <summary>
		/// Fills the percent-effect display fields and the recommendation, then always throws.
		/// </summary>
		protected virtual void OnNoPoints() 
		{
			HandleBadRegression(m_reduction.SamplePoints, 
				                m_reduction.Protocol,
				                out m_showHighPercentEffect,
				                out m_highPercentEffect,
				                out m_showLowPercentEffect,
				                out m_lowPercentEffect,
				                out m_recommendation);
			throw new RegressionException(RegressionException.Code.NumDataPoints0);
		}
		
		protected virtual void OnOnePoint()
		{
			HandleBadRegression(m_reduction.SamplePoints, 
							    m_reduction.Protocol,
							    out m_showHighPercentEffect,
							    out m_highPercentEffect,
							    out m_showLowPercentEffect,
							    out m_lowPercentEffect,
							    out m_recommendation);
			throw new RegressionException(RegressionException.Code.NumDataPoints1);
		} // end OnOnePoint()
		
		/// <summary>
		/// Fits through the first two valid, non-deleted points in collection order. m_confFactor
		/// stays invalid, so no EC or toxicity ranges are computed, and GoodRegression is true even
		/// though the method throws.
		/// </summary>
		protected virtual void OnTwoPoints() 
		{
			DataPointCollection calcPoints = m_reduction.SamplePoints.FindCalculationPoints();
			Regress(calcPoints[0], calcPoints[1]);
			CalcConcentrations(IsReverseRegression);
			MarkUsedInRegression(calcPoints, 0, 1);
			m_goodRegression = true;
			throw new RegressionException(RegressionException.Code.NumDataPoints2);
		}
		
		/// <summary>
		/// Fits the full index range first; with auto calc on, AutoCalc's windows then compete and
		/// the lowest confidence factor wins. Only if none reaches 1.5 or below does it report a
		/// bad regression and throw.
		/// </summary>
		protected virtual void OnStandardRegression()
		{
			Regress(m_reduction.SamplePoints, 0, m_reduction.SamplePoints.Count - 1);
			if(this.m_autoCalc == true) { AutoCalc(m_reduction); }
			if(!ValidConfidenceFactor)
			{
				HandleBadRegression(m_reduction.SamplePoints, 
						            m_reduction.Protocol,
					                out m_showHighPercentEffect,
					                out m_highPercentEffect,
					                out m_showLowPercentEffect,
					                out m_lowPercentEffect,
					                out m_recommendation);
				throw new RegressionException(RegressionException.Code.InvalidConfidenceFactor);
			}
			
			// Order matters: the EC range needs m_ecxxConc, and TestForEcConcExtrapolate reads the
			// UsedInCalculation flags that MarkUsedInRegression has just set.
			CalcConcentrations(IsReverseRegression);
			CalcEcConfidenceRange(m_ecxxConc, m_confFactor, out m_ecConfLow, out m_ecConfHigh);
			MarkUsedInRegression(m_reduction.SamplePoints, m_lowPointIndex, m_highPointIndex);
			m_ecxxConcExtrap = TestForEcConcExtrapolate(m_reduction.SamplePoints, m_ecxxConc);
			// The toxicity concentration is the one at gamma 1 (log10 of 1 is 0). Reverse mode
			// takes its log concentration and the concentration statistics, as Regress does.
			double stdEstErr = CalcStandardErrorEstimate(IsReverseRegression,
												 m_numPoints,
												 IsReverseRegression ? -m_gammaIntercept / m_gammaSlope : 1.0,
												 m_residualVariance, 
									   			 IsReverseRegression ? m_meanLogConc : m_meanLogGamma, 
									   			 IsReverseRegression ? m_squareDiffConc : m_squareDiffGamma);
			CalcToxicityConfidenceRange(stdEstErr,
									    m_toxicityConc,
									    m_lowPointIndex,
									    m_highPointIndex,
									    out m_toxicityConfLow,
									    out m_toxicityConfHigh);							
			m_goodRegression = true;
		} // end OnStandardRegression()
		
		/// <summary>
		/// Exact line through two points in log10 terms, for both directions, so the two slopes are
		/// reciprocals. Example: (conc 10, gamma 0.1) and (conc 100, gamma 1) give log points (1,
		/// −1) and (2, 0), so the gamma slope is 1 with intercept −2 and the concentration slope is
		/// 1 with intercept 2.
		/// </summary>
		protected virtual void Regress(DataPoint low, DataPoint high)
		{
			if(low.Concentration == high.Concentration)
			{
				throw new RegressionException(RegressionException.Code.NumDataPoints2WithReplicate);
			}
			if(low.Gamma == high.Gamma)
			{
				throw new RegressionException(RegressionException.Code.NumDataPoints2WithSameGamma);
			}
			
			double logGammaLow = System.Math.Log10(low.Gamma);
			double logGammaHigh = System.Math.Log10(high.Gamma);
			double logConcLow = System.Math.Log10(low.Concentration);
			double logConcHigh = System.Math.Log10(high.Concentration);
				
			m_gammaSlope = (logGammaHigh - logGammaLow ) / (logConcHigh - logConcLow);
			m_gammaIntercept = logGammaLow - (m_gammaSlope * logConcLow);
			
			m_concSlope = (logConcHigh - logConcLow ) / (logGammaHigh - logGammaLow);
			m_concIntercept = logConcLow - (m_concSlope * logGammaLow);			
		} // end Regress(2)
		
		//# Standard Regression Calculation
		protected virtual void Regress(DataPointCollection points, int lowPointIndex, int highPointIndex)
		{
			// Init Variables
			int numPoints = 0;
			// Least-squares fit over the indexes lowPointIndex to highPointIndex inclusive; locals
			// hold the candidate, which replaces the stored fields only at the end.
			int tDataIndex = 0;
			double stdErrEstConfFactor = 0.0;
			double logGammaSlope = 0.0, logConcSlope = 0.0;
			double logGammaIntercept = 0.0, logConcIntercept = 0.0;
			double residualVariance = 0.0;
			double coeffOfDetermination = 0.0;
			double accumLogGamma = 0.0, accumLogConc = 0.0;
			double accumLogGammaSquare = 0.0, accumLogConcSquare = 0.0;
			double accumLogConcAccumLogGamma = 0.0;
			double logConc = 0.0, logGamma = 0.0;
			double meanLogConc = 0.0, meanLogGamma = 0.0;
			double squareDiffConc = 0.0, squareDiffGamma = 0.0;
			double sumSquareDiffConc = 0.0, stdErrEstimate = 0.0;

			//  Make Calculations
			for(int i = lowPointIndex; i <= highPointIndex; i++)
			{
				// Invalid or deleted points inside the window are skipped, not counted.
				if(!points[i].Invalid && !points[i].Deleted)
				{	
					numPoints++;

					logConc = System.Math.Log10(points[i].Concentration);
					logGamma = System.Math.Log10(points[i].Gamma);

					accumLogConc += logConc;
					accumLogGamma += logGamma;

					accumLogConcSquare += System.Math.Pow(logConc, 2);
					accumLogGammaSquare += System.Math.Pow(logGamma, 2);

					accumLogConcAccumLogGamma += (logConc * logGamma);					
				} // end if
			} // end for  
			
			// With fewer than three valid points the stored results stay as they were.
			if(numPoints < Regression.MinStdRegressionPoints) { return; }

			meanLogConc = accumLogConc / numPoints;
			meanLogGamma = accumLogGamma / numPoints;
			// These n − 1 variances act only as guards: a negative value, which only rounding can
			// produce, ends the fit.
			squareDiffConc = (accumLogConcSquare - numPoints * System.Math.Pow(meanLogConc, 2)) / (numPoints - 1);
			if(squareDiffConc < 0) { return; }
			squareDiffGamma = (accumLogGammaSquare - numPoints * System.Math.Pow(meanLogGamma, 2)) / (numPoints - 1);
			if(squareDiffGamma < 0) { return; }
			
			// Sum of squared deviations, Σx² − (Σx)²/n; zero means every log in the window is
			// equal, which the next test rejects.
			sumSquareDiffConc = accumLogConcSquare - System.Math.Pow((meanLogConc * numPoints), 2) / numPoints;
			double sumSquareDiffGamma = accumLogGammaSquare - System.Math.Pow((meanLogGamma * numPoints), 2) / numPoints;
			
			// No obvious correlation between gamma and concentration so exit
			if(sumSquareDiffConc <= 0 || sumSquareDiffGamma <= 0) { return; }
			// Sum of cross products, Σxy − n·x̄·ȳ; r² below is Sxy² / (Sxx·Syy), which is 1 for a
			// perfect line.
			double sumCrossProducts = accumLogConcAccumLogGamma - (meanLogConc * meanLogGamma * numPoints);
			// coeffOfDetermination = r^2
			coeffOfDetermination = System.Math.Pow(sumCrossProducts / System.Math.Sqrt(sumSquareDiffConc * sumSquareDiffGamma), 2);
			
			// Reverse mode regresses log gamma on log concentration, so its residual variance is
			// Syy − Sxy²/Sxx, and forward mode swaps the roles; both divide by n − 2, which n ≥ 3
			// keeps positive.
			if(IsReverseRegression)
			{
				residualVariance = (sumSquareDiffGamma - ((System.Math.Pow(sumCrossProducts, 2) / sumSquareDiffConc))) / (numPoints - 2);
			}
			else
			{
				residualVariance = (sumSquareDiffConc - ((System.Math.Pow(sumCrossProducts, 2) / sumSquareDiffGamma))) / (numPoints - 2);
			}
			// A perfect fit gives zero, or a tiny negative from rounding; the floor keeps the
			// standard error above zero.
			if(residualVariance <= 0) { residualVariance = Regression.ResidualVarianceLowValue; }
			
			// Both slopes share Sxy, and each intercept puts its line through the point of means.
			logConcSlope = sumCrossProducts / sumSquareDiffGamma;
			logGammaSlope = sumCrossProducts / sumSquareDiffConc;
			logConcIntercept = meanLogConc - (logConcSlope * meanLogGamma);
			logGammaIntercept = meanLogGamma - (logGammaSlope * meanLogConc);
			
			// Clamps so the index n − 3 used below stays inside TData.
			if(numPoints > TData.Length) { tDataIndex = TData.Length; }
			else { tDataIndex = numPoints; }
			
			// Use Standard_Est_Err And Confidence Factor To Check For Best Regression,
			// Use Less Variance In Data To Try And Map The Line
			if(IsReverseRegression)
			{
				// Keeps the division in the value of interest below defined.
				if(logGammaSlope == 0.0) { logGammaSlope = Regression.GammaSlopeLowValue; }
				// The value of interest is the log concentration at which the gamma line reaches
				// the EC gamma.
				stdErrEstimate = CalcStandardErrorEstimate(IsReverseRegression,
											 numPoints,
											 (System.Math.Log10(m_ecGamma) - logGammaIntercept) / logGammaSlope,
											 residualVariance, 
											 meanLogConc, 
											 sumSquareDiffConc);
			}
			else
			{				
				// Forward mode passes the raw EC gamma; CalcStandardErrorEstimate takes its log.
				stdErrEstimate = CalcStandardErrorEstimate(IsReverseRegression,
											 numPoints,
											 m_ecGamma,
											 residualVariance, 
											 meanLogGamma, 
											 sumSquareDiffGamma);
			}
			// Confidence factor is 10^(t·se): t 2.5 and se 0.05 give 10^0.125 ≈ 1.33, which passes
			// the 1.5 limit.
			stdErrEstConfFactor = System.Math.Pow(10, TData[tDataIndex - ConfFactorTDataAdj] * stdErrEstimate);
			if(stdErrEstConfFactor > Regression.MaxConfFactor) 
			{ stdErrEstConfFactor = Regression.InvalidConfFactor; }
			// Uses ≤, so a later window with an equal factor wins; while no valid fit exists, each
			// invalid fit (9999) still overwrites the stored line.
			if(stdErrEstConfFactor <= m_confFactor)
			{
				m_confFactor = stdErrEstConfFactor;
				m_gammaSlope = logGammaSlope;
				m_concSlope = logConcSlope;
				m_gammaIntercept = logGammaIntercept;
				m_concIntercept = logConcIntercept;
				m_coeffOfDetermination = coeffOfDetermination;
				m_meanLogGamma = meanLogGamma;
				m_squareDiffGamma = sumSquareDiffGamma;
				m_meanLogConc = meanLogConc;
				m_squareDiffConc = sumSquareDiffConc;
				m_numPoints = numPoints;
				m_residualVariance = residualVariance;  
				m_lowPointIndex = lowPointIndex;
				m_highPointIndex = highPointIndex;
			}
		} // end Regress(3)
		
		//# Calculate Offset And Add Extra Regressions
		protected virtual void AutoCalc(Reduction reduction)
		{
			DataPointCollection points = reduction.SamplePoints;

			if(reduction.RegressionPointCount < AutoCalcMinPoints) { return; }

			// Find Point Closest To EC% Concentration
			int lowPoint = 0, highPoint = points.Count - 1;
			int i, j = 0;
			double deltaGammaTemp = 0, smallestDeltaGamma = Double.MaxValue;
			int smallestIndex = lowPoint;
			for(i = lowPoint; i <= highPoint;i ++)
			{				
				if(!points[i].Invalid && !points[i].Deleted)
				{
					// Skips invalid or deleted points; on a tie the earliest index is kept.
					deltaGammaTemp = Math.Abs(m_ecGamma - points[i].Gamma);
						
					if(deltaGammaTemp < smallestDeltaGamma)
					{
						smallestDeltaGamma = deltaGammaTemp;
						smallestIndex = i;
					}
				}
			} // end for
			
			// Nearest point at or next to the top end: with highPoint 9 the windows are 4–9, 5–9,
			// 6–9, 7–9.
			if(smallestIndex == highPoint || smallestIndex == highPoint - 1)
			{
				lowPoint = highPoint - AutoCalcPassOffset;
				for(j = 0; j < AutoCalcWindow; j++)
				{
					Regress(points, lowPoint, highPoint);
					lowPoint ++;					
				} // end for

				return;
			} // end if

			// Mirror case at the bottom: 0–5, 0–4, 0–3, 0–2.
			if(smallestIndex == lowPoint || smallestIndex == lowPoint + 1)
			{
				highPoint = lowPoint + AutoCalcPassOffset;
				for(j = 0; j < AutoCalcWindow; j++)
				{
					Regress(points, lowPoint, highPoint);
					highPoint --;					
				} // end for

				return;
			} // end if

			// Third from the top; with highPoint 9 the windows are 4–9, 4–8, 5–8, 6–8, 7–9, 6–9.
			if(smallestIndex == highPoint - 2)
			{
				lowPoint = highPoint - AutoCalcPassOffset;
				Regress(points, lowPoint, highPoint);
				highPoint --;
				Regress(points, lowPoint, highPoint);
				lowPoint ++;
				Regress(points, lowPoint, highPoint);
				lowPoint ++;
				Regress(points, lowPoint, highPoint);
				lowPoint ++;
				highPoint ++;
				Regress(points, lowPoint, highPoint);
				lowPoint --;
				Regress(points, lowPoint, highPoint);
				return;
			} // end if

			// Third from the bottom: 0–5, 1–5, 1–4, 1–3, 0–2, 0–3.
			if(smallestIndex == lowPoint + 2)
			{
				highPoint = lowPoint + AutoCalcPassOffset;
				Regress(points, lowPoint, highPoint);
				lowPoint ++;
				Regress(points, lowPoint, highPoint);
				highPoint --;
				Regress(points, lowPoint, highPoint);
				highPoint --;
				Regress(points, lowPoint, highPoint);
				lowPoint --;
				highPoint --;
				Regress(points, lowPoint, highPoint);
				highPoint ++;
				Regress(points, lowPoint, highPoint);
				return;
			} // end if

			// Interior point: the window reaches three indexes above the nearest point when its
			// gamma is below the EC gamma, three below otherwise. For index 5 with a lower gamma
			// the windows are 3–8, 3–7, 3–6, 4–6, 5–7, 4–7, 4–8, 5–8.
			if(points[smallestIndex].Gamma < m_ecGamma)
			{
				lowPoint = smallestIndex - 2;
				highPoint = smallestIndex + 3;
			}
			else
			{
				lowPoint = smallestIndex - 3;
				highPoint = smallestIndex + 2;
			} // end if-else

			Regress(points, lowPoint, highPoint);
			highPoint --;
			Regress(points, lowPoint, highPoint);
			highPoint --;
			Regress(points, lowPoint, highPoint);
			lowPoint ++;
			Regress(points, lowPoint, highPoint);
			lowPoint ++;
			highPoint ++;
			Regress(points, lowPoint, highPoint);
			lowPoint --;
			Regress(points, lowPoint, highPoint);
			highPoint ++;
			Regress(points, lowPoint, highPoint);
			lowPoint ++;
			Regress(points, lowPoint, highPoint);
		} // end AutoCalc()
		
		/// <summary>
		/// se = sqrt(s² · (1/n + (x0 − x̄)² / Sxx)). Reverse callers pass x0 already in log units;
		/// forward callers pass a gamma, which is logged here, so a forward value of 1 means x0 =
		/// 0.
		/// </summary>
		protected virtual double CalcStandardErrorEstimate(
			bool reverseRegression,
			int numPoints,
			double valueOfInterest,
        	double residualVariance, 
        	double mean, 
			double meanSquareDifference)
		{
			if(reverseRegression)
			{
				return System.Math.Sqrt(residualVariance * ((1.0/numPoints) + 
				           		 System.Math.Pow(valueOfInterest - mean, 2) / meanSquareDifference));
			}
			else
			{
				return System.Math.Sqrt(residualVariance * ((1.0/numPoints) + 
				           		 System.Math.Pow(System.Math.Log10(valueOfInterest) - mean, 2) / meanSquareDifference));
			}
		} // end CalcStandardErrorEstimate()
		
		/// <summary>
		/// Reverse mode inverts the gamma-on-concentration line; forward mode evaluates the
		/// concentration-on-gamma line directly.
		/// </summary>
		protected virtual void CalcConcentrations(bool reverseRegression)
		{
			if(reverseRegression)
			{
				m_ecxxConc = CalcReverseEcConcentration(m_gammaSlope, m_gammaIntercept, m_ecGamma);
				m_toxicityConc = CalcReverseToxicConcentration(m_gammaSlope, m_gammaIntercept);
			}
			else
			{
				m_ecxxConc = CalcEcConcentration(m_concSlope, m_concIntercept, m_ecGamma);
				m_toxicityConc = CalcToxicConcentration(m_concSlope, m_concIntercept);
			}
		} // end CalcConcentrations()
		
		/// <summary>
		/// log c = intercept + slope · log γ; with an EC gamma of 1 this reduces to 10^intercept.
		/// </summary>
		protected virtual double CalcEcConcentration(double concSlope, double concIntercept, double ecGamma)
		{
			return System.Math.Pow(10.0, concIntercept + System.Math.Log10(ecGamma) * concSlope);
		}

		/// <summary>
		/// Solves log γ = intercept + slope · log c for c.
		/// </summary>
		protected virtual double CalcReverseEcConcentration(
			double gammaSlope, double gammaIntercept, double ecGamma)
		{
			return System.Math.Pow(10.0, (System.Math.Log10(ecGamma) - gammaIntercept) / gammaSlope);
		}
		
		/// <summary>
		/// Takes the concentration at gamma 1 (log10 1 is 0, so it is 10^intercept) and divides 100
		/// by it: intercept 1.3 gives 100 / 19.95 ≈ 5.01.
		/// </summary>
		protected virtual double CalcToxicConcentration(double concSlope, double concIntercept)
		{
			return 100.0 / System.Math.Pow(10.0, concIntercept + System.Math.Log10(1.0) * concSlope);
		}
		
		protected virtual double CalcReverseToxicConcentration(double gammaSlope, double gammaIntercept)
		{
			return 100.0 / System.Math.Pow(10.0, (System.Math.Log10(1.0) - gammaIntercept) / gammaSlope);
		}
		
		/// <summary>
		/// Symmetric on a log scale: EC 20 with factor 1.25 gives 16 to 25.
		/// </summary>
		protected virtual void CalcEcConfidenceRange(
			double ecxxConc, double confFactor, out double lowRange, out double highRange)
		{
			if(confFactor == 0) { throw new DivideByZeroException(); }
			lowRange = ecxxConc / confFactor;
			highRange = ecxxConc * confFactor;
		} // end CalcEcConfidenceRange()
		
		/// <summary>
		/// Builds the range like the EC range but with its own t value and standard error: low =
		/// conc / 10^(t·se), high = conc × 10^(t·se).
		/// </summary>
		protected virtual void CalcToxicityConfidenceRange(double stdErrorEstimate, double toxicityConc, int lowPointIndex, int highPointIndex, out double lowRange, out double highRange)
		{
			// The index is the window span minus one, so it needs highPointIndex > lowPointIndex.
			double tValue = TData[highPointIndex - lowPointIndex - 1];
			double stdIncrement = System.Math.Pow(10.0, tValue * stdErrorEstimate);
			if(stdIncrement == 0) { throw new DivideByZeroException(); }
			lowRange = toxicityConc / stdIncrement;
			highRange = toxicityConc * stdIncrement;
		} // end CalcToxicityConfidenceRange()
		
		/// <summary>
		/// Touches only the collection passed in; OnTwoPoints passes a filtered collection, so
		/// points outside it keep their earlier flags.
		/// </summary>
		protected virtual void MarkUsedInRegression(DataPointCollection points, int lowPointIndex, int highPointIndex)
		{
			for(int i = 0; i < points.Count; i++)
			{
				// Points outside the chosen window are cleared, so an earlier Calculate leaves none.
				points[i].UsedInCalculation = (i >= lowPointIndex) && (i <= highPointIndex)
					&& (!points[i].Invalid) && (!points[i].Deleted);
			}
		} // end MarkUsedInRegression()
		
		/// <summary>
		/// Returns true unless the used points lie on both sides of the EC concentration, and a
		/// point exactly equal to it counts on neither side. Used concentrations 10, 20, 40 give
		/// false for EC 30 and true for EC 50; no used points give true.
		/// </summary>
		protected virtual bool TestForEcConcExtrapolate(DataPointCollection points, double ecxxConc)
		{
			bool lowerThan = false, higherThan = false;
			
			foreach(DataPoint point in points)
			{
				if(point.UsedInCalculation)
				{
					if(point.Concentration > ecxxConc)
					{
						higherThan = true;
					}
					else if(point.Concentration < ecxxConc)
					{
						lowerThan = true;
					} // end if-else
				} // end if
			} // end foreach
			return (!(higherThan == true && lowerThan == true));
		} // end TestForEcConcExtrapolate()
		
		/// <summary>
		/// Collects diagnostics for a failed fit. The gamma scans include invalid and deleted
		/// points, the highest percent effect counts only valid, non-deleted ones, and the lowest
		/// counts only effects below −0.05.
		/// </summary>
		protected virtual void HandleBadRegression(DataPointCollection points, TestProtocol protocol, out bool showHighPercentEffect, out double highPercentEffect, out bool showLowPercentEffect, out double lowPercentEffect, out Regression.Recommendation recommendation)
		{
			double highestGamma = Regression.SortMaxInit;
			double lowestGamma = Regression.SortMinInit;
			double highestPercentEffect = Regression.SortMaxInit;
			double lowestPercentEffect = Regression.SortMinInit;
			showHighPercentEffect = false;
			highPercentEffect = 0;
			showLowPercentEffect = false;
			lowPercentEffect = 0;
			recommendation = Recommendation.None;
						
			foreach(DataPoint point in points)
			{
				if(point.Gamma > highestGamma)
				{
					highestGamma = point.Gamma;
				}
				
				// Ignores gammas at or below the reduction's GammaLowerLimit; if none remain,
				// lowestGamma keeps its seed of 1000.
				if(point.Gamma > this.Reduction.GammaLowerLimit && point.Gamma < lowestGamma)
				{
					lowestGamma = point.Gamma;
				}
				
				if(point.PercentEffect > highestPercentEffect && !point.Invalid && !point.Deleted)
				{
					highestPercentEffect = point.PercentEffect;
				}
				
				if(point.PercentEffect < -0.05 && point.PercentEffect < lowestPercentEffect)
				{
					lowestPercentEffect = point.PercentEffect;
				}
			} // end foreach
			
			// A lowest gamma of 1 or more, or no qualifying gamma at all (seed 1000), gives
			// TestRecommendation1. Otherwise TestRecommendation2 applies when the units are not
			// "%" or the initial concentration is under 80.
			if(lowestGamma >= 1)
			{
				recommendation = Recommendation.TestRecommendation1;
			}
			else if(lowestGamma <= 1)
			{
				if((protocol.ConcentrationUnits == "%" && 
					protocol.InitialConcentration < Regression.RecommendationInitConc) || 
				   (protocol.ConcentrationUnits != "%"))
				{
					recommendation = Recommendation.TestRecommendation2;
				}
			} // end if-else
			
			// Always true when called from OnNoPoints or OnOnePoint, since Calculate has just
			// reset the factor. With hormesis and a negative effect found, the low effect is
			// shown; otherwise the highest valid effect is shown, if one was found.
			if(m_confFactor == InvalidConfFactor)
			{
				if(m_reduction.Hormesis && lowestPercentEffect < 0.0)
				{
					showLowPercentEffect = true;
					lowPercentEffect = lowestPercentEffect;
				}
				else if(highestPercentEffect != SortMaxInit)
				{
					showHighPercentEffect = true;
					highPercentEffect = highestPercentEffect;
				} // end if-elseif
			} // end if
		} // end HandleBadRegression()
		#endregion
	} // end class Regression  
} // end namespace GARDETRA.MicrotoxOmni.Core.Calculations
