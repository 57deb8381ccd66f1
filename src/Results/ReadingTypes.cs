/*
 * Kinds of reading, numbered from one, so zero matches none.
 */
namespace GARDETRA.MicrotoxOmni.Core.Results
{
    public enum ReadingTypes { Control = 1, SolventControl, Sample, ReferenceToxicant };
}
