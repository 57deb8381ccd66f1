using System;
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	/// <summary>
	/// Class to reduce a sample result using the ScreeningTimeT calculation approach (15 min only).
	/// </summary>

	public class ScreeningTimeTReduction : TimeTReduction
	{
		#region Constructors

		/// <summary>
		/// Constructor to load sample result.
		/// </summary>
		/// <param name="timePeriod">Specific time period to reduce (Time1, Time2, Time3).</param> 
		/// <param name="sampleResult">Bioassay sample result to reduce.</param>
		/// <exception cref="ReductionException">If DataPointCollection could not be created.</exception>
		public ScreeningTimeTReduction(Reduction.TimePeriod timePeriod, SampleResult sampleResult) 
			: base (timePeriod, sampleResult) 
		{
		}
		#endregion

		#region Methods
		
		/// <summary>
		/// Calculate the initial sample correction factors, validate by ignoring one 0 reading as Screening calculation.
		/// </summary>
		/// <returns>true if successfull.</returns>
		protected override bool CalcCorrectionFactor()
		{		
			bool stop = true;
			double sum = 0;

			if (m_controlPoints.Count == 0) 
			{
				throw new System.ArgumentOutOfRangeException();
			} 
			else if (m_controlPoints.Count == 1)	// One Control Point found
			{
				// A single control must be positive to serve as the factor. No nudging from zero
				// to 0.0001 happens here.
				if (m_controlPoints[0].TimeTReading > 0.00) 
				{
					m_meanCorrectionFactor = m_controlPoints[0].TimeTReading;
					return true;
				}
				else 
				{
					m_meanCorrectionFactor = System.Double.NaN;
					return false;
				}
			} 

			// check if all times are zero, then screening calc is not applicable
			foreach (DataPoint point in m_controlPoints) 
			{		
				// Zero readings stay in the sum and the count, which pulls the mean down. For
				// example, readings of 0 and 100 give 50.
				sum += point.TimeTReading;

				if (point.TimeTReading > 0.00) 
				{
					stop = false;
				}
			}
			
			if (stop) 
			{
				m_meanCorrectionFactor = System.Double.NaN;
				return false;
			}

			// At least one reading is non-zero
			m_meanCorrectionFactor = sum / m_controlPoints.Count;
			return true;
		}

		public override bool ValidateGamma(DataPoint point)
		{
			// ValidateGamma is overridden so every point passes. Each non-deleted point then
			// counts toward the regression, and hormesis is flagged only if all of them are below
			// the limit.
			return true;	// everything is valid, ignore sample zeros readings.
		}
		#endregion
	}
}
