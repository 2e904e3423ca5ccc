using System.Collections.Generic;

namespace BelraVex.ObmeRix.CLMonitoring.Server
{
    /// <summary>
    /// The analyze and preprocess verbs' end of the pipe: gathers the packets of captured runs that
    /// the monitoring server sends, and marks monitoring complete with the last one.
    /// </summary>
    class CLMonitoringContractCallback : ICLMonitoringContractCallback
    {
        public void MonitoringComplete(List<PreprocessedFileInfo> preprocessingList, Dictionary<string, List<string>> PrecompiledHeaderIncludes, bool IsLastCallBack)
        {
            CLMonitoringServer.PreprocessingList.AddRange(preprocessingList);

            if (IsLastCallBack)
            {
                CLMonitoringServer.PrecompiledHeaderIncludes = PrecompiledHeaderIncludes;
                CLMonitoringServer.MonitoringIsComplete = true;
            }
        }
    }
}
