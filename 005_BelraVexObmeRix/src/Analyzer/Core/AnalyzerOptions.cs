/*
 * Holds the build configuration, platform and benchmark switch for an analysis run, with both
 * strings normalized once at construction.
 */
namespace BelraVex.ObmeRix.Analyzer.Core
{
    public class AnalyzerOptions
    {
        public string TargetConfiguration { get; }

        public string TargetPlatform { get; }

        public bool DisplayBenchmarks { get; }
        
        public AnalyzerOptions(string targetConfiguration = null, string targetPlatform = null, bool displayBenchmarks = false)
        {
            // Spaces are removed and the text lowercased, so "Any CPU" becomes "anycpu"; a null
            // argument stays null.
            TargetConfiguration = targetConfiguration?.Replace(" ", "")?.ToLower();
            TargetPlatform = targetPlatform?.Replace(" ", "")?.ToLower();
            DisplayBenchmarks = displayBenchmarks;
        }
    }
}
