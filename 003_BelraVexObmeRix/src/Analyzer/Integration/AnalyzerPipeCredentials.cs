/*
 * Named-pipe address root and endpoint name for the analyzer service, with a message cap of 500 <<
 * 20 = 524,288,000 bytes.
 */
namespace BelraVex.ObmeRix.Analyzer.Integration
{
	internal static class AnalyzerPipeCredentials
	{
		public const string PipeRoot = "net.pipe://localhost/";
		public const string EndpointName = "ObmeRixAnalyzer";
		public const long MaxMessageSize = 500 << 20;
	}
}
