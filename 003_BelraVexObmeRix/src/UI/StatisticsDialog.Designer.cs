using BelraVex.ObmeRix.CommonTypes;
using System.Collections.Generic;

namespace BelraVex.ObmeRix.UI
{
  partial class StatisticsDialog
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Label labelDescription;
    private System.Windows.Forms.Button buttonOpen;
    private System.Windows.Forms.Button buttonClear;
    private System.Windows.Forms.GroupBox StatFilterGroupBox;
    private LogFilterSelector StatFilterControl;
    private System.Windows.Forms.ListBox listBoxProjects;
    private System.Windows.Forms.Button buttonClose;
    private System.Windows.Forms.DateTimePicker fromDatePicker;
    private System.Windows.Forms.DateTimePicker toDatePicker;
    private System.Windows.Forms.Label labelFrom;
    private System.Windows.Forms.Label labelTo;
    private System.Windows.Forms.ToolTip toolTipProjects;
    private System.Windows.Forms.CheckBox checkBoxSuppressed;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StatisticsDialog));
      this.labelDescription = new System.Windows.Forms.Label();
      this.buttonOpen = new System.Windows.Forms.Button();
      this.buttonClear = new System.Windows.Forms.Button();
      this.StatFilterGroupBox = new System.Windows.Forms.GroupBox();
      this.checkBoxSuppressed = new System.Windows.Forms.CheckBox();
      this.labelTo = new System.Windows.Forms.Label();
      this.toDatePicker = new System.Windows.Forms.DateTimePicker();
      this.StatFilterControl = new BelraVex.ObmeRix.UI.LogFilterSelector();
      this.labelFrom = new System.Windows.Forms.Label();
      this.fromDatePicker = new System.Windows.Forms.DateTimePicker();
      this.listBoxProjects = new System.Windows.Forms.ListBox();
      this.buttonClose = new System.Windows.Forms.Button();
      this.toolTipProjects = new System.Windows.Forms.ToolTip(this.components);
      this.StatFilterGroupBox.SuspendLayout();
      this.SuspendLayout();
      // 
      // labelDescription
      // 
      this.labelDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.labelDescription.Location = new System.Drawing.Point(230, 274);
      this.labelDescription.Name = "labelDescription";
      this.labelDescription.Size = new System.Drawing.Size(413, 84);
      this.labelDescription.TabIndex = 1;
      this.labelDescription.Text = resources.GetString("labelDescription.Text");
      this.labelDescription.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
      // 
      // buttonOpen
      // 
      this.buttonOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonOpen.Location = new System.Drawing.Point(451, 369);
      this.buttonOpen.Name = "buttonOpen";
      this.buttonOpen.Size = new System.Drawing.Size(111, 26);
      this.buttonOpen.TabIndex = 3;
      this.buttonOpen.Text = "Show in Excel";
      this.buttonOpen.UseVisualStyleBackColor = true;
      this.buttonOpen.Click += new System.EventHandler(this.buttonOpen_Click);
      // 
      // buttonClear
      // 
      this.buttonClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.buttonClear.Location = new System.Drawing.Point(12, 369);
      this.buttonClear.Name = "buttonClear";
      this.buttonClear.Size = new System.Drawing.Size(154, 26);
      this.buttonClear.TabIndex = 5;
      this.buttonClear.Text = "Clear Statistical Data";
      this.buttonClear.UseVisualStyleBackColor = true;
      this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
      // 
      // StatFilterGroupBox
      // 
      this.StatFilterGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.StatFilterGroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.StatFilterGroupBox.Controls.Add(this.checkBoxSuppressed);
      this.StatFilterGroupBox.Controls.Add(this.labelTo);
      this.StatFilterGroupBox.Controls.Add(this.toDatePicker);
      this.StatFilterGroupBox.Controls.Add(this.StatFilterControl);
      this.StatFilterGroupBox.Controls.Add(this.labelFrom);
      this.StatFilterGroupBox.Controls.Add(this.fromDatePicker);
      this.StatFilterGroupBox.Location = new System.Drawing.Point(230, 16);
      this.StatFilterGroupBox.Name = "StatFilterGroupBox";
      this.StatFilterGroupBox.Size = new System.Drawing.Size(413, 255);
      this.StatFilterGroupBox.TabIndex = 2;
      this.StatFilterGroupBox.TabStop = false;
      this.StatFilterGroupBox.Text = "Analyzer Messages Filter";
      // 
      // checkBoxSuppressed
      // 
      this.checkBoxSuppressed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.checkBoxSuppressed.AutoSize = true;
      this.checkBoxSuppressed.Location = new System.Drawing.Point(11, 197);
      this.checkBoxSuppressed.Name = "checkBoxSuppressed";
      this.checkBoxSuppressed.Size = new System.Drawing.Size(171, 17);
      this.checkBoxSuppressed.TabIndex = 10;
      this.checkBoxSuppressed.Text = "Include Suppressed Messages";
      this.checkBoxSuppressed.UseVisualStyleBackColor = true;
      this.checkBoxSuppressed.CheckedChanged += new System.EventHandler(this.checkBoxSuppressed_CheckedChanged);
      // 
      // labelTo
      // 
      this.labelTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.labelTo.Location = new System.Drawing.Point(214, 220);
      this.labelTo.Name = "labelTo";
      this.labelTo.Size = new System.Drawing.Size(33, 20);
      this.labelTo.TabIndex = 9;
      this.labelTo.Text = "To:";
      this.labelTo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // toDatePicker
      // 
      this.toDatePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.toDatePicker.CustomFormat = "d MMM yyyy";
      this.toDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
      this.toDatePicker.Location = new System.Drawing.Point(253, 220);
      this.toDatePicker.Name = "toDatePicker";
      this.toDatePicker.Size = new System.Drawing.Size(149, 20);
      this.toDatePicker.TabIndex = 3;
      // 
      // StatFilterControl
      // 
      this.StatFilterControl.AutoSize = true;
      this.StatFilterControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.StatFilterControl.CsLevel1 = false;
      this.StatFilterControl.CsLevel2 = false;
      this.StatFilterControl.CsLevel3 = false;
      this.StatFilterControl.Dock = System.Windows.Forms.DockStyle.Top;
      this.StatFilterControl.GaLevel1 = false;
      this.StatFilterControl.GaLevel2 = false;
      this.StatFilterControl.GaLevel3 = false;
      this.StatFilterControl.FilterState = new SerializableDictionary<AnalyzerType, List<uint>>();
      this.StatFilterControl.Location = new System.Drawing.Point(3, 16);
      this.StatFilterControl.Name = "StatFilterControl";
      this.StatFilterControl.OpLevel1 = false;
      this.StatFilterControl.OpLevel2 = false;
      this.StatFilterControl.OpLevel3 = false;
      this.StatFilterControl.Size = new System.Drawing.Size(407, 145);
      this.StatFilterControl.TabIndex = 1;
      this.StatFilterControl.X64Level1 = false;
      this.StatFilterControl.X64Level2 = false;
      this.StatFilterControl.X64Level3 = false;
      // 
      // labelFrom
      // 
      this.labelFrom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.labelFrom.Location = new System.Drawing.Point(8, 220);
      this.labelFrom.Name = "labelFrom";
      this.labelFrom.Size = new System.Drawing.Size(45, 20);
      this.labelFrom.TabIndex = 8;
      this.labelFrom.Text = "From:";
      this.labelFrom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // fromDatePicker
      // 
      this.fromDatePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.fromDatePicker.CustomFormat = "d MMM yyyy";
      this.fromDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
      this.fromDatePicker.Location = new System.Drawing.Point(59, 220);
      this.fromDatePicker.Name = "fromDatePicker";
      this.fromDatePicker.Size = new System.Drawing.Size(149, 20);
      this.fromDatePicker.TabIndex = 2;
      // 
      // listBoxProjects
      // 
      this.listBoxProjects.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.listBoxProjects.FormattingEnabled = true;
      this.listBoxProjects.Location = new System.Drawing.Point(12, 16);
      this.listBoxProjects.Name = "listBoxProjects";
      this.listBoxProjects.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
      this.listBoxProjects.Size = new System.Drawing.Size(212, 342);
      this.listBoxProjects.TabIndex = 0;
      this.listBoxProjects.SelectedIndexChanged += new System.EventHandler(this.listBoxProjects_SelectedIndexChanged);
      this.listBoxProjects.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBoxProjects_KeyDown);
      this.listBoxProjects.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listBoxProjects_MouseDoubleClick);
      this.listBoxProjects.MouseHover += new System.EventHandler(this.listBoxProjects_MouseHover);
      // 
      // buttonClose
      // 
      this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonClose.Location = new System.Drawing.Point(568, 369);
      this.buttonClose.Name = "buttonClose";
      this.buttonClose.Size = new System.Drawing.Size(75, 26);
      this.buttonClose.TabIndex = 4;
      this.buttonClose.Text = "Close";
      this.buttonClose.UseVisualStyleBackColor = true;
      this.buttonClose.Click += new System.EventHandler(this.button1_Click);
      // 
      // StatisticsDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(110F, 110F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.CancelButton = this.buttonClose;
      this.ClientSize = new System.Drawing.Size(655, 404);
      this.Controls.Add(this.buttonClose);
      this.Controls.Add(this.listBoxProjects);
      this.Controls.Add(this.StatFilterGroupBox);
      this.Controls.Add(this.buttonClear);
      this.Controls.Add(this.buttonOpen);
      this.Controls.Add(this.labelDescription);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(673, 448);
      this.Name = "StatisticsDialog";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Analysis Statistics";
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.StatisticsDialog_FormClosed);
      this.Shown += new System.EventHandler(this.StatisticsDialog_Shown);
      this.StatFilterGroupBox.ResumeLayout(false);
      this.StatFilterGroupBox.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion
  }
}
