using System;

using C1.Win.C1Chart;

using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Results;
using Resources = GARDETRA.MicrotoxOmni.Core.Resources.OmniResources;

namespace GARDETRA.MicrotoxOmni.Core.Format
{
    /// <summary>
    /// Defines the graphing format for a ComparisonResult.
    /// This class shouldn't need to be modified, unless new
    /// types of comparison results become available within
    /// the Core library.
    /// </summary>
    public class ComparisonGraphFormat : GraphFormat
    {
        public ComparisonGraphFormat(SampleResult result, Int32 testTime) :
            base(result, testTime)
        { }

        public override Boolean IsGraphSupported(GraphTypes graphType)
        {
            switch (graphType)
            {
                case GraphTypes.Gamma: return false;
                case GraphTypes.PercentEffect: return true;
                // Any GraphTypes value other than these two throws, so a new graph type must be
                // added here before it is queried.
                default: throw new ArgumentException();
            }
        }

        public override Boolean IsPlotTimeSupported()
        {
            return false;
        }

        public override Boolean IsStatSupported()
        {
            return false;
        }

        protected override Double GetXAxisPoint(DataPoint point)
        {
            // The x position is the point's index, so samples sit one unit apart regardless of any
            // measured value.
            return (point.DataIndex);
        }

        protected override String GetXAxisLabel()
        {
            return Resources.OmniResources.LoadString("GraphFormat.Sample");
        }
    }
}
