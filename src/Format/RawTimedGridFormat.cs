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
    /// Grid format for the Raw Timed Grid.
    /// </summary>
	public class RawTimedGridFormat : RawGridFormat
	{
       //---------------------------------------------
        #region Class Enumerations
        private enum ColumnNames
        {           
			ReadNumber = 0,
			TimeStamp,
			Result
        }
        #endregion
        //---------------------------------------------

        #region Constructor
        /// <summary>
        /// Value Constructor
        /// </summary>
        /// <param name="result">The Sample Result from the test.</param>
        /// <param name="testTime">The test time of the Raw test.</param>
        public RawTimedGridFormat(SampleResult result, int testTime)
            : base(result, testTime)
		{
			
		}
        #endregion

        #region Implement Abstract Methods

        public override DataTable GetDataTable()
		{
			// The table is named by the raw test time.
			DataTable table = new DataTable(m_testTime.ToString());
			SetColumnHeadings(table);
			
			// ------------
			// load readings
			// ------------
            ReadingCollection readings;
            // Only Sample readings at m_testTime are listed.
            readings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Sample);
            
            // Cache the Readings Per Minute
            int readsPerMinute = 1;
            // A protocol that is not kinetic falls back to one read per minute, so the timestamps
            // land on whole minutes.
            if (m_result.Protocol is KineticTestProtocol)
            {
                KineticTestProtocol protocol = (KineticTestProtocol)m_result.Protocol;
                readsPerMinute = protocol.ReadsPerMinute;
            }

            // The 1-based read number is both the displayed number and the multiplier for the
            // timestamp.
            int currentRead = 1;
			DataRow row;
			foreach (Reading reading in readings)
			{
				row = table.NewRow();
				// The timestamp is currentRead * 60 / readsPerMinute seconds, using integer
				// division. Example: at 4 reads per minute, reads 1 and 2 show 00:15 and 00:30. At
				// 7 reads per minute, read 1 shows 00:08.
				row[(int)ColumnNames.ReadNumber] = currentRead;

                // The time Stamp, is actually the number of seconds down the track that the current read was taken
                TimeSpan timeStamp = new TimeSpan(0, 0, currentRead * 60 / readsPerMinute);
                // Save off the timeStamp's Hours, Minutes, and Seconds components as integer variables
                int minutes = timeStamp.Minutes;
                // Add an hour to the time stamp if necessary
                if (timeStamp.Hours == 1)
                    minutes += 60;
                int seconds = timeStamp.Seconds;
                // Right-Justify the minutes and seconds within a Timestamp "Look" of "00:00"
				row[(int)ColumnNames.TimeStamp] = minutes.ToString("00") + ":" + seconds.ToString("00");
				// The int cast drops any fractional part of the light reading.
				row[(int)ColumnNames.Result] = ((int)reading.LightReading).ToString();

				table.Rows.Add(row);
                currentRead++;
			}

			return table;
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
			// Headings follow ColumnNames order: read number, timestamp, light value.
			table.Columns.Add(OmniResources.LoadString("GridFormat.RawReadingNumber"));
			table.Columns.Add(OmniResources.LoadString("GridFormat.RawTimeStamp"));
			table.Columns.Add(OmniResources.LoadString("GridFormat.RawLightValue"));
		}

		#endregion
		//---------------------------------------------
	}
}
