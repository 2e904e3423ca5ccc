using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.UI.Notification
{
    /// <summary>
    /// Represents a component for notifying users about events, accessible from a notification area.
    /// </summary>
    public partial class Notify : Component
    {
        /// <summary>
        /// Deprecated. OnBalloonClick event
        /// Implements a contract with the user, which determines hide or show the tray.
        /// </summary>
        public delegate void BalloonClickEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Occurs when the tray icon or the notification is clicked.
        /// </summary>
        public event BalloonClickEventHandler Click;

        /// <summary>
        /// Represents the method that will handle the AbortAnalysis event.
        /// </summary>
        public delegate void AbortAnalysisEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Occurs when AbortAnalysisToolStripMenuItem are activated.
        /// </summary>
        public event AbortAnalysisEventHandler AbortAnalysis;

        /// <summary>
        /// Pointer on visual tray animation.
        /// </summary>
        private Timer TrayAnimationTimer { get; set; }

        /// <summary>
        /// Active pseudo-hidden state.
        /// </summary>
        public NotifySettings ActiveState { get; set; }

        /// <summary>
        /// Default icon
        /// </summary>
        private Icon defaultIcon;
        /// <summary>
        /// Set and get the icon.
        /// </summary>
        public Icon Icon
        {
            get
            {
                return this.defaultIcon;
            }
            set
            {
                this.defaultIcon = value;
                TrayComponent.Icon = this.defaultIcon;
            }
        }

        /// <summary>
        /// Array of animation icons.
        /// </summary>
        private Icon[] TrayAnimationFrames { get; set; }

        /// <summary>
        /// Set and get visible.
        /// </summary>
        public bool Visible
        {
            get
            {
                return TrayComponent.Visible;
            }
            private set
            {
                TrayComponent.Visible = value;
            }
        }

        /// <summary>
        /// Return index the current frame.
        /// </summary>
        private int CurrentTrayAnimationFrame { get; set; }

        /// <summary>
        /// Visual component for working with the notification area.
        /// </summary>
        private NotifyIcon TrayComponent { get; set; }

        /// <summary>
        /// Update analysis status. Stop.
        /// </summary>
        private ToolStripMenuItem AbortAnalysisToolStripMenuItem { get; set; }

        /// <summary>
        /// Update analysis status. Pause.
        /// </summary>
        private ToolStripMenuItem PauseAnalysisToolStripMenuItem{ get; set; }

        /// <summary>
        /// Accept handing of a user's request for the analyiss pause.
        /// </summary>
        private volatile bool wantPause = false;
        /// <summary>
        /// Volatile because it is set by the UI menu handler and polled from other threads.
        /// </summary>
        public bool WantPause {
            get
            {
                return wantPause;
            }
            private set
            {
                wantPause = value;
            }
        }

        /// <summary>
        /// Get, Set tray tooltip.
        /// </summary>
        public string Tooltip
        {
            get
            {
                return TrayComponent.Text;
            }
            set
            {
                TrayComponent.Text = value;
            }
        }

        /// <summary>
        /// Common owner control in ui thread.
        /// </summary>
        private Control ownerControl;

        /// <summary>
        /// Common owner control in ui thread.
        /// </summary>
        public Control OwnerControl { get { return ownerControl; } private set { this.ownerControl = value; } }

        /// <summary>
        /// Requires a control created on the UI thread; animation start and stop are marshalled to
        /// it through CommonUIInvoke.
        /// </summary>
        public Notify(System.Windows.Forms.Control ownerControl)
        {
            this.OwnerControl = ownerControl;
            // The tray icon must exist before Tooltip and Icon are set, since both setters write
            // straight to TrayComponent.
            InitializeTrayIcon();
            Tooltip = Resources.EVBENORTrayTooltip;
            Icon = Resources.Package;

            ActiveState = new NotifySettings();
            ActiveState.Tooltip = Resources.EVBENORTrayInProgress;
            // The menu is built here but attached only while animating; BeginAnimation assigns it
            // and EndAnimation clears it, so the menu is reachable only during a run.
            ActiveState.ContextMenuStrip = InitializeContextMenu();

            // Frames are cut once up front so each timer tick only swaps an existing icon.
            FillTrayAnimationArray();
            // The timer is left disabled at the default interval; it runs only between
            // BeginAnimation and EndAnimation or resume.
            TrayAnimationTimer = new Timer();
            TrayAnimationTimer.Tick += new EventHandler(TrayAnimationTimer_Tick);
        }

        private void InitializeTrayIcon()
        {
            TrayComponent = new NotifyIcon();
            TrayComponent.Visible = true;
            TrayComponent.MouseClick += new MouseEventHandler(TrayEVBENOR_MouseClick);
            TrayComponent.BalloonTipClicked += new EventHandler(TrayEVBENOR_BalloonTipClicked);
        }

        private ContextMenuStrip InitializeContextMenu()
        {
            AbortAnalysisToolStripMenuItem = new ToolStripMenuItem();
            AbortAnalysisToolStripMenuItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            AbortAnalysisToolStripMenuItem.Text = "Abort EVBENOR-Studio analysis";
            AbortAnalysisToolStripMenuItem.Click += new System.EventHandler(this.AbortAnalysisToolStripMenuItem_Click);

            PauseAnalysisToolStripMenuItem = new ToolStripMenuItem();
            PauseAnalysisToolStripMenuItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            PauseAnalysisToolStripMenuItem.Text = "Pause EVBENOR-Studio analysis";
            PauseAnalysisToolStripMenuItem.Click += new System.EventHandler(this.PauseAnalysisToolStripMenuItem_Click);

            var contextMenuStrip = new ContextMenuStrip();
            contextMenuStrip.SuspendLayout();
            contextMenuStrip.Items.AddRange(new ToolStripItem[] { AbortAnalysisToolStripMenuItem, PauseAnalysisToolStripMenuItem});
            contextMenuStrip.ResumeLayout(false);
            return contextMenuStrip;
        }

        public void ShowNotification(string caption, string message, int timeout)
        {
            ShowIcon();
            Tooltip = Resources.EVBENORTrayTooltip;
            
            // toast notifications are used from Windows 10 on
            if (System.Environment.OSVersion.Version.Major >= 10)
            {
                try
                {
                    CallWrapToastNotification(caption, message, timeout);
                }
                catch (System.Exception e)
                {
                    BelraVex.ObmeRix.Utility.ProcessInternalError(e);
                }
                // Returning here keeps a toast and a balloon from both appearing for one message.
                return;
            }

            ShowBalloonTip(caption, message, timeout);
        }

        private void CallWrapToastNotification(string caption, string message, int timeout)
        {
            var wtn = new WrapToastNotification(this);
            wtn.ShowToastNotification(caption, message, timeout);
        }

        public void BeginAnimation()
        {
            // Attaching the menu here is what makes pause and abort available only while a run is
            // in progress.
            TrayComponent.ContextMenuStrip = ActiveState.ContextMenuStrip;
            TrayAnimationSet(true, true);
        }

        public void EndAnimation()
        {
            // Pause is cleared at the end so the next run does not start paused; the reset also
            // restores the menu text to "pause".
            WantPause = false;
            TrayComponent.ContextMenuStrip = null;
            TrayAnimationSet(false, true);
        }

        public void ShowIcon()
        {
            Visible = true;
        }

        public void HideIcon()
        {
            Visible = false;
        }

        void TrayEVBENOR_MouseClick(object sender, MouseEventArgs e)
        {
            // Only the left button raises Click; the right button is left to open the context
            // menu.
            if (e.Button == MouseButtons.Left)
            {
                // The delegate is copied to a local so an unsubscribe between the check and the
                // call cannot make it null.
                var click = Click;
                if (click != null)
                    click(this, new EventArgs());
            }
        }

        /// <summary>
        /// Deprecated
        /// </summary>
        void TrayEVBENOR_BalloonTipClicked(object sender, EventArgs e)
        {
            var click = Click;
            if (click != null)
                click(this, new EventArgs());
        }

        /// <summary>
        /// From WrapToastNotification
        /// </summary>
        public void OnBalloonClick()
        {
                var click = Click;
                if (click != null)
                    click(this, new EventArgs());
        }

        /// <summary>
        /// Deprecated. Show balloon tip.
        /// </summary>
        private void ShowBalloonTip(string caption, string message, int timeout)
        {
            TrayComponent.ShowBalloonTip(timeout, caption, message, ToolTipIcon.Warning);
        }

        /// <summary>
        /// FIll the array Icon with default animation icons.
        /// </summary>
        private void FillTrayAnimationArray()
        {
            // The source strip holds frames side by side, each 256 pixels wide; a 1024-pixel-wide
            // strip gives 4 frames, and any leftover width under 256 is dropped.
            TrayAnimationFrames = new Icon[Resources.EvbenorTrayAnim_Orig.Width / 256];
            for (int i = 0; i < TrayAnimationFrames.Length; i++)
            {
                Rectangle cropRect = new Rectangle(i * 256, 0, 256, 256);
                using (Bitmap image = Resources.EvbenorTrayAnim_Orig.Clone(cropRect, Resources.EvbenorTrayAnim_Orig.PixelFormat))
                {
                    // GetHicon creates an unmanaged icon handle that Icon.FromHandle does not take
                    // over, so the frame is an owned copy and the original handle is destroyed.
                    IntPtr hIcon = image.GetHicon();
                    using (Icon tmp = Icon.FromHandle(hIcon))
                        TrayAnimationFrames[i] = (Icon)tmp.Clone();
                    DestroyIcon(hIcon);
                }
            }
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool DestroyIcon(IntPtr hIcon);

        private void TrayIconReset()
        {
            // Puts back the static icon and rewinds so the next animation starts at frame 0.
            TrayComponent.Icon = Icon;
            CurrentTrayAnimationFrame = 0;
            PauseAnalysisToolStripMenuItem.Text = Resources.EVBENORTrayPauseAnalysis;
        }

        private void TrayAnimationTimer_Tick(object sender, EventArgs e)
        {
            // Frames are not advanced while the icon is hidden, so showing it again resumes from
            // the frame where it stopped.
            if (Visible)
            {
                TrayComponent.Text = ActiveState.Tooltip;
                TrayComponent.Icon = TrayAnimationFrames[CurrentTrayAnimationFrame];
                // Wraps after the last frame; with 4 frames the index runs 0, 1, 2, 3, 0.
                if (CurrentTrayAnimationFrame == (TrayAnimationFrames.Length - 1))
                {
                    CurrentTrayAnimationFrame = 0;
                }
                else
                {
                    CurrentTrayAnimationFrame += 1;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The default icon, the timer, the animation frame icons, the NotifyIcon and the
                // context menu are released here.
                if (Icon != null)
                    Icon.Dispose();
                if (TrayAnimationTimer != null)
                    TrayAnimationTimer.Dispose();
                if (TrayComponent != null)
                    TrayComponent.Dispose();
                if (ActiveState != null && ActiveState.ContextMenuStrip != null)
                    ActiveState.ContextMenuStrip.Dispose();
                if (TrayAnimationFrames != null)
                    foreach (Icon frame in TrayAnimationFrames)
                        if (frame != null)
                            frame.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The method TrayAnimationSet defines a delegate.
        /// </summary>
        /// <param name="_enable">Enable or Disable animation.</param>
        /// <param name="_isReset">Reset icon.</param>
        private delegate void TrayAnimationSetDelegate(bool _enable, bool _isReset);
        /// <summary>
        /// Timer and icon changes are run through the owner control, so this can be called from a
        /// non-UI thread such as an analysis worker.
        /// </summary>
        private void TrayAnimationSet(bool enable, bool isReset)
        {
            BelraVex.ObmeRix.Utility.CommonUIInvoke(OwnerControl,
                new TrayAnimationSetDelegate((bool _enable, bool _isReset) =>
                {
                    TrayAnimationTimer.Enabled = _enable;
                    if (_isReset)
                        TrayIconReset();
                }), new object[] { enable, isReset });
        }

        private void PauseAnalysisToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Toggles: the first click pauses and stops the animation, the second resumes it. The
            // frame is not reset, so the animation continues from where it paused.
            WantPause = !WantPause;
            TrayAnimationSet(!WantPause, false);
            if (WantPause)
                PauseAnalysisToolStripMenuItem.Text = Resources.EVBENORTrayResumeAnalysis;
            else
                PauseAnalysisToolStripMenuItem.Text = Resources.EVBENORTrayPauseAnalysis;
        }

        private void AbortAnalysisToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var abortAnalysis = AbortAnalysis;
            if (abortAnalysis != null)
                abortAnalysis(this, new EventArgs());
        }
    }
}
