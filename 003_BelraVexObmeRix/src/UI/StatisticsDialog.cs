/*
 * Lists stored statistics entries, keeps the From/To date pickers bounded by the creation stamps
 * of the selected entries' runs, and charts filtered runs in a spreadsheet on thread-pool threads.
 * Selection changes and Ctrl+A lead to SetDateLimits, while the Open button and double-click lead
 * to OpenStatisticalEntry, which applies the analyzer levels, the pickers' dates and the disabled
 * codes through FilterStats. The filter state and the suppressed-messages flag live in the
 * settings singleton. They are written on every change, the filter is restored on Shown, and the
 * settings are saved when the checkbox changes and when the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BelraVex.ObmeRix.Statistics;
using System.Threading;

namespace BelraVex.ObmeRix.UI
{
  public partial class StatisticsDialog : Form
  {
    public StatisticsDialog()
    {
      InitializeComponent();

      // Read errors raised while statistics are enumerated are sent to the extension log by
      // Instance_readStatisticErrors.
      StatisticsManager.Instance.readStatisticErrors +=
        new BelraVex.ObmeRix.Statistics.StatisticsManager.StatisticsReadErrorEventHandler(Instance_readStatisticErrors);

      // InitializeComponent has already wired CheckedChanged, so assigning true here raises it and
      // saves the settings with the same value.
      checkBoxSuppressed.Checked = SettingsManager.Instance.Settings.EnableSuppressedMessagesInStatistics;

      // Subscribed after InitializeComponent, so the designer's empty FilterState assignment is
      // not copied into the settings.
      StatFilterControl.FilterStateChanged += StatFilterControl_FilterStateChanged;
    }

    void StatFilterControl_FilterStateChanged(object sender, EventArgs e)
    {
      // Only updates the in-memory settings; they are written to disk on close or when the
      // suppressed checkbox changes.
      SettingsManager.Instance.Settings.StatisticsFilter = StatFilterControl.FilterState;
    }

    private void RefreshProjectsList()
    {
      // Marshals to the UI thread, because list box items may only be changed there.
      if (this.InvokeRequired)
        this.Invoke(new Action(RefreshProjectsList));
      else {
        listBoxProjects.Items.Clear();

        // Each entry is shown by its last path segment, and that name is what EnumStatistics and
        // Clear later receive.
        foreach (string path in StatisticsManager.Instance.GetStatisticsFolders())
          listBoxProjects.Items.Add(Path.GetFileName(path));

        // Selecting the first item raises SelectedIndexChanged, which recomputes the date limits.
        if (listBoxProjects.Items.Count > 0)
          listBoxProjects.SelectedItem = listBoxProjects.Items[0];
      }
    }

    private void SetDateLimits()
    {
      ProgressDialog progressDialog =
        new ProgressDialog(0, "Updating selected range limits...", "item", true, false);
      List<AnalysisRunStatistics> stats = new List<AnalysisRunStatistics>();
      // The names are copied first, so the progress action reads a plain list rather than the list
      // box.
      List<string/*stataistic entry id*/> selectedProjects = new List<string>();
      foreach (string item in listBoxProjects.SelectedItems)
        selectedProjects.Add(item);

      ProgressDialog.UninterruptableProgressAction action = delegate(object param)
      {
        foreach (string entryName in selectedProjects)
          stats.AddRange(StatisticsManager.Instance.EnumStatistics(entryName));
      };

      using (new WaitCursor()) {
        progressDialog.PerformUninterruptableProgressAction(action, null, this);

        // With no runs, the pickers keep their previous bounds and values.
        if (stats.Count == 0)
          return;

        // Ascending order makes First the earliest stamp and Last the latest.
        stats.Sort(delegate(AnalysisRunStatistics x, AnalysisRunStatistics y) {
          return x.CreationStamp.CompareTo(y.CreationStamp);
        });

        DateTime from = stats.First().CreationStamp;
        DateTime to = stats.Last().CreationStamp;

        // The bounds are widened to the control's full range first, because DateTimePicker throws
        // if MinDate exceeds MaxDate. For example, moving from Jan–Mar to Jun–Aug would set
        // MinDate to Jun while MaxDate is still Mar.
        fromDatePicker.MinDate = toDatePicker.MinDate = new DateTime(1753, 1, 1);
        fromDatePicker.MaxDate = toDatePicker.MaxDate = new DateTime(9998, 12, 31);

        fromDatePicker.MinDate = toDatePicker.MinDate = from;
        // After sorting, to equals from only when every run shares one stamp, such as a single
        // run.
        fromDatePicker.MaxDate = toDatePicker.MaxDate = to <= from ? from : to;
        fromDatePicker.Value = from;
        toDatePicker.Value = to;
      }
    }

    void Instance_readStatisticErrors(
      object sender, BelraVex.ObmeRix.Statistics.StatisticsReadErrorEventArgs args)
    {
      Utility.LogMessageFromExtension(string.Empty, args.ErrorMessage, string.Empty);
    }

    private void buttonOpen_Click(object sender, EventArgs e)
    {
      try {
        // Blocks repeated clicks. The finally block re-enables the button on every early return
        // and on every exception.
        buttonOpen.Enabled = false;

        if (listBoxProjects.SelectedItems.Count == 0) {
          Utility.InformationMessage(Resources.RetireNoProjectsSelected, Handle);
          return;
        }

        if (StatFilterControl.NoFiltersSelected) {
          Utility.InformationMessage(Resources.StatisticsSelectSomething, Handle);
          return;
        }

        bool isExcelPresent = ExcelChartGenerator.IsExcelInstalled;

        if (!isExcelPresent) {
          Utility.InformationMessage(Resources.StatisticsExcelNotFound, Handle);
          return;
        }

        // Each selected entry gets its own chart, queued independently.
        foreach (string entryName in listBoxProjects.SelectedItems)
          OpenStatisticalEntry(entryName);
      }
      catch (Exception exc) {
        Utility.ProcessInternalError(exc);
      }
      finally {
        buttonOpen.Enabled = true;
      }
    }

    private void OpenStatisticalEntry(string entryName)
    {
      // FilterStats narrows the list through ref and may replace it with a different instance.
      IList<AnalysisRunStatistics> stats = StatisticsManager.Instance.EnumStatistics(entryName);
      FilterStats(ref stats);

      // Read on the UI thread before queueing, so a later checkbox change does not affect a chart
      // already queued.
      bool includeSuppressed = SettingsManager.Instance.Settings.EnableSuppressedMessagesInStatistics;

      // Rendering runs on a pool thread so the dialog stays responsive. The generator is disposed
      // after each render, and failures are reported from that thread.
      ThreadPool.QueueUserWorkItem(delegate(object a)
      {
        using (var generator = new ExcelChartGenerator(stats)) {
          try {
            string errorMessage;

            if (!generator.Render(out errorMessage, includeSuppressed)) {
              Utility.InformationMessage(errorMessage);
            }
          }
          catch (Exception exc) {
            Utility.ProcessInternalError(exc);
          }
        }
      });
    }

    private void FilterStats(ref IList<AnalysisRunStatistics> stats)
    {
      // 0-level messages is allways presented
      bool ga1 = StatFilterControl.GaLevel1;   bool ga2 = StatFilterControl.GaLevel2;   bool ga3 = StatFilterControl.GaLevel3;
      bool op1 = StatFilterControl.OpLevel1;   bool op2 = StatFilterControl.OpLevel2;   bool op3 = StatFilterControl.OpLevel3;
      bool x64_1 = StatFilterControl.X64Level1; bool x64_2 = StatFilterControl.X64Level2; bool x64_3 = StatFilterControl.X64Level3;
      bool cs1 = StatFilterControl.CsLevel1;   bool cs2 = StatFilterControl.CsLevel2;   bool cs3 = StatFilterControl.CsLevel3;

      // The date range is taken from the pickers' current values, which SetDateLimits initialises
      // to the earliest and latest run.
      StatFilterEntity statFilterEntity = new StatFilterEntity(fromDatePicker.Value, toDatePicker.Value);

      statFilterEntity[CommonTypes.AnalyzerType.General] =            new LevelEntity() { Level0 = true, Level1 = ga1, Level2 = ga2, Level3 = ga3 };
      statFilterEntity[CommonTypes.AnalyzerType.Optimization] =       new LevelEntity() { Level0 = true, Level1 = op1, Level2 = op2, Level3 = op3 };
      statFilterEntity[CommonTypes.AnalyzerType.Viva64] =             new LevelEntity() { Level0 = true, Level1 = x64_1, Level2 = x64_2, Level3 = x64_3 };
      statFilterEntity[CommonTypes.AnalyzerType.CustomerSpecific] =   new LevelEntity() { Level0 = true, Level1 = cs1, Level2 = cs2, Level3 = cs3 };
      // Unknown analyzer types keep every level regardless of the filter control.
      statFilterEntity[CommonTypes.AnalyzerType.Unknown] =            new LevelEntity() { Level0 = true, Level1 = true, Level2 = true, Level3 = true };

      // The codes are space-separated; RemoveEmptyEntries drops runs of spaces, so "a  b" yields
      // {"a","b"}.
      string[] ignoredCodes = SettingsManager.Instance.Settings.DisableDetectableErrors.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

      StatFilterController filterController = new StatFilterController(statFilterEntity, ignoredCodes);
      filterController.Filter(ref stats);
    }

    private void buttonClear_Click(object sender, EventArgs e)
    {
      try {
        if (listBoxProjects.SelectedItems.Count == 0) {
          Utility.InformationMessage(Resources.RetireNoProjectsSelected);
          return;
        }

        // Deletes only after a Yes answer, but the list is refreshed either way.
        if (Utility.QuestionMessage(Resources.StatisticsDeleteQuestion) == DialogResult.Yes) {
          foreach (string entryName in listBoxProjects.SelectedItems)
            StatisticsManager.Instance.Clear(entryName);
        }

        // Repopulating reselects the first entry, which resets the date limits.
        RefreshProjectsList();
      }
      catch (Exception exc) {
        Utility.ProcessInternalError(exc);
      }
    }

    private void SelectAllProjectItems()
    {
      listBoxProjects.BeginUpdate();
      // Detached so that SetSelected on each item does not rerun SetDateLimits, which reads all
      // statistics every time. With N items that would be N full reads instead of one.
      listBoxProjects.SelectedIndexChanged -= new System.EventHandler(listBoxProjects_SelectedIndexChanged);

      for (int i = 0; i < listBoxProjects.Items.Count; i++)
        listBoxProjects.SetSelected(i, true);

      listBoxProjects.EndUpdate();
      listBoxProjects.SelectedIndexChanged += new System.EventHandler(listBoxProjects_SelectedIndexChanged);

      // It is very important to move this call out of the continuously-invoked code!
      SetDateLimits();
    }

    private void listBoxProjects_KeyDown(object sender, KeyEventArgs e)
    {
      try {
        // Handled and SuppressKeyPress stop the list box from also processing Ctrl+A itself.
        if (e.Control && e.KeyCode == System.Windows.Forms.Keys.A) {
          SelectAllProjectItems();

          e.Handled = true;
          e.SuppressKeyPress = true;
        }
      }
      catch (Exception exc) {
        Utility.ProcessInternalError(exc);
      }
    }

    private void button1_Click(object sender, EventArgs e)
    {
      // The button is also the form's CancelButton, so Escape closes the dialog too.
      Close();
    }

    private void listBoxProjects_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      try {
        if (StatFilterControl.NoFiltersSelected) {
          Utility.InformationMessage(Resources.StatisticsSelectSomething);
          return;
        }

        ListBox list = sender as ListBox;

        if (null == list)
          return;

        // A double-click below the last item returns NoMatches and is ignored.
        int index = list.IndexFromPoint(e.Location);
        if (index == ListBox.NoMatches)
          return;

        // Opens only the clicked entry, whatever the current selection is.
        OpenStatisticalEntry((string)list.Items[index]);
      }
      catch (Exception exc) {
        Utility.ProcessInternalError(exc);
      }
    }

    private void listBoxProjects_SelectedIndexChanged(object sender, EventArgs e)
    {
      try {
        SetDateLimits();
      }
      catch (Exception exc) {
        Utility.ProcessInternalError(exc);
      }
    }

    private void StatisticsDialog_Shown(object sender, EventArgs e)
    {
      try {
        RefreshProjectsList();

        // The saved filter is restored after the list is filled.
        StatFilterControl.FilterState = SettingsManager.Instance.Settings.StatisticsFilter;
      }
      catch (Exception exc) {
        Utility.ProcessInternalError(exc);
      }
    }

    #region only for "show Tooltip for long items in listBoxProjects" task
    private string DetermineHoveredItem(ListBox listBox)
    {
      Point point = Control.MousePosition;

      // MousePosition is in screen coordinates, and IndexFromPoint needs client coordinates.
      Point clientPoint = listBox.PointToClient(point);
      int index = listBox.IndexFromPoint(clientPoint);

      if (index != ListBox.NoMatches) {
        // Returns null when no item is under the pointer, which clears the tooltip.
        return listBox.Items[index] as string;
      }

      return null;
    }

    private void ResetMouseHover(IntPtr windowTrackingMouseHandle)
    {
      // Windows API call nessessary to reset WM_MOUSEHOVER message to window.
      // Call with desired window handle to reset (handle of window that will
      // be receiving WM_MOUSEHOVER).
      NativeMethods.TRACKMOUSEEVENT tme = new NativeMethods.TRACKMOUSEEVENT(windowTrackingMouseHandle);
      // Re-arms hover tracking so MouseHover fires again while the pointer moves between items
      // without leaving the list.
      NativeMethods.TrackMouseEvent(ref tme);
    }

    private void listBoxProjects_MouseHover(object sender, EventArgs e)
    {
      try {
        ListBox list = sender as ListBox;
        string item = DetermineHoveredItem(list);
        toolTipProjects.SetToolTip(list, item);
        ResetMouseHover(list.Handle);
      }
      catch (Exception exc) {
        Utility.ProcessInternalError(exc);
      }
    }
    #endregion

    private void checkBoxSuppressed_CheckedChanged(object sender, EventArgs e)
    {
      try {
        SettingsManager.Instance.Settings.EnableSuppressedMessagesInStatistics = checkBoxSuppressed.Checked;
        // Saved at once, unlike filter changes, which wait for the dialog to close.
        SettingsManager.Instance.Save(string.Empty);
      }
      catch (Exception exc) {
        Utility.ProcessInternalError(exc);
      }
    }

    private void StatisticsDialog_FormClosed(object sender, FormClosedEventArgs e)
    {
      StatisticsManager.Instance.readStatisticErrors -=
        new BelraVex.ObmeRix.Statistics.StatisticsManager.StatisticsReadErrorEventHandler(Instance_readStatisticErrors);

      // Writes the filter state collected through FilterStateChanged.
      SettingsManager.Instance.Save(string.Empty);
    }
  }
}
