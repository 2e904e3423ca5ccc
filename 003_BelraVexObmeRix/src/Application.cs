using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Build.Exceptions;
using Thread = System.Threading.Thread;
using System.ComponentModel.Design;
using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.UI.DynamicErrorList;

namespace BelraVex.ObmeRix
{
    /// <summary>
    /// Instance methods reach the IDE through the static ObmeRix.DTE.
    /// EnumHierarchyItemsFlatInternal calls CanCheckCppProject, GetItemId and
    /// ProjectExcludedFromBuild through ObmeRix.AppInstance rather than this, so it uses whatever
    /// instance that field holds.
    /// </summary>
    public class Application
    {
        /// <summary>
        /// Reads the color theme GUID the IDE stores for the current user, or null when the key is
        /// absent.
        /// </summary>
        public string GetVSColorThemeGUID ()
        {
            string skey = @"Software\Microsoft\VisualStudio\14.0\ApplicationPrivateSettings\Microsoft\VisualStudio";
            string sname = "ColorTheme";
            // OpenSubKey with one argument opens the key read-only, and the using block disposes
            // it on both return paths.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey (skey)) {
                if (key == null) {
                    return null;
                }
                // GetValue returns the null default when the value is missing, and the as cast
                // also turns a value that is not a string into null, so callers get null in both
                // cases.
                return (key.GetValue (sname, null) as string);
            }
        }

        /// <summary>
        /// The path goes to File.OpenProject wrapped in double quotes after a leading space, so a
        /// path with spaces arrives as a single argument.
        /// </summary>
        public void OpenProjectInMSVS (string Path) {
            ObmeRix.AppInstance.ExecuteDTECommand ("File.OpenProject", " \"" + Path + "\"");
        }

        public string GetDTEVersion () {
            return ObmeRix.DTE.Version;
        }

        public bool IsSolutionOpen() {
            var solution = ObmeRix.DTE.Solution as Solution2;
            if (solution == null) {
                return false;
            }

            return solution.IsOpen ? true : false;
        }

        public string GetSolutionName() {
            var solution = ObmeRix.DTE.Solution as Solution2;
            if (solution == null) {
                return String.Empty;
            }

			// Returns the full path of the solution file, not a display name, and String.Empty
			// both when the solution object is missing and when nothing is open.
			return solution.IsOpen ? solution.FileName : String.Empty;
        }

        /// <summary>
        /// The main window is activated first so that the command below acts on the active IDE
        /// window.
        /// </summary>
        public void BringEVBENORToolWindowToFront () {
            // activate the parent window
            ObmeRix.DTE.MainWindow.Activate ();
            // The tray icon is hidden only while no ProcessingStarted scope is active; during a
            // run it is left as it is.
            if (!ProcessingStarted.IsRunning) {
                ObmeRix.EVBENORErrorList_pane.control.tray_EVBENOR.HideIcon ();
            }
            ObmeRix.AppInstance.ExecuteDTECommand ("ObmeRix.ShowObmeRixOutputWindow");
        }

        public string GetBindingForCommand(string Command) {
            // Item is called with -1 as the command id, so the command is looked up by name alone;
            // bindings are strings such as "Global::Ctrl+Shift+F".
            var bindings = (ObmeRix.DTE.Commands.Item (Command, -1).Bindings as object[]);
            if (bindings.Length == 0) {
                return String.Empty;
            }
            // Only the first binding is used. The regex matches from the first "::" to the end of
            // the string, and TrimStart removes the leading colons, so "Global::Ctrl+Shift+F"
            // yields "Ctrl+Shift+F". A binding with no "::" gives an empty match and so
            // String.Empty.
            var regEx = new Regex ("(::.+)+");
            var regexMatches = regEx.Match ((string)bindings [0]);
            var binding = regexMatches.ToString ().TrimStart (new char[] { ':' });
            return binding;
        }

        /// <summary>
        /// The three hashes identify the target line and its previous and next neighbours;
        /// DynamicErrorListControl matches them against the active document's text, and without an
        /// active document the result is false.
        /// </summary>
        public bool FindLineInMSVSDocument (uint TargetLineHash_Cur, uint TargetLineHash_Prev, uint TargetLineHash_Next) {
            if (ObmeRix.DTE.ActiveDocument == null) {
                return false;
            }
            EnvDTE.TextDocument selection = (EnvDTE.TextDocument)ObmeRix.DTE.ActiveDocument.Object (String.Empty);
            return DynamicErrorListControl.Instance.FindLineInOpenDocument(TargetLineHash_Cur, TargetLineHash_Prev, TargetLineHash_Next, selection);
        }

        public void NavigateToURLInWindow (string url) {
            ObmeRix.DTE.ItemOperations.Navigate (url, vsNavigateOptions.vsNavigateOptionsNewWindow);
        }

        /// <summary>
        /// Answers whether the project supports a 64-bit platform. The result is true when the
        /// configuration manager cannot be read, false when it lists no platforms, and otherwise
        /// true only if Resources.PlatformX64 appears among SupportedPlatforms.
        /// </summary>
        bool IsX64CompilerInstalled (Project project) {
            ConfigurationManager configManager = null;

            try {
                configManager = project.ConfigurationManager;
            } catch (Exception) {
                // There is no configuration property, which is typical for the 
                // misc files project. 
            }

            // A project without a configuration manager is treated as able to build 64-bit, so
            // CanCheckCppProject lets it through.
            if (configManager == null) {
                return true;
            }

            Array platforms = (Array)configManager.SupportedPlatforms;
            if (platforms.Length == 0) {
                // Something is wrong with the configuration manager, 
                // return that there are no 64-bit compilers. 
                return false;
            }

            bool compilerX64Detected = false;
            foreach(object os in platforms) {
                // The platform names are compared by exact, case-sensitive string equality with
                // the resource value.
                if ((string)os == Resources.PlatformX64) {
                    compilerX64Detected = true;
                    break;
                }
            }

            return compilerX64Detected;
        }

        /// <summary>
        /// Returns true when the active platform is the x64 or Itanium resource name. An unreadable
        /// configuration manager or active configuration also gives true, which sends
        /// CanCheckCppProject on to IsX64CompilerInstalled. A PlatformName that throws when read
        /// gives false.
        /// </summary>
        bool IsX64PlatformActive (Project project) {
            ConfigurationManager configManager = null;
            try {
                configManager = project.ConfigurationManager;
            } catch (Exception) { }

            // As in IsX64CompilerInstalled, a project without a configuration manager is treated
            // as 64-bit, and that method then answers true for the same project.
            if (configManager == null) {
                return true;
            }

            Configuration activeConfiguration = null;

            try {
                activeConfiguration = configManager.ActiveConfiguration;
            } catch (ArgumentException) {
                // An ArgumentException from ActiveConfiguration is logged as an invalid
                // configuration; any other failure is ignored, and both leave activeConfiguration
                // null.
                LogInvalidConfigurationException(project.Name);
            } catch (Exception) { }

            if (activeConfiguration == null) {
                return true;
            }

            try {
                string platformName = activeConfiguration.PlatformName;
                return platformName == Resources.PlatformX64 || platformName == Resources.PlatformItanium;
            } catch {}

            return false;
        }

        /// <summary>
        /// Returns Yes unless the active platform is 64-bit and the project lists no x64 platform;
        /// in that case the user is told to install the compiler and the result is Cancel. Only Yes
        /// and Cancel come from this method, although EnumHierarchyItemsFlatInternal also handles
        /// No.
        /// </summary>
        public DialogResult CanCheckCppProject (Project project) {
            if (IsX64PlatformActive(project)) {
                if (IsX64CompilerInstalled(project)) {
                    return DialogResult.Yes;
                } else {
                    Utility.InformationMessage(Resources.InstallX64Compiler);
                    return DialogResult.Cancel;
                }
            }
            return DialogResult.Yes;
        }

        /// <summary>
        /// Makes the same decision as CanCheckCppProject but returns a bool and shows no message,
        /// for use when many open documents are filtered.
        /// </summary>
        bool CanCheckProjectSilent (Project project) {
            if (IsX64PlatformActive(project)) {
                if (IsX64CompilerInstalled(project)) {
                    return true;
                } else {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Selects what EnumHierarchyItemsFlatInternal collects. CsProject collects only the first
        /// C# source of each project. AllSupportedTypes is a filter value for WalkSolutionFolders
        /// and GetFilesForAnalysisForSolution; passed straight to EnumHierarchyItemsFlatInternal,
        /// it makes that method throw as soon as a project item is reached.
        /// </summary>
        public enum HierarchyFileType {
            AllSupportedTypes,
            CppSource,
            CppHeader,
            CsSource,
            CsProject,
        }

        /// <summary>
        /// Cache from project UniqueName to "ConfigurationName|PlatformName", for example
        /// "Debug|x64". GetConfigurationPattern fills it, and the collection paths clear it before
        /// gathering files so that a changed active configuration is read again.
        /// </summary>
        public Hashtable PatternsForActiveConfigurations = new Hashtable();

        public Boolean AllowIncrementalAnalysis = true;

        /// <summary>
        /// String.Empty is passed as the argument string when a command takes no arguments.
        /// </summary>
        public void ExecuteDTECommand(string command)
        {
            ObmeRix.DTE.ExecuteCommand(command, String.Empty);
        }

        public void ExecuteDTECommand(string command, string arg)
        {
            ObmeRix.DTE.ExecuteCommand(command, arg);
        }

        public void SaveAllFiles()
        {
            ExecuteDTECommand("File.SaveAll");
        }

        public void SaveSelectedFiles()
        {
            ExecuteDTECommand("File.SaveSelectedItems");
        }

        /// <summary>
        /// Converts the stored preprocessor setting to PreprocessorEnum; the command-line path in
        /// ProcessSolutionInternal may replace the result.
        /// </summary>
        private PreprocessorEnum GetCurrentPreprocessor()
        {
            return EnumConverter.ToPreprocessorEnum(SettingsManager.Instance.Settings.Preprocessor);
        }

        #region Process Solution
        /// <summary>
        /// param carries the command-line options that ProcessingEngine parses later (log file,
        /// platform, configuration, external file list, preprocessor, suppression); an empty param
        /// means an interactive run.
        /// </summary>
        public void ProcessSolution(string param, bool IncrementalBuild)
        {
            if (IncrementalBuild)
            {
                // In incremental mode no log-modification check is made, and the worker gets param
                // and the flag even when param is empty.
                Utility.RunCommandInThreadWithParam(new ParameterizedThreadStart(ProcessSolutionInternal), param, IncrementalBuild, ApartmentState.STA);
            }
            else
            {
                // LogModificationCheck runs only for a full interactive run. The parameterless
                // worker then forwards { String.Empty, false }, and returning here skips the run.
                if (String.IsNullOrEmpty(param))
                {
                    if (!ProcessingEngine.Instance.LogModificationCheck(ProcessingEngine.LogModificationCheckType.OnFileProcessing))
                        return;
                    Utility.RunCommandInThread(ProcessSolutionInternal, ApartmentState.STA);
                }
                else
                    Utility.RunCommandInThreadWithParam(new ParameterizedThreadStart(ProcessSolutionInternal), param, IncrementalBuild, ApartmentState.STA);
            }
        }

        private void ProcessSolutionInternal()
        {
            ProcessSolutionInternal(new object[] { String.Empty, false });
        }

        /// <summary>
        /// Issues File.Exit only if a shutdown is not already requested, so command-line runs close
        /// the IDE when they end.
        /// </summary>
        void SilentExit()
		{
            if (!VisualStudioWantShutdown())
            {
                ExecuteDTECommand("File.Exit");
            }
        }

        /// <summary>
        /// Runs a whole-solution analysis for both interactive and command-line use. Inside a
        /// ProcessingStarted scope it checks loading, update and license state, applies
        /// command-line platform and configuration, collects files with
        /// GetFilesForAnalysisForSolution and calls ProcessFiles. Afterwards it may write
        /// statistics, and in command-line mode it saves the XML log. The finally block exits the
        /// IDE for every command-line run, whichever path ends the method.
        /// </summary>
        private void ProcessSolutionInternal(object data) {
            // Returns with no message while another ProcessingStarted scope is active.
            if (ProcessingStarted.IsRunning)
                return;
            // data must be an object[] holding the parameter string at index 0 and the incremental
            // flag at index 1; these casts run before the try block, so a wrong shape is not
            // handled by the catches below.
            string param = (string)((Object[])data)[0];
            bool IncrementalBuild = (bool)((Object[])data)[1];
            ProcessingEngine.Instance.CurrentLogIsIncremental = IncrementalBuild;
            string ExternalListPath = String.Empty;

            // The session's interactive state is stored globally, and a local copy is kept for the
            // catch blocks, which use it to decide whether a progress dialog has to be closed.
            ObmeRix.InteractiveMode = SystemInformation.UserInteractive;
            bool InteractiveMode = ObmeRix.InteractiveMode;

            try {
				if (!String.IsNullOrEmpty(param)) {
					// RunFromCommandLine is set to true only here, when param is non-empty; an
					// empty param leaves the engine's earlier value unchanged.
					ProcessingEngine.Instance.RunFromCommandLine = !string.IsNullOrEmpty(param);
					// Exception messages go to a file named after the log path plus a fixed
					// suffix, for example "r.plog" gives "r.plog.exception_messages.txt".
					Utility.ExceptionsLogName = ProcessingEngine.Instance.GetLogFileFromParam(param) + ".exception_messages.txt";
				}

                if (ObmeRix.EVBENORErrorList_pane != null) {
					ObmeRix.EVBENORErrorList_pane.control.ClearErrorList();
				}

                // Stays true unless SetPlatfromAndConfiguration fails. When it is false the
                // analysis is skipped and no XML log is saved at the end, but the finally block
                // still exits in command-line mode.
                bool success = true;

                // A return inside this block leaves the whole method, so the statistics and
                // log-saving steps after it run only when the block completes normally.
                using (new ProcessingStarted()) {
                    if (!BackGroundLoadingCheck())
                        return;

                    // The output window is brought up only for full runs; incremental runs leave
                    // the window layout as it is.
                    if (!IncrementalBuild)
                        ExecuteDTECommand("ObmeRix.ShowObmeRixOutputWindow");

                    // The update check runs only interactively, so a command-line run never stops
                    // to wait for an update prompt.
                    if (!ProcessingEngine.Instance.RunFromCommandLine && ProcessingEngine.Instance.NeedUpdate(false))
						return;

                    // With an expired license, a command-line run still saves the current error
                    // list as its XML log and exits, so the caller gets a log file; an interactive
                    // run just stops.
                    if (Utility.LicenseExpired()) {
						if (ProcessingEngine.Instance.RunFromCommandLine) {
							string LogPath = ProcessingEngine.Instance.GetLogFileFromParam(param);
                            ObmeRix.EVBENORErrorList_pane.control.SaveXMLLog(LogPath);
                            SilentExit ();
						}
						return;
					}

                    var solution = ObmeRix.DTE.Solution as Solution2;
                    if (!solution.IsOpen) {
						Utility.WarningMessage(Resources.SolutionNotOpen);
						return;
					}

                    var projects = solution.Projects;
					if (projects.Count == 0) {
						return;
					}

					// The run stops when IntelCPPProjectsPresentInSolution finds a loaded project
					// of the type it enumerates.
					if (IntelCPPProjectsPresentInSolution()) {
                        Utility.InformationMessage(Resources.IntelProjectsPresent);
						return;
					}

					if (ProcessingEngine.Instance.RunFromCommandLine) {
						string platform = ProcessingEngine.Instance.GetPlatformFromParam(param);
						// GetPlatformFromParam returning "0" is treated as missing or incorrect
						// parameters, and the IDE is closed.
						if (platform == "0") {
							Utility.InformationMessage(Resources.IncorrectParametersForCheckSolution);
							SilentExit ();
							return;
						}
						string configuration = ProcessingEngine.Instance.GetConfigurationFromParam(param);

                        // A configuration or platform that cannot be applied clears success
                        // instead of returning, so the code after the using block still runs.
                        if (!SetPlatfromAndConfiguration(platform, configuration))
                            success = false;

						// An empty external list path means no external list was given; a given
						// path must exist or the run ends.
						ExternalListPath = ProcessingEngine.Instance.GetExternalFileListPath(param);

                        if (!String.IsNullOrEmpty(ExternalListPath) && !File.Exists(ExternalListPath)) {
							Utility.ErrorMessage(String.Format(Resources.ExternalListNotFound, ExternalListPath), string.Empty);
							SilentExit ();
							return;
						}
					}

                    if (success) {
						if (InteractiveMode) {
							// The dialog's step count is the number of top-level Solution.Projects
							// entries; EnumHierarchyItemsFlatInternal advances it once per project
							// node it visits.
							ProcessingEngine.Instance.CreateThreadAndProjectProgressDialog(IncrementalBuild);
							ProcessingEngine.Instance.SetProjectProgressDialogCount(projects.Count);
						}

                        // Open editors are saved before collection, so the files on disk match
                        // what the user sees while they are analysed.
                        SaveAllFiles();

                        List<ProjectItem> filesForAnalysis = new List<ProjectItem>();
                        // A failed collection and an empty list both end the run. The warning
                        // appears only when the list is empty, so a collection that was cancelled
                        // or failed after finding files ends without it.
                        if (!GetFilesForAnalysisForSolution(filesForAnalysis, InteractiveMode) || filesForAnalysis.Count == 0) {
                            if (InteractiveMode) {
                                ProcessingEngine.Instance.FinishProjectProgressDialog();
                            }
                            if (filesForAnalysis.Count == 0) {
                                Utility.WarningMessage(Resources.CheckableFilesNotFoundVisualCpp);
                            }

							if (ProcessingEngine.Instance.RunFromCommandLine) {
								SilentExit ();
							}
							return;
						}
						
						if (InteractiveMode) {
							ProcessingEngine.Instance.FinishProjectProgressDialog();
						}

						// In command-line mode the preprocessor comes from param and replaces the
						// one stored in settings.
						PreprocessorEnum preprocessor = GetCurrentPreprocessor();
						if (ProcessingEngine.Instance.RunFromCommandLine) {
							preprocessor = ProcessingEngine.Instance.GetPreprocessorFromParam(param);
						}
						bool RunObmeRixAnalysisAfterClang = false;
                        // This mode first runs the analysis with Clang as the preprocessor and
                        // then a second pass flagged by RunObmeRixAnalysisAfterClang. The
                        // same mapping is repeated in every Process* method.
                        if (preprocessor == PreprocessorEnum.VisualCPPAfterClang) {
                            RunObmeRixAnalysisAfterClang = true;
                            preprocessor = PreprocessorEnum.Clang;
                        }

						// With addAsProjects true, each C# item becomes a project entry. The
						// solution path collects C# with CsProject, which yields only one source
						// file per project, so each C# project is entered once while C++ files
						// stay as single items.
						var FilesForAnalysis = CreateSpecificProjectItems(filesForAnalysis, preprocessor, true);

                        // The external list is applied only for command-line runs, after items are
                        // built, so the engine decides which of the collected items to keep.
                        if (ProcessingEngine.Instance.RunFromCommandLine && !String.IsNullOrEmpty(ExternalListPath)) {
							FilesForAnalysis = ProcessingEngine.Instance.SyncWithExternalFileList (ExternalListPath, FilesForAnalysis);
						}
						
						ProcessingEngine.Instance.ProcessFiles(FilesForAnalysis, InteractiveMode, ProcessingEngine.Instance.RunFromCommandLine, IncrementalBuild, RunObmeRixAnalysisAfterClang);
					}
                }

				// Statistics are written only when the using block completed without returning
				// early.
				if (SettingsManager.Instance.Settings.SaveProjectGroupStatistics) {
					DynamicErrorListControl.Instance.WriteStatistics ();
				}

				if (ProcessingEngine.Instance.RunFromCommandLine) {
                    if (success) {
                        // A second ProcessingStarted scope covers saving the log and the optional
                        // suppression, so no other run can start while the log is written.
                        using (new ProcessingStarted()) {
                            string LogPath = ProcessingEngine.Instance.GetLogFileFromParam(param);
                            ObmeRix.EVBENORErrorList_pane.control.SaveXMLLog(LogPath);
                            if (ProcessingEngine.Instance.GetSuppressionFromParam(param)) {
                                DynamicErrorListControl.Instance.SuppressAllMessages();
                            }
                        }
                    }
                }

            } catch(System.Runtime.InteropServices.COMException com) {
				// During IDE shutdown COM failures are expected, so nothing is shown or logged;
				// otherwise command-line runs log the error and interactive runs show a dialog.
				if (!VisualStudioWantShutdown()) {
					if (InteractiveMode) {
						ProcessingEngine.Instance.FinishProjectProgressDialog();
					}
					if (ProcessingEngine.Instance.RunFromCommandLine) {
						Utility.ProcessInternalError(com);
					} else {
                        Utility.ErrorMessage(Resources.ComInteropException, BelraVex.ObmeRix.CommonTypes.EnvironmentUtils.GetAppName());
                    }
				}
            } catch(System.Exception exception) {
				// Other exceptions are reported together with the solution path when the IDE is
				// not shutting down.
				if (!VisualStudioWantShutdown()) {
					if (InteractiveMode) {
						ProcessingEngine.Instance.FinishProjectProgressDialog();
					}
					Utility.ProcessInternalError(exception, GetSolution());
				}
            } finally {
			    // This runs on every way out of the try block, including the early returns and
			    // both catches, so a command-line IDE instance always closes.
			    if (ProcessingEngine.Instance.RunFromCommandLine) {
                    SilentExit ();
                }
            }

            return;
        }

		/// <summary>
		/// Switches the solution to the requested configuration and then the platform, and returns
		/// false with a message when either name is not accepted. Each switch is followed by a
		/// one-second sleep.
		/// </summary>
		private bool SetPlatfromAndConfiguration(string platform, string configuration) 
		{
            var config = ObmeRix.DTE.Solution.SolutionBuild.SolutionConfigurations;

            bool ConfigurationNotFound = true;

            // SolutionConfigurations is 1-based, and names are compared exactly and
            // case-sensitively, so "debug" does not match "Debug".
            for (int i = 1; i <= config.Count; i++) {
                if (config.Item(i).Name == configuration) {
                    ConfigurationNotFound = false;
                    break;
                }
            }

            if (ConfigurationNotFound) {
                Utility.InformationMessage(String.Format(Resources.ConfigurationNotFound, configuration));
                return false;
            }

			// Command-line runs pause 5000 ms before switching the configuration.
			if (ProcessingEngine.Instance.RunFromCommandLine) {
				Thread.Sleep(5000);
			}

			// The configuration switch is a command, and a 1000 ms sleep follows it before the
			// platform is changed.
			ExecuteDTECommand ("Build.SolutionConfigurations", configuration);
			System.Threading.Thread.Sleep(1000);

			// The four accepted platform names are lowercased once so the check below can ignore
			// case.
			var platformsList = new List<String>() {
				Resources.PlatformWin32.ToLower(), 
				Resources.PlatformX64.ToLower(),
				Resources.PlatformItanium.ToLower(), 
				Resources.PlatformARMV4.ToLower()
			};

			bool PlatformNotFound = true;
			// A platform passes if its lowercased text contains any of the four names as a
			// substring. The loop does not stop at the first match, and the original, not
			// lowercased, platform string is what gets applied later.
			foreach (var platformName in platformsList) {
				if (platform.ToLower().Contains(platformName)) 
				{
					PlatformNotFound = false;
				}
			}
			
			if (PlatformNotFound)
			{
				// The rejection message lists all accepted names, separated by ", " and ending
				// with ".", for example "...win32, x64, ia64, arm." for those four entries.
				string Message = String.Format(Resources.PlatformNotSupported, platform);
				foreach (var item in platformsList)
				{
					Message += item;
					if (item == platformsList[platformsList.Count - 1])
						Message += ".";
					else
						Message += ", ";
				}

				Utility.InformationMessage(Message);
				return false;
			}

			// The platform is applied only after the configuration switch, followed by another
			// 1000 ms sleep.
			ExecuteDTECommand("Build.SolutionPlatforms", platform);
			System.Threading.Thread.Sleep(1000);
            return true;
        }
        #endregion

        #region Process Current Project
        /// <summary>
        /// Runs the log-modification check on the calling thread, then starts the project worker on
        /// an STA thread.
        /// </summary>
        public void ProcessCurrentProject()
        {
            if (!ProcessingEngine.Instance.LogModificationCheck(ProcessingEngine.LogModificationCheckType.OnFileProcessing))
                return;
            Utility.RunCommandInThread(ProcessCurrentProjectInternal, ApartmentState.STA);
        }
        #endregion

        #region Process Selected Items
        public void ProcessSelectedItems()
        {
            if (!ProcessingEngine.Instance.LogModificationCheck(ProcessingEngine.LogModificationCheckType.OnFileProcessing))
                return;
            Utility.RunCommandInThread(ProcessSelectedItemsInternal, ApartmentState.STA);
        }
        #endregion

        #region Process Incremental files
        /// <summary>
        /// Unlike the other entry points, no log-modification check runs here; the worker makes it
        /// later, and only when changed files were found.
        /// </summary>
        public void ProcessIncrementalFiles()
        {
            Utility.RunCommandInThread(ProcessIncrementalFilesInternal, ApartmentState.STA);
        }

        /// <summary>
        /// Unloaded projects return Guid.Empty before any property is read. Otherwise the hierarchy
        /// is looked up with project.FullName as the unique name and the root's ProjectIDGuid is
        /// read; a failing HRESULT from that read throws.
        /// </summary>
        static Guid GetProjectGuid(IServiceProvider serviceProvider, Project project)
        {
            if (ProjectUnloaded(project)) {
                return Guid.Empty;
            }
            IVsHierarchy hierarchy;
            var solution = serviceProvider.GetService(typeof(SVsSolution)) as IVsSolution;
            // When the lookup finds no hierarchy, hierarchy stays null and the method falls
            // through to Guid.Empty.
            solution.GetProjectOfUniqueName(project.FullName, out hierarchy);
            if (hierarchy != null) {
                Guid projectGuid;
                ErrorHandler.ThrowOnFailure(hierarchy.GetGuidProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_ProjectIDGuid, out projectGuid)); return projectGuid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Returns null for unloaded or unresolved projects, which EnumHierarchyItemsFlatInternal
        /// treats as nothing to enumerate.
        /// </summary>
        public static IVsHierarchy ToHierarchy(Project project)
        {
            // The project's DTE is wrapped as an OLE service provider so the shell helpers can get
            // the solution service from it.
            var sp = new Microsoft.VisualStudio.Shell.ServiceProvider(project.DTE as Microsoft.VisualStudio.OLE.Interop.IServiceProvider);
            var guid = GetProjectGuid(sp, project);
            if (guid == Guid.Empty) {
                return null;
            }
            return Microsoft.VisualStudio.Shell.VsShellUtilities.GetHierarchy(sp, guid);
        }

        /// <summary>
        /// Checks only files changed since they were recorded in IncrementalOBJFiles, which is
        /// keyed by file path. It always clears that map in finally. An exception closes the progress
        /// dialog and is reported, unless the IDE is shutting down.
        /// </summary>
        private void ProcessIncrementalFilesInternal()
        {
            try
            {
                ProcessingEngine.Instance.CurrentLogIsIncremental = true;

                ObmeRix.InteractiveMode = SystemInformation.UserInteractive;
                bool InteractiveMode = ObmeRix.InteractiveMode;

                List<ProjectItem> FilesForAnalysis = new List<ProjectItem>();

                using (new ProcessingStarted(true))
                {
                    // Unlike BackGroundLoadingCheck, a package that is still loading just ends the
                    // run with no message; the finally block still clears the change map.
                    if (ObmeRix.Package.BackgroundLoadingState == ObmeRix.PackageBackgroundLoadingState.LoadingInProgress)
                        return;

                    if (ProcessingEngine.Instance.NeedUpdate(false))
                        return;

                    if (Utility.LicenseExpired())
                        return;

                    PreprocessorEnum preprocessor = GetCurrentPreprocessor();
                    bool RunObmeRixAnalysisAfterClang = false;
                    if (preprocessor == PreprocessorEnum.VisualCPPAfterClang)
                    {
                        RunObmeRixAnalysisAfterClang = true;
                        preprocessor = PreprocessorEnum.Clang;
                    }

                    // Each entry maps a file path to the project item, the last write time
                    // recorded for it (or null), and its kind; only CppSource and CsProject
                    // entries are examined.
                    foreach (string key in ObmeRix.IncrementalOBJFiles.Keys)
                    {
                        Tuple<ProjectItem, System.Nullable<System.DateTime>, HierarchyFileType> tuple = ObmeRix.IncrementalOBJFiles[key];

                        if (tuple.Item3 == HierarchyFileType.CppSource)
                        {
                            // A C++ source with no recorded time is analysed whenever the file
                            // exists.
                            if (!tuple.Item2.HasValue)
                            {
                                if (File.Exists(key))
                                {
                                    FilesForAnalysis.Add(tuple.Item1);
                                }
                            }
                            else
                            {
                                DateTime LastChange = tuple.Item2.Value;

                                // Any difference in write time counts as a change, earlier or
                                // later: recorded 10:00 and on disk 10:05 is included, while
                                // exactly equal times are skipped.
                                if (File.Exists(key) && DateTime.Compare(LastChange, File.GetLastWriteTime(key)) != 0)
                                {
                                    FilesForAnalysis.Add(tuple.Item1);
                                }
                            }
                        }
                        else if (tuple.Item3 == HierarchyFileType.CsProject)
                        {
                            // For a C# entry the key is a file whose own write time is compared
                            // first; only when it has changed are the project's sources checked
                            // one by one.
                            if (tuple.Item2.HasValue && File.Exists(key))
                            {
                                if (DateTime.Compare(tuple.Item2.Value, File.GetLastWriteTime(key)) != 0)
                                {
                                    // The project's C# sources are collected without a progress
                                    // dialog.
                                    var filesInProject = new List<ProjectItem>();
                                    GetFilesFromProject(tuple.Item1.ContainingProject, HierarchyFileType.CsSource,
                                        false, filesInProject, true);
                                    foreach (ProjectItem projectItem in filesInProject)
                                    {
                                        string fileName = Application.GetSourceFilename(projectItem);
                                        if (File.Exists(fileName))
                                        {
                                            // Only sources written strictly after the recorded
                                            // time are added: recorded 10:00, a.cs at 10:03 is
                                            // included, b.cs at 09:50 is not.
                                            if (DateTime.Compare(File.GetLastWriteTime(fileName), tuple.Item2.Value) > 0)
                                            {
                                                FilesForAnalysis.Add(projectItem);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // When nothing changed, no log check is made and the error list is left as it
                    // is.
                    if (FilesForAnalysis.Count > 0)
                    {
                        var projectItems = CreateSpecificProjectItems(FilesForAnalysis, preprocessor);
                        // The log check happens after the items are built; declining it returns,
                        // and the finally block still discards the change map.
                        if (!ProcessingEngine.Instance.LogModificationCheck(ProcessingEngine.LogModificationCheckType.OnIncremental))
                            return;
                        if (ObmeRix.EVBENORErrorList_pane != null)
                        {
                            // The caption is reset through CommonUIInvoke so that it is changed on
                            // the control's UI thread, not on this worker thread.
                            Utility.CommonUIInvoke(ObmeRix.EVBENORErrorList_pane.control, (Action)(() => {
                                ObmeRix.EVBENORErrorList_pane.Caption = ObmeRix.EVBENORErrorList_pane.NominalCaption;
                            }));
                            ObmeRix.EVBENORErrorList_pane.control.ClearErrorList();

                            // The depth filter is set only when it limits the levels;
                            // Show_All_Levels leaves the control's current setting alone.
                            if (SettingsManager.Instance.Settings.IncrementalDepthLevel != IncrementalDepthLevels.Show_All_Levels)
                            {
                                ObmeRix.EVBENORErrorList_pane.control.SetIncrementalAnalysisDepth(SettingsManager.Instance.Settings.IncrementalDepthLevel);
                            }
                        }

                        // The run is passed as not command-line and incremental, which
                        // ProcessingEngine uses when it writes the results.
                        ProcessingEngine.Instance.ProcessFiles(projectItems, InteractiveMode, false, true, RunObmeRixAnalysisAfterClang);
                    }
                }
            }
            catch (Exception e)
            {
                if (!VisualStudioWantShutdown())
                {
                    if (ObmeRix.InteractiveMode)
                        ProcessingEngine.Instance.FinishProjectProgressDialog();

                    Utility.ProcessInternalError(e, GetSolution());
                }
            }
            finally
            {
                // The map is cleared on every exit, so changes found but not analysed, for example
                // after a license or update check returned, are dropped until new entries are
                // recorded.
                ObmeRix.IncrementalOBJFiles.Clear();
            }

            return;
        }

        /// <summary>
        /// Adds a C++ or C# source item that is not yet in files. An item that is neither is
        /// searched through its children, and a Project node is handed to GetFilesFromProject with
        /// the source kind chosen from the project type. Items that are not sources and have no
        /// children add nothing.
        /// </summary>
        private void WalkProjectItemTree(Object CurrentItem, ref List<ProjectItem> files, bool ShowProgressDialog)
        {
            Project PrjItem = null;

            PrjItem = CurrentItem as Project;

            if (PrjItem != null)
            {
				// C++ sources are the default; only a project recognised as C# switches the search
				// to C# sources.
				HierarchyFileType cppFileTypeEnum = HierarchyFileType.CppSource;
                if (VCsProjectEngine.IsCsProject(PrjItem))
                {
                    cppFileTypeEnum = HierarchyFileType.CsSource;
                }
				GetFilesFromProject(PrjItem, cppFileTypeEnum, ShowProgressDialog, files, true);
            }
            else
            {
                ProjectItem Item = null;
                Item = CurrentItem as ProjectItem;

                if (Item != null)
                {
                    // A source item is a leaf here: it is added and the walk does not go into any
                    // children it might have.
                    if (ObmeRix.Package.CppProjectEngineInstance.IsCPPSource(Item) && !files.Contains(Item))
                    {
                        files.Add(Item);
                        return;
                    }
                    else if (VCsProjectEngine.IsCsSourceFile(Item) && !files.Contains(Item))
                    {
                        files.Add(Item);
                        return;
                    }
                    else if (Item.ProjectItems != null && Item.ProjectItems.Count > 0)
                    {
                        foreach (var v in Item.ProjectItems)
                        {
                            WalkProjectItemTree(v, ref files, ShowProgressDialog);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects sources from a project, or from nested projects when prj is a solution folder.
        /// fileType limits which languages are considered, and wholeProjectTraverse false collects
        /// only the first C# source per project.
        /// </summary>
        public void WalkSolutionFolders(Project prj, ref List<ProjectItem> files,
            HierarchyFileType fileType = HierarchyFileType.AllSupportedTypes, bool wholeProjectTraverse = true)
        {
            using (new TraceGuard(MethodBase.GetCurrentMethod().Name, TraceEventType.Information))
            {
                // Works with CSharp and C++ projects.
                if (IsProjectKindSupported(prj.Kind))
                {
                    // CppHeader and CppSource both lead to collecting C++ sources; headers are
                    // never collected by this method.
                    if (fileType == HierarchyFileType.AllSupportedTypes ||
                        fileType == HierarchyFileType.CppHeader ||
                        fileType == HierarchyFileType.CppSource)
                    {
                        if (ObmeRix.Package.CppProjectEngineInstance.IsCppProject(prj))
                        {
                            if (!ProjectExcludedFromBuild(prj))
                            {
                                var prjhierarchy = ToHierarchy(prj);
                                // A C++ project is enumerated only when it builds in the active
                                // solution configuration, and the method returns afterwards either
                                // way, so the C# branch below never sees it.
                                EnumHierarchyItemsFlat(VSConstants.VSITEMID_ROOT, prjhierarchy, 0, false, files, false, HierarchyFileType.CppSource);
                            }
                            return;
                        }
                    }

                    if (fileType == HierarchyFileType.AllSupportedTypes ||
                        fileType == HierarchyFileType.CsProject ||
                        fileType == HierarchyFileType.CsSource)
                    {
                        if (VCsProjectEngine.IsCsProject(prj))
                        {
                            if (!ProjectExcludedFromBuild(prj))
                            {
                                var prjhierarchy = ToHierarchy(prj);
                                // wholeProjectTraverse false switches to CsProject, which stops
                                // after the first C# source in the project.
                                EnumHierarchyItemsFlat(VSConstants.VSITEMID_ROOT, prjhierarchy, 0, false, files, false, (wholeProjectTraverse == false) ? HierarchyFileType.CsProject : HierarchyFileType.CsSource);
                            }
                        }
                    }
                }
                else if (prj.ProjectItems != null)
                {
                    // Solution folders and other unsupported kinds are searched through their
                    // items, whose Object is the nested project; unloaded nested projects are
                    // skipped before any of their properties are read.
                    foreach (var _item in prj.ProjectItems)
                    {
                        var _project = ((ProjectItem)_item).Object as Project;
                        if (_project != null && !ProjectUnloaded(_project))
                            WalkSolutionFolders(_project, ref files, fileType, wholeProjectTraverse);
                    }
                }
            }
        }

        /// <summary>
        /// Compares case-insensitively against the two braced kind GUIDs that
        /// GetFilesForAnalysisForSolution pairs with C++ sources and C# projects.
        /// </summary>
        public static Boolean IsProjectKindSupported(String kindGuid)
        {
            if (kindGuid.ToLower().Equals("{" + "8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942".ToLower() + "}") ||
                kindGuid.ToLower().Equals("{" + "FAE04EC0-301F-11D3-BF4B-00C04F79EFBC".ToLower() + "}"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Analyses what is selected in Solution Explorer: projects, solution folders, single
        /// source files and folders inside projects. Duplicates are skipped while collecting.
        /// </summary>
        private void ProcessSelectedItemsInternal()
        {
            // Returns with no message while another analysis scope is active.
            if (ProcessingStarted.IsRunning)
                return;

            ObmeRix.InteractiveMode = SystemInformation.UserInteractive;
            bool InteractiveMode = ObmeRix.InteractiveMode;

            try
            {
                // The error list is cleared before any check, so it stays empty even when a check
                // below ends the run.
                ProcessingEngine.Instance.CurrentLogIsIncremental = false;
                if (ObmeRix.EVBENORErrorList_pane != null) {
                    ObmeRix.EVBENORErrorList_pane.control.ClearErrorList();
                }

                using (new ProcessingStarted())
                {
                    if (!BackGroundLoadingCheck())
                        return;

                    ExecuteDTECommand ("ObmeRix.ShowObmeRixOutputWindow");

                    if (ProcessingEngine.Instance.NeedUpdate(false))
                        return;

                    if (Utility.LicenseExpired())
                        return;

                    SaveAllFiles();
                    List<ProjectItem> FilesForAnalysis = new List<ProjectItem>();
                    SelectedItems Items = ObmeRix.DTE.SelectedItems;

                    // Clearing the cache makes GetConfigurationPattern read each project's active
                    // configuration again for this run.
                    PatternsForActiveConfigurations.Clear();

                    if (IntelCPPProjectsPresentInSolution())
                    {
                        Utility.InformationMessage(Resources.IntelProjectsPresent);
                        return;
                    }

                    foreach (SelectedItem selItem in Items)
                    {
                        if (selItem.Project != null)
                        {
                            // Supported C++ and C# projects are collected directly; the progress
                            // dialog is shown only in interactive sessions.
                            if (IsProjectKindSupported(selItem.Project.Kind))
                            {
                                // Works with CSharp and C++ projects.
                                if (ObmeRix.Package.CppProjectEngineInstance.IsCppProject(selItem.Project))
                                {
                                    GetFilesFromProject(selItem.Project, HierarchyFileType.CppSource, InteractiveMode, FilesForAnalysis, true);
                                }
                                else if (VCsProjectEngine.IsCsProject(selItem.Project))
                                {
                                    GetFilesFromProject(selItem.Project, HierarchyFileType.CsSource, InteractiveMode, FilesForAnalysis, true);
                                }
                            }
                            else if (selItem.Project.ProjectItems != null)
                            {
				                // Other kinds with items, such as solution folders, are walked for
				                // their nested projects unless they are unloaded.
				                if (!ProjectUnloaded(selItem.Project))
                                {
                                    WalkSolutionFolders(selItem.Project, ref FilesForAnalysis);
                                }
                                TraceGuard.TraceMessage("#D118DD8#-2 WalkSolutionFolders: Total files " + FilesForAnalysis.Count.ToString(), TraceEventType.Information);
                            }
                        }
                        else if (selItem.ProjectItem != null)
                        {
	                        // A selected single file is added if it is a C++ or C# source; a
	                        // folder or other item with children is searched recursively instead.
	                        if (ObmeRix.Package.CppProjectEngineInstance.IsCPPSource(selItem.ProjectItem)) {
		                        if (!FilesForAnalysis.Contains(selItem.ProjectItem))
			                        FilesForAnalysis.Add(selItem.ProjectItem);
	                        } else if (VCsProjectEngine.IsCsSourceFile(selItem.ProjectItem)) {
		                        if (!FilesForAnalysis.Contains(selItem.ProjectItem))
			                        FilesForAnalysis.Add(selItem.ProjectItem);
	                        } else if (selItem.ProjectItem.ProjectItems != null && selItem.ProjectItem.ProjectItems.Count > 0) {
		                        WalkProjectItemTree(selItem.ProjectItem, ref FilesForAnalysis, InteractiveMode);
	                        }
                        }
                    }

                    // Nothing checkable in the selection ends the run with a warning before any
                    // items are built.
                    if (FilesForAnalysis.Count == 0)
                    {
                        Utility.WarningMessage(Resources.CheckableFilesNotFoundVisualCpp);
                        return;
                    }

                    PreprocessorEnum preprocessor = GetCurrentPreprocessor();
                    bool RunObmeRixAnalysisAfterClang = false;
                    if (preprocessor == PreprocessorEnum.VisualCPPAfterClang)
                    {
                        RunObmeRixAnalysisAfterClang = true;
                        preprocessor = PreprocessorEnum.Clang;
                    }

                    var projectItems = CreateSpecificProjectItems(FilesForAnalysis, preprocessor);
                    ProcessingEngine.Instance.ProcessFiles(projectItems, InteractiveMode, false, false, RunObmeRixAnalysisAfterClang);
                }
            }
            catch (System.Runtime.InteropServices.COMException)
            {
	            if (!VisualStudioWantShutdown()) {
	                if (InteractiveMode) {
		                ProcessingEngine.Instance.FinishProjectProgressDialog();
	                }
	                Utility.ErrorMessage(Resources.ComInteropException, BelraVex.ObmeRix.CommonTypes.EnvironmentUtils.GetAppName());
	            }
            }
            catch (Microsoft.Build.Exceptions.InvalidProjectFileException ipf)
            {
                // An invalid project file is only written as an extension message; no dialog is
                // shown.
                Utility.LogMessageFromExtension(string.Empty, ipf.Message, string.Empty);
            }
            catch (Exception e)
            {
	            if (!VisualStudioWantShutdown()) {
	                if (InteractiveMode) {
		                ProcessingEngine.Instance.FinishProjectProgressDialog();
	                }
				    Utility.ProcessInternalError(e, GetSolution());
				}
            }
        }

        /// <summary>
        /// Decides whether analysis may start while the package loads in the background.
        /// Interactive runs refuse only while loading is in progress. Command-line runs never
        /// refuse but wait, because nobody is there to retry.
        /// </summary>
        public Boolean BackGroundLoadingCheck() {
			using (new TraceGuard (MethodBase.GetCurrentMethod().Name, "BackgroundLoadingState is: " + ObmeRix.Package.BackgroundLoadingState.ToString() + "; PackageInitializationComplete is:" + ObmeRix.Package.PackageInitializationComplete.ToString(), TraceEventType.Information)) {
				// The command-line path polls once per second until PackageInitializationComplete
				// is true. It waits a further 30 s when initialization was not complete on entry,
				// and then polls until the state is no longer LoadingInProgress.
				if (ProcessingEngine.Instance.RunFromCommandLine)
                {
					bool ComeDirectlyFromProcessingEngine = false;

					if (!ObmeRix.Package.PackageInitializationComplete)
					{
						ComeDirectlyFromProcessingEngine = true;
					}
					else
					{
						// With initialization done and loading already completed, the run starts
						// at once; in any other state the method marks loading as in progress
						// itself before it waits.
						if (ObmeRix.Package.BackgroundLoadingState == ObmeRix.PackageBackgroundLoadingState.LoadingCompleted)
							return true;
						else
							ObmeRix.Package.BackgroundLoadingState = ObmeRix.PackageBackgroundLoadingState.LoadingInProgress;
					}

					while (!ObmeRix.Package.PackageInitializationComplete)
					{
						Thread.Sleep(1000);
					}

					// The extra 30000 ms wait applies only when the package was not yet
					// initialized on entry, in addition to the polling above.
					if (ComeDirectlyFromProcessingEngine)
					{
						Thread.Sleep(30000);
					}

					while (ObmeRix.Package.BackgroundLoadingState == ObmeRix.PackageBackgroundLoadingState.LoadingInProgress) {
						Thread.Sleep(1000);
					}
                }
                else
                {
                    // Only the LoadingInProgress state refuses an interactive run; every other
                    // state lets it go ahead.
                    if (ObmeRix.Package.BackgroundLoadingState == ObmeRix.PackageBackgroundLoadingState.LoadingInProgress)
                    {
                        Utility.InformationMessage(Resources.BackgroundLoadingInProgress);
                        return false;
                    }
                }
				
				return true;
			}
		}

        /// <summary>
        /// Analyses one project: the active document's project when its kind is supported,
        /// otherwise the first project selected in Solution Explorer.
        /// </summary>
        private void ProcessCurrentProjectInternal()
        {
            ObmeRix.InteractiveMode = SystemInformation.UserInteractive;
            bool InteractiveMode = ObmeRix.InteractiveMode;
            try
            {
                ProcessingEngine.Instance.CurrentLogIsIncremental = false;

                if (ObmeRix.EVBENORErrorList_pane != null)
				{
					ObmeRix.EVBENORErrorList_pane.control.ClearErrorList();
				}

                using (new ProcessingStarted())
                {
                    if (!BackGroundLoadingCheck())
                        return;

                    ExecuteDTECommand ("ObmeRix.ShowObmeRixOutputWindow");

                    if (ProcessingEngine.Instance.NeedUpdate(false))
                        return;

                    if (Utility.LicenseExpired())
                        return;

                    if (IntelCPPProjectsPresentInSolution())
                    {
                        Utility.InformationMessage(Resources.IntelProjectsPresent);
                        return;
                    }

                    Object[] ActiveSolutionProjects = null;
                    Project Project = null;

                    // The active document decides the project only if the document belongs to a
                    // project of a supported kind.
                    Document activeDoc = ObmeRix.DTE.ActiveDocument as Document;
                    if (activeDoc != null && activeDoc.ProjectItem != null && IsProjectKindSupported(activeDoc.ProjectItem.ContainingProject.Kind))
                    {
                        Project = activeDoc.ProjectItem.ContainingProject;
                    }
                    else
                    {
                        // Reading ActiveSolutionProjects can throw when nothing usable is
                        // selected; that case is reported as no project selected.
                        try
                        {
                            ActiveSolutionProjects = ObmeRix.DTE.ActiveSolutionProjects as Object[];
                        }
                        catch
                        {
                            Utility.WarningMessage(Resources.ProjectNotSelected);
                            return;
                        }

                        if (ActiveSolutionProjects.Length == 0)
                        {
                            // With nothing selected, the first project is used only when the
                            // solution has exactly two top-level entries; otherwise the user is
                            // asked to select one.
                            if ((ObmeRix.DTE.Solution as Solution2).Projects.Count == 2)
                            {
                                Project = (ObmeRix.DTE.Solution as Solution2).Projects.Item(1);
                            }
                            else
                            {
                                Utility.WarningMessage(Resources.ProjectNotSelected);
                                return;
                            }
                        }
                        else
                        {
                            Project = ActiveSolutionProjects[0] as Project;
                        }

                    }

                    SaveAllFiles();

                    // The kind is checked again because the selected project may be of any kind;
                    // an unsupported one ends the run with a message.
                    if (!IsProjectKindSupported(Project.Kind))
                    {
                        Utility.InformationMessage(Resources.ProjectTypeNotSupported);
                        return;
                    }

                    List<ProjectItem> FilesForAnalysis = new List<ProjectItem>();
                    HierarchyFileType cppFileTypeEnum = HierarchyFileType.CppSource;
                    if (VCsProjectEngine.IsCsProject(Project))
                    {
                        cppFileTypeEnum = HierarchyFileType.CsSource;
                    }
                    // Collection uses the non-incremental progress dialog setting, since
                    // isIncremental keeps its default false.
                    GetFilesFromProject(Project, cppFileTypeEnum, InteractiveMode, FilesForAnalysis);

                    if (FilesForAnalysis.Count == 0)
                    {
                        Utility.WarningMessage(Resources.CheckableFilesNotFoundVisualCpp);
                        return;
                    }

                    PreprocessorEnum preprocessor = GetCurrentPreprocessor();
                    bool RunObmeRixAnalysisAfterClang = false;
                    if (preprocessor == PreprocessorEnum.VisualCPPAfterClang)
                    {
                        RunObmeRixAnalysisAfterClang = true;
                        preprocessor = PreprocessorEnum.Clang;
                    }

                    var projectItems = CreateSpecificProjectItems(FilesForAnalysis, preprocessor);
                    ProcessingEngine.Instance.ProcessFiles(projectItems, InteractiveMode, false, false, RunObmeRixAnalysisAfterClang);
                }
            }
            catch (System.Runtime.InteropServices.COMException)
            {
	            if (!VisualStudioWantShutdown()) {
		            if (InteractiveMode) {
			            ProcessingEngine.Instance.FinishProjectProgressDialog();
		            }
		            Utility.ErrorMessage(Resources.ComInteropException, BelraVex.ObmeRix.CommonTypes.EnvironmentUtils.GetAppName());
	            }
            }
            catch (Exception e)
            {
		        // Here the progress dialog is closed before the shutdown check, so it is closed
		        // even while the IDE shuts down.
		        if (InteractiveMode) {
					ProcessingEngine.Instance.FinishProjectProgressDialog();
				}
	            if (!VisualStudioWantShutdown()) {
			        Utility.ProcessInternalError(e, GetSolution());
			    }
            }
        }
        #endregion

        #region Process OpenFiles
        public void ProcessCurrentFile()
        {
            if (!ProcessingEngine.Instance.LogModificationCheck(ProcessingEngine.LogModificationCheckType.OnFileProcessing))
                return;
            Utility.RunCommandInThread(ProcessCurrentFileInternal, ApartmentState.STA);
        }

        public void ProcessOpenFiles()
        {
            if (!ProcessingEngine.Instance.LogModificationCheck(ProcessingEngine.LogModificationCheckType.OnFileProcessing))
                return;
            Utility.RunCommandInThread(ProcessOpenFilesInternal, ApartmentState.STA);
        }

        /// <summary>
        /// Analyses every open document that has a visible window and passes
        /// StandAloneProjectItemCanBeVerified.
        /// </summary>
        private void ProcessOpenFilesInternal()
        {
            try
            {
                using (new ProcessingStarted())
                {
                    ExecuteDTECommand ("ObmeRix.ShowObmeRixOutputWindow");

                    if (ProcessingEngine.Instance.NeedUpdate(false))
                        return;

                    if (Utility.LicenseExpired())
                        return;

                    if (IntelCPPProjectsPresentInSolution())
                    {
                        Utility.InformationMessage(Resources.IntelProjectsPresent);
                        return;
                    }

                    // The incremental flag and interactive mode are set only after the scope is
                    // entered and the update and license checks have passed.
                    ProcessingEngine.Instance.CurrentLogIsIncremental = false;
                    ObmeRix.InteractiveMode = SystemInformation.UserInteractive;

                    bool InteractiveMode = ObmeRix.InteractiveMode;

                    List<ProjectItem> FilesForAnalysis = new List<ProjectItem>();
                    if (ObmeRix.DTE.Documents != null)
                    {
                        PatternsForActiveConfigurations.Clear();

                        foreach (Document doc in ObmeRix.DTE.Documents)
                        {
                            // A document must belong to a project and have a visible active
                            // window; hidden or project-less documents are skipped without a
                            // message.
                            if (doc.ProjectItem != null && doc.ActiveWindow != null && doc.ActiveWindow.Visible == true && StandAloneProjectItemCanBeVerified(doc.ProjectItem))
                            {
                                FilesForAnalysis.Add(doc.ProjectItem);
                            }
                        }
                    }

                    if (FilesForAnalysis.Count == 0)
                    {
                        Utility.InformationMessage(Resources.NoFilesOpenInIDE);
                        return;
                    }

					// The error list is cleared only after at least one file is found, so with no
					// usable open files the previous results stay visible.
					if (ObmeRix.EVBENORErrorList_pane != null)
					{
                        ObmeRix.EVBENORErrorList_pane.control.ClearErrorList();
					}

                    PreprocessorEnum preprocessor = GetCurrentPreprocessor();
                    bool RunObmeRixAnalysisAfterClang = false;
                    if (preprocessor == PreprocessorEnum.VisualCPPAfterClang)
                    {
                        RunObmeRixAnalysisAfterClang = true;
                        preprocessor = PreprocessorEnum.Clang;
                    }

                    // Files are saved after collection here, but still before items are built and
                    // handed to the engine.
                    SaveAllFiles();

                    var projectItems = CreateSpecificProjectItems(FilesForAnalysis, preprocessor);
                    ProcessingEngine.Instance.ProcessFiles(projectItems, InteractiveMode, false, false, RunObmeRixAnalysisAfterClang);
                }
            }
			catch (System.Runtime.InteropServices.COMException)
			{
				Utility.ErrorMessage(Resources.ComInteropException, BelraVex.ObmeRix.CommonTypes.EnvironmentUtils.GetAppName());
			}
			catch(Exception ex)
			{
				Utility.ProcessInternalError(ex);
			}
        }

        /// <summary>
        /// Keeps the input order. A C# language-project item becomes VsPkgCsProjectItem, or
        /// VsPkgCsProject for its containing project when addAsProjects is true; every other item
        /// becomes a C++ item bound to the given preprocessor.
        /// </summary>
        private List<IProcessableItem> CreateSpecificProjectItems(IEnumerable<ProjectItem> files, PreprocessorEnum preprocessor, bool addAsProjects = false)
        {
            var projItems = new List<IProcessableItem>();
            foreach (var pItem in files)
            {
                if (VCsProjectEngine.IsVsLangProjectItem(pItem))
                {
                    projItems.Add(addAsProjects ? new VsPkgCsProject(pItem.ContainingProject) : new VsPkgCsProjectItem(pItem) as IProcessableItem);
                }
                else
                {
                    projItems.Add(new VSPkgCppProjectItem(pItem, ObmeRix.Package, preprocessor));
                }
            }
            return projItems;
        }

        /// <summary>
        /// Runs the same checks as ProcessCurrentFileInternal without messages: 64-bit compiler
        /// availability, two excluded project kinds, a supported kind, then a C# source or a C++
        /// source whose compiler check passes and that is not a header.
        /// </summary>
        private bool StandAloneProjectItemCanBeVerified(ProjectItem item)
        {
            if (!CanCheckProjectSilent(item.ContainingProject))
                return false;

            // The two kinds compared here are the ones ProcessCurrentFileInternal reports to the
            // user as a file outside the solution.
            if (item.ContainingProject.Kind.Equals ("{66A2671D-8FB5-11D2-AA7E-00C04F688DDE}") ||
               item.ContainingProject.Kind.Equals ("{66A26720-8FB5-11D2-AA7E-00C04F688DDE}")) {
                return false;
            }

            if (!IsProjectKindSupported (item.ContainingProject.Kind)) {
                return false;
            }

            // A C# source passes directly; a C++ item must first pass IsCompilerRight, and a
            // header is refused even then.
            if (VCsProjectEngine.IsCsSourceFile(item) ||
                ObmeRix.Package.CppProjectEngineInstance.IsCompilerRight(item))
            {
                if (ObmeRix.Package.CppProjectEngineInstance.IsCPPHeader(item))
                    return false;

                if (ObmeRix.Package.CppProjectEngineInstance.IsCPPSource(item) || VCsProjectEngine.IsCsSourceFile(item))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Analyses the active document, or the first selected item when no document is active,
        /// after checking the project kind and file type and showing a message for each reason it
        /// refuses.
        /// </summary>
        private void ProcessCurrentFileInternal()
        {
            ProcessingEngine.Instance.CurrentLogIsIncremental = false;
            ObmeRix.InteractiveMode = SystemInformation.UserInteractive;
            bool InteractiveMode = ObmeRix.InteractiveMode;
            // GetCurrentFile runs before the try block, so an exception it throws is not handled
            // by the catches below.
            ProjectItem Item = GetCurrentFile();

            if (Item == null)
            {
                Utility.WarningMessage(Resources.CPPNotFound);
                return;
            }

            // Works with CSharp and C++ projects.
            try
            {
				if (ObmeRix.EVBENORErrorList_pane != null)
				{
					ObmeRix.EVBENORErrorList_pane.control.ClearErrorList();
				}

                using (new ProcessingStarted())
                {
                    ExecuteDTECommand ("ObmeRix.ShowObmeRixOutputWindow");

                    if (ProcessingEngine.Instance.NeedUpdate (false)) {
                        return;
                    }

                    if (Utility.LicenseExpired())
                        return;

                    if (IntelCPPProjectsPresentInSolution())
                    {
                        Utility.InformationMessage(Resources.IntelProjectsPresent);
                        return;
                    }

                    PatternsForActiveConfigurations.Clear();

                    // Cancel means the install-compiler message has already been shown, so the run
                    // just ends.
                    DialogResult check = CanCheckCppProject(Item.ContainingProject);
                    if (check == DialogResult.Cancel)
                        return;

                    // These two project kinds are reported as a file that is not part of the
                    // solution.
                    if (Item.ContainingProject.Kind.Equals("{66A2671D-8FB5-11D2-AA7E-00C04F688DDE}") ||
                       Item.ContainingProject.Kind.Equals("{66A26720-8FB5-11D2-AA7E-00C04F688DDE}"))
                    {
                        Utility.InformationMessage(Resources.CurrentFileIsNotInSolution);
                        return;
                    }

                    if (!IsProjectKindSupported(Item.ContainingProject.Kind))
                    {
                        Utility.InformationMessage(Resources.CurrentFileInNotVisualCPP);
                        return;
                    }

                    // Headers get a dedicated warning; a file that fails IsCompilerRight and is
                    // not C# falls through without any message.
                    if (VCsProjectEngine.IsCsSourceFile(Item) ||
                        ObmeRix.Package.CppProjectEngineInstance.IsCompilerRight(Item))
                    {
                        if (ObmeRix.Package.CppProjectEngineInstance.IsCPPHeader(Item))
                        {
                            Utility.WarningMessage(Resources.CannotProcessHeaderFile);
                        }
                        else if (ObmeRix.Package.CppProjectEngineInstance.IsCPPSource(Item) || VCsProjectEngine.IsCsSourceFile(Item))
                        {
                            // check can only be Yes here, since Cancel returned above and
                            // CanCheckCppProject produces nothing else.
                            if (check == DialogResult.Yes)
                            {
                                PreprocessorEnum preprocessor = GetCurrentPreprocessor();
                                bool RunObmeRixAnalysisAfterClang = false;
                                if (preprocessor == PreprocessorEnum.VisualCPPAfterClang)
                                {
                                    RunObmeRixAnalysisAfterClang = true;
                                    preprocessor = PreprocessorEnum.Clang;
                                }

                                SaveAllFiles();
                                var projectItems = CreateSpecificProjectItems(new List<ProjectItem>() { Item }, preprocessor);
                                ProcessingEngine.Instance.ProcessFiles(projectItems, InteractiveMode, false, false, RunObmeRixAnalysisAfterClang);
                            }
                        }
                        else
                        {
                            Utility.WarningMessage(Resources.CheckableFilesNotFoundVisualCpp);
                        }
                    }
                }
            }
            catch (Microsoft.Build.Exceptions.InvalidProjectFileException ipf)
            {
                Utility.LogMessageFromExtension(string.Empty, ipf.Message, string.Empty);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
	            Utility.ErrorMessage(Resources.ComInteropException, BelraVex.ObmeRix.CommonTypes.EnvironmentUtils.GetAppName());
            }
            catch(Exception e)
            {
                // Other failures are reported with the item's solution, project, file, platform
                // and configuration.
                ProcessProjectItemError(e, Item);
            }
        }

        #region Methods
        /// <summary>
        /// Prefers the active document's project item, which can be null for files outside any
        /// project; without an active document it takes the first selected item.
        /// </summary>
        public ProjectItem GetCurrentFile()
        {
            Document document = ObmeRix.DTE.ActiveDocument;
            if (document != null)
            {
                return document.ProjectItem;
            }

            // SelectedItems is 1-based, so Item(1) is the first selected entry.
            SelectedItems selectedItems = ObmeRix.DTE.SelectedItems;

            if (selectedItems.Count == 0)
            {
                return null;
            }

            SelectedItem selectedItem = selectedItems.Item(1);
            if (selectedItem == null)
            {
                return null;
            }

            return selectedItem.ProjectItem;
        }

        /// <summary>
        /// Turns the boxed item id that the hierarchy returns in any integer type into a uint; null
        /// or any other type gives VSITEMID_NIL, which ends the sibling loops. A negative int
        /// wraps: -1 becomes 0xFFFFFFFF, which equals VSITEMID_NIL, and -2 becomes 0xFFFFFFFE,
        /// which equals VSITEMID_ROOT.
        /// </summary>
        public uint GetItemId(object pvar) {
            if (pvar == null) {
				return VSConstants.VSITEMID_NIL;
			} else if (pvar is int) {
				return (uint)(int)pvar;
			} else if (pvar is uint) {
				return (uint)pvar;
			} else if (pvar is short) {
				return (uint)(short)pvar;
			} else if (pvar is ushort) {
				return (ushort)pvar;
			} else if (pvar is long) {
				return (uint)(long)pvar;
			} else {
				return (uint)VSConstants.VSITEMID_NIL;
			}
        }

        /// <summary>
        /// Finds the precompiled header built from HeaderOutputName in a project by asking the C++
        /// engine which source generates it, and returns the first path that exists on disk, or
        /// String.Empty.
        /// </summary>
        public string GetPrecompiledHeaderPath (string HeaderOutputName, Project proj) {
            IVsHierarchy hierarchy = ToHierarchy (proj);
            List<ProjectItem> items = new List<ProjectItem> ();

            // Enumeration goes through EnumHierarchyItemsFlatInternal, so its per-project checks,
            // including CanCheckCppProject and its message, run here as well.
            EnumHierarchyItemsFlat (VSConstants.VSITEMID_ROOT, hierarchy, 0, false, items, false, HierarchyFileType.CppSource);

            foreach (ProjectItem pi in items) {
                string FullOutputPath;
                if (ObmeRix.Package.CppProjectEngineInstance.IsSourceFileForPrecompiledHeaderGeneration(pi, HeaderOutputName, out FullOutputPath)) {
                    // The output path is resolved against the source file's directory; for
                    // example, source C:\p\stdafx.cpp with output "Debug\p.pch" gives
                    // C:\p\Debug\p.pch, while a rooted output path is returned by Path.Combine
                    // unchanged.
                    string absPath = Path.Combine (Path.GetDirectoryName (GetSourceFilename (pi)), FullOutputPath);
                    if (File.Exists (absPath)) {
                        return absPath;
                    }
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// Asks the solution for loaded projects that match one fixed project-type GUID and returns
        /// true as soon as one non-null hierarchy is fetched. A missing solution service, a failed
        /// enumeration or no match gives false.
        /// </summary>
        public bool IntelCPPProjectsPresentInSolution()
        {
            IVsSolution solution = ObmeRix._IVsSolution;
            if (solution != null)
            {
                Guid guidProjectType = Guid.Empty;
                IEnumHierarchies hierarchies;
                Guid sharpProject = new Guid("EAF909A5-FA59-4C3D-9431-0FCC20D5BCF9");
                // EPF_MATCHTYPE limits the enumeration to projects of the GUID passed by ref;
                // EPF_LOADEDINSOLUTION skips unloaded ones.
                int hr = solution.GetProjectEnum((uint)(__VSENUMPROJFLAGS.EPF_LOADEDINSOLUTION | __VSENUMPROJFLAGS.EPF_MATCHTYPE), ref sharpProject, out hierarchies);
                if (hr == VSConstants.S_OK && hierarchies != null)
                {
                    uint celtFetched;
                    IVsHierarchy[] hierarchy = new IVsHierarchy[1];
                    while (hierarchies.Next(1, hierarchy, out celtFetched) == VSConstants.S_OK && celtFetched == 1)
                    {
                        if (hierarchy[0] != null)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// Each call starts with its own skip flag, so an early stop in one project cannot carry
        /// over into the next enumeration.
        /// </summary>
        public void EnumHierarchyItemsFlat(uint itemid, IVsHierarchy hierarchy, int recursionLevel, bool visibleNodesOnly, List<ProjectItem> files, bool showProgressDialog, HierarchyFileType itemTypeToSearchFor) {
	        bool skipProjectLevel = false;
	        EnumHierarchyItemsFlatInternal (itemid, hierarchy, recursionLevel, visibleNodesOnly, files, showProgressDialog, itemTypeToSearchFor, ref skipProjectLevel);
        }

        /// <summary>
        /// Depth-first walk of one hierarchy from itemid that adds matching project items to files,
        /// without duplicates. A Project node passes through the platform, build-exclusion and
        /// optional custom-build-step checks before its children are visited. With CsProject, the
        /// first C# source found sets skipToProjectLevel, and every frame returns until the frame
        /// of the project node, which clears the flag.
        /// </summary>
        private void EnumHierarchyItemsFlatInternal(uint itemid, IVsHierarchy hierarchy, int recursionLevel, bool visibleNodesOnly, List<ProjectItem> files, bool showProgressDialog, HierarchyFileType itemTypeToSearchFor, ref bool skipToProjectLevel)
        {
            using(new TraceGuard(MethodBase.GetCurrentMethod().Name, TraceEventType.Information))
            {
                if (hierarchy == null)
                    return;

                int iResult;
                object pvar;

                // The automation object of the node is read without checking the HRESULT; it may
                // be a ProjectItem, a Project or anything else, and only the first two are acted
                // on.
                iResult = hierarchy.GetProperty(itemid, (int) __VSHPROPID.VSHPROPID_ExtObject, out pvar);
                bool IsFile = false;
                bool IsProject = false;
                var prjItem = pvar as ProjectItem;
                if (prjItem != null) {
					// A ProjectItem that does not match the requested type is not a file here, so
					// its children are still searched below.
					switch(itemTypeToSearchFor)
					{
						case HierarchyFileType.CppSource:
							if (ObmeRix.Package.CppProjectEngineInstance.IsCPPSource(prjItem)) {
								IsFile = true;
								if (!files.Contains(prjItem))
									files.Add(prjItem);
							}
							break;
						case HierarchyFileType.CppHeader:
							if (ObmeRix.Package.CppProjectEngineInstance.IsCPPHeader(prjItem)) {
								IsFile = true;
								if (!files.Contains(prjItem))
									files.Add(prjItem);
							}
							break;
						case HierarchyFileType.CsSource:
							if (VCsProjectEngine.IsCsSourceFile (prjItem)) {
								IsFile = true;
								if (!files.Contains (prjItem))
									files.Add (prjItem);
							}
							break;
						case HierarchyFileType.CsProject:
							if (VCsProjectEngine.IsCsSourceFile (prjItem) && VCsProjectEngine.IsCsProject(prjItem.ContainingProject)) {
								IsFile = true;
								if (!files.Contains (prjItem))
									files.Add (prjItem);
								// The flag makes every enclosing frame return at once, so only one
								// C# source per project is collected.
								skipToProjectLevel = true;
								return;
							}
							break;
						default:
							// AllSupportedTypes and any other value reach this branch and throw as
							// soon as a project item is seen.
							throw new ObmeRixException("Incorrect hierarchy item type.");
					}
				}
				
				if (!IsFile)
				{
					Project _project = pvar as Project;
					if (_project != null) {
						// One progress step is made per project node, labelled with the project's
						// full path.
						if (showProgressDialog) {
							ProcessingEngine.Instance.PerformProjectProgressDialogStep(1, _project.FullName);
						}

						// A Cancel result ends the walk of this project without visiting its
						// children, and so does a project excluded from the active build.
						DialogResult check = ObmeRix.AppInstance.CanCheckCppProject(_project);
						if (check == DialogResult.Yes) {
							if (ObmeRix.AppInstance.ProjectExcludedFromBuild(_project)) {
								return;
							}

							IsProject = true;

							if (showProgressDialog) {
								// The custom build step runs only when a progress dialog is shown;
								// if it fails, the project's files are not collected.
								if (!ExecuteCustomBuildStep(_project)) {
									return;
								}
							}
						} else {
							// A No result would mark the node as a project without the exclusion
							// and build-step checks; any other result returns.
							if (check == DialogResult.No) {
								IsProject = true;
							} else {
								return;
							}
						}
					}
				}
				
                recursionLevel++;

                // The first child is read from either the visible or the full tree, according to
                // visibleNodesOnly.
                iResult = hierarchy.GetProperty(itemid, visibleNodesOnly ? (int)__VSHPROPID.VSHPROPID_FirstVisibleChild : (int)__VSHPROPID.VSHPROPID_FirstChild, out pvar);

                // A failing HRESULT throws here; a success code other than S_OK passes this check
                // but skips the children below.
                ErrorHandler.ThrowOnFailure(iResult);

                if (iResult == VSConstants.S_OK) {
                    try {
                        // Get the next item id.
                        uint itemidNext = ObmeRix.AppInstance.GetItemId(pvar);
                        // GetItemId returns VSITEMID_NIL after the last sibling, which ends this
                        // loop.
                        while (itemidNext != VSConstants.VSITEMID_NIL) {
                            EnumHierarchyItemsFlatInternal(itemidNext, hierarchy, recursionLevel, visibleNodesOnly, files, showProgressDialog, itemTypeToSearchFor, ref skipToProjectLevel);

                            // When the flag is set, only the frame that belongs to a project node
                            // clears it; every frame returns, so no further siblings are visited.
                            if (skipToProjectLevel) {
								if (IsProject) {
									skipToProjectLevel = false;
								}
                                return;
                            }

							// A failing HRESULT for the next sibling throws; a success code other
							// than S_OK ends the loop through break.
							iResult = hierarchy.GetProperty(itemidNext, visibleNodesOnly ? (int)__VSHPROPID.VSHPROPID_NextVisibleSibling : (int)__VSHPROPID.VSHPROPID_NextSibling, out pvar);
							if (iResult == VSConstants.S_OK) {
								// Get a sibling of the current item and repeat the process.
								itemidNext = ObmeRix.AppInstance.GetItemId(pvar);
							} else {
								ErrorHandler.ThrowOnFailure(iResult);
								break;
							}
                        }
                    } catch(Microsoft.Build.Exceptions.InvalidProjectFileException ipf) {
					    // An invalid project file met while walking the children is logged, and
					    // the remaining siblings at this level are skipped.
					    Utility.LogMessageFromExtension(String.Empty, ipf.Message, String.Empty);
				    }
			    }
			}
		}
        
        /// <summary>
        /// Collects one project's files of the given type, with a one-step progress dialog when
        /// requested; isIncremental is passed only to that dialog.
        /// </summary>
        public void GetFilesFromProject(Project project, HierarchyFileType type, bool showProgressDialog, List<ProjectItem> files, bool isIncremental = false)
        {
            if (showProgressDialog) {
                ProcessingEngine.Instance.CreateThreadAndProjectProgressDialog(isIncremental);
                ProcessingEngine.Instance.SetProjectProgressDialogCount(1);
            }

            IVsHierarchy items = ToHierarchy(project);
            // Clearing the cache makes configuration patterns be read again for this project.
            PatternsForActiveConfigurations.Clear();
            EnumHierarchyItemsFlat (VSConstants.VSITEMID_ROOT, items, 0, false, files, showProgressDialog, type);
            TraceGuard.TraceMessage("#D118DD8#-1 EnumHierarchyItemsFlat: Total files " + files.Count.ToString(), TraceEventType.Information);

            if (showProgressDialog) {
                ProcessingEngine.Instance.FinishProjectProgressDialog();
            }
        }

        /// <summary>
        /// Runs a C++ project's custom build step before analysis when the setting asks for it.
        /// Only a step whose command is cmd.exe, compared case-insensitively, with non-empty
        /// arguments is run, in the project directory. Every other case returns true, so the
        /// project is analysed.
        /// </summary>
        private bool ExecuteCustomBuildStep(Project project) {
            if (SettingsManager.Instance.Settings.PerformPreBuildStep && ObmeRix.Package.CppProjectEngineInstance.IsCppProject (project)) {
                string commandLineArgs, commandLineCmd;
                ObmeRix.Package.CppProjectEngineInstance.GetCustomBuildStepArgs (project, out commandLineArgs, out commandLineCmd);

                if (String.IsNullOrEmpty (commandLineCmd) || !commandLineCmd.Equals ("cmd.exe", StringComparison.InvariantCultureIgnoreCase) || String.IsNullOrEmpty (commandLineArgs)) {
                    return true;
                }

                int returnCode = Utility.ExecuteCustomBuildStep (commandLineArgs, Path.GetDirectoryName (project.FullName));

                // A non-zero exit code is logged against the project and returns false, so
                // EnumHierarchyItemsFlatInternal skips its files; for example, exit code 1 puts 1
                // into the CustomBuildStepFail message.
                if (returnCode != 0) {
                    Utility.LogMessageFromExtensionInBackground (string.Empty, String.Format (Resources.CustomBuildStepFail, returnCode), project.Name);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Collects analysable items from every loaded project in the solution. It returns false
        /// when a project fails with a non-COM exception or the user closes the progress dialog,
        /// and true otherwise, including when no solution service is available.
        /// </summary>
        public bool GetFilesForAnalysisForSolution(List<ProjectItem> files, bool ShowProgressDialog, HierarchyFileType itemType = HierarchyFileType.AllSupportedTypes)
        {
            IVsSolution solution = ObmeRix._IVsSolution;

            if (solution != null)
            {
                Guid guidProjectType = Guid.Empty;
                IEnumHierarchies hierarchies;

                // Each project-type GUID is paired with the search mode used for its projects: C++
                // projects yield all their sources, C# projects their first source only.
                var pairs = new List<Tuple<Guid, HierarchyFileType>>();
                pairs.Add(new Tuple<Guid, HierarchyFileType>(new Guid("8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942"), HierarchyFileType.CppSource));
                pairs.Add(new Tuple<Guid, HierarchyFileType>(new Guid("FAE04EC0-301F-11D3-BF4B-00C04F79EFBC"), HierarchyFileType.CsProject));

                guidProjectType = new Guid();

                foreach (var pair in pairs)
                {
                    var guid = pair.Item1;
                    var hierarchyItemType = pair.Item2;
                    // A filter that matches neither pair, such as CppHeader or CsSource, collects
                    // nothing and the method still returns true.
                    if (itemType != HierarchyFileType.AllSupportedTypes && itemType != hierarchyItemType)
                    {
                        continue;
                    }

                    guidProjectType = guid;

                    // A failing HRESULT throws here, out of this method, before the enumeration
                    // starts.
                    int hr = solution.GetProjectEnum((uint)(__VSENUMPROJFLAGS.EPF_LOADEDINSOLUTION | __VSENUMPROJFLAGS.EPF_MATCHTYPE), ref guidProjectType, out hierarchies);
                    ErrorHandler.ThrowOnFailure (hr);
                    if (hr == VSConstants.S_OK && hierarchies != null)
                    {
                        uint celtFetched;
                        IVsHierarchy[] hierarchy = new IVsHierarchy[1];

                        // The cache is cleared once per project type before its projects are
                        // walked.
                        PatternsForActiveConfigurations.Clear();

                        while (hierarchies.Next(1, hierarchy, out celtFetched) == VSConstants.S_OK && celtFetched == 1)
                        {
                            try {
                                EnumHierarchyItemsFlat (VSConstants.VSITEMID_ROOT, hierarchy[0], 0, false, files, ShowProgressDialog, hierarchyItemType);
                                TraceGuard.TraceMessage("#D118DD8#-1 EnumHierarchyItemsFlat: Total files " + files.Count.ToString(), TraceEventType.Information);
                            } catch(System.Runtime.InteropServices.COMException com) {
                                // COM errors are traced and rethrown to the caller, except during
                                // shutdown, when they are swallowed and enumeration goes on with
                                // the next project.
                                TraceGuard.TraceMessage("COM interop exception was rethrown", TraceEventType.Information);
                                TraceGuard.TraceMessage(com.ToString(), TraceEventType.Verbose);
                                if (!VisualStudioWantShutdown()) {
                                    throw;
                                }
                            } catch(Exception exception) {
                                if (!VisualStudioWantShutdown()) {
                                    Utility.ProcessInternalError(exception, GetSolution());
                                }
                                // Any other error is reported, unless the IDE is shutting down,
                                // and ends the whole collection with false.
                                return false;
						    }

                            // The progress dialog is checked after each project, so a close
                            // request takes effect between projects.
                            if (ShowProgressDialog && ProcessingEngine.Instance.PrjDlg != null && ProcessingEngine.Instance.ProjectProgressDialogWantToClose())
						    {
							    return false;
						    }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true when the project is not built in the active solution configuration. The
        /// miscellaneous-files project and any project without a solution context also count as
        /// excluded; the latter is logged as a build configuration issue.
        /// </summary>
        public Boolean ProjectExcludedFromBuild(Project project)
        {
            // The miscellaneous-files container is matched by its UniqueName, ignoring case, and
            // is never analysed.
            if (project.UniqueName.Equals("<MiscFiles>", StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            var c = (ObmeRix.DTE.Solution as Solution2).SolutionBuild;
            SolutionContexts conf = (c as SolutionBuild2).ActiveConfiguration.SolutionContexts;
            try
            {
                // The solution context is looked up by the project's UniqueName; a missing entry
                // throws and is handled below.
                return !conf.Item(project.UniqueName).ShouldBuild;
            }
            catch (System.Exception)
            {
                Utility.LogMessageFromExtension(String.Empty, Resources.BuildConfigurationIssue, project.Name);
                return true;

            }
        }

        /// <summary>
        /// Call this before reading any project property; Kind is compared ordinally, ignoring
        /// case.
        /// </summary>
        public static Boolean ProjectUnloaded(Project project)
        {
            if (string.Compare("{67294A52-A4F0-11D2-AA88-00C04F688DDE}", project.Kind, StringComparison.OrdinalIgnoreCase) == 0) {
                // This kind of project is unloaded; we cannot call any properties of this project.
                return true;
            }

            return false;
        }

        public string GetConfigurationPattern(Project project)
        {
            return GetConfigurationPattern(project, false);
        }

        /// <summary>
        /// Returns "ConfigurationName|PlatformName" for the project's active configuration, for
        /// example "Release|Win32", and caches it by UniqueName. An ArgumentException is logged and
        /// gives String.Empty. Any other failure waits 1000 ms and retries once; a second failure
        /// throws InvalidConfigurationException.
        /// </summary>
        public string GetConfigurationPattern(Project project, bool lastChance)
        {
            try
            {
                using (new TraceGuard(MethodBase.GetCurrentMethod().Name, project.Name, TraceEventType.Verbose))
                {
                    // A cached pattern is returned until one of the collection paths clears the
                    // cache, even if the active configuration has changed meanwhile.
                    if (PatternsForActiveConfigurations.ContainsKey(project.UniqueName))
                    {
                        return (string)PatternsForActiveConfigurations[project.UniqueName];
                    }

                    var activeConfiguration = project.ConfigurationManager.ActiveConfiguration;

                    var platform = activeConfiguration.PlatformName;
                    // The configuration name comes first, then a "|" and the platform name.
                    var pattern = activeConfiguration.ConfigurationName + "|" + platform;
                    PatternsForActiveConfigurations.Add(project.UniqueName, pattern);
                    
                    TraceGuard.TraceMessage("Leaving GetConfigurationPattern with pattern: " + pattern, TraceEventType.Verbose);
                    
                    return pattern;
                }
            }
			catch (System.ArgumentException) {
				// The project name falls back to "current" when Name is null.
				string projectName = "current";
				if (project.Name != null) {
					projectName = project.Name;
				}
				LogInvalidConfigurationException(projectName);
                return String.Empty;
			}
            catch (System.Exception)
            {
                // something's wrong with the project, but there's no way we can do
                // anything useful with it
            }

            // On the retry, a null project, which fails inside the try as well, ends in the
            // String.Empty variant of the exception.
            if (lastChance) {
                if (project != null)
                {
                    throw new InvalidConfigurationException(project.Name);
                }
                else
                {
                    throw new InvalidConfigurationException(String.Empty);
                }
            }

            Thread.Sleep(1000);

            return GetConfigurationPattern(project, true);
        }

        /// <summary>
        /// Any non-zero ObmeRix.WantShutdown counts as a shutdown request; the catch blocks use
        /// this to stay quiet while the IDE closes.
        /// </summary>
        public Boolean VisualStudioWantShutdown()
        {
			return ObmeRix.WantShutdown != 0;
        }

        /// <summary>
        /// Counts distinct file names, ignoring directories, but stops at the first repeat and
        /// returns the count seen so far: a\x.cpp, b\y.cpp, c\x.cpp gives 2, since the scan ends at
        /// the second x.cpp.
        /// </summary>
        private int GetUniqueNamesCount(List<string> list)
        {
            Hashtable hashList = new Hashtable();

            foreach (string s in list)
            {
                FileInfo fi = new FileInfo(s);
                string fileName = fi.Name;
                if (hashList.ContainsKey(fileName))
                    return hashList.Count;
                hashList.Add(fileName, fileName);
            }
            return hashList.Count;
        }
        #endregion

        #region Private Methods
        public static string GetSourceFilename(ProjectItem projectItem)
        {
            // FileNames uses a 1-based index, so 1 asks for the item's first file path.
            string name = projectItem.get_FileNames(1);

            if (!String.IsNullOrEmpty(name))
            {
                try
                {
                    // The FileInfo is built only to check that the path is well formed; its
                    // constructor throws for malformed paths, and such a path gives String.Empty.
                    FileInfo fi = new FileInfo(name);
                    return name;
                }
                catch (System.Exception)
                {

                }
            }
            return String.Empty;
        }

        private void ComExceptionTester()
        {
            DTE2 dte = (DTE2)Activator.CreateInstance(Type.GetTypeFromProgID("VisualStudio.DTE.10.0", true), true);
            dte.MainWindow.Activate();
            Solution2 sln = (Solution2)dte.Solution;

            MessageBox.Show("Solution count: " + sln.Count);

            while (true)
            {
                int i = 0;

                if (sln.IsOpen)
                    i--;

                i++;
            }
        }

        /// <summary>
        /// Returns the directory that holds the project file, or String.Empty when the item has no
        /// containing project or that project has no path.
        /// </summary>
        public String GetVCProjectDir(ProjectItem projectItem)
        {
            if (projectItem.ContainingProject == null
                || projectItem.ContainingProject.FullName == null)
            {
                return String.Empty;
            }

            FileInfo fsiProject = new FileInfo(projectItem.ContainingProject.FullName);
            return fsiProject.Directory.FullName;
        }

        public String GetVCProjectPath(ProjectItem projectItem)
        {
            if (projectItem.ContainingProject == null
                || projectItem.ContainingProject.FullName == null)
            {
                return String.Empty;
            }

            return projectItem.ContainingProject.FullName;
        }

        /// <summary>
        /// Returns the active platform name, or String.Empty when any link on the way to it is
        /// null; exceptions thrown by the automation calls are not caught here.
        /// </summary>
        public string GetPlatformName(ProjectItem projectitem) {
            var containingProject = projectitem.ContainingProject;
            if (containingProject == null) {
                return String.Empty;
            }
            var configManager = containingProject.ConfigurationManager;
            if (configManager == null) {
                return String.Empty;
            }
            if (configManager.ActiveConfiguration == null) {
                return String.Empty;
            }
            if (configManager.ActiveConfiguration.PlatformName == null) {
                return String.Empty;
            }
            return configManager.ActiveConfiguration.PlatformName;
        }

        /// <summary>
        /// Wraps GetPlatformName so that any exception becomes String.Empty, which lets error
        /// reporting continue.
        /// </summary>
        private String GetPlatform(ProjectItem projectItem)
        {
            try
            {
                return GetPlatformName (projectItem);
            }
            catch (System.Exception)
            {
                return String.Empty;

            }
        }

        /// <summary>
        /// An ArgumentException, which GetConfigurationPattern also treats as an invalid
        /// configuration, is logged; every failure gives String.Empty.
        /// </summary>
        private String GetConfiguration(ProjectItem projectItem)
        {
            try
            {
                return projectItem.ContainingProject.ConfigurationManager.ActiveConfiguration.ConfigurationName;
            }			
			catch (System.ArgumentException) {
				LogInvalidConfigurationException(projectItem.Name);
                return String.Empty;
			}
            catch (System.Exception)
            {
                return String.Empty;
            }
        }

        private String GetFile(ProjectItem projectItem)
        {
	        string fileName = string.Empty;
	        
            if (projectItem != null)
            {
                fileName = projectItem.Name;
            }

            return fileName;
        }

        /// <summary>
        /// Null-safe, like GetFile, so ProcessProjectItemError can report an item that is null or
        /// has no project.
        /// </summary>
        private String GetProject(ProjectItem projectItem)
        {
	        string projectName = string.Empty;

			if (projectItem == null)
            {
                return String.Empty;
            }

            if (projectItem.ContainingProject == null)
            {
                return String.Empty;
            }

            return projectItem.ContainingProject.Name;
        }

        /// <summary>
        /// Checks DTE for null too, so it can be called from the catch blocks while the IDE shuts
        /// down; the result is the solution file path or String.Empty.
        /// </summary>
        public String GetSolution()
        {
	        string solutionName = string.Empty;
			Solution2 currentSolution = null;
            if (ObmeRix.DTE != null) {
                currentSolution = ObmeRix.DTE.Solution as Solution2;
            }
			if (currentSolution != null)
            {
	            solutionName = currentSolution.FileName;
            }

            return solutionName;
        }

		/// <summary>
		/// Logged with the fixed message code V005 and the project name, both in the message and as
		/// the project column.
		/// </summary>
		private void LogInvalidConfigurationException(string ProjectName) {
            Utility.LogMessageFromExtension("V005", String.Format(Resources.InvalidConfigurationException, ProjectName), ProjectName);
        }

        public String GetProjectName(ProjectItem projectItem)
        {
            Project project = projectItem.ContainingProject;
            String projectName = string.Empty;
            if (project != null)
            {
                projectName = project.Name;
            }
            return projectName;
        }

        /// <summary>
        /// Returns the Build output pane, or null if it does not exist.
        /// </summary>
        public OutputWindowPane GetOutputWindowPane()
        {
            OutputWindowPane buildPane = null;

            System.Guid BuildGuid;
            BuildGuid = new Guid();
            BuildGuid = Microsoft.VisualStudio.VSConstants.OutputWindowPaneGuid.BuildOutputPane_guid;

            foreach (OutputWindowPane pane in ObmeRix.DTE.ToolWindows.OutputWindow.OutputWindowPanes)
            {
                // Guid.ToString() gives the form without braces, so braces are added before the
                // case-insensitive compare with the pane's GUID string.
                if (pane.Guid.Equals("{" + BuildGuid.ToString() + "}", StringComparison.InvariantCultureIgnoreCase))
                {
                    buildPane = pane;
                    break;
                }
            }

            return buildPane;
        }
        #endregion

        #region public methods
        public String GetSolutionDirectory()
        {
            // The user's Documents folder is used when no solution file is loaded, that is when
            // Solution.FullName is empty.
            String strDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            String strSolution = ObmeRix.DTE.Solution.FullName;
            if (strSolution.Length > 0)
            {
                strDirectory = Path.GetDirectoryName(strSolution);
            }

            return strDirectory;
        }

        /// <summary>
        /// Opens path through its project and moves the caret to the given zero-based line and
        /// column; callers pass ei.LineNumber - 1 to turn the 1-based error line into that form. It
        /// returns false when a shell service, the open or a text buffer cannot be obtained.
        /// </summary>
        public bool OpenDocumentAndNavigateTo(String path, int line, int column)
        {
            Microsoft.VisualStudio.Shell.Interop.IVsUIShellOpenDocument openDoc =
                    Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(Microsoft.VisualStudio.Shell.Interop.IVsUIShellOpenDocument)) as
                    Microsoft.VisualStudio.Shell.Interop.IVsUIShellOpenDocument;
            if (openDoc == null)
                return false;

            Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame frame;
            Microsoft.VisualStudio.OLE.Interop.IServiceProvider serviceProvider;
            Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy uiHierarchy;
            uint itemID;
            Guid logicalView = VSConstants.LOGVIEWID_Code;

            // Opening fails when the document cannot be opened through a project or when no window
            // frame comes back.
            if (ErrorHandler.Failed(openDoc.OpenDocumentViaProject(path, ref logicalView, out serviceProvider, out uiHierarchy, out itemID, out frame)) || frame == null)
                return false;

            object docData;
            frame.GetProperty((int)Microsoft.VisualStudio.Shell.Interop.__VSFPROPID.VSFPROPID_DocData, out docData);

            // Get the VsTextBuffer
            Microsoft.VisualStudio.TextManager.Interop.VsTextBuffer buffer = docData as Microsoft.VisualStudio.TextManager.Interop.VsTextBuffer;
            // Some documents return an object that provides the buffer rather than the buffer
            // itself, so the provider is asked for its text lines.
            if (buffer == null)
            {
                IVsTextBufferProvider bufferProvider = docData as IVsTextBufferProvider;
                if (bufferProvider != null)
                {
                    Microsoft.VisualStudio.TextManager.Interop.IVsTextLines lines;
                    ErrorHandler.ThrowOnFailure(bufferProvider.GetTextBuffer(out lines));
                    buffer = lines as Microsoft.VisualStudio.TextManager.Interop.VsTextBuffer;
                    if (buffer == null)
                        return false;
                }
            }

            // Finally, perform the navigation.
            Microsoft.VisualStudio.TextManager.Interop.IVsTextManager mgr =
                Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(Microsoft.VisualStudio.TextManager.Interop.VsTextManagerClass))
                as Microsoft.VisualStudio.TextManager.Interop.IVsTextManager;
            if (mgr == null)
                return false;

            // The start and end positions are the same, so the caret is placed without selecting
            // any text.
            mgr.NavigateToLineAndColumn(buffer, ref logicalView, line, column, line, column);

            return true;
        }

        /// <summary>
        /// Finds an open document by comparing lowercased full paths, so "C:\A\x.cpp" and
        /// "c:\a\X.CPP" match; relative names are resolved against the current directory first. Any
        /// exception shows the COM interop message and gives null.
        /// </summary>
        private Document FileAlreadyOpenInIDE (string fileName) {
            try
            {
                string FullName = System.IO.Path.GetFullPath(fileName);
                FullName = FullName.ToLower();

                Documents docs = ObmeRix.DTE.Documents;

                // Documents is 1-based, so the loop runs from 1 to Count inclusive.
                for(int i = 1; i <= docs.Count; i++)
                {
                    Document doc = docs.Item(i);

                    string FullNameEnv = System.IO.Path.GetFullPath(doc.FullName);
                    FullNameEnv = FullNameEnv.ToLower();

                    if (FullName == FullNameEnv)
                    {
                        return doc;
                    }
                }

                return null;
            } catch (System.Exception)
            {
                Utility.InformationMessage(Resources.ComInteropException);
                return null;
            }
        }

        /// <summary>
        /// Rewrites the line under the caret, not ei.LineNumber, so the caller must first place the
        /// caret on the error line, as ProcessMarkErrorInfo does through OpenDocumentAndNavigateTo
        /// and SearchForLine.
        /// </summary>
        private bool InsertFalseAlarmWithIDE(Document doc, ErrorInfo ei, ProcessLineCommand cmd)
        {
            EditPoint point = null;
            TextDocument _doc = (TextDocument)doc.Object("TextDocument");
            point = _doc.StartPoint.CreateEditPoint();
            int currentLine = _doc.Selection.CurrentLine;
            point.LineDown(currentLine - 1);
            EditPoint endpoint = _doc.StartPoint.CreateEditPoint();
            endpoint.LineDown(currentLine - 1);
            endpoint.CharRight(endpoint.LineLength);
            string oldcomment = point.GetText(point.LineLength);
            string newcomment = DynamicErrorListControl.Instance.ProcessLineForFalseAlarmMark(oldcomment, ei, cmd);
            try
            {
                // The whole line is replaced with vsEPReplaceTextKeepMarkers, so editor markers on
                // the line are kept; a COM failure gives false.
                point.ReplaceText(endpoint, newcomment, (int)vsEPReplaceTextOptions.vsEPReplaceTextKeepMarkers);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                return false;
            }

            return true;
        }

        private string InsertTODOTaskWithIDE(Document doc, ErrorInfo ei)
        {
            EditPoint point = null;
            TextDocument _doc = (TextDocument)doc.Object("TextDocument");
            point = _doc.StartPoint.CreateEditPoint();
            int currentLine = _doc.Selection.CurrentLine;
            point.LineDown(currentLine - 1);
            EditPoint endpoint = _doc.StartPoint.CreateEditPoint();
            endpoint.LineDown(currentLine - 1);
            endpoint.CharRight(endpoint.LineLength);
            string oldcomment = point.GetText(point.LineLength);

            string aLink = String.Format(" http://www.analyzer-docs.example/en/{0} ", ei.ErrorCode);
            string newcomment = oldcomment + " //TODO: " + ei.ErrorCode + aLink + ei.Message;
            try
            {
                point.Delete(endpoint);
                point.Insert(newcomment);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                return null;
            }

            return newcomment;
        }

        /// <summary>
        /// Marks a line in a file that is not open by rewriting the whole file on disk, and returns
        /// false only when the user keeps a read-only file read-only. Lines are read and written
        /// with Encoding.Default and written back with WriteLine, so every line ends with
        /// Environment.NewLine, the last one included.
        /// </summary>
        private bool EditFileWithoutIDE(ErrorInfo ei, ProcessLineCommand cmd)
        {
            string file = ei.FileName;
            try
            {
                FileInfo finfo = new FileInfo(file);

                // The user is asked before the read-only attribute is removed; the XOR clears it
                // only because the check has just found it set.
                if ((finfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    DialogResult dr = Utility.InformationMessageYesNo(String.Format(Resources.ReadonlyFile, file));
                    if (dr == DialogResult.Yes)
                    {
                        // The attribute is removed and not restored after writing.
                        finfo.Attributes ^= FileAttributes.ReadOnly;
                    }
                    else
                    {
                        return false;
                    }
                }

                List<string> strList = new List<string>();

				// All lines are read into memory before any change, so the file can be rewritten
				// in place afterwards.
				using (StreamReader sr = new StreamReader(file, System.Text.Encoding.Default))
				{
					string line;
					while ((line = sr.ReadLine()) != null)
					{
						strList.Add(line);
					}
				}

                // LineNumber is 1-based. A value of 0 or less is not rejected here and fails on
                // the index below, which is then rethrown as a ObmeRixException.
                if (ei.LineNumber > strList.Count)
                {
                    throw new ObmeRixException("Message line number exceeds number of lines in corresponding file");
                }

                strList[ei.LineNumber - 1] = DynamicErrorListControl.Instance.ProcessLineForFalseAlarmMark(strList[ei.LineNumber - 1], ei, cmd);

				// false for the append argument truncates the file and writes it again from the
				// edited list.
				using (StreamWriter sr = new StreamWriter(file, false, System.Text.Encoding.Default))
				{
					foreach(var v in strList)
					{
						sr.WriteLine(v);
					}
				}
            }
            catch (System.Exception e)
            {
                // Every failure, including the line-number check above, is rethrown as
                // ObmeRixException with the file name appended.
                throw new ObmeRixException(e.Message + System.Environment.NewLine + "Filename: " + file);
            }

            return true;
        }

		/// <summary>
		/// Marks or unmarks an error as a false alarm in the open editor and returns true only when
		/// the line was found and edited. It opens and navigates to the line, confirms it with the
		/// three line hashes, edits the caret line, optionally saves, and for Insert evaluates the
		/// comment.
		/// </summary>
		public Boolean ProcessMarkErrorInfo(ErrorInfo ei, ProcessLineCommand cmd)
        {
            if (String.IsNullOrEmpty(ei.ErrorCode))
            {
                return false;
            }

            // Navigation must succeed first, because the edit below works on whatever line the
            // caret is on.
            if (!OpenDocumentAndNavigateTo(ei.FileName, ei.LineNumber - 1, 1))
            {
                return false;
            }

            // SearchForLine checks the current, previous and next line hashes, so an error whose
            // line number has shifted can still be located; if it fails, the user sees the line
            // number that could not be found.
            if (ObmeRix.EVBENORErrorList_pane.control.SearchForLine(ei.CodeCurrent, ei.CodePrev, ei.CodeNext))
            {
                // The document is looked up by path after navigation; if it is not found among the
                // open documents, nothing is edited.
                Document doc = FileAlreadyOpenInIDE(ei.FileName);
                if (doc != null)
                {
                    if (InsertFalseAlarmWithIDE(doc, ei, cmd))
                    {
                        // SaveSelectedFiles runs the IDE's save-selected command, and the setting
                        // decides whether each mark is saved at once.
                        if (SettingsManager.Instance.Settings.SaveAfterEachMarkAsFalseAlarm)
                        {
                            SaveSelectedFiles();
                        }

						// Only insertions are evaluated; removing a mark is not.
						if (cmd == ProcessLineCommand.Insert)
							Utility.EvaluateFAComment (ei);

                        return true;
                    }
                    else
                        return false;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                Utility.InformationMessage(String.Format(Resources.UnableToLocateMessage,
                    ei.LineNumber));
                return false;
            }
		}

        /// <summary>
        /// Inserts a possibly multi-line comment above the line under the caret, indented like that
        /// line, and saves when the setting asks for it. Nothing happens when the error's file is
        /// not open in the IDE.
        /// </summary>
        public void PlaceFACommentInCode(string CommentLine, ErrorInfo ei)
        {
            Document doc = FileAlreadyOpenInIDE(ei.FileName);
            if (doc == null) {
                return;
            }

            EditPoint point = null;
            TextDocument _doc = (TextDocument)doc.Object("TextDocument");
            point = _doc.StartPoint.CreateEditPoint();
            int currentLine = _doc.Selection.CurrentLine;
            point.LineDown(currentLine - 1);
            string oldcomment = point.GetText(point.LineLength);
            string indent = String.Empty;
            int i = 0;
            bool allSymbNotEqSpace = false;

            // The scan collects the leading spaces and tabs of the caret line and stops at the
            // first other character; CR and LF neither stop it nor become part of the indent. For
            // example, "\t  x = 1;" gives the indent "\t  ".
            while (!allSymbNotEqSpace)
            {
                char c = oldcomment[i];

                if (c.Equals('\r') || c.Equals('\n'))
                {
                    allSymbNotEqSpace = false;
                }
                else if (c.Equals(' ') || c.Equals('\t'))
                {
                    indent += c.ToString();
                }
                else
                {
                    allSymbNotEqSpace = true;
                }

                if (i == (oldcomment.Length - 1))
                {
                    break;
                }
                i++;
            }

            // With an indent, each comment line split on '\n' is trimmed and given the indent plus
            // a line break; without one, CommentLine is inserted as given.
            if (!String.IsNullOrEmpty(indent))
            {
                String[] commentLines = CommentLine.Split('\n');
                CommentLine = String.Empty;
                foreach (String s in commentLines)
                {
                    CommentLine += indent + s.Trim() + System.Environment.NewLine;
                }
            }

            // point is at the start of the caret line, so CharLeft(1) moves it to the end of the
            // previous line, and inserting a line break plus the comment there puts the comment on
            // new lines just above the caret line.
            point.CharLeft(1);
            point.Insert(Environment.NewLine + CommentLine.TrimEnd());

            if (SettingsManager.Instance.Settings.SaveAfterEachMarkAsFalseAlarm)
            {
                SaveSelectedFiles();
            }
        }

        /// <summary>
        /// Returns the active text document's selected text, or String.Empty when there is no
        /// active document, no text document or no selection text.
        /// </summary>
        public string GetCurrentSelection()
        {
            if (ObmeRix.DTE.ActiveDocument == null) {
                return String.Empty;
            }
            EnvDTE.TextDocument selection = (EnvDTE.TextDocument)ObmeRix.DTE.ActiveDocument.Object(String.Empty);
            if (selection == null) {
                return String.Empty;
            }

            return selection.Selection.Text == null ? String.Empty : selection.Selection.Text;
        }

		public string AddTODOtaskMark(ErrorInfo ei)
		{
		    if (String.IsNullOrEmpty(ei.ErrorCode))
		    {
		        return null;
		    }

		    if (!OpenDocumentAndNavigateTo(ei.FileName, ei.LineNumber - 1, 1))
		    {
		        return null;
		    }

		    if (ObmeRix.EVBENORErrorList_pane.control.SearchForLine(ei.CodeCurrent, ei.CodePrev, ei.CodeNext))
		    {
                Document doc = FileAlreadyOpenInIDE(ei.FileName);
                if (doc == null) {
                    return null;
                }
                string res = InsertTODOTaskWithIDE(doc, ei);
                // Files are saved even when the insertion returned null, and unlike false-alarm
                // marks no setting controls it.
                SaveSelectedFiles();
		        return res;
		    }
		    else
		    {
		        Utility.InformationMessage(String.Format(Resources.UnableToLocateMessage,
		            ei.LineNumber));
		        return null;
		    }
		}

        /// <summary>
        /// The help language setting chooses between the Russian and the default documentation
        /// page; every other language gets the default one.
        /// </summary>
        public void ShowDocumentationHtml()
		{
			if (SettingsManager.Instance.Settings.HelpLanguage == IntegratedHelpLanguage.Russian) {
				OpenWebPage (Resources.DocumentationAdress_RU);
			} else {
                OpenWebPage(Resources.DocumentationAdress);
            }
        }

        public void ShowDocumentationOutputWindow()
        {
            if (SettingsManager.Instance.Settings.HelpLanguage == IntegratedHelpLanguage.Russian)
            {
                OpenWebPage(Resources.DocumentationOutputWindow_RU);
            }
            else
            {
                OpenWebPage(Resources.DocumentationOutputWindow);
            }
        }

        /// <summary>
        /// Reports a failure while processing one item. A busy-IDE COM error only shows a notice;
        /// every other error goes to ExceptionMessage with solution, project, file, platform and
        /// configuration.
        /// </summary>
        public void ProcessProjectItemError(Exception e, ProjectItem projectItem)
        {
            System.Runtime.InteropServices.COMException comException = e as System.Runtime.InteropServices.COMException;
            // RPC_E_CALL_REJECTED
            if (comException != null && comException.ErrorCode == unchecked((int)0x80010001))
            {
                Utility.InformationMessage(Resources.VSCOMIsBusy);
                return;
            }
            // Each helper returns String.Empty for a null item or when its automation call throws,
            // so building the report does not throw.
            Utility.ExceptionMessage(e, GetSolution(), GetProject(projectItem), GetFile(projectItem), GetPlatform(projectItem), GetConfiguration(projectItem));
        }

        public void AskSupport()
        {
            OpenWebPage(Resources.RequestHelpAdress);
        }

        /// <summary>
        /// Opens the URL in a new IDE browser window, the same way NavigateToURLInWindow does.
        /// </summary>
        private void OpenWebPage(string url)
        {
            ObmeRix.DTE.ItemOperations.Navigate(url, vsNavigateOptions.vsNavigateOptionsNewWindow);
        }
        #endregion
    }
}
