/*
 * Builds the statistics text for a confirmation test by overriding only the body used when no
 * calculation exception was recorded. The body has six lines taken only from the reduction: four
 * mean light readings, the mean percent effect and the percent correction factor. The base
 * GetStatistics still prepends messages that read m_regression, so both calculation objects must
 * be set through SetCalculations before formatting.
 */
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Format
{
	/// <summary>
	/// Class to format the stastics for a confirmation test.
	/// </summary>
	public class ConfirmationStatFormat : StatFormat
	{
		/// <summary>
		/// Significant figures to display.
		/// </summary>
		protected const int SigFigures = 4;
        /// <summary>
        /// Two significant figures for the percent correction factor, so a value such as 95.4 has
        /// two integer digits and is rounded to a whole number with no decimals.
        /// </summary>
        protected const int PercentCFSigFigures = 2;

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="result">The sample result</param>
        /// <param name="testTime">Test time of test in seconds</param>
        public ConfirmationStatFormat(SampleResult result, int testTime)
            : base(result, testTime)
        {
            m_result = result;
            m_testTime = testTime;
        }
        #endregion Constructors

        protected override string GetStatsNoException()
        {
            string result = OmniResources.LoadString("StatFormat.MeanControlI0") +
                    FormatUtility.FormatSignificantDigits(this.m_reduction.MeanTime0Control, SigFigures) + CRLF;
            result = result + OmniResources.LoadString("StatFormat.MeanControlIt") +
                    FormatUtility.FormatSignificantDigits(this.m_reduction.MeanTimeTControl, SigFigures) + CRLF;
            result = result + OmniResources.LoadString("StatFormat.MeanSampleI0") +
                    FormatUtility.FormatSignificantDigits(this.m_reduction.MeanTime0Sample, SigFigures) + CRLF;
            result = result + OmniResources.LoadString("StatFormat.MeanSampleIt") + 
                    FormatUtility.FormatSignificantDigits(this.m_reduction.MeanTimeTSample, SigFigures) + CRLF;
            result = result + OmniResources.LoadString("StatFormat.MeanPercentEffect") +
                    FormatUtility.FormatSignificantDigits(this.m_reduction.MeanPercentEffect, SigFigures) + CRLF;
            // The final line ends with a blank line, unlike the CRLF after each earlier value,
            // which separates the block from whatever follows.
            result = result + OmniResources.LoadString("StatFormat.PercentCorrectionFactor") +
                    FormatUtility.FormatSignificantDigits(this.m_reduction.PercentCorrectionFactor, PercentCFSigFigures) + "\r\n\r\n";

            return result;
        } // end GetStatsNoException first part
	} // end class ConfirmationStatFormat 

} // end namespace GARDETRA.MicrotoxOmni.Core.Format
