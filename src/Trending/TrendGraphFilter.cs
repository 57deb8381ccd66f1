/*
 * Turns sample results into trend graph points. Execute builds one point per plotted result for a
 * chosen monitor field and drops results that yield no value. CalcControlLimits gives each point a
 * mean, limits and any SPC rule label, and FindYAxisScale pads a Y range around the points and
 * limits. All three share m_trendPoints, so settings must be in place before Execute, and the
 * points and auto-scale range are read after it.
 */
using System;
using GARDETRA.MicrotoxOmni.Core.Results;
using GARDETRA.MicrotoxOmni.Core.Calculations;
using static GARDETRA.MicrotoxOmni.Core.Calculations.Reduction;

namespace GARDETRA.MicrotoxOmni.Core.Trending
{
    public class TrendGraphFilter
    {
        public TrendGraphFilter(SampleResultCollection sampleResults)
        {
            SampleResults = sampleResults;
        }
        /// <summary>
        /// Replacing the results clears the points built from the old collection; null is rejected.
        /// </summary>
        public virtual SampleResultCollection SampleResults
        {
            get { return m_sampleResults; }
            set
            {
                if (value == null) throw new System.ArgumentNullException();
                m_sampleResults = value; m_trendPoints.Clear();
            }
        }

        public virtual double MonitorEcxx
        {
            get { return m_monitorEcxx; }
            set { if (value < Regression.EcMin || value > Regression.EcMax) throw new System.ArgumentException(); m_monitorEcxx = value; }
        }

        public virtual TrendDataPointCollection TrendDataPoints { get { return m_trendPoints; } }

        /// <summary>
        /// Execute indexes the collection from zero up to this count, so it must not exceed the
        /// collection's Count.
        /// </summary>
        public virtual int NumPlotPoints { get { return m_numPlotPoints; } set { m_numPlotPoints = value; } }
        public virtual ControlLimit ControlLimitSetting { get { return m_controlLimit; } set { m_controlLimit = value; } }
        /// <summary>
        /// Window size for the mean and ranges; Fixed limits freeze after this many points, and SPC
        /// rules apply only after it.
        /// </summary>
        public virtual int NumLimitPoints { get { return m_numLimitPoints; } set { m_numLimitPoints = value; } }
        public virtual int StandardDeviations { get { return m_standardDeviations; } set { m_standardDeviations = value; } }
        public virtual bool ApplySpcRule1 { get { return m_spcRule1; } set { m_spcRule1 = value; } }
        public virtual bool ApplySpcRule2 { get { return m_spcRule2; } set { m_spcRule2 = value; } }
        public virtual bool ApplySpcRule3 { get { return m_spcRule3; } set { m_spcRule3 = value; } }
        public bool AutoScaleYAxis { get { return m_autoScaleYAxis; } set { m_autoScaleYAxis = value; } }
        public double AutoScaleYAxisMin { get { return m_autoScaleYAxisMin; } }
        public double AutoScaleYAxisMax { get { return m_autoScaleYAxisMax; } }
        public double ManualYAxisMin { get { return m_manualYAxisMin; } set { m_manualYAxisMin = value; } }
        public double ManualYAxisMax { get { return m_manualYAxisMax; } set { m_manualYAxisMax = value; } }

        public void Execute(TimePeriod period, TrendSite.MonitorField monitorField)
        {
            TrendDataPoint trendPoint = null;
            // Rejected before the old points are cleared, so they survive a bad call.
            if (monitorField == TrendSite.MonitorField.None) throw new System.ArgumentException();
            m_trendPoints.Clear();
            for (int ndx = 0; ndx < NumPlotPoints; ndx++)
            {
                try
                {
                    trendPoint = new TrendDataPoint(period, m_sampleResults[ndx]);
                    trendPoint.MonitorField = monitorField;
                    trendPoint.Calculate(m_monitorEcxx);
                }
                catch (ReductionException exc)
                {
                    // Fatal errors abort the run; an invalid correction factor drops only this
                    // result, and other non-fatal reduction errors keep the point.
                    if (exc.ErrorSeverity == Core.Common.MicrotoxOmniException.Severity.Fatal)
                        throw exc;
                    if (exc.ErrorCode == ReductionException.Code.InvalidCorrectionFactor)
                        continue;           // ignore this reading, continue to next
                }
                catch (RegressionException exc)
                {
                    if (exc.ErrorSeverity == Core.Common.MicrotoxOmniException.Severity.Fatal)
                        throw exc;
                    // Only a two-point fit keeps its values; the mean percent effect is the reduction's
                    if (exc.ErrorCode != RegressionException.Code.NumDataPoints2 && monitorField != TrendSite.MonitorField.AvgPercentEffect)
                        continue;           // no fitted value to trend, continue to next
                }
                m_trendPoints.Add(trendPoint);
            }
            // No points means no limits or scaling, and the previous auto-scale range is left
            // unchanged.
            if (m_trendPoints.Count <= 0) return;

            // Limits come first because FindYAxisScale reads each point's Upper and Lower.
            CalcControlLimits();
            if (AutoScaleYAxis) FindYAxisScale(monitorField);
        }

        /// <summary>
        /// Takes the lowest and highest monitor values, plus the limits unless limits are off, and
        /// widens each by AutoScale. Both extremes start at zero, so zero is always inside the
        /// range; e.g. values from -5 to 20 give a range of -5.5 to 22.
        /// </summary>
        protected void FindYAxisScale(TrendSite.MonitorField monitorField)
        {
            double yMax = 0.0;
            double yMin = 0.0;

            foreach (TrendDataPoint trendPoint in m_trendPoints)
            {
                if (ControlLimitSetting != ControlLimit.SwitchOff)
                {
                    if (trendPoint.Upper > yMax)
                        yMax = trendPoint.Upper;
                }
                if (trendPoint.MonitorValue > yMax)
                    yMax = trendPoint.MonitorValue;
                if (ControlLimitSetting != ControlLimit.SwitchOff)
                {
                    if (trendPoint.Lower < yMin)
                        yMin = trendPoint.Lower;
                }
                if (trendPoint.MonitorValue < yMin)
                    yMin = trendPoint.MonitorValue;
            }

            // Set up the plot range for Y-axis
            if (yMin >= 0) m_autoScaleYAxisMin = yMin - yMin * AutoScale;
            else m_autoScaleYAxisMin = yMin + yMin * AutoScale;
            if (yMax >= 0) m_autoScaleYAxisMax = yMax + yMax * AutoScale;
            else m_autoScaleYAxisMax = yMax - yMax * AutoScale;
           }

        /// <summary>
        /// Walks the points in order, keeping a window of up to NumLimitPoints accepted points in
        /// trendFilter. sumMon sums the window plus the current value, sigCtl sums absolute
        /// differences between consecutive accepted values, and limitPtCount is the accepted count
        /// plus one. Each point gets the window mean and limits at mean plus or minus
        /// StandardDeviations times sigma. A point labelled by an SPC rule becomes a graph hole and
        /// its additions are undone.
        /// </summary>
        protected void CalcControlLimits()
        {
            int nd2temp = 1;
            int nd3temp = 1;
            int limitPtCount = 1;
            // Run directions for rules 2 and 3 (above the mean, above the previous value), seeded
            // at point NumLimitPoints - 1.
            bool ind2 = false;
            bool ind3 = false;

            if (ControlLimitSetting == ControlLimit.SwitchOff) return;
            if (m_trendPoints.Count <= 0) return;

            TrendDataPointCollection trendFilter = new TrendDataPointCollection();
            TrendDataPoint trendPoint;
            double sumMon, calCtl, sigCtl, range, rangeOld;
            double sigma, monitorValueOld;
            sumMon = .0; range = .0;
            sigma = .0; sigCtl = .0;

            for (int ndx = 0; ndx < m_trendPoints.Count; ndx++)
            {
                // Reset each pass so the undo below only restores what this point removed.
                rangeOld = 0.0; monitorValueOld = 0.0;
                trendPoint = m_trendPoints[ndx];
                sumMon += trendPoint.MonitorValue;
                // Once the window holds NumLimitPoints accepted values, its oldest value leaves
                // the sum. E.g. with NumLimitPoints 3 and accepted values 2, 4, 6, the value 8
                // makes sumMon 20 and removeFirst 0, then sumMon 18 over calCtl 3 gives a mean of
                // 6.
                if (limitPtCount > NumLimitPoints)
                {
                    int removeFirst = limitPtCount - NumLimitPoints - 1;
                    monitorValueOld = trendFilter[removeFirst].MonitorValue;
                    sumMon -= monitorValueOld;
                }
                // calCtl counts the values in sumMon: accepted count plus one, capped at
                // NumLimitPoints.
                if (limitPtCount > NumLimitPoints)
                    calCtl = NumLimitPoints;
                else
                    calCtl = limitPtCount;

                // Rolling updates sigma at every point; Fixed updates it only within the first
                // NumLimitPoints points, after which limits are copied forward.
                if (ndx <= NumLimitPoints - 1 && ControlLimitSetting == ControlLimit.Fixed
                    || (ControlLimitSetting == ControlLimit.Rolling))
                {
                    // A difference needs an accepted predecessor, so the first point keeps sigma
                    // at zero and its limits equal to its mean.
                    if (ndx > 0 && limitPtCount > 1)
                    {
                        // Calculate sum of ranges begins with first point after one limit point
                        range = System.Math.Abs(trendPoint.MonitorValue - trendFilter.Last.MonitorValue);
                        sigCtl += range;
                        if (limitPtCount > NumLimitPoints + 1)
                        {
                            int removeFirst = limitPtCount - NumLimitPoints - 1;
                            int removeSecond = limitPtCount - NumLimitPoints - 2;
                            rangeOld = System.Math.Abs(trendFilter[removeFirst].MonitorValue - trendFilter[removeSecond].MonitorValue);
                            sigCtl -= rangeOld;
                        }
                        // E.g. after accepted values 2, 4, 6 with NumLimitPoints 3, sigCtl is 4
                        // and calCtl is 3, so sigma is 4 / (2 * 1.128), about 1.77.
                        sigma = sigCtl / ((calCtl - 1) * Sigma);
                    }
                }
                // Calculate mean and control limits
                trendPoint.Mean = sumMon / calCtl;
                // Every Fixed point from index NumLimitPoints on inherits its predecessor's
                // limits, so all of them share the limits of point NumLimitPoints - 1.
                if (ControlLimitSetting == ControlLimit.Fixed && ndx > NumLimitPoints - 1)
                {
                    trendPoint.Upper = m_trendPoints[ndx - 1].Upper;
                    trendPoint.Lower = m_trendPoints[ndx - 1].Lower;
                }
                else
                {
                    trendPoint.Upper = trendPoint.Mean + sigma * StandardDeviations;
                    trendPoint.Lower = trendPoint.Mean - sigma * StandardDeviations;
                }

                // Seeding reads the preceding point, so it needs NumLimitPoints of at least two.
                if (ndx == NumLimitPoints - 1)
                {
                    // Calculate spc 2 initial values
                    ind2 = (trendPoint.MonitorValue > trendPoint.Mean);
                    // Calculate spc 3 initial values
                    ind3 = (trendPoint.MonitorValue > m_trendPoints[ndx - 1].MonitorValue);
                }
                // Apply spc rules discard points that fail
                if (ndx > NumLimitPoints - 1)
                {
                    if (ApplySpcRule1)
                    {
                        // SPC Rule One
                        if (trendPoint.MonitorValue > trendPoint.Upper || trendPoint.MonitorValue < trendPoint.Lower)
                            trendPoint.SpcLabel = TrendDataPoint.Spc1;
                    }
                    // Rule 2 counts a run on one side of the mean, seeded with the last point
                    // before checking starts; a point on the other side restarts the count at
                    // Spc2Reset and flips the side. E.g. with Spc2Limit 5, the fourth checked
                    // point in a row above the mean (fifth counting the seed) is labelled.
                    if (ApplySpcRule2)
                    {
                        // SPC Rule Two
                        if ((ind2 && trendPoint.MonitorValue > trendPoint.Mean) || (ind2 == false && trendPoint.MonitorValue < trendPoint.Mean))
                            nd2temp++;
                        else
                        {
                            nd2temp = Spc2Reset;
                            ind2 = !ind2;
                        }
                        if (nd2temp >= Spc2Limit)
                            trendPoint.SpcLabel = TrendDataPoint.Spc2;
                    }
                    // Rule 3 does the same for rising or falling values against the previous point
                    // in m_trendPoints, even a discarded one; a later rule's label replaces an
                    // earlier one.
                    if (ApplySpcRule3)
                    {
                        // SPC Rule Three
                        double remPreviousValue = m_trendPoints[ndx - 1].MonitorValue;
                        if ((ind3 && trendPoint.MonitorValue > remPreviousValue) || (!ind3 && trendPoint.MonitorValue < remPreviousValue))
                            nd3temp++;
                        else
                        {
                            nd3temp = Spc3Reset;
                            ind3 = !ind3;
                        }
                        if (nd3temp >= Spc3Limit)
                            trendPoint.SpcLabel = TrendDataPoint.Spc3;
                    }
                }
                if (trendPoint.SpcLabel != TrendDataPoint.SpcBlank)   // test point for SPC failure
                {                                       // subtract discarded value from sum
                    sumMon = sumMon - trendPoint.MonitorValue + monitorValueOld; // before discarding
                    sigCtl = sigCtl - range + rangeOld;                          // add old values back
                    // Discarded points keep their mean and limits and stay in m_trendPoints, but
                    // never enter trendFilter, so later windows skip them.
                    trendPoint.IsGraphHole = true;
                }
                else
                {
                    trendFilter.Add(trendPoint);
                    limitPtCount++;
                    if (ndx > NumLimitPoints - 1)
                        trendPoint.IsGraphHole = false;
                }
            }
        }

        /// <summary>
        /// Rolling recomputes limits per point, Fixed freezes them after NumLimitPoints points, and
        /// SwitchOff skips limits, SPC labels and limits in scaling.
        /// </summary>
        public enum ControlLimit
        {
            Rolling = 0,
            Fixed = 1,
            SwitchOff = 2
        };
        protected TrendDataPointCollection m_trendPoints = new TrendDataPointCollection();
        protected SampleResultCollection m_sampleResults = null;
        protected ControlLimit m_controlLimit = ControlLimit.SwitchOff;
        protected double m_monitorEcxx = 49.5;
        protected double m_autoScaleYAxisMin = 0.0;
        protected double m_autoScaleYAxisMax = 0.0;
        protected double m_manualYAxisMax = 0.0;
        protected double m_manualYAxisMin = 0.0;
        protected int m_numPlotPoints = 0;
        protected int m_numLimitPoints = 0;
        protected int m_standardDeviations = 0;
        protected bool m_spcRule1 = false;
        protected bool m_spcRule2 = false;
        protected bool m_spcRule3 = false;
        protected bool m_autoScaleYAxis = false;
        public const int MinControlLimitPoints = 20;
        protected const int Spc2Reset = 1;                // Rule 2 number that resets a run
        protected const int Spc2Limit = 5;                // and limit that causes Rule 2 failure
        protected const int Spc3Reset = 1;                // Rule 3 number that resets a run
        protected const int Spc3Limit = 5;                // and limit that causes Rule 3 failure
        protected const double AutoScale = 0.1;
        /// <summary>
        /// Divisor applied to the mean difference between consecutive accepted values to get sigma.
        /// </summary>
        protected const double Sigma = 1.128;
    }
}
