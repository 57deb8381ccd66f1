/*
 * Final timed read of a Mutatox test well: it supplies the protocol's time 3 period and the time 3
 * control and sample collections of a sample. It always moves on to the end-of-read state, since
 * no later read time exists.
 */
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.TestWell
{
	public class MutatoxReadTime3State : MutatoxReadState
	{
		public MutatoxReadTime3State(IWellFsm fsm) : base(fsm) 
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
			// A negative index or a collection not yet created is a fatal error, so the caller
			// never gets null back.
			if (sample < 0 || m_fsm.SampleResults[sample].Time3Controls == null)
			{
				throw new WellStateException(WellStateException.Code.ReadingCollectionError,
					Common.MicrotoxOmniException.Severity.Fatal);
			}

			return m_fsm.SampleResults[sample].Time3Controls;
		}
		protected override ReadingCollection GetSampleReadings(int sample)
		{
			if (sample < 0 || m_fsm.SampleResults[sample].Time3Samples == null)
			{
				throw new WellStateException(WellStateException.Code.ReadingCollectionError,
					Common.MicrotoxOmniException.Severity.Fatal);
			}

			return m_fsm.SampleResults[sample].Time3Samples;
		}
	}
}
