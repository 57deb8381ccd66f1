/*
 * Builds the statistics text for a comparison test by overriding only the body used when no
 * calculation exception was recorded. The base class still adds the warning messages in front and
 * handles the exception cases. The body has a significance-level header, then the percent
 * difference with its low-to-high significance range in parentheses. Four mean light readings
 * follow, for control and sample at time zero and at test time, and it ends with the base
 * correction factor line. It reads both m_reduction and m_regression, so SetCalculations must have
 * supplied them first.
 */
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Format
{
    /// <summary>
    /// Formats the statistics for a comparison test.
    /// </summary>
    public class ComparisonStatFormat : StatFormat
    {
        /// <summary>
        /// Significant figures to display.
        /// </summary>
        protected const int SigFigures = 4;


        /// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="result">The sample result</param>
		/// <param name="testTime">Test time of test in seconds</param>
		public ComparisonStatFormat( SampleResult result, int testTime )
			: base( result, testTime )
		{
			m_result = result;
			m_testTime = testTime;
		}


        /// <summary>
        /// Values go through FormatSignificantDigits with four figures, so the decimals depend on
        /// the integer part: 12.3456 has two integer digits and shows as 12.35, while 0.5 has none
        /// and shows as 0.5000.
        /// </summary>
        protected override string GetStatsNoException( )
		{
            string result = OmniResources.LoadString( "StatFormat.SigLevels" ) + ": \r\n\r\n";

            result = result + OmniResources.LoadString("StatFormat.PercentDifference") + CRLF +
                    FormatUtility.FormatSignificantDigits( this.m_reduction.PercentDifference, SigFigures ) +
                    " (" + FormatUtility.FormatSignificantDigits( this.m_regression.SigLevelLow, SigFigures ) +
                    " " + OmniResources.LoadString("StatFormat.RangeTo") + " " +
                     FormatUtility.FormatSignificantDigits( this.m_regression.SigLevelHigh, SigFigures ) + ")\r\n\r\n";
 
            result = result + OmniResources.LoadString("StatFormat.MeanControlI0") +
                FormatUtility.FormatSignificantDigits( this.m_reduction.MeanTime0Control, SigFigures ) + CRLF;
            result = result + OmniResources.LoadString("StatFormat.MeanControlIt") + 
                FormatUtility.FormatSignificantDigits( this.m_reduction.MeanTimeTControl, SigFigures ) + CRLF;
            result = result + OmniResources.LoadString("StatFormat.MeanSampleI0") +
                FormatUtility.FormatSignificantDigits( this.m_reduction.MeanTime0Sample, SigFigures ) + CRLF;
            result = result + OmniResources.LoadString("StatFormat.MeanSampleIt") +
                FormatUtility.FormatSignificantDigits( this.m_reduction.MeanTimeTSample, SigFigures ) + "\r\n\r\n";

            // The correction factor comes last and uses the base label choice, which depends on
            // the protocol type.
            result = result + this.GetCorrectionFactor();

			return result;
		} // end GetStatsNoException first part

     
    } // end class ComparisonStatFormat 

} // end namespace GARDETRA.MicrotoxOmni.Core.Format
