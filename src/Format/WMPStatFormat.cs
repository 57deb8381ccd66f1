/*
 * Produces statistics text for WMP results that never reports regression figures. The no-exception
 * path and both exception paths start with a positive-control specification failure notice when
 * the reduction reports one. Each path then ends with the no-statistics message.
 */
using C1.Win.C1Chart;
using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Format
{
    public class WMPStatFormat : StatFormat
    {
        public WMPStatFormat(SampleResult result, int testTime)
            : base(result, testTime)
        {
        }

        /// <summary>
        /// With no exception, the result is the optional failure notice plus the no-statistics
        /// line, ending in CRLF.
        /// </summary>
        protected override string GetStatsNoException()
        {
            string stats = "";

            stats += GetPositiveControlSpecificationMessage();

            stats += OmniResources.LoadString("StatFormat.NoStats") + CRLF;

            return stats;
        }

        /// <summary>
        /// The exception text from the base class goes between the failure notice and the
        /// no-statistics message. Unlike the no-exception path, nothing follows that message.
        /// </summary>
        protected override string GetStatsReductionException(ReductionException exception)
        {
            return GetPositiveControlSpecificationMessage() + base.GetStatsReductionException(exception) + CRLF
                + OmniResources.LoadString("StatFormat.NoStats");
        }

        protected override string GetStatsRegressionException(RegressionException exception)
        {
            return GetPositiveControlSpecificationMessage() + base.GetStatsRegressionException(exception) + CRLF
                + OmniResources.LoadString("StatFormat.NoStats");
        }

        /// <summary>
        /// Returns an empty string unless m_reduction reports a WMP positive-control specification
        /// failure. A failure gives the notice followed by a blank line.
        /// </summary>
        private string GetPositiveControlSpecificationMessage()
        {
            string msg = "";

            if (m_reduction.WMPPositiveControlSpecificationFailure())
            {
                msg = OmniResources.LoadString("StatFormat.PositiveControlSpecFailed") + "\r\n\r\n";
            }

            return msg;
        }
    }
}
