/*
 * Runs one compiler-monitoring session. It launches CLMonitor.exe from the current executable's
 * folder, sends each output line to a live counter widget or to the log, and on stop fetches the
 * collected preprocessed files over a duplex named pipe and passes them to ProcessFiles.
 * StartMonitoring starts the helper and a watcher thread. The watcher shows the widget on yet
 * another thread and calls StopMonitoring if the helper exits. StopMonitoring moves the work to a
 * background thread, which requests the stop and then polls CurrentStatus. The status returns to
 * NotRunning when the final callback batch arrives or the channel breaks. CurrentStatus and the
 * collected file list are shared by all these threads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.ServiceModel;
using BelraVex.ObmeRix;
using BelraVex.ObmeRix.UI;
using System.Drawing;
using System.Runtime.InteropServices;
using ScintillaNET;
using System.Management;
using BelraVex.ObmeRix.StandaloneEngine;
using System.IO;
using BelraVex.ObmeRix.CLMonitoring;

namespace BelraVex.ObmeRix.Standalone
{
    /// <summary>
    /// Handles one session at a time. CurrentStatus gates StartMonitoring, so it must be back at
    /// NotRunning before another session can start.
    /// </summary>
    public class CLMonitoringUIClient
    {
        /// <summary>
        /// Written by the pipe callback, the channel-fault handler and the stop worker, and polled
        /// in loops on other threads; volatile makes each poll read the latest value.
        /// </summary>
        public volatile MonitoringStatus CurrentStatus;
        Process MonitoringServer;
        MonitoringWidgetDialog widget;
        /// <summary>
        /// Null until the first callback batch of a session arrives. Later batches are appended. It
        /// is cleared after the entries become processable items, or when the channel breaks.
        /// </summary>
        volatile List<PreprocessedFileInfo> PreprocessingList;
        /// <summary>
        /// Set only together with the last callback batch, and shared by every
        /// CLMonitoringProjectItem built from that session.
        /// </summary>
        volatile Dictionary<string, List<string>> PrecompiledIncludeDirs;
        ICLMonitoringContract pipeProxy;
        /// <summary>
        /// Receives the helper's results on the duplex channel and writes them into the owning
        /// client. Setting CurrentStatus to NotRunning on the last batch is what releases the wait
        /// loop in StopMonitoringAndRunAnalysis.
        /// </summary>
        private class CLMonitoringContractCallback : ICLMonitoringContractCallback
        {
            private CLMonitoringUIClient Parent;

            public CLMonitoringContractCallback(CLMonitoringUIClient parent)
            {
                this.Parent = parent;
            }
            
            /// <summary>
            /// May be called several times per session. The first list is adopted as is and later
            /// ones are appended, so batches of 3 and 2 files give 5 entries. Only the call flagged
            /// IsLastCallBack stores the precompiled-header map and flips the status, so items are
            /// built only after every batch is in.
            /// </summary>
            public void MonitoringComplete(List<PreprocessedFileInfo> preprocessingList, Dictionary<string, List<string>> PrecompiledHeaderIncludes, bool IsLastCallBack)
            {
                try
                {
                    if (this.Parent.PreprocessingList == null)
                        this.Parent.PreprocessingList = preprocessingList;
                    else
                        this.Parent.PreprocessingList.AddRange(preprocessingList);

                    if (IsLastCallBack)
                    {
                        this.Parent.PrecompiledIncludeDirs = PrecompiledHeaderIncludes;
                        this.Parent.CurrentStatus = MonitoringStatus.NotRunning;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are caught and reported here instead of propagating out of the
                    // callback.
                    Utility.ProcessInternalError(ex);
                }
            }
        }

        /// <summary>
        /// Инициализирует класс и показывает диалог мониторинга.
        /// </summary>
        public void InitializeMonitoring(Font font)
        {
            this.CurrentStatus = MonitoringStatus.NotRunning;
            this.MainDialog = new ClMonitoringDialog(this);
            // font and pipeProxy are assigned only after ShowModalDialogForIDE returns.
            ProcessingEngine.PluginInstance.ShowModalDialogForIDE(this.MainDialog);
            this.font = font;
            this.pipeProxy = null;
        }

        public Font font;

        /// <summary>
        /// Запускает процесс для наблюдения деятельности компилятора.
        /// </summary>
        /// <param name="suppressFilePath">Если используется файл подавлений. то через этот параметр нужно его передать.</param>
        /// <returns>true, если процесс наблюдения запущен, иначе false</returns>
        public bool StartMonitoring(string suppressFilePath)
        {
            // A call while a session is already monitoring returns false without starting another
            // helper.
            if (this.CurrentStatus == MonitoringStatus.NotRunning)
            {
                // If LogModificationCheck returns false, nothing is reset and no process starts.
                if (!ProcessingEngine.Instance.LogModificationCheck(ProcessingEngine.LogModificationCheckType.OnFileProcessing))
                {
                    return false;
                }

                // Dropping the previous session's files makes the first callback batch of this
                // session replace them instead of extending them.
                this.PreprocessingList = null;
                UI.DynamicErrorList.DynamicErrorListControl.Instance.ClearErrorList();
                ProcessingEngine.Instance.FinishProgressDialog();

                string fileName = BelraVex.ObmeRix.CommonTypes.EnvironmentUtils.GetModuleDirectory() + Path.DirectorySeparatorChar + "CLMonitor.exe";
                this.MonitoringServer = new Process();
                this.MonitoringServer.StartInfo.FileName = fileName;
                // The trace argument is passed only when intermediate files are kept; otherwise
                // the helper starts with no arguments.
                if (!SettingsManager.Instance.Settings.RemoveIntermediateFiles)
                    this.MonitoringServer.StartInfo.Arguments = "trace";
                this.MonitoringServer.StartInfo.CreateNoWindow = true;
                this.MonitoringServer.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                this.MonitoringServer.StartInfo.UseShellExecute = false;
                this.MonitoringServer.StartInfo.RedirectStandardError = true;
                this.MonitoringServer.StartInfo.RedirectStandardOutput = true;
                this.MonitoringServer.ErrorDataReceived += new DataReceivedEventHandler(ServerOutputHandler);
                this.MonitoringServer.OutputDataReceived += new DataReceivedEventHandler(ServerOutputHandler);
                this.MonitoringServer.Start();
                // The asynchronous reads may begin only after Start. From here on,
                // ServerOutputHandler runs for every line the helper writes to either stream.
                this.MonitoringServer.BeginErrorReadLine();
                this.MonitoringServer.BeginOutputReadLine();
                // The status is set to Monitoring before the watcher thread starts, because
                // WatchMonitoringProcess loops only while it is Monitoring.
                this.CurrentStatus = MonitoringStatus.Monitoring;
                StandaloneTool.instance.SetSuppressFilePath(suppressFilePath);
                StandaloneTool.ParentMDIForm.DisplayContiniousProgressAction(true, ResourcesIndependent.ProgressMonitoring);
                new Thread(this.WatchMonitoringProcess).Start();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Each chunk from the helper either updates the widget counter or goes to the log. If
        /// several lines arrive together, the last one starting with the counter prefix wins:
        /// "Compiler invocations detected: 3\nCompiler invocations detected: 4" shows the 4.
        /// Counter updates are dropped while the widget is missing, hidden or disposed.
        /// </summary>
        private void ServerOutputHandler(object sender, DataReceivedEventArgs e)
        {
            try
            {
                if (!String.IsNullOrWhiteSpace(e.Data))
                {
                    string[] outputLines = e.Data.Split(new char[] { '\n' });
                    string counterLine = string.Empty;
                    for (int lineIndex = outputLines.Length - 1; lineIndex >= 0; lineIndex--)
                    {
                        if (outputLines[lineIndex].StartsWith("Compiler invocations detected: "))
                        {
                            counterLine = outputLines[lineIndex].Trim();
                            break;
                        }
                    }

                    if (e.Data.Contains("Compiler invocations detected: "))
                    {

                        if ((this.widget == null) || !this.widget.Visible || this.widget.IsDisposed)
                            return;
                        this.widget.SetWidgetLabel(counterLine);
                    }
                    else
                        Utility.LogMessageFromExtensionInBackground(string.Empty, e.Data, string.Empty);
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        public ClMonitoringDialog MainDialog;

        /// <summary>
        /// Runs on its own thread. It starts a second thread that creates the widget and shows it
        /// inside a ProcessingStarted scope, then checks every 5 s while the status stays
        /// Monitoring.
        /// </summary>
        private void WatchMonitoringProcess()
        {
            try
            {
                new Thread(() =>
                {
                    using (new ProcessingStarted())
                    {
                        this.widget = new MonitoringWidgetDialog(this);
                        this.widget.ShowDialog();
                    }
                }).Start();
                // The first check comes only after this wait, which gives the widget thread time
                // to assign widget before the loop reads it.
                Thread.Sleep(5000);
                while (this.CurrentStatus == MonitoringStatus.Monitoring)
                {
                    // If the helper has exited while the widget is still shown, the widget is
                    // closed on its own thread through Invoke and StopMonitoring runs. The stop
                    // worker then finds the process gone and logs that the server is not running.
                    if (this.MonitoringServer.HasExited && this.widget.Visible)
                    {
                        this.widget.Invoke(new Action(() => this.widget.CloseWidget()));
                        this.StopMonitoring();
                    }
                    Thread.Sleep(5000);
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Останавливает монитор.
        /// </summary>
        public void StopMonitoring()
        {
            // Only a minimized host window gets the ShowWindowAsync call; the tool window is
            // raised in either case.
            NativeMethods.WINDOWPLACEMENT windowPlace = new NativeMethods.WINDOWPLACEMENT();
            windowPlace.length = Marshal.SizeOf(windowPlace);
            NativeMethods.GetWindowPlacement(ProcessingEngine.PluginInstance.GetParent().Handle, ref windowPlace);

            if (windowPlace.showCmd == NativeMethods.ShowWindowCommands.Minimized)
                NativeMethods.ShowWindowAsync(ProcessingEngine.PluginInstance.GetParent().Handle, 9);
            ProcessingEngine.PluginInstance.BringEVBENORToolWindowToFront();
            // Stopping runs on a new thread so the caller returns at once. The status stays
            // Monitoring until the helper's callback or a broken channel resets it.
            if (this.CurrentStatus == MonitoringStatus.Monitoring)
            {
                new Thread(this.StopMonitoringAndRunAnalysis).Start();
            }
        }
        /// <summary>
        /// Waits until no ProcessingStarted scope is active and opens its own. It then asks the
        /// helper over the named pipe to stop, blocks until the results are complete and passes
        /// every collected file to ProcessFiles. The outer finally kills the helper if it is still
        /// running, whichever way the method exits.
        /// </summary>
        private void StopMonitoringAndRunAnalysis()
        {
            DuplexChannelFactory<ICLMonitoringContract> pipeFactory = null;
            try
            {
                try
                {

                    // Polls every 100 ms. The widget thread holds a ProcessingStarted scope for as
                    // long as its dialog is shown.
                    while (ProcessingStarted.IsRunning)
                    {
                        Thread.Sleep(100);
                    }

                    using (new ProcessingStarted())
                    {
                        StandaloneTool.ParentMDIForm.DisplayContiniousProgressAction(false, "");
                        // A helper that has already exited cannot answer on the pipe, so the
                        // session ends here with a log message and a reset status.
                        if (this.MonitoringServer.HasExited)
                        {
                            Utility.LogMessageFromExtension(string.Empty, ResourcesIndependent.ServerNotRunning, string.Empty);
                            this.CurrentStatus = MonitoringStatus.NotRunning;
                            return;
                        }
                        Thread.Sleep(2000);
                        CLMonitoringContractCallback pipeCallback = new CLMonitoringContractCallback(this);
                        NetNamedPipeBinding pipeBinding = new NetNamedPipeBinding();
                        // The received-message cap is raised because the callback messages carry
                        // whole lists of preprocessed files.
                        pipeBinding.MaxReceivedMessageSize = 524288000L;
                        pipeFactory = new DuplexChannelFactory<ICLMonitoringContract>(pipeCallback, pipeBinding, new EndpointAddress("net.pipe://localhost/PipeCLMonitoring"));
                        this.pipeProxy = pipeFactory.CreateChannel();
                        IContextChannel channel = (IContextChannel)this.pipeProxy;
                        // A channel from CreateChannel normally starts in the Created state, so
                        // this loop and the state check below pass, and the channel opens on the
                        // first call through the proxy.
                        while (channel.State == CommunicationState.Opening)
                        {
                            Thread.Sleep(10);
                        }
                        if (channel.State == CommunicationState.Closing ||
                            channel.State == CommunicationState.Closed ||
                            channel.State == CommunicationState.Faulted)
                        {
                            Utility.LogMessageFromExtension(string.Empty, string.Format(ResourcesIndependent.ChannelClosedUnexpectedly, Enum.GetName(typeof(CommunicationState), channel.State)), string.Empty);
                            this.CurrentStatus = MonitoringStatus.NotRunning;
                            return;
                        }
                        // The StopMonitoring call can wait on the helper for a long time, so the
                        // operation timeout is set to 24 hours instead of the binding default.
                        channel.OperationTimeout = new TimeSpan(24, 0, 0);
                        // The handler is attached before the stop request, so a connection that
                        // breaks during the wait below still resets the status and ends the loop.
                        channel.Faulted += new EventHandler(this.ClMonitoringDialog_Faulted);
                        pipeProxy.StopMonitoring();

                        // Released either by the last MonitoringComplete batch or by
                        // ClMonitoringDialog_Faulted. In the second case PreprocessingList is
                        // null, so the no-files message follows.
                        while (this.CurrentStatus != MonitoringStatus.NotRunning)
                        {
                            Thread.Sleep(1000);
                        }

                        if (this.PreprocessingList == null || this.PreprocessingList.Count == 0)
                        {
                            Utility.InformationMessage(ResourcesIndependent.NoFilesDurringMonitoring);
                            return;
                        }

                        // Each collected file becomes one CLMonitoringProjectItem that shares the
                        // session's precompiled-include map.
                        List<IProcessableItem> item = new List<IProcessableItem>();
                        foreach (PreprocessedFileInfo info in this.PreprocessingList)
                        {
                            CLMonitoringProjectItem cl_item = new CLMonitoringProjectItem(info, PrecompiledIncludeDirs);
                            item.Add(cl_item);
                        }
                        // The list is cleared before processing starts, so the next session begins
                        // empty.
                        this.PreprocessingList = null;
                        ProcessingEngine.Instance.ProcessFiles(item, true, false, false, false);
                    }
                }
                catch (Exception ex)
                {
                    Utility.ProcessInternalError(ex);
                }
            }
            finally
            {
                if (pipeFactory != null)
                    pipeFactory.Abort();
                // Runs on every exit path, including the early returns, so a still-running helper
                // is killed. Kill can throw if the process ends between the check and the call,
                // and that exception is ignored.
                try
                {
                    if (!this.MonitoringServer.HasExited)
                        this.MonitoringServer.Kill();
                }
                catch (Exception) { } //означается, что процесс уже завершился и мы не можем его завершить.
            }
        }


        /// <summary>
        /// Runs when the duplex channel breaks. A status other than NotRunning means the last batch
        /// never arrived. In that case partial results are dropped, the stop worker's wait loop is
        /// released and the main dialog is closed on its own thread.
        /// </summary>
        private void ClMonitoringDialog_Faulted(object sender, EventArgs e)
        {
            try
            {
                if (this.CurrentStatus != MonitoringStatus.NotRunning) // условно как взведеный флаг, не значащий нормальное завершение мониторинга
                {
                    Utility.LogMessageFromExtension(string.Empty, ResourcesIndependent.ConnectionFaulted, string.Empty);
                    this.PreprocessingList = null;
                    this.CurrentStatus = MonitoringStatus.NotRunning;
                    if (this.MainDialog.Visible)
                        this.MainDialog.BeginInvoke(new Action(()=>this.MainDialog.Close()));
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }
    }
}
