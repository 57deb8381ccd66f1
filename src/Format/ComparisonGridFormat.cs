/*
 * Lays out a comparison result for one test time as a grid: control readings come first, then
 * sample readings. Each row has an initial and a time-T light value, and sample rows also have
 * gamma and percent effect. GetDataTable fills the rows from the reduction's control and sample
 * points in that order. GetReadingForRowCol maps a grid row back to a reading by the same order,
 * so the two must stay in step. Only the I0 and It cells can be edited.
 */
using System;
using System.Data;
using GARDETRA.MicrotoxOmni.Core.Results;
using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Resources;

namespace GARDETRA.MicrotoxOmni.Core.Format
{
	public class ComparisonGridFormat : GridFormat
	{
		public ComparisonGridFormat(SampleResult result, int testTime)
			: base(result, testTime)
		{
		}

		#region IDataFormat interface implementation

		public override System.Data.DataTable GetDataTable()
		{
			// The table is named by the test time, so each test time gets a table with a distinct
			// name.
			DataTable table = new DataTable(m_testTime.ToString());
			SetColumnHeadings(table);

			DataRow row;
			// Control Points...
			foreach (DataPoint controlPoint in m_reduction.ControlPoints)
			{
				row = table.NewRow();
				// Control rows carry a label instead of an index and leave the Gamma and Effect
				// cells empty.
				row[(int)ColumnNames.Sample] = OmniResources.LoadString("GridFormat.Control"); 
				row[(int)ColumnNames.I0] = FormatTime0(controlPoint);
				row[(int)ColumnNames.It] = FormatTimeT(controlPoint);
				table.Rows.Add(row);
			}

			// Sample Points...
			foreach (DataPoint dataPoint in m_reduction.SamplePoints)
			{
				row = table.NewRow();
				row[(int)ColumnNames.Sample] = dataPoint.DataIndex.ToString(); 
				row[(int)ColumnNames.I0] = FormatTime0(dataPoint);
				row[(int)ColumnNames.It] = FormatTimeT(dataPoint);
				row[(int)ColumnNames.Gamma] = FormatGamma(dataPoint);
				row[(int)ColumnNames.PercentEffect] = FormatPercentEffect(dataPoint);			
				table.Rows.Add(row);
			}
			return table;
		}

		public override bool IsColumnEditable(int colIndex)
		{
			//If Col is 0, Sample, return false
			//If Col is 1 or 2, I0 or It then return true
			//If Col is 3 or 4, Gamma or Effect, return false
			if ( colIndex == (int)ColumnNames.I0 || colIndex == (int)ColumnNames.It )
				return true;  // I0 or It
			else
				return false; // Sample, Gamma or Effect
		}

		public override Reading GetReadingForRowCol(int row, int col)
		{
			ReadingCollection controlReadings = null;
			ReadingCollection sampleReadings = null;
			if (col == (int)ColumnNames.I0)
			{
				// I0 readings always come from time 0, while It readings come from the format's
				// test time.
				controlReadings = m_result.GetReadingCollection(0, ReadingTypes.Control);
				sampleReadings = m_result.GetReadingCollection(0, ReadingTypes.Sample);
			}
			else if (col == (int)ColumnNames.It)
			{
				controlReadings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Control);
				sampleReadings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Sample);
			}
			else
			{
				return null;
			}

			Reading reading = null;
			// Rows are numbered controls first, then samples, matching GetDataTable. With 2
			// controls, row 1 is control 1 and row 3 is sample 1, and a row past both collections
			// yields null.
			if (controlReadings.Count > row)
			{
				reading = controlReadings[row];
			}
			else if (sampleReadings.Count > (row-controlReadings.Count))
			{
				reading = sampleReadings[row-controlReadings.Count];
			}
			return reading;
		}
		#endregion IDataFormat interface implementation

		protected override void SetColumnHeadings(DataTable table)
		{
			table.Columns.Add(OmniResources.LoadString("GridFormat.Sample"));
			table.Columns.Add(OmniResources.LoadString("GridFormat.I0"));
			table.Columns.Add(OmniResources.LoadString("GridFormat.It"));
			table.Columns.Add(OmniResources.LoadString("GridFormat.Gamma"));
			table.Columns.Add(OmniResources.LoadString("GridFormat.Effect"));
		}

		/// <summary>
		/// The values are column positions, which follow the order in which SetColumnHeadings adds
		/// the columns.
		/// </summary>
		enum ColumnNames { Sample=0, I0=1, It=2, Gamma=3, PercentEffect=4 }
	}
}
