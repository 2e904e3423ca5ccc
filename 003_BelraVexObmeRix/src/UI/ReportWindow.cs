/*
 * Panel where the user types a comment and starts the external tool configured in the error list
 * control. The constructor registers the panel as the static Instance and applies the current
 * colour theme. Confirm builds the tool's command line from the text, and both buttons clear the
 * box and close the window through the plugin.
 */
namespace BelraVex.ObmeRix.UI
{
  using System;
  using System.ComponentModel;
  using System.Windows.Forms;
  using BelraVex.ObmeRix.UI.DynamicErrorList;

  partial class ReportWindow
  {
    public WindowStatus CurrentState
    {
      get { return currentState; }
      // Subscribes RefreshValues to the new state's StatusChange and repaints at once.
      set
      {
        if (value == null) throw new ArgumentNullException("value");

        if (currentState != null) currentState.StatusChange -= RefreshValues;
        currentState = value;
        currentState.StatusChange += RefreshValues;

        RefreshValues(this, null);
      }
    }

    private WindowStatus currentState;

    public ReportWindow()
    {
      InitializeComponent();
      ReportWindow.Instance = this;

      RichTextBoxReport.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      ColorThemeManager.Manager.RescanColorTheme();
      UpdateColorTheme();
    }

    public void UpdateColorTheme()
    {
      BackColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolWindowBackgroundCommon).Value;
      // Buttons keep their own style; every other group box child takes the theme's background and
      // bold text colours.
      foreach (Control control in groupBox1.Controls)
      {
        if (control is Button) continue;
        control.BackColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolWindowBackgroundCommon).Value;
        control.ForeColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.PropertyGridTextBold).Value;
      }
      Refresh();
    }

    private void buttonConfirm_Click(object sender, EventArgs e)
    {
      try {
        if (DynamicErrorListControl.Instance == null) return;
        string tempText = string.Empty;
        // Every line, the last included, ends in Environment.NewLine, so lines "a" and "b" give
        // "a\r\nb\r\n".
        foreach(string line in this.RichTextBoxReport.Lines) tempText += line + Environment.NewLine;

        var cmdData=DynamicErrorListControl.Instance.ExternalToolCommandLineWithUnformattedComment;
        var pathData=DynamicErrorListControl.Instance.ExternalToolVerifiedPath;

        var rawComment = DynamicErrorListControl.Instance.WrapInQuotes(tempText);
        // LF and then CR each become a two-character backslash escape, so the comment stays on one
        // command line.
        if (checkBoxEscape.Checked) {
          rawComment = rawComment.Replace("\n","\\n");
          rawComment = rawComment.Replace("\r","\\r");
        }
        cmdData = cmdData.Replace("%comment", rawComment);
        DynamicErrorListControl.Instance.ExecuteExternalTool(pathData, cmdData);
        // The box clears only after the tool call returns; if a step throws, the text stays and
        // the error goes to ProcessInternalError.
        this.RichTextBoxReport.Lines = new string[0]{};
        ProcessingEngine.PluginInstance.CloseReportWindow();
      } catch (Exception ex) { Utility.ProcessInternalError(ex); }
    }

    private void buttonCancel_Click(object sender, EventArgs e)
    {
      this.RichTextBoxReport.Lines = new string[0]{};
      ProcessingEngine.PluginInstance.CloseReportWindow();
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
      this.buttonConfirm = new System.Windows.Forms.Button();
      this.RichTextBoxReport = new System.Windows.Forms.RichTextBox();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.checkBoxEscape = new System.Windows.Forms.CheckBox();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      this.buttonConfirm.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonConfirm.Location = new System.Drawing.Point(197, 194);
      this.buttonConfirm.Name = "buttonConfirm";
      this.buttonConfirm.Size = new System.Drawing.Size(106, 23);
      this.buttonConfirm.TabIndex = 0;
      this.buttonConfirm.Text = "Start External tool";
      this.buttonConfirm.UseVisualStyleBackColor = true;
      this.buttonConfirm.Click += new System.EventHandler(this.buttonConfirm_Click);
      this.RichTextBoxReport.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.RichTextBoxReport.Location = new System.Drawing.Point(6, 19);
      this.RichTextBoxReport.Name = "RichTextBoxReport";
      this.RichTextBoxReport.Size = new System.Drawing.Size(378, 169);
      this.RichTextBoxReport.TabIndex = 1;
      this.RichTextBoxReport.Text = "";
      this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonCancel.Location = new System.Drawing.Point(309, 194);
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.Size = new System.Drawing.Size(75, 23);
      this.buttonCancel.TabIndex = 2;
      this.buttonCancel.Text = "Cancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
      this.checkBoxEscape.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.checkBoxEscape.Location = new System.Drawing.Point(6, 194);
      this.checkBoxEscape.Name = "checkBoxEscape";
      this.checkBoxEscape.Size = new System.Drawing.Size(121, 32);
      this.checkBoxEscape.TabIndex = 3;
      this.checkBoxEscape.Text = "Escape newline characters (\\r\\n)";
      this.checkBoxEscape.UseVisualStyleBackColor = true;
      this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox1.Controls.Add(this.buttonConfirm);
      this.groupBox1.Controls.Add(this.RichTextBoxReport);
      this.groupBox1.Controls.Add(this.checkBoxEscape);
      this.groupBox1.Controls.Add(this.buttonCancel);
      this.groupBox1.Location = new System.Drawing.Point(3, 0);
      this.groupBox1.MinimumSize = new System.Drawing.Size(307, 84);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(390, 232);
      this.groupBox1.TabIndex = 4;
      this.groupBox1.TabStop = false;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.groupBox1);
      this.Name = "ReportWindow";
      this.Size = new System.Drawing.Size(396, 235);
      this.groupBox1.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion
  }
}
