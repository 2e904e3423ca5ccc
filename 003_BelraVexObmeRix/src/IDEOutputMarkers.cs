/*
 * Fixed marker strings: a GUID-form string and a prefix placed before an analyzer output path.
 */
namespace BelraVex.ObmeRix
{
    public class IDEOutputMarkers
    {
        public const string AnalysisStarted = "18DF5634-F266-4151-A818-01F9556C0C61";

        public const string OutputFilePath = "EVBENOR-Studio: analyzer output was written to ";
    }
}
