/*
 * Lays out the borderless progress window: a bordered panel filling the form holds the heading
 * label, bar, count label and Cancel button. The panel, labels, bar and form all route MouseDown
 * to the drag handler, and FormClosing goes to the close guard.
 */
namespace BelraVex.ObmeRix.UI {
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  partial class ProgressDialog {
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Label labelText;
    private System.Windows.Forms.ProgressBar progressBar;
    private System.Windows.Forms.Label labelProgress;
    private System.Windows.Forms.Button buttonCancel;
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      ComponentResourceManager ProgressDialogResources = new ComponentResourceManager(typeof(ProgressDialog));
      this.panel1 = new System.Windows.Forms.Panel();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.labelProgress = new System.Windows.Forms.Label();
      this.progressBar = new System.Windows.Forms.ProgressBar();
      this.labelText = new System.Windows.Forms.Label();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      
      this.panel1.BorderStyle = BorderStyle.FixedSingle;
      this.panel1.Controls.Add(this.buttonCancel);
      this.panel1.Controls.Add(this.labelProgress);
      this.panel1.Controls.Add(this.progressBar);
      this.panel1.Controls.Add(this.labelText);
      this.panel1.Dock = DockStyle.Fill;
      this.panel1.Location = new Point(0, 0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new Size(391, 145);
      this.panel1.TabIndex = 0;

      this.panel1.MouseDown += new MouseEventHandler(this.ProgressDialog_MouseDown);

      this.buttonCancel.Anchor = AnchorStyles.Bottom;
      this.buttonCancel.Location = new Point(163, 112);
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.Size = new Size(75, 23);
      this.buttonCancel.TabIndex = 3;
      this.buttonCancel.Text = "Cancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
      
      this.labelProgress.Anchor = AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
      
      this.labelProgress.Location = new Point(9, 81);
      this.labelProgress.Name = "labelProgress";
      this.labelProgress.Size = new Size(365, 30);
      this.labelProgress.TabIndex = 2;
      this.labelProgress.Text = "Progress State Place Holder";
      this.labelProgress.TextAlign = ContentAlignment.MiddleCenter;

      this.labelProgress.MouseDown += new MouseEventHandler(this.ProgressDialog_MouseDown);

      this.progressBar.Anchor = AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
      
      this.progressBar.Location = new Point(12, 55);
      this.progressBar.Name = "progressBar";
      this.progressBar.Size = new Size(365, 23);
      this.progressBar.TabIndex = 1;

      this.progressBar.MouseDown += new MouseEventHandler(this.ProgressDialog_MouseDown);

      this.labelText.Anchor = AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
      this.labelText.Location = new Point(12, 9);
      this.labelText.Name = "labelText";
      this.labelText.Size = new Size(374, 43);
      this.labelText.TabIndex = 0;
      this.labelText.Text = "Progress Text Place Holder";
      this.labelText.TextAlign = ContentAlignment.MiddleCenter;

      this.labelText.MouseDown += new MouseEventHandler(this.ProgressDialog_MouseDown);

      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;

      this.ClientSize = new Size(391, 145);
      this.Controls.Add(this.panel1);

      this.ControlBox = false;
      this.FormBorderStyle = FormBorderStyle.None;
      this.Icon = ((Icon)(ProgressDialogResources.GetObject("$this.Icon")));
      
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ProgressDialog";

      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterParent;

      this.Text = "ProgressDialog";
      this.FormClosing += new FormClosingEventHandler(this.ProgressDialog_FormClosing);
      this.MouseDown += (new MouseEventHandler(this.ProgressDialog_MouseDown));
      
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion
  }
}
