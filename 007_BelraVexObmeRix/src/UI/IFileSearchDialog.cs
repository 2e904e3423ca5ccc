/*
 * Fixed-size dialog with a marquee progress bar; its FormClosing handler refuses every close until
 * ButtonAbort_Click sets WantToAbort, and pressing Abort only sets the flag without closing the
 * form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BelraVex.ObmeRix.UI
{
  public class IFileSearchDialog : Form
  {
    public bool WantToAbort = false;

    private IContainer components;
    private Label label1;
    private Button ButtonAbort;
    private ProgressBar progressBar1;

    public IFileSearchDialog()
    {
      InitializeComponent();
    }

    private void IFileSearchDialog_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Cancelling here blocks the title-bar close and Alt+F4, and also any Close() call from
      // other code, until Abort has been pressed.
      if (!WantToAbort)
        e.Cancel = true;
    }

    private void ButtonAbort_Click(object sender, EventArgs e)
    {
      WantToAbort = true;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(IFileSearchDialog));
      label1 = new Label();
      ButtonAbort = new Button();
      progressBar1 = new ProgressBar();
      SuspendLayout();

      label1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      label1.Location = new Point(12, 9);
      label1.Name = "label1";
      label1.Size = new Size(355, 47);
      label1.TabIndex = 0;
      label1.Text = "EVBENOR-Studio is currently searching for preprocessed and source files in the specified directories and subdirectories. This can take several minutes.";

      ButtonAbort.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      ButtonAbort.Location = new Point(283, 112);
      ButtonAbort.Name = "ButtonAbort";
      ButtonAbort.Size = new Size(84, 27);
      ButtonAbort.TabIndex = 1;
      ButtonAbort.Text = "Abort";
      ButtonAbort.UseVisualStyleBackColor = true;
      ButtonAbort.Click += new EventHandler(ButtonAbort_Click);

      progressBar1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      progressBar1.Location = new Point(12, 59);
      progressBar1.Name = "progressBar1";
      progressBar1.Size = new Size(355, 23);
      progressBar1.Style = ProgressBarStyle.Marquee;
      progressBar1.TabIndex = 2;

      AutoScaleDimensions = new SizeF(6f, 13f);
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new Size(379, 151);
      Controls.Add(progressBar1);
      Controls.Add(ButtonAbort);
      Controls.Add(label1);
      FormBorderStyle = FormBorderStyle.FixedSingle;
      Icon = (Icon)resources.GetObject("$this.Icon");
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "IFileSearchDialog";
      ShowIcon = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      Text = "Searching for preprocessed files...";
      FormClosing += new FormClosingEventHandler(IFileSearchDialog_FormClosing);
      ResumeLayout(false);
    }
  }
}
