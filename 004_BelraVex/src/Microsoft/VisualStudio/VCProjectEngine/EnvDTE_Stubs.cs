/*
 * Declares the contracts the extension compiles against, and holds no state or logic of its own.
 * The project-engine interfaces are COM imports marked for type equivalence, so the runtime
 * matches each one by GUID to the engine's own interface and calls members through the dispatch
 * IDs given here. The IDE-facing interfaces, command IDs and settings enums sit beside a WCF
 * duplex contract. The plugin opens a required session on IAnalyzerContract, passes a map of
 * project paths to file lists to StartAnalysis, and receives progress back on the
 * IAnalyzerContractCallback instance it supplied.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.ServiceModel;

namespace Microsoft.VisualStudio.VCProjectEngine
{
    /// <summary>
    /// Enumerable view of an engine collection, so foreach works over it directly. Only the members
    /// declared here are reachable through this type.
    /// </summary>
    [ComImport,
    TypeIdentifier,
    DefaultMember("Item"),
    Guid("CE4191C3-0F46-4F66-ACF2-BBFECE3B8B7B")]
    public interface IVCCollection : System.Collections.IEnumerable
    {
        /// <summary>
        /// Dispatch ID 0 is the COM default member, which DefaultMember("Item") mirrors. The index
        /// is marshalled as a VARIANT, and the result comes back as a bare IDispatch object that
        /// callers cast to a concrete interface such as VCFile.
        /// </summary>
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Item([MarshalAs(UnmanagedType.Struct)] object Index);

        /// <summary>
        /// Read-only; there is no setter to resize the collection.
        /// </summary>
        int Count { [DispId(2302)] get; }
    }

    /// <summary>
    /// A partial view of compiler settings. Each getter and setter pair shares one dispatch ID
    /// because a COM property's get and put use the same ID.
    /// </summary>
    [ComImport,
    TypeIdentifier,
    DefaultMember("toolName"),
    Guid("F6DEA060-B8B5-48BC-8986-AC2BB5E4788C")]
    public interface VCCLCompilerTool
    {
        bool Detect64BitPortabilityProblems { [DispId(16)] get; [DispId(16)] [param: In] set; }
        bool DefaultCharIsUnsigned { [DispId(141)] get; [DispId(141)] [param: In] set; }
        bool OpenMP { [DispId(145)] get; [DispId(145)] [param: In] set; }
        /// <summary>
        /// Marshalled as a BSTR in both directions, so null and empty strings cross the COM
        /// boundary as BSTR values.
        /// </summary>
        string ObjectFile
        {
            [DispId(173)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(173)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// Typed with CompileAsOptions, which the engine defines rather than this code.
        /// </summary>
        CompileAsOptions CompileAs { [DispId(82)] get; [DispId(82)] [param: In] set; }
    }

    /// <summary>
    /// Custom build step settings. CommandLine is read-write and ToolPath is read-only, matching
    /// the two out strings of IMSVSProjectEngine.GetCustomBuildStepArgs.
    /// </summary>
    [ComImport, Guid("1ADBDD51-0513-4C8F-ABF2-959196DDBF81"), DefaultMember("toolName"), TypeIdentifier]
    public interface VCCustomBuildTool
    {
        string CommandLine
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(1)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        string ToolPath
        {
            [DispId(6)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }

    /// <summary>
    /// A project file as the engine sees it. It inherits VCProjectItem and adds its name,
    /// configurations and file type.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("20324235-49B5-4426-8507-3626E4A31182")]
    public interface VCFile : VCProjectItem
    {
        string Name
        {
            [DispId(403)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        /// <summary>
        /// Returned as a plain IDispatch object, so the caller has to cast it before counting or
        /// iterating.
        /// </summary>
        object FileConfigurations
        {
            [DispId(400)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        /// <summary>
        /// Uses the eFileType numbering declared below, so those values must stay aligned with the
        /// engine.
        /// </summary>
        eFileType FileType { [DispId(410)] get; [DispId(410)] [param: In] set; }
    }

    /// <summary>
    /// A file's settings under one project configuration. Tool is an untyped object that callers
    /// cast to VCCLCompilerTool or VCCustomBuildTool depending on which tool the file uses.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("E079977A-E4BD-4B92-8DD6-2DC1D170172C")]
    public interface VCFileConfiguration
    {
        object Tool
        {
            [DispId(500)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
            [DispId(500)]
            [param: In]
            [param: MarshalAs(UnmanagedType.IDispatch)]
            set;
        }
        bool ExcludedFromBuild { [DispId(501)] get; [DispId(501)] [param: In] set; }
        /// <summary>
        /// Returns the input string with the configuration's macros expanded against this file's
        /// configuration.
        /// </summary>
        [DispId(513)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Evaluate([In, MarshalAs(UnmanagedType.BStr)] string bstrIn);
        object ProjectConfiguration
        {
            [DispId(515)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
    }

    /// <summary>
    /// Gives access to the engine object and the configuration collection, both as untyped
    /// IDispatch objects.
    /// </summary>
    [ComImport, Guid("885C172E-5B7A-43B9-8AD0-697F48233772"), TypeIdentifier]
    public interface VCProject : VCProjectItem
    {
        object VCProjectEngine
        {
            [DispId(680)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        object Configurations
        {
            [DispId(808)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
    }

    [ComImport, Guid("BDC20262-865F-498D-87AF-4070B8459198"), TypeIdentifier]
    public interface VCPropertySheet
    {
        string PropertySheetFile
        {
            [DispId(603)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(603)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }

    /// <summary>
    /// Handler shape for the engine's item-removed event. The type identifier scope and name let it
    /// unify with the engine's own delegate, and both the removed item and its parent arrive as
    /// IDispatch objects.
    /// </summary>
    [TypeIdentifier("0CD36BB6-D828-4DB9-91BF-AD493EE76B79", "Microsoft.VisualStudio.VCProjectEngine._dispVCProjectEngineEvents_ItemRemovedEventHandler")]
    public delegate void _dispVCProjectEngineEvents_ItemRemovedEventHandler([In,
        MarshalAs(UnmanagedType.IDispatch)] object Item, [In, MarshalAs(
            UnmanagedType.IDispatch)] object ItemParent);

    /// <summary>
    /// Numbers are explicit because they must equal the engine's values. eFileTypeDefault is -1,
    /// not the zero default of an uninitialised field.
    /// </summary>
    [TypeIdentifier("0CD36BB6-D828-4DB9-91BF-AD493EE76B79", "Microsoft.VisualStudio.VCProjectEngine.eFileType")]
    public enum eFileType
    {
        eFileTypeDefault = -1,
        eFileTypeCppCode = 0,
        eFileTypeCppClass = 1,
        eFileTypeCppHeader = 2,
        eFileTypeCppForm = 3,
        eFileTypeCppControl = 4,
        eFileTypeText = 5,
        eFileTypeDEF = 6,
        eFileTypeIDL = 7,
        eFileTypeMakefile = 8,
        eFileTypeRGS = 9,
        eFileTypeRC = 10,
        eFileTypeRES = 11,
        eFileTypeXSD = 12,
        eFileTypeXML = 13,
        eFileTypeHTML = 14,
        eFileTypeCSS = 15,
        eFileTypeBMP = 16,
        eFileTypeICO = 17,
        eFileTypeResx = 18,
        eFileTypeScript = 19,
        eFileTypeBSC = 20,
        eFileTypeXSX = 21,
        eFileTypeCppWebService = 22,
        eFileTypeAsax = 23,
        eFileTypeAspPage = 24,
        eFileTypeDocument = 25,
        eFileTypeDiscomap = 26,
        /// <summary>
        /// No member has the value 27, so the members from here on skip one number.
        /// </summary>
        eFileTypeCSharpFile = 28,
        eFileTypeClassDiagram = 29,
        eFileTypeMHT = 30,
        eFileTypePropertySheet = 31,
        eFileTypeCUR = 32,
        eFileTypeManifest = 33,
        eFileTypeRDLC = 34,
        eFileTypeFilters = 35,
    }
}

namespace BelraVex.ObmeRix
{
    /// <summary>
    /// Inside this namespace, an unqualified Action resolves to this parameterless delegate instead
    /// of System.Action.
    /// </summary>
    public delegate void Action();

    /// <summary>
    /// Values read as seconds: After_10_minutes is 10 × 60 = 600 and After_60_minutes is 3600.
    /// </summary>
    public enum AnalysisTimeout
    {
        After_10_minutes = 600,
        After_30_minutes = 1800,
        After_60_minutes = 3600,
        No_timeout = 999999,
    }

    [Serializable]
    public enum CLMonitoringPreprocessor
    {
        /// <summary>
        /// Listed first, so it is the zero value a new field or a failed parse yields.
        /// </summary>
        Undetermined,
        CL,
        GCC,
        CLANG,
        BCC32,
    }

    /// <summary>
    /// The numeric prefixes make an ordinal sort list the groups 0 to 4 in the order shown.
    /// </summary>
    public static class DetectableErrorsGroupNames
    {
        public const string Fails = "0. Fails";
        public const string GeneralAnalysis = "1. General Analysis";
        public const string Optimization = "2. Optimization";
        public const string _64Bit = "3. 64-bit";
        public const string CustomerSpecific = "4. Customer Specific";
    }

    /// <summary>
    /// Each value equals its day count, with Check_All_Files at 0, In_last_3_days at 3, and
    /// In_last_30_days set explicitly to 30.
    /// </summary>
    public enum FileModifIntervals
    {
        Check_All_Files,
        In_last_day,
        In_last_2_days,
        In_last_3_days,
        In_last_4_days,
        In_last_5_days,
        In_last_6_days,
        In_last_7_days,
        In_last_30_days = 30,
    }

    /// <summary>
    /// Combines a file's path and item behaviour with the compile-time queries needed to preprocess
    /// one C++ source file.
    /// </summary>
    public interface ICppSourceFileItem : IIndividualFileItem, IProcessableItem
    {
        string GetUnsignedChar(string ComLine);
        List<string> GetExcludeDirsFromIncludes(string VCInstDir);
        string GetPreprocessorInstallDir();
        string GetPlatformName(string VCInstDir);
        /// <summary>
        /// Builds compiler arguments for one file, given the platform name, the file name and the
        /// preprocessor to emulate.
        /// </summary>
        string GetCompilationParams(string CurPlatform, string IFileName,
            PreprocessorEnum preprocessor);
        bool IsCompilerRight();
        string GetPreprocessedFileName();
        PreprocessorEnum GetInitialPreprocessor();
    }

    // Description of an individual file that can be processed by our program (analyzed,
    // checked for ignore file markers, etc.).
    public interface IIndividualFileItem : IProcessableItem
    {
        // Returns full path name of a file
        string GetSourceFileName();
    }

    // Description of an object that provides ObmeRix-specific access to MS Visual
    // Studio functions. Can be either MSVCProjectEngine or MSBuildProjectEngine.
    public interface IMSVSProjectEngine
    {
        /// <summary>
        /// Each query takes an EnvDTE item or project and answers from that item's C++ settings.
        /// </summary>
        void AssignHandlersToProjectItemEvents();
        void AssignHandlersToVCProjectContextMenuItems();
        bool IsCPPHeader(EnvDTE.ProjectItem projectItem);
        bool IsCPPSource(EnvDTE.ProjectItem projectItem);
        bool IsCompilerRight(EnvDTE.ProjectItem projectItem);

        bool IsCppProject(EnvDTE.Project prj);
        /// <summary>
        /// Besides the bool result, it hands back the precompiled header name through the out
        /// parameter.
        /// </summary>
        bool IsSourceFileForPrecompiledHeaderGeneration(EnvDTE.ProjectItem item, string PrecompiledHeaderOutput,
            out string precompiledHeaderName);
        bool IsUnsignedCharActive(EnvDTE.ProjectItem item, string CompilerCommandLine);
        bool IsOpenMPDisabled(EnvDTE.ProjectItem item);
        string GetPreprocessorInstallDir(EnvDTE.ProjectItem item);
        string GetObjectFileNameForProjectItem(EnvDTE.ProjectItem projectitem);
        List<string> GetSystemIncludes(EnvDTE.ProjectItem item);
        List<string> GetAdditionalIncludeDirectories(EnvDTE.ProjectItem item);
        void GetCustomBuildStepArgs(EnvDTE.Project project, out string commandLine, out string toolPath);
    }

    /// <summary>
    /// The standard OLE message filter interface, declared as IUnknown-based. PreserveSig keeps
    /// each int return as the raw value handed to COM instead of turning a failure into an
    /// exception.
    /// </summary>
    [ComImport]
    [Guid("00000016-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMessageFilter
    {
        [PreserveSig]
        int HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo);

        /// <summary>
        /// COM decides from the returned int whether, and how soon, to retry a call the callee
        /// rejected.
        /// </summary>
        [PreserveSig]
        int RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType);

        [PreserveSig]
        int MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType);
    }

    /// <summary>
    /// The operations the shared code needs from the host IDE, such as dialogs, status bar,
    /// navigation, project lists and code marks. Documents are typed as object so each host passes
    /// its own document type.
    /// </summary>
    public interface IObmeRixPlugin
    {
        void DisableIncrementalAnalysisMenuItem();
        System.Windows.Forms.IWin32Window GetParent();
        void ShowModalDialogForIDE(System.Windows.Forms.Form frm);
        string GetIDEIdentity();
        void RefreshIDEAboutBoxRegistrationInfo();
        void HideEVBENORSearchWindow();
        string GetCppLanguageStyle(PreprocessorEnum preprocessor, string CComLine,
            string CurPlatName);
        /// <summary>
        /// TheEnd chooses which border line of the document is returned.
        /// </summary>
        int GetDocBorderLineNumber(object IDESpecificDocument, bool TheEnd);
        int GetCurrentLineNumber(object IDESpecificDocument);
        void MoveSelectionToLineInIDEDocument(object IDESpecificDocument, int line);
        string GetCurrentLineText(object IDESpecificDocument);
        void UpdateEVBENORWindowPaneTitleAndIconForNewMessages();
        void NativeIDEStatusBar_SetText(string text);
        /// <summary>
        /// One call covers both showing progress as completed out of total and turning progress
        /// display off through the Progress flag.
        /// </summary>
        void NativeIDEStatusBar_MakeProgress(bool Progress, string Text, int completed, int total);
        void NativeIDEStatusBar_Clear();
        string GetTrialExtensionReturnIconExePath();
        string GetColorThemeGUID();
        void OpenCommentWindow();
        void CloseReportWindow();
        bool IDEWantsShutDown();
        void EnableCommands(bool Enable);
        void OpenEVBENORSearchWindow();
        string PlaceTODOMArkInCode(
            BelraVex.ObmeRix.CommonTypes.ErrorInfo ei);
        /// <summary>
        /// The command selects insertion or removal of the mark on the line the ErrorInfo points
        /// to.
        /// </summary>
        bool PlaceFAMarkInCode(BelraVex.ObmeRix.CommonTypes.ErrorInfo ei,
            ProcessLineCommand com);
        void PlaceFACommentInCode(string CommentToPalce,
            BelraVex.ObmeRix.CommonTypes.ErrorInfo ei);
        bool OpenFileInIDEAndNavigateTo(string path, int line, int column);
        bool IsProjectGroupOpen();
        System.Collections.Generic.IEnumerable<ProjectPathListItem> GetProjectsList();
        string GetCurrentEditorSelection();
        void OpenProjectInIDE(string Path);
        string GetIDEVersion();
        string GetProjectFullPathByName(string ProjectName);
        void BringEVBENORToolWindowToFront();
        string GetKeyBindingsForCommand(ObmeRixGLobalCommands Command);
        string GetProjectGroupDirectory();
        string GetProjectGroupFilename();
        void OpenURLInIDEWindow(string url);
        /// <summary>
        /// Matches a line by three hashes: the line itself, the line before it and the line after
        /// it.
        /// </summary>
        bool SearchForLine(uint TargetLineHash_Cur, uint TargetLineHash_Prev,
            uint TargetLineHash_Next);
        string GetSuppressFilePath(string projectName);
        /// <summary>
        /// Both results come back through out parameters, platform first.
        /// </summary>
        void GetActiveConfigurationAndPlatform(out string platform, out string configuration);
    }

    /// <summary>
    /// Items that belong to a project. GetProjectDir includes the trailing backslash, so callers
    /// append file names without adding a separator.
    /// </summary>
    public interface IProjectContainingItem : IProcessableItem
    {
        // Returns short name of a project with no relative path (e.g. "MyProject1")
        string GetProjectName();

        // Returns full path to a project's build directory, including trailing backslash,
        //  e.g. "C:\SolutionDir\Project1\Debug\"
        string GetProjectDir();

        // Returns full path name of a project inside solution
        string GetProjectPath();
    }

    /// <summary>
    /// Preserve_Current_Levels is the zero default.
    /// </summary>
    public enum IncrementalDepthLevels
    {
        Preserve_Current_Levels,//Show All Active levels
        Show_Level1_Only,
        Show_Level1_and_Level2,
        Show_All_Levels, //Display previously not analyzed files, show them all.

    }

    public enum IntegratedHelpLanguage
    {
        English = 0,
        Russian,
    }

    public delegate void OnClosePageEventHandler(object sender, System.EventArgs e);
    public delegate void OnOpenPageEventHandler(object sender, System.EventArgs e);

    /// <summary>
    /// Identifies the commands whose key bindings IObmeRixPlugin.GetKeyBindingsForCommand looks
    /// up.
    /// </summary>
    public enum ObmeRixGLobalCommands
    {
        AnalyzerOutputNavigateToNext,
        AnalyzerOutputNavigateToPrevious,
    }


    // Sources
    // http://msdn.microsoft.com/en-us/library/ms126344.aspx
    internal static class PkgCmdIDList
    {
        /// <summary>
        /// Command IDs the package's menu commands are registered under. Each value has to match
        /// where the commands are defined, and the values are not contiguous, for example 0x136 is
        /// listed beside 0x101 to 0x103.
        /// </summary>
        public const int cmdidCheckCurrentFile = 0x101;
        public const int cmdidCheckCurrentProject = 0x102;
        public const int cmdidCheckSolution = 0x103;
        public const int cmdidCheckSelectedItems = 0x136;
        public const int cmdidOptions = 0x104;
        public const int cmdidLoadLog = 0x105;
        public const int cmdidSaveLog = 0x106;
        public const int cmdidSaveCurrentLog = 0x107;
        public const int cmdidIncrementalToggle = 0x108;
        public const int cmdidRegister = 0x109;
        public const int cmdidCheckOpenFiles = 0x10a;
        public const int cmdidShowDocumentationPdf = 0x123;
        public const int cmdidShowDocumentationHtml = 0x124;
        public const int cmdidAskSupport = 0x126;  // "Ask for Support" ("Write in support") item
        public const int cmdidTestGUI = 0x131;
        public const int cmdidCheckForUpdates = 0x132;  // "Check for Updates" item
        public const int cmdidDefaults = 0x133;  // "Restore Defaults" in "EVBENOR-Studio Options" page
        public const int cmdidErrorsDefaults = 0x129; // "Restore Defaults" in "View / Error Detection Settings" page
        public const int cmdidSaveConfig = 0x134; // "Save current settings" item in redesigned "EVBENOR-Studio Options" page
        public const int cmdidLoadConfig = 0x135; // "Load current settings" item in redesigned "EVBENOR-Studio Options" page

        /// <summary>
        /// Unlike the surrounding IDs, these two are written in decimal.
        /// </summary>
        public const int cmdidRetiredWizard = 4499; // EMPTY VSCT FILE, DEPRECATED
        public const int cmdidStatWizard = 4500;
        public const int cmdidGoToNextMsg = 0x127;
        public const int cmdidGoToPrevMsg = 0x128;
        public const int cmdidEVBENOROutputWindow = 0x130;
        public const int cmdidEVBENORSearchWindow = 0x138;
        public const int cmdidAddMSBuildIntegration = 0x140;
        public const int cmdidRemoveMSBuildIntegration = 0x141;
        public const int cmdidOutputListHandling = 0x142;
        public const int cmdidAnalyzewithObmeRix = 0x145;
        public const int cmdidAnalyzewithObmeRixSln = 0x146;
    }

    /// <summary>
    /// gcc is pinned at 5, so the value 4 is unused.
    /// </summary>
    public enum PreprocessorEnum
    {
        VisualCPP = 0,
        Clang,
        VisualCPPAfterClang,
        BorlandCpp,
        gcc = 5,
    }

    /// <summary>
    /// Drops VisualCPPAfterClang but keeps BorlandCpp at 3 and gcc at 5. A cast between this enum
    /// and PreprocessorEnum therefore maps shared members to the same value.
    /// </summary>
    public enum PreprocessorEnumStandalone
    {
        VisualCPP = 0,
        Clang,
        BorlandCpp = 3,
        gcc = 5,
    }

    /// <summary>
    /// Matches the first three PreprocessorEnum values one for one, so casts between the two enums
    /// keep their meaning.
    /// </summary>
    public enum PreprocessorOptions
    {
        VisualCPP = 0,
        Clang,
        VisualCPPAfterClang,
    }

    public enum ProcessLineCommand
    {
        Insert,
        Remove,
    }

    public enum SaveModifiedLogStates
    {
        Ask_Always,
        Yes,
        No,
    }

    /// <summary>
    /// Ordered by detail, so a check such as mode &gt;= Information covers both Information and
    /// Verbose.
    /// </summary>
    public enum TraceMode
    {
        Off = 0,
        Information = 1,
        Verbose = 2,
    }

    internal static class VersionInfo
    {
        /// <summary>
        /// ShortCurrent repeats the leading major and minor parts of Current, so the two have to
        /// change together.
        /// </summary>
        public const string Current = "6.0.15162.1";
        public const string ShortCurrent = "6.0";
    }
}

// Description of classes providing EVBENOR-Studio analyzer plugin connection. Each analyzer
// plugin should be connected to a ObmeRixPlugin distributed instance.
namespace BelraVex.ObmeRix.Analyzer.Integration
{
    // Credentials available to Analyzer plugin side.
    internal static class AnalyzerPipeCredentials
    {
        public const string PipeRoot = "net.pipe://localhost/";
        public const string EndpointName = "ObmeRixAnalyzer";
        public const long MaxMessageSize = 524288000L;
    }

    // A service contract available to Analyzer plugin side.
    [ServiceContract(SessionMode = System.ServiceModel.SessionMode.Required,
        CallbackContract = typeof(IAnalyzerContractCallback))]
    internal interface IAnalyzerContract
    {
        // Requests the Analysis stop
        [OperationContract]
        void Stop();

        // Run analysis for all files passed
        [OperationContract]
        void StartAnalysis(System.Collections.Generic.IDictionary<string,
            System.Collections.Generic.IEnumerable<string>> projectToFilesMap,
                bool obfuscateResults);
    }
}

namespace BelraVex.ObmeRix.CommonTypes
{
    // Defines analyzer log extension
    [Flags]
    public enum AnalyzerMode
    {
        /// <summary>
        /// Each mode is its own bit, so modes can be combined, for example Viva64 | GA gives 0x5,
        /// and tested with HasFlag.
        /// </summary>
        Viva64 = 0x1,
        VivaMP = 0x2,
        GA = 0x4,
        OP = 0x8,
        CS = 0x10,
    }

    // Defines common EVBENOR-Studio datatable names
    public static class DataTableNames
    {
        /// <summary>
        /// Shared table names, so writers and readers of the same data set agree on them.
        /// </summary>
        public const string MetaTableName = "Solution_Path";
        public const string MessageTableName = "EVBENOR-Studio_Analysis_Log";
    }
}

// Description of classes providing EVBENOR-Studio analyzer plugin connection. Each analyzer
// plugin should be connected to a ObmeRixPlugin distributed instance.
namespace BelraVex.ObmeRix.Analyzer.Integration
{
    /// <summary>
    /// Event shape for per-file results, with the details carried in FileAnalyzedEventArgs.
    /// </summary>
    internal delegate void FileAnalyzedHandler(object sender, FileAnalyzedEventArgs e);

    // A service contract available to ObmeRixPlugin's AnalyzerPluginClient.
    internal interface IAnalyzerContractCallback
    {
        /// <summary>
        /// Runs on the plugin side when the analyzer calls back over the session. It is given the
        /// number of source files expected, which a progress display can use as its total.
        /// </summary>
        [OperationContract]
        void AnalysisStarting(int sourceFileCount);

        [OperationContract]
        void SingleProjectParsed();

        /// <summary>
        /// Delivers the messages for one file together with the paths of the file and its project.
        /// </summary>
        [OperationContract]
        void FileAnalyzed(System.Collections.Generic.IEnumerable<
            BelraVex.ObmeRix.CommonTypes.ErrorInfo> messages,
                string filePath, string projectPath);

        [OperationContract]
        void AnalysisFinished();
    }

    internal delegate void ProjectOpenedHandler(object sender, System.EventArgs e);
}

namespace BelraVex.ObmeRix.Plog
{
    /// <summary>
    /// Full is the zero default.
    /// </summary>
    public enum WriteMode
    {
        Full,
        Filtered,
        FullWithRetired,
    }
}

namespace BelraVex.ObmeRix.UI.OptionsPages
{
    /// <summary>
    /// Delegate shape for an event that carries CategoryStatusChangingEventArgs.
    /// </summary>
    public delegate void CategoryStatusChangingEventHandler(object sender,
        CategoryStatusChangingEventArgs e);

    /// <summary>
    /// The Description attributes hold the display text, for example Show is shown as "Show All".
    /// Reading that text takes reflection over the enum field, and the member name alone does not
    /// give it.
    /// </summary>
    public enum CategoryStatuses
    {
        [System.ComponentModel.Description("Disabled")]
        Disable,
        [System.ComponentModel.Description("Show All")]
        Show,
        [System.ComponentModel.Description("Hide All")]
        Hide,
        [System.ComponentModel.Description("Custom")]
        Custom
    }

    public enum SearchMode
    {
        /// <summary>
        /// Instant is the zero default, and both values are explicit so they keep their numbers if
        /// members are reordered.
        /// </summary>
        Instant = 0,
        Delayed = 1,
    }
}
