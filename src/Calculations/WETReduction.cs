using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	/// <summary>
	/// Summary description for WETReduction.
	/// </summary>
	public class WETReduction : TimeTReduction
	{
	    /// <summary>
	    /// Gamma values outside 0.02 to 200 are treated as invalid by the base reduction.
	    /// </summary>
	    public const double  WETGammaLower = 0.02;
		public const double  WETGammaUpper = 200.0;

		/// <summary>
		/// A concentration set needs at least this many valid points, otherwise the whole set is
		/// invalidated.
		/// </summary>
		public const int WETConcSetMinSize = 2;


		/// <summary>
		/// Points whose percent effect falls outside 70% to 130% of the set mean are marked as
		/// rogues. For example, a mean of 50 gives limits of 35 and 65.
		/// </summary>
		protected const double WETGammaDataQualityLowScale = 0.7;
        protected const double WETGammaDataQualityHighScale = 1.3;
		/// <summary>
		/// A rogue is dropped as a strong outlier when its gap to the median exceeds 76.5% of the
		/// rogue range.
		/// </summary>
		protected const double WETStrongOutlierCriticalValue = 0.765;
		protected const int WETControlDataQualityMin = 3;
		protected const int WETStrongOutlierQuorum = 3;

		protected const int FirstPass = 1;


		public WETReduction(TimePeriod timePeriod, SampleResult sampleResult) : base(timePeriod, sampleResult)
		{
		}

		/// <summary>
		/// Lower limit for a valid gamma value.
		/// </summary>
		public override double GammaLowerLimit
		{
			get { return WETGammaLower; }
		}

        /// <summary>
        /// Upper limit for a valid gamma value.
        /// </summary>
        public override double GammaUpperLimit
		{
			get { return WETGammaUpper; }
		}

		/// <summary>
		/// Calc the control correction factor – this derives from the TimeT Reduction except that
		/// we validate that we have sufficient control concentration items
		/// </summary>
		protected override bool CalcCorrectionFactor()
		{
			// With fewer than three control points no correction factor is computed, and the base
			// calculation is skipped.
			if (m_controlPoints.Count < WETControlDataQualityMin)
			{
				return false;
			}
			return base.CalcCorrectionFactor();
		}

		
		protected override void CalcPercentEffectSet()
		{
			DataPointCollection concentration = new DataPointCollection();
			DataPointCollection rogueCollection = new DataPointCollection();
			int setBeginIdx = 0;
			int passNumber = 0;
			double concValue = 0.0;
			double percentEffectMean = 0.0;

			// The base class fills in PercentEffect and Invalid first, and the filtering below
			// depends on those values.
			base.CalcPercentEffectSet();
			do
			{
				// Points are grouped by runs of equal concentration, so equal concentrations must
				// be adjacent in SamplePoints.
				concValue = SamplePoints[setBeginIdx].Concentration;
				concentration.Clear();

				while((setBeginIdx < SamplePoints.Count) && (concValue == SamplePoints[setBeginIdx].Concentration))
				{
					DataPoint p = SamplePoints[setBeginIdx];
					if(!p.Invalid)
					{
						concentration.Add(p);
					}
					setBeginIdx++;
				}

				if(concentration.Count < WETConcSetMinSize)
				{
					//
					// Data quality issue - non valid points
					//
					InvalidateSet(concentration);
					// In a do-while, continue jumps to the loop condition, so the next
					// concentration set is processed.
					continue;
				}

				passNumber = 0;
				do 
				{
					passNumber++;

					double  low = 0.0;
					double  high = 0.0;

					// The mean and the limits are recomputed on every pass from the points still
					// in the set.
					percentEffectMean = CalcPercentEffectMean(concentration, out low, out high);

					rogueCollection.Clear();
					foreach(DataPoint p in concentration)
                    {
                        if (p.PercentEffect < low || p.PercentEffect > high)
                        {
                            InvalidatePoint(p);
                            rogueCollection.Add(p);
                        }
					}

					if(rogueCollection.Count == 0)
					{
						//
						// No more “rogues” out there. Exit this do-while loop and get next concentration set
						//
						break;
					}

					// If the first pass removed a strong outlier, the other rogues stay in the set
					// and are re-judged against the new mean. Otherwise every rogue is dropped and
					// counted out of the regression.
					if(!RemoveStrongOutliers(concentration, rogueCollection, passNumber))
					{
						foreach(DataPoint p in rogueCollection)
						{
							concentration.Remove(p);
							// m_regressionPointCount must be decremented once for each point
							// leaving the regression.
							m_regressionPointCount--;
						}
						//
						// Data quality issue – non valid points
						//
						if(concentration.Count < WETConcSetMinSize)
						{
							InvalidateSet(concentration);
							break;
						}
					}
				} while(true);
			} while(setBeginIdx < this.SamplePoints.Count);
		}

		/// <summary>
		/// Calculate the average percent effect for this concentration set
		/// and the low and high limit values to use to filter rogue points
		/// </summary>
        protected virtual double CalcPercentEffectMean(DataPointCollection samples, out double low, out double high)
		{
			double peTotal = 0.0;
			double average;

			foreach(DataPoint p in samples)
			{
				peTotal += p.PercentEffect;
			}
			// An empty set would divide by zero here. The caller only passes sets with at least
			// two points.
			average = peTotal / samples.Count;
			low = average * WETGammaDataQualityLowScale;
			high =  average * WETGammaDataQualityHighScale;
			return average;
		}

		protected virtual void InvalidateSet(DataPointCollection points)
		{
			foreach(DataPoint p in points)
			{
				InvalidatePoint(p);
				m_regressionPointCount--;
			}
		}

		protected virtual void InvalidatePoint(DataPoint point)
		{
			point.Invalid = true;
			point.UsedInCalculation = false;
		}

		/// <summary>
		/// Returns true only when a strong outlier was removed. The surviving rogues are then
		/// un-invalidated so the next pass can test them again.
		/// </summary>
		protected virtual bool RemoveStrongOutliers(DataPointCollection concSet, DataPointCollection rogues, int pass)
		{
			ArrayList al = new ArrayList();
			double min, mid, max, range;
			double p0, p1;
			bool hiOutlier = false;
			bool loOutlier = false;
			bool result = false;

			const int FirstIndex = 0;
			int midIndex;
			int lastIndex;

			//
			// Only compute z-test on first pass
			//
			if(pass != FirstPass)
			{
				// Strong outliers are only tested on the first pass, so later passes always drop
				// every rogue.
				return false;
			}
			//
			// Require a certain number of rogue transforms to be able to 
			// compute the quartiles and z-test
			//
			if(rogues.Count < WETStrongOutlierQuorum)
			{
				return false;
			}
			foreach(DataPoint p in rogues)
			{
				al.Add(new PercentEffectComparable(p));
			}
			// Sorting by percent effect gives the min, the median (the upper middle for an even
			// count) and the max.
			al.Sort();
			midIndex = al.Count / 2;
			lastIndex = al.Count - 1;
			//
			// We have the minimum, median and maximum of the sorted range of percent effect
			// values
			//
			min = ((PercentEffectComparable)al[FirstIndex]).Value;
			mid = ((PercentEffectComparable)al[midIndex]).Value;
			max = ((PercentEffectComparable)al[lastIndex]).Value;

			range = max - min;
			//
			// degenerate case
			//
			if(range == 0.0)
			{
				// Identical rogue values give no spread, and the division below would fail.
				return false;
			}

			// Example with rogues 10, 40 and 45: range is 35, p1 = 30/35 = 0.857, so the low point
			// 10 is removed.
			p0 = (max - mid) / range;
			p1 = (mid - min) / range;

			if(p0 > WETStrongOutlierCriticalValue)
			{
				//
				// Remove the upper point
				//
				DataPoint p = ((PercentEffectComparable)al[lastIndex]).Point;
				InvalidatePoint(p);
				m_regressionPointCount--;
				concSet.Remove(p);
				rogues.Remove(p);
				hiOutlier = true;
			}
			if(p1 > WETStrongOutlierCriticalValue)
			{
				DataPoint p = ((PercentEffectComparable)al[FirstIndex]).Point;
                InvalidatePoint(p);
                m_regressionPointCount--;
                concSet.Remove(p);
                rogues.Remove(p);
				loOutlier = true;
			}
			result = hiOutlier || loOutlier;

			//
			// There's at least one rogue point remaining - check again for range
			//
			if(result)
			{
				foreach(DataPoint p in rogues)
				{
					// UsedInCalculation stays false here.
					p.Invalid = false;
                    p.UsedInCalculation = false;
				}
			}
			return result;
		}
	}
}
