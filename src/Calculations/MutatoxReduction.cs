using System;
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	/// <summary>
	///	Class to reduce a sample result using the Mutatox approach (both manual or automatic).
	/// </summary>

	public class MutatoxReduction : TimeTReduction
	{
		#region Declarations

		protected MutatoxTestProtocol m_mutatoxProtocol;
		protected DataPointCollection m_solventControlPoints = new DataPointCollection();

		protected bool m_positiveGenotoxic = false;
		protected int m_numPositive = 0;

		#endregion

		#region Constructors

		/// <summary>
		///	Constructor to load sample result.
		/// </summary>
		/// <param name="timePeriod">Specific time period to reduce (Time1, Time2, Time3).</param> 
		/// <param name="sampleResult">Bioassay sample result to reduce.</param>
		public MutatoxReduction(Reduction.TimePeriod timePeriod, SampleResult sampleResult) 
			: base (timePeriod, sampleResult) 
		{
			// A non-Mutatox protocol yields null here and fails the constructor.
			m_mutatoxProtocol = sampleResult.Protocol as MutatoxTestProtocol;

			if (m_mutatoxProtocol == null)
				throw new System.ArgumentNullException();
		}
		#endregion

		#region Methods

		/// <summary>
		///	Calculate all the parameters required to perform an MutatoxReduction.
		/// </summary>
		/// <exception cref="ReductionException">Thrown on invalid correction factor calculations; InvalidCorrectionFactor.</exception>
		public override void Calculate() 
		{
  			// Clear out data
			m_samplePoints.Clear();
			// All collections are cleared because InitDataPoints only appends. Recalculating
			// without clearing would duplicate points.
			m_controlPoints.Clear();
			m_solventControlPoints.Clear();

			m_meanCorrectionFactor = 0;

			m_positiveGenotoxic = false;
			m_numPositive = 0;

			InitDataPoints();
			if (!CalcCorrectionFactor()) 
			{
				throw new ReductionException(ReductionException.Code.InvalidCorrectionFactor);
			}
			// No gamma is computed here. The Mutatox result is only the positive count and the
			// genotoxic flag.
			EvaluateTestResponse();
		}


		/// <summary>
		/// Return the read-only state of SolventControlPoints.
		/// </summary>
		public virtual DataPointCollection SolventControlPoints
		{
			get { return m_solventControlPoints; }
		}

		/// <summary>
		/// Return current state of PositveGenotoxic flag.
		/// </summary>
		public virtual bool PositiveGenotoxic
		{
			get { return m_positiveGenotoxic; }
		}

		/// <summary>
		/// Return the number of positively read sample points.
		/// </summary>
		public virtual int NumPositiveSamples 
		{
			get { return m_numPositive; }
		}


		/// <summary>
		/// Initialize the dose-response reduction for this time period, including MUTATOX solvent controls.
		/// </summary>
		/// <exception cref="ReductionException">If no valid reading collection could be used.</exception>
		protected override void InitDataPoints()
		{
			DataPoint point;
			int ix;
			int total;
			int sampleStartIndex;
			ReadingCollection controlReadings = null;
			ReadingCollection sampleReadings = null;

			switch(m_timePeriod) 
			{
				case Reduction.TimePeriod.Time1:
					controlReadings = m_sampleResult.Time1Controls;
					sampleReadings = m_sampleResult.Time1Samples;
					break;
				case Reduction.TimePeriod.Time2:
					controlReadings = m_sampleResult.Time2Controls;
					sampleReadings = m_sampleResult.Time2Samples;
					break;
				case Reduction.TimePeriod.Time3:
					controlReadings = m_sampleResult.Time3Controls;
					sampleReadings = m_sampleResult.Time3Samples;
					break;
			}

			if (controlReadings == null)
				throw new ReductionException(ReductionException.Code.ReadingCollectionError, Common.MicrotoxOmniException.Severity.Fatal);
			
			// Control Data
			total = Protocol.Controls * Protocol.ControlReps;
			for (ix = 0; ix < total; ix++) 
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

			// ControlPoints for solvent controls (read after the control data, but before sample data)
			if ((m_mutatoxProtocol.SolventControls > m_mutatoxProtocol.SolventControlsMin)) 
			{
				// calculate start index for solvent control readings
				sampleStartIndex = m_mutatoxProtocol.Controls * m_mutatoxProtocol.ControlReps;
		
				total = controlReadings.Count;
				for (ix = sampleStartIndex; ix < total; ix++) 
				{
					point = new DataPoint();

					point.Deleted			= controlReadings[ix].Ignore;
					point.DataIndex			= controlReadings[ix].DataIndex;
					point.Time0Reading		= Double.NaN;
					point.Time0Edited		= false;
					point.TimeTReading		= controlReadings[ix].LightReading;
					point.TimeTEdited		= controlReadings[ix].Edited;
					point.Concentration		= m_mutatoxProtocol.SolventControlSeries[ix - sampleStartIndex];

					point.PercentEffect		= Double.NaN;
					point.Gamma				= Double.NaN;
					 
					m_solventControlPoints.Add(point);
				}
			}
			// SampleData
			total = sampleReadings.Count;
			for (ix = 0; ix < total; ix++) 
			{
				point = new DataPoint();

				point.Deleted		= sampleReadings[ix].Ignore;
				point.DataIndex		= sampleReadings[ix].DataIndex;

				if (sampleReadings[ix].ReadingType == Results.ReadingTypes.ReferenceToxicant)
				{
					// Both series are indexed by sample position, so each must cover every sample
					// reading.
					point.Concentration = m_mutatoxProtocol.ReferenceToxicantSeries[ix];
				}
				else
				{
					point.Concentration = m_mutatoxProtocol.ConcentrationSeries[ix];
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
		/// Evaluate positive and negative sample points.
		/// </summary>
		protected virtual void EvaluateTestResponse()
		{
			double controlLightReading = 0;
			int solventIndex = 0;
			int startSampleIndex = 0;
			bool hasSolventControls = false;

			if (m_mutatoxProtocol.SolventControls > m_mutatoxProtocol.SolventControlsMin)
			{
				hasSolventControls = true;
				// Samples whose DataIndex is beyond this start are paired one by one with the
				// solvent controls, in order.
				startSampleIndex = SamplePoints.Count - m_mutatoxProtocol.SolventControlDilutions;
			}

			foreach (DataPoint point in SamplePoints) 
			{
				if (!point.Deleted) 
				{
				    controlLightReading = m_meanCorrectionFactor;
					// use the solvent control, only if the it is available and index falls into
					// the proper range.
					if (hasSolventControls && point.DataIndex > startSampleIndex)
					{
						// The higher of the mean control and the solvent control is used, so the
						// comparison is made against the stricter baseline.
						if (SolventControlPoints[solventIndex].TimeTReading > controlLightReading)
						{
							controlLightReading = SolventControlPoints[solventIndex].TimeTReading;
						}
						solventIndex ++;
					}

					point.ComparisonValue = controlLightReading;

					// A point is positive when its light is more than twice the baseline. For
					// example, a baseline of 20 needs a reading above 40.
					point.Positive = point.TimeTReading > (controlLightReading * 2);

					if (point.Positive) 
					{
						m_numPositive++;
					}
				}
				else if (hasSolventControls && point.DataIndex > startSampleIndex)
				{
					// A deleted well keeps its solvent control, so the later wells stay paired.
					solventIndex ++;
				}
			}
			// At least two positive points are required to flag the sample as genotoxic.
			m_positiveGenotoxic = (m_numPositive > 1);
		}

		protected override double AberrantDataPreFilterLow
		{
			get 
			{
				// The Mutatox pre-filter accepts control readings from 0 to 50, a much lower band
				// than the base range of 70 to 120.
				return 0.0;
			}
		}

		protected override double AberrantDataPreFilterHigh
		{
			get 
			{
				return 50.0;
			}
		}

		#endregion
	}
}
