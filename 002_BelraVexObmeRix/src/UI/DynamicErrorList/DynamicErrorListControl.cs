/*
 * Displays analyzer messages in a SourceGrid data grid bound to a DataView that PlogController
 * builds from its message tables, and drives loading, saving, filtering, navigation and
 * suppression of those messages. Filtering has two layers, both kept as DataColumn expression
 * strings. ApplyGlogalFilters composes clauses from settings, sets them on the full table while
 * the grid is unbound, and then rebinds. ApplyUIFilters then composes clauses from the toolbar
 * buttons and quick-filter boxes, sets them on the bound view and recounts the per-level totals.
 * Grid column indexes 0 to 8 and data row item indexes are fixed and shared by every handler. Many
 * public methods re-enter themselves through Invoke when called off the UI thread, and in trial
 * mode each navigation or mark costs one click, with the count kept in the current user's
 * registry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using EnvDTE;
using EnvDTE80;
using Microsoft.Win32;

using System.ComponentModel;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Threading;

using BelraVex.ObmeRix;
using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.Execution;
using BelraVex.ObmeRix.Statistics;
using BelraVex.ObmeRix.UI.Notification;
using BelraVex.ObmeRix.ApplicationConfiguration;
using System.IO;
using DevAge.ComponentModel;

using BelraVex.ObmeRix.UI.DynamicErrorList.Commands;
using BelraVex.ObmeRix.Reminder;
using SourceGrid.Cells.Views;
using SourceGrid.Conditions;
using BelraVex.ObmeRix.Plog;
using System.Linq;
using SourceGrid.Cells.Models;
using SourceGrid;
using SourceGrid.Cells.Controllers;

namespace BelraVex.ObmeRix.UI.DynamicErrorList
{
    /// <summary>
    /// This class provides interface for displaying analysis results.
    /// Results are loadedin data reader that is connected with data grid view.
    /// A goal of this class is to provide methods for displaying analysis results.
    /// </summary>
    public partial class DynamicErrorListControl : UserControl
    {
        #region Variables

        /// <summary>
        /// Clicks granted the first time no stored count is found.
        /// </summary>
        private const int TrialInitialClickCount = 50;
        /// <summary>
        /// Added to the in-memory count once for each call of ApplyAdditionalTrialClicks.
        /// </summary>
        private const int TrialAdditionalClickCount = 200;
        /// <summary>
        /// Offset added to the click count before it is written to the registry value PRC and
        /// subtracted after it is read back; for example, 50 remaining clicks are stored as 12375.
        /// </summary>
        public const int TrialClickCountKey = 12325;
        /// <summary>
        /// Separators for joining filter clauses. Each Compose method appends one after every
        /// clause and then strips the final one by its length.
        /// </summary>
        private const string and_token = " AND ";
        private const string or_token = " OR ";
        /// <summary>
        /// Appended to the current-user hive name to form the key that holds PRC, the click count,
        /// and TEAI, the extension marker.
        /// </summary>
        private const string TrialRegistryKey = "\\Software\\0fae5799-cec7-406e-bf47-b505e6fd695d";

        /// <summary>
        /// Set only through CurrentState, which also subscribes to its status changes.
        /// </summary>
        private WindowStatus currentState;

        /// <summary>
        /// Cached from the reminder dialog; once true, ShowOnlineHelpReminder returns at once for
        /// the rest of the session.
        /// </summary>
        private bool _dontShowOnlineHelpRemider = false;

        /// <summary>
        /// Set when a false-alarm or favourite mark changes a log that is not incremental. It is
        /// cleared after a successful save and set to false after a successful load.
        /// </summary>
        public bool LogModified;
        /// <summary>
        /// In-memory trial click count, kept one step behind the stored count by
        /// GetSetRemainingClicks and DecrementTrialClicks.
        /// </summary>
        public int TrialClicksRemaining;
        /// <summary>
        /// True once TEAI holds anything but the -15 default. It drops the "(can be extended)"
        /// suffix from the counter text and keeps the counter visible while restricted.
        /// </summary>
        public bool TrialExtensionReceived;
        public Notify tray_EVBENOR;
        /// <summary>
        /// Owns the message tables, the full-table and bound-view filters, and the view the grid is
        /// bound to; Dispose releases it.
        /// </summary>
        private PlogController _plogController;

        #endregion

        #region Properties

        public static EnvDTE80.DTE2 DTE;

        public WindowStatus CurrentState
        {
            get
            {
                return currentState;
            }
            set
            {
                // Rejects null before subscribing, because the next line would otherwise throw on
                // the event access.
                if (value == null)
                    throw new ArgumentNullException("value");

                currentState = value;
                // Every later status change of the assigned state repaints the control; the call
                // after it repaints once immediately with the new state.
                currentState.StatusChange += new EventHandler<EventArgs>(this.RefreshValues);
                this.RefreshValues(this, null);
            }
        }

        public int VisibleRowsCount
        {
            get
            {
                // The grid has one fixed header row (FixedRows = 1), so the message count is the
                // row count minus one; a grid with only the header gives 0.
                return EVBENORErrorList.Rows.Count - 1;
            }
        }

        public PlogController Plog
        {
            get
            {
                return _plogController;
            }
        }

        #endregion

        public bool QuickFilterEnabled = false;

        /// <summary>
        /// Quick-filter texts last applied, one per column. They are compared with the box text on
        /// Leave or Enter, so filtering reruns only when a value changed. An empty string means no
        /// filter for that column.
        /// </summary>
        private string QFilterCodes = string.Empty;
        private string QFilterMessages = string.Empty;
        private string QFilterFiles = string.Empty;
        private string QFilterProjects = string.Empty;

        /// <summary>
        /// False-alarm clause from the latest ApplyUIFilters call; UpdateToolstripButtons reuses it
        /// when counting.
        /// </summary>
        private string sqlStr4_FalseAlarms;
        /// <summary>
        /// Grid index of the last row after the previous append. AppendMessagesToErrorList uses it
        /// to decide whether the selection follows new rows, and 0 means nothing has been appended
        /// since the last clear.
        /// </summary>
        private int LastSelRow = 0;

        /// <summary>
        /// Directory of the last loaded or saved log, used as the save dialog's initial directory
        /// when the solution-folder setting is on.
        /// </summary>
        public string CurrentLogDirectory = string.Empty;
        public string CurrentLogFile
        {
            get
            {
                return _currentLogFile;
            }

            set
            {
                // A null or empty value skips validation, leaves isCorrect false, and ends with
                // the label hidden and the field cleared.
                bool isCorrect = false;
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        // Only an ArgumentException from FileInfo, such as for illegal path
                        // characters, marks the path as unusable; the object itself is not used.
                        FileInfo fi = new FileInfo(value);
                        isCorrect = true;
                    }
                    catch (ArgumentException)
                    {
                        isCorrect = false;
                    }

                    _currentLogFile = isCorrect ? value : string.Empty;
                }

                // Invoke is called unconditionally, so this setter runs its label changes on the
                // UI thread even when a load or save thread assigns the path.
                Invoke(new Action(() =>
                    {
                        currentLogLabel.Visible = isCorrect;
                        currentLogToolStripSeparator.Visible = isCorrect;
                    }));

                if (isCorrect)
                {
                    // For a valid path the label shows only the file name, e.g. C:\logs\run.plog
                    // is shown as run.plog, and the full path goes into the tooltip.
                    Invoke(new Action (() =>
                        {
                            currentLogLabel.Text = Path.GetFileName(value);
                            currentLogLabel.ToolTipText = Resources.CurrentLogFilePrefix + value;
                        }));

                    _currentLogFile = value;
                    return;
                }

                Invoke(new Action(() =>
                    {
                        currentLogLabel.Text = string.Empty;
                        currentLogLabel.ToolTipText = string.Empty;
                    }));
                _currentLogFile = string.Empty;
            }
        }

        private string _currentLogFile = string.Empty;

        /// <summary>
        /// Buttons that trial restrictions disable and uncheck. SetInterfaceRestrictions and
        /// SetToolStripButtonTrialRestrictions iterate this list.
        /// </summary>
        List<ToolStripButton> _restrictionAffectedButtons = new List<ToolStripButton>();

        ComponentResourceManager resources = new ComponentResourceManager(typeof(DynamicErrorListControl));

        /// <summary>
        /// Nine grid columns, indexes 0 to 8: favourite icon, level, ID, code, message, project,
        /// file, line and false alarm, in the order CreateColumns adds them. ColWidthChanged and
        /// the first Paint act only when exactly this many exist.
        /// </summary>
        private int ExpectedColumnCount = 9;

        /// <summary>
        /// Sort string saved when the binding is dropped, so the view regenerated by
        /// DataBindingReConnect keeps the user's sort.
        /// </summary>
        private string _lastSortString = string.Empty;
        /// <summary>
        /// Analyzer and quick-filter clauses without the level and false-alarm parts.
        /// UpdateToolstripButtons combines it with each level, so every severity button shows its
        /// count whether or not it is checked.
        /// </summary>
        private string _uiNoFAandLevelsExpression = string.Empty;
        /// <summary>
        /// Set by the constructor, so it refers to the most recently created control;
        /// FindTextInGridAndNavigateTo reads the grid through it.
        /// </summary>
        public static DynamicErrorListControl Instance;

        /// <summary>
        /// Filled only when the external-tool command line contains %comment; the command is then
        /// left here instead of being run at once.
        /// </summary>
        public string ExternalToolCommandLineWithUnformattedComment = string.Empty;
        public string ExternalToolVerifiedPath = string.Empty;

        private void LicenseInfo_LicenseReloaded(object sender, LicenseReloadedEventArgs e)
        {
            // Restrictions apply for every registration state other than Valid.
            SetInterfaceRestrictions(!(e.NewRegistrationState == LicenseInfo.RegistrationStates.Valid));
        }

        #region Constructor/destructor

        /// <summary>
        /// Controls's contructor
        /// </summary>
        public DynamicErrorListControl()
        {
            // Set before InitializeComponent, so code reached from the constructor can already use
            // the static Instance.
            Instance = this;

            InitializeComponent();

            // InitializeNotify must come before InitializeErrorList, which hides the tray icon
            // created here.
            InitializeNotify();
            InitializeErrorList();

            this.EVBENORToolStrip.Renderer = new EVBENORToolStripRenderer();
            this.FiltersToolStrip.Renderer = new EVBENORToolStripRenderer();
            this.EVBENORContextMenuStrip.Renderer = new EVBENORContextMenuRenderer();

            // Button enabling from settings is applied before the first global filtering, so
            // ComposeAnalyzersFilter already sees analyzers disabled in settings as unchecked.
            UpdateAnalysisGroupButtonsEnebleability();
            this.ApplyGlogalFilters();

            // Writes the initial state for GUI tests; the call returns at once outside test mode.
            DumpTestData();

            // Later license reloads switch the trial restrictions on or off without recreating the
            // control.
            SettingsManager.Instance.LicenseInfo.LicenseReloaded += LicenseInfo_LicenseReloaded;
        }

        private void InitializeNotify()
        {
            tray_EVBENOR = new Notify(this);
            // The tray icon's abort request stops the running analysis, and a balloon click brings
            // the tool window to the front.
            tray_EVBENOR.AbortAnalysis += new Notify.AbortAnalysisEventHandler(Tray_EVBENOR_AbortAnalysis);
            tray_EVBENOR.Click += new Notify.BalloonClickEventHandler(this.tray_EVBENOR_BalloonTipClicked);
        }

        /// <summary>
        /// Sets up the grid, its columns, data binding and trial state
        /// </summary>
        private void InitializeErrorList()
        {
            // The tray icon stays hidden until UpdateTrayNotification shows a message.
            tray_EVBENOR.HideIcon();

            EVBENORErrorList.Columns.ColumnWidthChanged += new SourceGrid.ColumnInfoEventHandler(ColWidthChanged);
            EVBENORErrorList.PreviewKeyDown += new PreviewKeyDownEventHandler(EVBENORErrorList_PreviewKeyDown);

            // The controller must exist before DataBindingReConnect asks it to generate the bound
            // view.
            _plogController = new PlogController();
            EVBENORErrorList.Initialize(ExpectedColumnCount, 4, true);
            // Columns are created after the grid is initialized with the expected count and before
            // binding, so the grid maps its data columns by the names given in CreateColumns.
            CreateColumns(EVBENORErrorList.Columns);
            DataBindingReConnect();
            // Widths are applied only after the columns exist, because SetInitialColPositions
            // indexes them 0 to 8.
            SetInitialColPositions();

            // Every column except ID (2) and message (4) gets a tooltip controller and tooltip
            // model.
            int[] toolTipColumns = new int[] { 0, 6, 3, 8, 7, 5, 1 };
            foreach (int column in toolTipColumns)
                EVBENORErrorList.Columns[column].DataCell.AddController(SourceGrid.Cells.Controllers.ToolTipText.Default);
            foreach (int column in toolTipColumns)
                EVBENORErrorList.Columns[column].DataCell.Model.AddModel(EVBENORToolTipModel.Default);

            // The line column (7) and the project column (5) get custom value models that compute
            // what the cell shows from the grid's data.
            EVBENORErrorList.Columns[7].DataCell.Model.ValueModel = new EVBENORLineNumberValueModel(EVBENORErrorList);
            EVBENORErrorList.Columns[5].DataCell.Model.ValueModel = new EVBENORProjectNamesValueModel(EVBENORErrorList);

            // The code column is drawn as a link but keeps the default cursor, while the favourite
            // column (0) shows a hand cursor.
            EVBENORErrorList.Columns[3].DataCell.AddController(new EVBENORCursorController(Cursors.Default, false));
            EVBENORErrorList.Columns[0].DataCell.AddController(SourceGrid.Cells.Controllers.MouseCursor.Hand);
            EVBENORErrorList.Columns[7].DataCell.AddController(new EVBENORCursorController(Cursors.Default, false));

            // Image models keyed by name draw the level icon, the false-alarm mark and the
            // favourite icon, plus icons in the two image headers.
            EVBENORErrorList.Columns[1].DataCell.Model.AddModel(new EVBENORImageModel("Level"));
            EVBENORErrorList.Columns[8].DataCell.Model.AddModel(new EVBENORImageModel("FalseAlarm"));
            EVBENORErrorList.Columns[8].HeaderCell.Model.AddModel(new EVBENORImageModel("Header_FalseAlarm"));
            EVBENORErrorList.Columns[0].DataCell.Model.AddModel(new EVBENORImageModel("FavIcon"));
            EVBENORErrorList.Columns[0].HeaderCell.Model.AddModel(new EVBENORImageModel("Header_FavIcon"));

            EVBENORErrorList.ToolTipText = string.Empty;

            // Check states must be restored before any filter is composed from them.
            SetInitialToolstripButtonsCheckState();
            FiltersToolStrip.Visible = toolStripButton_Filters.Checked;

            // Registry.GetValue returns the supplied default -15 when the value is absent and null
            // when the key is absent. Either case means no extension; any other stored number
            // means one was granted.
            object trialExtension = Registry.GetValue(Registry.CurrentUser.Name + TrialRegistryKey, "TEAI", -15);
            if (trialExtension == null || (int)trialExtension == -15)
                TrialExtensionReceived = false;
            else
                TrialExtensionReceived = true;

            // Called with 0 and no decrement, it only reads the count. On first run it writes 50
            // (with the offset added) and returns 50; on later runs it returns the stored count
            // and shows it on the counter label.
            TrialClicksRemaining = GetSetRemainingClicks(0, false);
            SetInterfaceRestrictions(!(SettingsManager.Instance.LicenseInfo.RegistrationState == LicenseInfo.RegistrationStates.Valid));

            RefreshButtonAndColumnVisibility();
            // Turns off the grid's own clipboard handling; Ctrl+C and Ctrl+Insert are served by
            // the copy code in EVBENORErrorList_PreviewKeyDown.
            EVBENORErrorList.ClipboardMode = SourceGrid.ClipboardMode.None;

            // The theme is rescanned before the colours are applied, so the grid starts with the
            // current theme.
            ColorThemeManager.Manager.RescanColorTheme();
            UpdateColorTheme();
            // Must follow SetInterfaceRestrictions: the handlers hooked here would otherwise react
            // to the initial enabling and checking done there.
            SetToolStripButtonTrialRestrictions();
        }
        #endregion

        #region Public methods

        // Sets up enebleability for analyzers' group buttons
        // aka. "64", "OP", "GA" in the toolbar
        private void UpdateAnalysisGroupButtonsEnebleability()
        {
            if (InvokeRequired)
            {
                // Marshals to the UI thread, because callers such as RefreshErrorList can run on
                // other threads.
                Invoke(new Action(this.UpdateAnalysisGroupButtonsEnebleability));
                return;
            }

            // While ProcessingStarted reports running, button states are left as they are;
            // ToolStripEnable(true) calls this method again when the toolbar is re-enabled.
            if (ProcessingStarted.IsRunning)
                return;

            if (toolStripButton_64 != null)
            {
                // Each group button is enabled unless its analysis is disabled in settings, and is
                // also unchecked in that case. Enabling a button never re-checks it.
                toolStripButton_64.Enabled = !SettingsManager.Instance.Settings.Disable64BitAnalysis;
                if(SettingsManager.Instance.Settings.Disable64BitAnalysis)
                    toolStripButton_64.Checked = false;
            }
            
            if (toolStripButton_Gen != null)
            {
                toolStripButton_Gen.Enabled = !SettingsManager.Instance.Settings.DisableGAAnalysis;
                if(SettingsManager.Instance.Settings.DisableGAAnalysis)
                    toolStripButton_Gen.Checked = false;
            }

            if (toolStripButton_CS != null)
            {
                toolStripButton_CS.Enabled = !SettingsManager.Instance.Settings.DisableCSAnalysis;
                if(SettingsManager.Instance.Settings.DisableCSAnalysis)
                    toolStripButton_CS.Checked = false;
            }

            if (toolStripButton_OP != null)
            {
                toolStripButton_OP.Enabled = !SettingsManager.Instance.Settings.DisableOPAnalysis;
                if (SettingsManager.Instance.Settings.DisableOPAnalysis)
                    toolStripButton_OP.Checked = false;
            }
        }

        public void UpdateButtonTips()
        {
            try
            {
                // Marshals through the toolbar rather than the control. The method is also called
                // from the grid's Paint handler.
                if (this.EVBENORToolStrip.InvokeRequired)
                {
                    this.EVBENORToolStrip.Invoke(new Action(this.UpdateButtonTips));
                }
                else
                {
                    // Both bindings are read on each call, so changed key assignments show up in
                    // the tooltips on the next paint.
                    string NavigateToNextKeyBindingString = ProcessingEngine.PluginInstance.GetKeyBindingsForCommand(ObmeRixGLobalCommands.AnalyzerOutputNavigateToNext);
                    string NavigateToPrevKeyBindingString = ProcessingEngine.PluginInstance.GetKeyBindingsForCommand(ObmeRixGLobalCommands.AnalyzerOutputNavigateToPrevious);

                    if (!string.IsNullOrEmpty(NavigateToNextKeyBindingString))
                    {
                        // For example, a binding text of Alt+N gives "Go to Next Message (Alt+N)";
                        // an empty binding leaves the plain text.
                        toolStripButton_NextMsg.ToolTipText = "Go to Next Message (" + NavigateToNextKeyBindingString + ")";
                    }
                    else
                    {
                        toolStripButton_NextMsg.ToolTipText = "Go to Next Message";
                    }
                    if (!string.IsNullOrEmpty(NavigateToPrevKeyBindingString))
                    {
                        toolStripButton_PrevMsg.ToolTipText = "Go to Previous Message (" + NavigateToPrevKeyBindingString + ")";
                    }
                    else
                    {
                        toolStripButton_PrevMsg.ToolTipText = "Go to Previous Message";
                    }
                }
            }
            catch (Exception ErrorInstance)
            {
                Utility.ProcessInternalError(ErrorInstance);
            }
        }

        private void ToolStripEnable(bool enable)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<bool>(ToolStripEnable), new object[] { enable });
                return;
            }

            // Every item of the main toolbar is switched, including labels and separators.
            foreach (ToolStripItem tsi in this.EVBENORToolStrip.Items)
                tsi.Enabled = enable;

            // group toolbuttons sets up at their own onenabled eventhandler: 
            // toolStripButtonGroupEnabledChanged, toolStripGroupButtonCheckedChanged
            if (enable)
                UpdateAnalysisGroupButtonsEnebleability();
        }

        /// <summary>
        /// Changes warning level buttons state according to given depth level.
        /// </summary>
        /// <param name="DepthLevel">
        /// Analyzer's Depth level.
        /// </param>
        public void SetIncrementalAnalysisDepth(IncrementalDepthLevels DepthLevel)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<IncrementalDepthLevels>(this.SetIncrementalAnalysisDepth), new object[] { DepthLevel });
                return;
            }

            switch (DepthLevel)
            {
                // Keeping the current levels, or an unknown value, returns without refiltering.
                case IncrementalDepthLevels.Preserve_Current_Levels:
                    return;
                case IncrementalDepthLevels.Show_Level1_Only:
                    {
                        toolstrip_L1Warnings.Checked = true;
                        toolstrip_L2Warnings.Checked = false;
                        toolstrip_L3Warnings.Checked = false;
                        // In all three level presets the failures button is unchecked, so only
                        // analyzer warnings of the chosen levels stay visible.
                        this.ToolStrip_Errors.Checked = false;
                        break;
                    }

                case IncrementalDepthLevels.Show_Level1_and_Level2:
                    {
                        toolstrip_L1Warnings.Checked = true;
                        toolstrip_L2Warnings.Checked = true;
                        toolstrip_L3Warnings.Checked = false;
                        this.ToolStrip_Errors.Checked = false;
                        break;
                    }

                case IncrementalDepthLevels.Show_All_Levels:
                    {
                        toolstrip_L1Warnings.Checked = true;
                        toolstrip_L2Warnings.Checked = true;
                        toolstrip_L3Warnings.Checked = true;
                        this.ToolStrip_Errors.Checked = false;
                        break;
                    }

                default:
                    return;
            }

            // Reapplies the global filters as well, which reapplies the UI filters with the new
            // level buttons.
            RefreshErrorList();
        }

        /// <summary>
        /// Apply UI filters restrictions to UI buttons(disable unsupported filters)
        /// </summary>
        /// <param name="enableRestrictions">
        /// True to apply restrictions.
        /// </param>
        public void SetInterfaceRestrictions(bool enableRestrictions)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<bool>(this.SetInterfaceRestrictions), new object[] { enableRestrictions });
                return;
            }

            // The counter is shown only in restricted mode, and there only once an extension was
            // received or no clicks remain.
            TrialClickCounter.Visible = (enableRestrictions && (TrialExtensionReceived || TrialClicksRemaining == 0));

            foreach (var button in _restrictionAffectedButtons)
            {
                button.Enabled = !enableRestrictions;
                // Restricted buttons are both disabled and unchecked, so their messages are
                // filtered out until the restrictions are lifted.
                button.Checked = !enableRestrictions;

                string tooltip = button.ToolTipText;
                // The restriction note is appended once, even if restrictions are applied again,
                // and is removed when they are lifted.
                button.ToolTipText = enableRestrictions ? 
                                        tooltip.Contains(Resources.InterfaceTrialRestriction) ?
                                        tooltip :
                                        tooltip + Resources.InterfaceTrialRestriction :
                                     tooltip.Replace(Resources.InterfaceTrialRestriction, string.Empty);
            }

            // Check states may have changed above, so the view and the counters are refiltered.
            ApplyUIFilters();
        }

        /// <summary>
        /// Grants additional trial clicks
        /// </summary>
        public void ApplyAdditionalTrialClicks()
        {
            // Writes a marker to TEAI so later startups see the extension; any value other than
            // the -15 default counts as one.
            Registry.SetValue(Registry.CurrentUser.Name + TrialRegistryKey, "TEAI", 75234);
            TrialClicksRemaining += TrialAdditionalClickCount;
            // The new count is stored with the offset; e.g. 0 remaining becomes 200 and is written
            // as 12525.
            Registry.SetValue(Registry.CurrentUser.Name + TrialRegistryKey, "PRC", Instance.TrialClicksRemaining + TrialClickCountKey);
            TrialExtensionReceived = true;
            // Restrictions stay on, but with TrialExtensionReceived now true the counter remains
            // visible.
            SetInterfaceRestrictions(true);
        }

        private void SetToolStripButtonTrialRestrictions()
        {
            foreach (ToolStripButton button in _restrictionAffectedButtons)
            {
                // Any later attempt to enable or check these buttons is undone by
                // ErrorLevelStateTrialRestrictionHandler while the license is not valid.
                button.CheckedChanged += new EventHandler(ErrorLevelStateTrialRestrictionHandler);
                button.EnabledChanged += new EventHandler(ErrorLevelStateTrialRestrictionHandler);
            }
        }

        /// <summary>
        /// Keeps restricted buttons disabled and unchecked in trial mode
        /// </summary>
        private void ErrorLevelStateTrialRestrictionHandler(object sender, EventArgs e)
        {
            // Registered users are not affected; their buttons can change freely.
            if (SettingsManager.Instance.LicenseInfo.RegistrationState == LicenseInfo.RegistrationStates.Valid)
                return;

            ToolStripButton button = sender as ToolStripButton;
            if (button == null)
                return;

            // Unsubscribing first stops the Enabled and Checked assignments below from raising
            // this handler again recursively. The handler is resubscribed afterwards.
            button.EnabledChanged -= new EventHandler(ErrorLevelStateTrialRestrictionHandler);
            button.CheckedChanged -= new EventHandler(ErrorLevelStateTrialRestrictionHandler);
            button.Enabled = false;
            button.Checked = false;
            button.EnabledChanged += new EventHandler(ErrorLevelStateTrialRestrictionHandler);
            button.CheckedChanged += new EventHandler(ErrorLevelStateTrialRestrictionHandler);
        }

        /// <summary>
        /// Reads remaining trial clicks from the registry and stores the decremented count
        /// </summary>
        private int GetSetRemainingClicks(int CurrentRemClicks, bool DecrementCurrent)
        {
            int remainingClicks = 0;
            string keyName = Registry.CurrentUser.Name + TrialRegistryKey;

            // The -10 default marks a missing value and null a missing key; both mean no count has
            // been stored yet.
            object storedClicks = Registry.GetValue(keyName, "PRC", -10);
            if (storedClicks == null || (int)storedClicks == -10)
            {
                if (!DecrementCurrent)
                {
                    // First read with nothing stored: grants the initial 50 clicks and stores them
                    // with the offset.
                    Registry.SetValue(keyName, "PRC", TrialInitialClickCount + TrialClickCountKey);
                    remainingClicks = TrialInitialClickCount;
                }
                else
                {
                    // A decrement request with nothing stored writes zero clicks and returns 0, so
                    // DecrementTrialClicks refuses the action.
                    Registry.SetValue(keyName, "PRC", TrialClickCountKey);
                    remainingClicks = 0;
                }
            }
            else
            {
                // Removes the offset; e.g. a stored 12374 gives 49.
                remainingClicks = (int)storedClicks - TrialClickCountKey;
            }

            // Counts outside 1 to 500 are shown and returned as 0 without rewriting the registry.
            if (remainingClicks <= 0 || remainingClicks > 500)
            {
                remainingClicks = 0;
                TrialClickCounter.Text = string.Format("Clicks remaining: {0}" + (TrialExtensionReceived ? "" : " (can be extended)"), remainingClicks);
            }
            else if (remainingClicks - 1 >= CurrentRemClicks)
            {
                // Reached when the stored count is at least one above the in-memory count. With a
                // nonzero in-memory count, or a decrement request, the stored count is reset to
                // zero and 0 is returned. The startup read (0, no decrement) only displays the
                // stored count.
                if (CurrentRemClicks != 0 || DecrementCurrent)
                {
                    Registry.SetValue(keyName, "PRC", TrialClickCountKey);
                    remainingClicks = 0;
                    TrialClickCounter.Text = string.Format("Clicks remaining: {0}" + (TrialExtensionReceived ? "" : " (can be extended)"), remainingClicks);
                }
                else
                {
                    TrialClickCounter.Text = string.Format("Clicks remaining: {0}" + (TrialExtensionReceived ? "" : " (can be extended)"), remainingClicks);
                }
            }
            else
            {
                // Normal decrement: e.g. with 50 stored and 50 in memory it writes 49 plus the
                // offset and shows 49, but returns 50. DecrementTrialClicks then lowers its field
                // to 49, keeping both in step.
                Registry.SetValue(keyName, "PRC", remainingClicks - 1 + TrialClickCountKey);
                TrialClickCounter.Text = string.Format("Clicks remaining: {0}" + (TrialExtensionReceived ? "" : " (can be extended)"), remainingClicks - 1);
            }

            return remainingClicks;
        }

        /// <summary>
        /// Decrements trial clicks counter. Returns false if no clicks remain.
        /// </summary>
        public bool DecrementTrialClicks()
        {
            // Registered users are always allowed, and the registry is never touched for them.
            bool registered = SettingsManager.Instance.LicenseInfo.RegistrationState.Equals(LicenseInfo.RegistrationStates.Valid);
            if (!registered)
            {
                // Returns the count before this click's decrement, or 0 when no clicks remain or
                // the stored and in-memory counts disagree.
                TrialClicksRemaining = GetSetRemainingClicks(TrialClicksRemaining, true);
                if (TrialClicksRemaining <= 0)
                {
                    // With no clicks left the action is refused and the extension window is shown
                    // instead.
                    InvokeTrialWindow();
                    return false;
                }

                // The field is lowered here, matching the stored count that GetSetRemainingClicks
                // already lowered by one.
                TrialClicksRemaining--;
                return true;
            }

            return true;
        }

        public void InvokeTrialWindow()
        {
            // Marshals to the grid's thread, because DecrementTrialClicks can be reached from
            // handlers running on other threads.
            if (EVBENORErrorList.InvokeRequired)
            {
                EVBENORErrorList.Invoke(new Action(InvokeTrialWindow));
                return;
            }

            // Restrictions are applied before the dialog opens, so restricted buttons are already
            // off whatever the dialog's outcome.
            SetInterfaceRestrictions(true);

            TrialExtensionRequest trialWindow = new TrialExtensionRequest();
            // When the dialog closes, the counter text is rebuilt from the current in-memory
            // count.
            trialWindow.FormClosed += new FormClosedEventHandler(TrialExtensionWindow_FormClosed);
            ProcessingEngine.PluginInstance.ShowModalDialogForIDE(trialWindow);
        }

        private void TrialExtensionWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (EVBENORToolStrip.InvokeRequired)
            {
                EVBENORToolStrip.Invoke(new FormClosedEventHandler(TrialExtensionWindow_FormClosed), new object[] { sender, e });
                return;
            }

            // Drops the "(can be extended)" suffix once an extension has been recorded.
            TrialClickCounter.Text = string.Format("Clicks remaining: {0}" + (TrialExtensionReceived ? "" : " (can be extended)"), TrialClicksRemaining);
        }

        private void ShowOnlineHelpReminder()
        {
            if (_dontShowOnlineHelpRemider)
                return;

            ReminderDialog reminder = new ReminderDialog(Resources.OnlineHelpReminder, "HelpReminder");
            // DontShowAgain is read before the dialog is shown. Once it is true, the field keeps
            // later calls from building the dialog again during this session.
            _dontShowOnlineHelpRemider = reminder.DontShowAgain;
            if (!_dontShowOnlineHelpRemider)
                ProcessingEngine.PluginInstance.ShowModalDialogForIDE(reminder);
        }

        /// <summary>
        /// Refresh Warnings buttons state (using current Settings and current state of error level buttons)
        /// Apply new states where needed
        /// </summary>
        public void RefreshButtonAndColumnVisibility()
        {
            // The customer-specific button is shown only when settings contain visible errors of
            // that group; it is never checked here.
            toolStripButton_CS.Visible = Utility.SettingsContainVisibleCSErrors(SettingsManager.Instance.Settings);
            // The false-alarm column (8) is shown at its saved width only when the false-alarm
            // feature is enabled.
            this.EVBENORErrorList.SetColumnVisibility(8, SettingsManager.Instance.Settings.ColumnStates.FalseAlarm, SettingsManager.Instance.Settings.FalseAlarmsEnabled);
        }

        /// <summary>
        /// Checks, if we need to return buttons to checked state, on tool startup
        /// </summary>
        public void SetInitialToolstripButtonsCheckState()
        {
            // GUI test runs keep the check states set in the designer, which are all checked.
            if (Utility.GUITestMode)
                return;

            foreach (var item in EVBENORToolStrip.Items)
            {
                if (item is ToolStripButton)
                {
                    var button = (ToolStripButton)item;

                    // Navigation, search and filter-bar buttons keep their own state and are not
                    // restored from settings.
                    if (button == toolStripButton_NextMsg || button == toolStripButton_PrevMsg || button == toolStripButton_Find || button == toolStripButton_Filters)
                        continue;

                    if (ProcessingEngine.Instance.InSelfTestingMode)
                    {
                        // Self-testing mode shows every message type regardless of saved choices.
                        button.Checked = true;
                    }
                    else
                    {
                        // UncheckedButtons is a space-separated list of button names kept by
                        // EVBENORToolStrip_ItemClicked, and membership is tested by substring
                        // search.
                        if (SettingsManager.Instance.Settings.UncheckedButtons.Contains(button.Name))
                            button.Checked = false;
                        else
                            button.Checked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Sets initial widths of grid columns from settings
        /// </summary>
        private void SetInitialColPositions()
        {
            try
            {
                var columnStates = SettingsManager.Instance.Settings.ColumnStates;
                var columns = EVBENORErrorList.Columns;

                // The favourite and level columns get equal minimal and maximal widths, so the
                // user cannot resize them.
                columns.SetWidth(0, columnStates.FavIcon);
                columns[0].MinimalWidth = columnStates.FavIcon;
                columns[0].MaximalWidth = columnStates.FavIcon;
                columns[0].DataCell.Editor.EnableEdit = false;

                columns.SetWidth(1, columnStates.Level);
                columns[1].MaximalWidth = columnStates.Level;
                columns[1].MinimalWidth = columnStates.Level;
                columns[1].DataCell.Editor.EnableEdit = false;

                // A hidden ID column keeps a 5-pixel placeholder width instead of its saved width;
                // the project column is handled the same way below.
                if (columnStates.Order_IsVisible)
                {
                    columns[2].MinimalWidth = columnStates.Order;
                    columns.SetWidth(2, columnStates.Order);
                }
                else
                {
                    columns[2].MinimalWidth = 5;
                    columns.SetWidth(2, 5);
                }
                columns[2].DataCell.Editor.EnableEdit = false;

                columns.SetWidth(3, columnStates.ErrorCode);
                columns[3].MinimalWidth = columnStates.ErrorCode;
                columns[3].DataCell.Editor.EnableEdit = false;

                columns[4].DataCell.Editor.EnableEdit = false;
                // The message column keeps at least 90 pixels whatever width was saved.
                columns[4].MinimalWidth = 90;
                columns.SetWidth(4, columnStates.Message);

                if (columnStates.Project_IsVisible)
                {
                    columns[5].MinimalWidth = columnStates.Project;
                    columns.SetWidth(5, columnStates.Project);
                }
                else
                {
                    columns.SetWidth(5, 5);
                    columns[5].MinimalWidth = 5;
                }
                columns[5].DataCell.Editor.EnableEdit = false;

                columns[6].DataCell.Editor.EnableEdit = false;
                columns.SetWidth(6, columnStates.ShortFile);
                columns[6].MinimalWidth = columnStates.ShortFile;

                columns[7].DataCell.Editor.EnableEdit = false;
                columns[7].MinimalWidth = columnStates.Line;
                columns.SetWidth(7, columnStates.Line);

                // When false alarms are disabled, column 8 shrinks to 5 pixels but keeps no
                // maximal width.
                if (SettingsManager.Instance.Settings.FalseAlarmsEnabled)
                {
                    columns[8].MinimalWidth = columnStates.FalseAlarm;
                    columns[8].MaximalWidth = columnStates.FalseAlarm;
                    columns.SetWidth(8, columnStates.FalseAlarm);
                }
                else
                {
                    columns[8].MinimalWidth = 5;
                    columns.SetWidth(8, 5);
                }
                columns[8].DataCell.Editor.EnableEdit = false;
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Retired (suppressed) messages are shown struck out
        /// </summary>
        private bool StrikeOutEvaluateFunction(SourceGrid.DataGridColumn column, int gridRow, object itemRow)
        {
            DataRowView row = itemRow as DataRowView;
            if (row == null)
                return false;

            // Item 16 of a row holds the retired flag. Rows with it set are drawn with the
            // strike-out view on the message column.
            if (row[16] != null && (bool)row[16])
                return true;

            return false;
        }

        private void CreateColumns(SourceGrid.DataGridColumns columns)
        {
            try
            {
                // Separate view objects per style let several columns share one view, so a change
                // to one view affects every column using it.
                SourceGrid.Cells.Views.Cell defaultView = new SourceGrid.Cells.Views.Cell();
                defaultView.TextAlignment = DevAge.Drawing.ContentAlignment.TopLeft;
                defaultView.WordWrap = false;

                SourceGrid.Cells.Views.Cell wrapView = new SourceGrid.Cells.Views.Cell();
                wrapView.TextAlignment = DevAge.Drawing.ContentAlignment.TopLeft;
                wrapView.WordWrap = true;

                // Link view with an underlined system font, used for the error-code column, which
                // opens documentation on click.
                SourceGrid.Cells.Views.Cell linkView = new SourceGrid.Cells.Views.Link();
                linkView.Font = new Font(SystemFonts.MessageBoxFont, FontStyle.Underline);
                linkView.WordWrap = false;
                linkView.TextAlignment = DevAge.Drawing.ContentAlignment.TopLeft;

                SourceGrid.Cells.Views.Cell orderView = new SourceGrid.Cells.Views.Cell();
                orderView.TextAlignment = DevAge.Drawing.ContentAlignment.TopLeft;

                SourceGrid.Cells.Views.Cell imageView = new SourceGrid.Cells.Views.Cell();
                imageView.ImageStretch = false;
                imageView.ImageAlignment = DevAge.Drawing.ContentAlignment.TopLeft;
                imageView.WordWrap = false;

                SourceGrid.Cells.Views.Header imageHeaderView = new SourceGrid.Cells.Views.Header();
                imageHeaderView.ImageStretch = false;
                imageHeaderView.ImageAlignment = DevAge.Drawing.ContentAlignment.TopLeft;
                imageHeaderView.WordWrap = false;

                // Copy of the default view with a strike-out font one point larger than the
                // message-box font, used only when StrikeOutEvaluateFunction returns true.
                SourceGrid.Cells.Views.Cell strikeOutView = defaultView.Clone() as SourceGrid.Cells.Views.Cell;
                strikeOutView.Font = new Font(SystemFonts.MessageBoxFont.FontFamily, SystemFonts.MessageBoxFont.Size + 1f, FontStyle.Strikeout);

                ConditionView strikeOutCondition = new ConditionView(strikeOutView);
                strikeOutCondition.EvaluateFunction = new ConditionView.EvaluateFunctionDelegate(StrikeOutEvaluateFunction);

                // The order of the Add calls fixes the column indexes 0 to 8 that the rest of the
                // control uses.
                SourceGrid.DataGridColumn column = EVBENORErrorList.Columns.Add("FavIcon", string.Empty, typeof(string));
                column.DataCell.View = imageView;
                column.HeaderCell.View = imageHeaderView;

                column = EVBENORErrorList.Columns.Add("Level", string.Empty, typeof(uint));
                column.DataCell.View = imageView;

                column = EVBENORErrorList.Columns.Add("DefaultOrder", "ID", typeof(int));
                EVBENORErrorList.Columns[2].Visible = SettingsManager.Instance.Settings.ColumnStates.Order_IsVisible;
                column.DataCell.View = orderView;

                column = EVBENORErrorList.Columns.Add("ErrorCode", "Code", typeof(string));
                column.DataCell.View = linkView;

                column = EVBENORErrorList.Columns.Add("Message", "Message", typeof(string));
                column.DataCell.View = wrapView;
                // Only the message column gets the strike-out condition, so suppressed messages
                // are struck out in that column alone.
                column.Conditions.Add(strikeOutCondition);

                column = EVBENORErrorList.Columns.Add("Project", "Project", typeof(string));
                EVBENORErrorList.Columns[5].Visible = SettingsManager.Instance.Settings.ColumnStates.Project_IsVisible;
                column.DataCell.View = defaultView;

                column = EVBENORErrorList.Columns.Add("ShortFile", "File", typeof(string));
                column.DataCell.View = defaultView;

                column = EVBENORErrorList.Columns.Add("Line", "Line", typeof(string));
                column.DataCell.View = defaultView;

                column = EVBENORErrorList.Columns.Add("FalseAlarm", string.Empty, typeof(string));
                column.DataCell.View = imageView;
                column.HeaderCell.View = imageHeaderView;
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        public void WriteStatistics()
        {
            string projectGroupName = Path.GetFileNameWithoutExtension(ProcessingEngine.PluginInstance.GetProjectGroupFilename());
            // Statistics cover the current messages plus the suppressed ones, stamped with UTC
            // time and keyed by the project group file name without its extension.
            List<ErrorInfo> messages = _plogController.GetMessages(true);
            messages.AddRange(_plogController.GetSuppressedMessages());
            StatisticsManager.Instance.Write(projectGroupName, DateTime.UtcNow, messages);
        }

        private void DataBindingUpdate()
        {
            // Pushes new rows of the controller's table into the existing binding without
            // rebuilding the view.
            _plogController.UpdateBindedTable(EVBENORErrorList);
        }

        private void DataBindingReConnect()
        {
            if (EVBENORErrorList.InvokeRequired)
            {
                EVBENORErrorList.Invoke(new Action(DataBindingReConnect));
                return;
            }

            // A view is built only when the grid has no data source, so repeated calls are
            // harmless. The new view uses the sort saved by DataBindingsDisconnect.
            if (EVBENORErrorList.DataSource == null)
            {
                DataView view = _plogController.GenerateBindedTable(_lastSortString);
                EVBENORErrorList.DataSource = new BoundDataView(view);
                GC.Collect();
            }
        }

        private void DataBindingsDisconnect()
        {
            if (EVBENORErrorList.InvokeRequired)
            {
                EVBENORErrorList.Invoke(new Action(DataBindingsDisconnect));
                return;
            }

            // Saves the current sort before the binding is reset, so DataBindingReConnect can
            // restore it.
            if (_plogController.SortString != null)
                _lastSortString = _plogController.SortString;

            // The controller drops its binding before the grid's data source is cleared. Code that
            // reshapes the tables calls this method first and DataBindingReConnect afterwards.
            _plogController.ResetTableBinding();
            EVBENORErrorList.DataSource = null;
        }
        
        private void UpdateToolstripButtons()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(UpdateToolstripButtons));
                return;
            }
            string optionalAnd1 = string.Empty;
            string optionalAnd2 = string.Empty;
            string close = string.Empty;

            // Builds the shared suffix for the counts. For example, an analyzer part of (Analyzer
            // = '3') with the false-alarm clause set gives " AND (Analyzer = '3') AND (FalseAlarm
            // <> 'true')".
            if (!string.IsNullOrEmpty(_uiNoFAandLevelsExpression))
                optionalAnd1 = and_token;
            if (!string.IsNullOrEmpty(sqlStr4_FalseAlarms))
            {
                optionalAnd2 = " AND (";
                close = ")";
            }
            string falseLevelExpression = optionalAnd1 + _uiNoFAandLevelsExpression + optionalAnd2 + sqlStr4_FalseAlarms + close;

            string countString = "Count(Level)";
            string countFA = "Count(FalseAlarm)";

            // Each level is counted with its own Level clause rather than the level buttons'
            // filter, so unchecked levels still show their totals.
            int l0Warnings = _plogController.CalculateMessageCount(countString, "(Level = 0)" + falseLevelExpression);
            int l1Warnings = _plogController.CalculateMessageCount(countString, "(Level = 1)" + falseLevelExpression);
            int l2Warnings = _plogController.CalculateMessageCount(countString, "(Level = 2)" + falseLevelExpression);
            int l3Warnings = _plogController.CalculateMessageCount(countString, "(Level = 3)" + falseLevelExpression);

            // The false-alarm count ignores both the level buttons and the false-alarm clause
            // itself, which would otherwise exclude every marked row.
            int falseAlarmsCount = _plogController.CalculateMessageCount(countFA, "FalseAlarm = 'true'" + optionalAnd1 + _uiNoFAandLevelsExpression);

            ToolStrip_Errors.Text = string.Format("Fails: {0}", l0Warnings);
            toolstrip_L1Warnings.Text = string.Format(Resources.ButtonTextL1 + " {0}", l1Warnings);
            toolstrip_L2Warnings.Text = string.Format(Resources.ButtonTextL2 + " {0}", l2Warnings);
            toolstrip_L3Warnings.Text = string.Format(Resources.ButtonTextL3 + " {0}", l3Warnings);

            toolStripLabelFalseAlarms.Text = string.Format("FA:{0}", falseAlarmsCount);
            // The FA label and its separator are visible only when the false-alarm feature is
            // enabled.
            this.toolStripLabelFalseAlarms.Visible = this.toolStripSeparator_FalseAlarms.Visible = SettingsManager.Instance.Settings.FalseAlarmsEnabled;
        }

        /// <summary>
        /// Compute number of retired rows, directly from datatable
        /// </summary>        
        public int ComputeNumberOfRetiredRows()
        {
            // Counts over the whole data table, regardless of the grid's current view filter.
            return _plogController.CalculateMessageCount("Count(Analyzer)", "(Retired = 'true')");
        }

        /// <summary>
        /// Reapplies global filters and refreshes buttons and columns
        /// </summary>
        public void RefreshErrorList()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(this.RefreshErrorList));
                return;
            }
            UpdateAnalysisGroupButtonsEnebleability(); // #40470
            // Global filters also reapply the UI filters, so the view and the counters are
            // refreshed together.
            this.ApplyGlogalFilters();

            RefreshButtonAndColumnVisibility();
        }

        #region Filters

        /// <summary>
        /// Escapes special characters of the LIKE expression
        /// </summary>
        private string EscapeLikeExpression(string Expression)
        {
            // Makes user text literal inside a LIKE pattern. The wildcards * and %, and the
            // brackets, are wrapped in brackets, and quotes are doubled. For example, a*b's
            // becomes a[*]b''s. The character ? is copied unchanged.
            StringBuilder escaped = new StringBuilder(Expression.Length);
            foreach (char c in Expression)
            {
                if (c == ']' || c == '[' || c == '*' || c == '%')
                    escaped.Append("[" + c + "]");
                else if (c == '\'')
                    escaped.Append("''");
                else
                    escaped.Append(c);
            }
            return escaped.ToString();
        }

        private string ComposeKeywordFilter()
        {
            string filter = string.Empty;
            foreach (string keyword in SettingsManager.Instance.Settings.Filters)
            {
                if (!string.IsNullOrEmpty(keyword))
                {
                    // Each non-empty keyword hides messages containing it. Keywords foo and bar
                    // give (Message NOT LIKE '*foo*') AND (Message NOT LIKE '*bar*'), and an empty
                    // keyword list gives an empty string.
                    filter += "(Message NOT LIKE '*" + EscapeLikeExpression(keyword) + "*')";
                    filter += and_token;
                }
            }

            if (!string.IsNullOrEmpty(filter))
                filter = filter.Remove(filter.Length - and_token.Length, and_token.Length);

            return filter;
        }

        private string ComposeLevelsFilter()
        {
            string filter = string.Empty;
            // Array index equals level number: 0 is failures, 1 to 3 are the severities.
            bool[] levels = new bool[] { ToolStrip_Errors.Checked, toolstrip_L1Warnings.Checked, toolstrip_L2Warnings.Checked, toolstrip_L3Warnings.Checked };
            for (int level = 0; level < levels.Length; level++)
            {
                if (levels[level])
                {
                    // For example, with only High and Low checked the result is Level = '1' OR
                    // Level = '3'.
                    filter += "Level = '" + level + "'";
                    filter += or_token;
                }
            }

            if (!string.IsNullOrEmpty(filter))
                filter = filter.Remove(filter.Length - or_token.Length, or_token.Length);

            if (string.IsNullOrEmpty(filter))
                filter += "Level NOT IN (0, 1, 2, 3)";

            return filter;
        }

        private string ComposeDetectableErrorsFilter()
        {
            string filter = string.Empty;
            string disabledCodes = SettingsManager.Instance.Settings.DisableDetectableErrors;
            if (disabledCodes != null && !string.IsNullOrEmpty(disabledCodes.Trim()))
            {
                // Turns the space-separated setting into an IN list: "V101 V202 " becomes
                // ErrorCode NOT IN ('V101', 'V202').
                disabledCodes = disabledCodes.TrimEnd(' ');
                disabledCodes = disabledCodes.Replace("'", "''");
                disabledCodes = disabledCodes.Replace(" ", "', '");
                filter = "ErrorCode NOT IN ('" + disabledCodes + "')";
            }
            return filter;
        }

        private string ComposeFalseAlarmsFilter()
        {
            string filter = string.Empty;
            if (!SettingsManager.Instance.Settings.FalseAlarmsEnabled)
                filter = "FalseAlarm <> 'true'";
            return filter;
        }

        private string ComposeAnalyzersFilter()
        {
            string filter = string.Empty;
            // analyzersShown and analyzers are paired by index. The enum's default value is always
            // shown, the third entry never is, and the other four follow their toolbar buttons.
            bool[] analyzersShown = new bool[]
            {
                true,
                toolStripButton_64.Checked,
                false,
                toolStripButton_Gen.Checked,
                toolStripButton_OP.Checked,
                toolStripButton_CS.Checked
            };
            AnalyzerType[] analyzers = new AnalyzerType[]
            {
                default(AnalyzerType),
                AnalyzerType.Viva64,
                AnalyzerType.VivaMP,
                AnalyzerType.General,
                AnalyzerType.Optimization,
                AnalyzerType.CustomerSpecific
            };

            for (int i = 0; i < analyzersShown.Length; i++)
            {
                if (analyzersShown[i])
                {
                    // Each shown analyzer becomes an Analyzer = 'n' clause using the enum's
                    // integer value, and the clauses are joined by OR.
                    filter += "Analyzer = '" + (int)analyzers[i] + "'";
                    filter += or_token;
                }
            }

            if (!string.IsNullOrEmpty(filter))
                filter = filter.Remove(filter.Length - or_token.Length, or_token.Length);

            if (string.IsNullOrEmpty(filter))
                filter += "Analyzer NOT IN (1, 2, 4, 5)";

            return filter;
        }

        private string ComposeFileMasksFilter()
        {
            string filter = string.Empty;
            foreach (string fileMask in SettingsManager.Instance.Settings.FileMasks)
            {
                // Masks are used as LIKE patterns on the short file name, so their wildcards stay
                // active; only quotes and opening brackets are escaped. For example, *.h gives
                // ShortFile NOT LIKE '*.h'.
                string mask = fileMask.Replace("'", "''").Replace("[", "[[]");
                if (!string.IsNullOrEmpty(mask))
                {
                    filter += "ShortFile NOT LIKE '" + mask + "'";
                    filter += and_token;
                }
            }

            if (!string.IsNullOrEmpty(filter))
                filter = filter.Remove(filter.Length - and_token.Length, and_token.Length);

            return filter;
        }

        private string ComposeDirMasksFilter()
        {
            string filter = string.Empty;
            bool sourceTreeRootMasked = false;
            foreach (string pathMask in SettingsManager.Instance.Settings.PathMasks)
            {
                if (string.IsNullOrEmpty(pathMask))
                    continue;

                // The source tree root matters because file paths may be stored relative to it,
                // beginning with |?| followed by the rest of the path.
                string sourceTreeRoot = SettingsManager.Instance.Settings.SourceTreeRoot;
                if (!string.IsNullOrEmpty(sourceTreeRoot))
                {
                    if (sourceTreeRoot.Length >= pathMask.Length)
                    {
                        // A mask that covers the whole root, such as C:\ with root C:\src, hides
                        // every relative path. This is added once after the loop.
                        if (sourceTreeRoot.StartsWith(pathMask, StringComparison.InvariantCultureIgnoreCase))
                            sourceTreeRootMasked = true;
                    }
                    else if (pathMask.StartsWith(sourceTreeRoot, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // A mask inside the root also gets a relative form. With root C:\src and
                        // mask C:\src\lib, both File NOT LIKE '*|?|\lib*' and File NOT LIKE
                        // '*C:\src\lib*' are added.
                        string relativeMask = "|?|" + Path.DirectorySeparatorChar + pathMask.Substring(sourceTreeRoot.Length);
                        filter += "File NOT LIKE '*" + EscapeLikeExpression(relativeMask) + "*' AND ";
                    }
                }

                // Every non-empty mask also excludes paths containing it literally, whatever the
                // root.
                filter += "File NOT LIKE '*" + EscapeLikeExpression(pathMask) + "*'";
                filter += and_token;
            }

            if (sourceTreeRootMasked)
                filter += "File NOT LIKE '*" + EscapeLikeExpression("|?|") + "*' AND ";

            // Strips the last AND, which may come from the loop or from the root-masked clause.
            if (!string.IsNullOrEmpty(filter))
                filter = filter.Remove(filter.Length - and_token.Length, and_token.Length);

            return filter;
        }

        private string ComposeQuickFilters()
        {
            string filter = string.Empty;
            string codesFilter = string.Empty;
            string messagesFilter = string.Empty;
            string filesFilter = string.Empty;
            string projectsFilter = string.Empty;

            // Each box filters by substring. Codes V5 with Files util gives ErrorCode LIKE '*V5*'
            // AND File LIKE '*util*', and the Files box matches the full path column.
            if (!string.IsNullOrEmpty(QFilterCodes))
                codesFilter = "ErrorCode LIKE '*" + EscapeLikeExpression(QFilterCodes) + "*'";
            if (!string.IsNullOrEmpty(QFilterMessages))
                messagesFilter = "Message LIKE '*" + EscapeLikeExpression(QFilterMessages) + "*'";
            if (!string.IsNullOrEmpty(QFilterFiles))
                filesFilter = "File LIKE '*" + EscapeLikeExpression(QFilterFiles) + "*'";
            if (!string.IsNullOrEmpty(QFilterProjects))
                projectsFilter = "Project LIKE '*" + EscapeLikeExpression(QFilterProjects) + "*'";

            foreach (string part in new string[] { codesFilter, messagesFilter, filesFilter, projectsFilter })
            {
                if (!string.IsNullOrEmpty(part))
                {
                    filter += part;
                    filter += and_token;
                }
            }

            if (!string.IsNullOrEmpty(filter))
                filter = filter.Remove(filter.Length - and_token.Length, and_token.Length);

            return filter;
        }

        private string ComposeRetiredFilters()
        {
            string filter = string.Empty;
            // When retired rows are kept separated, they are also hidden from the full table.
            if (_plogController.RetiredMessagesAreSeparated)
                filter = "Retired <> 'true'";
            return filter;
        }

        private string UniteFilterGroups(string[] filterGroups)
        {
            string filter = string.Empty;
            for (int i = 0; i < filterGroups.Length; i++)
            {
                if (!string.IsNullOrEmpty(filterGroups[i]))
                {
                    // Each group is parenthesized before joining, because groups contain OR. For
                    // example, {"A OR B", "", "C"} becomes (A OR B) AND (C), and empty groups are
                    // skipped.
                    filter += "(" + filterGroups[i] + ")";
                    filter += and_token;
                }
            }

            if (!string.IsNullOrEmpty(filter))
                filter = filter.Remove(filter.Length - and_token.Length, and_token.Length);

            return filter;
        }

        /// <summary>
        /// Applies filters of the toolbar buttons and quick filters to the bound table
        /// </summary>
        private void ApplyUIFilters()
        {
            try
            {
                string levelsFilter = ComposeLevelsFilter();
                // Stored in the field so UpdateToolstripButtons can reuse the same false-alarm
                // clause.
                sqlStr4_FalseAlarms = ComposeFalseAlarmsFilter();
                string analyzersFilter = ComposeAnalyzersFilter();
                string quickFilter = ComposeQuickFilters();

                string filterExpression = string.Empty;
                // Full view filter: levels, false alarms, analyzers and quick filters, each
                // parenthesized and joined by AND.
                filterExpression += UniteFilterGroups(new string[] { levelsFilter, sqlStr4_FalseAlarms, analyzersFilter, quickFilter });
                _uiNoFAandLevelsExpression = UniteFilterGroups(new string[] { analyzersFilter, quickFilter });

                // The selection is cleared before the view changes, so no selected index refers to
                // a row that moved or disappeared.
                EVBENORErrorList.Selection.ResetSelection(false);
                // When the controller reports it could not set the filter, row sizing and the
                // counters are left untouched.
                if (!_plogController.SetBindedTableFilter(filterExpression))
                    return;

                EVBENORErrorList.AutoSizeVisibleRows();
                UpdateToolstripButtons();
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Applies filters from settings to the full table and then UI filters
        /// </summary>
        private void ApplyGlogalFilters()
        {
            try
            {
                string keywordFilter = ComposeKeywordFilter();
                string detectableErrorsFilter = ComposeDetectableErrorsFilter();
                string fileMasksFilter = ComposeFileMasksFilter();
                string dirMasksFilter = ComposeDirMasksFilter();
                string retiredFilter = ComposeRetiredFilters();

                string filterExpression = string.Empty;
                if (!string.IsNullOrEmpty(keywordFilter))
                    filterExpression = keywordFilter + and_token;

                filterExpression += UniteFilterGroups(new string[] { detectableErrorsFilter, fileMasksFilter, dirMasksFilter, retiredFilter });
                // When every other group is empty, the trailing AND after the keyword part is
                // removed here.
                if (filterExpression.EndsWith(and_token))
                    filterExpression = filterExpression.Remove(filterExpression.Length - and_token.Length, and_token.Length);

                // The full-table filter is changed while the grid is unbound. Reconnecting then
                // builds a fresh view, and the UI filters are applied to it last.
                DataBindingsDisconnect();
                _plogController.SetFullTableFilter(filterExpression);
                DataBindingReConnect();

                ApplyUIFilters();
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        #endregion

        public void UpdateTrayNotification()
        {
            // A single visible row that is the renew message does not produce a tray notification.
            if (VisibleRowsCount == 1 && _plogController.RenewMessageIsPresent)
                return;

            string notification = string.Empty;
            // The singular text is used for one row; otherwise the count is formatted into the
            // plural text.
            if (VisibleRowsCount == 1)
                notification = Resources.NominalCaption + " " + Resources.NewMessagesInEVBENORWindow_one;
            else
                notification = Resources.NominalCaption + " " + string.Format(Resources.NewMessagesInEVBENORWindow, VisibleRowsCount);

            tray_EVBENOR.ShowNotification(notification, Resources.EVBENORTrayMessage, 10000);
        }

        public bool SearchForLine(uint TargetLineHash_Cur, uint TargetLineHash_Prev, uint TargetLineHash_Next)
        {
            return ProcessingEngine.PluginInstance.SearchForLine(TargetLineHash_Cur, TargetLineHash_Prev, TargetLineHash_Next);
        }

        /// <summary>
        /// Selects next or previous message and navigates to its source line
        /// </summary>
        public void CycleMessage(bool cycleNext)
        {
            try
            {
                if (EVBENORErrorList.InvokeRequired)
                {
                    // Marshals to the grid's thread, because navigation commands can arrive from
                    // outside the control's handlers.
                    EVBENORErrorList.Invoke(new Action<bool>(CycleMessage), new object[] { cycleNext });
                    return;
                }

                // Row 0 is the header, so fewer than two rows means there are no messages to move
                // between.
                if (EVBENORErrorList.Rows.Count < 2)
                    return;

                // Explicit next/previous navigation restarts the cycling that double-click does
                // over a message's extra lines.
                CyclicNavigationHistory.Single.Reset();

                // Without a selection, next starts from 0 and previous from 2, so a step of +1 or
                // -1 lands on row 1, the first message.
                int step = 1;
                int currentRow = 0;
                if (!cycleNext)
                {
                    step = -1;
                    currentRow = 2;
                }

                object[] selectedRows = EVBENORErrorList.SelectedDataRows;
                if (selectedRows.Length != 0)
                {
                    RangeRegion selection = EVBENORErrorList.Selection.GetSelectionRegion();
                    // With a selection, movement starts from the first selected grid row.
                    currentRow = selection.GetRowsIndex()[0];
                }

                // Wraps forward: from the last row, next goes to row 1. For example, with 5 rows,
                // row 4 moves to row 1.
                if (currentRow == EVBENORErrorList.Rows.Count - 1 && cycleNext)
                {
                    EVBENORErrorList.Selection.SelectRow(currentRow, false);
                    currentRow = 0;
                }

                if (currentRow == 1 && !cycleNext)
                {
                    EVBENORErrorList.Selection.SelectRow(currentRow, false);
                    // Wraps backward: from row 1, previous starts at Rows.Count, so the step lands
                    // on the last row.
                    currentRow = EVBENORErrorList.Rows.Count;
                }

                // The old row is deselected, then the target row is focused and added to the
                // selection.
                EVBENORErrorList.Selection.SelectRow(currentRow, false);
                EVBENORErrorList.Selection.FocusRow(currentRow + step);
                EVBENORErrorList.Selection.SelectRow(currentRow + step, true);

                DataRowView row = (DataRowView)EVBENORErrorList.SelectedDataRows[0];
                object[] messageInfo = row.Row.ItemArray;
                // Row items used for navigation: 9 is the file path, 7 the 1-based line, and 10,
                // 11 and 12 the hashes of the previous, current and next lines.
                string fileName = (string)messageInfo[9];
                int line = (int)messageInfo[7] - 1;
                uint lineHashCur = (uint)messageInfo[11];
                uint lineHashPrev = (uint)messageInfo[10];
                uint lineHashNext = (uint)messageInfo[12];

                // The trial click is charged after the selection moved, so a refused click still
                // leaves the new row selected.
                if (!DecrementTrialClicks())
                    return;

                // The line-hash search runs only when the file could be opened. It moves the caret
                // to the matching line if the file changed since analysis.
                if (ProcessingEngine.Instance.OpenRelativePathAndPerformNavigation(fileName, line, 1))
                    SearchForLine(lineHashCur, lineHashPrev, lineHashNext);

                DumpTestData();
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Places or removes false alarm marks for selected messages
        /// </summary>
        private void UpdateFalseAlarms(bool toRemove)
        {
            try
            {
                object[] selectedRows = EVBENORErrorList.SelectedDataRows;
                // Grid indexes are taken before any row changes, because they are used afterwards
                // to reposition the selection.
                int[] selectedIndexes = EVBENORErrorList.Selection.GetSelectionRegion().GetRowsIndex();

                if (selectedRows.Length != 0)
                {
                    // 1000 or more selected rows are refused; 10 or more require a confirmation
                    // that the messages were not reviewed one by one.
                    if (selectedRows.Length >= 1000)
                    {
                        Utility.InformationMessage(Resources.TooManySelected);
                        return;
                    }

                    if (selectedRows.Length >= 10)
                    {
                        string question = string.Format(Resources.MarkWithoutReview, selectedRows.Length);
                        if (Utility.QuestionMessage(question) == DialogResult.No)
                            return;
                    }

                    foreach (DataRowView drv in selectedRows)
                    {
                        DataRow row = drv.Row;
                        ErrorInfo ei = DataTableUtils.ConvertDataRowtoErrorInfo(row);
                        // The stored path may be relative, so it is made absolute before the
                        // source file is edited.
                        ei.FileName = SettingsManager.Instance.Settings.TransformPathToAbsolute(ei.FileName);

                        // Codes containing v00 (case-insensitive) and trial-mode messages are
                        // never marked. Each other message costs one trial click, and a refused
                        // click stops the loop, leaving earlier marks in place.
                        if (ei != null && !ei.ErrorCode.ToLower().Contains("v00") && !ei.TrialMode)
                        {
                            if (!DecrementTrialClicks())
                                return;

                            bool isFalseAlarm = !toRemove;
                            // The mark comment is inserted into or removed from the source line
                            // first; the row is updated only if that edit succeeded.
                            bool markPlaced = toRemove ?
                                ProcessingEngine.PluginInstance.PlaceFAMarkInCode(ei, ProcessLineCommand.Remove) :
                                ProcessingEngine.PluginInstance.PlaceFAMarkInCode(ei, ProcessLineCommand.Insert);

                            if (markPlaced)
                            {
                                // Item 8 holds the false-alarm flag shown in column 8.
                                _plogController.ModifyUnderlyingRow(row, 8, isFalseAlarm);
                                // Incremental logs are not flagged as modified by marking.
                                if (!ProcessingEngine.Instance.CurrentLogIsIncremental)
                                    LogModified = true;
                            }
                        }
                    }
                }
                else
                {
                    Utility.InformationMessage(Resources.SelectMessagesToMark);
                }

                // When false alarms are hidden by settings, newly marked rows no longer match the
                // view's false-alarm clause. The selection then moves to the row above the first
                // selected one, or to row 1.
                if (!toRemove && selectedIndexes.Length > 0 && !SettingsManager.Instance.Settings.FalseAlarmsEnabled && EVBENORErrorList.Rows.Count > 2)
                {
                    EVBENORErrorList.Selection.ResetSelection(false);
                    if (selectedIndexes[0] > 1)
                    {
                        EVBENORErrorList.Selection.SelectRow(selectedIndexes[0] - 1, true);
                        EVBENORErrorList.Selection.FocusRow(selectedIndexes[0] - 1);
                    }
                    else
                    {
                        EVBENORErrorList.Selection.SelectRow(1, true);
                        EVBENORErrorList.Selection.FocusRow(1);
                    }
                }

                UpdateToolstripButtons();
                EVBENORErrorList.AutoSizeVisibleRows();
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Adds or removes false alarm comment mark in the given source line
        /// </summary>
        public string ProcessLineForFalseAlarmMark(string line, ErrorInfo ei, ProcessLineCommand cmd)
        {
            // The mark is a line comment made from the code, e.g. //-V100. Only text from the last
            // double quote onward is searched, so a mark inside an earlier string literal is left
            // alone.
            string mark = "//-" + ei.ErrorCode;
            string spacedMark = " " + mark;
            int lastQuotePos = line.LastIndexOf('"');
            string codePart = string.Empty;
            string tailPart = string.Empty;

            if (lastQuotePos == -1)
            {
                tailPart = line;
            }
            else
            {
                codePart = line.Substring(0, lastQuotePos);
                tailPart = line.Substring(lastQuotePos);
            }

            // Removal tries a space-prefixed mark, then a tab-prefixed one, then a bare one. All
            // occurrences of the first form found are removed. For example, s = "a"; //-V100
            // splits into s = "a and "; //-V100 and becomes s = "a";.
            if (cmd == ProcessLineCommand.Remove)
            {
                string tabbedMark = "\t" + mark;
                if (tailPart.Contains(spacedMark))
                    tailPart = tailPart.Replace(spacedMark, string.Empty);
                else if (tailPart.Contains(tabbedMark))
                    tailPart = tailPart.Replace(tabbedMark, string.Empty);
                else if (tailPart.Contains(mark))
                    tailPart = tailPart.Replace(mark, string.Empty);

                return codePart + tailPart;
            }

            if (cmd == ProcessLineCommand.Insert)
            {
                // Insertion is skipped when the mark is already present after the last quote;
                // otherwise the mark is appended after a space.
                if (tailPart.Contains(mark))
                    return line;

                return line + spacedMark;
            }

            // Any other command returns the line unchanged.
            return line;
        }

        /// <summary>
        /// Searches the target line around the current line of the document using line hashes
        /// </summary>
        public bool FindLineInOpenDocument(uint TargetLineHash_Cur, uint TargetLineHash_Prev, uint TargetLineHash_Next, object Doc)
        {
            bool found = false;
            // A zero current-line hash means no hash was stored; the method returns false without
            // moving the selection.
            if (TargetLineHash_Cur == 0)
                return false;

            var plugin = ProcessingEngine.PluginInstance;
            // The search is limited to the document lines between the top and bottom borders
            // reported by the plugin.
            int currentLine = plugin.GetCurrentLineNumber(Doc);
            uint currentHash = ErrorInfo.GetHashCodeEVBENOR(plugin.GetCurrentLineText(Doc));
            int topBorder = plugin.GetDocBorderLineNumber(Doc, false);
            int bottomBorder = plugin.GetDocBorderLineNumber(Doc, true);

            // If the caret's line already has the target hash, selecting it completes the search.
            if (currentHash == TargetLineHash_Cur)
            {
                plugin.MoveSelectionToLineInIDEDocument(Doc, currentLine);
                return true;
            }

            int bestLine = currentLine;
            bool bestLineNotFound = true;

            // When the previous and next hashes differ, lines up to 10 above and below are probed
            // alternately, below first at each distance. The editor selection moves onto each
            // probed line.
            if (TargetLineHash_Next != TargetLineHash_Prev)
            {
                for (int offset = 0; offset <= 10; offset++)
                {
                    if (currentLine + offset <= bottomBorder)
                    {
                        plugin.MoveSelectionToLineInIDEDocument(Doc, currentLine + offset);
                        uint hash = ErrorInfo.GetHashCodeEVBENOR(plugin.GetCurrentLineText(Doc));
                        // An exact match of the current-line hash ends the search and returns
                        // true.
                        if (hash == TargetLineHash_Cur)
                        {
                            plugin.MoveSelectionToLineInIDEDocument(Doc, currentLine + offset);
                            found = true;
                            break;
                        }
                        // The first neighbour match found is kept as the fallback: the line after
                        // a previous-hash match, or the line before a next-hash match.
                        if (hash == TargetLineHash_Prev && TargetLineHash_Prev != 0)
                        {
                            if (bestLineNotFound && currentLine + offset + 1 <= bottomBorder)
                            {
                                bestLine = currentLine + offset + 1;
                                bestLineNotFound = false;
                            }
                        }
                        if (hash == TargetLineHash_Next && TargetLineHash_Next != 0)
                        {
                            if (bestLineNotFound && currentLine + offset - 1 <= bottomBorder && currentLine + offset - 1 >= topBorder)
                            {
                                bestLine = currentLine + offset - 1;
                                bestLineNotFound = false;
                            }
                        }
                    }

                    if (currentLine - offset >= topBorder)
                    {
                        plugin.MoveSelectionToLineInIDEDocument(Doc, currentLine - offset);
                        uint hash = ErrorInfo.GetHashCodeEVBENOR(plugin.GetCurrentLineText(Doc));
                        if (hash == TargetLineHash_Cur)
                        {
                            plugin.MoveSelectionToLineInIDEDocument(Doc, currentLine - offset);
                            found = true;
                            break;
                        }
                        if (hash == TargetLineHash_Prev && TargetLineHash_Prev != 0)
                        {
                            if (bestLineNotFound && currentLine - offset + 1 >= topBorder && currentLine - offset + 1 <= bottomBorder)
                            {
                                bestLine = currentLine - offset + 1;
                                bestLineNotFound = false;
                            }
                        }
                        if (hash == TargetLineHash_Next && TargetLineHash_Next != 0)
                        {
                            if (bestLineNotFound && currentLine - offset - 1 >= topBorder)
                            {
                                bestLine = currentLine - offset - 1;
                                bestLineNotFound = false;
                            }
                        }
                    }

                    // After the last distance the selection goes to the fallback line, or back to
                    // the starting line if no neighbour matched.
                    if (offset == 10)
                        plugin.MoveSelectionToLineInIDEDocument(Doc, bestLine);
                }
            }
            else
            {
                // When the previous and next hashes are equal, the hashes of lines -10 to +10 are
                // recorded, with index 10 holding the starting line.
                uint[] hashes = new uint[22];
                for (int offset = 0; offset <= 10; offset++)
                {
                    if (currentLine + offset <= bottomBorder)
                    {
                        plugin.MoveSelectionToLineInIDEDocument(Doc, currentLine + offset);
                        uint hash = ErrorInfo.GetHashCodeEVBENOR(plugin.GetCurrentLineText(Doc));
                        hashes[10 + offset] = hash;
                        if (hash == TargetLineHash_Cur)
                        {
                            plugin.MoveSelectionToLineInIDEDocument(Doc, currentLine + offset);
                            found = true;
                            break;
                        }
                    }

                    if (currentLine - offset >= topBorder)
                    {
                        plugin.MoveSelectionToLineInIDEDocument(Doc, currentLine - offset);
                        uint hash = ErrorInfo.GetHashCodeEVBENOR(plugin.GetCurrentLineText(Doc));
                        hashes[10 - offset] = hash;
                        if (hash == TargetLineHash_Cur)
                        {
                            plugin.MoveSelectionToLineInIDEDocument(Doc, currentLine - offset);
                            found = true;
                            break;
                        }
                    }

                    if (offset == 10)
                    {
                        // A zero previous hash gives no neighbour to match, so the selection
                        // returns to the starting line.
                        if (TargetLineHash_Prev == 0)
                        {
                            plugin.MoveSelectionToLineInIDEDocument(Doc, currentLine);
                            break;
                        }

                        for (int shift = 1; shift <= 9; shift++)
                        {
                            // Looks for a line whose line above has the previous hash and whose
                            // line below has the next hash. For example, with shift 3, hashes[12]
                            // and hashes[14] matching select the starting line plus 3.
                            if (hashes[11 + shift] == TargetLineHash_Next && hashes[9 + shift] == TargetLineHash_Prev)
                            {
                                plugin.MoveSelectionToLineInIDEDocument(Doc, bestLine + shift);
                                bestLineNotFound = false;
                                break;
                            }
                            if (hashes[11 - shift] == TargetLineHash_Next && hashes[9 - shift] == TargetLineHash_Prev)
                            {
                                plugin.MoveSelectionToLineInIDEDocument(Doc, bestLine - shift);
                                bestLineNotFound = false;
                                break;
                            }
                        }

                        // Without such a pair, the selection returns to the starting line; the
                        // method still returns false.
                        if (bestLineNotFound)
                            plugin.MoveSelectionToLineInIDEDocument(Doc, bestLine);
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Writes the state of the control to a file for GUI tests
        /// </summary>
        public void DumpTestData()
        {
            try
            {
                // Runs only in GUI test mode; otherwise nothing is written.
                if (!Utility.GUITestMode)
                    return;

                string dataFolder = EnvironmentUtils.GetCurrentUserEVBENORDataFolder();
                string dumpPath = dataFolder + Path.DirectorySeparatorChar + "GUITestData.txt";
                if (!Directory.Exists(dataFolder))
                    Directory.CreateDirectory(dataFolder);

                // The 17 fields are joined with "||" and written as UTF-16, replacing the previous
                // dump.
                string[] testData = new string[17];
                testData[0] = (EVBENORErrorList.Rows.Count - 1).ToString();
                testData[1] = ToolStrip_Errors.Text;
                // Strips the label and its following space so only the number remains, matching
                // the format used in UpdateToolstripButtons.
                testData[2] = toolstrip_L1Warnings.Text.Substring(Resources.ButtonTextL1.Length + 1);
                testData[3] = toolstrip_L2Warnings.Text.Substring(Resources.ButtonTextL2.Length + 1);
                testData[4] = toolstrip_L3Warnings.Text.Substring(Resources.ButtonTextL3.Length + 1);
                // FA: is three characters, so the rest is the false-alarm count.
                testData[5] = toolStripLabelFalseAlarms.Text.Substring(3);
                testData[6] = ToolStrip_Errors.Checked.ToString();
                testData[7] = toolstrip_L1Warnings.Checked.ToString();
                testData[8] = toolstrip_L2Warnings.Checked.ToString();
                testData[9] = toolstrip_L3Warnings.Checked.ToString();
                testData[10] = toolStripLabelFalseAlarms.Visible.ToString();
                testData[11] = toolStripButton_64.Checked.ToString();
                testData[12] = toolStripButton_Gen.Checked.ToString();
                testData[13] = toolStripButton_OP.Checked.ToString();

                // A single space stands in when nothing is selected or the selected row has no
                // short file name; slots 15 and 16 are always a single space.
                string selectedShortFile = " ";
                if (EVBENORErrorList.SelectedDataRows.Length > 0)
                {
                    DataRowView selectedRow = EVBENORErrorList.SelectedDataRows[0] as DataRowView;
                    if (selectedRow != null)
                    {
                        string shortFile = selectedRow.Row[6] as string;
                        if (!string.IsNullOrEmpty(shortFile))
                            selectedShortFile = shortFile;
                    }
                }

                testData[14] = selectedShortFile;
                testData[15] = " ";
                testData[16] = " ";

                File.WriteAllText(dumpPath, string.Join("||", testData), Encoding.Unicode);
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        private bool NavigateToRowByID(int ID)
        {
            // Looks the ID up in the current view only, so a message hidden by filters is reported
            // as not found.
            DataRowView row = _plogController.FindInView(ID);
            if (row != null)
            {
                int index = EVBENORErrorList.Rows.DataSourceRowToIndex(row);
                EVBENORErrorList.Selection.ResetSelection(true);
                // Grid indexes are data indexes plus one because of the header row, e.g. data row
                // 0 is grid row 1.
                EVBENORErrorList.Selection.SelectRow(index + 1, true);
                EVBENORErrorList.Selection.FocusRow(index + 1);
                return true;
            }
            return false;
        }

        private List<int> ParseExtendedLineNumbers(string LineNumberExtension)
        {
            List<int> numbers = new List<int>();
            // Splits on commas and skips parts that are not integers; for example, "12,abc,40"
            // gives [12, 40].
            string[] parts = LineNumberExtension.Split(new string[] { "," }, StringSplitOptions.None);
            foreach (string part in parts)
            {
                int number = 0;
                if (int.TryParse(part, out number))
                    numbers.Add(number);
            }
            return numbers;
        }

        /// <summary>
        /// Selects the row in this control that matches the given text and returns true.
        /// </summary>
        public bool FindTextInGridAndNavigateTo(bool matchCase, bool searchUp, bool wholeWords, string columnName, string textToFind)
        {
            using (new WaitCursor())
            {
                ProcessingEngine.PluginInstance.BringEVBENORToolWindowToFront();
                
                string filterString = string.Empty;
                string escapedText = EscapeLikeExpression(textToFind);

                //wholeWords
                if (!wholeWords)
                {
                    // Without whole words the text may appear anywhere in the column's value.
                    filterString = columnName + " LIKE '*" + escapedText + "*'";
                }
                else
                {
                    // Whole words means the text is bounded by spaces or by the value's start or
                    // end, or is the whole value. Other punctuation does not count as a word
                    // boundary.
                    filterString = columnName + " LIKE '* " + escapedText + " *' OR " +
                        columnName + " LIKE '" + escapedText + " *' OR " +
                        columnName + " LIKE '* " + escapedText + "' OR " +
                        columnName + " LIKE '" + escapedText + "'";
                }

                // This local shadows the field and reads the grid of the static Instance.
                SourceGrid.DataGrid EVBENORErrorList = DynamicErrorListControl.Instance.EVBENORErrorList;

                object[] DataRows = EVBENORErrorList.SelectedDataRows;
                List<int> SelectedRowsIndexList = new List<int>();
                // Grid indexes of the current selection are recorded so the selection can be
                // reapplied after the search query.
                foreach (DataRowView row in DataRows)
                {
                    SelectedRowsIndexList.Add(EVBENORErrorList.Rows.DataSourceRowToIndex(row) + 1);
                }

                DataRowView selectedRow = null;
                if (DataRows != null && DataRows.Length > 0)
                {
                    // The last selected row is the starting point; with no selection, the first
                    // data row is used.
                    selectedRow = DataRows[DataRows.Length - 1] as DataRowView;
                }

                if (selectedRow == null)
                {
                    selectedRow = (DataRowView)EVBENORErrorList.Rows.IndexToDataSourceRow(1);
                }

                int selectedRowIdx = EVBENORErrorList.Rows.DataSourceRowToIndex(selectedRow);
                // Matching rows come from the controller in view order, filtered with the same
                // escaped LIKE pattern.
                List<DataRowView> matchingRows = _plogController.GetFilteredAndSortedRows(matchCase, filterString);

                // Restores the earlier selection before the result is examined.
                foreach (var i in SelectedRowsIndexList)
                {
                    EVBENORErrorList.Selection.SelectRow(i, true);
                }

                //no matching rows
                if (matchingRows == null || matchingRows.Count == 0)
                {
                    return false;
                }
                else
                {
                    // Searching down takes the first match whose data index is greater than the
                    // starting row's; there is no wrap to the top.
                    if (!searchUp)
                    {
                        foreach (var item in matchingRows)
                        {
                            int idx = EVBENORErrorList.Rows.DataSourceRowToIndex(item);
                            if (selectedRowIdx < idx)
                            {
                                EVBENORErrorList.Selection.ResetSelection(true);
                                EVBENORErrorList.Selection.FocusRow(idx + 1);
                                EVBENORErrorList.Selection.SelectRow(idx + 1, true);
                                return true;
                            }
                        }
                    }
                    else //search up
                    {
                        // Searching up reverses the list and takes the first match above the
                        // starting row.
                        matchingRows.Reverse();
                        foreach (var row in matchingRows)
                        {
                            int idx = EVBENORErrorList.Rows.DataSourceRowToIndex(row);
                            if (selectedRowIdx > idx)
                            {
                                EVBENORErrorList.Selection.ResetSelection(true);
                                EVBENORErrorList.Selection.FocusRow(idx + 1);
                                EVBENORErrorList.Selection.SelectRow(idx + 1, true);
                                return true;
                            }
                        }
                    }

                    //no row was found, go to first index
                    EVBENORErrorList.Selection.FocusRow(selectedRowIdx + 1);
                }
                return false;
            }
        }

        private string GetCurrentLineForCSVFormat(string line)
        {
            // Quotes are always doubled, but the value is wrapped only if it contains the
            // culture's list separator. For example, with a comma separator, a,b "c" becomes "a,b
            // ""c""".
            int separatorPos = line.IndexOf(CultureInfo.CurrentCulture.TextInfo.ListSeparator);
            line = line.Replace("\"", "\"\"");
            if (separatorPos >= 0)
            {
                return '"' + line + '"';
            }
            else
                return line;

        }

        /// <summary>
        /// Writes current analysis results into a plog file
        /// </summary>
        /// <param name="param">Target file path; a save dialog is shown when it is empty</param>
        public void SaveXMLLog(string param)
        {
            bool result = true;
            string path = string.Empty;
            // Defaults to 1, the full-log filter index, when no dialog supplies one.
            int status = 1;

            try
            {
                string baseFileName = Path.GetFileNameWithoutExtension(ProcessingEngine.PluginInstance.GetProjectGroupFilename());
                // A fallback base name is used when no project group is open.
                if (string.IsNullOrEmpty(baseFileName))
                    baseFileName = "EVBENOR-Studio-log";

                if (!string.IsNullOrEmpty(param))
                {
                    path = param;
                    path = Utility.TrimFileName(path);
                }
                // An empty or whitespace-only path opens a save dialog, and cancelling it leaves
                // LogModified and the current log file unchanged.
                if (string.IsNullOrEmpty(path))
                {
                    SaveFileDialog sfdl = new SaveFileDialog();
                    sfdl.AddExtension = true;
                    sfdl.DefaultExt = "plog";
                    sfdl.Filter = Utility.Filter;
                    sfdl.FileName = baseFileName;

                    if (SettingsManager.Instance.Settings.UseSolutionFolderAsInitial)
                    {
                        if (string.IsNullOrEmpty(CurrentLogDirectory))
                        {
                            sfdl.InitialDirectory = ProcessingEngine.PluginInstance.GetProjectGroupDirectory();
                        }
                        else
                        {
                            sfdl.InitialDirectory = CurrentLogDirectory;
                        }
                    }
                    sfdl.OverwritePrompt = true;

                    if (sfdl.ShowDialog() == DialogResult.OK)
                    {
                        path = sfdl.FileName;
                        // The dialog's 1-based filter index selects between a full and a filtered
                        // log, matching SelectedFilterIndex.
                        status = sfdl.FilterIndex;
                    }
                    else //if cancel is pressed
                    {
                        result = false;
                        return;
                    }
                }//string is not empty
                else
                {
                    FileInfo fileInfo = new FileInfo(path);

                    // A path given by the caller gets its directory created if missing.
                    if (!Directory.Exists(fileInfo.DirectoryName))
                        Directory.CreateDirectory(fileInfo.DirectoryName);
                }

                // A log is written when running from the command line, when the extension is .plog
                // (case-insensitive), or when the dialog's filter index is one of the two log
                // formats.
                if (ProcessingEngine.Instance.RunFromCommandLine || Path.GetExtension(path).Equals(".plog", StringComparison.InvariantCultureIgnoreCase) || status == ((int)SelectedFilterIndex.FULL_PLOG) || status == ((int)SelectedFilterIndex.FILTER_PLOG))
                {
                    CurrentLogDirectory = Path.GetDirectoryName(path);

                    string IDEVersion = ProcessingEngine.PluginInstance.GetIDEVersion();
                    string projectGroupFilename = ProcessingEngine.PluginInstance.GetProjectGroupFilename();

                    WriteMode writeMode = WriteMode.Full;
                    // The filtered format is chosen only through the dialog's second filter; other
                    // paths write the full log.
                    if (status == ((int)SelectedFilterIndex.FILTER_PLOG))
                    {
                        writeMode = WriteMode.Filtered;
                    }

                    try
                    {
                        _plogController.WritePlog(path, writeMode, projectGroupFilename, IDEVersion);

                        //additional check in cmd mode for writing retired messages also
                        if (ProcessingEngine.Instance.RunFromCommandLine && _plogController.RetiredMessagesCount > 0)
                        {
                            // Writing retired messages reshapes the tables, so the grid is unbound
                            // first and rebound by RefreshErrorList.
                            DataBindingsDisconnect();
                            // For example, C:\out\run.plog gives
                            // C:\out\run_WithSuppressedMessages.plog, and a relative run.plog
                            // gives run_WithSuppressedMessages.plog.
                            string additionalPath = (Path.IsPathRooted(path) ?
                                                        Path.GetDirectoryName(path) + Path.DirectorySeparatorChar :
                                                        string.Empty) +
                                                     Path.GetFileNameWithoutExtension(path) +
                                                     "_WithSuppressedMessages" +
                                                     Path.GetExtension(path);

                            _plogController.WritePlog(additionalPath,
                                                      WriteMode.FullWithRetired,
                                                      projectGroupFilename,
                                                      IDEVersion);
                            RefreshErrorList();
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed write shows the path and the error text, and leaves LogModified
                        // set.
                        Utility.ErrorMessage(string.Format(Resources.UnableToWriteXML, path, ex.Message),
                            EnvironmentUtils.GetAppName());
                        result = false;
                    }
                }//end input IF                         
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
                result = false;
            }
            finally
            {
                if (result == true)
                {
                    // On success the log counts as saved and the label switches to the written
                    // file.
                    this.LogModified = false;
                    CurrentLogFile = path;
                }
            }
        }

        #region events

        public event LogLoadEventHandler ObmeRixLogLoadedSuccessfully;

        private void OnLoadLog(object sender, LogLoadEventArgs e)
        {
            // The delegate is copied to a local so a concurrent unsubscribe between the null test
            // and the call cannot leave it null.
            LogLoadEventHandler handler = ObmeRixLogLoadedSuccessfully;
            if (handler != null)
                handler.Invoke(sender, e);
        }

        #endregion


        /// <summary>
        /// Loads analysis results from a plog file and shows them.
        /// </summary>
        /// <param name="param">Is used as array of objects to pass two parameters to thread function</param>
        public void LoadXMLLog(object param)
        {
            bool result = true;
            bool savedModificationState = false;

            // The parameter is an object array because the method can run as a thread start;
            // element 0 must be the file path, otherwise the method returns at once.
            object[] paramArray = param as object[];

            if (paramArray == null || paramArray.Length < 1)
                return;

            string filePath = paramArray[0] as string;
            if (filePath == null)
                return;

            try
            {
                // ProcessingStarted stays in effect for the whole load, and the main toolbar is
                // disabled until the finally block.
                using (new ProcessingStarted())
                {
                    ToolStripEnable(false);

                    // Old messages and metadata are cleared and the grid is unbound before the new
                    // file is read into the tables.
                    ClearErrorList();
                    _plogController.ClearMetadataTable();

                    DataBindingsDisconnect();

                    string header = string.Empty;
                    string project = string.Empty;

                    // On a failed read, header carries the error text shown to the user, and the
                    // tables are cleared again. Processing still continues to rebinding.
                    if (!_plogController.ReadPlog(filePath, out header, out project))
                    {
                        ClearErrorList();
                        this.Invoke(new Action(() => { _plogController.ClearMetadataTable(); }));
                        DataBindingReConnect();
                        Utility.ErrorMessage(header, EnvironmentUtils.GetAppName());
                        result = false;
                    }

                    // With solution metadata present and no project group open, the user may open
                    // the logged solution. If another group is open, a mismatch only produces a
                    // notice.
                    if (_plogController.IsMetadataPresent)
                    {
                        string errorMessage = string.Empty;
                        string idString = string.Empty;

                        errorMessage = Resources.IncorrectSolution;
                        idString = "solution";

                        string currentProjectGroupName = ProcessingEngine.PluginInstance.GetProjectGroupFilename();
                        if (!ProcessingEngine.PluginInstance.IsProjectGroupOpen())
                        {
                            if (ProcessingEngine.Instance.CheckRelativePathCorrectness(
                                ref project,
                                string.Format(Resources.RelativeMarkerPresent, idString, SettingsManager.Instance.Settings.TransformPathToAbsolute(project))))
                            {
                                ProcessingEngine.PluginInstance.OpenProjectInIDE(project);
                            }
                        }
                        else if (!currentProjectGroupName.Equals(SettingsManager.Instance.Settings.TransformPathToAbsolute(project), StringComparison.InvariantCultureIgnoreCase))
                        {
                            Utility.InformationMessage(errorMessage);
                        }
                    }
                    
                    CurrentLogDirectory = Path.GetDirectoryName(filePath);

                    this.DataBindingReConnect();

                    // UI filters are applied on the UI thread because they touch the grid's
                    // selection and the toolbar.
                    Action uiFiltersApply = this.ApplyUIFilters;
                    if (InvokeRequired)
                    {
                        Invoke(uiFiltersApply);
                    }
                    else
                    {
                        uiFiltersApply();
                    }

                    this.DumpTestData();
                }
            }
            catch (Exception ex)
            {
                Utility.ErrorMessage(ex.Message, EnvironmentUtils.GetAppName());
                result = false;
                DataBindingReConnect();
            }
            finally
            {
                // The toolbar is re-enabled whatever the outcome, which also restores the
                // analyzer-group buttons from settings.
                ToolStripEnable(true);
                
                if (result == true)
                {
                    // Always false here, so a freshly loaded log starts unmodified.
                    this.LogModified = savedModificationState;
                    ProcessingEngine.Instance.CurrentLogIsIncremental = false;
                    // When modified logs are always to be saved elsewhere, no current file is
                    // remembered, so the next save asks for a path.
                    CurrentLogFile = SettingsManager.Instance.Settings.SaveModifiedLog == SaveModifiedLogStates.Yes ?
                                     string.Empty :
                                     filePath;

                    // Subscribers are told only about successful loads.
                    OnLoadLog(this, new LogLoadEventArgs(filePath));
                }
            }
        }

        /// <summary>
        /// Adding EVBENOR-Studio messages to EVBENORErrorList.
        /// </summary>
        /// <param name="items">
        /// Array of EVBENOR-Studio messages.
        /// </param>
        public void AppendMessagesToErrorList(IEnumerable<ErrorInfo> items)
        {
            try
            {
                // Count() enumerates the sequence once just to test for emptiness.
                if (items.Count() == 0)
                    return;

                object[] selectedRowsBeforeUpdate = null;

                ErrorInfo errorInfo;

                // The controller reports whether any rows were added, and passes back a message
                // whose file path it could not use.
                bool messagesAdded = this._plogController.AppendMessages(items, out errorInfo);

                if (errorInfo != null)
                {
                    Utility.LogMessageFromExtensionInBackground(string.Empty, string.Format(Resources.IncorrectFilePathInMessage, errorInfo.FileName), string.Empty);
                }

                if (!messagesAdded)
                    return;

                // The selection is captured on the UI thread before new rows shift the grid.
                Action updateLastSelectedRows = (() => { selectedRowsBeforeUpdate = EVBENORErrorList.SelectedDataRows; });
                if (InvokeRequired)
                {
                    Invoke(updateLastSelectedRows);    
                }
                else
                {
                    updateLastSelectedRows();
                }

                this.DataBindingUpdate();
                this.UpdateToolstripButtons();

                this.EVBENORErrorList.AutoSizeVisibleRows();

                Action setupSelection = delegate ()
                    {
                        // If the row that was last after the previous append is still selected, or
                        // nothing has been appended since a clear, the selection follows to the
                        // new last row. For example, row 10 selected and 5 new rows means row 15
                        // is selected.
                        if (EVBENORErrorList.Selection.IsSelectedRow(LastSelRow) || LastSelRow == 0)
                        {
                            EVBENORErrorList.Selection.ResetSelection(true);
                            EVBENORErrorList.Selection.SelectRow(EVBENORErrorList.Rows.Count - 1, true);
                        }
                        else if (selectedRowsBeforeUpdate.Length > 0)
                        {
                            // Otherwise the earlier selection is kept by mapping each captured
                            // data row to its new grid index.
                            EVBENORErrorList.Selection.ResetSelection(true);
                            foreach (DataRowView selected in selectedRowsBeforeUpdate)
                            {
                                EVBENORErrorList.Selection.SelectRow(EVBENORErrorList.Rows.DataSourceRowToIndex(selected) + 1, true);
                            }
                        }

                        this.LastSelRow = EVBENORErrorList.Rows.Count - 1;
                    };

                if (InvokeRequired)
                {
                    Invoke(setupSelection);
                }
                else
                {
                    setupSelection();
                }

            }
            catch (Exception ex)
            { Utility.ProcessInternalError(ex); }
        }

        /// <summary>
        /// Applies filter if passed boolean argument is true, removes filter otherwise
        /// </summary>
        /// <param name="param">True if retired rows MUST BE shown, false if retire rows MUST BE hided</param>
        public void EnableRetiredMessagesInErrorList(object param)
        {
            using (new WaitCursor())
            {
                // The grid is unbound before retired rows are moved between tables; this method
                // does not rebind it.
                DataBindingsDisconnect();
                bool retiredRowsEnabled = (bool)param;
                _plogController.MoveAllRetiredRows(!retiredRowsEnabled);
                DumpTestData();
            }
        }

        /// <summary>
        /// Add messages to suppression base
        /// </summary>
        /// <param name="dialog">Progress dialog</param>
        /// <param name="param">Rows ordered by project names</param>
        public bool AddAllMessagesToBase(ProgressDialog dialog, object param)
        {
            try
            {
                DataBindingsDisconnect();
                IList<KeyValuePair<string, DataRow>> orderedRows = param as IList<KeyValuePair<string, DataRow>>;
                // The current log file is forgotten, because suppressing messages changes which
                // rows the tables hold.
                CurrentLogFile = string.Empty;
                
                foreach (var keyValue in orderedRows)
                {
                    // Cancelling stops between rows; rows already added stay in the suppression
                    // base.
                    if (dialog.CancelRequested)
                        return false;

                    AddMessageToBase(keyValue.Value, keyValue.Key);
                    dialog.PerformProgress(1);
                }
                
                return true;
            }
            catch (MessageBaseException ex)
            {
                Utility.ErrorMessage(ex.Message, EnvironmentUtils.GetAppName());
                return false;
            }
            catch (MismatchVersionException ex)
            {
                Utility.LogMessageFromExtensionInBackground(string.Empty, ex.Message, ex.ProjectName);
                return false;
            }
        }

        /// <summary>
        /// Add passed datarow fields to the PMB determined by sorted project name
        /// </summary>
        /// <param name="row"></param>
        /// <param name="sortedProjectName"></param>
        private void AddMessageToBase(DataRow row, string sortedProjectName)
        {
            ErrorInfo ei = DataTableUtils.ConvertDataRowtoErrorInfo(row);
            bool transformed = false;
            // The stored path may be relative; the suppression base needs it absolute, otherwise
            // MessageBaseException is thrown for the caller to show.
            ei.FileName = SettingsManager.Instance.Settings.TransformPathToAbsolute(ei.FileName, out transformed);
            if (!transformed)
            {
                throw new MessageBaseException(string.Format(Resources.UnableToRestoreFullPath, ei.FileName));
            }

            EVBENORMessageBase retiredMessageBase = ProcessingEngine.Instance.RetiredMessageBase;

            string fileName = ProcessingEngine.PluginInstance.GetSuppressFilePath(sortedProjectName);
            // Projects without a suppression file path are skipped silently.
            if (string.IsNullOrEmpty(fileName))
                return;

            if (retiredMessageBase.AddMessage(fileName, ei))
            {
                // Item 16, the retired flag, is set only when the base actually accepted the
                // message.
                _plogController.ModifyUnderlyingRow(row, 16, true);
            }
        }

        /// <summary>
        /// Set "Retired" datarow field to "false" in data tables 
        /// </summary>
        /// <param name="dialog"></param>
        /// <param name="param"></param>
        public bool SwapAllRetiredRows(ProgressDialog dialog, object param)
        {
            // Every retired row is moved to the suppressed table, one progress step each;
            // cancelling leaves the rows moved so far.
            var rowsToSwap = _plogController.SelectRows("(Retired = 'true')");
            
            foreach (var row in rowsToSwap)
            {
                if (dialog.CancelRequested)
                    return false;

                _plogController.MoveRetiredRowToSuppressedTable(row);

                dialog.PerformProgress(1);
            }

            GC.Collect();

            return true;
        }

        /// <summary>
        /// Writes sorted current analysis results to suppression base. 
        /// </summary>
        public void SuppressAllMessages()
        {
            var rowsToAdd = _plogController.GetSortedNonRetiredRows();

            ProgressDialog dialog = new ProgressDialog(rowsToAdd.Count, Resources.RetireProgress, "messages", true, false);
            // Runs AddAllMessagesToBase with a progress dialog over the non-retired rows, ordered
            // by project.
            dialog.PerformProgressAction(AddAllMessagesToBase, rowsToAdd, null);

            // The grid is rebound and all suppression files are saved even when the dialog was
            // cancelled.
            this.DataBindingReConnect();
            ProcessingEngine.Instance.RetiredMessageBase.SaveAllProjects();
        }

        /// <summary>
        /// Removes analyzer warnings in selected projects from suppression base. 
        /// </summary>
        /// <param name="dialog">Progress dialog</param>
        /// <param name="param">Selected projects</param>
        public bool RemoveMessagesForSelectedProjects(ProgressDialog dialog, object param)
        {
            try
            {
                DataBindingsDisconnect();
                var selectedProjects = param as IEnumerable<ProjectPathListItem>;
                
                foreach (var project in selectedProjects)
                {
                    if (dialog.CancelRequested)
                        return false;

                    EVBENORMessageBase SupprMB = ProcessingEngine.Instance.RetiredMessageBase;
                    string SupprMBPath = project.PMBFilePath;

                    // The project's retired messages are removed from the tables only if its
                    // suppression file was removed.
                    if (SupprMB.RemoveProject(SupprMBPath))
                    {
                        _plogController.RemoveRetiredMessagesForProject(project.Name);
                    }

                    dialog.PerformProgress(1);
                }
                
                return true;
            }
            catch (MismatchVersionException ex)
            {
                Utility.LogMessageFromExtensionInBackground(string.Empty, ex.Message, ex.ProjectName);
                return false;
            }
            catch (MessageBaseException ex)
            {
                Utility.ErrorMessage(ex.Message, EnvironmentUtils.GetAppName());
                return false;
            }
        }

        /// <summary>
        /// Clear form data
        /// </summary>
        public void ClearErrorList()
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new Action(ClearErrorList));
                }
                else
                {
                    // Clearing the tables brings every counter to zero in the following update.
                    _plogController.ClearDataTables();
                    UpdateToolstripButtons();

                    // Resetting LastSelRow makes the next append select its last row.
                    LastSelRow = 0;
                    CurrentLogFile = string.Empty;
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        public void UpdateColorTheme()
        {
            try
            {
                EVBENORErrorList.BackColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.GridBackground).Value;
                EVBENORErrorList.ForeColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.GridText).Value;
                foreach (DataGridColumn column in EVBENORErrorList.Columns)
                {
                    // The default theme keeps the standard column header; any other theme uses a
                    // solid-background header so its colours show.
                    if (ColorThemeManager.Manager.LoadedTheme == ColorThemeManager.DefaultThemeGUID)
                        column.HeaderCell.View = new SourceGrid.Cells.Views.ColumnHeader();
                    else
                        column.HeaderCell.View = new SourceGrid.Cells.Views.ColumnHeaderSolidBack();
                    column.HeaderCell.View.BackColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.GridHeaderBackground).Value;
                    column.HeaderCell.View.ForeColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.GridHeaderText).Value;

                    column.DataCell.View.BackColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.GridBackground).Value;
                    column.DataCell.View.ForeColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.GridText).Value;

                    // The false-alarm column's text is drawn in the background colour, so only its
                    // image is visible.
                    if (column.Index == 8)
                        column.DataCell.View.ForeColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.GridBackground).Value;
                    // The code column uses the theme's link colour.
                    if (column.Index == 3)
                        column.DataCell.View.ForeColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.GridLink).Value;

                    // Conditional views such as the strike-out view get the same colours, because
                    // they replace the normal view when their condition holds.
                    foreach (ICondition cond in column.Conditions)
                    {
                        if (cond is ConditionView)
                        {
                            ((ConditionView)cond).View.BackColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.GridBackground).Value;
                            ((ConditionView)cond).View.ForeColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.GridText).Value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
            finally
            {
                // The toolbar and the control are repainted even when applying colours failed.
                EVBENORToolStrip.Refresh();
                Refresh();
            }
        }

        /// <summary>
        /// Unchecks analyzer group buttons that are disabled in settings
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripGroupButtonCheckedChanged(object sender, EventArgs e)
        {
            ToolStripButton btn = sender as ToolStripButton;
            if (btn == null)
                return;

            bool isDisabled = false;

            // A button whose analysis is disabled in settings is forced back to unchecked whenever
            // its check state changes.
            if (btn == toolStripButton_Gen && SettingsManager.Instance.Settings.DisableGAAnalysis ||
                btn == toolStripButton_CS && SettingsManager.Instance.Settings.DisableCSAnalysis ||
                btn == toolStripButton_64 && SettingsManager.Instance.Settings.Disable64BitAnalysis ||
                btn == toolStripButton_OP && SettingsManager.Instance.Settings.DisableOPAnalysis)
                isDisabled = true;
            
            if (isDisabled)
            {
                btn.Checked = false;
            }
        }

        /// <summary>
        /// Updates tooltip of disabled analyzers buttons
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButtonGroupEnabledChanged(object sender, EventArgs e)
        {
            // Tooltips are left untouched while processing runs and the toolbar is disabled as a
            // whole.
            if (ProcessingStarted.IsRunning)
                return;

            ToolStripButton btn = sender as ToolStripButton;
            if (btn == null)
                return;

            bool isDisabled = false;

            if (btn == toolStripButton_Gen)
            {
                isDisabled = SettingsManager.Instance.Settings.DisableGAAnalysis;
            }
            else if (btn == toolStripButton_CS)
            {
                isDisabled = SettingsManager.Instance.Settings.DisableCSAnalysis;
            }
            else if (btn == toolStripButton_64)
            {
                isDisabled = SettingsManager.Instance.Settings.Disable64BitAnalysis;
            }
            else if (btn == toolStripButton_OP)
            {
                isDisabled = SettingsManager.Instance.Settings.DisableOPAnalysis;
            }
            else
            {
                return;
            }

            // The disabled-in-options note is appended once for a disabled analysis and removed
            // when it is enabled again.
            btn.ToolTipText = !isDisabled ?
                                  btn.ToolTipText.Replace(Resources.DisabledInOptions, string.Empty) :
                              !btn.ToolTipText.Contains(Resources.DisabledInOptions) ?
                                  btn.ToolTipText = btn.ToolTipText + Resources.DisabledInOptions :
                              btn.ToolTipText;
        }

        /// <summary>
        /// Refresh control state basing on provided arguments
        /// </summary>
        /// <param name="sender">object that contains the inforation about the event.</param>
        /// <param name="arguments">data related to the given event.</param>
        private void RefreshValues(object sender, EventArgs arguments)
        {
            // Repaints the control whenever the assigned WindowStatus reports a change.
            this.Invalidate();
        }

        /// <summary>
        /// Saves columns state to settings 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColWidthChanged(object sender, SourceGrid.ColumnInfoEventArgs e)
        {
            try
            {
                // Widths are saved only after the grid has fully painted, so the setup widths
                // applied during construction are not written back.
                if (this.EVBENORErrorList.Columns.Count == this.ExpectedColumnCount && this.EVBENORErrorList.ControlFullyPainted)
                {
                    // Code, file and line widths are always saved. Project and ID widths are saved
                    // only while visible, so their 5-pixel placeholder never replaces a real
                    // width.
                    SettingsManager.Instance.Settings.ColumnStates.ErrorCode = EVBENORErrorList.Columns[3].Width;
                    SettingsManager.Instance.Settings.ColumnStates.ShortFile = EVBENORErrorList.Columns[6].Width;
                    SettingsManager.Instance.Settings.ColumnStates.Line = EVBENORErrorList.Columns[7].Width;

                    if (SettingsManager.Instance.Settings.ColumnStates.Project_IsVisible)
                        SettingsManager.Instance.Settings.ColumnStates.Project = EVBENORErrorList.Columns[5].Width;
                    if (SettingsManager.Instance.Settings.ColumnStates.Order_IsVisible)
                        SettingsManager.Instance.Settings.ColumnStates.Order = EVBENORErrorList.Columns[2].Width;

                    // Settings are written on every width change.
                    SettingsManager.Instance.Save(string.Empty);
                }
            }
            catch (Exception ex)
            { Utility.ProcessInternalError(ex); }
        }

        /// <summary>
        /// Event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LstV_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                ((Control)sender).Visible = true;
                ListBox lstV = sender as ListBox;
                if (lstV == null)
                    return;

                var item = this.EVBENORErrorList.LinkedControls.GetByControl((Control)sender);
                if (item != null)
                    if (!item.Control.IsDisposed)
                    {
                        // Row height follows the item count, e.g. 3 items of 13 pixels give 49
                        // pixels including the border allowance.
                        int newRowHeight = lstV.Items.Count * lstV.ItemHeight + 10/*border*/;
                        EVBENORErrorList.Rows.SetHeight(item.Position.Row, newRowHeight);
                    }
            }
            catch (Exception ex)
            { Utility.ProcessInternalError(ex); }
        }

        /// <summary>
        /// Event handler. Opens link to selected line in new Row (linenumber)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LstV_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                ListBox lstV = sender as ListBox;
                if (lstV == null || lstV.SelectedItem == null)
                    return;

                int lineNum = 0;
                // Items are line numbers added in EVBENORErrorList_MouseClick, so a non-number
                // ends the handler.
                if (!int.TryParse(lstV.SelectedItem.ToString(), out lineNum))
                    return;

                object[] DataRows = EVBENORErrorList.SelectedDataRows;
                DataRowView currentRow = (DataRowView)DataRows[0];
                var messageInfo = currentRow.Row.ItemArray;
                string fileName = (string)messageInfo[9];

                int line = (int)messageInfo[7];
                if (!DecrementTrialClicks())
                    return;

                // Navigates to the chosen line. The hash search, which can move to a nearby line,
                // runs only for the message's own line.
                if (ProcessingEngine.Instance.OpenRelativePathAndPerformNavigation(fileName, lineNum - 1, 1))
                {
                    if (line == lineNum)
                    {
                        uint LineHash__Prev = (uint)messageInfo[10];
                        uint LineHash__Cur = (uint)messageInfo[11];
                        uint LineHash__Next = (uint)messageInfo[12];

                        SearchForLine(LineHash__Cur, LineHash__Prev, LineHash__Next);
                    }
                }
            }
            catch (Exception ex)
            { Utility.ProcessInternalError(ex); }
        }

        /// <summary>
        /// Handles mouse clicks on cells in the list, so that certain columns become hyperlink columns.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EVBENORErrorList_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                // Asks the grid to stretch column 4, the message column, to fill the control.
                EVBENORErrorList.StretchToControl(4);
                bool closedList = false;

                // Any open line-number list is disposed. A click that closed a list does not open
                // a new one.
                var targets = EVBENORErrorList.LinkedControls;
                foreach (var item in targets)
                    if (item != null && item.Control != null)
                        if (!item.Control.IsDisposed)
                        {
                            item.Control.Dispose();
                            closedList = true;
                        }
                if (closedList)
                    EVBENORErrorList.LinkedControls.Clear();

                int? clickedColumnIndex = EVBENORErrorList.Columns.ColumnAtPoint(e.X);
                // Column 7: item 15 of the row holds extra line numbers as a comma-separated list.
                // A hidden list box with those numbers is linked to the clicked cell.
                if (clickedColumnIndex == 7 && !closedList)
                {
                    DataRowView line = (DataRowView)EVBENORErrorList.Rows.IndexToDataSourceRow(EVBENORErrorList.Rows.RowAtPoint(e.Y).Value);
                    int line_ = (int)line.Row.ItemArray[7];

                    string extendableLineNumbers = line[15] as string;
                    if (string.IsNullOrEmpty(extendableLineNumbers)) return;
                    List<int> numbers = ParseExtendedLineNumbers(extendableLineNumbers);
                    if (numbers == null) return;
                    if (numbers.Count == 0) return;
                    int newRowIndex = EVBENORErrorList.Rows.RowAtPoint(e.Y).Value;

                    ListBox dynamicListBox = new ListBox();
                    foreach (int l in numbers)
                        dynamicListBox.Items.Add(l);

                    dynamicListBox.Visible = false;
                    dynamicListBox.SelectionMode = SelectionMode.One;
                    dynamicListBox.SizeChanged += new EventHandler(LstV_SizeChanged);
                    dynamicListBox.MouseDoubleClick += new MouseEventHandler(LstV_MouseDoubleClick);

                    var linkS = new LinkedControlValue(dynamicListBox, new SourceGrid.Position(newRowIndex, 7));
                    EVBENORErrorList.LinkedControls.Add(linkS);
                    // The row starts 1 pixel high; LstV_SizeChanged then shows the list and sets
                    // the row height from its item count.
                    EVBENORErrorList.Rows.SetHeight(newRowIndex, 1);
                }
                else if (clickedColumnIndex == 3)
                {

                    DataRowView errorRow = (DataRowView)EVBENORErrorList.Rows.IndexToDataSourceRow(EVBENORErrorList.Rows.RowAtPoint(e.Y).Value);
                    string marker = (string)errorRow.Row.ItemArray[3];
                    if (string.IsNullOrEmpty(marker)) return;
                    // The renew marker is sent as renewal; any other code becomes part of the
                    // documentation page address. The language depends on the help-language
                    // setting.
                    if (marker.Equals(Resources.RenewMarker, StringComparison.InvariantCultureIgnoreCase))
                        marker = "renewal";

                    string pageTemplate = "http://www.analyzer-docs.example/en/{0}";
                    if (SettingsManager.Instance.Settings.HelpLanguage == IntegratedHelpLanguage.Russian)
                    {
                        pageTemplate = "http://www.analyzer-docs.example/ru/{0}";
                    }

                    string URL = string.Format(pageTemplate, marker);
                    ProcessingEngine.PluginInstance.OpenURLInIDEWindow(URL);
                }
                else if (clickedColumnIndex == 0)
                {
                    DataRowView row = (DataRowView)EVBENORErrorList.Rows.IndexToDataSourceRow(EVBENORErrorList.Rows.RowAtPoint(e.Y).Value);
                    bool fldVal = false;
                    // Column 0 toggles the favourite flag in item 0; an unset value becomes true.
                    if (row[0] == DBNull.Value)
                        fldVal = true;
                    else
                        fldVal = !(bool)row[0];

                    _plogController.ModifyUnderlyingRow(row.Row, 0, fldVal);
                    if (!ProcessingEngine.Instance.CurrentLogIsIncremental)
                        this.LogModified = true;
                }
                EVBENORErrorList.AutoSizeVisibleRows();
            }
            catch (NullReferenceException) { /*No error in case of click on empty row*/ }
            catch (InvalidOperationException) { /*Possible, no warning is needed*/ }
            catch (Exception ex)
            { Utility.ProcessInternalError(ex); }
        }

        /// <summary>
        /// Prettyfy Error List
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DynamicErrorList_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                
                // Runs on paints until the grid has all nine columns but has not yet finished
                // painting; then this setup applies once.
                if (EVBENORErrorList.Columns.Count == this.ExpectedColumnCount && !this.EVBENORErrorList.ControlFullyPainted)
                {
                    // Line, file and code columns can be narrowed to 30 pixels, and hidden columns
                    // to 5.
                    int MinimalColumWidth = 30;
                    EVBENORErrorList.Columns[7].MinimalWidth = MinimalColumWidth;
                    EVBENORErrorList.Columns[6].MinimalWidth = MinimalColumWidth;
                    EVBENORErrorList.Columns[3].MinimalWidth = MinimalColumWidth;

                    EVBENORErrorList.Columns[5].Visible = SettingsManager.Instance.Settings.ColumnStates.Project_IsVisible;
                    EVBENORErrorList.Columns[2].Visible = SettingsManager.Instance.Settings.ColumnStates.Order_IsVisible;

                    // The Show Columns menu checks are synced with the saved visibility.
                    projectsToolStripMenuItem.Checked = SettingsManager.Instance.Settings.ColumnStates.Project_IsVisible;
                    iDToolStripMenuItem.Checked = SettingsManager.Instance.Settings.ColumnStates.Order_IsVisible;

                    if (!EVBENORErrorList.Columns[5].Visible)
                        EVBENORErrorList.Columns[5].MinimalWidth = 5;
                    else
                        EVBENORErrorList.Columns[5].MinimalWidth = MinimalColumWidth;

                    if (!EVBENORErrorList.Columns[2].Visible)
                        EVBENORErrorList.Columns[2].MinimalWidth = 5;
                    else
                        EVBENORErrorList.Columns[2].MinimalWidth = MinimalColumWidth;

                    if (!EVBENORErrorList.Columns[8].Visible)
                        EVBENORErrorList.Columns[8].MinimalWidth = 5;
                    else
                        EVBENORErrorList.Columns[8].MinimalWidth = SettingsManager.Instance.Settings.ColumnStates.FalseAlarm;

                    // Unsubscribes after the setup, so later paints skip both the setup and the
                    // tooltip update below.
                    this.EVBENORErrorList.Paint -= DynamicErrorList_Paint;
                }
                UpdateButtonTips();
            }
            catch (Exception Instance)
            { Utility.ProcessInternalError(Instance); }
        }

        /// <summary>
        /// Filter failure (level 0) messages in error list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToolStrip_Errors_Click(object sender, EventArgs e)
        {

            using (new WaitCursor())
            {
                // Toggles, then refilters and dumps the state for tests; the same pattern holds
                // for the other filter buttons below.
                ToolStrip_Errors.Checked = !ToolStrip_Errors.Checked;

                this.ApplyUIFilters();
                this.DumpTestData();
            }
        }

        /// <summary>
        /// Filter "positive" (level 1) messages in error list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolstrip_Warnings_Click(object sender, EventArgs e)
        {
            using (new WaitCursor())
            {
                // Toggles the High (level 1) button.
                toolstrip_L1Warnings.Checked = !toolstrip_L1Warnings.Checked;

                this.ApplyUIFilters();
                this.DumpTestData();
            }
        }

        /// <summary>
        /// Double click event handler. Opens cell link on cell double click.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EVBENORErrorList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                //retrieve selected row from grid
                var selectedRows = this.EVBENORErrorList.SelectedDataRows;

                if(selectedRows == null || selectedRows.Length == 0)
                    return;

                // The reminder appears before navigation on every double click until the user
                // turns it off.
                ShowOnlineHelpReminder();

                //parse row contents
                DataRowView currentRow = (DataRowView)selectedRows[0];
                
                var messageInfo = currentRow.Row.ItemArray;
                string fileName = (string)messageInfo[9];
                string shortFileName = (string)messageInfo[6];
                // The stored line is 1-based and navigation receives it minus one; ID is item 2
                // and is used in the trial check below.
                int line = (int)messageInfo[7] - 1;
                int ID = (int)messageInfo[2];
                uint LineHash__Cur = (uint)messageInfo[11];
                uint LineHash__Prev = (uint)messageInfo[10];
                uint LineHash__Next = (uint)messageInfo[12];

                if (fileName == null || String.IsNullOrEmpty(fileName.Trim()))
                        return;

                // In trial mode a row whose short file reads TRIAL RESTRICTION and whose file item
                // equals its own ID cannot be navigated to.
                if (SettingsManager.Instance.LicenseInfo.RegistrationState != LicenseInfo.RegistrationStates.Valid
                    && TrialClicksRemaining > 0
                    && shortFileName.Equals("TRIAL RESTRICTION")
                    && fileName.Equals(ID.ToString()))
                {
                    Utility.InformationMessage(Resources.TrialNavigationFail);
                    return;
                }

                if (!DecrementTrialClicks())
                    return;

                // Item 15 may list extra lines. With at least two of them, repeated double clicks
                // cycle through the lines via CyclicNavigationHistory, keyed by the row's hash
                // code.
                string lineExtension = currentRow[15] as string;
                int[] lineHashes = null;

                bool doCyclicNavigation = !string.IsNullOrEmpty(lineExtension)
                                          && CyclicNavigationHistory.TryParseLineExt(lineExtension, out lineHashes)
                                          && lineHashes != null
                                          && lineHashes.Length >= 2;

                int nextLine = doCyclicNavigation ?
                                CyclicNavigationHistory.Single.GetNextLineNumber(currentRow.Row.GetHashCode(), line + 1, lineHashes) - 1 :
                                line;

                //open file for given row and perform serach
                if (ProcessingEngine.Instance.OpenRelativePathAndPerformNavigation(fileName, nextLine, 1)
                    && !doCyclicNavigation)
                {
                    SearchForLine(LineHash__Cur, LineHash__Prev, LineHash__Next);                    
                }
                DumpTestData();
            }
            catch (Exception ex)
            { Utility.ProcessInternalError(ex); }
        }

        private void EVBENORErrorList_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            try
            {
                if (EVBENORErrorList.Rows.Count <= 1)
                    return;

                // Key codes: 35 is End, 36 Home, 65 A, 67 C and 45 Insert. End and Home without
                // Alt select the last or first message row.
                if (e.KeyValue == 35 && !e.Alt)
                {
                    // Focus and select the end row
                    EVBENORErrorList.Selection.FocusRow(EVBENORErrorList.Rows.Count - 1);
                    EVBENORErrorList.Selection.SelectRow(EVBENORErrorList.Rows.Count - 1, true);
                }

                if (e.KeyValue == 36 && !e.Alt)
                {
                    // Focus and select the head row
                    EVBENORErrorList.Selection.FocusRow(1);
                    EVBENORErrorList.Selection.SelectRow(1, true);
                }

                // Ctrl+A selects rows 1 through the last; in row selection mode the single column
                // in the range is enough.
                if (e.Control && e.KeyValue == 65)
                {
                    // Select all rows
                    Position startPosition = new Position(1, 1);
                    Position endPosition = new Position(EVBENORErrorList.Rows.Count - 1, 1);
                    Range targetRange = new Range(startPosition, endPosition);

                    EVBENORErrorList.Selection.SelectRange(targetRange, true);
                }

                // Ctrl+C and Ctrl+Insert copy each selected row as code, message, first project
                // name (when that column is visible), short file and line, one row per line.
                if (e.Control && (e.KeyValue == 67 || e.KeyValue == 45))
                {
                    // Copy selected messages to clipboard
                    StringBuilder messages;
                    var selectedRows = EVBENORErrorList.SelectedDataRows;
                    messages = new StringBuilder(selectedRows.Length);
                    int reasonableStringsCount = 0;
                    foreach (DataRowView drv in selectedRows)
                    {
                        var messageInfo = drv.Row.ItemArray;
                        string msgCode = (string)messageInfo[3];

                        messages.Append(msgCode);
                        messages.Append(" ");
                        // error message
                        messages.Append((string)messageInfo[4]);
                        messages.Append(" ");

                        // project name
                        if (EVBENORErrorList.Columns[5].Visible)
                        {
                            string projects = (string)messageInfo[5];

                            if (!string.IsNullOrEmpty(projects))
                            {
                                // Project names are stored separated by '%', and only the first is
                                // copied.
                                messages.Append(projects.Split('%')[0]);
                                messages.Append(" ");
                            }
                        }

                        //file name and line number
                        messages.Append((string)messageInfo[6]);
                        messages.Append(" ");
                        messages.Append((int)messageInfo[7]);

                        messages.Append(Environment.NewLine);

                        if (!string.IsNullOrWhiteSpace(msgCode))
                            reasonableStringsCount++;

                        // Without a valid license, copying stops after 20 rows with a code when
                        // more than 20 are selected, and truncation notes are added at both ends.
                        if (reasonableStringsCount == 20 && selectedRows.Length > 20 && 
                            SettingsManager.Instance.LicenseInfo.RegistrationState != LicenseInfo.RegistrationStates.Valid)
                        {
                            messages.Insert(0, "<" + Resources.TruncatedClipboard + ">" + Environment.NewLine + Environment.NewLine);
                            messages.AppendLine();
                            messages.AppendLine("<" + Resources.TruncatedClipboard + ">");
                            break;
                        }
                    }

                    string toCb = messages.ToString().Trim();
                    if (string.IsNullOrEmpty(toCb))
                        return;

                    // Copies the text so it stays after exit, retrying up to 10 times 100 ms apart
                    // if the clipboard is busy.
                    Clipboard.SetDataObject(toCb, true, 10, 100);
                    messages.Length = 0;

                    GC.Collect();
                }
            }
            catch (System.Runtime.InteropServices.ExternalException ex)
            {
                // A busy-clipboard failure gets a user message; any other external exception is
                // reported as internal.
                if (ex.Message.ToLower().Contains("clipboard operation"))
                    Utility.ErrorMessage(Resources.ClipboardFail, EnvironmentUtils.GetAppName());
                else
                    Utility.ProcessInternalError(ex);
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Filter "positive" (level II) messages in error list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStrip_L2Warnings_Click(object sender, EventArgs e)
        {

            using (new WaitCursor())
            {
                // Toggles the Medium (level 2) button.
                toolstrip_L2Warnings.Checked = !toolstrip_L2Warnings.Checked;

                this.ApplyUIFilters();
                this.DumpTestData();
            }
        }

        /// <summary>
        /// Filter "positive" (level III) messages in error list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStrip_L3Warnings_Click(object sender, EventArgs e)
        {

            using (new WaitCursor())
            {
                // Toggles the Low (level 3) button.
                toolstrip_L3Warnings.Checked = !toolstrip_L3Warnings.Checked;

                this.ApplyUIFilters();
                this.DumpTestData();
            }

        }

        /// <summary>
        /// Goto next analysis result.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton_NextMsg_Click(object sender, EventArgs e)
        {
            CycleMessage(true);
        }

        /// <summary>
        /// Goto previous analysis result.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton_PrevMsg_Click(object sender, EventArgs e)
        {
            CycleMessage(false);

        }

        /// <summary>
        /// Invoke copy to clipboard from context menu entry for copy to clipboard 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                var selectedRows = EVBENORErrorList.SelectedDataRows;
                if (selectedRows.Length == 0)
                    return;

                // Simulates Ctrl+C so the copy runs through the grid's key handler, with its
                // formatting and trial limit.
                SendKeys.SendWait("^c");
            }
            catch (Exception ex)
            { Utility.ProcessInternalError(ex); }
        }

        /// <summary>
        /// Removes false alarm marks from selected messages
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void removeFalseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UpdateFalseAlarms(true);
            DumpTestData();
        }

        /// <summary>
        /// Remove selected rows from suppression base and reset their retired status
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void removeFromRetiredMessagesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                var selectedRows = EVBENORErrorList.SelectedDataRows;
                if (selectedRows == null || selectedRows.Length == 0)
                    return;

                // More than 1000 selected rows are refused.
                if (selectedRows.Length > 1000)
                {
                    Utility.InformationMessage(Resources.TooManySelected);
                    return;
                }

                EVBENORMessageBase SupprMB = ProcessingEngine.Instance.RetiredMessageBase;

                using (new WaitCursor())
                {
                    foreach (DataRowView drv in selectedRows)
                    {
                        // Each selected row must still belong to the controller's table; otherwise
                        // the loop stops with an out-of-sync error.
                        if (!_plogController.RowIsPresentInTable(drv.Row))
                            throw new ObmeRixException(Resources.DataSourceOutOfSync);
                        
                        // The retired flag (item 16) is cleared before the message is removed from
                        // the suppression files.
                        _plogController.ModifyUnderlyingRow(drv.Row, 16, false);
                        var ei = DataTableUtils.ConvertDataRowtoErrorInfo(drv.Row);
                        ei.FileName = SettingsManager.Instance.Settings.TransformPathToAbsolute(ei.FileName);

                        bool rowRemovedAtLeastInOneProject = false;
                        // A message without project names is removed from the file for an empty
                        // project name; otherwise it is removed from each project's file.
                        if (ei.ProjectNames.Count() == 0)
                        {
                            string SupprMBPath = ProcessingEngine.PluginInstance.GetSuppressFilePath(string.Empty);
                            if (!string.IsNullOrEmpty(SupprMBPath) && SupprMB.RemoveMessage(SupprMBPath, ei))
                            {
                                rowRemovedAtLeastInOneProject = true;
                            }
                        } else
                        {
                            foreach (string projectName in ei.ProjectNames)
                            {
                            
                                string SupprMBPath = ProcessingEngine.PluginInstance.GetSuppressFilePath(projectName);
                                if (SupprMB.RemoveMessage(SupprMBPath, ei))
                                {
                                    rowRemovedAtLeastInOneProject = true;
                                }
                            }
                        }
                        if (rowRemovedAtLeastInOneProject)
                        {
                            // The suppressed-table copy is dropped only if at least one
                            // suppression file held the message.
                            _plogController.RemoveFromSuppressedTable(ei);
                        }
                    }
                }
                // Suppression files are saved once after the loop, then global filters are
                // reapplied, so un-suppressed rows reappear.
                SupprMB.SaveAllProjects();

                ApplyGlogalFilters();
                DumpTestData();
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

        /// <summary>
        /// Will mark selected rows "retired"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void addSelectedMessagesToSuppressionBaseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Asks for confirmation before the selection is read.
                if (Utility.QuestionMessage(Resources.SuppressMessagesConfirmation) == DialogResult.No)
                    return;

                using (new WaitCursor())
                {

                    var selectedRows = EVBENORErrorList.SelectedDataRows;
                    if (selectedRows == null || selectedRows.Length == 0)
                        return;

                    if (selectedRows.Length > 1000)
                    {
                        Utility.InformationMessage(Resources.TooManySelected);
                        return;
                    }

                    foreach (DataRowView drv in selectedRows)
                    {
                        if (!_plogController.RowIsPresentInTable(drv.Row))
                            throw new ObmeRixException(Resources.DataSourceOutOfSync);
                        var ei = DataTableUtils.ConvertDataRowtoErrorInfo(drv.Row);
                        // Rows already retired are skipped. Each other row is added once per
                        // project name, so a row without project names is not added.
                        if (!ei.IsRetired)
                            foreach (var project in ei.ProjectNames)
                            {
                                AddMessageToBase(drv.Row, project);
                            }
                    }

                    // When retired rows are kept apart, each selected row is moved to the
                    // suppressed table.
                    if (_plogController.RetiredMessagesAreSeparated)
                    {
                        foreach (DataRowView drv in selectedRows)
                        {
                            _plogController.MoveRetiredRowToSuppressedTable(drv.Row);
                        }
                    }
                }
                // All suppression files are saved, then global filters are reapplied to hide the
                // suppressed rows.
                ProcessingEngine.Instance.RetiredMessageBase.SaveAllProjects();
                ApplyGlogalFilters();
                DumpTestData();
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

        /// <summary>
        /// Marks selected messages as false alarms
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void markSelectedErrorsAsFalseAlarmsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UpdateFalseAlarms(false);
            DumpTestData();
        }

        /// <summary>
        /// Filter "64-bit-portability"-marked messages in error list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton_64_Click(object sender, EventArgs e)
        {
            using (new WaitCursor())
            {
                // Toggles the 64-bit analyzer button, which feeds ComposeAnalyzersFilter.
                toolStripButton_64.Checked = !toolStripButton_64.Checked;

                this.ApplyUIFilters();
                this.DumpTestData();
            }
        }

        /// <summary>
        /// Filter "customer specific"-marked messages in error list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton_CS_Click(object sender, EventArgs e)
        {
            using (new WaitCursor())
            {
                toolStripButton_CS.Checked = !toolStripButton_CS.Checked;

                this.ApplyUIFilters();
                this.DumpTestData();
            }
        }

        /// <summary>
        /// Filter "general-analysis"-marked messages in error list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton_Gen_Click(object sender, EventArgs e)
        {
            using (new WaitCursor())
            {
                toolStripButton_Gen.Checked = !toolStripButton_Gen.Checked;

                this.ApplyUIFilters();
                this.DumpTestData();
            }
        }

        /// <summary>
        /// Filter "optimization-marked messages in error list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton_OP_Click(object sender, EventArgs e)
        {
            using (new WaitCursor())
            {
                toolStripButton_OP.Checked = !toolStripButton_OP.Checked;

                this.ApplyUIFilters();
                this.DumpTestData();
            }
        }

        /// <summary>
        /// Set column visibility menu item click handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetColumnVisibilityHandler(object sender, EventArgs e)
        {
            try
            {

                ToolStripMenuItem mi = sender as ToolStripMenuItem;

                // The menu check is flipped before the column is chosen, so the new state drives
                // both the setting and the column.
                mi.Checked = !mi.Checked;

                int colNum = -1;
                int width = -1;

                if (mi.Equals(projectsToolStripMenuItem))
                {
                    // Project column (5) or ID column (2), shown at its saved width when checked.
                    colNum = 5;
                    width = SettingsManager.Instance.Settings.ColumnStates.Project;
                    SettingsManager.Instance.Settings.ColumnStates.Project_IsVisible = mi.Checked;
                }
                else if (mi.Equals(iDToolStripMenuItem))
                {
                    colNum = 2;
                    width = SettingsManager.Instance.Settings.ColumnStates.Order;
                    SettingsManager.Instance.Settings.ColumnStates.Order_IsVisible = mi.Checked;
                }

                EVBENORErrorList.SetColumnVisibility(colNum, width, mi.Checked);

            }
            catch (Exception ex)
            { Utility.ProcessInternalError(ex); }
        }

        /// <summary>
        /// Adding new TODO mark in some project's source file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void addTODOItemToTaskListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                var selectedRows = EVBENORErrorList.SelectedDataRows;
                // Works only with exactly one selected row, and costs one trial click.
                if (selectedRows.Length == 1)
                {
                    foreach (DataRowView drv in selectedRows)
                    {
                        if (!DecrementTrialClicks())
                            return;

                        DataRow currentRow = drv.Row;

                        var messageInfo = DataTableUtils.ConvertDataRowtoErrorInfo(currentRow);
                        messageInfo.FileName = SettingsManager.Instance.Settings.TransformPathToAbsolute(messageInfo.FileName);

                        // The plugin returns the edited source line, or null when no mark was
                        // placed.
                        string TODOmarkLine = ProcessingEngine.PluginInstance.PlaceTODOMArkInCode(messageInfo);
                        if (TODOmarkLine == null)
                            return;

                        UInt32 lineHash = ErrorInfo.GetHashCodeEVBENOR(TODOmarkLine);

                        _plogController.ModifyUnderlyingRow(currentRow, 11, lineHash);
                    }
                }
            }
            catch (Exception ex)
            { Utility.ProcessInternalError(ex); }
        }

        // Hides all messages with the error code of the selected message
        private void AddToUndetectMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                var selectedRows = EVBENORErrorList.SelectedDataRows;
                // Works only with exactly one selected row that has a code, after the user
                // confirms hiding all messages with that code.
                if (selectedRows.Length == 1)
                {
                    foreach (DataRowView drv in selectedRows)
                    {
                        bool detected = false;
                        DataRowView maskedRow = null;
                        DataRow currentRow = drv.Row;
                        int curIndex = EVBENORErrorList.Rows.DataSourceRowToIndex(drv);

                        string marker = (string)currentRow.ItemArray[3];
                        if (!string.IsNullOrEmpty(marker))
                        {
                            if (Utility.QuestionMessage(string.Format(Resources.HideAllConfirm, marker)) == DialogResult.Yes)
                            {
                                // Find first from "bottom" message with another WarningType
                                for (; curIndex < EVBENORErrorList.Rows.Count - 2; curIndex++)
                                {

                                    string CurrentMarker = string.Empty;
                                    if (curIndex > 1
                                        && curIndex < EVBENORErrorList.Rows.Count - 2) maskedRow = (DataRowView)EVBENORErrorList.Rows.IndexToDataSourceRow(curIndex + 2);
                                    if (maskedRow != null) CurrentMarker = (string)maskedRow.Row.ItemArray[3];

                                    if (!string.IsNullOrEmpty(CurrentMarker) && !(marker.Equals(CurrentMarker, StringComparison.InvariantCultureIgnoreCase)))
                                    {
                                        detected = true;
                                        break;
                                    }
                                }
                                // The code is added to the disabled-codes setting, the global
                                // filters hide it at once, and settings are saved.
                                Common.ModifyDetactableErrors(ref SettingsManager.Instance.Settings.DisableDetectableErrors, marker, false);
                                this.ApplyGlogalFilters();
                                SettingsManager.Instance.Save(string.Empty);
                            }
                            else
                            {
                                return;
                            }
                            if (detected)
                            {
                                EVBENORErrorList.Selection.FocusRow(EVBENORErrorList.Rows.DataSourceRowToIndex(maskedRow) + 1);
                                EVBENORErrorList.Selection.SelectRow(EVBENORErrorList.Rows.DataSourceRowToIndex(maskedRow) + 1, true);
                            }
                            else
                            {
                                // Focus and select the last row, if nothing else
                                if (EVBENORErrorList.Rows.Count > 2)
                                {
                                    EVBENORErrorList.Selection.FocusRow(EVBENORErrorList.Rows.Count - 1);
                                    EVBENORErrorList.Selection.SelectRow(EVBENORErrorList.Rows.Count - 1, true);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            { Utility.ProcessInternalError(ex); }
        }

        private void EVBENORContextMenuStrip_Opened(object sender, EventArgs e)
        {
            try
            {
                // The header row alone means the grid holds no messages.
                bool gridHasMessages = EVBENORErrorList.Rows.Count > 1;

                navigateToIDToolStripMenuItem.Visible = gridHasMessages;

                var selectedRows = EVBENORErrorList.SelectedDataRows;

                RangeRegion sel = EVBENORErrorList.Selection.GetSelectionRegion();

                bool messagesAreSelected = selectedRows.Length > 0;

                //copy to clipboard
                copyToolStripMenuItem.Visible = messagesAreSelected;

                //mark as false alarms
                markSelectedErrorsAsFalseAlarmsToolStripMenuItem.Enabled = messagesAreSelected;

                //remove false
                removeFalseToolStripMenuItem.Enabled = messagesAreSelected;
                removeFromRetiredMessagesToolStripMenuItem.Enabled = messagesAreSelected;
                // Un-suppressing is offered only while retired rows stay in the main table.
                removeFromRetiredMessagesToolStripMenuItem.Visible = !_plogController.RetiredMessagesAreSeparated;

                toolStripSeparator5.Visible = copyToolStripMenuItem.Visible || navigateToIDToolStripMenuItem.Visible;

                //add to undetectable
                if (selectedRows.Length == 1)
                {
                    string filepath = string.Empty;
                    AddToUndetectMenuItem.Visible = true;
                    
                    foreach (DataRowView drv in selectedRows)
                    {
                        DataRow currentRow = drv.Row;
                        string errorCode = (string)currentRow.ItemArray[3];

                        filepath = SettingsManager.Instance.Settings.TransformPathToAbsolute((string)currentRow.ItemArray[9]);

                        // A message without a code, or the renew message, gets no Hide all item.
                        if (string.IsNullOrEmpty(errorCode)  || errorCode == Resources.RenewMarker)
                        {
                            AddToUndetectMenuItem.Visible = false;
                            addTODOItemToTaskListToolStripMenuItem.Visible = false;
                            toolStripSeparator8.Visible = false;
                            break;
                        }
                        // The item text names the selected code.
                        AddToUndetectMenuItem.Text = String.Format(Resources.HideAllTypeErrors, errorCode);
                    }

                    sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem.Visible = true;
                    addTODOItemToTaskListToolStripMenuItem.Visible = true;
                    toolStripSeparator8.Visible = true;

                    {
                        if (filepath != null && !String.IsNullOrEmpty(filepath.Trim()))
                        {
                            hideAllMessagesFromToolStripMenuItem.Visible = true;

                            // Builds one entry for the file and one for each parent directory,
                            // with a trailing separator. For example, C:\src\a.cpp yields
                            // C:\src\a.cpp, C:\src\ and C:\\, and the last entry is then removed.
                            string pathNoSep = filepath;
                            do
                            {
                                hideAllMessagesFromToolStripMenuItem.DropDownItems.Add(
                                    pathNoSep.Equals(
                                        filepath,
                                        StringComparison.InvariantCultureIgnoreCase) ?
                                            pathNoSep :
                                            pathNoSep + Path.DirectorySeparatorChar);
                                pathNoSep = Path.GetDirectoryName(pathNoSep);
                            } while (!String.IsNullOrEmpty(pathNoSep));

                            hideAllMessagesFromToolStripMenuItem.DropDownItems.RemoveAt(
                                hideAllMessagesFromToolStripMenuItem.DropDownItems.Count - 1);
                        }
                        else
                        {
                            hideAllMessagesFromToolStripMenuItem.Visible = false;
                        }

                    }
                }
                else
                {
                    // With zero or several selected rows, only the general items remain.
                    AddToUndetectMenuItem.Visible = false;
                    addTODOItemToTaskListToolStripMenuItem.Visible = false;
                    toolStripSeparator8.Visible = false;
                    hideAllMessagesFromToolStripMenuItem.Visible = false;
                    sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem.Visible = false;
                }
            }
            catch (Exception ex)
            { Utility.ProcessInternalError(ex); }
        }
        
        private void EVBENORToolStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                if (e.ClickedItem is ToolStripButton)
                {
                    ToolStripButton btn = (ToolStripButton)e.ClickedItem;

                    // Navigation buttons do not persist any state.
                    if (btn == toolStripButton_NextMsg || btn == toolStripButton_PrevMsg)
                        return;

                    // ItemClicked is raised before the button's Click handler toggles Checked. A
                    // button that is checked here is about to become unchecked, so its name is
                    // added to the list.
                    if (btn.Checked)
                    {
                        if (!SettingsManager.Instance.Settings.UncheckedButtons.Contains(btn.Name))
                            SettingsManager.Instance.Settings.UncheckedButtons += " " + btn.Name;
                    }
                    else
                    {
                        if (SettingsManager.Instance.Settings.UncheckedButtons.Contains(btn.Name))
                            SettingsManager.Instance.Settings.UncheckedButtons = SettingsManager.Instance.Settings.UncheckedButtons.Replace(btn.Name, string.Empty);
                    }

                    // A trailing space is appended and double spaces are collapsed; e.g. "
                    // toolStrip_X" becomes " toolStrip_X ".
                    SettingsManager.Instance.Settings.UncheckedButtons += " ";
                    SettingsManager.Instance.Settings.UncheckedButtons = SettingsManager.Instance.Settings.UncheckedButtons.Replace("  ", " ");
                    SettingsManager.Instance.Save(string.Empty);
                }
            }
            catch (Exception ex)
            { Utility.ProcessInternalError(ex); }
        }

        // Fires on clicking of the balloon tip
        private void tray_EVBENOR_BalloonTipClicked(object sender, EventArgs e)
        {
            ProcessingEngine.PluginInstance.BringEVBENORToolWindowToFront();
        }

        private void Tray_EVBENOR_AbortAnalysis(object sender, EventArgs e)
        {
            ProcessingEngine.Instance.StopAnalysis();
        }

        /// <summary>
        /// "Find in EVBENOR studio output" invocation 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton_Find_Click(object sender, EventArgs e)
        {
            ProcessingEngine.PluginInstance.OpenEVBENORSearchWindow();
        }

        private void navigateToIDToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (EVBENORErrorList.Rows.Count <= 1)
                {
                    return;
                }

                NavigateToIDWindow window = new NavigateToIDWindow();

                if(window.ShowDialog() == DialogResult.OK)
                {
                    // An ID of 0 is treated as no input.
                    if (window == null || window.IDToSearchFor == 0)
                        return;

                    int ID = window.IDToSearchFor;
                    if (!NavigateToRowByID(ID))
                        Utility.InformationMessage(string.Format(Resources.IDNotFound, ID));
                }

            }
            catch (Exception ex)
            { Utility.ProcessInternalError(ex); }
        }

        private void hideAllMessagesFromToolStripMenuItem_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                string dir = e.ClickedItem.Text;

                DialogResult result = Utility.QuestionMessage(string.Format(Resources.DontCheckConfirm, dir));
                if (result != DialogResult.Yes)
                    return;

                // The chosen file or directory is appended to the path masks.
                // ComposeDirMasksFilter then excludes every file path containing it.
                string[] paths = new string[SettingsManager.Instance.Settings.PathMasks.Length + 1];
                SettingsManager.Instance.Settings.PathMasks.CopyTo(paths, 0);
                paths[paths.Length - 1] = dir;

                SettingsManager.Instance.Settings.PathMasks = paths;
                SettingsManager.Instance.Save(string.Empty);

                ApplyGlogalFilters();

            }
            catch (Exception ex)
            { Utility.ProcessInternalError(ex); }
        }

        private void EVBENORContextMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Directory entries are rebuilt on every open, so they are cleared on close to avoid
            // duplicates.
            this.hideAllMessagesFromToolStripMenuItem.DropDownItems.Clear();
        }

        private void ClearQFilters()
        {
            string qFilterCodes = QFilterCodes;
            string qFilterMessages = QFilterMessages;
            string qFilterFiles = QFilterFiles;
            string qFilterProjects = QFilterProjects;


            // Filters are cleared first, and the view is refiltered only if any of them was
            // active.
            QFilterCodes = string.Empty;
            QFilterMessages = string.Empty;
            QFilterFiles = string.Empty;
            QFilterProjects = string.Empty;

            if (!string.IsNullOrEmpty(qFilterCodes) ||
                !string.IsNullOrEmpty(qFilterMessages) ||
                !string.IsNullOrEmpty(qFilterFiles) ||
                !string.IsNullOrEmpty(qFilterProjects))
            {
                this.ApplyUIFilters();
            }

            // An unfocused box shows its grey hint text; a focused one is emptied so the user can
            // type.
            if (!this.QF_Codes.Focused)
            {
                this.QF_Codes.Text = Resources.FilterCodes;
                this.QF_Codes.ForeColor = SystemColors.GrayText;
            }
            else
            {
                this.QF_Codes.Text = string.Empty;
                this.QF_Codes.ForeColor = SystemColors.ControlText;
            }

            if (!this.QF_Messages.Focused)
            {
                this.QF_Messages.Text = Resources.FilterMessages;
                this.QF_Messages.ForeColor = SystemColors.GrayText;
            }
            else
            {
                this.QF_Messages.Text = string.Empty;
                this.QF_Messages.ForeColor = SystemColors.ControlText;
            }

            if (!this.QF_Files.Focused)
            {
                this.QF_Files.Text = Resources.FilterFiles;
                this.QF_Files.ForeColor = SystemColors.GrayText;
            }
            else
            {
                this.QF_Files.Text = string.Empty;
                this.QF_Files.ForeColor = SystemColors.ControlText;
            }

            if (!this.QF_Projects.Focused)
            {
                this.QF_Projects.Text = Resources.FilterProjects;
                this.QF_Projects.ForeColor = SystemColors.GrayText;
            }
            else
            {
                this.QF_Projects.Text = string.Empty;
                this.QF_Projects.ForeColor = SystemColors.ControlText;
            }
        }

        private void toolStripButton_FiltersApply_Click(object sender, EventArgs e)
        {
            try
            {
                this.ClearQFilters();
            }
            catch (Exception ex)
            { Utility.ProcessInternalError(ex); }
        }

        private void toolStripButton_Filters_Click(object sender, EventArgs e)
        {
            try
            {
                // Hiding the filter bar also clears every quick filter.
                toolStripButton_Filters.Checked = !toolStripButton_Filters.Checked;
                this.FiltersToolStrip.Visible = toolStripButton_Filters.Checked;
                // Sending the main toolbar to the back of the z-order makes it dock first, so it
                // stays above the filter bar.
                this.EVBENORToolStrip.SendToBack();

                if (!this.FiltersToolStrip.Visible)
                    ClearQFilters();
            }
            catch (Exception ex)
            { Utility.ProcessInternalError(ex); }
        }

        private void QF_Codes_Enter(object sender, EventArgs e)
        {
            // With no active filter, the grey hint is replaced by an empty box in normal text
            // colour; an active filter's text is left as typed.
            if (string.IsNullOrEmpty(QFilterCodes))
            {
                this.QF_Codes.Text = QFilterCodes;
                this.QF_Codes.ForeColor = SystemColors.ControlText;
            }
        }

        private void QF_Codes_Leave(object sender, EventArgs e)
        {
            using (new WaitCursor())
            {
                string inputString = QFilterCodes;
                // The box text becomes the filter, and refiltering runs only if it differs from
                // the previous one.
                this.QFilterCodes = QF_Codes.Text;

                if (inputString != QF_Codes.Text)
                    this.ApplyUIFilters();

                // An empty box gets its grey hint back when focus leaves.
                if (string.IsNullOrEmpty(QF_Codes.Text))
                {
                    this.QF_Codes.Text = Resources.FilterCodes;
                    this.QF_Codes.ForeColor = SystemColors.GrayText;
                }
            }
        }

        private void QF_Messages_Enter(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(QFilterMessages))
            {
                this.QF_Messages.Text = QFilterMessages;
                this.QF_Messages.ForeColor = SystemColors.ControlText;
            }
        }

        private void QF_Messages_Leave(object sender, EventArgs e)
        {
            using (new WaitCursor())
            {
                string inputString = QFilterMessages;
                this.QFilterMessages = QF_Messages.Text;

                if (inputString != QF_Messages.Text)
                    this.ApplyUIFilters();

                if (string.IsNullOrEmpty(QF_Messages.Text))
                {
                    this.QF_Messages.Text = Resources.FilterMessages;
                    this.QF_Messages.ForeColor = SystemColors.GrayText;
                }
            }
        }

        private void QF_Files_Enter(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(QFilterFiles))
            {
                this.QF_Files.Text = QFilterFiles;
                this.QF_Files.ForeColor = SystemColors.ControlText;
            }
        }

        private void QF_Files_Leave(object sender, EventArgs e)
        {
            using (new WaitCursor())
            {
                string inputString = QFilterFiles;
                this.QFilterFiles = QF_Files.Text;

                if (inputString != QF_Files.Text)
                    this.ApplyUIFilters();

                if (string.IsNullOrEmpty(QF_Files.Text))
                {
                    this.QF_Files.Text = Resources.FilterFiles;
                    this.QF_Files.ForeColor = SystemColors.GrayText;
                }
            }
        }

        private void QF_Codes_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter applies the filter without leaving the box; the remaining boxes follow the
            // same pattern.
            if (e.KeyCode == Keys.Return)
            {
                using (new WaitCursor())
                {
                    string inputString = QFilterCodes;
                    this.QFilterCodes = QF_Codes.Text;

                    if (inputString != QF_Codes.Text)
                        this.ApplyUIFilters();
                }
            }
        }

        private void QF_Messages_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                using (new WaitCursor())
                {
                    string inputString = QFilterMessages;
                    this.QFilterMessages = QF_Messages.Text;

                    if (inputString != QF_Messages.Text)
                        this.ApplyUIFilters();
                }
            }
        }

        private void QF_Files_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                using (new WaitCursor())
                {
                    string inputString = QFilterFiles;
                    this.QFilterFiles = QF_Files.Text;

                    if (inputString != QF_Files.Text)
                        this.ApplyUIFilters();
                }
            }
        }

        private void QF_Messages_KeyPress(object sender, KeyPressEventArgs e)
        {

            // Typing * or ? is blocked in every quick-filter box.
            if (e.KeyChar.Equals('*') || e.KeyChar.Equals('?'))
                e.Handled = true;
        }

        private void QF_Codes_KeyPress(object sender, KeyPressEventArgs e)
        {

            if (e.KeyChar.Equals('*') || e.KeyChar.Equals('?'))
                e.Handled = true;
        }

        private void QF_Files_KeyPress(object sender, KeyPressEventArgs e)
        {

            if (e.KeyChar.Equals('*') || e.KeyChar.Equals('?'))
                e.Handled = true;
        }

        private void QF_Projects_Enter(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(QFilterProjects))
            {
                this.QF_Projects.Text = QFilterProjects;
                this.QF_Projects.ForeColor = SystemColors.ControlText;
            }
        }

        private void QF_Projects_Leave(object sender, EventArgs e)
        {
            using (new WaitCursor())
            {
                string inputString = QFilterProjects;
                this.QFilterProjects = QF_Projects.Text;

                if (inputString != QF_Projects.Text)
                    this.ApplyUIFilters();

                if (string.IsNullOrEmpty(QF_Projects.Text))
                {
                    this.QF_Projects.Text = Resources.FilterProjects;
                    this.QF_Projects.ForeColor = SystemColors.GrayText;
                }
            }
        }

        private void QF_Projects_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                using (new WaitCursor())
                {
                    string inputString = QFilterProjects;
                    this.QFilterProjects = QF_Projects.Text;

                    if (inputString != QF_Projects.Text)
                        this.ApplyUIFilters();
                }
            }
        }

        private void QF_Projects_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar.Equals('*') || e.KeyChar.Equals('?'))
                e.Handled = true;
        }

        private void TrialClickCounter_Click(object sender, EventArgs e)
        {
            try
            {
                // Registered users never see the trial window from the counter.
                if (SettingsManager.Instance.LicenseInfo.RegistrationState != LicenseInfo.RegistrationStates.Valid)
                {
                    InvokeTrialWindow();
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Sends the selected message to the external tool configured in settings
        /// </summary>
        private void sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string toolPath = SettingsManager.Instance.Settings.ExternalToolPath;
                string commandLine = SettingsManager.Instance.Settings.ExternalToolCommandLine;

                object[] selectedRows = EVBENORErrorList.SelectedDataRows;
                if (selectedRows.Length == 0)
                {
                    Utility.InformationMessage(Resources.SelectItemFirstly);
                    return;
                }

                DataRow row = ((DataRowView)selectedRows[0]).Row;
                // Placeholders are replaced with quoted values from the selected row. For example,
                // --file %filepath --line %line becomes --file "C:\src\a.cpp" --line "42", with
                // the file path made absolute.
                commandLine = commandLine.Replace("%message", WrapInQuotes((string)row.ItemArray[4]));
                commandLine = commandLine.Replace("%code", WrapInQuotes((string)row.ItemArray[3]));
                commandLine = commandLine.Replace("%filepath", WrapInQuotes(SettingsManager.Instance.Settings.TransformPathToAbsolute((string)row.ItemArray[9])));
                commandLine = commandLine.Replace("%filename", WrapInQuotes((string)row.ItemArray[6]));
                commandLine = commandLine.Replace("%project", WrapInQuotes((string)row.ItemArray[5]));
                commandLine = commandLine.Replace("%line", WrapInQuotes(((int)row.ItemArray[7]).ToString()));

                // The tool path is checked only after the command line has been built.
                if (string.IsNullOrEmpty(toolPath))
                {
                    Utility.InformationMessage(Resources.EmptyExternalToolPath);
                    return;
                }

                if (!File.Exists(toolPath))
                {
                    Utility.InformationMessage(string.Format(Resources.ExternalToolNotFound, toolPath));
                    return;
                }

                // With %comment, the command is not run here. It and the verified tool path are
                // stored in the public fields, and the comment window opens with the editor's
                // current selection.
                if (commandLine.Contains("%comment"))
                {
                    ExternalToolCommandLineWithUnformattedComment = commandLine;
                    ExternalToolVerifiedPath = toolPath;

                    string[] commentLines = new string[] { ProcessingEngine.PluginInstance.GetCurrentEditorSelection() };
                    ProcessingEngine.PluginInstance.OpenCommentWindow();
                    // If the comment window has not been created yet, the UI thread waits 3
                    // seconds once before filling it.
                    if (ReportWindow.Instance == null)
                        System.Threading.Thread.Sleep(3000);

                    if (ReportWindow.Instance != null)
                        ReportWindow.Instance.RichTextBoxReport.Lines = commentLines;
                }
                else
                {
                    ExecuteExternalTool(toolPath, commandLine);
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        public string WrapInQuotes(string line)
        {
            // Null or empty values become an empty string without quotes.
            if (string.IsNullOrEmpty(line))
                return string.Empty;

            // A backslash before a quote is doubled first, then every quote is escaped. For
            // example, a"b becomes "a\"b" and a\"b becomes "a\\\"b".
            line = line.Replace("\\\"", "\\\\\"");
            line = line.Replace("\"", "\\\"");
            line = "\"" + line + "\"";
            return line;
        }

        public void ExecuteExternalTool(string ExtPath, string CommandLine)
        {
            using (new TraceGuard(MethodBase.GetCurrentMethod().Name, CommandLine, System.Diagnostics.TraceEventType.Information))
            {
                try
                {
                    // The tool starts without a shell or window, with the tool's own directory as
                    // working directory. The process object is disposed right after start, without
                    // waiting for the tool.
                    using (System.Diagnostics.Process externalTool = new System.Diagnostics.Process())
                    {
                    System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
                    startInfo.Arguments = CommandLine;
                    startInfo.FileName = ExtPath;
                    startInfo.WorkingDirectory = Path.GetDirectoryName(ExtPath);
                    startInfo.UseShellExecute = false;
                    startInfo.CreateNoWindow = true;
                    externalTool.StartInfo = startInfo;
                    externalTool.Start();
                    }
                }
                catch (Exception ex)
                {
                    // A start failure is shown to the user instead of being reported as internal.
                    Utility.ErrorMessage(string.Format("External tool {0} failed to start: {1}" + Environment.NewLine, ExtPath, ex.Message), "External tool error");
                }
            }
        }

        private void OnRowChangedByMouseClick(object sender, MouseEventArgs e)
        {
            int? rowIndex = EVBENORErrorList.Rows.RowAtPoint(e.Y);
            if (!rowIndex.HasValue)
                return;

            DataRowView rowView = EVBENORErrorList.Rows.IndexToDataSourceRow(rowIndex.Value) as DataRowView;
            if (rowView == null)
                return;

            DataRow row = rowView.Row;
            if (row == null)
                return;

            // Rows are identified by the DataRow's hash code. A click on a different row restarts
            // the extra-line cycling used by double click.
            int hashCode = row.GetHashCode();
            CyclicNavigationHistory history = CyclicNavigationHistory.Single;
            if (history.LastSelectedHashCode != hashCode)
            {
                history.Reset();
                history.LastSelectedHashCode = hashCode;
            }
        }

        private void OnRowChangedByKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            int keyValue = e.KeyValue;
            // BinarySearch requires StopKeys to be sorted ascending. Pressing any stop key
            // restarts the cycling.
            int index = Array.BinarySearch<int>(CyclicNavigationHistory.Single.StopKeys, keyValue);
            if (index >= 0 && index < CyclicNavigationHistory.Single.StopKeys.Length)
                CyclicNavigationHistory.Single.Reset();
        }
        #endregion

        public delegate void LogLoadEventHandler(object sender, LogLoadEventArgs e);

        /// <summary>
        /// Values match the save dialog's 1-based FilterIndex for the full and the filtered log
        /// formats.
        /// </summary>
        private enum SelectedFilterIndex : int
        {
            FULL_PLOG = 1,
            FILTER_PLOG = 2,
        }

        private delegate void UpdateEVBENORErrorList_Delegate(List<ErrorInfo> items, System.Drawing.Drawing2D.FillMode mode);
    }
}
