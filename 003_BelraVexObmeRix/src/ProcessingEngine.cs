/*
 * Runs the static analysis for a solution and turns its results into error-list messages.
 * ProcessFiles filters the items it is given. C# items go to an analyzer service session on a
 * channel thread. For C++ items it writes a config file next to each source and runs the external
 * analyzer executable on its own worker thread, up to a thread limit. Finished output is parsed by
 * ProcessAnalyzerOutput, checked against the retired-message base, and added to the error list in
 * timed batches, while progress is shown in dialogs that each run on their own UI thread.
 * Per-project analyzer database files are created as tasks are prepared and finished after the
 * main loop. The same engine also loads and saves logs, asks whether to save a modified log,
 * checks a site file for a newer version, and splits a pipe-separated check-solution parameter
 * into its fields.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.VisualStudio;
using BelraVex.ObmeRix.Analyzer.Integration;
using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.UI;
using BelraVex.ObmeRix.UI.DynamicErrorList;
using Thread = System.Threading.Thread;
using Timer = System.Windows.Forms.Timer;

using TraceGuard = BelraVex.ObmeRix.TraceGuard;


namespace BelraVex.ObmeRix
{
    internal sealed class ProcessingEngine
    {
        #region Logic instance elements
        /// <summary>
        /// The static initializer runs the private constructor while this field is still null, so
        /// the constructor's own check stores the new object here; any later construction finds the
        /// field set and throws, which keeps the engine a single process-wide object.
        /// </summary>
        public static ProcessingEngine Instance = new ProcessingEngine();
        // to trigger change of IDE icon:
        private static volatile bool EVBENORWindowIsVisible_Internal = false;
        /// <summary>
        /// Wraps a volatile field so that the analysis threads and the UI thread see the latest
        /// value; while it is false, AppendNewMessages and PerformPostAnalysisActions set
        /// HasNewMessages and ask the plugin to update the pane title and icon.
        /// </summary>
        public static bool EVBENORWindowIsVisible
        {
            get { return EVBENORWindowIsVisible_Internal; }
            set { EVBENORWindowIsVisible_Internal = value; }
        }
        /// <summary>
        /// This class only ever sets it to true, when messages reach the list while the results
        /// window is hidden; nothing here clears it.
        /// </summary>
        public static volatile bool HasNewMessages = false;

        // private components of the instance
        private readonly EVBENORMessageBase _retiredMessageBase;
        /// <summary>
        /// Reset at the start of each ProcessFiles run, loaded one project at a time in
        /// PerformProjectProgressDialogStep, queried for each parsed message in
        /// ProcessAnalyzerOutput and written back in PerformPostAnalysisActions.
        /// </summary>
        public EVBENORMessageBase RetiredMessageBase { get { return _retiredMessageBase; } }
        /// <summary>
        /// Host plugin used throughout without null checks, so it has to be assigned before any
        /// analysis, log loading or navigation call reaches this engine.
        /// </summary>
        public static IObmeRixPlugin PluginInstance = null;
        /// <summary>Set by the host to receive the include files the C++ analyzer lists for a file (the Standalone's code search).</summary>
        public static Action<IEnumerable<string>> DependenciesFound = null;
        /// <summary>
        /// Asks on every read whether a process named SelfTester is open; the answer is not stored.
        /// </summary>
        public bool InSelfTestingMode { get { return Utility.IsProcessOpen("SelfTester"); } }
        public bool RunFromCommandLine = false;
        /// <summary>
        /// When true, PerformPostAnalysisActions marks the log as not modified, and
        /// LogModificationCheck skips the save prompts for file processing, loading and shutdown.
        /// </summary>
        public bool CurrentLogIsIncremental = false;
        /// <summary>
        /// Set to true only around the one-second sleep at the end of each pass of the ProcessFiles
        /// loop and reset after it; if the loop breaks for an IDE shutdown during that sleep, it
        /// stays true.
        /// </summary>
        public static bool SafeToControlShutdown = false;

        /// <summary>
        /// Created on its own thread by CreateThreadAndProgressDialog; other threads change it
        /// through BeginInvoke, while WantStop, WantPause and PauseIsVissible are read or written
        /// directly. InitializeProgressAsync sets it to null before each run.
        /// </summary>
        public ExecutionDlg dlg;
        /// <summary>
        /// Created by CreateThreadAndProjectProgressDialog; only FinishProjectProgressDialog checks
        /// it for null, so the other project-progress methods need that dialog to exist.
        /// </summary>
        public UI.ProjectsProgress PrjDlg;
        /// <summary>
        /// Maps a project name to the path of its analyzer database temp file. ProcessFiles clears
        /// it, PrepareThreadTask adds entries, the config writer reads them and EVBENORFinishKey
        /// runs the finish stage for each.
        /// </summary>
        private Hashtable AnalyzerDBFiles = new Hashtable();
        #endregion
        /// <summary>
        /// Counts why files were dropped by ApplyPreAnalysisFilters, so that a run left with
        /// nothing to analyze can explain itself in the warning text.
        /// </summary>
        sealed class FileFilteringStatus
        {
            public int FileDoesNotExists = 0;
            public int FileToolsetIsNotSupported = 0;
            public int FileExcludedByFilters = 0;
            public int FileFilteredByDateTime = 0;
            /// <summary>
            /// Builds one line for each nonzero counter, with "file was" for a count of 1 and
            /// "files were" otherwise; with all counters at zero it returns an empty string.
            /// </summary>
            public string StatusMessage
            {
                get
                {
                    string statusMessage = string.Empty;
                    List<string> messageLines = new List<string>();
                    if (FileDoesNotExists > 0)
                    {
                        messageLines.Add(string.Format(Resources.CheckableFiles_FileDoesNotExist, FileDoesNotExists.ToString() + (FileDoesNotExists == 1 ? " file was" : " files were")));
                    }
                    if (FileToolsetIsNotSupported > 0)
                    {
                        messageLines.Add(string.Format(Resources.CheckableFiles_FileToolsetIsNotSupported, FileToolsetIsNotSupported.ToString() + (FileToolsetIsNotSupported == 1 ? " file" : " files")));
                    }
                    if (FileExcludedByFilters > 0)
                    {
                        messageLines.Add(string.Format(Resources.CheckableFiles_FileFileredOut, FileExcludedByFilters.ToString() + (FileExcludedByFilters == 1 ? " file was" : " files were")));
                    }
                    if (FileFilteredByDateTime > 0)
                    {
                        messageLines.Add(string.Format(Resources.CheckableFilesWereFilteredByDateTime, FileFilteredByDateTime.ToString() + (FileFilteredByDateTime == 1 ? " file was" : " files were")));
                    }
                    foreach (string line in messageLines)
                    {
                        // With two or more lines each gets a "● " prefix. For example, 1 missing
                        // file and 3 excluded files give two bullet lines, "1 file was" and "3
                        // files were". The result then starts with two newlines, which leaves a
                        // blank line after the warning text it is appended to.
                        statusMessage += Environment.NewLine + (messageLines.Count > 1 ? "● " : "") + line;
                    }
                    if (!string.IsNullOrEmpty(statusMessage))
                        return Environment.NewLine + statusMessage;
                    else
                        return statusMessage;
                }
            }
        }

        /// <summary>
        /// Delegate types for the BeginInvoke calls below; BeginInvoke passes its arguments by
        /// position, so each signature has to match the dialog method it wraps.
        /// </summary>
        private delegate void InvokeDelegate();
        private delegate void InvokeDelegateDoubleParam(long ElapsTime, long EstTime);
        public delegate void InvokeDelegateParam(int maximum);
        private delegate void InvokeDelegateTripleParam(int maximum, long ElapsTime, long EstTime);

        /// <summary>
        /// Process IDs of analyzer instances started by RunObmeRixExe, always changed under a lock
        /// in ChangeCurrentProcessesList, so that only processes started by this engine are killed.
        /// </summary>
        List<int> CurrentEVBENORProcesses = new List<int>();

        /// <summary>
        /// Passed to the retired-message base as a callback; it returns true when the path equals
        /// any project's PMBFilePath, ignoring case, and scans the whole project list on every
        /// call.
        /// </summary>
        private bool SuppressFilePathIsPresentInSolution(string suppressFilePath)
        {
            foreach (var projectPathListItem in PluginInstance.GetProjectsList())
            {
                if (suppressFilePath.Equals(projectPathListItem.PMBFilePath, StringComparison.InvariantCultureIgnoreCase))
                    return true;                
            }

            return false;
        }

        private ProcessingEngine()
        {
            if (Instance == null)
                Instance = this;
            else
                throw new ObmeRixException(Resources.ProcessingEngineStartFailure);
            // The message base receives the solution-membership check as a delegate, and its two
            // events are wired before anything else can reset or load it.
            _retiredMessageBase = new EVBENORMessageBase(SuppressFilePathIsPresentInSolution);
            _retiredMessageBase.SuppressMessageError += HandleSuppressedMessageError;
            _retiredMessageBase.ClearSuppressCache += OnClearSuppressCache;
            try
            {
                // Check if system32 directory is present in %PATH%, which allows us to avoid 
                // errors while trying to locate EVBENOR-Studio.exe ( ErrVS_20120207_system32Absence )
                string pathVariable = Environment.GetEnvironmentVariable("path");
                if (!string.IsNullOrEmpty(pathVariable))
                {
                    // Both strings are lowercased, so a PATH of "C:\Windows\System32;C:\Tools"
                    // matches the system directory followed by ";". The system directory counts as
                    // present when it is the last entry or is followed by ";", with or without a
                    // trailing separator.
                    pathVariable = pathVariable.ToLower();
                    string systemDirectory = Environment.SystemDirectory.ToLower();
                    if (pathVariable.EndsWith(systemDirectory) || 
                        pathVariable.EndsWith(systemDirectory + Path.DirectorySeparatorChar) ||
                        pathVariable.Contains(systemDirectory + ";") ||
                        pathVariable.Contains(systemDirectory + Path.DirectorySeparatorChar + ";"))
                    {
                        IsSystem32PathPresent = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // An error here is reported, but construction goes on with IsSystem32PathPresent
                // still false, so every analyzer process later gets the system directory put in
                // front of its PATH.
                Utility.ProcessInternalError(ex);
            }
        }
        #region Logic internal objects

        static void OnClearSuppressCache(object sender, EventArgs e)
        {
            // Static because it only touches the shared SuppressPathCache store, which it empties
            // each time the message base raises ClearSuppressCache.
            SuppressPathCache.Instance.Store.Clear();
        }

        private void HandleSuppressedMessageError(object sender, SuppressMessageErrorEventArgs e)
        {
            // Only a non-null error is sent to internal error processing; events without one are
            // ignored.
            if (e.SuppressMessageError != null)
            {
                Utility.ProcessInternalError(e.SuppressMessageError);
            }
        }

        public void StopAnalysis()
        {
            // Only sets the volatile flag. The ProcessFiles loop sees it through
            // WantToBreakFromMainProcessingLoop and TrayWantPause, and ProcessFiles clears it both
            // at the start and at the end of a run, so a stop requested before a run starts has no
            // effect.
            WantToStopAnalysisRun = true;            
        }

        private void CreateThreadAndProgressDialog(bool IsIncremental, string SolutionName)
        {
            // A new event is made for each dialog. It is given to the ExecutionDlg constructor,
            // and the caller waits on it with no timeout, so this method returns only once the
            // dialog has set it.
            initEvent = new ManualResetEvent(false);
            DialogThreadObject = new Thread(() =>
            {
                dlg = new ExecutionDlg(initEvent, SolutionName);
                if (IsIncremental) dlg.WindowState = FormWindowState.Minimized;
                // Application.Run gives the dialog a message loop on this thread; the thread ends
                // when the dialog closes.
                System.Windows.Forms.Application.Run(dlg);
            });
            DialogThreadObject.Name = "EVBENOR-Studio Progress Dialog";
            DialogThreadObject.Start();
            initEvent.WaitOne();
        }

        internal void FinishProgressDialog()
        {
            FinishProgressDialog(false);
        }

        private void FinishProgressDialog(bool isShutDown)
        {
            // Posts CloseDialog without waiting for it; a dialog that is null, disposed or not yet
            // visible is left as it is.
            if ((dlg != null) && (!dlg.IsDisposed) && (dlg.Visible))
            {
                dlg.BeginInvoke(new Action<bool>(dlg.CloseDialog), isShutDown);
            }
        }

        private void SetProgressDialogCount(int count, long ElapsTime, long EstTime)
        {
            // BeginInvoke needs the dialog's window handle; this is only called from
            // InitializeProgressAsync after CreateThreadAndProgressDialog has returned from its
            // wait.
            dlg.BeginInvoke(new InvokeDelegateTripleParam(dlg.SetCount), count, ElapsTime, EstTime);
        }

        private void SetPauseButtonVisibility(bool value, bool showProgressDialog)
        {
            // Hidden while the dialog is set up in InitializeProgressAsync, and shown by
            // ProcessFiles once there are C++ items to run.
            if (showProgressDialog && dlg != null) dlg.PauseIsVissible = value;
        }

        private bool ProgressDialogWantToClose(bool ShowProgressDialog)
        {
            // A nonzero WantStop means a stop was asked for; when the dialog is not shown or not
            // yet created this always reports false.
            return ((ShowProgressDialog) && (dlg != null) && (dlg.WantStop != 0));
        }

        private void UpdateTimeEstimates(long ElapsTime, long EstTime)
        {
            dlg.BeginInvoke(new InvokeDelegateDoubleParam(dlg.UpdateTimeEstimates), ElapsTime, EstTime);
        }

        private void PerformProgressDialogStep(int step)
        {
            dlg.BeginInvoke(new InvokeDelegateParam(dlg.PerformStep), step);
        }

        private void ProgressDialogWantToPause()
        {
            // Blocks the main loop thread, polling every 100 ms while the dialog is paused.
            // Analyzer threads already running carry on; only collecting results and launching new
            // files waits. A stop request ends the wait early.
            while (dlg.WantPause > 0)
            {
                if (ProgressDialogWantToClose(true))
                {
                    break;
                }

                Thread.Sleep(100);
            }
        }

        void TrayWantPause()
        {
            // The same wait for the tray icon's pause, ended early by WantToStopAnalysisRun
            // instead of the dialog's stop button.
            while (DynamicErrorListControl.Instance.tray_EVBENOR.WantPause)
            {
                if (WantToStopAnalysisRun)
                {
                    break;
                }
                Thread.Sleep(100);                
            }
        }
       
        public void SetProjectProgressDialogCount(int count)
        {
            PrjDlg.BeginInvoke(new InvokeDelegateParam(PrjDlg.SetCountDelegate), count);
        }

		public void PerformProjectProgressDialogStep(int step, string projectPath)
        {
            try
            {
                // The project's suppress file is loaded into the retired-message base before the
                // step is shown. A version mismatch is logged and the step still advances; any
                // other exception leaves this method without advancing the dialog.
                var removeMessageBase = ProcessingEngine.Instance.RetiredMessageBase;
                var suppressFilePath = SuppressionUtils.GetSuppressPath(projectPath);
                removeMessageBase.LoadProjectIntoBase(suppressFilePath);
            }
            catch (MismatchVersionException e)
            {
                Utility.LogMessageFromExtensionInBackground(String.Empty, e.Message, e.ProjectName);
            }
            PrjDlg.BeginInvoke(new InvokeDelegateParam(PrjDlg.PerformStepDelegate), step);
        }

        public bool ProjectProgressDialogWantToClose()
        {
            // Reads PrjDlg without a null check, so the project dialog must already have been
            // created.
            return PrjDlg.WantStop != 0;
        }

        public void FinishProjectProgressDialog()
        {
            // Posts MyClose only while the dialog is visible; a hidden or missing dialog is left
            // alone.
            if ((PrjDlg != null) && (PrjDlg.Visible))
            {
                PrjDlg.BeginInvoke(new InvokeDelegate(PrjDlg.MyClose));
            }
        }

        public void CreateThreadAndProjectProgressDialog(bool IsIncremental)
        {
            initEvent_PrDlg = new ManualResetEvent(false);
            // The new thread first posts a close to the analysis progress dialog, then creates the
            // project dialog and runs its message loop; the caller waits on initEvent_PrDlg with
            // no timeout until the dialog sets it.
            ProjectProgressThread = new Thread(() =>
            {
                FinishProgressDialog();
                PrjDlg = new UI.ProjectsProgress(initEvent_PrDlg);
                if (IsIncremental) PrjDlg.WindowState = FormWindowState.Minimized;
                System.Windows.Forms.Application.Run(PrjDlg);
            });
            ProjectProgressThread.Name = "EVBENOR-Studio Project Progress Dialog";
            ProjectProgressThread.Start();
            initEvent_PrDlg.WaitOne();
        }

        /// <summary>
        /// Each dialog thread is kept here only by reference; nothing in this class joins it.
        /// </summary>
        private Thread DialogThreadObject = null;

        private Thread ProjectProgressThread = null;

        /// <summary>
        /// Each dialog creation replaces these events with a new, unset one.
        /// </summary>
        private ManualResetEvent initEvent = null;
        private ManualResetEvent initEvent_PrDlg = null;

        #endregion

        #region Utility routines

        // Cut off items in passed List according to external list at the passed path
        public List<IProcessableItem> SyncWithExternalFileList(string path, List<IProcessableItem> ProjectFiles)
        {
            // Items that are not individual files are always kept. Source files are kept only when
            // a rooted path in the list names them, and each item is added once, however many
            // lines name it.
            List<IProcessableItem> intersections = new List<IProcessableItem>();
            try
            {
                using (StreamReader sr = new StreamReader(path))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        // Surrounding whitespace is trimmed first and quotes after it, so the line
                        // "C:\src\a.cpp"  becomes C:\src\a.cpp.
                        line = line.Trim();
                        line = line.Trim('"');

                        bool lineFound = false;
                        // Lines that do not name a supported file type are skipped without a
                        // message, and relative paths are skipped by the check just below.
                        if (Utility.StringIsSupportedFile(line))
                        {
                            // for items in external list we check only if it file path is rooted
                            if (!Path.IsPathRooted(line))
                                continue;

                            foreach (IProcessableItem projectFile in ProjectFiles)
                            {
                                IIndividualFileItem fileItem = projectFile as IIndividualFileItem;
                                // Non-file items are added only while a rooted, supported line is
                                // being scanned, so a list without any such line returns none of
                                // them.
                                if (fileItem == null)
                                {
                                    if (!intersections.Contains(projectFile))
                                        intersections.Add(projectFile);
                                    continue;
                                }

                                string projectPath = fileItem.GetSourceFileName();
                                
                                // FullName resolves "." and ".." segments, so C:\src\..\src\a.cpp
                                // matches C:\src\a.cpp; the comparison also ignores case.
                                FileInfo fi1 = new FileInfo(line);                            
                                FileInfo fi2 = new FileInfo(projectPath);
                                if (fi1.FullName.Equals(fi2.FullName, StringComparison.OrdinalIgnoreCase))
                                {
                                    if (!intersections.Contains(projectFile))
                                        intersections.Add(projectFile);
                                    lineFound = true;
                                }
                            }
                            // Each rooted line that names no project file gets its own log entry.
                            if (!lineFound)
                                Utility.LogMessageFromExtension(String.Empty, string.Format(Resources.CppFileNotFound, line), String.Empty);
                        }
                    }
                }
            }
            catch (FileNotFoundException)
            {
                // A missing list shows an error and returns the empty result; any other failure
                // shows its message and returns whatever had been gathered so far.
                Utility.ErrorMessage(string.Format(Resources.ExternalListNotFound, path), String.Empty);
            }
            catch (Exception ex)
            {
                Utility.ErrorMessage(ex.Message, String.Empty);
            }
            
            return intersections;
        }
        #endregion

        /// <summary>
        /// Set only by the constructor's PATH check and read by RunObmeRixExe for every analyzer
        /// launch.
        /// </summary>
        bool IsSystem32PathPresent = false;
        /// <summary>
        /// The method gets complete list of project items and filters it according to delta time mask and file and folder masks
        /// </summary>
        /// <param name="allFiles">List of items</param>
        /// <param name="RunFromCommandLine">True if it was launched via command line</param>
        /// <param name="PathExcludes">It's used due to high load coming from NeedExcludeFileByFileAndDirMasks function</param>
        private List<IProcessableItem> ApplyPreAnalysisFilters(IEnumerable<IProcessableItem> allFiles, 
                                                               bool RunFromCommandLine,
                                                               ref Hashtable PathExcludes)
        {
            FileFilteringStatus fileFilteringStatus = new FileFilteringStatus();

            bool deltaTimeMask = false;
            DateTime deltaTimePosition = new DateTime(0);
            // ModifInterval is a number of days. With a value of 3 the cutoff is this moment three
            // days ago, and only files written at or after the cutoff are kept; zero turns the
            // date filter off.
            if (SettingsManager.Instance.Settings.ModifInterval != 0)
            {
                deltaTimePosition = DateTime.Now;
                TimeSpan delta = new TimeSpan((int)SettingsManager.Instance.Settings.ModifInterval, 0, 0, 0);
                deltaTimePosition = deltaTimePosition.Subtract(delta);
                deltaTimeMask = true;
            }

            List<IProcessableItem> resultList = new List<IProcessableItem>();
            foreach (IProcessableItem tempItem in allFiles)
            {
                IIndividualFileItem fileItem = tempItem as IIndividualFileItem;
                // Items that are not single files pass straight through and are not counted in any
                // status.
                if (fileItem == null)
                {
                    resultList.Add(tempItem);
                    continue;
                }

                string fullName = fileItem.GetSourceFileName();

                // A single UNC path stops the whole filtering with an information message and
                // null, so nothing is analyzed even if the other files are local.
                if (fullName.StartsWith("\\\\"))
                {
                    Utility.InformationMessage(Resources.UNCPaths);
                    return null;
                }

                // Only package C++ items are checked for a source file that exists and a supported
                // toolset; other kinds go straight to the mask and date checks.
                if (tempItem is VSPkgCppProjectItem)
                {
                    if (!NeedCreateCfgFiles((VSPkgCppProjectItem)tempItem))
                    {
                        fileFilteringStatus.FileDoesNotExists++;
                        continue;
                    }

                    var isSupported = ((MSVCProjectEngine)ObmeRix.Package.CppProjectEngineInstance).VCToolsetIsSupported(tempItem as VSPkgCppProjectItem);

                    TraceGuard.TraceMessage("#D118DD8#-8 VCToolsetIsSupported: return value", TraceEventType.Information);
                    TraceGuard.TraceMessage("#D118DD8#-8 " + isSupported.ToString(), TraceEventType.Information);

                    if (!isSupported)
                    {
                        fileFilteringStatus.FileToolsetIsNotSupported++;
                        continue;
                    }
                }

                // The mask check comes before the date check, and its result is cached in
                // PathExcludes by full name, so the same cache later serves the output parsing.
                if (!NeedExcludeFileByFileAndDirMasks(fullName, ref PathExcludes))
                {
                    if (!deltaTimeMask)
                    {
                        resultList.Add(fileItem);
                    }
                    else
                    {
                        if (SourceFileModified(fullName, deltaTimePosition))
                            resultList.Add(fileItem);
                        else
                            fileFilteringStatus.FileFilteredByDateTime++;
                    }
                }
                else
                {
                    fileFilteringStatus.FileExcludedByFilters++;
                }
            }
            // Null means nothing to analyze, both here and for a UNC path; ProcessFiles then
            // returns at once. The warning lists the counters and is not shown for command-line
            // runs.
            if (resultList.Count == 0)
            {
                if (!RunFromCommandLine)
                    Utility.WarningMessage(Resources.CheckableFilesWereFilteredOut + fileFilteringStatus.StatusMessage);
                return null;
            }

            return resultList;
        }

        /// <summary>
        /// The method collects all additional data for passed file item and launches the analyzer in a separate thread
        /// </summary>
        private ThreadTask PrepareAndLaunchThreadForProjectItem(bool showProgressDialog, int ProjectItemIndex, ICppSourceFileItem item, PreprocessorEnum InitialPreprocessor)
        {
            try
            {
                // The thread is created before the task; if PrepareThreadTask returns null the
                // thread is never started and the file is skipped.
                Thread thread = new Thread(ProcessFile);
                thread.Name = "EVBENOR-Studio Analyzer Instance";
                // ProcessFile runs in a single-threaded apartment on this thread.
                thread.SetApartmentState(ApartmentState.STA);                

                ThreadTask task = null;

                try
                {
                    // A failed preparation is retried once after one second; a second failure goes
                    // on to the outer catch.
                    task = PrepareThreadTask(item, ProjectItemIndex, InitialPreprocessor);
                }
                catch (Exception)
                {
                    Thread.Sleep(1000);
                    task = PrepareThreadTask(item, ProjectItemIndex, InitialPreprocessor);
                }
                
                if (task == null)
                    return null;

                // The task holds its thread so the main loop can Join it, and the task itself is
                // the start argument that ProcessFile casts back.
                task.m_Thread = thread;
                thread.Start(task);
                // Spins, without sleeping, until the thread reports it is alive, so the task
                // returned to the main loop belongs to a running thread.
                do
                { }
                while (!thread.IsAlive);
                
                return task;
            }
            catch (Exception ex)
            {
                // COM and cast errors are logged with the file and project names, or "unknown"
                // when even those calls fail, and null tells the main loop to skip the file.
                // Access errors are logged the same way; anything else is rethrown to
                // ProcessFiles.
                if (ex is COMException || ex is InvalidCastException)
                {
                    string FileName = "unknown";
                    string ProjectName = "unknown";
                    try
                    {
                        FileName = item.GetSourceFileName();
                        ProjectName = item is IProjectContainingItem ? ((IProjectContainingItem) item).GetProjectName() : String.Empty;
                    }
                    catch (Exception) { /* do nothing */ }
                    Utility.LogMessageFromExtension(String.Empty, string.Format(Resources.FileAnalysisException, ex.Message + " : " + Common.GetStack(ex)), ProjectName, FileName);
                    return null;
                }
                else if (ex is UnauthorizedAccessException)
                {
                    Utility.LogMessageFromExtension(String.Empty, ex.Message, string.Empty, string.Empty);
                    return null;
                }
                else
                {   // error is unexpected - rethrow the exception up!
                    throw;
                }
            }
        }

        /// <summary>
        /// Method is going to be called in a separated thread. It prepares the analyzer command line if needed,
        /// runs the analyzer and then either writes the command file or removes the intermediate files.
        /// </summary>
        private void ProcessFile(object data)
        {
            try
            {
                var task = (ThreadTask) data;

                string cmdLine = String.Empty;
                // Standalone items get their command line and config file here on the worker
                // thread; for all other items PrepareThreadTask already wrote them on the main
                // loop thread and stored the result in LauncherCommandLine.
                if ((task.projectItem != null) && (task.projectItem is StandaloneProjectItem))
                {
                    if (task.projectItem is CLMonitoringProjectItem)
                    {
                        string clLog;
                        CLMonitoringPreprocessor realpreprocessor;
                        // A CL-monitoring item first produces its preprocessed file. The
                        // preprocessor that was actually used is then written into both the task
                        // and the item, so the config file and the dual-mode check in ProcessFiles
                        // see the same value.
                        if (!((CLMonitoringProjectItem)task.projectItem).GeneratePreprocessedFile(out clLog, out realpreprocessor))
                        {
                            Utility.LogMessageFromExtensionInBackground(String.Empty, clLog, String.Empty);
                            // If that step fails, its log is reported and the analyzer is never
                            // run for this file.
                            return;
                        }

                        task.PreprocessedBy = Common.ConvertMonitoringPreprocessorToEnginePreprocessor(realpreprocessor);
                        ((CLMonitoringProjectItem)task.projectItem).Preprocessor = Common.ConvertMonitoringPreprocessorToEnginePreprocessor(realpreprocessor);
                        ((CLMonitoringProjectItem)task.projectItem).PreprocessedInfo.preprocessor = realpreprocessor;
                    }
                    cmdLine = GenerateAnalyzerCommandLineAndCfgFile(task.projectItem, task.PreprocessedBy);
                    // Null means writing the config file failed; that failure has already been
                    // logged.
                    if (cmdLine == null)
                    {
                        return;
                    }
                }
                else
                {
                    cmdLine = task.LauncherCommandLine;
                }

                // Runs synchronously; this worker thread stays busy until the analyzer exits,
                // which is what the main loop's Join waits for.
                RunObmeRixExe(cmdLine, task);

                bool RemoveIntermediateFiles = SettingsManager.Instance.Settings.RemoveIntermediateFiles;
                if (!RemoveIntermediateFiles)
                {
                    // The .cmd file is written in the OEM code page, the one the console uses to
                    // read batch files. The file holds one call of the analyzer executable with
                    // the same arguments, so a run can be repeated by hand.
                    var encoding = Encoding.GetEncoding((int)NativeMethods.GetOEMCP());

                    TextWriter parameters = new StreamWriter(new FileStream(task.m_cmdFilename, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite), encoding);                    
                    string obmerixexepath = EnvironmentUtils.GetObmeRixExePath();
                    parameters.WriteLine("call \"" + obmerixexepath + "\"" + cmdLine);
                    parameters.Close();
                }

                if (RemoveIntermediateFiles)
                {
                    // Deletes the preprocessed, config and three command and config files named in
                    // the task; any exception in this method is reported with the solution file
                    // name.
                    Cleanup(task.m_iFilename, task.m_cfgFilename, task.m_cmdFilename, task.m_clcmdFilename, task.m_clcfgFilename);
                }
                
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex, PluginInstance.GetProjectGroupFilename());
            }
        }
        
        private ThreadTask PrepareThreadTask(ICppSourceFileItem projectItem, int ProjectItemIndex, PreprocessorEnum preprocessor)
        {
            ThreadTask task = new ThreadTask();
            // All names are built from the source path. For C:\p\a.cpp the names are
            // C:\p\a.cpp.<app name>.cmd, C:\p\a.cpp.cl.cmd and C:\p\a.cpp.cl.cfg.
            task.m_cmdFilename = GenerateCmdFilename(projectItem);
            task.m_clcmdFilename = GenerateCLcmdFilename(projectItem);
            task.m_clcfgFilename = GenerateCLcfgFilename(projectItem);

            task.m_iFilename = projectItem.GetPreprocessedFileName();
            task.m_cfgFilename = GenerateCfgNameForCpp(projectItem);            
            task.ProjectItemIndex = ProjectItemIndex;            
            task.PreprocessedBy = preprocessor;
            task.fileName = projectItem.GetSourceFileName();
            // Items without a project get an empty project name, so they all share the one
            // database file stored under the key "".
            task.projectName = projectItem is IProjectContainingItem ? ((IProjectContainingItem) projectItem).GetProjectName() : string.Empty;

            // One analyzer database temp file is made per project name, shared by all files of the
            // project and finished in EVBENORFinishKey. If its creation fails, the project's
            // files run without the database.
            if (!AnalyzerDBFiles.ContainsKey(task.projectName))
            {
                try
                {
                    string tmpFile = Path.GetTempFileName();
                    AnalyzerDBFiles.Add(task.projectName, tmpFile);                    
                }
                catch (IOException)
                {
                    Utility.LogMessageFromExtensionInBackground(String.Empty, Resources.TempFileCreationFail, task.projectName);
                }
            }
            // Standalone items keep the item and write their config later on the worker thread;
            // other items write it now, and a null result drops the file.
            if (projectItem is StandaloneProjectItem)
            {
                task.projectItem = projectItem;
            }
            else
            {
                string cmdLine = GenerateAnalyzerCommandLineAndCfgFile(projectItem, preprocessor);
                if (cmdLine == null)
                {
                    return null;
                }
                task.LauncherCommandLine = cmdLine;
                // Clearing projectItem sends ProcessFile down the branch that uses
                // LauncherCommandLine.
                task.projectItem = null;
            }

            return task;
        }

        private void RunObmeRixExe(string cmdLine, ThreadTask task)
        {
            var process = new Process();
            // Redirecting the two output streams needs UseShellExecute to be false; no console
            // window appears for each file.
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardError = true;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.CreateNoWindow = true;
            process.EnableRaisingEvents = true;
            
            process.StartInfo.FileName = EnvironmentUtils.GetObmeRixExePath();
            process.StartInfo.Arguments = cmdLine;
            // Add %windir%\System32 to %PATH%, if neccessary ( ErrVS_20120207_system32Absence )
            if (!IsSystem32PathPresent)
            {
                // Only this child's environment changes: the system directory goes in front of
                // whatever PATH it inherited, or stands alone when there is none.
                process.StartInfo.EnvironmentVariables["path"] = Environment.SystemDirectory + ';' + (process.StartInfo.EnvironmentVariables["path"] ?? String.Empty);
            }

            try
            {
                // A failed start is retried once after one second; a second failure throws to the
                // caller, ProcessFile or EVBENORFinishKey.
                process.Start();
            }
            catch (Exception)
            {
                Thread.Sleep(1000);
                process.Start();
            }

            try
            {
                // Lowering the priority can fail, for example when the process has already exited;
                // the run goes on anyway.
                process.PriorityClass = ProcessPriorityClass.BelowNormal;
            }
            catch (Exception) { /* do nothing  */ }

            // The PID is recorded so that the kill step in ChangeCurrentProcessesList can end this
            // process if the run is stopped.
            ChangeCurrentProcessesList(true, process.Id, false);
            process.ErrorDataReceived += task.ProcessStdErr;
            process.OutputDataReceived += task.ProcessStdOut;

            // Both streams are read asynchronously into the task's handlers, so neither output
            // pipe can fill up and stall the analyzer while the other is being read.
            process.BeginErrorReadLine();
            process.BeginOutputReadLine();

            // The parameterless WaitForExit also waits for the asynchronous readers to reach the
            // end of both streams, so CompileStrOutput sees every line.
            process.WaitForExit();
            ChangeCurrentProcessesList(false, process.Id, false);
            // The exit code has to be read before Close releases the process object; ProcessFiles
            // uses it to decide whether a file is run again.
            task.EVBENORExitCode = process.ExitCode;
            process.Close();

            task.CompileStrOutput();            
        }

        private string GenerateAnalyzerCommandLineAndCfgFile(ICppSourceFileItem projectItem, PreprocessorEnum preprocessor)
        {
            string iFilename = projectItem.GetPreprocessedFileName();
            // The config name is built before the try, so an ObmeRixException for a "^" in the
            // directory is not caught here. It goes up through PrepareThreadTask, is retried once
            // by PrepareAndLaunchThreadForProjectItem and then reaches the catch in ProcessFiles.
            string cfgFilename = GenerateCfgNameForCpp(projectItem);
            string fileName = projectItem.GetSourceFileName();
            string projName = projectItem is IProjectContainingItem ? ((IProjectContainingItem) projectItem).GetProjectName() : string.Empty;

            try
            {
                // An empty path means the project has no database file, because creating it failed
                // or the project is not in the table.
                string tmpFile = AnalyzerDBFiles.ContainsKey(projName) ? (string) AnalyzerDBFiles[projName] : string.Empty;

                string cmdLine = String.Empty;

                // The command line carries only the config path, with a leading space because
                // callers append it straight after the executable path. Every other setting goes
                // into the config file as key=value lines.
                cmdLine += " --cfg \"" + cfgFilename + "\"";

                using TextWriter settings = new StreamWriter(new FileStream(cfgFilename, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite), Encoding.Default);
                settings.WriteLine("source-file = " + fileName);

                // The trial-code line is written only when the license is not valid and trial
                // clicks remain, and it hashes the lowercased file name without its directory.
                if (!SettingsManager.Instance.LicenseInfo.RegistrationState.Equals(LicenseInfo.RegistrationStates.Valid) && 
                    (DynamicErrorListControl.Instance.TrialClicksRemaining > 0))
                {
                    settings.WriteLine("trial-code = " + ErrorInfo.GetHashCodeEVBENOR(Path.GetFileName(fileName.ToLower())));
                }

                // used for testing purposes:
                if (fileName.ToUpper().EndsWith("200DF32A-B2EC-435E-924F-39357D073364.CPP"))
                    throw new ObmeRixException("crash for testing purpose");

                settings.WriteLine("new-output-format=yes");

                // Path masks count as directories when they contain "\", "/" or ":". A rooted mask
                // without a drive, such as \third_party, is wrapped as *\third_party* so it
                // matches at any depth.
                List<string> excludePaths = new List<string>();
                foreach (var mask in SettingsManager.Instance.Settings.PathMasks)
                {
                    if (IsDirectoryMask(mask))
                    {
                        string excludePath = mask;
                        if (Path.IsPathRooted(mask) && !mask.Contains(":"))
                        {
                            excludePath = "*" + mask + "*";
                        }
                        excludePaths.Add(excludePath);
                    }
                }
                string platformToolsetDir = projectItem.GetPreprocessorInstallDir();
                // Directories that the item's include settings say to exclude, relative to its
                // toolset directory, are added to the masks.
                excludePaths.AddRange(projectItem.GetExcludeDirsFromIncludes(platformToolsetDir));
                foreach (var excludePath in excludePaths)
                {
                    if (excludePath.Length == 0) continue;
                    string lexcPath = excludePath;
                    // One trailing slash is removed, then spaces and quotes, so "C:\lib\" is
                    // written as exclude-path = C:\lib; entries that end up empty are not written.
                    if (excludePath.EndsWith("\\") || excludePath.EndsWith("/"))
                    {
                        lexcPath = excludePath.Remove(excludePath.Length - 1);
                    }
                    lexcPath = lexcPath.Trim();
                    if (!string.IsNullOrEmpty(lexcPath))
                        settings.WriteLine("exclude-path = " + lexcPath.Trim('"'));
                }

                // One bit is set for each group that is not disabled, and the "| 0" adds nothing.
                // With all groups on the value is 1+4+8+16 = 29; with only OP disabled it is 21;
                // with all disabled it is 0, and 1024 is written instead.
                int modeValue = (SettingsManager.Instance.Settings.Disable64BitAnalysis ? 0 : 1)
                                | 0
                                | (SettingsManager.Instance.Settings.DisableGAAnalysis ? 0 : 4)
                                | (SettingsManager.Instance.Settings.DisableOPAnalysis ? 0 : 8)
                                | (SettingsManager.Instance.Settings.DisableCSAnalysis ? 0 : 16);

                settings.WriteLine("analysis-mode=" + ((modeValue != 0) ? modeValue.ToString() : "1024"));
                settings.WriteLine("independent=no");
                // Standalone items pass their ready preprocessed file and tell the analyzer to
                // skip the compiler step.
                if (projectItem is StandaloneProjectItem)
                {
                    settings.WriteLine("skip-cl-exe = yes");
                    settings.WriteLine("i-file = " + iFilename);
                }

                int timeout = (int) SettingsManager.Instance.Settings.AnalysisTimeout;
                // The setting value 999999 is written as timeout=0; any other value is written as
                // it is.
                if (timeout == 999999)
                    timeout = 0;
                settings.WriteLine("timeout=" + timeout);

                var smallTypes = SettingsManager.Instance.Settings.TypesForNonLargeArrays;
                if (!string.IsNullOrEmpty(smallTypes))
                {
                    settings.WriteLine("safe-types-filename=" + smallTypes);
                }

                var disabledSafeTypeGroups = SettingsManager.Instance.Settings.SafeTypes;
                if (!string.IsNullOrEmpty(disabledSafeTypeGroups))
                {
                    settings.WriteLine("disabled-safe-types-groups=" + disabledSafeTypeGroups);
                }

                settings.WriteLine();

                // Only package C++ items write their project directory and toolset directory.
                if (projectItem is VSPkgCppProjectItem)
                {
                    settings.WriteLine("vcprojectdir=" + ((VSPkgCppProjectItem)projectItem).GetVCProjectDir());
                    settings.WriteLine("vcinstalldir=" + platformToolsetDir);
                }

                string platformName = projectItem.GetPlatformName(platformToolsetDir);
                settings.WriteLine("platform=" + platformName);

                string compilerParams = string.Empty;

                // Compiler parameters are produced only for items that are not standalone; for
                // standalone items compilerParams stays empty, which is also what the language and
                // unsigned-char lines below receive.
                if (!(projectItem is StandaloneProjectItem))
                {
                    using (new TraceGuard("GenerateCompilerCommandLine", TraceEventType.Information))
                    {
                        compilerParams = projectItem.GetCompilationParams(platformName, iFilename, preprocessor);

                        TraceGuard.TraceMessage("#D118DD8#-4 GenerateCompilerCommandLine: Return value is", TraceEventType.Information);

                        TraceGuard.TraceMessage("#D118DD8#-4 " + compilerParams, TraceEventType.Information);
                    }
                    settings.WriteLine("cl-params=" + compilerParams);
                }

                if (!(projectItem is StandaloneProjectItem))
                {
                    // Non-standalone items get a C++ language line from the plugin unless the
                    // parameters, file and platform call for C; standalone items use their own
                    // Language and also ask for dependencies, which come back as include lines.
                    if (!Common.ShouldCompileAsC(compilerParams, fileName, preprocessor, platformName))
                        settings.WriteLine(PluginInstance.GetCppLanguageStyle(preprocessor, compilerParams, platformName));
                    else
                        settings.WriteLine("language = C");
                }
                else
                {
                    settings.WriteLine("language = " + ((StandaloneProjectItem)projectItem).Language);
                    settings.WriteLine("display-dependencies=yes");
                }
                settings.WriteLine(projectItem.GetUnsignedChar(compilerParams));

                // With a database file, each file's run writes into it at the in-progress stage;
                // EVBENORFinishKey later runs the finish stage on the same file.
                if (!String.IsNullOrEmpty(tmpFile))
                {
                    settings.WriteLine("analyzer-db-file= " + tmpFile);
                    settings.WriteLine("stage=inprogress");
                }

                settings.WriteLine("remove-intermediate-files=" + (SettingsManager.Instance.Settings.RemoveIntermediateFiles ? "yes" : "no"));

                // Both VisualCPP and VisualCPPAfterClang write "visualcpp"; Borland writes
                // "bcc_clang64" for the win64 platform and "bcc" for any other; unknown values
                // write "unknown".
                if (preprocessor == PreprocessorEnum.VisualCPPAfterClang)
                {
                    settings.WriteLine("preprocessor= visualcpp");
                }
                else if (preprocessor == PreprocessorEnum.VisualCPP)
                {
                    settings.WriteLine("preprocessor= visualcpp");
                }
                else if (preprocessor == PreprocessorEnum.Clang)
                {
                    settings.WriteLine("preprocessor= clang");
                }
                else if (preprocessor == PreprocessorEnum.BorlandCpp)
                {
                    if (platformName.Equals("win64", StringComparison.InvariantCultureIgnoreCase))
                    {
                        settings.WriteLine("preprocessor= bcc_clang64");
                    }
                    else
                    {
                        settings.WriteLine("preprocessor= bcc");
                    }
                }
                else if (preprocessor == PreprocessorEnum.gcc)
                {
                    settings.WriteLine("preprocessor= gcc");
                }
                else
                {
                    settings.WriteLine("preprocessor= unknown");
                }

                if (!string.IsNullOrEmpty(SettingsManager.Instance.Settings.SourceTreeRoot))
                {
                    // Trailing separators are trimmed from the source-tree root, so C:\src\ is
                    // written as C:\src.
                    settings.WriteLine("sourcetree-root = " + SettingsManager.Instance.Settings.SourceTreeRoot.TrimEnd(Path.DirectorySeparatorChar));
                }

                settings.Close();

                return cmdLine;
            }
            catch (IOException ex)
            {
                // Only write failures are caught: they are logged against the project and file,
                // and null makes the caller skip the file.
                Utility.LogMessageFromExtensionInBackground(String.Empty, string.Format(Resources.FailedToWriteConfig, ex.Message), projName, fileName);
                return null;
            }
        }

        private bool NeedCreateCfgFiles(ICppSourceFileItem projectItem)
        {
            // Only tests that the source file exists; a missing file is counted as "does not
            // exist" by ApplyPreAnalysisFilters.
            if (File.Exists(projectItem.GetSourceFileName()))
            {
                return true;
            }
            return false;
        }

        private bool NeedExcludeFileByFileAndDirMasks(string fileName, ref Hashtable PathExcludes)
        {
            // The cache is checked first. Every later return path stores its answer, except an
            // empty name, which returns false without being cached.
            if (PathExcludes.Contains(fileName))
            {
                return (bool)PathExcludes[fileName];
            }

            using (new TraceGuard(MethodBase.GetCurrentMethod().Name, fileName, TraceEventType.Verbose))
            {
                bool retVal = false;
                try
                {
                    if (string.IsNullOrEmpty(fileName))
                    {
                        retVal = false;
                        return retVal;
                    }

                    string normFileName = Common.NormalizePathMask(fileName);


                    // File masks are tested against the file name alone. Text without wildcards is
                    // a case-insensitive prefix, so a mask moc_ excludes moc_widget.cpp; any mask
                    // that did not match that way is then tried as a wildcard pattern.
                    foreach (var mask in SettingsManager.Instance.Settings.FileMasks)
                    {
                        string normMask = Common.NormalizePathMask(mask);
                        string cutFileName = Path.GetFileName(normFileName);
                        if (!string.IsNullOrEmpty(normMask))
                        {
                            if (!Common.IsMask(normMask) && cutFileName.StartsWith(normMask, StringComparison.InvariantCultureIgnoreCase))
                            {
                                retVal = true;
                                PathExcludes.Add(fileName, retVal);
                                return retVal;
                            }

                            if (FitsMask(cutFileName, normMask))
                            {
                                retVal = true;
                                PathExcludes.Add(fileName, retVal);
                                return retVal;
                            }
                        }
                    }


                    // Path masks are tested against the whole normalized path: first as a prefix,
                    // then wrapped in * on both sides, so the mask text matches anywhere in the
                    // path.
                    foreach (var mask in SettingsManager.Instance.Settings.PathMasks)
                    {
                        string normMask = Common.NormalizePathMask(mask);
                        if (!string.IsNullOrEmpty(normMask))
                        {
                            if (!Common.IsMask(normMask) && normFileName.StartsWith(normMask, StringComparison.InvariantCultureIgnoreCase))
                            {
                                retVal = true;
                                PathExcludes.Add(fileName, retVal);
                                return retVal;
                            }
                            if (FitsMask(normFileName, "*" + normMask + "*"))
		                    {
                                retVal = true;
                                PathExcludes.Add(fileName, retVal);
                                return retVal;
                            }
                        }
                    }
                    retVal = false;
                    PathExcludes.Add(fileName, retVal);
                    return retVal;
                }
                catch (Exception)
                {                    
                    throw;
                }
                finally
                {
                    TraceGuard.TraceMessage("#D118DD8#-7 NeedExcludeFileByFileAndDirMasks: returning with value", TraceEventType.Verbose);
                    TraceGuard.TraceMessage("#D118DD8#-7 " + retVal.ToString(), TraceEventType.Verbose);
                }
            }
        }

        private bool SourceFileModified(string name, DateTime DeltaTime)
        {
            try
            {
                // A file written at or after the cutoff counts as modified. For a missing file
                // GetLastWriteTime returns a fixed earliest time, so that file counts as
                // unmodified; an overlong path also gives false, and other errors are logged.
                var fi = new FileInfo(name);
                DateTime LWTime = File.GetLastWriteTime(fi.FullName);
                if (DeltaTime.CompareTo(LWTime) <= 0) return true;
                return false;
            }
            catch (PathTooLongException)
            {
                return false;
            }
            catch (Exception ex)
            {
                Utility.LogMessageFromExtension(String.Empty, ex.Message, String.Empty);
                return false;
            }
        }


        /// <summary>
        /// Check passed file name for passing specified *file* mask
        /// </summary>
        /// <param name="fileName">Target file name/path</param>
        /// <param name="fileMask">File mask</param>
        private bool FitsMask(string fileName, string fileMask)
        {
            // An empty mask matches nothing; PathMatchSpec returns nonzero when the name fits the
            // wildcard pattern.
            if (string.IsNullOrEmpty(fileMask))
                return false;

            return NativeMethods.PathMatchSpec(fileName, fileMask) != 0;
        }

        private void CleanupImpl(string iFilename, string cfgFilename, string cmdFilename, string clcmdFilename, string clcfgFilename)
        {
            // File.Delete does nothing for an absent file, so a throw comes from a file that
            // exists but cannot be removed or from a missing directory. The first throw skips the
            // deletions after it in that attempt.
            File.Delete(iFilename);
            File.Delete(cfgFilename);
            File.Delete(cmdFilename);
            File.Delete(clcmdFilename);
            File.Delete(clcfgFilename);
        }

        private void Cleanup(string iFilename, string cfgFilename, string cmdFilename, string clcmdFilename, string clcfgFilename)
        {
            try
            {
                // The retry deletes all five names again from the first; names already removed are
                // absent and are passed over by File.Delete.
                CleanupImpl(iFilename, cfgFilename, cmdFilename, clcmdFilename, clcfgFilename);
            }
            catch(Exception)
            {
                // retry if something went wrong, once!
                Thread.Sleep(500);
                try
                {
                    CleanupImpl(iFilename, cfgFilename, cmdFilename, clcmdFilename, clcfgFilename);
                }
                catch (Exception)
                {
                    // silently ignore error if something failed second time
                }
            }
        }

        private bool IsDirectoryMask(string fileMask)
        {
            // For example, *.h is a file mask, while C:\x and lib/ are directory masks.
            return fileMask.Contains(@"\") || fileMask.Contains("/") || fileMask.Contains(":");
        }

        

        private string GenerateCfgNameForCpp(ICppSourceFileItem projectItem)
        {
            string fileName = projectItem.GetSourceFileName();
            const string incorrectSymbol = @"^";
            // Without "^" the name is the source path plus ".<app name>.cfg". A "^" in the
            // directory throws; in the file name it becomes "_", so C:\p\a^b.cpp gives
            // C:\p\a_b.cpp.<app name>.cfg.
            if (!fileName.Contains(incorrectSymbol))
            {
                return fileName + "." + EnvironmentUtils.GetAppName() + ".cfg";
            }
            else
            {
                FileInfo originalFileInfo = new FileInfo(fileName);
                if (originalFileInfo.DirectoryName.Contains(incorrectSymbol))
                {
                    throw new ObmeRixException(string.Format(Resources.IncorrectCharacterInDirectory, originalFileInfo.DirectoryName));
                }
                string fileTempName = originalFileInfo.Name;
                if (fileTempName.Contains(incorrectSymbol))
                {
                    fileTempName = fileTempName.Replace(incorrectSymbol, "_");
                }
                string tempDir = originalFileInfo.DirectoryName;
                // A separator is added only when the directory does not already end with one.
                if (!tempDir.EndsWith(@"\") && !tempDir.EndsWith("/"))
                    tempDir = tempDir + @"\";
                return tempDir + fileTempName + "." + EnvironmentUtils.GetAppName() + ".cfg";
            }
        }

        private string GenerateCmdFilename(ICppSourceFileItem projectItem)
        {
            // Same path plus the app name and .cmd; ProcessFile writes it only when intermediate
            // files are kept.
            return projectItem.GetSourceFileName() + "." + EnvironmentUtils.GetAppName() + ".cmd";
        }

        private string GenerateCLcmdFilename(ICppSourceFileItem projectItem)
        {
            // These two names carry no app name, only .cl.cmd and .cl.cfg after the source path;
            // Cleanup deletes them with the other intermediate files.
            return projectItem.GetSourceFileName() + ".cl.cmd";
        }
                
        private string GenerateCLcfgFilename(ICppSourceFileItem projectItem)
        {
            return projectItem.GetSourceFileName() + ".cl.cfg";
        }

        private void ProcessAnalyzerOutput(string fileName, string projectName, string strStandardError, string strStandardOutput,
                                                bool LargeFileMode, ref List<ErrorInfo> ParsedOutputLines, ref Hashtable PathExcludes)
        {
            // When either stream is null nothing is parsed, so a task that never ran the analyzer
            // adds no messages.
            if (strStandardError == null || strStandardOutput == null)
                return;
            char separator = '\n';
            // Splitting on "\n" alone leaves a trailing "\r" on each line, which is why the
            // file-name comparisons below add "\r" to their text.
            string[] lines = strStandardError.Split(separator);
            string[] outputLines = strStandardOutput.Split(separator);
            
            using (TraceGuard tg = new TraceGuard(MethodBase.GetCurrentMethod().Name, "Number of lines in stdout: " + outputLines.Length, TraceEventType.Information))
            {
                List<string> sLines = new List<string>();

                for (int i = 0; i < lines.Length; i++)
                {
                    // Error-stream lines about a file used by another process are dropped; the
                    // others come first, ahead of the output lines.
                    if (!lines[i].Contains("The process cannot access the file because it is being used by another process"))
                    {
                        sLines.Add(lines[i]);
                    }
                }
                string fileNameLocal = string.Empty;
                string fullFileName = string.Empty;
                if (!string.IsNullOrEmpty(fileName))
                {
                    // For C:\P\A.cpp this gives "c:\p\a.cpp:\r" and "A.cpp\r", so output lines
                    // that only repeat the source name, with either slash style, are dropped.
                    FileInfo fi = new FileInfo(fileName);
                    fullFileName = fi.FullName.ToLower() + ":\r";
                    fileNameLocal = fi.Name + "\r";
                }

                for (int i = 0; i < outputLines.Length; i++)
                {
                    string tempLine = outputLines[i];
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        // This filtering, including the two compiler banner lines, happens only
                        // when a file name is given; the log-loading and finish-stage calls pass
                        // an empty one.
                        if ((fileNameLocal == tempLine) || (fullFileName == tempLine.ToLower())
                            || (fullFileName == tempLine.ToLower().Replace('/', '\\'))
                            || ((tempLine.Contains("Embarcadero C++")) && (tempLine.Contains("Win")) && (tempLine.Contains("Copyright (c)")))
                            || ((tempLine.Contains("CodeGear C++")) && (tempLine.Contains("Win")) && (tempLine.Contains("Copyright (c)"))))
                            continue;
                    }
                    // Lines containing " warning D9" are dropped whether or not a file name was
                    // given.
                    if (tempLine.Contains(" warning D9"))
                        continue;
                    sLines.Add(tempLine);
                }

                List<string> includes = new List<string>();

                const string includeLineStart = "<}include{>";
                bool useRetired = true;
                string suppressPath = PluginInstance.GetSuppressFilePath(projectName);
                foreach (string line in sLines)
                {
                    if (string.IsNullOrEmpty(line))
                    {
                        continue;
                    }

                    if (line.StartsWith("\0", StringComparison.Ordinal)) //Skip compiler logo
                        continue;

                    // Include marker lines are not messages: the text after the marker is trimmed
                    // and collected, then handed to DependenciesFound once at the end, if there is
                    // any and a handler is set.
                    if (line.StartsWith(includeLineStart))
                    {
                        string include = line.Substring(includeLineStart.Length).Trim();
                        includes.Add(include);
                        continue;
                    }

                    // GetErrorInfo returns null for lines that are not messages, and those lines
                    // are skipped.
                    ErrorInfo ei = Common.GetErrorInfo(line, fileName, projectName);

                    if (ei == null)
                        continue;

                    // During live analysis, messages in files matched by the exclusion masks are
                    // dropped unless their code starts with v0 in either case. LargeFileMode, used
                    // for loading logs, skips this check, so loaded logs keep every message.
                    if (!LargeFileMode && !ei.ErrorCode.StartsWith("v0", StringComparison.InvariantCultureIgnoreCase) && NeedExcludeFileByFileAndDirMasks(SettingsManager.Instance.Settings.TransformPathToAbsolute(ei.FileName), ref PathExcludes))  continue;

                    if (ei.AnalyzerType == AnalyzerType.GPAAnalyzer)
                    {
                        // GPA analyzer messages keep a path relative to the source-tree root,
                        // while the clone gets an absolute path that is used only for the retired
                        // lookup.
                        ei.FileName = SettingsManager.Instance.Settings.TransformPathToRelative(ei.FileName);
                    }

                    ErrorInfo msg = ei.Clone();
                    msg.FileName = SettingsManager.Instance.Settings.TransformPathToAbsolute(msg.FileName);
                    if (useRetired)
                    {
                        try
                        {
                            var removeMessageBase = ProcessingEngine.Instance.RetiredMessageBase;
                            // A message is marked retired only when the project has a suppress
                            // file and the message is not the trial-restriction placeholder. After
                            // one version-mismatch error, useRetired stays false for the rest of
                            // this call, so later lines are not looked up.
                            if (!String.IsNullOrEmpty(suppressPath) && msg.FileName != "TRIAL RESTRICTION" && removeMessageBase.ContainsMessage(suppressPath, msg))
                                ei.IsRetired = true;
                        }
                        catch (MismatchVersionException e)
                        {
                            Utility.LogMessageFromExtensionInBackground(String.Empty, e.Message, e.ProjectName);
                            useRetired = false;
                        }
                    }

                    ParsedOutputLines.Add(ei);
                }
                if (includes.Count > 0 && DependenciesFound != null)
                    DependenciesFound(includes);
            }
        }

        public void LoadUnparsedLog(object param)
        {
            try
            {
                using (new ProcessingStarted())
                {
                    // The parameter is an object array whose first element is the log path; the
                    // list is cleared before the log is parsed.
                    string LogFileName = ((object[])param)[0] as string;
                    DynamicErrorListControl.Instance.ClearErrorList();
                    ProcessUnparsedOutput(LogFileName);
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        public void ProcessUnparsedOutput(string logFileName)
        {
            ProcessUnparsedOutput(logFileName, String.Empty);
        }

        public void ProcessUnparsedOutput(string logFileName, string projectName)
        {
            using (new TraceGuard(MethodBase.GetCurrentMethod().Name, TraceEventType.Information))
            {
                try
                {
                    if (string.IsNullOrEmpty(logFileName))
                    {
                        return;
                    }
                    // The project name changes as "Project:" headers are read, and the current
                    // name carries over from one chunk to the next.
                    if (projectName == null) projectName = String.Empty;

                    DynamicErrorListControl.Instance.RefreshErrorList();

                    Hashtable PathExcludes = new Hashtable();

                    List<string> lines = new List<string>();
                    using (StreamReader sr = new StreamReader(logFileName))
                    {
                        const string obmeRixProjectDelimiter = "Project:";
                        string line = string.Empty;
                        while ((line = sr.ReadLine()) != null)
                        {
                            // Header lines are always kept; other lines are kept only when the
                            // same text is not already in the current chunk. The check compares
                            // the raw line with stored trimmed lines and scans the whole chunk
                            // each time.
                            if (line.StartsWith(obmeRixProjectDelimiter) || !lines.Contains(line))
                                lines.Add(line.Trim());

                            // A chunk is flushed at 20000 kept lines or at the end of the stream;
                            // an empty file never enters the loop and appends nothing.
                            if (lines.Count == 20000 || sr.EndOfStream)
                            {
                                List<ErrorInfo> addToList = new List<ErrorInfo>();
                                // The leading "\n" makes text before the first header its own
                                // piece starting with a newline, so it keeps the current project.
                                // A piece such as " Foo\r\nline1" gives the project Foo and the
                                // body line1.
                                string[] reports = ("\n" + String.Join(Environment.NewLine, lines.ToArray())).Split(new string[] { obmeRixProjectDelimiter }, StringSplitOptions.RemoveEmptyEntries);

                                for (int i = 0; i < reports.Length; i++)
                                {
                                    int delimiterIndex = reports[i].IndexOf('\n');
                                    // A piece with no newline, such as a header that is the last
                                    // line of a chunk, is skipped and does not change the project
                                    // name.
                                    if (delimiterIndex >= 0)
                                    {
                                        if (delimiterIndex > 0)
                                        {
                                            projectName = reports[i].Substring(0, delimiterIndex).Trim();
                                            if (reports[i].Length > delimiterIndex + 1)
                                                reports[i] = reports[i].Substring(delimiterIndex + 1);
                                        }
                                        // The chunk goes in as standard output with an empty error
                                        // stream, an empty file name and LargeFileMode on.
                                        ProcessAnalyzerOutput(String.Empty, projectName, String.Empty, reports[i], true, ref addToList, ref PathExcludes);
                                    }
                                }
                                DynamicErrorListControl.Instance.AppendMessagesToErrorList(addToList);
                                lines.Clear();
                            }
                        }
                    }
                    TraceGuard.TraceMessage("#D118DD8#-5 ProcessUnparsedOutput: number of messages in DataTable is " + DynamicErrorListControl.Instance.Plog.NumberOfRows, TraceEventType.Information);
                }
                catch (Exception ex)
                {
                    Utility.ProcessInternalError(ex, PluginInstance.GetProjectGroupFilename());
                }
            }
        }

        private void EVBENORFinishKey(ref Hashtable PathExcludes)
        {
            // Runs once after the main loop, only when the run was neither stopped nor shut down.
            // One finish-stage analyzer run per project executes in turn on the calling thread,
            // and its parsed messages are appended straight to the list.
            foreach (string prj in AnalyzerDBFiles.Keys)
            {
                string tmpFileName = (string) AnalyzerDBFiles[prj];
                ThreadTask task = new ThreadTask();

                string cmdLine = "--analyzer-db-file \"" + tmpFileName + " \" --stage finish";
                RunObmeRixExe(cmdLine, task);

                // cleanup
                try
                {
                    // Deletion errors are ignored; the table itself is not cleared here, only at
                    // the start of the next ProcessFiles run.
                    File.Delete(tmpFileName);
                }
                catch (Exception)
                {                	
                }

                // ignore file name output for stage finish
                string fakeFileName = string.Empty;
                List<ErrorInfo> addToList = new List<ErrorInfo>();
                ProcessAnalyzerOutput(fakeFileName, prj, task.strStandardOutput, task.strStandardError, false, ref addToList, ref PathExcludes);
                DynamicErrorListControl.Instance.AppendMessagesToErrorList(addToList);
            }
        }

        private bool WantToBreakFromMainProcessingLoop(bool showProgressDialog, ref bool AnalysisWasAborted, ref bool shutDownPending)
        {
            // An IDE shutdown, a stop from the dialog or a stop request each mark the run as
            // aborted; only the shutdown also sets shutDownPending, which later decides how the
            // dialog is closed.
            if (PluginInstance.IDEWantsShutDown() || ProgressDialogWantToClose(showProgressDialog) || WantToStopAnalysisRun)
            {
                if (PluginInstance.IDEWantsShutDown())
                    shutDownPending = true;

                AnalysisWasAborted = true;
                return true;
            }
            else
                if (Utility.ProcessInternalErrorFlag)
                {
                    // The internal-error flag is reset as it is read, so it breaks the loop once
                    // without marking the run as aborted; later checks in the same pass no longer
                    // see it.
                    Utility.ProcessInternalErrorFlag = false;
                    return true;
                }

            return false;
        }

        /// <summary>
        /// Written by StopAnalysis and by the cancel handling in the C# project progress dialog,
        /// and read by the main loop thread, hence volatile.
        /// </summary>
        private volatile bool WantToStopAnalysisRun = false;

        void ChangeCurrentProcessesList(bool AddToList, int PID, bool MassacreAll)
        {
            // All list changes happen under this lock, because RunObmeRixExe adds and removes IDs
            // from several analyzer threads at once.
            lock (CurrentEVBENORProcesses)
            {
                if (MassacreAll)
                {
                    // The kill mode does nothing when no IDs are recorded. Otherwise it kills only
                    // processes named after the app whose IDs are in the list, then empties the
                    // list.
                    if (CurrentEVBENORProcesses.Count == 0)
                        return;
                    foreach (var process in Process.GetProcessesByName(EnvironmentUtils.GetAppName()))
                    {
                        if (CurrentEVBENORProcesses.Contains(process.Id))
                        {
                            // Taskkill with /T /F ends the process together with its child
                            // processes, forcibly; Process.Start does not wait for Taskkill to
                            // finish.
                            var killproc = new ProcessStartInfo("Taskkill.exe")
                            {
                                Arguments = " /PID " + process.Id.ToString() + " /T /F",
                                UseShellExecute = false,
                                WorkingDirectory = Environment.GetFolderPath(Environment.SpecialFolder.System),
                                CreateNoWindow = true
                            };
                            Process.Start(killproc);
                        }
                    }

                    (CurrentEVBENORProcesses).Clear();
                    return;
                }

                if (AddToList)
                {
                    // Adding an ID twice or removing one that is absent changes nothing.
                    if (!CurrentEVBENORProcesses.Contains(PID))
                    {
                        (CurrentEVBENORProcesses).Add(PID);
                    }
                }
                else
                {
                    if (CurrentEVBENORProcesses.Contains(PID))
                    {
                        (CurrentEVBENORProcesses).Remove(PID);
                    }
                }
            }
        }

        /// <summary>
        /// This class only clears it, at the start of each run and after the post-analysis actions.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> PrecompiledHeadersInCurrentRun =
            new Dictionary<string, Dictionary<string, string>>();

        public void ProcessFiles(List<IProcessableItem> allFiles, bool showProgressDialog, bool RunFromCommandLine, bool IsIncremental, bool DualPreprocessorMode)
        {
            using (new TraceGuard(MethodBase.GetCurrentMethod().Name, TraceEventType.Information))
            {
                try
                {
                    // Clears any stop left over from the previous run before anything else is
                    // checked.
                    WantToStopAnalysisRun = false;

                    Hashtable PathExcludes = new Hashtable();

                    // Per-run state is reset here: the log is marked unmodified, the
                    // precompiled-header map and database files are cleared, and license data is
                    // reloaded for the trial check in the config writer.
                    DynamicErrorListControl.Instance.LogModified = false;
                    PrecompiledHeadersInCurrentRun.Clear();
                    AnalyzerDBFiles.Clear();
                    TraceGuard.TraceMessage("#D118DD8#-9 ProcessFiles: Number of files on enter: " + allFiles.Count, TraceEventType.Information);
                    SettingsManager.Instance.LicenseInfo.Reload();

                    // Incremental runs never show the progress dialog; they animate the tray icon
                    // instead.
                    if (IsIncremental)
                    {
                        showProgressDialog = false;
                        DynamicErrorListControl.Instance.tray_EVBENOR.BeginAnimation();
                    }

                    // Kills analyzer processes recorded by an earlier run before any new one
                    // starts.
                    ChangeCurrentProcessesList(false, 0, true);

                    // A null result returns silently here, because the filter has already shown
                    // any message.
                    var filterApplied = ApplyPreAnalysisFilters(allFiles, RunFromCommandLine, ref PathExcludes);
                    if (filterApplied == null)
                    {
                        return;
                    }

                    // Items are split into C# container items and C++ source items; an item of
                    // both kinds lands in both lists, and an item of neither is dropped.
                    var vsProjectItems = filterApplied.Where(item => item is ICsProjectContainingItem).Select(item => (ICsProjectContainingItem) item).ToList();
                    var compilableItems = filterApplied.Where(item => item is ICppSourceFileItem).Select(item => (ICppSourceFileItem)item).ToList();

                    // Only the first C++ item checks the compiler; if it fails the run returns
                    // without further steps here.
                    if (compilableItems.Count > 0 && !compilableItems[0].IsCompilerRight())
                    {
                        return;
                    }

                    if (DynamicErrorListControl.Instance != null)
                    {
                        if (IsIncremental)
                            DynamicErrorListControl.Instance.tray_EVBENOR.ShowIcon();
                        else
                            DynamicErrorListControl.Instance.tray_EVBENOR.HideIcon();
                    }

                    RetiredMessageBase.ResetMessageBase();

                    PluginInstance.NativeIDEStatusBar_SetText(Resources.AnalysisStarted);

                    var incrementalTimeElapsed = false;
                    var analysisWasAborted = false;
                    var shutDownPending = false;

                    AnalyzerServiceSession session = null;

                    if (vsProjectItems.Count > 0)
                    {
                        // A service session exists only when there are C# items; ProcessCsFiles
                        // and the progress count use it.
                        session = new AnalyzerServiceSession();
                    }

                    // Progress setup runs on a pool task while the C# items are processed. Its
                    // start time and total count are read through Result after ProcessCsFiles
                    // returns, and inside the C# FileAnalyzed handler.
                    var initializeProgressTask = InitializeProgressAsync(showProgressDialog, IsIncremental, compilableItems.Count, session);

                    var csFilesProcessed = 0;
                    if (vsProjectItems.Count > 0)
                    {
                        // All C# items finish before any C++ file is launched; the count they
                        // return offsets the C++ progress figures.
                        csFilesProcessed = ProcessCsFiles(vsProjectItems, showProgressDialog, ref analysisWasAborted, ref shutDownPending, initializeProgressTask, session);
                    }

                    var startTime = initializeProgressTask.Result.Item1;
                    var projectItemsCount = initializeProgressTask.Result.Item2;

                    int ThreadCount = SettingsManager.Instance.Settings.ThreadCount;
                    // Incremental runs leave one processor free: with 8 processors and a setting
                    // of 8, 7 threads are used. With one processor, or when the setting is already
                    // lower, the setting is kept.
                    if (IsIncremental && (Environment.ProcessorCount > 1))
                        if (ThreadCount > Environment.ProcessorCount - 1)
                            ThreadCount = Environment.ProcessorCount - 1;

                    int itemIndex = 0;
                    DynamicErrorListControl.Instance.Plog.FillMetadataTable(PluginInstance.GetProjectGroupFilename(), PluginInstance.GetIDEVersion());
                    List<ThreadTask> runningTasks = new List<ThreadTask>();
                    List<ErrorInfo> FoundSolidMessages = new List<ErrorInfo>();

                    Stopwatch UnimportantThreadsStopwatch = new Stopwatch();
                    UnimportantThreadsStopwatch.Start();
                    // Found messages are shown in batches every 15 s at first. After a flush, the
                    // wait grows to 30 s above 20000 rows, 60 s above 100000 and 120 s above
                    // 200000, and it never shrinks during the run.
                    int delayBeforePropagation = 15000;
                    if (compilableItems.Count > 0) 
                        SetPauseButtonVisibility(true, showProgressDialog);

                    // The loop goes on while files remain to be launched and the incremental time
                    // limit has not been reached, or while tasks are still running or messages are
                    // still waiting to be shown.
                    while ((itemIndex < compilableItems.Count && !incrementalTimeElapsed) || (runningTasks.Count != 0 || FoundSolidMessages.Count != 0))
                    {
                        // Walks the tasks backwards so that RemoveAt does not shift entries not
                        // yet visited. Join(100) waits up to 100 ms for each unfinished task, so
                        // four busy tasks can add 400 ms to a pass.
                        for (int taskIndex = runningTasks.Count; taskIndex > 0; taskIndex--)
                        {
                            if (!runningTasks[taskIndex - 1].m_Thread.Join(100))
                            {
                                continue;
                            }

                            var task = runningTasks[taskIndex - 1];

                            // While the IDE is shutting down, finished tasks are neither parsed
                            // nor removed; the break check below ends the loop.
                            if (!PluginInstance.IDEWantsShutDown())
                            {
                                // Exit code 2 from a Clang pass in dual preprocessor mode marks a
                                // run to be repeated; any other code or pass, or single mode, means
                                // the output is final and is parsed now.
                                if (!DualPreprocessorMode || task.EVBENORExitCode != 2 || task.PreprocessedBy != PreprocessorEnum.Clang)
                                {
                                    // Results go into FoundSolidMessages and reach the list only
                                    // at the next batch flush.
                                    ProcessAnalyzerOutput(task.fileName, task.projectName, task.strStandardError, task.strStandardOutput, false, ref FoundSolidMessages, ref PathExcludes);
                                    runningTasks.RemoveAt(taskIndex - 1);

                                    // update progress dialog time estimate:
                                    if (showProgressDialog)
                                    {
                                        var elapsTime = DateTime.Now - startTime;
                                        // The estimate is the files left times the average time
                                        // per file. With 100 files, 10 launched and 50 s elapsed,
                                        // that is 90 × 5 s = 450 s; itemIndex counts launched
                                        // files, not finished ones.
                                        var estTime = new TimeSpan((projectItemsCount - (itemIndex + csFilesProcessed)) * (elapsTime.Ticks / (itemIndex + csFilesProcessed)));
                                        UpdateTimeEstimates(elapsTime.Ticks, estTime.Ticks);
                                    }
                                }
                                else
                                {
                                    // in dual mode a file that failed with Clang is analyzed again with Visual C++
                                    if (WantToBreakFromMainProcessingLoop(showProgressDialog, ref analysisWasAborted, ref shutDownPending))
                                    {
                                        break;
                                    }
                                    // The same list index is run again with the VisualCPP
                                    // preprocessor; if that launch returns null the file is
                                    // dropped without any output.
                                    var newTask = PrepareAndLaunchThreadForProjectItem(showProgressDialog, task.ProjectItemIndex,
                                                                                       compilableItems[task.ProjectItemIndex],
                                                                                       PreprocessorEnum.VisualCPP);
                                    if (newTask != null)
                                        runningTasks.Add(newTask);
                                    runningTasks.RemoveAt(taskIndex - 1);
                                }
                            }
                        }

                        if (IsIncremental)
                        {
                            var timeSpan = DateTime.Now - startTime;
                            // After 60 s, and once at least one file has been launched, an
                            // incremental run stops launching; tasks already running are still
                            // collected.
                            if (timeSpan.TotalSeconds >= 60 && itemIndex > 0)
                            {
                                incrementalTimeElapsed = true;
                            }
                        }

                        if (WantToBreakFromMainProcessingLoop(showProgressDialog, ref analysisWasAborted, ref shutDownPending)) 
                            break;

                        var timeSpan1 = UnimportantThreadsStopwatch.Elapsed;
                        // Once every file has been launched the batch is flushed on every pass,
                        // even when it is empty; before that, only after the delay has passed and
                        // messages are waiting.
                        if (((timeSpan1.TotalMilliseconds >= delayBeforePropagation) && (FoundSolidMessages.Count > 0)) 
                            || (itemIndex >= compilableItems.Count))
                        {
                            AppendNewMessages(FoundSolidMessages);
                            FoundSolidMessages.Clear();

                            int VisibleRows = DynamicErrorListControl.Instance.Plog.NumberOfRows;
                            if (VisibleRows > 200000)
                                delayBeforePropagation = 120000;
                            else
                                if (VisibleRows > 100000)
                                    delayBeforePropagation = 60000;
                                else
                                    if (VisibleRows > 20000)
                                        delayBeforePropagation = 30000;

                            UnimportantThreadsStopwatch.Reset();
                            UnimportantThreadsStopwatch.Start();
                        }

                        while (runningTasks.Count < ThreadCount && itemIndex < compilableItems.Count && !incrementalTimeElapsed)
                        {
                            // A file is not started while a running task uses the same
                            // preprocessed or source file, because the config, command and
                            // preprocessed names are derived from those paths; filling stops for
                            // this pass so the launch order is kept.
                            if (runningTasks.Count > 0)
                            {
                                bool alreadyProcessed = false;
                                FileInfo fiNew1 = new FileInfo(compilableItems[itemIndex].GetPreprocessedFileName());
                                FileInfo fiNew2 = new FileInfo(compilableItems[itemIndex].GetSourceFileName());
                                foreach (var priorTask in runningTasks)
                                {
                                    FileInfo fiOld1 = new FileInfo(priorTask.m_iFilename);
                                    FileInfo fiOld2 = new FileInfo(priorTask.fileName);
                                    if (fiOld1.FullName.Equals(fiNew1.FullName, StringComparison.InvariantCultureIgnoreCase) ||
                                        fiOld2.FullName.Equals(fiNew2.FullName, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        alreadyProcessed = true;
                                        break;
                                    }
                                }
                                if (alreadyProcessed)
                                {
                                    break;     // do not try to create any more instances until the same code file is processed            
                                }
                            }

                            if (WantToBreakFromMainProcessingLoop(showProgressDialog, ref analysisWasAborted, ref shutDownPending))
                            {
                                break;
                            }

                            // itemIndex advances even when the launch returns null, so skipped
                            // files still count toward progress.
                            var launchedTask = PrepareAndLaunchThreadForProjectItem(showProgressDialog, itemIndex, compilableItems[itemIndex], compilableItems[itemIndex].GetInitialPreprocessor());
                            if (launchedTask != null)
                                runningTasks.Add(launchedTask);

                            itemIndex++;
                            PluginInstance.NativeIDEStatusBar_MakeProgress(true, Resources.AnalysisStarted, itemIndex + csFilesProcessed, projectItemsCount);
                            if (showProgressDialog)
                            {
                                PerformProgressDialogStep(1);
                            }
                        }

                        if (WantToBreakFromMainProcessingLoop(showProgressDialog, ref analysisWasAborted, ref shutDownPending))
                        {
                            break;
                        }

                        // Both pause waits block here, between the launch phase and the next pass.
                        if (showProgressDialog)
                        {
                            ProgressDialogWantToPause();
                        }

                        TrayWantPause();

                        // Closing the solution ends the loop without the abort flag being set.
                        if (!PluginInstance.IsProjectGroupOpen())
                            break;

                        // The one-second sleep sets the pace of each pass; a shutdown seen after
                        // it breaks the loop while SafeToControlShutdown is still true.
                        SafeToControlShutdown = true;
                        Thread.Sleep(1000);
                        if (PluginInstance.IDEWantsShutDown())
                            break;
                        SafeToControlShutdown = false;
                    }

                    // After a stop or shutdown, the finish stage is skipped, and messages still
                    // held in FoundSolidMessages are not appended.
                    if (!PluginInstance.IDEWantsShutDown() && !WantToStopAnalysisRun)
                    {
                        EVBENORFinishKey(ref PathExcludes);
                        if (FoundSolidMessages.Count != 0)
                        {
                            DynamicErrorListControl.Instance.AppendMessagesToErrorList(FoundSolidMessages);
                            FoundSolidMessages.Clear();
                        }
                    }
                    if (showProgressDialog)
                    {
                        FinishProgressDialog(shutDownPending);
                    }

                    GC.Collect();

                    // Kills any analyzer processes still running, for example after the loop broke
                    // while tasks were active.
                    ChangeCurrentProcessesList(false, 0, true);

                    // The tray icon is hidden only when the run was stopped; otherwise
                    // PerformPostAnalysisActions hides it.
                    if (ProgressDialogWantToClose(showProgressDialog) || WantToStopAnalysisRun)
                    {
                        DynamicErrorListControl.Instance.tray_EVBENOR.HideIcon();
                    }

                    WantToStopAnalysisRun = false;

                    if (!PluginInstance.IDEWantsShutDown())
                    {
                        // The total item count is passed as the number of processed files, even
                        // for an aborted run; these steps are skipped while the IDE is shutting
                        // down.
                        PerformPostAnalysisActions(RunFromCommandLine, projectItemsCount, IsIncremental, analysisWasAborted);
                        PluginInstance.NativeIDEStatusBar_MakeProgress(false, Resources.AnalysisFinished, projectItemsCount, projectItemsCount);
                        PluginInstance.NativeIDEStatusBar_Clear();
                    }
                    
                }
                catch (COMException ex)
                {
                    // COMException is thrown, for example, when a project is closed during its analysis.
                    // We are notifying on such exceptions inside this method (using Utility.ProcessInternalError),
                    // however these notifications are useless when the whole solution is being closed.
                    // To avoid notifications, we are propagating such exception outside this method.
                    TraceGuard.TraceMessage("COM interop exception was rethrown", TraceEventType.Information);
                    TraceGuard.TraceMessage(ex.ToString(), TraceEventType.Verbose);
                    // The dialog is closed before rethrowing, so a COM failure does not leave it
                    // open; during shutdown the exception ends here.
                    if (showProgressDialog)
                    {
                        FinishProgressDialog();
                    }
                    if (!PluginInstance.IDEWantsShutDown())
                    {
                        throw;
                    }
                }
                catch (Exception ex)
                {                                        
                    if (showProgressDialog)
                    {
                        FinishProgressDialog();
                    }
                    if (!PluginInstance.IDEWantsShutDown())
                    {
                        // ObjectDisposedException usually is a result of project item changes in the middle of the analysis
                        // Display different warning in this case
                        if (ex is ObjectDisposedException)
                        {
                            // After a short wait, a project change that happened during the run
                            // stops every analyzer process and shows a short notice instead of an
                            // internal error.
                            System.Threading.Thread.Sleep(500);
                            if (ProcessingStarted.ProjectItemsHaveBeenChanged)
                            {
                                ChangeCurrentProcessesList(false, 0, true);

                                Utility.InformationMessage(Resources.ProjectItemChanged);
                                return;
                            }
                        }
                        Utility.ProcessInternalError(ex, PluginInstance.GetProjectGroupFilename());
                    }
                }
            }
        }

        private int ProcessCsFiles(IEnumerable<ICsProjectContainingItem> items,
                                   bool showProgressDialog,
                                   ref bool analysisWasAborted,
                                   ref bool shutDownPending,
                                   Task<Tuple<DateTime, int>> initializeProgressTask,
                                   AnalyzerServiceSession serviceSession)
        {
            // Builds a map from lowercased project path to lowercased source names. A project
            // whose only item has no source name maps to an empty list; a project with a.cs and
            // b.cs maps to both names.
            var projectFilesMap = items.Select(item => new
                {
                    item,
                    sourceFileName = item is IIndividualFileItem ? ((IIndividualFileItem) item).GetSourceFileName() : string.Empty
                })
                                       .GroupBy(a => a.item.GetProjectPath().ToLower(),
                                                a => a.sourceFileName.ToLower())
                                       .Select(projGroup => projGroup)
                                       .ToDictionary(group => group.Key, group => group.Count() == 1 && group.First() == string.Empty ? (IEnumerable<string>)new List<string>() : group);

            var filesProcessed = 0;

            var tokenSource = new CancellationTokenSource();

            var messagesQueue = new ConcurrentQueue<ErrorInfo>();

            ProgressDialog projectProgressDialog = null;
            // The project progress dialog is used only for more than one project. Its action polls
            // every 100 ms until analysis starts, the finish signal arrives or the IDE shuts down;
            // the first cancel sets the stop flag and cancels the token once.
            if (projectFilesMap.Keys.Count > 1)
            {
                var projectProgressDialogThread = new Thread(() =>
                    {
                        projectProgressDialog = new ProgressDialog(projectFilesMap.Keys.Count,
                                                                   "Preparing C# projects...",
                                                                   "projects",
                                                                   showPercents: false,
                                                                   showInTaskBar: true);

                        projectProgressDialog.PerformProgressAction((progressDialog, param) =>
                            {
                                var buttonPressed = false;
                                while (!serviceSession.AnalysisStarted && !serviceSession.FinishSignalRecived && !PluginInstance.IDEWantsShutDown())
                                {
                                    if (!buttonPressed && progressDialog.CancelRequested)
                                    {
                                        WantToStopAnalysisRun = true;
                                        tokenSource.Cancel();
                                        buttonPressed = true;
                                    }

                                    Thread.Sleep(100);
                                }

                                return true;
                            }, null, null);
                    }) {Name = "Analyzer Service Project Progress."};
                projectProgressDialogThread.Start();
            }

            // The dialog variable is captured and may still be null when the first projects open;
            // those events then advance nothing.
            serviceSession.ProjectOpened += (sender, e) =>
                {
                    if (projectProgressDialog != null)
                    {
                        projectProgressDialog.PerformProgress(1);
                    }
                };

            // Each analyzed file blocks on the progress task's Result until setup is done. The
            // count is increased atomically, and messages are queued rather than appended, so the
            // list is touched only by the thread running this method.
            serviceSession.FileAnalyzed += (sender, e) =>
                {
                    var startTime = initializeProgressTask.Result.Item1;
                    var projectItemsCount = initializeProgressTask.Result.Item2;
                    Interlocked.Increment(ref filesProcessed);
                    PluginInstance.NativeIDEStatusBar_MakeProgress(true, Resources.AnalysisStarted, filesProcessed, projectItemsCount);
                    if (showProgressDialog)
                    {
                        PerformProgressDialogStep(1);
                        var elapsTime = DateTime.Now - startTime;
                        // filesProcessed is at least 1 after the increment. With 40 items in
                        // total, 10 done and 20 s elapsed, the estimate is 30 × 2 s = 60 s.
                        var estTime = new TimeSpan((projectItemsCount - filesProcessed) * (elapsTime.Ticks / filesProcessed));
                        UpdateTimeEstimates(elapsTime.Ticks, estTime.Ticks);
                    }

                    foreach (var message in e.Messages)
                    {
                        messagesQueue.Enqueue(message);
                    }
                };

            var channelThread = new Thread(() =>
                {
                    try
                    {
                        string activeConfiguration;
                        string activePlatform;
                        PluginInstance.GetActiveConfigurationAndPlatform(out activeConfiguration, out activePlatform);
                        string solutionPath = PluginInstance.GetProjectGroupFilename();
                        // Execute runs the whole C# session on this thread; the last argument is
                        // true once no trial clicks remain, and exceptions are reported instead of
                        // escaping the thread.
                        serviceSession.Execute(projectFilesMap, activeConfiguration, activePlatform, solutionPath, tokenSource.Token, DynamicErrorListControl.Instance.TrialClicksRemaining <= 0);
                    }
                    catch (Exception ex)
                    {
                        Utility.ProcessInternalError(ex);
                    }
                }) {Name = "C# Analyzer Channel"};
            channelThread.Start();

            Action appendMessages = () =>
                {
                    var messagesToAppend = new List<ErrorInfo>();
                    ErrorInfo message;
                    // Drains everything queued so far into one batch; an empty queue appends
                    // nothing.
                    while (messagesQueue.TryDequeue(out message))
                    {
                        messagesToAppend.Add(message);
                    }

                    if (messagesToAppend.Count > 0)
                    {
                        AppendNewMessages(messagesToAppend);
                    }
                };

            var appendMessagesStopwatch = new Stopwatch();
            appendMessagesStopwatch.Start();
            // Polls the channel thread every second. A break cancels the token and waits, with no
            // timeout, for the thread to end, so no handler is still running when the last drain
            // happens.
            while (!channelThread.Join(1000))
            {
                if (WantToBreakFromMainProcessingLoop(showProgressDialog, ref analysisWasAborted, ref shutDownPending))
                {
                    tokenSource.Cancel();
                    channelThread.Join();
                    break;
                }

                // Queued messages are shown about every 15 s while the session runs.
                if (appendMessagesStopwatch.Elapsed.Seconds >= 15)
                {
                    appendMessages();
                    appendMessagesStopwatch.Reset();
                    appendMessagesStopwatch.Start();
                }
            }
            appendMessagesStopwatch.Stop();

            // The last drain picks up messages queued after the final flush; the value returned is
            // the number of FileAnalyzed events seen.
            appendMessages();

            return filesProcessed;
        }

        private void AppendNewMessages(IEnumerable<ErrorInfo> messagesToAppend)
        {
            DynamicErrorListControl.Instance.AppendMessagesToErrorList(messagesToAppend);
            // When messages arrive while the results window is hidden and the list has visible
            // rows, the new-message flag is set and the pane title and icon are updated.
            if (!EVBENORWindowIsVisible && (DynamicErrorListControl.Instance.VisibleRowsCount > 0))
            {
                HasNewMessages = true;
                ProcessingEngine.PluginInstance.UpdateEVBENORWindowPaneTitleAndIconForNewMessages();
            }
        }

        Task<Tuple<DateTime, int>> InitializeProgressAsync(bool showProgressDialog, bool IsIncremental, int knownFileCount, AnalyzerServiceSession serviceSession = null)
        {
            return Task<Tuple<DateTime, int>>.Factory.StartNew(() =>
                {
                    // Posts a close to the previous dialog before dropping the reference, so a new
                    // dialog never shares the field with an old one.
                    FinishProgressDialog();

                    dlg = null;

                    int projectItemsCount = knownFileCount;

                    if (serviceSession != null)
                    {
                        // The total is the C++ file count plus the session's source-file count.
                        projectItemsCount += serviceSession.SourceFileCount;
                    }

                    if ((showProgressDialog) && (!WantToStopAnalysisRun))
                    {
                        CreateThreadAndProgressDialog(IsIncremental, Path.GetFileNameWithoutExtension(PluginInstance.GetProjectGroupFilename()));
                        // The first estimate is 40 s per file shared among the threads: 120 files
                        // on 4 threads give 1200 s. The pause button stays hidden until
                        // ProcessFiles shows it.
                        var estTime = new TimeSpan(0, 0, projectItemsCount*40/SettingsManager.Instance.Settings.ThreadCount);
                        SetProgressDialogCount(projectItemsCount, 0, estTime.Ticks);
                        SetPauseButtonVisibility(false, showProgressDialog);
                    }

                    // The start time is taken after the dialog is ready, so setup time is not
                    // counted in the estimates.
                    return Tuple.Create(DateTime.Now, projectItemsCount);
                });
        }

        public void PerformPostAnalysisActions(bool runFromCommandLine, int numberOfProcessedFiles, bool isIncremental, bool analysisWasAborted)
        {
            if (!EVBENORWindowIsVisible && DynamicErrorListControl.Instance.VisibleRowsCount > 0)
            {
                HasNewMessages = true;
                ProcessingEngine.PluginInstance.UpdateEVBENORWindowPaneTitleAndIconForNewMessages();
            }

            int filteredMessagesCount = DynamicErrorListControl.Instance.Plog.FilteredRowsCount;

            if (DynamicErrorListControl.Instance != null)
            {
                // One processed file or an incremental log leaves the log marked unmodified; more
                // than one file with filtered messages marks it modified; otherwise the flag is
                // left as it was.
                if (numberOfProcessedFiles == 1 || CurrentLogIsIncremental) // if already loaded log is incremental then change full analysis results to incremental
                    DynamicErrorListControl.Instance.LogModified = false;
                else if (numberOfProcessedFiles > 1 && filteredMessagesCount > 0)
                    DynamicErrorListControl.Instance.LogModified = true;
            }

            DynamicErrorListControl.Instance.tray_EVBENOR.HideIcon();

            // The tray notification appears only for interactive runs outside GUI test mode, with
            // the tray setting on, visible rows and the results window hidden.
            if (SettingsManager.Instance.Settings.ShowEVBENORTrayIcon
                && DynamicErrorListControl.Instance != null
                && DynamicErrorListControl.Instance.VisibleRowsCount > 0
                && !runFromCommandLine
                && !Utility.GUITestMode
                && !EVBENORWindowIsVisible)
            {
                DynamicErrorListControl.Instance.UpdateTrayNotification();
            }

            bool allGroupsDisabled = SettingsManager.Instance.Settings.Disable64BitAnalysis &&
                                     SettingsManager.Instance.Settings.DisableCSAnalysis &&
                                     SettingsManager.Instance.Settings.DisableOPAnalysis && 
                                     SettingsManager.Instance.Settings.DisableGAAnalysis;

            if (allGroupsDisabled)
            {
                Utility.LogMessageFromExtension(String.Empty, Resources.AllGroupsDisabled, String.Empty);
            }

            // Interactive full runs that end with no filtered messages always log a notice,
            // aborted or "no messages", unless every group is disabled, which already logged its
            // own message.
            if (!runFromCommandLine && !isIncremental && filteredMessagesCount == 0 && !allGroupsDisabled)
            {
                // special warning - to avoid beeing stuck with empty log view                                    
                string message = analysisWasAborted ? Resources.AnalysisWasAborted : Resources.NoMessagesFound;
                Utility.LogMessageFromExtension(String.Empty, message, String.Empty, String.Empty, ErrorLevel:1U, BringToFront:true);
            }

            PrecompiledHeadersInCurrentRun.Clear();
            // The retired-message base is saved for every project at the end of each finished run.
            RetiredMessageBase.SaveAllProjects();
        }

        public void LoadLog(string logPath)
        {
            try
            {
                if (DynamicErrorListControl.Instance == null) return;
                string FileName;
                bool UnparsedOutput = false;
                // An empty path first asks about saving a modified log; cancel ends the load. The
                // user then picks a file, and any extension other than .plog, including none at
                // all, is loaded as unparsed output.
                if (String.IsNullOrEmpty(logPath))
                {
                    if (!LogModificationCheck(LogModificationCheckType.OnLoad))
                        return;
                    OpenFileDialog ofd = new OpenFileDialog();
                    ofd.AddExtension = true;
                    ofd.DefaultExt = "plog";
                    ofd.Filter = Utility.Filter + "|Unparsed output (*.*)|*.*";
                    if (SettingsManager.Instance.Settings.UseSolutionFolderAsInitial)
                    { 
                        ofd.InitialDirectory = string.IsNullOrEmpty(DynamicErrorListControl.Instance.CurrentLogDirectory) ? PluginInstance.GetProjectGroupDirectory() : DynamicErrorListControl.Instance.CurrentLogDirectory;
                    }
                    if (ofd.ShowDialog() != DialogResult.OK)
                        return;
                    FileName = ofd.FileName;
                    var ext = Path.GetExtension(FileName);
                    if ((ext != null) && (!ext.Equals(".plog", StringComparison.InvariantCultureIgnoreCase)))
                    {
                        UnparsedOutput = true;
                    }
                }
                else
                {
                    // A given path is always loaded as an XML log, never as unparsed output.
                    FileName = logPath;
                }
                // Loading runs on a new STA thread, so this method returns before the log is read.
                Utility.RunCommandInThreadWithParam(UnparsedOutput ? (ParameterizedThreadStart)LoadUnparsedLog : 
                    DynamicErrorListControl.Instance.LoadXMLLog, FileName, false, ApartmentState.STA);
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex, PluginInstance.GetProjectGroupFilename());
            }
        }
        
        public void SaveLog(string param)
        {
            if (DynamicErrorListControl.Instance == null)
            {
                PluginInstance.BringEVBENORToolWindowToFront();
                // Polls every second, with no timeout, until the tool window has created its list
                // control.
                while (DynamicErrorListControl.Instance == null)
                {
                    Thread.Sleep(1000);
                }
            }
            DynamicErrorListControl.Instance.SaveXMLLog(param);
        }

        public void SaveCurrentLog()
        {
            // The current log file name is passed along; when the control does not exist yet, an
            // empty name is passed and SaveLog waits for the control.
            SaveLog(DynamicErrorListControl.Instance == null ? string.Empty : DynamicErrorListControl.Instance.CurrentLogFile);
        }

        /// <summary>
        /// The moment at which LogModificationCheck is called; it decides which prompt, if any, is
        /// shown.
        /// </summary>
        public enum LogModificationCheckType
        {
            OnFileProcessing,
            OnShutwown,
            OnIncremental,
            MSBuild,
            OnLoad
        }

        public bool LogModificationCheck(LogModificationCheckType mode)
        {
            // Returns false only when the user cancels; an unmodified log, a missing control or
            // the "never save" setting all give true.
            if (DynamicErrorListControl.Instance == null) return true;
            if (SettingsManager.Instance.Settings.SaveModifiedLog == SaveModifiedLogStates.No) return true;

            if (DynamicErrorListControl.Instance.LogModified && !Instance.CurrentLogIsIncremental)
            {
                // File processing saves without asking when a log file is open and the setting is
                // Yes. Loading always asks: Cancel gives false, Yes saves, No continues without
                // saving.
                if ((mode == LogModificationCheckType.OnFileProcessing) || (mode == LogModificationCheckType.OnLoad))
                {
                    if ((mode != LogModificationCheckType.OnLoad) && (!String.IsNullOrEmpty(DynamicErrorListControl.Instance.CurrentLogFile)) &&
                        SettingsManager.Instance.Settings.SaveModifiedLog == SaveModifiedLogStates.Yes)
                    {
                        SaveCurrentLog();
                        return true;
                    }

                    DialogResult choice = Utility.QuestionMessage2(Resources.SaveModifiedLog);
                    if (choice == DialogResult.Cancel)
                    {
                        return false;
                    }
                    if (choice == DialogResult.Yes)
                    {
                        SaveCurrentLog();
                        return true;
                    }
                }
                else
                    if (mode == LogModificationCheckType.OnShutwown)
                    {
                        DialogResult choice = Utility.QuestionMessage(Resources.SaveModifiedLog);
                        if (choice == DialogResult.Yes)
                        {
                            SaveCurrentLog();
                            return true;
                        }
                    }
            }
            else
                if (DynamicErrorListControl.Instance.LogModified && (mode == LogModificationCheckType.OnIncremental))
                {
                    DialogResult choice = Utility.QuestionMessageWithTitle(Resources.SaveModifiedLogIncremental, Resources.IncrementalStarting);
                    if (choice == DialogResult.Yes)
                    {
                        SaveCurrentLog();
                    }
                    else
                        if (choice == DialogResult.Cancel)
                        {
                            // Cancel turns incremental analysis off in the saved settings and
                            // disables its menu item before refusing.
                            SettingsManager.Instance.Settings.IncrementalAnalysis = false;
                            SettingsManager.Instance.Save(string.Empty);
                            PluginInstance.DisableIncrementalAnalysisMenuItem();
                            return false;
                        }
                }
                else
                    if (DynamicErrorListControl.Instance.LogModified && (mode == LogModificationCheckType.MSBuild))
                    {
                        DialogResult choice = Utility.QuestionMessageWithTitle(Resources.SaveModifiedLogMSBuild, EnvironmentUtils.GetAppName());
                        if (choice == DialogResult.Yes)
                        {
                            SaveCurrentLog();
                        }
                        else
                            if (choice == DialogResult.Cancel)
                            {
                                return false;
                            }
                    }

            return true;
        }

        #region Check for a new version of the product

        private ApplicationUpdate LoadSiteFile()
        {
            // Fetches the version file with a 5 s timeout and deserializes it. Network errors
            // return null silently; any other error shows a message box and returns null.
            ApplicationUpdate updated = new ApplicationUpdate();
            XmlSerializer serializer = null;
            try
            {
                serializer = new XmlSerializer(typeof(ApplicationUpdate));
            }
            catch (Exception)
            {
            }

            try
            {
                using (WebClientWithTimeout ww = new WebClientWithTimeout(5000))
                using (Stream str = ww.OpenRead(@"http://www.vendor.example/version.xml"))
                {
                    updated = (ApplicationUpdate)serializer.Deserialize(str);
                }
            }
            catch (WebException)
            {                            
                updated = null;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "EVBENOR-Studio Updater", MessageBoxButtons.OK, MessageBoxIcon.Error);                
                updated = null;
            }

            return updated;
        }

        private Version GetSiteVersion()
        {
            // Null means the site was not reached. A compatibility value other than "1" returns
            // the current version, so NeedUpdate finds nothing newer.
            Version siteVersion = GetCurrentVersion();

            ApplicationUpdate updaterFile = LoadSiteFile();

            if (updaterFile == null)
            {
                return null;
            }

            if (updaterFile.CompatibilityVersion != "1")
            {
                return siteVersion;
            }

            siteVersion = new Version(updaterFile.Version);
            return siteVersion;
        }

        public static Version GetCurrentVersion()
        {
            // The current version is fixed in this method, not read from the assembly.
            Version currentVersion = new Version("6.0.15162.1");

            return currentVersion;
        }

        private string VersionToString(Version v)
        {
            string resVersion = string.Empty;

            // The minor part always has two digits and the revision is never shown: Version(6,3)
            // gives "6.03" and Version(6,3,100) gives "6.03.100".
            if (v.Build == -1)
            {
                resVersion = v.Major.ToString() + "." + v.Minor.ToString("00");
            }
            else
            {
                resVersion = v.Major.ToString() + "." + v.Minor.ToString("00") + "." + v.Build.ToString();
            }

            return resVersion;
        }
        
        string GetMacAddress()
        {
            string physicalAddress = string.Empty;
            // Takes the first Ethernet or wireless adapter that is up; with none, the result is an
            // empty string.
            foreach (System.Net.NetworkInformation.NetworkInterface adapter in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
            {
                if ((adapter.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Ethernet) ||
                    (adapter.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Wireless80211))
                if (adapter.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
                {
                    physicalAddress = adapter.GetPhysicalAddress().ToString();
                    break;
                }
            }
            return physicalAddress;
        }

        bool IncrementSiteCounter(string CounterName)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    string ProcessorArch = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE", EnvironmentVariableTarget.Machine).ToLower();
                    // The page path joins the counter name, the IDE identity, an adapter address
                    // and the processor architecture with underscores; its slashes are encoded as
                    // %2F below.
                    string FakepageUrl = CounterName + "_" + PluginInstance.GetIDEIdentity() + "_" + GetMacAddress() + "_" + ProcessorArch + "/";

                    Random random = new Random();
                    Object[] data =
                        {
                            @"utmwv=4.6.5",
                            @"utmn=" + random.Next(0, Int32.MaxValue).ToString(),
                            @"utmhn=www.vendor.example",
                            @"utmcs=windows-1251",
                            @"utmsr=1584x990",
                            @"utmsc=24-bit",
                            @"utmul=ru",
                            @"utmje=1",
                            @"utmfl=10.0%20r22",
                            @"utmhid=" + random.Next(0, Int32.MaxValue).ToString(),
                            @"utmr=-",
                            @"utmp=" + (@"/" + FakepageUrl).Replace("/", "%2F"),
                            @"utmac=UA-00000000-0",
                            @"utmcc=__utma%3D000000000.0000000000.0000000000.0000000000.0000000000.1%3B%2B__utmz%3D000000000.0000000000.1.1.utmcsr%3D(direct)%7Cutmccn%3D(direct)%7Cutmcmd%3D(none)%3B"
                        };

                    // The 14 fields fill the placeholders {0} to {13} of a single GET request with
                    // a 5 s timeout; only its success matters, and any exception returns false.
                    HttpWebRequest request = WebRequest.Create(string.Format("http://www.google-analytics.com/__utm.gif?{0}&{1}&{2}&{3}&{4}&{5}&{6}&{7}&{8}&{9}&{10}&{11}&{12}&{13}", data)) as HttpWebRequest;

                    request.Timeout = 5000;
                    request.GetResponse().Close();
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool NeedUpdate(bool CheckFromMenu)
        {
            // Automatic checks need the setting to be on, run at most once per session and stop
            // when the counter request fails; checks started from the menu skip all three.
            if (!CheckFromMenu)
            {
                if (!SettingsManager.Instance.Settings.CheckForNewVersions)
                {
                    return false;
                }

                if (AlreadyUpdateChecked)
                {
                    return false;
                }

                if (!IncrementSiteCounter(Resources.CounterUpdate))
                {
                    AlreadyUpdateChecked = true;
                    return false;
                }
            }

            AlreadyUpdateChecked = true;

            Version current = GetCurrentVersion();
            Version site = GetSiteVersion();
            
            // An unreachable site is reported only for checks started from the menu; automatic
            // checks stay silent.
            if (site == null)
            {
                if (CheckFromMenu)
                {
                    Utility.InformationMessage(Resources.NoConnectionFound);
                    return false;
                }
                else
                {
                    return false;
                }
            }

            if (current < site)
            {
                // When the user agrees, the updater is copied from the module directory into the
                // temp folder, overwriting any earlier copy, and started from there before
                // returning true.
                if (Utility.InformationMessageYesNo(@"You have EVBENOR-Studio " + VersionToString(current) + " installed. Do you want to download and install EVBENOR-Studio " + VersionToString(site) + @"?") == DialogResult.Yes)
                {
                    // Run the updater
                    const string updaterName = "EVBENOR-Studio-Updater.exe";
                    string moduleDir = EnvironmentUtils.GetModuleDirectory();
                    string updaterSource = moduleDir + Path.DirectorySeparatorChar + updaterName;
                    string updaterDest = Path.GetTempPath() + Path.DirectorySeparatorChar + updaterName;
                    File.Copy(updaterSource, updaterDest, true);

                    Process updater = new Process();
                    updater.StartInfo.FileName = updaterDest;
                    updater.Start();
                    return true;
                }
            }
            else if (CheckFromMenu)
            {
                Utility.InformationMessage(Resources.NoNeedForUpdate);
                return false;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Set by NeedUpdate, so automatic checks happen at most once for the life of this object.
        /// </summary>
        private bool AlreadyUpdateChecked = false;

        public bool CheckRelativePathCorrectness(ref string path, string messageForDialog)
        {
            string filePathLocal = string.Empty;

            // A blank path returns false at once; paths starting with |?| are resolved against the
            // source-tree root.
            if (string.IsNullOrEmpty(path.Trim()))
                return false;

            if (path.StartsWith("|?|", StringComparison.InvariantCultureIgnoreCase))
            {
                filePathLocal = SettingsManager.Instance.Settings.TransformPathToAbsolute(path);
                // When the resolved file is missing, the user may pick a new root. The root is
                // saved with a trailing separator and the path resolved again, then the existence
                // check at the end decides the result.
                if (!File.Exists(filePathLocal))
                {
                    string message = string.Empty;
                    if (string.IsNullOrEmpty(SettingsManager.Instance.Settings.SourceTreeRoot.Trim()))
                    {
                        message = Resources.RelativeMarkerAbsent;
                    }
                    else
                    {
                        message = string.Format(Resources.RelativeMarkerIncorrect, SettingsManager.Instance.Settings.SourceTreeRoot.Trim());
                    }

                    if (Utility.QuestionMessage(messageForDialog + Environment.NewLine + message) == System.Windows.Forms.DialogResult.Yes)
                    {
                        System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
                        fbd.ShowNewFolderButton = false;
                        IWin32Window ideWindow = ProcessingEngine.PluginInstance.GetParent();

                        // The folder dialog has the IDE window as its owner only when modeless
                        // input could be disabled; it is enabled again afterwards.
                        if (ObmeRix.UIShell != null && ObmeRix.UIShell.EnableModeless(0) != VSConstants.S_OK)
                        {
                            ideWindow = null;
                        }

                        var dlgResult = fbd.ShowDialog(ideWindow);

                        if (ideWindow != null)
                        {
                            ObmeRix.UIShell.EnableModeless(1);
                        }

                        if (dlgResult == System.Windows.Forms.DialogResult.OK)
                        {
                            SettingsManager.Instance.Settings.SourceTreeRoot = fbd.SelectedPath + Path.DirectorySeparatorChar;
                            SettingsManager.Instance.Save(string.Empty);
                            filePathLocal = SettingsManager.Instance.Settings.TransformPathToAbsolute(path);
                        }
                        else
                            return false;
                    }
                    else
                        return false;
                }
                else
                {
                    path = filePathLocal;
                    return true;
                }
            }
            else
                filePathLocal = path;

            if (!File.Exists(filePathLocal))
            {
                Utility.InformationMessage(string.Format(Resources.FIleDoesNotExist, filePathLocal));
                return false;
            }

            path = filePathLocal;
            return true;
        }

        public bool OpenRelativePathAndPerformNavigation(string path, int line, int column)
        {
            bool result = false;
            if (CheckRelativePathCorrectness(ref path, string.Format(Resources.RelativeMarkerPresent, "file", SettingsManager.Instance.Settings.TransformPathToAbsolute(path))))
            {
                result = PluginInstance.OpenFileInIDEAndNavigateTo(path, line, column);
            }
            return result;
        }

        private string ParseCheckSolutionParam(string param, int i)
        {
            // Quotes and spaces are trimmed, then the text is split on "|". Three to six fields
            // are accepted, and a missing optional field gives an empty string: for
            // x64|Release|C:\r.plog, field 3 is empty.
            var commandLine = param.Trim(new[] { '"', ' ' }).Split('|');
            if (commandLine == null)
            {
                return string.Empty;
            }

            if ((commandLine.Length == 3 || commandLine.Length == 4 || commandLine.Length == 5 || commandLine.Length == 6) && i >= 0 && i < 6)
            {
                if (i + 1 > commandLine.Length)
                {
                    return string.Empty;
                }
                return commandLine[i].Trim();
            }

            // Any other field count shows the message on every call, so each getter shows it again
            // for the same bad parameter.
            Utility.InformationMessage(Resources.IncorrectParametersForCheckSolution);
            return string.Empty;
        }

        public string GetPlatformFromParam(string param)
        {
            // Field 0 is the platform, 1 the configuration, 2 the log file, 3 the external file
            // list, 4 the preprocessor and 5 the suppression mode.
            return ParseCheckSolutionParam(param, 0);
        }

        public string GetConfigurationFromParam(string param)
        {
            return ParseCheckSolutionParam(param, 1);
        }

        public string GetExternalFileListPath(string param)
        {
            return ParseCheckSolutionParam(param, 3);
        }

        public PreprocessorEnum GetPreprocessorFromParam(string param)
        {
            var prep = ParseCheckSolutionParam(param, 4);

            // An empty or unrecognized preprocessor field falls back to the preprocessor in the
            // settings; "Dual" is another name for VisualCPPAfterClang.
            var main = EnumConverter.ToPreprocessorEnum(SettingsManager.Instance.Settings.Preprocessor);

            if (string.IsNullOrEmpty(prep))
                return main;

            if (prep.Equals("Clang", StringComparison.CurrentCultureIgnoreCase))
                return PreprocessorEnum.Clang;

            if (prep.Equals("VisualCPP", StringComparison.CurrentCultureIgnoreCase))
                return PreprocessorEnum.VisualCPP;

            if (prep.Equals("VisualCPPAfterClang", StringComparison.CurrentCultureIgnoreCase) || 
                 prep.Equals("Dual",StringComparison.InvariantCultureIgnoreCase))
                return PreprocessorEnum.VisualCPPAfterClang;

            return main;
        }

        public string GetLogFileFromParam(string param)
        {
            return ParseCheckSolutionParam(param, 2);
        }

        public bool GetSuppressionFromParam(string param)
        {
            // Only the value SuppressAll, in any case, turns suppression on; any other or missing
            // sixth field gives false.
            return string.Equals(ParseCheckSolutionParam(param,5), "SuppressAll", StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
