/*
 * Builds the plain-text statistics summary for a MutaTOX result. SetCalculations must run first:
 * it passes the calculations to the StatFormat base and caches the reduction as a
 * MutatoxReduction. GetStatsNoException then reads that cached reduction for the genotoxic
 * verdict, the number of positive samples, the mean control value and the control readings. A
 * regression exception gets no text of its own here.
 */
using System;

using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Common;
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Results;
using GARDETRA.MicrotoxOmni.Core.Protocol;

namespace GARDETRA.MicrotoxOmni.Core.Format
{
    /// <summary>
    /// MutatoxStatFormat Class is used to generate the Statistical result view for the MutaToxTest.
    /// </summary>
    public class MutatoxStatFormat : StatFormat
    {
        
        #region Class Members

        // cache the reduction object
        protected MutatoxReduction m_mutatoxReduction;

        #endregion

        #region Constructor

        /// <summary>
        /// Value constructor
        /// </summary>
        /// <param name="result">The Sample Result from the Test.</param>
        /// <param name="testTime">The test time of the Kinetic test.</param>
        public MutatoxStatFormat(SampleResult result, int testTime)
            : base(result, testTime)
        {
        }

        #endregion

        public override void SetCalculations(Reduction reduction, Regression regression, MicrotoxOmniException calcException)
        {
	        base.SetCalculations(reduction, regression, calcException);

            // snag the MutatoxReduction out of the reduction object
            m_mutatoxReduction = reduction as MutatoxReduction;
            // Any reduction that is not a MutatoxReduction makes this throw, so the stats methods
            // below use m_mutatoxReduction without a null check.
            if (m_mutatoxReduction == null)
            {
                throw new ArgumentNullException();
            }
        }

        

        #region Stat Helper Methods

        protected override string GetStatsNoException()
        {	
	        string text;
            string genotoxic;

            if (m_mutatoxReduction.PositiveGenotoxic)
            {
                genotoxic = OmniResources.LoadString("StatFormat.Positive");
            }
            else
            {
                genotoxic = OmniResources.LoadString("StatFormat.Negative");
            }

	        // Each line is label, Colon, value, CRLF, and the text is shown in this order:
	        // verdict, positive count, mean control, then control readings.
	        text = OmniResources.LoadString("StatFormat.GenotoxicResponse") + Colon + genotoxic + CRLF;

            text = text + OmniResources.LoadString("StatFormat.GenotoxicPositive") +
			        Colon + m_mutatoxReduction.NumPositiveSamples + CRLF;

		    text = text + OmniResources.LoadString("StatFormat.MeanControl") +
			    Colon + FormatUtility.FormatSignificantDigits(m_mutatoxReduction.MeanCorrectionFactor, 4) + CRLF;
            
            // Show Control Readings

            text = text + OmniResources.LoadString("StatFormat.ControlReadings") + ": \r\n";
            // All control readings share one line, and each TimeT reading is followed by
            // Semicolon, including the last.
            foreach (DataPoint dp in m_mutatoxReduction.ControlPoints)
            {
                text = text + FormatUtility.FormatLightReading(dp.TimeTReading) + Semicolon;
            }
	        return text;
        }

        /// <summary>
        /// Throws instead of formatting, so a regression exception that reaches this format is
        /// passed on to the caller.
        /// </summary>
        protected override string GetStatsRegressionException(RegressionException exception)
        {
            throw new NotSupportedException();
        }

        #endregion

    }
}
