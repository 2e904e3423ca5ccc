/*
 * The compiler-monitoring server's pipe service (CLMonitor.exe, net.pipe://localhost/PipeCLMonitoring),
 * called by CLMonitor's analyze/preprocess verbs and by the Standalone's CLMonitoringUIClient.
 */
using System.ServiceModel;

namespace BelraVex.ObmeRix.CLMonitoring
{
	[ServiceContract(CallbackContract = typeof(ICLMonitoringContractCallback))]
	public interface ICLMonitoringContract
	{
		/// <summary>
		/// Stops monitoring; the captured runs come back through the caller's callback.
		/// </summary>
		[OperationContract]
		void StopMonitoring();
	}
}
