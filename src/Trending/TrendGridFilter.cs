/*
 * Converts every sample result into a trend point for a grid. Unlike the graph filter, it walks
 * the whole collection, sets no monitor field, and computes no limits, SPC labels or axis scale.
 */
using System;
using GARDETRA.MicrotoxOmni.Core.Calculations;
using static GARDETRA.MicrotoxOmni.Core.Calculations.Reduction;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Trending
{
    public class TrendGridFilter
    {
        public TrendGridFilter(SampleResultCollection sampleResults)
        {
            SampleResults = sampleResults;
        }

        /// <summary>
        /// Replacing the results clears the previous points; null is rejected.
        /// </summary>
        public virtual SampleResultCollection SampleResults
        {
            get { return m_sampleResults; }
            set { if (value == null) throw new System.ArgumentNullException(); m_sampleResults = value; m_trendDataPoints.Clear(); }
        }

        public virtual double MonitorEcxx
        {
            get { return m_monitorEcxx; }
            set { if (value < Regression.EcMin || value > Regression.EcMax) throw new System.ArgumentException(); m_monitorEcxx = value; }
        }

        public virtual TrendDataPointCollection TrendDataPoints { get { return m_trendDataPoints; } }

        /// <summary>
        /// Points are appended to the existing list, which only the SampleResults setter clears, so
        /// repeated calls accumulate points.
        /// </summary>
        public void Execute(TimePeriod period)
        {
            TrendDataPoint trendPoint = null;
            for (int ndx = 0; ndx < SampleResults.Count; ndx++)
            {
                try
                {
                    trendPoint = new TrendDataPoint(period, m_sampleResults[ndx]);
                    trendPoint.Calculate(m_monitorEcxx);
                }
                catch (ReductionException exc)
                {
                    // Fatal errors abort; an invalid correction factor skips the result, and every
                    // other non-fatal reduction or regression error still keeps the point.
                    if (exc.ErrorSeverity == Core.Common.MicrotoxOmniException.Severity.Fatal)
                        throw exc;
                    if (exc.ErrorCode == ReductionException.Code.InvalidCorrectionFactor)
                        continue;           // ignore this reading, continue to next
                }
                catch (RegressionException exc)
                {
                    if (exc.ErrorSeverity == Core.Common.MicrotoxOmniException.Severity.Fatal)
                        throw exc;
                }
                m_trendDataPoints.Add(trendPoint);
            }
        }

		protected TrendDataPointCollection m_trendDataPoints = new TrendDataPointCollection();
        protected SampleResultCollection m_sampleResults = null;
        /// <summary>
        /// Default Ecxx passed to each point's calculation.
        /// </summary>
        protected double m_monitorEcxx = 49.5;
    }
}
