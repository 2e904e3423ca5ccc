/*
 * Hosts the analyzer inside Visual Studio as a package. The constructor hands this instance to
 * ProcessingEngine, so the engine can call back through IObmeRixPlugin for documents, projects,
 * the status bar, colors and dialogs. Initialize registers the menu commands and their status
 * handlers, and creates the Application helper that most members delegate to. Static state
 * (Package, the DTE cache, the three tool-window panes, MCS, AppInstance) is filled lazily and
 * read across methods, so Package must be set before DTE is read. Solution-load callbacks move
 * BackgroundLoadingState forward. On a build, BuildEvents_OnBuildBegin either follows MSBuild
 * output on a background thread or records output files in IncrementalOBJFiles, which
 * BuildEvents_OnBuildDone hands to incremental analysis unless the build was canceled, failed to
 * link or analysis is already running.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.IO;
using EnvDTE;
using System.Diagnostics;
using Microsoft.Win32;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

using System.Data;
using System.Drawing;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.UI;
using BelraVex.ObmeRix.UI.DynamicErrorList;

namespace BelraVex.ObmeRix
{
    /// <summary>
    /// This is the class that implements the package exposed by this assembly.
    ///
    /// The minimum requirement for a class to be considered a valid package for Visual Studio
    /// is to implement the IVsPackage interface and register itself with the shell.
    /// This package uses the helper classes defined inside the Managed Package Framework (MPF)
    /// to do it: it derives from the Package class that provides the implementation of the
    /// IVsPackage interface and uses the registration attributes defined in the framework to
    /// register itself and its components with the shell. These attributes tell the pkgdef creation
    /// utility what data to put into .pkgdef file.
    ///
    /// In order to be loaded inside Visual Studio in a machine that has not the VS SDK installed,
    /// package needs to have a valid load key (it can be requested at
    /// http://msdn.microsoft.com/vstudio/extend/). This signature is obtained by feeding the key file to the SN.exe utility that
    /// comes with the .NET Framework.
    /// </summary>
    // This attribute tells the PkgDef creation utility (CreatePkgDef.exe) that this class is
    // a package.
    [PackageRegistration(UseManagedResourcesOnly = true)]
    // This attribute is used to register the information needed to show this package
    // in the Help/About dialog of Visual Studio. The ID must equal the one
    // defined in ObmeRixPackage.vsct
    [InstalledProductRegistration("#110", "#112", "6.0.15162.1", IconResourceID = 400)]
    // In order be loaded inside Visual Studio in a machine that has not the VS SDK
    // installed, package needs to have a valid load key. This attribute registers
    // a load key for this package.
    [ProvideLoadKey("Standard", "6.0", "EVBENOR-Studio", "OOO \"BelraVex\"", 100)]
    // This attribute is needed to let the shell know that this package exposes some menus.
    [ProvideMenuResource("Menus.ctmenu", 1)]

    [ProvideOptionPage(typeof(OptionsPageRegistration), "EVBENOR-Studio", "Registration", 113, 114, false)]
    [ProvideOptionPage(typeof(OptionsPageCommon), "EVBENOR-Studio", "CommonAnalyzerSettings", 113, 118, false)]
    [ProvideOptionPage(typeof(OptionsPageDetectableErrorsCpp), "EVBENOR-Studio", "DetectableErrors (C++)", 113, 119, false)]
    [ProvideOptionPage(typeof(OptionsPageDetectableErrorsCs), "EVBENOR-Studio", "DetectableErrors (C#)", 113, 126, false)]
    [ProvideOptionPage(typeof(OptionsPageMessageSuppression), "EVBENOR-Studio", "KeywordMessageFiltering", 113, 120, false)]
    [ProvideOptionPage(typeof(OptionsPageDontCheckFiles), "EVBENOR-Studio", "ExcludeFilesFromAnalysis", 113, 121, false)]
    [ProvideOptionPage(typeof(OptionsPageSpecific), "EVBENOR-Studio", "SpecificAnalyzerSettings", 113, 123, false)]

    [Microsoft.VisualStudio.Shell.ProvideAutoLoad(Microsoft.VisualStudio.Shell.Interop.UIContextGuids80.NoSolution)]

    [ProvideToolWindow(typeof(DynamicWindowPane), Orientation = ToolWindowOrientation.Right, Style = VsDockStyle.Tabbed, Window = EnvDTE.Constants.vsWindowKindOutput, Transient = true, Width = 500, Height = 250, PositionX = 300, PositionY = 300)]

    [ProvideToolWindow(typeof(DynamicSearchWindowPane), Orientation = ToolWindowOrientation.none, Style = VsDockStyle.Float, Window = "{CF2DDC32-8CAD-11D2-9302-005345000000}", Transient = true, Width = 300, Height = 500, PositionX = 600, PositionY = 300)]

    [ProvideToolWindow(typeof(DynamicReportWindowPane), Orientation = ToolWindowOrientation.none, Style = VsDockStyle.Float, Window = "{CF2DDC32-8CAD-11D2-9302-005345000000}", Transient = true, Width = 500, Height = 300, PositionX = 600, PositionY = 300)]

    [Guid("0fae5799-cec7-406e-bf47-b505e6fd695d")]
    public sealed class ObmeRix : Package, IVsInstalledProduct, IVsShellPropertyEvents, IVsSolutionLoadEvents, IVsSolutionEvents, IObmeRixPlugin
    {
        // Raised with Interlocked.Increment in DTEEvents_OnBeginShutdown when the IDE starts
        // closing while an analysis is running, so a nonzero value means shutdown was requested
        // during a run.
        public static int WantShutdown = 0;
        // Receives the subscription cookie from AdviseShellPropertyChanges in Initialize; it
        // identifies this object's registration for shell property events.
        private uint cookie = 0;
        public volatile bool PackageInitializationComplete = false;
        // Set to LoadingInProgress by OnBeforeBackgroundSolutionLoadBegins or by the first
        // background idle batch, and set to LoadingCompleted by
        // OnAfterBackgroundSolutionLoadComplete and on IDE shutdown; volatile because it is
        // written from IDE callbacks and read elsewhere.
        public volatile PackageBackgroundLoadingState BackgroundLoadingState = PackageBackgroundLoadingState.Undefined;
        // DTE event source objects are held in fields because handlers attached to an event object
        // that is no longer referenced can stop firing once it is collected.
        private EnvDTE.CommandEvents m_BuildCancelCommandEvents = null;
        private EnvDTE.CommandEvents m_ToolsOptionsCommandEvents = null;

        public enum PackageBackgroundLoadingState
        {
            Undefined = 0,
            LoadingInProgress = 1,
            LoadingCompleted = 2,
        }

        // Cache from project name to project file path, filled by GetProjectFullPathByName and
        // GetProjectsList and cleared in OnAfterOpenSolution; keys are stored exactly as passed,
        // so the cache is case-sensitive even though the fallback search is not.
        private Hashtable ProjectNamesTable = new Hashtable();
        // Created in Initialize and used for every C++ project and source check in this class, so
        // C++ checks need Initialize to have run first.
        public IMSVSProjectEngine CppProjectEngineInstance = null;
        public static IVsMonitorUserContext MonitorUserContext;
        public static IVsUIShell UIShell = null;
        // Most IObmeRixPlugin members delegate to this helper; it stays null until Initialize
        // creates it, which is why IDEWantsShutDown checks it.
        public static Application AppInstance = null;
        // Overwritten with the menu command service on every AddCommand call; FindCommand lookups
        // for the incremental-analysis item go through it.
        public static OleMenuCommandService MCS = null;
        // Set at the start of Initialize; the DTE and _IVsSolution getters call GetService through
        // it. Inside this class the name also hides the base type, so Package.ProcessSolution in
        // Initialize reaches this field.
        public static ObmeRix Package = null;

        private EnvDTE.DTEEvents m_DTEEvents;
        private EnvDTE.SolutionEvents m_SolutionEvents;
        private EnvDTE.BuildEvents m_BuildEvents = null;
        // Cache for the DTE getter; once set it is returned without asking the service provider
        // again.
        private static EnvDTE80.DTE2 m_dte = null;

        // The three tool-window panes are null until the matching Initialize... method finds or
        // creates them; handlers that reach them check for null first or sit inside a catch.
        public static DynamicWindowPane EVBENORErrorList_pane = null;
        public static DynamicSearchWindowPane EVBENORSearch_Pane = null;
        public static DynamicReportWindowPane Report_Pane = null;

        public static bool InteractiveMode;

        // True from BuildEvents_OnBuildBegin until BuildEvents_OnBuildDone. ProcessMSBuildOutput
        // polls it from another thread, so it is volatile.
        public volatile bool BuildInProgress = false;
        // Set by BuildCancelBeforeExecute only while a build runs. BuildEvents_OnBuildDone clears
        // it and skips post-build analysis for that build.
        public volatile bool BuildCanceled = false;
        // Once a FileNotFoundException is caught in ProcessMSBuildOutput this becomes true, the
        // error message is shown that one time, and every later ProcessMSBuildOutput call returns
        // at once.
        private volatile bool OutputWindowCtrlSWasPressed = false;
        // Build action saved by BuildEvents_OnBuildBegin when incremental analysis is prepared;
        // BuildEvents_OnBuildDone only continues when it is vsBuildActionBuild.
        private EnvDTE.vsBuildAction Baction;
        // Keyed by output path (an .obj path for a C++ source, the project output path for a C#
        // source). Each value holds the project item, the file's last-write time taken before the
        // build (null if the file did not exist) and the file kind. PrepareForIncrementalAnalysis
        // clears and refills it; BuildEvents_OnBuildDone returns early when it is empty.
        public static Dictionary<string, Tuple<EnvDTE.ProjectItem, DateTime?, Application.HierarchyFileType>> IncrementalOBJFiles = new Dictionary<string, Tuple<EnvDTE.ProjectItem, DateTime?, Application.HierarchyFileType>>();
        public ObmeRix()
        {
            Trace.WriteLine(string.Format(CultureInfo.CurrentCulture, "Entering constructor for: {0}", this.ToString()));
            // Registering here, before Initialize, makes this instance available to
            // ProcessingEngine as soon as the package object exists.
            ProcessingEngine.PluginInstance = this;
        }

        protected override void Initialize()
        {
            // Trace mode comes from saved settings before anything else, so the messages traced
            // during initialization follow that mode.
            TraceGuard.SetTraceMode(SettingsManager.Instance.Settings.TraceModeEVBENOR);
            TraceGuard.TraceMessage("EVBENOR-Studio Version: 6.0.15162.1", TraceEventType.Information);
            TraceGuard.TraceMessage("Entering package initialization", TraceEventType.Information);

            // Must run before any DTE access: the DTE getter returns null while Package is null.
            Package = this;

            Trace.WriteLine(string.Format(CultureInfo.CurrentCulture, "Entering Initialize() of: {0}", this.ToString()));
            // base.Initialize sites the package's services; the GetService calls made by
            // AddCommand and the lines below rely on it.
            base.Initialize();

            CppProjectEngineInstance = new MSVCProjectEngine();

            //Build menu
            AddCommand((int)PkgCmdIDList.cmdidProcessCurrentFile, ProcessCurrentFile);
            AddCommand((int)PkgCmdIDList.cmdidProcessOpenFiles, ProcessOpenFiles);
            AddCommand((int)PkgCmdIDList.cmdidProcessCurrentProject, ProcessCurrentProject);
            AddCommand((int)PkgCmdIDList.cmdidProcessSolution, Package.ProcessSolution);
            AddCommand((int)PkgCmdIDList.cmdidProcessSelectedItems, ProcessSelectedItems);

            //Tools menu
            AddCommand((int)PkgCmdIDList.cmdidShowOptions, ShowOptions);
            AddCommand((int)PkgCmdIDList.cmdidShowRegistration, ShowRegistration);
            AddCommand((int)PkgCmdIDList.cmdidResetSettingstoDefaults, ResetSettingstoDefaults);
            AddCommand((int)PkgCmdIDList.cmdidResetErrorstoDefaults, ResetErrorstoDefaults);
            AddCommand((int)PkgCmdIDList.cmdidExportConfig, ExportConfig);
            AddCommand((int)PkgCmdIDList.cmdidImportConfig, ImportConfig);

            //Export/Import
            AddCommand((int)PkgCmdIDList.cmdidLoadLog, LoadLog);
            AddCommand((int)PkgCmdIDList.cmdidSaveLog, SaveLog);
            AddCommand((int)PkgCmdIDList.cmdidSaveCurrentLog, SaveCurrentLog);
            AddCommand((int)PkgCmdIDList.cmdidShowRetiredMessageWizzard, ShowRetiredMessageWizzard);
            AddCommand((int)PkgCmdIDList.cmdidShowStatisticsWizzard, ShowStatisticsWizzard).Visible = true;

            //Incremental analysis
            var sender = AddCommand((int)PkgCmdIDList.cmdidIncrementalAnalysis, EnableIncrementalAnalysis);

            //Help menu
            AddCommand((int)PkgCmdIDList.cmdidDocumentationPdf, ShowDocumentationPdf);
            AddCommand((int)PkgCmdIDList.cmdidDocumentationHtml, ShowDocumentationHtml);
            AddCommand((int)PkgCmdIDList.cmdidShowDocumentationOutput, ShowDocumentationOutput);

            AddCommand((int)PkgCmdIDList.cmdidAskSupport, AskSupport);
            AddCommand((int)PkgCmdIDList.cmdidTestGUI, TestGUI);
            AddCommand((int)PkgCmdIDList.cmdidCheckForUpdate, CheckForUpdate);

            //Evaluation version menu
            AddCommand((int)PkgCmdIDList.cmdidShowErrorList, ShowDynamicErrorList);
            AddCommand((int)PkgCmdIDList.cmdidSearchOutpu, ShowDynamicSearchWIndow);

            //Hotkeys
            AddCommand((int)PkgCmdIDList.cmdidAnalyzerOutputNavigateToNext, NavigateToNext);
            AddCommand((int)PkgCmdIDList.cmdidAnalyzerOutputNavigateToPrevious, NavigateToPrev);
            CommandManager.EnableCommands(true);

            // Every command handler registered above uses AppInstance, so it has to exist before
            // the IDE can invoke any of them.
            AppInstance = new Application();
            UIShell = (IVsUIShell)GetService(typeof(SVsUIShell));
            MonitorUserContext = (IVsMonitorUserContext)GetService(typeof(SVsMonitorUserContext));

            // The incremental-analysis item starts enabled and checked according to the saved
            // IncrementalAnalysis setting; MCS here is the service stored by the last AddCommand
            // call.
            CommandID cmd = new CommandID(GuidList.guidObmeRixCmdSet, (int)PkgCmdIDList.cmdidIncrementalAnalysis);
            MenuCommand menuCmd = MCS.FindCommand(cmd);

            // A failing HRESULT from AdviseShellPropertyChanges is turned into an exception by
            // ThrowOnFailure and ends Initialize; a missing shell service simply skips the
            // subscription.
            var shell = GetService(typeof(SVsShell)) as IVsShell;
            if (shell != null)
                ErrorHandler.ThrowOnFailure(shell.AdviseShellPropertyChanges(this, out cookie));

            if (menuCmd != null)
            {
                menuCmd.Enabled = true;
                menuCmd.Checked = SettingsManager.Instance.Settings.IncrementalAnalysis;
            }

            // The toggle is re-enabled or disabled each time the menu queries it, based on the
            // MSBuild integration setting.
            sender.BeforeQueryStatus += IncrementalCommands_BeforeQuerryStatus;
            CppProjectEngineInstance.AssignHandlersToVCProjectContextMenuItems();

            // Solution Analysis
            var sender1 = AddCommand((int)PkgCmdIDList.processSingleCsProjectFile, ProcessSelectedItems);
            // The Solution Explorer context commands reuse the Build-menu handlers: a single
            // project or file goes to ProcessSelectedItems, and the solution node goes to
            // ProcessSolution.
            var sender2 = AddCommand((int)PkgCmdIDList.processSolution, Package.ProcessSolution);

            sender1.BeforeQueryStatus += new EventHandler(AnalyzewithObmeRix_BeforeQueryStatus);
            sender2.BeforeQueryStatus += new EventHandler(AnalyzewithObmeRixSln_BeforeQueryStatus);
        }

        // Builds a text list of the subkey names under the IDE's InstalledProducts registry key;
        // for subkeys A and B the result is the header line followed by A and B, each ending in
        // Environment.NewLine, and it stays empty when the key is missing.
        void GetIDEExtensionsList(out string ExtensionsList)
        {
            ExtensionsList = string.Empty;

            RegistryKey mRegKey = Registry.LocalMachine.OpenSubKey(DTE.RegistryRoot + @"\InstalledProducts", false);
            if (mRegKey != null)
            {
                string[] subKeys = mRegKey.GetSubKeyNames();
                if (subKeys != null)
                {
                    ExtensionsList += "Installed Products:" + Environment.NewLine;
                    foreach (string subKey in subKeys)
                    {
                        ExtensionsList += subKey + Environment.NewLine;
                    }
                }
            }
        }

        public int OnAfterBackgroundSolutionLoadComplete()
        {
            using (TraceGuard guard = new TraceGuard(MethodBase.GetCurrentMethod().Name, TraceEventType.Information))
            {
                // Marks background solution loading as finished; OnBeforeLoadProjectBatch can
                // later move the state back to in-progress.
                BackgroundLoadingState = PackageBackgroundLoadingState.LoadingCompleted;
                return VSConstants.S_OK;
            }
        }
        
        public int OnAfterLoadProjectBatch(bool fIsBackgroundIdleBatch)
        {
            return VSConstants.S_OK;
        }
        
        public int OnBeforeBackgroundSolutionLoadBegins()
        {
            using (TraceGuard guard = new TraceGuard(MethodBase.GetCurrentMethod().Name, TraceEventType.Information))
            {
                BackgroundLoadingState = PackageBackgroundLoadingState.LoadingInProgress;
                return VSConstants.S_OK;
            }
        }
        
        public int OnBeforeLoadProjectBatch(bool fIsBackgroundIdleBatch)
        {
            using (TraceGuard guard = new TraceGuard(MethodBase.GetCurrentMethod().Name, "fIsBackgroundIdleBatch is: " + fIsBackgroundIdleBatch.ToString(), TraceEventType.Information))
            {
                // Only a background idle batch switches the state to LoadingInProgress. A
                // foreground batch leaves it unchanged, while an idle batch arriving after
                // LoadingCompleted sets it back to LoadingInProgress.
                if ((BackgroundLoadingState != PackageBackgroundLoadingState.LoadingInProgress) && fIsBackgroundIdleBatch)
                {
                    BackgroundLoadingState = PackageBackgroundLoadingState.LoadingInProgress;
                }
                TraceGuard.TraceMessage("BackgroundLoadingState on exit is: " + BackgroundLoadingState.ToString(), TraceEventType.Information);
                return VSConstants.S_OK;
            }
        }
        
        public int OnBeforeOpenSolution(string pszSolutionFilename)
        {
            return VSConstants.S_OK;
        }
        
        public int OnQueryBackgroundLoadProjectBatch(out bool pfShouldDelayLoadToNextIdle)
        {
            // Returning false tells the shell not to postpone the pending background project
            // batch.
            pfShouldDelayLoadToNextIdle = false;
            return VSConstants.S_OK;
        }
        
        // Wraps the IDE main window handle as an owner for WinForms dialogs; a missing main window
        // or any exception while reading it yields null, so callers must handle a null owner.
        public IWin32Window GetParent()
        {
            try
            {
                if (DTE.MainWindow != null)
                    return new NativeWindowWrapper(new System.IntPtr(DTE.MainWindow.HWnd));
            }
            catch (Exception)
            {
            }
            return null;
        }
        
        // implementation of IVsSolutionEvents
        public int OnAfterCloseSolution(Object pUnkReserved)
        {
            return VSConstants.S_OK;
        }
        
        public int OnAfterLoadProject(IVsHierarchy pStubHierarchy, IVsHierarchy pRealHierarchy)
        {
            return VSConstants.S_OK;
        }
        
        public int OnAfterOpenProject(IVsHierarchy pHierarchy, int fAdded)
        {
            return VSConstants.S_OK;
        }
        
        public int OnAfterOpenSolution(Object pUnkReserved, int fNewSolution)
        {
            // A newly opened solution starts without a current log file.
            DynamicErrorListControl.Instance.CurrentLogFile = string.Empty;
            // Names cached for the previous solution would map to paths from that solution, so the
            // cache is emptied.
            ProjectNamesTable.Clear();
            ProcessingEngine.Instance.RetiredMessageBase.ResetMessageBase();
            return VSConstants.S_OK;
        }
        
        public int OnBeforeCloseProject(IVsHierarchy pHierarchy, int fRemoved)
        {
            return VSConstants.S_OK;
        }
        
        public int OnBeforeCloseSolution(Object pUnkReserved)
        {
            return VSConstants.S_OK;
        }
        
        public int OnBeforeUnloadProject(IVsHierarchy pRealHierarchy, IVsHierarchy pStubHierarchy)
        {
            return VSConstants.S_OK;
        }
        
        public int OnQueryCloseProject(IVsHierarchy pHierarchy, int fRemoving, ref int pfCancel)
        {
            return VSConstants.S_OK;
        }
        
        public int OnQueryCloseSolution(Object pUnkReserved, ref int pfCancel)
        {
            return VSConstants.S_OK;
        }
        
        public int OnQueryUnloadProject(IVsHierarchy pRealHierarchy, ref int pfCancel)
        {
            return VSConstants.S_OK;
        }

        // Returns an empty string for a null or empty name and for a project whose path is not an
        // existing file; GetProjectFullPathByName gives an empty string when nothing matches, and
        // File.Exists of that is false.
        public string GetSuppressFilePath(string projectName)
        {
            if (string.IsNullOrEmpty(projectName))
                return string.Empty;

            var proj = GetProjectFullPathByName(projectName);
            if (File.Exists(proj))
            {
                return SuppressionUtils.GetSuppressPath(proj);
            }
            return string.Empty;
        }

        // Only clears the menu check mark; the IncrementalAnalysis setting is not changed here,
        // and nothing happens if the command was never registered.
        public void DisableIncrementalAnalysisMenuItem()
        {
            CommandID cmd = new CommandID(GuidList.guidObmeRixCmdSet, (int)PkgCmdIDList.cmdidIncrementalAnalysis);
            MenuCommand menuCmd = MCS.FindCommand(cmd);
            if (menuCmd == null) return;
            menuCmd.Checked = false;
        }

        // EVBENORTestLib iface
        public void ShowModalDialogForIDE(System.Windows.Forms.Form frm)
        {
            // EnableModeless(0) disables the IDE's modeless windows while the dialog is open, and
            // the finally block re-enables them even if ShowDialog throws; without the shell, or
            // if that call fails, the dialog opens with no owner.
            if (UIShell != null)
            {
                if (UIShell.EnableModeless(0) == VSConstants.S_OK)
                {
                    try
                    {
                        frm.ShowDialog(new NativeWindowWrapper(new System.IntPtr(DTE.MainWindow.HWnd)));
                    }
                    finally
                    {
                        UIShell.EnableModeless(1);
                    }
                    return;
                }
            }
            frm.ShowDialog();
        }

        public string GetIDEIdentity()
        {
            // Prefixes the version from GetDTEVersion, so a version string of 14.0 gives
            // MSVS:14.0.
            return "MSVS:" + GetIDEVersion();
        }

        public void RefreshIDEAboutBoxRegistrationInfo()
        {
        }

        // Closes the first window whose caption equals resource string @124, loaded through the
        // search pane's package, so EVBENORSearch_Pane must already be set; if no caption matches,
        // nothing happens.
        public void HideEVBENORSearchWindow()
        {
            foreach (Window window in DTE.Windows)
            {
                if (window.Caption.Equals(((BelraVex.ObmeRix.ObmeRix)EVBENORSearch_Pane.Package).GetResourceString("@124")))
                {
                    window.Close(vsSaveChanges.vsSaveChangesYes);
                    return;
                }
            }
        }

        // Uses plain substring checks on the compile command line. The CLR test runs first, so a
        // line containing both /clr and /ZW yields C++CLR, and /clr:pure also counts. Any other
        // preprocessor value, or a line with neither switch, yields C++11.
        public string GetCppLanguageStyle(PreprocessorEnum preprocessor, string CComLine, string CurPlatName)
        { 
            if ((preprocessor == PreprocessorEnum.VStudio && CComLine.Contains("/clr")) ||
                (preprocessor == PreprocessorEnum.Clang && CComLine.Contains(@"-D ""__cplusplus_cli""")))
            {
                return "language = C++CLR";
            }

            if ((preprocessor == PreprocessorEnum.VStudio && CComLine.Contains("/ZW")) ||
                (preprocessor == PreprocessorEnum.Clang && CComLine.Contains(@"-D ""__cplusplus_winrt""")))
            {
                return "language = C++CX";
            }

            return "language = C++11";
        }

        // Returns -1 when the object is not an EnvDTE.TextDocument; otherwise TheEnd chooses
        // between the line of the document's start point and the line of its end point.
        public int GetDocBorderLineNumber(object IDESpecificDocument, bool TheEnd)
        {
            EnvDTE.TextDocument doc = IDESpecificDocument as EnvDTE.TextDocument;
            if (doc == null)
            {
                return -1;
            }
            if (!TheEnd)
            {
                return doc.StartPoint.Line;
            }
            return doc.EndPoint.Line;
        }

        public int GetCurrentLineNumber(object IDESpecificDocument)
        {
            EnvDTE.TextDocument doc = IDESpecificDocument as EnvDTE.TextDocument;
            if (doc == null)
            {
                return -1;
            }
            // Uses the top of the selection, so with several lines selected this is the first
            // selected line, not the line where the caret sits.
            return doc.Selection.TopPoint.Line;
        }

        public void MoveSelectionToLineInIDEDocument(object IDESpecificDocument, int line)
        {
            EnvDTE.TextDocument doc = IDESpecificDocument as EnvDTE.TextDocument;
            if (doc == null)
            {
                return;
            }
            doc.Selection.GotoLine(line, false);
        }

        public string GetCurrentLineText(object IDESpecificDocument)
        {
            EnvDTE.TextDocument doc = IDESpecificDocument as EnvDTE.TextDocument;
            if (doc == null)
            {
                return null;
            }
            EnvDTE.TextSelection sel = doc.Selection;
            // SelectLine changes the editor selection to the whole current line as a side effect;
            // TrimEnd then removes the line break and trailing whitespace that the selection
            // includes.
            sel.SelectLine();
            return sel.Text.TrimEnd();
        }

        public void EnableCommands(bool Enable)
        {
            CommandManager.EnableCommands(Enable);
        }

        /// <summary>
        /// Обновление заголовка панели "EVBENOR-Output" в зависимости 
        /// от количества новых находок [renew]
        /// </summary>
        public void UpdateEVBENORWindowPaneTitleAndIconForNewMessages()
        {
            // When the list shows exactly one row and the log reports RenewMessageIsPresent, the
            // caption is left as it is.
            if (DynamicErrorListControl.Instance.VisibleRowsCount == 1 && DynamicErrorListControl.Instance.Plog.RenewMessageIsPresent)
            {
                return;
            }

            // The caption is set through CommonUIInvoke on the pane's control. One visible row
            // uses the singular text; any other count, 0 included, is passed to the plural format,
            // so 5 rows puts 5 into NewMessagesInEVBENORWindow.
            Utility.CommonUIInvoke(EVBENORErrorList_pane.control, new Action(() =>
            {
                if (DynamicErrorListControl.Instance.VisibleRowsCount == 1)
                {
                    EVBENORErrorList_pane.Caption = BelraVex.ObmeRix.Resources.NominalCaption + " " + BelraVex.ObmeRix.Resources.NewMessagesInEVBENORWindow_one;
                }
                else
                {
                    EVBENORErrorList_pane.Caption = BelraVex.ObmeRix.Resources.NominalCaption + " " + string.Format(BelraVex.ObmeRix.Resources.NewMessagesInEVBENORWindow, DynamicErrorListControl.Instance.VisibleRowsCount);
                }              
            }));
        }

        public void NativeIDEStatusBar_SetText(string text)
        {
            DTE.StatusBar.Text = text;
        }

        public void NativeIDEStatusBar_MakeProgress(bool Progress, string Text, int completed, int total)
        {
            try
            {
                // A COMException from StatusBar.Progress is swallowed so that a status bar update
                // never interrupts the operation reporting progress.
                DTE.StatusBar.Progress(Progress, Text, completed, total);
            }
            catch (COMException)
            {/*https://msdn.microsoft.com/en-us/library/vstudio/envdte.statusbar.progress.aspx*/}
        }

        public void NativeIDEStatusBar_Clear()
        {
            DTE.StatusBar.Clear();
        }

        public string GetTrialExtensionReturnIconExePath()
        {
            string regVersion = @"11.0";
            // Reads InstallDir under a fixed registry version and appends devenv.exe directly,
            // which relies on the stored directory ending with a separator; a missing value gives
            // an empty string.
            string installDir = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + @"Software\Microsoft\VisualStudio\" + regVersion, "InstallDir", null) as string;
            if (!String.IsNullOrEmpty(installDir))
            {
                return installDir + @"devenv.exe";
            }
            return string.Empty;
        }

        public string GetColorThemeGUID()
        {
            return AppInstance.GetVSColorThemeGUID();
        }

        /// <summary>
        /// Метод, извлекающий текущее выделение в редакторе кода IDE среды.
        /// Если выделения нет, 
        /// метод вернет текущее слово, над которым стоит курсор.
        /// </summary>
        /// <returns>Выделенный/текущий фрагмент кода</returns>
        public string GetCurrentEditorSelection()
        {
            return AppInstance.GetCurrentSelection();
        }

        public void OpenCommentWindow()
        {
            ShowDynamicReportWIndow();
        }
        
        public void CloseReportWindow()
        {
            HideReportWindow();
        }

        /// <summary>
        /// Метод, возвращающий текущую палитру IDE
        /// </summary>
        public Hashtable GetControlColors(out bool result)
        {
            return GetCurrentColorsForTheme(out result);
        }

        /// <summary>
        /// Проверка, не закрывается ли IDE среда
        /// </summary>
        public bool IDEWantsShutDown()
        {
            // Reports false before Initialize has created AppInstance.
            if (AppInstance != null)
                return AppInstance.VisualStudioWantShutdown();
            return false;
        }

        /// <summary>
        /// Открытие окна поиска по выводу анализатора
        /// </summary>
        public void OpenEVBENORSearchWindow()
        {
            AppInstance.ExecuteDTECommand("ObmeRix.FindinObmeRixOutput");
        }

        public string PlaceTODOMArkInCode(BelraVex.ObmeRix.CommonTypes.ErrorInfo ei)
        {
            return AppInstance.AddTODOtaskMark(ei);
        }

        public bool PlaceFAMarkInCode(BelraVex.ObmeRix.CommonTypes.ErrorInfo ei, ProcessLineCommand com)
        {
            return AppInstance.ProcessMarkErrorInfo(ei, com);
        }

        public void PlaceFACommentInCode(string CommentToPalce, 
            BelraVex.ObmeRix.CommonTypes.ErrorInfo ei)
        {
            AppInstance.PlaceFACommentInCode(CommentToPalce, ei);
        }

        /// <summary>
        /// Открытие файла в рабочем пространстве IDE
        /// </summary>
        /// <param name="path">Полный путь к файлу, который нужно открыть</param>
        /// <param name="line">Линия, на которой надо поставить курсор</param>
        /// <param name="column">Столбец, на котором надо поставить курсор</param>
        /// <returns>Возвращается true, если файл открылся успешно, в случае ошибки возвращается false</returns>
        public bool OpenFileInIDEAndNavigateTo(string path, int line, int column)
        {
            return AppInstance.OpenDocumentAndNavigateTo(path, line, column);
        }

        /// <summary>
        /// Проверка того, что в IDE среде открыт проект
        /// </summary>
        public bool IsProjectGroupOpen()
        {
            return AppInstance.IsSolutionOpen();
        }
        
        /// <summary>
        /// Открытие проекта в IDE среде
        /// </summary>
        /// <param name="Path">Полный путь к проекту</param>
        public void OpenProjectInIDE(string Path)
        {
            AppInstance.OpenProjectInMSVS(Path);
        }

        /// <summary>
        /// Метод, позволяющий узнать версию IDE
        /// </summary>
        public string GetIDEVersion()
        {
            return AppInstance.GetDTEVersion();
        }

        public void BringEVBENORToolWindowToFront()
        {
            AppInstance.BringEVBENORToolWindowToFront();
        }

        
        /// <summary>
        /// Получение клавиш, привязанных к глобальной команде
        /// </summary>
        /// <param name="Command">Команда, для которой нужно узнать привязанные клавиши</param>
        /// <returns>Клавиши, привязанные к команде</returns>
        public string GetKeyBindingsForCommand(ObmeRixGLobalCommands Command)
        {
            string CommandName = string.Empty;

            // Only the two navigation commands have a DTE command name; any other value passes an
            // empty name to GetBindingForCommand.
            if (Command == ObmeRixGLobalCommands.AnalyzerOutputNavigateToNext)
            {
                CommandName = "ObmeRix.Navigatetonextmessage";
            }
            else if(Command == ObmeRixGLobalCommands.AnalyzerOutputNavigateToPrevious)
            {
                CommandName = "ObmeRix.Navigatetopreviousmessage";
            }
            return AppInstance.GetBindingForCommand(CommandName);
        }

        /// <summary>
        /// Узнать папку SLN проекта
        /// </summary>
        public string GetProjectGroupDirectory()
        {
            string path = AppInstance.GetSolutionDirectory();
            // Without a solution directory the process's current directory is used, so callers
            // always get a non-empty path.
            if (string.IsNullOrEmpty(path))
                path = Environment.CurrentDirectory;
            return path;
        }

        /// <summary>
        /// Узнать полный путь к проекту, имя которого задано
        /// </summary>
        /// <param name="projectName">Имя проекта, полные пути к которому мы ищем</param>
        /// <returns></returns>
        public string GetProjectFullPathByName(string projectName)
        {
            // projectName must not be null, because Hashtable.ContainsKey throws on a null key;
            // GetSuppressFilePath filters null before calling.
            if (ProjectNamesTable.ContainsKey(projectName))
            {
                return ProjectNamesTable[projectName] as string;
            }

            if (DTE.Solution != null && DTE.Solution.Projects != null)
            {
                foreach (EnvDTE.Project project in EnumProjects(DTE.Solution))
                {
                    // Names are compared case-insensitively but cached under the name as passed,
                    // so looking up app finds project App and caches it as app, while a later
                    // lookup of APP scans again. Names that match no project are never cached and
                    // are searched for on every call.
                    if (project.Name.Equals(projectName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        ProjectNamesTable.Add(projectName, project.FullName);
                        return project.FullName;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Метод, получающий ВСЕ ИМЕНА проектов, загруженных в рамках текущего
        /// SLN проекта
        /// </summary>
        /// <returns></returns>
        // EVBENORTestLib iface end
        public IEnumerable<ProjectPathListItem> GetProjectsList()
        {
            // This is an iterator: the solution is walked only when the result is enumerated, and
            // again on each new enumeration. Only projects whose file exists on disk are yielded.
            if (DTE.Solution != null && DTE.Solution.Projects != null)
            {
                foreach (EnvDTE.Project slnProject in EnumProjects(DTE.Solution))
                {
                    if (File.Exists(slnProject.FullName))
                    {
                        // The Contains check prevents Hashtable.Add from throwing when the name is
                        // already cached, either from an earlier call or from a second project
                        // with the same name.
                        if (!ProjectNamesTable.Contains(slnProject.Name))
                        {
                            ProjectNamesTable.Add(slnProject.Name, slnProject.FullName);
                        }
                        yield return new ProjectPathListItem(slnProject.FullName, slnProject.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Перечисление поддерживаемых проектов SLN решения,
        /// включая проекты в папках решения
        /// </summary>
        /// <param name="sln">SLN проект, проекты которого перечисляются</param>
        /// <returns>Перечисление из проектов, которые были загружены</returns>
        private IEnumerable<EnvDTE.Project> EnumProjects(EnvDTE.Solution sln)
        {
            // Null entries in the top-level project collection are skipped; each remaining entry
            // is flattened through EnumProject so projects inside solution folders are included.
            foreach (EnvDTE.Project slnProject in sln.Projects)
            {
                if (slnProject != null)
                {
                    foreach (var p in EnumProject(slnProject))
                        yield return p;
                }
            }
        }

        /// <summary>
        /// Перечисление поддерживаемого проекта или загруженных подпроектов
        /// папки решения.
        /// </summary>
        /// <param name="slnProject">Проект или папка решения</param>
        /// <returns>Перечисление загруженных проектов/подпроектов</returns>
        private IEnumerable<EnvDTE.Project> EnumProject(EnvDTE.Project slnProject)
        {
            // A supported C++ or C# project is yielded as a whole and not descended into. Anything
            // else is treated as a container, and only child items whose Object is a loaded
            // Project are walked, recursively, to any folder depth.
            if (Application.IsProjectKindSupported(slnProject.Kind) &&
                (CppProjectEngineInstance.IsCppProject(slnProject) ||
                VCsProjectEngine.IsCsProject(slnProject)))
            {
                yield return slnProject;
            }
            else if (slnProject.ProjectItems != null)
            {
                foreach (ProjectItem item in slnProject.ProjectItems)
                {
                    EnvDTE.Project sp = item.Object as EnvDTE.Project;
                    if (null != sp && !Application.ProjectUnloaded(sp))
                        foreach (var p in EnumProject(sp))
                            yield return p;
                }
            }
        }


        public string GetProjectGroupFilename()
        {
            return AppInstance.GetSolution();
        }

        public void OpenURLInIDEWindow(string url)
        {
            AppInstance.NavigateToURLInWindow(url);
        }

        public bool SearchForLine(uint TargetLineHash_Cur, uint TargetLineHash_Prev, uint TargetLineHash_Next)
        {
            // Passes the hashes of the target line and of its previous and next lines to
            // FindLineInMSVSDocument, which produces the result.
            return AppInstance.FindLineInMSVSDocument(TargetLineHash_Cur, TargetLineHash_Prev, TargetLineHash_Next);
        }

        public void GetActiveConfigurationAndPlatform(out string platform, out string configuration)
        {
            platform = null;
            configuration = null;
            // Both outputs stay null when the active configuration is not a
            // SolutionConfiguration2; the solution and its SolutionBuild must be available.
            EnvDTE80.SolutionConfiguration2 activeConf = DTE.Solution.SolutionBuild.ActiveConfiguration as EnvDTE80.SolutionConfiguration2;
            if (null != activeConf)
            {
                platform = activeConf.PlatformName;
                configuration = activeConf.Name;
            }
        }

        private void BuildCancelBeforeExecute(string Guid, int ID, object CustomIn, object CustomOut, ref bool CancelDefault)
        {
            // A cancel command issued while no build runs is ignored, so BuildCanceled only ever
            // refers to the current build.
            if (BuildInProgress)
            {
                BuildCanceled = true;
            }
        }

        // After a Tools.Options command, the color theme is rescanned and each open window is
        // repainted; nothing happens if the error list control was never created, and the search
        // and report windows are updated only if they exist.
        private void ToolsOptionsAfterCommandExecute(string Guid, int ID, object CustomIn, object CustomOut)
        {
            if (DynamicErrorListControl.Instance != null)
            {
                ColorThemeManager.Manager.RescanColorTheme();

                DynamicErrorListControl.Instance.UpdateColorTheme();

                if (EVBENORSearchWindow.Instance != null)
                {
                    EVBENORSearchWindow.Instance.UpdateColorTheme();
                }

                if (ReportWindow.Instance != null)
                {
                    ReportWindow.Instance.UpdateColorTheme();
                }
            }
        }

        public static EnvDTE80.DTE2 DTE
        {
            get
            {
                // Returns the cached object when it exists; otherwise it asks the service provider
                // through Package, caches the result and returns it, and returns null while
                // Package is unset.
                if (m_dte != null)
                {
                    return m_dte;
                }

                if (Package != null)
                {
                    m_dte = (EnvDTE80.DTE2)(Package.GetService(typeof(EnvDTE._DTE)) as EnvDTE.DTE);
                    return m_dte;
                }

                return null;
            }
        }

        public static IVsSolution _IVsSolution
        {
            get
            {
                // Not cached; each read asks the service provider again and requires Package to be
                // set.
                return (IVsSolution)Package.GetService(typeof(SVsSolution));
            }
        }

        #region CommandMapping
        public OleMenuCommand AddCommand(int id, EventHandler eh)
        {
            // The service is fetched again for each command and stored in MCS. When it is
            // unavailable the command is not created and null is returned.
            MCS = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (null != MCS)
            {
                CommandID cmd = new CommandID(GuidList.guidObmeRixCmdSet, id);
                OleMenuCommand menuItem = new OleMenuCommand(eh, cmd);
                // With this set, an argument typed after the command name in the Command Window
                // arrives as OleMenuCmdEventArgs.InValue, which GetParamFromEventArgs reads.
                menuItem.ParametersDescription = "$"; // make sure we can receive parameters
                MCS.AddCommand(menuItem);
                return menuItem;
            }
            return null;
        }

        void AnalyzewithObmeRixSln_BeforeQueryStatus(object sender, EventArgs e)
        {
            OleMenuCommand pMenu = sender as OleMenuCommand;
            if (pMenu == null)
            {
                return;
            }
            pMenu.Visible = true;
            // The solution command is always visible and is disabled while an analysis is running.
            pMenu.Enabled = !ProcessingStarted.IsRunning;
        }

        /// <summary>
        /// This method enabling or disabling command in the Solution Explorer context menu
        /// only if we have supported projects or project items selected
        /// </summary>
        void AnalyzewithObmeRix_BeforeQueryStatus(object sender, EventArgs e)
        {
            OleMenuCommand pMenu = sender as OleMenuCommand;
            if (pMenu == null)
            {
                return;
            }

            // Visible only when some selected node is a C++ or C# project or source file, or a
            // solution folder that contains such a project; the loop stops at the first match.
            var items = DTE.SelectedItems;
            bool enable = false;

            try
            {
                foreach (SelectedItem item in items)
                {
                    if ((null != item.Project && (CppProjectEngineInstance.IsCppProject(item.Project) || VCsProjectEngine.IsCsProject(item.Project))) ||
                        (null != item.ProjectItem && (CppProjectEngineInstance.IsCPPSource(item.ProjectItem) || VCsProjectEngine.IsCsSourceFile(item.ProjectItem))))
                    {
                        enable = true;
                        break;
                    }
                    else if (null != item.Project && null != item.Project.ProjectItems)
                    {
                        // Solution folders handling
                        if (CheckableItemsPresentInSolutionFolder(item.Project))
                        {
                            enable = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any COM failure while inspecting the selection hides the command instead of
                // letting the exception reach the shell.
                enable = false;
            }
            pMenu.Visible = enable;
            // Visibility and enablement are decided separately, so a visible command can still be
            // disabled during a running analysis.
            pMenu.Enabled = !ProcessingStarted.IsRunning;
        }

        // Depth-first search through nested solution folders that returns true at the first C++ or
        // C# project; it checks project nodes only, not source files.
        private bool CheckableItemsPresentInSolutionFolder(EnvDTE.Project treeNode)
        {
            if (CppProjectEngineInstance.IsCppProject(treeNode) || VCsProjectEngine.IsCsProject(treeNode))
            {
                return true;
            }
            else if (null != treeNode.ProjectItems)
            {
                foreach (ProjectItem item in treeNode.ProjectItems)
                {
                    if (item.Object is EnvDTE.Project)
                    {
                        var project = (EnvDTE.Project)item.Object;
                        if (CheckableItemsPresentInSolutionFolder(project))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        internal void ProcessSelectedItems(object sender, EventArgs e)
        {
            AppInstance.ProcessSelectedItems();
        }

        internal void ProcessSolution(object sender, EventArgs e)
        {
            // The argument typed in the Command Window, or an empty string when the command comes
            // from a menu, is passed to ProcessSolution together with false.
            string ParamFromArgs = GetParamFromEventArgs(e);
            AppInstance.ProcessSolution(ParamFromArgs, false);
        }

        private void ProcessCurrentProject(object sender, EventArgs e)
        {
            AppInstance.ProcessCurrentProject();
        }

        private void ProcessCurrentFile(object sender, EventArgs e)
        {
            AppInstance.ProcessCurrentFile();
        }

        private void ProcessOpenFiles(object sender, EventArgs e)
        {
            AppInstance.ProcessOpenFiles();
        }

        private void ShowOptions(object sender, EventArgs e)
        {
            try
            {
                // Opens Tools.Options on the page identified by the option page type's GUID; any
                // failure shows a warning instead of propagating.
                AppInstance.ExecuteDTECommand("Tools.Options", typeof(OptionsPageCommon).GUID.ToString());
            }
            catch (Exception)
            {
                Utility.WarningMessage(Resources.UnableToShowOptions);
            }
        }

        private void ShowRegistration(object Sender, System.EventArgs e)
        {
            try
            {
                AppInstance.ExecuteDTECommand("Tools.Options", typeof(OptionsPageRegistration).GUID.ToString());
            }
            catch (Exception)
            {
                Utility.WarningMessage(Resources.UnableToShowOptions);
            }
        }

        private void ResetErrorstoDefaults(object sender, EventArgs e)
        {
            if (Utility.QuestionMessage(Resources.ErrorsReset) == DialogResult.Yes)
            {
                SettingsManager.Instance.ResetErrorsToDefaults();

                // After the reset the toolstrip buttons are set back to their initial state and
                // the list is refreshed, but only if the error list pane already exists.
                if (EVBENORErrorList_pane != null)
                {
                    EVBENORErrorList_pane.control.SetInitialToolstripButtonsCheckState();
                    EVBENORErrorList_pane.control.RefreshErrorList();
                }
            }
        }

        private void ResetSettingstoDefaults(object sender, EventArgs e)
        {
            if (Utility.QuestionMessage(Resources.SettingsReset) == DialogResult.Yes)
            {
                // Unlike the error reset, this does not reset the toolstrip buttons; it only
                // refreshes the list when the pane exists.
                SettingsManager.Instance.ResetToDefaults();
                if (EVBENORErrorList_pane != null)
                {
                    EVBENORErrorList_pane.control.RefreshErrorList();
                }
            }
        }

        private void ExportConfig(object sender, EventArgs e)
        {
            SettingsManager.Instance.ExportConfig();
        }

        private void ImportConfig(object sender, EventArgs e)
        {
            SettingsManager.Instance.ImportConfig();
        }

        private void SaveLog(object sender, EventArgs e)
        {
            // The file path can come from a Command Window argument; from a menu the argument is
            // empty and SaveLog receives an empty string.
            string ParamFromArgs = GetParamFromEventArgs(e);
            ProcessingEngine.Instance.SaveLog(ParamFromArgs);
        }

        private void SaveCurrentLog(object sender, EventArgs e)
        {
            ProcessingEngine.Instance.SaveCurrentLog();
        }

        private void ShowRetiredMessageWizzard(object sender, EventArgs e)
        {
            try
            {
                // Returns silently when BackGroundLoadingCheck refuses, so the dialog never opens
                // during background solution load. The catch clauses below go from specific to
                // general, so a version mismatch is logged with its project name, message-base
                // errors are shown to the user, and anything else is reported as an internal
                // error.
                if (!AppInstance.BackGroundLoadingCheck())
                {
                    return;
                }
                ShowModalDialogForIDE(new BelraVex.ObmeRix.UI.MessageBaseDialog(BelraVex.ObmeRix.UI.DynamicErrorList.DynamicErrorListControl.Instance));
            }
            catch (MismatchVersionException ex)
            {
                Utility.LogMessageFromExtensionInBackground(string.Empty, ex.Message, ex.ProjectName);
            }
            catch (MessageBaseException ex)
            {
                Utility.ErrorMessage(ex.Message, EnvironmentUtils.GetAppName());
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        private void ShowStatisticsWizzard(object sender, EventArgs e)
        {
            try
            {
                if (!AppInstance.BackGroundLoadingCheck())
                {
                    return;
                }
                ShowModalDialogForIDE(new BelraVex.ObmeRix.UI.StatisticsDialog());
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        private void EnableIncrementalAnalysis(object sender, EventArgs e)
        {
            CommandID cmd = new CommandID(GuidList.guidObmeRixCmdSet, (int)PkgCmdIDList.cmdidIncrementalAnalysis);
            // Flips the check mark and saves the new state immediately, so the choice survives IDE
            // restarts.
            MenuCommand menuCmd = MCS.FindCommand(cmd);

            if (menuCmd != null)
                menuCmd.Checked = !menuCmd.Checked;

            SettingsManager.Instance.Settings.IncrementalAnalysis = menuCmd.Checked;
            SettingsManager.Instance.Save();
        }

        private void IncrementalCommands_BeforeQuerryStatus(object sender, EventArgs e)
        {
            try
            {
                OleMenuCommand btn = sender as OleMenuCommand;
                if (btn == null)
                    return;

                // Disabled while MSBuild integration is on, because BuildEvents_OnBuildBegin takes
                // the MSBuild branch and returns before reaching incremental analysis.
                btn.Enabled = !SettingsManager.Instance.Settings.EnableMSBuildIntegration;
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        private void LoadLog(object sender, EventArgs e)
        {
            string ParamFromArgs = GetParamFromEventArgs(e);
            // The error list is shown first so its pane exists before LoadLog puts the loaded
            // messages into it.
            ShowDynamicErrorList(null, null);
            ProcessingEngine.Instance.LoadLog(ParamFromArgs);
        }

        private void ShowDocumentationPdf(object sender, EventArgs e)
        {
            Utility.ShowDocumentationPdf();
        }

        private void AskSupport(object sender, EventArgs e)
        {
            AppInstance.AskSupport();
        }

        private void TestGUI(object sender, EventArgs e)
        {
            Utility.TestGUI();
        }

        private void CheckForUpdate(object sender, EventArgs e)
        {
            ProcessingEngine.Instance.NeedUpdate(true);
        }

        private void ShowDocumentationHtml(object sender, EventArgs e)
        {
            AppInstance.ShowDocumentationHtml();
        }

        private void ShowDocumentationOutput(object sender, EventArgs e)
        {
            AppInstance.ShowDocumentationOutputWindow();
        }

        // for export and import
        private string GetParamFromEventArgs(EventArgs e)
        {
            string param = string.Empty;
            try
            {
                // A null argument, or an EventArgs that is not OleMenuCmdEventArgs, throws here;
                // the exception goes to ProcessInternalError and the result stays an empty string.
                OleMenuCmdEventArgs ex = (OleMenuCmdEventArgs)e;
                if (ex.InValue != null)
                {
                    param = ex.InValue.ToString();
                }

            } catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
            return param;
        }

        #endregion

        /// <summary>
        /// This function is the callback used to execute a command when the a menu item is clicked.
        /// See the Initialize method to see how the menu item is associated to this function using
        /// the OleMenuCommandService service and the MenuCommand class.
        /// </summary>
        internal void ShowDynamicSearchWIndow(object sender, EventArgs arguments)
        {
            try
            {
                // When the error list pane has not been created yet, the command that shows it
                // runs first, so the search window opens together with it.
                if (EVBENORErrorList_pane == null)
                {
                    AppInstance.ExecuteDTECommand("ObmeRix.ShowObmeRixOutputWindow");
                }

                // InitializeDynamicSearchWindow reports its own failures, so a pane that could not
                // be created surfaces below as an exception, which the outer catch reports.
                InitializeDynamicSearchWindow();
                IVsWindowFrame windowFrame = EVBENORSearch_Pane.Frame as IVsWindowFrame;
                if (windowFrame == null)
                {
                    // A pane without a frame is turned into a COMException with resource message
                    // @102 and reported through ProcessInternalError like other failures.
                    throw new COMException(GetResourceString("@102"));
                }
                ErrorHandler.ThrowOnFailure(windowFrame.Show());
                if (EVBENORSearchWindow.Instance != null)
                {
                    EVBENORSearchWindow.Instance.UpdateColorTheme();
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        internal void ShowDynamicErrorList(object sender, EventArgs arguments)
        {
            try
            {
                InitializeDynamicErrorList();

                IVsWindowFrame windowFrame = EVBENORErrorList_pane.Frame as IVsWindowFrame;
                if (windowFrame == null)
                {
                    throw new COMException(GetResourceString("@102"));
                }
                ErrorHandler.ThrowOnFailure(windowFrame.Show());

                if (EVBENORErrorList_pane.control != null)
                {
                    EVBENORErrorList_pane.control.UpdateColorTheme();
                    // Theme colors are applied each time the window is shown, then DumpTestData is
                    // called on the same control.
                    EVBENORErrorList_pane.control.DumpTestData();
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        internal void NavigateToNext(object sender, EventArgs e)
        {
            if (EVBENORErrorList_pane == null)
                return;
            // IsOnScreen reports 1 only when the frame is visible, so the navigation hotkeys do
            // nothing while the output pane is hidden or was never created.
            int shown;
            (EVBENORErrorList_pane.Frame as IVsWindowFrame).IsOnScreen(out shown);
            if (shown == 1){
                EVBENORErrorList_pane.control.CycleMessage(true);
            }
        }

        internal void NavigateToPrev(object sender, EventArgs e)
        {
            if (EVBENORErrorList_pane == null)
                return;

            int shown;
            (EVBENORErrorList_pane.Frame as IVsWindowFrame).IsOnScreen(out shown);
            if (shown == 1)
            {
                EVBENORErrorList_pane.control.CycleMessage(false);
            }
        }

        // Pairs an IDE system color id with the local palette slot its color should fill.
        private sealed class VSColorThemeIndexes
        {
            public readonly int ID;
            public readonly EVBENORColorIndexes EVBENORIndex;
            public VSColorThemeIndexes(int id, EVBENORColorIndexes PVSID)
            {
                this.ID = id;
                this.EVBENORIndex = PVSID;
            }
        }

        // Reads each listed IDE color and stores it under its palette slot. Several slots share
        // one IDE id, but every slot appears once, so Hashtable.Add never meets a duplicate key.
        public Hashtable GetCurrentColorsForTheme(out bool result)
        {
            Hashtable ColorPallete = new Hashtable();
            try
            {
                List<VSColorThemeIndexes> Colors2Extract = new List<VSColorThemeIndexes>
                {
                    new VSColorThemeIndexes(-68, EVBENORColorIndexes.GridHeaderBackground),
                    new VSColorThemeIndexes(-69, EVBENORColorIndexes.GridHeaderText),

                    new VSColorThemeIndexes(-217, EVBENORColorIndexes.GridBackground),
                    new VSColorThemeIndexes(-219, EVBENORColorIndexes.GridText),
                    new VSColorThemeIndexes(-51, EVBENORColorIndexes.GridLink),

                    new VSColorThemeIndexes(-20, EVBENORColorIndexes.ToolStripPressedButtonBackground),
                    new VSColorThemeIndexes(-25, EVBENORColorIndexes.ToolStripPressedButtonText),
                    new VSColorThemeIndexes(-19, EVBENORColorIndexes.ToolStripPressedButtonBorder),
                    new VSColorThemeIndexes(-22, EVBENORColorIndexes.ToolStripUnPressedButtonText),

                    new VSColorThemeIndexes(-13, EVBENORColorIndexes.ToolStripBackgroundGradientBegin),
                    new VSColorThemeIndexes(-15, EVBENORColorIndexes.ToolStripBackgroundGradientMiddle),
                    new VSColorThemeIndexes(-14, EVBENORColorIndexes.ToolStripBackgroundGradientEnd),

                    new VSColorThemeIndexes(-202, EVBENORColorIndexes.ToolStripSeparatorHighlight),
                    new VSColorThemeIndexes(-311, EVBENORColorIndexes.ToolStripSeparatorBackground),

                    new VSColorThemeIndexes(-413, EVBENORColorIndexes.SearchFieldUnfocusedBackground),
                    new VSColorThemeIndexes(-274, EVBENORColorIndexes.SearchFieldBackground),
                    new VSColorThemeIndexes(-274, EVBENORColorIndexes.SearchFieldText),

                    new VSColorThemeIndexes(-162, EVBENORColorIndexes.ToolWindowBackgroundCommon),

                    new VSColorThemeIndexes(-472, EVBENORColorIndexes.PropertyGridBorder),
                    new VSColorThemeIndexes(-170, EVBENORColorIndexes.PropertyGridTextBold),
                    new VSColorThemeIndexes(-201, EVBENORColorIndexes.PropertyGridText),
                    new VSColorThemeIndexes(-266, EVBENORColorIndexes.PropertyComboBoxBackground),
                    new VSColorThemeIndexes(-170, EVBENORColorIndexes.PropertyComboBoxText),

                    new VSColorThemeIndexes(-284, EVBENORColorIndexes.MenuBackgroundGradientBegin),
                    new VSColorThemeIndexes(-285, EVBENORColorIndexes.MenuBackgroundGradientEnd),
                    new VSColorThemeIndexes(-290, EVBENORColorIndexes.MenuSubmenuGlyph),
                    new VSColorThemeIndexes(-289, EVBENORColorIndexes.MenuSeparatorBackground),
                    new VSColorThemeIndexes(-22, EVBENORColorIndexes.MenuText),
                    new VSColorThemeIndexes(-295, EVBENORColorIndexes.MenuMouseOverColorMain),
                    new VSColorThemeIndexes(-295, EVBENORColorIndexes.MenuMouseOverColor1),
                    new VSColorThemeIndexes(-298, EVBENORColorIndexes.MenuMouseOverColor2)
                };

                IVsUIShell2 shell = GetService(typeof(SVsUIShell)) as IVsUIShell2;
                uint col = 0;
                foreach (VSColorThemeIndexes ci in Colors2Extract)
                {
                    // GetVSSysColorEx returns a Win32 COLORREF laid out as 0x00BBGGRR, which
                    // ColorTranslator.FromWin32 decodes; for example 0x000000FF becomes pure red.
                    shell.GetVSSysColorEx(ci.ID, out col); //Note the complete BGR format
                    ColorPallete.Add(ci.EVBENORIndex, ColorTranslator.FromWin32((int)col));
                }
                result = true;
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
                // On any failure, such as the IVsUIShell2 service being unavailable, result is
                // false and the returned table holds only the colors added before the error.
                result = false;
            }
            return ColorPallete;
        }


        #region IVsInstalledProduct

        public int IdBmpSplash(out uint pIdBmp)
        {
            // Resource id 400 matches the IconResourceID given in the InstalledProductRegistration
            // attribute.
            pIdBmp = 400;
            return VSConstants.S_OK;
        }

        public int IdIcoLogoForAboutbox(out uint pIdIco)
        {
            pIdIco = 400;
            return VSConstants.S_OK;
        }

        public int OfficialName(out string pbstrName)
        {
            pbstrName = GetResourceString("@110");
            return VSConstants.S_OK;
        }

        public int ProductDetails(out string pbstrProductDetails)
        {
            pbstrProductDetails = GetResourceString("@112");
            return VSConstants.S_OK;
        }

        public int ProductID(out string pbstrPID)
        {
            // This literal repeats the version passed to InstalledProductRegistration and traced
            // in Initialize; changing only one of them makes the About box and the trace disagree.
            pbstrPID = "6.0.15162.1";
            return VSConstants.S_OK;
        }

        #endregion

        #region Resource string

        /// <summary>
        /// Функция, позволяющая получить значение ресурсной строки по её имени
        /// </summary>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        public string GetResourceString(string resourceName)
        {
            string resourceValue;
            // Works only after the package is sited; without the resource manager service an
            // InvalidOperationException is thrown, and a failed load throws through
            // ThrowOnFailure.
            IVsResourceManager resourceManager = (IVsResourceManager)GetService(typeof(SVsResourceManager));
            if (resourceManager == null)
            {
                throw new InvalidOperationException("Could not get SVsResourceManager service. Make sure the package is Sited before calling this method");
            }
            // The package's own GUID tells the resource manager which package's resources to
            // search.
            Guid packageGuid = this.GetType().GUID;
            int hr = resourceManager.LoadResourceString(ref packageGuid, -1, resourceName, out resourceValue);
            ErrorHandler.ThrowOnFailure(hr);
            return resourceValue;
        }

        public void HideReportWindow()
        {

            // Does nothing when the report pane was never created; unlike the show methods it lets
            // a frame failure propagate to the caller.
            if (Report_Pane != null)
            {
                IVsWindowFrame windowFrame = Report_Pane.Frame as IVsWindowFrame;
                if (windowFrame == null)
                {
                    throw new COMException(GetResourceString("@102"));
                }
                ErrorHandler.ThrowOnFailure(windowFrame.Hide());
            }

        }

        public void ShowDynamicReportWIndow()
        {
            try
            {
                InitializeDynamicReportWindow();
                IVsWindowFrame windowFrame = Report_Pane.Frame as IVsWindowFrame;
                if (windowFrame == null)
                {
                    throw new COMException(GetResourceString("@102"));
                }
                ErrorHandler.ThrowOnFailure(windowFrame.Show());
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        // The create flag of FindToolWindow makes the window on first use and returns the existing
        // one later. Failures are reported, not rethrown, so after a failure the pane field is
        // null, or keeps its earlier value if FindToolWindow itself threw.
        public void InitializeDynamicSearchWindow()
        {
            try
            {
                // Get the instance number 0 of this tool window. This window is single instance so this instance
                // is actually the only one.
                // The last flag is set to true so that if the tool window does not exists it will be created.
                EVBENORSearch_Pane = (DynamicSearchWindowPane)this.FindToolWindow(typeof(DynamicSearchWindowPane), 0, true);
                if (EVBENORSearch_Pane == null)
                {
                    throw new COMException(GetResourceString("@101"));
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        public void InitializeDynamicReportWindow()
        {
            try
            {
                // Same find-or-create pattern as the search window, for the single report window
                // instance.
                Report_Pane = (DynamicReportWindowPane)this.FindToolWindow(typeof(DynamicReportWindowPane), 0, true);
                if (Report_Pane == null)
                {
                    throw new COMException(GetResourceString("@101"));
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        public void InitializeDynamicErrorList()
        {
            try
            {
                // Get the instance number 0 of this tool window. This window is single instance so this instance
                // is actually the only one.
                // The last flag is set to true so that if the tool window does not exists it will be created.
                EVBENORErrorList_pane = (DynamicWindowPane)this.FindToolWindow(typeof(DynamicWindowPane), 0, true);
                // Every path that shows or writes to the error list calls this first, so
                // EVBENORErrorList_pane is set before the frame is used.
                if (EVBENORErrorList_pane == null)
                {
                    throw new COMException(GetResourceString("@101"));
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }
        #endregion
        



        #region EventHandlersSection

        /// <summary>
        /// Событие перед закрытием SLN решения
        /// </summary>
        public void SolutionEvents_BeforeClosing()
        {
            // An analysis still running when the solution closes is stopped.
            if (ProcessingStarted.IsRunning)
            {
                ProcessingEngine.Instance.StopAnalysis();
            }
        }
        
        /// <summary>
        /// Обработка событий по закрытию проектов внутри SLN решения
        /// </summary>
        /// <param name="project"></param>
        public void m_SolutionEvents_ProjectRemoved(EnvDTE.Project project)
        {
            // Only removal of a C++ project matters; during a run it sets
            // ProjectItemsHaveBeenChanged for the running analysis.
            if (!CppProjectEngineInstance.IsCppProject(project))
                return;

            if (ProcessingStarted.IsRunning)
                ProcessingStarted.ProjectItemsHaveBeenChanged = true;
        }

        /// <summary>
        /// Обработка срочного закрытия IDE в тот момент, когда идет проверка
        /// </summary>
        public void DTEEvents_OnBeginShutdown()
        {
            // The state is forced to LoadingCompleted before anything else, including the early
            // return in GUI test mode.
            BackgroundLoadingState = PackageBackgroundLoadingState.LoadingCompleted;
            if (Utility.GUITestMode)
            {
                return;
            }

            // The tray icon is hidden first so that it does not remain after the IDE process is
            // gone.
            if (EVBENORErrorList_pane != null)
            {
                EVBENORErrorList_pane.control.tray_EVBENOR.HideIcon();
            }

            if (ProcessingStarted.IsRunning)
            {
                // Raising WantShutdown signals the running analysis; when
                // ProcessingEngine.SafeToControlShutdown is true, this callback then blocks,
                // polling once per second, until the analysis reports it has stopped.
                Interlocked.Increment(ref WantShutdown);
                if (ProcessingEngine.SafeToControlShutdown)
                {
                    while (ProcessingStarted.IsRunning)
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                }
            }
            else
            {
                // With no analysis running, the log modification check runs for shutdown, except
                // when processing was started from the command line.
                if (!ProcessingEngine.Instance.RunFromCommandLine)
                    ProcessingEngine.Instance.LogModificationCheck(ProcessingEngine.LogModificationCheckType.OnShutwown);
            }
        }
        /// <summary>
        /// Meтод, слушающий вывод MSBUILD
        /// </summary>
        private void ProcessMSBuildOutput()
        {
            try
            {
                if (OutputWindowCtrlSWasPressed) return;
                // The ProcessingStarted scope marks analysis as running for the whole monitoring
                // pass, so build handlers and context menus see it as running, and disposal ends
                // that state on every return path.
                using (new ProcessingStarted(true))
                {
                    // The first sleep gives the build time to start writing output before the pane
                    // is read.
                    System.Threading.Thread.Sleep(1000);
                    ProcessingEngine.Instance.CurrentLogIsIncremental = true;

                    var OutputPane = AppInstance.GetOutputWindowPane();
                    if (OutputPane == null)
                    {
                        return;
                    }

                    // CurLine is the line where the next read starts. StateToBreak gives one extra
                    // pass after the build ends, so that output written just before the end is
                    // still read.
                    int CurLine = 1;
                    int StateToBreak = 0;

                    bool processing = false;

                    // If the build already finished during the first sleep, StateToBreak becomes 1
                    // and the loop makes exactly one pass: the top of the loop raises it to 2 and
                    // the loop condition then fails.
                    if (BuildInProgress == false)
                    {
                        StateToBreak = 1;
                    }
                    while (BuildInProgress || (StateToBreak == 1))
                    {
                        System.Threading.Thread.Sleep(1000);

                        if (StateToBreak == 1)
                        {
                            StateToBreak++;
                        }

                        string theWholeText = string.Empty;

                        var theDoc = OutputPane.TextDocument;
                        var EndPointEdit = theDoc.EndPoint.CreateEditPoint();

                        if (EndPointEdit.Line < CurLine)
                        {
                            CurLine = 1;
                        }
                        else if (EndPointEdit.Line > CurLine)
                        {
                            var SEditPoint = theDoc.CreateEditPoint(null);
                            SEditPoint.MoveToLineAndOffset(CurLine, 1);

                            // Reading starts at the line where the previous read ended, so the
                            // last line, which may have been incomplete, is read again. An
                            // announcement seen twice finds its log already deleted and is skipped
                            // by the File.Exists check.
                            theWholeText = SEditPoint.GetText(EndPointEdit);
                            CurLine = EndPointEdit.Line;

                            if (processing == false)
                            {
                                // Processing starts only at the first chunk containing this marker
                                // string; output before it is ignored.
                                if (theWholeText.Contains("18DF5634-F266-4151-A818-01F9556C0C61"))
                                {
                                    processing = true;
                                    // If the log modification check refuses, the thread returns
                                    // without clearing the list or running post-analysis actions.
                                    if (!ProcessingEngine.Instance.LogModificationCheck(ProcessingEngine.LogModificationCheckType.MSBuild))
                                    {
                                        return;
                                    }

                                    DynamicErrorListControl.Instance.ClearErrorList();
                                    AppInstance.ExecuteDTECommand("ObmeRix.ShowObmeRixOutputWindow");
                                    AppInstance.ExecuteDTECommand("View.Output");

                                    ProcessingEngine.EVBENORWindowIsVisible = false;
                                }
                            }

                            if (processing == true)
                            {
                                if (theWholeText.Contains("EVBENOR-Studio: analyzer output was written to "))
                                {
                                    foreach (string curLine in theWholeText.Split('\n'))
                                    {
                                        if (curLine.Contains("EVBENOR-Studio: analyzer output was written to "))
                                        {
                                            // The first quoted substring on the line is the log
                                            // path and the second is the project path. For a line
                                            // ending in written to "C:\t\a.log" "C:\p\x.vcxproj",
                                            // UnparsedLogPath is C:\t\a.log and ProjectPath is
                                            // C:\p\x.vcxproj; a line without quotes gives an empty
                                            // path that File.Exists rejects.
                                            var match = Regex.Match(curLine, "\".*?\"");

                                            string UnparsedLogPath = match.Value;
                                            if (!string.IsNullOrEmpty(UnparsedLogPath)) UnparsedLogPath = UnparsedLogPath.Trim('\"').Trim();

                                            string ProjectPath = match.NextMatch().Value;
                                            if (!string.IsNullOrEmpty(ProjectPath)) ProjectPath = ProjectPath.Trim('\"').Trim();

                                            if (File.Exists(UnparsedLogPath))
                                            {
                                                ProcessingEngine.Instance.ProcessUnparsedOutput(UnparsedLogPath, ProjectPath);
                                                try
                                                {
                                                    // The temporary log is deleted after it is
                                                    // processed; a delete failure is only logged, so the
                                                    // remaining lines are still handled.
                                                    File.Delete(UnparsedLogPath);
                                                }
                                                catch (Exception ex)
                                                {
                                                    Utility.LogMessageFromExtension(string.Empty, string.Format(BelraVex.ObmeRix.Resources.UnableToDeleteTMPUnparsedLog, UnparsedLogPath), string.Empty);
                                                }
                                            }
                                        }
                                    }
                                }

                                // The first pass that reads new text after the build ended raises
                                // StateToBreak from 0 to 1, allowing one more pass. On that pass
                                // the top of the loop raises it to 2 and the loop then ends.
                                if (!BuildInProgress)
                                {
                                    StateToBreak++;
                                }
                            }
                        }

                    }

                    // Post-analysis actions run only when the start marker was seen during this
                    // build.
                    if (processing)
                    {
                        ProcessingEngine.Instance.PerformPostAnalysisActions(false, VsIncrementalType.IncrementalBuildType, false, false);
                    }
                }
            }
            catch (COMException)
            {
            }
            catch (System.IO.FileNotFoundException)
            {
                // The message appears once; after that the flag makes every later call return at
                // its first line.
                if (!OutputWindowCtrlSWasPressed)
                {
                    OutputWindowCtrlSWasPressed = true;
                    Utility.ErrorMessage(Resources.OutputWindowCtrlS, EnvironmentUtils.GetAppName());
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Получение имён obj-файлов при использовании решений от Visual Studio
        /// </summary>
        /// <param name="files">Файлы, которые подлежат анализу при сборке</param>
        public void FillIncrementalObjFiles(List<EnvDTE.ProjectItem> files)
        {
            // Items that are neither C++ sources nor C# sources leave filename empty and are
            // skipped. Keys already in the map are skipped, so C# files of one project share one
            // entry, the first file seen.
            foreach (EnvDTE.ProjectItem file in files)
            {
                string filename = string.Empty;
                Application.HierarchyFileType filetype = Application.HierarchyFileType.CppSource;
                if (CppProjectEngineInstance.IsCPPSource(file))
                {
                    filename = CppProjectEngineInstance.GetObjectFileNameForProjectItem(file);

                    // Without an engine-supplied name, the path is the project directory plus the
                    // source's base name with .obj, so a.cpp in C:\p\x.vcxproj gives C:\p\a.obj.
                    if (string.IsNullOrEmpty(filename))
                    {
                        filename = Path.GetDirectoryName(file.ContainingProject.FullName) + @"\" +
                            Path.GetFileNameWithoutExtension(Application.GetSourceFilename(file)) + ".obj";
                    }
                    else
                    {
                        // A relative object name is taken as relative to the project directory.
                        if (!Path.IsPathRooted(filename))
                        {
                            filename = Path.GetDirectoryName(file.ContainingProject.FullName) + Path.DirectorySeparatorChar + filename;
                        }
                    }

                    // A path with neither file name nor extension ends in a separator and names a
                    // folder, so the source's base name plus .obj is added; a path with a file
                    // name but no extension only gets .obj appended, so C:\p\Debug\a becomes
                    // C:\p\Debug\a.obj.
                    if (string.IsNullOrEmpty(Path.GetExtension(filename)) && string.IsNullOrEmpty(Path.GetFileName(filename)))
                    {
                        filename += Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(Application.GetSourceFilename(file)) + ".obj";
                    }
                    else if (string.IsNullOrEmpty(Path.GetExtension(filename)) && !string.IsNullOrEmpty(Path.GetFileName(filename)))
                    {
                        filename = filename + ".obj";
                    }
                }
                else if (VCsProjectEngine.IsCsSourceFile(file))
                {
                    filetype = Application.HierarchyFileType.CsProject;
                    // For C# sources the project's output path stands in for the object file and
                    // the kind is set to CsProject.
                    filename = VCsProjectEngine.GetOutputPath(file.ContainingProject);
                }

                if (!string.IsNullOrWhiteSpace(filename) && !IncrementalOBJFiles.ContainsKey(filename))
                {
                    // The timestamp is taken now, before the build writes anything, and is null
                    // for an output that does not exist yet.
                    IncrementalOBJFiles.Add(filename,
                        new Tuple<EnvDTE.ProjectItem, DateTime?, Application.HierarchyFileType>(file, 
                            (File.Exists(filename) ? (DateTime?)File.GetLastWriteTime(filename) : (DateTime?)null),
                            filetype));
                }
            }
        }

        private List<EnvDTE.Project> GetSelectedProjects()
        {
            List<EnvDTE.Project> projects = new List<EnvDTE.Project>();
            object[] ActiveProjects = null;
            try
            {
                // A failure reading the active projects returns null, which makes the caller fall
                // back to the project of the current file.
                ActiveProjects = (object[])DTE.ActiveSolutionProjects;
            }
            catch (Exception)
            {
                return null;
            }
           
            // With no active project, a solution with exactly two top-level projects uses the
            // first one (DTE collections are 1-based) unless it is excluded from the build. Any
            // other count returns null.
            if (ActiveProjects.Length == 0)
            {
                if (DTE.Solution.Projects.Count == 2) // Fix for Incremental Analysis in a project with a library
                {
                    if (!AppInstance.ProjectExcludedFromBuild(DTE.Solution.Projects.Item(1)))
                    {
                        projects.Add(DTE.Solution.Projects.Item(1));
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                // Non-project entries, projects that are neither C++ nor C#, and projects excluded
                // from the build are dropped; if all are dropped the result is an empty list, not
                // null, and the caller does not fall back.
                foreach (object proj in ActiveProjects)
                {
                    EnvDTE.Project project = proj as EnvDTE.Project;
                    if (project == null)
                    {
                        continue;
                    }

                    if (CppProjectEngineInstance.IsCppProject(project) || VCsProjectEngine.IsCsProject(project))
                    {
                        if (!AppInstance.ProjectExcludedFromBuild(project))
                        {
                            projects.Add(project);
                        }
                    }
                }
            }
            return projects;
        }

        private void PrepareForIncrementalAnalysis(EnvDTE.vsBuildScope scope, EnvDTE.vsBuildAction action)
        {
            try
            {
                // Only a plain Build is prepared. Rebuild, clean and other actions return before
                // IncrementalOBJFiles is cleared, and BuildEvents_OnBuildDone skips them because
                // Baction is not Build.
                if (action != EnvDTE.vsBuildAction.vsBuildActionBuild)
                {
                    return;
                }

                var files = new List<EnvDTE.ProjectItem>();
                if (scope == EnvDTE.vsBuildScope.vsBuildScopeBatch || scope == EnvDTE.vsBuildScope.vsBuildScopeProject)
                {
                    // A null result falls back to the project containing the current file, if
                    // there is one.
                    var projects = GetSelectedProjects();
                    if (projects == null)
                    {
                        var currentItem = AppInstance.GetCurrentFile();
                        if (currentItem is EnvDTE.ProjectItem && currentItem.ContainingProject != null)
                        {
                            projects = new List<EnvDTE.Project>();
                            projects.Add(currentItem.ContainingProject);
                        }
                    }

                    // The active-configuration patterns are cleared before enumerating the
                    // projects for this build.
                    AppInstance.PatternsForActiveConfigurations.Clear();
                    if (projects != null)
                    {
                        foreach (object selItem in projects)
                        {
                            EnvDTE.Project selectedProject = selItem as EnvDTE.Project;
                            if (selectedProject != null)
                            {
                                if (Application.IsProjectKindSupported(selectedProject.Kind))
                                {
                                    IVsHierarchy hierarchy = Application.ToHierarchy(selectedProject);
                                    if (CppProjectEngineInstance.IsCppProject(selectedProject))
                                    {
                                        AppInstance.EnumHierarchyItemsFlat((uint)VSConstants.VSITEMID.Root, hierarchy, 0, false, files, false, Application.HierarchyFileType.CppSource);
                                    }
                                    else if (VCsProjectEngine.IsCsProject(selectedProject))
                                    {
                                        AppInstance.EnumHierarchyItemsFlat((uint)VSConstants.VSITEMID.Root, hierarchy, 0, false, files, false, Application.HierarchyFileType.CsProject);
                                    }
                                }
                            }
                        }
                    }
                }
                else if (scope == EnvDTE.vsBuildScope.vsBuildScopeSolution || scope == 0)
                {
                    // Solution scope, or a scope of 0, walks every loaded top-level project
                    // through its solution folders, taking all supported file kinds.
                    if (DTE.Solution != null)
                    {
                        if (DTE.Solution.Projects != null)
                        {
                            AppInstance.PatternsForActiveConfigurations.Clear();

                            try
                            {
                                foreach (object curProject in DTE.Solution.Projects)
                                {
                                    EnvDTE.Project project = curProject as EnvDTE.Project;
                                    if (project != null)
                                    {
                                        if (!Application.ProjectUnloaded(project))
                                        {
                                            AppInstance.WalkSolutionFolders(project, ref files, Application.HierarchyFileType.AllSupportedTypes);
                                        }
                                    }
                                }
                            }
                            catch (System.OutOfMemoryException)
                            {
                                // If walking the solution runs out of memory, the partial list is
                                // dropped and the files are gathered again with
                                // GetFilesForAnalysisForSolution.
                                files.Clear();
                                AppInstance.GetFilesForAnalysisForSolution(files, false, Application.HierarchyFileType.AllSupportedTypes);
                            }
                        }
                    }
                }

                // The map is always rebuilt from this build's files; when none were found it stays
                // empty and BuildEvents_OnBuildDone returns early.
                IncrementalOBJFiles.Clear();
                if (files.Count > 0) FillIncrementalObjFiles(files);
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        public void BuildEvents_OnBuildBegin(EnvDTE.vsBuildScope scope, EnvDTE.vsBuildAction action)
        {
            try
            {
                // Both flags are set before the running-analysis check, so cancel tracking and the
                // MSBuild output monitor see the correct build state even when the rest is
                // skipped.
                BuildInProgress = true;
                BuildCanceled = false;

                // A build started while an analysis is running triggers no further analysis from
                // this handler.
                if (ProcessingStarted.IsRunning)
                {
                    return;
                }

                if (SettingsManager.Instance.Settings.EnableMSBuildIntegration)
                {
                    // With MSBuild integration the output monitor runs on a new STA thread and
                    // incremental preparation is skipped for this build.
                    Utility.RunCommandInThread(new ThreadStart(ProcessMSBuildOutput), ApartmentState.STA);
                    return;
                }

                if (SettingsManager.Instance.Settings.IncrementalAnalysis && AppInstance.AllowIncrementalAnalysis)
                {
                    AppInstance.ExecuteDTECommand("ObmeRix.ShowObmeRixOutputWindow");
                    // Checks that the error list pane exists, because the incremental run later
                    // writes into it. The ShowObmeRixOutputWindow command just above is
                    // expected to create it; if it did not, incremental analysis is skipped.
                    if (EVBENORErrorList_pane == null)
                    {
                        return;
                    }
                    AppInstance.ExecuteDTECommand("View.Output");
                    ProcessingEngine.EVBENORWindowIsVisible = false;

                    // The action is saved for BuildEvents_OnBuildDone, which runs the incremental
                    // analysis only after a plain Build.
                    Baction = action;
                    PrepareForIncrementalAnalysis(scope, Baction);
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        public void BuildEvents_OnBuildDone(EnvDTE.vsBuildScope scope, EnvDTE.vsBuildAction action)
        {
            try
            {
                // Clearing this ends the loop in ProcessMSBuildOutput after its one extra pass.
                BuildInProgress = false;

                // A canceled build resets the flag, so the next build starts clean, and its files
                // are not analyzed.
                if (BuildCanceled)
                {
                    BuildCanceled = false;
                    return;
                }

                if (ProcessingStarted.IsRunning)
                {
                    return;
                }

                // An empty map means nothing was prepared at build begin, for example because
                // incremental analysis was off, so there is nothing to analyze.
                if (IncrementalOBJFiles.Count.Equals(0))
                {
                    return;
                }

                if (Baction == EnvDTE.vsBuildAction.vsBuildActionBuild)
                {
                    if (DTE.ToolWindows.OutputWindow == null)
                    {
                        return;
                    }

                    OutputWindowPane OutputPane = AppInstance.GetOutputWindowPane();

                    if (OutputPane != null)
                    {
                        try
                        {
                            TextDocument doc = OutputPane.TextDocument;
                            // The whole Output pane text is read once and searched for linker
                            // errors; a failure while reading is ignored and analysis continues.
                            string wholeText = doc.StartPoint.CreateEditPoint().GetText(doc.EndPoint.CreateEditPoint());
                            // check if "Rebuild Solution" command is started
                            // and we have LNK1901 & (LNK1902 & LNK1903)
                            // or LNK1104 error (The LNK error messages may vary from locale to locale)
                            Regex regex = new Regex("(error(\\s)){1}(LNK|lnk|Lnk){1}((\\d){4}:)");
                            // The pattern matches text such as error LNK2019: but not warning
                            // LNK4098:, so any linker error in the output cancels incremental
                            // analysis for this build.
                            if (regex.IsMatch(wholeText))
                            {
                                return;
                            }
                        }
                        catch (Exception)
                        {
                            // supress any exceptions here
                        }
                    }
                    else
                    {
                        return;
                    }

                    // process OBJ files with Incremental Analysis
                    if (IncrementalOBJFiles.Count > 0)
                    {
                        // Runs incremental analysis over the output files recorded in
                        // IncrementalOBJFiles at build begin.
                        AppInstance.ProcessIncrementalFiles();
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        #endregion
    }
}
