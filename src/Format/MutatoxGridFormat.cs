using System;
using System.Data;

using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Common;
using GARDETRA.MicrotoxOmni.Core.Format;
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Format
{
    /// <summary>
    /// Summary Grid for the MutaTOX Test which displays:<br />
    /// - MutaTOX Controls<br />
    /// - MutaTOX Samples<br />
    /// </summary>
	public class MutatoxGridFormat : TimeTGridFormat
	{
        //---------------------------------------------
        #region Class Enumerations
        private enum ColumnNames
        {
            /// <summary>
            /// Column indexes for this grid, in the order of SetColumnHeadings. Control holds the
            /// comparison value and PlusMinus holds the +, - or D marker.
            /// </summary>
            Sample = 0,
            Conc,
            It,
            Control,
            PlusMinus
        }
        #endregion
        //---------------------------------------------

        #region Class Members
        protected MutatoxTestProtocol m_mutatoxProtocol;
        #endregion

        #region Constructor
        /// <summary>
        /// Value Constructor
        /// </summary>
        /// <param name="result">Result object containing the data to grid.</param>
        /// <param name="testTime">The test time of the Kinetic data test.</param>
        public MutatoxGridFormat(SampleResult result, int testTime)
            : base(result, testTime)
		{		
		}
        #endregion

        /// <summary>
        /// No color correction column for MutaTOX
        /// </summary>
        public override int ColorCorrectionColumn
        {
            get
            {
                // IllegalColumn means this grid has no ABSx column; IsColumnColorCorrection is also
                // fixed to false.
                return IllegalColumn;
            }
        }

        public override void SetCalculations(Reduction reduction, Regression regression, MicrotoxOmniException calcException)
        {
            // The base call comes first so that m_reduction is set before the protocol is read
            // from it.
            base.SetCalculations(reduction, regression, calcException);

            // snag the MutatoxTestProtocol out of the reduction object
            m_mutatoxProtocol = m_reduction.Protocol as MutatoxTestProtocol;
            // Any protocol that is not a MutatoxTestProtocol is rejected here. Members that read
            // m_mutatoxProtocol depend on this call having succeeded first.
            if (m_mutatoxProtocol == null)
            {
                throw new ArgumentNullException();
            }
        }

		public override DataTable GetDataTable()
		{
            // The table is named by the test time converted from minutes to hours, while the other
            // grids use m_testTime as it stands.
            string tableName = MathUtility.MinutesToHours(m_testTime).ToString();

            // initialize the DataTable
			DataTable table = new DataTable(tableName);
			SetColumnHeadings(table);

            // Cast the reduction to a MutatoxReduction just to make code easier to type / for clarity
            MutatoxReduction reduction = m_reduction as MutatoxReduction;
            if (reduction == null)
            {
                throw new ArgumentNullException();
            }

                       
            // ------------
            // Solvent Control Readings
            // ------------
            DataRow row;
            // Solvent control rows appear only when HasSolventControls is true. IsSampleRow and
            // the index helpers use the same condition, so the row numbering stays consistent.
            if (this.HasSolventControls)
            {
                // load contol readings
                foreach (DataPoint dp in reduction.SolventControlPoints)
                {
                    row = table.NewRow();

                    // add sample num, sample conc., and the sample result to the row
                    row[(int)ColumnNames.Sample] = OmniResources.LoadString("GridFormat.SolventControl");
                    row[(int)ColumnNames.Conc] = FormatConcentration(dp.Concentration);
                    row[(int)ColumnNames.It] = FormatTimeT(dp);
                    // Solvent controls get no comparison value and no +/- marker.
                    row[(int)ColumnNames.Control] = "";
                    row[(int)ColumnNames.PlusMinus] = "";

                    table.Rows.Add(row);
                }
            }
		
			// ------------
			// Sample Readings
			// ------------
            foreach (DataPoint dp in reduction.SamplePoints)
			{
				row = table.NewRow();

                // add sample num, sample conc., and the sample result to the row
				row[(int)ColumnNames.Sample] = dp.DataIndex.ToString();
				row[(int)ColumnNames.Conc] = FormatConcentration(dp.Concentration);
				row[(int)ColumnNames.It] = FormatTimeT(dp);
                // A deleted sample shows D with "-" in place of its comparison value. Kept samples
                // show + or - and the formatted comparison value.
                if (dp.Deleted)
                {
                    row[(int)ColumnNames.PlusMinus] = "D";  // If Deleted, place a "D"
                    row[(int)ColumnNames.Control] = "-";                    
                }
                else
                {
                    if (dp.Positive)
                    {
                        row[(int)ColumnNames.PlusMinus] = "+"; // if positive +
                    }
                    else
                    {
                        row[(int)ColumnNames.PlusMinus] = "-"; // Otherwise -
                    }
                    row[(int)ColumnNames.Control] = FormatUtility.FormatLightReading(dp.ComparisonValue);
                }

				table.Rows.Add(row);
			}

			return table;
		}

		// only It is editable
		public override bool IsColumnEditable(int colIndex)
		{
			if (colIndex == (int)ColumnNames.It)
			{
				return true;
			}

			// not Editable
			return false;
		}

		/// <summary>
		/// Retrieves the Result indicated from the given row/column index. Row and column index 
		/// are based on the grid.
		/// </summary>
		public override Reading GetReadingForRowCol(int row, int col)
		{
            int readingIndex = 0;
            int numSolventControlReadings = 0;
            int numSampleReadings = 0;

            Reading currentReading = null;

            // We only care about the 3rd column in this class
            if (col != (int)ColumnNames.It)
                return null;

            // Cache the number of Solvent Control Readings
            numSolventControlReadings = m_mutatoxProtocol.SolventControlDilutions * m_mutatoxProtocol.SolventControlReplicates;
            numSampleReadings= m_mutatoxProtocol.Dilutions * m_mutatoxProtocol.Replicates;
            
            // The row range comes from the protocol's dilutions times replicates, not from the
            // collection sizes. Example: 2 solvent dilutions x 3 replicates plus 5 dilutions x 3
            // replicates gives valid rows 0 to 20.
            int numTotalReadings = numSolventControlReadings + numSampleReadings;

            // If the requested Row is out of boudns, return null
            if (row < 0 || row >= numTotalReadings)
                return null;

            // Cache the Control and Sample readings as local variables
            ReadingCollection solventControlReadings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Control);
            ReadingCollection sampleReadings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Sample); 
            

            // If the Solvent Control Readings exist and this isn't a sample reading...
            if (this.HasSolventControls && !this.IsSampleRow(row))
            {
                // Get the Solvent Control reading's index and lookup that reading
                readingIndex = GetControlReadingIndex(row);
                // Solvent control readings sit in the Control collection after the regular
                // controls, so this index is already offset past them.
                currentReading = solventControlReadings[readingIndex];
            }
            else
            {
                 // Get the Sample reading's index and lookup that reading
                readingIndex = GetSampleReadingIndex(row);
                currentReading = sampleReadings[readingIndex];

            }

			return currentReading;
		}

        /// <summary>
        /// Check if the row can be deleted
        /// </summary>
        public override bool CanDeleteRow(int row)
        {
            // Only sample rows qualify. The reading index skips past any solvent control rows.
            if (IsSampleRow(row))
            {
                ReadingCollection sampleReadings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Sample);
                int readingIndex = GetSampleReadingIndex(row);
                Reading currentReading = sampleReadings[readingIndex];
                
                // Only Sample Readings can be deleted.
                // If the reading exists and hasn't already been ignored, it can be deleted
                if (currentReading != null && currentReading.Ignore == false)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check if the row can be restored.
        /// </summary>
        public override bool CanRestoreRow(int row)
        {
            if (IsSampleRow(row))
            {
                ReadingCollection sampleReadings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Sample);
                int readingIndex = GetSampleReadingIndex(row);
                Reading currentReading = sampleReadings[readingIndex];
                // Only Sample Readings can be deleted/restored.
                // If the reading exists and has already been ignored, it can be restored
                if (currentReading != null && currentReading.Ignore == true)
                {
                    return true;
                }
            }

            return false;
        }


        public override void DeleteRow(int row)
        {
            // The row is mapped as a sample row without checking; CanDeleteRow decides whether it
            // qualifies. The reading is flagged Ignore rather than removed, so RestoreRow can undo
            // it.
            ReadingCollection sampleReadings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Sample);
            int readingIndex = GetSampleReadingIndex(row);
            Reading currentReading = sampleReadings[readingIndex];

            if (currentReading != null)
            {
                currentReading.Ignore = true;
            }
        }


        public override void RestoreRow(int row)
        {
            // Clears the Ignore flag set by DeleteRow, using the same row-to-sample mapping.
            ReadingCollection sampleReadings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Sample);
            int readingIndex = GetSampleReadingIndex(row);
            Reading currentReading = sampleReadings[readingIndex];

            if (currentReading != null)
            {
                currentReading.Ignore = false;
            }
        }

        /// <summary>
        /// No ABSx column for MutaTOX
        /// </summary>
        public override bool IsColumnColorCorrection(int col)
        {
            return false;
        }
		
       //---------------------------------------------
		#region Helper Methods
        
		protected override void SetColumnHeadings(DataTable table)
		{
			// Headings must stay in ColumnNames order.
			table.Columns.Add(OmniResources.LoadString("GridFormat.Sample"));
			table.Columns.Add(OmniResources.LoadString("GridFormat.Conc"));
			table.Columns.Add(OmniResources.LoadString("GridFormat.It"));
            table.Columns.Add(OmniResources.LoadString("GridFormat.Control"));
            table.Columns.Add(OmniResources.LoadString("GridFormat.PlusMinus"));
            
		}

        /// <summary>
        /// Example: with 2 x 3 solvent controls, rows 0 to 5 are controls and row 6 onward are
        /// samples. Without solvent controls this grid has no control rows, so every non-negative
        /// row is a sample row.
        /// </summary>
        protected override bool IsSampleRow(int row)
        {
            if (this.HasSolventControls)
            {
                int numSolventControlReadings = m_mutatoxProtocol.SolventControlDilutions * 
                                                m_mutatoxProtocol.SolventControlReplicates;
                
                return (row >= numSolventControlReadings);
            }
            else
            {
                return (row >= 0);
            }
        }

        protected virtual int GetSampleReadingIndex(int row)
        {
            if (this.HasSolventControls)
            {
                // If Solvent Controls exist, then the first N rows are
                // the Controls, where N is the number of Control Readings
                int numSolventControlReadings = m_mutatoxProtocol.SolventControlDilutions *
                                                m_mutatoxProtocol.SolventControlReplicates;

                // Example: with 6 solvent control rows, row 8 maps to sample reading 2.
                return row - numSolventControlReadings;
            }
            else
            {
                // If there are no Control Readings, the sample rows represent
                // the indexes of the Sample Readings exactly (if not, we have issues!)
                return row;
            }
        }

        protected virtual int GetControlReadingIndex(int row)
        {
            // Throws when there are no solvent controls, since no row then maps to a control
            // reading. Example: 2 controls x 3 reps maps row 0 to index 6.
            if (this.HasSolventControls == false)
                throw new ArgumentException();
            
            // There should only be Solvent Control readings where there is no actual Control
            // Readings (which are stored in the normal Control Readings collections). 
            // If Solvent Controls exist, there are no actual Control Readings taken. So, the 
            // Solvent Control Readings are stored after any normal Control Readings. Therefore
            // we must offset the index to get the right reading this way.
            return (row + 
                   (m_mutatoxProtocol.Controls *  
                   m_mutatoxProtocol.ControlReps));
        }

        protected virtual bool HasSolventControls
        {
            // True only when the count is strictly above the minimum. A count equal to
            // SolventControlsMin means no solvent control rows.
            get
            {
                // There isn't an optional Number of solvent controls, the only min/max value is a minimum.
                return (m_mutatoxProtocol.SolventControls > m_mutatoxProtocol.SolventControlsMin);
            }
        }
       
        #endregion
        //---------------------------------------------

	}
}
