/*
 * Lays out a reduced result as an editable grid that shows each reading at time zero (I0) and at
 * the test time (It), with gamma, percent effect and an optional ABSx column. Control points come
 * first and sample points follow, and every row-based method relies on that order. A row below the
 * number of control readings is a control; later rows index the sample readings, offset by that
 * count. GetReadingForRowCol resolves an editable cell to its Reading, using the time-zero
 * collections for I0 and the m_testTime collections for It and ABSx. CanDeleteRow and
 * CanRestoreRow accept only sample rows and decide by the reading's Ignore flag.
 */
using System;
using System.Data;
using System.Windows.Forms;

using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Common;
using GARDETRA.MicrotoxOmni.Core.Format;
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Format
{
	public class TimeZeroGridFormat : GridFormat
	{
		//---------------------------------------------
		#region Class Enumerations
		private enum ColumnNames
		{
			/// <summary>
			/// These indexes must match the order in SetColumnHeadings. ColorCorrection (6) exists
			/// only when m_showColorCorrection is set.
			/// </summary>
			Sample = 0,
			Conc,
			I0,
			It,
			Gamma,
			PercentEffect,
			ColorCorrection
		}
		#endregion
		//---------------------------------------------

		public TimeZeroGridFormat(SampleResult result, int testTime)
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
				row[(int)ColumnNames.I0] = FormatTime0(dp);
				row[(int)ColumnNames.It] = FormatTimeT(dp);
				// Here control rows show gamma, unlike TimeTGridFormat; only percent effect is
				// left blank for them.
				row[(int)ColumnNames.Gamma] = FormatGamma(dp);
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
				row[(int)ColumnNames.I0] = FormatTime0(dp);
				row[(int)ColumnNames.It] = FormatTimeT(dp);
				row[(int)ColumnNames.Gamma] = FormatGamma(dp);
				row[(int)ColumnNames.PercentEffect] = FormatPercentEffect(dp);
				if (m_showColorCorrection)
				{
					// Uses the virtual ColorCorrectionColumn, so a subclass with its own column
					// numbering writes ABSx at its own index.
					row[ColorCorrectionColumn] = FormatColorCorrection(dp);
				}
				table.Rows.Add(row);
			}

			return table;
		}

		// only I0, It and Corrected Absorbance are editable
		public override bool IsColumnEditable(int colIndex)
		{
			// editable columns
			if (colIndex == (int)ColumnNames.I0 || colIndex == (int)ColumnNames.It)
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
			Boolean isColorCorrectionCol = IsColumnColorCorrection(col);

			if (col == (int)ColumnNames.I0) 
			{
				// I0 cells resolve to the readings taken at time 0, not at m_testTime.
				controlReadings = m_result.GetReadingCollection(0, ReadingTypes.Control);
				sampleReadings = m_result.GetReadingCollection(0, ReadingTypes.Sample);
			}
			else if (col == (int)ColumnNames.It || isColorCorrectionCol)
			{
				controlReadings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Control);
				sampleReadings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Sample);
			}
			else
			{
				return null;
			}

			Reading currentReading = null;
			// For example, with 2 control readings, row 1 returns controlReadings[1] and row 2
			// returns sampleReadings[0]. A row beyond both collections returns null. Both
			// collections come from the same time, so the offset uses the matching control count.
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
		/// Check if the row can be deleted
		/// </summary>
		public override bool CanDeleteRow(int row)
		{
			// IsSampleRow decides this; control rows can never be deleted.
			if (IsSampleRow(row))
			{
				ReadingCollection controlReadings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Control);
				ReadingCollection sampleReadings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Sample);
				// The sample index is the row minus the control count at m_testTime, the same
				// offset GetReadingForRowCol uses for It cells.
				Reading currentReading = sampleReadings[row - controlReadings.Count];
				// A reading that is already ignored counts as deleted, so it can only be restored.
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
				ReadingCollection controlReadings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Control);
				ReadingCollection sampleReadings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Sample);
				Reading currentReading = sampleReadings[row - controlReadings.Count];
				if (currentReading != null && currentReading.Ignore == true)
				{
					return true;
				}
			}

			return false;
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
			// Both conditions are needed: with ABSx hidden the grid has only six columns and no
			// cell is an ABSx cell.
			return m_showColorCorrection && col == ColorCorrectionColumn;

		}

		//---------------------------------------------
		#region Helper Methods
		
		protected override void SetColumnHeadings(DataTable table)
		{
			table.Columns.Add(OmniResources.LoadString("GridFormat.Sample"));
			table.Columns.Add(OmniResources.LoadString("GridFormat.Conc"));
			table.Columns.Add(OmniResources.LoadString("GridFormat.I0"));
			table.Columns.Add(OmniResources.LoadString("GridFormat.It"));
			table.Columns.Add(OmniResources.LoadString("GridFormat.Gamma"));
			table.Columns.Add(OmniResources.LoadString("GridFormat.Effect"));
			// The ABSx heading is added last so it lands at ColumnNames.ColorCorrection, index 6.
			if (m_showColorCorrection)
			{
				table.Columns.Add(OmniResources.LoadString("GridFormat.ABSx"));
			}

		}

		#endregion
		//---------------------------------------------

	}
}
