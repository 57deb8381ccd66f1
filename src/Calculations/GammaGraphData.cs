using System;

namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	/// <summary>
	/// Gamma graph data for various bioassay calculated test results.
	/// </summary>

	public class GammaGraphData : GraphData
	{
		#region Constants

		/// <summary>
		/// Adding 0.9999 before flooring acts as a ceiling for any fraction above 0.0001. For
		/// example, 1.3 becomes 2.
		/// </summary>
		protected const double  RoundUp				= 0.9999;
		protected const int		BestFitTerminalPointCount = 2;
		#endregion

		#region Declarations

		protected int m_xMinInteger;
		protected int m_xMaxInteger;

		#endregion

		#region Constructors

		/// <summary>
		///	Constructor to initialize a GraphData class.
		/// </summary>
		public GammaGraphData()
		{
		}

		#endregion
	

		#region Methods

		public override Point[] PlotBestFit(Reduction.TimePeriod period)
		{
			double x, y;

			Regression regression = m_regressionSet[(int) period];

			if (regression == null)
			{
				// PlotBestFit requires a regression for every period it is asked to plot.
				throw new System.NullReferenceException();
			}
			
			if (!regression.GoodRegression) 
			{
				return null;
			}

			DataPointCollection points = regression.Reduction.SamplePoints;
			if (points == null)
			{
				throw new System.NullReferenceException();
			}
		
			// Generate the 2 best fit terminals, add in new points
			int		i		= 0;
			// The array holds the axis-minimum endpoint, one point per sample and the axis-maximum
			// endpoint, which is points.Count + 2 in total.
			Point[] series	= new Point[points.Count + BestFitTerminalPointCount];

			x	= m_xAxisMin;
			// The fit is linear in log10 space, so y = 10^(slope × log10(x) + intercept).
			y	= System.Math.Pow(10, System.Math.Log10(m_xAxisMin) * regression.GammaSlope + 
				regression.GammaIntercept);
			series[i++] = new Point(x, y);

			// Plot best fit line between the other points
			foreach (DataPoint point in points) 
			{
				x = point.Concentration;
				y = System.Math.Pow(10, System.Math.Log10(point.Concentration) * 
					regression.GammaSlope + regression.GammaIntercept);
				series[i++] = new Point(x, y);
			}

			x	= m_xAxisMax;
			y	= System.Math.Pow(10, System.Math.Log10(m_xAxisMax) * regression.GammaSlope + 
				regression.GammaIntercept);
			series[i] = new Point(x, y);

			return series;
		}

		// Creating both the xAxisMin and xAxisMax to be integers is necessary when creating a slope
		protected override void ScaleXAxis(out double xAxisMin, out double xAxisMax)
		{
			// Both start at log10 = 1 (10%), so the range always includes 10.
			double axisMinInitial	= 1.00;
			double axisMaxInitial	= 1.00;

			xAxisMin = xAxisMax = 0.00;

			// calculate axis min and axis max based on time1,time2,time3 sample concentrations
			for (int i = 0; i < (int)Reduction.TimePeriod.Count; i++) 
			{
				if (m_timeEnableSet[i]) 
				{
					Regression regression = m_regressionSet[i];
					DataPointCollection points = regression.Reduction.SamplePoints;

					foreach (DataPoint point in points) 
					{
						if (!point.Invalid) 
						{
							double power = System.Math.Log10(point.Concentration);

							if (power > axisMaxInitial)
							{
								axisMaxInitial = power;
							}

							if (power < axisMinInitial) 
							{
								axisMinInitial = power; 
							}
						}
					}
				
					// use the EC concentration, only if it is beyond the original axis min, axis max parameters
					if (regression.GoodRegression)
					{
						double power = System.Math.Log10(regression.EcConcentration);
				
						// The EC only widens the axis when it lies within one decade outside the
						// data, so an outlying EC cannot stretch the axis by more than a decade.
						if ((power < axisMinInitial) && (power > axisMinInitial - 1.00))
						{
							axisMinInitial = power;
						}
                    
						if ((power > axisMaxInitial) && (power < axisMaxInitial + 1.00))
						{
							axisMaxInitial = power;
						}
					}
				}
			}
			
			Log10RangeToRange(axisMinInitial, axisMaxInitial, out xAxisMin, out xAxisMax);
		}

		protected override void ScaleYAxis(out double yAxisMin, out double yAxisMax)
		{
			double deafaultECPoint	= GARDETRA.MicrotoxOmni.Core.Resources.MicrotoxOmniSettings.Instance().Calculations.DefaultECValue;
			// Starting from the gamma of the default EC keeps that level on the y axis. For
			// example, EC 50 gives log10(50 / 50) = 0, which is a gamma of 1.
			double deafaultGamma	= System.Math.Log10(deafaultECPoint / (100.0 - deafaultECPoint));

			double axisMinInitial = deafaultGamma;
			double axisMaxInitial = deafaultGamma;

			yAxisMin = yAxisMax = 0.00;

			// calculate axis min and axis max based on time1,time2,time3 sample percent effect
			for (int i = 0; i < (int)Reduction.TimePeriod.Count; i++) 
			{
				if (m_timeEnableSet[i]) 
				{
					Regression regression = m_regressionSet[i];
					DataPointCollection points = regression.Reduction.SamplePoints;

					foreach (DataPoint point in points) 
					{
						// Log10 is undefined for gamma values of zero or below, so those points
						// are skipped.
						if ((point.Gamma > 0) && (!point.Invalid)) // guard from negative numbers
						{
							double power = System.Math.Log10(point.Gamma);
					
							if (power > axisMaxInitial)
							{
								axisMaxInitial = power;
							}
						
							if (power < axisMinInitial) 
							{
								axisMinInitial = power; 
							}
						}
					}
				}
			}
			Log10RangeToRange(axisMinInitial, axisMaxInitial, out yAxisMin, out yAxisMax);
		}

		protected override bool PlotPoint(DataPoint point)
		{
			return ((point.Gamma > 0) && (!point.Invalid));		// guard from negative numbers
		}

		// the sample Range must return whole numbers (for labels, slope, etc.)
		protected void Log10RangeToRange(double min, double max, out double roundedMin, out double roundedMax)
		{
			int minInteger = MathUtility.Int(min);
			// For example, a log range of −0.3 to 1.3 becomes the integer range −1 to 2, which
			// maps to 0.1 through 100.
			int maxInteger = MathUtility.Int(max + RoundUp);

			// Need to ensure that range is not 0
			if (minInteger == maxInteger)
			{
				// A zero-width range would collapse the axis, so one decade is added.
				maxInteger ++;
			}

			// Store the integer values of min and max, always min <= max
			int axisOffsetValue = - minInteger;

			// Finally set the rounded range
			roundedMin = System.Math.Pow(10, -axisOffsetValue);
			// Because the offset is −minInteger, this reduces to 10^maxInteger.
			roundedMax = System.Math.Pow(10, (maxInteger - minInteger - axisOffsetValue));
		}

		#endregion
	}
}
