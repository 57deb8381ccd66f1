using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	/// <summary>
	/// Summary description for ConfirmationReduction.
	/// </summary>
	public class ConfirmationReduction : ComparisonReduction
	{
		public ConfirmationReduction(Reduction.TimePeriod timePeriod, 
									 SampleResult sampleResult) :
									 base(timePeriod, sampleResult)
		{
		} // end ctor
		
		/// <summary>
		/// Uses the raw T readings with no correction factor. An empty sample set gives 0/0, which
		/// is NaN.
		/// </summary>
		protected override void CalcTimeTMeanSample()
		{
			m_meanTimeTSample = 0;
			foreach(DataPoint point in m_samplePoints)
			{
				m_meanTimeTSample += point.TimeTReading;
			}
			m_meanTimeTSample /= m_samplePoints.Count;
		} // end CalcTimeTMeanSample()
	} // end class ConfirmationReduction
} // end namespace GARDETRA.MicrotoxOmni.Core.Calculations
