/*
 * Duplex WCF contract for starting and stopping analysis. It requires a session, and results come
 * back through IAnalyzerContractCallback.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace BelraVex.ObmeRix.Analyzer.Integration
{
	[ServiceContract(CallbackContract = typeof(IAnalyzerContractCallback), SessionMode = SessionMode.Required)]
	interface IAnalyzerContract
	{
		[OperationContract]
		void Stop();

		[OperationContract]
		void StartAnalysis(IDictionary<string, IEnumerable<string>> projectToFilesMap, bool obfuscateResults);
	}
}
