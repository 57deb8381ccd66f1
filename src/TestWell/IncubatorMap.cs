using System;
using System.Diagnostics;

namespace GARDETRA.MicrotoxOmni.Core.TestWell
{	
	/// <summary>
	/// Provides the definition of the test wells within an incubator.
	/// </summary>
	public class IncubatorMap
	{	protected const int MaxRowCount		= 6;	// (0-5) A to F
		/// <summary>
		/// Columns are numbered 1-5 in coordinates, so a slot at index col shows as column col+1.
		/// </summary>
		protected const int MaxColCount		= 5;	// (0-4)
		protected const int Duplicate = 2;
		protected const int Even = 2;
		protected const int SkipRow = 2;
		protected const int SampleCount2 = 2;
		protected const int SampleCount3 = 3;

		/// <summary>
		/// Defines the enumerated row index positions.
		/// </summary>
		protected enum RowPosition
		{	A,
			B,
			C,
			D,
			E,
			F,
		};

		#region members
	
		/// <summary>A 2D map of the test wells within the incubator.</summary>
		/// <seealso cref="GARDETRA.MicrotoxOmni.Core.TestWell.IncubatorSlot"/>
		protected IncubatorSlot[,] m_map;

		/// <summary>A collection of collections of read sequences - collection within the main collection read first.
		/// Example: m_readSequences[0] = { {1, 1}, {1, 2}, {2, 1}, {2, 2}, {3, 1}, {3, 2} }
		///			 m_readSequences[1] = { {4, 1}, {4, 2}, {5, 1}, {5, 2}, {6, 1}, {6, 2} }
		/// </summary>
		/// <remarks>The reason m_readSequence is a collection of collections is most often one sample
		/// must be read at a time.</remarks>
		/// <see cref="GARDETRA.MicrotoxOmni.Core.TestWell.ReadSequence"/>
		protected ReadSequenceCollection m_readSequences;
		#endregion members

		/// <summary>
		/// Initializes the incubator map for the specified test protocol.
		/// </summary>
		/// <param name="protocol">The protocol to which the map should correspond.</param>
		public IncubatorMap(Protocol.TestProtocol protocol)
		{
			// create empty map
			CreateEmptySlotMap();
			
			// build map
			if(	protocol is Protocol.BasicTestProtocol || protocol is Protocol.DINTestProtocol)
				BuildTime0Map(protocol);
			else if(protocol is Protocol.SolidPhaseTestProtocol || protocol is Protocol.HundredTestProtocol)
				BuildTimeTMap(protocol);
			else if(protocol is Protocol.ComparisonTestProtocol || protocol is Protocol.ConfirmationTestProtocol)
				BuildComparisonMap(protocol);
			else if(protocol is Protocol.WMPTestProtocol)
				BuildScreeningMap(protocol, true);
			else if(protocol is Protocol.ScreeningTestProtocol)
				BuildScreeningMap(protocol, false);
			else if(protocol is Protocol.MutatoxTestProtocol)
				BuildMutatoxMap(protocol);
			else
				throw new ArgumentException();
			
			// dump map to debug window
			DumpMap();
		}
	
		/// <summary>
		/// Returns the maximum number of rows that can be used in a test. 
		/// </summary>
		/// <value>6  (elements 0-5 => A-F)</value>
		public static int MaxRows { get { return MaxRowCount; } }
		
		/// <summary>
		/// Returns the maximum number of columns that can be used in a test.
		/// </summary>
		/// <value>5 (elements 0-4 => 1-5)</value>
		public static int MaxCols { get { return MaxColCount; } }
		
		/// <summary>
		/// Gets the IncubatorSlot at the specified row and column.
		/// </summary>
		/// <value>Read-Only</value>
		public IncubatorSlot GetSlot(int row, int col) { return m_map[row, col]; }

		/// <summary>
		/// Gets the ReadSequenceCollection.
		/// </summary>
		/// <value>Read-Only</value>
		public ReadSequenceCollection ReadSequences	{ get { return m_readSequences; } }

		/// <summary>
		/// Creates an empty IncubatorSlot map.
		/// </summary>
		/// <seealso cref="GARDETRA.MicrotoxOmni.Core.TestWell.IncubatorSlot"/>
		protected void CreateEmptySlotMap()
		{	
			m_map = new IncubatorSlot[MaxRows, MaxCols];
			for(int row = 0; row < MaxRows; row++)
			{	for(int col = 0; col < MaxCols; col++)
				{	m_map[row,col] = new IncubatorSlot(row, col);	}
			}
		}

		/// <summary>
		/// Constructs the IncubatorSlot map for time-zero testing.
		/// </summary>
		/// <param name="protocol">The current test protocol.</param>		
		/// <seealso cref="GARDETRA.MicrotoxOmni.Core.TestWell.IncubatorSlot"/>
		protected void BuildTime0Map(Protocol.TestProtocol protocol)
		{	int samples = protocol.Samples;
			int reps = protocol.Replicates;
			int controls = protocol.Controls;
			int dilutions = protocol.Dilutions;
			Calculations.ConcentrationSeries concs = protocol.ConcentrationSeries;
			int row = 0;
			int col = 0;
			int currentSample = 1;
			int currentCol = 1;
			// Wells per sample: the first 'controls' columns hold controls, the rest dilutions.
			// Example: 2 controls and 3 dilutions give columnHold 5, so columns 1-2 are controls
			// and 3-5 samples.
			int columnHold = controls + dilutions;
			int sampleDataIndex = 1;
			int controlDataIndex = 1;
			ReadSequence sequence = new ReadSequence();
			m_readSequences = new ReadSequenceCollection();
			
			do
			{
				// Each sample block begins with a full reserved row above its reading row(s).
				col = 0;
				for(; col < MaxCols; col++)
					m_map[row, col].Type = IncubatorSlot.SlotType.Reserved;
				row++;
					
				col = 0;
				for(; col < MaxCols; col++)
				{	
					// currentCol % columnHold is 0 on the last well of a block, which is always a
					// dilution, so it is tested here before the control branch can claim it.
					if(currentCol % columnHold > controls || currentCol % columnHold == 0)  // Sample Spots
					{
						m_map[row, col].Type = IncubatorSlot.SlotType.Sample;
						m_map[row, col].DataIndex = sampleDataIndex++;
						// Concentration is looked up from the data index, so the first dilution of
						// each sample takes concs[0].
						m_map[row, col].Concentration = concs[m_map[row, col].DataIndex - 1];
						sequence.Add(m_map[row, col]);
						if(reps == Duplicate)
						{
							m_map[row + 1, col].Type = IncubatorSlot.SlotType.Sample;
							m_map[row + 1, col].DataIndex = sampleDataIndex++;
							// The replicate reuses the upper well's index, so both replicates
							// carry the same concentration.
							m_map[row + 1, col].Concentration = concs[m_map[row, col].DataIndex - 1];
							sequence.Add(m_map[row + 1, col]);
						}
					}
					else if(currentCol % columnHold <= controls)  // Control Spots
					{
						m_map[row, col].Type = IncubatorSlot.SlotType.Control;
						m_map[row, col].DataIndex = controlDataIndex++;
						sequence.Add(m_map[row, col]);
						if(reps == Duplicate)
						{
							m_map[row + 1, col].Type = IncubatorSlot.SlotType.Control;
							m_map[row + 1, col].DataIndex = controlDataIndex++;
							sequence.Add(m_map[row + 1, col]);
						}
					}
					
					// The last well of a block ends the sample: indices restart at 1 and this
					// sample's wells become one read sequence, read before the next.
					if(currentCol % columnHold == 0)
					{
						currentCol++;
						currentSample++;
						controlDataIndex = 1;
						sampleDataIndex = 1;
						m_readSequences.Add(sequence);
						sequence = new ReadSequence();
						break;
					}
					else
						currentCol++;
				}
				// With duplicates the replicate row was filled too, so both it and the next
				// reserved row are skipped by the following reserved pass.
				if(reps == Duplicate)  // Time 0 User Defined read 2 and skip a row
					row += SkipRow;
				else
					row++;
			}while(row < MaxRows && currentSample <= samples);
		}

		/// <summary>
		/// Constructs the IncubatorSlot map for timeX testing.
		/// </summary>
		/// <param name="protocol">The current test protocol.</param>
		/// <seealso cref="GARDETRA.MicrotoxOmni.Core.TestWell.IncubatorSlot"/>
		protected void BuildTimeTMap(Protocol.TestProtocol protocol)
		{	int samples		= protocol.Samples;
			int reps		= protocol.Replicates;
			int controls	= protocol.Controls;
			int dilutions	= protocol.Dilutions;
			Calculations.ConcentrationSeries concentrations = protocol.ConcentrationSeries;
			int headRow		= 0;
			int col			= 0;
			int sample		= 0;
			int wellNum		= 1;
			// Wells per sample, counted across columns and wrapping to further rows of reps height
			// when it exceeds five.
			int totalWells	= controls + dilutions;
			int sampleDataIndex = 1;
			int controlDataIndex = 1;
			int rep = 0;
			ReadSequence sequence = new ReadSequence();
			m_readSequences = new ReadSequenceCollection();

			// 
			// Concentrations
			//			
			for(sample = 0; sample < samples; sample++)
			{	do
				{	for(col = 0; col < MaxColCount; col++)
					{	
						if(wellNum <= controls)  // Control spots
						{	for(rep = 0; rep < reps; rep++)
							{	
								m_map[headRow+rep, col].Type = IncubatorSlot.SlotType.Control;
								m_map[headRow+rep, col].DataIndex = controlDataIndex++;
								sequence.Add(m_map[headRow+rep, col]);
							}
						}
						else if(wellNum <= totalWells)  // Sample spot
						{	for(rep = 0; rep < reps; rep++)
							{	
								m_map[headRow+rep, col].Type = IncubatorSlot.SlotType.Sample;
								m_map[headRow+rep, col].DataIndex = sampleDataIndex++;
								// wellNum-controls-1 is the dilution number from 0, and the series
								// repeats each concentration once per replicate. Example: 2 controls
								// and duplicates, well 3 takes concentrations[0] and [1].
								m_map[headRow+rep, col].Concentration = concentrations[(wellNum-controls-1)*reps + rep];
								sequence.Add(m_map[headRow+rep, col]);
							}
						}
						wellNum++;
					}
					// Each pass over the columns uses reps rows, so the next pass starts below all
					// replicate rows.
					headRow += reps;
				}while(wellNum <= totalWells);
				// One read sequence per sample, so each sample is read completely before the next.
				m_readSequences.Add(sequence);
				
				//
				// Prepare for next sample concentration
				//
				if(samples > 1)
				{	
					wellNum = 1;
					sequence = new ReadSequence();

					if(reps == 1)
					{	
						// With single replicates the samples after the third and fourth (sample
						// index 2 and 3) start at fixed rows 3 and 4, just below the rows those
						// two filled.
						switch(sample)
						{	case 2:
								headRow = 3;
								break;
							case 3:
								headRow = 4;
								break;
							default:
								break;
						}
					}
				}
			}// end foreach sample
		}

		/// <summary>
		/// Constructs the IncubatorSlot map for comparison testing.
		/// </summary>
		/// <param name="protocol">The current test protocol.</param>
		protected void BuildComparisonMap(Protocol.TestProtocol protocol)
		{	int samples			= protocol.Samples;
			int reps			= protocol.Replicates;
			int controls		= protocol.Controls;
			int dilutions		= protocol.Dilutions;
			Calculations.ConcentrationSeries concentrations = protocol.ConcentrationSeries;
			
			int row = 0;
			int col = 0;
			int dilutionNum = 1;			
			int controlNum = 1;
			ReadSequence sequence = new ReadSequence();
			m_readSequences = new ReadSequenceCollection();

			//
			// setup row and col counter for first row
			//
			row = (int)RowPosition.C;
			col = 0;
			// make sure col does not exceed max)
			for(; col < MaxColCount; col++)
			{	// even: control wells
				// Controls and dilutions alternate along the row, starting with a control in
				// column 1.
				if(col % Even == 0)
				{	m_map[row, col].Type = IncubatorSlot.SlotType.Control;
					m_map[row, col].DataIndex = controlNum++;
					sequence.Add(m_map[row, col]);
				}
				// odd: dilution wells
				else
				{	m_map[row, col].Type = IncubatorSlot.SlotType.Sample;
					m_map[row, col].DataIndex = dilutionNum++;
					sequence.Add(m_map[row, col]);
				}
			}

			//
			// setup row and col counter for second row
			//
			row = (int)RowPosition.E;
			col = 0;
			for(; col < MaxColCount; col++)
			{	// even: dilution wells
				if(col % Even == 0)
				{	m_map[row, col].Type = IncubatorSlot.SlotType.Sample;
					m_map[row, col].DataIndex = dilutionNum++;
					sequence.Add(m_map[row, col]);
				}
				// odd: control wells
				else
				{	m_map[row, col].Type = IncubatorSlot.SlotType.Control;
					m_map[row, col].DataIndex = controlNum++;
					sequence.Add(m_map[row, col]);
				}
			}

			m_readSequences.Add(sequence);
		}
		
		/// <summary>
		/// Constructs the IncubatorSlot map for screening testing.
		/// </summary>
		/// <param name="protocol">The current test protocol.</param>
		/// <param name="wmp">true if it is a WMP, false if not</param>
		protected void BuildScreeningMap(Protocol.TestProtocol protocol, bool wmp)
		{	int samples = protocol.Samples;
			int reps = protocol.Replicates;
			int controls = protocol.Controls;
			int dilutions = protocol.Dilutions;
			double initialConcentration = protocol.InitialConcentration;
			bool timeZero = protocol.ZeroTimeReading;
			int control = 1;
			int row = 0;
			int col = 0;
			int well = 1;
			int ctrlWell = 1;
			bool is1stsample = true;
			ReadSequence sequence = new ReadSequence();
			m_readSequences = new ReadSequenceCollection();

			// WMP layouts hold one extra well set for the positive control, placed as the first
			// sample.
			if(wmp)
				samples++;

			// With a time-zero reading, the first row stays free and each filled row is followed
			// by one free row.
			if(timeZero)
				row = 1;

			// Insert the reference ctrl next to the 1st sample column wise,
			// the remaining samples are inserted row wise.
			do			// checked for each row
			{	if(control <= controls)  // control spots
				{	for(int rep = 0; rep < reps; rep++)
					{	
						m_map[row + rep, col].Type = IncubatorSlot.SlotType.Control;
						m_map[row + rep, col].DataIndex = ctrlWell++;
						sequence.Add(m_map[row + rep, col]);
					}
				}else if(control <= controls + samples) // sample spot
				{	for(int rep = 0; rep < reps; rep++)
					{	
						// Only the first sample position becomes the positive control in a WMP
						// layout.
						if(wmp && is1stsample != false)
							m_map[row + rep, col].Type = IncubatorSlot.SlotType.PositiveControl;
						else
							m_map[row + rep, col].Type = IncubatorSlot.SlotType.Sample;

						m_map[row + rep, col].DataIndex = well++;
						m_map[row + rep, col].Concentration = initialConcentration;
						sequence.Add(m_map[row + rep, col]);
					}
					is1stsample = false;
				}

				col++;
				if(col >= MaxCols)
				{	col = 0;

					if(timeZero)
						row += SkipRow;
					else
						row++;

					// Extra replicate rows filled below the current row are skipped before the
					// next row starts.
					if(reps > 1)
						row += (reps - 1);
				}
				control++;
			}while(row < MaxRows);
			
			m_readSequences.Add(sequence);
		}

		/// <summary>
		/// Constructs the IncubatorSlot map for mutatox testing.
		/// </summary>
		/// <param name="protocol">The current test protocol.</param>
		protected void BuildMutatoxMap(Protocol.TestProtocol protocol)
		{	Protocol.MutatoxTestProtocol mtp = protocol as Protocol.MutatoxTestProtocol;
			if(protocol == null)
				throw new ArgumentNullException();

			int samples					= mtp.Samples;
			int reps					= mtp.Replicates;
			int controls				= mtp.Controls;
			int controlReps				= mtp.ControlReps;
			int dilutions				= mtp.Dilutions;
			int solventControls			= mtp.SolventControls;
			int solventControlReps		= mtp.SolventControlReplicates;
			int solventControlDilutions = mtp.SolventControlDilutions;
			int refToxicants			= mtp.ReferenceToxicants;
			int refToxicantReps			= mtp.ReferenceToxicantReplicates;
			int refToxicantDilutions	= mtp.ReferenceToxicantDilutions;
			
			int row			= 0;
			int col			= 0;
			int wellCount	= 0;
			
			// Insert all kinds of controls in the first sample column wise,
			// the remaining samples are inserted row wise.

			m_readSequences = new ReadSequenceCollection();

			// Insert control wells in places 0(1st row, 1st col) to controls*controlReps (last row, in the last col)
			ReadSequence sequence = new ReadSequence();
			m_readSequences.Add(sequence);
			// Controls, solvent controls, reference toxicants and samples fill the map
			// continuously in row order, wrapping at column five; each block continues from where
			// the last ended.
			wellCount = controls * controlReps;
			for(int i = 0; i < wellCount; i++)
			{	if(col == MaxCols)
				{	col = 0;
					row++;
				}
				m_map[row, col].Type = IncubatorSlot.SlotType.Control;
				m_map[row, col].DataIndex = i+1;
				sequence.Add(m_map[row, col]);
				col++;
			}

			// Insert solvent control wells in a similar way as containment wells. If there are no
			// solventcontrols, leave the spaces at the wells empty
			wellCount = mtp.SolventControlDilutionsMax;
			for(int i = 0; i < wellCount; i++)
			{	if(col == MaxCols)
				{	col = 0;
					row++;
				}
				if(solventControls > mtp.SolventControlsMin) // insert SolventControl slots
				{	m_map[row, col].Type = IncubatorSlot.SlotType.SolventControl;
					m_map[row, col].Concentration = mtp.SolventControlSeries[i];
				}
				else
					m_map[row, col].Type = IncubatorSlot.SlotType.Empty;
				m_map[row, col].DataIndex = i+1;
				// Empty wells are still added to the sequence; MutatoxReadState skips them while
				// reading.
				sequence.Add(m_map[row, col]);
				col++;
			}

			// If there are reference toxicants, they are inserted after the solvent controls
			// It's basically the same as the solvent control series
			bool insertRefTox = refToxicants > mtp.ReferenceToxicantsMin;
			if(insertRefTox)
			{	// Insert ref. tox. wells in places N(1st row, N+1th col) to N+refToxicants*refToxicantReps (last row, in the last col)
				wellCount = refToxicantDilutions * refToxicantReps;
				for(int i = 0; i < wellCount; i++)
				{	if(col == MaxCols)
					{	col = 0;
						row++;
					}
					m_map[row, col].Type = IncubatorSlot.SlotType.ReferenceToxicant;
					m_map[row, col].DataIndex = i+1;
					m_map[row, col].Concentration = mtp.ReferenceToxicantSeries[i];
					sequence.Add(m_map[row, col]);
					col++;
				}

			}
			
			// Insert samples in appropriate places
			bool firstsample = insertRefTox;
			for(int i = 0; i < samples; i++)
			{	
				if(!firstsample)
					// This was the first sample and we didn't create a new ReadSequence
					firstsample = true;
				else
				{	// Lets create a new ReadSequence for each sample (additional water well will be read along)
					sequence = new ReadSequence();
					m_readSequences.Add(sequence);
				}
				
				// Insert sample wells
				wellCount = reps * dilutions;
				for(int j = 0; j < wellCount; j++)
				{	if(col == MaxCols)
					{	col = 0;
						row++;
					}
					m_map[row, col].Type = IncubatorSlot.SlotType.Sample;
					m_map[row, col].DataIndex = j+1;
					// Indexed by j across reps*dilutions wells, so the concentration series must
					// hold that many entries.
					m_map[row, col].Concentration = mtp.ConcentrationSeries[j];
					sequence.Add(m_map[row, col]);
					col++;
				}
			}
		}
				
		/// <summary>
		/// Dumps the map to the debug/output window.
		/// </summary>
		[Conditional("DEBUG")]
		protected void DumpMap()
		{	
			Debug.WriteLine("INCUBATOR MAP");
			for(int row = 0; row < MaxRows; row++)
			{	for(int col = 0; col < MaxCols; col++)
				{	Debug.Write(m_map[row,col].Coordinate);
					Debug.Write(" ");
				}
				Debug.WriteLine("");
			}
		}
	}
}
