/*
 * Property-grid page for the less common analyzer options, grouped by Category attributes into
 * interface, false alarms, maintenance, report saving and external tools. Most properties pass
 * values straight through to the shared settings. Three setters do more: SaveModifiedLog may clear
 * the error list's current log file, TraceMode also applies the new mode, and SourceTreeRoot
 * checks and normalizes the path before storing it, or refuses it with a message.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using BelraVex.ObmeRix.UI.OptionsPages;
using BelraVex.ObmeRix.UI.DynamicErrorList;
using BelraVex.ObmeRix;
using BelraVex.ObmeRix.CommonTypes;
using System.IO;

namespace BelraVex.ObmeRix
{
  [Guid("DC155C46-F46B-4E4C-93FA-0974F8FB8680")]
  public class OptionsPageSpecific : PropertyGridOptionsPage
  {
    protected override string GetPageName()
    {
      return "Specific Analyzer Settings";
    }

    [Category("Interface")]
    [Description("Allows to select the language to be used for the integrated online help when clicking on the message error code in the EVBENOR-Studio output window.")]
    public IntegratedHelpLanguage IntegratedHelpLanguage
    {
      get
      {
        return SettingsManager.Instance.Settings.HelpLanguage;
      }

      set
      {
        SettingsManager.Instance.Settings.HelpLanguage = value;
      }
    }

    [Category("False Alarms")]
    [Description("EVBENOR-Studio will save source code file after False Alarm mark. If you work on network drive you can disable it to gain speed-up.")]
    public bool SaveFileAfterFalseAlarmMark
    {
      get { return SettingsManager.Instance.Settings.SaveAfterEachMarkAsFalseAlarm; }
      set { SettingsManager.Instance.Settings.SaveAfterEachMarkAsFalseAlarm = value; }
    }

    [Category("False Alarms")]
    [Description("Enable the display of messages marked as 'False Alarms' in the output window.")]
    public bool DisplayFalseAlarms
    {
      get { return SettingsManager.Instance.Settings.FalseAlarmsEnabled; }
      set { SettingsManager.Instance.Settings.FalseAlarmsEnabled = value; }
    }

    [Category("Maintenance")]
    [Description("C/C++ only. Abort diagnostics of current file if it has been analyzed more time then specified. Avoid changing this option before consulting with documentation.")]
    public AnalysisTimeout AnalysisTimeout
    {
      get
      {
        return SettingsManager.Instance.Settings.AnalysisTimeout;
      }
      set
      {
        // Stored as given, with no further check.
        SettingsManager.Instance.Settings.AnalysisTimeout = value;
      }
    }

    [Category("Save/Load (analyzer report)")]
    [Description("Save\\Load log dialogs will use the folder containing current project group file as ther initial directory. Changing this option will make the dialogs remember the last selected folder.")]
    public bool UseProjectGroupFolderAsInitial
    {
      get
      {
        // The property name and the setting name differ, but both refer to the same stored value.
        return SettingsManager.Instance.Settings.UseSolutionFolderAsInitial;
      }
      set
      {
        SettingsManager.Instance.Settings.UseSolutionFolderAsInitial = value;
      }
    }

    [Category("False Alarms")]
    [Description("When using 'Mark as False Alarm' function, EVBENOR-Studio can insert a comment (single or multi line) into your code on the line preceding the line with a diagnostic message being marked. You can also use system environmental variables (%name%) inside the comment's body. %PVSMESSAGE% variable can be used to insert the text of the diagnostic message itself into the comment.")]
    public string[] FalseAlarmComment
    {
      get
      {
        return SettingsManager.Instance.Settings.FalseAlarmComment; ;
      }
      set
      {
        // Stored as given; unlike the mask and filter pages, null or empty lines are not filtered
        // out here.
        SettingsManager.Instance.Settings.FalseAlarmComment = value;
      }
    }

    [Category("Save/Load (analyzer report)")]
    [Description("In case output window contains new, unsaved or modified analysis results, this setting specifies whether the 'Save log' confirmation prompt should be displayed before starting the analysis, or the results should be automatically saved to a current log file, or they should be silently discarded.")]
    public SaveModifiedLogStates SaveModifiedLog
    {
      get
      {
        return SettingsManager.Instance.Settings.SaveModifiedLog;
      }
      set
      {
        // Choosing Yes clears the error list's current log file name before the new state is
        // stored; the other states leave it as it is.
        if(value == SaveModifiedLogStates.Yes) DynamicErrorListControl.Instance.CurrentLogFile = string.Empty;
        SettingsManager.Instance.Settings.SaveModifiedLog = value;
      }
    }
    
    [Category("Save/Load (analyzer report)")]
    [Description("Use this setting to specify the root of your source tree. EVBENOR-Studio will use this value to generate relative paths in its messages. If this value is not set, or the message is generated on a file outside of the specified tree root, absolute paths will be used.")]
    [Editor(typeof(EVBENORFolderEditor), typeof(UITypeEditor))]
    public string SourceTreeRoot
    {
      get
      {
        return SettingsManager.Instance.Settings.SourceTreeRoot;
      }
      set
      {
        try
        {
          // Null, empty and whitespace-only input all store an empty root.
          if (value == null || string.IsNullOrEmpty(value.Trim()))
          {
            value = string.Empty;
          }
          else
          {
            // Any character from Path.GetInvalidPathChars aborts the assignment: the first
            // offending character is reported and the previous root is kept.
            foreach (char c in Path.GetInvalidPathChars())
            {
              if (value.Contains(c.ToString()))
              {
                Utility.ErrorMessage(string.Format(Resources.InvalidCharsInPath, c), EnvironmentUtils.GetAppName());
                return;
              }
            }

            // Relative paths, and rooted ones that start with a backslash or slash such as "\src"
            // or a UNC share, are reported and stored as empty; "C:\src" passes.
            if (!Path.IsPathRooted(value) || value.StartsWith("\\") || value.StartsWith("/"))
            {
              Utility.InformationMessage(Resources.OnlyRootedPathsAreSupported);
              value = string.Empty;
            }
            else
            {
              // A trailing separator is appended, so "C:\work\src" is stored as "C:\work\src\",
              // while a value already ending in a backslash is left unchanged.
              if (!value.EndsWith(Path.DirectorySeparatorChar.ToString()))
              {
                value += Path.DirectorySeparatorChar;
              }
            }
          }

          SettingsManager.Instance.Settings.SourceTreeRoot = value;
        }
        catch (ArgumentException e)
        {
          // ArgumentException from the path checks is shown to the user and anything else goes to
          // the internal error handler; in both cases nothing is stored.
          Utility.ErrorMessage(e.Message, EnvironmentUtils.GetAppName());
        }
        catch (Exception e)
        {
          Utility.ProcessInternalError(e);
        }
      }
    }

    [Category("Interface")]
    [Description("EVBENOR-Studio can notify you about analysis events through tray icon popup messages.")]
    public bool ShowTrayIcon
    {
      get
      {
        return SettingsManager.Instance.Settings.ShowEVBENORTrayIcon;
      }
      set
      {
        SettingsManager.Instance.Settings.ShowEVBENORTrayIcon = value;
      }
    }

    [Category("Maintenance")]
    [Description("EVBENOR-Studio will save it's tracing output to 'AppData\\EVBENOR-Studio\\EVBENORTrace.log'")]
    public TraceMode TraceMode
    {
      get { return SettingsManager.Instance.Settings.TraceModeEVBENOR; }
      // Besides storing the mode, the setter passes it to TraceGuard.SetTraceMode, after the
      // store.
      set { SettingsManager.Instance.Settings.TraceModeEVBENOR = value; TraceGuard.SetTraceMode(value); }
    }

    [Category("External tools")]
    [Description("This command line will be used to launch the specified external tool. The following formatting parameters can be used: " 
               + "\r\n%message: EVBENOR-Studio diagnostic message; "
               + "\r\n%code: diagnostic message error code; "
               + "\r\n%filepath: full path to the file containing the diagnostic message; "
               + "\r\n%filename: filename only; "
               + "\r\n%line: number of the line containing the error;%project: project containing the file; " 
               + "\r\n%comment: a user-defined comment (an editor dialog window will be displayed if this parameter is utilized, containing the text which is currently selected in VS code editor);")]
    public string ExternalToolCommandLine
    {
      get
      {
        return SettingsManager.Instance.Settings.ExternalToolCommandLine;
      }
      set
      {
        // Stored verbatim; the %message, %code and other placeholders listed in the description
        // are not checked here.
        SettingsManager.Instance.Settings.ExternalToolCommandLine = value;
      }
    }

    [Category("External tools")]
    [Description("An external tool to be started with the \"Send to External tool\" menu command. For example, this can be a bugtracker client or an editor.")]
    [Editor("System.Windows.Forms.Design.FileNameEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
    public string ExternalToolPath
    {
      get
      {
        return SettingsManager.Instance.Settings.ExternalToolPath;
      }
      set
      {
        SettingsManager.Instance.Settings.ExternalToolPath = value;
      }
    }

  }
}
