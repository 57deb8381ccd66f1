/*
 * Last timed read of a standard test well, using the protocol's time 3 period and the time 3
 * control and sample collections of a sample. After it, the well always goes to the end-of-read
 * state.
 */
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.TestWell
{
	public class ReadTime3State : ReadState
	{
		public ReadTime3State(IWellFsm fsm) : base(fsm) 
		{
		}

		protected override WellState NextState
		{
			get
			{
				return new EndReadState(m_fsm);
			}
		}
		protected override int TimePeriod
		{
			get
			{
				return m_fsm.Protocol.TestTime3;
			}
		}
		protected override ReadingCollection GetControlReadings(int sample)
		{
			if (sample < 0 || m_fsm.SampleResults[sample].Time3Controls == null)
			{
				throw new WellStateException(WellStateException.Code.ReadingCollectionError,
					Common.MicrotoxOmniException.Severity.Fatal);
			}

			return m_fsm.SampleResults[sample].Time3Controls;
		}
		protected override ReadingCollection GetSampleReadings(int sample)
		{
			// A negative index and an absent time 3 sample collection both raise the same fatal
			// reading collection error.
			if (sample < 0 || m_fsm.SampleResults[sample].Time3Samples == null)
			{
				throw new WellStateException(WellStateException.Code.ReadingCollectionError,
					Common.MicrotoxOmniException.Severity.Fatal);
			}

			return m_fsm.SampleResults[sample].Time3Samples;
		}
	}
}
