using System;

namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	/// <summary>
	///	Utility class to provide common mathematical functions.
	/// </summary>

	public class MathUtility
	{
		#region Constants

		protected const int MinPerHour = 60;

		#endregion

		#region Constructors

		/// <summary>
		///	Protected constructor to disallow instances of this class
		/// </summary>
		protected MathUtility()
		{
		}

		#endregion

		#region Methods

		/// <summary>
		///	Rounding function, reverts to Banker's Rounding if needed.
		/// </summary>
		/// <param name="number">number to round to closest int.</param>
		/// <returns>Rounded number.</returns>

		public static int CInt(double number) 
		{
			// The (int) cast truncates toward zero, so a negative number is rounded as its
			// magnitude: -2.7 gives -3.
			if (number < 0)
			{
				return -CInt(-number);
			}
			double remainder = number - (int) number;
			bool isOdd = (((int) number) % 2 != 0);

			// An exact .5 rounds up only when the integer part is odd, so 2.5 gives 2 and 3.5
			// gives 4, which is round-half-to-even.
			if (isOdd && remainder == .5)	// One case uses Banker's Rounding
			{
				return ((int) number) + 1;	// 359.5 => 360	
			}
			else if (remainder > .5)		// Case is rounds normallly
			{
				return ((int) number) + 1;	// 375.6 => 376
			}
            
			return (int) number;			// Case 3: rounds down
		}

		/// <summary>
		///	Contains the functionality of the "Int" method which is part of VB's run-time library.
		/// </summary>
		/// <param name="number">Value to round down.</param>
		/// <returns>The largest integer less than or equal to the number.</returns>
		/// <remarks>
		///	Int rounds toward negative infinity, e.g. -6.2 becomes -7.
		/// </remarks>
		public static int Int(double number)
		{
			int n = (int) number;
			double remainder = number - n;

			// The cast truncates toward zero, so a negative fraction needs one subtracted. For
			// example, −6.2 casts to −6, then becomes −7. The n == 0 case covers values between −1
			// and 0.
			if (((n == 0) && (remainder < 0)) || ((n < 0) && (remainder != 0)))
			{
				return n-1;
			}
			else
			{
				return n;
			}
		}

		/// <summary>
		///	Calculate coefficient of variation (variability).
		/// </summary>
		/// <param name="zeroTimeReadings">Array of time zero readings.</param>
		/// <returns>Combination of standard deviation and average of set.</returns>
public static double GetCoefficientVariation(double[] zeroTimeReadings) 
{
  double standDev = ComputeStandardDeviation(zeroTimeReadings);
  double avgReadings = ComputeAverage(zeroTimeReadings);	
  // The result is in percent. If the average is zero, the division yields infinity or NaN and does
  // not throw.
  return (standDev / avgReadings) * 100;
}


		/// <summary>
		///	Compute standard deviation.
		/// </summary>
		/// <param name="values">Array of values.</param>
		/// <returns>Population standard deviation of the values.</returns>
public static double ComputeStandardDeviation(double[] values) 
{
  double sigma = 0;
  double average = ComputeAverage(values);

  for (int index = 0; index < values.Length; index++)
  {
	sigma += Math.Pow(values[index] - average, 2);
  }

  double stdDeviation = 0;

  try 
  {
	// Empty input gives 0 / 0, which is NaN rather than an exception, so the empty catch never
	// runs for that case.
	stdDeviation = Math.Sqrt(sigma / values.Length);
  }
  catch(Exception) 
  {
  }

  return stdDeviation;
}


		/// <summary>
		/// Calculate average (mean) of a set of values.
		/// </summary>
		/// <param name="values">Set of values.</param>
		/// <returns>Average value, double.</returns>
public static double ComputeAverage(double[] values) 
{
  double total = 0;
  double average = 0;

  for (int index = 0; index < values.Length; index++)
  {
	total += values[index];
  }

  if (values.Length > 0) 
  {
	average = total/values.Length;
  }

  return average;
}


		/// <summary>
		/// Convert minutes to number of hours.
		/// </summary>
		/// <param name="minutes">Number of minutes to convert.</param>
		/// <returns>Number of minutes expressed as hours.</returns>
		public static int MinutesToHours(int minutes)
		{
			if (minutes < 0)
			{
				return 0;
			}
			// Integer division truncates, so 119 minutes gives 1 hour.
			return minutes / MinPerHour;
		}

		#endregion
	}
}
