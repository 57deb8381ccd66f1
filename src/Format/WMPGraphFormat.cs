/*
 * Labels points on WMP comparison graphs. Positive-control points get a resource text and a blue
 * label placed by their own code. All other points are numbered by their data index and labelled
 * by the base class. FormatPointLabel supplies the text on both paths, so the two overrides stay
 * consistent.
 */
using C1.Win.C1Chart;
using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Results;
using GARDETRA.MicrotoxOmni.Core.Resources;

namespace GARDETRA.MicrotoxOmni.Core.Format
{
    public class WMPGraphFormat : ComparisonGraphFormat
    {
        #region Construction

        public WMPGraphFormat(SampleResult result, int testTime)
            : base(result, testTime)
        {
        }

        #endregion	

        /// <summary>
        /// Positive controls get the resource text, passed with "PC" alongside its key. Other
        /// points get their index from GetDataIndex.
        /// </summary>
        protected override string FormatPointLabel(DataPoint point)
        {
            string label = "";

            if (point.PositiveControl)
            {
                label = OmniResources.LoadString("GraphFormat.PositiveControl", "PC");
            }
            else
            {
                label = GetDataIndex(point).ToString();
            }

            return label;
        }

        /// <summary>
        /// Non-positive-control points return straight after the base call, so only positive
        /// controls reach the custom label below.
        /// </summary>
        protected override void AddDataPointLabel(C1Chart chart, int seriesIndex, int pointIndex, DataPoint point)
        {
            if (!point.PositiveControl)
            {
                base.AddDataPointLabel(chart, seriesIndex, pointIndex, point);
                return;
            }

            // The label is attached to the given series and point by data index in group 0. It
            // sits 5 units to the west, is connected, and is drawn in blue.
            Label label = chart.ChartLabels.LabelsCollection.AddNewLabel();

            label.AttachMethod = AttachMethodEnum.DataIndex;
            label.AttachMethodData.GroupIndex = 0;
            label.AttachMethodData.SeriesIndex = seriesIndex;
            label.AttachMethodData.PointIndex = pointIndex;
            label.Offset = 5;
            label.Compass = LabelCompassEnum.West;
            label.Text = FormatPointLabel(point);
            label.Visible = true;
            label.Connected = true;
            label.Style.ForeColor = System.Drawing.Color.Blue;
        }
    }
}
