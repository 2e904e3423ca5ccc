/*
 * Holds the pipe address root, the endpoint name and the message size limit for the named pipe
 * link to the analyzer.
 */
namespace BelraVex.ObmeRix.Analyzer.Integration
{
  /// <summary>
  /// Set of constants which describe the named pipe connection to the analyzer.
  /// </summary>
  internal static class AnalyzerPipeCredentials
  {
    public const string PipeRoot = "net.pipe://localhost/";
    public const string EndpointName = "ObmeRixAnalyzer";
    /// <summary>
    /// This is 512000 KiB in bytes: 512000 * 1024 = 524288000, and the L suffixes keep the product
    /// a long.
    /// </summary>
    public const long MaxMessageSize = 512000L * 1024L;
  }
}
