/*
 * Borderless progress window for a running analysis, showing files processed, elapsed time and
 * estimated remaining time. Pause and Stop do not halt work themselves: they flip the public
 * WantPause and WantStop counters through Interlocked, and the analysis code polls them. The
 * creator's event is set once the window is first shown, so a waiting thread knows the dialog
 * exists. SetCount switches the bar to a determinate range and starts the one-second timer, and
 * PerformStep advances it. The form refuses to close until CloseDialog has set
 * InternalTermination.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using AsyncHelpers;

namespace BelraVex.ObmeRix.UI
{
  public partial class ExecutionDlg : Form
  {
    private delegate void InvokeDelegate();

    public const int WM_NCLBUTTONDOWN = 0xA1;
    public const int HT_CAPTION = 0x2;

    /// <summary>
    /// The setter saves only on a real change, so the constructor assigning the same value to the
    /// checkbox does not trigger a save.
    /// </summary>
    private static bool DontClose
    {
      get { return SettingsManager.Instance.Settings.DontCloseAfterAnalysis; }
      set
      {
        if (DontClose != value)
        {
          SettingsManager.Instance.Settings.DontCloseAfterAnalysis = value;
          SettingsManager.Instance.Save(string.Empty);
        }
      }
    }

    /// <summary>
    /// Nonzero means the user asked to stop or pause. These counters are changed through
    /// Interlocked, so the analysis thread can read them without a lock.
    /// </summary>
    public int WantStop = 0;
    public int WantPause = 0;
    TimeSpan Elapsed;

    bool InternalTermination = false;
    ManualResetEvent m_initEvent;

    public ExecutionDlg(ManualResetEvent initEvent, string SolutionName)
    {
      m_initEvent = initEvent;

      InitializeComponent();

      this.DontCloseCheckBox.Checked = DontClose;
      stopAnalysis.Text = "Stop";
      if (!string.IsNullOrEmpty(SolutionName)) 
      {
        Text = string.Format(Resources.SolutionUnderAnal, SolutionName);
        groupBoxDetails.Text = SolutionName;
      }
      toolTipPin.SetToolTip(PinButton, Resources.PinButton);
      toolTipPin.SetToolTip(buttonMinimize, "Minimize");
      groupBoxButtons.MouseDown += new MouseEventHandler(this.ExecutionDlg_MouseDown);
      groupBoxDetails.MouseDown += new MouseEventHandler(this.ExecutionDlg_MouseDown);
    }
    
    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      m_initEvent.Set();
    }

    /// <summary>
    /// The setter goes through Utility.CommonUIInvoke with the button and value instead of setting
    /// Visible directly.
    /// </summary>
    public bool PauseIsVissible
    {
      get
      {
        return pauseAnalysis.Visible;
      }
      set
      {
        Utility.CommonUIInvoke(this, new Action<Button, bool>(
        (btn, val) =>
        {
          btn.Visible = val;
        }
        ), pauseAnalysis, value);
      }
    }

    /// <summary>
    /// The tick values become h:mm:ss with days folded into hours. For example, 1 day 2 h 5 min 3 s
    /// shows as "26:05:03". The elapsed value also seeds the timer's running total.
    /// </summary>
    public void SetCount(int maximum, long ElapsTime, long EstTime)
    {
      progressBar.Style = ProgressBarStyle.Continuous;
      progressBar.Maximum = maximum;
      progressBar.Value = 0;
      label_files_c.Text = string.Format("{0}/{1}", 0, maximum);
      TimeSpan EstSpan = TimeSpan.FromTicks(EstTime);
      TimeSpan ElapsedTimeSpan = TimeSpan.FromTicks(ElapsTime);
      label_elps_c.Text = ((ElapsedTimeSpan.Hours + ElapsedTimeSpan.Days * 24).ToString("00") + ":" + ElapsedTimeSpan.Minutes.ToString("00") + ":" + ElapsedTimeSpan.Seconds.ToString("00"));
      Elapsed = ElapsedTimeSpan;
      timer_elapsed.Enabled = true;
      label_rem_c.Text = ((EstSpan.Hours + EstSpan.Days * 24).ToString("00") + ":" + EstSpan.Minutes.ToString("00") + ":" + EstSpan.Seconds.ToString("00"));
    }

    /// <summary>
    /// ProgressBar.PerformStep stops at Maximum, so the counter label never shows more than
    /// maximum/maximum.
    /// </summary>
    public void PerformStep(int step)
    {
      progressBar.Step = step;
      progressBar.PerformStep();
      label_files_c.Text = string.Format("{0}/{1}", progressBar.Value, progressBar.Maximum);
    }

    public void UpdateTimeEstimates(long ElapsTime, long EstTime)
    {
      TimeSpan EstSpan = TimeSpan.FromTicks(EstTime);
      label_rem_c.Text = ((EstSpan.Hours + EstSpan.Days * 24).ToString("00") + ":" + EstSpan.Minutes.ToString("00") + ":" + EstSpan.Seconds.ToString("00"));
    }

    /// <summary>
    /// On the first call, this stops the timer and marks termination. If "don't close" is set and
    /// this is not a shutdown, the window stays open and Stop becomes Close. A second call, or
    /// clicking Close, then closes it.
    /// </summary>
    public void CloseDialog(bool isShutDown)
    {
      if (InternalTermination)
      {
        this.Close();
        return;
      }

      timer_elapsed.Enabled = false;
      InternalTermination = true;
      if (DontClose && !isShutDown)
      {
        stopAnalysis.Text = "Close";
        stopAnalysis.Enabled = true;
        pauseAnalysis.Enabled = false;
        return;
      }
      this.Close();
    }

    void DisableAnalysisButton()
    {
      stopAnalysis.Enabled = false;
      pauseAnalysis.Enabled = false;
    }

    /// <summary>
    /// This toggles WantPause between 0 and 1 and swaps the button caption to match.
    /// </summary>
    void ChangePauseButton()
    {
      if (WantPause == 0)
      {
        Interlocked.Increment(ref WantPause);
        pauseAnalysis.Text = Resources.Resume;
        return;
      }
      Interlocked.Decrement(ref WantPause);
      pauseAnalysis.Text = Resources.Pause; 
    }

    void stopAnalysis_Click(object sender, EventArgs e)
    {
      if (InternalTermination)
      {
        this.Close();
        return;
      }
      // Disabling the buttons is queued with BeginInvoke, but the stop request is raised
      // immediately.
      this.BeginInvoke(new InvokeDelegate(DisableAnalysisButton));
      Interlocked.Increment(ref WantStop);
    }
    
    void pauseAnalysis_Click(object sender, EventArgs e)
    {
      this.BeginInvoke(new InvokeDelegate(ChangePauseButton));
    }

    public void ClearWantPause()
    {
      Interlocked.Decrement(ref WantPause);
    }

    /// <summary>
    /// Elapsed grows every second even while paused. Only the label freezes, so it jumps forward on
    /// resume to include the paused time.
    /// </summary>
    void timer_elapsed_Tick(object sender, EventArgs e)
    {
      Elapsed = Elapsed.Add(TimeSpan.FromMilliseconds(1000));
      if (WantPause == 0)
      {
        label_elps_c.Text = ((Elapsed.Hours + Elapsed.Days * 24).ToString("00") + ":" + Elapsed.Minutes.ToString("00") + ":" + Elapsed.Seconds.ToString("00"));
      }
    }

    void ExecutionDlg_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Any close not started by CloseDialog or the Close button is cancelled.
      e.Cancel = !InternalTermination;
    }

    private void PinButton_CheckedChanged(object sender, EventArgs e)
    {
      this.TopMost = PinButton.Checked;
      this.PinButton.BackgroundImage = PinButton.Checked ? Resources.pin_down : Resources.pin;
    }

    /// <summary>
    /// Releasing capture and sending a caption hit makes Windows drag the borderless form from the
    /// panel, labels or group boxes.
    /// </summary>
    private void ExecutionDlg_MouseDown(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        NativeMethods.ReleaseCapture();
        NativeMethods.SendMessage(Handle, WM_NCLBUTTONDOWN, new IntPtr(HT_CAPTION), IntPtr.Zero);
      }
    }

    private void buttonMinimize_Click(object sender, EventArgs e)
    {
      this.WindowState = FormWindowState.Minimized;
    }

    private void DontCloseCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      DontClose = DontCloseCheckBox.Checked;
    }
  }

}
