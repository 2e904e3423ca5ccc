/*
 * Event-handler signature for per-file results, carrying FileAnalyzedEventArgs.
 */
namespace BelraVex.ObmeRix.Analyzer.Integration
{
	internal delegate void FileAnalyzedHandler(object sender, FileAnalyzedEventArgs e);
}
