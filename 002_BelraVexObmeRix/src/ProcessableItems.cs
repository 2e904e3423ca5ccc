/*
 * Declares the preprocessor enumerations and two interfaces that IDE-independent code uses to
 * reach the host. IObmeRixPlugin covers UI, editor navigation, the status bar, marks placed in
 * code and project queries. IMSVSProjectEngine reads C/C++ compiler settings from EnvDTE project
 * items. The preprocessor enums are tied together by numeric value: PreprocessorOptions is built
 * from PreprocessorEnum casts, and PreprocessorEnumStandalone reuses the same numbers. Because of
 * this, an int can be cast between these enums for their shared members.
 */
namespace BelraVex.ObmeRix
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.ServiceModel;

  using CommonTypes;  
  using Microsoft.VisualStudio;
  using Analyzer.Integration;
  using Plog;

  #region enums

  /// <summary>
  /// Supported preprocessors.
  /// </summary>
  public enum PreprocessorEnum {
    VisualCPP = 0,
    Clang = 1,
    VisualCPPAfterClang = 2,
    BorlandCpp = 3,
    /// <summary>
    /// Numbers are explicit, so gcc keeps the value 5 whatever is added above it;
    /// PreprocessorEnumStandalone and the other enums here depend on these exact numbers.
    /// </summary>
    gcc = 5
  };

  /// <summary>
  /// Matches PreprocessorEnum on 0, 1, 3 and 5 but has no member for 2, so casting
  /// PreprocessorEnum.VisualCPPAfterClang to this type gives a value with no name.
  /// </summary>
  public enum PreprocessorEnumStandalone
  {
    VisualCPP = 0,
    Clang = 1,
    BorlandCpp = 3,
    // Identifier unique for plog window but not supported by monitoring.
    gcc = 5
  };

  /// <summary>
  /// Options for the preprocessor selection.
  /// </summary>
  public enum PreprocessorOptions {
    /// <summary>
    /// Each option is defined as the matching PreprocessorEnum value cast to int, so
    /// (PreprocessorEnum)(int)option always names the same preprocessor; only these three can be
    /// chosen here.
    /// </summary>
    VisualCPP = (int)PreprocessorEnum.VisualCPP,
    Clang = (int)PreprocessorEnum.Clang,
    VisualCPPAfterClang = (int)PreprocessorEnum.VisualCPPAfterClang
  };

  /// <summary>
  /// Passed to PlaceFAMarkInCode to choose whether the mark for an ErrorInfo is inserted or
  /// removed.
  /// </summary>
  public enum ProcessLineCommand 
  {
    Insert,
    Remove
  };
  #endregion

  #region ObmeRixPlugin connection

  /// <summary>
  /// Audience: internal; for components, which are silent about the IDE version
  /// used.
  /// </summary>
  public interface IObmeRixPlugin
  {
    void DisableIncrementalAnalysisMenuItem();
    System.Windows.Forms.IWin32Window GetParent();
    void ShowModalDialogForIDE(System.Windows.Forms.Form frm);
    string GetIDEIdentity();
    void RefreshIDEAboutBoxRegistrationInfo();
    void HideEVBENORSearchWindow();
    /// <summary>
    /// The result can depend on the preprocessor, the compiler command line and the platform name
    /// together.
    /// </summary>
    string GetCppLanguageStyle(PreprocessorEnum preprocessor, string CComLine, string CurPlatName);
    /// <summary>
    /// The document is typed as Object, so callers stay independent of the host's document type;
    /// TheEnd chooses which border line is returned.
    /// </summary>
    int GetDocBorderLineNumber(Object IDESpecificDocument, bool TheEnd);
    int GetCurrentLineNumber(Object IDESpecificDocument);
    void MoveSelectionToLineInIDEDocument(Object IDESpecificDocument, int line);
    string GetCurrentLineText(Object IDESpecificDocument);
    void UpdateEVBENORWindowPaneTitleAndIconForNewMessages();
    void NativeIDEStatusBar_SetText(string text);
    /// <summary>
    /// The completed and total counts describe progress; for example, completed 3 of total 12 is a
    /// quarter of the work.
    /// </summary>
    void NativeIDEStatusBar_MakeProgress(bool Progress, string Text, int completed, int total);
    void NativeIDEStatusBar_Clear();
    string GetTrialExtensionReturnIconExePath();
    string GetColorThemeGUID();
    void OpenCommentWindow();
    void CloseReportWindow();
    /// <summary>
    /// Success is reported through the out flag, so a caller has to check result before using the
    /// returned Hashtable.
    /// </summary>
    System.Collections.Hashtable GetControlColors(out bool result);
    bool IDEWantsShutDown();
    void EnableCommands(bool Enable);
    void OpenEVBENORSearchWindow();
    string PlaceTODOMArkInCode(ErrorInfo ei);
    bool PlaceFAMarkInCode(ErrorInfo ei, ProcessLineCommand com);
    void PlaceFACommentInCode(string CommentToPalce, ErrorInfo ei);
    bool OpenFileInIDEAndNavigateTo(string path, int line, int column);
    bool IsProjectGroupOpen();
    IEnumerable<ProjectPathListItem> GetProjectsList();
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
    /// Takes hashes of the target line and of its previous and next lines, so a line can be found
    /// by its content and its neighbours rather than by a line number.
    /// </summary>
    bool SearchForLine(UInt32 TargetLineHash_Cur, UInt32 TargetLineHash_Prev, UInt32 TargetLineHash_Next);
    string GetSuppressFilePath(string projectName);
    /// <summary>
    /// Returns the platform and the configuration together through out parameters in one call.
    /// </summary>
    void GetActiveConfigurationAndPlatform(out string platform, out string configuration);
  }

  #endregion

  #region IMSVSProjectEngine
  public interface IMSVSProjectEngine
  {
    void AssignHandlersToProjectItemEvents();
    void AssignHandlersToVCProjectContextMenuItems();
    #region IsCCorCPPSomething
    bool IsCPPHeader(EnvDTE.ProjectItem projectItem);
    bool IsCPPSource(EnvDTE.ProjectItem projectItem);
    bool IsCompilerRight(EnvDTE.ProjectItem projectItem);
    bool IsCppProject(EnvDTE.Project prj);
    /// <summary>
    /// Besides the yes or no answer, this returns through the out parameter the name of the
    /// precompiled header, matched against PrecompiledHeaderOutput.
    /// </summary>
    bool IsSourceFileForPrecompiledHeaderGeneration(EnvDTE.ProjectItem item, string PrecompiledHeaderOutput, out string precompiledHeaderName);
    #endregion
    /// <summary>
    /// Takes the compiler command line together with the item, so the answer can account for both
    /// the item's settings and the command line.
    /// </summary>
    bool IsUnsignedCharActive(EnvDTE.ProjectItem item, string CompilerCommandLine);
    bool IsOpenMPDisabled(EnvDTE.ProjectItem item);
    string GetPreprocessorInstallDir(EnvDTE.ProjectItem item);
    #region GetAdditionalVisualStudioInformation
    string GetObjectFileNameForProjectItem(EnvDTE.ProjectItem projectitem);
    List<string> GetSystemIncludes(EnvDTE.ProjectItem item);
    List<string> GetAdditionalIncludeDirectories(EnvDTE.ProjectItem item);
    /// <summary>
    /// Returns the custom build step's command line and tool path together through out parameters.
    /// </summary>
    void GetCustomBuildStepArgs(EnvDTE.Project project, out string commandLine, out string toolPath);
    #endregion
  }
  #endregion
  
}
