/*
 * Shows a borderless progress window for an analysis run and passes Pause and Stop requests back
 * through the public counters WantPause and WantStop. OnShown sets the init event once the window
 * is up. SetCount then switches the bar to counted mode and starts the one-second timer, and
 * PerformStep and UpdateTimeEstimates refresh the display. CloseDialog ends the run, and until it
 * does the form refuses to close.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.UI
{
	public class ExecutionDlg : System.Windows.Forms.Form {
		public int WantStop;
		public int WantPause;		

		TimeSpan Elapsed;
		/// <summary>
		/// Set by the first CloseDialog call. Until then FormClosing cancels every close attempt;
		/// afterwards Stop and CloseDialog close at once.
		/// </summary>
		bool InternalTermination;
		#region Window moving
		/// <summary>
		/// Sending WM_NCLBUTTONDOWN with HT_CAPTION, after ReleaseCapture, makes Windows treat a
		/// press as a click on the title bar, so the borderless form can be dragged by its body.
		/// </summary>
		public const int WM_NCLBUTTONDOWN = 0xA1;
		public const int HT_CAPTION = 0x2;
		#endregion

		private System.ComponentModel.IContainer components;
		private ProgressBar progressBar;
		private Button stopAnalysis;
		private Button pauseAnalysis;
		private Label label_elapsed;
		private Label label_remaining;
		private Label label_files;
		private Label label_files_c;
		private Label label_elps_c;
		private Label label_rem_c;
		private GroupBox groupBoxButtons;
		private GroupBox groupBoxDetails;
		private System.Windows.Forms.Timer timer_elapsed;
		private CheckBox PinButton;
		private ToolTip toolTipPin;
		private ManualResetEvent m_initEvent;
		private Panel panel1;
		private Button buttonMinimize;
		private CheckBox DontCloseCheckBox;

		/// <summary>
		/// Persisted setting. The setter saves only when the value changes, so when the constructor
		/// syncs the check box and CheckedChanged fires with the same value, nothing is written.
		/// </summary>
		static bool DontClose
		{
			get { return SettingsManager.Instance.Settings.DontCloseAfterAnalysis; }
			set
			{
				if (DontClose != value)
				{
					SettingsManager.Instance.Settings.DontCloseAfterAnalysis = value;
					SettingsManager.Instance.Save( String.Empty );
				}
			}
		}

		public ExecutionDlg(ManualResetEvent initEvent, string SolutionName)
		{
			m_initEvent = initEvent;

			InitializeComponent();

			DontCloseCheckBox.Checked = DontClose;			

			stopAnalysis.Text = "Stop";
			if (!String.IsNullOrEmpty(SolutionName))
			{
				this.Text = string.Format(Resources.SolutionUnderAnal, SolutionName);
				this.groupBoxDetails.Text = SolutionName;
			}

			toolTipPin.SetToolTip(PinButton, Resources.PinButton);
			toolTipPin.SetToolTip(buttonMinimize, "Minimize");
			groupBoxButtons.MouseDown += ExecutionDlg_MouseDown;
			groupBoxDetails.MouseDown += ExecutionDlg_MouseDown;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// Releases whoever waits on the event passed to the constructor, and only once the
			// window is actually shown.
			m_initEvent.Set();
		}

		/// <summary>
		/// Get state of the pause button
		/// </summary>
		public bool PauseIsVissible 
		{
			get { return pauseAnalysis.Visible; }
			set 
			{
				Utility.CommonUIInvoke(this, new Action<Button, bool>(delegate(Button btn, bool val){btn.Visible = val;}), pauseAnalysis, value);
			}
		}

		/// <summary>
		/// Set progressbar max value
		/// </summary>
		/// <param name="maximum">Number of processed file</param>
		public void SetCount(Int32 maximum, long ElapsTime, long EstTime)
		{
			// The designer starts the bar in marquee mode, and counted mode is needed before
			// Maximum and Value mean anything.
			progressBar.Style = ProgressBarStyle.Continuous;

			progressBar.Maximum = maximum;
			progressBar.Value = 0;

			label_files_c.Text = String.Format("{0}/{1}", 0, maximum);

			TimeSpan estTimeSpan = TimeSpan.FromTicks(EstTime);
			TimeSpan elapsTimeSpan = TimeSpan.FromTicks(ElapsTime);

			// Ticks are 100 ns units and hours include whole days, so 1 day 2 h 5 min 9 s shows as
			// 26:05:09. 100 hours shows as 100:00:00, since "00" only sets a minimum width.
			label_elps_c.Text = (elapsTimeSpan.Hours + elapsTimeSpan.Days * 24).ToString("00") + ":" +
									elapsTimeSpan.Minutes.ToString("00") + ":" +
									elapsTimeSpan.Seconds.ToString("00");

			// From here the timer counts on from the given elapsed time and overwrites the elapsed
			// label on its next unpaused tick.
			Elapsed = elapsTimeSpan;
			timer_elapsed.Enabled = true;

			label_rem_c.Text = (estTimeSpan.Hours + estTimeSpan.Days * 24).ToString("00") + ":" +
									estTimeSpan.Minutes.ToString("00") + ":" +
									estTimeSpan.Seconds.ToString("00");
		}

		/// <summary>
		/// Like ProgressBar.Step
		/// </summary>
		public void PerformStep(int step) 
		{
			progressBar.Step = step;
			// ProgressBar clamps Value to Maximum, so with Maximum 10, Value 9 and step 3 the bar
			// and label show 10/10.
			progressBar.PerformStep();

			label_files_c.Text = String.Format("{0}/{1}", progressBar.Value, progressBar.Maximum);
		}

		public void UpdateTimeEstimates(long ElapsTime, long EstTime)
		{
			TimeSpan estTimeSpan = TimeSpan.FromTicks(EstTime);

			label_rem_c.Text = (estTimeSpan.Hours + estTimeSpan.Days * 24).ToString("00") + ":" +
									estTimeSpan.Minutes.ToString("00") + ":" +
									estTimeSpan.Seconds.ToString("00");
		}

		private delegate void InvokeDelegate();

		/// <summary>
		/// Close dialog after completing analysis
		/// <param name="isShutDown">true if user is shutting down the host</param>
		/// </summary>
		public void CloseDialog(Boolean isShutDown)
		{
			if (InternalTermination)
			{
				Close();
				return;
			}
			timer_elapsed.Enabled = false;
			InternalTermination = true;
			// Closes at once unless the keep-open option is set, and a host shutdown always
			// closes. Otherwise the window stays, Pause is disabled and Stop becomes Close, which
			// then takes the InternalTermination branch of stopAnalysis_Click.
			if (!DontClose | isShutDown)
			{
				Close();
				return;
			}
			stopAnalysis.Text = "Close";
			stopAnalysis.Enabled = true;
			pauseAnalysis.Enabled = false;
		}

		private void DisableAnalysisButton()
		{
			stopAnalysis.Enabled = false;
			pauseAnalysis.Enabled = false;
		}
            
		/// <summary>
		/// Toggles WantPause between 0 and 1 and labels the button with the action the next click
		/// will take.
		/// </summary>
		private void ChangePauseButton()
		{
			if (WantPause == 0)
			{
				Interlocked.Increment(ref WantPause);
				pauseAnalysis.Text = Resources.Resume;
			}
			else
			{
				System.Threading.Interlocked.Decrement(ref WantPause);
				pauseAnalysis.Text = Resources.Pause;
			}
		}

		#region Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.stopAnalysis = new System.Windows.Forms.Button();
			this.pauseAnalysis = new System.Windows.Forms.Button();
			this.label_elapsed = new System.Windows.Forms.Label();
			this.label_remaining = new System.Windows.Forms.Label();
			this.label_files = new System.Windows.Forms.Label();
			this.label_files_c = new System.Windows.Forms.Label();
			this.label_elps_c = new System.Windows.Forms.Label();
			this.label_rem_c = new System.Windows.Forms.Label();
			this.groupBoxButtons = new System.Windows.Forms.GroupBox();
			this.DontCloseCheckBox = new System.Windows.Forms.CheckBox();
			this.PinButton = new System.Windows.Forms.CheckBox();
			this.groupBoxDetails = new System.Windows.Forms.GroupBox();
			this.buttonMinimize = new System.Windows.Forms.Button();
			this.timer_elapsed = new System.Windows.Forms.Timer(this.components);
			this.toolTipPin = new System.Windows.Forms.ToolTip(this.components);
			this.panel1 = new System.Windows.Forms.Panel();
			this.groupBoxButtons.SuspendLayout();
			this.groupBoxDetails.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// progressBar
			// 
			this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
			this.progressBar.Location = new System.Drawing.Point(11, 136);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(297, 23);
			this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			this.progressBar.TabIndex = 0;
			this.progressBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ExecutionDlg_MouseDown);
			// 
			// stopAnalysis
			// 
			this.stopAnalysis.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.stopAnalysis.AutoSize = true;
			this.stopAnalysis.Location = new System.Drawing.Point(214, 46);
			this.stopAnalysis.Name = "stopAnalysis";
			this.stopAnalysis.Size = new System.Drawing.Size(74, 26);
			this.stopAnalysis.TabIndex = 2;
			this.stopAnalysis.Text = "Stop";
			this.stopAnalysis.UseVisualStyleBackColor = true;
			this.stopAnalysis.Click += new System.EventHandler(this.stopAnalysis_Click);
			// 
			// pauseAnalysis
			// 
			this.pauseAnalysis.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.pauseAnalysis.AutoSize = true;
			this.pauseAnalysis.Location = new System.Drawing.Point(9, 46);
			this.pauseAnalysis.Name = "pauseAnalysis";
			this.pauseAnalysis.Size = new System.Drawing.Size(74, 26);
			this.pauseAnalysis.TabIndex = 1;
			this.pauseAnalysis.Text = "Pause";
			this.pauseAnalysis.UseVisualStyleBackColor = true;
			this.pauseAnalysis.Click += new System.EventHandler(this.pauseAnalysis_Click);
			// 
			// label_elapsed
			// 
			this.label_elapsed.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label_elapsed.AutoSize = true;
			this.label_elapsed.Location = new System.Drawing.Point(6, 57);
			this.label_elapsed.Name = "label_elapsed";
			this.label_elapsed.Size = new System.Drawing.Size(73, 13);
			this.label_elapsed.TabIndex = 3;
			this.label_elapsed.Text = "Time elapsed:";
			this.label_elapsed.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label_elapsed.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ExecutionDlg_MouseDown);
			// 
			// label_remaining
			// 
			this.label_remaining.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label_remaining.AutoSize = true;
			this.label_remaining.Location = new System.Drawing.Point(6, 81);
			this.label_remaining.Name = "label_remaining";
			this.label_remaining.Size = new System.Drawing.Size(126, 13);
			this.label_remaining.TabIndex = 4;
			this.label_remaining.Text = "Estimated time remaining:";
			this.label_remaining.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label_remaining.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ExecutionDlg_MouseDown);
			// 
			// label_files
			// 
			this.label_files.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.label_files.AutoSize = true;
			this.label_files.Location = new System.Drawing.Point(6, 33);
			this.label_files.Name = "label_files";
			this.label_files.Size = new System.Drawing.Size(83, 13);
			this.label_files.TabIndex = 5;
			this.label_files.Text = "Files processed:";
			this.label_files.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label_files.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ExecutionDlg_MouseDown);
			// 
			// label_files_c
			// 
			this.label_files_c.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.label_files_c.AutoSize = true;
			this.label_files_c.Location = new System.Drawing.Point(189, 33);
			this.label_files_c.MinimumSize = new System.Drawing.Size(100, 13);
			this.label_files_c.Name = "label_files_c";
			this.label_files_c.Size = new System.Drawing.Size(100, 13);
			this.label_files_c.TabIndex = 6;
			this.label_files_c.Text = "0/0";
			this.label_files_c.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.label_files_c.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ExecutionDlg_MouseDown);
			// 
			// label_elps_c
			// 
			this.label_elps_c.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.label_elps_c.AutoSize = true;
			this.label_elps_c.Location = new System.Drawing.Point(189, 57);
			this.label_elps_c.MinimumSize = new System.Drawing.Size(100, 13);
			this.label_elps_c.Name = "label_elps_c";
			this.label_elps_c.Size = new System.Drawing.Size(100, 13);
			this.label_elps_c.TabIndex = 7;
			this.label_elps_c.Text = "0:00:00";
			this.label_elps_c.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.label_elps_c.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ExecutionDlg_MouseDown);
			// 
			// label_rem_c
			// 
			this.label_rem_c.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.label_rem_c.AutoSize = true;
			this.label_rem_c.Location = new System.Drawing.Point(189, 81);
			this.label_rem_c.MinimumSize = new System.Drawing.Size(100, 13);
			this.label_rem_c.Name = "label_rem_c";
			this.label_rem_c.Size = new System.Drawing.Size(100, 13);
			this.label_rem_c.TabIndex = 8;
			this.label_rem_c.Text = "0:00:00";
			this.label_rem_c.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.label_rem_c.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ExecutionDlg_MouseDown);
			// 
			// groupBoxButtons
			// 
			this.groupBoxButtons.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
			this.groupBoxButtons.Controls.Add(this.DontCloseCheckBox);
			this.groupBoxButtons.Controls.Add(this.pauseAnalysis);
			this.groupBoxButtons.Controls.Add(this.stopAnalysis);
			this.groupBoxButtons.Location = new System.Drawing.Point(11, 162);
			this.groupBoxButtons.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
			this.groupBoxButtons.Name = "groupBoxButtons";
			this.groupBoxButtons.Padding = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this.groupBoxButtons.Size = new System.Drawing.Size(297, 77);
			this.groupBoxButtons.TabIndex = 9;
			this.groupBoxButtons.TabStop = false;
			// 
			// DontCloseCheckBox
			// 
			this.DontCloseCheckBox.AutoSize = true;
			this.DontCloseCheckBox.Location = new System.Drawing.Point(9, 18);
			this.DontCloseCheckBox.Name = "DontCloseCheckBox";
			this.DontCloseCheckBox.Size = new System.Drawing.Size(201, 17);
			this.DontCloseCheckBox.TabIndex = 3;
			this.DontCloseCheckBox.Text = "Don\'t close this window after analysis";
			this.DontCloseCheckBox.UseVisualStyleBackColor = true;
			this.DontCloseCheckBox.CheckedChanged += new System.EventHandler(this.DontCloseCheckBox_CheckedChanged);
			// 
			// PinButton
			// 
			this.PinButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.PinButton.Appearance = System.Windows.Forms.Appearance.Button;
			this.PinButton.BackgroundImage = global::BelraVex.ObmeRix.Resources.pin;
			this.PinButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.PinButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.PinButton.Location = new System.Drawing.Point(264, 0);
			this.PinButton.Name = "PinButton";
			this.PinButton.Size = new System.Drawing.Size(25, 25);
			this.PinButton.TabIndex = 9;
			this.PinButton.UseVisualStyleBackColor = true;
			this.PinButton.CheckedChanged += new System.EventHandler(this.PinButton_CheckedChanged);
			// 
			// groupBoxDetails
			// 
			this.groupBoxDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
			this.groupBoxDetails.Controls.Add(this.buttonMinimize);
			this.groupBoxDetails.Controls.Add(this.PinButton);
			this.groupBoxDetails.Controls.Add(this.label_files);
			this.groupBoxDetails.Controls.Add(this.label_files_c);
			this.groupBoxDetails.Controls.Add(this.label_rem_c);
			this.groupBoxDetails.Controls.Add(this.label_elapsed);
			this.groupBoxDetails.Controls.Add(this.label_remaining);
			this.groupBoxDetails.Controls.Add(this.label_elps_c);
			this.groupBoxDetails.Location = new System.Drawing.Point(11, 19);
			this.groupBoxDetails.Name = "groupBoxDetails";
			this.groupBoxDetails.Padding = new System.Windows.Forms.Padding(5);
			this.groupBoxDetails.Size = new System.Drawing.Size(297, 107);
			this.groupBoxDetails.TabIndex = 10;
			this.groupBoxDetails.TabStop = false;
			this.groupBoxDetails.Text = "Analysis Details";
			// 
			// buttonMinimize
			// 
			this.buttonMinimize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonMinimize.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.buttonMinimize.BackgroundImage = global::BelraVex.ObmeRix.Resources.minimize;
			this.buttonMinimize.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.buttonMinimize.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.buttonMinimize.Location = new System.Drawing.Point(238, 0);
			this.buttonMinimize.Name = "buttonMinimize";
			this.buttonMinimize.Size = new System.Drawing.Size(25, 25);
			this.buttonMinimize.TabIndex = 10;
			this.buttonMinimize.UseVisualStyleBackColor = true;
			this.buttonMinimize.Click += new System.EventHandler(this.buttonMinimize_Click);
			// 
			// timer_elapsed
			// 
			this.timer_elapsed.Interval = 1000;
			this.timer_elapsed.Tick += new System.EventHandler(this.timer_elapsed_Tick);
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.groupBoxDetails);
			this.panel1.Controls.Add(this.progressBar);
			this.panel1.Controls.Add(this.groupBoxButtons);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(321, 257);
			this.panel1.TabIndex = 11;
			this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ExecutionDlg_MouseDown);
			// 
			// ExecutionDlg
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(110F, 110F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(321, 257);
			this.ControlBox = false;
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = global::BelraVex.ObmeRix.Resources.Package;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExecutionDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Analysis...";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ExecutionDlg_FormClosing);
			this.groupBoxButtons.ResumeLayout(false);
			this.groupBoxButtons.PerformLayout();
			this.groupBoxDetails.ResumeLayout(false);
			this.groupBoxDetails.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public void ClearWantPause()
		{
			System.Threading.Interlocked.Decrement(ref WantPause);
		}

		private void timer_elapsed_Tick(object sender, EventArgs e)
		{
			// Elapsed advances on every tick, paused or not; only the label refresh is skipped
			// while WantPause is nonzero.
			Elapsed = Elapsed.Add(TimeSpan.FromMilliseconds(1000));

			if (WantPause == 0)
			{
				label_elps_c.Text = (Elapsed.Hours + Elapsed.Days * 24).ToString("00") + ":" +
					Elapsed.Minutes.ToString("00") + ":" +
					Elapsed.Seconds.ToString("00");
			}
		}

		private void ExecutionDlg_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Blocks closing by the user or the system until CloseDialog has marked the run as
			// ended.
			e.Cancel = !InternalTermination;
		}

		private void PinButton_CheckedChanged(object sender, EventArgs e)
		{
			TopMost = PinButton.Checked;
			PinButton.BackgroundImage = PinButton.Checked ? Resources.pin_down : Resources.pin;
		}

		private void stopAnalysis_Click(object sender, EventArgs e)
		{
			if (InternalTermination)
			{
				Close();
				return;
			}
			// The button updates run queued, after this click handler returns, while the stop
			// request is raised at once.
			BeginInvoke(new InvokeDelegate(DisableAnalysisButton));
			Interlocked.Increment(ref WantStop);
		}

		private void pauseAnalysis_Click(object sender, EventArgs e)
		{
			BeginInvoke(new InvokeDelegate(ChangePauseButton));;
		}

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
			WindowState = FormWindowState.Minimized;
		}

		private void DontCloseCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			DontClose = DontCloseCheckBox.Checked;
		}
	}
}
