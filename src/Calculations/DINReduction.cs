using System;
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	/// <summary>
	///	Class to reduce a sample result using the DIN multi-dilution calculations.
	/// </summary>

	public class DINReduction : TimeZeroReduction
	{
		#region Constants

		// CFiy and G
		protected const double DINControlDivZeroTrap	= 0.0000;
		/// <summary>
		/// A zero time-zero reading is replaced by this value so that the quotient stays finite,
		/// though it becomes very large.
		/// </summary>
		protected const double DINControlDivZeroCorrect	= 0.0001;

		#endregion

		#region Declarations

		// CFiy correction factor
		protected double m_g1CorrectionFactor = 0.0000;
		protected double m_g2CorrectionFactor = 0.0000;

		#endregion

		#region Constructors

		/// <summary>
		///	Constructor to load the bioassay sample result.
		/// </summary>
		/// <param name="timePeriod">Specific time period to reduce (Time1, Time2, Time3).</param>
		/// <param name="sampleResult">Bioassay sample result to reduce.</param>
		/// <exception cref="ReductionException">If DataPointCollection could not be created.</exception>
		/// <exception cref="System.ArgumentException">If sampleResult is not a valid DINSampleResult.</exception>
		public DINReduction(Reduction.TimePeriod timePeriod, SampleResult sampleResult)
			: base(timePeriod, sampleResult)
		{
			if (!(sampleResult.Protocol is DINTestProtocol)) 
			{
                throw new ArgumentException();
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Get the correction factor of the initial controls.
		/// </summary>
		public virtual double G1CorrectionFactor
		{
			get { return m_g1CorrectionFactor; }
		}

		/// <summary>
		/// Get the correction factor of the reference toxicant controls.
		/// </summary>
		public virtual double G2CorrectionFactor
		{
			get { return m_g2CorrectionFactor; }
		}

		#endregion

		#region Methods

		/// <summary>
		///	Calculate all the parameters required to perform the DIN test protocol.
		/// </summary>
		/// <exception cref="ReductionException">Thrown on invalid correction factor calculations; InvalidCorrectionFactor.</exception>
		public override void Calculate()
		{
			// Clear old data
			m_g1CorrectionFactor = 0.0000;
			m_g2CorrectionFactor = 0.0000;

			// Execute time zero calculation
			base.Calculate();

			// Calculate DIN specific items
			CalcG();
			// This needs the G2 factor, so it must run after base.Calculate has computed the
			// correction factors.
			CalcICTimeT();
		}

		/// <summary>
		/// Calculate the initial sample correction factors.
		/// </summary>
		/// <returns>true if successfull.</returns>
		protected override bool CalcCorrectionFactor()
		{
			double sumOfCFiys;
			int i;

			// Get a count of the group based on the replicates of the protocol
			Int32 groupSize = m_sampleResult.Protocol.Replicates;

			// Iterate through initial controls
			sumOfCFiys	= 0.0000;
			for (i = 0; i < groupSize; i++)
			{
				// Avoid divide by zero, if time zero = 0, set timeZero reading to be 0.0001
				if (m_controlPoints[i].Time0Reading == DINControlDivZeroTrap)
				{
					// This overwrites the stored reading, so the changed value persists on the
					// point.
					m_controlPoints[i].Time0Reading = DINControlDivZeroCorrect;
				}

				m_controlPoints[i].ControlQuotent = m_controlPoints[i].TimeTReading / m_controlPoints[i].Time0Reading;
				sumOfCFiys += m_controlPoints[i].ControlQuotent;
			}

			m_g1CorrectionFactor = sumOfCFiys / groupSize;

			// Iterate through reference toxicant controls
			sumOfCFiys = 0.0000;
			if (m_sampleResult.Protocol.Controls > 1) 
			{
				for (i = groupSize; i < m_controlPoints.Count; i++) 
				{
					// Avoid divide by zero, if time zero == 0, set timeZero reading to be 0.0001
					if (m_controlPoints[i].Time0Reading == DINControlDivZeroTrap) 
					{
						m_controlPoints[i].Time0Reading = DINControlDivZeroCorrect;
					}
	   
					m_controlPoints[i].ControlQuotent = m_controlPoints[i].TimeTReading / m_controlPoints[i].Time0Reading;
					sumOfCFiys += m_controlPoints[i].ControlQuotent;
				}
				// The sum is divided by the initial group size, not by the number of toxicant
				// controls, so the result is the mean only when both groups have the same size.
				m_g2CorrectionFactor = sumOfCFiys / groupSize;
			} 
			else 
			{
				// With a single control group, G2 falls back to G1, so later steps can always use
				// G2.
				m_g2CorrectionFactor = m_g1CorrectionFactor;
			}

			return true;
		}

		/// <summary>
		///	Calculate Gamma for each DataPoint.
		/// </summary>
		protected override void CalcGammaSet()
		{          
			// CRITICAL TO ACCURATELY CALCULATE COLOR CORRECTION
			double colorCorrection = 1; 
 
			double galpha = m_g2CorrectionFactor;

			// This counts down as the points are walked, so the last Replicates sample points
			// switch to the G1 factor and all earlier points use G2.
			int cntDataIndex = m_samplePoints.Count; 
			foreach (DataPoint point in m_samplePoints) 
			{
				if (cntDataIndex == m_sampleResult.Protocol.Replicates)
				{
					galpha = m_g1CorrectionFactor;
				}
   
				// Avoid divide by zero
				if (point.TimeTReading == DINControlDivZeroTrap) 
				{
					point.TimeTReading = DINControlDivZeroCorrect;
				}   

				if (m_sampleResult.ColorCorrection == ColorCorrectionMode.Manual)
				{
					colorCorrection = CalcManualColorCorrection(point.Absorbance);
				}
				// Gamma = G × colour × (T0 / Tt) − 1. For example, 1.0 × 1 × (100 / 50) − 1 gives
				// 1.0.
				point.Gamma = galpha * colorCorrection
					*(point.Time0Reading / point.TimeTReading) - 1;

				// Check if point is valid
				if (ValidateGamma(point)) 
				{
					point.Invalid = false;
					if (!point.Deleted) 
					{
						m_regressionPointCount++;
					}
				}      
    
				cntDataIndex--;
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
			// If every non-deleted point is below the hormesis limit, or no point is usable for
			// regression, the sample is flagged as hormesis.
			if ((gammaHormesisCount == m_samplePoints.Count) || (m_regressionPointCount == 0))
			{
				m_hormesis = true;
			}
		}

  
		/// <summary>
		/// Calculate the G (dilution level) value for each sample point.
		/// </summary>
		protected virtual void CalcG()
		{
			foreach (DataPoint point in m_samplePoints) 
			{
				// G is the dilution level rounded with CInt. For example, a 33.33% concentration
				// gives 100 / 33.33 = 3.0003, which rounds to 3.
				point.G = MathUtility.CInt(100 / point.Concentration);
			}
		}


		/// <summary>
		/// Calculate Initial Control at time T value for each sample point.
		/// </summary>
		protected virtual void CalcICTimeT()
		{
			foreach (DataPoint point in m_samplePoints) 
			{
				// Ti * G2:  DIN regression log(G) = m * (log(Ti * G2)) + b
				point.ICTimeT = point.Time0Reading * m_g2CorrectionFactor;
			}
		}
   
		#endregion


	}
}
