/*
 * Produces statistics text for WET results, adding a reverse-regression override notice in front
 * of the inherited statistics and the regression's correlation coefficient and residual variance
 * after them.
 */
using C1.Win.C1Chart;
using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Format
{
    public class WETStatFormat : StatFormat
    {
        #region Construction

        public WETStatFormat(SampleResult result, int testTime)
            : base(result, testTime)
        {
        }

        #endregion

        /// <summary>
        /// Keeps a fixed order: the override notice and a blank line, then the inherited
        /// statistics, then the WET figures.
        /// </summary>
        protected override string GetStatsNoException()
        {
            return OmniResources.LoadString("StatFormat.OverrideReverseRegression") + "\r\n\r\n" +
                base.GetStatsNoException() + GetWETStats();
        }

        /// <summary>
        /// Shows each value to four significant digits, and each line ends in CRLF.
        /// </summary>
        public virtual string GetWETStats()
        {
            return OmniResources.LoadString("StatFormat.CorrelationCoefficient") + Colon +
                FormatUtility.FormatSignificantDigits(m_regression.CorrelationCoefficient, 4) + CRLF +
                OmniResources.LoadString("StatFormat.ResidualVariance") + Colon +
                FormatUtility.FormatSignificantDigits(m_regression.ResidualVariance, 4) + CRLF;
        }
    }
}
