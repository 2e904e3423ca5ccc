/*
 * Runs one analysis: it launches the analyzer executable, waits on a named event until the
 * analyzer is ready, then drives it over a WCF duplex named pipe. Both the event and the pipe are
 * named from the same fresh GUID. Execute blocks its caller for the whole run. The analyzer's
 * callbacks arrive on other threads and set volatile flags that Execute and SourceFileCount poll.
 * Per-file diagnostics and project-parsed notices are raised again as the FileAnalyzed and
 * ProjectOpened events, and each instance can run only once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.Analyzer.Integration
{
    internal class AnalyzerServiceSession : IAnalyzerContractCallback
    {
        /// <summary>
        /// Set by the AnalysisFinished callback or by a channel fault; volatile because callback
        /// threads write it while the thread running Execute polls it.
        /// </summary>
        private volatile bool _finishSignalRecieved;

        public bool AnalysisStarted
        {
            get { return _analysisStarted; }
        }

        public bool FinishSignalRecived
        {
            get { return _finishSignalRecieved; }
        }

        public int SourceFileCount
        {
            get
            {
                // Blocks, polling every 100 ms, until the analyzer reports its file count, reports
                // finishing, or the session ends; if it ends without AnalysisStarting, the result
                // stays 0.
                while (
                    (!_analysisStarted)
                    &&
                    (!_finishSignalRecieved)
                    &&
                    (_status != Status.Finished)
                )
                {
                    Thread.Sleep(100);
                }

                return _sourceFileCount;
            }
        }

        volatile bool _analysisStarted;
        volatile bool _channelOpen;
        volatile int _sourceFileCount;

        volatile Status _status = Status.NotStarted;

        bool _obfuscateResults;

        public void Execute(
            IDictionary<string, IEnumerable<string>> projectFilesMap,
            string platform,
            string configuration,
            string solutionName,
            CancellationToken cancelToken,
            bool obfuscateResults
        )
        {
            Process analyzer = null;
            try
            {
                // A session is single-use: a second Execute throws, and the finally block leaves
                // the status at Finished.
                if (_status != Status.NotStarted)
                    throw new ObmeRixException("Session was already started once.");

                _status = Status.Starting;

                // Cancelling before launch returns without starting a process; the finally still
                // marks the session Finished.
                if (cancelToken.IsCancellationRequested)
                    return;

                _obfuscateResults = obfuscateResults;
                string channelName = Guid.NewGuid().ToString();
                analyzer = PrepareAnalyzerProcess(channelName, platform, configuration, solutionName);

                analyzer.Start();
                analyzer.BeginErrorReadLine();
                analyzer.BeginOutputReadLine();

                var waitChannel = new EventWaitHandle(false, EventResetMode.ManualReset, channelName + "_event");
                
                // wait for the analyzer process to start
                bool analyzerStarted = false;
                // Waits on the named event in one-second slices, so an analyzer that exits before
                // signalling ends the wait instead of blocking it forever.
                while (!analyzerStarted && !analyzer.HasExited)
                    analyzerStarted = waitChannel.WaitOne(1000);
                waitChannel.Reset();
                waitChannel.Dispose();
                
                // if the process has exited we don't have a chance to establish a connection - analysis terminated with an error
                if (analyzer.HasExited)
                {
                    Utility.LogMessageFromExtension(string.Empty, Resources.AnalyzerChannelClosedUnexpectedly, string.Empty);
                    return;
                }
                
                // Returns null when the pipe could not be opened, and then the monitoring loop
                // below is skipped.
                IAnalyzerContract analyzerProxy;
                try
                {
                    analyzerProxy = StartRemoteAnalysis(projectFilesMap, channelName);
                }
                catch
                {
                    if (!analyzer.HasExited)
                        analyzer.Kill();
                    throw;
                }

                if (analyzerStarted && analyzerProxy != null)
                {
                    _status = Status.Running;
                    // Checks for cancellation once per second; Stop is sent only if the analyzer
                    // has not yet reported finishing, and the process is then awaited with no
                    // timeout.
                    while (!analyzer.WaitForExit(1000))
                    {
                        if (cancelToken.IsCancellationRequested && !_finishSignalRecieved)
                        {
                            analyzerProxy.Stop();
                            analyzer.WaitForExit();
                            break;
                        }
                    }

                    // wait for the communication to end. Otherwise we can close analyzer mid-communication
                    while (_channelOpen)
                        Thread.Sleep(100);
                }
            }
            finally
            {
                // Runs on every exit path, exceptions included, so SourceFileCount callers stop
                // waiting.
                _status = Status.Finished;
                if (analyzer != null)
                    analyzer.Dispose();
            }
        }

        private Process PrepareAnalyzerProcess(string pipeName, string platform, string configuration, string solutionName)
        {
            // Start the analysis processs.
            var analyzerStartInfo = new ProcessStartInfo(
                Path.Combine(EnvironmentUtils.GetModuleDirectory(), "EVBENOR-Studio_Cs.exe")
            );

            // The pipe name comes first; optional values are quoted and escaped, and --target is
            // added only when the named file exists.
            analyzerStartInfo.Arguments = "--pipe " + pipeName +
                string.Format(" --settings \"{0}\"", EscapeArgument(SettingsManager.Instance.FileName));

            if (!string.IsNullOrWhiteSpace(platform))
                analyzerStartInfo.Arguments += string.Format(" --platform \"{0}\"", EscapeArgument(platform));
            if (!string.IsNullOrWhiteSpace(configuration))
                analyzerStartInfo.Arguments += string.Format(" --configuration \"{0}\"", EscapeArgument(configuration));
            if (!string.IsNullOrWhiteSpace(solutionName) && File.Exists(solutionName))
                analyzerStartInfo.Arguments += string.Format(" --target \"{0}\"", EscapeArgument(solutionName));

            analyzerStartInfo.UseShellExecute = false;
            analyzerStartInfo.CreateNoWindow = true;
            analyzerStartInfo.StandardErrorEncoding = Encoding.UTF8;
            analyzerStartInfo.StandardOutputEncoding = Encoding.UTF8;
            analyzerStartInfo.RedirectStandardOutput = true;
            analyzerStartInfo.RedirectStandardError = true;

            var analyzer = new Process();
            analyzer.OutputDataReceived += Analyzer_OutputDataReceived;
            // Standard error goes to the same handler as standard output, so both streams are
            // logged the same way.
            analyzer.ErrorDataReceived += Analyzer_OutputDataReceived;
            analyzer.StartInfo = analyzerStartInfo;

            return analyzer;
        }

        private static string EscapeArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            // Each quote preceded by n backslashes becomes 2n backslashes plus an escaped quote,
            // so a\"b becomes a\\\"b under Windows command-line parsing.
            value = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            // Trailing backslashes are doubled because the caller wraps the value in quotes;
            // C:\dir\ becomes C:\dir\\, so the closing quote is not escaped.
            return Regex.Replace(value, @"(\\+)$", @"$1$1");
        }

        private void Analyzer_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            Utility.LogMessageFromExtension(
                string.Empty, 
                e.Data, 
                "" /* stub for projectFile */,  
                "" /* stub for sourceFile*/, 
                0 /* stub for lineInSrc*/,
                false);
        }

        private IAnalyzerContract StartRemoteAnalysis(IDictionary<string, IEnumerable<string>> projectFilesMap, string channelName)
        {
            var binding = new NetNamedPipeBinding();
            binding.MaxReceivedMessageSize = 524288000L;
            // Passing this as the callback instance routes the analyzer's callbacks to the
            // explicit IAnalyzerContractCallback methods below; the address carries the same GUID
            // that was given to the process as --pipe.
            var factory = new DuplexChannelFactory<IAnalyzerContract>(this, binding, new EndpointAddress("net.pipe://localhost/" + channelName + "/ObmeRixAnalyzer"));
            IAnalyzerContract proxy = factory.CreateChannel();
            var proxyChannel = (IContextChannel)proxy;

            while (proxyChannel.State == CommunicationState.Opening)
                Thread.Sleep(10);

            // A channel that closed or faulted while opening is logged with its state name, and
            // null is returned.
            if (proxyChannel.State == CommunicationState.Closing || proxyChannel.State == CommunicationState.Closed || proxyChannel.State == CommunicationState.Faulted)
            {
                Utility.LogMessageFromExtension(string.Empty, string.Format(Resources.AnalyzerChannelState, Enum.GetName(typeof(CommunicationState), proxyChannel.State)), string.Empty);
                return null;
            }

            // The long operation timeout keeps calls on this channel from expiring during a
            // lengthy analysis.
            proxyChannel.OperationTimeout = TimeSpan.FromHours(24);
            proxyChannel.Faulted += Channel_Faulted;
            proxy.StartAnalysis(projectFilesMap, _obfuscateResults);

            // Set only after StartAnalysis returns; Execute waits for it to clear, which in this
            // class happens only in Channel_Faulted.
            _channelOpen = true;

            return proxy;
        }

        private void Channel_Faulted(object sender, EventArgs e)
        {
            _channelOpen = false;

            // Marking the finish here keeps Execute from sending Stop over a dead channel and
            // releases SourceFileCount; the message is logged only when the fault came before a
            // normal finish.
            if (!_finishSignalRecieved)
            {
                Utility.LogMessageFromExtension(string.Empty, Resources.AnalyzerChannelClosedUnexpectedly, string.Empty);
                _finishSignalRecieved = true;
            }
        }

        void IAnalyzerContractCallback.AnalysisFinished()
        {
            _finishSignalRecieved = true;
        }

        void IAnalyzerContractCallback.AnalysisStarting(int sourceFileCount)
        {
            // The count is stored before the flag, so a poller that sees the volatile flag set
            // also sees the count.
            _sourceFileCount = sourceFileCount;
            _analysisStarted = true;
        }

        void IAnalyzerContractCallback.FileAnalyzed(IEnumerable<ErrorInfo> messages, string filePath, string projectPath)
        {
            // The file and project paths are dropped; subscribers receive only the messages.
            OnFileAnalyzed(messages);
        }

        void IAnalyzerContractCallback.SingleProjectParsed()
        {
            OnProjectOpened();
        }

        public event FileAnalyzedHandler FileAnalyzed;

        private void OnFileAnalyzed(IEnumerable<ErrorInfo> messages)
        {
            // Copying the delegate first keeps an unsubscribe on another thread from making it
            // null between the check and the call.
            var tmp = FileAnalyzed;
            if (tmp != null)
                tmp(this, new FileAnalyzedEventArgs(messages));
        }

        public event ProjectOpenedHandler ProjectOpened;

        private void OnProjectOpened()
        {
            var tmp = ProjectOpened;
            if (tmp != null)
                tmp(this, new EventArgs());
        }

        /// <summary>
        /// Status moves one way from NotStarted through Starting and Running to Finished; Running
        /// is set only once the analyzer has signalled and the proxy exists.
        /// </summary>
        private enum Status
        {
            NotStarted,
            Starting,
            Running,
            Finished
        }
    }

    internal class FileAnalyzedEventArgs : EventArgs
    {
        private readonly IEnumerable<ErrorInfo> _messages;

        public IEnumerable<ErrorInfo> Messages { get { return _messages; } }

        public FileAnalyzedEventArgs(IEnumerable<ErrorInfo> messages)
        {
            _messages = messages;
        }
    }
}
