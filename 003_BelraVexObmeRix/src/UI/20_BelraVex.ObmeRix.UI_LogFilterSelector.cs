/*
 * A WinForms control that lets the user pick which log messages to show, using a grid of check
 * boxes: one row per analyzer type, one column per severity level 1 to 3. Column 0 holds a header
 * toggle for each analyzer row, and row 0 holds a header toggle for each level column. Clicking a
 * header sets every cell in its row or column. Changing a cell recomputes both of its headers and
 * raises FilterStateChanged. FilterState turns the twelve cells into a dictionary from analyzer
 * type to its checked levels, and fills the cells back from such a dictionary.
 */
namespace BelraVex.ObmeRix.UI
{
  using System;
  using System.Windows.Forms;
  using System.ComponentModel;
  using System.Collections.Generic;
  using System.Linq;
  using BelraVex.ObmeRix.CommonTypes;

  public class LogFilterSelector : UserControl
  {
    /// <summary>
    /// Has the same signature as EventHandler; subscribers get only the sender, so they read
    /// FilterState to learn what changed.
    /// </summary>
    public delegate void FilterStateChangedEventHandler(object sender, EventArgs e);

    private IContainer components;
    private TableLayoutPanel FilterTableLayoutPanel;
    private CheckBox FirstLevelCheckBox;
    private CheckBox SecondLevelCheckBox;
    private CheckBox ThirdLevelCheckBox;
    private CheckBox GaCheckBox;
    private CheckBox OpCheckBox;
    private CheckBox CheckBox64;
    private CheckBox CsCheckBox;
    private CheckBox GaLevel1CheckBox;
    private CheckBox GaLevel2CheckBox;
    private CheckBox GaLevel3CheckBox;
    private CheckBox OpLevel1CheckBox;
    private CheckBox OpLevel2CheckBox;
    private CheckBox OpLevel3CheckBox;
    private CheckBox CheckBox64Level1;
    private CheckBox CheckBox64Level2;
    private CheckBox CheckBox64Level3;
    private CheckBox CsLevel1CheckBox;
    private CheckBox CsLevel2CheckBox;
    private CheckBox CsLevel3CheckBox;
    private Button buttonReset;
    private ToolTip toolTipAnalyzers;

    public LogFilterSelector()
    {
      this.InitializeComponent();

      // ShowAlways lets the tooltips appear even when the parent form is not the active window.
      this.toolTipAnalyzers.ShowAlways = true;

      this.toolTipAnalyzers.SetToolTip(this.CheckBox64, "Show 64 bit Analysis messages");
      this.toolTipAnalyzers.SetToolTip(this.GaCheckBox, "Show General Analysis messages");
      this.toolTipAnalyzers.SetToolTip(this.OpCheckBox, "Show Optimization messages");
      this.toolTipAnalyzers.SetToolTip(this.CsCheckBox, "Show Customer Specific messages");

      this.toolTipAnalyzers.SetToolTip(this.FirstLevelCheckBox,  "Show High Severity (Level 1) messages");
      this.toolTipAnalyzers.SetToolTip(this.SecondLevelCheckBox, "Show Medium Severity (Level 2) messages");
      this.toolTipAnalyzers.SetToolTip(this.ThirdLevelCheckBox,  "Show Low Severity (Level 3) messages");

      this.toolTipAnalyzers.SetToolTip(this.buttonReset, "Reset all filters");
    }

    //--------------------------------------------------------------------------------
    public Boolean NoFiltersSelected
    {
      // Scans every control in the grid, header toggles included, and skips the reset button by
      // type. A header is only checked while one of its cells is, so any checked header still
      // implies a checked cell.
      get
      {
        bool noFilterSelected = true;

        foreach (Control control in this.FilterTableLayoutPanel.Controls)
        {
          if ((control is CheckBox) && (control as CheckBox).Checked)
          {
            noFilterSelected = false;
            break;
          }
        }

        return noFilterSelected;
      }
    }

    public bool GaLevel1
    {
      get { return this.GaLevel1CheckBox.Checked; }
      set { this.GaLevel1CheckBox.Checked = value; }
    }

    public bool GaLevel2
    {
      get { return this.GaLevel2CheckBox.Checked; }
      set { this.GaLevel2CheckBox.Checked = value; }
    }

    public bool GaLevel3
    {
      get { return this.GaLevel3CheckBox.Checked; }
      set { this.GaLevel3CheckBox.Checked = value; }
    }

    public bool OpLevel1
    {
      get { return this.OpLevel1CheckBox.Checked; }
      set { this.OpLevel1CheckBox.Checked = value; }
    }

    public bool OpLevel2
    {
      get { return this.OpLevel2CheckBox.Checked; }
      set { this.OpLevel2CheckBox.Checked = value; }
    }

    public bool OpLevel3
    {
      get { return this.OpLevel3CheckBox.Checked; }
      set { this.OpLevel3CheckBox.Checked = value; }
    }

    public bool X64Level1
    {
      get { return this.CheckBox64Level1.Checked; }
      set { this.CheckBox64Level1.Checked = value; }
    }

    public bool X64Level2
    {
      get { return this.CheckBox64Level2.Checked; }
      set { this.CheckBox64Level2.Checked = value; }
    }

    public bool X64Level3
    {
      get { return this.CheckBox64Level3.Checked; }
      set { this.CheckBox64Level3.Checked = value; }
    }

    public bool CsLevel1
    {
      get { return this.CsLevel1CheckBox.Checked; }
      set { this.CsLevel1CheckBox.Checked = value; }
    }

    public bool CsLevel2
    {
      get { return this.CsLevel2CheckBox.Checked; }
      set { this.CsLevel2CheckBox.Checked = value; }
    }

    public bool CsLevel3
    {
      get { return this.CsLevel3CheckBox.Checked; }
      set { this.CsLevel3CheckBox.Checked = value; }
    }

    /// <summary>
    /// Maps each analyzer type to its checked levels in ascending order, and leaves out any
    /// analyzer with no checked level. For example, with only 64 levels 1 and 3 checked, the result
    /// is {Viva64: [1, 3]}. When nothing is checked, the result is an empty dictionary.
    /// </summary>
    public SerializableDictionary<AnalyzerType, List<uint>> FilterState
    {
      get
      {
        SerializableDictionary<AnalyzerType, List<uint>> filterState = new SerializableDictionary<AnalyzerType, List<uint>>();

        List<uint> viva64Levels = new List<uint>();
        if (X64Level1)
        {
          viva64Levels.Add(1u);
        }

        if (X64Level2)
        {
          viva64Levels.Add(2u);
        }

        if (X64Level3)
        {
          viva64Levels.Add(3u);
        }

        if (viva64Levels.Count > 0)
        {
          filterState.Add(AnalyzerType.Viva64, viva64Levels);
        }

        List<uint> generalLevels = new List<uint>();
        if (GaLevel1)
        {
          generalLevels.Add(1u);
        }

        if (GaLevel2)
        {
          generalLevels.Add(2u);
        }

        if (GaLevel3)
        {
          generalLevels.Add(3u);
        }

        if (generalLevels.Count > 0)
        {
          filterState.Add(AnalyzerType.General, generalLevels);
        }

        List<uint> optimizationLevels = new List<uint>();
        if (OpLevel1)
        {
          optimizationLevels.Add(1u);
        }

        if (OpLevel2)
        {
          optimizationLevels.Add(2u);
        }

        if (OpLevel3)
        {
          optimizationLevels.Add(3u);
        }

        if (optimizationLevels.Count > 0)
        {
          filterState.Add(AnalyzerType.Optimization, optimizationLevels);
        }

        List<uint> customerSpecificLevels = new List<uint>();
        if (CsLevel1)
        {
          customerSpecificLevels.Add(1u);
        }

        if (CsLevel2)
        {
          customerSpecificLevels.Add(2u);
        }

        if (CsLevel3)
        {
          customerSpecificLevels.Add(3u);
        }

        if (customerSpecificLevels.Count > 0)
        {
          filterState.Add(AnalyzerType.CustomerSpecific, customerSpecificLevels);
        }

        return filterState;
      }
      set
      {
        // TryGetValue sets levels to null when a key is missing, so reusing one variable clears
        // that analyzer's row rather than keeping the previous row's list. Levels other than 1 to
        // 3 and keys for other analyzers are ignored. Each cell that actually changes fires its
        // CheckedChanged, which syncs headers and raises FilterStateChanged once per changed cell.
        List<UInt32> levels;

        value.TryGetValue(AnalyzerType.Viva64, out levels);
        X64Level1 = levels != null ? levels.Contains(1u) : false;
        X64Level2 = levels != null ? levels.Contains(2u) : false;
        X64Level3 = levels != null ? levels.Contains(3u) : false;

        value.TryGetValue(AnalyzerType.General, out levels);
        GaLevel1 = levels != null ? levels.Contains(1u) : false;
        GaLevel2 = levels != null ? levels.Contains(2u) : false;
        GaLevel3 = levels != null ? levels.Contains(3u) : false;

        value.TryGetValue(AnalyzerType.Optimization, out levels);
        OpLevel1 = levels != null ? levels.Contains(1u) : false;
        OpLevel2 = levels != null ? levels.Contains(2u) : false;
        OpLevel3 = levels != null ? levels.Contains(3u) : false;

        value.TryGetValue(AnalyzerType.CustomerSpecific, out levels);
        CsLevel1 = levels != null ? levels.Contains(1u) : false;
        CsLevel2 = levels != null ? levels.Contains(2u) : false;
        CsLevel3 = levels != null ? levels.Contains(3u) : false;
      }
    }

    #region Functions
    public event FilterStateChangedEventHandler FilterStateChanged;

    /// <summary>
    /// Copies the delegate to a local before the null test, so a handler removed between the test
    /// and the call cannot leave a null to invoke.
    /// </summary>
    private void OnFilterStateChanged()
    {
      FilterStateChangedEventHandler handler = this.FilterStateChanged;
      if (handler != null)
      {
        handler(this, new EventArgs());
      }
    }

    /// <summary>
    /// Shared handler for the twelve cells, and the only place FilterStateChanged is raised. It
    /// locates the cell's grid position, then sets the column header in row 0 to "any cell in this
    /// column checked" and the row header in column 0 to "any cell in this row checked". For
    /// example, if GA level 2 is the only checked cell, GA and Medium turn on while High and Low
    /// stay off. Unchecking one cell leaves the header on until its last cell is cleared.
    /// </summary>
    private void CheckBox_CheckedChanged(object sender, EventArgs e)
    {
      CheckBox checkBox = sender as CheckBox;

      if (checkBox == null)
        return;

      TableLayoutPanelCellPosition position = this.FilterTableLayoutPanel.GetPositionFromControl(checkBox);
      bool upperControlIsChecked = false;
      // Starts at row 1 so the header itself is not counted.
      for (int row = 1; row < this.FilterTableLayoutPanel.RowCount; ++row)
      {
        CheckBox controlOnColumnHeader = this.FilterTableLayoutPanel.GetControlFromPosition(position.Column, row) as CheckBox;
        if (controlOnColumnHeader != null && controlOnColumnHeader.Checked)
        {
          upperControlIsChecked = true;
        }
      }
      CheckBox controlOnColumnHeaderCell = this.FilterTableLayoutPanel.GetControlFromPosition(position.Column, 0) as CheckBox;
      if (controlOnColumnHeaderCell != null)
      {
        // Each header assignment runs inside a Progress scope, and every header handler returns at
        // once when Progress.InProgress is true. If the scope raises that flag, the header can
        // change here without its handler rewriting the cells that were just edited.
        using (Progress prog = new Progress())
        {
          controlOnColumnHeaderCell.Checked = upperControlIsChecked;
        }
      }

      bool leftControlIsChecked = false;
      // Starts at column 1 so the row header itself is not counted.
      for (int column = 1; column < this.FilterTableLayoutPanel.ColumnCount; ++column)
      {
        CheckBox controlOnRowHeader = this.FilterTableLayoutPanel.GetControlFromPosition(column, position.Row) as CheckBox;
        if (controlOnRowHeader != null && controlOnRowHeader.Checked)
        {
          leftControlIsChecked = true;
        }
      }
      CheckBox controlOnRowHeaderCell = this.FilterTableLayoutPanel.GetControlFromPosition(0, position.Row) as CheckBox;
      if (controlOnRowHeaderCell != null)
      {
        using (Progress prog = new Progress())
        {
          controlOnRowHeaderCell.Checked = leftControlIsChecked;
        }
      }

      this.OnFilterStateChanged();
    }

    /// <summary>
    /// Applies the High header to level 1 of every analyzer.
    /// </summary>
    private void FirstLevelCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      if (Progress.InProgress)
        return;

      // The header value is read once into check because each cell assignment below runs
      // CheckBox_CheckedChanged, which rewrites this same header. For example, after the first
      // cell is cleared, the others are still checked, so the header flips back on. Using the
      // saved value keeps later cells from following that temporary flip, and the header ends in
      // agreement once the last cell is set.
      var check = this.FirstLevelCheckBox.Checked;
      this.GaLevel1CheckBox.Checked      = check;
      this.OpLevel1CheckBox.Checked      = check;
      this.CheckBox64Level1.Checked      = check;
      this.CsLevel1CheckBox.Checked      = check;
    }

    private void SecondLevelCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      if (Progress.InProgress)
        return;

      var check = this.SecondLevelCheckBox.Checked;
      this.GaLevel2CheckBox.Checked      = check;
      this.OpLevel2CheckBox.Checked      = check;
      this.CheckBox64Level2.Checked      = check;
      this.CsLevel2CheckBox.Checked      = check;
    }

    private void ThirdLevelCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      if (Progress.InProgress)
        return;

      var check = this.ThirdLevelCheckBox.Checked;
      this.GaLevel3CheckBox.Checked      = check;
      this.OpLevel3CheckBox.Checked      = check;
      this.CheckBox64Level3.Checked      = check;
      this.CsLevel3CheckBox.Checked      = check;
    }

    /// <summary>
    /// Row counterpart of the level headers: sets all three GA cells to the header's saved value,
    /// for the same reason as above.
    /// </summary>
    private void GaCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      if (Progress.InProgress)
        return;

      var check = this.GaCheckBox.Checked;
      this.GaLevel1CheckBox.Checked = check;
      this.GaLevel2CheckBox.Checked = check;
      this.GaLevel3CheckBox.Checked = check;
    }

    private void OpCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      if (Progress.InProgress)
        return;

      var check = this.OpCheckBox.Checked;
      this.OpLevel1CheckBox.Checked = check;
      this.OpLevel2CheckBox.Checked = check;
      this.OpLevel3CheckBox.Checked = check;
    }

    private void CheckBox64_CheckedChanged(object sender, EventArgs e)
    {
      if (Progress.InProgress)
        return;

      var check = this.CheckBox64.Checked;
      this.CheckBox64Level1.Checked = check;
      this.CheckBox64Level2.Checked = check;
      this.CheckBox64Level3.Checked = check;
    }

    private void CsCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      if (Progress.InProgress)
        return;

      var check = this.CsCheckBox.Checked;
      this.CsLevel1CheckBox.Checked = check;
      this.CsLevel2CheckBox.Checked = check;
      this.CsLevel3CheckBox.Checked = check;
    }

    /// <summary>
    /// Unchecks every check box in the grid, headers and cells alike. Headers fan out to their
    /// cells unless Progress.InProgress is set. Each cell that was checked then raises
    /// FilterStateChanged, so one reset can notify listeners several times.
    /// </summary>
    private void button1_Click(object sender, EventArgs e) //Reset
    {
      foreach (Control control in this.FilterTableLayoutPanel.Controls)
      {
        if (control is CheckBox)
        {
          (control as CheckBox).Checked = false;
        }
      }
    }
    #endregion

    /// <summary>
    /// components owns the tooltip, so disposing it here releases the tooltip along with the
    /// control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary>
    /// The cell handler locates headers purely by grid position, so row 0 and column 0 must keep
    /// holding the header toggles. Cells must stay at columns 1 to 3 for levels 1 to 3, and rows 1
    /// to 4 must keep the analyzer order GA, OP, 64, CS. Cells are wired to the shared
    /// CheckBox_CheckedChanged, and each header to its own fan-out handler.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new Container();
      this.FilterTableLayoutPanel = new TableLayoutPanel();
      this.FirstLevelCheckBox = new CheckBox();
      this.SecondLevelCheckBox = new CheckBox();
      this.ThirdLevelCheckBox = new CheckBox();
      this.GaCheckBox = new CheckBox();
      this.OpCheckBox = new CheckBox();
      this.CheckBox64 = new CheckBox();
      this.CsCheckBox = new CheckBox();
      this.GaLevel1CheckBox = new CheckBox();
      this.GaLevel2CheckBox = new CheckBox();
      this.GaLevel3CheckBox = new CheckBox();
      this.OpLevel1CheckBox = new CheckBox();
      this.OpLevel2CheckBox = new CheckBox();
      this.OpLevel3CheckBox = new CheckBox();
      this.CheckBox64Level1 = new CheckBox();
      this.CheckBox64Level2 = new CheckBox();
      this.CheckBox64Level3 = new CheckBox();
      this.CsLevel1CheckBox = new CheckBox();
      this.CsLevel2CheckBox = new CheckBox();
      this.CsLevel3CheckBox = new CheckBox();
      this.buttonReset = new Button();
      this.toolTipAnalyzers = new ToolTip(this.components);
      this.FilterTableLayoutPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // FilterTableLayoutPanel
      // 
      this.FilterTableLayoutPanel.AutoSize = true;
      this.FilterTableLayoutPanel.ColumnCount = 4;
      this.FilterTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
      this.FilterTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
      this.FilterTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
      this.FilterTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
      this.FilterTableLayoutPanel.Controls.Add(this.FirstLevelCheckBox, 1, 0);
      this.FilterTableLayoutPanel.Controls.Add(this.SecondLevelCheckBox, 2, 0);
      this.FilterTableLayoutPanel.Controls.Add(this.ThirdLevelCheckBox, 3, 0);
      this.FilterTableLayoutPanel.Controls.Add(this.GaCheckBox, 0, 1);
      this.FilterTableLayoutPanel.Controls.Add(this.OpCheckBox, 0, 2);
      this.FilterTableLayoutPanel.Controls.Add(this.CheckBox64, 0, 3);
      this.FilterTableLayoutPanel.Controls.Add(this.CsCheckBox, 0, 4);
      this.FilterTableLayoutPanel.Controls.Add(this.GaLevel1CheckBox, 1, 1);
      this.FilterTableLayoutPanel.Controls.Add(this.GaLevel2CheckBox, 2, 1);
      this.FilterTableLayoutPanel.Controls.Add(this.GaLevel3CheckBox, 3, 1);
      this.FilterTableLayoutPanel.Controls.Add(this.OpLevel1CheckBox, 1, 2);
      this.FilterTableLayoutPanel.Controls.Add(this.OpLevel2CheckBox, 2, 2);
      this.FilterTableLayoutPanel.Controls.Add(this.OpLevel3CheckBox, 3, 2);
      this.FilterTableLayoutPanel.Controls.Add(this.CheckBox64Level1, 1, 3);
      this.FilterTableLayoutPanel.Controls.Add(this.CheckBox64Level2, 2, 3);
      this.FilterTableLayoutPanel.Controls.Add(this.CheckBox64Level3, 3, 3);
      this.FilterTableLayoutPanel.Controls.Add(this.CsLevel1CheckBox, 1, 4);
      this.FilterTableLayoutPanel.Controls.Add(this.CsLevel2CheckBox, 2, 4);
      this.FilterTableLayoutPanel.Controls.Add(this.CsLevel3CheckBox, 3, 4);
      this.FilterTableLayoutPanel.Controls.Add(this.buttonReset, 0, 0);
      this.FilterTableLayoutPanel.Dock = DockStyle.Fill;
      this.FilterTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
      this.FilterTableLayoutPanel.Name = "FilterTableLayoutPanel";
      this.FilterTableLayoutPanel.RowCount = 5;
      this.FilterTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
      this.FilterTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
      this.FilterTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
      this.FilterTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
      this.FilterTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
      this.FilterTableLayoutPanel.Size = new System.Drawing.Size(301, 195);
      this.FilterTableLayoutPanel.TabIndex = 0;
      // 
      // FirstLevelCheckBox
      // 
      this.FirstLevelCheckBox.Appearance = Appearance.Button;
      this.FirstLevelCheckBox.AutoSize = true;
      this.FirstLevelCheckBox.Dock = DockStyle.Fill;
      this.FirstLevelCheckBox.Location = new System.Drawing.Point(78, 3);
      this.FirstLevelCheckBox.Name = "FirstLevelCheckBox";
      this.FirstLevelCheckBox.Size = new System.Drawing.Size(69, 33);
      this.FirstLevelCheckBox.TabIndex = 2;
      this.FirstLevelCheckBox.Text = "High";
      this.FirstLevelCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.FirstLevelCheckBox.UseVisualStyleBackColor = true;
      this.FirstLevelCheckBox.CheckedChanged += new EventHandler(this.FirstLevelCheckBox_CheckedChanged);
      // 
      // SecondLevelCheckBox
      // 
      this.SecondLevelCheckBox.Appearance = Appearance.Button;
      this.SecondLevelCheckBox.AutoSize = true;
      this.SecondLevelCheckBox.Dock = DockStyle.Fill;
      this.SecondLevelCheckBox.Location = new System.Drawing.Point(153, 3);
      this.SecondLevelCheckBox.Name = "SecondLevelCheckBox";
      this.SecondLevelCheckBox.Size = new System.Drawing.Size(69, 33);
      this.SecondLevelCheckBox.TabIndex = 3;
      this.SecondLevelCheckBox.Text = "Medium";
      this.SecondLevelCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.SecondLevelCheckBox.UseVisualStyleBackColor = true;
      this.SecondLevelCheckBox.CheckedChanged += new EventHandler(this.SecondLevelCheckBox_CheckedChanged);
      // 
      // ThirdLevelCheckBox
      // 
      this.ThirdLevelCheckBox.Appearance = Appearance.Button;
      this.ThirdLevelCheckBox.AutoSize = true;
      this.ThirdLevelCheckBox.Dock = DockStyle.Fill;
      this.ThirdLevelCheckBox.Location = new System.Drawing.Point(228, 3);
      this.ThirdLevelCheckBox.Name = "ThirdLevelCheckBox";
      this.ThirdLevelCheckBox.Size = new System.Drawing.Size(70, 33);
      this.ThirdLevelCheckBox.TabIndex = 4;
      this.ThirdLevelCheckBox.Text = "Low";
      this.ThirdLevelCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.ThirdLevelCheckBox.UseVisualStyleBackColor = true;
      this.ThirdLevelCheckBox.CheckedChanged += new EventHandler(this.ThirdLevelCheckBox_CheckedChanged);
      // 
      // GaCheckBox
      // 
      this.GaCheckBox.Appearance = Appearance.Button;
      this.GaCheckBox.AutoSize = true;
      this.GaCheckBox.Dock = DockStyle.Fill;
      this.GaCheckBox.Location = new System.Drawing.Point(3, 42);
      this.GaCheckBox.Name = "GaCheckBox";
      this.GaCheckBox.Size = new System.Drawing.Size(69, 33);
      this.GaCheckBox.TabIndex = 5;
      this.GaCheckBox.Text = "GA";
      this.GaCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.GaCheckBox.UseVisualStyleBackColor = true;
      this.GaCheckBox.CheckedChanged += new EventHandler(this.GaCheckBox_CheckedChanged);
      // 
      // OpCheckBox
      // 
      this.OpCheckBox.Appearance = Appearance.Button;
      this.OpCheckBox.AutoSize = true;
      this.OpCheckBox.Dock = DockStyle.Fill;
      this.OpCheckBox.Location = new System.Drawing.Point(3, 81);
      this.OpCheckBox.Name = "OpCheckBox";
      this.OpCheckBox.Size = new System.Drawing.Size(69, 33);
      this.OpCheckBox.TabIndex = 10;
      this.OpCheckBox.Text = "OP";
      this.OpCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.OpCheckBox.UseVisualStyleBackColor = true;
      this.OpCheckBox.CheckedChanged += new EventHandler(this.OpCheckBox_CheckedChanged);
      // 
      // CheckBox64
      // 
      this.CheckBox64.Appearance = Appearance.Button;
      this.CheckBox64.AutoSize = true;
      this.CheckBox64.Dock = DockStyle.Fill;
      this.CheckBox64.Location = new System.Drawing.Point(3, 120);
      this.CheckBox64.Name = "CheckBox64";
      this.CheckBox64.Size = new System.Drawing.Size(69, 33);
      this.CheckBox64.TabIndex = 14;
      this.CheckBox64.Text = "64";
      this.CheckBox64.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.CheckBox64.UseVisualStyleBackColor = true;
      this.CheckBox64.CheckedChanged += new EventHandler(this.CheckBox64_CheckedChanged);
      // 
      // CsCheckBox
      // 
      this.CsCheckBox.Appearance = Appearance.Button;
      this.CsCheckBox.AutoSize = true;
      this.CsCheckBox.Dock = DockStyle.Fill;
      this.CsCheckBox.Location = new System.Drawing.Point(3, 159);
      this.CsCheckBox.Name = "CsCheckBox";
      this.CsCheckBox.Size = new System.Drawing.Size(69, 33);
      this.CsCheckBox.TabIndex = 18;
      this.CsCheckBox.Text = "CS";
      this.CsCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.CsCheckBox.UseVisualStyleBackColor = true;
      this.CsCheckBox.CheckedChanged += new EventHandler(this.CsCheckBox_CheckedChanged);
      // 
      // GaLevel1CheckBox
      // 
      this.GaLevel1CheckBox.Anchor = AnchorStyles.None;
      this.GaLevel1CheckBox.AutoSize = true;
      this.GaLevel1CheckBox.Location = new System.Drawing.Point(105, 51);
      this.GaLevel1CheckBox.Name = "GaLevel1CheckBox";
      this.GaLevel1CheckBox.Size = new System.Drawing.Size(15, 14);
      this.GaLevel1CheckBox.TabIndex = 7;
      this.GaLevel1CheckBox.UseVisualStyleBackColor = true;
      this.GaLevel1CheckBox.CheckedChanged += new EventHandler(this.CheckBox_CheckedChanged);
      // 
      // GaLevel2CheckBox
      // 
      this.GaLevel2CheckBox.Anchor = AnchorStyles.None;
      this.GaLevel2CheckBox.AutoSize = true;
      this.GaLevel2CheckBox.Location = new System.Drawing.Point(180, 51);
      this.GaLevel2CheckBox.Name = "GaLevel2CheckBox";
      this.GaLevel2CheckBox.Size = new System.Drawing.Size(15, 14);
      this.GaLevel2CheckBox.TabIndex = 8;
      this.GaLevel2CheckBox.UseVisualStyleBackColor = true;
      this.GaLevel2CheckBox.CheckedChanged += new EventHandler(this.CheckBox_CheckedChanged);
      // 
      // GaLevel3CheckBox
      // 
      this.GaLevel3CheckBox.Anchor = AnchorStyles.None;
      this.GaLevel3CheckBox.AutoSize = true;
      this.GaLevel3CheckBox.Location = new System.Drawing.Point(255, 51);
      this.GaLevel3CheckBox.Name = "GaLevel3CheckBox";
      this.GaLevel3CheckBox.Size = new System.Drawing.Size(15, 14);
      this.GaLevel3CheckBox.TabIndex = 9;
      this.GaLevel3CheckBox.UseVisualStyleBackColor = true;
      this.GaLevel3CheckBox.CheckedChanged += new EventHandler(this.CheckBox_CheckedChanged);
      // 
      // OpLevel1CheckBox
      // 
      this.OpLevel1CheckBox.Anchor = AnchorStyles.None;
      this.OpLevel1CheckBox.AutoSize = true;
      this.OpLevel1CheckBox.Location = new System.Drawing.Point(105, 90);
      this.OpLevel1CheckBox.Name = "OpLevel1CheckBox";
      this.OpLevel1CheckBox.Size = new System.Drawing.Size(15, 14);
      this.OpLevel1CheckBox.TabIndex = 11;
      this.OpLevel1CheckBox.UseVisualStyleBackColor = true;
      this.OpLevel1CheckBox.CheckedChanged += new EventHandler(this.CheckBox_CheckedChanged);
      // 
      // OpLevel2CheckBox
      // 
      this.OpLevel2CheckBox.Anchor = AnchorStyles.None;
      this.OpLevel2CheckBox.AutoSize = true;
      this.OpLevel2CheckBox.Location = new System.Drawing.Point(180, 90);
      this.OpLevel2CheckBox.Name = "OpLevel2CheckBox";
      this.OpLevel2CheckBox.Size = new System.Drawing.Size(15, 14);
      this.OpLevel2CheckBox.TabIndex = 12;
      this.OpLevel2CheckBox.UseVisualStyleBackColor = true;
      this.OpLevel2CheckBox.CheckedChanged += new EventHandler(this.CheckBox_CheckedChanged);
      // 
      // OpLevel3CheckBox
      // 
      this.OpLevel3CheckBox.Anchor = AnchorStyles.None;
      this.OpLevel3CheckBox.AutoSize = true;
      this.OpLevel3CheckBox.Location = new System.Drawing.Point(255, 90);
      this.OpLevel3CheckBox.Name = "OpLevel3CheckBox";
      this.OpLevel3CheckBox.RightToLeft = RightToLeft.No;
      this.OpLevel3CheckBox.Size = new System.Drawing.Size(15, 14);
      this.OpLevel3CheckBox.TabIndex = 13;
      this.OpLevel3CheckBox.UseVisualStyleBackColor = true;
      this.OpLevel3CheckBox.CheckedChanged += new EventHandler(this.CheckBox_CheckedChanged);
      // 
      // CheckBox64Level1
      // 
      this.CheckBox64Level1.Anchor = AnchorStyles.None;
      this.CheckBox64Level1.AutoSize = true;
      this.CheckBox64Level1.Location = new System.Drawing.Point(105, 129);
      this.CheckBox64Level1.Name = "CheckBox64Level1";
      this.CheckBox64Level1.Size = new System.Drawing.Size(15, 14);
      this.CheckBox64Level1.TabIndex = 15;
      this.CheckBox64Level1.UseVisualStyleBackColor = true;
      this.CheckBox64Level1.CheckedChanged += new EventHandler(this.CheckBox_CheckedChanged);
      // 
      // CheckBox64Level2
      // 
      this.CheckBox64Level2.Anchor = AnchorStyles.None;
      this.CheckBox64Level2.AutoSize = true;
      this.CheckBox64Level2.Location = new System.Drawing.Point(180, 129);
      this.CheckBox64Level2.Name = "CheckBox64Level2";
      this.CheckBox64Level2.Size = new System.Drawing.Size(15, 14);
      this.CheckBox64Level2.TabIndex = 16;
      this.CheckBox64Level2.UseVisualStyleBackColor = true;
      this.CheckBox64Level2.CheckedChanged += new EventHandler(this.CheckBox_CheckedChanged);
      // 
      // CheckBox64Level3
      // 
      this.CheckBox64Level3.Anchor = AnchorStyles.None;
      this.CheckBox64Level3.AutoSize = true;
      this.CheckBox64Level3.Location = new System.Drawing.Point(255, 129);
      this.CheckBox64Level3.Name = "CheckBox64Level3";
      this.CheckBox64Level3.Size = new System.Drawing.Size(15, 14);
      this.CheckBox64Level3.TabIndex = 17;
      this.CheckBox64Level3.UseVisualStyleBackColor = true;
      this.CheckBox64Level3.CheckedChanged += new EventHandler(this.CheckBox_CheckedChanged);
      // 
      // CsLevel1CheckBox
      // 
      this.CsLevel1CheckBox.Anchor = AnchorStyles.None;
      this.CsLevel1CheckBox.AutoSize = true;
      this.CsLevel1CheckBox.Location = new System.Drawing.Point(105, 168);
      this.CsLevel1CheckBox.Name = "CsLevel1CheckBox";
      this.CsLevel1CheckBox.Size = new System.Drawing.Size(15, 14);
      this.CsLevel1CheckBox.TabIndex = 19;
      this.CsLevel1CheckBox.UseVisualStyleBackColor = true;
      this.CsLevel1CheckBox.CheckedChanged += new EventHandler(this.CheckBox_CheckedChanged);
      // 
      // CsLevel2CheckBox
      // 
      this.CsLevel2CheckBox.Anchor = AnchorStyles.None;
      this.CsLevel2CheckBox.AutoSize = true;
      this.CsLevel2CheckBox.Location = new System.Drawing.Point(180, 168);
      this.CsLevel2CheckBox.Name = "CsLevel2CheckBox";
      this.CsLevel2CheckBox.Size = new System.Drawing.Size(15, 14);
      this.CsLevel2CheckBox.TabIndex = 20;
      this.CsLevel2CheckBox.UseVisualStyleBackColor = true;
      this.CsLevel2CheckBox.CheckedChanged += new EventHandler(this.CheckBox_CheckedChanged);
      // 
      // CsLevel3CheckBox
      // 
      this.CsLevel3CheckBox.Anchor = AnchorStyles.None;
      this.CsLevel3CheckBox.AutoSize = true;
      this.CsLevel3CheckBox.Location = new System.Drawing.Point(255, 168);
      this.CsLevel3CheckBox.Name = "CsLevel3CheckBox";
      this.CsLevel3CheckBox.Size = new System.Drawing.Size(15, 14);
      this.CsLevel3CheckBox.TabIndex = 21;
      this.CsLevel3CheckBox.UseVisualStyleBackColor = true;
      this.CsLevel3CheckBox.CheckedChanged += new EventHandler(this.CheckBox_CheckedChanged);
      // 
      // buttonReset
      // 
      this.buttonReset.AutoSize = true;
      this.buttonReset.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      this.buttonReset.Dock = DockStyle.Fill;
      this.buttonReset.Location = new System.Drawing.Point(3, 3);
      this.buttonReset.Name = "buttonReset";
      this.buttonReset.Size = new System.Drawing.Size(69, 33);
      this.buttonReset.TabIndex = 1;
      this.buttonReset.Text = "Reset";
      this.buttonReset.UseVisualStyleBackColor = true;
      this.buttonReset.Click += new EventHandler(this.button1_Click);
      // 
      // LogFilterSelector
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(110F, 110F);
      this.AutoScaleMode = AutoScaleMode.Dpi;
      this.Controls.Add(this.FilterTableLayoutPanel);
      this.Name = "StatFilterControl";
      this.Size = new System.Drawing.Size(301, 195);
      this.FilterTableLayoutPanel.ResumeLayout(false);
      this.FilterTableLayoutPanel.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
  }
}
