/*
 * Runs the analyzer as a WCF service on a local named pipe. RunAnalyzerService resets the shared
 * static state, opens the host, signals a named event, then polls until the analysis ends. A
 * client's StartAnalysis call starts a thread that runs RunAnalysis, and progress goes back
 * through the client's callback channel. The static fields are the only link between the polling
 * thread and the analysis thread, so RunAnalyzerService must set them before any StartAnalysis
 * call arrives. A stop request is turned into cancellation of the running analyzer's token.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using BelraVex.ObmeRix.Analyzer.Core;

namespace BelraVex.ObmeRix.Analyzer.Integration
{
    static class AnalyzerServiceHostManager
    {
        private static AnalyzerOptions _analyzerOptions;

        private static ApplicationSettings _settings;
        private static string _targetPath;
        /// <summary>
        /// Set only by RunAnalysis's finally block; it ends the polling loop.
        /// </summary>
        private static volatile bool _analysisComplete;
        private static volatile bool _analysisFailed;
        private static IAnalyzerContractCallback _callback;
        /// <summary>
        /// Null until RunAnalysis creates the analyzer; the polling loop cancels through it.
        /// </summary>
        private static CancellationTokenSource _analyzerTokenSource;
        public static ExitCodes RunAnalyzerService(string channelName, ApplicationSettings settings, string targetPath, string targetConfiguration, string targetPlatform, bool displayBenchmarks)
        {
            _analyzerOptions = new AnalyzerOptions(targetConfiguration, targetPlatform, displayBenchmarks);

            _callback = null;
            _analyzerTokenSource = null;
            _settings = settings;
            _targetPath = targetPath;
            _analysisComplete = false;
            _analysisFailed = false;
            using (var serviceHost = new ServiceHost(typeof(AnalyzerService), new Uri("net.pipe://localhost/" + channelName)))
            {
                var nBinding = new NetNamedPipeBinding();
                // 1024 * 1024 * 500 = 524,288,000 bytes is the largest message the pipe will
                // accept.
                nBinding.MaxReceivedMessageSize = 1024 * 1024 * 500;
                // Long send and receive timeouts keep long analyses from timing out the channel.
                nBinding.ReceiveTimeout = new TimeSpan(24, 0, 0);
                nBinding.SendTimeout = new TimeSpan(24, 0, 0);

                serviceHost.Faulted += Host_Faulted;
                serviceHost.AddServiceEndpoint(typeof(IAnalyzerContract), nBinding, "ObmeRixAnalyzer");
                serviceHost.Open();

                // The event is named after the channel and set only after Open returns, so a
                // process waiting on that name knows the endpoint can take calls.
                var waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset, channelName + "_event");
                waitHandle.Set();
                // wait until the analysis is complete, since we are running as a background thread
                while (!_analysisComplete)
                {
                    // The token is cancelled at most once; a stop that arrives before RunAnalysis
                    // sets the token source takes effect on a later pass.
                    if (AnalyzerService.StopRequested)
                        if (_analyzerTokenSource != null && !_analyzerTokenSource.IsCancellationRequested)
                            _analyzerTokenSource.Cancel();

                    // With one-second polling, completion and stop requests are noticed up to
                    // about a second late.
                    Thread.Sleep(1000);
                }

                waitHandle.Dispose();
                // The client hears that the analysis finished only if RunAnalysis ran and stored
                // its callback.
                if (_callback != null) _callback.AnalysisFinished();
                serviceHost.Close();
            }
            // An analysis that threw ends the run with the exit code of an internal error.
            return _analysisFailed ? ExitCodes.GeneralExeption : ExitCodes.Success;
        }

        static void Host_Faulted(object sender, EventArgs e)
        {
            EVBENORLogger.LogError(AnalyzerResources.ErrorMessageHostFaulted);
        }

        public static void RunAnalysis(IDictionary<string, IEnumerable<string>> projectToFilesMap, IAnalyzerContractCallback callback, bool obfuscateResults)
        {
            try
            {
                _callback = callback;
                using (var analyzer = new DotNetAnalyzer(_settings, _analyzerOptions, false, obfuscateResults))
                {

                    // Exposing the analyzer's token source lets the polling loop cancel this run.
                    _analyzerTokenSource = analyzer.CancellationTokenSource;

                    analyzer.ProjectOpened += (sender, e) => _callback.SingleProjectParsed();
                    analyzer.Starting += (sender, e) => _callback.AnalysisStarting(e.SourceFileCount);
                    analyzer.UnitExecuted += (sender, e) => {
                        // Missing results become an empty list and missing paths an empty string,
                        // so the callback always gets non-null values.
                        _callback.FileAnalyzed(e.AnalysisUnit.AnalysisResults?.ListErrorInfo ?? new List<CommonTypes.ErrorInfo>(),
                            e.AnalysisUnit.CurrentDocument.FilePath ?? string.Empty, e.AnalysisUnit.CurrentProject.FilePath ?? string.Empty);
                    };
                    analyzer.Analyze(projectToFilesMap, _targetPath);
                }
            }
            catch (Exception ex)
            {
                EVBENORLogger.LogError(ex);
                _analysisFailed = true;
            }
            finally
            {
                // Completion is set even after an exception, so the host loop always exits once
                // RunAnalysis returns.
                _analysisComplete = true;
            }
        }
    }

    /// <summary>
    /// A single service instance handles every call.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    class AnalyzerService : IAnalyzerContract
    {
        /// <summary>
        /// Static and volatile because the polling thread in AnalyzerServiceHostManager reads it
        /// while WCF threads write it.
        /// </summary>
        private static volatile bool _stopFlag = false;

        public void Stop()
        {
            _stopFlag = true;
        }

        public void StartAnalysis(IDictionary<string, IEnumerable<string>> projectToFilesMap, bool obfuscateResults)
        {
            // The callback channel is read here, on the calling thread, because
            // OperationContext.Current is bound to that thread and is not available on the new
            // one.
            var callback = OperationContext.Current.GetCallbackChannel<IAnalyzerContractCallback>();
            // Clearing the flag keeps an earlier Stop from cancelling this new run.
            _stopFlag = false;
            var analysisThreadStart = new ThreadStart(() => AnalyzerServiceHostManager.RunAnalysis(projectToFilesMap, callback, obfuscateResults));
            var analysisThread = new Thread(analysisThreadStart) { Name = "Analyzer Thread" };
            // The call returns at once; completion is reported later through the callback.
            analysisThread.Start();
        }

        public static bool StopRequested{ get { return _stopFlag;}}
    }
}
