using System;

namespace GARDETRA.MicrotoxOmni.Core.TestWell
{
	/// <summary>
	/// This is the initial state for taking light readings.
	/// </summary>
	public class InitReadState : WellState
	{	
		#region constructors

		///<summary>
		///Constructs the base state to obtain a light reading.
		///This is the initial state before starting bioluminescence readings.
		///</summary>
		///<param name="fsm">The state machine that instantiated this class.</param>
		public InitReadState(IWellFsm fsm) : base(fsm) { }

		#endregion constructors

		#region method overrides

		/// <summary>
		/// Performs actions necessary when entering this state.
		/// </summary>
		/// <remarks>
		/// Resets some flags, the incubator map and waits for the read start signal.
		/// </remarks>
		public override void Entry()
		{	// Disable Skip and Prev
			// No earlier reading exists yet, so skip and previous are turned off until reading
			// begins.
			m_fsm.ReadPrevOption = false;
			m_fsm.ReadSkipOption = false;

			// Get the incubator map
			IncubatorMap map = m_fsm.GetIncubatorMap();
			if(map == null)
				throw new WellStateException(WellStateException.Code.IncubatorMapError, Common.MicrotoxOmniException.Severity.Fatal);

			// Get the incubator bitmap
			IncubatorBitmap bitmap = m_fsm.GetIncubatorBitmap();
			if(bitmap == null)
				throw new WellStateException(WellStateException.Code.IncubatorBitmapError, Common.MicrotoxOmniException.Severity.Fatal);
			
			// Initialize incubator bitmap
			for(int r = 0; r < bitmap.MaxRows; r++)
			{	for(int c = 0; c < bitmap.MaxCols; c++)
					bitmap.ClearFocus(r, c, map.GetSlot(r, c).FillColor);
			}
			m_fsm.RefreshIncubatorBitmap();

			// wait for the read start signal
			m_fsm.WaitForReadStart();
		}

		/// <summary>
		/// This method is called when read start is clicked.
		/// </summary>
		public override void OnStart()
		{	// Time 0 read for time 0, comparison and DIN user programmed
			// The choice of first read state must follow the same protocol groups IncubatorMap
			// uses to build its layout; otherwise the read sequences will not suit the state.
			if(	m_fsm.Protocol is Protocol.BasicTestProtocol ||
				m_fsm.Protocol is Protocol.ComparisonTestProtocol ||
				m_fsm.Protocol is Protocol.DINTestProtocol
			)
				m_fsm.Transition(new ReadTime0State(m_fsm));

			// time X read for solid phase, static, immediate, temporary exposure tests
			else if(	m_fsm.Protocol is Protocol.SolidPhaseTestProtocol ||
				m_fsm.Protocol is Protocol.HundredTestProtocol)
				m_fsm.Transition(new TransferState(m_fsm));

			// screening tests can be done in either time 0 mode or timeX mode
			else if(	m_fsm.Protocol is Protocol.ScreeningTestProtocol ||
				m_fsm.Protocol is Protocol.WMPTestProtocol
			)
			{	if(m_fsm.Protocol.ZeroTimeReading)
					m_fsm.Transition(new ReadTime0State(m_fsm));
				else
					m_fsm.Transition(new TransferState(m_fsm));
			}

			// mutatox tests in a separtae mode
			else if(	m_fsm.Protocol is Protocol.MutatoxTestProtocol)
				m_fsm.Transition(new MutatoxReadTime1State(m_fsm));

			else
				throw new NotSupportedException();
		}
		#endregion method overrides

	}
}
