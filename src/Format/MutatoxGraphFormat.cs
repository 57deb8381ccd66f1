/*
 * Graph format for MutaTOX results that reports plot-time and statistics views as unsupported and
 * leaves everything else to GraphFormat.
 */
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Format
{
	public class MutatoxGraphFormat : GraphFormat
	{
		public MutatoxGraphFormat(SampleResult result, int testTime)
			: base(result, testTime)
		{
		}

		public override bool IsPlotTimeSupported()
		{
			return false;
		}

		public override bool IsStatSupported()
		{
			return false;
		}

	}
}
