/*
 * Initial read of a test well, taken at time period 0 with the time 0 control and sample
 * collections. After it, a WMP protocol must pass a reagent preparation check on the spread of the
 * readings. Every other protocol goes straight on to wait for the sample transfer.
 */
using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Common;
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.TestWell
{
	public class ReadTime0State : ReadState
	{
		public ReadTime0State(IWellFsm fsm) : base(fsm) 
		{
		}
		protected override WellState NextState
		{
			get
			{
				// QC reagent preparation by checking CV of the readings.
				if (m_fsm.Protocol is WMPTestProtocol)
				{
					// Only the first sample is checked, and every reading that GetAllReadings
					// returns for it goes into one value array.
					SampleResult sample = m_fsm.SampleResults[0];
					ReadingCollection readings = sample.GetAllReadings();

					double[] valueArray = new double[readings.Count];

					for (int i = 0; i < readings.Count; i++)
					{
						valueArray[i] = readings[i].LightReading;
					}

					// A coefficient of variation of 12 fails the check, flags the FSM and ends
					// reading, while exactly 10 passes and goes on to transfer.
					if (MathUtility.GetCoefficientVariation(valueArray) > 10)
					{
						m_fsm.ReagentPrepQCCheckFail();
						return new EndReadState(m_fsm);
					}
				}

				return new TransferState(m_fsm);
			}
		}
		protected override int TimePeriod
		{
			get
			{
				return 0;
			}
		}
		protected override ReadingCollection GetControlReadings(int sample)
		{
			if (sample < 0 || m_fsm.SampleResults[sample].Time0Controls == null)
			{
				throw new WellStateException(WellStateException.Code.ReadingCollectionError,
					Common.MicrotoxOmniException.Severity.Fatal);
			}

			return m_fsm.SampleResults[sample].Time0Controls;
		}
		protected override ReadingCollection GetSampleReadings(int sample)
		{
			if (sample < 0 || m_fsm.SampleResults[sample].Time0Samples == null)
			{
				throw new WellStateException(WellStateException.Code.ReadingCollectionError,
					Common.MicrotoxOmniException.Severity.Fatal);
			}

			return m_fsm.SampleResults[sample].Time0Samples;
		}
	}
}
