/*
 * What the compiler-monitoring server sends back to the client that stopped it: the captured
 * compiler runs in packets, the precompiled-header include folders and the last mark with the last one.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace BelraVex.ObmeRix.CLMonitoring
{
	public interface ICLMonitoringContractCallback
	{
		[OperationContract(IsOneWay = true)]
		void MonitoringComplete(List<PreprocessedFileInfo> preprocessingList, Dictionary<string, List<string>> PrecompiledHeaderIncludes, bool IsLastCallBack);
	}
}
