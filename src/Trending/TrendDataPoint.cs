/*
 * One point on a trend graph, built from a sample result and a time period. Calculate picks a
 * reduction and regression pair from the result's protocol type and runs both, and the value
 * properties then read from that pair. The monitor field set on the point decides which value
 * MonitorValue returns, and so how points compare and sort. The limits, the SPC label and the
 * graph-hole flag are plain values set from outside.
 */
using System;

using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Trending
{
	public class TrendDataPoint : IComparable
	{
		#region Constants

		public const string SpcBlank = "";

		public const string Spc1 = "1";

		public const string Spc2 = "2";

		public const string Spc3 = "3";

		#endregion

		protected Reduction.TimePeriod	m_period;

		protected SampleResult	m_result;

		protected Reduction		m_reduction;

		protected Regression	m_regression;

		protected TrendSite.MonitorField m_monitorField = 
			TrendSite.MonitorField.None;

		protected string m_spcLabel = SpcBlank;

		protected double m_upper = 0.0;

		protected double m_mean = 0.0;

		protected double m_lower = 0.0;

		protected bool m_isGraphHole = true;

		public TrendDataPoint(Reduction.TimePeriod period, SampleResult result)
		{
			m_period = period;
			m_result = result;

			// The check comes after the assignment, but a null still aborts construction, so every
			// point that gets built has a result.
			if (m_result == null)
			{
				throw new ArgumentNullException();
			}

		}

		#region IComparable Members

		public int CompareTo(object obj)
		{
			TrendDataPoint rhs = obj as TrendDataPoint;
			if (rhs == null)
			{
				throw new ArgumentException();
			}

			// Each side uses its own monitor field. Double.CompareTo places NaN below every
			// number, so a point whose GL is NaN sorts ahead of any numeric value.
			return MonitorValue.CompareTo(rhs.MonitorValue);
		}

		#endregion

		#region Properties

		public virtual TrendSite.MonitorField MonitorField
		{
			set
			{
				m_monitorField = value;
			}
		}

		/// <summary>
		/// The default field is None, so reading this before MonitorField is set throws
		/// ArgumentException from GetMonitorValue.
		/// </summary>
		public virtual double MonitorValue
		{
			get
			{
				return GetMonitorValue(m_monitorField);
			}
		}

		public virtual double Upper
		{
			get { return m_upper; }
			set { m_upper = value; }
		}

		public virtual double Mean
		{
			get { return m_mean; }
			set { m_mean = value; }
		}

		public virtual double Lower
		{
			get { return m_lower; }
			set { m_lower = value; }
		}

		public virtual bool IsGraphHole
		{
			get { return m_isGraphHole; }
			set { m_isGraphHole = value; }
		}

		public virtual string SpcLabel
		{
			get { return m_spcLabel; }
			set { m_spcLabel = value; }
		}

		public virtual DateTime TestTime
		{
			get { return m_result.TestDate; }
		}

		/// <summary>
		/// Calculate must run before this, ToxicityConcentration or MeanPercentEffect is read;
		/// until then the regression and reduction fields are null and reading them throws
		/// NullReferenceException.
		/// </summary>
		public virtual double Ecxx
		{
			get { return m_regression.EcConcentration; }
		}

		public virtual double ToxicityConcentration
		{
			get { return m_regression.ToxicityConcentration; }
		}

		public virtual double GL
		{
			get 
			{ 
				// Only a DIN regression has a GL, so any other regression, or none at all before
				// Calculate, gives NaN instead of throwing.
				DINRegression regression = m_regression as DINRegression;
				if (regression == null)
				{
					return Double.NaN;
				}

				return regression.GL; 
			}
		}

		public virtual double MeanPercentEffect
		{
			get
			{
				return m_reduction.MeanPercentEffect;
			}
		}

		#endregion

		#region Methods

		public virtual void Calculate(double ec)
		{
			// Solid phase and hundred percent share the time T reduction. WMP and any unlisted
			// type throw NotSupportedException before the fields are touched, so the fields keep
			// their previous values.
			switch (m_result.Protocol.ProtocolType)
			{
				case ProtocolEnum.Basic:
					m_reduction = new TimeZeroReduction(m_period, m_result);
					m_regression = new Regression(m_reduction);
					break;
				case ProtocolEnum.SolidPhase:
				case ProtocolEnum.HundredPercent:
					m_reduction = new TimeTReduction(m_period, m_result);
					m_regression = new Regression(m_reduction);
					break;
				case ProtocolEnum.Comparison:
					m_reduction = new ComparisonReduction(m_period, m_result);
					m_regression = new ComparisonRegression(m_reduction);
					break;
				case ProtocolEnum.DIN:
					m_reduction = new DINReduction(m_period, m_result);
					m_regression = new DINRegression(m_reduction);
					break;
				case ProtocolEnum.WMP:
				default:
					throw new NotSupportedException();
			}

			// The reduction was already passed to the regression's constructor, and it is
			// calculated first; the regression then calculates with the ec value.
			m_reduction.Calculate();
			m_regression.Calculate(ec);
		}

		public double GetMonitorValue(TrendSite.MonitorField monitorField)
		{
			switch (monitorField)
			{
				case TrendSite.MonitorField.AvgPercentEffect:
					{
						return MeanPercentEffect;
					}
				case TrendSite.MonitorField.Ecxx:
					{
						return Ecxx;
					}
				case TrendSite.MonitorField.GLValue:
					{
						return GL;
					}
				case TrendSite.MonitorField.Toxicity:
					{
						return ToxicityConcentration;
					}
				default:
					throw new ArgumentException();
			}
		}
		#endregion
	}
}
