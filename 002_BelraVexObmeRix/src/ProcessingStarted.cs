/*
 * Lets only one analysis run happen at a time, using static flags shared across threads. Building
 * an instance waits until no run is active, then marks a run as started, records whether it is
 * incremental and clears the changed-items flag. It also installs itself as the current thread's
 * COM message filter and calls EnableCommands with false. Dispose undoes these steps and clears
 * the flags last. If the IDE is shutting down, it only clears the flags.
 */
using System;
using System.Runtime.InteropServices;

namespace BelraVex.ObmeRix
{
    public sealed class ProcessingStarted : MarshalByRefObject, System.IDisposable, IMessageFilter
    {
        /// <summary>
        /// These are standard COM return codes: accept the call, keep waiting without dispatching,
        /// and the reject type meaning "retry later".
        /// </summary>
        private const int SERVERCALL_ISHANDLED = 0;
        private const int PENDINGMSG_WAITNOPROCESS = 2;
        private const int SERVERCALL_RETRYLATER = 2;

        [DllImport("ole32.dll")]
        static extern int CoRegisterMessageFilter(IMessageFilter lpMessageFilter
                                    , out IMessageFilter lplpMessageFilter);
        /// <summary>
        /// Holds the filter that was active before this one, so Dispose can put it back.
        /// </summary>
        private IMessageFilter oldFilter;


        public static volatile bool IsRunning = false;
        public static volatile bool IsRunningAndIncremental = false;
        public static volatile bool ProjectItemsHaveBeenChanged = false;
        private static readonly object RunLock = new object();

        public ProcessingStarted()
        {
            Initialize(false);
        }

        public ProcessingStarted(bool IsIncremental)
        {
            Initialize(IsIncremental);
        }

        public void Initialize(bool IsIncremental)
        {
            // Polls every 100 ms and blocks the calling thread until the active run's Dispose
            // clears IsRunning.
            while (true)
            {
                lock (RunLock)
                {
                    if (!IsRunning)
                    {
                        IsRunning = true;
                        break;
                    }
                }
                System.Threading.Thread.Sleep(100);
            }
            IsRunningAndIncremental = IsIncremental;
            ProjectItemsHaveBeenChanged = false;
            // COM message filters are registered per thread, so Dispose should run on the same
            // thread that built the instance.
            CoRegisterMessageFilter(this, out oldFilter);
            // IsRunning was just set, so this passes false.
            ProcessingEngine.PluginInstance.EnableCommands(!IsRunning);
        }

        public void Dispose()
        {
            // During IDE shutdown the filter and commands are left as they are, and only the flags
            // are reset.
            if (ProcessingEngine.PluginInstance.IDEWantsShutDown())
            {
                IsRunning = false;
                IsRunningAndIncremental = false;
                return;
            }

            IMessageFilter NewFilter;
            // NewFilter receives this instance, which is no longer needed.
            CoRegisterMessageFilter(oldFilter, out NewFilter);

            if (UI.DynamicErrorList.DynamicErrorListControl.Instance != null)
            {
                UI.DynamicErrorList.DynamicErrorListControl.Instance.DumpTestData();
            }

            // IsRunning is still true here, so both branches pass true to EnableCommands.
            if (ProcessingEngine.Instance.dlg != null)
            {
                if (!ProcessingEngine.PluginInstance.IDEWantsShutDown())
                    ProcessingEngine.PluginInstance.EnableCommands(IsRunning);
            }
            else
                ProcessingEngine.PluginInstance.EnableCommands(IsRunning);
            
            if (!ProcessingEngine.PluginInstance.IDEWantsShutDown() && UI.DynamicErrorList.DynamicErrorListControl.Instance != null)
            {
                UI.DynamicErrorList.DynamicErrorListControl.Instance.tray_EVBENOR.EndAnimation();
            }

            // The flags are cleared only after cleanup, so a waiting Initialize continues only
            // once the previous run has fully finished.
            IsRunning = false;
            IsRunningAndIncremental = false;
        }

        #region IMessageFilter Members

        int IMessageFilter.HandleInComingCall(int dwCallType, IntPtr threadIdCaller, int dwTickCount, IntPtr lpInterfaceInfo)
        {
            // Accepts every incoming COM call while a run is active.
            return SERVERCALL_ISHANDLED;
        }

        int IMessageFilter.RetryRejectedCall(IntPtr threadIDCallee, int dwTickCount, int dwRejectType)
        {
            // A positive value is a delay in milliseconds before COM retries, so a busy callee is
            // retried after 150 ms. -1 cancels the call for any other rejection.
            if (dwRejectType == SERVERCALL_RETRYLATER)
                return 150;
            else
                return -1;
        }

        int IMessageFilter.MessagePending(IntPtr threadIDCallee, int dwTickCount, int dwPendingType)
        {
            // Keeps waiting for the outgoing call without dispatching the pending message.
            return PENDINGMSG_WAITNOPROCESS;
        }

        #endregion

    }
}
