using System;
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	/// <summary>
	///	Class to reduce a luminescence data set using the time T calculations.
	/// </summary>

	public class TimeTReduction : Reduction
	{
		#region Constants

		// Aberrant data pre-filter
		protected const int ControlDataQualityMin   = 2;
		protected const double ControlDataQualityLowScale  = .75;
		protected const double ControlDataQualityHighScale = 1.25;

		#endregion

		#region Constructors

		/// <summary>
		///	Constructor to load the bioassay sample result.
		/// </summary>
		/// <param name="timePeriod">Specific time period to reduce (Time1, Time2, Time3).</param>
		/// <param name="sampleResult">Bioassay sample result to reduce.</param>
		/// <exception cref="ReductionException">If DataPointCollection could not be created.</exception>

		public TimeTReduction(Reduction.TimePeriod timePeriod, SampleResult sampleResult)
			: base(timePeriod, sampleResult)
		{
		}

		#endregion

		#region Methods


		/// <summary>
		/// Initialize the dose-response reduction for this time period.
		/// </summary>
		/// <exception cref="ReductionException">If no valid reading collection could be used.</exception>

		protected override void InitDataPoints()
		{
			DataPoint point;
			int ix;
			ReadingCollection controlReadings	= null;
			ReadingCollection sampleReadings	= null;

			switch(m_timePeriod) 
			{
				case Reduction.TimePeriod.Time1:
					controlReadings	= m_sampleResult.Time1Controls;
					sampleReadings	= m_sampleResult.Time1Samples;
					break;
				case Reduction.TimePeriod.Time2:
					controlReadings	= m_sampleResult.Time2Controls;
					sampleReadings	= m_sampleResult.Time2Samples;
					break;
				case Reduction.TimePeriod.Time3:
					controlReadings	= m_sampleResult.Time3Controls;
					sampleReadings	= m_sampleResult.Time3Samples;
					break;
			}

			if (controlReadings == null)
				throw new ReductionException(ReductionException.Code.ReadingCollectionError, Common.MicrotoxOmniException.Severity.Fatal);
			
			for (ix = 0; ix < controlReadings.Count; ix++) 
			{
				point = new DataPoint();

				point.Deleted			= controlReadings[ix].Ignore;
				point.DataIndex			= controlReadings[ix].DataIndex;
				point.Time0Reading		= Double.NaN;
				point.Time0Edited		= false;
				point.TimeTReading		= controlReadings[ix].LightReading;
				point.TimeTEdited		= controlReadings[ix].Edited;
				point.PercentEffect		= Double.NaN;
				point.Gamma				= Double.NaN;
     
				m_controlPoints.Add(point);
			}
			
			for (ix = 0; ix < sampleReadings.Count; ix++) 
			{
				point = new DataPoint();

				point.Deleted		= sampleReadings[ix].Ignore;
				point.DataIndex		= sampleReadings[ix].DataIndex;

				if (Protocol.ConcentrationSeries != null)
				{
					// The series is indexed by sample position, so the series must be at least as
					// long as sampleReadings.
					point.Concentration = Protocol.ConcentrationSeries[ix];
				}
				else
				{
					point.Concentration = Protocol.InitialConcentration;
				}

				point.Time0Reading	= Double.NaN;
				point.Time0Edited	= false;
				point.TimeTReading	= sampleReadings[ix].LightReading;
				point.TimeTEdited	= sampleReadings[ix].Edited;
				point.Absorbance	= sampleReadings[ix].ColorCorrection;
      
				m_samplePoints.Add(point);
			}
		}

		/// <summary>
		/// Calculate the initial sample correction factors.
		/// </summary>
		/// <returns>true if successfull.</returns>
		protected override bool CalcCorrectionFactor()
		{
			if (m_controlPoints.Count == 0)
			{
				// At least one control is required, because the factor is derived from the
				// controls.
				throw new System.ArgumentOutOfRangeException();
			}

			// eliminate buggy time T readings 0
			foreach (DataPoint point in m_controlPoints)
			{
				if (point.TimeTReading == Reduction.CorrectionFactorDivZeroTrap) 
				{
					// Zero readings are nudged to 0.0001 before they are averaged or used as a
					// factor.
					point.TimeTReading = Reduction.CorrectionFactorDivZeroCorrect;
				}

				point.Invalid = false;
				point.UsedInCalculation = true;
			}

			// Case one control point
			if (m_controlPoints.Count == 1) 
			{
				// With one or two controls, no aberrant-data filtering is done.
				m_meanCorrectionFactor = m_controlPoints[0].TimeTReading;	
				return true;
			}
			// Case two control points
			else if (m_controlPoints.Count == 2) 
			{
				m_meanCorrectionFactor = (m_controlPoints[0].TimeTReading + 
					m_controlPoints[1].TimeTReading)/2;
				return true;
			}
			// case > two control points use CalcAvgControl
			else 
			{
				// This copies the controls, so removing rogues does not shrink m_controlPoints.
				// The rogues are only marked Invalid.
				DataPointCollection	controls	= new DataPointCollection(m_controlPoints);
				DataPointCollection	rogues		= new DataPointCollection();
				
				// pre-filter aberrant readings with fixed limits
				CalcAvgControl(controls, rogues, true);
				double avgControls;

				// case all readings are pre-filtered out
				if (controls.Count < ControlDataQualityMin) 
				{
					return false;
				} 

				// do calculation always; see if point falls off while iterating
				do 
				{
					// Each pass removes readings outside 75% to 125% of the current mean. The loop
					// stops once a pass removes nothing, and that pass's mean is the factor.
					avgControls = CalcAvgControl(controls, rogues, false);
					
					if (rogues.Count == 0) 
					{
						 m_meanCorrectionFactor = avgControls; 
						 return true;
					}
				} while (controls.Count >= ControlDataQualityMin);

				// This is reached when filtering leaves fewer than two controls, so the correction
				// factor is treated as invalid.
				return false;
			}
		}

		/// <summary>
		///	Calculate Gamma for each DataPoint.
		/// </summary>
		protected override void CalcGammaSet() 
		{
			double colorCorrection = 1;

			foreach (DataPoint point in m_samplePoints) 
			{
				if (point.TimeTReading == Reduction.GammaDivZeroTrap) 
				{
					point.TimeTReading = Reduction.GammaDivZeroCorrect;	// Avoid divide by zero
				}
				if (m_sampleResult.ColorCorrection == ColorCorrectionMode.Manual)
				{
					colorCorrection = CalcManualColorCorrection(point.Absorbance);
				}
				// Gamma = mean control × colour / Tt − 1. For example, 100 / 80 − 1 gives 0.25.
				point.Gamma = m_meanCorrectionFactor * colorCorrection
					/ point.TimeTReading - 1;

				// Check if point is valid
				if (ValidateGamma(point)) 
				{
					point.Invalid = false;

					if (!point.Deleted) 
					{
						m_regressionPointCount++;
					}
				}
			}

			// check if no valid datapoints (excluding deteled points)
			int gammaHormesisCount = 0;
			foreach (DataPoint point in m_samplePoints)
			{
				if ((point.Gamma < GammaHormesisLimit) || point.Deleted)
				{
					gammaHormesisCount ++;
				}
			}
			if ((gammaHormesisCount == m_samplePoints.Count) || (m_regressionPointCount == 0))
			{
				m_hormesis = true;
			}
		}


		/// <summary>
		/// Calculate average control, remove aberrant readings based on number of controls.
		/// </summary>
		/// <param name="controls">R: Control points.</param>
		/// <param name="rogues">RW: Collection of reading points deemed as rouge values.</param>
		/// <param name="prefilter">True for pre calculation filter.</param>
		/// <returns>Average of good controls.</returns>
		/// <exception cref="System.ArgumentException">If input parameters are incorrect.</exception>
		protected virtual double CalcAvgControl(DataPointCollection controls, DataPointCollection rogues, 
			bool prefilter) 
		{
			double sumControls		= 0;
			double avgControls		= 0;
			double lowAberrantData	= 0;
			double highAberrantData	= 0;

			// Get parameters ready
			if (controls == null || rogues  == null || controls.Count <= 0) 
			{
				throw new System.ArgumentException();
			}

			// Rogues only holds the points removed in this call. The caller uses its count as the
			// stop signal.
			rogues.Clear();

			// Iterate through controls and find average value
			avgControls = 0;
			foreach (DataPoint point in controls) 
			{
				sumControls += point.TimeTReading;
			}

			// The average includes the points about to be rejected. It is the mean before
			// filtering, and it is what gets returned.
			avgControls = sumControls / controls.Count;

			// Calc upper and lower threshold for bad controls readings
			if (prefilter) 
			{
				// Using hard coded factors
				lowAberrantData = AberrantDataPreFilterLow;
				highAberrantData = AberrantDataPreFilterHigh;
			} 
			else 
			{
				// Calculate using threshold scaling factor
				lowAberrantData  = avgControls * ControlDataQualityLowScale;
				highAberrantData = avgControls * ControlDataQualityHighScale;
			} 

			foreach (DataPoint point in controls) 
			{
				// Find aberrant data
				if (point.TimeTReading < lowAberrantData || 
					point.TimeTReading > highAberrantData)
				{
					point.Invalid = true;
					point.UsedInCalculation = false;
					rogues.Add(point);
				}
			}
			
			// Remove aberrant data
			foreach (DataPoint point in rogues) 
			{
				// Removal happens in a second loop because changing controls while iterating over
				// it would invalidate the enumerator.
				controls.Remove(point);
			}

			return avgControls;
		}

		protected virtual double AberrantDataPreFilterLow
		{
			get 
			{
				return 70;
			}
		}

		protected virtual double AberrantDataPreFilterHigh
		{
			get 
			{
				return 120;
			}
		}

		#endregion
	}
}
