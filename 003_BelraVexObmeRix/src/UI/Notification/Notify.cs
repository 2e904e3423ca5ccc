/*
 * Drives a tray icon that signals a running analysis: it shows notifications, animates the icon
 * while work is in progress and offers a context menu to pause or abort. The constructor creates
 * the NotifyIcon first, because the Icon and Tooltip setters write straight to it. It then builds
 * the menu and slices the animation frames out of one wide bitmap. BeginAnimation attaches the
 * menu and starts a timer whose ticks step through the frames. EndAnimation detaches the menu,
 * clears the pause flag, stops the timer and restores the static icon. Left clicks, balloon clicks
 * and toast activations all raise Click, and the abort menu item raises AbortAnalysis.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;


namespace BelraVex.ObmeRix.UI.Notification
{
    public class Notify : Component
    {
        public delegate void BalloonClickEventHandler(object sender, EventArgs e);
        public delegate void AbortAnalysisEventHandler(object sender, EventArgs e);
        /// <summary>
        /// Signature of the work handed to Utility.CommonUIInvoke in TrayAnimationSet.
        /// </summary>
        private delegate void TrayAnimationSetDelegate(bool _enable, bool _isReset);

        public event BalloonClickEventHandler Click;
        public event AbortAnalysisEventHandler AbortAnalysis;

        #region Private fields

        private Timer trayAnimationTimer;
        private Icon[] trayAnimationFrames;
        private int currentTrayAnimationFrame;
        private NotifyIcon trayComponent;
        private ToolStripMenuItem abortAnalysisToolStripMenuItem;
        private ToolStripMenuItem pauseAnalysisToolStripMenuItem;
        /// <summary>
        /// Tooltip and menu used only while animating; BeginAnimation attaches the menu.
        /// </summary>
        private NotifySettings activeState;
        private Icon defaultIcon;
        /// <summary>
        /// volatile, so a read from any thread sees the latest toggle made by the pause menu item.
        /// </summary>
        private volatile bool wantPause;
        /// <summary>
        /// Control passed to Utility.CommonUIInvoke when the animation timer is switched.
        /// </summary>
        private Control ownerControl;

        #endregion Private fields

        #region Private properties

        private Timer TrayAnimationTimer
        {
            get    { return trayAnimationTimer;        }
            set    { trayAnimationTimer = value;       }
        }

        private Icon[] TrayAnimationFrames
        {
            get    { return trayAnimationFrames;       }
            set    { trayAnimationFrames = value;      }
        }

        private int CurrentTrayAnimationFrame
        {
            get    { return currentTrayAnimationFrame; }
            set    { currentTrayAnimationFrame = value;}
        }

        private NotifyIcon TrayComponent
        {
            get    { return trayComponent;             }
            set    { trayComponent = value;            }
        }

        private ToolStripMenuItem AbortAnalysisToolStripMenuItem
        {
            get    { return abortAnalysisToolStripMenuItem;}
            set    { abortAnalysisToolStripMenuItem = value;}
        }

        private ToolStripMenuItem PauseAnalysisToolStripMenuItem
        {
            get    { return pauseAnalysisToolStripMenuItem;}
            set    { pauseAnalysisToolStripMenuItem = value; }
        }

        #endregion Private properties

        #region Public properties

        public NotifySettings ActiveState
        {
            get    { return activeState;}
            set    { activeState = value;}
        }

        public Icon Icon
        {
            get { return defaultIcon; }
            // Setting this also replaces the icon currently shown, and TrayIconReset later puts
            // this icon back after animation.
            set { defaultIcon = value; TrayComponent.Icon = defaultIcon; }
        }

        public bool Visible
        {
            get   { return TrayComponent.Visible; }
            private set  { TrayComponent.Visible = value; }
        }

        public bool WantPause
        {
            get       { return wantPause; }
            private set  { wantPause = value; }
        }

        public string Tooltip
        {
            get    { return TrayComponent.Text; }
            set    { TrayComponent.Text = value; }
        }

        public Control OwnerControl
        {
            get  { return ownerControl; }
            private set  { ownerControl = value; }
        }

        #endregion Public properties

        public Notify (Control ownerControl)
        {
            OwnerControl = ownerControl;

            // Must run before the Tooltip and Icon setters below, which dereference TrayComponent.
            InitializeTrayIcon ();

            Tooltip = Resources.EVBENORTrayTooltip;

            Icon = Resources.Package;

            ActiveState         = new NotifySettings();
            // Timer ticks copy this into the tray text, so it appears only while the animation
            // runs.
            ActiveState.Tooltip = Resources.EVBENORTrayInProgress;
            ActiveState.ContextMenuStrip = InitializeContextMenu ();

            FillTrayAnimationArray ();

            // A Windows Forms timer with its default interval; it stays disabled until
            // BeginAnimation enables it.
            TrayAnimationTimer       = new Timer();
            TrayAnimationTimer.Tick += TrayAnimationTimer_Tick;
        }

        private void InitializeTrayIcon ()
        {
            TrayComponent = new NotifyIcon(); 
            TrayComponent.Visible = true;
            TrayComponent.MouseClick += TrayEVBENOR_MouseClick;
            TrayComponent.BalloonTipClicked += TrayEVBENOR_BalloonTipClicked;
        }


        private ContextMenuStrip InitializeContextMenu()
        {
            AbortAnalysisToolStripMenuItem           = new ToolStripMenuItem();
            AbortAnalysisToolStripMenuItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            AbortAnalysisToolStripMenuItem.Text     = "Abort EVBENOR-Studio analysis";
            AbortAnalysisToolStripMenuItem.Click    += AbortAnalysisToolStripMenuItem_Click;

            PauseAnalysisToolStripMenuItem           = new ToolStripMenuItem();
            PauseAnalysisToolStripMenuItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            PauseAnalysisToolStripMenuItem.Text     = "Pause EVBENOR-Studio analysis";
            PauseAnalysisToolStripMenuItem.Click    += PauseAnalysisToolStripMenuItem_Click;
           
            ContextMenuStrip strip = new ContextMenuStrip();
            strip.SuspendLayout();
            strip.Items.AddRange(new ToolStripItem[] {
                    AbortAnalysisToolStripMenuItem,
                    PauseAnalysisToolStripMenuItem
                                    });

            strip.ResumeLayout(false);
            return strip;
        }

        public void ShowNotification (string caption, string message, int timeout)
        {
            ShowIcon ();

            Tooltip = Resources.EVBENORTrayTooltip;
            // A major version above 9 selects toast notifications, and older systems get a balloon
            // tip. A toast failure is passed to Utility.ProcessInternalError, and no balloon is
            // shown in its place.
            if (Environment.OSVersion.Version.Major > 9)
            {
                try
                {
                    CallWrapToastNotification(caption, message, timeout);
                }
                catch (Exception ex)
                {
                    Utility.ProcessInternalError(ex);
                }
            }
            else
            {
                ShowBalloonTip(caption, message, timeout);
            }
        }

        private void CallWrapToastNotification(string caption, string message, int timeout)
        {
            var wrapToastNotification = new WrapToastNotification(this);
            wrapToastNotification.ShowToastNotification(caption, message, timeout);
        }

        public void BeginAnimation ()
        {
            // The menu is attached only while the animation runs, so pause and abort are offered
            // only during that time.
            TrayComponent.ContextMenuStrip = ActiveState.ContextMenuStrip;
            TrayAnimationSet(true, true);
        }

        public void EndAnimation ()
        {
            // Clears a pending pause so the next run starts unpaused; the reset also sets the menu
            // text back to Pause.
            WantPause = false;
            TrayComponent.ContextMenuStrip = null;
            TrayAnimationSet(false, true);
        }
        
        public void ShowIcon ()
        {
            Visible = true;
        }

        public void HideIcon ()
        {
            Visible = false;
        }

        private void TrayEVBENOR_MouseClick (Object sender, MouseEventArgs e)
        {
            // Only the left button raises Click; other buttons are left to the NotifyIcon, which
            // shows the context menu when one is attached.
            if (e.Button != MouseButtons.Left)
                return;

            var handler = Click;
            if (handler != null)
                handler(this, new EventArgs());
        }

        private void TrayEVBENOR_BalloonTipClicked (Object sender, EventArgs e)
        {
            var handler = Click;
            if (handler != null)
                handler(this, new EventArgs());
        }

        /// <summary>
        /// Lets WrapToastNotification raise Click when a toast is activated, so toasts and balloons
        /// reach the same subscribers.
        /// </summary>
        public void OnBalloonClick()
        {
            var handler = Click;
            if (handler != null)
                handler(this, new EventArgs());
        }

        private void ShowBalloonTip (string caption, string message, int timeout)
        {
            // Balloon tips always use the warning icon.
            TrayComponent.ShowBalloonTip(timeout, caption, message, ToolTipIcon.Warning);
        }

        private void FillTrayAnimationArray ()
        {
            // Frames are 256-pixel squares placed side by side. A strip 2048 pixels wide gives 8
            // frames, and any leftover width below 256 is ignored.
            var frameCount = Resources.EvbenorTrayAnim_Orig.Width / 256;
            TrayAnimationFrames = new Icon[frameCount];
            for ( int i = 0; i < TrayAnimationFrames.Length; ++i)
            {
                var cloneRect  = new Rectangle(i*256, 0, 256, 256);
                using (var clonedBmp  = Resources.EvbenorTrayAnim_Orig.Clone(cloneRect, Resources.EvbenorTrayAnim_Orig.PixelFormat))
                {
                    // GetHicon creates an unmanaged handle that Icon.FromHandle does not own. The
                    // icon is therefore cloned into an owned copy, and the handle is freed with
                    // DestroyIcon.
                    var hIcon = clonedBmp.GetHicon();
                    using (var tempIcon = Icon.FromHandle(hIcon))
                        TrayAnimationFrames[i] = (Icon)tempIcon.Clone();
                    DestroyIcon(hIcon);
                }
            }
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool DestroyIcon(IntPtr hIcon);

        private void TrayIconReset ()
        {
            TrayComponent.Icon    = Icon;
            CurrentTrayAnimationFrame = 0;
            // Pause and resume share one menu item, so its text goes back to Pause whenever the
            // animation resets.
            pauseAnalysisToolStripMenuItem.Text = Resources.EVBENORTrayPauseAnalysis;
        }

        private void TrayAnimationTimer_Tick(object sender, EventArgs e)
        {
            // While the icon is hidden, a tick changes nothing and the frame index stays where it
            // is.
            if (Visible == false)
                return;

            TrayComponent.Text     = ActiveState.Tooltip;
            TrayComponent.Icon     = TrayAnimationFrames[CurrentTrayAnimationFrame];
            // With 8 frames the index runs from 0 to 7 and then returns to 0.
            if (CurrentTrayAnimationFrame == TrayAnimationFrames.Length - 1)
                CurrentTrayAnimationFrame = 0;
            else
                ++CurrentTrayAnimationFrame;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The static icon, the timer, the animation frames, the NotifyIcon and the context
                // menu are disposed here.
                if (Icon != null)   
                    Icon.Dispose ();

                if (TrayAnimationFrames != null)
                    foreach (var frame in TrayAnimationFrames)
                        if (frame != null)
                            frame.Dispose ();

                if (TrayComponent != null)
                    TrayComponent.Dispose ();

                if (ActiveState != null && ActiveState.ContextMenuStrip != null)
                    ActiveState.ContextMenuStrip.Dispose ();

                if (TrayAnimationTimer != null)
                    TrayAnimationTimer.Dispose ();
            }
            base.Dispose (disposing);
        }

        //Безопасный делегат для поля Enable таймера трея.
        private void TrayAnimationSet(bool enable, bool isReset)
        {
            // Both flags reach the lambda as arguments of Utility.CommonUIInvoke rather than as
            // captured variables. When isReset is true, the timer switch is followed by restoring
            // the static icon, frame 0 and the Pause text.
            Utility.CommonUIInvoke(OwnerControl, new TrayAnimationSetDelegate((_enable, _isReset) =>
                { 
                    TrayAnimationTimer.Enabled = _enable;
                    if (_isReset)
                        TrayIconReset();
                }), 
                enable, isReset);
        }

        private void PauseAnalysisToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Pausing disables the timer without a reset, so the icon stays on its current frame;
            // resuming enables the timer again and the animation continues from that frame.
            WantPause = !WantPause;
            TrayAnimationSet(!WantPause, false);
            if (WantPause)
                pauseAnalysisToolStripMenuItem.Text = Resources.EVBENORTrayResumeAnalysis;
            else
                pauseAnalysisToolStripMenuItem.Text = Resources.EVBENORTrayPauseAnalysis;
        }

        private void AbortAnalysisToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var handler = AbortAnalysis;
            // The abort is not carried out here; subscribers to AbortAnalysis decide what to do.
            if (handler != null)
                handler(this, new EventArgs());
        }
    }

    /// <summary>
    /// Holds the tooltip and context menu that Notify applies while animating; Notify disposes the
    /// menu in its own Dispose.
    /// </summary>
    public class NotifySettings
    {
        private string tooltip;
        private ContextMenuStrip contextMenuStrip;

        public string Tooltip
        {
            get    { return tooltip;}
            set    { tooltip = value;}
        }

        public ContextMenuStrip ContextMenuStrip
        {
            get    { return contextMenuStrip;}
            set    { contextMenuStrip = value;}
        }
    }
}
