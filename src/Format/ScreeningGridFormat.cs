/*
 * Builds a DataTable of screening results for one test time, with one row per sample data point
 * showing the sample name, concentration, gamma and percent effect. When replicates exceed one, an
 * average-effect column is added and filled only on each sample's last replicate row. An optional
 * color-correction column can follow. With one replicate, the average-effect column is absent and
 * the color-correction index drops by one, so SetColumnHeadings, ColorCorrectionColumn,
 * IsColumnColorCorrection and GetReadingForRowCol must agree on the layout.
 */
using System.Data;
using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Results;
using GARDETRA.MicrotoxOmni.Core.Resources;

namespace GARDETRA.MicrotoxOmni.Core.Format
{
    public class ScreeningGridFormat : GridFormat
    {
        /// <summary>
        /// These values are the column positions when replicates exceed one. ColorCorrection moves
        /// to 4 when the average-effect column is not added.
        /// </summary>
        private enum ColumnNames { Sample = 0, Conc = 1, Gamma = 2, PercentEffect = 3, AveEffect = 4, ColorCorrection = 5 };

        /// <summary>
        /// Bounds of the shown range: an effect must be above the lower bound and at most the upper
        /// bound to be displayed.
        /// </summary>
        protected static double UpperScreenPercentEffect = 100;
        protected static double LowerScreenPercentEffect = -100;

        public ScreeningGridFormat (SampleResult result, int testTime) 
            : base (result, testTime)
        {
        }

        public override System.Data.DataTable GetDataTable ()
        {
            // Holds the index into the sample names array 
            int sampleIndex = 0;

            // The table is named after the test time.
            DataTable table = new DataTable (m_testTime.ToString ());
            SetColumnHeadings (table);

            DataRow row;
            foreach (DataPoint p in m_reduction.SamplePoints)
            {
                row = table.NewRow ();
                
                // Sample name
                row[(int) ColumnNames.Sample] = m_result.CustomSampleNames[sampleIndex];

                // Concentration
                row[(int) ColumnNames.Conc] = FormatConcentration (p.Concentration);

                // Gamma
                row[(int) ColumnNames.Gamma] = FormatGamma (p);

                // Percent Effect
                row[(int) ColumnNames.PercentEffect] = FormatPercentEffect (p);

                // Don't assign ave effect, unless we're using replicates and this is the last replicate for this effect
                if (m_reduction.Protocol.Replicates > 1 && (p.DataIndex % m_reduction.Protocol.Replicates == 0))
                {
                    // With 3 replicates, only points whose DataIndex is a multiple of 3 (3, 6,
                    // ...) get the average and advance to the next name. So points 1 to 3 share
                    // the first sample name.
                    row[(int) ColumnNames.AveEffect] = FormatPercentEffect (p.AvgReplicateEffect);
                    sampleIndex ++;
                }
                else if (m_reduction.Protocol.Replicates == 1)
                {
                    // With a single replicate, every point takes its own sample name.
                    sampleIndex ++;
                }

                if (m_showColorCorrection)
                {
                    // Uses the computed column index rather than the enum, so the value lands in
                    // the shifted position when there is no average-effect column.
                    row[ColorCorrectionColumn] = FormatColorCorrection (p);
                }

                table.Rows.Add (row);
            }

            return table;
        }

        public override bool IsColumnEditable (int colIndex)
        {
            return IsColumnColorCorrection (colIndex);
        }

        public override Reading GetReadingForRowCol (int row, int col)
        {
            if (! IsColumnColorCorrection (col))
            {
                // Only the color-correction cells map to a reading. Every other cell yields null.
                return null;
            }

            ReadingCollection readings =
                m_result.GetReadingCollection (m_testTime, ReadingTypes.Sample);               

            // The grid row is used directly as the reading index, so rows must stay in the same
            // order as the sample readings.
            return readings[row];
        }

        public override int ColorCorrectionColumn
        {
            get
            {
                int columnIndex = (int) ColumnNames.ColorCorrection;

                if (m_reduction.Protocol.Replicates == 1) 
                {
                    columnIndex --;
                }
 
                return columnIndex;
            }
        }

        public override bool IsColumnColorCorrection (int col)
        {
            return m_showColorCorrection && col == ColorCorrectionColumn;
        }

        protected override void SetColumnHeadings (System.Data.DataTable table)
        {
            // The order of these columns must match the ColumnNames indices used when filling
            // rows.
            table.Columns.Add (OmniResources.LoadString ("GridFormat.Sample"));
            table.Columns.Add (OmniResources.LoadString ("GridFormat.Conc"));
            table.Columns.Add (OmniResources.LoadString ("GridFormat.Gamma"));
            table.Columns.Add (OmniResources.LoadString ("GridFormat.Effect"));
            if (m_reduction.Protocol.Replicates > 1)
            {
                table.Columns.Add (OmniResources.LoadString ("GridFormat.AveEffect"));
            }
            if (m_showColorCorrection)
            {
                table.Columns.Add (OmniResources.LoadString ("GridFormat.ABSx"));
            }
        }

        protected override string FormatPercentEffect (double effect)
        {
            string strEffect;
            
            // Effects outside the screening range are shown as a dash.
            if (effect <= LowerScreenPercentEffect || effect > UpperScreenPercentEffect)
            {
                // For example, an effect of exactly -100 or of 150 shows a dash, while exactly 100
                // is still formatted.
                strEffect = ("-");
            }
            else
            {
                strEffect = FormatUtility.FormatDecimalPlaces (effect, 2) + "%";
            }
            
            return strEffect;
        }
    }
}
