/*
 * Waits for the sample transfer on entry and, once the transfer happens, resets the mission clock
 * before entering the time 1 countdown.
 */
namespace GARDETRA.MicrotoxOmni.Core.TestWell
{
	public class TransferState : WellState
	{
		public TransferState(IWellFsm fsm) : base(fsm) 
		{
		}

        public override void Entry()
        {
            m_fsm.WaitForTransfer();
        }

        public override void OnTransfer()
        {
            m_fsm.ResetMissionClock();
            m_fsm.Transition(new Countdown1State(m_fsm));
        }
	}
}
