/*
 * Holds one measurement: its concentration, time-0 and time-T readings, and the values the
 * calculations derive from it, along with flags that decide whether it takes part in a fit.
 * Regression reads Concentration, Gamma, PercentEffect, Invalid and Deleted and writes
 * UsedInCalculation, while DataPointCollection.FindCalculationPoints filters on Invalid and
 * Deleted. Apart from the two threshold checks, every member is a plain stored value with no
 * validation.
 */
using System;

using GARDETRA.MicrotoxOmni.Core.Protocol;

namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	public class DataPoint
	{
		protected Reduction.TimePeriod m_timePeriod;
		protected double m_concentration = 0.0;
		protected double m_time0Reading = 0.0;
		protected double m_timeTReading= 0.0;
		protected double m_colorCorrection = 0.0;
		protected double m_gamma = 0.0;
		protected double m_percentEffect = 0.0;
		protected double m_correctionFactorTest = 0.0;
		protected double m_absorbance = 0.0;
		protected double m_avgReplicateEffect = 0.0;
		protected double m_avgReplicateEffectRange = 0.0;
		protected double m_percentEffectThreshold = 0.0;
		/// <summary>
		/// These three start as NaN, so until set they compare unequal to every value and turn any
		/// arithmetic they enter into NaN.
		/// </summary>
		protected double m_icTimeT = Double.NaN;
		protected double m_controlQuotent = Double.NaN;
		protected double m_comparisonValue = Double.NaN;
		protected int m_dataIndex = 0;
		protected int m_g = 0;
		protected bool m_deleted = false;
		/// <summary>
		/// Starts true, so a new point is left out of FindCalculationPoints and of every Regression
		/// sum until something clears it.
		/// </summary>
		protected bool m_invalid = true;
		/// <summary>
		/// Overwritten for every point by Regression.MarkUsedInRegression after a fit.
		/// </summary>
		protected bool m_usedInCalculation = false;
		protected bool m_time0Edited = false;
		protected bool m_timeTEdited = false;
		protected bool m_positive = false;
		protected bool m_positiveControl = false;

		public DataPoint()
		{
		}
		
		public bool Deleted
		{ 
			get { return m_deleted; }
			set { m_deleted = value; }
		}
		
		public bool Invalid
		{ 
			get { return m_invalid; }
			set { m_invalid = value; }
		}
		
		public bool UsedInCalculation
		{ 
			get { return m_usedInCalculation; }
			set { m_usedInCalculation = value; }
		}
		
		public int DataIndex
		{
			get { return m_dataIndex; }
			set { m_dataIndex = value; }
		}

		/// <summary>
		/// Regression takes Log10 of this and of Gamma, so both must be above zero; zero gives
		/// −Infinity and a negative value gives NaN.
		/// </summary>
		public double Concentration
		{
			get { return m_concentration; }
			set { m_concentration = value; }
		}
		
		public double Time0Reading
		{
			get { return m_time0Reading; }
			set { m_time0Reading = value; }
		}
		
		public bool Time0Edited
		{
			get { return m_time0Edited; }
			set { m_time0Edited = value; }
		}
		
		public double TimeTReading
		{
			get { return m_timeTReading; }
			set { m_timeTReading = value; }
		}
		
		public bool TimeTEdited
		{
			get { return m_timeTEdited; }
			set { m_timeTEdited = value; }
		}

		public double Gamma
		{
			get { return m_gamma; }
			set { m_gamma = value; }
		}
		
		public double PercentEffect
		{
			get { return m_percentEffect; }
			set { m_percentEffect = value; }
		}

		public double CorrectionFactorTest
		{
			get { return m_correctionFactorTest; }
			set { m_correctionFactorTest = value; }
		}
		
		public double Absorbance
		{
			get { return m_absorbance; }
			set { m_absorbance = value; }
		}

		public double AvgReplicateEffect
		{
			get { return m_avgReplicateEffect; }
			set { m_avgReplicateEffect = value; }
		}
		
		public double AvgReplicateEffectRange
		{
			get { return m_avgReplicateEffectRange; }
			set { m_avgReplicateEffectRange = value; }
		}
		
		public double PercentEffectThreshold
		{
			get { return m_percentEffectThreshold; }
			set { m_percentEffectThreshold = value; }
		}

		public int G
		{	
			get { return m_g; }	
			set { m_g = value; }
		}
		
		public double ICTimeT
		{
			get { return m_icTimeT; }
			set { m_icTimeT = value; }
		}
		
		public double ControlQuotent
		{
			get { return m_controlQuotent; }
			set { m_controlQuotent = value; }
		}
		
		public bool Positive
		{
			get { return m_positive; }
			set { m_positive = value; }
		}
		
		public double ComparisonValue
		{
			get { return m_comparisonValue; }
			set { m_comparisonValue = value; }
		}
		
		public bool PositiveControl
		{
			get { return m_positiveControl; }
			set { m_positiveControl = value; }
		}
		
		/// <summary>
		/// Strictly less than: an effect equal to the threshold does not pass.
		/// </summary>
		public bool PassPercentEffectThreshold()
		{
			return m_percentEffect < m_percentEffectThreshold;
		}
		
		public bool FailPositiveControlSpecification()
		{
			// Compares against a static constant on WMPTestProtocol rather than against
			// m_percentEffectThreshold.
			return m_percentEffect < WMPTestProtocol.PositiveControlSpecificationCheck;
		}
	} // end class DataPoint
} // end namespace GARDETRA.MicrotoxOmni.Core.Calculations
