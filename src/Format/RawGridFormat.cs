using System.Data;

using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Common;
using GARDETRA.MicrotoxOmni.Core.Format;
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Format
{
    /// <summary>
    /// Grid format for the Raw Grid
    /// </summary>
	public class RawGridFormat : GridFormat
	{
       //---------------------------------------------
        #region Class Enumerations
        private enum ColumnNames
        {
			ReadNumber = 0,
			Result
        }
        #endregion
        //---------------------------------------------

        #region Constructor
        /// <summary>
        /// Value constructor.
        /// </summary>
        /// <param name="result">The Sample Result from the test.</param>
        /// <param name="testTime">The test time of the Raw test.</param>
        public RawGridFormat(SampleResult result, int testTime)
            : base(result, testTime)
		{
		}
        #endregion

        #region Implement Abstract Methods

        public override DataTable GetDataTable()
		{
			DataTable table = new DataTable(m_testTime.ToString());
			SetColumnHeadings(table);
			
			// ------------
			// load readings
			// ------------
            ReadingCollection readings;
            // Only Sample readings at m_testTime are listed; control readings are not shown.
            readings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Sample);

            // Read numbers are 1-based and follow the collection order.
            int readNumber = 1;
			DataRow row;
			foreach (Reading reading in readings)
			{
				row = table.NewRow();
				row[(int)ColumnNames.ReadNumber] = readNumber;
				// The int cast drops any fractional part, so 1234.9 shows as 1234.
				row[(int)ColumnNames.Result] = ((int)reading.LightReading).ToString();
				
				table.Rows.Add(row);
                readNumber++;
			}

			return table;
		}

        public override bool IsColumnEditable(int colIndex)
        {
            // Every column is read-only in this grid.
            return false;
        }

        // Column should always be uneditable.
        public override bool ValidateCell(int row, int col, string value)
        {
            // Every value is rejected, in line with the read-only columns.
            return false;
        }

        // Should never be called, Column shouldn't be editable.
        public override void UpdateCell(int row, int col, string value)
        {
        }

        #endregion

        //---------------------------------------------
		#region Helper Methods

		/// <summary>
		/// Creates and Sets the Column Headings for the grid format.
		/// </summary>
		/// <returns>
		/// array of column headings.
		/// </returns>
		protected override void SetColumnHeadings(DataTable table)
		{
			table.Columns.Add(OmniResources.LoadString("GridFormat.RawReadingNumber"));
			table.Columns.Add(OmniResources.LoadString("GridFormat.RawLightValue"));
		}

		#endregion
		//---------------------------------------------
	}
}
