/*
 * Shows analyzer settings in a property grid options page, where each property reads and writes a
 * field of SettingsManager.Instance.Settings directly. Grid edits therefore change the shared
 * settings object at once, and the page keeps no copy of its own. OnApply then writes that object
 * out through SettingsManager.Save and refreshes the error list pane when it exists. A few setters
 * do more than assign: SaveModifiedLog clears the current log file, TraceMode pushes the new mode
 * to TraceGuard, and SourceTreeRoot checks and normalizes the path before it stores it.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System.Drawing.Design;

namespace BelraVex.ObmeRix
{
    /// <summary>
    /// The fixed Guid gives the page a stable COM identity, which Visual Studio uses to register
    /// and locate it.
    /// </summary>
    [Guid("DC155C46-F46B-4E4C-93FA-0974F8FB8680")]
    public class OptionsPageSpecific : PropertyGridOptionsPage
    {
        /// <summary>
        /// This text is the page name returned to the base PropertyGridOptionsPage.
        /// </summary>
        protected override string GetPageName()
        {
            return "Specific Analyzer Settings";
        }

        /// <summary>
        /// The Integrated help language setting
        /// </summary>
        [Category("Interface")]
        [Description("Allows to select the language to be used for the integrated online help when clicking on the message error code in the EVBENOR-Studio output window.")]
        public IntegratedHelpLanguage IntegratedHelpLanguage
        {
            get { return SettingsManager.Instance.Settings.HelpLanguage; }
            set { SettingsManager.Instance.Settings.HelpLanguage = value; }
        }

        /// <summary>
        /// The SaveFileAfterFalseAlarmMark setting
        /// </summary>
        [Category("False Alarms")]
        [Description("EVBENOR-Studio will save source code file after False Alarm mark. If you work on network drive you can disable it to gain speed-up.")]
        public bool SaveFileAfterFalseAlarmMark
        {
            get { return SettingsManager.Instance.Settings.SaveAfterEachMarkAsFalseAlarm; }
            set { SettingsManager.Instance.Settings.SaveAfterEachMarkAsFalseAlarm = value; }
        }

        /// <summary>
        /// The DisplayFalseAlarms setting
        /// </summary>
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
            get { return SettingsManager.Instance.Settings.AnalysisTimeout; }
            set { SettingsManager.Instance.Settings.AnalysisTimeout = value; }
        }

        [Description("Save\\Load log dialogs will use the folder containing current solution as ther initial directory. Changing this option will make the dialogs remember the last selected folder.")]
        [Category("Save/Load (analyzer report)")]
        public bool UseSolutionFolderAsInitial
        {
            get { return SettingsManager.Instance.Settings.UseSolutionFolderAsInitial; }
            set { SettingsManager.Instance.Settings.UseSolutionFolderAsInitial = value; }
        }

        [Description(
            "When using 'Mark as False Alarm' function, EVBENOR-Studio can insert a comment (single or multi line) into your code on the line preceding the line with a diagnostic message being marked. You can also use system environmental variables (%name%) inside the comment's body. %PVSMESSAGE% variable can be used to insert the text of the diagnostic message itself into the comment.")]
        [Category("False Alarms")]
        public string[] FalseAlarmComment
        {
            get { return SettingsManager.Instance.Settings.FalseAlarmComment; }
            set { SettingsManager.Instance.Settings.FalseAlarmComment = value; }
        }

        [Category("Save/Load (analyzer report)")]
        [Description("In case output window contains new, unsaved or modified analysis results, this setting specifies whether the 'Save log' confirmation prompt should be displayed before starting the analysis, or the results should be automatically saved to a current log file, or they should be silently discarded.")]
        public SaveModifiedLogStates SaveModifiedLog
        {
            get { return SettingsManager.Instance.Settings.SaveModifiedLog; }
            // The setter takes effect on every assignment, even when the value does not change.
            set
            {
                // Choosing Yes first empties the error list's current log file path and only then
                // stores the new value, so no earlier log file stays selected as the save target.
                if (value == SaveModifiedLogStates.Yes)
                {
                    BelraVex.ObmeRix.UI.DynamicErrorList.DynamicErrorListControl.Instance.CurrentLogFile = String.Empty;
                }
                SettingsManager.Instance.Settings.SaveModifiedLog = value;
            }
        }

        [Category("External tools")]
        [Description("C/C++ only. Execute 'Custom Build Step' from Visual Studio project configuration before analyzing each project.")]
        public bool PerformCustomBuildStep
        {
            get { return SettingsManager.Instance.Settings.PerformPreBuildStep; }
            set { SettingsManager.Instance.Settings.PerformPreBuildStep = value; }
        }

        [Category("External tools")]
        [Description("C/C++ only. Setting this option will instruct EVBENOR-Studio IDE plug-in to watch MSBuild output log (Output Window) for messages from EVBENOR-Studio MSBuild task. WARNING: This setting overrides the Incremental Analysis mode.")]
        public bool MSBuildOutputLogMonitoring
        {
            get { return SettingsManager.Instance.Settings.EnableMSBuildIntegration; }
            set { SettingsManager.Instance.Settings.EnableMSBuildIntegration = value; }
        }

        [Category("Save/Load (analyzer report)")]
        [Description("Use this setting to specify the root of your source tree. EVBENOR-Studio will use this value to generate relative paths in its messages. If this value is not set, or the message is generated on a file outside of the specified tree root, absolute paths will be used.")]
        [Editor(typeof(EVBENORFolderEditor), typeof(UITypeEditor))]
        public string SourceTreeRoot
        {
            get { return SettingsManager.Instance.Settings.SourceTreeRoot; }
            set
            {
                // Values that are rejected at different steps leave different results: an invalid
                // character keeps the previous root, while a path that is not rooted clears it.
                try
                {
                    // A null, empty or whitespace-only value is stored as an empty string, which
                    // clears the source tree root.
                    if (value == null || String.IsNullOrEmpty(value.Trim()))
                    {
                        value = String.Empty;
                    }
                    else
                    {
                        // If the value contains any character that Path rejects, the user sees an
                        // error naming that character and the setter returns before it stores
                        // anything.
                        foreach (char c in Path.GetInvalidPathChars())
                        {
                            if (value.Contains(c.ToString()))
                            {
                                Utility.ErrorMessage(string.Format(Resources.InvalidCharsInPath, c), CommonTypes.EnvironmentUtils.GetAppName());
                                return;
                            }
                        }
                        // Path.IsPathRooted is true for "\src" and "/src", but these have no
                        // drive, so the explicit checks turn them down as well; "C:\src" passes,
                        // while "src" and "\src" are both replaced with an empty root.
                        if ((!Path.IsPathRooted(value)) || value.StartsWith(@"\") || value.StartsWith(@"/"))
                        {
                            Utility.InformationMessage(Resources.OnlyRootedPathsAreSupported);
                            value = String.Empty;
                        }
                        else
                        {
                            // A trailing separator is added so the root always ends in one:
                            // "C:\src" becomes "C:\src\", and "C:\src\" is left as it is.
                            if (!value.EndsWith(Path.DirectorySeparatorChar.ToString()))
                            {
                                value += Path.DirectorySeparatorChar;
                            }
                        }
                    }
                    SettingsManager.Instance.Settings.SourceTreeRoot = value;
                }
                catch(ArgumentException exc)
                {
                    Utility.ErrorMessage(exc.Message, CommonTypes.EnvironmentUtils.GetAppName());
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
            get { return SettingsManager.Instance.Settings.ShowEVBENORTrayIcon; }
            set { SettingsManager.Instance.Settings.ShowEVBENORTrayIcon = value; }
        }

        [Category("Maintenance")]
        [Description("EVBENOR-Studio will save it's tracing output to 'AppData\\EVBENOR-Studio\\EVBENORTrace.log'")]
        public TraceMode TraceMode
        {
            get { return SettingsManager.Instance.Settings.TraceModeEVBENOR; }
            set {
                // The setting is stored and also passed straight to TraceGuard, so the new trace
                // mode applies now instead of waiting for Apply.
                SettingsManager.Instance.Settings.TraceModeEVBENOR = value;
                TraceGuard.SetTraceMode(value);
            }
        }

        [Category("Interface")]
        [Description("When incremental analysis starts, automatically switch to this level of display depth for incremental analysis results in the Output window.")]
        public IncrementalDepthLevels IncrementalResultsDisplayDepth
        {
            get { return SettingsManager.Instance.Settings.IncrementalDepthLevel; }
            set { SettingsManager.Instance.Settings.IncrementalDepthLevel = value; }
        }

        [Category("Save/Load (analyzer report)")]
        [Description("Save analyzer run statistics to AppData folder of a current user.")]
        public bool SaveSolutionStatistics
        {
            get { return SettingsManager.Instance.Settings.SaveProjectGroupStatistics; }
            set { SettingsManager.Instance.Settings.SaveProjectGroupStatistics = value; }
        }

        /// <summary>
        /// The description lists the placeholders for the command line; the property keeps the raw
        /// string, and no substitution is done here.
        /// </summary>
        [Category("External tools")]
        [Description("This command line will be used to launch the specified external tool. The "
            +"following formatting parameters can be used: \r\n"
            +"%message: EVBENOR-Studio diagnostic message; \r\n"
            +"%code: diagnostic message error code; \r\n"
            +"%filepath: full path to the file containing the diagnostic message; \r\n"
            +"%filename: filename only; \r\n"
            +"%line: number of the line containing the error;"
            +"%project: project containing the file; \r\n"
            +"%comment: a user-defined comment (an editor dialog window will be displayed if this parameter is utilized, containing the text which is currently selected in VS code editor);")]
        public string ExternalToolCommandLine
        {
            get { return SettingsManager.Instance.Settings.ExternalToolCommandLine;}
            set { SettingsManager.Instance.Settings.ExternalToolCommandLine = value; }
        }

        [Description("An external tool to be started with the \"Send to External tool\" menu command. " +
                     "For example, this can be a bugtracker client or an editor.")]
        [Editor("System.Windows.Forms.Design.FileNameEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        [Category("External tools")]
        public string ExternalToolPath
        {
            get { return SettingsManager.Instance.Settings.ExternalToolPath; }
            set { SettingsManager.Instance.Settings.ExternalToolPath = value; }
        }

        /// <summary>
        /// These four overrides are empty, so the base page framework persists nothing; saving
        /// happens only through SettingsManager in OnApply.
        /// </summary>
        public override void SaveSettingsToStorage()
        {
        }

        public override void LoadSettingsFromStorage()
        {
        }

        public override void SaveSettingsToXml(IVsSettingsWriter writer)
        {
        }

        public override void LoadSettingsFromXml(IVsSettingsReader reader)
        {
        }

        /// <summary>
        /// The empty override means the base OnDeactivate logic never runs for this page.
        /// </summary>
        protected override void OnDeactivate(System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Unlike the detectable-errors page, this Apply does not check whether processing is
        /// running, so it always saves.
        /// </summary>
        protected override void OnApply(PageApplyEventArgs e)
        {
            SettingsManager.Instance.Save(string.Empty);

            // The pane is null until the error list window exists, and in that case only the save
            // takes place.
            if (ObmeRix.EVBENORErrorList_pane != null)
            {
                ObmeRix.EVBENORErrorList_pane.control.RefreshErrorList();
                ObmeRix.EVBENORErrorList_pane.control.DumpTestData();
            }
        }
    }
}
