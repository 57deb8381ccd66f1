using System.Data;
using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Results;
using GARDETRA.MicrotoxOmni.Core.Resources;

namespace GARDETRA.MicrotoxOmni.Core.Format
{
	/// <summary>
	/// Grid of a WMP screening run: the positive-control replicates first, then each sample's
	/// replicates with their percent effect, a + when the effect reaches the protocol's percent
	/// effect threshold (- when it stays below), and the replicate average on a sample's last row.
	/// </summary>
	public class WMPGridFormat : GridFormat
	{
		private enum ColumnNames { Sample = 0, Gamma, PercentEffect, Threshold, AveEffect, ColorCorrection };

		public WMPGridFormat(SampleResult result, int testTime)
			: base(result, testTime)
		{
		}

		public override DataTable GetDataTable()
		{
			DataTable table = new DataTable(m_testTime.ToString());
			SetColumnHeadings(table);

			// Index into the sample names; the positive control takes none.
			int sampleIndex = 0;
			int replicates = m_reduction.Protocol.Replicates;

			DataRow row;
			foreach (DataPoint p in m_reduction.SamplePoints)
			{
				row = table.NewRow();
				if (p.PositiveControl)
				{
					row[(int)ColumnNames.Sample] = OmniResources.LoadString("GridFormat.PositiveControl");
				}
				else
				{
					row[(int)ColumnNames.Sample] = m_result.CustomSampleNames[sampleIndex];
					row[(int)ColumnNames.Threshold] = p.PassPercentEffectThreshold() ? Negative : Positive;
				}
				row[(int)ColumnNames.Gamma] = FormatGamma(p);
				row[(int)ColumnNames.PercentEffect] = FormatPercentEffect(p);

				// The last replicate of each sample carries the average and moves to the next name.
				if (p.DataIndex % replicates == 0)
				{
					if (replicates > 1)
					{
						row[(int)ColumnNames.AveEffect] = FormatPercentEffect(p.AvgReplicateEffect);
					}
					if (!p.PositiveControl)
					{
						sampleIndex++;
					}
				}

				if (m_showColorCorrection)
				{
					row[ColorCorrectionColumn] = FormatColorCorrection(p);
				}

				table.Rows.Add(row);
			}

			return table;
		}

		public override bool IsColumnEditable(int colIndex)
		{
			return IsColumnColorCorrection(colIndex);
		}

		/// <summary>
		/// Rows are the sample readings in order, so the row is the reading index.
		/// </summary>
		public override Reading GetReadingForRowCol(int row, int col)
		{
			if (!IsColumnColorCorrection(col))
			{
				return null;
			}
			return m_result.GetReadingCollection(m_testTime, ReadingTypes.Sample)[row];
		}

		/// <summary>
		/// Without replicates there is no average column, so the colour-correction column moves
		/// down one.
		/// </summary>
		public override int ColorCorrectionColumn
		{
			get
			{
				if (m_reduction.Protocol.Replicates == 1)
				{
					return (int)ColumnNames.ColorCorrection - 1;
				}
				return (int)ColumnNames.ColorCorrection;
			}
		}

		public override bool IsColumnColorCorrection(int col)
		{
			return m_showColorCorrection && col == ColorCorrectionColumn;
		}

		protected override void SetColumnHeadings(DataTable table)
		{
			table.Columns.Add(OmniResources.LoadString("GridFormat.Sample"));
			table.Columns.Add(OmniResources.LoadString("GridFormat.Gamma"));
			table.Columns.Add(OmniResources.LoadString("GridFormat.Effect"));
			table.Columns.Add(OmniResources.LoadString("GridFormat.Threshold"));
			if (m_reduction.Protocol.Replicates > 1)
			{
				table.Columns.Add(OmniResources.LoadString("GridFormat.AveEffect"));
			}
			if (m_showColorCorrection)
			{
				table.Columns.Add(OmniResources.LoadString("GridFormat.ABSx"));
			}
		}
	}
}
