/*
 * Second timed read of a Mutatox test well: it supplies the time 2 period from the well's
 * protocol, hands out the time 2 control and sample reading collections of a given sample, and
 * picks the next state. Unlike the standard time 2 read, it goes straight to the Mutatox time 3
 * read, with no countdown state in between.
 */
using GARDETRA.MicrotoxOmni.Core.Database;
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.TestWell
{
	public class MutatoxReadTime2State : MutatoxReadState
	{
		public MutatoxReadTime2State(IWellFsm fsm) 
			: base(fsm)
		{
		}
		protected override WellState NextState
		{
			get
			{
				// A TestTime3 of 0 or less means there is no third read, so the well ends reading
				// here.
				if (m_fsm.Protocol.TestTime3 > 0)
				{
					return new MutatoxReadTime3State(m_fsm);
				}

				return new EndReadState(m_fsm);
			}
		}
		protected override int TimePeriod
		{
			get
			{
				return m_fsm.Protocol.TestTime2;
			}
		}
		protected override ReadingCollection GetControlReadings(int sample)
		{
			if (sample < 0 || m_fsm.SampleResults[sample].Time2Controls == null)
			{
				throw new WellStateException(WellStateException.Code.ReadingCollectionError, 
					Common.MicrotoxOmniException.Severity.Fatal);
			}

			return m_fsm.SampleResults[sample].Time2Controls;
		}
		protected override ReadingCollection GetSampleReadings(int sample)
		{
			if (sample < 0 || m_fsm.SampleResults[sample].Time2Samples == null)
			{
				throw new WellStateException(WellStateException.Code.ReadingCollectionError, 
					Common.MicrotoxOmniException.Severity.Fatal);
			}

			return m_fsm.SampleResults[sample].Time2Samples;
		}
	}
}
