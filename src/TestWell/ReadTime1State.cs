/*
 * First timed read of a standard test well: it supplies the protocol's time 1 period and the time
 * 1 control and sample collections of a sample. When the protocol has a second test time, it moves
 * to the countdown for that time; otherwise reading ends.
 */
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.TestWell
{
	public class ReadTime1State : ReadState
	{
		public ReadTime1State(IWellFsm fsm) : base(fsm) 
		{
		}

		protected override WellState NextState
		{
			get
			{
				// With a TestTime2 of 0, the test stops after this read and no time 2 or time 3
				// state is entered.
				if (m_fsm.Protocol.TestTime2 > 0)
				{
					return new Countdown2State(m_fsm);
				}
				return new EndReadState(m_fsm);
			}
		}

		protected override int TimePeriod
		{
			get
			{
				return m_fsm.Protocol.TestTime1;
			}
		}

		protected override ReadingCollection GetControlReadings(int sample)
		{
			if (sample < 0 || m_fsm.SampleResults[sample].Time1Controls == null)
			{
				throw new WellStateException(WellStateException.Code.ReadingCollectionError,
					Common.MicrotoxOmniException.Severity.Fatal);
			}

			return m_fsm.SampleResults[sample].Time1Controls;
		}

		protected override ReadingCollection GetSampleReadings(int sample)
		{
			if (sample < 0 || m_fsm.SampleResults[sample].Time1Samples == null)
			{
				throw new WellStateException(WellStateException.Code.ReadingCollectionError,
					Common.MicrotoxOmniException.Severity.Fatal);
			}

			return m_fsm.SampleResults[sample].Time1Samples;
		}
	}
}
