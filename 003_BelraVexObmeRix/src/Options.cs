/*
 * Backs two Visual Studio options pages for the analyzer with the single settings object at
 * SettingsManager.Instance.Settings. Every property on the property-grid page reads and writes
 * that object directly, so an edit changes the in-memory setting at once. Settings are written out
 * only in OnApply, through SettingsManager.Instance.Save, after which the error list pane is
 * refreshed if it exists. The WPF page creates its DetectableErrorsControl on first use and turns
 * error codes on and off by editing a space-separated string of disabled codes. Both pages
 * override the storage and XML hooks with empty bodies, so the base page's own persistence never
 * runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Windows.Forms.Design;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

using Microsoft.VisualStudio.Shell.Interop;
using System.Windows;

using BelraVex.ObmeRix.UI;
using Process = System.Diagnostics.Process;
using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.UI.OptionsPages;

namespace BelraVex.ObmeRix
{
	/// <summary>
	/// The fixed GUID gives the page a stable identity to Visual Studio, so changing it makes this
	/// a different page.
	/// </summary>
	[Guid("DC155C46-F46B-4E4C-93FA-0974F8FB8680")]
	public class OptionsPageSpecific : PropertyGridOptionsPage
	{
		protected override string GetPageName()
		{
			return "Specific Analyzer Settings";
		}

		/// <summary>
		/// Each property below forwards to the shared settings object with no copy of its own.
		/// Category sets the group the property grid shows it under, and Description sets the help
		/// text it shows.
		/// </summary>
		[
		Category("Interface"),
		Description("Allows to select the language to be used for the integrated online help when clicking on the message error code in the EVBENOR-Studio output window.")
		]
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

		[
		Category("False Alarms"),
		Description("EVBENOR-Studio will save source code file after False Alarm mark. If you work on network drive you can disable it to gain speed-up.")
		]
		public bool SaveFileAfterFalseAlarmMark
		{
			get
			{
				return SettingsManager.Instance.Settings.SaveAfterEachMarkAsFalseAlarm;
			}
			set
			{
				SettingsManager.Instance.Settings.SaveAfterEachMarkAsFalseAlarm = value;
			}
		}

		[
		Category("False Alarms"),
		Description("Enable the display of messages marked as 'False Alarms' in the output window.")
		]
		public bool DisplayFalseAlarms
		{
			get
			{
				return SettingsManager.Instance.Settings.FalseAlarmsEnabled;
			}
			set
			{
				SettingsManager.Instance.Settings.FalseAlarmsEnabled = value;
			}
		}

		[
		Category("Maintenance"),
		Description("C/C++ only. Abort diagnostics of current file if it has been analyzed more time then specified. Avoid changing this option before consulting with documentation.")
		]
		public AnalysisTimeout AnalysisTimeout
		{
			get
			{
				return SettingsManager.Instance.Settings.AnalysisTimeout;
			}
			set
			{
				SettingsManager.Instance.Settings.AnalysisTimeout = value;
			}
		}

		[
		   Category("Save/Load (analyzer report)"),
		   Description("Save\\Load log dialogs will use the folder containing current solution as ther initial directory. Changing this option will make the dialogs remember the last selected folder.")
		]
		public bool UseSolutionFolderAsInitial
		{
			get
			{
				return SettingsManager.Instance.Settings.UseSolutionFolderAsInitial;
			}
			set
			{
				SettingsManager.Instance.Settings.UseSolutionFolderAsInitial = value;
			}
		}

		[
		Category("False Alarms"),
		Description("When using 'Mark as False Alarm' function, EVBENOR-Studio can insert a comment (single or multi line) into your code on the line preceding the line with a diagnostic message being marked. You can also use system environmental variables (%name%) inside the comment's body. %PVSMESSAGE% variable can be used to insert the text of the diagnostic message itself into the comment.")
		]
		public String[] FalseAlarmComment
		{
			// The getter returns the stored array itself, so an editor that changes elements in
			// place changes the setting without going through the setter.
			get
			{
				return SettingsManager.Instance.Settings.FalseAlarmComment;
			}
			set
			{
				SettingsManager.Instance.Settings.FalseAlarmComment = value;
			}
		}

		[
		Category("Save/Load (analyzer report)"),
		Description("In case output window contains new, unsaved or modified analysis results, this setting specifies whether the 'Save log' confirmation prompt should be displayed before starting the analysis, or the results should be automatically saved to a current log file, or they should be silently discarded.")
		]
		public SaveModifiedLogStates SaveModifiedLog
		{
			get
			{
				return SettingsManager.Instance.Settings.SaveModifiedLog;
			}
			set
			{
				// Choosing Yes clears the current log file path held by the error list control
				// before the setting is stored. Any other choice leaves that path as it is.
				if (value == SaveModifiedLogStates.Yes)
					UI.DynamicErrorList.DynamicErrorListControl.Instance.CurrentLogFile = string.Empty;

				SettingsManager.Instance.Settings.SaveModifiedLog = value;
			}
		}

		[
		Category("External tools"),
		Description("C/C++ only. Execute 'Custom Build Step' from Visual Studio project configuration before analyzing each project.")
		]
		public bool PerformCustomBuildStep
		{
			get
			{
				return SettingsManager.Instance.Settings.PerformPreBuildStep;
			}
			set
			{
				SettingsManager.Instance.Settings.PerformPreBuildStep = value;
			}
		}

		[
		Category("External tools"),
		Description("C/C++ only. Setting this option will instruct EVBENOR-Studio IDE plug-in to watch MSBuild output log (Output Window) for messages from EVBENOR-Studio MSBuild task. WARNING: This setting overrides the Incremental Analysis mode.")
		]
		public bool MSBuildOutputLogMonitoring
		{
			get
			{
				return SettingsManager.Instance.Settings.EnableMSBuildIntegration;
			}
			set
			{
				SettingsManager.Instance.Settings.EnableMSBuildIntegration = value;
			}
		}

		[
		Category("Save/Load (analyzer report)"),
		Description("Use this setting to specify the root of your source tree. EVBENOR-Studio will use this value to generate relative paths in its messages. If this value is not set, or the message is generated on a file outside of the specified tree root, absolute paths will be used."),
		Editor(typeof(EVBENORFolderEditor),	typeof(System.Drawing.Design.UITypeEditor))
		]
		public String SourceTreeRoot
		{
			get
			{
				return SettingsManager.Instance.Settings.SourceTreeRoot;
			}
			set
			{
				// The value is normalized before it is stored. Null or whitespace becomes empty. A
				// value with an invalid path character is reported and discarded, keeping the old
				// setting. A relative path, or one starting with a slash, is cleared with a
				// notice. Anything else gets a trailing separator. Surrounding spaces on a
				// non-empty value are not trimmed when it is stored.
				try
				{
					if ((value == null) || String.IsNullOrEmpty(value.Trim()))
					{
						value = String.Empty;
					}
					else
					{
						// Only the first invalid character found is reported, and the early return
						// skips the assignment below, so the previous root stays in effect.
						foreach (char c in 
							 Path.GetInvalidPathChars())
						{
							if (value.Contains(c.ToString()))
							{
								Utility.ErrorMessage(
								   string.Format(Resources.InvalidCharsInPath, c),
								   EnvironmentUtils.GetAppName());
								return;
							}
						}

						// Path.IsPathRooted accepts "\share" and "/x", so the StartsWith checks
						// also reject them, leaving drive-qualified forms. For example, "..\src"
						// and "\src" both end up as an empty root.
						if (!Path.IsPathRooted(value) ||
							value.StartsWith("\\") || value.StartsWith("/"))
						{
							Utility.InformationMessage(Resources.OnlyRootedPathsAreSupported);
							value = String.Empty;
						}
						else
						{
							// Ensures the stored root always ends with one separator. For example,
							// "C:\src" becomes "C:\src\", while "C:\src\" is kept as it is.
							if (!value.EndsWith(Path.DirectorySeparatorChar.ToString()))
							{
								value += Path.DirectorySeparatorChar;
							}
						}
					}

					SettingsManager.Instance.Settings.SourceTreeRoot = value;
				}
				catch (ArgumentException exc)
				{
					Utility.ErrorMessage(exc.Message, EnvironmentUtils.GetAppName());
				}
				catch (Exception exc)
				{
					Utility.ProcessInternalError(exc);
				}
			}
		}

		[
		Category("Interface"),
		Description("EVBENOR-Studio can notify you about analysis events through tray icon popup messages.")
		]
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

		[
		Category("Maintenance"),
		Description("EVBENOR-Studio will save it's tracing output to 'AppData\\EVBENOR-Studio\\EVBENORTrace.log'")
		]
		public TraceMode TraceMode
		{
			get
			{
				return SettingsManager.Instance.Settings.TraceModeEVBENOR;
			}
			set
			{
				// The value is stored first and then applied to tracing at once, so the new mode
				// takes effect without waiting for OnApply.
				SettingsManager.Instance.Settings.TraceModeEVBENOR = value;
				TraceGuard.SetTraceMode(value);
			}
		}

		[
		Category("Interface"),
		Description("When incremental analysis starts, automatically switch to this level of display depth for incremental analysis results in the Output window.")
		]
		public IncrementalDepthLevels IncrementalResultsDisplayDepth
		{
			get
			{
				return SettingsManager.Instance.Settings.IncrementalDepthLevel;
			}
			set
			{
				SettingsManager.Instance.Settings.IncrementalDepthLevel = value;
			}
		}

		[
		Category("Save/Load (analyzer report)"),
		Description("Save analyzer run statistics to AppData folder of a current user.")
		]
		public bool SaveSolutionStatistics
		{
			get
			{
				return SettingsManager.Instance.Settings.SaveProjectGroupStatistics;
			}
			set
			{
				SettingsManager.Instance.Settings.SaveProjectGroupStatistics = value;
			}
		}

		[
		Category("External tools"),
		Description("This command line will be used to launch the specified external tool. The following formatting parameters can be used: \r\n%message: EVBENOR-Studio diagnostic message; \r\n%code: diagnostic message error code; \r\n%filepath: full path to the file containing the diagnostic message; \r\n%filename: filename only; \r\n%line: number of the line containing the error;%project: project containing the file; \r\n%comment: a user-defined comment (an editor dialog window will be displayed if this parameter is utilized, containing the text which is currently selected in VS code editor);"),
		]
		public String ExternalToolCommandLine
		{
			get
			{
				return SettingsManager.Instance.Settings.ExternalToolCommandLine;
			}
			set
			{
				SettingsManager.Instance.Settings.ExternalToolCommandLine = value;
			}
		}

		[
		Category("External tools"),
		Description("An external tool to be started with the \"Send to External tool\" menu command. For example, this can be a bugtracker client or an editor."),
		Editor("System.Windows.Forms.Design.FileNameEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor)),
		]
		public String ExternalToolPath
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

		/// <summary>
		/// The four storage overrides on this page are empty because the values already live in
		/// SettingsManager and are saved in OnApply.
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
		/// The empty override never sets e.Cancel, so leaving this page is never blocked and no
		/// validation happens here.
		/// </summary>
		protected override void OnDeactivate(System.ComponentModel.CancelEventArgs e)
		{
		}

		/// <summary>
		/// Saves first so the refreshed error list reflects the new settings. The pane check covers
		/// the case where the error list window has not been created.
		/// </summary>
		protected override void OnApply(PageApplyEventArgs e)
		{
			SettingsManager.Instance.Save(string.Empty);

			if (ObmeRix.EVBENORErrorList_pane != null)
			{
				ObmeRix.EVBENORErrorList_pane.control.RefreshErrorList();
				ObmeRix.EVBENORErrorList_pane.control.DumpTestData();
			}
		}
	}

	/// <summary>
	/// Abstract WPF-hosted page for enabling and disabling individual diagnostics. The list of
	/// disabled codes is kept in the shared settings and saved on Apply.
	/// </summary>
	public abstract class OptionsPageDetectableErrors : WPFHostOptionsPage
	{
		/// <summary>
		/// Cached hosted control, created on the first read of WPFControl and reused afterwards.
		/// The page passes itself to the control's constructor.
		/// </summary>
		UIElement _wpfControl = null;
		protected override UIElement WPFControl
		{
			get
			{
				if (_wpfControl == null)
				{
					_wpfControl = new DetectableErrorsControl(this);
				}

				return _wpfControl;
			}
		}

		/// <summary>
		/// Empty overrides, as on the property-grid page. The disabled-codes string is saved only
		/// through SettingsManager in OnApply.
		/// </summary>
		public override void SaveSettingsToStorage() { }
		public override void LoadSettingsFromStorage() { }
		public override void SaveSettingsToXml(IVsSettingsWriter writer) { }
		public override void LoadSettingsFromXml(IVsSettingsReader reader) { }


		/// <summary>
		/// The disabled-codes string is passed by ref, so the helper can replace the string held in
		/// the settings object. The enable flag decides whether the code is added or removed.
		/// </summary>
		public void ChangeInErrors(string code, bool enable)
		{
			Common.ModifyDetactableErrors(
			   ref SettingsManager.Instance.Settings.DisableDetectableErrors,
			   code,
			   enable
			   );
		}

		/// <summary>
		/// Looks for the upper-cased code followed by a space in the disabled list. For example,
		/// "v501" searches for "V501 ", which is found in "V501 V502 ", so the code reports as
		/// disabled. A null code throws.
		/// </summary>
		protected bool CodeIsEnabled(string code)
		{
			return !SettingsManager.Instance.Settings.DisableDetectableErrors.Contains
		(
				  code.ToUpper() + " "
			);
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
		}

		/// <summary>
		/// Leaving this page is never cancelled here.
		/// </summary>
		protected override void OnDeactivate(System.ComponentModel.CancelEventArgs e)
		{
		}

		/// <summary>
		/// While ProcessingStarted.IsRunning is true, Apply neither saves nor refreshes. The edited
		/// values stay in memory and are written by a later Apply or save.
		/// </summary>
		protected override void OnApply(PageApplyEventArgs e)
		{
			if (ProcessingStarted.IsRunning)
			{
				return;
			}

			SettingsManager.Instance.Save(string.Empty);

			if (ObmeRix.EVBENORErrorList_pane != null)
			{
				ObmeRix.EVBENORErrorList_pane.control.RefreshErrorList();
				ObmeRix.EVBENORErrorList_pane.control.DumpTestData();
			}
		}
	}
}
