/*
 * A view receives a result collection, then an index selecting the shown result.
 */
namespace GARDETRA.MicrotoxOmni.Core.Results
{
	public interface ISampleResultDisplay
	{
		void SetSampleResultCollection(SampleResultCollection results);
		void SetCurrentSampleResult(int resultIndex);
    }
}
