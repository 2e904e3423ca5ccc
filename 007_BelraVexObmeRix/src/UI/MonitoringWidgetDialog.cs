/*
 * Shows a small, always-on-top, borderless window in the lower-right corner of the rightmost
 * screen while the parent client monitors compiler calls. The parent pushes updated count text
 * through SetWidgetLabel, which hands the change to the UI thread. Every close other than a
 * Windows logoff or shutdown is refused unless CloseWidget or the stop button has first set the
 * internal-termination flag. Pressing the left
 * button on the panel or any child control starts a native caption drag.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BelraVex.ObmeRix.Standalone;

namespace BelraVex.ObmeRix.UI
{
    public class MonitoringWidgetDialog : Form
    {
        public const UInt32 WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;

        CLMonitoringUIClient ClientParent;
        /// <summary>
        /// Set only by CloseWidget and buttonStop_Click, and FormClosing cancels every close other
        /// than a Windows logoff or shutdown while it is still false.
        /// </summary>
        bool _internalTermination;

        private IContainer components;
        private Button buttonStop;
        private ProgressBar progressBarMonitoring;
        private Label label1;
        private Panel panel1;
        public Label labelIndicator;

        public MonitoringWidgetDialog(CLMonitoringUIClient parent)
        {
            InitializeComponent();
            this.ClientParent = parent;
            this.Font = parent.font;
        }

        private void PlaceLowerRight()
        {
            // Picks the screen whose working area reaches furthest right, which need not be the
            // primary one; a monitor ending at 3840 beats one ending at 1920.
            Screen primaryScreen = Screen.AllScreens[0];
            foreach (var screen in Screen.AllScreens)
            {
                if (screen.WorkingArea.Right > primaryScreen.WorkingArea.Right)
                {
                    primaryScreen = screen;
                }
            }
            Left = primaryScreen.WorkingArea.Right - Width;
            Top = primaryScreen.WorkingArea.Bottom - Height;
        }
        public void SetWidgetLabel(String labelText)
        {
            try
            {
                // Invoke runs the update on the UI thread, and an InvalidOperationException from a
                // handle torn down after the check is swallowed.
                if (Visible && !IsDisposed)
                    Invoke(new Action(() => { this.labelIndicator.Text = labelText; }));
            }
            catch (InvalidOperationException) { }
        }
        public void CloseWidget()
        {
            _internalTermination = true;
            Close();
        }

        private void panel1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // With capture released, the caption hit makes Windows run its own drag loop and
                // move the borderless form.
                NativeMethods.ReleaseCapture();
                NativeMethods.SendMessage(Handle, WM_NCLBUTTONDOWN, (IntPtr) HT_CAPTION, (IntPtr) 0);
            }
        }

        private void MonitoringWidgetDialog_Shown(object sender, EventArgs e)
        {
            // Placement runs once, on Shown, using the form's current size.
            this.PlaceLowerRight();
            this.TopMost = true;
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            ClientParent.StopMonitoring();
            this._internalTermination = true;
            this.Close();
        }

        private void MonitoringWidgetDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = !_internalTermination && e.CloseReason != CloseReason.WindowsShutDown;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.buttonStop = new Button();
            this.progressBarMonitoring = new ProgressBar();
            this.label1 = new Label();
            this.panel1 = new Panel();
            this.labelIndicator = new Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonStop
            // 
            this.buttonStop.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonStop.Location = new Point(304, 47);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new Size(112, 23);
            this.buttonStop.TabIndex = 0;
            this.buttonStop.Text = "Stop Monitoring";
            this.buttonStop.UseVisualStyleBackColor = true;
            this.buttonStop.Click += new EventHandler(this.buttonStop_Click);
            // 
            // progressBarMonitoring
            // 
            this.progressBarMonitoring.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.progressBarMonitoring.Location = new Point(3, 47);
            this.progressBarMonitoring.Name = "progressBarMonitoring";
            this.progressBarMonitoring.Size = new Size(295, 23);
            this.progressBarMonitoring.Style = ProgressBarStyle.Marquee;
            this.progressBarMonitoring.TabIndex = 1;
            this.progressBarMonitoring.MouseDown += new MouseEventHandler(this.panel1_MouseDown);
            // 
            // label1
            // 
            this.label1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.label1.Location = new Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(413, 44);
            this.label1.TabIndex = 2;
            this.label1.Text = "EVBENOR-Studio compiler monitoring is running in background, now you can build your projects normally. When done, press the 'Stop Monitoring' button to start EVBENOR-Studio analysis.";
            this.label1.MouseDown += new MouseEventHandler(this.panel1_MouseDown);
            // 
            // panel1
            // 
            this.panel1.BorderStyle = BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.labelIndicator);
            this.panel1.Controls.Add(this.progressBarMonitoring);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.buttonStop);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(421, 104);
            this.panel1.TabIndex = 3;
            this.panel1.MouseDown += new MouseEventHandler(this.panel1_MouseDown);
            // 
            // labelIndicator
            // 
            this.labelIndicator.Location = new Point(6, 73);
            this.labelIndicator.Name = "labelIndicator";
            this.labelIndicator.Size = new Size(410, 21);
            this.labelIndicator.TabIndex = 3;
            this.labelIndicator.Text = "Compiler invocations detected: 0";
            this.labelIndicator.MouseDown += new MouseEventHandler(this.panel1_MouseDown);
            // 
            // MonitoringWidgetDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(421, 104);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = Resources.Package;
            this.Name = "MonitoringWidgetDialog";
            this.Opacity = 0.85D;
            this.ShowInTaskbar = false;
            this.Text = "MonitoringWidgetDialog";
            this.TopMost = true;
            this.FormClosing += new FormClosingEventHandler(this.MonitoringWidgetDialog_FormClosing);
            this.Shown += new EventHandler(this.MonitoringWidgetDialog_Shown);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
