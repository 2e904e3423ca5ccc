/*
 * Hosts the analyzer message grid in the IDE tool window and runs everything around it: a
 * PlogController owns the message tables, the grid is bound to a view of them, and two filter
 * passes narrow what is shown. ApplyGlogalFilters builds a settings-driven filter (keywords,
 * disabled codes, file and folder masks, retired rows) and applies it to the full table while the
 * grid is unbound. It then calls ApplyUIFilters, which adds the toolbar level, analyzer and
 * quick-filter clauses on the bound table and refreshes the counts on the buttons. Loading,
 * saving, appending, suppressing and false-alarm marking all go through the controller and then
 * re-run these passes. Navigation from a row opens the file and relocates the line by hashes of it
 * and its neighbours, while a registry click counter limits such actions when the license is not
 * Valid. Most entry points marshal onto the UI thread with Invoke before touching controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using EnvDTE80;

using DevAge.ComponentModel;

using SourceGrid;
using SourceGrid.Cells.Controllers;
using DevAge.Drawing;

using BelraVex.ObmeRix;
using BelraVex.ObmeRix.Plog;
using BelraVex.ObmeRix.UI.Notification;
using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.Statistics;
using BelraVex.ObmeRix.Reminder;
using System.Drawing;
using SourceGrid.Cells.Views;
using SourceGrid.Conditions;
using SourceGrid.Cells.Models;
using System.Threading.Tasks;
using System.ServiceModel;
using System.Runtime.InteropServices;

namespace BelraVex.ObmeRix.UI.DynamicErrorList
{
    /// <summary>
    /// The constructor stores each new control in the static Instance, which
    /// FindTextInGridAndNavigateTo and ApplyAdditionalTrialClicks read back, so one live control at
    /// a time is expected.
    /// </summary>
    public class DynamicErrorListControl : UserControl
    {
        #region static members

        /// <summary>
        /// Set by the constructor to the most recently created control; a later construction
        /// overwrites it.
        /// </summary>
        public static DynamicErrorListControl Instance;
        public static DTE2 DTE = null;

        #endregion

        #region members

        /// <summary>
        /// Number of grid columns CreateColumns adds (indices 0 to 8). ColWidthChanged and
        /// DynamicErrorList_Paint act only when the grid holds exactly this many, so adding a
        /// column means changing this value as well as the fixed indices used throughout.
        /// </summary>
        const int ExpectedColumnCount = 9;

        /// <summary>
        /// Joiners for DataView filter expressions. The Compose methods append one after every
        /// clause and then cut the last one off by its length, so the surrounding spaces must
        /// remain part of the constants.
        /// </summary>
        private const string and_token = " AND ";
        private const string or_token = " OR ";

        /// <summary>
        /// Changed only through CurrentState, which also hooks its StatusChange event to
        /// RefreshValues.
        /// </summary>
        private WindowStatus currentState;

        /// <summary>
        /// Keeps the controller's sort order across unbind and rebind: DataBindingsDisconnect saves
        /// it and DataBindingReConnect passes it to GenerateBindedTable, so the regenerated view
        /// keeps the same ordering.
        /// </summary>
        string _lastSortString = string.Empty;
        /// <summary>
        /// Once the reminder dialog reports DontShowAgain, ShowOnlineHelpReminder stops creating
        /// the dialog for the rest of this control's life.
        /// </summary>
        private bool _dontShowOnlineHelpRemider = false;

        /// <summary>
        /// Field-level resource manager; InitializeComponent declares its own local with the same
        /// name, so the designer images are loaded through that local.
        /// </summary>
        private System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DynamicErrorListControl));

        public bool QuickFilterEnabled;
        /// <summary>
        /// Analyzer and quick-filter part of the last UI filter, without the level and false-alarm
        /// clauses. UpdateToolstripButtons appends it to each level clause so every button count
        /// reflects the other active filters rather than the level buttons' own states.
        /// </summary>
        string _uiNoFAandLevelsExpression = string.Empty;
        /// <summary>
        /// Committed quick-filter texts. They change only when a box loses focus, Enter is pressed
        /// or ClearQFilters runs, so they can differ from a box's text, for instance while the gray
        /// prompt is shown.
        /// </summary>
        string QFilterCodes = string.Empty;
        string QFilterMessages  = string.Empty;
        string QFilterFiles     = string.Empty;
        string QFilterProjects  = string.Empty;
        /// <summary>
        /// Refreshed by every ApplyUIFilters run: empty when false alarms are enabled, otherwise
        /// the clause that excludes them. UpdateToolstripButtons wraps it in AND ( ) after each
        /// level clause.
        /// </summary>
        private string sqlStr4_FalseAlarms = null;
        /// <summary>
        /// Grid row index (the header is row 0) of the last row after the previous append.
        /// AppendMessagesToErrorList compares it with the selection to decide whether the selection
        /// follows new rows; zero means nothing has been appended since the list was cleared.
        /// </summary>
        private int LastSelRow = 0;
        /// <summary>
        /// Folder of the last loaded or saved log; used as the save dialog's start folder when the
        /// solution-folder setting is on.
        /// </summary>
        public string CurrentLogDirectory = string.Empty;
        /// <summary>
        /// Whether the current log was modified after loading or saving
        /// </summary>
        public bool LogModified;
        /// <summary>
        /// Path to current loaded log
        /// </summary>
        private string _currentLogFile = string.Empty;

        // UMD support system : error mode
        private List<ToolStripButton> _restrictionAffectedButtons = new List<ToolStripButton>();

        #region For navigation by clicking on the filename in the DynamicErrorListControl

        /// <summary>
        /// When the configured command line contains %comment, the send-to-tool handler stores the
        /// line here with every other placeholder already substituted and opens the comment window
        /// instead of starting the tool.
        /// </summary>
        public string ExternalToolCommandLineWithUnformattedComment = string.Empty;
        /// <summary>
        /// Tool path stored together with that line; it had passed File.Exists when it was stored.
        /// </summary>
        public string ExternalToolVerifiedPath = string.Empty;

        #endregion // support for navigation by clicking on the filename in the DynamicErrorListControl

        #region TrialMode support

        /// <summary>
        /// Offset added to the click count before it is written to the registry value PRC and
        /// subtracted after it is read. For example 50 clicks are stored as 12375 and read back as
        /// 12375 - 12325 = 50.
        /// </summary>
        public const int TrialClickCountKey = 12325;
        /// <summary>
        /// Count written when no PRC value exists yet and the call is not a decrement.
        /// </summary>
        private const int TrialInitialClickCount = 50;
        /// <summary>
        /// Clicks added by ApplyAdditionalTrialClicks; 50 + 200 = 250 stays below the 500 ceiling
        /// above which GetSetRemainingClicks treats the stored count as 0.
        /// </summary>
        private const int TrialAdditionalClickCount = 200;

        /// <summary>
        /// In-memory mirror of the stored count. GetSetRemainingClicks compares the registry value
        /// with it on each decrement, and a stored count higher than this value resets the stored
        /// count to zero.
        /// </summary>
        public int TrialClicksRemaining;
        /// <summary>
        /// True once the TEAI registry value differs from its default at initialization, or after
        /// ApplyAdditionalTrialClicks. It removes the "(can be extended)" suffix from the counter
        /// text and keeps the counter label visible under restrictions.
        /// </summary>
        public bool TrialExtensionReceived;

        #endregion

        #endregion

        public WindowStatus CurrentState
        {
            get { return this.currentState; }
            set
            {
                // Null is rejected before any field changes, so the previous state stays in place.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                this.currentState = value;
                // Each assignment adds another handler, so assigning the same state object twice
                // makes RefreshValues run twice per change.
                this.currentState.StatusChange += new EventHandler<EventArgs>(this.RefreshValues);
                // Invalidates right away so the control repaints for the new state without waiting
                // for its first StatusChange.
                this.RefreshValues(this, null);
            }
        }

        public DynamicErrorListControl()
        {
            // Assigned before any initialization runs, so code reached through Instance during
            // construction already sees this control.
            Instance = this;

            InitializeComponent();

            // Must precede InitializeErrorList, which calls tray_EVBENOR.HideIcon().
            this.InitializeNotify();

            InitializeErrorList();
            EVBENORToolStrip.Renderer = new EVBENORToolStripRenderer();
            FiltersToolStrip.Renderer = new EVBENORToolStripRenderer();
            EVBENORContextMenuStrip.Renderer = new EVBENORContextMenuRenderer();

            // Runs before the filters are first built, so analyzers disabled in settings are
            // already unchecked when ComposeAnalyzersFilter reads the button states;
            // InitializeErrorList may have checked them from the saved list.
            UpdateAnalysisGroupButtonsEnebleability();
            // Builds the full filter set against the freshly bound, empty table; this also runs
            // ApplyUIFilters and so sets the initial button counts.
            ApplyGlogalFilters();
            // Writes the GUI test snapshot; returns at once outside GUI test mode.
            DumpTestData();

            // From now on every license reload re-applies or lifts the interface restrictions
            // according to the new registration state.
            SettingsManager.Instance.LicenseInfo.LicenseReloaded += LicenseInfo_LicenseReloaded;
        }

        private void LicenseInfo_LicenseReloaded(object sender, LicenseReloadedEventArgs e)
        {
            // Any registration state other than Valid restricts the interface.
            this.SetInterfaceRestrictions(e.NewRegistrationState != LicenseInfo.RegistrationStates.Valid);
        }

        /// <summary>
        /// Creates the notification area object and subscribes to its events
        /// </summary>
        private void InitializeNotify()
        {
            tray_EVBENOR = new Notify(this);
            // AbortAnalysis is forwarded to ProcessingEngine.StopAnalysis, and a click on the
            // notification brings the tool window forward.
            tray_EVBENOR.AbortAnalysis += Tray_EVBENOR_AbortAnalysis;
            tray_EVBENOR.Click += tray_EVBENOR_BalloonTipClicked;
        }

        #region Properties
        /// <summary>
        /// Notify area object
        /// </summary>
        public Notify tray_EVBENOR;

        /// <summary>
        /// Gets rows count in data grid displaying errors
        /// </summary>
        public int VisibleRowsCount
        {
            // Subtracts the single fixed header row (FixedRows = 1), so an empty list gives 0.
            get { return EVBENORErrorList.Rows.Count - 1; }
        }

        /// <summary>
        /// Gets output log controller for running log file
        /// </summary>
        public PlogController Plog
        {
            get { return _plogController; }
        }

        /// <summary>
        /// Path to current loaded log
        /// </summary>
        public string CurrentLogFile
        {
            get { return _currentLogFile; }
            set
            {
                bool isCorrect;
                // A null or empty value skips validation; the label is then hidden and the stored
                // path cleared below.
                if (!String.IsNullOrEmpty(value))
                {
                    try
                    {
                        // The FileInfo is built only as a path-syntax check: an ArgumentException,
                        // for example from invalid path characters, marks the value incorrect and
                        // clears the stored path.
                        new FileInfo(value);
                        isCorrect = true;
                    }
                    catch (ArgumentException)
                    {
                        isCorrect = false;
                    }

                    _currentLogFile = isCorrect ? value : string.Empty;
                }
                else
                {
                    isCorrect = false;
                }

                // Invoke is used unconditionally, so the control's handle must already exist when
                // the setter runs; called on the UI thread itself, Invoke runs the delegate there
                // synchronously.
                this.Invoke(new Action(() =>
                {
                    currentLogLabel.Visible = isCorrect;
                    currentLogToolStripSeparator.Visible = isCorrect;
                }));
                if (isCorrect)
                {
                    this.Invoke(new Action(() =>
                    {
                        // The label shows only the file name; the full path goes to the tooltip
                        // after the resource prefix.
                        currentLogLabel.Text = Path.GetFileName(value);
                        currentLogLabel.ToolTipText = Resources.CurrentLogFilePrefix + value;
                    }));

                    _currentLogFile = value;
                }
                else
                {
                    this.Invoke(new Action(() =>
                    {
                        currentLogLabel.Text = string.Empty;
                        currentLogLabel.ToolTipText = string.Empty;
                    }));
                    _currentLogFile = string.Empty;
                }
            }
        }

        #endregion

        #region Initialization
        /// <summary>
        /// Perform all the actions needed to fully prepare errorlist dataview
        /// </summary>
        private void InitializeErrorList()
        {
            // Assumes InitializeNotify has already created tray_EVBENOR.
            tray_EVBENOR.HideIcon();
            // Width changes are persisted by ColWidthChanged, which writes them only once the grid
            // reports ControlFullyPainted, so the widths applied during setup are not saved back
            // over the settings.
            EVBENORErrorList.Columns.ColumnWidthChanged += ColWidthChanged;
            // Home, End, Ctrl+A and Ctrl+C are handled here; the designer also attaches
            // OnRowChangedByKeyDown to the same event.
            this.EVBENORErrorList.PreviewKeyDown += EVBENORErrorList_PreviewKeyDown;

            // The controller must exist before CreateColumns and DataBindingReConnect, which bind
            // the grid to its table.
            this._plogController = new PlogController();
            // Sized from ExpectedColumnCount so the fixed column indices 0 to 8 used throughout
            // this class are valid.
            EVBENORErrorList.Initialize(ExpectedColumnCount, 4, true);

            CreateColumns(EVBENORErrorList.Columns);
            // DataSource starts as null, so this binds the grid to a newly generated view of the
            // controller's table.
            DataBindingReConnect();

            SetInitialColPositions();

            // Tooltip support is attached to every column except 2 (ID) and 4 (Message).
            EVBENORErrorList.Columns[0].DataCell.AddController(ToolTipText.Default);
            EVBENORErrorList.Columns[6].DataCell.AddController(ToolTipText.Default);
            EVBENORErrorList.Columns[3].DataCell.AddController(ToolTipText.Default);
            EVBENORErrorList.Columns[8].DataCell.AddController(ToolTipText.Default);
            EVBENORErrorList.Columns[7].DataCell.AddController(ToolTipText.Default);
            EVBENORErrorList.Columns[5].DataCell.AddController(ToolTipText.Default);
            EVBENORErrorList.Columns[1].DataCell.AddController(ToolTipText.Default);

            EVBENORErrorList.Columns[0].DataCell.Model.AddModel(EVBENORToolTipModel.Default);
            EVBENORErrorList.Columns[6].DataCell.Model.AddModel(EVBENORToolTipModel.Default);
            EVBENORErrorList.Columns[3].DataCell.Model.AddModel(EVBENORToolTipModel.Default);
            EVBENORErrorList.Columns[8].DataCell.Model.AddModel(EVBENORToolTipModel.Default);
            EVBENORErrorList.Columns[7].DataCell.Model.AddModel(EVBENORToolTipModel.Default);
            EVBENORErrorList.Columns[5].DataCell.Model.AddModel(EVBENORToolTipModel.Default);
            EVBENORErrorList.Columns[1].DataCell.Model.AddModel(EVBENORToolTipModel.Default);

            // Line and Project cells take their displayed values from custom value models built
            // over the grid instead of the raw field.
            EVBENORErrorList.Columns[7].DataCell.Model.ValueModel = new EVBENORLineNumberValueModel(EVBENORErrorList);
            EVBENORErrorList.Columns[5].DataCell.Model.ValueModel = new EVBENORProjectNamesValueModel(EVBENORErrorList);
            // Columns 3 and 7 get an EVBENORCursorController and column 0 the hand cursor; a click
            // on column 0 toggles the favourite flag in EVBENORErrorList_MouseClick.
            EVBENORErrorList.Columns[3].DataCell.AddController(new EVBENORCursorController(Cursors.Default, false));
            EVBENORErrorList.Columns[0].DataCell.AddController(MouseCursor.Hand);
            EVBENORErrorList.Columns[7].DataCell.AddController(new EVBENORCursorController(Cursors.Default, false));
            
            // Level, FalseAlarm and FavIcon cells draw images selected by name, and the two
            // Header_ models decorate the headers whose captions are empty.
            EVBENORErrorList.Columns[1].DataCell.Model.AddModel(new EVBENORImageModel("Level"));
            EVBENORErrorList.Columns[8].DataCell.Model.AddModel(new EVBENORImageModel("FalseAlarm"));
            EVBENORErrorList.Columns[8].HeaderCell.Model.AddModel(new EVBENORImageModel("Header_FalseAlarm"));
            EVBENORErrorList.Columns[0].DataCell.Model.AddModel(new EVBENORImageModel("FavIcon"));
            EVBENORErrorList.Columns[0].HeaderCell.Model.AddModel(new EVBENORImageModel("Header_FavIcon"));

            EVBENORErrorList.ToolTipText = string.Empty;

            // Restores the saved checked states before any filter is built, so the first
            // ApplyUIFilters sees them.
            SetInitialToolstripButtonsCheckState();

            // The quick-filter strip follows the Filters button, which the designer leaves
            // unchecked and SetInitialToolstripButtonsCheckState skips, so the strip starts
            // hidden.
            this.FiltersToolStrip.Visible = this.toolStripButton_Filters.Checked;

            #region Init trial click capability counter

            // Registry.GetValue returns null when the key is missing and the given default -15
            // when only the value is missing; both mean no extension has been recorded.
            object oRegy = Microsoft.Win32.Registry.GetValue(Microsoft.Win32.Registry.CurrentUser.Name + "\\Software\\0fae5799-cec7-406e-bf47-b505e6fd695d", @"TEAI", -15);
            if (oRegy == null || (int)oRegy == -15)
            {
                this.TrialExtensionReceived = false;
            }
            else
            {
                this.TrialExtensionReceived = true;
            }

            // Reads the stored count, creating it on first run, without decrementing; a 0 with
            // false only refreshes the counter label.
            TrialClicksRemaining = GetSetRemainingClicks(0, false);
            // Applies restrictions for any non-Valid license before the first user action; this
            // call also reruns ApplyUIFilters.
            this.SetInterfaceRestrictions(SettingsManager.Instance.LicenseInfo.RegistrationState != LicenseInfo.RegistrationStates.Valid);

            #endregion

            // Shows the CS button only when settings contain visible CS errors and sets column 8
            // visibility from the false-alarm settings.
            RefreshButtonAndColumnVisibility();

            // Turns off the grid's own clipboard handling; Ctrl+C is handled in
            // EVBENORErrorList_PreviewKeyDown.
            EVBENORErrorList.ClipboardMode = ClipboardMode.None;

            // ensure that all loaded color themes are up-to-date
            ColorThemeManager.Manager.RescanColorTheme();

            // apply all appropriate colorings to visual components
            UpdateColorTheme();

            // keep the restricted buttons in their restricted state
            SetToolStripButtonTrialRestrictions();
        }
        #endregion

        #region failures counter

        #region support for the counter

        /// <summary>
        /// Aplies additional clicks for trial mode navigation
        /// </summary>
        public void ApplyAdditionalTrialClicks()
        {
            // Records the extension in TEAI; InitializeErrorList only checks that this value
            // differs from its -15 default, so the number itself is never read back.
            Microsoft.Win32.Registry.SetValue(Microsoft.Win32.Registry.CurrentUser.Name + "\\Software\\0fae5799-cec7-406e-bf47-b505e6fd695d", @"TEAI", 75234);
            // Example: with 3 clicks left the count becomes 203 and is stored below as 203 + 12325
            // = 12528.
            TrialClicksRemaining += TrialAdditionalClickCount;
            // Instance and this refer to the same control while only one exists, so the stored
            // value matches the field just updated.
            Microsoft.Win32.Registry.SetValue(Microsoft.Win32.Registry.CurrentUser.Name + "\\Software\\0fae5799-cec7-406e-bf47-b505e6fd695d", @"PRC", Instance.TrialClicksRemaining + TrialClickCountKey);
            this.TrialExtensionReceived = true;
            // Restrictions stay on after an extension; with TrialExtensionReceived now true the
            // counter label remains visible.
            this.SetInterfaceRestrictions(true);
        }

        #endregion // support for the counter
        #endregion // support for the trial window
        #region Service functions

        /// <summary>
        /// UMD support system : restrict or lift limitations of UI
        /// </summary>
        /// <param name="enableRestrictions">
        /// When restricting the interface, set to true. To lift restrictions, set to false.
        /// </param>
        public void SetInterfaceRestrictions(bool enableRestrictions)
        {
            // Re-enters on the UI thread, because it changes toolbar items and then refilters the
            // grid.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<bool>(this.SetInterfaceRestrictions), enableRestrictions);
                return;
            }

            // The counter label shows only under restrictions, and then only after an extension or
            // once clicks run out. Example: restricted, no extension and 20 clicks left keeps it
            // hidden; 0 left shows it.
            this.TrialClickCounter.Visible = enableRestrictions && (this.TrialExtensionReceived || this.TrialClicksRemaining == 0);

            // Restricted buttons are disabled and unchecked, so whatever they filter drops out of
            // the next filter; lifting restrictions enables and checks them all, whatever the user
            // had chosen before.
            foreach (var button in _restrictionAffectedButtons)
            {
                button.Enabled = !enableRestrictions;
                button.Checked = !enableRestrictions;
                string tip;
                tip = button.ToolTipText;
                // The restriction text is appended only if missing and removed with Replace, so
                // repeated calls do not stack it.
                button.ToolTipText = enableRestrictions
                                         ? (tip.Contains(Resources.InterfaceTrialRestriction)
                                                ? tip
                                                : tip + Resources.InterfaceTrialRestriction)
                                         : tip.Replace(Resources.InterfaceTrialRestriction, string.Empty);
            }

            // Button states just changed, so the UI filter is rebuilt to match them.
            ApplyUIFilters();
        }

        /// <summary>
        /// Binds the restriction handler to every restriction-affected button,
        /// so that a button whose state is changed (e.g. programmatically) is disabled again.
        /// </summary>
        private void SetToolStripButtonTrialRestrictions()
        {
            // Each call adds another pair of handlers to every listed button; it is called once,
            // from InitializeErrorList.
            foreach (ToolStripButton button in _restrictionAffectedButtons)
            {
                button.CheckedChanged += ErrorLevelStateTrialRestrictionHandler;
                button.EnabledChanged += ErrorLevelStateTrialRestrictionHandler;
            }
        }

        /// <summary>
        /// Forces a restricted button back to disabled and unchecked whenever something changes
        /// either of those states, as long as the license is not Valid.
        /// </summary>
        private void ErrorLevelStateTrialRestrictionHandler(object sender, EventArgs e)
        {
            // do not apply this workaround to registered users, as this will
            // interfere with the normal updates of the states of the interface.
            if (SettingsManager.Instance.LicenseInfo.RegistrationState == LicenseInfo.RegistrationStates.Valid)
                return;

            ToolStripButton tsb = sender as ToolStripButton;
            if (tsb == null)
                return;

            // Both handlers are removed before the resets so the two assignments below do not
            // re-enter this method, then subscribed again.
            tsb.EnabledChanged -= ErrorLevelStateTrialRestrictionHandler;
            tsb.CheckedChanged -= ErrorLevelStateTrialRestrictionHandler;

            tsb.Enabled = false;
            tsb.Checked = false;

            tsb.EnabledChanged += ErrorLevelStateTrialRestrictionHandler;
            tsb.CheckedChanged += ErrorLevelStateTrialRestrictionHandler;
        }

        /// <summary>
        /// Gets current value of trial navigation clicks remaining. Creates registry key if not exists. Sets new value if requested.
        /// </summary>
        /// <param name="CurrentRemClicks">Value to set as current (provide 0 for getting value)</param>
        /// <param name="DecrementCurrent">Whether to decrement the value in database or not (must be false when setter is used non-zero value)</param>
        /// <returns>Current number of navigation counters remaining, may be 0</returns>
        private int GetSetRemainingClicks(int CurrentRemClicks, bool DecrementCurrent)
        {
            int RecValue = 0;
            // PRC holds the count plus TrialClickCountKey; the default -10 marks a missing value
            // and null a missing key.
            object oRegy = Microsoft.Win32.Registry.GetValue(Microsoft.Win32.Registry.CurrentUser.Name + "\\Software\\0fae5799-cec7-406e-bf47-b505e6fd695d", @"PRC", -10);
            if (oRegy == null || (int)oRegy == -10)
            {
                //registry record is not present at all:
                if (!DecrementCurrent)
                {
                    //this is normal creation of the new trial license : 
                    Microsoft.Win32.Registry.SetValue(Microsoft.Win32.Registry.CurrentUser.Name + "\\Software\\0fae5799-cec7-406e-bf47-b505e6fd695d", @"PRC", TrialClickCountKey + TrialInitialClickCount);
                    RecValue = TrialInitialClickCount;
                }
                else
                {
                    //this is an exception - decrementing from invalid values. Reset to zero:
                    Microsoft.Win32.Registry.SetValue(Microsoft.Win32.Registry.CurrentUser.Name + "\\Software\\0fae5799-cec7-406e-bf47-b505e6fd695d", @"PRC", TrialClickCountKey);
                    RecValue = 0;
                }
            }
            else
            {
                // Example: a stored 12355 gives 30 clicks.
                RecValue = ((int)oRegy) - TrialClickCountKey;

            }

            // Values outside 1 to 500 are forced to 0 without rewriting the registry, so every
            // later call that reads the same stored value ends here and returns 0 as well.
            if (RecValue <= 0 || RecValue > 500)
            {
                //defence for case of corrupt values :
                RecValue = 0;
                this.TrialClickCounter.Text = String.Format("Clicks remaining: {0}" + ((TrialExtensionReceived) ? "" : " (can be extended)"), RecValue);
            }
            else
            {
                // Compares the stored count with the caller's count. When the stored count minus
                // one is still at least the caller's value, a nonzero caller value or a decrement
                // rewrites PRC to zero clicks, while a plain read (0 and false) only updates the
                // label. Example: stored 30, caller 25 with decrement gives 29 >= 25, so PRC
                // becomes 12325 and 0 is returned.
                if (RecValue - 1 >= CurrentRemClicks)
                {
                    if (CurrentRemClicks != 0 || (CurrentRemClicks == 0 && DecrementCurrent == true))
                    {
                        //if decrement and expected - update value:
                        Microsoft.Win32.Registry.SetValue(Microsoft.Win32.Registry.CurrentUser.Name + "\\Software\\0fae5799-cec7-406e-bf47-b505e6fd695d", @"PRC", TrialClickCountKey);
                        RecValue = 0;
                        this.TrialClickCounter.Text = String.Format("Clicks remaining: {0}" + ((TrialExtensionReceived) ? "" : " (can be extended)"), RecValue);
                    }
                    else if(CurrentRemClicks == 0 && DecrementCurrent == false)
                    {
                        //if not decrement and expected - only report:
                        this.TrialClickCounter.Text = String.Format("Clicks remaining: {0}" + ((TrialExtensionReceived) ? "" : " (can be extended)"), RecValue);
                    }
                }
                else
                {
                    // Normal decrement: stored 30 and caller 30 fail 29 >= 30, so 29 is written
                    // and shown while 30 is returned, and DecrementTrialClicks lowers its own copy
                    // to 29.
                    Microsoft.Win32.Registry.SetValue(Microsoft.Win32.Registry.CurrentUser.Name + "\\Software\\0fae5799-cec7-406e-bf47-b505e6fd695d", @"PRC", (RecValue - 1) + TrialClickCountKey);
                    this.TrialClickCounter.Text = String.Format("Clicks remaining: {0}" + ((TrialExtensionReceived) ? "" : " (can be extended)"), RecValue - 1);
                }
                
            }
            // Returns the count as it was before this decrement, or 0 after a reset or an
            // out-of-range value.
            return RecValue;
        }

        /// <summary>
        /// Decrement on user activity on trial mode. Invoke trial window if count of clicks was reached.
        /// May be invoked extern, so don't erase history naming.
        /// </summary>
        public bool DecrementTrialClicks()
        {
            // With a Valid license no clicks are consumed and true is always returned.
            if (!SettingsManager.Instance.LicenseInfo.RegistrationState.Equals(LicenseInfo.RegistrationStates.Valid))
            {
                // Passing the in-memory count lets GetSetRemainingClicks notice a stored value
                // above it.
                TrialClicksRemaining = GetSetRemainingClicks(TrialClicksRemaining, true);
                // A result of 0, whether from exhaustion, a reset or an out-of-range value, blocks
                // the action and opens the extension request.
                if (TrialClicksRemaining <= 0)
                {
                    InvokeTrialWindow();
                    return false;
                }
                else
                {
                    // Mirrors the decrement already written to the registry, so memory and PRC
                    // agree again. Example: with 1 click left this returns true and leaves 0, and
                    // the next call blocks.
                    TrialClicksRemaining--;
                    return true;
                }
            }
            return true;
        }
        
        /// <summary>
        /// Invoke window with mail form for additional trial time anytime if error timer is ticked
        /// </summary>
        public void InvokeTrialWindow()
        {
            // Marshals through the grid's Invoke because it can be reached from non-UI threads,
            // for example via DecrementTrialClicks.
            if (this.EVBENORErrorList.InvokeRequired)
            {
                this.EVBENORErrorList.Invoke(new System.Action(this.InvokeTrialWindow));
                return;
            }

            // by default, restrict the modification of UI when the window appears
            this.SetInterfaceRestrictions(true);

            // The FormClosed handler rewrites the counter label, so changes made to
            // TrialClicksRemaining or TrialExtensionReceived while the dialog was open show up
            // when it closes.
            var window = new TrialExtensionRequest();
            window.FormClosed += this.TrialExtensionWindow_FormClosed;

            ProcessingEngine.PluginInstance.ShowModalDialogForIDE(window);
        }

        private void TrialExtensionWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.EVBENORToolStrip.InvokeRequired)
            {
                this.EVBENORToolStrip.Invoke(new FormClosedEventHandler(this.TrialExtensionWindow_FormClosed), sender, e);
                return;
            }
            // Same label format as GetSetRemainingClicks: the "(can be extended)" suffix appears
            // only until an extension is received.
            this.TrialClickCounter.Text = String.Format("Clicks remaining: {0}" + ((TrialExtensionReceived) ? "" : " (can be extended)"), TrialClicksRemaining);
        }
        #endregion // Service functions

        private void ShowOnlineHelpReminder()
        {
            if (!this._dontShowOnlineHelpRemider)
            {
                var frm = new ReminderDialog(Resources.OnlineHelpReminder, "HelpReminder");
                // The dialog object is created first and asked for DontShowAgain; it is shown only
                // when that is false, and the answer is cached so later calls skip creating it.
                this._dontShowOnlineHelpRemider = frm.DontShowAgain;
                if (!this._dontShowOnlineHelpRemider)
                    ProcessingEngine.PluginInstance.ShowModalDialogForIDE(frm);
            }
        }

        /// <summary>
        /// Sets visibility for the C# analysis button and the additional columns if necessary
        /// </summary>
        public void RefreshButtonAndColumnVisibility()
        {
            // Only visibility is set here; enabling and unchecking the same button for disabled
            // settings is done by UpdateAnalysisGroupButtonsEnebleability.
            this.toolStripButton_CS.Visible = Utility.SettingsContainVisibleCSErrors(SettingsManager.Instance.Settings);
            // force update it's state if we've disabled this possibillity globally in Settings
            this.EVBENORErrorList.SetColumnVisibility(8, SettingsManager.Instance.Settings.ColumnStates.FalseAlarm,
                                                  SettingsManager.Instance.Settings.FalseAlarmsEnabled);
        }

        /// <summary>
        /// Sets initial checked state for toolstrip buttons to values loaded from xml
        /// </summary>
        public void SetInitialToolstripButtonsCheckState()
        {
            // In GUI test mode the designer states (all checked) are left untouched.
            if (Utility.GUITestMode)
                return;

            // The type test skips labels, separators and other non-button items.
            foreach (object _item in EVBENORToolStrip.Items)
            {
                if (_item is ToolStripButton)
                {
                    ToolStripButton tool_button = (ToolStripButton)_item;
                    
                    // Next, Previous, Find and Filters keep their own state here;
                    // EVBENORToolStrip_ItemClicked, which maintains the saved list, skips only
                    // Next and Previous.
                    if (tool_button == this.toolStripButton_NextMsg )
                        continue;
                    
                    if (tool_button == this.toolStripButton_PrevMsg)
                        continue;

                    if (tool_button == this.toolStripButton_Find)
                        continue;

                    if (tool_button == this.toolStripButton_Filters)
                        continue;

                    // Self-testing forces every remaining button on, ignoring the saved list;
                    // otherwise a name found in UncheckedButtons unchecks the button and
                    // everything else is checked.
                    if (ProcessingEngine.Instance.InSelfTestingMode)
                        tool_button.Checked = true;
                    else if (SettingsManager.Instance.Settings.UncheckedButtons.Contains(tool_button.Name))
                        tool_button.Checked = false;
                    else
                    {
                        tool_button.Checked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Loads columns positions from xml settings
        /// </summary>
        private void SetInitialColPositions()
        {
            // An exception stops at the current column, leaving the rest with their previous
            // widths, and is reported through ProcessInternalError.
            try
            {
                // load columns states
                EVBENORErrorList.Columns.SetWidth(0, SettingsManager.Instance.Settings.ColumnStates.FavIcon);
                // Minimal and maximal width equal to the saved width fix the FavIcon column at
                // that size; the Level column below is fixed the same way.
                EVBENORErrorList.Columns[0].MinimalWidth  = SettingsManager.Instance.Settings.ColumnStates.FavIcon;
                EVBENORErrorList.Columns[0].MaximalWidth  = SettingsManager.Instance.Settings.ColumnStates.FavIcon;
                EVBENORErrorList.Columns[0].DataCell.Editor.EnableEdit = false;

                EVBENORErrorList.Columns.SetWidth(1, SettingsManager.Instance.Settings.ColumnStates.Level);
                EVBENORErrorList.Columns[1].MaximalWidth = SettingsManager.Instance.Settings.ColumnStates.Level;
                EVBENORErrorList.Columns[1].MinimalWidth = SettingsManager.Instance.Settings.ColumnStates.Level;
                EVBENORErrorList.Columns[1].DataCell.Editor.EnableEdit = false;

                // Hide columns  
                if (SettingsManager.Instance.Settings.ColumnStates.Order_IsVisible)
                {
                    EVBENORErrorList.Columns[2].MinimalWidth = SettingsManager.Instance.Settings.ColumnStates.Order;
                    EVBENORErrorList.Columns.SetWidth(2, SettingsManager.Instance.Settings.ColumnStates.Order);
                }
                else
                {
                    // A hidden ID column keeps a width of 5 instead of the saved width.
                    EVBENORErrorList.Columns[2].MinimalWidth = 5;
                    EVBENORErrorList.Columns.SetWidth(2, 5);
                }
                EVBENORErrorList.Columns[2].DataCell.Editor.EnableEdit = false;
                
                EVBENORErrorList.Columns.SetWidth(3, SettingsManager.Instance.Settings.ColumnStates.ErrorCode);
                EVBENORErrorList.Columns[3].MinimalWidth  = SettingsManager.Instance.Settings.ColumnStates.ErrorCode;
                EVBENORErrorList.Columns[3].DataCell.Editor.EnableEdit = false;

                EVBENORErrorList.Columns[4].DataCell.Editor.EnableEdit = false;
                // The Message column keeps a floor of 90 whatever the saved width is.
                EVBENORErrorList.Columns[4].MinimalWidth = 90;
                EVBENORErrorList.Columns.SetWidth(4, SettingsManager.Instance.Settings.ColumnStates.Message);

                if (SettingsManager.Instance.Settings.ColumnStates.Project_IsVisible)
                {
                    EVBENORErrorList.Columns[5].MinimalWidth = SettingsManager.Instance.Settings.ColumnStates.Project;
                    EVBENORErrorList.Columns.SetWidth(5, SettingsManager.Instance.Settings.ColumnStates.Project);
                }
                else
                {
                    EVBENORErrorList.Columns.SetWidth(5, 5);
                    EVBENORErrorList.Columns[5].MinimalWidth = 5;
                }

                EVBENORErrorList.Columns[5].DataCell.Editor.EnableEdit = false;


                EVBENORErrorList.Columns[6].DataCell.Editor.EnableEdit = false;
                EVBENORErrorList.Columns.SetWidth(6, SettingsManager.Instance.Settings.ColumnStates.ShortFile);
                EVBENORErrorList.Columns[6].MinimalWidth = SettingsManager.Instance.Settings.ColumnStates.ShortFile;
                
                EVBENORErrorList.Columns[7].DataCell.Editor.EnableEdit = false;
                EVBENORErrorList.Columns[7].MinimalWidth = SettingsManager.Instance.Settings.ColumnStates.Line;
                EVBENORErrorList.Columns.SetWidth(7, SettingsManager.Instance.Settings.ColumnStates.Line);

                // Column 8 is fixed at its saved width only when false alarms are enabled;
                // otherwise it is narrowed to 5, and RefreshButtonAndColumnVisibility also hides
                // it.
                if (SettingsManager.Instance.Settings.FalseAlarmsEnabled)
                {
                    EVBENORErrorList.Columns[8].MinimalWidth = SettingsManager.Instance.Settings.ColumnStates.FalseAlarm;
                    EVBENORErrorList.Columns[8].MaximalWidth = SettingsManager.Instance.Settings.ColumnStates.FalseAlarm;
                    EVBENORErrorList.Columns.SetWidth(8, SettingsManager.Instance.Settings.ColumnStates.FalseAlarm);
                }
                else
                {
                    EVBENORErrorList.Columns[8].MinimalWidth = 5;
                    EVBENORErrorList.Columns.SetWidth(8, 5);
                }

                EVBENORErrorList.Columns[8].DataCell.Editor.EnableEdit = false;
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }
        /// <summary>
        /// Function to control conditional formatting of the list
        /// </summary>
        /// <param name="column">Value of the column under cell is evaluated</param>
        /// <param name="gridRow">Datagrid internal row for speed</param>
        /// <param name="itemRow">Datagrid bounded logical row</param>
        /// <returns>Whether the specified cell must be striked out</returns>
        private bool StrikeOutEvaluateFunction(DataGridColumn column, int gridRow, object itemRow)
        {
            // Rows that are not DataRowView objects are never struck out.
            DataRowView rowView = itemRow as DataRowView;
            if (rowView == null)
                return false;

            // Index 16 is the field AddMessageToBase sets to true and the un-suppress handler sets
            // to false, so suppressed rows get the struck-out view on the Message column.
            if (rowView[16] != null) // if there is a record about retirement column, found this is correct record, not favourite-bound
                if ((bool)rowView[16]) // check whether current row is either retired or not
                    return true;

            return false;
        }

        private void CreateColumns(DataGridColumns columns)
        {
            try
            {

                // text cell left
                Cell text = new Cell();
                text.TextAlignment = DevAge.Drawing.ContentAlignment.TopLeft;
                text.WordWrap = false; // no wrapping!

                // text cell wrap
                Cell text_wrap = new Cell();
                text_wrap.TextAlignment = DevAge.Drawing.ContentAlignment.TopLeft;
                text_wrap.WordWrap = true; // allow wrapping!

                // text cell left
                Cell link = new SourceGrid.Cells.Views.Link();
                link.Font = new System.Drawing.Font(System.Drawing.SystemFonts.MessageBoxFont, System.Drawing.FontStyle.Underline);
                link.WordWrap = false; // no wrapping!
                link.TextAlignment = DevAge.Drawing.ContentAlignment.TopLeft;
                
                // numbers
                Cell number = new Cell();
                number.TextAlignment = DevAge.Drawing.ContentAlignment.TopLeft;

                // images
                Cell img = new Cell();
                img.ImageStretch = false;
                img.ImageAlignment = DevAge.Drawing.ContentAlignment.TopLeft;
                img.WordWrap = false; // no wrapping!

                // images
                Header header = new Header();
                header.ImageStretch = false;
                header.ImageAlignment = DevAge.Drawing.ContentAlignment.TopLeft;
                header.WordWrap = false; // no wrapping!

                // Cloned from the plain text view so only the font differs: one point larger than
                // the message box font and struck out.
                var textstrikened = text.Clone() as Cell;
                textstrikened.Font = new System.Drawing.Font(
                    System.Drawing.SystemFonts.MessageBoxFont.FontFamily,
                    System.Drawing.SystemFonts.MessageBoxFont.Size + 1,
                    System.Drawing.FontStyle.Strikeout);

                // The condition swaps in textstrikened for a Message cell whenever
                // StrikeOutEvaluateFunction returns true for its row.
                var cvstrikened = new ConditionView(textstrikened);
                cvstrikened.EvaluateFunction = StrikeOutEvaluateFunction;
                
                // Columns are added in index order 0 to 8, and the fixed indices used elsewhere (3
                // code, 5 project, 6 file, 7 line, 8 false alarm) depend on this order; the first
                // argument names the bound field.
                DataGridColumn dataGridColumn0 = EVBENORErrorList.Columns.Add("FavIcon", string.Empty, typeof(string));
                dataGridColumn0.DataCell.View = img;
                dataGridColumn0.HeaderCell.View = header;

                EVBENORErrorList.Columns.Add("Level",       string.Empty, typeof(uint)).DataCell.View = img;
                // Column 2 shows the DefaultOrder field under the caption ID and starts hidden
                // unless Order_IsVisible is set.
                DataGridColumn dataGridColumn1 = EVBENORErrorList.Columns.Add("DefaultOrder", @"ID", typeof(int));
                EVBENORErrorList.Columns[2].Visible = SettingsManager.Instance.Settings.ColumnStates.Order_IsVisible;
                dataGridColumn1.DataCell.View = number;

                // Column 3 uses the link view because clicking a code opens its help page in
                // EVBENORErrorList_MouseClick.
                EVBENORErrorList.Columns.Add("ErrorCode",   @"Code", typeof(string)).DataCell.View = link;
                DataGridColumn dataGridColumn2 = EVBENORErrorList.Columns.Add("Message",     @"Message", typeof(string));
                dataGridColumn2.DataCell.View = text_wrap;
                dataGridColumn2.Conditions.Add(cvstrikened);

                DataGridColumn dataGridColumn3 = EVBENORErrorList.Columns.Add("Project",     @"Project", typeof(string));
                EVBENORErrorList.Columns[5].Visible = SettingsManager.Instance.Settings.ColumnStates.Project_IsVisible;
                dataGridColumn3.DataCell.View = text;
                EVBENORErrorList.Columns.Add("ShortFile", @"File", typeof(string)).DataCell.View = text;
                EVBENORErrorList.Columns.Add("Line",      @"Line", typeof(string)).DataCell.View = text;
                
                DataGridColumn dataGridColumn4 = EVBENORErrorList.Columns.Add("FalseAlarm", string.Empty, typeof(string));
                dataGridColumn4.DataCell.View = img;
                dataGridColumn4.HeaderCell.View = header;
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }
        
        #region Data functions
        /// <summary>
        /// Count statistics and write it to a persistent storage 
        /// for further analysis
        /// </summary>
        public void WriteStatistics()
        {
            // The solution name without extension is the key; messages from GetMessages(true) plus
            // the suppressed ones are written with a UTC timestamp.
            var solutionName = Path.GetFileNameWithoutExtension(ProcessingEngine.PluginInstance.GetProjectGroupFilename());
            var errors =  _plogController.GetMessages(true);
            errors.AddRange(_plogController.GetSuppressedMessages());
            StatisticsManager.Instance.Write(solutionName, System.DateTime.UtcNow, errors);
        }

        public delegate void LogLoadEventHandler(object sender, LogLoadEventArgs e);

        public event LogLoadEventHandler ObmeRixLogLoadedSuccessfully;

        private delegate void UpdateEVBENORErrorList_Delegate(List<ErrorInfo> items, System.Drawing.Drawing2D.FillMode mode);

        /// <summary>
        /// Values match SaveFileDialog.FilterIndex, which is 1-based: the first filter entry writes
        /// the full log, the second the filtered one.
        /// </summary>
        private enum SelectedFilterIndex
        {
            FULL_PLOG = 1,
            FILTER_PLOG = 2
        }
        #endregion

        #region Plog Functions

        /// <summary>
        /// If dataview is binded that functions suppose that it shows results
        /// </summary>
        private void DataBindingUpdate()
        {
            // Used after appends while the grid stays bound; unlike DataBindingReConnect it does
            // not replace DataSource.
            _plogController.UpdateBindedTable(EVBENORErrorList);
        }

        /// <summary>
        /// If dataview is not binded that functions suppose that data has been cleared
        /// </summary>
        private void DataBindingReConnect()
        {
            if (EVBENORErrorList.InvokeRequired)
            {
                EVBENORErrorList.Invoke(new Action(DataBindingReConnect));
                return;
            }

            // Acts only when the grid is unbound, so a second call while bound does nothing.
            if (EVBENORErrorList.DataSource == null)
            {
                var dw = _plogController.GenerateBindedTable(_lastSortString);

                // The newly generated view, ordered by the saved sort string, replaces whatever
                // the grid showed before.
                EVBENORErrorList.DataSource = new BoundDataView(dw);
                GC.Collect();
            }
        }

        /// <summary>
        /// Clear grid from data
        /// </summary>
        private void DataBindingsDisconnect()
        {
            if (EVBENORErrorList.InvokeRequired)
            {
                EVBENORErrorList.Invoke(new Action(DataBindingsDisconnect));
                return;
            }

            // A null sort string keeps the previously saved order instead of clearing it.
            if (_plogController.SortString != null)
                _lastSortString = _plogController.SortString;

            // The controller's binding is reset before the grid drops its DataSource; the grid
            // shows no rows until DataBindingReConnect runs.
            _plogController.ResetTableBinding();
            EVBENORErrorList.DataSource = null;
        }

        /// <summary>
        /// Searches for an input string in the errorlist and highlights the line if found
        /// </summary>
        /// <param name="matchCase">Case insensitive search if false</param>
        /// <param name="searchUp">Search upwards when true, else downwards</param>
        /// <param name="wholeWords">Search the whole sentence if true, else search for a part</param>
        /// <param name="columnName">Column name to search in</param>
        /// <param name="textToFind">Value to search for</param>
        /// <returns>True if search succeded, else otherwise</returns>
        public bool FindTextInGridAndNavigateTo(bool matchCase, bool searchUp, bool wholeWords, string columnName, string textToFind)
        {
            using (new WaitCursor())
            {
                // Bring the EVBENOR window to the front
                ProcessingEngine.PluginInstance.BringEVBENORToolWindowToFront();    

                // A null search text becomes an empty string; everything else is escaped for LIKE
                // before being placed in the expression.
                string escapedText = textToFind == null ? string.Empty : EscapeLikeExpression(textToFind);
                string sqlFilterExpression = string.Empty;
                if (wholeWords == false)
                {
                    // Substring match, for example Message LIKE '*overflow*'.
                    sqlFilterExpression = columnName + " LIKE '*" + escapedText + "*'";
                }
                else
                {
                    // Whole-word mode covers the four positions of a space-delimited word: inside,
                    // at the start, at the end, or the whole value. Example: size matches "the
                    // size is" and "size" but not "size," since no pattern allows a comma after
                    // the word.
                    sqlFilterExpression = columnName + " LIKE '* " + escapedText + " *'"
                        + " OR " + columnName + " LIKE '" + escapedText + " *'"
                        + " OR " + columnName + " LIKE '* " + escapedText + "'"
                        + " OR " + columnName + " LIKE '" + escapedText + "'";
                }

                // Instance is this control while only one exists.
                SourceGrid.DataGrid grid = Instance.EVBENORErrorList;
                object[] selectedRows = grid.SelectedDataRows;
                List<int> selectedGridRows = new List<int>();
                // Grid row indices are data-source positions plus one for the header row; they are
                // recorded so the selection can be reapplied after the search.
                foreach (DataRowView item in selectedRows)
                {
                    selectedGridRows.Add(grid.Rows.DataSourceRowToIndex(item) + 1);
                }

                // The last selected row is the starting point; with nothing selected the first
                // data row (grid row 1) is used.
                DataRowView currentRowPosition = null;
                if (selectedRows != null && selectedRows.Length > 0)
                {
                    currentRowPosition = selectedRows.Last() as DataRowView;
                }

                if (currentRowPosition == null)
                {
                    currentRowPosition = grid.Rows.IndexToDataSourceRow(1) as DataRowView;
                }

                int currentRow = grid.Rows.DataSourceRowToIndex(currentRowPosition);

                // The loops below take the first result past the current row, so they rely on
                // these rows coming back in grid order.
                List<DataRowView> searchResults = _plogController.GetFilteredAndSortedRows(matchCase, sqlFilterExpression);

                // The earlier selection is reapplied before the results are checked, so a failed
                // search leaves it in place.
                foreach (int gridRowIndex in selectedGridRows)
                {
                    grid.Selection.SelectRow(gridRowIndex, true);
                }

                if (searchResults.Count == 0)
                {
                    return false;
                }

                // Downward: the first result after the current row wins. Example: current position
                // 4 and matches at 2, 7 and 9 select position 7, grid row 8.
                if (searchUp == false)
                {
                    foreach (DataRowView row in searchResults)
                    {
                        int gridRow = grid.Rows.DataSourceRowToIndex(row);
                        if (currentRow < gridRow)
                        {
                            grid.Selection.ResetSelection(true);
                            grid.Selection.FocusRow(gridRow + 1);
                            grid.Selection.SelectRow(gridRow + 1, true);
                            return true;
                        }
                    }
                }
                else
                {
                    // Upward: the list is reversed so the first result before the current row is
                    // the nearest one above it.
                    searchResults.Reverse();

                    foreach (DataRowView row in searchResults)
                    {
                        int gridRow = grid.Rows.DataSourceRowToIndex(row);
                        if (currentRow > gridRow)
                        {
                            grid.Selection.ResetSelection(true);
                            grid.Selection.FocusRow(gridRow + 1);
                            grid.Selection.SelectRow(gridRow + 1, true);
                            return true;
                        }
                    }
                }

                // No match in the chosen direction: there is no wrap-around, focus returns to the
                // current row and false is returned.
                grid.Selection.FocusRow(currentRow + 1);

                return false;
            }
        }

        /// <summary>
        /// Creates a converted string in CSV style
        /// </summary>
        /// <param name="line">Line to convert</param>
        /// <returns>Result of conversion</returns>
        string GetCurrentLineForCSVFormat(string line)
        {
            // The separator is looked up before quotes are doubled; a field is quoted when it
            // holds the culture's list separator or any double quote. Example: a"b becomes "a""b".
            int idx = line.IndexOf(CultureInfo.CurrentCulture.TextInfo.ListSeparator);
            line = line.Replace("\"", "\"\"");
            if (idx >= 0 || line.IndexOf('"') >= 0)
                return "\"" + line + "\"";

            return line;
        }

        /// <summary>
        /// Provides GUI-dependent mechanism to write errors to file
        /// </summary>
        public void SaveXMLLog(string param)
        {
            // Stays true only on success; finally uses it to record the written file as the
            // current log, and the cancel and failure paths clear it.
            bool showSaveDialog = true;
            string resultFileName = string.Empty;
            // Stays at the full-log entry when a path is passed in, since no dialog supplies a
            // filter index then.
            int filterIndex = (int)SelectedFilterIndex.FULL_PLOG;
            
            try
            {
                string defaultName = Path.GetFileNameWithoutExtension(ProcessingEngine.PluginInstance.GetProjectGroupFilename());
                if (String.IsNullOrEmpty(defaultName))
                {
                    // Fallback name when no solution is open or its name is empty.
                    defaultName = "EVBENOR-Studio-log";
                }

                if (!string.IsNullOrEmpty(param))
                {
                    resultFileName = param;
                    resultFileName = Utility.TrimFileName(resultFileName);
                }
                else
                {
                    SaveFileDialog sfd1 = new SaveFileDialog();
                    sfd1.AddExtension = true;
                    sfd1.DefaultExt = "plog";
                    sfd1.Filter = Utility.Filter;
                    sfd1.FileName = defaultName;

                    // The start folder is preset only when UseSolutionFolderAsInitial is on: the
                    // solution folder if no log folder is known, else the last log folder. The
                    // else belongs to the inner if.
                    if (SettingsManager.Instance.Settings.UseSolutionFolderAsInitial)
                        if (String.IsNullOrEmpty(CurrentLogDirectory))
                            sfd1.InitialDirectory = ProcessingEngine.PluginInstance.GetProjectGroupDirectory();
                        else
                            sfd1.InitialDirectory = CurrentLogDirectory;

                    sfd1.OverwritePrompt = true;

                    if (sfd1.ShowDialog() == DialogResult.OK)
                    {
                        resultFileName = sfd1.FileName;
                        filterIndex = sfd1.FilterIndex;
                    }
                    else
                    {
                        showSaveDialog = false;
                        return; // For the case we don't need to change CurrentLogFile, execution should return immediately
                    }
                }

                // A missing target folder is created before anything is written.
                if (!Directory.Exists(new FileInfo(resultFileName).DirectoryName))
                    Directory.CreateDirectory(new FileInfo(resultFileName).DirectoryName);

                // A file is written when the run comes from the command line, the extension equals
                // the log format, or one of the first two filter entries was chosen.
                if (ProcessingEngine.Instance.RunFromCommandLine ||
                    Path.GetExtension(resultFileName).Equals("." + Resources.EVBENORLogFormat, StringComparison.InvariantCultureIgnoreCase) ||
                    filterIndex == (int)SelectedFilterIndex.FULL_PLOG ||
                    filterIndex == (int)SelectedFilterIndex.FILTER_PLOG)
                {
                    CurrentLogDirectory = Path.GetDirectoryName(resultFileName);
                    string ideVersion = ProcessingEngine.PluginInstance.GetIDEVersion();
                    string projectDir = ProcessingEngine.PluginInstance.GetProjectGroupFilename();

                    WriteMode writeMode = WriteMode.Full;
                    // The second filter entry writes in Filtered mode; everything else writes
                    // Full.
                    if (filterIndex == (int)SelectedFilterIndex.FILTER_PLOG)
                    {
                        writeMode = WriteMode.Filtered;
                    }

                    try
                    {
                        _plogController.WritePlog(resultFileName, writeMode, projectDir, ideVersion);

                        // In command-line runs with suppressed messages, a second file in
                        // FullWithRetired mode is written next to the first. Example: out\log.plog
                        // also produces out\log_WithSuppressedMessages.plog.
                        if (ProcessingEngine.Instance.RunFromCommandLine && _plogController.RetiredMessagesCount > 0)
                        {
                            // The grid is unbound before the second write, and RefreshErrorList
                            // afterwards rebuilds the filters and rebinds it through
                            // ApplyGlogalFilters.
                            DataBindingsDisconnect();

                            // A relative result path gets no folder prefix, so the second file is
                            // written relative to the current directory, like the first.
                            string pathToLog = Path.IsPathRooted(resultFileName) 
                                ? Path.GetDirectoryName(resultFileName) + Path.DirectorySeparatorChar 
                                : string.Empty;
                            string suppressionsOnlyLogPath = pathToLog + Path.GetFileNameWithoutExtension(resultFileName)
                                + "_WithSuppressedMessages" + Path.GetExtension(resultFileName);

                            _plogController.WritePlog(suppressionsOnlyLogPath, WriteMode.FullWithRetired, projectDir, ideVersion);
                            RefreshErrorList();
                        }
                    }
                    catch (Exception exc)
                    {
                        // Write failures get their own message and clear showSaveDialog, so the
                        // finally block does not record this path as the current log.
                        showSaveDialog = false;
                        Utility.ErrorMessage(string.Format(Resources.UnableToWriteXML, resultFileName, exc.Message), 
                            EnvironmentUtils.GetAppName());
                    }
                }
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
                showSaveDialog = false;
            }
            finally
            {
                // Also runs after the cancel return inside the try; the flag is false then, so
                // LogModified and CurrentLogFile keep their values.
                if (showSaveDialog)
                {
                    LogModified = false;
                    CurrentLogFile = resultFileName;
                }
            }
        }

        /// <summary>
        /// Loads the log file given as the first element of the parameter array
        /// </summary>
        public void LoadXMLLog(object param)
        {
            // Stays true unless a failure path clears it; finally then records the log and raises
            // ObmeRixLogLoadedSuccessfully.
            bool showErrorMessage = true;
            bool isModified = false;
            // The argument must be an object array whose first element is the path; any other
            // shape returns without touching the list.
            object[] value = param as object[];
            if (value == null || value.Length < 1)
                return;
            
            string fileName = value[0] as string;
            if (fileName == null)
                return;

            try
            {
                // The toolbar is disabled for the whole load and re-enabled in finally, which runs
                // after this scope has ended.
                using (new ProcessingStarted())
                {
                    ToolStripEnable(false);
                    // The list and metadata are cleared and the grid unbound before reading, so
                    // ReadPlog fills empty tables.
                    ClearErrorList();
                    _plogController.ClearMetadataTable();
                    DataBindingsDisconnect();

                    string errText = string.Empty;
                    string projPath = string.Empty;

                    // On a read failure the tables are cleared again, the grid is rebound to the
                    // empty view and the error is shown; execution still continues through the
                    // metadata and filter steps below, but finally no longer records the file.
                    if (!_plogController.ReadPlog(fileName, out errText, out projPath))
                    {
                        ClearErrorList();
                        this.Invoke(new Action(() =>
                                                   {
                                                       _plogController.ClearMetadataTable();
                                                   }));
                        
                        DataBindingReConnect();
                        Utility.ErrorMessage(errText, EnvironmentUtils.GetAppName());
                        showErrorMessage = false;
                    }

                    // When the log carries solution metadata, the referenced solution is offered
                    // for opening if none is open, or a mismatch notice is shown if a different
                    // one is open; the comparison is case-insensitive after projPath is made
                    // absolute.
                    if (_plogController.IsMetadataPresent)
                    {
                        string message = string.Empty;
                        string caption = string.Empty;

                        message = Resources.IncorrectSolution;
                        caption = "solution";
                        
                        string projectDir = ProcessingEngine.PluginInstance.GetProjectGroupFilename();

                        if (!(ProcessingEngine.PluginInstance.IsProjectGroupOpen()))
                        {
                            string checkMessage =
                                string.Format(Resources.RelativeMarkerPresent, caption,
                                              SettingsManager.Instance.Settings.TransformPathToAbsolute(projPath));

                            // CheckRelativePathCorrectness can rewrite projPath through ref before
                            // it is opened.
                            if (ProcessingEngine.Instance.CheckRelativePathCorrectness(ref projPath, checkMessage))
                                ProcessingEngine.PluginInstance.OpenProjectInIDE(projPath);
                        }
                        else if (!projectDir.Equals(SettingsManager.Instance.Settings.TransformPathToAbsolute(projPath), StringComparison.InvariantCultureIgnoreCase))
                        {
                            Utility.InformationMessage(message);
                        }
                    }

                    CurrentLogDirectory = Path.GetDirectoryName(fileName);

                    // Rebinds and then applies the UI filters on the UI thread, followed by the
                    // GUI test snapshot.
                    DataBindingReConnect();
                    Action updater = ApplyUIFilters;
                    if (EVBENORErrorList.InvokeRequired)
                    {
                        EVBENORErrorList.Invoke(updater);
                    }
                    else
                    {
                        updater();
                    }

                    //Update TableData in case of non-standard results:
                    DumpTestData();
                }
            }
            catch (Exception error)
            {
                Utility.ErrorMessage(error.Message, EnvironmentUtils.GetAppName());
                showErrorMessage = false;
                DataBindingReConnect();
            }
            finally
            {
                // Runs on every path, including failures, so the toolbar never stays disabled.
                ToolStripEnable(true);
                if (showErrorMessage)
                {
                    this.LogModified = isModified;
                    ProcessingEngine.Instance.CurrentLogIsIncremental = false;
                    // With SaveModifiedLog set to Yes no current log file is recorded; otherwise
                    // the loaded path is.
                    CurrentLogFile = SettingsManager.Instance.Settings.SaveModifiedLog == SaveModifiedLogStates.Yes 
                        ? string.Empty 
                        : fileName;
                    // Raised only on the success path, after the log state has been updated.
                    OnLoadLog(this, new LogLoadEventArgs(fileName));
                }
            }
        }

        private void OnLoadLog(object sender, LogLoadEventArgs e)
        {
            // The delegate is copied to a local so a handler removed on another thread between the
            // null test and the call cannot cause a NullReferenceException.
            LogLoadEventHandler hndlr = ObmeRixLogLoadedSuccessfully;

            if (hndlr != null)
                hndlr(sender, e);

        }
        /// <summary>
        /// Appends messages to errorlist
        /// </summary>
        /// <param name="items">Messages collection to append</param>
        public void AppendMessagesToErrorList(IEnumerable<ErrorInfo> items)
        {
            try
            {
                // Count() enumerates the sequence once here and AppendMessages enumerates it
                // again, so the source must support being enumerated twice.
                if (items.Count() == 0)
                    return;

                ErrorInfo val;
                // val receives a message whose file path was not accepted; it is only logged in
                // the background and does not stop the append.
                var appended = _plogController.AppendMessages(items, out val);

                if (val != null)
                {
                    Utility.LogMessageFromExtensionInBackground(
                        string.Empty,
                        string.Format(Resources.IncorrectFilePathInMessage, val.FileName),
                        string.Empty);
                }

                // Nothing was added, so bindings, counters and selection stay as they are.
                if (!appended)
                    return;

                // The selection is captured on the UI thread before the bound table changes, so it
                // can be restored by data row afterwards.
                object[] selectedRowsBeforeUpdate = null;
                Action updateMenu = new Action(
                    () => selectedRowsBeforeUpdate = EVBENORErrorList.SelectedDataRows);

                if (EVBENORErrorList.InvokeRequired)
                {
                    EVBENORErrorList.Invoke(updateMenu);
                }
                else
                {
                    updateMenu();
                }

                // The bound table, counters and row heights are refreshed before the selection is
                // adjusted.
                DataBindingUpdate();
                UpdateToolstripButtons();
                EVBENORErrorList.AutoSizeVisibleRows();

                Action selectionUpdater = new Action(() =>
                                                         {
                                                             // If the last row recorded after the previous append
                                                             // is still selected, or nothing was appended since
                                                             // clearing, the selection jumps to the new last row
                                                             // and follows incoming messages; otherwise the
                                                             // user's rows are reselected. Example: 10 rows with
                                                             // row 10 selected and 3 appended select row 13.
                                                             if (EVBENORErrorList.Selection.IsSelectedRow(LastSelRow) ||
                                                                 (LastSelRow == 0))
                                                             {
                                                                 EVBENORErrorList.Selection.ResetSelection(true);
                                                                 EVBENORErrorList.Selection.SelectRow(
                                                                     EVBENORErrorList.Rows.Count - 1, true);
                                                             }
                                                             else
                                                             {
                                                                 if (selectedRowsBeforeUpdate.Length != 0)
                                                                 {
                                                                     EVBENORErrorList.Selection.ResetSelection(true);
                                                                     foreach (DataRowView dr in selectedRowsBeforeUpdate)
                                                                     {
                                                                         EVBENORErrorList.Selection.SelectRow(
                                                                             EVBENORErrorList.Rows.DataSourceRowToIndex(dr)
                                                                             + 1, true);
                                                                     }
                                                                 }
                                                             }
                                                             // Stores the new last grid row for the next append.
                                                             LastSelRow = EVBENORErrorList.Rows.Count - 1;
                                                         });

                if (EVBENORErrorList.InvokeRequired)
                {
                    EVBENORErrorList.Invoke(selectionUpdater);
                }
                else
                {
                    selectionUpdater();
                }
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        /// <summary>
        /// Shows and hides all retired messages depending on parameter
        /// </summary>
        /// <param name="param">Whether to show(true) or hide(false) all retired messages</param>
        public void EnableRetiredMessagesInErrorList(object param)
        {
            using (new WaitCursor())
            {
                DataBindingsDisconnect();
                // The argument must be a boxed bool and MoveAllRetiredRows receives its negation;
                // the grid is left unbound here, so a later reconnect, such as the one in
                // ApplyGlogalFilters, must restore it.
                bool show = (bool)param;
                _plogController.MoveAllRetiredRows(!show);
                DumpTestData();
            }
        }

        /// <summary>
        /// Adds all messages to retired messages
        /// </summary>
        /// <param name="dialog">Progress dialog reference</param>
        /// <param name="param">Retired records serialized in this instance of controller</param>
        public bool AddAllMessagesToBase(ProgressDialog dialog, object param)
        {
            try
            {
                DataBindingsDisconnect();
                // Each pair holds a project name (Key) and a data row; any other argument type
                // leaves rec null.
                IList<KeyValuePair<string, DataRow>> rec = param as IList<KeyValuePair<string, DataRow>>;
                // The current log label and path are cleared before any row changes.
                CurrentLogFile = string.Empty;

                foreach (var record in rec)
                {
                    // Cancelling stops between rows; rows already processed stay suppressed, and
                    // false reports the run as incomplete.
                    if(dialog.CancelRequested)
                        return false;

                    AddMessageToBase(record.Value, record.Key);
                    dialog.PerformProgress(1);
                }

                return true;
            }
            catch (MessageBaseException ex)
            {
                // A MessageBaseException, such as a path that cannot be made absolute, stops the
                // whole run with a message box, while a version mismatch is only logged.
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
        /// Adds one message to retired messages collection
        /// </summary>
        /// <param name="row">Row to process</param>
        /// <param name="sortedProjectName">Project under which this message was sent</param>
        private void AddMessageToBase(DataRow row, string sortedProjectName)
        {
            var error = DataTableUtils.ConvertDataRowtoErrorInfo(row);
            bool resolved = false;
            // The file path must resolve to absolute form; one that cannot be restored aborts with
            // MessageBaseException instead of storing an unresolved name.
            error.FileName = SettingsManager.Instance.Settings.TransformPathToAbsolute(error.FileName, out resolved);
            if (!resolved)
            {
                throw new MessageBaseException(String.Format(Resources.UnableToRestoreFullPath, error.FileName));
            }

            var activeMB = ProcessingEngine.Instance.RetiredMessageBase;
            // Each project name maps to its own suppress file; an empty result skips the row
            // without marking it.
            string pmbFilePath = ProcessingEngine.PluginInstance.GetSuppressFilePath(sortedProjectName);

            if (string.IsNullOrEmpty(pmbFilePath))
                return;

            // The row's Retired field (index 16) is set only when the base reports the message as
            // added.
            if (activeMB.AddMessage(pmbFilePath, error))
                _plogController.ModifyUnderlyingRow(row, 16, true);
        }

        /// <summary>
        /// Move all retired messages to corresponding container for it
        /// </summary>
        /// <param name="dialog">Dialog to draw progress on</param>
        /// <param name="param">Parameter is not used here</param>
        /// <returns>Whether operation was completed from the start and not canceled</returns>
        public bool SwapAllRetiredRows(ProgressDialog dialog, object param)
        {
            // Every row currently marked Retired is moved into the suppressed table, one progress
            // step each; param is ignored.
            var rec = _plogController.SelectRows("(Retired = 'true')");
            foreach (var row in rec)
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
        /// Creates ProgressDialog for adding all pending messages to retired messages
        /// </summary>
        public void SuppressAllMessages()
        {
            // Only rows not yet retired are processed, and the dialog total is their count,
            // advanced once per row.
            var messagesToPropagate = _plogController.GetSortedNonRetiredRows();
            ProgressDialog dialog = new ProgressDialog(messagesToPropagate.Count, Resources.RetireProgress,
                                                       "messages", true, false);
            // Rebinding and saving below run whether the action completed, was cancelled or
            // failed, so partial results are saved as well.
            dialog.PerformProgressAction(AddAllMessagesToBase, messagesToPropagate, null);

            DataBindingReConnect();
            ProcessingEngine.Instance.RetiredMessageBase.SaveAllProjects();
        }

        /// <summary>
        /// Remove retired messages for selected projects
        /// </summary>
        /// <param name="dialog">ProgressDialog reference</param>
        /// <param name="param">IEnumerable of projects</param>
        /// <returns></returns>
        public bool RemoveMessagesForSelectedProjects(ProgressDialog dialog, object param)
        {
            try
            {
                DataBindingsDisconnect();

                // Each item names its suppress file; the project's retired rows leave the table
                // only when RemoveProject reports a removal, and the grid stays unbound
                // afterwards.
                var col = param as IEnumerable<ProjectPathListItem>;
                foreach (var project in col)
                {
                    if (dialog.CancelRequested)
                        return false;

                    var activeMB = ProcessingEngine.Instance.RetiredMessageBase;

                    string pmbFilePath = project.PMBFilePath;
                    if (activeMB.RemoveProject(pmbFilePath))
                        _plogController.RemoveRetiredMessagesForProject(project.Name);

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
        /// Cleans error list and resets all statistics counters
        /// </summary>
        public void ClearErrorList()
        {
            try
            {
                // Re-enters on the UI thread; the grid binding is kept and only the tables behind
                // it are emptied.
                if (EVBENORErrorList.InvokeRequired)
                    EVBENORErrorList.Invoke(new Action(ClearErrorList));
                else
                {
                    _plogController.ClearDataTables();
                    UpdateToolstripButtons();
                    // Zero makes the next append select the last row.
                    LastSelRow = 0;
                    CurrentLogFile = string.Empty;
                }
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        #endregion

        #region Trial mode support

        /// <summary>
        /// Buttons that were disabled in settings, stay disabled based on that settings. 
        /// </summary>
        private void UpdateAnalysisGroupButtonsEnebleability()
        {
            if (EVBENORErrorList.InvokeRequired)
            {
                EVBENORErrorList.Invoke(new Action (UpdateAnalysisGroupButtonsEnebleability));
                return;
            }

            // Skipped while ProcessingStarted reports a run, leaving the buttons as
            // ToolStripEnable set them.
            if (ProcessingStarted.IsRunning)
                return;

            // An analyzer disabled in settings gets a disabled and unchecked button, so
            // ComposeAnalyzersFilter drops its messages; each change of Enabled raises
            // toolStripButtonGroupEnabledChanged, which adjusts the "disabled in options" tooltip
            // text.
            toolStripButton_64.Enabled = !SettingsManager.Instance.Settings.Disable64BitAnalysis;
            if (SettingsManager.Instance.Settings.Disable64BitAnalysis)
            {
                toolStripButton_64.Checked = false;
            }
            toolStripButton_Gen.Enabled = !SettingsManager.Instance.Settings.DisableGAAnalysis;
            if (SettingsManager.Instance.Settings.DisableGAAnalysis)
            {
                toolStripButton_Gen.Checked = false;
            }
            toolStripButton_CS.Enabled = !SettingsManager.Instance.Settings.DisableCSAnalysis;
            if (SettingsManager.Instance.Settings.DisableCSAnalysis)
            {
                toolStripButton_CS.Checked = false;
            }
            toolStripButton_OP.Enabled = !SettingsManager.Instance.Settings.DisableOPAnalysis;
            if (SettingsManager.Instance.Settings.DisableOPAnalysis)
            {
                toolStripButton_OP.Checked = false;
            }
        }

        #endregion
        #region Actions

        // Update captions when language is changed
        public void UpdateButtonTips()
        {
            try
            {
                if (EVBENORToolStrip.InvokeRequired)
                {
                    EVBENORToolStrip.Invoke(new System.Action(this.UpdateButtonTips));
                    return;
                }
                // Current key bindings are read every time, so the tips follow remapped shortcuts;
                // an empty binding leaves a tip without parentheses.
                string ToolTipText = ProcessingEngine.PluginInstance.GetKeyBindingsForCommand(ObmeRixGLobalCommands.AnalyzerOutputNavigateToNext);
                string ToolTipText_prev = ProcessingEngine.PluginInstance.GetKeyBindingsForCommand(ObmeRixGLobalCommands.AnalyzerOutputNavigateToPrevious);
                if (!String.IsNullOrEmpty(ToolTipText))
                    toolStripButton_NextMsg.ToolTipText = "Go to Next Message (" + ToolTipText + ")";
                else
                    toolStripButton_NextMsg.ToolTipText = "Go to Next Message";

                if (!String.IsNullOrEmpty(ToolTipText_prev))
                    toolStripButton_PrevMsg.ToolTipText = "Go to Previous Message (" + ToolTipText_prev + ")";
                else
                    toolStripButton_PrevMsg.ToolTipText = "Go to Previous Message";
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        
        /// <summary>
        /// Enables (true) or disables (false) buttons/menus for control
        /// </summary>
        /// <param name="enable">Whether to enable or disable items</param>
        private void ToolStripEnable(bool enable)
        {
            if (InvokeRequired)
            {
                this.Invoke(new Action<bool>(ToolStripEnable), enable);
                return;
            }
            // Every item, labels included, is switched. On re-enable, analyzer buttons disabled in
            // settings are turned off again, and while the trial handlers are subscribed they turn
            // restricted buttons back off as well.
            foreach (ToolStripItem item in EVBENORToolStrip.Items)
            {
                item.Enabled = enable;
            }
            if (enable)
            {
                UpdateAnalysisGroupButtonsEnebleability();
            }
        }

        /// <summary>
        /// Check or uncheck some tool buttons based on what analysis type had been run and how
        /// </summary>
        /// <param name="DepthLevel">The level to change as necessary</param>
        public void SetIncrementalAnalysisDepth(IncrementalDepthLevels DepthLevel)
        {
            if (InvokeRequired)
            {
                this.Invoke(new Action<IncrementalDepthLevels>(SetIncrementalAnalysisDepth), DepthLevel);
                return;
            }

            // Each depth checks the matching warning levels, unchecks the others and always
            // unchecks failures (level 0); Preserve_Current_Levels and unknown values return
            // without refreshing.
            switch (DepthLevel)
            {
                case IncrementalDepthLevels.Preserve_Current_Levels:
                    return;
                case IncrementalDepthLevels.Show_Level1_Only:
                    {
                        toolstrip_L1Warnings.Checked = true;
                        toolstrip_L2Warnings.Checked = false;
                        toolstrip_L3Warnings.Checked = false;
                        ToolStrip_Errors.Checked = false;
                        break;
                    }
                case IncrementalDepthLevels.Show_Level1_and_Level2:
                    {
                        toolstrip_L1Warnings.Checked = true;
                        toolstrip_L2Warnings.Checked = true;
                        toolstrip_L3Warnings.Checked = false;
                        ToolStrip_Errors.Checked = false;
                        break;
                    }
                case IncrementalDepthLevels.Show_All_Levels:
                    {
                        toolstrip_L1Warnings.Checked = true;
                        toolstrip_L2Warnings.Checked = true;
                        toolstrip_L3Warnings.Checked = true;
                        ToolStrip_Errors.Checked = false;
                        break;
                    }
                default:
                    return;
            }
            // refresh control
            RefreshErrorList();            
        }

        private void UpdateToolstripButtons()
        {
            if (InvokeRequired)
            {
                this.Invoke(new Action(UpdateToolstripButtons));
                return;
            }

            // Builds the suffix appended to each level clause: the analyzer and quick-filter part,
            // then the false-alarm clause in parentheses when false alarms are excluded. Example:
            // with both present the level-1 count uses (Level = 1) AND <ui part> AND (FalseAlarm
            // <> 'true').
            string and4 = string.Empty;
            string sqlStr4_tmp = string.Empty;
            string and_level4 = string.Empty;
            if (!String.IsNullOrEmpty(_uiNoFAandLevelsExpression))
            {
                and4 = and_token;
            }
            if (!String.IsNullOrEmpty(sqlStr4_FalseAlarms))
            {
                and_level4 = " AND (";
                sqlStr4_tmp = ")";
            }
            
            var levels = 
            and4 
            + this._uiNoFAandLevelsExpression
            + and_level4 
            + sqlStr4_FalseAlarms 
            + sqlStr4_tmp;
            
            // Counts use a level clause of their own, independent of which level buttons are
            // checked, so an unchecked level still shows its number.
            string groupBy = "Count(Level)";
            string showFA = "Count(FalseAlarm)";
            int errorsCount   = _plogController.CalculateMessageCount(groupBy, "(Level = 0)" + levels);
            int l1WarningCount = _plogController.CalculateMessageCount(groupBy, "(Level = 1)" + levels);
            int l2WarningCount = _plogController.CalculateMessageCount(groupBy, "(Level = 2)" + levels);
            int l3WarningCount = _plogController.CalculateMessageCount(groupBy, "(Level = 3)" + levels);
            // False alarms are counted against the UI part only, since the false-alarm exclusion
            // would otherwise remove every one of them.
            int showFaCount = _plogController.CalculateMessageCount(showFA, "FalseAlarm = 'true'" + and4 + this._uiNoFAandLevelsExpression);
            
            // DumpTestData reads these texts back by skipping the resource prefix plus one
            // character, or 3 characters for "FA:", so the prefix, space and count format must
            // stay as written.
            ToolStrip_Errors.Text = string.Format("Fails: {0}", errorsCount);
            toolstrip_L1Warnings.Text = string.Format(Resources.ButtonTextL1 + " {0}", l1WarningCount);
            toolstrip_L2Warnings.Text = string.Format(Resources.ButtonTextL2 + " {0}", l2WarningCount);
            toolstrip_L3Warnings.Text = string.Format(Resources.ButtonTextL3 + " {0}", l3WarningCount);
            toolStripLabelFalseAlarms.Text = string.Format("FA:{0}", showFaCount);

            // updating "false alarms" label apparitions
            toolStripLabelFalseAlarms.Visible = toolStripSeparator_FalseAlarms.Visible
                = SettingsManager.Instance.Settings.FalseAlarmsEnabled;
        }

        public int ComputeNumberOfRetiredRows()
        {
            // Counts rows whose Retired field is 'true'.
            return _plogController.CalculateMessageCount("Count(Analyzer)", "(Retired = 'true')");
        }

        /// <summary>
        /// Update all information about errors, rows count and other statistics
        /// </summary>
        public void RefreshErrorList()
        {
            if (InvokeRequired)
            {
                this.Invoke(new Action(RefreshErrorList));
                return;
            }
            
            // Analyzer buttons are settled first because the filters built next read their checked
            // states.
            UpdateAnalysisGroupButtonsEnebleability();

            //recompute filters:
            ApplyGlogalFilters();

            //apply pictures for buttons:
            RefreshButtonAndColumnVisibility();
        }
        #endregion

        #region internal actions
        /// <summary>
        /// Replaces special symbols to conform with escape pate filters
        /// </summary>
        /// <param name="Expression"></param>
        /// <returns></returns>
        private string EscapeLikeExpression(string Expression)
        {
            //Do the task according to http://dotnet-snippets.com/en/snippet/escape-string-for-sql-like-statement/276
            StringBuilder ResultStringBuilder = new StringBuilder(Expression);
            // Brackets and asterisks are wrapped in brackets so DataView LIKE treats them
            // literally, and single quotes are doubled for the string literal. Example: a*b'c
            // becomes a[*]b''c.
            StringBuilder NewResultStringBuilder = new StringBuilder(Expression.Length);
            for (int i = 0; i < ResultStringBuilder.Length; i++)
            {
                char c = ResultStringBuilder[i];
                if (c == ']' || c == '[' || c == '*')
                {
                    NewResultStringBuilder.Append("[" + c + "]");
                }
                else if (c == '\'')
                {
                    NewResultStringBuilder.Append("''");
                }
                else
                {
                    NewResultStringBuilder.Append(c);
                }
            }
            return NewResultStringBuilder.ToString();
        }

        private string ComposeKeywordFilter()
        {
            string sqlStr = string.Empty;
            foreach (string item in SettingsManager.Instance.Settings.Filters)
            {
                if (string.IsNullOrEmpty(item))
                    continue;

                // Every non-empty keyword hides messages containing it, joined with AND. Example:
                // foo and bar give (Message NOT LIKE '*foo*') AND (Message NOT LIKE '*bar*').
                sqlStr += "(Message NOT LIKE '*" + EscapeLikeExpression(item) + "*')";
                sqlStr += and_token;
            }

            if (!string.IsNullOrEmpty(sqlStr))
                sqlStr = sqlStr.Remove(sqlStr.Length - and_token.Length, and_token.Length);
            
            return sqlStr;
        }

        private string ComposeLevelsFilter()
        {
            string sqlStr = string.Empty;
            // The array position is the Level value written into the clause: 0 for failures, 1 to
            // 3 for the warning levels.
            bool[] levels = new bool[] { ToolStrip_Errors.Checked, toolstrip_L1Warnings.Checked, toolstrip_L2Warnings.Checked, toolstrip_L3Warnings.Checked };
            string equ = " = ";
            for (int i = 0; i < levels.Length; i++)
            {
                if (levels[i])
                    sqlStr += "Level" + equ + "'" + i + "'" + or_token;
            }

            // Example: failures and level 2 checked give Level = '0' OR Level = '2'.
            if (!String.IsNullOrEmpty(sqlStr))
                sqlStr = sqlStr.Remove(sqlStr.Length - or_token.Length, or_token.Length);

            // With no level checked this clause hides every row of levels 0 to 3; an empty string
            // would instead be skipped by UniteFilterGroups and show them all.
            if (String.IsNullOrEmpty(sqlStr))
                sqlStr += "Level NOT IN (0, 1, 2, 3)";
            return sqlStr;
        }

        private string ComposeDetectableErrorsFilter()
        {
            string sqlStr = string.Empty;
            string DisableDetectableErrors = SettingsManager.Instance.Settings.DisableDetectableErrors;

            // The setting is a space-separated list of codes. Example: "A1 B2 " is trimmed and
            // joined into ErrorCode NOT IN ('A1', 'B2').
            if (DisableDetectableErrors != null && !String.IsNullOrEmpty(DisableDetectableErrors.Trim()))
            {
                string separator = "', '";
                DisableDetectableErrors = DisableDetectableErrors.TrimEnd(' ');
                DisableDetectableErrors = DisableDetectableErrors.Replace("'", "''");
                DisableDetectableErrors = DisableDetectableErrors.Replace(" ", separator);
                sqlStr = "ErrorCode NOT IN ('" + DisableDetectableErrors + "')";
            }

            return sqlStr;
        }

        private string ComposeFalseAlarmsFilter()
        {
            string sqlStr = string.Empty;
            // With false alarms disabled, marked rows are hidden entirely; with them enabled no
            // clause is produced and they stay visible.
            if (!SettingsManager.Instance.Settings.FalseAlarmsEnabled)
            {
                sqlStr = "FalseAlarm <> 'true'";
            }

            return sqlStr;
        }
        
        private string ComposeAnalyzersFilter()
        {
            string sqlStr = string.Empty;
            // Positions line up with analyzerCodes below; the Unknown analyzer is always shown and
            // VivaMP never, whatever the buttons say.
            bool[] analysers = new bool[]
                                   {
                                       true,          // Unknown
                                       toolStripButton_64.Checked,         // Viva64
                                       false,         // VivaMP
                                       toolStripButton_Gen.Checked,        // General
                                       toolStripButton_OP.Checked,         // Optimization
                                       toolStripButton_CS.Checked          // Customer specific
                                   };
            CommonTypes.AnalyzerType[] analyzerCodes = new CommonTypes.AnalyzerType[]
                                                           {
                                                               CommonTypes.AnalyzerType.Unknown,                            // Unknown
                                                               CommonTypes.AnalyzerType.Viva64,                             // Viva64
                                                               CommonTypes.AnalyzerType.VivaMP,                             // VivaMP
                                                               CommonTypes.AnalyzerType.General,                            // General
                                                               CommonTypes.AnalyzerType.Optimization,                       // Optimization
                                                               CommonTypes.AnalyzerType.CustomerSpecific                    // Customer specific
                                                           };
            string equ = " = ";
            for (int i = 0; i < analysers.Length; i++)
                if (analysers[i])
                    sqlStr += "Analyzer" + equ + "'" + (int) analyzerCodes[i] + "'" + or_token;
            
            // The result is one Analyzer = '<integer value>' clause per enabled entry, joined with
            // OR; the trailing OR is cut off here.
            if (!String.IsNullOrEmpty(sqlStr))
                sqlStr = sqlStr.Remove(sqlStr.Length - or_token.Length, or_token.Length);

            if (String.IsNullOrEmpty(sqlStr))
                sqlStr += "Analyzer NOT IN (1, 2, 4, 5)";
            return sqlStr;
        }

        private string ComposeFileMasksFilter()
        {
            string sqlStr = string.Empty;

            for (int i = 0; i < SettingsManager.Instance.Settings.FileMasks.Length; i++)
            {
                string currValue = SettingsManager.Instance.Settings.FileMasks[i];
                // Masks are LIKE patterns against the short file name, so wildcards in them stay
                // active; only quotes and opening brackets are escaped. Example: *.h gives
                // ShortFile NOT LIKE '*.h'.
                currValue = currValue.Replace("'", "''").Replace("[", "[[]");
                if (string.IsNullOrEmpty(currValue))
                    continue;

                sqlStr += "ShortFile NOT LIKE '" + currValue + "'";
                sqlStr += and_token;
            }

            if (!String.IsNullOrEmpty(sqlStr))
                sqlStr = sqlStr.Remove(sqlStr.Length - and_token.Length, and_token.Length);
            
            return sqlStr;
        }

        private string ComposeDirMasksFilter()
        {
            string sqlStr = string.Empty;
            // Set when a mask equals the source tree root or one of its parent folders; every path
            // stored in root-relative form then falls under that mask, so a clause excluding the
            // root marker is added after the loop.
            bool rootNotIgnored = false;

            for (int i = 0; i < SettingsManager.Instance.Settings.PathMasks.Length; i++)
            {
                string currValue = SettingsManager.Instance.Settings.PathMasks[i];
                if (String.IsNullOrEmpty(currValue))
                    continue;

                string sourceTreeRoot = SettingsManager.Instance.Settings.SourceTreeRoot;

                if (!String.IsNullOrEmpty(sourceTreeRoot))
                {
                    // Example: root C:\src with mask C:\ sets the flag; a mask that lies inside
                    // the root instead gets an extra clause for its root-relative form.
                    if (sourceTreeRoot.Length >= currValue.Length &&
                        sourceTreeRoot.StartsWith(currValue, StringComparison.InvariantCultureIgnoreCase))
                    {
                        rootNotIgnored = true;
                    }
                    else if (currValue.StartsWith(sourceTreeRoot, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // A mask inside the source root is also matched in its root-relative form,
                        // which starts with ApplicationSettings.SourceTreeRootMarker.
                        string tail = ApplicationSettings.SourceTreeRootMarker + Path.DirectorySeparatorChar + currValue.Substring(sourceTreeRoot.Length);
                        sqlStr += "File NOT LIKE '*" + EscapeLikeExpression(tail) + "*' AND ";
                    }
                }
                
                // Each mask also hides any path containing it anywhere, with wildcards on both
                // sides after escaping.
                sqlStr += "File NOT LIKE '*" + EscapeLikeExpression(currValue) + "*'";
                sqlStr += and_token;
            }

            // The marker clause already ends with AND, so the removal below strips that one
            // instead of the last per-mask AND.
            if (rootNotIgnored)
                sqlStr += "File NOT LIKE '*" + EscapeLikeExpression(ApplicationSettings.SourceTreeRootMarker) + "*' AND ";

            if (!String.IsNullOrEmpty(sqlStr))
                sqlStr = sqlStr.Remove(sqlStr.Length - and_token.Length, and_token.Length);
            
            return sqlStr;
        }

        private string ComposeQuickFilters()
        {
            string sqlStr = string.Empty;
            string start_Codes = string.Empty;
            string start_Message = string.Empty;
            string start_Files = string.Empty;
            string start_Projects = string.Empty;

            // Each box matches as a substring in its own field, and the non-empty boxes are
            // combined with AND. Example: code V5 and file main give ErrorCode LIKE '*V5*' AND
            // File LIKE '*main*'.
            if (!String.IsNullOrEmpty(QFilterCodes))
                start_Codes = "ErrorCode LIKE '*" + EscapeLikeExpression(QFilterCodes) + "*'";
            
            if (!String.IsNullOrEmpty(QFilterMessages))
                start_Message = "Message LIKE '*" + EscapeLikeExpression(QFilterMessages) + "*'";
            
            if (!String.IsNullOrEmpty(QFilterFiles))
                start_Files = "File LIKE '*" + EscapeLikeExpression(QFilterFiles) + "*'";
            
            if (!String.IsNullOrEmpty(QFilterProjects))
                start_Projects = "Project LIKE '*" + EscapeLikeExpression(QFilterProjects) + "*'";

            string[] arr = new string[]
                               {
                                   start_Codes,
                                   start_Message,
                                   start_Files,
                                   start_Projects
                               };

            for (int i = 0; i < arr.Length; i++)
            {
                if (String.IsNullOrEmpty(arr[i]))
                    continue;

                sqlStr += arr[i];
                sqlStr += and_token;
            }

            if (!String.IsNullOrEmpty(sqlStr))
                sqlStr = sqlStr.Remove(sqlStr.Length - and_token.Length, and_token.Length);
            
            return sqlStr;
        }

        private string ComposeRetiredFilters()
        {
            string sqlStr = string.Empty;

            // While the controller keeps retired messages separated, rows still flagged Retired in
            // the main table are hidden too.
            if (_plogController.RetiredMessagesAreSeparated)
            {
                sqlStr = "Retired <> 'true'";
            }

            return sqlStr;
        }

        private string UniteFilterGroups(string[] filterGroups)
        {
            string resultFilter = string.Empty;
            for (int i = 0; i < filterGroups.Length; i++)
            {
                // Each non-empty group is wrapped in parentheses so OR clauses inside a group stay
                // inside it. Example: "A OR B", "" and "C" give (A OR B) AND (C); all empty gives
                // an empty string, meaning no filter.
                if  (!String.IsNullOrEmpty(filterGroups[i]))
                    resultFilter += "(" + filterGroups[i] + ")";
                else
                    continue;

                resultFilter += and_token;
            }

            if (!String.IsNullOrEmpty(resultFilter))
                resultFilter = resultFilter.Remove(resultFilter.Length - and_token.Length, and_token.Length);
            
            return resultFilter;
        }

        /// <summary>
        /// Update values of error types in gui buttons and apply changed filters
        /// </summary>
        private void ApplyUIFilters()
        {
            try
            {
                string sqlStr1_Levels          = ComposeLevelsFilter();
                            // Assigned to the field rather than a local because
                            // UpdateToolstripButtons reuses it for the level counts.
                            sqlStr4_FalseAlarms  = ComposeFalseAlarmsFilter();
                string sqlStr5_Analyzers        = ComposeAnalyzersFilter();
                string sqlStr6_UIFilters        = ComposeQuickFilters();

                string resultFilter = string.Empty;

                string[] filtersText = new string[]
                                      {
                                          sqlStr1_Levels,
                                          sqlStr4_FalseAlarms,
                                          sqlStr5_Analyzers,
                                          sqlStr6_UIFilters
                                      };

                resultFilter += UniteFilterGroups(filtersText);

                string[] UIFilters = new string[]
                                      {
                                          sqlStr5_Analyzers,
                                          sqlStr6_UIFilters
                                      };

                // Stored without the level and false-alarm clauses so each button count can add
                // its own level clause.
                this._uiNoFAandLevelsExpression = UniteFilterGroups(UIFilters);
                // The selection is cleared before the filter changes the visible rows.
                EVBENORErrorList.Selection.ResetSelection(false);
                
                // If the controller does not accept the filter, row sizes and counters keep their
                // previous state.
                if (!_plogController.SetBindedTableFilter(resultFilter))
                    return;
               
                EVBENORErrorList.AutoSizeVisibleRows();
                UpdateToolstripButtons();
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        /// <summary>
        /// Update ErrorMessage collection to show only appropriate messages and update filters
        /// </summary>
        private void ApplyGlogalFilters()
        {
            try
            {
                string sqlKeywordFilter = ComposeKeywordFilter();
                string sqlStr2_Detectable = ComposeDetectableErrorsFilter();
                string sqlStr3_FileMasks   = ComposeFileMasksFilter();
                string sqlStr4_DirMasks    = ComposeDirMasksFilter();
                string sqlStr5_RetiredFilter = ComposeRetiredFilters();

                string resultFilter = string.Empty;

                // Keyword clauses are already parenthesized one by one and joined only with AND,
                // so they are used without an extra wrapper.
                if (!String.IsNullOrEmpty(sqlKeywordFilter))
                    resultFilter = sqlKeywordFilter + and_token;

                string[] filters = new string[]
                                      {
                                          sqlStr2_Detectable,
                                          sqlStr3_FileMasks,
                                          sqlStr4_DirMasks,
                                          sqlStr5_RetiredFilter
                                      };

                string unitedFilters = UniteFilterGroups(filters);
                // Example: keywords K and united groups G give K AND G; no groups give K alone; no
                // keywords give G alone.
                resultFilter = String.IsNullOrEmpty(unitedFilters) ? sqlKeywordFilter : resultFilter + unitedFilters;
                
                // The grid is unbound while the full-table filter changes and rebound afterwards;
                // the UI filter then runs on the new binding.
                DataBindingsDisconnect();
                _plogController.SetFullTableFilter(resultFilter);
                DataBindingReConnect();

                ApplyUIFilters();
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        /// <summary>
        /// Updated information about non-visible errors
        /// </summary>
        public void UpdateTrayNotification()
        {
            // With exactly one visible row and RenewMessageIsPresent set, no notification is
            // shown.
            if ((VisibleRowsCount == 1) && _plogController.RenewMessageIsPresent)
                return;

            string ntText = string.Empty;
            // The singular text is used for one row and the formatted plural for any other count,
            // zero included.
            if (VisibleRowsCount == 1)
                ntText = Resources.NominalCaption + " " + Resources.NewMessagesInEVBENORWindow_one;
            else
                ntText = Resources.NominalCaption + " " + string.Format(Resources.NewMessagesInEVBENORWindow, VisibleRowsCount);

            tray_EVBENOR.ShowNotification(ntText, Resources.EVBENORTrayMessage, 10000);
        }

        /// <summary>
        /// Function deals with one of the crutches of architecture: a kind of duplicated ProcessingEngine.
        /// </summary>
        /// <param name="TargetLineHash_Cur">Hash of the source code line to search for</param>
        /// <returns></returns>
        public bool SearchForLine(uint TargetLineHash_Cur, uint TargetLineHash_Prev, uint TargetLineHash_Next)
        {
            // Navigation callers pass row fields 11, 10 and 12 as the current, previous and next
            // line hashes.
            return ProcessingEngine.PluginInstance.SearchForLine(TargetLineHash_Cur, TargetLineHash_Prev, TargetLineHash_Next);
        }

        /// <summary>
        /// Provides GUI mechanism to change focus by one in EVBENOR-Studio selected rows
        /// </summary>
        /// <param name="cycleNext">Whether to go to next or to previous message</param>
        public void CycleMessage(bool cycleNext)
        {
            try
            {
                if (EVBENORErrorList.InvokeRequired)
                {
                    EVBENORErrorList.Invoke(new System.Action<bool>(this.CycleMessage), cycleNext);
                    return;
                }

                // Two rows are the header plus one message; fewer means there is nothing to move
                // to.
                if (EVBENORErrorList.Rows.Count < 2)
                    return;

                // Reset cyclic navigation history before starting new order.
                CyclicNavigationHistory.Single.Reset();

                // With nothing selected the step lands on row 1 in both directions: 0 + 1 forward,
                // 2 - 1 backward.
                int increment = 1, startPos = 0;

                if (cycleNext == false)
                {
                    increment = -1; 
                    startPos = 2; // to prevent Rows.Count from going negative
                }
                
                // Otherwise the first selected grid row is the starting point.
                if (EVBENORErrorList.SelectedDataRows.Length != 0)
                    startPos = EVBENORErrorList.Selection.GetSelectionRegion().GetRowsIndex()[0];
                // Wrap-around: from the last row forward the start becomes 0 so the step lands on
                // row 1; from row 1 backward it becomes Rows.Count so the step lands on the last
                // row. Example: 5 messages (Rows.Count 6) going backward from row 1 select row 5.
                if ((startPos == EVBENORErrorList.Rows.Count - 1) & cycleNext)
                { 
                    EVBENORErrorList.Selection.SelectRow(startPos, false); 
                    startPos = 0; 
                }
                if ((startPos == 1) & (cycleNext == false))
                { 
                    EVBENORErrorList.Selection.SelectRow(startPos, false); 
                    startPos = EVBENORErrorList.Rows.Count; 
                }
                // The old row is deselected and the neighbour focused and selected.
                EVBENORErrorList.Selection.SelectRow(startPos, false);
                EVBENORErrorList.Selection.FocusRow(startPos + increment);
                EVBENORErrorList.Selection.SelectRow(startPos + increment, true);
                
                // Row fields used for navigation: 9 is the file path, 7 the 1-based line (made
                // 0-based here), and 10 to 12 the previous, current and next line hashes.
                object[] items = ((DataRowView)EVBENORErrorList.SelectedDataRows[0]).Row.ItemArray;
                string filePath = (string)items[9];
                int reportLine = (int)items[7] - 1;

                uint TargetLineHash_Cur = (uint)items[11];
                uint TargetLineHash_Prev = (uint)items[10];
                uint TargetLineHash_Next = (uint)items[12];
                
                // Delegate to Processing Engine everything related to error message navigation:

                if (DecrementTrialClicks() == false)
                    return;

                // The hash search runs only when the file opened and the cursor moved to the
                // reported line; it then looks at nearby lines for the stored fingerprint.
                if (ProcessingEngine.Instance.OpenRelativePathAndPerformNavigation(filePath, reportLine, 1))
                {
                    this.SearchForLine(TargetLineHash_Cur, TargetLineHash_Prev, TargetLineHash_Next);
                }

                DumpTestData();
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        /// <summary>
        /// Modify selected messages to add or remove fals mark
        /// </summary>
        /// <param name="toRemove">Whether to remove mark or add</param>
        private void UpdateFalseAlarms(bool toRemove)
        {
            try
            {
                object[] rows = this.EVBENORErrorList.SelectedDataRows;
                int[] rowIndices = this.EVBENORErrorList.Selection.GetSelectionRegion().GetRowsIndex();
                
                if (rows.Length != 0)
                {
                    // 1000 or more selected rows are refused, and 10 to 999 ask for confirmation
                    // first.
                    if (rows.Length >= 1000)
                    {
                        Utility.InformationMessage(Resources.TooManySelected);
                        return;
                    }
                    if (rows.Length >= 10)
                    {
                        if (Utility.QuestionMessage(string.Format(Resources.MarkWithoutReview, rows.Length)) == DialogResult.No)
                            return;
                    }
                    foreach (var row in rows)
                    {
                        DataRow valueRow = (row as DataRowView).Row;
                        ErrorInfo error = DataTableUtils.ConvertDataRowtoErrorInfo(valueRow);
                        error.FileName = SettingsManager.Instance.Settings.TransformPathToAbsolute(error.FileName);

                        // Rows whose code contains v00 in any case, or that are marked as trial,
                        // are skipped without consuming a click.
                        if (error == null || error.ErrorCode.ToLower().Contains("v00") || error.TrialMode)
                            continue;

                        // Each marked row costs a click; running out stops the loop with earlier
                        // rows already changed.
                        if (DecrementTrialClicks() == false)
                            return;

                        bool isModified = true;
                        if (toRemove) isModified = false;

                        bool result = false;

                        // if no codepage is used, and FA-comment processing fails, mark does not show.
                        if (toRemove)
                        {
                            result = ProcessingEngine.PluginInstance.PlaceFAMarkInCode(error, ProcessLineCommand.Remove);
                        }
                        else
                        {
                            result = ProcessingEngine.PluginInstance.PlaceFAMarkInCode(error, ProcessLineCommand.Insert);
                        }

                        // Field 8 (FalseAlarm) changes only when the source edit succeeded, and
                        // incremental logs are not flagged as modified.
                        if (result)
                        {
                            _plogController.ModifyUnderlyingRow(valueRow, 8, isModified);
                            if (!ProcessingEngine.Instance.CurrentLogIsIncremental)
                                this.LogModified = true;
                        }
                    }
                }
                else
                {
                    Utility.InformationMessage(Resources.SelectMessagesToMark);
                }

                // After marking while false alarms are hidden, the marked rows disappear, so the
                // selection moves to the row above the first selected one, or to row 1 when that
                // was the first.
                if (!toRemove && rowIndices.Length > 0)
                {
                    if (!SettingsManager.Instance.Settings.FalseAlarmsEnabled && this.EVBENORErrorList.Rows.Count > 2)
                    {
                        // go to next row if FA is disabled
                        if (rowIndices[0] > 1)
                        {
                            EVBENORErrorList.Selection.ResetSelection(false);
                            EVBENORErrorList.Selection.SelectRow((rowIndices[0] - 1), true);
                            EVBENORErrorList.Selection.FocusRow((rowIndices[0] - 1));
                        }
                        else
                        {
                            EVBENORErrorList.Selection.ResetSelection(false);
                            EVBENORErrorList.Selection.SelectRow(1, true);
                            EVBENORErrorList.Selection.FocusRow(1);
                        }
                    }
                }

                this.UpdateToolstripButtons();
                EVBENORErrorList.AutoSizeVisibleRows();
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }

        }

        /// <summary>
        /// Function processes line for marking a false alarm at line end
        /// This function is outside ProcessingEngine, because detection of value is based on data in EVBENORErrorList
        /// </summary>
        /// <param name="line">Line to process</param>
        /// <returns>Line with or without mark</returns>
        public string ProcessLineForFalseAlarmMark(string line, ErrorInfo ei, ProcessLineCommand cmd)
        {
            // The mark is //- followed by the code, for example //-A1 for code A1, and it is
            // inserted with a leading space.
            string sFA = "//-" + ei.ErrorCode;
            string sfaFull = " " + sFA;
            // Only the part from the last double quote onward, held in head, is searched or
            // edited, so mark-like text in an earlier string literal is left alone; without any
            // quote the whole line is head.
            int tailStart = line.LastIndexOf('"');
            string tail = string.Empty;
            string head = string.Empty;
            if (tailStart == -1)
            {
                head = line;
            }
            else
            {
                tail = line.Substring(0, tailStart);
                head = line.Substring(tailStart);
            }

            if (cmd == ProcessLineCommand.Remove)
            {
                // Removal tries the space-prefixed mark, then the tab-prefixed one, then the bare
                // mark, and deletes only the first whole match. Example: "x = 1; //-A1" becomes "x
                // = 1;".
                string sfaVeryFull = "\t" + sFA;
                if(IndexOfWholeMark(head, sfaFull) >= 0)
	            {
                    head = head.Remove(IndexOfWholeMark(head, sfaFull), sfaFull.Length);
	            }
                else if(IndexOfWholeMark(head, sfaVeryFull) >= 0)
                {
                    head = head.Remove(IndexOfWholeMark(head, sfaVeryFull), sfaVeryFull.Length);
                }
                else if (IndexOfWholeMark(head, sFA) >= 0)
                {
                    head = head.Remove(IndexOfWholeMark(head, sFA), sFA.Length);
                }
                return tail + head;
            }
            if (cmd == ProcessLineCommand.Insert)
            {

                // An existing whole mark in head returns the line unchanged, so repeated inserts
                // do not duplicate it; otherwise the mark goes at the very end.
                if (IndexOfWholeMark(head, sFA) >= 0)
                    return line;

                return line + sfaFull;
            }

            return line;
        }

        private static int IndexOfWholeMark(string text, string mark)
        {
            // Ordinal search that skips matches followed by a letter, digit or underscore, so
            // //-A1 does not match inside //-A10.
            int idx = text.IndexOf(mark, StringComparison.Ordinal);
            while (idx >= 0)
            {
                int end = idx + mark.Length;
                if (end >= text.Length || !(Char.IsLetterOrDigit(text[end]) || text[end] == '_'))
                    return idx;
                idx = text.IndexOf(mark, idx + 1, StringComparison.Ordinal);
            }
            return -1;
        }

        public bool FindLineInOpenDocument(uint TargetLineHash_Cur, uint TargetLineHash_Prev, uint TargetLineHash_Next, object Doc)
        {
            bool result = false;
            // A zero current-line hash means no fingerprint was stored, so no search is attempted.
            if (TargetLineHash_Cur == 0)
                return false;
            
            int currentLine = ProcessingEngine.PluginInstance.GetCurrentLineNumber(Doc);
            UInt32 hashThere = ErrorInfo.GetHashCodeEVBENOR(ProcessingEngine.PluginInstance.GetCurrentLineText(Doc));

            int topLine    = ProcessingEngine.PluginInstance.GetDocBorderLineNumber(Doc, TheEnd: false);
            int bottomLine = ProcessingEngine.PluginInstance.GetDocBorderLineNumber(Doc, TheEnd: true);
            // Fast path: the line under the cursor already has the target hash.
            if (hashThere == TargetLineHash_Cur)
            {
                ProcessingEngine.PluginInstance.MoveSelectionToLineInIDEDocument(Doc, currentLine);
                return true;
            }
            
            int selectLine = currentLine; bool firstTimeFlag = true;
            
            
            // With different previous and next hashes, lines are scanned outward up to 10 in each
            // direction looking for the exact hash; the line after a previous-line match or before
            // a next-line match is kept as a fallback, only for the first such hit.
            if (TargetLineHash_Next != TargetLineHash_Prev)
            {
                for (int i = 0; i <= 10; i++)
                {
                    if ((currentLine + i) <= bottomLine)
                    {
                        ProcessingEngine.PluginInstance.MoveSelectionToLineInIDEDocument(Doc, currentLine + i);
                        UInt32 hash = ErrorInfo.GetHashCodeEVBENOR(ProcessingEngine.PluginInstance.GetCurrentLineText(Doc));

                        if (hash == TargetLineHash_Cur)
                        {
                            ProcessingEngine.PluginInstance.MoveSelectionToLineInIDEDocument(Doc, currentLine + i);
                            result = true;
                            break;
                        }

                        // Example: the previous-line hash found at currentLine + 3 makes
                        // currentLine + 4 the fallback if no exact match turns up.
                        if ((hash == TargetLineHash_Prev) && (TargetLineHash_Prev != 0u))
                        {
                            if (firstTimeFlag && ((currentLine + i + 1) <= bottomLine))
                            {
                                selectLine = currentLine + i + 1;
                                firstTimeFlag = false;
                            }
                        }

                        if ((hash == TargetLineHash_Next) && (TargetLineHash_Next != 0u))
                        {
                            if (firstTimeFlag && ((currentLine + i - 1) <= bottomLine) 
                                              && ((currentLine + i - 1)  >= topLine))
                            {
                                selectLine = currentLine + i - 1;
                                firstTimeFlag = false;
                            }
                        }
                    }

                    if ((currentLine - i) >= topLine)
                    {
                        ProcessingEngine.PluginInstance.MoveSelectionToLineInIDEDocument(Doc, currentLine - i);
                        UInt32 hash = ErrorInfo.GetHashCodeEVBENOR(ProcessingEngine.PluginInstance.GetCurrentLineText(Doc));

                        if (hash == TargetLineHash_Cur)
                        {
                            ProcessingEngine.PluginInstance.MoveSelectionToLineInIDEDocument(Doc, currentLine - i);
                            result = true;
                            break;
                        }

                        if ((hash == TargetLineHash_Prev) && (TargetLineHash_Prev != 0u))
                        {
                            if (firstTimeFlag && ((currentLine - i + 1) >= topLine)
                                                && ((currentLine - i + 1) <= bottomLine))
                            {
                                selectLine = currentLine - i + 1;
                                firstTimeFlag = false;
                            }
                        }

                        if ((hash == TargetLineHash_Next) && (TargetLineHash_Next != 0u))
                        {
                            if (firstTimeFlag && ((currentLine - i - 1) >= topLine))
                            {
                                selectLine = currentLine - i - 1;
                                firstTimeFlag = false;
                            }
                        }
                    }

                    // After the tenth step without an exact hit the cursor goes to the fallback
                    // line, which is the starting line if nothing was found.
                    if (i == 10)
                    {
                        ProcessingEngine.PluginInstance.MoveSelectionToLineInIDEDocument(Doc, selectLine);
                    }
                }
            }
            else
            {
                // Equal previous and next hashes cannot place the target by neighbours alone;
                // hashes of lines -10 to +10 are stored at index 10 + offset for the pair check
                // below.
                UInt32[] hashArray = new UInt32[2 * 10 + 2]; // Pack the data
                for (int i = 0; i <= 10; i++)
                {
                    if ((currentLine + i) <= bottomLine)
                    {
                        ProcessingEngine.PluginInstance.MoveSelectionToLineInIDEDocument(Doc, currentLine + i);
                        UInt32 hash = ErrorInfo.GetHashCodeEVBENOR(ProcessingEngine.PluginInstance.GetCurrentLineText(Doc));
                        hashArray[10 + i] = hash;

                        if (hash == TargetLineHash_Cur)
                        {
                            ProcessingEngine.PluginInstance.MoveSelectionToLineInIDEDocument(Doc, currentLine + i);
                            result = true;
                            break;
                        }
                    }

                    if ((currentLine - i) >= topLine)
                    {
                        ProcessingEngine.PluginInstance.MoveSelectionToLineInIDEDocument(Doc, currentLine - i);
                        UInt32 hash = ErrorInfo.GetHashCodeEVBENOR(ProcessingEngine.PluginInstance.GetCurrentLineText(Doc));
                        hashArray[10 - i] = hash;

                        if (hash == TargetLineHash_Cur)
                        {
                            ProcessingEngine.PluginInstance.MoveSelectionToLineInIDEDocument(Doc, currentLine - i);
                            result = true;
                            break;
                        }
                    }

                    // Fingerprinting won't work in this case (a series of lines with identical hashes),
                    // just ensure that the cursor is moved to a line with identical hash at least.
                    if (i == 10)
                    {
                        // Without a previous-line hash there is nothing to pair, so the cursor
                        // returns to the starting line.
                        if (TargetLineHash_Prev == 0)
                        {
                            ProcessingEngine.PluginInstance.MoveSelectionToLineInIDEDocument(Doc, currentLine);
                            break;
                        }

                        // Looks for an offset whose neighbours match both stored hashes, next at
                        // offset + 1 and previous at offset - 1, below and above the start.
                        // Example: xc = 3 checks slots 14 and 12 for a target at currentLine + 3.
                        for (int xc = 1; xc <= (10 - 1); xc++)
                        {
                            if (hashArray[10 + 1 + xc] == TargetLineHash_Next)
                            {
                                if (hashArray[10 - 1 + xc] == TargetLineHash_Prev)
                                {
                                    ProcessingEngine.PluginInstance.MoveSelectionToLineInIDEDocument(Doc, currentLine + xc);
                                    firstTimeFlag = false;
                                    break;
                                }
                            }

                            if (hashArray[10 + 1 - xc] == TargetLineHash_Next)
                            {
                                if (hashArray[10 - 1 - xc] == TargetLineHash_Prev)
                                {
                                    ProcessingEngine.PluginInstance.MoveSelectionToLineInIDEDocument(Doc, currentLine - xc);
                                    firstTimeFlag = false;
                                    break;
                                }
                            }
                        }

                        // No neighbour pair matched, so the cursor returns to the starting line.
                        if (firstTimeFlag)
                        {
                            ProcessingEngine.PluginInstance.MoveSelectionToLineInIDEDocument(Doc, currentLine);
                        }
                    }
                }
            }

            // True only when a line with the exact current hash was selected; fallback placements
            // return false.
            return result;
        }

        /// <summary>
        /// Prepare the status representation of the interface at this time 
        /// (error state, toggles for analyzer and output levels, counts)
        /// for testing purposes.
        /// </summary>
        public void DumpTestData()
        {
            try
            {
                // Nothing is written outside GUI test mode.
                if (!Utility.GUITestMode)
                    return;

                //prepare datestamp:
                string OutputFileName = @"GUITestData.txt";
                string pathCommon = EnvironmentUtils.GetCurrentUserEVBENORDataFolder();
                string FilePath = pathCommon + Path.DirectorySeparatorChar + OutputFileName;

                if (!Directory.Exists(pathCommon))
                    Directory.CreateDirectory(pathCommon);

                //Test data consists of string parameters which are concatenated further
                string[] OutputStringList = new string[17];
                // Fields joined with ||: visible row count, failure button text, the three level
                // counts, the false-alarm count, the four level check states, false-alarm label
                // visibility, the 64, GA and OP check states, the selected short file and two
                // filler fields, 17 in all.
                OutputStringList[0] = (EVBENORErrorList.Rows.Count - 1).ToString();
                OutputStringList[1] = ToolStrip_Errors.Text;
                OutputStringList[2] = toolstrip_L1Warnings.Text.Substring(Resources.ButtonTextL1.Length + 1);
                OutputStringList[3] = toolstrip_L2Warnings.Text.Substring(Resources.ButtonTextL2.Length + 1);
                OutputStringList[4] = toolstrip_L3Warnings.Text.Substring(Resources.ButtonTextL3.Length + 1);
                OutputStringList[5] = toolStripLabelFalseAlarms.Text.Substring(3);
                OutputStringList[6] = ToolStrip_Errors.Checked.ToString();
                OutputStringList[7] = toolstrip_L1Warnings.Checked.ToString();
                OutputStringList[8] = toolstrip_L2Warnings.Checked.ToString();
                OutputStringList[9] = toolstrip_L3Warnings.Checked.ToString();
                OutputStringList[10] = toolStripLabelFalseAlarms.Visible.ToString();
                OutputStringList[11] = toolStripButton_64.Checked.ToString();
                OutputStringList[12] = toolStripButton_Gen.Checked.ToString();
                OutputStringList[13] = toolStripButton_OP.Checked.ToString();
                string QuickSelectedFile = " ";
                if (EVBENORErrorList.SelectedDataRows.Length != 0)
                {
                    DataRowView dr = EVBENORErrorList.SelectedDataRows[0] as DataRowView;
                    if (dr != null)
                    {
                        // Index 6 is ShortFile; the field falls back to a single space when
                        // nothing is selected or the name is empty.
                        string sff = dr.Row[6] as String;
                        if (!String.IsNullOrEmpty(sff))
                            QuickSelectedFile = sff;
                    }
                }
                OutputStringList[14] = QuickSelectedFile;
                OutputStringList[15] = " ";
                OutputStringList[16] = " "; // filler data to ensure minimal record length

                //one string with all information:
                string outPuTData = string.Join("||", OutputStringList);

                // The file is overwritten on every call, encoded as UTF-16 (Encoding.Unicode).
                File.WriteAllText(FilePath, outPuTData, Encoding.Unicode);
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        /// <summary>
        /// Searches for errors with entered ID, navigates to cell and sets focus to the line if found. Do not handles exceptions.
        /// </summary>
        /// <param name="ID">ID to search for</param>
        /// <returns>True if search completed without errors, else otherwise</returns>
        private bool NavigateToRowByID(int ID)
        {
            DataRowView drv = _plogController.FindInView(ID);
            if (drv != null)
            {
                // The data-source position plus one gives the grid row below the header.
                int rowIndex = EVBENORErrorList.Rows.DataSourceRowToIndex(drv);
                EVBENORErrorList.Selection.ResetSelection(true);
                EVBENORErrorList.Selection.SelectRow(rowIndex + 1, true);
                EVBENORErrorList.Selection.FocusRow(rowIndex + 1);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Parses extended line numbers that may give additional information on actual line position in file
        /// </summary>
        /// <param name="LineNumberExtension"></param>
        /// <returns>List of line numbers, or empty list</returns>
        private List<int> ParseExtendedLineNumbers(string LineNumberExtension)
        {
            List<int> result = new List<int>();

            // Comma-separated list; entries that do not parse as integers are dropped. Example:
            // "12, 40,x" gives 12 and 40.
            string[] numbersStrings = LineNumberExtension.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string item in numbersStrings)
            {
                int integerValue = 0;
                if (Int32.TryParse(item, out integerValue))
                {
                    result.Add(integerValue);
                }
            }

            return result;
        }

        /// <summary>
        /// Applies all possible colorings for EVBENOR-Studio Table from ColorThemeManager
        /// </summary>
        public void UpdateColorTheme()
        {
            try
            {
                // Every call recreates each column's header view, so header styling set elsewhere
                // is replaced by the theme.
                this.EVBENORErrorList.BackColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.GridBackground).Value;
                this.EVBENORErrorList.ForeColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.GridText).Value;

                foreach (DataGridColumn item in this.EVBENORErrorList.Columns)
		        {
                    if (ColorThemeManager.Manager.LoadedTheme == ColorThemeManager.DefaultThemeGUID)
                    {
                        // use the default header renderer to respect the system-wide theme settings
                        item.HeaderCell.View = new SourceGrid.Cells.Views.ColumnHeader();
                    }
                    else
                    {
                        // use the custom theme headers, solid-colored and with no pretty highlight
                        item.HeaderCell.View = new SourceGrid.Cells.Views.ColumnHeaderSolidBack();
                    }
                    // color terms for the header rows
                    item.HeaderCell.View.BackColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.GridHeaderBackground).Value;
                    item.HeaderCell.View.ForeColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.GridHeaderText).Value;

                    // color terms for the data fields
                    item.DataCell.View.BackColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.GridBackground).Value;
                    item.DataCell.View.ForeColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.GridText).Value;
                    // make False Alarm icon in "EVBENOR-Studio Table" be the same color as "EVBENOR-Studio Table" background
                    if (item.Index == 8)
                    {
                        item.DataCell.View.ForeColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.GridBackground).Value;
                    }
                    // alter link color specifically
                    if (item.Index == 3)
                    {
                        item.DataCell.View.ForeColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.GridLink).Value;
                    }
                    // update strikeout condition colors
                    foreach (ICondition item_cond in item.Conditions)
		            {
                        if (item_cond is ConditionView)
                        {
                            ((ConditionView)item_cond).View.BackColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.GridBackground).Value;
                            ((ConditionView)item_cond).View.ForeColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.GridText).Value;
                        }
		            }
                }
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
            finally
            {
                // repaint toolstrip
                this.EVBENORToolStrip.Refresh();
                // generally, repaint everything
                this.Refresh();
            }
        }

        #endregion
        #region controls events

        /// <summary>
        /// Responsible for sharing check-state data between analyzer buttons
        /// </summary>
        private void toolStripGroupButtonCheckedChanged(object sender, EventArgs e)
        {

            ToolStripButton sBtn = sender as ToolStripButton;

            if (sBtn == null)
                return;

            bool needUncheck = false;
            // && binds tighter than ||, so each line pairs a button with its own setting; a
            // matching button is unchecked, and the CheckedChanged that raises finds no further
            // change to make.
            if (sBtn == toolStripButton_Gen && SettingsManager.Instance.Settings.DisableGAAnalysis ||
                sBtn == toolStripButton_CS && SettingsManager.Instance.Settings.DisableCSAnalysis ||
                sBtn == toolStripButton_64 && SettingsManager.Instance.Settings.Disable64BitAnalysis ||
                sBtn == toolStripButton_OP && SettingsManager.Instance.Settings.DisableOPAnalysis)
            {
                needUncheck = true;
            }

            if (needUncheck)
            {
                sBtn.Checked = false;
            }
        }

        /// <summary>
        /// Toggle on availability
        /// </summary>
        private void toolStripButtonGroupEnabledChanged(object sender, EventArgs e)
        {
            if (ProcessingStarted.IsRunning)
                return;

            ToolStripButton sBtn = sender as ToolStripButton;
            if (sBtn == null)
                return;

            bool needModification = false;
            if (sBtn == toolStripButton_Gen)
                needModification = SettingsManager.Instance.Settings.DisableGAAnalysis;
            else if (sBtn == toolStripButton_CS)
                needModification = SettingsManager.Instance.Settings.DisableCSAnalysis;
            else if (sBtn == toolStripButton_64)
                needModification = SettingsManager.Instance.Settings.Disable64BitAnalysis;
            else if (sBtn == toolStripButton_OP)
                needModification = SettingsManager.Instance.Settings.DisableOPAnalysis;
            else
                return;

            // Appends the "disabled in options" text once when the setting disables that analyzer
            // and removes it otherwise; other buttons return before this point.
            sBtn.ToolTipText =
                (needModification) ? !(sBtn.ToolTipText.Contains(Resources.DisabledInOptions)) ? sBtn.ToolTipText += Resources.DisabledInOptions : sBtn.ToolTipText
                                   : sBtn.ToolTipText
                                         .Replace(Resources.DisabledInOptions, string.Empty);
        }

        /// <summary>
        /// Executes when control decides to repaint window contents, virtually updates all internal copies of values present in interface
        /// </summary>
        /// <param name="sender">Anything</param>
        /// <param name="arguments">No arguments</param>
        private void RefreshValues(object sender, EventArgs arguments)
        {
            // Only invalidates; displayed values are read again when the control repaints.
            this.Invalidate();
        }

        /// <summary>
        /// Remembers column width when column is changed
        /// </summary>
        private void ColWidthChanged(object sender, ColumnInfoEventArgs e)
        {
            try
            {
                // Widths are written only when all columns exist and the grid reports
                // ControlFullyPainted; hidden Project and ID columns keep their saved widths.
                if ((EVBENORErrorList.Columns.Count == ExpectedColumnCount) && (EVBENORErrorList.ControlFullyPainted))
                {
                    SettingsManager.Instance.Settings.ColumnStates.ErrorCode = EVBENORErrorList.Columns[3].Width;
                    SettingsManager.Instance.Settings.ColumnStates.ShortFile = EVBENORErrorList.Columns[6].Width;
                    SettingsManager.Instance.Settings.ColumnStates.Line = EVBENORErrorList.Columns[7].Width;

                    if (SettingsManager.Instance.Settings.ColumnStates.Project_IsVisible)
                        SettingsManager.Instance.Settings.ColumnStates.Project = EVBENORErrorList.Columns[5].Width;

                    if (SettingsManager.Instance.Settings.ColumnStates.Order_IsVisible)
                        SettingsManager.Instance.Settings.ColumnStates.Order = EVBENORErrorList.Columns[2].Width;

                    // Settings are saved on every width change.
                    SettingsManager.Instance.Save(string.Empty);
                }
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        /// <summary>
        /// Resize list of file paths in cell
        /// </summary>
        private void LstV_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                Control ctrl_Crator = sender as Control;
                // Any size change makes the list visible, then its host row is resized to fit it.
                ctrl_Crator.Visible = true;

                ListBox curListBox = sender as ListBox;
                if (curListBox == null)
                    return;

                LinkedControlValue lcv = EVBENORErrorList.LinkedControls.GetByControl(ctrl_Crator);
                if (lcv != null)
                {
                    if (!lcv.Control.IsDisposed)
                    {
                        // Example: 4 entries with ItemHeight 15 give a row height of 4 * 15 + 10 =
                        // 70.
                        int expectedHeight = curListBox.Items.Count * curListBox.ItemHeight + 10;
                        EVBENORErrorList.Rows.SetHeight(lcv.Position.Row, expectedHeight);
                    }
                }
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        /// <summary>
        /// Disposes containing list and navigates to alternative line on double click
        /// </summary>
        private void LstV_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                ListBox lstV = sender as ListBox;
                if (lstV == null)
                    return;
                if (lstV.SelectedItem == null)
                    return;
                int num;
                if (!Int32.TryParse(lstV.SelectedItem.ToString(), out num))
                    return;

                // The grid's first selected row supplies the file; the chosen number replaces its
                // reported line.
                object[] items = ((DataRowView)EVBENORErrorList.SelectedDataRows[0]).Row.ItemArray;
                string filePath = (string)items[9];
                int defLine = (int)items[7];

                if (DecrementTrialClicks() == false)
                    return;

                if (ProcessingEngine.Instance.OpenRelativePathAndPerformNavigation(filePath, num - 1, 1))
                {
                    // The hash search runs only when the chosen line equals the row's own line,
                    // since the stored hashes describe that line.
                    if (defLine == num)
                    {
                        uint TargetLineHash_Cur = (uint)items[11];
                        uint TargetLineHash_Prev = (uint)items[10];
                        uint TargetLineHash_Next = (uint)items[12];
                        this.SearchForLine(TargetLineHash_Cur, TargetLineHash_Prev, TargetLineHash_Next);
                    }
                }
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        /// <summary>
        /// Processes clicks on other than rows and columns of dataview
        /// </summary>
        private void EVBENORErrorList_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                EVBENORErrorList.StretchToControl(4);
                bool cleared = false;

                // Any open line-number list is disposed by the next click, and that click does
                // nothing else; only a click on the Line column with no list open creates a new
                // one.
                foreach (var control in EVBENORErrorList.LinkedControls)
                {
                    if (control != null)
                    {
                        if (control.Control != null)
                        {
                            if (!control.Control.IsDisposed)
                            {
                                control.Control.Dispose();
                                cleared = true;
                            }
                        }
                    }
                }
                if (cleared)
                    EVBENORErrorList.LinkedControls.Clear();

                if (EVBENORErrorList.Columns.ColumnAtPoint(e.X) == 7 && !cleared)
                {
                    DataRowView dr = (DataRowView)EVBENORErrorList.Rows.IndexToDataSourceRow(
                        EVBENORErrorList.Rows.RowAtPoint(e.Y).Value);

                    // Field 15 holds the extra line numbers; without any, a Line click does
                    // nothing.
                    string LineNumberExtension = dr[15] as string;
                    
                    if (String.IsNullOrEmpty(LineNumberExtension))
                        return;

                    List<int> lineNumbers = ParseExtendedLineNumbers(LineNumberExtension);
                    if (lineNumbers == null)
                        return;

                    if (lineNumbers.Count == 0)
                        return;

                    int maxRow = EVBENORErrorList.Rows.RowAtPoint(e.Y).Value;

                    ListBox lStr = new ListBox();
                    foreach (var item in lineNumbers)
                    {
                        lStr.Items.Add(item);
                    }
                    lStr.Visible = false;
                    lStr.SelectionMode = SelectionMode.One;
                    lStr.SizeChanged += LstV_SizeChanged;
                    lStr.MouseDoubleClick += LstV_MouseDoubleClick;

                    LinkedControlValue lcv = new LinkedControlValue(lStr, new Position(maxRow, 7));
                    EVBENORErrorList.LinkedControls.Add(lcv);
                    // The row is shrunk to height 1 and grows in LstV_SizeChanged to fit the list.
                    EVBENORErrorList.Rows.SetHeight(maxRow, 1);
                }
                else if (EVBENORErrorList.Columns.ColumnAtPoint(e.X) == 3)
                {
                    // A click on the Code column opens the help page for that code in an IDE
                    // window; the renewal marker maps to a fixed page name and the help language
                    // setting picks the language path.
                    string addr = (string)
                                  ((DataRowView) EVBENORErrorList.Rows.IndexToDataSourceRow(
                                      EVBENORErrorList.Rows.RowAtPoint(e.Y).Value)).
                                      Row.ItemArray[3];
                    if (String.IsNullOrEmpty(addr))
                        return;

                    if (addr.Equals(Resources.RenewMarker, StringComparison.InvariantCultureIgnoreCase))
                        addr = "renewal";

                    string share = "http://www.analyzer-help.example/en/{0}";
                    if (SettingsManager.Instance.Settings.HelpLanguage == IntegratedHelpLanguage.Russian)
                        share = "http://www.analyzer-help.example/ru/{0}";

                    string Addr = string.Format(share, addr);
                    ProcessingEngine.PluginInstance.OpenURLInIDEWindow(Addr);
                }
                else if (EVBENORErrorList.Columns.ColumnAtPoint(e.X) == 0)
                {
                    DataRowView drv = (DataRowView)
                                      EVBENORErrorList.Rows.IndexToDataSourceRow(
                                          EVBENORErrorList.Rows.RowAtPoint(e.Y).Value);
                    bool value = false;
                    // Toggles field 0, the favourite flag; DBNull counts as false, so the first
                    // click sets it to true.
                    if (drv[0] == DBNull.Value)
                        value = true;
                    else
                        value = !(bool) drv[0];
                    _plogController.ModifyUnderlyingRow(drv.Row, 0, value);

                    if (!ProcessingEngine.Instance.CurrentLogIsIncremental)
                        this.LogModified = true;
                }

                EVBENORErrorList.AutoSizeVisibleRows();
            }
            catch (NullReferenceException)
            {
                // occurs on click in "no messages present" mode. 
                return;
            }
            catch (InvalidOperationException)
            {
                // occurs whenver click occurs outside table rows, simply ignore
                return;
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        #endregion
        #region component events

        /// <summary>
        /// Updates global columns widths after displaying dataview
        /// </summary>
        private void DynamicErrorList_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // One-time setup on the first paint with all columns present: minimal widths,
                // column visibility and the Columns menu checks are synced from settings, then the
                // handler unsubscribes itself.
                if ((EVBENORErrorList.Columns.Count == ExpectedColumnCount) && (!EVBENORErrorList.ControlFullyPainted))
                {
                    // Code, File and Line columns cannot be narrowed below 30.
                    int expmax = 30;

                    EVBENORErrorList.Columns[7].MinimalWidth = expmax;
                    EVBENORErrorList.Columns[6].MinimalWidth = expmax;
                    EVBENORErrorList.Columns[3].MinimalWidth = expmax;

                    EVBENORErrorList.Columns[5].Visible = SettingsManager.Instance.Settings.ColumnStates.Project_IsVisible;
                    EVBENORErrorList.Columns[2].Visible = SettingsManager.Instance.Settings.ColumnStates.Order_IsVisible;

                    projectsToolStripMenuItem.Checked = SettingsManager.Instance.Settings.ColumnStates.Project_IsVisible;
                    iDToolStripMenuItem.Checked = SettingsManager.Instance.Settings.ColumnStates.Order_IsVisible;

                    if (!EVBENORErrorList.Columns[5].Visible)
                        EVBENORErrorList.Columns[5].MinimalWidth = 5;
                    else
                        EVBENORErrorList.Columns[5].MinimalWidth = expmax;

                    if (!EVBENORErrorList.Columns[2].Visible)
                        EVBENORErrorList.Columns[2].MinimalWidth = 5;
                    else
                        EVBENORErrorList.Columns[2].MinimalWidth = expmax;

                    if (!EVBENORErrorList.Columns[8].Visible)
                        EVBENORErrorList.Columns[8].MinimalWidth = 5;
                    else
                        EVBENORErrorList.Columns[8].MinimalWidth = SettingsManager.Instance.Settings.ColumnStates.FalseAlarm;

                    EVBENORErrorList.Paint -= new PaintEventHandler(DynamicErrorList_Paint);
                }

                // Runs on every paint this handler receives, including the one that unsubscribes
                // it.
                UpdateButtonTips();
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        /// <summary>
        /// Forces update of the errorlist
        /// </summary>
        private void ToolStrip_Errors_Click(object sender, EventArgs e)
        {
            using (new WaitCursor())
            {
                // The designer leaves CheckOnClick off, so the button toggles its own state here
                // before the filter is rebuilt and the test snapshot written; the other level and
                // analyzer buttons work the same way.
                ToolStrip_Errors.Checked = !ToolStrip_Errors.Checked;
                ApplyUIFilters();
                DumpTestData();
            }
        }

        /// <summary>
        /// Forces update of the errorlist
        /// </summary>
        private void toolstrip_Warnings_Click(object sender, EventArgs e)
        {
            using (new WaitCursor())
            {
                toolstrip_L1Warnings.Checked = !toolstrip_L1Warnings.Checked;
                ApplyUIFilters();
                DumpTestData();
            }
        }

        /// <summary>
        /// Navigates to appropriate line on doubleclick
        /// </summary>
        private void EVBENORErrorList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                object[] rowData = EVBENORErrorList.SelectedDataRows;
                if (rowData == null || rowData.Length == 0)
                    return;

                // The help reminder appears before any check, even when the row turns out not to
                // navigate.
                this.ShowOnlineHelpReminder();

                DataRowView curRow = (DataRowView)rowData[0];
                object[] items = curRow.Row.ItemArray;
                string filePath = (string)items[9];
                string shortFile = (string)items[6];
                int Line = (int)items[7] - 1; // due to index/number

                // Field 2 is the row ID (DefaultOrder).
                int internalMark = (int)items[2];
                uint TargetLineHash_Cur = (uint)items[11];
                uint TargetLineHash_Prev = (uint)items[10];
                uint TargetLineHash_Next = (uint)items[12];

                if (String.IsNullOrEmpty(filePath) || String.IsNullOrEmpty(filePath.Trim()))
                    return;

                // Trial placeholder rows carry "TRIAL RESTRICTION" as short file and their own ID
                // as path; while clicks remain they are refused without consuming one.
                if (SettingsManager.Instance.LicenseInfo.RegistrationState != LicenseInfo.RegistrationStates.Valid &&
                    this.TrialClicksRemaining > 0 &&
                    shortFile.Equals("TRIAL RESTRICTION") &&
                    filePath.Equals(internalMark.ToString()))
                {
                    Utility.InformationMessage(Resources.TrialNavigationFail);
                    return;
                }

                if (DecrementTrialClicks() == false)
                    return;

                string detatchedLineReferences = items[15] as string;
                int[] coromulev = null;

                // Two or more extra line numbers in field 15 make repeated double-clicks on the
                // same row step through them with CyclicNavigationHistory; the hash search is
                // skipped then because the target is no longer the reported line.
                bool hasCyclicReferences = !String.IsNullOrEmpty(detatchedLineReferences)
                                            && CyclicNavigationHistory.TryParseLineExt(detatchedLineReferences, out coromulev)
                                            && coromulev != null
                                            && coromulev.Length >= 2;

                // The row is keyed by its DataRow hash code; the 1-based line goes in and the
                // result is made 0-based again.
                int reporterLine = hasCyclicReferences
                    ? CyclicNavigationHistory.Single.GetNextLineNumber(curRow.Row.GetHashCode(), /* 1-based line */ Line + 1, coromulev) - 1
                    : Line;

                if (ProcessingEngine.Instance.OpenRelativePathAndPerformNavigation(filePath, reporterLine, 1))
                {
                    if (!hasCyclicReferences)
                        this.SearchForLine(TargetLineHash_Cur, TargetLineHash_Prev, TargetLineHash_Next);
                }

                DumpTestData();
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        /// <summary>
        /// Navigates to appropriate lines using Home, End, Ctrl+A, Ctrl+C on keyboard
        /// </summary>
        private void EVBENORErrorList_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            try
            {
                // Only the header row means no messages, so keys pass through untouched.
                if (EVBENORErrorList.Rows.Count <= 1)
                    return;

                // End and Home select the last or first data row; Alt combinations are left alone.
                if (e.KeyValue == (int)Keys.End && e.Alt == false)
                {
                    EVBENORErrorList.Selection.FocusRow(EVBENORErrorList.Rows.Count - 1);
                    EVBENORErrorList.Selection.SelectRow(EVBENORErrorList.Rows.Count - 1, true);
                }

                if (e.KeyValue == (int)Keys.Home && e.Alt == false)
                {
                    EVBENORErrorList.Selection.FocusRow(1);
                    EVBENORErrorList.Selection.SelectRow(1, true);
                }

                if (e.Control && e.KeyValue == (int)Keys.A)
                {
                    // Ctrl+A selects a range from row 1 to the last row; in row selection mode
                    // that covers whole rows.
                    Position start = new Position(1, 1);
                    Position end   = new Position(EVBENORErrorList.Rows.Count - 1, 1);
                    var range = new Range(start, end);
                    EVBENORErrorList.Selection.SelectRange(range, true);
                }

                if (e.Control && (e.KeyValue == (int)Keys.C || e.KeyValue == (int)Keys.Insert))
                {
                    // Ctrl+C or Ctrl+Insert copies one line per row: code, message, the project
                    // text before the first % when that column is shown, short file and line.
                    var selectedRows = EVBENORErrorList.SelectedDataRows;
                    StringBuilder buffer = new StringBuilder(selectedRows.Length);
                    int intendedRowsCount = 0;

                    foreach (var rowView in selectedRows)
                    {
                        var rowValues = (rowView as DataRowView).Row.ItemArray;

                        var diag = (string)rowValues[3];
                        buffer.Append(diag);
                        buffer.Append(" ");
                        buffer.Append((string)rowValues[4]);
                        buffer.Append(" ");
                        if (EVBENORErrorList.Columns[5].Visible)
                        {
                            var proj = (string)rowValues[5];
                            if (!String.IsNullOrEmpty(proj))
                            {
                                buffer.Append(proj.Split('%')[0]);
                                buffer.Append(" ");
                            }
                        }
                        buffer.Append((string)rowValues[6]);
                        buffer.Append(" ");
                        buffer.Append((int)rowValues[7]);
                        buffer.Append(Environment.NewLine);
                        // Only rows with a non-blank code count toward the copy limit.
                        if (!String.IsNullOrWhiteSpace(diag))
                            intendedRowsCount++;

                        // Without a Valid license, copying stops after 20 coded rows when more
                        // than 20 are selected, and the text is framed with truncation notes at
                        // top and bottom.
                        if (intendedRowsCount == 20 &&
                            selectedRows.Length > 20
                            && SettingsManager.Instance.LicenseInfo.RegistrationState != LicenseInfo.RegistrationStates.Valid)
                        {
                            // trim and append message that trial shortcomings are active
                            buffer.Insert(0, "<" + Resources.TruncatedClipboard + ">" + Environment.NewLine + Environment.NewLine);
                            buffer.AppendLine();
                            buffer.AppendLine("<" + Resources.TruncatedClipboard + ">");
                            break;
                        }
                    }

                    var data = buffer.ToString().Trim();

                    // silently do nothing if there is nothing to put on clipboard/
                    // happens on some Windows Vista/7 systems
                    if (String.IsNullOrEmpty(data))
                        return;

                    // Copies with up to 10 attempts 100 ms apart, and the data stays on the
                    // clipboard after this process exits.
                    Clipboard.SetDataObject(data, true, 10, 100);
                    buffer.Length = 0;
                    GC.Collect(); 
                }
            }
            catch (ExternalException error)
            {
                // Clipboard failures are recognised by their message text and reported to the
                // user; other ExternalExceptions go to internal error handling.
                if (error.Message.ToLower().Contains("clipboard operation"))
                    Utility.ErrorMessage(Resources.ClipboardFail, EnvironmentUtils.GetAppName());
                else
                    Utility.ProcessInternalError(error);
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        /// <summary>
        /// Forces update of the errorlist
        /// </summary>
        private void toolStrip_L2Warnings_Click(object sender, EventArgs e)
        {
            using (new WaitCursor())
            {
                toolstrip_L2Warnings.Checked = !toolstrip_L2Warnings.Checked;
                ApplyUIFilters();
                DumpTestData();
            }
        }

        /// <summary>
        /// Forces update of the errorlist
        /// </summary>
        private void toolStrip_L3Warnings_Click(object sender, EventArgs e)
        {
            using (new WaitCursor())
            {
                toolstrip_L3Warnings.Checked = !toolstrip_L3Warnings.Checked;
                ApplyUIFilters();
                DumpTestData();
            }
        }

        /// <summary>
        /// Moves focus to next message
        /// </summary>
        private void toolStripButton_NextMsg_Click(object sender, EventArgs e)
        {
            this.CycleMessage(true);
        }

        /// <summary>
        /// Moves focus to previous message
        /// </summary>
        private void toolStripButton_PrevMsg_Click(object sender, EventArgs e)
        {
            this.CycleMessage(false);
        }

        /// <summary>
        /// Copies selected rows to clipboard
        /// </summary>
        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Reuses the Ctrl+C handling by sending the keystroke to whichever control has
                // focus.
                if (EVBENORErrorList.SelectedDataRows.Length != 0)
                    SendKeys.SendWait("^c");
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }
        
        /// <summary>
        /// Removes false mark from all selected rows
        /// </summary>
        private void removeFalseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.UpdateFalseAlarms(true);
            DumpTestData();
        }

        /// <summary>
        /// Removes all selected rows from the bases of retired messages
        /// </summary>
        private void removeFromRetiredMessagesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                object[] rows = EVBENORErrorList.SelectedDataRows;
                if (rows == null || rows.Length == 0)
                    return;

                // More than 1000 selected rows are refused; here exactly 1000 is still accepted,
                // unlike in UpdateFalseAlarms.
                if (rows.Length > 1000)
                {
                    Utility.InformationMessage(Resources.TooManySelected);
                    return;
                }

                var currentBase = ProcessingEngine.Instance.RetiredMessageBase;

                using (new WaitCursor())
                {
                    foreach (DataRowView row in rows)
                    {
                        // A row missing from the controller's table aborts the operation at that
                        // row; rows before it have already been processed.
                        if (!_plogController.RowIsPresentInTable(row.Row))
                            throw new ObmeRixException(Resources.DataSourceOutOfSync);
                        
                        // Retired is cleared in the table before the base is updated, even if no
                        // base removal follows.
                        _plogController.ModifyUnderlyingRow(row.Row, 16, false);

                        ErrorInfo error = DataTableUtils.ConvertDataRowtoErrorInfo(row.Row);
                        error.FileName = SettingsManager.Instance.Settings.TransformPathToAbsolute(error.FileName);

                        bool removed = false;
                        // Messages without projects use the suppress file for the empty project
                        // name; others are removed from each project's file, and the removal
                        // counts if any of them succeeds.
                        if (error.ProjectNames.Count == 0)
                        {
                            string pmbFilePath = ProcessingEngine.PluginInstance.GetSuppressFilePath(string.Empty);

                            if (!string.IsNullOrEmpty(pmbFilePath) && currentBase.RemoveMessage(pmbFilePath, error))
                                removed = true;
                        }
                        else
                        {
                            foreach (var projNm in error.ProjectNames)
                            {
                                string pmbFilePath = ProcessingEngine.PluginInstance.GetSuppressFilePath(projNm);

                                if (currentBase.RemoveMessage(pmbFilePath, error))
                                    removed = true;
                            }
                        }

                        if (removed)
                            _plogController.RemoveFromSuppressedTable(error);
                    }
                }

                // Bases are saved once after the loop and the global filters rebuilt, so rows
                // shown or hidden by the retired filter update.
                currentBase.SaveAllProjects();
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
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        /// <summary>
        /// Adds all selected rows to appropriate bases of retired messages
        /// </summary>
        private void addSelectedMessagesToSuppressionBaseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The confirmation is asked before the selection is checked, so it appears even
                // when nothing is selected.
                if (Utility.QuestionMessage(Resources.SuppressMessagesConfirmation) == DialogResult.No)
                    return;

                using (new WaitCursor())
                {
                    object[] rows = EVBENORErrorList.SelectedDataRows;
                    if (rows == null || rows.Length == 0)
                        return;

                    if (rows.Length > 1000)
                    {
                        Utility.InformationMessage(Resources.TooManySelected);
                        return;
                    }

                    foreach (DataRowView row in rows)
                    {
                        if (!_plogController.RowIsPresentInTable(row.Row))
                            throw new ObmeRixException(Resources.DataSourceOutOfSync);

                        ErrorInfo error = DataTableUtils.ConvertDataRowtoErrorInfo(row.Row);

                        // Already retired messages are skipped; the others are added once for each
                        // project they belong to, a message of no project (the Standalone's) under the
                        // empty project name, from which Un-suppress takes it back.
                        if (error.IsRetired)
                            continue;

                        foreach (var proj in error.ProjectNames.DefaultIfEmpty(string.Empty))
                            AddMessageToBase(row.Row, proj);
                    }

                    // With retired messages kept separate, every selected row is passed to the
                    // move, including rows skipped above as already retired.
                    if (_plogController.RetiredMessagesAreSeparated)
                        foreach (DataRowView row in rows)
                            _plogController.MoveRetiredRowToSuppressedTable(row.Row);
                }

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
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        /// <summary>
        /// Marks all selected messages as false alarms
        /// </summary>
        private void markSelectedErrorsAsFalseAlarmsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.UpdateFalseAlarms(false);
            DumpTestData();
        }

        /// <summary>
        /// Sets filter for 64-bit errors
        /// </summary>
        private void toolStripButton_64_Click(object sender, EventArgs e)
        {
            using (new WaitCursor())
            {
                toolStripButton_64.Checked = !this.toolStripButton_64.Checked;
                ApplyUIFilters();
                DumpTestData();
            }
        }

        /// <summary>
        /// Sets filter for customer specific errors
        /// </summary>
        private void toolStripButton_CS_Click(object sender, EventArgs e)
        {
            using (new WaitCursor())
            {
                toolStripButton_CS.Checked = !this.toolStripButton_CS.Checked;
                ApplyUIFilters();
                DumpTestData();
            }
        }

        /// <summary>
        /// Sets filter for general analysis errors
        /// </summary>
        private void toolStripButton_Gen_Click(object sender, EventArgs e)
        {
            using (new WaitCursor())
            {
                toolStripButton_Gen.Checked = !this.toolStripButton_Gen.Checked;
                ApplyUIFilters();
                DumpTestData();
            }
        }

        /// <summary>
        /// Sets filter for optimization errors
        /// </summary>
        private void toolStripButton_OP_Click(object sender, EventArgs e)
        {
            using (new WaitCursor())
            {
                toolStripButton_OP.Checked = !this.toolStripButton_OP.Checked;
                ApplyUIFilters();
                DumpTestData();
            }
        }

        /// <summary>
        /// Sets project column visibility when context menu is clicked
        /// </summary>
        private void SetColumnVisibilityHandler(object sender, EventArgs e)
        {
            try
            {
                ToolStripMenuItem clickedItem = sender as ToolStripMenuItem;
                // The menu item toggles itself; the new state is saved into the column settings
                // and applied with the saved width.
                clickedItem.Checked = !clickedItem.Checked;

                int columnId = -1, width = -1;
                if (clickedItem.Equals(projectsToolStripMenuItem))
                {
                    columnId = 5;
                    width = SettingsManager.Instance.Settings.ColumnStates.Project;
                    SettingsManager.Instance.Settings.ColumnStates.Project_IsVisible = clickedItem.Checked;
                }
                else if (clickedItem.Equals(iDToolStripMenuItem))
                {
                    columnId = 2;
                    width = SettingsManager.Instance.Settings.ColumnStates.Order;
                    SettingsManager.Instance.Settings.ColumnStates.Order_IsVisible = clickedItem.Checked;
                }

                EVBENORErrorList.SetColumnVisibility(columnId, width, clickedItem.Checked);
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        /// <summary>
        /// Places a TODO comment in the line of the selected message
        /// </summary>
        private void addTODOItemToTaskListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                object[] rows = EVBENORErrorList.SelectedDataRows;
                // Acts only when exactly one row is selected, so the loop runs once.
                if (rows.Length == 1)
                {
                    foreach (DataRowView rowview in rows)
                    {
                        if (DecrementTrialClicks() == false)
                            return;
                        
                        DataRow row = rowview.Row;
                        ErrorInfo error = DataTableUtils.ConvertDataRowtoErrorInfo(row);
                        error.FileName = SettingsManager.Instance.Settings.TransformPathToAbsolute(error.FileName);

                        // The returned text is the edited line, or null to stop; its hash replaces
                        // field 11 so later navigation finds the edited line.
                        string result = ProcessingEngine.PluginInstance.PlaceTODOMArkInCode(error);

                        if (result == null)
                            return;

                        UInt32 value = ErrorInfo.GetHashCodeEVBENOR(result);
                        _plogController.ModifyUnderlyingRow(row, 11, value);
                    }
                }
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        /// <summary>
        /// Hide specific error type for all projects and save base
        /// </summary>
        private void AddToUndetectMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                object[] rows = EVBENORErrorList.SelectedDataRows;
                if (rows.Length == 1)
                {
                    foreach (DataRowView rowview in rows)
                    {
                        // workaround for non-standard behaviour of DataGrid
                        bool selectNext = false;
                        DataRowView reselectNext = null;

                        DataRow row = rowview.Row;
                        // Grid index of the selected row, the start for finding a later row with a
                        // different code to select after hiding.
                        int i = this.EVBENORErrorList.Rows.DataSourceRowToIndex(rowview);
                        
                        string add = (string)row.ItemArray[3];
                        if (!string.IsNullOrEmpty(add))
                        {
                            if (Utility.QuestionMessage(string.Format(Resources.HideAllConfirm, add)) == DialogResult.Yes)
                            {
                                // Scans forward two rows ahead for the first row whose code
                                // differs from the one being hidden; that row survives the new
                                // filter and is selected afterwards.
                                for (; i < this.EVBENORErrorList.Rows.Count - 2; i++)
                                {
                                    
                                    string nextadd = string.Empty;
                                    if (i > 1 && i < this.EVBENORErrorList.Rows.Count - 2)
                                        reselectNext = this.EVBENORErrorList.Rows.IndexToDataSourceRow(i + 2) as DataRowView;
                                    // if rownumber+2 is still withing rows range
                                    if (reselectNext != null)
                                        nextadd = (string)reselectNext.Row.ItemArray[3];
                                    
                                        if (!string.IsNullOrEmpty(nextadd))
                                        {
                                            if (!add.Equals(nextadd, StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                selectNext = true;
                                                break;
                                            }
                                        }
                                }
                                // Adds the code to the disabled list in settings, refilters, then
                                // saves the settings.
                                Common.ModifyDetactableErrors(
                                    ref SettingsManager.Instance.Settings.DisableDetectableErrors, add, false);
                                ApplyGlogalFilters();
                                SettingsManager.Instance.Save(string.Empty);
                            }
                            else
                            {
                                return;
                            }
                            if (selectNext)
                            {
                                this.EVBENORErrorList.Selection.FocusRow(EVBENORErrorList.Rows.DataSourceRowToIndex(reselectNext) + 1);
                                this.EVBENORErrorList.Selection.SelectRow(EVBENORErrorList.Rows.DataSourceRowToIndex(reselectNext) + 1, true);
                            }
                            else if (this.EVBENORErrorList.Rows.Count > 2)
                            {
                                // Without such a row the last row is selected when at least one
                                // message remains.
                                this.EVBENORErrorList.Selection.FocusRow(this.EVBENORErrorList.Rows.Count - 1);
                                this.EVBENORErrorList.Selection.SelectRow(this.EVBENORErrorList.Rows.Count - 1, true);
                            }
                        }
                    }
                }
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        /// <summary>
        /// Updates menu items enabling and visibility
        /// </summary>
        private void EVBENORContextMenuStrip_Opened(object sender, EventArgs e)
        {
            try
            {
                bool areThereRows = EVBENORErrorList.Rows.Count > 1;

                this.navigateToIDToolStripMenuItem.Visible = areThereRows;
                object[] rows = EVBENORErrorList.SelectedDataRows;
                EVBENORErrorList.Selection.GetSelectionRegion();


                bool hasAnySelectedRows = rows.Length != 0;
                copyToolStripMenuItem.Visible = hasAnySelectedRows;
                markSelectedErrorsAsFalseAlarmsToolStripMenuItem.Enabled = hasAnySelectedRows;
                removeFalseToolStripMenuItem.Enabled = hasAnySelectedRows;

                removeFromRetiredMessagesToolStripMenuItem.Enabled = hasAnySelectedRows;
                // Un-suppress is offered only while retired messages stay in the main table.
                removeFromRetiredMessagesToolStripMenuItem.Visible = !this._plogController.RetiredMessagesAreSeparated;

                toolStripSeparator5.Visible = copyToolStripMenuItem.Visible || navigateToIDToolStripMenuItem.Visible;

                // For a single row, items that need a code are hidden when the code is empty or
                // the renewal marker, and the folder submenu is rebuilt; any other selection hides
                // them all.
                if (rows.Length == 1)
                {
                    string pathRes = string.Empty;
                    bool hasCode = true;
                    AddToUndetectMenuItem.Visible = true;

                    foreach (var rowview in rows)
                    {
                        DataRow row = ((DataRowView)rowview).Row;
                        string diag = (string)row["ErrorCode"];
                        pathRes = SettingsManager.Instance.Settings.TransformPathToAbsolute((string)row["File"]);
                        if (String.IsNullOrEmpty(diag) || diag == Resources.RenewMarker)
                        {
                            AddToUndetectMenuItem.Visible = false;
                            addTODOItemToTaskListToolStripMenuItem.Visible = false;
                            toolStripSeparator8.Visible = false;
                            hasCode = false;
                            break;
                        }
                        AddToUndetectMenuItem.Text = string.Format(Resources.HideAllTypeErrors, diag);
                    }

                    sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem.Visible = true;
                    addTODOItemToTaskListToolStripMenuItem.Visible = hasCode;
                    toolStripSeparator8.Visible = hasCode;

                    if (pathRes != null && !String.IsNullOrEmpty(pathRes.Trim()))
                    {
                        hideAllMessagesFromToolStripMenuItem.Visible = true;
                        string curPath = pathRes;
                        // Folders keep the separator of the message's file (a backslash from Common.GetErrorInfo),
                        // whichever one Path.GetDirectoryName gives back ('/' under Mono).
                        char separator = pathRes.Contains("\\") ? '\\' : Path.DirectorySeparatorChar;
                        // Lists the file and then each parent folder with a trailing separator;
                        // the last entry, the root, is removed after the loop. Example: C:\a\b.cpp
                        // gives C:\a\b.cpp and C:\a\.
                        do
                        {
                            hideAllMessagesFromToolStripMenuItem.DropDownItems.Add(
                                (curPath.Equals(pathRes, StringComparison.InvariantCultureIgnoreCase))
                                    ? curPath
                                    : curPath.Replace(Path.DirectorySeparatorChar, separator) + separator);
                            curPath = Path.GetDirectoryName(curPath);
                        } while (!string.IsNullOrEmpty(curPath));
                        hideAllMessagesFromToolStripMenuItem.DropDownItems.RemoveAt(
                            hideAllMessagesFromToolStripMenuItem.DropDownItems.Count - 1);
                    }
                    else
                    {
                        hideAllMessagesFromToolStripMenuItem.Visible = false;
                    }
                }
                else
                {
                    AddToUndetectMenuItem.Visible = false;
                    addTODOItemToTaskListToolStripMenuItem.Visible = false;
                    toolStripSeparator8.Visible = false;
                    hideAllMessagesFromToolStripMenuItem.Visible = false;
                    sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem.Visible = false;
                }
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        /// <summary>
        /// Saves visibility states of toolstrip buttons to xml
        /// </summary>
        private void EVBENORToolStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                if (e.ClickedItem is ToolStripButton)
                {
                    ToolStripButton button = (ToolStripButton)e.ClickedItem;
                    if (button == this.toolStripButton_NextMsg)
                        return; 
                    if (button == this.toolStripButton_PrevMsg)
                        return; 
                    // A button reporting Checked here is added to UncheckedButtons and one
                    // reporting unchecked is removed; SetInitialToolstripButtonsCheckState later
                    // unchecks every listed name.
                    if (button.Checked == true)
                    {
                        if (SettingsManager.Instance.Settings.UncheckedButtons.Contains(button.Name) == false)
                            SettingsManager.Instance.Settings.UncheckedButtons += " " + button.Name;
                    }
                    else
                    {
                        if (SettingsManager.Instance.Settings.UncheckedButtons.Contains(button.Name) == true)
                        {
                            SettingsManager.Instance.Settings.UncheckedButtons = SettingsManager.Instance.Settings.UncheckedButtons.Replace(button.Name, string.Empty);
                        }
                    }
                    // A trailing space is added and double spaces collapsed so the names stay
                    // space-separated after removals.
                    SettingsManager.Instance.Settings.UncheckedButtons += " ";
                    SettingsManager.Instance.Settings.UncheckedButtons = SettingsManager.Instance.Settings.UncheckedButtons.Replace("  ", " ");

                    SettingsManager.Instance.Save(string.Empty);
                }
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        /// <summary>
        /// Activate this window in Visual Studio
        /// </summary>
        private void tray_EVBENOR_BalloonTipClicked(object sender, EventArgs e)
        {
            ProcessingEngine.PluginInstance.BringEVBENORToolWindowToFront();
        }

        /// <summary>
        /// Relays request of user about stopping analysis to ProcessingEngine
        /// </summary>
        private void Tray_EVBENOR_AbortAnalysis(object sender, EventArgs e)
        {
            ProcessingEngine.Instance.StopAnalysis();
        }

        /// <summary>
        /// Opens search toolWindow (Search from VisualStudio can be used only with selected rows)
        /// </summary>
        private void toolStripButton_Find_Click(object sender, EventArgs e)
        {
            ProcessingEngine.PluginInstance.OpenEVBENORSearchWindow();
        }

        /// <summary>
        /// Shows window with tool to search message in log by its ID
        /// </summary>
        private void navigateToIDToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (EVBENORErrorList.Rows.Count <= 1)
                    return;

                NavigateToIDWindow idFinder = new NavigateToIDWindow();
                if (idFinder.ShowDialog() == DialogResult.OK)
                {
                    // An ID of 0 is treated as no entry.
                    if (idFinder != null && idFinder.IDToSearchFor != 0)
                    {
                        int id = idFinder.IDToSearchFor;
                        if (!NavigateToRowByID(id))
                        {
                            Utility.InformationMessage(string.Format(Resources.IDNotFound, id));
                        }
                    }
                }
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        private void hideAllMessagesFromToolStripMenuItem_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                string clickedItem = e.ClickedItem.Text;

                if (Utility.QuestionMessage(string.Format(Resources.DontCheckConfirm, clickedItem)) !=
                    DialogResult.Yes)
                    return;

                // Appends the chosen file or folder to PathMasks, saves and refilters;
                // ComposeDirMasksFilter turns it into a File NOT LIKE clause.
                string[] tmp = new string[SettingsManager.Instance.Settings.PathMasks.Length + 1];
                SettingsManager.Instance.Settings.PathMasks.CopyTo(tmp, 0);
                tmp[tmp.Length - 1] = clickedItem;
                SettingsManager.Instance.Settings.PathMasks = tmp;
                SettingsManager.Instance.Save(string.Empty);

                ApplyGlogalFilters();
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        void EVBENORContextMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
           // The submenu is rebuilt every time the menu opens, so it is emptied when the menu
           // closes.
           hideAllMessagesFromToolStripMenuItem.DropDownItems.Clear();
        }

        #region quick filters

        private void ClearQFilters()
        {
            string  oldCodes = QFilterCodes;
            string  oldMessages = QFilterMessages;
            string  oldFiles = QFilterFiles;
            string  oldProjects = QFilterProjects;
            QFilterCodes    = string.Empty;
            QFilterMessages = string.Empty;
            QFilterFiles    = string.Empty;
            QFilterProjects = string.Empty;
            // Filters are reapplied only if any quick filter was set.
            if (!String.IsNullOrEmpty(oldCodes) || !String.IsNullOrEmpty(oldMessages) || !String.IsNullOrEmpty(oldFiles) || !String.IsNullOrEmpty(oldProjects))
            {
                ApplyUIFilters();
            }

            // An unfocused box shows its gray prompt; a focused one is emptied for typing. The
            // other three boxes are treated the same way.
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
                ClearQFilters();
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        private void toolStripButton_Filters_Click(object sender, EventArgs e)
        {
            try
            {
                toolStripButton_Filters.Checked = !toolStripButton_Filters.Checked;
                this.FiltersToolStrip.Visible = toolStripButton_Filters.Checked;
                // Hiding the strip also clears every quick filter.
                this.EVBENORToolStrip.SendToBack();
                if (!this.FiltersToolStrip.Visible)
                    ClearQFilters();
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        private void QF_Codes_Enter(object sender, EventArgs e)
        {
            // Replaces the prompt with empty text only when no filter is committed; a committed
            // filter's text is left for editing. The other boxes behave the same way.
            if (String.IsNullOrEmpty(QFilterCodes))
            {
                this.QF_Codes.Text = QFilterCodes;
                this.QF_Codes.ForeColor = SystemColors.ControlText;
            }
        }

        private void QF_Codes_Leave(object sender, EventArgs e)
        {
            using (new WaitCursor())
            {
                string  str = QFilterCodes;
                // The box text is committed and filters reapply only when it changed; an empty box
                // then gets its prompt back.
                QFilterCodes = this.QF_Codes.Text;
                if (str != this.QF_Codes.Text)
                {
                    ApplyUIFilters();
                }

                if (String.IsNullOrEmpty(this.QF_Codes.Text))
                {
                    this.QF_Codes.Text = Resources.FilterCodes;
                    this.QF_Codes.ForeColor = SystemColors.GrayText;
                }
            }
        }

        private void QF_Messages_Enter(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(QFilterMessages))
            {
                this.QF_Messages.Text = QFilterMessages;
                this.QF_Messages.ForeColor = SystemColors.ControlText;
            }
        }

        private void QF_Messages_Leave(object sender, EventArgs e)
        {
            using (new WaitCursor())
            {
                string  str = QFilterMessages;
                QFilterMessages = this.QF_Messages.Text;
                if (str != this.QF_Messages.Text)
                {
                    ApplyUIFilters();
                }

                if (String.IsNullOrEmpty(this.QF_Messages.Text))
                {
                    this.QF_Messages.Text = Resources.FilterMessages;
                    this.QF_Messages.ForeColor = SystemColors.GrayText;
                }
            }
        }
        
        private void QF_Files_Enter(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(QFilterFiles))
            {
                this.QF_Files.Text = QFilterFiles;
                this.QF_Files.ForeColor = SystemColors.ControlText;
            }
        }

        private void QF_Files_Leave(object sender, EventArgs e)
        {
            using (new WaitCursor())
            {
                string  str = QFilterFiles;
                QFilterFiles = this.QF_Files.Text;
                if (str != this.QF_Files.Text)
                {
                    ApplyUIFilters();
                }

                if (String.IsNullOrEmpty(this.QF_Files.Text))
                {
                    this.QF_Files.Text = Resources.FilterFiles;
                    this.QF_Files.ForeColor = SystemColors.GrayText;
                }
            }
        }
        
        private void QF_Codes_KeyDown(object sender, KeyEventArgs e)
        {
            // Return commits without leaving the box, and the prompt is not restored here.
            if (e.KeyCode == Keys.Return)
            {
                using (new WaitCursor())
                {
                    string  str = QFilterCodes;
                    QFilterCodes = this.QF_Codes.Text;
                    if (str != this.QF_Codes.Text)
                    {
                        ApplyUIFilters();
                    }
                }
            }
        }

        private void QF_Messages_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                using (new WaitCursor())
                {
                    string  str = QFilterMessages;
                    QFilterMessages = this.QF_Messages.Text;
                    if (str != this.QF_Messages.Text)
                    {
                        ApplyUIFilters();
                    }
                }
            }
        }

        private void QF_Files_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                using (new WaitCursor())
                {
                    string  str = QFilterFiles;
                    QFilterFiles = this.QF_Files.Text;
                    if (str != this.QF_Files.Text)
                    {
                        ApplyUIFilters();
                    }
                }
            }
        }

        private void QF_Messages_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Typed * and ? are swallowed; pasted text can still hold them and is escaped by
            // EscapeLikeExpression.
            if (e.KeyChar.Equals('*') || e.KeyChar.Equals('?'))
            {
                e.Handled = true;
            }
        }

        private void QF_Codes_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar.Equals('*') || e.KeyChar.Equals('?'))
            {
                e.Handled = true;
            }
        }

        private void QF_Files_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar.Equals('*') || e.KeyChar.Equals('?'))
            {
                e.Handled = true;
            }
        }

        private void QF_Projects_Enter(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(QFilterProjects))
            {
                this.QF_Projects.Text = QFilterProjects;
                this.QF_Projects.ForeColor = SystemColors.ControlText;
            }
        }

        private void QF_Projects_Leave(object sender, EventArgs e)
        {
            using (new WaitCursor())
            {
                string  str = QFilterProjects;
                QFilterProjects = QF_Projects.Text;
                if (str != QF_Projects.Text)
                {
                    ApplyUIFilters();
                }

                if (String.IsNullOrEmpty(QF_Projects.Text))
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
                    string  str = QFilterProjects;
                    QFilterProjects = QF_Projects.Text;
                    if (str != QF_Projects.Text)
                    {
                        ApplyUIFilters();
                    }
                }
            }
        }

        private void QF_Projects_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar.Equals('*') || e.KeyChar.Equals('?'))
            {
                e.Handled = true;
            }
        }

        #endregion

        private void TrialClickCounter_Click(object sender, EventArgs e)
        {
            try
            {
                // Clicking the counter opens the extension request only while the license is not
                // Valid.
                if (SettingsManager.Instance.LicenseInfo.RegistrationState != LicenseInfo.RegistrationStates.Valid)
                {
                    InvokeTrialWindow();
                }
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        private void OnRowChangedByMouseClick(object sender, MouseEventArgs e)
        {
            int? rowPosition = this.EVBENORErrorList.Rows.RowAtPoint(e.Y);
            if (!rowPosition.HasValue)
                return;

            DataRowView dataRowView = this.EVBENORErrorList.Rows.IndexToDataSourceRow(rowPosition.Value) as DataRowView;
            if (dataRowView == null)
                return;

            DataRow dataRow = dataRowView.Row;
            if (dataRow == null)
                return;

            // Clicking a different row resets the cyclic history for the new row; repeated clicks
            // on the same row keep it.
            int currentHashCode = dataRow.GetHashCode();

            CyclicNavigationHistory cyclicNavigationHistory = CyclicNavigationHistory.Single;
            if (cyclicNavigationHistory.LastSelectedHashCode != currentHashCode)
            {
                cyclicNavigationHistory.Reset();
                cyclicNavigationHistory.LastSelectedHashCode = currentHashCode;
            }
        }

        private void OnRowChangedByKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            int keyCode = e.KeyValue;
            // BinarySearch needs StopKeys sorted in ascending order; any listed key resets the
            // cycle.
            int stopKeysIndex = Array.BinarySearch(CyclicNavigationHistory.Single.StopKeys, keyCode);
            if (stopKeysIndex >= 0 && stopKeysIndex < CyclicNavigationHistory.Single.StopKeys.Length)
            {
                CyclicNavigationHistory.Single.Reset();
            }
        }

        #region Send message to external client

        private void sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string ExtPath = SettingsManager.Instance.Settings.ExternalToolPath;

                string line = SettingsManager.Instance.Settings.ExternalToolCommandLine;

                object[] rows = this.EVBENORErrorList.SelectedDataRows;

                this.EVBENORErrorList.Selection.GetSelectionRegion();

                if (rows.Length == 0)
                {
                    Utility.InformationMessage(Resources.SelectItemFirstly);
                    return;
                }

                DataRow row = ((DataRowView)rows[0]).Row;

                // Placeholders are filled from the first selected row, each value passed through
                // WrapInQuotes; %filepath is made absolute and %line uses field 7 as a number.
                line = line.Replace("%message", WrapInQuotes((string)row.ItemArray[4]));
                line = line.Replace("%code", WrapInQuotes((string)row.ItemArray[3]));
                line = line.Replace("%filepath", WrapInQuotes(SettingsManager.Instance.Settings.TransformPathToAbsolute((string)row.ItemArray[9])));
                line = line.Replace("%filename", WrapInQuotes((string)row.ItemArray[6]));
                line = line.Replace("%project", WrapInQuotes((string)row.ItemArray[5]));
                line = line.Replace("%line", WrapInQuotes(((int)row.ItemArray[7]).ToString()));

                // The tool path is checked only after substitution, so an empty or missing tool
                // just shows a message.
                if (string.IsNullOrEmpty(ExtPath))
                {
                    Utility.InformationMessage(Resources.EmptyExternalToolPath);
                    return;
                }

                if (!File.Exists(ExtPath))
                {
                    Utility.InformationMessage(string.Format(Resources.ExternalToolNotFound, ExtPath));
                    return;
                }

                // A %comment placeholder hands off to the comment window: the line and path go
                // into the public fields and the current editor selection is preloaded into the
                // report text.
                if (line.Contains("%comment"))
                {
                    ExternalToolCommandLineWithUnformattedComment = line;
                    ExternalToolVerifiedPath = ExtPath;
                    string[] selection = new string[] { ProcessingEngine.PluginInstance.GetCurrentEditorSelection() };
                    ProcessingEngine.PluginInstance.OpenCommentWindow();

                    // If the report window is not there yet, this waits 3 seconds once on the
                    // calling thread and fills it only if it has appeared.
                    if (ReportWindow.Instance == null)
                        Thread.Sleep(3000);

                    if (ReportWindow.Instance != null)
                        ReportWindow.Instance.RichTextBoxReport.Lines = selection;
                }
                else
                {
                    ExecuteExternalTool(ExtPath, line);
                }
            }
            catch (Exception error)
            {
                Utility.ProcessInternalError(error);
            }
        }

        public string WrapInQuotes(string line)
        {
            if (string.IsNullOrEmpty(line))
                return string.Empty;

            // Backslash-quote pairs are doubled first, then quotes are escaped and the whole value
            // quoted. Example: say "hi" becomes "say \"hi\""; null or empty gives an empty string.
            line = line.Replace("\\\"", "\\\\\"");
            line = line.Replace("\"", "\\\"");
            line = "\"" + line + "\"";

            return line;
        }
        public void ExecuteExternalTool(string ExtPath, string CommandLine)
        {
            using (new TraceGuard(MethodBase.GetCurrentMethod().Name, CommandLine, TraceEventType.Information))
            {
                try
                {
                    // The tool starts without a window, in its own folder; the Process object is
                    // disposed right after Start without waiting, which does not end the started
                    // process.
                    using (Process someProc = new Process())
                    {
                        ProcessStartInfo someStartInfo = new ProcessStartInfo();
                        someStartInfo.Arguments = CommandLine;
                        someStartInfo.FileName = ExtPath;
                        someStartInfo.WorkingDirectory = Path.GetDirectoryName(ExtPath);
                        someStartInfo.UseShellExecute = false;
                        someStartInfo.CreateNoWindow = true;
                        someProc.StartInfo = someStartInfo;
                        someProc.Start();
                    }
                }
                catch (Exception error)
                {
                    // Start failures are shown to the user rather than rethrown.
                    Utility.ErrorMessage(string.Format("External tool {0} failed to start: {1}" + Environment.NewLine, ExtPath, error.Message), "External tool error");
                }
            }
        }

        #endregion // support for sending messages to external tools

        #endregion //UI events

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // The controller is owned by this control and disposed with it.
                if (_plogController != null)
                {
                    _plogController.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DynamicErrorListControl));
            this.EVBENORContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.markSelectedErrorsAsFalseAlarmsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeFalseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
            this.addSelectedMessagesToSuppressionBaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeFromRetiredMessagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.AddToUndetectMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hideAllMessagesFromToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addTODOItemToTaskListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem_Columns = new System.Windows.Forms.ToolStripMenuItem();
            this.iDToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.projectsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.navigateToIDToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.EVBENORToolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStrip_Errors = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.toolstrip_L1Warnings = new System.Windows.Forms.ToolStripButton();
            this.toolstrip_L2Warnings = new System.Windows.Forms.ToolStripButton();
            this.toolstrip_L3Warnings = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripButton_Gen = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_OP = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_64 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_CS = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabelFalseAlarms = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator_FalseAlarms = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton_Find = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_Filters = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton_PrevMsg = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_NextMsg = new System.Windows.Forms.ToolStripButton();
            this.TrialClickCounter = new System.Windows.Forms.ToolStripLabel();
            this.currentLogToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.currentLogLabel = new System.Windows.Forms.ToolStripLabel();
            this.FiltersToolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripButton_ClearFilters = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.QF_Projects = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.QF_Files = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.QF_Messages = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.QF_Codes = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.EVBENORErrorList = new BelraVex.ObmeRix.UI.DynamicErrorList.EVBENORDataGrid();
            this.EVBENORContextMenuStrip.SuspendLayout();
            this.EVBENORToolStrip.SuspendLayout();
            this.FiltersToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // EVBENORContextMenuStrip
            // 
            this.EVBENORContextMenuStrip.ImageScalingSize = new System.Drawing.Size(18, 18);
            this.EVBENORContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.markSelectedErrorsAsFalseAlarmsToolStripMenuItem,
            this.removeFalseToolStripMenuItem,
            this.toolStripSeparator16,
            this.addSelectedMessagesToSuppressionBaseToolStripMenuItem,
            this.removeFromRetiredMessagesToolStripMenuItem,
            this.toolStripSeparator8,
            this.AddToUndetectMenuItem,
            this.hideAllMessagesFromToolStripMenuItem,
            this.addTODOItemToTaskListToolStripMenuItem,
            this.sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem,
            this.toolStripSeparator7,
            this.toolStripMenuItem_Columns,
            this.toolStripSeparator5,
            this.copyToolStripMenuItem,
            this.navigateToIDToolStripMenuItem});
            this.EVBENORContextMenuStrip.Name = "EVBENORContextMenuStrip";
            this.EVBENORContextMenuStrip.Size = new System.Drawing.Size(476, 292);
            this.EVBENORContextMenuStrip.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.EVBENORContextMenuStrip_Closed);
            this.EVBENORContextMenuStrip.Opened += new System.EventHandler(this.EVBENORContextMenuStrip_Opened);
            // 
            // markSelectedErrorsAsFalseAlarmsToolStripMenuItem
            // 
            this.markSelectedErrorsAsFalseAlarmsToolStripMenuItem.Image = Resources.Icon_FAlarm_add;
            this.markSelectedErrorsAsFalseAlarmsToolStripMenuItem.Name = "markSelectedErrorsAsFalseAlarmsToolStripMenuItem";
            this.markSelectedErrorsAsFalseAlarmsToolStripMenuItem.Size = new System.Drawing.Size(475, 24);
            this.markSelectedErrorsAsFalseAlarmsToolStripMenuItem.Text = "Mark selected messages as False Alarms";
            this.markSelectedErrorsAsFalseAlarmsToolStripMenuItem.Click += new System.EventHandler(this.markSelectedErrorsAsFalseAlarmsToolStripMenuItem_Click);
            // 
            // removeFalseToolStripMenuItem
            // 
            this.removeFalseToolStripMenuItem.Image = Resources.Icon_FAlarm;
            this.removeFalseToolStripMenuItem.Name = "removeFalseToolStripMenuItem";
            this.removeFalseToolStripMenuItem.Size = new System.Drawing.Size(475, 24);
            this.removeFalseToolStripMenuItem.Text = "Remove False Alarm marks from selected messages";
            this.removeFalseToolStripMenuItem.Click += new System.EventHandler(this.removeFalseToolStripMenuItem_Click);
            // 
            // toolStripSeparator16
            // 
            this.toolStripSeparator16.Name = "toolStripSeparator16";
            this.toolStripSeparator16.Size = new System.Drawing.Size(472, 6);
            // 
            // addSelectedMessagesToSuppressionBaseToolStripMenuItem
            // 
            this.addSelectedMessagesToSuppressionBaseToolStripMenuItem.Name = "addSelectedMessagesToSuppressionBaseToolStripMenuItem";
            this.addSelectedMessagesToSuppressionBaseToolStripMenuItem.Size = new System.Drawing.Size(475, 24);
            this.addSelectedMessagesToSuppressionBaseToolStripMenuItem.Text = "Add selected messages to suppression base";
            this.addSelectedMessagesToSuppressionBaseToolStripMenuItem.Click += new System.EventHandler(this.addSelectedMessagesToSuppressionBaseToolStripMenuItem_Click);
            // 
            // removeFromRetiredMessagesToolStripMenuItem
            // 
            this.removeFromRetiredMessagesToolStripMenuItem.Name = "removeFromRetiredMessagesToolStripMenuItem";
            this.removeFromRetiredMessagesToolStripMenuItem.Size = new System.Drawing.Size(475, 24);
            this.removeFromRetiredMessagesToolStripMenuItem.Text = "Un-suppress selected messages";
            this.removeFromRetiredMessagesToolStripMenuItem.Click += new System.EventHandler(this.removeFromRetiredMessagesToolStripMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(472, 6);
            this.toolStripSeparator8.Visible = false;
            // 
            // AddToUndetectMenuItem
            // 
            this.AddToUndetectMenuItem.Name = "AddToUndetectMenuItem";
            this.AddToUndetectMenuItem.Size = new System.Drawing.Size(475, 24);
            this.AddToUndetectMenuItem.Text = "Hide all {0} errors";
            this.AddToUndetectMenuItem.Visible = false;
            this.AddToUndetectMenuItem.Click += new System.EventHandler(this.AddToUndetectMenuItem_Click);
            // 
            // hideAllMessagesFromToolStripMenuItem
            // 
            this.hideAllMessagesFromToolStripMenuItem.Name = "hideAllMessagesFromToolStripMenuItem";
            this.hideAllMessagesFromToolStripMenuItem.Size = new System.Drawing.Size(475, 24);
            this.hideAllMessagesFromToolStripMenuItem.Text = "Don't check files and hide all messages from...";
            this.hideAllMessagesFromToolStripMenuItem.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.hideAllMessagesFromToolStripMenuItem_DropDownItemClicked);
            // 
            // addTODOItemToTaskListToolStripMenuItem
            // 
            this.addTODOItemToTaskListToolStripMenuItem.Name = "addTODOItemToTaskListToolStripMenuItem";
            this.addTODOItemToTaskListToolStripMenuItem.Size = new System.Drawing.Size(475, 24);
            this.addTODOItemToTaskListToolStripMenuItem.Text = "Add TODO comment for Task List";
            this.addTODOItemToTaskListToolStripMenuItem.Visible = false;
            this.addTODOItemToTaskListToolStripMenuItem.Click += new System.EventHandler(this.addTODOItemToTaskListToolStripMenuItem_Click);
            // 
            // sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem
            // 
            this.sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem.Name = "sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem";
            this.sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem.Size = new System.Drawing.Size(475, 24);
            this.sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem.Text = "Send this message to external tool (bugtracker client, editor, etc.)";
            this.sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem.Visible = false;
            this.sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem.Click += new System.EventHandler(this.sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(472, 6);
            // 
            // toolStripMenuItem_Columns
            // 
            this.toolStripMenuItem_Columns.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.iDToolStripMenuItem,
            this.projectsToolStripMenuItem});
            this.toolStripMenuItem_Columns.Name = "toolStripMenuItem_Columns";
            this.toolStripMenuItem_Columns.Size = new System.Drawing.Size(475, 24);
            this.toolStripMenuItem_Columns.Text = "Show Columns";
            // 
            // iDToolStripMenuItem
            // 
            this.iDToolStripMenuItem.Name = "iDToolStripMenuItem";
            this.iDToolStripMenuItem.Size = new System.Drawing.Size(120, 24);
            this.iDToolStripMenuItem.Text = "ID";
            this.iDToolStripMenuItem.Click += new System.EventHandler(this.SetColumnVisibilityHandler);
            // 
            // projectsToolStripMenuItem
            // 
            this.projectsToolStripMenuItem.Name = "projectsToolStripMenuItem";
            this.projectsToolStripMenuItem.Size = new System.Drawing.Size(120, 24);
            this.projectsToolStripMenuItem.Text = "Project";
            this.projectsToolStripMenuItem.Click += new System.EventHandler(this.SetColumnVisibilityHandler);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(472, 6);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Image = Resources.Icon_Copy;
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl + C";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(475, 24);
            this.copyToolStripMenuItem.Text = "Copy selected messages to clipboard";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // navigateToIDToolStripMenuItem
            // 
            this.navigateToIDToolStripMenuItem.Name = "navigateToIDToolStripMenuItem";
            this.navigateToIDToolStripMenuItem.Size = new System.Drawing.Size(475, 24);
            this.navigateToIDToolStripMenuItem.Text = "Navigate to ID...";
            this.navigateToIDToolStripMenuItem.Click += new System.EventHandler(this.navigateToIDToolStripMenuItem_Click);
            // 
            // EVBENORToolStrip
            // 
            this.EVBENORToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.EVBENORToolStrip.ImageScalingSize = new System.Drawing.Size(22, 22);
            this.EVBENORToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator3,
            this.ToolStrip_Errors,
            this.toolStripSeparator1,
            this.toolStripLabel2,
            this.toolstrip_L1Warnings,
            this.toolstrip_L2Warnings,
            this.toolstrip_L3Warnings,
            this.toolStripSeparator2,
            this.toolStripLabel1,
            this.toolStripButton_Gen,
            this.toolStripButton_OP,
            this.toolStripButton_64,
            this.toolStripButton_CS,
            this.toolStripSeparator6,
            this.toolStripLabelFalseAlarms,
            this.toolStripSeparator_FalseAlarms,
            this.toolStripButton_Find,
            this.toolStripButton_Filters,
            this.toolStripSeparator10,
            this.toolStripButton_PrevMsg,
            this.toolStripButton_NextMsg,
            this.TrialClickCounter,
            this.currentLogToolStripSeparator,
            this.currentLogLabel});
            this.EVBENORToolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.EVBENORToolStrip.Location = new System.Drawing.Point(0, 0);
            this.EVBENORToolStrip.Name = "EVBENORToolStrip";
            this.EVBENORToolStrip.Size = new System.Drawing.Size(1107, 32);
            this.EVBENORToolStrip.TabIndex = 1;
            this.EVBENORToolStrip.Text = "EVBENOR-Studio";
            this.EVBENORToolStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.EVBENORToolStrip_ItemClicked);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 32);
            // 
            // ToolStrip_Errors
            // 
            this.ToolStrip_Errors.AutoToolTip = false;
            this.ToolStrip_Errors.Checked = true;
            this.ToolStrip_Errors.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ToolStrip_Errors.Image = Resources.Icon_Error;
            this.ToolStrip_Errors.Name = "ToolStrip_Errors";
            this.ToolStrip_Errors.Size = new System.Drawing.Size(76, 29);
            this.ToolStrip_Errors.Text = "Fails: 0";
            this.ToolStrip_Errors.ToolTipText = "Failures during analysis";
            this.ToolStrip_Errors.Click += new System.EventHandler(this.ToolStrip_Errors_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 32);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(60, 29);
            this.toolStripLabel2.Text = "Severity:";
            this.toolStripLabel2.ToolTipText = "Severity levels of analyzer warnings. Start from 'High' level warnings.";
            // 
            // toolstrip_L1Warnings
            // 
            this.toolstrip_L1Warnings.Checked = true;
            this.toolstrip_L1Warnings.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolstrip_L1Warnings.Image = ((System.Drawing.Image)(resources.GetObject("toolstrip_L1Warnings.Image")));
            this.toolstrip_L1Warnings.Name = "toolstrip_L1Warnings";
            this.toolstrip_L1Warnings.Size = new System.Drawing.Size(79, 29);
            this.toolstrip_L1Warnings.Text = "High: 0";
            this.toolstrip_L1Warnings.ToolTipText = "Level 1 Warnings (High Severity)";
            this.toolstrip_L1Warnings.Click += new System.EventHandler(this.toolstrip_Warnings_Click);
            // 
            // toolstrip_L2Warnings
            // 
            this.toolstrip_L2Warnings.Checked = true;
            this.toolstrip_L2Warnings.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolstrip_L2Warnings.Image = ((System.Drawing.Image)(resources.GetObject("toolstrip_L2Warnings.Image")));
            this.toolstrip_L2Warnings.Margin = new System.Windows.Forms.Padding(1, 1, 1, 2);
            this.toolstrip_L2Warnings.Name = "toolstrip_L2Warnings";
            this.toolstrip_L2Warnings.Size = new System.Drawing.Size(101, 29);
            this.toolstrip_L2Warnings.Text = "Medium: 0";
            this.toolstrip_L2Warnings.ToolTipText = "Level 2 Warnings (Medium Severity)";
            this.toolstrip_L2Warnings.Click += new System.EventHandler(this.toolStrip_L2Warnings_Click);
            // 
            // toolstrip_L3Warnings
            // 
            this.toolstrip_L3Warnings.Checked = true;
            this.toolstrip_L3Warnings.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolstrip_L3Warnings.Image = ((System.Drawing.Image)(resources.GetObject("toolstrip_L3Warnings.Image")));
            this.toolstrip_L3Warnings.Name = "toolstrip_L3Warnings";
            this.toolstrip_L3Warnings.Size = new System.Drawing.Size(75, 29);
            this.toolstrip_L3Warnings.Text = "Low: 0";
            this.toolstrip_L3Warnings.ToolTipText = "Level 3 Warnings (Low Severity)";
            this.toolstrip_L3Warnings.Click += new System.EventHandler(this.toolStrip_L3Warnings_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 32);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(70, 29);
            this.toolStripLabel1.Text = "Analyzers:";
            this.toolStripLabel1.ToolTipText = "You can show or hide specific analyzer rule sets using these buttons.";
            // 
            // toolStripButton_Gen
            // 
            this.toolStripButton_Gen.Checked = true;
            this.toolStripButton_Gen.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripButton_Gen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton_Gen.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.toolStripButton_Gen.ForeColor = System.Drawing.Color.SteelBlue;
            this.toolStripButton_Gen.Image = Resources.Icon_GA;
            this.toolStripButton_Gen.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton_Gen.ImageTransparentColor = System.Drawing.Color.White;
            this.toolStripButton_Gen.Name = "toolStripButton_Gen";
            this.toolStripButton_Gen.Size = new System.Drawing.Size(33, 29);
            this.toolStripButton_Gen.Text = "GA";
            this.toolStripButton_Gen.ToolTipText = "Show General Analysis results";
            this.toolStripButton_Gen.CheckedChanged += new System.EventHandler(this.toolStripGroupButtonCheckedChanged);
            this.toolStripButton_Gen.Click += new System.EventHandler(this.toolStripButton_Gen_Click);
            this.toolStripButton_Gen.EnabledChanged += new System.EventHandler(this.toolStripButtonGroupEnabledChanged);
            // 
            // toolStripButton_OP
            // 
            this.toolStripButton_OP.Checked = true;
            this.toolStripButton_OP.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripButton_OP.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton_OP.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.toolStripButton_OP.ForeColor = System.Drawing.Color.SteelBlue;
            this.toolStripButton_OP.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_OP.Image")));
            this.toolStripButton_OP.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton_OP.ImageTransparentColor = System.Drawing.Color.White;
            this.toolStripButton_OP.Name = "toolStripButton_OP";
            this.toolStripButton_OP.Size = new System.Drawing.Size(33, 29);
            this.toolStripButton_OP.Text = "OP";
            this.toolStripButton_OP.ToolTipText = "Show Optimization analysis results";
            this.toolStripButton_OP.CheckedChanged += new System.EventHandler(this.toolStripGroupButtonCheckedChanged);
            this.toolStripButton_OP.Click += new System.EventHandler(this.toolStripButton_OP_Click);
            this.toolStripButton_OP.EnabledChanged += new System.EventHandler(this.toolStripButtonGroupEnabledChanged);
            // 
            // toolStripButton_64
            // 
            this.toolStripButton_64.Checked = true;
            this.toolStripButton_64.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripButton_64.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton_64.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.toolStripButton_64.ForeColor = System.Drawing.Color.SteelBlue;
            this.toolStripButton_64.Image = Resources.Icon_64;
            this.toolStripButton_64.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton_64.ImageTransparentColor = System.Drawing.Color.White;
            this.toolStripButton_64.Name = "toolStripButton_64";
            this.toolStripButton_64.Size = new System.Drawing.Size(29, 29);
            this.toolStripButton_64.Text = "64";
            this.toolStripButton_64.ToolTipText = "Show 64-bit analysis results (Viva64)";
            this.toolStripButton_64.CheckedChanged += new System.EventHandler(this.toolStripGroupButtonCheckedChanged);
            this.toolStripButton_64.Click += new System.EventHandler(this.toolStripButton_64_Click);
            this.toolStripButton_64.EnabledChanged += new System.EventHandler(this.toolStripButtonGroupEnabledChanged);
            // 
            // toolStripButton_CS
            // 
            this.toolStripButton_CS.Checked = true;
            this.toolStripButton_CS.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripButton_CS.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton_CS.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.toolStripButton_CS.ForeColor = System.Drawing.Color.SteelBlue;
            this.toolStripButton_CS.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_CS.Image")));
            this.toolStripButton_CS.ImageTransparentColor = System.Drawing.Color.White;
            this.toolStripButton_CS.Name = "toolStripButton_CS";
            this.toolStripButton_CS.Size = new System.Drawing.Size(30, 29);
            this.toolStripButton_CS.Text = "CS";
            this.toolStripButton_CS.ToolTipText = "Show Customer Specific analysis results";
            this.toolStripButton_CS.Visible = false;
            this.toolStripButton_CS.CheckedChanged += new System.EventHandler(this.toolStripGroupButtonCheckedChanged);
            this.toolStripButton_CS.Click += new System.EventHandler(this.toolStripButton_CS_Click);
            this.toolStripButton_CS.EnabledChanged += new System.EventHandler(this.toolStripButtonGroupEnabledChanged);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 32);
            // 
            // toolStripLabelFalseAlarms
            // 
            this.toolStripLabelFalseAlarms.Name = "toolStripLabelFalseAlarms";
            this.toolStripLabelFalseAlarms.Size = new System.Drawing.Size(36, 29);
            this.toolStripLabelFalseAlarms.Text = "FA:0";
            this.toolStripLabelFalseAlarms.ToolTipText = "Number of messages marked as 'False Alarms'";
            this.toolStripLabelFalseAlarms.Visible = false;
            // 
            // toolStripSeparator_FalseAlarms
            // 
            this.toolStripSeparator_FalseAlarms.Name = "toolStripSeparator_FalseAlarms";
            this.toolStripSeparator_FalseAlarms.Size = new System.Drawing.Size(6, 32);
            this.toolStripSeparator_FalseAlarms.Visible = false;
            // 
            // toolStripButton_Find
            // 
            this.toolStripButton_Find.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton_Find.Image = Resources.SearchIcon;
            this.toolStripButton_Find.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton_Find.Name = "toolStripButton_Find";
            this.toolStripButton_Find.Size = new System.Drawing.Size(26, 29);
            this.toolStripButton_Find.Text = "Find";
            this.toolStripButton_Find.ToolTipText = "Find in EVBENOR-Studio Output...";
            this.toolStripButton_Find.Click += new System.EventHandler(this.toolStripButton_Find_Click);
            // 
            // toolStripButton_Filters
            // 
            this.toolStripButton_Filters.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton_Filters.Image = Resources.FunnelB;
            this.toolStripButton_Filters.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton_Filters.Name = "toolStripButton_Filters";
            this.toolStripButton_Filters.Size = new System.Drawing.Size(26, 29);
            this.toolStripButton_Filters.Text = "Quick Filters";
            this.toolStripButton_Filters.Click += new System.EventHandler(this.toolStripButton_Filters_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(6, 32);
            // 
            // toolStripButton_PrevMsg
            // 
            this.toolStripButton_PrevMsg.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton_PrevMsg.Image = Resources.Icon_PrevMsg;
            this.toolStripButton_PrevMsg.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton_PrevMsg.Name = "toolStripButton_PrevMsg";
            this.toolStripButton_PrevMsg.Size = new System.Drawing.Size(33, 29);
            this.toolStripButton_PrevMsg.Text = "PreviousMessage";
            this.toolStripButton_PrevMsg.ToolTipText = "Go to Previous Message";
            this.toolStripButton_PrevMsg.Click += new System.EventHandler(this.toolStripButton_PrevMsg_Click);
            // 
            // toolStripButton_NextMsg
            // 
            this.toolStripButton_NextMsg.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton_NextMsg.Image = Resources.Icon_NextMsg;
            this.toolStripButton_NextMsg.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton_NextMsg.Name = "toolStripButton_NextMsg";
            this.toolStripButton_NextMsg.Size = new System.Drawing.Size(33, 29);
            this.toolStripButton_NextMsg.Text = "NextMessage";
            this.toolStripButton_NextMsg.ToolTipText = "Go to Next Message";
            this.toolStripButton_NextMsg.Click += new System.EventHandler(this.toolStripButton_NextMsg_Click);
            // 
            // TrialClickCounter
            // 
            this.TrialClickCounter.ActiveLinkColor = System.Drawing.Color.Red;
            this.TrialClickCounter.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.TrialClickCounter.BackColor = System.Drawing.Color.White;
            this.TrialClickCounter.Font = new System.Drawing.Font("Segoe UI", 9.163636F, System.Drawing.FontStyle.Bold);
            this.TrialClickCounter.ForeColor = System.Drawing.Color.Red;
            this.TrialClickCounter.Name = "TrialClickCounter";
            this.TrialClickCounter.Size = new System.Drawing.Size(135, 29);
            this.TrialClickCounter.Text = "Clicks remaining: 0";
            this.TrialClickCounter.ToolTipText = "Clicks count remaining in trial mode";
            this.TrialClickCounter.Visible = false;
            this.TrialClickCounter.Click += new System.EventHandler(this.TrialClickCounter_Click);
            // 
            // currentLogToolStripSeparator
            // 
            this.currentLogToolStripSeparator.Name = "currentLogToolStripSeparator";
            this.currentLogToolStripSeparator.Size = new System.Drawing.Size(6, 32);
            this.currentLogToolStripSeparator.Visible = false;
            // 
            // currentLogLabel
            // 
            this.currentLogLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.currentLogLabel.Name = "currentLogLabel";
            this.currentLogLabel.Size = new System.Drawing.Size(118, 29);
            this.currentLogLabel.Text = "currentLogLabel";
            this.currentLogLabel.Visible = false;
            // 
            // FiltersToolStrip
            // 
            this.FiltersToolStrip.BackColor = System.Drawing.SystemColors.ControlLight;
            this.FiltersToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.FiltersToolStrip.ImageScalingSize = new System.Drawing.Size(18, 18);
            this.FiltersToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton_ClearFilters,
            this.toolStripSeparator11,
            this.QF_Projects,
            this.toolStripSeparator15,
            this.QF_Files,
            this.toolStripSeparator13,
            this.QF_Messages,
            this.toolStripSeparator12,
            this.QF_Codes,
            this.toolStripSeparator14});
            this.FiltersToolStrip.Location = new System.Drawing.Point(0, 32);
            this.FiltersToolStrip.Name = "FiltersToolStrip";
            this.FiltersToolStrip.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.FiltersToolStrip.Size = new System.Drawing.Size(1107, 26);
            this.FiltersToolStrip.TabIndex = 2;
            this.FiltersToolStrip.Text = "Quick Filters";
            // 
            // toolStripButton_ClearFilters
            // 
            this.toolStripButton_ClearFilters.Image = Resources.Ok_icon;
            this.toolStripButton_ClearFilters.ImageTransparentColor = System.Drawing.Color.White;
            this.toolStripButton_ClearFilters.Name = "toolStripButton_ClearFilters";
            this.toolStripButton_ClearFilters.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.toolStripButton_ClearFilters.Size = new System.Drawing.Size(101, 23);
            this.toolStripButton_ClearFilters.Text = "Reset filters";
            this.toolStripButton_ClearFilters.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.toolStripButton_ClearFilters.ToolTipText = "Reset All Filters";
            this.toolStripButton_ClearFilters.Click += new System.EventHandler(this.toolStripButton_FiltersApply_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(6, 26);
            // 
            // QF_Projects
            // 
            this.QF_Projects.ForeColor = System.Drawing.SystemColors.GrayText;
            this.QF_Projects.Name = "QF_Projects";
            this.QF_Projects.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.QF_Projects.Size = new System.Drawing.Size(100, 26);
            this.QF_Projects.Text = "Filter Projects";
            this.QF_Projects.Enter += new System.EventHandler(this.QF_Projects_Enter);
            this.QF_Projects.Leave += new System.EventHandler(this.QF_Projects_Leave);
            this.QF_Projects.KeyDown += new System.Windows.Forms.KeyEventHandler(this.QF_Projects_KeyDown);
            this.QF_Projects.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.QF_Projects_KeyPress);
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            this.toolStripSeparator15.Size = new System.Drawing.Size(6, 26);
            // 
            // QF_Files
            // 
            this.QF_Files.ForeColor = System.Drawing.SystemColors.GrayText;
            this.QF_Files.Name = "QF_Files";
            this.QF_Files.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.QF_Files.Size = new System.Drawing.Size(100, 26);
            this.QF_Files.Text = "Filter Files";
            this.QF_Files.Enter += new System.EventHandler(this.QF_Files_Enter);
            this.QF_Files.Leave += new System.EventHandler(this.QF_Files_Leave);
            this.QF_Files.KeyDown += new System.Windows.Forms.KeyEventHandler(this.QF_Files_KeyDown);
            this.QF_Files.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.QF_Files_KeyPress);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            this.toolStripSeparator13.Size = new System.Drawing.Size(6, 26);
            // 
            // QF_Messages
            // 
            this.QF_Messages.ForeColor = System.Drawing.SystemColors.GrayText;
            this.QF_Messages.Name = "QF_Messages";
            this.QF_Messages.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.QF_Messages.Size = new System.Drawing.Size(100, 26);
            this.QF_Messages.Text = "Filter Messages";
            this.QF_Messages.Enter += new System.EventHandler(this.QF_Messages_Enter);
            this.QF_Messages.Leave += new System.EventHandler(this.QF_Messages_Leave);
            this.QF_Messages.KeyDown += new System.Windows.Forms.KeyEventHandler(this.QF_Messages_KeyDown);
            this.QF_Messages.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.QF_Messages_KeyPress);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Size = new System.Drawing.Size(6, 26);
            // 
            // QF_Codes
            // 
            this.QF_Codes.ForeColor = System.Drawing.SystemColors.GrayText;
            this.QF_Codes.Name = "QF_Codes";
            this.QF_Codes.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.QF_Codes.Size = new System.Drawing.Size(100, 26);
            this.QF_Codes.Text = "Filter Codes";
            this.QF_Codes.Enter += new System.EventHandler(this.QF_Codes_Enter);
            this.QF_Codes.Leave += new System.EventHandler(this.QF_Codes_Leave);
            this.QF_Codes.KeyDown += new System.Windows.Forms.KeyEventHandler(this.QF_Codes_KeyDown);
            this.QF_Codes.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.QF_Codes_KeyPress);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            this.toolStripSeparator14.Size = new System.Drawing.Size(6, 26);
            // 
            // EVBENORErrorList
            // 
            this.EVBENORErrorList.AutoSize = true;
            this.EVBENORErrorList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.EVBENORErrorList.ClipboardMode = SourceGrid.ClipboardMode.Copy;
            this.EVBENORErrorList.DeleteQuestionMessage = "Are you sure to delete all the selected rows?";
            this.EVBENORErrorList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EVBENORErrorList.EnableSort = false;
            this.EVBENORErrorList.FixedRows = 1;
            this.EVBENORErrorList.Location = new System.Drawing.Point(0, 58);
            this.EVBENORErrorList.Name = "EVBENORErrorList";
            this.EVBENORErrorList.SelectionMode = SourceGrid.GridSelectionMode.Row;
            this.EVBENORErrorList.Size = new System.Drawing.Size(1107, 242);
            this.EVBENORErrorList.TabIndex = 0;
            this.EVBENORErrorList.TabStop = true;
            this.EVBENORErrorList.ToolTipText = " ";
            this.EVBENORErrorList.Paint += new System.Windows.Forms.PaintEventHandler(this.DynamicErrorList_Paint);
            this.EVBENORErrorList.MouseClick += new System.Windows.Forms.MouseEventHandler(this.EVBENORErrorList_MouseClick);
            this.EVBENORErrorList.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnRowChangedByMouseClick);
            this.EVBENORErrorList.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.OnRowChangedByKeyDown);
            this.EVBENORErrorList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.EVBENORErrorList_MouseDoubleClick);
            // 
            // DynamicErrorListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(110F, 110F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.ContextMenuStrip = this.EVBENORContextMenuStrip;
            this.Controls.Add(this.EVBENORErrorList);
            this.Controls.Add(this.FiltersToolStrip);
            this.Controls.Add(this.EVBENORToolStrip);
            this.Name = "DynamicErrorList";
            this.Size = new System.Drawing.Size(1107, 300);
            this.EVBENORContextMenuStrip.ResumeLayout(false);
            this.EVBENORToolStrip.ResumeLayout(false);
            this.EVBENORToolStrip.PerformLayout();
            this.FiltersToolStrip.ResumeLayout(false);
            this.FiltersToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region controls

        /// <summary>
        /// Output log controller.
        /// </summary>
        private BelraVex.ObmeRix.Plog.PlogController _plogController;

        /// <summary>
        /// The tool strip containing the buttons.
        /// </summary>
        private System.Windows.Forms.ToolStrip EVBENORToolStrip;

        /// <summary>
        /// The GA analysis button.
        /// </summary>
        public System.Windows.Forms.ToolStripButton toolStripButton_Gen;

        /// <summary>
        /// The OP analysis button.
        /// </summary>
        public System.Windows.Forms.ToolStripButton toolStripButton_OP;

        /// <summary>
        /// The 64 analysis button.
        /// </summary>
        public System.Windows.Forms.ToolStripButton toolStripButton_64;

        /// <summary>
        /// The CS analysis button.
        /// </summary>
        public System.Windows.Forms.ToolStripButton toolStripButton_CS;

        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator_FalseAlarms;

        //highlight and apply filters
        private System.Windows.Forms.ToolStripButton toolStripButton_Find;
        private System.Windows.Forms.ToolStripButton toolStripButton_Filters;
        private System.Windows.Forms.ToolStrip FiltersToolStrip;
        private System.Windows.Forms.ToolStripButton toolStripButton_ClearFilters;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripTextBox QF_Projects;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
        private System.Windows.Forms.ToolStripTextBox QF_Files;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.ToolStripTextBox QF_Messages;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripTextBox QF_Codes;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;

        /// <summary>
        /// EVBENOR-Studio context menu.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip EVBENORContextMenuStrip;
        /// <summary>
        /// IDisposable stuff holder.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// "Mark selected messages as False Alarms" command button in EVBENOR-Studio context menu.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem markSelectedErrorsAsFalseAlarmsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeFalseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_Columns;
        private System.Windows.Forms.ToolStripMenuItem projectsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        /// <summary>
        /// "Hide all errors for projects" command button in EVBENOR-Studio context menu.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem AddToUndetectMenuItem;
        /// <summary>
        /// EVBENORErrorList tooltip.
        /// </summary>
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ToolStripMenuItem addTODOItemToTaskListToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem iDToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeFromRetiredMessagesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator16;
        private System.Windows.Forms.ToolStripMenuItem addSelectedMessagesToSuppressionBaseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem navigateToIDToolStripMenuItem;
        /// <summary>
        /// "Hide all errors from directory" command button in EVBENOR-Studio context menu.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem hideAllMessagesFromToolStripMenuItem;

        #region UIRefreshingItems
        /// <summary>
        /// fails/errors : show both 64 and general errors, red.
        /// </summary>
        private System.Windows.Forms.ToolStripButton ToolStrip_Errors;

        /// <summary>
        /// Level 1 : High level warnings.
        /// </summary>
        private System.Windows.Forms.ToolStripButton toolstrip_L1Warnings;

        /// <summary>
        /// Level 2 : Medium level warnings.
        /// </summary>
        private System.Windows.Forms.ToolStripButton toolstrip_L2Warnings;

        /// <summary>
        /// Level 3 : Low level warnings.
        /// </summary>
        private System.Windows.Forms.ToolStripButton toolstrip_L3Warnings;

        private System.Windows.Forms.ToolStripLabel toolStripLabel2;
        /// <summary>
        /// Next and Previous are skipped both when saved checked states are restored and when they
        /// are written.
        /// </summary>
        private System.Windows.Forms.ToolStripButton toolStripButton_NextMsg;
        private System.Windows.Forms.ToolStripButton toolStripButton_PrevMsg;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripLabel toolStripLabelFalseAlarms;

        public ToolStripLabel TrialClickCounter;
        private ToolStripSeparator currentLogToolStripSeparator;
        private ToolStripLabel currentLogLabel;

        #endregion
        #endregion

        /// <summary>
        /// EVBENOR datagrid itself.
        /// </summary>
        private BelraVex.ObmeRix.UI.DynamicErrorList.EVBENORDataGrid EVBENORErrorList;
    }
}
