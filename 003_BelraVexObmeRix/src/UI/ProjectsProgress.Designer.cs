namespace BelraVex.ObmeRix.UI
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;

  public partial class ProjectsProgress : Form
  {
    public Int32 WantStop;
    private Int32 MaxProjects;
    private Int32 CurProject;
    private Boolean InternalTermination;
    public const Int32 WM_NCLBUTTONDOWN = 0xA1;
    public const Int32 HT_CAPTION = 0x2;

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
      ComponentResourceManager ProjectsProgressResources = new ComponentResourceManager(typeof(ProjectsProgress));
      this.label_Progress = new System.Windows.Forms.Label();
      this.progressBar_ProjectProgress = new System.Windows.Forms.ProgressBar();
      this.button_Stop = new System.Windows.Forms.Button();
      this.panel1 = new System.Windows.Forms.Panel();
      this.panel1.SuspendLayout();
      this.SuspendLayout();

      this.label_Progress.AutoSize = true;
      this.label_Progress.Location = new Point(11, 22);
      this.label_Progress.Name = "label_Progress";
      this.label_Progress.Size = new Size(298, 13);
      this.label_Progress.TabIndex = 0;
      this.label_Progress.Text = "EVBENOR-Studio: analysing solution structure. 0 projects processed";
      this.label_Progress.MouseDown += new MouseEventHandler(this.panel1_MouseDown);

      this.progressBar_ProjectProgress.Anchor = AnchorStyles.Left|AnchorStyles.Right;
      this.progressBar_ProjectProgress.Location = new Point(14, 55);
      this.progressBar_ProjectProgress.Name = "progressBar_ProjectProgress";
      this.progressBar_ProjectProgress.Size = new Size(426, 26);
      this.progressBar_ProjectProgress.Style = ProgressBarStyle.Continuous;
      this.progressBar_ProjectProgress.TabIndex = 1;
      this.progressBar_ProjectProgress.MouseDown += new MouseEventHandler(this.panel1_MouseDown);

      this.button_Stop.Anchor = AnchorStyles.Bottom|AnchorStyles.Right;
      this.button_Stop.AutoSize = true;
      this.button_Stop.Location = new Point(194, 97);
      this.button_Stop.Name = "button_Stop";
      this.button_Stop.Size = new Size(80, 23);
      this.button_Stop.TabIndex = 2;
      this.button_Stop.Text = "Stop";
      this.button_Stop.UseVisualStyleBackColor = true;
      this.button_Stop.Click += new System.EventHandler(this.button_Stop_Click);

      this.panel1.BorderStyle = BorderStyle.FixedSingle;
      this.panel1.Controls.Add(this.progressBar_ProjectProgress);
      this.panel1.Controls.Add(this.button_Stop);
      this.panel1.Controls.Add(this.label_Progress);
      this.panel1.Dock = DockStyle.Fill;
      this.panel1.Location = new Point(0, 0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new Size(450, 133);
      this.panel1.TabIndex = 3;
      this.panel1.MouseDown += new MouseEventHandler(this.panel1_MouseDown);

      this.AutoScaleDimensions = new SizeF(110F, 110F);
      this.AutoScaleMode = AutoScaleMode.Dpi;
      this.ClientSize = new Size(450, 133);
      this.ControlBox = false;
      this.Controls.Add(this.panel1);
      this.FormBorderStyle = FormBorderStyle.None;
      this.Icon = ((Icon)(ProjectsProgressResources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ProjectsProgress";
      this.StartPosition = FormStartPosition.CenterScreen;
      this.Text = "EVBENOR-Studio: starting...";
      this.FormClosing += new FormClosingEventHandler(this.ProjectsProgress_FormClosing);

      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion
  }
}
