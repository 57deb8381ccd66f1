/*
 * Second timed read of a standard test well, using the protocol's time 2 period and the time 2
 * control and sample collections of a sample. A positive third test time leads to the time 3
 * countdown; otherwise reading ends.
 */
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.TestWell
{
	public class ReadTime2State : ReadState
	{
		public ReadTime2State(IWellFsm fsm) : base(fsm) 
		{
		}
		protected override WellState NextState
		{
			get
			{
				if (m_fsm.Protocol.TestTime3 > 0)
				{
					return new Countdown3State(m_fsm);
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
			// A negative index or a missing time 2 collection raises a fatal WellStateException
			// rather than handing back null.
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
