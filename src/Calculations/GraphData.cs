/*
 * Holds up to three regressions, one per time period, and turns them into chart series and axis
 * ranges. AddSeries stores a regression by its period and enables it, and EnableSeries toggles a
 * period and can redraw. Plot scales both axes through the subclass, then rebuilds each enabled
 * series from the sample points that PlotPoint accepts, so GetSeries works only after Plot has
 * filled that period. DeltaGamma and DeltaPercentEffect convert a gamma or a percent effect into
 * the other measure and into a concentration, using the stored regression's fit.
 */
using System;
using System.Drawing;

namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	public abstract class GraphData
	{
		/// <summary>
		/// Indexed by the TimePeriod value, so Time1 to Time3 map to slots 0 to 2; a slot stays
		/// null until AddSeries fills it.
		/// </summary>
		protected Regression[]
			m_regressionSet = new Regression[(int)Reduction.TimePeriod.Count];

		/// <summary>
		/// Filled by PlotPoints for each enabled period; the slot of a period that was never
		/// plotted stays null and makes GetSeries throw.
		/// </summary>
		protected DataPointCollection[]
			m_seriesSet = new DataPointCollection[(int)Reduction.TimePeriod.Count];

		protected double
			m_xAxisMin = 0,
			m_xAxisMax = 0,
			m_yAxisMin = 0,
			m_yAxisMax = 0;

		/// <summary>
		/// Marks which stored regressions take part in axis scaling and in plotting.
		/// </summary>
		protected bool[]
			m_timeEnableSet = new bool[(int)Reduction.TimePeriod.Count];

		public class Point
		{
			private double
				m_x,
				m_y;

			public Point()
			{
			}

			public Point(Point source)
			{
				m_x = source.X;
				m_y = source.Y;
			}
			
			public Point(double x, double y)
			{
				m_x = x;
				m_y = y;
			}

			public double X
			{
				get { return m_x; }
				set { m_x = value; }
			}

			public double Y
			{
				get { return m_y; }
				set { m_y = value; }
			}
		}

		public GraphData()
		{
		}

		public virtual void Plot() 
		{
			// The axes are scaled before points are filtered, and both scaling methods read from
			// the stored regressions, not from m_seriesSet.
			ScaleXAxis(out m_xAxisMin, out m_xAxisMax);
			ScaleYAxis(out m_yAxisMin, out m_yAxisMax);
			PlotPoints();
		}

		public virtual void AddSeries(Regression regression)
		{
			if (regression == null)
			{
				throw (new NullReferenceException());
			}

			int period = (int)regression.Reduction.Period;
            switch (regression.Reduction.Period)
			{
				case Reduction.TimePeriod.Time1:
				case Reduction.TimePeriod.Time2:
				case Reduction.TimePeriod.Time3:
					m_regressionSet[period] = regression;
					break;
				default:
					throw (new ArgumentOutOfRangeException());
			}

			// This enables the period without plotting, so a caller adding several periods calls
			// Plot once afterwards.
			EnableSeries(regression.Reduction.Period, true, false);
		}

		public virtual void EnableSeries(Reduction.TimePeriod period, bool enable, bool plot)
		{
			int timeSet = (int)period;
            switch (period)
			{
				case Reduction.TimePeriod.Time1:
				case Reduction.TimePeriod.Time2:
				case Reduction.TimePeriod.Time3:
					if (m_regressionSet[timeSet] == null)
					{
						throw (new NullReferenceException());
					}
					m_timeEnableSet[timeSet] = enable;
					break;
				default:
					throw (new ArgumentOutOfRangeException());
			}

			if (plot)
			{
				Plot();
			}
		}

		public virtual DataPointCollection GetSeries(Reduction.TimePeriod period)
		{
			int timeSet = (int)period;
            switch (period)
			{
				case Reduction.TimePeriod.Time1:
				case Reduction.TimePeriod.Time2:
				case Reduction.TimePeriod.Time3:
					if (m_seriesSet[timeSet] == null)
					{
						throw (new NullReferenceException());
					}
					break;
				default:
					throw (new ArgumentException());
			}

			return (m_seriesSet[timeSet]);
		}
		
		public virtual Point[] PlotBestFit(Reduction.TimePeriod period)
		{
			throw (new NotSupportedException());
		}

		public void DeltaGamma(Reduction.TimePeriod period, double gamma, out double ec, out double concentration)
		{
			Regression regression;
			int timeSet = (int)period;

            switch (period)
			{
				case Reduction.TimePeriod.Time1:
				case Reduction.TimePeriod.Time2:
				case Reduction.TimePeriod.Time3:
					if (m_regressionSet[timeSet] == null)
					{
						throw (new NullReferenceException());
					}
					regression = m_regressionSet[timeSet];
					break;
				default:
					throw (new ArgumentOutOfRangeException());
			}

			ec = 0;
			concentration = 0;
			double	gammaSlope;
            // Example: gamma 1 gives 1 / 2 * 100 = 50 percent effect, and gamma 3 gives 75.
            ec = (gamma / (1 + gamma)) * 100;

            if (regression.IsReverseRegression)
            {
                gammaSlope = regression.GammaSlope;
                // Keeps the division by the slope finite when the fitted gamma slope is exactly
                // zero.
                if (gammaSlope == 0)
                {
                    gammaSlope = 0.0001;
                }
                // The reverse fit solves log10(gamma) = slope * log10(concentration) + intercept
                // for the concentration; slope 2, intercept 0 and gamma 100 give 10^(2 / 2) = 10.
                concentration = Math.Pow(10, (Math.Log10(gamma) - regression.GammaIntercept) / gammaSlope);
            }
            else
            {
                // The forward fit takes log10(concentration) directly from log10(gamma); slope
                // 0.5, intercept 1 and gamma 100 give 10^(2 * 0.5 + 1) = 100.
                concentration = Math.Pow(10, (Math.Log10(gamma) * regression.ConcentrationSlope) + regression.ConcentrationIntercept);
            }
		}

		public void DeltaPercentEffect(Reduction.TimePeriod period, double ec, out double gamma, out double concentration)
		{
			Regression regression;
			int timeSet = (int)period;

            switch (period)
			{
				case Reduction.TimePeriod.Time1:
				case Reduction.TimePeriod.Time2:
				case Reduction.TimePeriod.Time3:
					if (m_regressionSet[timeSet] == null)
					{
						throw (new NullReferenceException());
					}
					regression = m_regressionSet[timeSet];
					break;
				default:
					throw (new ArgumentOutOfRangeException());
			}

			gamma = 0;
			concentration = 0;
			// This inverts the effect formula used in DeltaGamma: 50 percent gives 50 / 50 = 1,
			// and 75 percent gives 3.
			gamma = ec / (100 - ec);

			double	gammaSlope;

            if (regression.IsReverseRegression)
            {
                gammaSlope = regression.GammaSlope;
                if (gammaSlope == 0)
                {
                    gammaSlope = 0.0001;
                }
                concentration = Math.Pow(10, (Math.Log10(gamma) - regression.GammaIntercept) / gammaSlope);
            }
            else
            {
                concentration = Math.Pow(10, (Math.Log10(gamma) * regression.ConcentrationSlope) + regression.ConcentrationIntercept);
            }
		}

		public virtual double XAxisMin
		{
			get { return (m_xAxisMin); }
		}

		public virtual double XAxisMax
		{
			get { return (m_xAxisMax); }
		}

		public virtual double YAxisMin
		{
			get { return (m_yAxisMin); }
		}

		public virtual double YAxisMax
		{
			get { return (m_yAxisMax); }
		}

		protected abstract void ScaleXAxis(out double xAxisMin, out double xAxisMax);

		protected abstract void ScaleYAxis(out double yAxisMin, out double yAxisMax);

		protected virtual void PlotPoints()
		{
			int	set;

			for (set = 0; set < (int)Reduction.TimePeriod.Count; set++)
			{
				if (m_timeEnableSet[set])
				{
					DataPointCollection	sourcePoints = m_regressionSet[set].Reduction.SamplePoints;
					// Each Plot rebuilds the series from scratch, so points that PlotPoint no
					// longer accepts drop out.
					m_seriesSet[set] = new DataPointCollection();

					foreach (DataPoint point in sourcePoints)
					{
						if (PlotPoint(point))
						{
							m_seriesSet[set].Add(point);
						}
					}
				}
			}
		}

		/// <summary>
		/// Decides, for each point, whether it enters a series; each subclass sets the filter.
		/// </summary>
		protected abstract bool PlotPoint(DataPoint point);
	}
}
