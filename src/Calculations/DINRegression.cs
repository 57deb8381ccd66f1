using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Results;
using GARDETRA.MicrotoxOmni.Core.Resources;

namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	/// <summary>
	///	Perform regression calculations to enable creation of the final test.
	/// </summary>

	public class DINRegression : Regression
	{
		#region Declarations

		protected const double GLThreshold		= 1.25;
		protected const double GLEffectThreshold = 20.00;
		protected const double GLMin			= 1;

		protected double	m_gl = double.NaN;
		protected bool		m_isTooToxic = true;

		#endregion

		#region Constructors

		/// <summary>
		///	Constructor to accept a dose-response reduction.
		/// </summary>
		/// <param name="reduction">Dose-response reduction.</param>

		public DINRegression(Reduction reduction) 
			: base(reduction) 
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Get the value of the threshold limit.
		/// </summary>
		public virtual double GL
		{
			get { return m_gl; }
		}

		/// <summary>
		/// Get the value of the IsTooToxic flag.
		/// </summary>
		public virtual bool IsTooToxic
		{
			get { return m_isTooToxic; }
		}

		/// <summary>
		/// Calculate and store lower DIN and regression statistics.
		/// </summary>
		/// <param name="ec">Effective concentration to compute this EC at (0,100].</param>
		/// <exception cref="RegressionException">Exceptions defined by base.Calculate(ec).</exception> 
		public override void Calculate(double ec)
		{
			// The value is reset before the base call, so if base.Calculate throws, GL reads NaN
			// rather than a stale value.
			m_gl = double.NaN;

			base.Calculate (ec);
			CalcGL();
		}

		/// <summary>
		/// Calculate the threshold limit.
		/// </summary>
		protected virtual void CalcGL()
		{
			// The threshold limit is taken from the valid first replicates whose
			// average effect is below the effect threshold; none found means too toxic
			DataPointCollection points = m_reduction.SamplePoints;
			double Glr = 0.00;

			// Zero means no qualifying point was found. It drives IsTooToxic below.
			m_gl = 0;

			for (int i = 0 ; i < points.Count ; i++) 
			{
				DataPoint point = points[i];

				// Only valid, non-deleted points whose DataIndex is a multiple of Replicates are
				// considered, which is one point per replicate group.
				if (!point.Invalid && !point.Deleted && 
					(point.DataIndex%m_reduction.Protocol.Replicates) ==0) // assuming the first valid set of replicates is after 0
				{
					// Later qualifying points overwrite earlier ones, so the last match in
					// collection order wins.
					if (point.AvgReplicateEffect < GLEffectThreshold)
					{
						Glr = 100/point.Concentration;
										
						// This gives a 1.25 threshold. At 80% concentration, 100 / 80 = 1.25,
						// which maps to GL 1. At 50% it gives GL 2.
						if (Glr <= GLThreshold) 
						{
							m_gl = GLMin;
						} 
						else 
						{
							m_gl = MathUtility.CInt(Glr);
						}
					}
				}
			}
			m_isTooToxic = (m_gl == 0);
		}

		/// <summary>
		///	No automatic trimming is performed for the DIN regression.
		/// </summary>
		/// <param name="reduction">Dose-response reduction.</param>
		protected override void AutoCalc(Reduction reduction)
		{
			// do nothing, there is no DIN specific code.
		}
		#endregion
	}
}
