/*
 * Defines the WCF duplex contract through which an IDE drives analysis over a named pipe. The
 * client calls StartAnalysis with each project's file list, or calls Stop. The service reports
 * back through the callback: the file count, one call per parsed project, messages per file, then
 * the finish. A required session is what lets the callback channel exist.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace BelraVex.ObmeRix.Analyzer.Integration
{
    [ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(IAnalyzerContractCallback))]
    interface IAnalyzerContract
    {
        [OperationContract]
        void Stop();
        [OperationContract]
        void StartAnalysis(IDictionary<string, IEnumerable<string>> projectToFilesMap, bool obfuscateResults);
    }

    interface IAnalyzerContractCallback
    {
        [OperationContract]
        void AnalysisStarting(int sourceFileCount);
        [OperationContract]
        void SingleProjectParsed();
        [OperationContract]
        void FileAnalyzed(IEnumerable<CommonTypes.ErrorInfo> messages, string filePath, string projectPath);
        [OperationContract]
        void AnalysisFinished();
    }

    internal static class AnalyzerPipeCredentials
    {
        public const string PipeRoot = "net.pipe://localhost/";
        public const string EndpointName = "ObmeRixAnalyzer";
        /// <summary>
        /// This is 500 × 1024 × 1024 bytes, the largest message either side accepts.
        /// </summary>
        public const long MaxMessageSize = 524288000L;
    }
}
