using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Xml.Serialization;
using System.IO;
using System.ServiceModel;
using System.Security.Policy;
using System.Data;
using System.Runtime.InteropServices;
using System.Threading;
using BelraVex.ObmeRix.CommonTypes;
using CommandLine;
using CommandLine.Text;

namespace BelraVex.ObmeRix.CLMonitoring.Server
{
    /// <summary>
    /// Holds both the server and the client side; all state is static, and Main picks exactly one
    /// role per run.
    /// </summary>
    static class CLMonitoringServer
    {
        #region Internal Stuff

        /// <summary>
        /// P/Invoke declarations used by LaunchMonitoringServer to start a detached copy of this
        /// executable through kernel32 CreateProcess.
        /// </summary>
        internal static class NativeMethods
        {
            /// <summary>
            /// Sequential layout keeps the fields in the order the Win32 structure expects; nLength
            /// must hold the marshalled size of the struct.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            internal struct SECURITY_ATTRIBUTES
            {
                public int nLength;
                public IntPtr lpSecurityDescriptor;
                public int bInheritHandle;
            }

            [StructLayout(LayoutKind.Sequential)]
            internal struct PROCESS_INFORMATION
            {
                public IntPtr hProcess;
                public IntPtr hThread;
                public int dwProcessId;
                public int dwThreadId;
            }

            /// <summary>
            /// The Unicode charset matches the CreateProcess import below, so the string fields
            /// marshal as wide strings.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            internal struct STARTUPINFO
            {
                public Int32 cb;
                public string lpReserved;
                public string lpDesktop;
                public string lpTitle;
                public Int32 dwX;
                public Int32 dwY;
                public Int32 dwXSize;
                public Int32 dwYSize;
                public Int32 dwXCountChars;
                public Int32 dwYCountChars;
                public Int32 dwFillAttribute;
                public Int32 dwFlags;
                public Int16 wShowWindow;
                public Int16 cbReserved2;
                public IntPtr lpReserved2;
                public IntPtr hStdInput;
                public IntPtr hStdOutput;
                public IntPtr hStdError;
            }

            /// <summary>
            /// SetLastError lets a caller read the Win32 error through Marshal.GetLastWin32Error
            /// after a false return.
            /// </summary>
            [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
            internal static extern bool
            CreateProcess(string lpApplicationName, string lpCommandLine, ref SECURITY_ATTRIBUTES lpProcessAttributes, ref SECURITY_ATTRIBUTES lpThreadAttributes,
            bool bInheritHandles, uint dwCreationFlags, IntPtr lpEnvironment, string lpCurrentDirectory, [In] ref STARTUPINFO lpStartupInfo, out PROCESS_INFORMATION lpProcessInformation);
        }

        /// <summary>
        /// Verb definitions for CommandLine parsing; all four verbs share the mutually exclusive
        /// set "main", so a second verb in one command is a parse error.
        /// </summary>
        private sealed class CLMonitoringCmdArgs
        {
            #region CommandLine.NET arguments

            /// <summary>
            /// Filled by the parser with the state of the last parse, which GetUsage reads to add
            /// an error section to the help text.
            /// </summary>
            [ParserState]
            public IParserState LastParserState { get; set; }

            [VerbOption("trace", HelpText = "Perform monitoring with tracing", MutuallyExclusiveSet = "main")]
            public bool Trace { get; set; }

            [VerbOption("monitor", HelpText = "Launch background monitoring process and return", MutuallyExclusiveSet = "main")]
            public bool Monitor { get; set; }

            [VerbOption("preprocess", HelpText = "Run preprocessing only after build", MutuallyExclusiveSet = "main")]
            public bool Preprocess { get; set; }

            /// <summary>
            /// Unlike the other verbs, analyze carries sub-options, so the handler in Main receives
            /// an AnalyzeSubArgs instance for it.
            /// </summary>
            [VerbOption("analyze", HelpText = "Run analysis after build (Type the command name to display help for sub-arguments).", MutuallyExclusiveSet = "main")]
            public AnalyzeSubArgs Analyze { get; set; }

            /// <summary>
            /// Options of the analyze verb; -l is required, so analyze without it fails to parse.
            /// </summary>
            internal class AnalyzeSubArgs
            {
                [Option('l', "log", Required = true, HelpText = "Path to output log file to be written")]
                public string LogFilePath { get; set; }

                [Option('u', "useSuppressFile", HelpText = "Path to suppress file to use")]
                public string UseSuppressFile { get; set; }

                /// <summary>
                /// Only takes effect together with -u: Main ignores this flag when UseSuppressFile
                /// is blank.
                /// </summary>
                [Option('s', "suppressAllNew", HelpText = "Append all new messages to suppress base (if specified by 'u')")]
                public bool SuppressAllNew { get; set; }

            }

            /// <summary>
            /// Must stay equal to the VerbOption names above, because the switch in Main compares
            /// the parsed verb name against these constants.
            /// </summary>
            internal static class VerbArgNames
            {
                public const string Trace = "trace";
                public const string Monitor = "monitor";
                public const string Preprocess = "preprocess";
                public const string Analyze = "analyze";
            }

            /// <summary>
            /// Builds help text for the requested verb and, when the last parse had errors, appends
            /// them rendered with an indent of 2 under an ERROR(S) heading.
            /// </summary>
            [HelpVerbOption("help")]
            public string GetUsage(string verb)
            {
                var help = HelpText.AutoBuild(this, verb);
                help.AddPreOptionsLine("Usage: Command <arguments>");

                if (LastParserState != null && LastParserState.Errors.Any())
                {
                    string errorMessages = help.RenderParsingErrorsText(this, 2);
                    if (!string.IsNullOrEmpty(errorMessages))
                    {
                        help.AddPreOptionsLine("" + Environment.NewLine + "ERROR(S):");
                        help.AddPreOptionsLine(errorMessages);
                    }
                }

                return help;
            }

            #endregion CommandLine.NET arguments
        }

        /// <summary>
        /// Tracks one worker thread analysing one file: the worker appends the analyzer's stdout
        /// and stderr lines to OutputStream, and the dispatch loop in RunObmeRixAnalysis reads
        /// Output only after IsAlive turns false.
        /// </summary>
        private class ProcessingThreadTask
        {
            private readonly Thread _thread;
            private readonly CLMonitoringProjectItem _preprocessedItem;
            /// <summary>
            /// Stdout and stderr events can arrive on different threads, so appends lock this
            /// builder; 2500 is only its initial capacity.
            /// </summary>
            private StringBuilder OutputStream = new StringBuilder(2500);

            /// <summary>
            /// Total file count and this file's 1-based position, used to print progress such as
            /// (3/40).
            /// </summary>
            public readonly int NumberOfFiles;
            public readonly int CurrentFileNumber;
            public readonly bool PreprocessingOnly;

            public string Output
            {
                get { return OutputStream.ToString(); }
            }

            public bool IsAlive
            {
                get { return _thread.IsAlive; }
            }

            public CLMonitoringProjectItem PreprocessedItem
            {
                get
                {
                    return _preprocessedItem;
                }
            }

            public ProcessingThreadTask(Thread thread, CLMonitoringProjectItem item, int numberOfFiles, int currentFileNumber, bool preprocessingOnly)
            {
                _thread = thread;
                _preprocessedItem = item;
                NumberOfFiles = numberOfFiles;
                CurrentFileNumber = currentFileNumber;
                PreprocessingOnly = preprocessingOnly;
            }

            /// <summary>
            /// Handler for both OutputDataReceived and ErrorDataReceived; blank lines and the null
            /// Data sent when a stream closes are skipped, and exceptions are printed instead of
            /// escaping on the event thread.
            /// </summary>
            internal void ProcessStdStreams(Object sendingProcess, DataReceivedEventArgs outLine)
            {
                try
                {
                    if (!String.IsNullOrWhiteSpace(outLine.Data))
                    {
                        lock (OutputStream)
                            OutputStream.AppendLine(outLine.Data);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Exit codes returned by Main; success is 0, which is not a member.
        /// </summary>
        private enum ErrorLevels
        {
            GeneralException = 1,
            GeneralPipeConnectionError = 2,
            ServerAlreadyRunning = 3,
            ServerIsNotRunning = 4,
            ConnectionFault = 5,
            IncorrectCMDArgument = 6,
            NoAccessRights = 7
        }

        #endregion

        /// <summary>
        /// Created by InitializeLogging at the start of Main, passed to ClMonitoring, and used by
        /// the catch blocks in Main.
        /// </summary>
        private static TraceSource Logger;

        /// <summary>
        /// Polled by FinishMonitoringAndAnalyze every 100 ms; volatile so each poll sees a write
        /// made on another thread, such as the channel Faulted handler setting ConnectionFaulted.
        /// </summary>
        public static volatile bool ConnectionFaulted = false;
        public static volatile bool MonitoringIsComplete = false;
        /// <summary>
        /// Client-side results: FinishMonitoringAndAnalyze reads this list and
        /// PrecompiledHeaderIncludes once MonitoringIsComplete is set, and stops early with exit
        /// code 0 when the list is empty.
        /// </summary>
        public static List<PreprocessedFileInfo> PreprocessingList = new List<PreprocessedFileInfo>();

        /// <summary>
        /// Read by CompilerMonitor_MonitoringCompleted on the server side; while it is null,
        /// completed monitoring results are not sent anywhere.
        /// </summary>
        public static ICLMonitoringContractCallback callback = null;
        public static ClMonitoring CompilerMonitor = null;
        public static Dictionary<string, List<string>> PrecompiledHeaderIncludes = new Dictionary<string, List<string>>();
        /// <summary>
        /// Set by Main from the analyze options before FinishMonitoringAndAnalyze runs;
        /// SuppressFilePath and SupperssAllNewMessages keep their defaults unless -u is given.
        /// </summary>
        public static string OutputLogFilePath = default(string);
        public static string SuppressFilePath = default(string);
        public static bool SupperssAllNewMessages = false;

        private static ApplicationSettings Settings = null;
        /// <summary>
        /// Stays null unless SuppressFilePath names an existing file; ProcessAnalyzerOutput and
        /// PublishAnalysisResults skip all suppression work while it is null.
        /// </summary>
        private static EVBENORMessageBase SuppressionBase = default(EVBENORMessageBase); //here we will take base with previous messages if possible

        /// <summary>
        /// No arguments runs the server; otherwise one verb is parsed and its handler sets
        /// exitCode. Exceptions escaping any role are turned into exit codes, with
        /// EndpointNotFoundException meaning the client found no server on the pipe.
        /// </summary>
        static int Main(string[] args)
        {
            // Runs first because the catch blocks below write through Logger.
            InitializeLogging();

            try
            {
                if (args.Length == 0)
                {
                    // This branch is also how the detached child from LaunchMonitoringServer
                    // starts, since that child is created with an empty command line.
                    return PerformMonitoring();
                }
                else
                {
                    var parser = new CommandLine.Parser(parsingSettings =>
                    {
                        parsingSettings.HelpWriter = Console.Error;
                        parsingSettings.CaseSensitive = true;
                        // Unknown arguments are ignored instead of failing the parse, while
                        // MutuallyExclusive turns two verbs from set "main" into an error.
                        parsingSettings.IgnoreUnknownArguments = true;
                        parsingSettings.MutuallyExclusive = true;
                    });

                    int exitCode = 0;

                    // Strict parsing calls the first lambda with the verb name and its options
                    // object on success, and the second on failure, which ends the process at once
                    // with IncorrectCMDArgument (6).
                    parser.ParseArgumentsStrict(args, new CLMonitoringCmdArgs(),
                        (argName, argInstance) =>
                        {
                            switch (argName)
                            {
                                case CLMonitoringCmdArgs.VerbArgNames.Trace:
                                    // Same server role as the no-argument case, but with
                                    // keepTraceFiles set, which changes the flag passed to
                                    // ClMonitoring.
                                    exitCode = PerformMonitoring(keepTraceFiles: true);
                                    break;

                                case CLMonitoringCmdArgs.VerbArgNames.Monitor:
                                    // Returns as soon as the detached server process is created;
                                    // it does not wait for monitoring.
                                    exitCode = LaunchMonitoringServer();
                                    break;

                                case CLMonitoringCmdArgs.VerbArgNames.Preprocess:
                                    exitCode = FinishMonitoringAndAnalyze(preprocessOnly: true);
                                    break;

                                case CLMonitoringCmdArgs.VerbArgNames.Analyze:
                                    // The analyze options arrive typed as object; a failed cast is
                                    // reported as IncorrectCMDArgument (6).
                                    var subargs = argInstance as CLMonitoringCmdArgs.AnalyzeSubArgs;
                                    if (subargs != null)
                                    {
                                        OutputLogFilePath = subargs.LogFilePath;
                                        if (!String.IsNullOrWhiteSpace(subargs.UseSuppressFile))
                                        {
                                            SuppressFilePath = subargs.UseSuppressFile; //Suppressions
                                            SupperssAllNewMessages = subargs.SuppressAllNew;
                                        }

                                        exitCode = FinishMonitoringAndAnalyze();
                                    }
                                    else
                                    {
                                        exitCode = (int)ErrorLevels.IncorrectCMDArgument;
                                    }
                                    break;
                            }
                        },
                        () =>
                        {
                            Environment.Exit((int)ErrorLevels.IncorrectCMDArgument);
                        }
                    );

                    return exitCode;
                }
            }
            catch (EndpointNotFoundException)
            {
                Console.WriteLine("Active CLMonitoring server was not found.");
                return (int)ErrorLevels.ServerIsNotRunning;
            }
            catch (UnauthorizedAccessException ex)
            {
                Logger.TraceEvent(TraceEventType.Error, 0, ex.Message);
                return (int)ErrorLevels.NoAccessRights;
            }
            catch (Exception ex)
            {
                Logger.TraceEvent(TraceEventType.Error, 0, ex.ToString());
                return (int)ErrorLevels.GeneralException;
            }
        }

        /// <summary>
        /// Initializes the logging with output to console and EventLog
        /// </summary>
        private static void InitializeLogging()
        {
            // A failure here only leaves out a listener; the program continues with whichever
            // listeners were already added.
            try
            {
                // AutoFlush flushes listeners after each write, so trace output is not held in
                // buffers if the process ends abruptly.
                Trace.AutoFlush = true;

                Logger = new TraceSource("EVBENOR-Studio CLMonitoring");
                // Verbose lets every event type through to the listeners.
                Logger.Switch.Level = SourceLevels.Verbose;

                Logger.Listeners.Add(new ConsoleTraceListener());

                string appName = "EVBENOR-Studio CL Monitoring";
                // Creating an event source needs administrative rights; once it exists, later
                // unelevated runs can write to it, which is what the SecurityException message
                // below refers to.
                if (!EventLog.SourceExists(appName))
                {
                    EventLog.CreateEventSource(appName, "Application");
                }

                EventLog log = new EventLog();
                log.Source = appName;
                Logger.Listeners.Add(new EventLogTraceListener(log));
            }
            catch (System.Security.SecurityException)
            {
                Console.WriteLine("Unable to create an event source, error logging to system events will be disabled. To enable event logging, please run this application under elevated privileges at least once.");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Starts CLMonitoring Server when invoked from command line
        /// </summary>
        private static int LaunchMonitoringServer()
        {
            // Information about the newly created process and its primary thread
            // is returned in a PROCESS_INFORMATION structure

            bool retValue;

            // Use this to get the name of the current process/Needed when CreateProcess API is called
            string exeName = System.Reflection.Assembly.GetEntryAssembly().Location;

            // Holds command line arguments if any
            string commandLineArgument = string.Empty;

            // Process information is placed in this structure
            NativeMethods.PROCESS_INFORMATION pInfo = new NativeMethods.PROCESS_INFORMATION();

            // Zero-initialised structures; each nLength is set to its marshalled struct size, and
            // the zero security descriptor pointer requests default security.
            NativeMethods.STARTUPINFO sInfo = new NativeMethods.STARTUPINFO();
            NativeMethods.SECURITY_ATTRIBUTES pSec = new NativeMethods.SECURITY_ATTRIBUTES();
            NativeMethods.SECURITY_ATTRIBUTES tSec = new NativeMethods.SECURITY_ATTRIBUTES();
            pSec.nLength = Marshal.SizeOf(pSec);
            tSec.nLength = Marshal.SizeOf(tSec);

            // DETACHED_PROCESS gives the child no console, so it does not share this command's
            // console and keeps running after this process exits.
            const uint DETACHED_PROCESS = 0x00000008;

            // A null environment and current directory make the child inherit this process's
            // environment and working directory; no handles are inherited.
            retValue = NativeMethods.CreateProcess(exeName, commandLineArgument, ref pSec, ref tSec, false, DETACHED_PROCESS,
            IntPtr.Zero, null, ref sInfo, out pInfo);

            // The Win32 error code is not read; the caller only sees GeneralException (1).
            if (!retValue)
            {
                return (int)ErrorLevels.GeneralException;
            }

            return 0;
        }

        /// <summary>
        ///  Creates new named pipe and starts monitoring
        /// </summary>
        private static int PerformMonitoring(bool keepTraceFiles = false)
        {
            //create command line host
            using (System.ServiceModel.ServiceHost host_CLMonitoring = new System.ServiceModel.ServiceHost(typeof(CLMonitoringContract), new Uri("net.pipe://localhost/")))
            {
                // The mutex is requested as initially owned; if it already existed, another server
                // holds it, so this run returns ServerAlreadyRunning (3) before the host is
                // opened.
                bool instanceCountIsOk = false;
                Mutex namedMutex = new Mutex(true, "CLMonitoringServerInstance", out instanceCountIsOk);
                if (!instanceCountIsOk)
                {
                    Console.WriteLine("CLMonitoring server was already started.");
                    return (int)ErrorLevels.ServerAlreadyRunning;
                }

                // 500 * 1024 * 1024 = 524,288,000 bytes, so large packages of file information fit
                // in one message, and the 24-hour timeouts keep the pipe usable through long
                // builds.
                NetNamedPipeBinding pipeBinding = new NetNamedPipeBinding();
                pipeBinding.MaxReceivedMessageSize = 500 * 1024 * 1024;
                pipeBinding.ReceiveTimeout = new TimeSpan(24, 0, 0);
                pipeBinding.SendTimeout = new TimeSpan(24, 0, 0);

                host_CLMonitoring.Faulted += new EventHandler(host_Faulted);

                host_CLMonitoring.AddServiceEndpoint(typeof(ICLMonitoringContract), pipeBinding, "PipeCLMonitoring");
                host_CLMonitoring.Open();

                CompilerMonitor = new ClMonitoring(Logger, !keepTraceFiles);
                // The completion handler is attached before StartMonitoring so a completion raised
                // during the run is not missed.
                CompilerMonitor.MonitoringCompleted += new ClMonitoring.MonitoringCompletedEventHandler(CompilerMonitor_MonitoringCompleted);
                CompilerMonitor.StartMonitoring();
                // Polls every 100 ms on the main thread until ClMonitoring stops, which is what
                // keeps the host open and the mutex held.
                while (CompilerMonitor.isMonitoring)
                {
                    Thread.Sleep(100);
                }

                // Released on the same thread that acquired it, as a Mutex requires.
                namedMutex.ReleaseMutex();

                host_CLMonitoring.Close();
            }

            return 0;
        }

        /// <summary>
        ///  Host state changed
        /// </summary>
        static void host_Faulted(object sender, EventArgs e)
        {
            // Only reports the fault; the polling loop in PerformMonitoring keeps running
            // regardless.
            Console.WriteLine("CLMonitoring ServiceHost faulted.");
        }

        /// <summary>
        ///  Waits until monitoring is completed and sends the collected file list to the client through the callback.
        /// </summary>
        static void CompilerMonitor_MonitoringCompleted(object sender, MonitoringCompletedEventArgs e)
        {
            // Sends e.PreprocessingList to the client in packages of 1000 items, attaching the
            // precompiled header map only to the final package. For 2500 items, indices 0-999 and
            // 1000-1999 go out with isLast false, then 2000-2499 with isLast true.
            if (callback != null)
            {
                List<PreprocessedFileInfo> monitoringList = e.PreprocessingList;
                const int ITEMS_IN_PACKAGE = 1000; //How many items must be in one message packet
                int currentPackNumber = 0;
                //make sure that header info is always delivered with last message
                List<PreprocessedFileInfo> currentItems = null;
                bool isLast = false;
                while (!isLast)
                {
                    // Start index of the current package; because the test below is strict, a
                    // remainder of exactly 1000 is sent as the last package, so 1000 items form a
                    // single final package and an empty list still sends one empty final package
                    // with the header map.
                    int cuurentIndex = (currentPackNumber) * ITEMS_IN_PACKAGE;
                    if (monitoringList.Count > cuurentIndex + ITEMS_IN_PACKAGE)
                        currentItems = monitoringList.GetRange(cuurentIndex, ITEMS_IN_PACKAGE);
                    else
                    {
                        isLast = true;
                        currentItems = monitoringList.GetRange(cuurentIndex, monitoringList.Count - cuurentIndex);
                    }

                    // The client sees the header map only with isLast true, so it arrives together
                    // with the end of the list.
                    Dictionary<string, List<string>> headerFilPaths = isLast ? e.PrecompiledHeaderIncludes : null;
                    callback.MonitoringComplete(currentItems, headerFilPaths, isLast);
                    currentPackNumber++;
                    currentItems = null;
                    // The sent package is dropped and a collection forced before the next GetRange
                    // copy is made.
                    GC.Collect();
                }
            }
        }

        /// <summary>
        /// Performs analysis when monitoring is complete. Creates project and starts analysis on complete list of files
        /// </summary>
        /// <returns>Error level</returns>
        private static int FinishMonitoringAndAnalyze(bool preprocessOnly = false)
        {

            // The suppression base is loaded before connecting, and only when the file exists; a
            // missing file is reported and analysis continues without suppression.
            if (!String.IsNullOrWhiteSpace(SuppressFilePath))//If we have specified something for suppression base
            {
                if (File.Exists(SuppressFilePath))
                    {
                    SuppressionBase = new EVBENORMessageBase();
                    SuppressionBase.LoadProjectIntoBase(SuppressFilePath);
                    }
                else
                    Console.WriteLine("Specified suppression file was not found: " + SuppressFilePath);
            }

            // This local object is the duplex callback handed to the channel factory; it is
            // separate from the static field of the same name.
            CLMonitoringContractCallback callback = new CLMonitoringContractCallback();

                    // The receive limit matches the server's 500 MiB so a full MonitoringComplete
                    // package is accepted.
                    NetNamedPipeBinding pipeBinding = new NetNamedPipeBinding();
                    pipeBinding.MaxReceivedMessageSize = 500 * 1024 * 1024;
            DuplexChannelFactory<ICLMonitoringContract> myChannelFactory =
                new DuplexChannelFactory<ICLMonitoringContract>(
                    callback, pipeBinding,
                    new EndpointAddress("net.pipe://localhost/PipeCLMonitoring")
                );

            // Creating the channel does not connect; the first call opens the pipe and, with no
            // server listening, throws EndpointNotFoundException up to Main.
            ICLMonitoringContract wcfClient = myChannelFactory.CreateChannel();
            ((IContextChannel)wcfClient).OperationTimeout = new TimeSpan(24, 0, 0);
            ((IContextChannel)wcfClient).Faulted += new EventHandler(CLMonitoringServer_Faulted);

            // Asks the server to stop; the results come back later through the callback, so this
            // thread then polls the static flags.
            wcfClient.StopMonitoring();

            while (!MonitoringIsComplete && !ConnectionFaulted)
            {
                Thread.Sleep(100);
            }

            // A fault after completion is ignored, so results already received are still analysed.
            if (ConnectionFaulted && !MonitoringIsComplete)
            {
                string convertErrorMessage = "Connection to monitoring server was lost.";
                Console.WriteLine(convertErrorMessage);
                return (int)ErrorLevels.ConnectionFault;
            }

            // An empty list means no compiler invocations were recorded; this returns 0 and writes
            // no log.
            if (PreprocessingList.Count == 0)
            {
                Console.WriteLine("No compiler invocations were detected.");
                return 0;
            }

            Console.WriteLine("Starting EVBENOR-Studio analysis on " + PreprocessingList.Count + " files ...");
            RunObmeRixAnalysis(OutputLogFilePath, PreprocessingList, PrecompiledHeaderIncludes, preprocessOnly);

            return 0;
        }

        /// <summary>
        /// Connection state changed
        /// </summary>
        static void CLMonitoringServer_Faulted(object sender, EventArgs e)
        {
            ConnectionFaulted = true;
        }

        /// <summary>
        /// Runs EVBENOR-Studio analysis for all files in preprocessed file list and writes result to xml-file (if specified)
        /// </summary>
        private static void RunObmeRixAnalysis(string logFilePath, List<PreprocessedFileInfo> preprocessedFiles, Dictionary<string, List<string>> precompiledHeaderIncludeDirs, bool preprocessingOnly)
        {
            // Loaded here before any worker starts, because the workers and output processing all
            // read the static Settings.
            LoadEVBENORSettings();
            // ThreadCount caps how many worker threads, each running one analyzer process, are
            // alive at once.
            int maxThreadCount = Settings.ThreadCount;
            int indexInDTE = 0;

            DataTable errors_Table = new DataTable();
            DataTable solutionPath_Table = new DataTable();
            // The clone copies only the column layout, so suppressed rows can be written as a log
            // in the same format.
            DataTableUtils.CreateEVBENORDataTable(errors_Table, solutionPath_Table, errors_Table.DefaultView);
            DataTable suppressedErrors_Table = errors_Table.Clone(); //We use the same table columns structure for analysissupression

            List<ProcessingThreadTask> worksInProcess = new List<ProcessingThreadTask>();

            // Each pass harvests finished workers, sleeps 100 ms, then starts new workers until
            // the cap is reached or the next file is busy; the loop ends once every file has been
            // started and every worker harvested.
            while (indexInDTE < preprocessedFiles.Count || worksInProcess.Count > 0)
            {
                // Collect the output of finished threads
                for (int threadIndex = worksInProcess.Count; threadIndex > 0; threadIndex--)
                {
                    if (!worksInProcess[threadIndex - 1].IsAlive)//as process has exited, process unhandled errors
                    {
                        ProcessAnalyzerOutput(worksInProcess[threadIndex - 1], ref errors_Table, ref suppressedErrors_Table);
                        worksInProcess.RemoveAt(threadIndex - 1);
                    }
                }
                Thread.Sleep(100);

                // Files start strictly in list order, since indexInDTE advances only when a worker
                // is started for that file.
                for (; worksInProcess.Count < maxThreadCount && indexInDTE < preprocessedFiles.Count; indexInDTE++)
                {
                    PreprocessedFileInfo currentListItem = preprocessedFiles[indexInDTE];
                    FileInfo curFileInfo = new FileInfo(currentListItem.PreprocessedFileName);

                    // Two entries can name the same preprocessed file, compared by full path
                    // ignoring case; if the next file is in use, the break exits without advancing
                    // indexInDTE, so dispatch waits for a later pass instead of skipping ahead.
                    bool isBuisy = false;
                    foreach (var work in worksInProcess)
                    {
                        FileInfo fileInfo = new FileInfo(work.PreprocessedItem.PreprocessedFilename);

                        if (fileInfo.FullName.Equals(curFileInfo.FullName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            isBuisy = true;
                            break;
                        }
                    }

                    if (isBuisy)
                        break;

                    // to process the current file
                    Thread processThread = new Thread(new ParameterizedThreadStart(RunAnalysisOnFile));
                    processThread.Name = "EVBENOR-Studio Analyzer Instance";
                    // indexInDTE + 1 is the 1-based progress number, so the third of 40 files
                    // prints (3/40).
                    ProcessingThreadTask processingWork = new ProcessingThreadTask(processThread, new CLMonitoringProjectItem(currentListItem, precompiledHeaderIncludeDirs), preprocessedFiles.Count, indexInDTE + 1, preprocessingOnly);
                    // Wrapped in an object array because RunAnalysisOnFile unpacks its task from
                    // arg[0].
                    processThread.Start(new object[] { processingWork });
                    worksInProcess.Add(processingWork);
                }
            }

            // In preprocess mode no analyzer runs, so no log is written.
            if (!preprocessingOnly)
                PublishAnalysisResults(logFilePath, errors_Table, suppressedErrors_Table, solutionPath_Table);
        }

        /// <summary>
        /// Deletes any old log first, so a run with no new messages leaves no stale file, then
        /// writes the errors log only when it has rows, writes suppressed messages to a sibling
        /// file, and with -s adds all new messages to the suppression base.
        /// </summary>
        private static void PublishAnalysisResults(string logFilePath, DataTable errors_Table, DataTable suppressedErrorsTable, DataTable solutionPathTable)
        {
            // One metadata row is shared by both datasets; the empty SolutionPath keeps later path
            // lookups from reading null.
            DataRow solutionPath_PVSdataTable = solutionPathTable.NewRow();
            solutionPath_PVSdataTable["SolutionPath"] = string.Empty; // to avoid null reference exception in case 
            //the path requesting (for example, in CLMonitoring all messages points to original cpp)
            solutionPath_PVSdataTable["SolutionVersion"] = Resources.LogVersionIndependent;
            solutionPath_PVSdataTable["PlogVersion"] = 3u;
            solutionPath_PVSdataTable["ModificationDate"] = DateTime.UtcNow;
            solutionPathTable.Rows.Add(solutionPath_PVSdataTable);
            DataSet var_errorsDataSet = new DataSet();
            var_errorsDataSet.Tables.Add(solutionPathTable);
            var_errorsDataSet.Tables.Add(errors_Table);

            DataSet suppressedErrorsDataSet = new DataSet();
            // A DataTable can belong to only one DataSet, so the suppressed log gets a copy of the
            // metadata table.
            suppressedErrorsDataSet.Tables.Add(solutionPathTable.Copy());
            suppressedErrorsDataSet.Tables.Add(suppressedErrorsTable);

            if (File.Exists(logFilePath))
            {
                File.Delete(logFilePath);
            }

            if (errors_Table.Rows.Count > 0)
            {
                var_errorsDataSet.WriteXml(logFilePath, XmlWriteMode.WriteSchema);
            }
            else
            {
                Console.WriteLine("EVBENOR-Studio has not generated any new messages.");
            }

            if (suppressedErrorsTable.Rows.Count > 0) //write suppressed only to another log - could be useful for analyzing
            {
                // Builds the sibling file name: C:\logs\run.plog gives
                // C:\logs\run_SuppressedMessagesOnly.plog, and a bare run.plog gives
                // run_SuppressedMessagesOnly.plog.
                suppressedErrorsDataSet.WriteXml((string.IsNullOrEmpty(Path.GetDirectoryName(logFilePath)) ?
                    string.Empty : Path.GetDirectoryName(logFilePath) + Path.DirectorySeparatorChar) +
                    Path.GetFileNameWithoutExtension(logFilePath) + "_SuppressedMessagesOnly" + Path.GetExtension(logFilePath),
                    XmlWriteMode.WriteSchema);
            }

            List<ErrorInfo> messages = new List<ErrorInfo>();
            foreach (DataRow row in errors_Table.Rows)
            {
                ErrorInfo messageInfo = DataTableUtils.ConvertDataRowtoErrorInfo(row);
                messageInfo.FileName = Settings.TransformPathToAbsolute(messageInfo.FileName);
                messages.Add(messageInfo);
            }

            // Each new message whose file path can be fully restored to absolute is added under
            // SuppressFilePath; others are reported and left out, then all projects in the base
            // are saved so later runs suppress these messages.
            if (SupperssAllNewMessages && SuppressionBase != null)
            {
                foreach (DataRow row in errors_Table.Rows)
                {
                    ErrorInfo messageInfo = DataTableUtils.ConvertDataRowtoErrorInfo(row);

                    bool pathIsFullyResotored = false;
                    messageInfo.FileName = Settings.TransformPathToAbsolute(messageInfo.FileName, out pathIsFullyResotored);
                    if (!pathIsFullyResotored)
                    {
                        Console.WriteLine("Failed to restore full path: " + messageInfo.FileName);
                    }
                    else if (!SuppressionBase.AddMessage(SuppressFilePath, messageInfo))
                    {
                        Console.WriteLine("Failed to add message to suppression base: " + messageInfo);
                    }
                }
                SuppressionBase.SaveAllProjects();
            }
        }

        /// <summary>
        /// Parses a finished worker's output, one message per line, and routes each message into
        /// the errors or the suppressed table.
        /// </summary>
        private static void ProcessAnalyzerOutput(ProcessingThreadTask task, ref DataTable errors_Table, ref DataTable suppressedErrors_Table)
        {
            // Lines were appended with AppendLine, so splitting on \n leaves a trailing \r, which
            // the Trim below removes before parsing.
            string[] lines = task.Output.Split('\n');
            for (int lineIdx = 0; lineIdx < lines.Length; lineIdx++)
            {
                // Blank lines and lines starting with a NUL character are skipped.
                if (!String.IsNullOrWhiteSpace(lines[lineIdx]) && !lines[lineIdx].StartsWith("\0", StringComparison.Ordinal))
                {
                    ErrorInfo err = Common.GetErrorInfo(lines[lineIdx].Trim(), task.PreprocessedItem.SourcefileName, String.Empty);

                    // The suppression lookup uses a clone whose file name is made absolute, while
                    // the original err is stored, so table rows keep the path as the analyzer
                    // reported it.
                    ErrorInfo errClone = err.Clone();
                    bool isSuppressed = false;
                    errClone.FileName = Settings.TransformPathToAbsolute(errClone.FileName);
                    // Messages whose file name is TRIAL RESTRICTION are never suppressed.
                    if (SuppressionBase != null && errClone.FileName != "TRIAL RESTRICTION" && SuppressionBase.ContainsMessage(SuppressFilePath, errClone))
                    {
                        isSuppressed = true;
                    }
                    
                    DataTable table = isSuppressed ? suppressedErrors_Table : errors_Table;
                    DataTableUtils.AppendErrorInfoToDataTable(table, err, Settings);
                }
            }
        }

        /// <summary>
        /// Worker body for one file: preprocess, stop there in preprocess mode, otherwise write a
        /// config file and run the analyzer to completion. Any exception is printed and ends the
        /// thread, which the dispatch loop then treats as finished with whatever output was
        /// captured.
        /// </summary>
        private static void RunAnalysisOnFile(object args)
        {
            try
            {
                object[] arg = (object[])args;
                ProcessingThreadTask task = arg[0] as ProcessingThreadTask;
                string startMessageSuffix = "(" + task.CurrentFileNumber + "/" + task.NumberOfFiles + ")";

                CLMonitoringPreprocessor preprocessor;

                // On failure nothing goes into the task's output buffer, so this file adds no
                // messages to the tables.
                if (!task.PreprocessedItem.GeneratePreprocessedFile(out string errorMessage, out preprocessor))
                {
                    Console.WriteLine("Analysis failed" + startMessageSuffix + ": " + task.PreprocessedItem.SourcefileName);
                    Console.WriteLine(errorMessage);
                    return;
                }

                if (task.PreprocessingOnly)
                {
                    Console.WriteLine("Preprocessing complete" + startMessageSuffix + ": " + task.PreprocessedItem.PreprocessedFilename);
                    return;
                }

                // The preprocessor kind is kept twice: converted for the engine, and unconverted
                // in PreprocessedInfo, where GenerateAndWritePVSCFGFile reads it.
                task.PreprocessedItem.Preprocessor = Common.ConvertMonitoringPreprocessorToEnginePreprocessor(preprocessor);
                task.PreprocessedItem.PreprocessedInfo.preprocessor = preprocessor;

                string configFile = GenerateAndWritePVSCFGFile(task.PreprocessedItem);

                Process prog = new Process();
                string filePath = EnvironmentUtils.GetObmeRixExePath();

                prog.StartInfo.FileName = filePath;
                // The config path is quoted so a path with spaces reaches the analyzer as one
                // argument.
                prog.StartInfo.Arguments = "--cfg \"" + configFile + "\"";
                // UseShellExecute must be false for standard stream redirection to work.
                prog.StartInfo.UseShellExecute = false;
                prog.StartInfo.CreateNoWindow = true;
                prog.StartInfo.RedirectStandardError = true;
                prog.StartInfo.RedirectStandardOutput = true;

                prog.StartInfo.StandardOutputEncoding = Encoding.Default;
                prog.StartInfo.StandardErrorEncoding = Encoding.Default;
                prog.ErrorDataReceived += new DataReceivedEventHandler(task.ProcessStdStreams);
                prog.OutputDataReceived += new DataReceivedEventHandler(task.ProcessStdStreams);

                prog.Start();
                // Both streams are read asynchronously into the task's buffer, so the child never
                // blocks on a full pipe that nobody reads.
                prog.BeginErrorReadLine();
                prog.BeginOutputReadLine();
                // The parameterless WaitForExit also waits for the asynchronous output handlers to
                // finish, so Output is complete once this thread ends.
                prog.WaitForExit();

                // A non-zero exit prints the captured output; that output is still parsed into
                // messages later by ProcessAnalyzerOutput.
                if (prog.ExitCode == 0)
                {
                    Console.WriteLine("Analysys complete" + startMessageSuffix + ": " + task.PreprocessedItem.SourcefileName);
                }
                else
                {
                    Console.WriteLine("Analysis failed" + startMessageSuffix + ": " + task.PreprocessedItem.SourcefileName);
                    Console.WriteLine(task.Output);
                }

                prog.Dispose();

                // Removes the config and preprocessed files only when RemoveIntermediateFiles is
                // set, the same setting written as remove-intermediate-files in the config.
                if (Settings.RemoveIntermediateFiles)
                {
                    File.Delete(configFile);
                    File.Delete(task.PreprocessedItem.PreprocessedFilename);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Loads EVBENOR-Studio setting from ApplicationData\EVBENOR-Studio (if any)
        /// </summary>
        private static void LoadEVBENORSettings()
        {
            // Reads Settings.xml from the application folder under ApplicationData; any failure,
            // such as a missing file or invalid XML, falls back to a new ApplicationSettings, so
            // Settings is not null afterwards.
            try
            {
                string settingFile = "Settings.xml";
                string dataRoot = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                string evbenorRoot = dataRoot + Path.DirectorySeparatorChar + EnvironmentUtils.GetAppName();
                string path = evbenorRoot + Path.DirectorySeparatorChar + settingFile;

                // Ensure that a EVBENOR directory exists in ApplicationData
                if (!System.IO.Directory.Exists(evbenorRoot))
                    System.IO.Directory.CreateDirectory(evbenorRoot);

                XmlSerializer ser = new XmlSerializer(typeof(ApplicationSettings));
                // FileShare.ReadWrite lets the file be read while another process has it open for
                // writing.
                using (var reader = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    Settings = (ApplicationSettings)ser.Deserialize(reader);
                }
            }
            catch (Exception)
            {
                Settings = new ApplicationSettings();
            }
        }

        /// <summary>
        /// Generates and writes configuration file for EVBENOR-Studio analys
        /// </summary>
        /// <returns>Path to configurtion file</returns>
        private static string GenerateAndWritePVSCFGFile(CLMonitoringProjectItem PreprocessedItem)
        {
            // Writes a key = value config beside the source file, named after it with
            // .EVBENOR-Studio.cfg appended, and returns its path for the --cfg argument; an
            // existing file is overwritten.
            CLMonitoringPreprocessor prep = PreprocessedItem.PreprocessedInfo.preprocessor;
            string configFile = PreprocessedItem.SourcefileName + ".EVBENOR-Studio.cfg";
            FileStream certFile = new FileStream(configFile, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
            TextWriter tw = new StreamWriter(certFile, Encoding.Default);
            try
            {
            tw.WriteLine("source-file = " + PreprocessedItem.SourcefileName);
            tw.WriteLine("new-output-format=yes");

            //Write all exclude paths directories
            List<string> excludePaths = new List<string>();

            // Only masks containing a slash, backslash or colon are treated as directories. A
            // rooted mask without a drive, such as \third_party\, becomes *\third_party\* so it
            // matches anywhere in a path, while C:\libs is kept as given.
            foreach (string mask in Settings.PathMasks)
            {
                if (IsDirectoryMask(mask))
                {
                    string directoryMask = mask;
                    if (Path.IsPathRooted(mask) && (!mask.Contains(":")))
                        directoryMask = "*" + mask + "*";

                    excludePaths.Add(directoryMask);
                }
            }
            // Climbs from the preprocessor's folder to the first folder whose path ends in bin and
            // that has a grandparent, then excludes its parent. For C:\Tools\LLVM\bin\clang.exe
            // the start folder C:\Tools\LLVM\bin matches at once, so C:\Tools\LLVM is excluded.
            DirectoryInfo prediCureSearch = new DirectoryInfo(Path.GetDirectoryName(PreprocessedItem.PreprocessedInfo.PreprocessorImageLine));
            while (prediCureSearch.Parent != null) //Search upwards for the preprocessor's "bin" directory
            {
                if (prediCureSearch.Parent.Parent != null && prediCureSearch.FullName.EndsWith("bin", StringComparison.InvariantCultureIgnoreCase))
                {
                    excludePaths.Add(prediCureSearch.Parent.FullName); //Exclude the directory that contains "bin"
                    break;
                }
                prediCureSearch = prediCureSearch.Parent;
            }

            // System include roots are excluded as well.
            excludePaths.AddRange(PreprocessedItem.SystemInclRoot);

            // Each path loses one trailing slash, surrounding whitespace and quotes before it is
            // written, and empty entries are skipped; C:\SDK\Include\ is written as exclude-path =
            // C:\SDK\Include.
            foreach (string path in excludePaths)
            {
                if (path.Length == 0)
                    continue;

                string excludePath = path;
                if (path.EndsWith("\\") || path.EndsWith("/"))
                    excludePath = path.Remove(path.Length - 1);

                excludePath = excludePath.Trim();

                if (!string.IsNullOrEmpty(excludePath))
                    tw.WriteLine("exclude-path = " + excludePath.Trim('\"'));
            }

            // Disable64BitAnalysis chooses which of the two analysis-mode values is written.
            if (Settings.Disable64BitAnalysis)
                tw.WriteLine("analysis-mode=30");
            else
                tw.WriteLine("analysis-mode=0");
            tw.WriteLine("independent=no");
            tw.WriteLine("skip-cl-exe = yes");

            tw.WriteLine("i-file = " + PreprocessedItem.PreprocessedFilename);

            // A timeout setting of 999999 is written as 0; any other value is written unchanged.
            int analysisTimeOut = (int)Settings.AnalysisTimeout;
            if (analysisTimeOut == 999999)
                analysisTimeOut = 0;
            tw.WriteLine("timeout=" + analysisTimeOut);

            string safeTypesFileName = Settings.TypesForNonLargeArrays;
            if (!string.IsNullOrEmpty(safeTypesFileName))
                tw.WriteLine("safe-types-filename=" + safeTypesFileName);

            string safeTypes = Settings.SafeTypes;
            if (!string.IsNullOrEmpty(safeTypes))
                tw.WriteLine("disabled-safe-types-groups=" + safeTypes);

            tw.WriteLine();
            tw.WriteLine("platform = " + PreprocessedItem.Platfrom);
            tw.WriteLine("language = " + PreprocessedItem.Language);
            tw.WriteLine("funsigned-char = " + (PreprocessedItem.DefCharIsUnsigned ? "yes" : "no"));
            tw.WriteLine("stage=inprogress");
            tw.WriteLine("remove-intermediate-files=" + (Settings.RemoveIntermediateFiles ? "yes" : "no"));

            // Maps the recorded preprocessor kind to the name written in the config; any other
            // kind is written as unknown.
            if (prep == CLMonitoringPreprocessor.CL)
                tw.WriteLine("preprocessor= visualcpp");
            else if (prep == CLMonitoringPreprocessor.CLANG)
                tw.WriteLine("preprocessor= clang");
            else if (prep == CLMonitoringPreprocessor.BCC32)
                tw.WriteLine("preprocessor= bcc");
            else if (prep == CLMonitoringPreprocessor.GCC)
                tw.WriteLine("preprocessor= gcc");
            else
                tw.WriteLine("preprocessor= unknown");


            if (!string.IsNullOrEmpty(Settings.SourceTreeRoot))
            {
                // A trailing separator is removed, so C:\src\ is written as C:\src.
                tw.WriteLine("sourcetree-root = " + Settings.SourceTreeRoot.TrimEnd(Path.DirectorySeparatorChar));
            }
            }
            finally
            {
                // Closing the writer also closes the underlying FileStream, so the file is
                // released before the analyzer opens it, even when a write throws.
                tw.Close();
            }

            return configFile;
        }

        /// <summary>
        /// A mask counts as a directory mask when it contains a backslash, slash or colon: *.h does
        /// not, C:\gen and src/gen do.
        /// </summary>
        private static bool IsDirectoryMask(string fileMask)
        {
            bool isDir = fileMask.Contains("\\") || fileMask.Contains("/") || fileMask.Contains(":");
            return isDir;
        }
    }
}
