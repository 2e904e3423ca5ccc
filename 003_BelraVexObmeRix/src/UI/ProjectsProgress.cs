/*
 * Shows solution-scan progress in a borderless window that another thread can wait on, because the
 * event passed in is set once the form is first shown. Callers set the project count and then step
 * once per project. The form closes only through MyClose, and Stop only raises WantStop.
 */
namespace BelraVex.ObmeRix.UI {
  using System;
  using System.ComponentModel;
  using System.Threading;
  using System.Windows.Forms;
  public partial class ProjectsProgress : Form {
    private delegate void InvokeDelegate();
    private ManualResetEvent m_initEvent;
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Label label_Progress;
    private System.Windows.Forms.ProgressBar progressBar_ProjectProgress;
    private System.Windows.Forms.Button button_Stop;
    private System.Windows.Forms.Panel panel1;

    public ProjectsProgress(ManualResetEvent initEvent)
    {
      m_initEvent = initEvent;
      InitializeComponent();
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      // The event is set only after the window has been displayed, so whoever waits on it goes on
      // with the window already up.
      m_initEvent.Set();
    }

    public void SetCountDelegate(Int32 maximum)
    {
      MaxProjects = maximum;
      progressBar_ProjectProgress.Maximum = MaxProjects;
      progressBar_ProjectProgress.Value = 0;
    }

    public void PerformStepDelegate(Int32 step)
    {
      Interlocked.Increment(ref CurProject);
      // Past the maximum the bar has no room left, so it switches to marquee while the label keeps
      // counting; with a maximum of 3, the fourth step gives CurProject 4 and a marquee bar.
      if (CurProject > MaxProjects) {
        progressBar_ProjectProgress.Style = ProgressBarStyle.Marquee;
      } else {
        progressBar_ProjectProgress.Step = step;
        progressBar_ProjectProgress.PerformStep();
      }
      label_Progress.Text = string.Format(Resources.LabelSolStruct, CurProject);
    }

    public void MyClose() { InternalTermination = true; Close(); }

    private void DisableAnalysisButton()
    {
      button_Stop.Enabled = false;
    }

    private void button_Stop_Click(object sender, EventArgs e)
    {
      // Disabling is queued rather than done inside the click, and each press adds one to
      // WantStop.
      BeginInvoke((InvokeDelegate)DisableAnalysisButton);
      Interlocked.Increment(ref WantStop);
    }

    private void ProjectsProgress_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Any close request not started by MyClose is refused.
      if (!InternalTermination) { e.Cancel = true; return; }
      e.Cancel = false;
    }

    private void panel1_MouseDown(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        NativeMethods.ReleaseCapture();
        // Releasing capture and posting a caption press lets Windows drag the form, which has no
        // title bar.
        NativeMethods.SendMessage(Handle, WM_NCLBUTTONDOWN, (IntPtr)HT_CAPTION, IntPtr.Zero);
      }
    }
  }
}
