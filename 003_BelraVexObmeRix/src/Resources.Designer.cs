namespace BelraVex.ObmeRix {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BelraVex.ObmeRix.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AllGroupsDisabled {
            get {
                return ResourceManager.GetString("AllGroupsDisabled", resourceCulture);
            }
        }
        
        internal static string AnalysisFinished {
            get {
                return ResourceManager.GetString("AnalysisFinished", resourceCulture);
            }
        }
        
        internal static string AnalysisStarted {
            get {
                return ResourceManager.GetString("AnalysisStarted", resourceCulture);
            }
        }
        
        internal static string AnalysisWasAborted {
            get {
                return ResourceManager.GetString("AnalysisWasAborted", resourceCulture);
            }
        }
        
        internal static string AnalyzerChannelClosedUnexpectedly {
            get {
                return ResourceManager.GetString("AnalyzerChannelClosedUnexpectedly", resourceCulture);
            }
        }
        
        internal static string AnalyzerChannelState {
            get {
                return ResourceManager.GetString("AnalyzerChannelState", resourceCulture);
            }
        }
        
        internal static string BackgroundLoadingInProgress {
            get {
                return ResourceManager.GetString("BackgroundLoadingInProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Blue_question_mark_icon {
            get {
                object obj = ResourceManager.GetObject("Blue_question_mark_icon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string BuildConfigurationIssue {
            get {
                return ResourceManager.GetString("BuildConfigurationIssue", resourceCulture);
            }
        }
        
        internal static string ButtonTextL1 {
            get {
                return ResourceManager.GetString("ButtonTextL1", resourceCulture);
            }
        }
        
        internal static string ButtonTextL2 {
            get {
                return ResourceManager.GetString("ButtonTextL2", resourceCulture);
            }
        }
        
        internal static string ButtonTextL3 {
            get {
                return ResourceManager.GetString("ButtonTextL3", resourceCulture);
            }
        }
        
        internal static string CannotGetConfig {
            get {
                return ResourceManager.GetString("CannotGetConfig", resourceCulture);
            }
        }
        
        internal static string CannotPreprocess {
            get {
                return ResourceManager.GetString("CannotPreprocess", resourceCulture);
            }
        }
        
        internal static string CannotProcessHeaderFile {
            get {
                return ResourceManager.GetString("CannotProcessHeaderFile", resourceCulture);
            }
        }
        
        internal static string CheckableFiles_FileDoesNotExist {
            get {
                return ResourceManager.GetString("CheckableFiles_FileDoesNotExist", resourceCulture);
            }
        }
        
        internal static string CheckableFiles_FileFileredOut {
            get {
                return ResourceManager.GetString("CheckableFiles_FileFileredOut", resourceCulture);
            }
        }
        
        internal static string CheckableFiles_FileToolsetIsNotSupported {
            get {
                return ResourceManager.GetString("CheckableFiles_FileToolsetIsNotSupported", resourceCulture);
            }
        }
        
        internal static string CheckableFilesNotFoundVisualCpp {
            get {
                return ResourceManager.GetString("CheckableFilesNotFoundVisualCpp", resourceCulture);
            }
        }
        
        internal static string CheckableFilesWereFilteredByDateTime {
            get {
                return ResourceManager.GetString("CheckableFilesWereFilteredByDateTime", resourceCulture);
            }
        }
        
        internal static string CheckableFilesWereFilteredOut {
            get {
                return ResourceManager.GetString("CheckableFilesWereFilteredOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap clear_search {
            get {
                object obj = ResourceManager.GetObject("clear_search", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ClickToExpand {
            get {
                return ResourceManager.GetString("ClickToExpand", resourceCulture);
            }
        }
        
        internal static string ClipboardFail {
            get {
                return ResourceManager.GetString("ClipboardFail", resourceCulture);
            }
        }
        
        internal static string CLRMessage {
            get {
                return ResourceManager.GetString("CLRMessage", resourceCulture);
            }
        }
        
        internal static string ComInteropException {
            get {
                return ResourceManager.GetString("ComInteropException", resourceCulture);
            }
        }
        
        internal static string CommandLineTotals {
            get {
                return ResourceManager.GetString("CommandLineTotals", resourceCulture);
            }
        }
        
        internal static string ConfigurationNotFound {
            get {
                return ResourceManager.GetString("ConfigurationNotFound", resourceCulture);
            }
        }
        
        internal static string ConnectivityIssues {
            get {
                return ResourceManager.GetString("ConnectivityIssues", resourceCulture);
            }
        }
        
        internal static string CounterUpdate {
            get {
                return ResourceManager.GetString("CounterUpdate", resourceCulture);
            }
        }
        
        internal static string CppFileNotFound {
            get {
                return ResourceManager.GetString("CppFileNotFound", resourceCulture);
            }
        }
        
        internal static string CPPNotFound {
            get {
                return ResourceManager.GetString("CPPNotFound", resourceCulture);
            }
        }
        
        internal static string CurrentFileInNotVisualCPP {
            get {
                return ResourceManager.GetString("CurrentFileInNotVisualCPP", resourceCulture);
            }
        }
        
        internal static string CurrentFileIsNotInSolution {
            get {
                return ResourceManager.GetString("CurrentFileIsNotInSolution", resourceCulture);
            }
        }
        
        internal static string CurrentLogFilePrefix {
            get {
                return ResourceManager.GetString("CurrentLogFilePrefix", resourceCulture);
            }
        }
        
        internal static string CurrentMode {
            get {
                return ResourceManager.GetString("CurrentMode", resourceCulture);
            }
        }
        
        internal static string CustomBuildStepFail {
            get {
                return ResourceManager.GetString("CustomBuildStepFail", resourceCulture);
            }
        }
        
        internal static string DataBindingStateIncorrect {
            get {
                return ResourceManager.GetString("DataBindingStateIncorrect", resourceCulture);
            }
        }
        
        internal static string DataSourceOutOfSync {
            get {
                return ResourceManager.GetString("DataSourceOutOfSync", resourceCulture);
            }
        }
        
        internal static string DetectableErrorsDisable {
            get {
                return ResourceManager.GetString("DetectableErrorsDisable", resourceCulture);
            }
        }
        
        internal static string DetectableErrorsHideAll {
            get {
                return ResourceManager.GetString("DetectableErrorsHideAll", resourceCulture);
            }
        }
        
        internal static string DetectableErrorsShowAll {
            get {
                return ResourceManager.GetString("DetectableErrorsShowAll", resourceCulture);
            }
        }
        
        internal static string DisabledInOptions {
            get {
                return ResourceManager.GetString("DisabledInOptions", resourceCulture);
            }
        }
        
        internal static string DocumentationAdress {
            get {
                return ResourceManager.GetString("DocumentationAdress", resourceCulture);
            }
        }
        
        internal static string DocumentationAdress_RU {
            get {
                return ResourceManager.GetString("DocumentationAdress_RU", resourceCulture);
            }
        }
        
        internal static string DocumentationOutputWindow {
            get {
                return ResourceManager.GetString("DocumentationOutputWindow", resourceCulture);
            }
        }
        
        internal static string DocumentationOutputWindow_RU {
            get {
                return ResourceManager.GetString("DocumentationOutputWindow_RU", resourceCulture);
            }
        }
        
        internal static string DontCheckConfirm {
            get {
                return ResourceManager.GetString("DontCheckConfirm", resourceCulture);
            }
        }
        
        internal static string EmptyExternalToolPath {
            get {
                return ResourceManager.GetString("EmptyExternalToolPath", resourceCulture);
            }
        }
        
        internal static string EmptyHtml {
            get {
                return ResourceManager.GetString("EmptyHtml", resourceCulture);
            }
        }
        
        internal static string ErrorMessagePattern {
            get {
                return ResourceManager.GetString("ErrorMessagePattern", resourceCulture);
            }
        }
        
        internal static string ErrorsReset {
            get {
                return ResourceManager.GetString("ErrorsReset", resourceCulture);
            }
        }
        
        internal static string ExecutionDlg_ExecutionDlg_Stop {
            get {
                return ResourceManager.GetString("ExecutionDlg_ExecutionDlg_Stop", resourceCulture);
            }
        }
        
        internal static string ExecutionDlg_MyClose_Close {
            get {
                return ResourceManager.GetString("ExecutionDlg_MyClose_Close", resourceCulture);
            }
        }
        
        internal static string ExportError {
            get {
                return ResourceManager.GetString("ExportError", resourceCulture);
            }
        }
        
        internal static string ExternalListNotFound {
            get {
                return ResourceManager.GetString("ExternalListNotFound", resourceCulture);
            }
        }
        
        internal static string ExternalToolNotFound {
            get {
                return ResourceManager.GetString("ExternalToolNotFound", resourceCulture);
            }
        }
        
        internal static string FailedToWriteConfig {
            get {
                return ResourceManager.GetString("FailedToWriteConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap favicon_empty {
            get {
                object obj = ResourceManager.GetObject("favicon_empty", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap favicon_header {
            get {
                object obj = ResourceManager.GetObject("favicon_header", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string FileAnalysisException {
            get {
                return ResourceManager.GetString("FileAnalysisException", resourceCulture);
            }
        }
        
        internal static string FIleDoesNotExist {
            get {
                return ResourceManager.GetString("FIleDoesNotExist", resourceCulture);
            }
        }
        
        internal static string FileMasksContainsDirs {
            get {
                return ResourceManager.GetString("FileMasksContainsDirs", resourceCulture);
            }
        }
        
        internal static string FilterCodes {
            get {
                return ResourceManager.GetString("FilterCodes", resourceCulture);
            }
        }
        
        internal static string FilterFiles {
            get {
                return ResourceManager.GetString("FilterFiles", resourceCulture);
            }
        }
        
        internal static string FilterMessages {
            get {
                return ResourceManager.GetString("FilterMessages", resourceCulture);
            }
        }
        
        internal static string FilterProjects {
            get {
                return ResourceManager.GetString("FilterProjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap FunnelB {
            get {
                object obj = ResourceManager.GetObject("FunnelB", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string HideAllConfirm {
            get {
                return ResourceManager.GetString("HideAllConfirm", resourceCulture);
            }
        }
        
        internal static string HideAllTypeErrors {
            get {
                return ResourceManager.GetString("HideAllTypeErrors", resourceCulture);
            }
        }
        
        internal static string HtmlFoot {
            get {
                return ResourceManager.GetString("HtmlFoot", resourceCulture);
            }
        }
        
        internal static string HtmlHead {
            get {
                return ResourceManager.GetString("HtmlHead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Icon_64 {
            get {
                object obj = ResourceManager.GetObject("Icon_64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Icon_Copy {
            get {
                object obj = ResourceManager.GetObject("Icon_Copy", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Icon_Error {
            get {
                object obj = ResourceManager.GetObject("Icon_Error", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Icon_Error_small {
            get {
                object obj = ResourceManager.GetObject("Icon_Error_small", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Icon_FACheck {
            get {
                object obj = ResourceManager.GetObject("Icon_FACheck", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Icon_FAlarm {
            get {
                object obj = ResourceManager.GetObject("Icon_FAlarm", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Icon_FAlarm_add {
            get {
                object obj = ResourceManager.GetObject("Icon_FAlarm_add", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Icon_GA {
            get {
                object obj = ResourceManager.GetObject("Icon_GA", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Icon_MP {
            get {
                object obj = ResourceManager.GetObject("Icon_MP", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Icon_NextMsg {
            get {
                object obj = ResourceManager.GetObject("Icon_NextMsg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Icon_PrevMsg {
            get {
                object obj = ResourceManager.GetObject("Icon_PrevMsg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Icon_Warning_small_1 {
            get {
                object obj = ResourceManager.GetObject("Icon_Warning_small_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Icon_Warning_small_2 {
            get {
                object obj = ResourceManager.GetObject("Icon_Warning_small_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Icon_Warning_small_3 {
            get {
                object obj = ResourceManager.GetObject("Icon_Warning_small_3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string IDNotFound {
            get {
                return ResourceManager.GetString("IDNotFound", resourceCulture);
            }
        }
        
        internal static string ImportError {
            get {
                return ResourceManager.GetString("ImportError", resourceCulture);
            }
        }
        
        internal static string IncorrectCharacterInDirectory {
            get {
                return ResourceManager.GetString("IncorrectCharacterInDirectory", resourceCulture);
            }
        }
        
        internal static string IncorrectFilePathInMessage {
            get {
                return ResourceManager.GetString("IncorrectFilePathInMessage", resourceCulture);
            }
        }
        
        internal static string IncorrectFormat {
            get {
                return ResourceManager.GetString("IncorrectFormat", resourceCulture);
            }
        }
        
        internal static string IncorrectLicense {
            get {
                return ResourceManager.GetString("IncorrectLicense", resourceCulture);
            }
        }
        
        internal static string IncorrectParametersForCheckSolution {
            get {
                return ResourceManager.GetString("IncorrectParametersForCheckSolution", resourceCulture);
            }
        }
        
        internal static string IncorrectPathChars {
            get {
                return ResourceManager.GetString("IncorrectPathChars", resourceCulture);
            }
        }
        
        internal static string IncorrectSolution {
            get {
                return ResourceManager.GetString("IncorrectSolution", resourceCulture);
            }
        }
        
        internal static string IncrementalStarting {
            get {
                return ResourceManager.GetString("IncrementalStarting", resourceCulture);
            }
        }
        
        internal static string InstallX64Compiler {
            get {
                return ResourceManager.GetString("InstallX64Compiler", resourceCulture);
            }
        }
        
        internal static string IntegrationAlreadyPresent {
            get {
                return ResourceManager.GetString("IntegrationAlreadyPresent", resourceCulture);
            }
        }
        
        internal static string IntegrationNotFound {
            get {
                return ResourceManager.GetString("IntegrationNotFound", resourceCulture);
            }
        }
        
        internal static string IntelPlatformToolsetDetected {
            get {
                return ResourceManager.GetString("IntelPlatformToolsetDetected", resourceCulture);
            }
        }
        
        internal static string IntelProjectsPresent {
            get {
                return ResourceManager.GetString("IntelProjectsPresent", resourceCulture);
            }
        }
        
        internal static string InterfaceTrialRestriction {
            get {
                return ResourceManager.GetString("InterfaceTrialRestriction", resourceCulture);
            }
        }
        
        internal static string InternalError {
            get {
                return ResourceManager.GetString("InternalError", resourceCulture);
            }
        }
        
        internal static string InvalidCharsInPath {
            get {
                return ResourceManager.GetString("InvalidCharsInPath", resourceCulture);
            }
        }
        
        internal static string InvalidConfigurationException {
            get {
                return ResourceManager.GetString("InvalidConfigurationException", resourceCulture);
            }
        }
        
        internal static string LabelSolStruct {
            get {
                return ResourceManager.GetString("LabelSolStruct", resourceCulture);
            }
        }
        
        internal static string LicenseExpired {
            get {
                return ResourceManager.GetString("LicenseExpired", resourceCulture);
            }
        }
        
        internal static string LicenseInfoNotFound {
            get {
                return ResourceManager.GetString("LicenseInfoNotFound", resourceCulture);
            }
        }
        
        internal static string LogVersionIndependent {
            get {
                return ResourceManager.GetString("LogVersionIndependent", resourceCulture);
            }
        }
        
        internal static string MarkWithoutReview {
            get {
                return ResourceManager.GetString("MarkWithoutReview", resourceCulture);
            }
        }
        
        internal static string MaxThread {
            get {
                return ResourceManager.GetString("MaxThread", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap minimize {
            get {
                object obj = ResourceManager.GetObject("minimize", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string MultipleVersions {
            get {
                return ResourceManager.GetString("MultipleVersions", resourceCulture);
            }
        }
        
        internal static string MutexSyncSettingsUpdate {
            get {
                return ResourceManager.GetString("MutexSyncSettingsUpdate", resourceCulture);
            }
        }
        
        internal static string NewMessagesInEVBENORWindow {
            get {
                return ResourceManager.GetString("NewMessagesInEVBENORWindow", resourceCulture);
            }
        }
        
        internal static string NewMessagesInEVBENORWindow_one {
            get {
                return ResourceManager.GetString("NewMessagesInEVBENORWindow_one", resourceCulture);
            }
        }
        
        internal static string NoConnectionFound {
            get {
                return ResourceManager.GetString("NoConnectionFound", resourceCulture);
            }
        }
        
        internal static string NoDefaultMailClient {
            get {
                return ResourceManager.GetString("NoDefaultMailClient", resourceCulture);
            }
        }
        
        internal static string NoFilesOpenInIDE {
            get {
                return ResourceManager.GetString("NoFilesOpenInIDE", resourceCulture);
            }
        }
        
        internal static string NoMatchingFilesFound {
            get {
                return ResourceManager.GetString("NoMatchingFilesFound", resourceCulture);
            }
        }
        
        internal static string NoMessagesFound {
            get {
                return ResourceManager.GetString("NoMessagesFound", resourceCulture);
            }
        }
        
        internal static string NominalCaption {
            get {
                return ResourceManager.GetString("NominalCaption", resourceCulture);
            }
        }
        
        internal static string NoNeedForUpdate {
            get {
                return ResourceManager.GetString("NoNeedForUpdate", resourceCulture);
            }
        }
        
        internal static string NoProjectNameID {
            get {
                return ResourceManager.GetString("NoProjectNameID", resourceCulture);
            }
        }
        
        internal static string NoSolutionIsOpenForStatistics {
            get {
                return ResourceManager.GetString("NoSolutionIsOpenForStatistics", resourceCulture);
            }
        }
        
        internal static string NoStat {
            get {
                return ResourceManager.GetString("NoStat", resourceCulture);
            }
        }
        
        internal static string NoVersion {
            get {
                return ResourceManager.GetString("NoVersion", resourceCulture);
            }
        }
        
        internal static string NullFileName {
            get {
                return ResourceManager.GetString("NullFileName", resourceCulture);
            }
        }
        
        internal static string ObsoleteLog {
            get {
                return ResourceManager.GetString("ObsoleteLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Ok_icon {
            get {
                object obj = ResourceManager.GetObject("Ok_icon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap OnlineHelpReminder {
            get {
                object obj = ResourceManager.GetObject("OnlineHelpReminder", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string OnlyRootedPathsAreSupported {
            get {
                return ResourceManager.GetString("OnlyRootedPathsAreSupported", resourceCulture);
            }
        }
        
        internal static string OutputWindowCtrlS {
            get {
                return ResourceManager.GetString("OutputWindowCtrlS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Icon, похожий на (Значок).
        /// </summary>
        internal static System.Drawing.Icon Package {
            get {
                object obj = ResourceManager.GetObject("Package", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Icon, похожий на (Значок).
        /// </summary>
        internal static System.Drawing.Icon Package_red {
            get {
                object obj = ResourceManager.GetObject("Package_red", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string Pause {
            get {
                return ResourceManager.GetString("Pause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap pin {
            get {
                object obj = ResourceManager.GetObject("pin", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap pin_down {
            get {
                object obj = ResourceManager.GetObject("pin_down", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string PinButton {
            get {
                return ResourceManager.GetString("PinButton", resourceCulture);
            }
        }
        
        internal static string PlatformARMV4 {
            get {
                return ResourceManager.GetString("PlatformARMV4", resourceCulture);
            }
        }
        
        internal static string PlatformItanium {
            get {
                return ResourceManager.GetString("PlatformItanium", resourceCulture);
            }
        }
        
        internal static string PlatformNotSupported {
            get {
                return ResourceManager.GetString("PlatformNotSupported", resourceCulture);
            }
        }
        
        internal static string PlatformWin32 {
            get {
                return ResourceManager.GetString("PlatformWin32", resourceCulture);
            }
        }
        
        internal static string PlatformX64 {
            get {
                return ResourceManager.GetString("PlatformX64", resourceCulture);
            }
        }
        
        internal static string PreprocessorIsNotSupported {
            get {
                return ResourceManager.GetString("PreprocessorIsNotSupported", resourceCulture);
            }
        }
        
        internal static string ProcessingEngineStartFailure {
            get {
                return ResourceManager.GetString("ProcessingEngineStartFailure", resourceCulture);
            }
        }
        
        internal static string ProjectItemChanged {
            get {
                return ResourceManager.GetString("ProjectItemChanged", resourceCulture);
            }
        }
        
        internal static string ProjectNotFound {
            get {
                return ResourceManager.GetString("ProjectNotFound", resourceCulture);
            }
        }
        
        internal static string ProjectNotSelected {
            get {
                return ResourceManager.GetString("ProjectNotSelected", resourceCulture);
            }
        }
        
        internal static string ProjectToolSetNotSupported {
            get {
                return ResourceManager.GetString("ProjectToolSetNotSupported", resourceCulture);
            }
        }
        
        internal static string ProjectTypeNotSupported {
            get {
                return ResourceManager.GetString("ProjectTypeNotSupported", resourceCulture);
            }
        }
        
        internal static string ProxyDetected {
            get {
                return ResourceManager.GetString("ProxyDetected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap evbenor_red {
            get {
                object obj = ResourceManager.GetObject("evbenor_red", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ObmeRixMSBuildXML {
            get {
                return ResourceManager.GetString("ObmeRixMSBuildXML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap EvbenorTrayAnim_Orig {
            get {
                object obj = ResourceManager.GetObject("EvbenorTrayAnim_Orig", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string EVBENORLogFormat {
            get {
                return ResourceManager.GetString("EVBENORLogFormat", resourceCulture);
            }
        }
        
        internal static string EVBENORTrayInProgress {
            get {
                return ResourceManager.GetString("EVBENORTrayInProgress", resourceCulture);
            }
        }
        
        internal static string EVBENORTrayMessage {
            get {
                return ResourceManager.GetString("EVBENORTrayMessage", resourceCulture);
            }
        }
        
        internal static string EVBENORTrayPauseAnalysis {
            get {
                return ResourceManager.GetString("EVBENORTrayPauseAnalysis", resourceCulture);
            }
        }
        
        internal static string EVBENORTrayResumeAnalysis {
            get {
                return ResourceManager.GetString("EVBENORTrayResumeAnalysis", resourceCulture);
            }
        }
        
        internal static string EVBENORTrayTooltip {
            get {
                return ResourceManager.GetString("EVBENORTrayTooltip", resourceCulture);
            }
        }
        
        internal static string ReadonlyFile {
            get {
                return ResourceManager.GetString("ReadonlyFile", resourceCulture);
            }
        }
        
        internal static string RelativeMarkerAbsent {
            get {
                return ResourceManager.GetString("RelativeMarkerAbsent", resourceCulture);
            }
        }
        
        internal static string RelativeMarkerIncorrect {
            get {
                return ResourceManager.GetString("RelativeMarkerIncorrect", resourceCulture);
            }
        }
        
        internal static string RelativeMarkerPresent {
            get {
                return ResourceManager.GetString("RelativeMarkerPresent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap renew {
            get {
                object obj = ResourceManager.GetObject("renew", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string RenewMarker {
            get {
                return ResourceManager.GetString("RenewMarker", resourceCulture);
            }
        }
        
        internal static string RequestHelpAdress {
            get {
                return ResourceManager.GetString("RequestHelpAdress", resourceCulture);
            }
        }
        
        internal static string Resume {
            get {
                return ResourceManager.GetString("Resume", resourceCulture);
            }
        }
        
        internal static string RetireAll {
            get {
                return ResourceManager.GetString("RetireAll", resourceCulture);
            }
        }
        
        internal static string RetireClean {
            get {
                return ResourceManager.GetString("RetireClean", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Retired {
            get {
                object obj = ResourceManager.GetObject("Retired", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string RetiredProjectsRefreshing {
            get {
                return ResourceManager.GetString("RetiredProjectsRefreshing", resourceCulture);
            }
        }
        
        internal static string RetiredUpdatingUI {
            get {
                return ResourceManager.GetString("RetiredUpdatingUI", resourceCulture);
            }
        }
        
        internal static string RetireNoMessages {
            get {
                return ResourceManager.GetString("RetireNoMessages", resourceCulture);
            }
        }
        
        internal static string RetireNoProjectsSelected {
            get {
                return ResourceManager.GetString("RetireNoProjectsSelected", resourceCulture);
            }
        }
        
        internal static string RetireProgress {
            get {
                return ResourceManager.GetString("RetireProgress", resourceCulture);
            }
        }
        
        internal static string RetireProjectRemoving {
            get {
                return ResourceManager.GetString("RetireProjectRemoving", resourceCulture);
            }
        }
        
        internal static string RetireShowInOutput {
            get {
                return ResourceManager.GetString("RetireShowInOutput", resourceCulture);
            }
        }
        
        internal static string RuleStorageNotFound_Directories {
            get {
                return ResourceManager.GetString("RuleStorageNotFound_Directories", resourceCulture);
            }
        }
        
        internal static string SaveModifiedLog {
            get {
                return ResourceManager.GetString("SaveModifiedLog", resourceCulture);
            }
        }
        
        internal static string SaveModifiedLogIncremental {
            get {
                return ResourceManager.GetString("SaveModifiedLogIncremental", resourceCulture);
            }
        }
        
        internal static string SaveModifiedLogMSBuild {
            get {
                return ResourceManager.GetString("SaveModifiedLogMSBuild", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap search {
            get {
                object obj = ResourceManager.GetObject("search", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string SearchCode {
            get {
                return ResourceManager.GetString("SearchCode", resourceCulture);
            }
        }
        
        internal static string SearchFile {
            get {
                return ResourceManager.GetString("SearchFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SearchIcon {
            get {
                object obj = ResourceManager.GetObject("SearchIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string SearchMessage {
            get {
                return ResourceManager.GetString("SearchMessage", resourceCulture);
            }
        }
        
        internal static string SearchNothingFound {
            get {
                return ResourceManager.GetString("SearchNothingFound", resourceCulture);
            }
        }
        
        internal static string SelectItemFirstly {
            get {
                return ResourceManager.GetString("SelectItemFirstly", resourceCulture);
            }
        }
        
        internal static string SelectMessagesToMark {
            get {
                return ResourceManager.GetString("SelectMessagesToMark", resourceCulture);
            }
        }
        
        internal static string SelectVisualCPP {
            get {
                return ResourceManager.GetString("SelectVisualCPP", resourceCulture);
            }
        }
        
        internal static string SettingsLoadError {
            get {
                return ResourceManager.GetString("SettingsLoadError", resourceCulture);
            }
        }
        
        internal static string SettingsReset {
            get {
                return ResourceManager.GetString("SettingsReset", resourceCulture);
            }
        }
        
        internal static string SettingsSaveFailed {
            get {
                return ResourceManager.GetString("SettingsSaveFailed", resourceCulture);
            }
        }
        
        internal static string SolutionNotOpen {
            get {
                return ResourceManager.GetString("SolutionNotOpen", resourceCulture);
            }
        }
        
        internal static string SolutionUnderAnal {
            get {
                return ResourceManager.GetString("SolutionUnderAnal", resourceCulture);
            }
        }
        
        internal static string SpecifyCorrectPaths {
            get {
                return ResourceManager.GetString("SpecifyCorrectPaths", resourceCulture);
            }
        }
        
        internal static string StatisticsClosedBeforeRender {
            get {
                return ResourceManager.GetString("StatisticsClosedBeforeRender", resourceCulture);
            }
        }
        
        internal static string StatisticsDeleteQuestion {
            get {
                return ResourceManager.GetString("StatisticsDeleteQuestion", resourceCulture);
            }
        }
        
        internal static string StatisticsExcelNotFound {
            get {
                return ResourceManager.GetString("StatisticsExcelNotFound", resourceCulture);
            }
        }
        
        internal static string StatisticsFailToOpen {
            get {
                return ResourceManager.GetString("StatisticsFailToOpen", resourceCulture);
            }
        }
        
        internal static string StatisticsSelectSomething {
            get {
                return ResourceManager.GetString("StatisticsSelectSomething", resourceCulture);
            }
        }
        
        internal static string StatisticsVSTOMissing {
            get {
                return ResourceManager.GetString("StatisticsVSTOMissing", resourceCulture);
            }
        }
        
        internal static string SuppressedMessagesEnableText {
            get {
                return ResourceManager.GetString("SuppressedMessagesEnableText", resourceCulture);
            }
        }
        
        internal static string SuppressedRowsAreNotSeparated {
            get {
                return ResourceManager.GetString("SuppressedRowsAreNotSeparated", resourceCulture);
            }
        }
        
        internal static string SuppressMessagesConfirmation {
            get {
                return ResourceManager.GetString("SuppressMessagesConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap supression {
            get {
                object obj = ResourceManager.GetObject("supression", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string TableAlreadyInCache {
            get {
                return ResourceManager.GetString("TableAlreadyInCache", resourceCulture);
            }
        }
        
        internal static string TempFileCreationFail {
            get {
                return ResourceManager.GetString("TempFileCreationFail", resourceCulture);
            }
        }
        
        internal static string ToolTip_ErrorCode {
            get {
                return ResourceManager.GetString("ToolTip_ErrorCode", resourceCulture);
            }
        }
        
        internal static string ToolTip_FalseAlarm {
            get {
                return ResourceManager.GetString("ToolTip_FalseAlarm", resourceCulture);
            }
        }
        
        internal static string ToolTip_FavICon {
            get {
                return ResourceManager.GetString("ToolTip_FavICon", resourceCulture);
            }
        }
        
        internal static string ToolTip_FavICon_Rem {
            get {
                return ResourceManager.GetString("ToolTip_FavICon_Rem", resourceCulture);
            }
        }
        
        internal static string Tooltip_Renew {
            get {
                return ResourceManager.GetString("Tooltip_Renew", resourceCulture);
            }
        }
        
        internal static string TooManySelected {
            get {
                return ResourceManager.GetString("TooManySelected", resourceCulture);
            }
        }
        
        internal static string TracingLogLocked {
            get {
                return ResourceManager.GetString("TracingLogLocked", resourceCulture);
            }
        }
        
        internal static string TracingLogsTooMany {
            get {
                return ResourceManager.GetString("TracingLogsTooMany", resourceCulture);
            }
        }
        
        internal static string TrialFieldsUnfilled {
            get {
                return ResourceManager.GetString("TrialFieldsUnfilled", resourceCulture);
            }
        }
        
        internal static string TrialLineNumber {
            get {
                return ResourceManager.GetString("TrialLineNumber", resourceCulture);
            }
        }
        
        internal static string TrialMessage {
            get {
                return ResourceManager.GetString("TrialMessage", resourceCulture);
            }
        }
        
        internal static string TrialMessagePattern {
            get {
                return ResourceManager.GetString("TrialMessagePattern", resourceCulture);
            }
        }
        
        internal static string TrialNavigationFail {
            get {
                return ResourceManager.GetString("TrialNavigationFail", resourceCulture);
            }
        }
        
        internal static string TrialPointsSpent {
            get {
                return ResourceManager.GetString("TrialPointsSpent", resourceCulture);
            }
        }
        
        internal static string TruncatedClipboard {
            get {
                return ResourceManager.GetString("TruncatedClipboard", resourceCulture);
            }
        }
        
        internal static string TruncatedLogFile {
            get {
                return ResourceManager.GetString("TruncatedLogFile", resourceCulture);
            }
        }
        
        internal static string UnableToDeleteTMPUnparsedLog {
            get {
                return ResourceManager.GetString("UnableToDeleteTMPUnparsedLog", resourceCulture);
            }
        }
        
        internal static string UnableToDisableFails {
            get {
                return ResourceManager.GetString("UnableToDisableFails", resourceCulture);
            }
        }
        
        internal static string UnableToDisableGaCs {
            get {
                return ResourceManager.GetString("UnableToDisableGaCs", resourceCulture);
            }
        }
        
        internal static string UnableToLocateMessage {
            get {
                return ResourceManager.GetString("UnableToLocateMessage", resourceCulture);
            }
        }
        
        internal static string UnableToProcessSwitch {
            get {
                return ResourceManager.GetString("UnableToProcessSwitch", resourceCulture);
            }
        }
        
        internal static string UnableToRestoreFullPath {
            get {
                return ResourceManager.GetString("UnableToRestoreFullPath", resourceCulture);
            }
        }
        
        internal static string UnableToShowOptions {
            get {
                return ResourceManager.GetString("UnableToShowOptions", resourceCulture);
            }
        }
        
        internal static string UnableToWriteXML {
            get {
                return ResourceManager.GetString("UnableToWriteXML", resourceCulture);
            }
        }
        
        internal static string UNCPaths {
            get {
                return ResourceManager.GetString("UNCPaths", resourceCulture);
            }
        }
        
        internal static string UpgradeIncorrectWildcards {
            get {
                return ResourceManager.GetString("UpgradeIncorrectWildcards", resourceCulture);
            }
        }
        
        internal static string VersionIncompatible {
            get {
                return ResourceManager.GetString("VersionIncompatible", resourceCulture);
            }
        }
        
        internal static string VSCOMIsBusy {
            get {
                return ResourceManager.GetString("VSCOMIsBusy", resourceCulture);
            }
        }
        
        internal static string VSMacro_NOINHERIT {
            get {
                return ResourceManager.GetString("VSMacro_NOINHERIT", resourceCulture);
            }
        }
        
        internal static string WildcardNotSupported {
            get {
                return ResourceManager.GetString("WildcardNotSupported", resourceCulture);
            }
        }
        
        internal static string WriteModeNotSpecified {
            get {
                return ResourceManager.GetString("WriteModeNotSpecified", resourceCulture);
            }
        }
        
        internal static string WrongFormatVersion {
            get {
                return ResourceManager.GetString("WrongFormatVersion", resourceCulture);
            }
        }
    }
}
