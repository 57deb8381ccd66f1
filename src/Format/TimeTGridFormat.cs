/*
 * Lays out a reduced result as a grid that shows only the time-T light reading, without the I0
 * column of its TimeZeroGridFormat parent. GetDataTable writes one row per control point and then
 * one per sample point from the reduction. GetReadingForRowCol maps a grid row back in the same
 * order: control readings first, then sample readings, both taken at m_testTime. This column enum
 * is private and numbered differently from the parent's, so ColorCorrectionColumn and
 * IsColumnColorCorrection are overridden to use this grid's own index. Delete and restore checks
 * are inherited.
 */
using System;
using System.Data;

using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Common;
using GARDETRA.MicrotoxOmni.Core.Format;
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Format
{
	public class TimeTGridFormat : TimeZeroGridFormat
	{
       //---------------------------------------------
        #region Class Enumerations
        private enum ColumnNames
        {
			/// <summary>
			/// These indexes must match the order in which SetColumnHeadings adds columns.
			/// ColorCorrection (5) exists only when m_showColorCorrection is set.
			/// </summary>
			Sample = 0,
			Conc,
			It,
			Gamma,
			PercentEffect,
			ColorCorrection
        }
        #endregion
        //---------------------------------------------

		public TimeTGridFormat(SampleResult result, int testTime)
			: base(result, testTime)
		{
			
		}

		public override DataTable GetDataTable()
		{

			DataTable table = new DataTable(m_testTime.ToString());
			SetColumnHeadings(table);
			
			// ------------
			// load contol readings
			// ------------
			DataRow row;
			foreach (DataPoint dp in m_reduction.ControlPoints)
			{
				row = table.NewRow();
                row[(int)ColumnNames.Sample] = OmniResources.LoadString("GridFormat.Control");
                row[(int)ColumnNames.Conc] = FormatConcentration(dp.Concentration);
				row[(int)ColumnNames.It] = FormatTimeT(dp);
				// Gamma and percent effect stay blank for control rows; only sample rows fill
				// them.
				row[(int)ColumnNames.Gamma] = "";
				row[(int)ColumnNames.PercentEffect] = "";
				table.Rows.Add(row);
			}
		
			// ------------
			// load sample readings
			// ------------
			foreach (DataPoint dp in m_reduction.SamplePoints)
			{
				row = table.NewRow();
				row[(int)ColumnNames.Sample] = dp.DataIndex.ToString();
				row[(int)ColumnNames.Conc] = FormatConcentration(dp.Concentration);
				row[(int)ColumnNames.It] = FormatTimeT(dp);
				row[(int)ColumnNames.Gamma] = FormatGamma(dp);
				row[(int)ColumnNames.PercentEffect] = FormatPercentEffect(dp);
				if (m_showColorCorrection)
				{
					// The column is written through the virtual ColorCorrectionColumn, so a
					// subclass that renumbers or drops the column decides where this value goes.
					row[ColorCorrectionColumn] = FormatColorCorrection(dp);
				}
				table.Rows.Add(row);
			}

			return table;
		}

		// only It and Corrected Absorbance are editable
		public override bool IsColumnEditable(int colIndex)
		{
			if (colIndex == (int)ColumnNames.It)
			{
				return true;
			}

			if (IsColumnColorCorrection(colIndex))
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
			ReadingCollection controlReadings = null;
			ReadingCollection sampleReadings = null;

			if (col == (int)ColumnNames.It || IsColumnColorCorrection(col))
			{
				controlReadings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Control);
				sampleReadings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Sample);
			}
			else
			{
				return null;
			}

			Reading currentReading = null;
			// Rows past the controls index into the samples. For example, with 3 control readings,
			// row 4 maps to sampleReadings[1]. A row past both collections returns null.
			if (controlReadings.Count > row)
			{
				currentReading = controlReadings[row];

			}
			else if (sampleReadings.Count > (row - controlReadings.Count))
			{
				currentReading = sampleReadings[row - controlReadings.Count];
			}

			return currentReading;
		}

		/// <summary>
		/// Column for avg ABSx data.
		/// </summary>
		public override int ColorCorrectionColumn
		{
			get
			{
				return (int)ColumnNames.ColorCorrection;
			}
		}

		/// <summary>
		/// Determines whether or not the given column shows ABSx data.
		/// </summary>
		/// <param name="col">Column Index.</param>
		/// <returns>whether col is the column containing ABSx data.</returns>
		public override bool IsColumnColorCorrection(int col)
		{
			// Returns false whenever ABSx is hidden, so column 5 is then never treated as
			// editable.
			return m_showColorCorrection && col == ColorCorrectionColumn;

		}

		//---------------------------------------------
		#region Helper Methods
		
		protected override void SetColumnHeadings(DataTable table)
		{
			table.Columns.Add(OmniResources.LoadString("GridFormat.Sample"));
			table.Columns.Add(OmniResources.LoadString("GridFormat.Conc"));
			table.Columns.Add(OmniResources.LoadString("GridFormat.It"));
			table.Columns.Add(OmniResources.LoadString("GridFormat.Gamma"));
			table.Columns.Add(OmniResources.LoadString("GridFormat.Effect"));
			// Without this column the table has five columns, and GetDataTable skips writing ABSx
			// under the same flag.
			if (m_showColorCorrection)
			{
				table.Columns.Add(OmniResources.LoadString("GridFormat.ABSx"));
			}

		}

		#endregion
		//---------------------------------------------

	}
}
