using System.ServiceModel;

namespace BelraVex.ObmeRix.CLMonitoring.Server
{
    /// <summary>
    /// The monitoring server's pipe service. A client's StopMonitoring call stops the compiler
    /// monitor; the collected runs go back through that client's callback channel when the monitor
    /// completes (CLMonitoringServer.CompilerMonitor_MonitoringCompleted).
    /// </summary>
    class CLMonitoringContract : ICLMonitoringContract
    {
        public void StopMonitoring()
        {
            CLMonitoringServer.callback = OperationContext.Current.GetCallbackChannel<ICLMonitoringContractCallback>();
            CLMonitoringServer.CompilerMonitor.StopMonitoring();
        }
    }
}
