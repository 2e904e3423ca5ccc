/*
 * Calls the service makes back to the client: the total source file count at the start, one call
 * per parsed project, the messages for each analyzed file, and then a finish.
 */
using System.Collections.Generic;
using System.ServiceModel;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.Analyzer.Integration
{
	interface IAnalyzerContractCallback
	{
		[OperationContract]
		void AnalysisStarting(int sourceFileCount);
                
		[OperationContract]
		void SingleProjectParsed();
                
		[OperationContract]
		void FileAnalyzed(IEnumerable<ErrorInfo> messages, string filePath, string projectPath);
                
		[OperationContract]
		void AnalysisFinished();
	}
}
