/*
 * Lays out a DIN result for one test time as a grid with one row per sample point and no control
 * rows. Each row shows concentration, G, the I0 and time-T readings and the derived IC and H
 * values, and the first row of each replicate group also shows the mean H with its range. Grid
 * rows map one to one onto the sample readings, which GetReadingForRowCol, the delete and restore
 * checks and DeleteRow/RestoreRow all index by row. Delete and restore act on whole replicate
 * groups and are offered only from a group's lead row. A color correction column appears, and is
 * editable, only when m_showColorCorrection is set.
 */
using System;
using System.Data;
using GARDETRA.MicrotoxOmni.Core.Results;
using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Resources;

namespace GARDETRA.MicrotoxOmni.Core.Format
{
	public class DINGridFormat : GridFormat
	{
		#region fields

		/// <summary>
		/// This is the position within a replicate group, taken as DataIndex or row modulo
		/// Replicates, that marks the group's first row.
		/// </summary>
		protected const int LeadReplicate = 0;

		#endregion fields

		#region methods

		public DINGridFormat(SampleResult result, int testTime)
			: base(result, testTime)
		{
		}

		#endregion methods

		#region IDataFormat interface implementation

		public override System.Data.DataTable GetDataTable()
		{
			DataTable table = new DataTable(m_testTime.ToString());
			SetColumnHeadings(table);

			DataRow row;
			// Sample Points...
			foreach (DataPoint dataPoint in m_reduction.SamplePoints)
			{
				row = table.NewRow();
				row[(int)ColumnNames.Conc] = FormatConcentration(dataPoint.Concentration);
				// G is stored as the raw value rather than passed through a formatter like the
				// other cells.
				row[(int)ColumnNames.G] = dataPoint.G;
				row[(int)ColumnNames.I0] = FormatTime0(dataPoint);
				row[(int)ColumnNames.ICTimeT] = FormatDIN(dataPoint.ICTimeT);
				row[(int)ColumnNames.ITimeT] = FormatTimeT(dataPoint);
				row[(int)ColumnNames.HTimeT] = FormatPercentEffect(dataPoint.PercentEffect);
				
				// A deleted point shows D in place of the mean, while rows that are neither
				// deleted nor a group's lead leave the mean cell empty. With 3 replicates, indices
				// 0, 3 and 6 carry the mean and its range.
				if (dataPoint.Deleted)
				{
					row[(int)ColumnNames.MeanHTimeT] = "D";
				}
				else if (dataPoint.DataIndex % m_reduction.Protocol.Replicates == LeadReplicate)
				{
					row[(int)ColumnNames.MeanHTimeT] = FormatDIN(dataPoint.AvgReplicateEffect)
						+ OmniResources.LoadString("GridFormat.PlusMinus") + FormatDIN(dataPoint.AvgReplicateEffectRange);
				}

				if (m_showColorCorrection)
				{
					// The column index is 7, a column that exists only because SetColumnHeadings
					// adds it under the same flag.
					row[ColorCorrectionColumn] = FormatColorCorrection(dataPoint);
				}
				table.Rows.Add(row);
			}
			return table;
		}

		public override bool IsColumnEditable(int colIndex)
		{
			if (colIndex == (int)ColumnNames.I0 ||
				colIndex == (int)ColumnNames.ITimeT)
			{
				//If Col is 2 or 4, I0 (DIN) or ITimeT (DIN) then return true
				return true;
			}
			else if (IsColumnColorCorrection(colIndex))
			{
				//ColorCorrection Column (DIN)
				return true;
			}
			return false;
		}

		public override Reading GetReadingForRowCol(int row, int col)
		{
			ReadingCollection sampleReadings = null;
			if (col == (int)ColumnNames.I0)
			{
				// Because the grid has no control rows, row indexes the sample readings directly.
				// I0 edits go to the time-0 readings, and It and color correction edits go to the
				// test-time readings.
				sampleReadings = m_result.GetReadingCollection(0, ReadingTypes.Sample);
			}
			else if (col == (int)ColumnNames.ITimeT || IsColumnColorCorrection(col))
			{
				sampleReadings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Sample);
			}
			else
			{
				return null;
			}
			return sampleReadings[row];
		}

		public override bool CanDeleteRow(int row)
		{
			//If this isn't the lead replicate then no.
			if (row % m_reduction.Protocol.Replicates != LeadReplicate)
				return false;

			ReadingCollection sampleReadings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Sample);
			// Only the lead row's reading is checked, and the group counts as deletable while that
			// reading is not ignored.
			Reading reading = sampleReadings[row];
			if(reading != null && !reading.Ignore)
				return true;

			return false;
		}

		public override bool CanRestoreRow(int row)
		{
			//If this isn't the lead replicate then no.
			if (row % m_reduction.Protocol.Replicates != LeadReplicate)
				return false;

			ReadingCollection sampleReadings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Sample);
			Reading reading = sampleReadings[row];
			if(reading != null && reading.Ignore)
				return true;

			return false;
		}

		public override void DeleteRow(int row)
		{
			int replicate = 0;
			ReadingCollection sampleReadings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Sample);
			// Marks this row and the next Replicates minus one readings as ignored, so row is
			// expected to be a group's lead. With 2 replicates, row 4 affects readings 4 and 5.
			for (int i = 0; i < m_reduction.Protocol.Replicates; i++)
			{
				replicate = row + i;
				Reading reading = sampleReadings[replicate];
				if(reading!= null)
					reading.Ignore = true;
			}
		}

		public override void RestoreRow(int row)
		{
			int replicate = 0;
			ReadingCollection sampleReadings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Sample);
			for (int i = 0; i < m_reduction.Protocol.Replicates; i++)
			{
				replicate = row + i;
				// Clears Ignore over the same replicate span that DeleteRow sets.
				Reading reading = sampleReadings[replicate];
				if(reading != null)
					reading.Ignore = false;
			}
		}

		#endregion IDataFormat interface implementation

		#region IDINGrid implementation

		public override int ColorCorrectionColumn
		{
			get { return (int)ColumnNames.ColorCorrection; }
		}


		public override bool IsColumnColorCorrection(int col)
		{
			return (m_showColorCorrection) && col == ColorCorrectionColumn;
		}
		#endregion IDINGrid implementation

		protected override void SetColumnHeadings(DataTable table)
		{
			table.Columns.Add(OmniResources.LoadString("GridFormat.Conc"));
			table.Columns.Add(OmniResources.LoadString("GridFormat.G"));
			table.Columns.Add(OmniResources.LoadString("GridFormat.I0"));
			// Time-T headings append the test time to the label, so a test time of 15 gives the
			// DinI label followed by 15.
			table.Columns.Add(OmniResources.LoadString("GridFormat.DinIC") + m_testTime.ToString());
			table.Columns.Add(OmniResources.LoadString("GridFormat.DinI") + m_testTime.ToString());
			table.Columns.Add(OmniResources.LoadString("GridFormat.DinH") + m_testTime.ToString());
			table.Columns.Add(OmniResources.LoadString("GridFormat.DinMeanH") + m_testTime.ToString());
			if (m_showColorCorrection)
			{
				table.Columns.Add(OmniResources.LoadString("GridFormat.ABSx"));
			}
		}

		#region Format Methods
		/// <summary>
		/// FormatPercentEffect - overridden because we display a dash
		/// if the effect is either >=100 or <=-100
		/// </summary>
		/// <param name="effect"></param>
		/// <returns>a dash, or the effect formatted with 2 decimal places</returns>
		protected override string FormatPercentEffect(double effect)
		{
			string formattedEffect;
			// Both signs are caught, so an effect of -100 or 150 shows a dash.
			if (Math.Abs(effect) >= 100D)
			{
				formattedEffect = "-";
			}
			else
			{
				formattedEffect = FormatUtility.FormatDecimalPlaces(effect, 2);
			}
			return formattedEffect;
		}

		/// <summary>
		/// FormatDIN - formats a DIN value.
		/// </summary>
		/// <param name="num"></param>
		/// <returns>the number formatted with 2 decimal places</returns>
		protected virtual string FormatDIN(double num)
		{
			return FormatUtility.FormatDecimalPlaces(num, 2);
		}

		#endregion Format Methods

		enum ColumnNames { Conc=0, G=1, I0=2, ICTimeT=3, ITimeT=4, HTimeT=5, MeanHTimeT=6, ColorCorrection=7}
	}
}
