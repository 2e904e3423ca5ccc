namespace BelraVex.ObmeRix.UI {
  using System;
  using System.ComponentModel;
  using System.Windows.Forms;
  public partial class ProgressDialog : Form
  {
    public delegate bool ProgressAction(ProgressDialog progressDialog, object param);
    private enum ProgressType
    {
      Finite,
      Infinite
    }
    public delegate void UninterruptableProgressAction(object param);
    public const uint WM_NCLBUTTONDOWN = 0xA1;
    public const int HT_CAPTION = 0x2;
    public bool CancelRequested => this.WantToClose;
    private volatile bool WantToClose;
    private volatile bool _actionComplete;
    private Int32 _counter;
    private const string ProgressLabelFormat = "{0} of {1} {2} processed";
    private const string ProgressLabelFormatInfinite = "{0} {1} processed";
    private const string ProgressLabelFormatPercents = "{0}% of {1} processed";
    readonly private ProgressType _progressType;
    readonly private bool _showPercents;

    public ProgressDialog(Int32 maxCount, string progressText, string itemName, bool showPercents, bool showInTaskBar = false)
    {
      InitializeComponent();
      ShowInTaskbar = showInTaskBar;
      Text = progressText;
      progressBar.Maximum = maxCount > 0 ? maxCount : 10;
      labelText.Text = progressText;
      ItemName = itemName;
      _showPercents = showPercents;
      if (maxCount > 0)
      {
        labelProgress.Text = _showPercents ? string.Format(ProgressLabelFormatPercents, 0, itemName) : string.Format(ProgressLabelFormat, 0, maxCount, itemName);
        progressBar.Style = ProgressBarStyle.Continuous;
      } else {
        labelProgress.Text = string.Format(ProgressLabelFormatInfinite, 0, itemName);
        progressBar.Style = ProgressBarStyle.Marquee;
      }
      _progressType = maxCount > 0 ? ProgressType.Finite : ProgressType.Infinite;
    }

    public bool PerformProgressAction(ProgressAction action, object param, IWin32Window windowOwner)
    {
      _actionComplete = false;
      buttonCancel.Visible  = true;
      labelProgress.Visible = true;
      var worker = new System.ComponentModel.BackgroundWorker();
      var actionToReturn = false;
      worker.DoWork += (sender, e) => { actionToReturn = action(this, param); _actionComplete = true; };
      ExecuteAction(worker, windowOwner);
      return actionToReturn;
    }

    public void PerformUninterruptableProgressAction(UninterruptableProgressAction action, object param, IWin32Window windowOwner)
    {
      _actionComplete = false;
      buttonCancel.Visible  = false;
      labelProgress.Visible = false;
      var worker = new System.ComponentModel.BackgroundWorker();
      worker.DoWork += (sender, e) => { action(param); _actionComplete = true; };
      ExecuteAction(worker, windowOwner);
    }

    private void ExecuteAction(System.ComponentModel.BackgroundWorker worker, IWin32Window windowOwner)
    {
      Exception error = null;
      worker.RunWorkerCompleted +=
        (sender, e) =>
        {
          if (e.Error != null) {
            error = e.Error;
          }
          WantToClose = true;
          if (this.Visible) {
            this.Close();
          }
        };
      worker.RunWorkerAsync();
      for (int i = 0; !_actionComplete && i < 100; ++i)
        System.Threading.Thread.CurrentThread.Join(10);
      if (!_actionComplete) {
        if (windowOwner != null)
          ShowDialog(windowOwner);
        else
          ShowDialog();
      }
      if (error != null)
        Utility.ProcessInternalError(error);
    }

    public void PerformProgress(Int32 count)
    {
      if (InvokeRequired) {
        Invoke(new Action<Int32>(PerformProgress), count);
        return;
      }

      _counter = _counter + count;
      switch (_progressType) {
        case ProgressType.Finite:
          progressBar.Increment(count);
          if (!_showPercents) {
            labelProgress.Text = string.Format(ProgressLabelFormat, _counter, progressBar.Maximum, ItemName);
          }
          else {
            var percent = (Int32) (_counter / (Double) progressBar.Maximum * 100);
            labelProgress.Text = string.Format(ProgressLabelFormatPercents, percent, ItemName);
          }
          break;

        case ProgressType.Infinite:
          labelProgress.Text = string.Format(ProgressLabelFormatInfinite, _counter, ItemName);
          break;
      }
    }
    
    string ItemName = "items";

    private void ProgressDialog_MouseDown(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        NativeMethods.ReleaseCapture();
        NativeMethods.SendMessage(Handle, WM_NCLBUTTONDOWN, (IntPtr)HT_CAPTION, IntPtr.Zero);
      }
    }

    private void ProgressDialog_FormClosing(object sender, FormClosingEventArgs e)
    {
      if (!WantToClose)
        e.Cancel = true;
    }

    private void buttonCancel_Click(object sender, EventArgs e)
    {
      WantToClose = true;
      buttonCancel.Enabled = false;
    }
  }
}
