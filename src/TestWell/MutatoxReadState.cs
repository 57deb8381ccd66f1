using System;
using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.TestWell
{
	/// <summary>
	/// This class is the base state for Mutatox and its specialties
	/// It is almost identical to TestWell.ReadState, but for time being just specialized 
	/// to handle filled and empty cells in the 2nd plate. Could be merged back later, 
	/// when the manuals gets cleared up.
	/// </summary>
	public abstract class MutatoxReadState : ReadState
	{	/// <summary>
		/// Constructs a basic ReadState according to specified parameters.
		/// </summary>
		/// <param name="fsm">The state machine that instantiated this class.</param>
		public MutatoxReadState(IWellFsm fsm) : base(fsm){}

		/// <summary>
		/// Moves the read focus from the current read position to the next position.
		/// </summary>
		/// <returns>true if a next position is found, false if not</returns>
		protected override bool MoveToNextReading()
		{	bool first = true;	// stop searching after 1st reading

			// The well just read is unfocused and marked as read before the position moves.
			ClearIncubatorReadFocus(m_readSequences[m_sampleSequence][m_readPos], true);
			
			// Empty wells (unused solvent-control places) are passed over, crossing into the next
			// sample sequence when needed.
			do
			{	// increment read position
				m_readPos++;

				// if read position
				if(m_readPos >= m_readSequences[m_sampleSequence].Count)
				{	m_sampleSequence++;

					// if the last read position, do not set state machine read skip and prev flags
					if(m_sampleSequence >= m_readSequences.Count)
						return false;
					
					// else, increment sample and reset read position
					m_readPos = 0;
					// Skip and previous are offered only inside a sequence; moving into a new
					// sample turns them off.
					first = false;
				}
			}while(m_readSequences[m_sampleSequence][m_readPos].Type == IncubatorSlot.SlotType.Empty);

			SetIncubatorReadFocus(m_readSequences[m_sampleSequence][m_readPos]);
			
			// wait for read skip event
			m_fsm.ReadSkipOption = first;		
			m_fsm.ReadPrevOption = first;
			return true;
		}
	
		/// <summary>
		/// Moves the read focus to the previous read position.
		/// </summary>
		/// <returns>true if a previous position is found, false if not</returns>
		protected override bool MoveToPrevReading()
		{	if(m_readPos < 1)
				return false;

			ClearIncubatorReadFocus(m_readSequences[m_sampleSequence][m_readPos], false);
			
			// Stepping back passes over empty wells too; MoveToPrevReading already returned false
			// when at position 0, so this can only throw if every earlier well in the sequence is
			// empty.
			do
			{	// decrement read position
				m_readPos--;
			
				// if read position
				if(m_readPos < 0)
					throw new ArgumentOutOfRangeException();

			}while(m_readSequences[m_sampleSequence][m_readPos].Type == IncubatorSlot.SlotType.Empty);

			// enable read previous
			if(m_readPos == 0)
			{	m_fsm.ReadSkipOption = false;
				m_fsm.ReadPrevOption = false;
			}
			else
			{	m_fsm.ReadSkipOption = true;
				m_fsm.ReadPrevOption = false;
			}

			SetIncubatorReadFocus(m_readSequences[m_sampleSequence][m_readPos]);
			return true;
		}

		/// <summary>
		/// The state processes the input lightReading and moves the read focus to the next position in
		/// the read sequence.
		/// </summary>
		protected override void SaveLightReading(double lightReading)
		{
			// Solvent controls count as controls and reference toxicants as samples; any other
			// type, including PositiveControl, is fatal here.
			switch(m_readSequences[m_sampleSequence][m_readPos].Type)
			{	case IncubatorSlot.SlotType.Control:
				case IncubatorSlot.SlotType.SolventControl:
					SaveControlLightReading(lightReading);
					break;
				case IncubatorSlot.SlotType.Sample:
				case IncubatorSlot.SlotType.ReferenceToxicant:
					SaveSampleLightReading(lightReading);
					break;
				default:
					throw new WellStateException(WellStateException.Code.ReadSequenceError, Common.MicrotoxOmniException.Severity.Fatal);
			}

			// if this is not the last reading, read the next reading
			if(MoveToNextReading())
				m_fsm.Read(m_readSequences[m_sampleSequence][m_readPos].Coordinate);

			// this was the last reading, go to the next state
			else
				m_fsm.Transition(NextState);
		}

		/// <summary>
		/// The state saves the input lightReading to the sample reading collection, or updates it
		/// when the user has corrected the value of a previously taken measurement.
		/// </summary>
		/// <param name="lightReading"></param>
		protected virtual void SaveSampleLightReading(double lightReading)
		{	ReadingCollection readings = null;
			bool save = false;
		
			// get the collection for this sample
			readings = GetSampleReadings(m_sampleSequence);
			
			// In the case of prior read correction, update dictated reading
			if(m_correctPrev)
			{	save = UpdateReading(m_readSequences[m_sampleSequence][m_readPos], readings, lightReading);
				m_correctPrev = false;
			}
			else // new reading - save to reading collection
			{	save = AddReading(m_readSequences[m_sampleSequence][m_readPos], readings, TimePeriod, lightReading);
			}
			
			if(save == false)
				throw new WellStateException(WellStateException.Code.ReadSequenceError, Common.MicrotoxOmniException.Severity.Fatal);
		}

		/// <summary>
		/// The state saves the input lightReading to the control reading collection of every sample.
		/// </summary>
		/// <param name="lightReading"></param>
		protected virtual void SaveControlLightReading(double lightReading)
		{	ReadingCollection readings=null;					// reading collection
			bool save = false;									// final return value

			/*
			Mutatox - every sample has to have its own CCP measurement, but only if the appropriate 
			dilutions are theresent. The measured value should be saved to every sample that has this
			dilution in its sample row.
			Sample measurements are done in the same sequence as control measurements (dilution-wise,
			dilutions are equal for all of them). Therefore we can easily calculate the correct index.
			*/

			// Cast protocol
			MutatoxTestProtocol mtp = m_fsm.Protocol as MutatoxTestProtocol;

			// Process each sample
			for(int sample = 0; sample < mtp.Samples + mtp.ReferenceToxicants; sample++)
			{	// get the collection for this sample
				readings = GetControlReadings(sample);

				if(m_correctPrev)
				{	save = UpdateReading(m_readSequences[m_sampleSequence][m_readPos], readings, lightReading);
				}
				else // new reading - save to reading collection
				{	save = AddReading(m_readSequences[m_sampleSequence][m_readPos], readings, TimePeriod, lightReading);
				}
			
				if(save == false)
					throw new WellStateException(WellStateException.Code.ReadSequenceError, Common.MicrotoxOmniException.Severity.Fatal);
			}

			// Reset the reread flag
			if(m_correctPrev)
				m_correctPrev = false;
		}
	}
}
