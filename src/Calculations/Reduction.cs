/*
 * Base pipeline that turns the control and sample light readings of one time period into gamma and
 * percent effect values. Calculate resets every running result, then calls InitDataPoints,
 * CalcCorrectionFactor, CalcGammaSet and CalcPercentEffectSet in that order. Subclasses supply the
 * first three steps and share state through the protected point collections and means. A
 * correction factor failure ends the run with a ReductionException. Hormesis, and a failed
 * positive control on a WMP protocol, are only reported through HasNonFatalCalculationErrors.
 */
using System;
using GARDETRA.MicrotoxOmni.Core.Common;
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	/// <summary>
	/// Base class for calculating Gamma, Percent-Effect, and 
	/// Mean Averages
	/// </summary>
	public abstract class Reduction
	{
		/// <summary>
		/// The values double as array indexes in the graph classes; Count is the number of real
		/// periods, not a period itself.
		/// </summary>
		public enum TimePeriod
		{
			Time1 = 0,
			Time2 = 1,
			Time3 = 2,
			Count = 3
		}

		public const double GammaLower = 0.05;
		public const double GammaUpper = 100.0;
		public const double GammaHormesisLimit = -0.05;
		public const double GammaDivZeroTrap = 0.0;
		public const double GammaDivZeroCorrect = 0.0001;
		public const double CorrectionFactorDivZeroTrap = 0.0;
		public const double CorrectionFactorDivZeroCorrect = 0.0001;

		protected const double AbsorbanceConstant = 1.75;
		protected const double AbsorbanceDivZeroTrap = 0.0;
		protected const double AbsorbanceDivZeroCorrect = 0.0001;

		protected const double CorrectionFactorMin = 0.20;
		protected const double CorrectionFactorRatioA = 0.03;
		protected const double CorrectionFactorRatioB = 0.04;
		protected const double CorrectionFactorRatioC = 0.05;

		protected const double EffectDivZeroTrap = -1.0;
		protected const double EffectDivZeroCorrect = -0.999;

		protected DataPointCollection		m_samplePoints = new DataPointCollection();
		protected DataPointCollection		m_controlPoints = new DataPointCollection();
		protected SampleResult				m_sampleResult = null;
		protected Reduction.TimePeriod		m_timePeriod = Reduction.TimePeriod.Time1;
		protected double					m_meanCorrectionFactor = 0.0;
		/// <summary>
		/// NaN marks a mean not computed in the current run, and a subclass that skips a mean
		/// leaves it NaN.
		/// </summary>
		protected double					m_meanTime0Control = Double.NaN;
		protected double					m_meanTime0Sample = Double.NaN;
		protected double					m_meanTimeTControl = Double.NaN;
		protected double					m_meanTimeTSample = Double.NaN;
		protected double					m_meanPercentEffect = 0.0;
		protected double					m_percentDifference = Double.NaN;
		protected double					m_percentCorrectionFactor = Double.NaN;
		protected int						m_regressionPointCount = 0;
		protected bool						m_hormesis = false;

		public Reduction(Reduction.TimePeriod timePeriod, SampleResult sampleResult)
		{
			// Every later step reads the protocol and the readings through this result, so it is
			// required up front.
			if (sampleResult == null)
			{
				throw (new NullReferenceException());
			}
			m_sampleResult = sampleResult;
			m_timePeriod = timePeriod;
		}

		public virtual void Calculate()
		{
			// Clearing first lets Calculate run again on the same object without earlier points or
			// flags leaking into the new result.
			m_samplePoints.Clear();
			m_controlPoints.Clear();
			m_meanCorrectionFactor = 0.0;
			m_meanTime0Control = Double.NaN;
			m_meanTime0Sample = Double.NaN;
			m_meanTimeTControl = Double.NaN;
			m_meanTimeTSample = Double.NaN;
			m_percentDifference = Double.NaN;
			m_percentCorrectionFactor = Double.NaN;
			m_meanPercentEffect = 0.0;
			m_regressionPointCount = 0;
			m_hormesis = false;

			InitDataPoints();
			// Gamma depends on the correction factor and percent effect depends on gamma, so this
			// order cannot change.
			if (!CalcCorrectionFactor())
			{
				throw (new ReductionException(ReductionException.Code.InvalidCorrectionFactor));
			}

			CalcGammaSet();
			CalcPercentEffectSet();
		}

		public virtual DataPointCollection ControlPoints
		{
			get { return (m_controlPoints); }
		}

		public virtual DataPointCollection SamplePoints
		{
			get { return (m_samplePoints); }
		}

		public virtual double MeanCorrectionFactor
		{
			get { return (m_meanCorrectionFactor); }
		}
		
		public virtual int RegressionPointCount
		{
			get { return (m_regressionPointCount); }
		}

		public virtual bool Hormesis
		{
			get { return (m_hormesis); }
		}

		public virtual TestProtocol Protocol
		{
			get { return (m_sampleResult.Protocol); }
		}

		public virtual Reduction.TimePeriod Period
		{
			get { return (m_timePeriod); }
		}

		public virtual double MeanTime0Control
		{
			get { return (m_meanTime0Control); }
		}

		public virtual double MeanTime0Sample
		{
			get { return (m_meanTime0Sample); }
		}

		public virtual double MeanTimeTControl
		{
			get { return (m_meanTimeTControl); }
		}

		public virtual double MeanTimeTSample
		{
			get { return (m_meanTimeTSample); }
		}

		public virtual double MeanPercentEffect
		{
			get { return (m_meanPercentEffect); }
		}

		public virtual double PercentDifference
		{
			get { return (m_percentDifference); }
		}

		public virtual double PercentCorrectionFactor
		{
			get { return (m_percentCorrectionFactor); }
		}

		public bool HasNonFatalCalculationErrors
		{
			get
			{
				// The WMP positive control is judged from the first sample point only.
				if (m_hormesis || this.WMPPositiveControlSpecificationFailure())
				{
					return (true);
				}
				return (false);
			}
		}

		public virtual double GammaLowerLimit
		{
			get { return (Reduction.GammaLower); }
		}

		public virtual double GammaUpperLimit
		{
			get { return (Reduction.GammaUpper); }
		}

		public virtual bool WMPPositiveControlSpecificationFailure()
		{
			bool retVal = false;

			if ((this.Protocol is WMPTestProtocol) && (this.m_samplePoints.Count > 0))
			{
				retVal = this.m_samplePoints[0].FailPositiveControlSpecification();
			}

			return (retVal);
		}

		public virtual bool ValidateGamma(DataPoint point)
		{
			// Both limits are inclusive, so a gamma of exactly 0.05 or 100 passes.
			return (point.Gamma >= this.GammaLowerLimit &&
				point.Gamma <= this.GammaUpperLimit);
		}

		protected abstract void InitDataPoints();
		
		protected abstract bool CalcCorrectionFactor();
		
		protected abstract void CalcGammaSet();

		protected virtual void CalcPercentEffectSet()
		{
			double	meanEffect = 0;
			double	repEffects = 0;

			for (int i = 0; i < m_samplePoints.Count; i++)
			{
				if (m_samplePoints[i].Gamma == EffectDivZeroTrap)
				{
					// A gamma of exactly -1 would divide by zero; -0.999 gives -99900 percent
					// instead.
					m_samplePoints[i].Gamma = EffectDivZeroCorrect;
				}
				// Example: gamma 1 gives 1 / 2 * 100 = 50 percent, and gamma -0.5 gives -100;
				// GammaUpper serves here as the factor 100.
				m_samplePoints[i].PercentEffect = (m_samplePoints[i].Gamma / (1.0 + m_samplePoints[i].Gamma)) * Reduction.GammaUpper;
				meanEffect += m_samplePoints[i].PercentEffect;
				repEffects += m_samplePoints[i].PercentEffect;

				// With 3 replicates, the averages are stored on the points at indexes 2, 5, 8 and
				// so on. Trailing points that do not fill a group get no average, and their
				// partial sum is dropped.
				if (((i + 1) % this.Protocol.Replicates == 0))
				{
					m_samplePoints[i].AvgReplicateEffect = repEffects / this.Protocol.Replicates;
					// The range is measured from the group's last point only.
					m_samplePoints[i].AvgReplicateEffectRange = Math.Abs(m_samplePoints[i].PercentEffect - m_samplePoints[i].AvgReplicateEffect);
					repEffects = 0.0;
				}
			}

			// The mean stays 0 when there are no sample points.
			if (m_samplePoints.Count > 0)
			{
				m_meanPercentEffect = meanEffect / m_samplePoints.Count;
			}
		}

		protected virtual double CalcManualColorCorrection(double absorbance)
		{
			double	denominator = (absorbance * Reduction.AbsorbanceConstant);

			if (denominator == Reduction.AbsorbanceDivZeroTrap)
			{
				denominator = Reduction.AbsorbanceDivZeroCorrect;
			}

			// Example: absorbance 0.4 gives a denominator of 0.7 and a factor of (1 - e^-0.7) /
			// 0.7, about 0.72. Zero absorbance is replaced with a tiny value, so the factor comes
			// out close to 1.
			return ((1.0 - Math.Exp(-denominator)) / denominator);
		}
	}
}
