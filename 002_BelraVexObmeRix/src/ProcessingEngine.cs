/*
 * Runs an analysis pass for an IDE plugin and shows its results. It filters the incoming items,
 * hands C# projects to an AnalyzerServiceSession on its own thread, then starts one external
 * analyzer process per C/C++ file on a bounded set of worker threads, each driven by a generated
 * config file. Each process's output is parsed into ErrorInfo rows, checked against the
 * suppression base, batched and appended to the shared error list control. A final "finish" stage
 * then runs once per project database file. Progress dialogs run their own message loops on
 * separate threads and are updated through BeginInvoke, while the loop threads poll a volatile
 * stop flag, the dialogs' stop requests and the IDE's shutdown state. The same singleton also
 * loads and saves logs, parses command-line check parameters, and offers updates.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Serialization;

using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.Analyzer.Integration;
using BelraVex.ObmeRix.UI;
using BelraVex.ObmeRix.UI.DynamicErrorList;

namespace BelraVex.ObmeRix {
	/// <summary>
	/// Singleton. The static Instance initializer runs the private constructor, which sees Instance
	/// still null and registers itself. Any later construction throws ObmeRixException.
	/// </summary>
	internal sealed class ProcessingEngine {
		/// <summary>
		/// Suppression message base for this session. ProcessFiles resets it before each run,
		/// ProcessAnalyzerOutput asks it whether a row is retired, PerformProjectProgressDialogStep
		/// loads projects into it, and PerformPostAnalysisActions saves every project back.
		/// </summary>
		private readonly EVBENORMessageBase _retiredMessageBase;

		public static ProcessingEngine Instance = new ProcessingEngine();
		public static IObmeRixPlugin PluginInstance;

		/// <summary>
		/// Volatile because it is written from the UI side and read on analysis threads by
		/// AppendNewMessages and PerformPostAnalysisActions. While it is false and visible rows
		/// exist, those methods set HasNewMessages and update the tool window's title and icon.
		/// </summary>
		private static volatile bool EVBENORWindowIsVisible_Internal = false;
		public static volatile bool HasNewMessages = false;
		public bool RunFromCommandLine;
		public bool CurrentLogIsIncremental;
		/// <summary>
		/// Set to true only during the one-second sleep at the end of each pass of the main C++
		/// loop, and set back to false after that sleep unless the IDE asked to shut down.
		/// </summary>
		public static bool SafeToControlShutdown = false;
        public EVBENORMessageBase RetiredMessageBase
        {
            get { return _retiredMessageBase; }
        }

		public static bool EVBENORWindowIsVisible {
			get { return EVBENORWindowIsVisible_Internal; }
			set { EVBENORWindowIsVisible_Internal = value; }
		}
		
		public bool InSelfTestingMode {
			// Looks the process up by name on every read, so the value can change between two
			// reads.
			get { return Utility.IsProcessOpen("SelfTester"); }
		}
		
		/// <summary>
		/// PIDs of analyzer child processes that are still running. Only ChangeCurrentProcessesList
		/// touches it, under a lock on the list itself, because worker threads add and remove PIDs
		/// while the loop thread may kill the whole set.
		/// </summary>
		private List<int> CurrentEVBENORProcesses = new List<int>();

		/// <summary>
		/// Cleared at the start of ProcessFiles and again in PerformPostAnalysisActions, so its
		/// entries last for one run only.
		/// </summary>
		public Dictionary<string, Dictionary<string, string>> PrecompiledHeadersInCurrentRun
			= new Dictionary<string, Dictionary<string, string>>();

		// dialog and thread related fields and functions

		private Thread DialogThreadObject;
        private Thread ProjectProgressThread;

        /// <summary>
        /// Handed to the ExecutionDlg. CreateThreadAndProgressDialog blocks on it until the dialog
        /// signals it, so dlg is assigned before the BeginInvoke helpers use it.
        /// </summary>
        private ManualResetEvent initEvent;
        private ManualResetEvent initEvent_PrDlg;

        /// <summary>
        /// Assigned on the dialog thread, set to null again by InitializeProgressAsync, and
        /// dereferenced without a null check by SetProgressDialogCount, UpdateTimeEstimates,
        /// PerformProgressDialogStep and ProgressDialogWantToPause. Callers reach those helpers
        /// only while showProgressDialog is true.
        /// </summary>
        public ExecutionDlg dlg;
        public ProjectsProgress PrjDlg;

		/// <summary>
		/// Limits automatic update checks in NeedUpdate to one per session. Menu-driven checks
		/// ignore it but still set it.
		/// </summary>
		private bool AlreadyUpdateChecked;
        
        /// <summary>
        /// Maps a project name to the temporary analyzer database file that all of that project's
        /// C++ files share. PrepareThreadTask fills it, GenerateAnalyzerCommandLineAndCfgFile reads
        /// it, EVBENORFinishKey consumes and deletes the files, and ProcessFiles clears it at the
        /// start of a run.
        /// </summary>
        private Hashtable AnalyzerDBFiles = new Hashtable();

		public delegate void InvokeDelegateParam(int maximum);
		
		/// <summary>
		/// Computed once in the constructor. RunObmeRixExe uses it to decide whether to prepend the
		/// system directory to a child's PATH.
		/// </summary>
		private bool IsSystem32PathPresent;

		private delegate void InvokeDelegate();

		private delegate void InvokeDelegateDoubleParam(long ElapsTime, long EstTime);
		private delegate void InvokeDelegateTripleParam(int maximum, long ElapsTime, long EstTime);
        
        /// <summary>
        /// Singleton obj must be initialized once by calling its constructor
        /// </summary>
        private ProcessingEngine()
        {
            // The static initializer is the only call that finds Instance null. Any second
            // construction throws instead of replacing the singleton.
            if (Instance == null) {
				Instance = this;
			} else {
				throw new ObmeRixException(Resources.ProcessingEngineStartFailure);
			}

            // The message base gets SuppressFilePathIsPresentInSolution as its predicate. Its
            // error event goes to the internal error handler, and its cache-clear event empties
            // the shared SuppressPathCache store.
            _retiredMessageBase = new EVBENORMessageBase(SuppressFilePathIsPresentInSolution);
            _retiredMessageBase.SuppressMessageError += HandleSuppressedMessageError;
            _retiredMessageBase.ClearSuppressCache += OnClearSuppressCache;

            try {
                // Records once whether the system directory is already on PATH, matched
                // case-insensitively, with or without a trailing separator, as the last entry or
                // followed by ';'. RunObmeRixExe prepends it to a child's PATH only when it
                // is absent.
                string path = Environment.GetEnvironmentVariable("path");

                if (!string.IsNullOrEmpty(path)) {
                    // Both sides are lowercased, so a match ignores case. For example, a PATH
                    // entry spelled differently in case still counts as present.
                    path = path.ToLower();
                    string sys32Path = Environment.SystemDirectory.ToLower();

                    if (path.EndsWith(sys32Path) ||
                        path.EndsWith(sys32Path + Path.DirectorySeparatorChar)
                        || path.Contains(sys32Path + ";") ||
                        path.Contains(sys32Path + Path.DirectorySeparatorChar + ";")) {
                        IsSystem32PathPresent = true;
                    }
                }
            } catch (Exception ex) {
                Utility.ProcessInternalError(ex);
            }
		}
		
		static void OnClearSuppressCache(object sender, EventArgs e)
		{
			SuppressPathCache.Instance.Store.Clear();
		}
		
		/// <summary>
		/// Only reports the error when the event actually carries an exception; an empty event is
		/// ignored.
		/// </summary>
		void HandleSuppressedMessageError(object sender, SuppressMessageErrorEventArgs e) {
			if(e.SuppressMessageError != null) {
				Utility.ProcessInternalError(e.SuppressMessageError);
			}
		}

		/// <summary>
		/// EVBENOR-Studio should stop when this method is called.
		/// </summary>
		public void StopAnalysis()
		{
			// Only raises the volatile flag. The C++ loop, the C# polling loop, TrayWantPause and
			// WantToBreakFromMainProcessingLoop notice it on their next poll. ProcessFiles clears
			// it at both the start and the end of a run.
			WantToStopAnalysisRun = true;
		}
		
		/// <summary>
		/// The dialog gets its own thread and message loop, so the analysis thread that called this
		/// never pumps UI messages. The caller waits on initEvent, so dlg exists before the first
		/// BeginInvoke. For incremental runs the dialog starts minimized.
		/// </summary>
		private void CreateThreadAndProgressDialog(bool IsIncremental, string SolutionName) {
			initEvent = new ManualResetEvent(false);
            DialogThreadObject = new Thread(() => {
			                                    	dlg = new ExecutionDlg(initEvent, SolutionName);
			                                    	if (IsIncremental)
			                                    		dlg.WindowState = FormWindowState.Minimized;
			                                    	Application.Run(dlg);
			                                    });
		    DialogThreadObject.Name = "EVBENOR-Studio Progress Dialog";
			DialogThreadObject.Start();	
			initEvent.WaitOne();
		}

		internal void FinishProgressDialog() {
			FinishProgressDialog(false);
		}

		/// <summary>
		/// Closes the dialog only if it exists, is not disposed and is visible. CloseDialog runs on
		/// the dialog's own thread, and isShutDown tells it whether the IDE is shutting down.
		/// </summary>
		private void FinishProgressDialog(bool isShutDown) {
			if (dlg != null && !dlg.IsDisposed && dlg.Visible) {
				//we need to start this action in the dialog's thread
				dlg.BeginInvoke(new Action<bool>(dlg.CloseDialog), isShutDown);
			}
		}

		private void SetProgressDialogCount(int count, long ElapsTime, long EstTime)
		{
			// BeginInvoke queues the update on the dialog thread and returns at once. These
			// helpers therefore never wait for the dialog to repaint.
			dlg.BeginInvoke(new InvokeDelegateTripleParam(dlg.SetCount), new object[] {count, ElapsTime, EstTime});
		}

		private void SetPauseButtonVisibility(bool value, bool showProgressDialog)
		{
			if (showProgressDialog && dlg != null)
				dlg.PauseIsVissible = value;
		}
		
		private bool ProgressDialogWantToClose(bool ShowProgressDialog)
		{
			// True only when the progress dialog is in use and reports a nonzero WantStop. With
			// showProgressDialog false, the dialog is never consulted.
			return ShowProgressDialog && dlg != null && dlg.WantStop != 0;
		}
		
		private void UpdateTimeEstimates(long ElapsTime, long EstTime)
		{
			dlg.BeginInvoke(new InvokeDelegateDoubleParam(dlg.UpdateTimeEstimates), new object[] {ElapsTime, EstTime});
		}
		
		private void PerformProgressDialogStep(int step)
		{
			dlg.BeginInvoke(new InvokeDelegateParam(dlg.PerformStep), new object[] {step});
		}
		
		/// <summary>
		/// Blocks the calling loop thread in 100 ms steps while the dialog reports a pause, and
		/// returns early if the dialog asks to stop. Analyzer processes that are already running
		/// keep going; only the launching of new files is held back.
		/// </summary>
		private void ProgressDialogWantToPause()
		{
			while (dlg.WantPause > 0)
			{
				if (ProgressDialogWantToClose(true))
					return;
				Thread.Sleep(100);
			}
		}

		/// <summary>
		/// Tray counterpart of the dialog pause. It waits in 100 ms steps while the tray icon
		/// reports a pause, and gives up as soon as StopAnalysis has been called.
		/// </summary>
		private void TrayWantPause()
		{
			while (DynamicErrorListControl.Instance.tray_EVBENOR.WantPause)
			{
				if (WantToStopAnalysisRun)
					return;
				Thread.Sleep(100);
			}
		}

		public void SetProjectProgressDialogCount(int count)
		{
			// PrjDlg must already have been created by CreateThreadAndProjectProgressDialog; the
			// update is queued on that dialog's thread.
			PrjDlg.BeginInvoke(new InvokeDelegateParam(PrjDlg.SetCountDelegate), new object[] { count });
		}
		
		public void PerformProjectProgressDialogStep(int step, string projectPath)
		{
            try {
                // Loads the project's suppression data into the shared message base before the
                // dialog steps. A version mismatch is only logged in the background, and the step
                // is still performed.
                Instance.RetiredMessageBase.LoadProjectIntoBase(SuppressionUtils.GetSuppressPath(projectPath));
            } catch (MismatchVersionException ex) {
                Utility.LogMessageFromExtensionInBackground(string.Empty, ex.Message, ex.ProjectName);
            }
			PrjDlg.BeginInvoke(new InvokeDelegateParam(PrjDlg.PerformStepDelegate), new object[] { step });
		}
		
		public bool ProjectProgressDialogWantToClose() {
			// Nonzero WantStop means the user asked the project progress dialog to stop.
			return PrjDlg.WantStop != 0;
		}

		public void FinishProjectProgressDialog() {
			// Closes the dialog only while it is visible; MyClose runs on the dialog's own thread.
			if (PrjDlg != null && PrjDlg.Visible == true) {
				PrjDlg.BeginInvoke(new Action(PrjDlg.MyClose));
			}
		}
		
		/// <summary>
		/// Works like CreateThreadAndProgressDialog. In addition, the new thread first closes any
		/// open execution dialog, so that dialog and the project dialog are not both visible. The
		/// caller blocks until the ProjectsProgress dialog signals initEvent_PrDlg.
		/// </summary>
		public void CreateThreadAndProjectProgressDialog(bool	IsIncremental)
		{
			initEvent_PrDlg = new ManualResetEvent(false);
			ProjectProgressThread = new Thread(() =>
			{
				FinishProgressDialog();
				PrjDlg = new ProjectsProgress(initEvent_PrDlg);
				if (IsIncremental)
					PrjDlg.WindowState = FormWindowState.Minimized;
				Application.Run(PrjDlg);
			});
            ProjectProgressThread.Name = "EVBENOR-Studio Project Progress Dialog";
			ProjectProgressThread.Start();
			initEvent_PrDlg.WaitOne();
		}

		/// <summary>
		/// Returns the subset of ProjectFiles named in an external list file, in the order the
		/// lines first match, with no item added twice. A line is used only if it is a supported
		/// file type and a rooted path. Paths are compared by their full form, ignoring case. A
		/// usable line that matches no item is logged. Items that are not single files are added as
		/// soon as any usable line is seen.
		/// </summary>
		public List<IProcessableItem> SyncWithExternalFileList(string path, List<IProcessableItem> ProjectFiles) {
			List<IProcessableItem> retval = new List<IProcessableItem>();
			try
			{
                foreach (string fileName in File.ReadLines(path))
			    {
                    // Removes whitespace first and then surrounding quotes, so a line such as
                    // "C:\src\a.cpp" in quotes becomes C:\src\a.cpp.
                    string trimmedLine = fileName.Trim().Trim('"');
	                if (Utility.StringIsSupportedFile(trimmedLine) && Path.IsPathRooted(trimmedLine)) {
	                    bool newFile = false;
	                    foreach (IProcessableItem wrappedItem in ProjectFiles) {
	                        IIndividualFileItem item = wrappedItem as IIndividualFileItem;
	                        if (item == null) {
	                            // Non-file items are added once, however many listed lines pass
	                            // the filter.
	                            if (!retval.Contains(wrappedItem))
	                                retval.Add(wrappedItem);
	                            continue;
	                        }
	                        string sourceName = item.GetSourceFileName();
	                        FileInfo index = new FileInfo(trimmedLine);
	                        FileInfo indexedLine = new FileInfo(sourceName);
	                        if (index.FullName.Equals(indexedLine.FullName, StringComparison.OrdinalIgnoreCase)) {
	                            if (!retval.Contains(wrappedItem)) {
	                                retval.Add(wrappedItem);
	                            }
	                            newFile = true;
	                        }
	                    }
	                    if (!newFile) {
	                        Utility.LogMessageFromExtension(String.Empty, String.Format(Resources.CppFileNotFound, trimmedLine),
	                                                        String.Empty);
	                    }
	                }
			    }
			}
			catch (FileNotFoundException)
			{
				Utility.ErrorMessage(String.Format(Resources.ExternalListNotFound, path));
			}
			catch (Exception ex)
			{
				Utility.ErrorMessage(ex.Message);
			}
			return retval;
		}

		// special interface / additional methods to handle stopping while the app waits on thread.join

		private volatile bool WantToStopAnalysisRun = false;

		/// <summary>
		/// Entry point of an analysis run. The order is: filter items, check the compiler, reset
		/// state, start the progress-dialog task, run all C# projects to completion, then launch
		/// C++ files up to the thread limit. Each pass collects finished threads, flushes buffered
		/// messages and launches more files. After the loop it runs the finish stage, closes the
		/// dialog, kills leftover analyzer processes and does the post-analysis work.
		/// </summary>
		public void ProcessFiles(List<IProcessableItem> allFiles, bool showProgressDialog, bool RunFromCommandLine, bool IsIncremental,
								 bool DualPreprocessorMode)
		{
            using (var traceGuard = new TraceGuard(MethodBase.GetCurrentMethod().Name, TraceEventType.Information)) {

            try {
                // The stop flag and the per-run caches are reset here, so a stop request or cached
                // data from an earlier run cannot leak into this one.
                WantToStopAnalysisRun = false;
                Hashtable PathExcludes = new Hashtable();

                DynamicErrorListControl.Instance.LogModified = false;
                PrecompiledHeadersInCurrentRun.Clear();
                AnalyzerDBFiles.Clear();

                TraceGuard.TraceMessage("#D118DD8#-9 ProcessFiles: Number of files on enter: " + allFiles.Count, TraceEventType.Information);

                SettingsManager.Instance.LicenseInfo.Reload();

                if (IsIncremental) {
                    showProgressDialog = false; // DO NOT SHOW progress dialog on incremental analysis
                    DynamicErrorListControl.Instance.tray_EVBENOR.BeginAnimation();
                }

                // Kills any analyzer processes still tracked from an earlier run before new ones
                // are started.
                ChangeCurrentProcessesList(false, 0, true);

                // A null result means no item survived the filters or a UNC path was found. The
                // user has already been told (except for the command-line warning case), so the
                // run simply ends.
                List<IProcessableItem> allCheckableFiles = ApplyPreAnalysisFilters(allFiles, RunFromCommandLine, ref PathExcludes);
                if (allCheckableFiles == null)
                    return;

                // The split is done by interface, so an item implementing both interfaces would
                // land in both lists.
                List<ICsProjectContainingItem> allCheckableCsFiles =
                    allCheckableFiles.Where(item => item is ICsProjectContainingItem).Select(item => item as ICsProjectContainingItem).ToList();
                List<ICppSourceFileItem> allCheckableCppFiles =
                    allCheckableFiles.Where(item => item is ICppSourceFileItem).Select(item => item as ICppSourceFileItem).ToList();

                // Only the first C++ file is asked whether the compiler is right. If it is not,
                // the run ends here before any dialog, tray or status change.
                if (allCheckableCppFiles.Count > 0 && !allCheckableCppFiles[0].IsCompilerRight()) // Check only one file
                    return;

                if (DynamicErrorListControl.Instance != null) {
                    if (IsIncremental)
                        DynamicErrorListControl.Instance.tray_EVBENOR.ShowIcon();
                    else
                        DynamicErrorListControl.Instance.tray_EVBENOR.HideIcon();
                }

                // Clears the message base before any output is parsed, so retired-message lookups
                // see only data loaded for this run.
                _retiredMessageBase.ResetMessageBase();

                PluginInstance.NativeIDEStatusBar_SetText(Resources.AnalysisStarted);

                bool KeepScreensaverActive = false;
                bool analysisWasAborted = false;
                bool shutDownPending = false; // true if shut down

                // The service session exists only when there are C# items; otherwise null is
                // passed on and InitializeProgressAsync counts only the C++ files.
                AnalyzerServiceSession serviceSession = null;
                if (allCheckableCsFiles.Count > 0)
                    serviceSession = new AnalyzerServiceSession();

                // Runs on the thread pool in parallel with the C# stage. It closes any old dialog,
                // opens a new one if wanted, and yields the start time and the total file count,
                // which is the number of C++ files plus the session's SourceFileCount.
                var initializeProgressTask = InitializeProgressAsync(showProgressDialog, IsIncremental,
                                                                     allCheckableCppFiles.Count, serviceSession);
                var totalFilesToProcess = 0;

                // C# projects are analyzed synchronously and completely before any C++ file
                // starts. The number of C# files analyzed offsets the C++ progress, so the status
                // bar and the estimates count both kinds against one total.
                if (allCheckableCsFiles.Count > 0)
                    totalFilesToProcess = ProcessCsFiles(allCheckableCsFiles, showProgressDialog, allCheckableCppFiles.Count,
                                                         ref analysisWasAborted, ref shutDownPending, initializeProgressTask,
                                                         serviceSession);

                // Reading Result blocks until the dialog task has finished. When a dialog is
                // shown, this also ensures dlg is assigned before the loop's BeginInvoke helpers
                // run.
                var startTime = initializeProgressTask.Result.Item1;
                var totalFilesToProcessAtBeableAt =
                    initializeProgressTask.Result.Item2; // Done to avoid crash when processable files count changes after this point

                #region Init dialog

                // Incremental runs leave one core free. For example, with 8 cores and a setting of
                // 8 the cap becomes 7. On a single core the setting is kept unchanged.
                int MAXNUMTHREADS = SettingsManager.Instance.Settings.ThreadCount;
                if (IsIncremental && Environment.ProcessorCount > 1 &&
                    MAXNUMTHREADS > Environment.ProcessorCount - 1) {
                    MAXNUMTHREADS = Environment.ProcessorCount - 1;
                }
                int processedFiles = 0;

                DynamicErrorListControl.Instance.Plog.FillMetadataTable(PluginInstance.GetProjectGroupFilename(), PluginInstance.GetIDEVersion());

                // threads holds the running ThreadTask objects. totalMessages buffers parsed rows
                // until the next flush to the error list.
                var threads = new List<ThreadTask>();
                var totalMessages = new List<ErrorInfo>();

                // Base flush interval of 15 000 ms, raised further down as the error list grows.
                const int updateIntervalBase = 15000;
                int updateInterval = updateIntervalBase;
                var updateTimer = new Stopwatch();
                updateTimer.Start();

                if (allCheckableCppFiles.Count > 0)
                    SetPauseButtonVisibility(true, showProgressDialog);
                // The loop keeps running while files remain to be launched (unless the incremental
                // time limit has stopped launching), while any thread is still running, or while
                // buffered messages have not been flushed.
                while ((processedFiles < allCheckableCppFiles.Count && !KeepScreensaverActive) || threads.Count != 0 ||
                       totalMessages.Count != 0) {
                    // Walks backwards so that RemoveAt(i-1) never shifts an entry that has not yet
                    // been visited. A task appended during this walk is beyond the current index
                    // and is checked on the next pass. Each Join waits at most 100 ms.
                    for (int i = threads.Count; i > 0; i--) {
                        if (threads[i-1].m_Thread.Join(100)) {
                            ThreadTask thread = threads[i-1];
                            // While the IDE is shutting down, finished tasks are left in the list
                            // unparsed. The shutdown check further down ends the loop.
                            if (PluginInstance.IDEWantsShutDown()) continue;

                            // In dual-preprocessor mode exit code 2 from a Clang pass means the
                            // file is relaunched with the Visual C++ preprocessor. Exit code 2
                            // from any other pass is handled like any other result.
                            if (DualPreprocessorMode && thread.EVBENORExitCode == 2 && thread.PreprocessedBy == PreprocessorEnum.Clang) {
                                // Checked before relaunching, so a stop or shutdown request
                                // prevents a second process for this file.
                                if (WantToBreakFromMainProcessingLoop(showProgressDialog, ref analysisWasAborted,
                                                                      ref shutDownPending))
                                    break;

                                // Relaunches the same file index with the Visual C++ preprocessor.
                                // If preparation fails and returns null, the file is dropped, but
                                // the finished Clang task is still removed.
                                ThreadTask newTask =
                                    PrepareAndLaunchThreadForProjectItem(showProgressDialog, thread.ProjectItemIndex,
                                                                         allCheckableCppFiles[thread.ProjectItemIndex],
                                                                         PreprocessorEnum.VisualCPP);
                                if (newTask != null)
                                    threads.Add(newTask);
                                threads.RemoveAt(i - 1);
                            } else {
                                // Ordinary completion: the task's stdout and stderr are parsed
                                // into totalMessages, which are shown at the next flush.
                                ProcessAnalyzerOutput(thread.fileName, thread.projectName, thread.strStandardError, thread.strStandardOutput,
                                                      false, ref totalMessages, ref PathExcludes);
                                threads.RemoveAt(i - 1);

                                if (showProgressDialog) {
                                    // Estimate = average time per file × files remaining, where
                                    // the file count includes launched C++ files and finished C#
                                    // files. For example, with a total of 100, 20 files counted
                                    // and 40 s elapsed, the average is 2 s and the remaining 80
                                    // files give 160 s.
                                    var elapsedTime = (DateTime.Now - startTime);
                                    var estimatedTime = new TimeSpan((totalFilesToProcessAtBeableAt - (processedFiles + totalFilesToProcess)) *
                                                                     (elapsedTime.Ticks / (processedFiles + totalFilesToProcess)));
                                    UpdateTimeEstimates(elapsedTime.Ticks, estimatedTime.Ticks);
                                }
                            }
                        }
                    }

                    if (IsIncremental)
                    {
                        // Doing timeout check to prevent analyzer crashes interrupting incremental analysis to early
                        var timeFromLastAdd = DateTime.Now - startTime;
                        // startTime is set once before the loop, so this measures time since the
                        // run began. After 60 s with at least one file launched, no new files are
                        // launched, and the loop only drains running threads and messages.
                        if (timeFromLastAdd.TotalSeconds >= 60 && processedFiles > 0)
                            KeepScreensaverActive = true;
                    }

                    if (WantToBreakFromMainProcessingLoop(showProgressDialog, ref analysisWasAborted,
                                                          ref shutDownPending))
                        break;

                    // A flush happens when the interval has passed and rows are buffered, or on
                    // every pass once all C++ files have been launched, even if the buffer is
                    // empty then.
                    if ((updateTimer.Elapsed.TotalMilliseconds >= updateInterval &&
                        totalMessages.Count > 0) || processedFiles >= allCheckableCppFiles.Count)
                    {
                        AppendNewMessages(totalMessages);
                        totalMessages.Clear();

                        int numberOfRows =
                            DynamicErrorListControl.Instance.Plog.NumberOfRows;

                        // The interval only grows within a run: more than 20 000 rows gives 30 s,
                        // more than 100 000 gives 60 s, and more than 200 000 gives 120 s. If the
                        // row count drops later, the interval is not lowered again.
                        if (numberOfRows > 200000)
                            updateInterval = updateIntervalBase * 8;
                        else if (numberOfRows > 100000)
                            updateInterval = updateIntervalBase * 4;
                        else if (numberOfRows > 20000)
                            updateInterval = updateIntervalBase * 2;

                        updateTimer.Reset();
                        updateTimer.Start();
                    }

                    while (threads.Count < MAXNUMTHREADS && processedFiles < allCheckableCppFiles.Count && !KeepScreensaverActive) {
                        // Files are launched strictly in list order. If the next file shares its
                        // preprocessed or source path with a running task, launching stops for
                        // this pass, because both tasks would derive the same intermediate file
                        // names. Every later file waits behind it until that task ends.
                        if (threads.Count > 0) {
                            bool bv = false;
                            var prnFn_1 = new FileInfo(allCheckableCppFiles[processedFiles].GetPreprocessedFileName());
                            var canFn_1 = new FileInfo(allCheckableCppFiles[processedFiles].GetSourceFileName());

                            foreach (ThreadTask it in threads) {
                                var prnFn_2 = new FileInfo(it.m_iFilename);
                                var canFn_2 = new FileInfo(it.fileName);
                                if (prnFn_2.FullName.Equals(prnFn_1.FullName, StringComparison.InvariantCultureIgnoreCase) ||
                                    canFn_2.FullName.Equals(canFn_1.FullName, StringComparison.InvariantCultureIgnoreCase)) {
                                    bv = true;
                                    break;
                                }
                            }
                            if (bv == true)
                                break;
                        }

                        if (WantToBreakFromMainProcessingLoop(showProgressDialog, ref analysisWasAborted,
                                                              ref shutDownPending))
                            break;

                        // processedFiles advances even when preparation returns null, so a file
                        // that could not be prepared is skipped rather than retried.
                        ThreadTask newTask = PrepareAndLaunchThreadForProjectItem(showProgressDialog, processedFiles,
                                                                                  allCheckableCppFiles[processedFiles],
                                                                                  allCheckableCppFiles[processedFiles].GetInitialPreprocessor());
                        if (newTask != null)
                            threads.Add(newTask);
                        processedFiles++;
                        // The status bar counts C# files already done plus C++ files launched,
                        // against the total from the dialog task.
                        PluginInstance.NativeIDEStatusBar_MakeProgress(true, Resources.AnalysisStarted, processedFiles + totalFilesToProcess,totalFilesToProcessAtBeableAt);

                        if (showProgressDialog) {
                            PerformProgressDialogStep(1);
                        }
                    }

                    if (WantToBreakFromMainProcessingLoop(showProgressDialog, ref analysisWasAborted,
                                                          ref shutDownPending))
                        break;

                    // Both pauses block only this loop thread; analyzer processes that are already
                    // running keep working.
                    if (showProgressDialog) {
                        ProgressDialogWantToPause();
                    }
                    TrayWantPause();
                    // Ends the run if the project group has been closed while files were still
                    // pending.
                    if (!PluginInstance.IsProjectGroupOpen()) {
                        break;
                    }
                    SafeToControlShutdown = true;
                    // The one-second sleep limits how often the loop runs. Together with the 100
                    // ms joins, one pass takes at least about a second, and a stop request is
                    // noticed within that time.
                    Thread.Sleep(1000);
                    if (PluginInstance.IDEWantsShutDown()) break;
                    SafeToControlShutdown = false;
                }

                // The finish stage and the final flush are skipped on IDE shutdown or an explicit
                // stop. A stop requested through the dialog's WantStop alone still runs them.
                if (!PluginInstance.IDEWantsShutDown() && !WantToStopAnalysisRun) {
                    EVBENORFinishKey(ref PathExcludes);
                    if (totalMessages.Count != 0)
                    {
                        DynamicErrorListControl.Instance.AppendMessagesToErrorList(totalMessages);
                        totalMessages.Clear();
                    }
                }

                #endregion

                if (showProgressDialog) {
                    FinishProgressDialog(shutDownPending);
                }

                // After the collection, any analyzer process still tracked is killed, including
                // those started by threads that were running when the loop broke off.
                GC.Collect();
                ChangeCurrentProcessesList(false, 0, true);

                // The tray icon is hidden here only if the run was stopped.
                // PerformPostAnalysisActions hides it in the normal case.
                if (ProgressDialogWantToClose(showProgressDialog) || WantToStopAnalysisRun)
                    DynamicErrorListControl.Instance.tray_EVBENOR.HideIcon();
                WantToStopAnalysisRun = false;

                if (!PluginInstance.IDEWantsShutDown()) {
                    // totalFilesToProcessAtBeableAt is passed as the processed-file count.
                    // PerformPostAnalysisActions uses it to decide whether the log counts as
                    // modified.
                    PerformPostAnalysisActions(RunFromCommandLine, totalFilesToProcessAtBeableAt, IsIncremental, analysisWasAborted);
                    PluginInstance.NativeIDEStatusBar_MakeProgress(false, Resources.AnalysisFinished, totalFilesToProcessAtBeableAt, totalFilesToProcessAtBeableAt);
                    PluginInstance.NativeIDEStatusBar_Clear();
                }
            } catch (COMException ex) {
                TraceGuard.TraceMessage("COM interop exception was rethrown", TraceEventType.Information);
                TraceGuard.TraceMessage(ex.ToString(), TraceEventType.Verbose);

                if (showProgressDialog) {
                    FinishProgressDialog();
                }
                if (!PluginInstance.IDEWantsShutDown()) {
                    throw;
                }
			} catch (Exception ex) {
				if (showProgressDialog) { 
					FinishProgressDialog();
				}

				if (!PluginInstance.IDEWantsShutDown()) {
					// An ObjectDisposedException caused by project items changing mid-run is
					// reported as an information message after a 500 ms wait and a kill of all
					// leftover processes. Any other exception goes to the internal error handler.
					if (ex is ObjectDisposedException) {
                        Thread.Sleep(500);

						if (ProcessingStarted.ProjectItemsHaveBeenChanged) {
							ChangeCurrentProcessesList(false, 0,true);
							Utility.InformationMessage(Resources.ProjectItemChanged);
							return;
						}
					}

					Utility.ProcessInternalError(ex, PluginInstance.GetProjectGroupFilename());
				}
			}
		    }
        }

        /// <summary>
        /// Runs C# analysis through the service session and blocks until it finishes. FileAnalyzed
        /// may be raised on another thread, so it counts with Interlocked and passes messages
        /// through a ConcurrentQueue, which this thread drains about every 15 s and once more at
        /// the end. It returns the number of files analyzed.
        /// </summary>
        private int ProcessCsFiles(IEnumerable<ICsProjectContainingItem> items, bool showProgressDialog, int otherFilesCount,
                                   ref bool analysisWasAborted, ref bool shutDownPending,
                                   Task<System.Tuple<DateTime, int>> initializeProgressTask,
                                   AnalyzerServiceSession serviceSession) {
            // Builds a map from lowercased project path to lowercased source file names. An item
            // that is not a single file contributes an empty name to its project's group.
            var projectFilesMap =
                items.Select(item => new {item, sourceFileName = item is IIndividualFileItem ? ((IIndividualFileItem) item).GetSourceFileName() : string.Empty})
                      .GroupBy(a => a.item.GetProjectPath().ToLower(), a => a.sourceFileName.ToLower())
                     .Select(projGroup => projGroup)
                      .ToDictionary<IGrouping<string, string>, string, IEnumerable<string>>(group => group.Key, group =>
                         {
                             // A project whose only entry is the empty name (the whole project was
                             // requested) maps to an empty list. A group such as {"", "a.cs"}
                             // keeps both entries, because only a single-entry group is checked.
                             if (group.Count() == 1 && group.First() == string.Empty)
                                 return new List<string>();
                             return group;
                         });
            int filesProcessed = 0;
            var source = new CancellationTokenSource();
            var messagesQueue = new ConcurrentQueue<ErrorInfo>();
            ProgressDialog projectProgressDialog = null;

            // The project-preparation dialog appears only for more than one project. Its action
            // polls every 100 ms until analysis starts, the finish signal arrives or the IDE shuts
            // down. The first Cancel press sets the stop flag and cancels the token once.
            if (projectFilesMap.Keys.Count > 1) {
                 new Thread(() =>
                    {
                        projectProgressDialog = new ProgressDialog(projectFilesMap.Keys.Count, "Preparing C# projects...", "projects", false, true);
                        projectProgressDialog.PerformProgressAction((progressDialog, param) => {
                                bool cancelPressed = false;
                                while (!(serviceSession.AnalysisStarted || serviceSession.FinishSignalRecived || PluginInstance.IDEWantsShutDown())) {
                                    if (!cancelPressed && progressDialog.CancelRequested) {
                                        WantToStopAnalysisRun = true;
                                        source.Cancel();
                                        cancelPressed = true;
                                    }
                                    Thread.Sleep(100);
                                }
                                return true;
                            }, null);
                }) { Name = "Analyzer Service Project Progress."}.Start();
            }

            // projectProgressDialog is assigned on the dialog thread, so it may still be null when
            // a project opens. That step is then simply not shown.
            serviceSession.ProjectOpened += (sender, e) =>
                {
                    if (projectProgressDialog != null)
                        projectProgressDialog.PerformProgress(1);
                };

            serviceSession.FileAnalyzed +=
                (sender, e) =>
            {
                // Blocks the raising thread until the progress-dialog task is done. This gives the
                // start time and total, and ensures dlg exists before the step and the estimates
                // are sent.
                var startTime = initializeProgressTask.Result.Item1;
                var totalFilesToProcessAtBeableAt = initializeProgressTask.Result.Item2;
                Interlocked.Increment(ref filesProcessed);
                PluginInstance.NativeIDEStatusBar_MakeProgress(true, Resources.AnalysisStarted,
                                                               filesProcessed,
                                                               totalFilesToProcessAtBeableAt);
                if (showProgressDialog) {
                    PerformProgressDialogStep(1);
                    var elapsedTime = DateTime.Now - startTime;
                    // filesProcessed has already been incremented, so the divisor is at least 1.
                    // For example, 10 of 50 files done in 30 s gives 3 s × 40 = 120 s remaining.
                    var estimatedTime = new TimeSpan((totalFilesToProcessAtBeableAt - filesProcessed)*
                                                     (elapsedTime.Ticks/(filesProcessed)));
                    UpdateTimeEstimates(elapsedTime.Ticks, estimatedTime.Ticks);
                }
                foreach (var message in e.Messages)
                    messagesQueue.Enqueue(message);
            };

            var serviceSessionThread = new Thread(() =>
                                                    {
                                                        try {
                                                            string solutionConf, solutionPlatform;
                                                            PluginInstance.GetActiveConfigurationAndPlatform(out solutionConf, out solutionPlatform);
                                                            string projFileName = PluginInstance.GetProjectGroupFilename();
                                                            // The last argument is true once no trial clicks
                                                            // remain. The token is cancelled by the preparation
                                                            // dialog or by the polling loop below.
                                                            serviceSession.Execute(projectFilesMap, solutionConf, solutionPlatform, projFileName,
                                                                                   source.Token,
                                                                                   DynamicErrorListControl.Instance.TrialClicksRemaining <= 0);
                                                        } catch (Exception ex) {
                                                            Utility.ProcessInternalError(ex);
                                                        }
                                                    }) { Name = "C# Analyzer Channel" };
            serviceSessionThread.Start();

            // Drains everything currently queued into one list, so each flush is a single append
            // to the error list.
            Action appendQueueToDisplayedErrors = () =>
                                                      {
                                                          var messagesToAppend = new List<ErrorInfo>();
                                                          ErrorInfo messageToAppend;
                                                          while (messagesQueue.TryDequeue(out messageToAppend))
                                                              messagesToAppend.Add(messageToAppend);
                                                          if (messagesToAppend.Count > 0)
                                                              AppendNewMessages(messagesToAppend);
                                                      };

            var updateTimer = new Stopwatch();
            updateTimer.Start();
            // Polls the service thread once per second. On a break request it cancels the token
            // and then waits, without a time limit, for the thread to end.
            while (!serviceSessionThread.Join(1000)) {
                if (WantToBreakFromMainProcessingLoop(showProgressDialog, ref analysisWasAborted, ref shutDownPending)) {
                    source.Cancel();
                    serviceSessionThread.Join();
                    break;
                }
                // Elapsed.Seconds is only the seconds part of the elapsed time (0–59). Because the
                // timer is reset at each flush and the loop checks it about every second, it
                // reaches 15 long before that part could wrap.
                if (updateTimer.Elapsed.Seconds >= 15) {
                    appendQueueToDisplayedErrors();
                    updateTimer.Reset();
                    updateTimer.Start();
                }
            }
            updateTimer.Stop();
            // A last drain after the service thread ends, so messages enqueued after the last
            // timed flush are still shown.
            appendQueueToDisplayedErrors();
            return filesProcessed;
        }
        
        /// <summary>
        /// Appends rows to the error list. If the tool window is hidden and any rows are visible,
        /// it flags new messages so the pane's title and icon change.
        /// </summary>
        private void AppendNewMessages(IEnumerable<ErrorInfo> messagesToAppend) {
        	DynamicErrorListControl.Instance.AppendMessagesToErrorList(messagesToAppend);
			if (!EVBENORWindowIsVisible && DynamicErrorListControl.Instance.VisibleRowsCount > 0)
			{
			    HasNewMessages = true;
				PluginInstance.UpdateEVBENORWindowPaneTitleAndIconForNewMessages();
			}
        }

        /// <summary>
        /// Runs on the thread pool. It closes the previous execution dialog and clears dlg, then
        /// opens a new dialog if one is wanted and no stop is pending. The first estimate is 40 s
        /// per file divided by the thread count: for example, 30 files with 4 threads gives 300 s.
        /// The returned time is taken after the dialog is created.
        /// </summary>
        private Task<System.Tuple<DateTime, int>> InitializeProgressAsync(bool showProgressDialog, bool IsIncremental, int knownFileCount,
                                      AnalyzerServiceSession serviceSession = null) {
            return Task<System.Tuple<DateTime, int>>.Factory.StartNew(() =>
                                         {
                                             FinishProgressDialog();
                                             dlg = null;

                                             int processableFilesCount = knownFileCount;
                                             if (serviceSession != null)
                                                 processableFilesCount += serviceSession.SourceFileCount;

                                             if (showProgressDialog && !WantToStopAnalysisRun) {
                                                 CreateThreadAndProgressDialog(IsIncremental, Path.GetFileNameWithoutExtension(PluginInstance.GetProjectGroupFilename()));

                                                 TimeSpan EtimatedTime = new TimeSpan(0, 0, (processableFilesCount * 40) / (SettingsManager.Instance.Settings.ThreadCount));
                                                 SetProgressDialogCount(processableFilesCount, 0, EtimatedTime.Ticks);
                                                 SetPauseButtonVisibility(false, showProgressDialog);
                                             }

                                             return new System.Tuple<DateTime, int>(DateTime.Now, processableFilesCount);
                                         });
        }

	    /// <summary>
	    /// True when the loop should stop. IDE shutdown, a dialog stop or StopAnalysis mark the run
	    /// as aborted, and shutdown also sets shutDownPending. A pending internal error flag is
	    /// consumed (reset) and breaks the loop without marking it aborted.
	    /// </summary>
	    private bool WantToBreakFromMainProcessingLoop(bool showProgressDialog,
													   ref bool AnalysisWasAborted, ref bool shutDownPending)
		{
			if (PluginInstance.IDEWantsShutDown() || ProgressDialogWantToClose(showProgressDialog) || WantToStopAnalysisRun) {
				if (PluginInstance.IDEWantsShutDown())
					shutDownPending = true;
				AnalysisWasAborted = true;
				return true;
			} else if (Utility.ProcessInternalErrorFlag == true) {
				Utility.ProcessInternalErrorFlag = false;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Three modes under one lock. MassacreAll kills every tracked PID that still belongs to a
		/// process with the app's name, using taskkill with /T /F so child trees go too; it does
		/// not wait for taskkill, then clears the list. Otherwise it adds the PID without
		/// duplicates, or removes it.
		/// </summary>
		private void ChangeCurrentProcessesList(bool AddToList, int PID, bool MassacreAll) {
            lock (CurrentEVBENORProcesses) {
                if (MassacreAll) {
                    if (CurrentEVBENORProcesses.Count == 0)
                        return;

                    string appName = CommonTypes.EnvironmentUtils.GetAppName();
                    Process[] processesList = Process.GetProcessesByName(appName);

                    foreach (Process proc in processesList) {
                        if (CurrentEVBENORProcesses.Contains(proc.Id)) {
                            Process.Start(new ProcessStartInfo("Taskkill.exe") {
                                Arguments = " /PID " + proc.Id + " /T /F",
                                UseShellExecute = false,
                                WorkingDirectory = Environment.GetFolderPath(Environment.SpecialFolder.System),
                                CreateNoWindow = true
                            });
                        }
                    }

                    CurrentEVBENORProcesses.Clear();
                } else if (AddToList) {
                    if (!CurrentEVBENORProcesses.Contains(PID))
                        CurrentEVBENORProcesses.Add(PID);
                } else {
                    if (CurrentEVBENORProcesses.Contains(PID))
                        CurrentEVBENORProcesses.Remove(PID);
                }
            }
        }

	    /// <summary>
	    /// Returns the items to analyze, or null. Items that are not single files pass unchanged. A
	    /// UNC source path stops filtering at once with a message. VS package C++ files are dropped
	    /// if missing or if their toolset is unsupported. The rest are dropped by file and path
	    /// masks or by the modification-date filter. Each drop is counted for the warning shown
	    /// when nothing is left.
	    /// </summary>
	    private List<IProcessableItem> ApplyPreAnalysisFilters(IEnumerable<IProcessableItem> allFiles, bool RunFromCommandLine,
	                                                           ref Hashtable PathExcludes) {
			var status = new FileFilteringStatus();
            
			bool BeFilteredByDT = false;
			var DT = new DateTime(0);
			// ModifInterval is a number of days. For example, 3 keeps only files written at or
			// after the moment three days before now. Zero turns the date filter off.
			if ((int) SettingsManager.Instance.Settings.ModifInterval != 0) {
				DT = DateTime.Now;
				var relTime = new TimeSpan((int) SettingsManager.Instance.Settings.ModifInterval, 0, 0, 0);
				DT = DT.Subtract(relTime);
				BeFilteredByDT = true;
			}

			var allCheckableFiles = new List<IProcessableItem>();
			foreach (IProcessableItem wrappedItem in allFiles) {
			    var item = wrappedItem as IIndividualFileItem;
			    if (item == null) {
			        allCheckableFiles.Add(wrappedItem);
			        continue;
			    }
			    string name = item.GetSourceFileName();

			    // The C# literal is two backslashes, so any path starting with \\ (a UNC path)
			    // ends the whole run with an information message.
			    if (name.StartsWith("\\\\")) {
			        Utility.InformationMessage(Resources.UNCPaths);
			        return null;
			    }

			    if (item is VSPkgCppProjectItem) {
			        if (!NeedCreateCfgFiles((VSPkgCppProjectItem) item)) {
			            ++status.FileDoesNotExists;
			            continue;
			        }
			        // Check if we need toolset is supported
			        bool supported =
			            ((MSVCProjectEngine) ObmeRix.Package.CppProjectEngineInstance).VCToolsetIsSupported
			                (item as VSPkgCppProjectItem);
			        TraceGuard.TraceMessage("#D118DD8#-8 VCToolsetIsSupported: return value", TraceEventType.Information);
			        TraceGuard.TraceMessage("#D118DD8#-8 " + supported, TraceEventType.Information);
			        if (!supported) {
			            ++status.FileToolsetIsNotSupported;
			            continue;
			        }
			    }

			    if (!NeedExcludeFileByFileAndDirMasks(name, ref PathExcludes)) {
			        if (!BeFilteredByDT)
			            allCheckableFiles.Add(item);
			        else {
			            if (SourceFileModified(name, DT))
			                allCheckableFiles.Add(item);
			            else
			                ++status.FileFilteredByDateTime;
			        }
			    }
			    else
			        ++status.FileExcludedByFilters;
			}

			if (allCheckableFiles.Count == 0) {
				// The empty-result warning is suppressed for command-line runs, but null is
				// returned either way.
				if (RunFromCommandLine == false) {
					Utility.WarningMessage(Resources.CheckableFilesWereFilteredOut + status.StatusMessage);
				}
				return null;
			}
			return allCheckableFiles;
		}

        /// <summary>
        /// Counters for why files were dropped. StatusMessage turns them into the detail text that
        /// follows the warning when nothing is left to analyze.
        /// </summary>
        class FileFilteringStatus
		{
			public int FileDoesNotExists;
			public int FileToolsetIsNotSupported;
			public int FileExcludedByFilters;
			public int FileFilteredByDateTime;

			public String StatusMessage {
				get {
					string result = string.Empty;
					List<string> messages = new List<string>();
					if (FileDoesNotExists > 0) {
						messages.Add(String.Format(Resources.CheckableFiles_FileDoesNotExist, FileDoesNotExists + 
                                                   (FileDoesNotExists == 1 ? " file was" : " files were")));
					}
					if (FileToolsetIsNotSupported > 0) {
						messages.Add(String.Format(Resources.CheckableFiles_FileToolsetIsNotSupported, FileToolsetIsNotSupported + 
                                                   (FileToolsetIsNotSupported == 1 ? " file" : " files")));
					}
					if (FileExcludedByFilters > 0) {
						messages.Add(String.Format(Resources.CheckableFiles_FileFileredOut, FileExcludedByFilters + 
                                                   (FileExcludedByFilters == 1 ? " file was" : " files were")));
					}
					if (FileFilteredByDateTime > 0) {
					    messages.Add(String.Format(Resources.CheckableFilesWereFilteredByDateTime, FileFilteredByDateTime +
					                               (FileFilteredByDateTime == 1 ? " file was" : " files were")));
					}
				    // Each non-zero counter gives one line, with the singular or plural wording
				    // chosen by its count. With two or more lines each one gets a "● " bullet. For
				    // example, 1 missing file and 3 masked files give two bulleted lines. The
				    // non-empty result starts with an extra newline, so it is set off from the
				    // warning text.
				    foreach (string message in messages) {
                        result += Environment.NewLine + (messages.Count > 1 ? "● " : "") + message;
                    }
				    if (!string.IsNullOrEmpty(result)) {
                        return Environment.NewLine + result;
                    } else {
                        return result;
                    }
				}
			}
		}

		/// <summary>
		/// Prepares the task and starts an STA worker that runs ProcessFile. A failed preparation
		/// is retried once after 1 s. It spins until the thread reports alive, then returns the
		/// task, or null if the file should be skipped.
		/// </summary>
		private ThreadTask PrepareAndLaunchThreadForProjectItem(bool showProgressDialog, int ProjectItemIndex, ICppSourceFileItem item, 
		                                                        PreprocessorEnum InitialPreprocessor) {
            try {
                var thread = new Thread(ProcessFile);
                thread.Name = "EVBENOR-Studio Analyzer Instance";
                thread.SetApartmentState(ApartmentState.STA);

                ThreadTask ptt = null;

                try {
                    ptt = PrepareThreadTask(item, ProjectItemIndex, InitialPreprocessor);
                } catch (Exception) {
                    Thread.Sleep(1000);
                    ptt = PrepareThreadTask(item, ProjectItemIndex, InitialPreprocessor);
                }

                if (ptt == null) return null;
                ptt.m_Thread = thread;

                thread.Start(ptt);
                do {} while (!thread.IsAlive);

                return ptt;
            } catch (Exception ex) {
                // COM and cast errors are logged against the file, with "unknown" names if even
                // those cannot be read. Access errors are logged without names. Both skip the file
                // with null. Any other exception is rethrown to ProcessFiles.
                if (ex is COMException || ex is InvalidCastException) {
                    string curFileName = "unknown";
                    string projName = "unknown";
                    try {
                        curFileName = item.GetSourceFileName();
                        projName = item is IProjectContainingItem ? ((IProjectContainingItem)item).GetProjectName() : String.Empty;
                    }
                    catch (Exception) {
                        /// do nothing
                    }
                    Utility.LogMessageFromExtension("",
                                                    String.Format(Resources.FileAnalysisException,
                                                                  ex.Message + " : " + CommonTypes.Common.GetStack(ex)),
                                                    projName, curFileName);
                    return null;
                }

                if (ex is UnauthorizedAccessException) {
                    Utility.LogMessageFromExtension("", ex.Message, string.Empty, string.Empty);
                    return null;
                }

                throw;
            }
		}

		/// <summary>
		/// Worker body for one file. Standalone items build their config here (monitoring items
		/// first generate their preprocessed file and record which preprocessor was used). Other
		/// items use the command line prepared on the loop thread. It then runs the analyzer to
		/// completion, and either keeps a replay .cmd file or deletes the intermediate files.
		/// </summary>
		private void ProcessFile(object data)
		{
		    try {
                var task = (ThreadTask) data;
                string arg1 = String.Empty;
		        if (task.projectItem != null && task.projectItem is StandaloneProjectItem) {
                    if (task.projectItem is CLMonitoringProjectItem) {
                        string errmsg;
                        CLMonitoringPreprocessor monitorPreprocessor;

                        if (!((CLMonitoringProjectItem) task.projectItem).GeneratePreprocessedFile(out errmsg, out monitorPreprocessor)) {
                            Utility.LogMessageFromExtensionInBackground(String.Empty, errmsg, String.Empty);
                            return;
                        }
                        // The preprocessor the monitor actually used is copied into the task and
                        // the item, so the config file and any later dual-mode decision use the
                        // real one.
                        task.PreprocessedBy = CommonTypes.Common.ConvertMonitoringPreprocessorToEnginePreprocessor(monitorPreprocessor);
                        ((CLMonitoringProjectItem) task.projectItem).Preprocessor =
                            CommonTypes.Common.ConvertMonitoringPreprocessorToEnginePreprocessor(monitorPreprocessor);
                        ((CLMonitoringProjectItem) task.projectItem).PreprocessedInfo.preprocessor = monitorPreprocessor;
                    }

                    arg1 = GenerateAnalyzerCommandLineAndCfgFile(task.projectItem, task.PreprocessedBy);
		            if (arg1 == null) return;
		        } else {
                    arg1 = task.LauncherCommandLine;
                }

                RunObmeRixExe(arg1, task);

                bool removeIntermediateFiles = SettingsManager.Instance.Settings.RemoveIntermediateFiles;
                if (!removeIntermediateFiles) {
                    // The .cmd file is written in the system's OEM code page, the one the console
                    // uses. Its single line calls the analyzer executable with the same arguments;
                    // arg1 begins with a space, which separates them.
                    var outputEnc = Encoding.GetEncoding((int)NativeMethods.GetOEMCP());
                    var fsC = new FileStream(task.m_cmdFilename, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                    TextWriter sw_C = new StreamWriter(fsC, outputEnc);

                    string ObmeRixPath = EnvironmentUtils.GetObmeRixExePath(); 

                    sw_C.WriteLine("call \"" + ObmeRixPath + "\"" + arg1);
                    sw_C.Close();
                }

                if (removeIntermediateFiles) {
                    // Deletion happens only after the process has exited, because the analyzer
                    // reads the .i and .cfg files while it runs.
                    Cleanup(task.m_iFilename, task.m_cfgFilename, task.m_cmdFilename, task.m_clcmdFilename, task.m_clcfgFilename);
                }
            }
            catch (Exception ex) {
                Utility.ProcessInternalError(ex, PluginInstance.GetProjectGroupFilename());
            }
		}

        /// <summary>
        /// Builds the intermediate file names from the source path. The first file seen for a
        /// project creates one temporary analyzer database file for that project, shared by all of
        /// its files until EVBENORFinishKey.
        /// </summary>
        private ThreadTask PrepareThreadTask(ICppSourceFileItem projectItem, int ProjectItemIndex, PreprocessorEnum preprocessor)
		{
			ThreadTask ptt = new ThreadTask();
			ptt.m_cmdFilename = GenerateCmdFilename(projectItem);
			ptt.m_clcmdFilename = GenerateCLcmdFilename(projectItem);
			ptt.m_clcfgFilename = GenerateCLcfgFilename(projectItem);
			ptt.m_iFilename = projectItem.GetPreprocessedFileName();
			ptt.m_cfgFilename = GenerateCfgNameForCpp(projectItem);
			ptt.ProjectItemIndex = ProjectItemIndex;
			ptt.PreprocessedBy = preprocessor;
            ptt.fileName = projectItem.GetSourceFileName();
            ptt.projectName = projectItem is IProjectContainingItem ? ((IProjectContainingItem)projectItem).GetProjectName() : String.Empty;

			// Only the first file seen for each project creates a database file. If the temp file
			// cannot be created, the project runs without one, and its config then lacks the
			// database and stage lines.
			if (!AnalyzerDBFiles.ContainsKey(ptt.projectName))
			{
                try {
                    string tempFile = Path.GetTempFileName();
                    AnalyzerDBFiles.Add(ptt.projectName, tempFile);
                } catch (IOException) {
					Utility.LogMessageFromExtensionInBackground(string.Empty, Resources.TempFileCreationFail, ptt.projectName);
                }   
			}

			// Standalone items keep the item, and the worker writes the config. All others get
			// their config written here on the loop thread; a null command means writing failed,
			// so no task is created.
			if (projectItem is StandaloneProjectItem) {
				ptt.projectItem = projectItem;
			} else {
				string command = GenerateAnalyzerCommandLineAndCfgFile(projectItem, preprocessor);
				if (command == null)
				    return null;
				ptt.LauncherCommandLine = command;
				ptt.projectItem = null;
			}
			return ptt;
		}

		/// <summary>
		/// Runs the analyzer synchronously on the worker thread with stdout and stderr read
		/// asynchronously into the task. The PID is tracked for the whole run, so a MassacreAll can
		/// kill it. The exit code is read before Close, then the collected text is assembled.
		/// </summary>
		private void RunObmeRixExe(string cmdLine, ThreadTask task) {
			Process piProc = new Process();
			// Redirect the output stream of the child process.
			piProc.StartInfo.UseShellExecute = false;
			piProc.StartInfo.RedirectStandardError = true;
			piProc.StartInfo.RedirectStandardOutput = true;
			piProc.StartInfo.CreateNoWindow = true;
			piProc.EnableRaisingEvents = true;
            piProc.StartInfo.FileName = EnvironmentUtils.GetObmeRixExePath();
			piProc.StartInfo.Arguments = cmdLine;  

			if (!IsSystem32PathPresent) {
                // StartInfo.EnvironmentVariables starts as a copy of this process's environment,
                // so only the child's PATH changes. The system directory and a ';' are put in
                // front of it.
                piProc.StartInfo.EnvironmentVariables["path"] = Environment.SystemDirectory + ";" +
                                                      (piProc.StartInfo.EnvironmentVariables["path"] ?? String.Empty);
            }

            try {
                // One retry after a one-second pause. A second failure propagates to ProcessFile,
                // which reports it as an internal error.
                piProc.Start();
            } catch (Exception) {
                Thread.Sleep(1000);
                piProc.Start();
            }
            
			try {
				piProc.PriorityClass = ProcessPriorityClass.BelowNormal;
			} catch (Exception) {
				// This is a workaround for this unidentified crash
				// It happens rarely and it's really hard to say what exactly is going on
			}

			// Registered only after Start succeeds, because the PID exists only then. It is
			// removed again after the process exits.
			ChangeCurrentProcessesList(true, piProc.Id, false);

			piProc.ErrorDataReceived += task.ProcessStdErr;
			piProc.OutputDataReceived += task.ProcessStdOut;
			piProc.BeginErrorReadLine();
			piProc.BeginOutputReadLine();
			// The parameterless WaitForExit also waits for the asynchronous stdout and stderr
			// readers to finish, so CompileStrOutput sees the complete output.
			piProc.WaitForExit();
			ChangeCurrentProcessesList(false, piProc.Id, false);
			task.EVBENORExitCode = piProc.ExitCode;
			piProc.Close();

			task.CompileStrOutput();
		}
        
        /// <summary>
        /// Writes the per-file key=value config next to the source file and returns " --cfg" with
        /// the quoted config path. IOException is logged and gives null, so the file is skipped. A
        /// '^' in the directory makes GenerateCfgNameForCpp throw before the try, and that
        /// exception reaches the caller.
        /// </summary>
        private string GenerateAnalyzerCommandLineAndCfgFile(ICppSourceFileItem projectItem, PreprocessorEnum preprocessor) {
            string preprocessFn = projectItem.GetPreprocessedFileName();
            string CfgFileForCpp = GenerateCfgNameForCpp(projectItem);
            string sourceFileName = projectItem.GetSourceFileName();
            string projectName = projectItem is IProjectContainingItem ? ((IProjectContainingItem) projectItem).GetProjectName() : string.Empty;

            TextWriter swCfgFileForCpp = null;
            try {
                // Empty when the project has no database file, and then the database and stage
                // lines are left out below.
                string analyzerDBFile = AnalyzerDBFiles.ContainsKey(projectName) ? (string) AnalyzerDBFiles[projectName] : string.Empty;

                string arg1 = string.Empty;
                arg1 = arg1 + " --cfg \"" + CfgFileForCpp + "\"";

                FileStream fsCfgFileForCpp = new FileStream(CfgFileForCpp, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);

                swCfgFileForCpp = new StreamWriter(fsCfgFileForCpp, Encoding.Default);

                swCfgFileForCpp.WriteLine("source-file = " + sourceFileName);
                // The trial-code line is written only while the license is not valid and trial
                // clicks remain. It hashes the lowercased file name without its directory.
                if (
                    !SettingsManager.Instance.LicenseInfo.RegistrationState.Equals(LicenseInfo.RegistrationStates.Valid) &&
                    DynamicErrorListControl.Instance.TrialClicksRemaining > 0)
                {
                    swCfgFileForCpp.WriteLine("trial-code = " + ErrorInfo.GetHashCodeEVBENOR(Path.GetFileName(sourceFileName.ToLower())));
                }

                if (sourceFileName.ToUpper().EndsWith("200DF32A-B2EC-435E-924F-39357D073364.CPP")) {
                    throw new ObmeRixException("crash for testing purpose"); // Crash test
                }

                swCfgFileForCpp.WriteLine("new-output-format=yes");

                // Only masks containing a backslash, slash or colon are treated as directories
                // here. For example, a rooted mask without a drive such as \third_party\ becomes
                // *\third_party\*.
                List<String> excludedDirs = new List<String>(); 
                foreach (string mask in SettingsManager.Instance.Settings.PathMasks) {
                    if (IsDirectoryMask(mask)) {
                        string resultDir = mask;
                        // transform absolute paths on other drives to
                        // *:/dir1/dir2/dir3/ mask
                        // because the '|?|' will be interpreted incorrectly by
                        // the analyzer since it will be treated as SourceTreeRoot (and it's wrong)
                        if (Path.IsPathRooted(mask) && !mask.Contains(":"))
                            resultDir = "*" + mask + "*";
                        excludedDirs.Add(resultDir);
                    }
                }

                var preProcessorInstallDir = projectItem.GetPreprocessorInstallDir();
                // Adds the directories the item excludes from its include paths, based on the
                // preprocessor's install directory.
                excludedDirs.AddRange(projectItem.GetExcludeDirsFromIncludes(preProcessorInstallDir));

                foreach (string excludedDir in excludedDirs) {
                    if (excludedDir.Length == 0) continue;

                    string tempMask = excludedDir;
                    // One trailing separator is removed, then whitespace, then quotes. For
                    // example, C:\lib\ becomes C:\lib, while a quoted "C:\lib\" keeps its
                    // backslash, because it ends in a quote when checked. Entries that end up
                    // empty are skipped.
                    if (excludedDir.EndsWith("\\") || excludedDir.EndsWith("/")) {
                        tempMask = excludedDir.Remove(excludedDir.Length - 1);
                    }

                    tempMask = tempMask.Trim();

                    if (string.IsNullOrEmpty(tempMask))
                        continue;

                    swCfgFileForCpp.WriteLine("exclude-path = " + tempMask.Trim(new char[]
                                                                                    {
                                                                                        '"'
                                                                                    }));
                }

                // Write analyzer mode
                AnalyzerMode mode = (SettingsManager.Instance.Settings.Disable64BitAnalysis ? 0 : AnalyzerMode.Mode64Bit)
                                    | (SettingsManager.Instance.Settings.DisableGAAnalysis ? 0 : AnalyzerMode.Mode_GA)
                                    | (SettingsManager.Instance.Settings.DisableOPAnalysis ? 0 : AnalyzerMode.Mode_OP)
                                    | (SettingsManager.Instance.Settings.DisableCSAnalysis ? 0 : AnalyzerMode.Mode_CS);
                // Each analysis group that is not disabled adds its flag. With every group
                // disabled the sum is 0, and the fixed value 1024 is written instead.
                int resultMode = (int) mode;
                swCfgFileForCpp.WriteLine("analysis-mode=" + (resultMode != 0 ? resultMode.ToString() : "1024"));

                swCfgFileForCpp.WriteLine("independent=no");
                // Standalone items already have a preprocessed file, so the analyzer is told to
                // skip cl.exe and read that file.
                if (projectItem is StandaloneProjectItem) {
                    swCfgFileForCpp.WriteLine("skip-cl-exe = yes");
                    swCfgFileForCpp.WriteLine("i-file = " + preprocessFn);
                }

                int timeout = (int) SettingsManager.Instance.Settings.AnalysisTimeout;
                if (timeout == 999999)
                    timeout = 0; // 0 means no timeout
                swCfgFileForCpp.WriteLine("timeout=" + timeout);

                string typesFileName = SettingsManager.Instance.Settings.TypesForNonLargeArrays;
                if (!String.IsNullOrEmpty(typesFileName)) {
                    swCfgFileForCpp.WriteLine("safe-types-filename=" + typesFileName);
                }
                string safeTypes = SettingsManager.Instance.Settings.SafeTypes;
                if (!String.IsNullOrEmpty(safeTypes)) {
                    swCfgFileForCpp.WriteLine("disabled-safe-types-groups=" + safeTypes);
                }

                swCfgFileForCpp.WriteLine();

                // write environment variables
                if (projectItem is VSPkgCppProjectItem) {
                    swCfgFileForCpp.WriteLine("vcprojectdir=" + ((VSPkgCppProjectItem)projectItem).GetVCProjectDir());
                    swCfgFileForCpp.WriteLine("vcinstalldir=" + preProcessorInstallDir);
                }

                string platform = projectItem.GetPlatformName(preProcessorInstallDir);
                swCfgFileForCpp.WriteLine("platform=" + platform);
                string compilationParams = string.Empty;
                // Compilation parameters exist only for project-based items. They also decide,
                // through ShouldCompileAsC, whether the file is treated as C or C++.
                if (!(projectItem is StandaloneProjectItem)) {
                    using (var traceGuard = new TraceGuard("GenerateCompilerCommandLine", TraceEventType.Information)) {
                        compilationParams = projectItem.GetCompilationParams(platform, preprocessFn, preprocessor);
                        TraceGuard.TraceMessage("#D118DD8#-4 GenerateCompilerCommandLine: Return value is", TraceEventType.Information);
                        TraceGuard.TraceMessage("#D118DD8#-4 " + compilationParams, TraceEventType.Information);
                    }
                    swCfgFileForCpp.WriteLine("cl-params=" + compilationParams);
                }
                if (!(projectItem is StandaloneProjectItem)) {
                    var compileAsC = Common.ShouldCompileAsC(compilationParams, sourceFileName, preprocessor, platform);
                    if (!compileAsC) {
                        swCfgFileForCpp.WriteLine(PluginInstance.GetCppLanguageStyle(preprocessor, compilationParams, platform));
                    } else {
                        swCfgFileForCpp.WriteLine("language = C");
                    }
                } else {
                    swCfgFileForCpp.WriteLine("language = " + ((StandaloneProjectItem)projectItem).Language);
                    swCfgFileForCpp.WriteLine("display-dependencies=yes");
                }

                swCfgFileForCpp.WriteLine(projectItem.GetUnsignedChar(compilationParams));
                // The shared database file puts this file in the in-progress stage.
                // EVBENORFinishKey later runs the finish stage on the same file.
                if (!String.IsNullOrEmpty(analyzerDBFile)) {
                    swCfgFileForCpp.WriteLine("analyzer-db-file= " + analyzerDBFile);
                    swCfgFileForCpp.WriteLine("stage=inprogress");
                }

                swCfgFileForCpp.WriteLine("remove-intermediate-files=" + (SettingsManager.Instance.Settings.RemoveIntermediateFiles ? "yes" : "no"));

                // VisualCPPAfterClang and Unknown both write visualcpp. Borland on win64 writes
                // bcc_clang64, otherwise bcc. Any value not listed writes unknown.
                if (preprocessor == PreprocessorEnum.VisualCPPAfterClang) {
                    swCfgFileForCpp.WriteLine("preprocessor= visualcpp");
                } else if (preprocessor == PreprocessorEnum.Unknown) {
                    swCfgFileForCpp.WriteLine("preprocessor= visualcpp");
                } else if (preprocessor == PreprocessorEnum.Clang) {
                    swCfgFileForCpp.WriteLine("preprocessor= clang");
                } else if (preprocessor == PreprocessorEnum.BorlandCpp) {
                    // Borland Win64 needs special treatment. There's bcc_clang64 preprocessor for it now.
                    if (platform.Equals("win64", StringComparison.InvariantCultureIgnoreCase))
                        swCfgFileForCpp.WriteLine("preprocessor= bcc_clang64");
                    else
                        swCfgFileForCpp.WriteLine("preprocessor= bcc");
                } else if (preprocessor == PreprocessorEnum.gcc) {
                    swCfgFileForCpp.WriteLine("preprocessor= gcc");
                } else {
                    swCfgFileForCpp.WriteLine("preprocessor= unknown");
                }

                if (!String.IsNullOrEmpty(SettingsManager.Instance.Settings.SourceTreeRoot)) {
                    // Written without a trailing separator. For example, C:\src\ becomes C:\src.
                    swCfgFileForCpp.WriteLine("sourcetree-root = " + SettingsManager.Instance.Settings.SourceTreeRoot.TrimEnd(Path.DirectorySeparatorChar));
                }

                swCfgFileForCpp.Close();

                return arg1;
            } catch (IOException ex) {
                Utility.LogMessageFromExtensionInBackground(String.Empty, String.Format(Resources.FailedToWriteConfig, ex.Message),
                                                            projectName, sourceFileName);
                return null;
            } finally {
                // Closing again in finally covers the IOException path. A second Close on an
                // already closed writer has no effect.
                if (swCfgFileForCpp != null)
                    swCfgFileForCpp.Close();
            }
        }
        
        private bool NeedCreateCfgFiles(ICppSourceFileItem projectItem) {
		    // True when the source file exists. Missing files are counted as "does not exist" by
		    // ApplyPreAnalysisFilters.
		    string sourceFileName = projectItem.GetSourceFileName();
		    if (File.Exists(sourceFileName))
				return true;
			return false;
		}

		/// <summary>
		/// Decides whether masks exclude a file, and caches the answer in PathExcludes under the
		/// unnormalized name, so each name is checked once per run. File masks are compared with
		/// the file name only, path masks with the whole normalized path. A mask for which
		/// Common.IsMask is false also matches as a case-insensitive prefix. Path masks are wrapped
		/// in * on both sides before PathMatchSpec.
		/// </summary>
		private bool NeedExcludeFileByFileAndDirMasks(string fileName, ref Hashtable PathExcludes) {
			if (PathExcludes.Contains(fileName)) {
				return (bool)PathExcludes[fileName];
			}

			using (var traceGuard = new TraceGuard(MethodBase.GetCurrentMethod().Name, fileName, TraceEventType.Verbose)) {
			var retValue = false;
			try {
				// An empty name returns false without being cached.
				if (String.IsNullOrEmpty(fileName)) {
					retValue = false;
					return retValue;
				}

				var _fileName = Common.NormalizePathMask(fileName);

				foreach (var item in SettingsManager.Instance.Settings.FileMasks) {
					var mask = Common.NormalizePathMask(item);
					var justFileName = Path.GetFileName(_fileName);
					
					if (!String.IsNullOrEmpty(mask)) {
						// For example, a plain file mask stdafx excludes stdafx.cpp by prefix,
						// provided IsMask treats it as plain.
						if (!Common.IsMask(mask) && justFileName.StartsWith(mask, StringComparison.InvariantCultureIgnoreCase)) {
							retValue = true;
							PathExcludes.Add(fileName, retValue);
							return retValue;
						}
						if (FitsMask(justFileName, mask)) {
							retValue = true;
							PathExcludes.Add(fileName, retValue);
							return retValue;
						}
					}
				}

				foreach (var item in SettingsManager.Instance.Settings.PathMasks) {
					var mask = Common.NormalizePathMask(item);
					
					if (!String.IsNullOrEmpty(mask)) {
						if (!Common.IsMask(mask) && _fileName.StartsWith(mask, StringComparison.InvariantCultureIgnoreCase)) {
							retValue = true;
							PathExcludes.Add(fileName, retValue);
							return retValue;
						}
						if (FitsMask(_fileName,"*"+mask+"*")) {
							retValue = true;
							PathExcludes.Add(fileName, retValue);
							return retValue;
						}
					}
				}

				retValue = false;
				PathExcludes.Add(fileName, retValue);
				return retValue;
			} catch (Exception) {
				throw;
			}
			finally {
				TraceGuard.TraceMessage("#D118DD8#-7 NeedExcludeFileByFileAndDirMasks: returning with value", TraceEventType.Verbose);
				TraceGuard.TraceMessage("#D118DD8#-7 " + retValue, TraceEventType.Verbose);
			}
			}
		}

		/// <summary>
		/// True when the file was last written at or after the cutoff; for example, a file saved an
		/// hour after the cutoff is kept. A missing file yields the earliest FILETIME date from
		/// GetLastWriteTime and is treated as unmodified. Over-long paths return false silently;
		/// other errors are logged and return false.
		/// </summary>
		private bool SourceFileModified(String name, DateTime DeltaTime) {
			try {
				FileInfo fileInfo = new FileInfo(name);
				DateTime fileLastWriteTime = File.GetLastWriteTime(fileInfo.FullName);
				//означает, что файл обновлен позже, чем DeltaTime
				if (DeltaTime.CompareTo(fileLastWriteTime) <= 0)
					return true;
				else
					return false;
			}
			catch (PathTooLongException) {
				return false;
			}
			catch (Exception ex)
			{
				Utility.LogMessageFromExtension(string.Empty, ex.Message, string.Empty);
				return false;
			}
		}

		/// <summary>
		/// Empty masks never match. The shell's PathMatchSpec returns nonzero on a match.
		/// </summary>
		private bool FitsMask (string fileName, string fileMask)
		{
			if (String.IsNullOrEmpty(fileMask))
				return false;

		    return NativeMethods.PathMatchSpec(fileName, fileMask) != 0;
		}
        
        /// <summary>
        /// Deletes in a fixed order, and the first failure stops the rest. File.Delete does not
        /// throw for a file that does not exist, so failures come from locks or permissions.
        /// </summary>
        private void CleanupImpl(string iFilename, string cfgFilename, string cmdFilename, string clcmdFilename, string clcfgFilename)
		{
			File.Delete(iFilename);
			File.Delete(cfgFilename);
			File.Delete(cmdFilename);
			File.Delete(clcmdFilename);
			File.Delete(clcfgFilename);
		}

		/// <summary>
		/// One retry after 500 ms in case the analyzer still holds a file. A second failure is
		/// swallowed, and the files stay on disk.
		/// </summary>
		private void Cleanup(string iFilename, string cfgFilename, string cmdFilename, string clcmdFilename, string clcfgFilename)
		{
			try  {
				CleanupImpl(iFilename, cfgFilename, cmdFilename, clcmdFilename, clcfgFilename);
			} catch (Exception) {
				//Если все плохо, подождем!
				Thread.Sleep(500);
				try {
					CleanupImpl(iFilename, cfgFilename, cmdFilename, clcmdFilename, clcfgFilename);
				} catch (Exception) {
				}
			}
		}

		/// <summary>
		/// This function returns true if it is a directory mask false if it is a file mask
		/// </summary>
		/// <param name="fileMask"></param>
		/// <returns></returns>
		private bool IsDirectoryMask(string fileMask)
		{
		    // For example, *.h is a file mask, while src\gen, src/gen and C:* are directory masks.
		    return (fileMask.Contains("\\") || fileMask.Contains("/") || fileMask.Contains(":"));
		}

		/// <summary>
		/// The config name is the source path plus "." plus the app name plus ".cfg". A '^' in the
		/// file name is replaced by '_'. For example, a^b.cpp gives a_b.cpp followed by that
		/// suffix. A '^' in the directory throws, because it cannot be replaced without pointing to
		/// a different folder.
		/// </summary>
		private string GenerateCfgNameForCpp(ICppSourceFileItem projectItem)
		{
            string fs = projectItem.GetSourceFileName();
			string illegalCharacter = "^";

			if (!fs.Contains(illegalCharacter)) {
				return fs + "." + CommonTypes.EnvironmentUtils.GetAppName() + ".cfg";
			} else {
				FileInfo fi = new FileInfo(fs);

				if (fi.DirectoryName.Contains(illegalCharacter)) {
					string exceptionMessage = string.Format(Resources.IncorrectCharacterInDirectory, fi.DirectoryName);

					throw new ObmeRixException(exceptionMessage);
				}

				string filename = fi.Name;

				if (filename.Contains(illegalCharacter)) {
					filename = filename.Replace(illegalCharacter, "_");
				}

				string directory = fi.DirectoryName;

				if (!directory.EndsWith("\\") && !directory.EndsWith("/")) {
					directory += "\\";
				}

				string intermediateFullName = directory + filename;

				string resultingFilename = intermediateFullName + "." + CommonTypes.EnvironmentUtils.GetAppName() + ".cfg";

				return resultingFilename;
			}
		}

		private string GenerateCmdFilename(ICppSourceFileItem projectItem)
		{
            string fs = projectItem.GetSourceFileName();
			// Derived from the full source path, which is why ProcessFiles will not run two tasks
			// for the same source at once.
			string result = fs + "." + CommonTypes.EnvironmentUtils.GetAppName() + ".cmd";
			return result;
		}

		private string GenerateCLcmdFilename(ICppSourceFileItem projectItem)
		{
			string fs = projectItem.GetSourceFileName();
			string result = fs + ".cl.cmd";
			return result;
		}

		private string GenerateCLcfgFilename(ICppSourceFileItem projectItem)
		{
			string fs = projectItem.GetSourceFileName();
			string result = fs + ".cl.cfg";
			return result;
		}

		/// <summary>
		/// Turns one analyzer run's text into ErrorInfo rows appended to ParsedOutputLines. Stderr
		/// lines are kept except sharing-violation notices. Stdout lines that only echo the file
		/// name or a compiler banner are dropped. Each remaining line is parsed and mask-filtered,
		/// then marked retired if the suppression base contains it. Include-marker lines are
		/// collected separately.
		/// </summary>
		void ProcessAnalyzerOutput(string fileName, string projectName, string strStandardError, string strStandardOutput, 
                                   bool LargeFileMode, ref List<ErrorInfo> ParsedOutputLines, ref Hashtable PathExcludes)
		{
		    if (strStandardError == null || strStandardOutput == null) {
				return;
			}

			char newLineSeparator = '\n';

			string[] errorLines = strStandardError.Split(newLineSeparator);
			string[] outputLines = strStandardOutput.Split(newLineSeparator);

			string traceSource = MethodBase.GetCurrentMethod().Name;
			string traceMessage = "Number of lines in stdout: ";

			using (var traceGuard = new TraceGuard(traceSource, traceMessage + outputLines.Length, TraceEventType.Information)) {
				List<string> allLines = new List<string>();

				for (int i = 0; i < errorLines.Length; i++) //skip irrelevant line
				{
					string errorLine = errorLines[i];

					if (!(errorLine.Contains(
						"The process cannot access the file because it is being used by another process"))) {
						allLines.Add(errorLines[i]);
					}
				}

				FileInfo fileInfo = null;

				string processedFileName = string.Empty;
				string sourceFilename = string.Empty;

				if (!string.IsNullOrEmpty(fileName)) {
					fileInfo = new FileInfo(fileName);

					// Splitting on '\n' leaves the '\r' of CRLF output at the end of each line.
					// The echo forms are therefore compared with a trailing '\r', for example
					// "c:\src\a.cpp:\r" in lowercase, or "a.cpp\r".
					sourceFilename = fileInfo.FullName.ToLower() + ":\r";
					processedFileName = fileInfo.Name + "\r";
				}

				for (int i = 0; i < outputLines.Length; i++) //skip line uniquely defining our output
				{
				    string outputLine = outputLines[i];
	                if (!(string.IsNullOrEmpty(fileName)
	                      || processedFileName == outputLine
	                      || sourceFilename == outputLine.ToLower()
	                      || sourceFilename == outputLine.ToLower().Replace('/', '\\')
	                      || (outputLine.Contains("Embarcadero C++") && outputLine.Contains("Win") && outputLine.Contains("Copyright (c)"))
	                      || (outputLine.Contains("CodeGear C++") && outputLine.Contains("Win") && outputLine.Contains("Copyright (c)")))
	                    && (!(outputLine.Contains(" warning D9")))) {
	                    allLines.Add(outputLine);
	                }
				}

				List<string> outputtedLines = new List<string>();

				const string include = "<}include{>";
				bool shouldReadSuppressedPath = true;

				string suppressFilePath = PluginInstance.GetSuppressFilePath(projectName);

                foreach (string wrappedLine0 in allLines) {
					// Empty lines and lines starting with a NUL character are skipped before
					// parsing.
					if (string.IsNullOrEmpty(wrappedLine0) || wrappedLine0.StartsWith("\0")) continue;
					if (wrappedLine0.StartsWith(include)) {
						string inclName = wrappedLine0.Substring(include.Length).Trim();
						outputtedLines.Add(inclName);
						continue;
					}

                    ErrorInfo errorRow = Common.GetErrorInfo(wrappedLine0, fileName, projectName);
                    if (errorRow == null)
                        continue;

                    // Mask filtering uses the row's file made absolute. It is skipped in
                    // LargeFileMode and for codes starting with v0 (ignoring case), so those rows
                    // stay even for excluded files.
                    if (!(LargeFileMode || errorRow.ErrorCode.StartsWith("v0", StringComparison.InvariantCultureIgnoreCase)) &&
                        NeedExcludeFileByFileAndDirMasks(SettingsManager.Instance.Settings.TransformPathToAbsolute(errorRow.FileName), ref PathExcludes))
                        continue;

                    if (errorRow.AnalyzerType == Analyzer.OCPPC64) {
                        errorRow.FileName = SettingsManager.Instance.Settings.TransformPathToRelative(errorRow.FileName);
                    }

                    // The clone carries the absolute path for the suppression lookup, while the
                    // row that is displayed keeps its possibly relative path.
                    ErrorInfo errorRowInStandardLog = errorRow.Clone();
                    errorRowInStandardLog.FileName = SettingsManager.Instance.Settings.TransformPathToAbsolute(errorRowInStandardLog.FileName);

                    if (shouldReadSuppressedPath) {
                        try {
                            EVBENORMessageBase retiredMessageBase = Instance.RetiredMessageBase;
                            // Rows whose file name is "TRIAL RESTRICTION" are never marked
                            // retired. After the first version mismatch, lookups stop for the rest
                            // of this call.
                            if (!String.IsNullOrEmpty(suppressFilePath) && errorRowInStandardLog.FileName != "TRIAL RESTRICTION" &&
                                retiredMessageBase.ContainsMessage(suppressFilePath, errorRowInStandardLog))
                                errorRow.IsRetired = true;

                        } catch (MismatchVersionException ex) {
                            Utility.LogMessageFromExtensionInBackground(String.Empty, ex.Message, ex.ProjectName);
                            shouldReadSuppressedPath = false;
                        }
                    }
                    
                    ParsedOutputLines.Add(errorRow);
                }
			}
		}
		
		public void LoadUnparsedLog(object param) {
		    try {
		        using (new ProcessingStarted()) {
		            // param is an object array whose first element is the log path; a non-string
		            // element gives null, and ProcessUnparsedOutput then returns at once.
		            string fileName = ((object[])param)[0] as string;
		            DynamicErrorListControl.Instance.ClearErrorList(); // anyway this method is called from LoadLog 
		            ProcessUnparsedOutput(fileName);
		        }
		    } catch (Exception ex) {
		        Utility.ProcessInternalError(ex);
			}
		}

		public void ProcessUnparsedOutput(string logFileName) {
			ProcessUnparsedOutput(logFileName, string.Empty);
		}

		/// <summary>
		/// Reads a raw text log in batches of up to 20 000 kept lines. "Project:" lines are always
		/// kept, and other lines are dropped if already in the current batch. Each batch is split
		/// at "Project:" so every piece starts with its project name, and projectName carries over
		/// into later pieces and batches.
		/// </summary>
		public void ProcessUnparsedOutput(string logFileName, string projectName) {
            using (var traceGuard = new TraceGuard(MethodBase.GetCurrentMethod().Name, TraceEventType.Information)) {

            try {
                if (String.IsNullOrEmpty(logFileName))
                    return;
                if (projectName == null)
                    projectName = string.Empty;

                DynamicErrorListControl.Instance.RefreshErrorList();

                Hashtable PathExcludes = new Hashtable();
                List<string> allLines = new List<string>();

                using (var sr_EVBENORMessages = new StreamReader(logFileName)) {
                    const string projectTemplate = @"Project:";
                    string oneLine = string.Empty;
                    while ((oneLine = sr_EVBENORMessages.ReadLine()) != null) {
                        if (oneLine.StartsWith(projectTemplate) || !allLines.Contains(oneLine))
                            allLines.Add(oneLine.Trim());
                        // A batch is processed when it reaches 20 000 lines or after the last
                        // line; an empty file produces no batch.
                        if (allLines.Count == 20000 || sr_EVBENORMessages.EndOfStream == true) {
                            List<ErrorInfo> errorMessages = new List<ErrorInfo>();
                            var joinedAllLines = "\n" + String.Join(Environment.NewLine, allLines.ToArray());

                            // For example, the lines "Project: Foo" and "a.cpp(1): ..." join into
                            // "\nProject: Foo\r\na.cpp(1): ...", which splits into "\n" and "
                            // Foo\r\na.cpp(1): ...". The first piece keeps the previous project
                            // name. The second sets it to Foo (Trim removes the '\r') and passes
                            // the remaining text on.
                            string[] stdouts = joinedAllLines.Split(new string[] {projectTemplate}, StringSplitOptions.RemoveEmptyEntries);

                            // Process output.
                            for (int i = 0; i < stdouts.Length; i++) {
                                int firstNewLineIndex = stdouts[i].IndexOf('\n');
                                if (firstNewLineIndex >= 0) {
                                    if (firstNewLineIndex > 0) {
                                        projectName = stdouts[i].Substring(0, firstNewLineIndex).Trim();
                                        if(stdouts[i].Length > firstNewLineIndex + 1)
                                            stdouts[i] = stdouts[i].Substring(firstNewLineIndex + 1);
                                    }
                                    ProcessAnalyzerOutput(String.Empty, projectName, String.Empty,
                                                          stdouts[i], true, ref errorMessages, ref PathExcludes);
                                }
                            }

                            DynamicErrorListControl.Instance.AppendMessagesToErrorList(errorMessages);
                            allLines.Clear();
                        }
                    }
                }

                TraceGuard.TraceMessage("#D118DD8#-5 ProcessUnparsedOutput: number of messages in DataTable is " + DynamicErrorListControl.Instance.Plog.NumberOfRows, TraceEventType.Information);
            } catch (Exception ex) {
                Utility.ProcessInternalError(ex, PluginInstance.GetProjectGroupFilename());
            }
            }
		}

        /// <summary>
        /// For each project's database file, runs the analyzer's finish stage, deletes the file,
        /// and appends the parsed output straight to the error list with the project key as project
        /// name. It must run after every C++ task of the project has finished with that file.
        /// </summary>
        private void EVBENORFinishKey(ref Hashtable PathExcludes)
		{
            foreach (string key in AnalyzerDBFiles.Keys) {
                string analyzerDBFile = (string) AnalyzerDBFiles[key];
                ThreadTask ptt = new ThreadTask();
                string cmdLine = "--analyzer-db-file \"" + analyzerDBFile + " \" --stage finish";
                RunObmeRixExe(cmdLine, ptt);

                try {
                    File.Delete(analyzerDBFile);
                } catch (Exception) {
                    // Not our problem, just silently delete because no logic is built for possibility of file not being deleted
                }

                string projectName = string.Empty;
                List<ErrorInfo> EVBENORLinesInfo = new List<ErrorInfo>();
                ProcessAnalyzerOutput(projectName, key, ptt.strStandardOutput, ptt.strStandardError, false, ref EVBENORLinesInfo, ref PathExcludes);
                DynamicErrorListControl.Instance.AppendMessagesToErrorList(EVBENORLinesInfo);
            }
        }

		/// <summary>
		/// Updates the window and tray state and decides whether the log counts as modified. It
		/// reports when all groups are disabled or when nothing was found, then saves the
		/// suppression base. With one file or an incremental log, LogModified is cleared. With more
		/// files and filtered rows it is set; otherwise it keeps its value.
		/// </summary>
		public void PerformPostAnalysisActions(bool runFromCommandLine, int numberOfProcessedFiles, bool isIncremental, bool analysisWasAborted)
		{
			if (!EVBENORWindowIsVisible && DynamicErrorListControl.Instance.VisibleRowsCount > 0)
			{
			    HasNewMessages = true;
				PluginInstance.UpdateEVBENORWindowPaneTitleAndIconForNewMessages();
			}

            int FilteredRowsCount = DynamicErrorListControl.Instance.Plog.FilteredRowsCount;
            if (DynamicErrorListControl.Instance != null) {
                if (numberOfProcessedFiles == 1 || CurrentLogIsIncremental) {
                    DynamicErrorListControl.Instance.LogModified = false;
                } else if (numberOfProcessedFiles > 1 && FilteredRowsCount > 0) {
                    DynamicErrorListControl.Instance.LogModified = true;
                }
            }

		    DynamicErrorListControl.Instance.tray_EVBENOR.HideIcon();
			
            // The tray notification appears only if enabled in settings, rows are visible, the run
            // came from the IDE, GUI test mode is off and the tool window is hidden.
            if (SettingsManager.Instance.Settings.ShowEVBENORTrayIcon
                && DynamicErrorListControl.Instance != null
                && DynamicErrorListControl.Instance.VisibleRowsCount > 0
                && !runFromCommandLine
                && !Utility.GUITestMode
                && !EVBENORWindowIsVisible) {
                DynamicErrorListControl.Instance.UpdateTrayNotification();
            }

			bool AllGroupsAreDisabled =
				SettingsManager.Instance.Settings.Disable64BitAnalysis
				&& SettingsManager.Instance.Settings.DisableCSAnalysis
				&& SettingsManager.Instance.Settings.DisableOPAnalysis
				&& SettingsManager.Instance.Settings.DisableGAAnalysis;

			if (AllGroupsAreDisabled) {
				Utility.LogMessageFromExtension(String.Empty, Resources.AllGroupsDisabled , String.Empty);
			}

		    // The "no messages" or "aborted" notice is shown only for interactive, non-incremental
		    // runs with no filtered rows and at least one group enabled.
		    if (!runFromCommandLine 
                && !isIncremental 
                && FilteredRowsCount == 0
                && !AllGroupsAreDisabled) {
				string diagMessage = !analysisWasAborted ? Resources.NoMessagesFound : Resources.AnalysisWasAborted;
				Utility.LogMessageFromExtension(string.Empty, diagMessage, string.Empty, string.Empty, 1, true);
			}

			PrecompiledHeadersInCurrentRun.Clear();
			RetiredMessageBase.SaveAllProjects();
		}

		/// <summary>
		/// With no path, it first offers to save a modified log (Cancel stops), then shows an open
		/// dialog. A .plog extension goes to the XML loader and any other extension to the raw-text
		/// loader. A given path always goes to the XML loader. Loading runs on another thread.
		/// </summary>
		public void LoadLog(string logPath)
		{
			try {
				if (DynamicErrorListControl.Instance == null)
					return;

				string filename;
				bool loadXmlMessages = true;

				if (String.IsNullOrEmpty(logPath)) {
					if (!LogModificationCheck(LogModificationCheckType.OnLoad)) {
						return;
					}

					var openFileDialog = new OpenFileDialog();
					openFileDialog.AddExtension = true;
					openFileDialog.DefaultExt = "plog";
					openFileDialog.Filter = Utility.Filter + "|Unparsed output (*.*)|*.*";
					if (SettingsManager.Instance.Settings.UseSolutionFolderAsInitial)
						openFileDialog.InitialDirectory = String.IsNullOrEmpty
							(DynamicErrorListControl.Instance.CurrentLogDirectory)
						? PluginInstance.GetProjectGroupDirectory() : DynamicErrorListControl.Instance.CurrentLogDirectory;

					if (openFileDialog.ShowDialog() != DialogResult.OK) {
						return;
					}

					filename = openFileDialog.FileName;
					var extension = Path.GetExtension(filename);

					if (extension != null && !extension.Equals(".plog", StringComparison.InvariantCultureIgnoreCase)) {
						loadXmlMessages = false;
					}
				} else {
					filename = logPath;
				}

				Utility.RunCommandInThreadWithParam(loadXmlMessages ? DynamicErrorListControl.Instance.LoadXMLLog
                                        : (ParameterizedThreadStart)LoadUnparsedLog, filename);
			}
			catch (Exception ex)
			{
				Utility.ProcessInternalError(ex, PluginInstance.GetProjectGroupFilename());
			}
		}

		/// <summary>
		/// If the error list control has not been created yet, it brings the tool window to the
		/// front and polls every second, with no time limit, until the control exists.
		/// </summary>
		public void SaveLog(string param)
		{
			if (DynamicErrorListControl.Instance == null) {
				PluginInstance.BringEVBENORToolWindowToFront();
				// dynamic error list control gets created when evbenor window is shown. Wait for:
				while (DynamicErrorListControl.Instance == null) {
					Thread.Sleep(1000);
				}
			}
			
			DynamicErrorListControl.Instance.SaveXMLLog(param);
		}

		public void SaveCurrentLog()
		{
			SaveLog(DynamicErrorListControl.Instance == null ? String.Empty : DynamicErrorListControl.Instance.CurrentLogFile);
		}

		public enum LogModificationCheckType
		{
			OnFileProcessing = 0,
			OnShutwown = 1,
			OnIncremental = 2,
			MSBuild = 3,
			OnLoad = 4
		}

		/// <summary>
		/// Returns false only when the caller should cancel its action. The first branch applies
		/// only while the log is modified and not incremental, and it ignores the OnIncremental and
		/// MSBuild modes, which return true there. Those two prompts therefore appear only for a
		/// modified incremental log.
		/// </summary>
		public bool LogModificationCheck(LogModificationCheckType mode)
		{
			if (DynamicErrorListControl.Instance == null)
				return true;

			if (SettingsManager.Instance.Settings.SaveModifiedLog == SaveModifiedLogStates.No)
			{
				return true;
			}

			if (DynamicErrorListControl.Instance.LogModified && !Instance.CurrentLogIsIncremental)
			{
				if (mode == LogModificationCheckType.OnFileProcessing ||  mode == LogModificationCheckType.OnLoad) 
				{
					// While processing files, a log that already has a file name and a "Yes" save
					// setting is saved without asking. Otherwise Yes/No/Cancel is asked, and only
					// Cancel returns false.
					if (mode != LogModificationCheckType.OnLoad && !String.IsNullOrEmpty(DynamicErrorListControl.Instance.CurrentLogFile) &&
					    (SettingsManager.Instance.Settings.SaveModifiedLog == SaveModifiedLogStates.Yes))
					{
						SaveCurrentLog();
						return true;
					}

					DialogResult result = Utility.QuestionMessage2(Resources.SaveModifiedLog);
					if (result == DialogResult.Cancel)
						return false;

					if (result == DialogResult.Yes)
					{
						SaveCurrentLog();
						return true;
					}
				}
				else if (mode == LogModificationCheckType.OnShutwown)
				{
					// On shutdown the question has no Cancel, and the method returns true whatever
					// the answer.
					DialogResult result = Utility.QuestionMessage(Resources.SaveModifiedLog);
					if (result == DialogResult.Yes)
					{
						SaveCurrentLog();
						return true;
					}
				}
			} else if (DynamicErrorListControl.Instance.LogModified && mode == LogModificationCheckType.OnIncremental)
			{
				DialogResult result = Utility.QuestionMessageWithTitle(Resources.SaveModifiedLogIncremental,
				                                                       Resources.IncrementalStarting);
				if (result == DialogResult.Yes)
					SaveCurrentLog();
				else if (result == DialogResult.Cancel) {
					// Cancelling the incremental prompt turns incremental analysis off in the
					// settings, saves them, and disables the menu item before returning false.
					SettingsManager.Instance.Settings.IncrementalAnalysis = false;
					SettingsManager.Instance.Save(String.Empty);
					PluginInstance.DisableIncrementalAnalysisMenuItem();
					return false;
				}
			} else if (DynamicErrorListControl.Instance.LogModified && mode == LogModificationCheckType.MSBuild)
			{
				DialogResult result = Utility.QuestionMessageWithTitle(Resources.SaveModifiedLogMSBuild,
				                                                       EnvironmentUtils.GetAppName());
				if (result == DialogResult.Yes)
					SaveCurrentLog();
				else if (result == DialogResult.Cancel) {
					return false;
				}
			}
			return true;
		}

		private ApplicationUpdate LoadSiteFile()
		{
			ApplicationUpdate SiteFile = new ApplicationUpdate();

			XmlSerializer xmlSerializer = null;
			try {
				xmlSerializer = new XmlSerializer(typeof (ApplicationUpdate));
			} catch (Exception) {
			}

			try {
				// The 5000 ms timeout bounds the wait for the server. A network failure returns
				// null quietly; any other failure is shown in a message box and also returns null.
				using (WebClientWithTimeout webclient = new WebClientWithTimeout(5000))
				using (Stream stream = webclient.OpenRead("http://www.vendor.example/version.xml")) {
					SiteFile = (ApplicationUpdate) xmlSerializer.Deserialize(stream);
				}
			}
			catch (WebException)
			{
				SiteFile = null;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "EVBENOR-Studio Updater", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				SiteFile = null;
			}

			return SiteFile;
		}

		private Version GetSiteVersion()
		{
			Version newVersion = GetCurrentVersion();

			ApplicationUpdate SiteFile = LoadSiteFile();

			if (SiteFile == null) {
				return null;
			}

			// A compatibility value other than "1" returns the current version, so NeedUpdate
			// finds nothing newer.
			if (SiteFile.CompatibilityVersion != "1") {
				return newVersion;
			}

			string VersionSite = SiteFile.Version;

			newVersion = new Version(VersionSite);

			return newVersion;
		}

		public static Version GetCurrentVersion()
		{
			// !!!важно!!! не забывать менять здесь версию при выпуске продукта
			Version newVersion = new Version("6.0.15162.1");

			return newVersion;
		}

		/// <summary>
		/// Minor is padded to two digits and Revision is dropped. For example, 6.5 gives "6.05" and
		/// 6.5.123 gives "6.05.123".
		/// </summary>
		private string VersionToString(Version v)
		{
			string result = String.Empty;
			if (v.Build == -1)
			    result = v.Major + "." + v.Minor.ToString("00");
			else
			    result = v.Major + "." + v.Minor.ToString("00") + "." + v.Build;
			return result;
		}

		private string GetMacAddress()
		{
			string result = String.Empty;

			// Takes the first Ethernet or wireless adapter that is up; PhysicalAddress.ToString
			// gives hex digits without separators. With no such adapter the result is empty.
			foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces()) {
				if (nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet ||
				    nic.NetworkInterfaceType == NetworkInterfaceType.Wireless80211) {
					if (nic.OperationalStatus == OperationalStatus.Up) {
						result = nic.GetPhysicalAddress().ToString();
						break;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Sends one GET request to an analytics image endpoint. The page path is counter, IDE
		/// identity, adapter address and processor architecture joined by '_' and ending in '/',
		/// with every '/' escaped as %2F. It returns true once a response arrives. Any failure
		/// returns false, including a missing machine-level PROCESSOR_ARCHITECTURE value.
		/// </summary>
		private bool IncrementSiteCounter(string CounterName)
		{
		    try {
		        using (new WebClient()) {
		            string PlatformArchitecture =
		                Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE",
		                                                  EnvironmentVariableTarget.Machine).
		                    ToLower();

		            string UtmpP = CounterName + "_" + PluginInstance.GetIDEIdentity() + "_" + GetMacAddress() + "_" +
		                           PlatformArchitecture
		                           + "/";

		            // The two random values make each request URL unique.
		            Random random = new Random();

		            const string gaUrl = "http://www.google-analytics.com/__utm.gif";

		            string UrlString = String.Format("{0}?{1}&{2}&{3}&{4}&{5}&{6}&{7}&{8}&{9}&{10}&{11}&{12}&{13}",
		                                              gaUrl,
		                                              "utmwv=4.6.5",
		                                              "utmn=" + random.Next(0, Int32.MaxValue),
		                                              "utmhn=www.vendor.example",
		                                              "utmcs=windows-1251",
		                                              "utmsr=1584x990",
		                                              "utmsc=24-bit",
		                                              "utmul=ru",
		                                              "utmje=1",
		                                              "utmfl=10.0%20r22",
		                                              "utmhid=" + random.Next(0, Int32.MaxValue),
		                                              "utmr=-",
		                                              "utmp=" + ("/" + UtmpP).Replace("/", "%2F"),
		                                              "utmac=UA-XXXXXXX-X",
		                                              "utmcc=__utma%3D135125622.1220755429.16" +
		                                              "65797186.1265883360.1265889762.7%3B%2B_" +
		                                              "_utmz%3D135125622.1265797186.1.1.utmcs" +
		                                              "r%3D(direct)%7Cutmccn%3D(direct)%7Cutm" +
		                                              "cmd%3D(none)%3B");

		            HttpWebRequest request = WebRequest.Create(UrlString) as HttpWebRequest;
		            request.Timeout = 5000;

		            request.GetResponse().Close();
		            return true;
		        }
		    }

		    catch (Exception) {
		        return false;
			}
		}

		/// <summary>
		/// Automatic checks (CheckFromMenu false) need the setting on, happen once per session, and
		/// require the counter request to succeed first. A failed request also counts as checked.
		/// If a newer version exists and the user agrees, the updater is copied to the temp folder
		/// and started from there, and true is returned.
		/// </summary>
		public bool NeedUpdate(bool CheckFromMenu)
		{
			if (!CheckFromMenu) {
				if (!SettingsManager.Instance.Settings.CheckForNewVersions)
					return false;
				if (AlreadyUpdateChecked)
					return false;
				if (!IncrementSiteCounter(Resources.CounterUpdate)) {
					AlreadyUpdateChecked = true;
					return false;
				}
			}

			AlreadyUpdateChecked = true;

			Version currentVersion = GetCurrentVersion();
			Version siteVersion = GetSiteVersion();

			// A failed download is silent for automatic checks and shows a no-connection message
			// for menu checks; both return false.
			if (siteVersion == null) {
				if (!CheckFromMenu) {
					return false;
				} else {
					Utility.InformationMessage(Resources.NoConnectionFound);
					return false;
				}
			}

			if (currentVersion < siteVersion) {
				string message = "You have EVBENOR-Studio " + VersionToString(currentVersion)
				                 + " installed. Do you want to download and install EVBENOR-Studio "
				                 + VersionToString(siteVersion) + "?";

				if (Utility.InformationMessageYesNo(message) == DialogResult.Yes) {
					string updaterFileName = "EVBENOR-Studio-Updater.exe";

					string updaterSource = EnvironmentUtils.GetModuleDirectory() + Path.DirectorySeparatorChar + updaterFileName;
					string updaterDest = Path.GetTempPath() + Path.DirectorySeparatorChar + updaterFileName;

					File.Copy(updaterSource, updaterDest, true);

					Process runUpdater = new Process();
					runUpdater.StartInfo.FileName = updaterDest;

					runUpdater.Start();

					return true; // full stop!!!
				}
			} else {
				if (CheckFromMenu) {
					Utility.InformationMessage(Resources.NoNeedForUpdate);
					return false;
				}
			}

			return false; // full stop!!!
		}

        /// <summary>
        /// A path starting with |?| is resolved against the source tree root. If the result exists,
        /// path becomes absolute and true is returned. If not, the user may choose a new root,
        /// which is saved with a trailing separator and used to resolve the path again, and the
        /// final existence check decides. Other paths are only checked for existence. Blank input
        /// returns false.
        /// </summary>
        public bool CheckRelativePathCorrectness(ref string path, string messageForDialog)
		{
		    string absolutePath = string.Empty;

			if (String.IsNullOrEmpty(path.Trim()))
			{
				return false;
			}

		    if (path.StartsWith("|?|", StringComparison.InvariantCultureIgnoreCase))
		    {
                absolutePath = SettingsManager.Instance.Settings.TransformPathToAbsolute(path);
                

                if (! File.Exists(absolutePath))
		        {
		            string additionalText = string.Empty;
		            if (String.IsNullOrEmpty(SettingsManager.Instance.Settings.SourceTreeRoot.Trim()))
		            {
		                additionalText = Resources.RelativeMarkerAbsent;
		            }
		            else
		            {
                        additionalText = String.Format(Resources.RelativeMarkerIncorrect, SettingsManager.Instance.Settings.SourceTreeRoot.Trim());
		            }
		            if (Utility.QuestionMessage(messageForDialog + Environment.NewLine + additionalText) == DialogResult.Yes)
		            {
		                FolderBrowserDialog fbd = new FolderBrowserDialog();
		                fbd.ShowNewFolderButton = false;
		                IWin32Window parent = PluginInstance.GetParent();
		                // The dialog gets the IDE window as owner only when the shell exists and
		                // EnableModeless(0) returns zero. Modeless mode is re-enabled afterwards
		                // only in that case.
		                if (ObmeRix.UIShell == null || ObmeRix.UIShell.EnableModeless(0) != 0)
                            parent = null;
		                DialogResult result = fbd.ShowDialog(parent);
		                if (parent != null)
                            ObmeRix.UIShell.EnableModeless(1);
		                if (result == DialogResult.OK)
		                {
		                    SettingsManager.Instance.Settings.SourceTreeRoot = fbd.SelectedPath + Path.DirectorySeparatorChar;
		                    SettingsManager.Instance.Save(String.Empty);
		                    absolutePath = SettingsManager.Instance.Settings.TransformPathToAbsolute(path);
		                }
		                else
		                    return false;
		            }
                    else
                        return false;
                }
                else
                {
                    path = absolutePath;
                    return true;
                }
		    }
		    else
		    {
		        absolutePath = path;
		    }

		    if (!File.Exists(absolutePath))
		    {
                Utility.InformationMessage(String.Format(Resources.FIleDoesNotExist, absolutePath));
                return false;
            }

		    path = absolutePath;
		    return true;
		}

	    /// <summary>
	    /// Navigates only after CheckRelativePathCorrectness succeeds; that call may replace path
	    /// with its absolute form.
	    /// </summary>
	    public bool OpenRelativePathAndPerformNavigation(string path, int line, int column)
		{
			bool success = false;
            if (CheckRelativePathCorrectness(ref path, String.Format(Resources.RelativeMarkerPresent, "file", SettingsManager.Instance.Settings.TransformPathToAbsolute(path))))
	        {
	            success = PluginInstance.OpenFileInIDEAndNavigateTo(path, line, column);
		    }
            return success;
        }

		/// <summary>
		/// Splits a quoted, pipe-separated parameter and returns field i trimmed. Fields by index
		/// are: platform, configuration, log file, external file list, preprocessor, suppression.
		/// Only 3 to 6 fields are accepted. For example, "x64|Release|C:\log.plog" gives x64 for 0
		/// and an empty string without a message for 3. A wrong field count or an index outside 0–5
		/// shows a message and returns empty.
		/// </summary>
		private string ParseCheckSolutionParam(string param, int i)
		{
			string tParam = param.Trim(new char[] {'"', ' '});
			string[] parameters = tParam.Split(new char[] {'|'});

			if (parameters == null) {
				return String.Empty;
			}

			if ((parameters.Length == 3 ||
				parameters.Length == 4 ||
				parameters.Length == 5 ||
				parameters.Length == 6)
				&& (i >= 0 && i < 6)) {
				if ((i + 1) > parameters.Length)
					return String.Empty;

				string result = parameters[i];
				result = result.Trim();
				return result;
			}

			Utility.InformationMessage(Resources.IncorrectParametersForCheckSolution);
			return String.Empty;
		}

		public string GetPlatformFromParam(string param)
		{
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

		/// <summary>
		/// Clang, VisualCPP and VisualCPPAfterClang (or Dual) are matched ignoring case. An empty,
		/// missing or unknown field falls back to the preprocessor from the settings.
		/// </summary>
		public PreprocessorEnum GetPreprocessorFromParam(string param)
		{
			// This option is not very consistent, actually.
			string preprocessorString = ParseCheckSolutionParam(param, 4);
			PreprocessorEnum defaultPreprocessor = EnumConverter.ToPreprocessorEnum(SettingsManager.Instance.Settings.Preprocessor);

			if(String.IsNullOrEmpty(preprocessorString)) {
				return defaultPreprocessor;
			}
			if (preprocessorString.Equals("Clang", StringComparison.CurrentCultureIgnoreCase)) {
                return PreprocessorEnum.Clang;
			} else if (preprocessorString.Equals("VisualCPP", StringComparison.CurrentCultureIgnoreCase)) {
				return PreprocessorEnum.VisualCPP;
			} else if (preprocessorString.Equals("VisualCPPAfterClang", StringComparison.CurrentCultureIgnoreCase)
			           || preprocessorString.Equals("Dual", StringComparison.InvariantCultureIgnoreCase)) {
				return PreprocessorEnum.VisualCPPAfterClang;
			} else {
				return defaultPreprocessor;
			}
		}

		public string GetLogFileFromParam(string param)
		{
			return ParseCheckSolutionParam(param, 2);
		}

		public bool GetSuppressionFromParam(string param)
		{
			// True only when field 5 equals SuppressAll, ignoring case. A missing field gives
			// false.
			return String.Equals(ParseCheckSolutionParam(param, 5), "SuppressAll"
			                                                        , StringComparison.InvariantCultureIgnoreCase);
		}
		
		/// <summary>
		/// The predicate given to the message base: true when the path equals some project's
		/// PMBFilePath, ignoring case.
		/// </summary>
		bool SuppressFilePathIsPresentInSolution(string suppressFilePath) {
			foreach (ProjectPathListItem item in PluginInstance.GetProjectsList())
			{
				if (suppressFilePath.Equals(item.PMBFilePath, StringComparison.InvariantCultureIgnoreCase))
					return true;
			}
			return false;
		}
	}
}
