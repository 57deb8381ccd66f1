using System;
using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.TestWell
{
	/// <summary>
	/// This is the base state for reading light readings.
	/// </summary>
	public abstract class ReadState : WellState
	{
		#region members

		/// <summary>Since reading light readings skips a region on the incubator map,
		/// the skipped values are automatically assigned this value.</summary>
		protected const double SkippedLightReading = 0.0;
		
		/// <summary>A cached copy of the read sequences stored in the IncubatorMap.</summary>
		/// <see cref="GARDETRA.MicrotoxOmni.Core.TestWell.IncubatorMap.ReadSequences"/>
		protected ReadSequenceCollection m_readSequences = null;
		
		/// <summary>A cached copy of the IncubatorBitmap being used in this test.</summary>
		/// <see cref="GARDETRA.MicrotoxOmni.Core.TestWell.IncubatorBitmap"/>
		protected IncubatorBitmap m_bitmap = null;
		
		/// <summary>
		/// An index into m_readSequences, reflects the current sample number
		/// (incremented after all concentration and replicates are read).
		/// </summary>
		protected int m_sampleSequence = 0;

		/// <summary>
		/// An index into m_readSequences[n], reflects the current concentration/replicate selected
		/// (incremented after each reading taken).
		/// </summary>
		protected int m_readPos = 0;
		
		/// <summary>A flag used to indicate a user's request to go back and re-read a cell.</summary>
		protected bool m_correctPrev = false;
		#endregion members

		#region property overrides

		/// <summary>
		///	This method is overridden by subclasses and is used to
		/// get the next state after reading all test wells.
		/// </summary>
		protected abstract WellState NextState { get; }

		/// <summary>
		///	This method is overridden by subclasses and is used
		/// to determine the proper timing option to pass onto the LightReader.
		/// </summary>
		protected abstract int TimePeriod { get; }
		#endregion property overrides

		#region abstract methods

		/// <summary>
		/// If sample is less than 0 or null, throws WellException.
		/// Otherwise returns ReadingCollection[sample] as subtype.
		/// </summary>
		/// <param name="sample">Sample number b/t 0 and MaxNumberOfSamples</param>
		/// <returns>The collection or null</returns>
		/// <exception cref="WellStateException">Invalid sample or unassigned collection</exception>
		protected abstract ReadingCollection GetControlReadings(int sample);
		
        /// <summary>
        /// If sample is less than 0 or null, throws WellException.
        /// Otherwise returns ReadingCollection[sample] as subtype.
        /// </summary>
        /// <param name="sample">Sample number b/t 0 and MaxNumberOfSamples</param>
		/// <returns>The collection or null</returns>
        /// <exception cref="WellStateException">Invalid sample or unassigned collection</exception>
		protected abstract ReadingCollection GetSampleReadings(int sample);
		#endregion

		#region constructors

		///<summary>
		///Constructs a basic ReadState according to specified parameters.
		///This class is used as a base for derived classes that support the
		///specific functionality of Time 0 and Time X readings.
		///</summary>
		///<param name="fsm">The state machine that instantiated this class.</param>
		public ReadState(IWellFsm fsm) : base(fsm) {}

		#endregion constructors

		#region method overrides

		/// <summary>
		/// Initializes the state properties and fetches the first light reading from the detector.
		/// </summary>
		public override void Entry()
		{	m_sampleSequence = 0;
			// Entry restarts from the first well of the first sequence each time a read state is
			// entered.
			m_readPos = 0;
			
			// cache read sequences
			m_readSequences = m_fsm.GetIncubatorMap().ReadSequences;
			if(m_readSequences == null)
				throw new WellStateException(WellStateException.Code.ReadSequenceError, Common.MicrotoxOmniException.Severity.Fatal);

			// cache incubator bitmap
			m_bitmap = m_fsm.GetIncubatorBitmap();
			if(m_bitmap == null)
				throw new WellStateException(WellStateException.Code.IncubatorBitmapError, Common.MicrotoxOmniException.Severity.Fatal);

			// draw bitmap slots
			foreach(ReadSequence seq in m_readSequences)
			{	foreach(IncubatorSlot slot in seq)
					m_bitmap.DrawSlot(slot.Row, slot.Column, slot.FillColor);
			}

			// this class will override the following property		
			m_fsm.ReadTimePeriod = TimePeriod;			
	
			// disable read skips
			m_fsm.ReadSkipOption = false;
			m_fsm.ReadPrevOption = false;

			// start wait, instructing the fsm to take next light reading	
			SetIncubatorReadFocus(m_readSequences[m_sampleSequence][m_readPos]);
			m_fsm.Read(m_readSequences[m_sampleSequence][m_readPos].Coordinate);
		}

		public override void Exit()
		{	// disable read skip and prev
			m_fsm.ReadSkipOption = false;
			m_fsm.ReadPrevOption = false;
		}

		/// <summary>
		/// This method is called when the state machine read method is completed
		/// and the light reading request was received by the fsm.
		/// </summary>
		/// <param name="lightReading">The newly received light reading.</param>
		public override void OnRead(double lightReading)
		{
			SaveLightReading(lightReading);
		}
		
		/// <summary>
		/// This method is called when the user selects to skip a well region.
		/// </summary>
		public override void OnSkipRead()
		{	SaveLightReading(SkippedLightReading);
		}
	
		/// <summary>
		/// The state processes the input lightReading and moves the read focus to the next position in
		/// the read sequence.
		/// </summary>
		protected virtual void SaveLightReading(double lightReading)
		{	ReadingCollection readings = null;
			bool save = false;

			// The collection is chosen by the current sample sequence, so sequence order must
			// match the sample result order.
			switch(m_readSequences[m_sampleSequence][m_readPos].Type)
			{	case IncubatorSlot.SlotType.Control:
					readings = GetControlReadings(m_sampleSequence);
					break;
				case IncubatorSlot.SlotType.Sample:
				case IncubatorSlot.SlotType.PositiveControl:
					readings = GetSampleReadings(m_sampleSequence);
					break;
				default:
					throw new WellStateException(WellStateException.Code.ReadSequenceError, Common.MicrotoxOmniException.Severity.Fatal);
			}
				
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

			// display the reading data
            IncubatorSlot slot = m_readSequences[m_sampleSequence][m_readPos];
			m_fsm.DisplaySlotData(slot);

			// if this is not the last reading, read the next reading
			if(MoveToNextReading())
				m_fsm.Read(m_readSequences[m_sampleSequence][m_readPos].Coordinate);

			// this was the last reading, go to the next state
			else
				m_fsm.Transition(NextState);
		}

		/// <summary>
		/// This method is called when the user requests to correct the previous measurement.
		/// </summary>
		/// <remarks>The state will re-read the same light reading.</remarks>
		public override void OnCorrectPrevRead()
		{	m_correctPrev = true;
			// Re-reading is always one well back in the same sequence; at position 0 nothing moves
			// and the current well is read again.
			MoveToPrevReading();
            m_fsm.Read(m_readSequences[m_sampleSequence][m_readPos].Coordinate);
		}
		#endregion method overrides

		/// <summary>
		/// Moves the read focus from the current read position to the next position.
		/// </summary>
		/// <returns>true if a next position is found, false if not</returns>
		protected virtual bool MoveToNextReading()
		{	bool first = true;	// stop searching after 1st reading

			ClearIncubatorReadFocus(m_readSequences[m_sampleSequence][m_readPos], true);
					
			// increment read position
			m_readPos++;

			// if read position
			if(m_readPos >= m_readSequences[m_sampleSequence].Count)
			{	m_sampleSequence++;

				// if the last read position, do not set state machine read skip and prev flags
				if(m_sampleSequence >= m_readSequences.Count)
					return false;
					
				// else, increment sample and reset read position
				m_readPos = 0;
				// Entering a new sample sequence turns off skip and previous, so correction cannot
				// cross sample boundaries.
				first = false;
			}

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
		protected virtual bool MoveToPrevReading()
		{	if(m_readPos < 1)
				return false;

			ClearIncubatorReadFocus(m_readSequences[m_sampleSequence][m_readPos], false);
			
			// decrement read position
			m_readPos--;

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
		/// Converts from a SlotType to the appropriate ReadingType.
		/// Throws a WellStateException if the SlotType cannot be converted.
		/// </summary>
		/// <param name="type">The current SlotType.</param>
		/// <returns>The appropriate ReadingType.</returns>
		/// <exception cref="WellStateException">type is not a valid well slot</exception>
		protected virtual ReadingTypes SlotToReadingType(IncubatorSlot.SlotType type)
		{	switch(type)
			{	case IncubatorSlot.SlotType.Control:
					return ReadingTypes.Control;
				case IncubatorSlot.SlotType.SolventControl:
					return ReadingTypes.SolventControl;
				case IncubatorSlot.SlotType.Sample:
				case IncubatorSlot.SlotType.PositiveControl:
					return ReadingTypes.Sample;
				case IncubatorSlot.SlotType.ReferenceToxicant:
					return ReadingTypes.ReferenceToxicant;
				default:
					throw new WellStateException(WellStateException.Code.IncubatorSlotError, Common.MicrotoxOmniException.Severity.Fatal);
			}
		}

		/// <summary>
		/// Updates the specified slot's LightReading to the new value passed in. Also updates the dictated
		/// ReadingCollection as well.
		/// </summary>
		/// <param name="slot">The IncubatorSlot to modify.</param>
		/// <param name="readings">The reading collection.</param>
		/// <param name="lightReading">The reading.</param>
		/// <returns>true if successful, false otherwise.</returns>
		protected virtual bool UpdateReading(IncubatorSlot slot, ReadingCollection readings, double lightReading)
		{	// update the slot's light reading value
			slot.LightReading = lightReading;
			
			// reset the reading value; solvent controls are stored after the contact controls
			Reading r = readings[slot.DataIndex-1 + (slot.Type == IncubatorSlot.SlotType.SolventControl ? m_fsm.Protocol.Controls * m_fsm.Protocol.ControlReps : 0)];
			if(r != null)
			{	// currently, reading value = light reading value - sample color correction
				r.LightReading = lightReading;
				// A corrected reading drops any colour correction and blue LED value, setting them
				// to 0.
				r.ColorCorrection = SkippedLightReading;
				r.BlueLED = SkippedLightReading;
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Given a slot, type, index, and lightReading, a new reading is created and assigned to readings.
		/// Returns true if successful
		/// </summary>
		/// <param name="slot">The current slot to add the reading to</param>
		/// <param name="readings">The reading collection to modify.</param>
		/// <param name="timePeriod">The reading's time period.</param>
		/// <param name="lightReading">The current reading.</param>
		/// <returns>true if successful, false otherwise.</returns>
		protected virtual bool AddReading(IncubatorSlot slot, ReadingCollection readings, int timePeriod, double lightReading)
		{	// update the slot's light reading value
			slot.LightReading = lightReading;
			
			// New readings carry 0 for colour correction and blue LED.
			Reading r = new Reading(timePeriod, SlotToReadingType(slot.Type), slot.DataIndex, lightReading, SkippedLightReading, SkippedLightReading);
			readings.AddReading(r);
			return true;
		}

		/// <summary>
		/// Updates the bitmap in pretty colors.
		/// </summary>
		/// <param name="slot"></param>
		protected virtual void SetIncubatorReadFocus(IncubatorSlot slot)
		{	m_bitmap.SetFocus(slot.Row, slot.Column, slot.FillColor);
			m_fsm.RefreshIncubatorBitmap();
		}
		
		/// <summary>
		/// Updates the bitmap back to its original state.
		/// </summary>
		/// <param name="slot"></param>
		protected virtual void ClearIncubatorReadFocus(IncubatorSlot slot, bool drawSymbol)
		{	m_bitmap.ClearFocus(slot.Row, slot.Column, slot.FillColor);
			if(drawSymbol)
				m_bitmap.DrawLightReadingSymbol(slot.Row, slot.Column);
			
			m_fsm.RefreshIncubatorBitmap();
		}
	}
}
