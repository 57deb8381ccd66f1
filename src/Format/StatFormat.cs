/*
 * Builds the multi-line statistics text for a sample result from its reduction and regression
 * calculations. The constructor stores the result and test time, and SetCalculations must then
 * supply the reduction, the regression and any calculation exception before GetStatistics is
 * called, because the message step reads both calculation objects without a null check.
 * GetStatistics picks one of three virtual body builders by exception type and prepends warning
 * messages. Each builder joins small virtual section methods that load localized labels, format
 * numbers to four significant figures and end lines with CRLF, so subclasses can replace a whole
 * body or single sections.
 */
using GARDETRA.MicrotoxOmni.Core.Common;
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Format
{
	/// <summary>
	/// Base class of the statistics formatter.
	/// </summary>
	public class StatFormat
	{
        #region Protected Constants
        protected const string Blank = "";
        protected const string CRLF = "\r\n";
        protected const string Colon = ": ";
        protected const string Divide = "/";
        protected const string Equal = " = ";
        /// <summary>
        /// The LOG pieces, Divide and the parentheses are put together by GetEstimatingEquation
        /// into the printed regression formula.
        /// </summary>
        protected const string LogC = "  LOG C = ";
        protected const string LogG = " x LOG G ";
        protected const string LogGRevReg = "LOG G - ";
		protected const string Plus = "+";
        protected const string Semicolon = "; ";
        protected const string LeftParen = "(";
        protected const string RightParen = ")";
        #endregion Protected Constants

        /// <summary>
		/// The sample result.
		/// </summary>
		protected SampleResult m_result = null;

		/// <summary>
		/// The reduction calculations.
		/// </summary>
		protected GARDETRA.MicrotoxOmni.Core.Calculations.Reduction m_reduction = null;
        
        /// <summary>
		/// The regression calculations.
		/// </summary>
		protected GARDETRA.MicrotoxOmni.Core.Calculations.Regression m_regression = null;

		/// <summary>
		/// An exception that occurred during the calculations, null if no
		/// exceptions occurred.
		/// </summary>
		protected MicrotoxOmniException m_statException = null;

		/// <summary>
		/// Test time of test in seconds, in minutes if toxicity test.
		/// </summary>
		protected int m_testTime = 0;


		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="result">The sample result</param>
		/// <param name="testTime">Test time of test in seconds</param>
		public StatFormat( SampleResult result, int testTime )
		{
			m_result = result;
			m_testTime = testTime;
		}


		/// <summary>
		/// Initialize the calculations.
		/// </summary>
		/// <param name="reduction">Reduction calcuations</param>
		/// <param name="regression">Regression calculations</param>
		/// <param name="calcException">Calculation exception if an
		/// exception occurred, otherwise null</param>
		public virtual void SetCalculations( GARDETRA.MicrotoxOmni.Core.Calculations.Reduction reduction,
			GARDETRA.MicrotoxOmni.Core.Calculations.Regression regression, MicrotoxOmniException calcException )
		{
			m_reduction = reduction;
			m_regression = regression;
			// All three values are replaced together, so a later call with a null exception
			// switches GetStatistics back to the normal body.
			m_statException = calcException;
		}


		/// <summary>
		/// Returns the statistics.
		/// </summary>
		/// <returns>The statistics info</returns>
		public virtual string GetStatistics( )
		{

			 string result = Blank;

			 // An exception that is neither a ReductionException nor a RegressionException matches
			 // no branch and leaves the body blank, so only the messages are returned.
			 if ( null == m_statException )
			 {
				 result = this.GetStatsNoException( );
			 }
			 else if ( m_statException is GARDETRA.MicrotoxOmni.Core.Calculations.ReductionException )
			 {
				 result = this.GetStatsReductionException( ( GARDETRA.MicrotoxOmni.Core.Calculations.ReductionException )m_statException );
			 }
			 else if ( m_statException is GARDETRA.MicrotoxOmni.Core.Calculations.RegressionException )
			 {
				 result = this.GetStatsRegressionException( ( GARDETRA.MicrotoxOmni.Core.Calculations.RegressionException )m_statException );
			 }

			 // prepend message string
			 result = this.GetStatMessages( ) + result;

			 return result;

		} // end GetStatistics

        protected virtual string GetStatMessages()
        {
            string result = Blank;

            // Each flag adds its own line, so several warnings can stack in this fixed order.
            if (m_reduction.Hormesis)
            {
                result = result + Resources.OmniResources.LoadString("StatFormat.Hormesis") + CRLF;
            }

            if (m_regression.Homogeneous == false)
            {
                result = result + Resources.OmniResources.LoadString("StatFormat.Homogeneous") + CRLF;
            }

            // recommendations code
            if (m_regression.RecommendationCode != GARDETRA.MicrotoxOmni.Core.Calculations.Regression.Recommendation.None)
            {
                // The resource key is built from the enum member name, so every Recommendation
                // value other than None needs a matching StatFormat resource entry.
                string value = "StatFormat." + m_regression.RecommendationCode.ToString();
                result = result + Resources.OmniResources.LoadString(value) + CRLF;
            }

            if (m_regression.ShowLowPercentEffect)
            {
                result = result + Resources.OmniResources.LoadString("StatFormat.LowestPercentEffect") +
                    Colon + FormatUtility.FormatSignificantDigits(m_regression.LowPercentEffect, 4) + "%\r\n";
            }
            if (m_regression.ShowHighPercentEffect)
            {
                result = result + Resources.OmniResources.LoadString("StatFormat.HighestPercentEffect") +
                    Colon + FormatUtility.FormatSignificantDigits(m_regression.HighPercentEffect, 4) + "%\r\n";
            }

            // The extra blank line is added only when a message was written, keeping no gap above
            // the body otherwise.
            if (result.Length > 0)
            {
                result = result + CRLF;
            }

            return result;

        }

		/// <summary>
		/// Normal section order: EC concentration, confidence range, extrapolation note, confidence
		/// factor, equation, toxicity units with their range, correction factor, gamma slope,
		/// coefficient of determination.
		/// </summary>
		protected virtual string GetStatsNoException()
		{
			string result = GetECConcentration();
			result = result + GetConfidenceRange();
			result = result + GetECConcentrationExtrapolated();
			result = result + GetConfidenceFactor();
			result = result + GetEstimatingEquation();
			result = result + GetToxicityUnits( true );
			result = result + GetCorrectionFactor();
			result = result + GetGammaSlope();
			result = result + GetCoeffDetermination();
			return result;
		} // end GetStatsNoException first part


		protected virtual string GetStatsReductionException( 
			GARDETRA.MicrotoxOmni.Core.Calculations.ReductionException exception )
		{
			string result = Blank;

			// EC Concentration not calculated
			GARDETRA.MicrotoxOmni.Core.Calculations.ReductionException.Code errorCode = exception.ErrorCode;
			// Only InvalidCorrectionFactor produces text; any other reduction code returns an
			// empty body, so the output holds just the messages.
			if ( GARDETRA.MicrotoxOmni.Core.Calculations.ReductionException.Code.InvalidCorrectionFactor
				== errorCode )
			{
				result = exception.GetErrorDisplayString() + CRLF;
			}

			return result;

		} // end GetStatsReductionException 



		protected virtual string GetStatsRegressionException( 
			GARDETRA.MicrotoxOmni.Core.Calculations.RegressionException exception )
		{
			string result = Blank;

			GARDETRA.MicrotoxOmni.Core.Calculations.RegressionException.Code errorCode = exception.ErrorCode;
			switch ( errorCode )
			{
				// With zero points the correction factor line gets an extra CRLF, unlike the
				// one-point case.
				case GARDETRA.MicrotoxOmni.Core.Calculations.RegressionException.Code.NumDataPoints0:
					result = result + exception.GetErrorDisplayString() + "\r\n\r\n";
					result = result + this.GetCorrectionFactor() + CRLF;
					break;


				case GARDETRA.MicrotoxOmni.Core.Calculations.RegressionException.Code.NumDataPoints1:
					result = result + exception.GetErrorDisplayString() + "\r\n\r\n";
					result = result + this.GetCorrectionFactor();
					break;
                    
                // With two points the EC values are still shown, with an extra note beside the
                // default EC label, but the confidence range, confidence factor and coefficient of
                // determination are left out, and toxicity units appear without their range.
                case GARDETRA.MicrotoxOmni.Core.Calculations.RegressionException.Code.NumDataPoints2:
                    result = result + GetECConcentration();
                    result = result + GetECICString() + MicrotoxOmniSettings.Instance().Calculations.DefaultECValue.ToString() + " " + Resources.OmniResources.LoadString("StatFormat.NumDataPoints2EC") + CRLF;
                    result = result + GetECConcentrationExtrapolated();
                    result = result + exception.GetErrorDisplayString() + "\r\n\r\n";
                    result = result + GetEstimatingEquation();
                    result = result + GetToxicityUnits(false);
                    result = result + GetCorrectionFactor();
                    result = result + GetGammaSlope();
                    break;

                case GARDETRA.MicrotoxOmni.Core.Calculations.RegressionException.Code.NumDataPoints2WithReplicate:
                case GARDETRA.MicrotoxOmni.Core.Calculations.RegressionException.Code.NumDataPoints2WithSameGamma:
					result = result + exception.GetErrorDisplayString() + "\r\n\r\n";
					result = result + GetCorrectionFactor();
					break;

				// These codes show only the error text, with no correction factor; codes not
				// listed in the switch return blank.
				case GARDETRA.MicrotoxOmni.Core.Calculations.RegressionException.Code.ZeroVariance:
				case GARDETRA.MicrotoxOmni.Core.Calculations.RegressionException.Code.InvalidConfidenceFactor:
				case GARDETRA.MicrotoxOmni.Core.Calculations.RegressionException.Code.InvalidWETConcentrationCoverage:
				case GARDETRA.MicrotoxOmni.Core.Calculations.RegressionException.Code.InvalidWETHighConcentration:
					result = result + exception.GetErrorDisplayString() + "\r\n\r\n";
					break;
			}

			return result;
		}


        protected virtual string GetECICString()
        {
            // The prefix is joined to DefaultECValue by callers, so a default of 50 gives EC50 or
            // IC50 depending on the UseEC setting.
            if (MicrotoxOmniSettings.Instance().Calculations.UseEC)
            {
                return "EC";
            }
            else
            {
                return "IC";
            }
        }

        protected virtual string GetECConcentration()
        {
            string concentration = Resources.OmniResources.LoadString("StatFormat.ECConcentration");
            return GetECICString() + MicrotoxOmniSettings.Instance().Calculations.DefaultECValue.ToString() + " " + concentration + Colon +
                        FormatUtility.FormatSignificantDigits(m_regression.EcConcentration, 4) + m_result.Protocol.ConcentrationUnits + CRLF;
        }

        protected virtual string GetConfidenceRange()
        {
            string confidenceRange = Resources.OmniResources.LoadString("StatFormat.95ConfidenceRange");
            string result = LeftParen + confidenceRange + Colon +
                    FormatUtility.FormatSignificantDigits(m_regression.EcConfidenceLow, 4);
            string range = " " + Resources.OmniResources.LoadString("StatFormat.RangeTo") + " ";
            result = result + range +
                    FormatUtility.FormatSignificantDigits(m_regression.EcConfidenceHigh, 4) + ")\r\n";
            return result;
        }

        protected virtual string GetECConcentrationExtrapolated()
        {
            string result = Blank;
            // The trailing CRLF is added whether or not the note is written, so a blank line
            // always follows the EC block.
            if (m_regression.EcConcentrationExtrapolated)
            {
                result = GetECICString() + MicrotoxOmniSettings.Instance().Calculations.DefaultECValue.ToString() + " ";
                result = result + Resources.OmniResources.LoadString("StatFormat.ECConcentrationsExtrapolated") + CRLF;
            }
            result = result + CRLF;
            return result;
        }

        protected virtual string GetConfidenceFactor()
        {
            string confidenceFactor = Resources.OmniResources.LoadString("StatFormat.95ConfidenceFactor");
            string result = confidenceFactor + Colon + FormatUtility.FormatSignificantDigits(m_regression.ConfidenceFactor, 4) + CRLF;
            result = result + CRLF;
            return result; 
        }

        protected virtual string GetEstimatingEquation()
        {
            string result = Resources.OmniResources.LoadString("StatFormat.EstimatingEquation") + Colon + CRLF;

            // Reverse regression prints LOG C = (LOG G - (intercept))/slope, using the gamma
            // intercept and gamma slope.
            if (m_regression.IsReverseRegression)
            {
                result = result + LogC + LeftParen + LogGRevReg + LeftParen +
                    FormatUtility.FormatSignificantDigits(m_regression.GammaIntercept, 4) +
                    RightParen + RightParen + Divide +
                    FormatUtility.FormatSignificantDigits(m_regression.GammaSlope, 4) + CRLF + CRLF;
            }
            else
            {
                // NOTE: only positive intercepts in formula
                string plusMinus = Blank;
                // A negative intercept already carries its minus sign when formatted, so the plus
                // is added only for zero or positive values: slope 1.234 and intercept -0.5 give
                // LOG C = 1.234 x LOG G -0.5000, and intercept 0.5 gives +0.5000.
                if (m_regression.ConcentrationIntercept < 0)
                {
                    plusMinus = Blank;
                }
                else
                {
                    plusMinus = Plus;
                }
                result = result + LogC +
                    FormatUtility.FormatSignificantDigits(m_regression.ConcentrationSlope, 4) + LogG + plusMinus +
                    FormatUtility.FormatSignificantDigits(m_regression.ConcentrationIntercept, 4) + CRLF + CRLF;
            }
            
            return result;
        }

        protected virtual string GetToxicityUnits(bool includeConfidenceRange)
        {
            string result = Blank;

            // When the setting is off, the section is empty and adds no spacing.
            if (MicrotoxOmniSettings.Instance().Calculations.CalcToxicityUnits)
            {
                // toxicity units
                string toxicityUnits = Resources.OmniResources.LoadString("StatFormat.ToxicityUnits");
                result = toxicityUnits + " (TU50): " + 
                        FormatUtility.FormatSignificantDigits(m_regression.ToxicityConcentration, 4);
                // With the range, the line ends in ")" plus CRLF and then a further CRLF, leaving
                // a blank line; without it, the value is followed by a single CRLF.
                if (includeConfidenceRange)
                {
                    result = result + " (" + FormatUtility.FormatSignificantDigits(m_regression.ToxicityConfidenceLow, 4);
                    string range = " " + Resources.OmniResources.LoadString("StatFormat.RangeTo") + " ";
                    result = result + range +
                        FormatUtility.FormatSignificantDigits(m_regression.ToxicityConfidenceHigh, 4) + ")\r\n";
                }
                result = result + CRLF;
            }

            return result;
        }

        protected virtual string GetCorrectionFactor()
        {
            string cfText;
            // Solid phase and hundred test protocols label the same MeanCorrectionFactor value as
            // an average control value, and other protocols call it a correction factor.
            if (m_reduction.Protocol is SolidPhaseTestProtocol ||
                m_reduction.Protocol is HundredTestProtocol)
            {
                cfText = Resources.OmniResources.LoadString("StatFormat.AverageControlValue");
            }
            else
            {
                cfText = Resources.OmniResources.LoadString("StatFormat.CorrectionFactor");
            }
            return cfText + Colon +
                    FormatUtility.FormatSignificantDigits(m_reduction.MeanCorrectionFactor, 4) + CRLF;
        }

        protected virtual string GetGammaSlope()
        {
            string gamma = Resources.OmniResources.LoadString("StatFormat.GammaSlope");
            return gamma + Colon +
                    FormatUtility.FormatSignificantDigits(m_regression.GammaSlope, 4) + CRLF;
        }

        protected virtual string GetCoeffDetermination()
        {
            string coeffDetermination = Resources.OmniResources.LoadString("StatFormat.CoeffDetermination");
            return coeffDetermination + Colon +
                    FormatUtility.FormatSignificantDigits(m_regression.CoeffOfDetermination, 4) + CRLF;
        }
	} // end class StatFormat

} // end namespace GARDETRA.MicrotoxOmni.Core.Format
