using GARDETRA.MicrotoxOmni.Core.Results;
using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Protocol;

namespace GARDETRA.MicrotoxOmni.Core.TestWell
{
	/// <summary>
	/// This is the state for taking light readings at time 1 for mutatox - it should never change
	/// controls at this moment, as contact controls are measured ALWAYS directly after the tested
	/// samples. This may be changed in the future.
	/// Reads light readings for samples only.
	/// </summary>
	public class MutatoxReadTime1State: MutatoxReadState
	{	
		#region constructors
		///<summary>
		///Constructs the state to obtain light readings at time 1
		///</summary>
		///<param name="fsm">The state machine that instantiated this class.</param>
		public MutatoxReadTime1State(IWellFsm fsm) : base(fsm) {}
		#endregion constructors

		#region method overrides

		/// <summary>
		///	This method gets the next state after reading all test wells, which is the time 2 read state
		/// if a time 2 is used, otherwise the end read state.
		/// </summary>
		protected override WellState NextState
		{	// Check whether time2 is used and continue there
			// A TestTime2 of zero or less ends reading after time 1.
			get 
			{	if(m_fsm.Protocol.TestTime2 > 0)
					return new MutatoxReadTime2State(m_fsm);
				else
					return new EndReadState(m_fsm);
			}
		}
        
		/// <summary> 
		/// Returns the value of Protocol's Time1. 
		/// </summary>
		protected override int TimePeriod { get { return m_fsm.Protocol.TestTime1; }}
		
		/// <summary>
		/// Returns the control reading collection for the sample determined by the state machine.
		/// </summary>
		/// <param name="sample">Sample number.</param>
		/// <returns>The collection or null</returns>
		protected override ReadingCollection GetControlReadings(int sample)
		{	if(sample < 0 || m_fsm.SampleResults[sample].Time1Controls == null)
				throw new WellStateException(WellStateException.Code.ReadingCollectionError, Common.MicrotoxOmniException.Severity.Fatal);
				
			return m_fsm.SampleResults[sample].Time1Controls;
		}
		
		/// <summary>
		/// Returns the sample reading collection for the sample determined by the state machine.
		/// </summary>
		/// <param name="sample">Sample number.</param>
		/// <returns>The collection or null</returns>
		protected override ReadingCollection GetSampleReadings(int sample)
		{	if(sample < 0 || m_fsm.SampleResults[sample].Time1Samples == null)
				throw new WellStateException(WellStateException.Code.ReadingCollectionError, Common.MicrotoxOmniException.Severity.Fatal);
				
			return m_fsm.SampleResults[sample].Time1Samples;
		}
	
		#endregion method overrides
	}
}
