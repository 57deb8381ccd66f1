using System;
using System.Collections;

using GARDETRA.MicrotoxOmni.Core.Protocol;

namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
    /// <summary>
    /// Calculate a geometric concentration series from the passed parameters.
    /// </summary>
    /// <remarks>The concentration series is calculated as a series of concentrations beginning at the
    /// initial concentration that is decreased by the specified dilution factor a number of times equal
    /// to the number of dilutions desired. The concentrations are also repeated according to the 
    /// desired replicate count. For example, an initial concentration of 90 with a dilution factor of
    /// 3.00 and 3 dilutions would result in 90, 30, 10 for the concentration series. If (for this
    /// example) the replicates parameter were specified as 3, the output series would be
    /// 90, 90, 90, 30, 30, 30, 10, 10, 10.</remarks>
	public class ConcentrationSeries
	{
		public ConcentrationSeries(TestProtocol protocol)
			: this(protocol.DilutionFactor, 
				   protocol.InitialConcentration, 
				   protocol.Dilutions, 
				   protocol.Replicates)
		{}

		protected ArrayList m_series = new ArrayList();
		protected double m_dilutionFactor = 0.0;
		protected double m_initConcentration = 0.0;
		protected int m_dilutions = 0;
		protected int m_replicates = 0;

		public ConcentrationSeries (double dilutionFactor, double initConcentration, int dilutions, int replicates)
		{
			m_dilutionFactor = dilutionFactor;
			m_initConcentration = initConcentration;
			m_dilutions = dilutions;
			m_replicates = replicates;

			GenerateSeries();
		} // end ConcentrationSeries()
		
		protected ConcentrationSeries() {}
			
		public int Count
		{  get { return m_series.Count; }  }

		public double this[int index]
		{
			get 
			{ 
				if(index < 0 || index >= m_series.Count)
				{
					throw new ArgumentOutOfRangeException();
				}
				return (double)m_series[index];
			}
		}
		
	    /// <summary>
        /// Calculate a geometric concentration series from the passed parameters.
	    /// </summary>
        /// <remarks>The concentration series is calculated as a series of concentrations beginning at the
        /// initial concentration that is decreased by the specified dilution factor a number of times equal
        /// to the number of dilutions desired. The concentrations are also repeated according to the 
        /// desired replicate count. For example, an initial concentration of 90 with a dilution factor of
        /// 3.00 and 3 dilutions would result in 90, 30, 10 for the concentration series. If (for this
        /// example) the replicates parameter were specified as 3, the output series would be
        /// 90, 90, 90, 30, 30, 30, 10, 10, 10.</remarks>
		protected virtual void GenerateSeries ()
		{
			// A factor of zero or less throws. A factor between 0 and 1 would make the
			// concentrations rise.
			if(m_dilutionFactor <= 0.0)
			{
				throw new DivideByZeroException();
			}

			double concentration = 0.0;
			// The loop runs from the most diluted concentration up to the initial one, so the
			// series ascends. This is opposite to the order in the remarks: 90, 3, 3 gives 10, 30,
			// 90. Zero or negative dilutions or replicates give an empty series.
			for(int i = m_dilutions; i > 0 ; i--)
			{
				concentration = m_initConcentration / System.Math.Pow(m_dilutionFactor, (i - 1));
				for(int j = 0; j < m_replicates; j++)
				{
					m_series.Add(concentration);
				}
			} // end for
		} // end GenerateSeries()
	} // end class ConcentrationSeries
} // end namespace GARDETRA.MicrotoxOmni.Core.Calculations
