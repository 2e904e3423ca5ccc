/*
 * Marks one analysis run for the life of a using block. Construction waits until no other run is
 * active, sets the static run flags, disables the plugin's commands and installs this object as
 * the thread's COM message filter. Dispose puts the previous filter back, re-enables commands and
 * clears the flags. While installed, the filter accepts incoming calls and retries outgoing calls
 * that the callee rejected as busy.
 */
using System;
using System.Runtime.InteropServices;
using BelraVex.ObmeRix.UI.DynamicErrorList;
using System.Threading;

namespace BelraVex.ObmeRix
{
    public sealed class ProcessingStarted : MarshalByRefObject, IDisposable, IMessageFilter
    {
        /// <summary>
        /// Indicates whether error processing is running or not
        /// </summary>
        public volatile static bool IsRunning;
        /// <summary>
        /// Indicates whether errors proccesing is incremental or not
        /// </summary>
        public volatile static bool IsRunningAndIncremental;
        /// <summary>
        /// Very pessimistic flag indicates whether something is changed in the project or not
        /// </summary>
        public volatile static bool ProjectItemsHaveBeenChanged;

        IMessageFilter oldFilter;
        static readonly object runLock = new object();
        [DllImport("ole32.dll")] private static extern int CoRegisterMessageFilter(IMessageFilter lpMessageFilter, out IMessageFilter lplpMessageFilter);
        const int SERVERCALL_ISHANDLED = 0;
        const int PENDINGMSG_WAITNOPROCESS = 2;
        const int SERVERCALL_RETRYLATER = 2;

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
            // Polls every 100 ms with no timeout until the previous run's Dispose clears
            // IsRunning.
            lock (runLock)
            {
                while (ProcessingStarted.IsRunning)
                    Thread.Sleep(100);

                ProcessingStarted.IsRunning = true;
            }
            ProcessingStarted.IsRunningAndIncremental = IsIncremental;
            ProcessingStarted.ProjectItemsHaveBeenChanged = false;
            // CoRegisterMessageFilter applies to the calling thread, so construction and Dispose
            // belong on the same thread. oldFilter keeps the filter being replaced.
            CoRegisterMessageFilter(this, out oldFilter);
            // IsRunning is already true here, so this passes false and disables the commands.
            ProcessingEngine.PluginInstance.EnableCommands(!ProcessingStarted.IsRunning);
        }
        public void Dispose()
        {
            // During IDE shutdown only the flags are cleared; the previous filter is not restored
            // and commands are left as they are.
            if (ProcessingEngine.PluginInstance.IDEWantsShutDown())
            {
                ProcessingStarted.IsRunning = false;
                ProcessingStarted.IsRunningAndIncremental = false;
                return;
            }

            IMessageFilter objFilter;
            CoRegisterMessageFilter(oldFilter, out objFilter);

            // Dump data in DLL test mode
            if (DynamicErrorListControl.Instance != null)
                DynamicErrorListControl.Instance.DumpTestData();

            // IsRunning is still true at this point, so true is passed and commands are
            // re-enabled; the flags are cleared last to keep that value.
            if (ProcessingEngine.Instance.dlg != null)
            {
                if (!ProcessingEngine.PluginInstance.IDEWantsShutDown())
                    ProcessingEngine.PluginInstance.EnableCommands(ProcessingStarted.IsRunning);
            }
            else
                ProcessingEngine.PluginInstance.EnableCommands(ProcessingStarted.IsRunning);

            if (!ProcessingEngine.PluginInstance.IDEWantsShutDown() && DynamicErrorListControl.Instance != null)
                DynamicErrorListControl.Instance.tray_EVBENOR.EndAnimation();

            ProcessingStarted.IsRunning = false;
            ProcessingStarted.IsRunningAndIncremental = false;
        }

        /// <summary>
        /// Every incoming call is accepted.
        /// </summary>
        int IMessageFilter.HandleInComingCall(int dwCallType, System.IntPtr threadIdCaller, int dwTickCount, System.IntPtr lpInterfaceInfo)
        {
            return SERVERCALL_ISHANDLED;
        }

        int IMessageFilter.RetryRejectedCall(System.IntPtr threadIDCallee, int dwTickCount, int dwRejectType)
        {
            // A callee that rejected with retry-later is called again after 150 ms. Any other
            // rejection returns -1, which cancels the call.
            if (dwRejectType == SERVERCALL_RETRYLATER)
                return 150;
            return -1;
        }

        int IMessageFilter.MessagePending(System.IntPtr threadIDCallee, int dwTickCount, int dwPendingType)
        {
            // Pending messages stay queued while the outgoing call waits to return.
            return PENDINGMSG_WAITNOPROCESS;
        }
    }
}
