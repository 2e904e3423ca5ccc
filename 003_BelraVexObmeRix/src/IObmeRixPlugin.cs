/*
 * Defines what the analyzer core needs from its host IDE: dialog parenting, status bar text and
 * progress, editor navigation and line reads, code marks and comments, project and solution
 * queries, tool window control and theme colors. Document parameters are typed as object, so each
 * implementation casts them to its own editor type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix
{
    /// <summary>
    /// Global navigation commands whose key bindings GetKeyBindingsForCommand looks up.
    /// </summary>
    public enum ObmeRixGLobalCommands
    {
        AnalyzerOutputNavigateToNext,
        AnalyzerOutputNavigateToPrevious
    }

    public interface IObmeRixPlugin
    {
        void DisableIncrementalAnalysisMenuItem();

        IWin32Window GetParent();
        void ShowModalDialogForIDE(Form frm);
        string GetIDEIdentity();
        void RefreshIDEAboutBoxRegistrationInfo();
        void HideEVBENORSearchWindow();
        string GetCppLanguageStyle             (PreprocessorEnum preprocessor, string CComLine, string CurPlatName);
        /// <summary>
        /// TheEnd chooses which border of the document's line range is requested.
        /// </summary>
        int GetDocBorderLineNumber             (object IDESpecificDocument, bool TheEnd);
        int GetCurrentLineNumber(object IDESpecificDocument);
        void MoveSelectionToLineInIDEDocument  (object IDESpecificDocument, int line);
        string GetCurrentLineText              (object IDESpecificDocument);
        void UpdateEVBENORWindowPaneTitleAndIconForNewMessages();
        void NativeIDEStatusBar_SetText         (string text);
        void NativeIDEStatusBar_MakeProgress    (bool Progress, string Text, int completed, int total);
        void NativeIDEStatusBar_Clear           ();
        string GetTrialExtensionReturnIconExePath  ();
        string GetColorThemeGUID();

        void OpenCommentWindow                 ();
        void CloseReportWindow                 ();
        /// <summary>
        /// The out flag reports whether the table was filled; callers should test it before reading
        /// the table.
        /// </summary>
        System.Collections.Hashtable
            GetControlColors(out bool result);
        bool IDEWantsShutDown                  ();
        void EnableCommands                    (bool Enable);
        void OpenEVBENORSearchWindow();
        string PlaceTODOMArkInCode             (ErrorInfo ei);
        /// <summary>
        /// com selects Insert or Remove, so this one method both adds and removes a mark.
        /// </summary>
        bool PlaceFAMarkInCode                 (ErrorInfo ei, ProcessLineCommand com);
        void PlaceFACommentInCode              (string CommentToPalce, ErrorInfo ei);
        bool OpenFileInIDEAndNavigateTo(string path, int line, int column);
        bool IsProjectGroupOpen                ();
        IEnumerable<ProjectPathListItem> GetProjectsList();
        string GetCurrentEditorSelection       ();
        void OpenProjectInIDE                  (string Path);
        string GetIDEVersion();

        string GetProjectFullPathByName        (string ProjectName);
        void BringEVBENORToolWindowToFront         ();
        string GetKeyBindingsForCommand        (ObmeRixGLobalCommands Command);

        string GetProjectGroupDirectory        ();
        string GetProjectGroupFilename         ();
        void OpenURLInIDEWindow                (string url);
        /// <summary>
        /// Hashes of the target line and of its previous and next lines; callers pass them in that
        /// order as unsigned values.
        /// </summary>
        bool SearchForLine                     (uint TargetLineHash_Cur, uint TargetLineHash_Prev, uint TargetLineHash_Next);
        string GetSuppressFilePath             (string projectName);
        /// <summary>
        /// The platform comes first in the parameter list, before the configuration, which is the
        /// reverse of the order in the method's name.
        /// </summary>
        void GetActiveConfigurationAndPlatform (out string platform, out string configuration);
    }
}
