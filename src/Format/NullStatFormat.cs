using GARDETRA.MicrotoxOmni.Core.Common;
using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Format
{
    /// <summary>
    /// NullStatFormat Class is used to generate the Statistical result view.
    /// </summary>
    public class NullStatFormat : StatFormat
    {
        #region Constructor

        /// <summary>
        /// Value constructor
        /// </summary>
        /// <param name="result">The Sample Result from the Test.</param>
        /// <param name="testTime">The test time of the Kinetic test.</param>
        public NullStatFormat(SampleResult result, int testTime)
            : base(result, testTime)
        {
        }

        #endregion

        #region Stat Helper Methods

        protected override string GetStatsReductionException(ReductionException exception)
        {
            // Keeps the base exception text and adds the no-statistics message after it.
            return base.GetStatsReductionException(exception) + CRLF +
                    OmniResources.LoadString("StatFormat.NoStats");
        }

        protected override string GetStatsRegressionException(RegressionException exception)
        {
            // Keeps the base exception text and adds the no-statistics message after it.
            return base.GetStatsRegressionException(exception) + CRLF +
                  OmniResources.LoadString("StatFormat.NoStats");
        }

        protected override string GetStatsNoException()
        {
            // Without an exception, only the no-statistics message is shown.
            return OmniResources.LoadString("StatFormat.NoStats") + CRLF;
        }

        protected override string GetStatMessages()
        {
            // This format adds no stat messages.
            return "";
        }

        #endregion
    }
}
