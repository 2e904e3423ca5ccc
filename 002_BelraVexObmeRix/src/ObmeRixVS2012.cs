/*
 * Connects Visual Studio to the analysis engine by registering menu command handlers, caching
 * shell services and panes in static fields, and answering the engine's callbacks for editors,
 * projects, dialogs and the status bar. The constructor registers the instance with
 * ProcessingEngine, and Initialize then sets the static Package, which the DTE property needs
 * before it can return anything. Solution-load callbacks record progress in
 * BackgroundLoadingState. Build begin and build done drive analysis in one of two ways. With
 * MSBuild integration on, a background thread tails the build output pane and hands analyzer
 * result files to the engine. Otherwise build begin records object-file timestamps in
 * IncrementalOBJFiles, and build done starts incremental analysis on them.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Microsoft.Win32;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using System.Windows.Forms;
using BelraVex.ObmeRix.UI;
using System.Collections;
using BelraVex.ObmeRix.UI.DynamicErrorList;
using BelraVex.ObmeRix.CommonTypes;
using System.Threading;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using EnvDTE;
using EnvDTE80;
using System.ComponentModel.Design;
using System.IO;
using System.Reflection;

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
    /// register itself and its components with the shell.These attributes tell the pkgdef creation
    /// utility what data to put into .pkgdef file.
    ///
    /// </summary>
    [ProvideAutoLoad(UIContextGuids80.NoSolution)]
    [PackageRegistration(UseManagedResourcesOnly = true)]
    [InstalledProductRegistration("#110", "#112", CommonTypes.EnvironmentUtils.EVBENORVersion, IconResourceID = 400)]//Info on this package for Help/About
    [ProvideLoadKey("Standard", "6.0", "EVBENOR-Studio", "OOO \"BelraVex\"", 100)]
    [Microsoft.VisualStudio.Shell.ProvideMenuResource("Menus.ctmenu", 1)]
    [Guid("0fae5799-cec7-406e-bf47-b505e6fd695d")]
    [ProvideToolWindow(typeof(DynamicWindowPane), Orientation = ToolWindowOrientation.Right, Style = VsDockStyle.Tabbed, Window = "{34E76E81-EE4A-11D0-AE2E-00A0C90FFFC3}", Transient = true, Width = 500, Height = 250, PositionX = 300, PositionY = 300)]
    [ProvideToolWindow(typeof(DynamicSearchWindowPane), Orientation = ToolWindowOrientation.none, Style = VsDockStyle.Float, Window = "{CF2DDC32-8CAD-11D2-9302-005345000000}", Transient = true, Width = 300, Height = 500, PositionX = 600, PositionY = 300)]
    [ProvideToolWindow(typeof(DynamicReportWindowPane), Orientation = ToolWindowOrientation.none, Style = VsDockStyle.Float, Window = "{CF2DDC32-8CAD-11D2-9302-005345000000}", Transient = true, Width = 500, Height = 300, PositionX = 600, PositionY = 300)]
    [ProvideOptionPage(typeof(OptionsPageCommon), "EVBENOR-Studio", "CommonAnalyzerSettings", 113, 118, false)]
    [ProvideOptionPage(typeof(OptionsPageDetectableErrorsCpp), "EVBENOR-Studio", "DetectableErrors (C++)", 113, 119, false)]
    [ProvideOptionPage(typeof(OptionsPageDetectableErrorsCs), "EVBENOR-Studio", "DetectableErrors (C#)", 113, 126, false)]
    [ProvideOptionPage(typeof(OptionsPageMessageSuppression), "EVBENOR-Studio", "KeywordMessageFiltering", 113, 120, false)]
    [ProvideOptionPage(typeof(OptionsPageSpecific), "EVBENOR-Studio", "SpecificAnalyzerSettings", 113, 123, false)]
    [ProvideOptionPage(typeof(OptionsPageDontCheckFiles), "EVBENOR-Studio", "ExcludeFilesFromAnalysis", 113, 121, false)]
    [ProvideOptionPage(typeof(OptionsPageRegistration), "EVBENOR-Studio", "Registration", 113, 114, false)]
    public sealed partial class ObmeRix : Package, IVsInstalledProduct, IVsShellPropertyEvents, IVsSolutionLoadEvents, IVsSolutionEvents,  IObmeRixPlugin
    {
        #region fields

        /// <summary>
        /// In built in VS methods and process which goes  on the editor background.
        /// We track this state to prevent performing analysis on empty project and solutions
        /// </summary>
        public enum PackageBackgroundLoadingState
        {
            Undefined,             // For some commands we're required to wait for IDE loading.
            /// <summary>
            /// Set by OnBeforeBackgroundSolutionLoadBegins, or by OnBeforeLoadProjectBatch when a
            /// background idle batch starts.
            /// </summary>
            LoadingInProgress,
            /// <summary>
            /// Set by OnAfterBackgroundSolutionLoadComplete and also, unconditionally, at the start
            /// of DTEEvents_OnBeginShutdown.
            /// </summary>
            LoadingCompleted,
        }

        //IDE event
        private uint cookie;
        //back ground state required to block UTC
        public  volatile bool PackageInitializationComplete = false;
        /// <summary>
        /// Written from IDE event callbacks and read from other threads; volatile makes each read
        /// see the latest write without locking.
        /// </summary>
        public volatile PackageBackgroundLoadingState BackgroundLoadingState = PackageBackgroundLoadingState.Undefined;

        //system events
        private CommandEvents m_BuildCancelCommandEvents;
        /// <summary>
        /// EnvDTE event source objects stop raising events once they are garbage collected, so
        /// objects whose handlers must keep firing are held in fields rather than locals.
        /// </summary>
        private CommandEvents m_ToolsOptionsCommandEvents;
        private EnvDTE.DTEEvents m_DTEEvents;

        /// <summary>
        /// Created in Initialize; before that it is null. It answers the C++ project and source
        /// checks and supplies object file names for incremental analysis.
        /// </summary>
        public IMSVSProjectEngine CppProjectEngineInstance = null;

        /// <summary>
        /// Null until InitializeDynamicErrorList succeeds, which is why handlers such as
        /// ResetErrorstoDefaults, NavigateToNext and BuildEvents_OnBuildBegin check it before use.
        /// </summary>
        public static DynamicWindowPane EVBENORErrorList_pane;
        /// <summary>
        /// Filled by InitializeDynamicSearchWindow; stays null if the tool window could not be
        /// found or created.
        /// </summary>
        public static DynamicSearchWindowPane EVBENORSearch_Pane;
        public static bool InteractiveMode;

        /// <summary>
        /// Cache from project name to project file path, filled by GetProjectFullPathByName and
        /// GetProjectsList and cleared in OnAfterOpenSolution. Hashtable keys compare exactly, so a
        /// name that differs only in case misses the cache and is looked up in DTE again.
        /// </summary>
        private Hashtable ProjectNamesTable = new Hashtable();

        #endregion

        /// <summary>
        /// Taken from the service provider in Initialize; null if the service is not available.
        /// </summary>
        public static IVsMonitorUserContext MonitorUserContext = null;
        //internal functions
        #region Helpers
        private void BuildCancelBeforeExecute(string Guid, int ID, object CustomIn, object CustomOut, ref bool CancelDefault)
        {
            // A cancel is recorded only while a build runs; BuildEvents_OnBuildDone reads the
            // flag, resets it and skips analysis for that build.
            if(BuildInProgress)
                BuildCanceled = true;
        }

        /// <summary>
        /// Runs after Tools.Options closes, because the user may have changed the IDE color theme
        /// there. The theme is rescanned once, then pushed to each open window. The error list
        /// instance is the gate: when it does not exist, the search and report windows are not
        /// refreshed either.
        /// </summary>
        private void ToolsOptionsAfterCommandExecute(string Guid, int ID, object CustomIn, object CustomOut)
        {
            if (DynamicErrorListControl.Instance != null)
            {
                ColorThemeManager.Manager.RescanColorTheme();
                DynamicErrorListControl.Instance.UpdateColorTheme();
                if (EVBENORSearchWindow.Instance != null)
                    EVBENORSearchWindow.Instance.UpdateColorTheme();
                if (ReportWindow.Instance != null)
                    ReportWindow.Instance.UpdateColorTheme();
            }
        }


        #endregion

        //Package Members
        #region Package initialization

        /// <summary>
        /// Default constructor of the package.
        /// Inside this method you can place any initialization code that does not require
        /// any Visual Studio service because at this point the package object is created but
        /// not sited yet inside Visual Studio environment. The place to do all the other
        /// initialization is the Initialize method.
        /// </summary>
        public ObmeRix()
        {
            // The package is created but not yet sited here, so only work that needs no Visual
            // Studio service is done.
            Trace.WriteLine(string.Format(System.Globalization.CultureInfo.CurrentCulture, "Entering constructor for: {0}", this.ToString()));
            // Registering the plugin this early lets the engine reach it before Initialize. Calls
            // that need services or AppInstance still fail until Initialize has run.
            ProcessingEngine.PluginInstance = this;
        }

        /// <summary>
        /// Fetched in Initialize. ShowModalDialogForIDE uses it to disable the IDE's modeless
        /// windows while a dialog is open.
        /// </summary>
        public static Microsoft.VisualStudio.Shell.Interop.IVsUIShell UIShell = null;
        /// <summary>
        /// Created in Initialize. Most plugin methods below only forward to it, so they need
        /// Initialize to have finished.
        /// </summary>
        public static Application AppInstance = null;
        /// <summary>
        /// Replaced on every AddCommand call with the current menu command service, and later used
        /// by FindCommand to look up command 264.
        /// </summary>
        public static Microsoft.VisualStudio.Shell.OleMenuCommandService MCS = null;
        /// <summary>
        /// Set at the start of Initialize. The DTE and _IVsSolution getters use it as their service
        /// provider, so both depend on it being set.
        /// </summary>
        public static ObmeRix Package = null;

        /////This function is called when the VsPackage is sited, place all  initialization code here.
        /// <summary>
        /// Adds commands handlers;
        /// Starts monitoring
        /// </summary>
        protected override void Initialize()
        {
            // The trace mode is read from settings first, so the version and entry messages that
            // follow already honour it.
            TraceGuard.SetTraceMode(SettingsManager.Instance.Settings.TraceModeEVBENOR);
            TraceGuard.TraceMessage("EVBENOR-Studio Version: " + CommonTypes.EnvironmentUtils.EVBENORVersion, TraceEventType.Information);
            TraceGuard.TraceMessage("Entering package initialization", TraceEventType.Information);
            // Set before any command or service work, because DTE and the Package.AddCommand calls
            // further down go through this static.
            Package = this;

            Trace.WriteLine(String.Format(System.Globalization.CultureInfo.CurrentCulture, "Entering Initialize() of: {0}", this.ToString()));
            // MPF base initialization runs before any command is registered or any service is
            // requested.
            base.Initialize();

            // Add our command handlers for menu (commands must exist in the .vsct file)

            CppProjectEngineInstance = new MSVCProjectEngine();

            //Menus
            AddCommand(257, ProcessCurrentFile);
            // Each id must match a command defined under guidObmeRixCmdSet in the command table.
            // AddCommand returns null when the menu command service is unavailable.
            AddCommand(266, ProcessOpenFiles);
            AddCommand(258, ProcessCurrentProject);
            AddCommand(259, ProcessSolution);
            AddCommand(310, ProcessSelectedItems);

            AddCommand(260, ShowOptions);
            AddCommand(265, ShowRegistration);
            AddCommand(307, ResetSettingstoDefaults);
            AddCommand(297, ResetErrorstoDefaults);
            AddCommand(308, ExportConfig);
            AddCommand(309, ImportConfig);
            AddCommand(261, LoadLog);
            AddCommand(262, SaveLog);
            AddCommand(263, SaveCurrentLog);
            AddCommand(4499, ShowRetiredMessageWizzard);
            OleMenuCommand CommandShowStatistics = AddCommand(4500, ShowStatisticsWizzard);
            CommandShowStatistics.Visible = true;
            // Kept in a local so that its BeforeQueryStatus handler can be attached after the
            // settings-based checked state is applied.
            OleMenuCommand CommandIncrementalAnalysis = AddCommand(264, EnableIncrementalAnalysis);

            AddCommand(291, ShowDocumentationPdf);
            AddCommand(292, ShowDocumentationHtml);
            AddCommand(322, ShowDocumentationOutput);
            AddCommand(294, AskSupport);
            AddCommand(305, TestGUI);
            AddCommand(306, CheckForUpdate);
            AddCommand(304, ShowDynamicErrorList);
            AddCommand(312, ShowDynamicSearchWIndow);
            AddCommand(295, NavigateToNext);
            AddCommand(296, NavigateToPrev);

            CommandManager.EnableCommands(true);

            // Created after the command registration. The handlers call AppInstance only when a
            // command is invoked, which happens after Initialize returns.
            AppInstance = new Application();

            UIShell = GetService(typeof(SVsUIShell)) as IVsUIShell;
            MonitorUserContext = GetService(typeof(SVsMonitorUserContext)) as IVsMonitorUserContext;

            // Command 264 is looked up again through the service so that its initial checked state
            // can mirror the saved IncrementalAnalysis setting.
            CommandID CommandIncrementalAnalysis_ID = new CommandID(GuidList.guidObmeRixCmdSet, 264);
            MenuCommand CommandIncrementalAnalysis_menu = MCS.FindCommand(CommandIncrementalAnalysis_ID);

            // The advise cookie is stored in a field. ThrowOnFailure turns a failed advise into an
            // exception that ends Initialize at this point.
            IVsShell shellService = GetService(typeof(SVsShell)) as IVsShell;
            if (shellService != null)
                ErrorHandler.ThrowOnFailure(shellService.AdviseShellPropertyChanges(this, out this.cookie));

            // The checked mark reflects the persisted setting. EnableIncrementalAnalysis later
            // flips the mark and saves it back.
            if (CommandIncrementalAnalysis_menu != null)
            {
                CommandIncrementalAnalysis_menu.Enabled = true;
                if (SettingsManager.Instance.Settings.IncrementalAnalysis)
                    CommandIncrementalAnalysis_menu.Checked = true;
                else
                    CommandIncrementalAnalysis_menu.Checked = false;
            }


            // The handler disables this toggle while MSBuild integration is enabled, because
            // BuildEvents_OnBuildBegin then runs ProcessMSBuildOutput instead of incremental
            // analysis.
            CommandIncrementalAnalysis.BeforeQueryStatus += new EventHandler(IncrementalCommands_BeforeQuerryStatus);

            // Handlers for the C++ project context menus are attached by the project engine.
            CppProjectEngineInstance.AssignHandlersToVCProjectContextMenuItems();

            // Commands 325 and 326 reuse the handlers of commands 310 and 259. Their
            // BeforeQueryStatus handlers decide per selection whether the context menu entries are
            // shown or enabled.
            OleMenuCommand ContextMenu_ItemCommand = Package.AddCommand(325, ProcessSelectedItems);
            OleMenuCommand ContextMenu_SolutionCommand = Package.AddCommand(326, ProcessSolution);
            ContextMenu_ItemCommand.BeforeQueryStatus += AnalyzewithObmeRix_BeforeQueryStatus;
            ContextMenu_SolutionCommand.BeforeQueryStatus += AnalyzewithObmeRixSln_BeforeQueryStatus;   

            // A package sited after the shell is up gets no zombie change: its IDE events are advised here.
            object zombie;
            // If the property cannot be read, or the shell is still in its zombie state, nothing
            // happens here and the advised property-change event is left to make the call.
            if (shellService != null && ErrorHandler.Succeeded(shellService.GetProperty((int)__VSSPROPID.VSSPROPID_Zombie, out zombie)) && !(bool)zombie)
                OnShellPropertyChange((int)__VSSPROPID.VSSPROPID_Zombie, false);
        }

        /// <summary>
        /// Builds a multi-line text: a header, the names of connected DTE add-ins, then the subkey
        /// names under the IDE's InstalledProducts registry key. Example: one connected add-in X
        /// and one product Y give "AddIns (loaded):", "X", "Installed Products:", "Y", each
        /// followed by a newline. When the registry key is missing, only the add-in part is
        /// returned.
        /// </summary>
        private void GetIDEExtensionsList(out string ExtensionsList)
        {
            ExtensionsList = string.Empty;
            ExtensionsList += @"AddIns (loaded):" + Environment.NewLine;
            foreach (AddIn extension in DTE.AddIns)
            {
                if (extension.Connected)
                    ExtensionsList += extension.Name + Environment.NewLine;
            }

            // Opened read-only under HKLM at the IDE's own registry root; the using block disposes
            // the key even when the method returns early.
            using (RegistryKey regkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(DTE.RegistryRoot + @"\InstalledProducts"))
            {
                if (regkey == null)
                    return;

                string[] IDEInstalledProductList = regkey.GetSubKeyNames();
                if (IDEInstalledProductList != null)
                {
                    ExtensionsList += @"Installed Products:" + Environment.NewLine;
                    foreach (string extension in IDEInstalledProductList)
                    {
                        ExtensionsList += extension + Environment.NewLine;
                    }
                }
            }
        }


        #endregion

        #region IVsSolutionLoadEvents
        /// <summary>
        /// Marks background loading as finished. The TraceGuard using block records entry and exit
        /// of each traced callback.
        /// </summary>
        public int OnAfterBackgroundSolutionLoadComplete()
        {
            using ( TraceGuard guard = new TraceGuard(MethodBase.GetCurrentMethod().Name, TraceEventType.Information))
            {
                BackgroundLoadingState = PackageBackgroundLoadingState.LoadingCompleted;
                return VSConstants.S_OK;
            }
        }

        public int OnAfterLoadProjectBatch(bool fIsBackgroundIdleBatch)
        {
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Marks background loading as started, before any project batch of that load arrives.
        /// </summary>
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
                // Only an idle background batch promotes the state. A foreground batch leaves it
                // unchanged, so LoadingCompleted stays until an idle batch arrives. Example: state
                // LoadingCompleted with fIsBackgroundIdleBatch true becomes LoadingInProgress and
                // stays so until OnAfterBackgroundSolutionLoadComplete.
                if (BackgroundLoadingState != PackageBackgroundLoadingState.LoadingInProgress)
                    if (fIsBackgroundIdleBatch)
                        BackgroundLoadingState = PackageBackgroundLoadingState.LoadingInProgress;
                TraceGuard.TraceMessage("BackgroundLoadingState on exit is: " + BackgroundLoadingState.ToString(), TraceEventType.Information);
                return VSConstants.S_OK;
            }
        }

        public int OnBeforeOpenSolution(string pszSolutionFilename)
        {
            return VSConstants.S_OK;
        }

        /// <summary>
        /// False asks the solution not to defer the batch to a later idle period.
        /// </summary>
        public int OnQueryBackgroundLoadProjectBatch(out bool pfShouldDelayLoadToNextIdle)
        {
            pfShouldDelayLoadToNextIdle = false;
            return VSConstants.S_OK;
        }
        #endregion

        #region IVsSolutionEvents
        /// <summary>
        /// Wraps the main window handle as an IWin32Window owner for WinForms dialogs. Any
        /// exception while reading DTE.MainWindow yields null, so callers get no owner instead of
        /// an error.
        /// </summary>
        public IWin32Window GetParent()
        {
            try
            {
                if (DTE.MainWindow != null)
                {
                    IntPtr hWnd = DTE.MainWindow.HWnd;
                    return new NativeWindowWrapper(hWnd);
                }
            }
            catch(System.Exception)
            {}
            return null;
        }

        public int OnAfterCloseSolution(object pUnkReserved)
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

        /// <summary>
        /// Resets per-solution state whenever a solution opens, so results and lookups from the
        /// previous solution are not carried over.
        /// </summary>
        public int OnAfterOpenSolution(object pUnkReserved, int fNewSolution)
        {
            if (DynamicErrorListControl.Instance != null) // the list exists once its window was opened
                DynamicErrorListControl.Instance.CurrentLogFile = string.Empty;
            // Project names from the previous solution must not resolve to its paths.
            ProjectNamesTable.Clear();
            // The retired-message base is per solution and starts empty for the new one.
            ProcessingEngine.Instance.RetiredMessageBase.ResetMessageBase();
            return VSConstants.S_OK;
        }

        public int OnBeforeCloseProject(IVsHierarchy pHierarchy, int fRemoved)
        {
            return VSConstants.S_OK;
        }

        public int OnBeforeCloseSolution(object pUnkReserved)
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

        public int OnQueryCloseSolution(object pUnkReserved, ref int pfCancel)
        {
            return VSConstants.S_OK;
        }

        public int OnQueryUnloadProject(IVsHierarchy pRealHierarchy, ref int pfCancel)
        {
            return VSConstants.S_OK;
        }
        #endregion

        #region IObmeRixPlugin
        /// <summary>
        /// Returns an empty string for a null or empty name and for a project whose file does not
        /// exist on disk. An unknown name also ends here, because GetProjectFullPathByName returns
        /// an empty string and File.Exists on it is false.
        /// </summary>
        public string GetSuppressFilePath(string projectName)
        {
            if (string.IsNullOrEmpty(projectName))
                return string.Empty;
            string projectPath = GetProjectFullPathByName(projectName);
            if (File.Exists(projectPath))
                return SuppressionUtils.GetSuppressPath(projectPath);
            return string.Empty;
        }

        /// <summary>
        /// Only clears the menu check mark; the IncrementalAnalysis setting itself is left as it
        /// is.
        /// </summary>
        public void DisableIncrementalAnalysisMenuItem()
        {
            CommandID menucommand = new CommandID(GuidList.guidObmeRixCmdSet, 264);
            MenuCommand SettingCommand_menu = MCS.FindCommand(menucommand);
            if (SettingCommand_menu == null)
                return;
            SettingCommand_menu.Checked = false;
        }

        /// <summary>
        /// Shows the form modally with the IDE main window as owner. When the shell is missing or
        /// EnableModeless(0) does not return S_OK, the form is shown with no owner.
        /// </summary>
        public void ShowModalDialogForIDE(Form frm)
        {
            IVsUIShell uiShell = UIShell;
            // EnableModeless(0) blocks the IDE's modeless windows for as long as the dialog is
            // open.
            if (uiShell != null && uiShell.EnableModeless(0) == VSConstants.S_OK)
            {
                try
                {
                    frm.ShowDialog(new NativeWindowWrapper(DTE.MainWindow.HWnd));
                }
                finally
                {
                    // Runs in finally, so the IDE windows are re-enabled even when ShowDialog
                    // throws.
                    uiShell.EnableModeless(1);
                }
            }
            else
                frm.ShowDialog();
        }

       
        /// <summary>
        /// Prefixes the DTE version reported by AppInstance. Example: a version of 11.0 gives
        /// "MSVS:11.0".
        /// </summary>
        public string GetIDEIdentity()
        {
            return "MSVS:" + GetIDEVersion();
        }

        public void RefreshIDEAboutBoxRegistrationInfo()
        {
        }

        public void HideEVBENORSearchWindow()
        {
            foreach (EnvDTE.Window searchWindow in DTE.Windows)
            {
                if (searchWindow.Caption.Equals(((ObmeRix)EVBENORSearch_Pane.Package).GetResourceString("@124")))
                {//resource can't be null
                    searchWindow.Close(vsSaveChanges.vsSaveChangesYes);
                    break;
                }
            }
        }

        /// <summary>
        /// Chooses the language line from switches in the compiler command line, with different
        /// switches for each preprocessor. The CLR check comes first, so a Visual C++ line
        /// containing both /clr and /ZW yields C++CLR. Any other combination, including other
        /// preprocessors, falls back to C++11. Example: Clang with -D "__cplusplus_winrt" returns
        /// "language = C++CX".
        /// </summary>
        public string GetCppLanguageStyle(PreprocessorEnum preprocessor, string CComLine, string CurPlatName)
        {
            if ((preprocessor == PreprocessorEnum.VisualCPP && CComLine.Contains("/clr")) ||
                (preprocessor == PreprocessorEnum.Clang && CComLine.Contains("-D \"__cplusplus_cli\"")))
                return "language = C++CLR";
            else if ( (preprocessor == PreprocessorEnum.VisualCPP && CComLine.Contains("/ZW")) ||
                (preprocessor == PreprocessorEnum.Clang && CComLine.Contains("-D \"__cplusplus_winrt\"")))
                return "language = C++CX";
            else
                return "language = C++11";
        }

        /// <summary>
        /// Returns -1 when the object is not an EnvDTE TextDocument; otherwise the line of the
        /// document start, or of the end when TheEnd is true.
        /// </summary>
        public int GetDocBorderLineNumber(object IDESpecificDocument, bool TheEnd)
        {
            TextDocument doc = IDESpecificDocument as TextDocument;
            if(doc == null)
                return -1;
            if(!TheEnd)
                return doc.StartPoint.Line;
            return doc.EndPoint.Line;
        }

        /// <summary>
        /// Returns the line at the top of the current selection, so with a multi-line selection it
        /// is the first selected line; -1 for non-text documents.
        /// </summary>
        public int GetCurrentLineNumber(object IDESpecificDocument)
        {
            TextDocument doc = IDESpecificDocument as TextDocument;
            if(doc == null)
                return -1;

            TextSelection sel = doc.Selection;
            return sel.TopPoint.Line;
        }

        public void MoveSelectionToLineInIDEDocument(object IDESpecificDocument, int line)
        {
            TextDocument doc = IDESpecificDocument as TextDocument;
            if (doc == null)
                return;

            TextSelection sel = doc.Selection;
            sel.GotoLine(line);
        }

        /// <summary>
        /// SelectLine changes the editor selection as a side effect, and the selected text includes
        /// the line break. TrimEnd with an empty array removes all trailing whitespace, including
        /// that break. Returns null for non-text documents.
        /// </summary>
        public string GetCurrentLineText(object IDESpecificDocument)
        {
            TextDocument doc = IDESpecificDocument as TextDocument;
            if(doc == null)
                return null;
            TextSelection sel = doc.Selection;
            sel.SelectLine();
            return sel.Text.TrimEnd(new char[0]);
        }

        public void EnableCommands(bool Enable)
        {
            CommandManager.EnableCommands(Enable);
        }

        /// <summary>
        /// Updates the error list caption with the count of visible rows. When the only visible row
        /// is the renew message, nothing changes. Example: 5 rows use the format string with 5,
        /// while 1 row uses the singular text.
        /// </summary>
        public void UpdateEVBENORWindowPaneTitleAndIconForNewMessages()
        {
            if (DynamicErrorListControl.Instance.VisibleRowsCount == 1 && DynamicErrorListControl.Instance.Plog.RenewMessageIsPresent)
                return;
            //for VSS 2012 we can't just ignore thread 
            //because of call to EVBENORErrorList_pane.Caption
            //that finally goes to IVSWindowFrame.SetProperty that is called with Dispatch parameter
            // that finally causes a dead lock
              Utility.CommonUIInvoke(EVBENORErrorList_pane.control, new Action(() =>
                {
                    // Runs inside the delegate marshalled to the pane control's thread, so the
                    // count is read at the time the caption is set.
                    if (DynamicErrorListControl.Instance.VisibleRowsCount == 1)
                        EVBENORErrorList_pane.Caption = Resources.NominalCaption + " " + Resources.NewMessagesInEVBENORWindow_one;
                    else
                        EVBENORErrorList_pane.Caption = Resources.NominalCaption + " " + string.Format(Resources.NewMessagesInEVBENORWindow, DynamicErrorListControl.Instance.VisibleRowsCount);
                }), new object[0]);
        }

        public void NativeIDEStatusBar_SetText(string text)
        {
            DTE.StatusBar.Text = text;
        }
        /// <summary>
        /// A COMException from the status bar is swallowed, so a failed progress update never
        /// interrupts the caller.
        /// </summary>
        public void NativeIDEStatusBar_MakeProgress(bool Progress, string Text, int completed, int total)
        {
            try
            {
                DTE.StatusBar.Progress(Progress, Text, completed, total);
            }
            catch (COMException) { }
        }

        public void NativeIDEStatusBar_Clear()
        {
            DTE.StatusBar.Clear();
        }

        /// <summary>
        /// Reads the InstallDir value under the hard-coded Visual Studio registry key in HKLM.
        /// Returns an empty string when that value is absent or is not a string.
        /// </summary>
        public string GetTrialExtensionReturnIconExePath()
        {
            string version = "11.0";
            var instPath = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\Microsoft\\VisualStudio\\" + version, "InstallDir", null) as string;
            // The file name is appended without a separator, so the result relies on the stored
            // directory ending with one.
            if(!string.IsNullOrEmpty(instPath))
                return instPath +@"devenv.exe";
            return string.Empty;
        }

        /// <summary>
        /// The methods from here to BringEVBENORToolWindowToFront forward to AppInstance, which
        /// exists only after Initialize.
        /// </summary>
        public string GetColorThemeGUID()
        {
            return AppInstance.GetVSColorThemeGUID();
        }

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

        public Hashtable GetControlColors (out bool result)
        {
            return GetCurrentColorsForTheme(out result);
        }

        /// <summary>
        /// The only forwarder that checks AppInstance for null; it reports false before Initialize.
        /// </summary>
        public bool IDEWantsShutDown()
        {
            return AppInstance != null && AppInstance.VisualStudioWantShutdown();
        }

        public void OpenEVBENORSearchWindow()
        {
            AppInstance.ExecuteDTECommand("ObmeRix.FindinObmeRixOutput");
        }

        public string PlaceTODOMArkInCode(CommonTypes.ErrorInfo ei)
        {
            return AppInstance.AddTODOtaskMark(ei);
        }

        public bool PlaceFAMarkInCode(ErrorInfo ei, ProcessLineCommand com)
        {
            return AppInstance.ProcessMarkErrorInfo(ei, com);
        }

        public void PlaceFACommentInCode(string CommentToPalce, ErrorInfo ei)
        {
            AppInstance.PlaceFACommentInCode(CommentToPalce, ei);
        }

        public bool OpenFileInIDEAndNavigateTo(string path, int line, int column)
        {
            return AppInstance.OpenDocumentAndNavigateTo(path, line, column);
        }

        public bool IsProjectGroupOpen()
        {
            return AppInstance.IsSolutionOpen();
        }

        public void OpenProjectInIDE(string Path)
        {
            AppInstance.OpenProjectInMSVS(Path);
        }

        public string GetIDEVersion()
        {
            return AppInstance.GetDTEVersion();
        }

        public void BringEVBENORToolWindowToFront()
        {
            AppInstance.BringEVBENORToolWindowToFront();
        }

        /// <summary>
        /// Maps the two navigation commands to their DTE command names. Any other value passes an
        /// empty name to GetBindingForCommand.
        /// </summary>
        public string GetKeyBindingsForCommand(ObmeRixGLobalCommands Command)
        {
            string CommandName = string.Empty;
            if (Command == ObmeRixGLobalCommands.AnalyzerOutputNavigateToNext)
                CommandName = "ObmeRix.Navigatetonextmessage";
            else if (Command == ObmeRixGLobalCommands.AnalyzerOutputNavigateToPrevious)
                CommandName = "ObmeRix.Navigatetopreviousmessage";
            return AppInstance.GetBindingForCommand(CommandName);
        }

        /// <summary>
        /// When no solution directory is available, the process's current directory is used, so
        /// callers always receive a directory string.
        /// </summary>
        public string GetProjectGroupDirectory()
        {
            string dir = AppInstance.GetSolutionDirectory();
            if (string.IsNullOrEmpty(dir))
                dir = Environment.CurrentDirectory;
            return dir;
        }

        /// <summary>
        /// Serves the cache first. Otherwise it walks the supported projects of the solution and
        /// compares names case-insensitively. A hit is cached and its FullName returned. A miss
        /// returns an empty string and is not cached, so each lookup of an unknown name walks the
        /// solution again.
        /// </summary>
        public string GetProjectFullPathByName(string projectName)
        {
            if (ProjectNamesTable.ContainsKey(projectName))
                return ProjectNamesTable[projectName] as string;
            if (DTE.Solution != null
                && DTE.Solution.Projects != null)
            {
                foreach (Project project in EnumProjects(DTE.Solution))
                {
                    if (project.Name.Equals(projectName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The key stored is the name the caller passed, not project.Name. Later
                        // lookups with that exact spelling then hit the cache.
                        ProjectNamesTable.Add(projectName, project.FullName);
                        return project.FullName;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// An iterator, so nothing runs and nothing is cached until the caller enumerates the
        /// result. Only projects whose file exists on disk are yielded.
        /// </summary>
        public IEnumerable<ProjectPathListItem> GetProjectsList()
        {
            if (DTE.Solution != null
                && DTE.Solution.Projects != null)
            {                
                foreach (EnvDTE.Project project in EnumProjects(DTE.Solution))
                {
                    if (System.IO.File.Exists(project.FullName))
                    {
                        // The Contains check avoids a duplicate-key exception when two projects
                        // share a name. The second project is still yielded, but the cache keeps
                        // the first path.
                        if (!ProjectNamesTable.Contains(project.Name))
                            ProjectNamesTable.Add(project.Name, project.FullName);
                        yield return new ProjectPathListItem(project.FullName, project.Name);
                    }
                }
            }
        }

        //find project inside solution
       private IEnumerable<EnvDTE.Project> EnumProjects(EnvDTE.Solution sln)
        {
            //iterate over projects in solution
            foreach (EnvDTE.Project slnProject in sln.Projects)
            {
                // Null entries in the solution's project collection are skipped. Each other entry
                // is expanded through EnumProject.
                if (slnProject != null)
                    //do children enumeration
                    foreach (var project in EnumProject(slnProject))
                        yield return project;
            }
        }

        /// <summary>
        /// Walks down from a solution entry. A supported C++ or C# project is yielded and its
        /// children are not visited. Other entries, such as solution folders, are searched
        /// recursively through child items whose Object is a loaded Project. Example: a folder
        /// holding C++ project A and a subfolder with C# project B yields A, then B.
        /// </summary>
        private IEnumerable<EnvDTE.Project> EnumProject(EnvDTE.Project slnProject)
        {
            if (Application.IsProjectKindSupported(slnProject.Kind) &&
                (CppProjectEngineInstance.IsCppProject(slnProject) ||
                VCsProjectEngine.IsCsProject(slnProject)))
            {
                yield return slnProject;
                yield break;
            }

            if (slnProject.ProjectItems != null)
                foreach (ProjectItem item in slnProject.ProjectItems)
                    if (item.Object != null 
                        && item.Object is EnvDTE.Project
                        && !Application.ProjectUnloaded(item.Object as EnvDTE.Project))
                        foreach (var project in EnumProject(item.Object as EnvDTE.Project))
                            yield return project;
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
            return AppInstance.FindLineInMSVSDocument(TargetLineHash_Cur, TargetLineHash_Prev, TargetLineHash_Next);
        }

        /// <summary>
        /// Both outputs stay null when the active solution configuration is not a
        /// SolutionConfiguration2.
        /// </summary>
        public void GetActiveConfigurationAndPlatform(out string platform, out string configuration)
        {
            platform = null;
            configuration = null;
            SolutionConfiguration2 solutionConfig = DTE.Solution.SolutionBuild.ActiveConfiguration as SolutionConfiguration2;

            if (solutionConfig != null)
            {
                platform = solutionConfig.PlatformName;
                configuration = solutionConfig.Name;
            }
        }

        /// <summary>
        /// Lazily fetches DTE from the package's service provider and caches it in m_dte. Before
        /// Initialize sets Package it returns null. If the service lookup yields null, nothing is
        /// cached and the next read tries again.
        /// </summary>
        public static EnvDTE80.DTE2 DTE
        {
            get
            {
                if (m_dte != null)
                    return m_dte;

                if (Package != null)
                {
                    EnvDTE.DTE dte = Package.GetService(typeof(EnvDTE._DTE)) as EnvDTE.DTE;
                    m_dte = (EnvDTE80.DTE2)dte;
                    return m_dte;
                }

                return null;
            }
        }

        /// <summary>
        /// Fetched on every read rather than cached; it requires Package to be set.
        /// </summary>
        public static IVsSolution _IVsSolution
        {
            get
            {
                IVsSolution mgr = (IVsSolution)Package.GetService(typeof(SVsSolution));
                return mgr;
            }
        }

        /// <summary>
        /// Each call refreshes the static MCS and adds a new OleMenuCommand under guidObmeRixCmdSet
        /// with the given id. It returns null when the menu command service cannot be obtained.
        /// </summary>
        public OleMenuCommand AddCommand(int id, EventHandler eh)
        {
            MCS = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (MCS != null)
            {
                CommandID cid = new CommandID(GuidList.guidObmeRixCmdSet, id);
                // A non-empty ParametersDescription lets callers such as DTE.ExecuteCommand pass
                // an argument string. That string arrives as OleMenuCmdEventArgs.InValue and is
                // read by GetParamFromEventArgs.
                OleMenuCommand omc = new OleMenuCommand(eh, cid);

                //Added for COM use
                omc.ParametersDescription = "$";

                MCS.AddCommand(omc);
                return omc;
            }

            return null;
        }

        //Make visible the "ObmeRix analyze project or selected items" menu command withiin the selected folders
        private void AnalyzewithObmeRixSln_BeforeQueryStatus(object sender, EventArgs e)
        {
            // The solution-level entry is always shown and is only disabled while an analysis is
            // running.
            var menuCommand = sender as OleMenuCommand;
            if (menuCommand == null)
                return;
            menuCommand.Visible = true;
            menuCommand.Enabled = !ProcessingStarted.IsRunning;
        }

        //Make visible the "ObmeRix analyze project or selected items" menu command
        private void AnalyzewithObmeRix_BeforeQueryStatus(object sender, EventArgs e)
        {
            // Shows the entry when any selected item is a supported C++ or C# project, a supported
            // source file, or a project whose subtree contains a supported project at any depth.
            // Enabled state depends only on whether analysis is running.
            var menuCommand = sender as OleMenuCommand;
            if (menuCommand == null)
                return;
            var Items = DTE.SelectedItems;

            bool IsSupportedProject = false;
            try
            {
                // The first supported item ends the scan. An exception from any item's DTE
                // properties hides the command.
                foreach (SelectedItem sItem in Items)
                {
                    if ((sItem.Project != null && (CppProjectEngineInstance.IsCppProject(sItem.Project) || VCsProjectEngine.IsCsProject(sItem.Project))) ||
                         (sItem.ProjectItem != null && (CppProjectEngineInstance.IsCPPSource(sItem.ProjectItem) || VCsProjectEngine.IsCsSourceFile(sItem.ProjectItem))))
                    {
                        IsSupportedProject = true;
                        break;
                    }
                    else
                        if (sItem.Project != null
                            && sItem.Project.ProjectItems != null
                            && CheckableItemsPresentInSolutionFolder(sItem.Project))
                        {
                            IsSupportedProject = true;
                            break;
                        }
                }
            }
            catch (Exception)
            {
                IsSupportedProject = false;
            }

            menuCommand.Visible = IsSupportedProject;
            menuCommand.Enabled = !ProcessingStarted.IsRunning;
        }

        /// <summary>
        /// Returns true for a supported project itself, or recursively for any child item that is a
        /// Project containing one. It returns false when ProjectItems is null or no child matches.
        /// </summary>
        private bool CheckableItemsPresentInSolutionFolder(Project treeNode)
        {
            //direct
            if (CppProjectEngineInstance.IsCppProject(treeNode) ||
                VCsProjectEngine.IsCsProject(treeNode))
                return true;
            else
            {
                //not derect, but a project item
                if (treeNode.ProjectItems != null)
                { //can be null for loaded project or project folder
                    foreach (ProjectItem item in treeNode.ProjectItems)
                    {
                     Project  subProject = item.Object as Project;
                     if (subProject != null)
                     {
                        if (CheckableItemsPresentInSolutionFolder(subProject))
                        {
                            return true;
                        }
                     }
                    }

                    return false;
                }
            }
            return false;
        }

        #endregion

        #region Command Handlers
        internal void ProcessSelectedItems(object sender, EventArgs e)
        {
            AppInstance.ProcessSelectedItems();
        }

        /// <summary>
        /// From the menu the parameter is empty; a caller of the DTE command can pass one as the
        /// command argument.
        /// </summary>
        internal void ProcessSolution(object sender, EventArgs e)
        {
            string param = GetParamFromEventArgs(e);
            AppInstance.ProcessSolution(param, false);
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

        /// <summary>
        /// Opens Tools.Options directly at the page whose GUID is that of OptionsPageCommon. Any
        /// failure shows a warning instead of an error dialog.
        /// </summary>
        private void ShowOptions(object Sender, EventArgs e)
        {
            try
            {
                AppInstance.ExecuteDTECommand("Tools.Options", typeof(OptionsPageCommon).GUID.ToString());
            }
            catch (Exception )
            {
                Utility.WarningMessage(Resources.UnableToShowOptions);
            }
        }

        private void ShowRegistration(object Sender, EventArgs e)
        {
            try
            {
                AppInstance.ExecuteDTECommand("Tools.Options", typeof (OptionsPageRegistration).GUID.ToString());
            }
            catch (Exception)
            {
                Utility.WarningMessage(Resources.UnableToShowOptions);
            }
        }

        /// <summary>
        /// Changes happen only when the user answers Yes. The toolbar check state is reset before
        /// the list is refreshed, so the list uses the restored defaults.
        /// </summary>
        private void ResetErrorstoDefaults(object sender, EventArgs e)
        {
            if (Utility.QuestionMessage(Resources.ErrorsReset) == DialogResult.Yes)
            {
                SettingsManager.Instance.ResetErrorsToDefaults();
                // check to preserve not yet initialized tool
                if(EVBENORErrorList_pane != null)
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
                SettingsManager.Instance.ResetToDefaults();
                if(EVBENORErrorList_pane != null)
                    EVBENORErrorList_pane.control.RefreshErrorList();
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
            string param = GetParamFromEventArgs(e);
            ProcessingEngine.Instance.SaveLog( param);
        }

        private void SaveCurrentLog(object sender, EventArgs e)
        {
            ProcessingEngine.Instance.SaveCurrentLog();
        }

        /// <summary>
        /// Opens the retired-message dialog only when AppInstance.BackGroundLoadingCheck allows it.
        /// A version mismatch is logged in the background, a message-base error is shown to the
        /// user, and any other exception is reported as an internal error.
        /// </summary>
        private void ShowRetiredMessageWizzard(object sender, EventArgs e)
        {
            try
            {
                if (!AppInstance.BackGroundLoadingCheck())
                    return;
                using (MessageBaseDialog dialog = new MessageBaseDialog(DynamicErrorListControl.Instance))
                    ShowModalDialogForIDE(dialog);
            }
            catch (MismatchVersionException Ex)
            {
                Utility.LogMessageFromExtensionInBackground(string.Empty, Ex.Message, Ex.ProjectName);
            }
            catch (MessageBaseException Ex)
            {
                Utility.ErrorMessage(Ex.Message, BelraVex.ObmeRix.CommonTypes.EnvironmentUtils.GetAppName());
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
                    return;
                using (BelraVex.ObmeRix.UI.StatisticsDialog dialog = new BelraVex.ObmeRix.UI.StatisticsDialog())
                    ShowModalDialogForIDE(dialog);
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Flips the check mark of command 264 and persists the resulting state as the
        /// IncrementalAnalysis setting, so the menu and the setting stay equal.
        /// </summary>
        private void EnableIncrementalAnalysis(object sender, EventArgs e)
        {
            CommandID menucommand = new CommandID(GuidList.guidObmeRixCmdSet, 264);
            MenuCommand SettingCommand_menu = MCS.FindCommand(menucommand);
            if (SettingCommand_menu != null)
                SettingCommand_menu.Checked = !SettingCommand_menu.Checked;
            SettingsManager.Instance.Settings.IncrementalAnalysis = SettingCommand_menu.Checked;
            SettingsManager.Instance.Save(string.Empty);
        }

        /// <summary>
        /// Called each time the menu is about to show command 264. It keeps the toggle disabled
        /// while MSBuild integration is on.
        /// </summary>
        private void IncrementalCommands_BeforeQuerryStatus(object sender, EventArgs e)
        {
            try
            {
                var menuCommand = sender as OleMenuCommand;
                if (menuCommand == null)
                    return;

                menuCommand.Enabled = !(SettingsManager.Instance.Settings.EnableMSBuildIntegration);
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        //use param to handle from extension e.g. just process file
        private void LoadLog(object sender, EventArgs e)
        {
            // The error list is created and shown first, so the loaded log has a window to appear
            // in. The argument, if any, selects what to load.
            var param = GetParamFromEventArgs(e);
            ShowDynamicErrorList(null, null);
            ProcessingEngine.Instance.LoadLog(param);
        }

        private void ShowDocumentationPdf(object sender, EventArgs e)
        {
            Utility.ShowDocumentationPdf();
        }

        private void AskSupport(object sender, EventArgs e)
        {
            AppInstance.AskSupport();
        }

         // testing new GUI & dialogs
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
        #endregion
        #region DynamicSearch
        /// <summary>
        /// Returns the command argument as a string, or an empty string when none was passed. Any
        /// failure to read it is reported as an internal error and also yields an empty string.
        /// </summary>
        private string GetParamFromEventArgs(EventArgs e)
        {
            string param = string.Empty;
            try
            {
                var args = (OleMenuCmdEventArgs) e;
                if (args.InValue != null)
                    param = args.InValue.ToString();
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
            return param;
        }

        /// <summary>
        /// Makes sure the error list window exists first, by running its show command, before
        /// finding or creating the search pane and showing its frame.
        /// </summary>
        internal void ShowDynamicSearchWIndow(object sender, EventArgs arguments)
        {
            try
            {
                if (EVBENORErrorList_pane == null)
                    AppInstance.ExecuteDTECommand("ObmeRix.ShowObmeRixOutputWindow");//first immediate EVBENOR command show toolwindows before exec menu
                this.InitializeDynamicSearchWindow();

                IVsWindowFrame frame = EVBENORSearch_Pane.Frame as IVsWindowFrame;
                if (frame == null)
                    throw new COMException(this.GetResourceString("@102"));
                // ThrowOnFailure turns a failing HRESULT from Show into an exception, which the
                // catch reports as an internal error.
                ErrorHandler.ThrowOnFailure(frame.Show());
                if(EVBENORSearchWindow.Instance != null)
                    EVBENORSearchWindow.Instance.UpdateColorTheme();
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }


        }
        #endregion

        #region DynamicErrorList
        /// <summary>
        /// Finds or creates the error list pane and shows its frame, then applies the current color
        /// theme to its control.
        /// </summary>
        internal void ShowDynamicErrorList(object sender, EventArgs arguments)
        {
            try
            {
                this.InitializeDynamicErrorList();

                IVsWindowFrame frame = EVBENORErrorList_pane.Frame as IVsWindowFrame;
                if (frame == null)
                    throw new COMException(this.GetResourceString("@102"));
                ErrorHandler.ThrowOnFailure(frame.Show());
                if (EVBENORErrorList_pane.control != null)
                {
                    EVBENORErrorList_pane.control.UpdateColorTheme();
                    EVBENORErrorList_pane.control.DumpTestData();
                    
                }
                    
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Moves to the next message only when the pane exists and IsOnScreen reports 1, so the key
        /// binding does nothing while the window is hidden.
        /// </summary>
        internal void NavigateToNext(object sender, EventArgs e)
        {
            if (EVBENORErrorList_pane == null)
                return;
            IVsWindowFrame frame = EVBENORErrorList_pane.Frame as IVsWindowFrame;
            int focus;
            frame.IsOnScreen(out focus);
            if (focus == 1)
                EVBENORErrorList_pane.control.CycleMessage(true);
        }

        internal void NavigateToPrev(object sender, EventArgs e)
        {
            if (EVBENORErrorList_pane == null)
                return;
            IVsWindowFrame frame = EVBENORErrorList_pane.Frame as IVsWindowFrame;
            int focus;
            frame.IsOnScreen(out focus);
            if (focus == 1)
                EVBENORErrorList_pane.control.CycleMessage(false);
        }
        #endregion


        /// <summary>
        /// Set of VisualStudio colro theme and 
        /// EVBENOR-element indexes
        /// </summary>
        private sealed class VSColorThemeIndexes
        {
            /// <summary>
            /// Passed unchanged to IVsUIShell2.GetVSSysColorEx.
            /// </summary>
            public readonly int ID;
            public readonly EVBENORColorIndexes EVBENORIndex;
            public VSColorThemeIndexes(int id, EVBENORColorIndexes PVSID)
            {
                this.ID = id;
                this.EVBENORIndex = PVSID;
            }
        }

        //per vs environment extenssion
        public Hashtable GetCurrentColorsForTheme ( out bool result)
        {
            // Maps each EVBENORColorIndexes element to a System.Drawing.Color. It is returned even
            // on failure, holding only the entries read before the exception.
            Hashtable res = new Hashtable();
            try
            {
               
                 // One VS color index may serve several elements, for example the same index for
                 // SearchFieldBackground and SearchFieldText. Each element appears only once in
                 // the list, so Hashtable.Add meets no duplicate key.
                 List<VSColorThemeIndexes> indexes = new List<VSColorThemeIndexes>();
	            indexes.Add(new VSColorThemeIndexes(-68, EVBENORColorIndexes.GridHeaderBackground));
                indexes.Add(new VSColorThemeIndexes(-69, EVBENORColorIndexes.GridHeaderText));
                indexes.Add(new VSColorThemeIndexes(-217, EVBENORColorIndexes.GridBackground));
                indexes.Add(new VSColorThemeIndexes(-219, EVBENORColorIndexes.GridText));
                indexes.Add(new VSColorThemeIndexes(-51, EVBENORColorIndexes.GridLink));
                indexes.Add(new VSColorThemeIndexes(-20, EVBENORColorIndexes.ToolStripPressedButtonBackground));
                indexes.Add(new VSColorThemeIndexes(-25, EVBENORColorIndexes.ToolStripPressedButtonText));
                indexes.Add(new VSColorThemeIndexes(-19, EVBENORColorIndexes.ToolStripPressedButtonBorder));
                

                indexes.Add(new VSColorThemeIndexes(-22, EVBENORColorIndexes.ToolStripUnPressedButtonText));
                indexes.Add(new VSColorThemeIndexes(-13, EVBENORColorIndexes.ToolStripBackgroundGradientBegin));
                indexes.Add(new VSColorThemeIndexes(-15, EVBENORColorIndexes.ToolStripBackgroundGradientMiddle));
                indexes.Add(new VSColorThemeIndexes(-14, EVBENORColorIndexes.ToolStripBackgroundGradientEnd));
                indexes.Add(new VSColorThemeIndexes(-202, EVBENORColorIndexes.ToolStripSeparatorHighlight));
                indexes.Add(new VSColorThemeIndexes(-311, EVBENORColorIndexes.ToolStripSeparatorBackground));

                indexes.Add(new VSColorThemeIndexes(-413, EVBENORColorIndexes.SearchFieldUnfocusedBackground));
                indexes.Add(new VSColorThemeIndexes(-274, EVBENORColorIndexes.SearchFieldBackground));
                indexes.Add(new VSColorThemeIndexes(-274, EVBENORColorIndexes.SearchFieldText));

                indexes.Add(new VSColorThemeIndexes(-162, EVBENORColorIndexes.ToolWindowBackgroundCommon));
                indexes.Add(new VSColorThemeIndexes(-472, EVBENORColorIndexes.PropertyGridBorder));
                indexes.Add(new VSColorThemeIndexes(-170, EVBENORColorIndexes.PropertyGridTextBold));
                indexes.Add(new VSColorThemeIndexes(-201, EVBENORColorIndexes.PropertyGridText));

                indexes.Add(new VSColorThemeIndexes(-266, EVBENORColorIndexes.PropertyComboBoxBackground));
                indexes.Add(new VSColorThemeIndexes(-170, EVBENORColorIndexes.PropertyComboBoxText));

                indexes.Add(new VSColorThemeIndexes(-284, EVBENORColorIndexes.MenuBackgroundGradientBegin));
                indexes.Add(new VSColorThemeIndexes(-285, EVBENORColorIndexes.MenuBackgroundGradientEnd));
                indexes.Add(new VSColorThemeIndexes(-290, EVBENORColorIndexes.MenuSubmenuGlyph));
                indexes.Add(new VSColorThemeIndexes(-289, EVBENORColorIndexes.MenuSeparatorBackground));
                indexes.Add(new VSColorThemeIndexes(-22, EVBENORColorIndexes.MenuText));
                indexes.Add(new VSColorThemeIndexes(-295, EVBENORColorIndexes.MenuMouseOverColorMain));
                indexes.Add(new VSColorThemeIndexes(-295, EVBENORColorIndexes.MenuMouseOverColor1));
                indexes.Add(new VSColorThemeIndexes(-298, EVBENORColorIndexes.MenuMouseOverColor2)); //seems not precise


                IVsUIShell2 vsShell = GetService(typeof(SVsUIShell)) as IVsUIShell2;
                uint rgb;
                foreach(var  VSIndex in indexes)  
                {
                   // The value is a Win32 COLORREF with red in the low byte, which
                   // ColorTranslator.FromWin32 decodes. Example: 0x000000FF becomes pure red.
                   vsShell.GetVSSysColorEx(VSIndex.ID,out rgb); 
                   res.Add(VSIndex.EVBENORIndex,System.Drawing.ColorTranslator.FromWin32((int)rgb));
                }
                 
                result = true;

            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
                // Any exception, including a missing IVsUIShell2 service, sets result to false, so
                // callers can tell that the table is incomplete.
                result = false;
            }
            return res;
        }
        #region MPF-related functionality
        /// <summary>
        /// The splash and About-box ids match IconResourceID in the InstalledProductRegistration
        /// attribute.
        /// </summary>
        public int IdBmpSplash(out uint pIdBmp)
        {
            pIdBmp = 400; //IDB_BITMAPSPLASH
            return VSConstants.S_OK;                
        }

        public int IdIcoLogoForAboutbox(out uint pIdIco)
        {
            pIdIco = 400; //IDI_ICONABOUTBOX;
            return VSConstants.S_OK;
        }

        public int OfficialName(out string pbstrName)
        {
            pbstrName = this.GetResourceString("@110");
            return VSConstants.S_OK;
        }

        public int ProductDetails(out string pbstrProductDetails)
        {
            pbstrProductDetails = this.GetResourceString("@112");
            return VSConstants.S_OK;
        }

        public int ProductID(out string pbstrPID)
        {
            pbstrPID = CommonTypes.EnvironmentUtils.EVBENORVersion;
            return VSConstants.S_OK;
        }


        /// <summary>
        /// Loads a string resource of this package by looking it up under the package's own GUID
        /// through the resource manager service. It throws when the package is not sited, and when
        /// the load returns a failing HRESULT.
        /// </summary>
        public string GetResourceString(string resourceName)
        {
            string resourceValue;
            IVsResourceManager resourceManager = (IVsResourceManager)this.GetService(typeof(SVsResourceManager));
            if (resourceManager == null)
            {
                throw new InvalidOperationException("Could not get SVsResourceManager service. Make sure the package is Sited before calling this method");
            }
            Guid packageGuid = this.GetType().GUID;
            int hr = resourceManager.LoadResourceString(ref packageGuid, -1, resourceName, out resourceValue);            
            ErrorHandler.ThrowOnFailure(hr);
            return resourceValue;
        }


        /// <summary>
        /// Does nothing when the report pane was never created. Unlike the Show methods it does not
        /// catch exceptions, so a missing frame or failed Hide reaches the caller.
        /// </summary>
        public void HideReportWindow()
        {
            if (Report_Pane != null)
            {
                IVsWindowFrame frame = Report_Pane.Frame as IVsWindowFrame;
                if (frame == null)
                    throw new COMException(GetResourceString("@102"));
                ErrorHandler.ThrowOnFailure(frame.Hide());
            }
        }

        public void ShowDynamicReportWIndow()
        {
            try
            {
                this.InitializeDynamicReportWindow();

                IVsWindowFrame frame = Report_Pane.Frame as IVsWindowFrame;
                if (frame == null)
                    throw new COMException(this.GetResourceString("@102"));
                ErrorHandler.ThrowOnFailure(frame.Show());
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }
       
        /// <summary>
        /// FindToolWindow with instance 0 and create set to true returns the existing pane or
        /// creates it. On failure the error is reported and the static may be left null.
        /// </summary>
        public void InitializeDynamicSearchWindow()
        {
            try
            {
                EVBENORSearch_Pane = this.FindToolWindow(typeof(DynamicSearchWindowPane), 0, true) as DynamicSearchWindowPane;
                if (EVBENORSearch_Pane == null)
                    throw new COMException(this.GetResourceString("@101"));
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Filled by InitializeDynamicReportWindow; HideReportWindow treats null as nothing to
        /// hide.
        /// </summary>
        public static DynamicReportWindowPane Report_Pane = null;
        public void InitializeDynamicReportWindow()
        {
            try
            {
                Report_Pane = this.FindToolWindow(typeof(DynamicReportWindowPane), 0, true) as DynamicReportWindowPane;
                if (Report_Pane == null)
                    throw new COMException(this.GetResourceString("@101"));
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
                EVBENORErrorList_pane = this.FindToolWindow(typeof(DynamicWindowPane), 0, true) as DynamicWindowPane;
                if (EVBENORErrorList_pane == null)
                    throw new COMException(this.GetResourceString("@101"));
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }
        #endregion
        #region General Event Handlers

        /// <summary>
        /// A running analysis is stopped before the solution closes, so it does not keep working on
        /// a solution that is going away.
        /// </summary>
        public void SolutionEvents_BeforeClosing()
        {
            if (ProcessingStarted.IsRunning)
                ProcessingEngine.Instance.StopAnalysis();
        }

        /// <summary>
        /// Only C++ projects matter. While an analysis runs, the removal is recorded as a change of
        /// project items.
        /// </summary>
        public void m_SolutionEvents_ProjectRemoved(Project project)
        {
            if (!CppProjectEngineInstance.IsCppProject(project))
                return;

            if (ProcessingStarted.IsRunning)
                ProcessingStarted.ProjectItemsHaveBeenChanged = true;
        }

        /// <summary>
        /// Counts shutdown requests that arrived while an analysis was running; incremented
        /// atomically because other threads may be involved.
        /// </summary>
        public static int WantShutdown = 0;
        /// This method is called when IDE shutsdown
        public void DTEEvents_OnBeginShutdown()
        {
            // Set before the GUI test-mode return, so the loading state is LoadingCompleted in
            // every shutdown path.
            BackgroundLoadingState = PackageBackgroundLoadingState.LoadingCompleted;
            if (Utility.GUITestMode)
                return;
            if (EVBENORErrorList_pane != null)
                EVBENORErrorList_pane.control.tray_EVBENOR.HideIcon();
            // With analysis running, the request is counted, and when ProcessingEngine reports it
            // safe, the shutdown thread waits in one-second steps until the analysis ends. Without
            // analysis, a log-modification check runs unless the engine was started from the
            // command line.
            if (ProcessingStarted.IsRunning)
            {
                Interlocked.Increment(ref WantShutdown);
                if (ProcessingEngine.SafeToControlShutdown)
                    //wait for analysis interruption
                {
                    while (ProcessingStarted.IsRunning)
                        System.Threading.Thread.Sleep(1000);
                }
            }
            else
                if (!ProcessingEngine.Instance.RunFromCommandLine)
                    ProcessingEngine.Instance.LogModificationCheck(ProcessingEngine.LogModificationCheckType.OnShutwown);
        }
        #endregion

        #region BuildEvents and Products Incremental Analysis
        /// <summary>
        /// Runs on an STA thread started by BuildEvents_OnBuildBegin. It polls the build output
        /// pane once a second and reads only the text added since the last pass. After the fixed
        /// marker string appears, each line announcing analyzer output is parsed for result files,
        /// which are handed to the engine and deleted. When the build ends, one further pass reads
        /// the remaining text before post-analysis actions run.
        /// </summary>
        private void ProcessMSBuildOutput()
        {
            try
            {
                if (OutputWindowCtrlSWasPressed)
                    return;

                // The ProcessingStarted scope marks analysis as running for the whole tailing, so
                // build events and commands that check IsRunning leave it alone.
                using (new ProcessingStarted(true))
                {
                    //Prevent unhandled exception if the last handled file is the last in output window
                    System.Threading.Thread.Sleep(1000);
                    ProcessingEngine.Instance.CurrentLogIsIncremental = true;
                    OutputWindowPane owPane = AppInstance.GetOutputWindowPane();
                    if (owPane == null)
                        return;
                    int prevEP = 1;
                    int finishing = 0;
                    Boolean BuildingStarted = false;
                    if (BuildInProgress)
                    {
                     finishing = 0;
                    }
                    else {
                            finishing = 1;
                        }
                    // Example: with the build still running, finishing stays 0. The first pass
                    // after the build ends with new text, once output has started, raises it to 1.
                    // The next pass raises it to 2, reads the remaining text, and the loop then
                    // exits.
                    while (BuildInProgress || finishing == 1)
                    {
                        System.Threading.Thread.Sleep(1000);
                        if (finishing == 1)
                        {
                            finishing++;
                        }
                        string MSBuildOW = string.Empty;
                        TextDocument doc = owPane.TextDocument;
                        EditPoint newEP = doc.EndPoint.CreateEditPoint();
                        if (newEP.Line < prevEP)
                        {
                            prevEP = 1;
                        }
                        else if (newEP.Line != prevEP)
                        {
                            if (newEP.Line > prevEP)
                            {
                                EditPoint beginEP = doc.CreateEditPoint(null);
                                beginEP.MoveToLineAndOffset(prevEP, 1);
                                MSBuildOW = beginEP.GetText(newEP);
                                prevEP = newEP.Line;
                            }
                            // The marker is searched only until it is first seen. The list is
                            // cleared and the windows are switched once per build.
                            if (!BuildingStarted && MSBuildOW.Contains("18DF5634-F266-4151-A818-01F9556C0C61"))
                            {
                                BuildingStarted = true;

                                // If the log-modification check returns false, the whole tailing
                                // is abandoned before the error list is cleared.
                                if (!ProcessingEngine.Instance.LogModificationCheck(ProcessingEngine.LogModificationCheckType.MSBuild))
                                    return;

                                DynamicErrorListControl.Instance.ClearErrorList();
                                AppInstance.ExecuteDTECommand("ObmeRix.ShowObmeRixOutputWindow");
                                AppInstance.ExecuteDTECommand("View.Output");
                                ProcessingEngine.EVBENORWindowIsVisible = false;
                            }

                            if (BuildingStarted)
                            {
                                if (MSBuildOW.Contains("EVBENOR-Studio: analyzer output was written to "))
                                {
                                    foreach (var MSBuildOW_subStr in MSBuildOW.Split('\n'))
                                    {
                                        if (MSBuildOW_subStr.Contains("EVBENOR-Studio: analyzer output was written to "))
                                        {
                                            // The lazy pattern matches the shortest quoted run.
                                            // The first match is the output file and NextMatch is
                                            // the error file. Example: a line ending in
                                            // "C:\out.plog" "C:\err.txt" gives C:\out.plog and
                                            // C:\err.txt, while a line with a single quoted path
                                            // gives an empty error file.
                                            Match match = Regex.Match(MSBuildOW_subStr, "\".*?\"");
                                            string OutputFile = match.Value;

                                            if (!string.IsNullOrEmpty(OutputFile))
                                                OutputFile = OutputFile.Trim(new char[] { '"' }).Trim();

                                            var match1 = match.NextMatch();
                                            string ErrorFile = match1.Value;

                                            if (!string.IsNullOrEmpty(ErrorFile))
                                                ErrorFile = ErrorFile.Trim(new char[] { '"' }).Trim();
                                            if (File.Exists(OutputFile))
                                            {
                                                ProcessingEngine.Instance.ProcessUnparsedOutput(OutputFile, ErrorFile);
                                                try
                                                {
                                                    // The temporary output file is deleted only after it
                                                    // was processed. Failure to delete is logged and
                                                    // does not stop the loop.
                                                    File.Delete(OutputFile);
                                                }
                                                catch (Exception)
                                                {
                                                    Utility.LogMessageFromExtension(string.Empty, string.Format(Resources.UnableToDeleteTMPUnparsedLog, OutputFile), string.Empty);
                                                }
                                            }
                                        }
                                    }
                                }
                                // Counted only on passes that found new text after output started,
                                // which brings the loop to its single final pass.
                                if (!BuildInProgress)
                                {
                                    finishing++;
                                }
                            }
                        }
                    }
                    // Post-analysis actions run only when analyzer output actually started in this
                    // build.
                    if (BuildingStarted)
                    {
                        ProcessingEngine.Instance.PerformPostAnalysisActions(false, 1, false, false);
                    }
                }
            }
            catch (COMException) { /*ignore no doc window*/}
            catch (FileNotFoundException)
            {
               // Reported once. Once set, the flag makes every later call return at its first
               // check, so neither the message nor the tailing repeats.
               if (!OutputWindowCtrlSWasPressed)
               {
                   OutputWindowCtrlSWasPressed = true;
                   Utility.ErrorMessage(BelraVex.ObmeRix.Resources.OutputWindowCtrlS, CommonTypes.EnvironmentUtils.GetAppName());
               }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Adds one entry per object or output path to IncrementalOBJFiles. Each entry keeps the
        /// project item, the file's last write time before the build (null if the file does not
        /// exist yet), and the file kind. The first item that produces a path wins.
        /// </summary>
        public void FillIncrementalObjFiles(List<EnvDTE.ProjectItem> files) 
        {
            string obj;
            Application.HierarchyFileType type = Application.HierarchyFileType.CppSource ;
            foreach (EnvDTE.ProjectItem pi in files)
            {
                obj = String.Empty;
                type = Application.HierarchyFileType.CppSource;//default;
                // For C++ sources the project engine's object file name is normalized. An empty
                // name becomes the project directory plus the source base name and .obj. A
                // relative name is joined to the project directory. A path that is only a
                // directory gets the source base name and .obj appended, and a name without
                // extension gets .obj.
                if (CppProjectEngineInstance.IsCPPSource(pi))
                {                    
                    obj = CppProjectEngineInstance.GetObjectFileNameForProjectItem(pi);
                    if (string.IsNullOrEmpty(obj))
                       obj += System.IO.Path.GetDirectoryName(pi.ContainingProject.FullName) + System.IO.Path.DirectorySeparatorChar +
                        System.IO.Path.GetFileNameWithoutExtension(Application.GetSourceFilename(pi)) + ".obj";
                    else if(!System.IO.Path.IsPathRooted(obj))
                        obj = System.IO.Path.GetDirectoryName(pi.ContainingProject.FullName) + System.IO.Path.DirectorySeparatorChar + obj;

                    if (string.IsNullOrEmpty(System.IO.Path.GetExtension(obj)) && string.IsNullOrEmpty(System.IO.Path.GetFileName(obj)))
                        obj += System.IO.Path.DirectorySeparatorChar + System.IO.Path.GetFileNameWithoutExtension(Application.GetSourceFilename(pi)) + ".obj";
                    else if (string.IsNullOrEmpty(System.IO.Path.GetExtension(obj)) && !string.IsNullOrEmpty(System.IO.Path.GetFileName(obj)))
                        obj += ".obj";
                }
                else if (VCsProjectEngine.IsCsSourceFile(pi))
                {
                    // C# files are keyed by their project's output path, so every file of one
                    // project maps to one key, and only the first file of the project is stored.
                    type = Application.HierarchyFileType.CsProject;
                    obj = VCsProjectEngine.GetOutputPath(pi.ContainingProject);
                }
                
                // Whitespace paths and keys already present are skipped, so Add never meets a
                // duplicate.
                if(!string.IsNullOrWhiteSpace(obj) && !IncrementalOBJFiles.ContainsKey(obj))
                {
                    DateTime? BuiltDate;
                    if (!File.Exists(obj))
                        BuiltDate = null; 
                    else
                         BuiltDate = File.GetLastWriteTime(obj);   
                    Tuple<EnvDTE.ProjectItem, DateTime?, Application.HierarchyFileType> t= new Tuple<EnvDTE.ProjectItem,DateTime?, Application.HierarchyFileType>(pi,BuiltDate,type);
                    IncrementalOBJFiles.Add(obj, t);
                }
            }
        }


        /// <summary>
        /// Collects the files a Build action will touch and snapshots their object timestamps. Any
        /// other action returns before the table is cleared. Batch and project scopes use the
        /// selected projects, or failing that the current file's project. Solution scope, or scope
        /// 0, walks every loaded project.
        /// </summary>
        private void PrepareForIncrementalAnalysis(EnvDTE.vsBuildScope scope, EnvDTE.vsBuildAction action)
        {
            try
            {
                if (action != vsBuildAction.vsBuildActionBuild)
                {
                    return;
                }
                List<EnvDTE.ProjectItem> files = new List<EnvDTE.ProjectItem>();
                if ((scope == EnvDTE.vsBuildScope.vsBuildScopeBatch) || (scope == EnvDTE.vsBuildScope.vsBuildScopeProject))
                {
                    // Null from GetSelectedProjects means no usable selection, so the current
                    // document's project is tried instead. An empty list is not null and skips
                    // that fallback.
                    List<EnvDTE.Project> projs = GetSelectedProjects();
                    if (projs == null)
                    {
                        EnvDTE.ProjectItem file = AppInstance.GetCurrentFile();

                        if (file != null && file.ContainingProject != null)
                        {
                            projs = new List<EnvDTE.Project>();
                            projs.Add(file.ContainingProject);
                        }
                    }

                    AppInstance.PatternsForActiveConfigurations.Clear();
                    if (projs != null)
                    {
                        foreach (EnvDTE.Project proj in projs)
                        {
                            if ((Application.IsProjectKindSupported(proj.Kind)))
                            {
                             IVsHierarchy hierarchy = Application.ToHierarchy(proj);
                             if ((CppProjectEngineInstance.IsCppProject(proj)))
                             {//receive files ordered alphabeticaly
                                     AppInstance.EnumHierarchyItemsFlat(VSConstants.VSITEMID_ROOT, hierarchy, 0, false, files, false,
                                                                 Application.HierarchyFileType.CppSource);

                             }
                             else if ((VCsProjectEngine.IsCsProject(proj)))
                             {
                                 AppInstance.EnumHierarchyItemsFlat(VSConstants.VSITEMID_ROOT, hierarchy, 0, false, files, false,
                                                         Application.HierarchyFileType.CsProject);
                                 
                             }
                            }
                        }
                     }
                }
                else if ((scope == EnvDTE.vsBuildScope.vsBuildScopeSolution) || (scope == 0))
                {

                    // An OutOfMemoryException while walking solution folders discards the partial
                    // list and collects the files again through GetFilesForAnalysisForSolution.
                    if (DTE.Solution != null && DTE.Solution.Projects != null)
                    {
                        AppInstance.PatternsForActiveConfigurations.Clear();

                        bool outofmemory = false;
                        try
                        {
                            foreach (object item in DTE.Solution.Projects)
                            {
                                // The Solution folder Project object is null

                                EnvDTE.Project slnProject = item as EnvDTE.Project;
                                if (slnProject != null)
                                    if (!Application.ProjectUnloaded(slnProject))
                                        AppInstance.WalkSolutionFolders(slnProject, ref files,
                                            Application.HierarchyFileType.AllSupportedTypes, false);

                            }
                        }
                        catch (OutOfMemoryException)
                        {
                            outofmemory = true;//this happen first on projects, but can happen later
                        }
                        if (outofmemory)
                        {
                            files.Clear();   
                            AppInstance.GetFilesForAnalysisForSolution(files, false,Application.HierarchyFileType.AllSupportedTypes);
                        }

                    }
                }

                // Cleared even when no files were collected, so a build that collected nothing
                // leaves the table empty and BuildEvents_OnBuildDone returns early.
                IncrementalOBJFiles.Clear();
                if (files.Count > 0)
                    FillIncrementalObjFiles(files);
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Returns the supported C++ and C# projects among the active solution projects that are
        /// not excluded from build. It returns null when reading the selection throws, or when
        /// nothing is selected and the solution's project count is not 2.
        /// </summary>
        private List<EnvDTE.Project> GetSelectedProjects()
        {
            List<EnvDTE.Project> projs = new List<EnvDTE.Project>();
            Array arr = null;
            try
            {
                arr = (Array)DTE.ActiveSolutionProjects;
            }
            catch (System.Exception)
            {
                return null;
            }

            // With no selection and exactly two entries, only Item(1) is considered, and it is
            // taken only when not excluded from build.
            if (arr.Length == 0)
            { //no projects selected, assume the whole solution has been chosen
                if (DTE.Solution.Projects.Count == 2)
                {//empty solution automaticaly contains a phantom project
                    if (!AppInstance.ProjectExcludedFromBuild(DTE.Solution.Projects.Item(1)))
                        projs.Add(DTE.Solution.Projects.Item(1));
                }
                else
                    return null;
            }
            else
            {
                // Entries that are not Project objects, unsupported kinds and projects excluded
                // from build are skipped, so the list can be empty.
                foreach (object o in arr)
                {
                    Project p = o as Project;
                    if (p != null)
                    {
                        if ((CppProjectEngineInstance.IsCppProject(p)) || (VCsProjectEngine.IsCsProject(p)))
                        {
                            if (!AppInstance.ProjectExcludedFromBuild(p))
                                projs.Add(p);
                        }
                    }
                }
            }
            return projs;
        }

        /// <summary>
        /// Static table keyed by object file or project output path. Each value holds the project
        /// item, its pre-build write time (null if missing) and its file kind. Filled at build
        /// begin and read at build done.
        /// </summary>
        public static Dictionary<string, Tuple<EnvDTE.ProjectItem, DateTime?, Application.HierarchyFileType>> IncrementalOBJFiles = new Dictionary<string, Tuple<EnvDTE.ProjectItem, DateTime?, Application.HierarchyFileType>>();

        /// <summary>
        /// Held in fields for the same reason as the command event objects: releasing them would
        /// silence their handlers.
        /// </summary>
        EnvDTE.SolutionEvents m_SolutionEvents = null;
        EnvDTE.BuildEvents m_BuildEvents = null;

        /// <summary>
        /// Set by the build callbacks on the IDE thread and polled by the ProcessMSBuildOutput
        /// thread; volatile keeps that poll current.
        /// </summary>
        public volatile bool BuildInProgress = false;
        public volatile bool BuildCanceled = false;

        /// <summary>
        /// Set by ProcessMSBuildOutput when the output pane text cannot be read because a file is
        /// not found.
        /// </summary>
        private volatile bool OutputWindowCtrlSWasPressed = false;

        /// <summary>
        /// The action recorded by the last build begin that prepared incremental analysis.
        /// BuildEvents_OnBuildDone checks this value rather than its own action argument.
        /// </summary>
        vsBuildAction Baction;

        /// <summary>
        /// Build state is recorded before the running-analysis check, so cancel and done tracking
        /// work even when no analysis is started. MSBuild integration takes precedence over
        /// incremental analysis when both settings are on.
        /// </summary>
        public void BuildEvents_OnBuildBegin(EnvDTE.vsBuildScope scope, EnvDTE.vsBuildAction action)
        {
            try
            {
                BuildInProgress = true;
                BuildCanceled = false;
                if (ProcessingStarted.IsRunning )
                    return;
                if (SettingsManager.Instance.Settings.EnableMSBuildIntegration)
                {
                    Utility.RunCommandInThread(new ThreadStart(ProcessMSBuildOutput), ApartmentState.STA);
                }
                else
                    if (SettingsManager.Instance.Settings.IncrementalAnalysis && AppInstance.AllowIncrementalAnalysis)
                    {
                        AppInstance.ExecuteDTECommand("ObmeRix.ShowObmeRixOutputWindow");
                        // The show command above is expected to create the error list pane;
                        // if it did not, incremental analysis is skipped for this build.
                        if (EVBENORErrorList_pane == null)
                            return;
                        // The Output view is brought back after the analyzer window opens, so the
                        // build output stays in front.
                        AppInstance.ExecuteDTECommand("View.Output");
                        ProcessingEngine.EVBENORWindowIsVisible = false;
                        Baction = action;
                        PrepareForIncrementalAnalysis(scope, Baction);
                    }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Starts incremental analysis after a build. It does nothing when the build was canceled
        /// (clearing the cancel flag), when an analysis is running, when the table is empty, or
        /// when the prepared action was not Build. It also stops when the output pane is missing or
        /// its text shows a linker error.
        /// </summary>
        public void BuildEvents_OnBuildDone(EnvDTE.vsBuildScope scope, EnvDTE.vsBuildAction action)
        {
            try
            {
                BuildInProgress = false;
                if (BuildCanceled)
                {
                    BuildCanceled = false;
                    return;
                }

                if (ProcessingStarted.IsRunning)
                    return;
                if (IncrementalOBJFiles.Count.Equals(0))
                    return;

                if (Baction == vsBuildAction.vsBuildActionBuild)
                {
                    if (DTE.ToolWindows.OutputWindow == null)
                        return;
                    OutputWindowPane owPane = AppInstance.GetOutputWindowPane();
                    if (owPane != null)
                    {
                        try
                        {
                            TextDocument doc = (TextDocument)owPane.TextDocument;
                            EditPoint start = doc.StartPoint.CreateEditPoint();
                            string buildLog = start.GetText(doc.EndPoint.CreateEditPoint());

                            // Matches lowercase "error", one whitespace, LNK in one of three
                            // letter cases, four digits and a colon. Example: "error LNK2019:"
                            // matches, while "Error LNK2019:" and "warning LNK4098:" do not.
                            const string searchString = "(error(\\s)){1}(LNK|lnk|Lnk){1}((\\d){4}:)";                          
                            Regex regex = new Regex(searchString);
                            //If the build log contains errors about linker LNK2019 or LNK1169, users would better clean the solution and rebuild only one of its project.
                            if (regex.IsMatch(buildLog))
                                return;
                        }
                        catch (Exception) { }
                    }
                    else
                        return;
                    // Reached also when reading the pane text threw, because that exception is
                    // swallowed and the table is still non-empty.
                    if (IncrementalOBJFiles.Count > 0)
                        AppInstance.ProcessIncrementalFiles();


                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        #endregion

        /// <summary>
        /// Static cache behind the DTE property, shared by every use of the class.
        /// </summary>
        private static EnvDTE80.DTE2 m_dte;

    }
}
