/*
 * Watches the process list while a build runs, picks out compiler processes by executable name,
 * and turns their captured command lines into preprocessing jobs. StartMonitoring starts a thread
 * running PerformMonitoring, which polls process IDs and hands each new one to
 * QueryProcessEnvironment on the thread pool. Each query filters its process and appends a
 * CompilerProcessInfo to processInfoList under processInfoListLocker. StopMonitoring only sets a
 * flag. When the loop ends, the thread waits for every query, optionally writes trace files,
 * removes duplicate entries, builds PreprocessedFileInfo records in ParsePreprocessorInfo and
 * raises MonitoringCompleted with them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace BelraVex.ObmeRix.CLMonitoring
{
    public class ClMonitoring
    {
        private Thread threadMonitoring;

        /// <summary>
        /// Set true by the monitoring thread after MonitoringStarted has fired, and false in its
        /// finally block. It is volatile so that the wait loop in StartMonitoring, running on
        /// another thread, sees the change.
        /// </summary>
        private volatile bool bMonitoring;
        /// <summary>
        /// Read once per polling pass. It is volatile so that a write from StopMonitoring on the
        /// caller's thread reaches the loop without a lock.
        /// </summary>
        private volatile bool WantToStopMonitoring;

        private TraceSource Logger = null;

        #region CompilerProcessInfo - Class for storing information about the analyzed processes.
        /// <summary>
        /// Snapshot of one captured process. In trace mode it also keeps the raw environment block
        /// and the command line as it was before response-file expansion.
        /// </summary>
        private class CompilerProcessInfo
        {
            public readonly int pid;

            public readonly string currentDirectory;

            public readonly string commandLine;

            public readonly string imageLine;

            public readonly CLMonitoringPreprocessor preprocessor;

            private readonly StringDictionary _environment;
            /// <summary>
            /// Raw environment bytes. The short constructor leaves this null, and
            /// LoggingEnvironment then writes an empty .env file.
            /// </summary>
            private readonly byte[] _environmentString;

            public readonly string commandLineOrigin;

            public byte[] EnvironmentString
            {
                get { return this._environmentString; }
            }

            public StringDictionary Environment
            {
                get { return this._environment; }
            }

            private CompilerProcessInfo()
            {
            }

            public CompilerProcessInfo(int id,
                string cd,
                string cmd,
                string img,
                CLMonitoringPreprocessor processName,
                StringDictionary environmantVariables)
            {
                pid = id;
                currentDirectory = cd;
                commandLine = cmd;
                imageLine = img;
                preprocessor = processName;
                _environment = environmantVariables;
                _environmentString = null;
                commandLineOrigin = String.Empty;
            }

            /// <summary>
            /// Trace-mode constructor. It runs the short constructor first, then overrides the raw
            /// environment and the original command line. The ref parameter only passes the array
            /// reference; it is not reassigned here.
            /// </summary>
            public CompilerProcessInfo(int id,
                string cd,
                string cmd,
                string img,
                CLMonitoringPreprocessor processName,
                StringDictionary environmantVariables,
                ref byte[] log_env,
                string log_cmd)
                : this(id, cd, cmd, img, processName, environmantVariables)
            {
                _environmentString = log_env;
                commandLineOrigin = log_cmd;
            }
        }
        #endregion


        public delegate void MonitoringCompletedEventHandler(object sender, MonitoringCompletedEventArgs e);

        public event MonitoringCompletedEventHandler MonitoringCompleted;

        public event EventHandler MonitoringStarted;

        private object processInfoListLocker = new object();

        /// <summary>
        /// StartMonitoring replaces this list and pool threads append to it under the lock. The
        /// monitoring thread reads and prunes it without the lock, and only does so after
        /// Task.WaitAll.
        /// </summary>
        private List<CompilerProcessInfo> processInfoList = new List<CompilerProcessInfo>();

        /// <summary>
        /// Maps each compiler family to executable base names. A leading '*' means a suffix match,
        /// so a name like 'x-gcc' matches '*gcc'. Other names must match exactly. Both forms ignore
        /// case.
        /// </summary>
        private readonly Dictionary<CLMonitoringPreprocessor, List<string>> _supportedPreprocessors =
            new Dictionary<CLMonitoringPreprocessor, List<string>>();

        /// <summary>
        /// All name patterns of every family in one list. QueryProcessEnvironment uses it to decide
        /// whether a process is a compiler at all before the family is looked up.
        /// </summary>
        private readonly List<string> PrepExeNames = new List<string>();

        /// <summary>
        /// True by default. False switches on trace mode: processes read incompletely are kept too,
        /// compiler entries keep their raw environment and original command line, and
        /// LoggingEnvironment writes files for every kept entry.
        /// </summary>
        private readonly bool RemoveIntermediateFiles = true;

        /// <summary>
        /// Compared with each target's USERNAME environment variable, so compilers started under
        /// another account are ignored.
        /// </summary>
        public readonly string UserNameOfTheProcess = Environment.UserName;

        /// <summary>
        /// Refuses to run as a 32-bit process on 64-bit Windows, then fills both name tables.
        /// </summary>
        public ClMonitoring(TraceSource logger)
        {
            if (QueryInformationProcess.IsCurrentProcessWow64())
            {
                throw new InvalidOperationException("CLMonitoring does not support operation under WOW64.");
            }

            Logger = logger;

            _supportedPreprocessors.Add(CLMonitoringPreprocessor.CL, new List<string>() { "cl" });
            _supportedPreprocessors.Add(CLMonitoringPreprocessor.CLANG, new List<string>() { "*clang", "*clang++", "bcc64", "cpp64" });
            _supportedPreprocessors.Add(CLMonitoringPreprocessor.GCC, new List<string>() { "*gcc", "*g++", "cc", "*c++" });
            _supportedPreprocessors.Add(CLMonitoringPreprocessor.BCC32, new List<string>() { "bcc32" });

            // PrepExeNames is derived once here from _supportedPreprocessors, so both stay in step
            // only if entries are added before this loop.
            foreach (var pair in _supportedPreprocessors)
            {
                this.PrepExeNames.AddRange(pair.Value);
            }
        }

        public ClMonitoring(TraceSource logger, bool removeIntermediateFiles) : this(logger)
        {
            RemoveIntermediateFiles = removeIntermediateFiles;
        }

        public bool isMonitoring
        {
            get
            {
                return bMonitoring;
            }
        }

        /// <summary>
        /// Blocks until the new thread has raised MonitoringStarted and set bMonitoring, so a
        /// caller can start the build as soon as this returns.
        /// </summary>
        public void StartMonitoring()
        {
            WantToStopMonitoring = false;
            lock (processInfoListLocker)
            {
                processInfoList = new List<CompilerProcessInfo>();
            }
            threadMonitoring = new Thread(PerformMonitoring);
            threadMonitoring.Start();
            // Polls every 100 ms until the monitoring thread reports that it is running.
            while (!isMonitoring)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Only sets a flag. The polling loop sees it on its next pass, then waits for the
        /// queries and builds the results on the monitoring thread.
        /// </summary>
        public void StopMonitoring()
        {
            WantToStopMonitoring = true;
        }

        /// <summary>
        /// Returns the family of the first pattern that matches, in the dictionary's enumeration
        /// order. Example: 'C:\bin\CL.EXE' gives the name 'CL', which equals 'cl' ignoring case, so
        /// the result is CL. A null or malformed path throws inside the try; the exception is
        /// logged and the result is Undetermined.
        /// </summary>
        public CLMonitoringPreprocessor GetPreprocessorByImagePath(string ImagePath)
        {
            try
            {
                string processName = Path.GetFileNameWithoutExtension(ImagePath);

                foreach (var pair in _supportedPreprocessors)
                {
                    foreach (var item in pair.Value)
                    {
                        // if image name ends with "-gcc", etc
                        if (item.StartsWith("*")
                            ? processName.EndsWith(item.TrimStart('*'), StringComparison.InvariantCultureIgnoreCase)
                            : processName.Equals(item, StringComparison.InvariantCultureIgnoreCase)
                            )
                        {
                            return pair.Key;
                        }
                    }
                }

                return CLMonitoringPreprocessor.Undetermined;
            }
            catch (Exception ex)
            {
                this.Logger.TraceEvent(TraceEventType.Information, 0, ImagePath + Environment.NewLine + ex.ToString());
                return CLMonitoringPreprocessor.Undetermined;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread for each newly seen PID, so every list access below is done under
        /// processInfoListLocker.
        /// </summary>
        private void QueryProcessEnvironment(object parameter)
        {
            // Filled by GetProcessEnvironmentInformation through ref. It stays empty if the read
            // yields no variables, and the completeness check below treats that as incomplete.
            StringDictionary environmantVariables = new StringDictionary();

            try
            {
                // The boxed uint passed by Task.Factory.StartNew in PerformMonitoring. If the cast
                // throws, the exception is logged by the outer catch.
                uint ProcessID = (uint)parameter;

                bool TargetIsWow64;
                IntPtr ProcessHandle;

                // If the process cannot be opened or queried, the task ends without a record. The
                // PID stays in PerformMonitoring's list, so it is not queried again unless it
                // exits or runs exec.
                if (!QueryInformationProcess.GetProcessInformation(ProcessID, Logger, out TargetIsWow64, out ProcessHandle))
                {
                    return;
                }

                string CurDir, commandLine, imageLine;
                byte[] EnvironmentAsArray;

                QueryInformationProcess.GetProcessEnvironmentInformation(
                    ProcessHandle, TargetIsWow64,
                    out CurDir, out commandLine, out imageLine, out EnvironmentAsArray, ref environmantVariables,
                    Logger);

                // Incomplete read: nothing can be preprocessed from such a process. It is kept
                // only in trace mode, and console, session and logon host images are not kept even
                // then.
                if (environmantVariables.Count == 0 ||
                    String.IsNullOrEmpty(CurDir) ||
                    String.IsNullOrEmpty(commandLine) ||
                    String.IsNullOrEmpty(imageLine))
                {
                    if (SystemImagePathCheck(imageLine))
                    {
                        return;
                    }

                    if (!RemoveIntermediateFiles)
                    {
                        lock (processInfoListLocker)
                        {
                            processInfoList.Add(new CompilerProcessInfo((int)ProcessID, CurDir, commandLine, imageLine,
                                    CLMonitoringPreprocessor.Undetermined, environmantVariables,
                                    ref EnvironmentAsArray, commandLine));
                        }
                    }

                    return;
                }

                // Any exception from the path and name checks below marks the image as unusable;
                // the process itself is not dropped.
                bool pathClean = true;
                // Kept before ReadResponseFile rewrites commandLine, so trace mode can record both
                // forms.
                string commandLineOrigin = commandLine;
                try
                {
                    FileInfo finfo = new FileInfo(imageLine);

                    pathClean = File.Exists(finfo.FullName);

                    string processName = Path.GetFileNameWithoutExtension(imageLine);

                    bool isPrepExe = false;
                    // Same matching rule as GetPreprocessorByImagePath. A process that is not a
                    // compiler is dropped here even in trace mode.
                    foreach (var item in PrepExeNames)
                    {
                        if (item.StartsWith("*")
                            ? processName.EndsWith(item.TrimStart('*'), StringComparison.InvariantCultureIgnoreCase)
                            : processName.Equals(item, StringComparison.InvariantCultureIgnoreCase)
                            )
                        {
                            isPrepExe = true;
                            break;
                        }
                    }

                    if (!isPrepExe)
                    {
                        return;
                    }

                    // Splices the response file's text into commandLine. If the response file
                    // cannot be resolved or read, the process is dropped.
                    if (!ReadResponseFile(ref commandLine, CurDir))
                    {
                        return;
                    }
                }
                catch (Exception)
                {
                    pathClean = false;
                }

                // A process whose USERNAME differs from this process's user is ignored. A missing
                // USERNAME variable lets it through.
                if (environmantVariables.Count > 0 && environmantVariables.ContainsKey("USERNAME") &&
                    environmantVariables["USERNAME"] != UserNameOfTheProcess)
                {
                    return;
                }

                var preprocessor = CLMonitoringPreprocessor.Undetermined;
                // Only an image that exists on disk gets a family. Otherwise the family stays
                // Undetermined, and the image is logged as an error unless it is one of the system
                // images.
                if (pathClean)
                {
                    preprocessor = GetPreprocessorByImagePath(imageLine);
                }
                else if (!SystemImagePathCheck(imageLine))
                {
                    Logger.TraceEvent(TraceEventType.Error, 0, "Incorrect image captured on process with ID " + ProcessID.ToString() + ": " + imageLine);
                }

                lock (processInfoListLocker)
                {

                    // Trace mode keeps every non-system process along with its raw data. Otherwise
                    // only a recognized compiler whose image exists is kept.
                    if (!RemoveIntermediateFiles && !SystemImagePathCheck(imageLine))
                        processInfoList.Add(new CompilerProcessInfo((int)ProcessID, CurDir, commandLine, imageLine,
                                            preprocessor, environmantVariables, ref EnvironmentAsArray, commandLineOrigin));
                    else if (preprocessor != CLMonitoringPreprocessor.Undetermined)
                    {
                        if (pathClean)
                        {
                            processInfoList.Add(new CompilerProcessInfo((int)ProcessID, CurDir, commandLine, imageLine,
                            preprocessor, environmantVariables));
                        }
                    }

                    // Trace mode also keeps the processes it could not read fully; only compiler runs are counted.
                    Console.WriteLine("Compiler invocations detected: " + processInfoList.Count(info => info.preprocessor != CLMonitoringPreprocessor.Undetermined).ToString());
                }
            }
            catch (Exception ex)
            {
                // Any failure while querying or filtering is logged, and the process is left out
                // of the list.
                Logger.TraceEvent(TraceEventType.Error, 0, ex.ToString());
            }
        }

        /// <summary>
        /// Replaces the first '@' reference with the text of that file, resolved against
        /// currentDirectory. It returns true when there is no '@' after index 0 or the splice
        /// worked. It returns false, leaving commandLine unchanged, when the quote is unclosed, the
        /// path cannot be expanded, the file is missing or reading throws.
        /// </summary>
        private bool ReadResponseFile(ref string commandLine, string currentDirectory)
        {
            bool retVal = true;
            string RspFileName = string.Empty, RspFileContent = string.Empty;

            string commandLineOrigin = commandLine;

            int FirstOccurrenceOfCommad = commandLine.IndexOf('@');
            if (FirstOccurrenceOfCommad > 0)
            {
                try
                {

                    int NextDoubleQoute = -1;
                    // An '@' as the last character makes this index throw. The catch below turns
                    // that into false.
                    if (commandLine[FirstOccurrenceOfCommad + 1] == '\"')
                    {
                        if ((NextDoubleQoute = commandLine.IndexOf('\"', FirstOccurrenceOfCommad + 2)) < 0)
                        {
                            return false;
                        }

                        // Quoted form: the name runs up to the next double quote. Example: 'cl @"a
                        // b.rsp" /c' yields 'a b.rsp'.
                        RspFileName = commandLine.Substring(FirstOccurrenceOfCommad + 2, NextDoubleQoute - (FirstOccurrenceOfCommad + 2));
                    }
                    else
                    {
                        // Respone file may end with any character except '\0'
                        // but we will assume that it ends with 'space', 'empty', or 'end of the string'.
                        int SpaceOccurrence = -1;
                        // Unquoted form: 'cl @args.rsp /c' yields 'args.rsp'. With no space after
                        // the name, it runs to the end of the string.
                        if ((SpaceOccurrence = commandLine.IndexOf(' ', FirstOccurrenceOfCommad + 1)) < 0)
                        {
                            RspFileName = commandLine.Substring(FirstOccurrenceOfCommad + 1, commandLine.Length - FirstOccurrenceOfCommad - 1);
                        }
                        else
                        {
                            RspFileName = commandLine.Substring(FirstOccurrenceOfCommad + 1, SpaceOccurrence - (FirstOccurrenceOfCommad + 1));
                        }
                    }

                    string RspFileFullPath = RspFileName;
                    if (Common.ExpandRelativePath(ref RspFileFullPath, currentDirectory))
                    {
                        if (File.Exists(RspFileFullPath))
                        {
                            RspFileContent = File.ReadAllText(RspFileFullPath);
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }

                    // Rebuilds the reference as it was written, with or without quotes, so Replace
                    // can find it. String.Replace swaps every identical occurrence, not only the
                    // first.
                    if (NextDoubleQoute == -1)
                    {
                        commandLine = commandLineOrigin.Replace('@' + RspFileName, RspFileContent);
                    }
                    else
                    {
                        commandLine = commandLineOrigin.Replace("@\"" + RspFileName + '"', RspFileContent);
                    }

                    // Line breaks from the response file become spaces, so the result stays a
                    // single command line for CommandLineArguments.
                    commandLine = commandLine.Replace('\n', ' ').Replace('\r', ' ');
                }
                catch (Exception ex)
                {
                    Logger.TraceEvent(TraceEventType.Information, 0, ex.ToString());
                    retVal = false;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Busy-polls with Sleep(0) to catch compiler processes that only live briefly. Each new
        /// PID gets one query on the thread pool, so a pass does not wait for a new thread to start
        /// (on a busy machine a short compile would end meanwhile).
        /// </summary>
        private void PerformMonitoring()
        {
            try
            {

                // Raised on the monitoring thread before bMonitoring is set, so StartMonitoring
                // returns only after the handlers have finished.
                if (this.MonitoringStarted != null)
                    this.MonitoringStarted(this, null);

                bMonitoring = true;

                // Every task started in this run, kept for the final WaitAll.
                List<Task> listQueries = new List<Task>();
                // PIDs already handed to a query. A PID is in this list while it has been queried
                // and has neither exited nor run exec since.
                List<uint> ListPID = new List<uint>();

                do
                {
                    uint[] currentPID = QueryInformationProcess.GetProcessIds();

                    // Forgets PIDs that have exited so that a reused PID is queried again, and those
                    // that ran exec since they were read, so that they are queried again below.
                    for (int i = ListPID.Count - 1; i >= 0; i--)
                    {
                        uint leftPID = ListPID[i];
                        bool isExists = false;
                        for (int j = currentPID.Length - 1; j >= 0; j--)
                        {
                            if (currentPID[j] == leftPID)
                            {
                                isExists = true;
                                break;
                            }
                        }
                        if (!isExists || QueryInformationProcess.HasExecutedSinceRead(leftPID))
                        {
                            ListPID.RemoveAt(i);
                        }
                    }

                    // Example: the list holds {4, 10} and the system now reports {4, 12}. The loop
                    // above removes 10 and this loop adds and queries 12. PID 4 is skipped unless
                    // it has run exec since it was read.
                    foreach (uint pid in currentPID)
                    {
                        if (!ListPID.Contains(pid))
                        {
                            ListPID.Add(pid);
                            listQueries.Add(Task.Factory.StartNew(QueryProcessEnvironment, pid));
                        }
                    }

                    // Sleep(0) only gives up the rest of the time slice, so the loop polls almost
                    // continuously.
                    Thread.Sleep(0);
                }
                while (!WantToStopMonitoring);


                // Waits for all queries before processInfoList is read without the lock
                // below.
                Task.WaitAll(listQueries.ToArray());

                // Trace files are written before duplicates are removed, so every captured process
                // gets its own pair of files.
                if (!RemoveIntermediateFiles)
                {
                    LoggingEnvironment(processInfoList);
                }

                // Identical compiler runs collapse to one entry here, so they produce one set of
                // jobs.
                ClearingProcessInfoListOfDuplicates(ref processInfoList);

                List<PreprocessedFileInfo> preprocessingList;
                Dictionary<string, List<string>> PrecompiledHeaderIncludes;

                ParsePreprocessorInfo(out preprocessingList, out PrecompiledHeaderIncludes);

                // Raised on the monitoring thread. bMonitoring stays true until the handlers
                // return.
                if (MonitoringCompleted != null)
                    MonitoringCompleted(this, new MonitoringCompletedEventArgs(preprocessingList, PrecompiledHeaderIncludes));
            }
            catch (Exception ex)
            {
                Logger.TraceEvent(TraceEventType.Error, 0, ex.ToString());
            }
            finally
            {
                // Cleared on both success and failure, so isMonitoring reports that the thread has
                // finished.
                bMonitoring = false;
            }
        }

        /// <summary>
        /// Turns each kept process into one PreprocessedFileInfo per source argument returned by
        /// CreatePreprocessorCommandLine. The finally block advances proc, so every continue and
        /// every caught exception moves on to the next process.
        /// </summary>
        private void ParsePreprocessorInfo(out List<PreprocessedFileInfo> preprocessingList, out Dictionary<string, List<string>> PrecompiledHeaderIncludes)
        {
            preprocessingList = new List<PreprocessedFileInfo>();
            int proc = 0;

            PrecompiledHeaderIncludes = new Dictionary<string, List<string>>();

            while (proc < processInfoList.Count)
            {
                try
                {

                    // Skips trace-mode entries that were read incompletely.
                    if (processInfoList[proc].Environment.Count == 0 ||
                        String.IsNullOrEmpty(processInfoList[proc].currentDirectory) ||
                        String.IsNullOrEmpty(processInfoList[proc].commandLine) ||
                        String.IsNullOrEmpty(processInfoList[proc].imageLine))
                        continue;

                    // The image is checked again at parse time, and a process whose image is not
                    // found now is skipped.
                    bool pathClean = true;
                    try
                    {
                        FileInfo finfo = new FileInfo(processInfoList[proc].imageLine);
                        pathClean = File.Exists(finfo.FullName);
                    }
                    catch (Exception)
                    {
                        pathClean = false;
                    }
                    if (!pathClean)
                    {
                        continue;
                    }

                    CommandLineArguments commandLine = new CommandLineArguments(processInfoList[proc].commandLine);
                    if (!commandLine.SplitCorrect)
                    {
                        continue;
                    }

                    string generatedFlags;
                    CLMonitoringPreprocessor preprocessor = processInfoList[proc].preprocessor;

                    List<string> IncludeDirs;
                    string precompiledHeaderKey;
                    // PrecompiledHeaderIncludes is passed by ref, so every process adds to the
                    // same map. IncludeDirs and generatedFlags belong to this process only.
                    List<CompilerArgument> pcargs = commandLine.CreatePreprocessorCommandLine(
                            preprocessor,
                            processInfoList[proc].currentDirectory,
                            processInfoList[proc].imageLine,
                            out generatedFlags,
                            out IncludeDirs,
                            ref PrecompiledHeaderIncludes,
                            out precompiledHeaderKey
                            );

                    // For cl, each variable whose name starts with 'vssdk' adds its whole value as
                    // one include directory. For any compiler, INCLUDE adds each ';'-separated
                    // part: 'C:\a;C:\b' gives two entries.
                    foreach (DictionaryEntry variable in processInfoList[proc].Environment)
                    {
                        string VariableName = (string)variable.Key;
                        string VariableValue = (string)variable.Value;

                        if (preprocessor == CLMonitoringPreprocessor.CL && VariableName.StartsWith("vssdk", StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (!String.IsNullOrEmpty(VariableValue))
                            {
                                IncludeDirs.Add(VariableValue);
                            }
                        }
                        else if (VariableName.Equals("include", StringComparison.InvariantCultureIgnoreCase)
                            && !String.IsNullOrEmpty(VariableValue))
                        {
                            IncludeDirs.AddRange(VariableValue.Split(';'));
                        }
                    }

                    for (int i = 0; i < pcargs.Count; i++)
                    {
                        PreprocessedFileInfo PreprocessorFileInfo = new PreprocessedFileInfo();
                        PreprocessorFileInfo.UsePrecompiledHeaderKey = precompiledHeaderKey;
                        PreprocessorFileInfo.WorkingDir = processInfoList[proc].currentDirectory;
                        PreprocessorFileInfo.SourceFileName = pcargs[i].Parameter;
                        PreprocessorFileInfo.OwnerPID = processInfoList[proc].pid;
                        PreprocessorFileInfo.PreprocessedFileName = CommandLineArguments.GetIFIleName(PreprocessorFileInfo.SourceFileName, PreprocessorFileInfo.WorkingDir);
                        PreprocessorFileInfo.PreprocessorCommandLine = commandLine.AppendCommandLineWithSourceAndPreprocessingFlags(
                                preprocessor,
                                generatedFlags,
                                pcargs[i],
                                PreprocessorFileInfo.PreprocessedFileName);

                        PreprocessorFileInfo.Environment = processInfoList[proc].Environment;
                        PreprocessorFileInfo.PreprocessorImageLine = processInfoList[proc].imageLine;
                        // Every file of one process shares this same IncludeDirs list and
                        // Environment dictionary.
                        PreprocessorFileInfo.IncludeDirs = IncludeDirs;

                        PreprocessorFileInfo.preprocessor = preprocessor;

                        // An entry is a duplicate when its command line matches exactly and its
                        // working directory and output file name match ignoring case. The first
                        // entry kept wins.
                        bool itDuplicate = false;
                        foreach (PreprocessedFileInfo info in preprocessingList)
                        {
                            if (info.PreprocessorCommandLine.Equals(PreprocessorFileInfo.PreprocessorCommandLine) &&
                                info.WorkingDir.Equals(PreprocessorFileInfo.WorkingDir, StringComparison.InvariantCultureIgnoreCase) &&
                                info.PreprocessedFileName.Equals(PreprocessorFileInfo.PreprocessedFileName, StringComparison.InvariantCultureIgnoreCase))
                            {
                                itDuplicate = true;
                                break;
                            }
                        }

                        if (!itDuplicate)
                            preprocessingList.Add(PreprocessorFileInfo);
                    }
                }
                catch (Exception ex)
                {
                    Logger.TraceEvent(TraceEventType.Error, 0, ex.ToString());
                }
                finally
                {
                    proc++;
                }
            }
        }

        /// <summary>
        /// Keeps the first entry of each group that has the same command line (case-sensitive) and
        /// the same working directory (ignoring case). Scanning j from the end keeps the indexes
        /// below j valid while removing. Example: [A, B, A'] with A' equal to A becomes [A, B].
        /// </summary>
        private void ClearingProcessInfoListOfDuplicates(ref List<CompilerProcessInfo> InfoList)
        {
            for (int i = 0; i < InfoList.Count; i++)
            {
                CompilerProcessInfo CurrentInfo = InfoList[i];

                for (int j = InfoList.Count - 1; j > i; j--)
                {
                    if (string.Equals(InfoList[j].commandLine, CurrentInfo.commandLine) &&
                        string.Equals(InfoList[j].currentDirectory, CurrentInfo.currentDirectory, StringComparison.InvariantCultureIgnoreCase))
                    {
                        InfoList.RemoveAt(j);
                    }
                }
            }
        }

        /// <summary>
        /// Writes &lt;pid&gt;.&lt;random&gt;.EVBENOR-Studio.env and .log into the process's working
        /// directory, or into the temp folder if that directory does not exist. A failure only
        /// skips that one entry.
        /// </summary>
        private void LoggingEnvironment(List<CompilerProcessInfo> InfoList)
        {
            foreach (CompilerProcessInfo info in InfoList)
            {
                try
                {
                    bool pathClean = true;

                    try
                    {
                        DirectoryInfo dinfo = new DirectoryInfo(info.currentDirectory);
                        pathClean = Directory.Exists(dinfo.FullName);
                    }
                    catch (Exception)
                    {
                        pathClean = false;
                    }

                    // The random part from GetRandomFileName keeps file names of the same PID
                    // apart across runs.
                    string LoggingFileName = (pathClean ? info.currentDirectory + Path.DirectorySeparatorChar : Path.GetTempPath()) +
                        info.pid.ToString() + '.' + Path.GetRandomFileName() + ".EVBENOR-Studio";

                    if (!pathClean)
                    {
                        // Logs the folder part of the name, up to and including the last
                        // separator.
                        Logger.TraceEvent(TraceEventType.Information, 0, "Some trace files were saved to: " + (LoggingFileName.Substring(0, LoggingFileName.LastIndexOf(Path.DirectorySeparatorChar) + 1)));
                    }

                    if (info.EnvironmentString != null)
                    {
                        File.WriteAllBytes(LoggingFileName + ".env", info.EnvironmentString);
                    }
                    else
                    {
                        File.WriteAllText(LoggingFileName + ".env", string.Empty);
                    }

                    // The .log file holds four lines: image path, working directory, original
                    // command line and expanded command line. For entries built by the short
                    // constructor, the third line is empty.
                    string[] info_data =
                    {
                        info.imageLine,
                        info.currentDirectory,
                        info.commandLineOrigin,
                        info.commandLine
                    };
                    File.WriteAllLines(LoggingFileName + ".log", info_data);
                }
                catch (Exception ex)
                {
                    Logger.TraceEvent(TraceEventType.Error, 0, ex.ToString());
                }
            }
        }

        /// <summary>
        /// Matches by suffix only, case-sensitively, after trailing whitespace is trimmed.
        /// '...\System32\conhost.exe' gives true, 'CONHOST.EXE' gives false, and null or empty
        /// gives false.
        /// </summary>
        private bool SystemImagePathCheck(string img)
        {
            return !string.IsNullOrEmpty(img)
                && (img.TrimEnd().EndsWith(@"conhost.exe")
                || img.TrimEnd().EndsWith(@"csrss.exe")
                || img.TrimEnd().EndsWith(@"winlogon.exe"));
        }
    }
}
