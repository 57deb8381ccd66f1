using System;
using System.Data;

using C1.Win.C1Chart;

using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Format
{
    /// <summary>
    /// Utility class the renders a chart with time as the x-axis
    ///  and readings as the y-axis.
    /// </summary>
    public class RawTimedGraphFormat
    {
        #region Members
        /// <summary>
        /// Must be set before RenderChart, which reads TestResultName from it for the header.
        /// </summary>
        protected SampleResult m_result = null;
        protected int m_testTime = 0;
        /// <summary>
        /// Stays null until SetGraphData is called; RenderChart reads its Rows directly.
        /// </summary>
        protected DataTable m_timedLightReadings = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor requiring the backing data
        /// and the test time.
        /// </summary>
        /// <param name="result"></param>
        /// <param name="testTime"></param>
        public RawTimedGraphFormat(SampleResult result, int testTime)
        {
            m_result = result;
            m_testTime = testTime;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Method that assigns the data to this object
        /// allowing the Render method to draw the chart.
        /// </summary>
        /// <param name="timedLightReadings"></param>
        public virtual void SetGraphData(DataTable timedLightReadings)
        {
            m_timedLightReadings = timedLightReadings;
        }

        /// <summary>
        /// Method to render the actual chart.
        /// </summary>
        /// <param name="chart"></param>
        public virtual void RenderChart(C1Chart chart)
        {
            //Reset the chart so old data and settings
            //are removed.
            chart.Reset();
            chart.BackColor = System.Drawing.Color.White;

            //start by setting as a line chart
            chart.ChartGroups.Group0.ChartType = Chart2DTypeEnum.XYPlot;

            //We don't want a legend
            chart.Legend.Visible = false;

            //remove any existing data already in the chart
            chart.ChartGroups.Group0.ChartData.SeriesList.Clear();
            chart.ChartLabels.LabelsCollection.Clear();

            //Retrieve labels and fill in the chart            
            OmniResources.LoadString("GridFormat.RawReadingNumber");
            String timeAxis = OmniResources.LoadString("GridFormat.RawTimeStamp");
            String valueAxis = OmniResources.LoadString("GridFormat.RawLightValue");
            chart.ChartArea.AxisX.Text = timeAxis;
            chart.ChartArea.AxisY.Text = valueAxis;

            //set the margins to make the graph a little larger
            chart.ChartArea.Margins.Left = 2;
            chart.ChartArea.Margins.Top = 2;
            chart.ChartArea.Margins.Right = 2;
            chart.ChartArea.Margins.Bottom = 2;

            //display the test name as the header            
            chart.Header.Text = m_result.TestResultName;

            //set the axis options
            chart.ChartArea.AxisX.AnnoMethod = AnnotationMethodEnum.ValueLabels;
            // Cleared because ValueLabels mode shows only the labels added here, the first and
            // last timestamps.
            chart.ChartArea.AxisX.ValueLabels.Clear();

            // Custom format is needed for AnnoFormatString to take effect on the y-axis labels.
            chart.ChartArea.AxisY.AnnoFormat = FormatEnum.Custom;
            chart.ChartArea.AxisY.AnnoFormatString = FormatUtility.ScientificNotationFormatString;

            //Fill the table based on the timed readings          
            int totalReadings = m_timedLightReadings.Rows.Count;
            // Both arrays are sized from the row count so each series point pairs one index with
            // one light value.
            int[] readingNumbers = new int[totalReadings];
            double[] values = new double[totalReadings];
            int index = 0;

            //Generate the various data
            foreach (DataRow row in m_timedLightReadings.Rows)
            {
                // X positions are reading indices 0..n-1, not times; with 5 readings X runs 0 to 4
                // and only positions 0 and 4 get a time label.
                readingNumbers[index] = index;
                // The resource strings loaded for the axis titles double as the column names of
                // the readings table, so each row must hold columns named exactly as those
                // localized strings or the lookup fails.
                values[index] = Convert.ToDouble(row[valueAxis]);
                // With a single reading both tests hold for index 0, so the label is added once;
                // with no rows the loop is skipped and the series is empty.
                if ((index == 0) || (index == totalReadings - 1))
                {
                    //use the first, and last for the values along the x-axis
                    chart.ChartArea.AxisX.ValueLabels.Add(index, row[timeAxis].ToString());
                }
                index++;
            }

            //add our readings line                
            ChartDataSeries lineSeries = new ChartDataSeries();
            SetSeriesDisplayProperties(lineSeries);
            chart.ChartGroups.Group0.ChartData.SeriesList.Add(lineSeries);
            // X and Y are filled from equal-length arrays so every point has both coordinates.
            lineSeries.X.CopyDataIn(readingNumbers);
            lineSeries.Y.CopyDataIn(values);

            //change the y-axis label
            String resultsLabel = OmniResources.LoadString("GraphFormat.Readings");
            // Replaces the y-axis title set from the column name above; the column name is still
            // needed for the row lookups.
            chart.ChartArea.AxisY.Text = resultsLabel;
            SetSeriesDisplayProperties(lineSeries);

        }

        /// <summary>
        /// Method to set various series display properties.
        /// </summary>
        /// <param name="series"></param>
        private void SetSeriesDisplayProperties(ChartDataSeries series)
        {
            series.LineStyle.Pattern = LinePatternEnum.Solid;
            ChartSymbolStyle symbolStyle = new ChartSymbolStyle();
            // Box symbols mark each reading on top of the solid joining line.
            symbolStyle.Shape = SymbolShapeEnum.Box;
            symbolStyle.Color = System.Drawing.Color.Blue;
            symbolStyle.Size = 2;
            series.SymbolStyle = symbolStyle;
        }
        #endregion

    }
}
