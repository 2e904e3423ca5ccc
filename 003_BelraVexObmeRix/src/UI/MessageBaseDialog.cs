/*
 * Lets the user move every current analyzer message into the per-project suppression base files,
 * delete chosen base files, and switch whether suppressed messages appear in the output window.
 * The real work is done by the error-list control passed to the constructor. Long operations run
 * inside a ProgressDialog and are followed by a fixed sequence: save all projects, then refresh
 * the error list, the project list and the toggle check box. The project list shows only base
 * files that both exist on disk and are known to the retired message base. It is filled when the
 * form is first shown, not when it is built.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.UI
{
    public class MessageBaseDialog : Form
    {
        /// <summary>
        /// Owning error-list control. It supplies the Plog state read here, the operations run
        /// under progress dialogs, and the refresh that runs when the dialog closes.
        /// </summary>
        BelraVex.ObmeRix.UI.DynamicErrorList.DynamicErrorListControl EVBENOROutputWindow;

        private IContainer components = null;
        private Label label1;
        private GroupBox groupBox1;
        private ListBox listBoxProjects;
        private Button buttonRemove;
        private Button buttonAdd;
        private CheckBox checkBoxToggle;
        private Button buttonClose;

        public MessageBaseDialog(BelraVex.ObmeRix.UI.DynamicErrorList.DynamicErrorListControl parent)
        {
            EVBENOROutputWindow = parent;
            InitializeComponent();
            // Checked means suppressed messages are shown mixed into the output window, so it is
            // the inverse of RetiredMessagesAreSeparated.
            checkBoxToggle.Checked = !EVBENOROutputWindow.Plog.RetiredMessagesAreSeparated;
            RefreshSuppressedMessagesCheckBox();
            // Subscribing only after the initial Checked assignment keeps that assignment from
            // running the toggle work.
            checkBoxToggle.CheckedChanged += checkBoxToggle_CheckedChanged;
            listBoxProjects.DisplayMember = "PMBFilePath";
            listBoxProjects.ValueMember = "FullPath";
        }

        /// <summary>
        /// Rebuilds the list from the plugin's project list. A project is kept only if its
        /// PMBFilePath exists on disk and the retired message base contains it.
        /// </summary>
        void RefreshProjectsList()
        {
            try
            {
                listBoxProjects.Items.Clear();
                ProgressDialog pd = new ProgressDialog(0, Resources.RetiredProjectsRefreshing, "projects", false, false);
                if (!pd.PerformProgressAction(delegate(ProgressDialog progressDialog, object param)
                {
                    foreach (ProjectPathListItem projectPathItem in  ProcessingEngine.PluginInstance.GetProjectsList())
                    {
                        progressDialog.PerformProgress(1);
                        EVBENORMessageBase rmb = ProcessingEngine.Instance.RetiredMessageBase;
                        string projectFilePath = projectPathItem.PMBFilePath;
                        if (System.IO.File.Exists(projectFilePath) && rmb.ContainsProject(projectFilePath))
                        {
                            // Invoke runs the add on the list box's own thread, whichever thread
                            // runs the progress delegate.
                            listBoxProjects.Invoke(new Action(() =>
                            {
                                listBoxProjects.Items.Add(projectPathItem);
                            }));
                        }
                        if (progressDialog.CancelRequested)
                        {
                            // Returning false on cancel stops the scan. If PerformProgressAction
                            // then reports false, the dialog closes below.
                            return false;
                        }
                    }
                    return true;
                }, null, this))
                {
                    Close();
                }
                // Remove stays disabled when no base file qualified, for example right after every
                // file was deleted.
                buttonRemove.Enabled = listBoxProjects.Items.Count > 0;
            }
            catch (BelraVex.ObmeRix.MismatchVersionException ex)
            {
                Utility.LogMessageFromExtensionInBackground(String.Empty, ex.Message, ex.ProjectName);
            }
            catch (BelraVex.ObmeRix.MessageBaseException ex)
            {
                Utility.ErrorMessage(ex.Message, EnvironmentUtils.GetAppName());
            }
        }

        /// <summary>
        /// Hides the toggle only when suppressed messages are already separated and none exist. For
        /// example, separated with 0 messages hides it. Not separated with 0 messages still shows
        /// it, so the user can switch back.
        /// </summary>
        void RefreshSuppressedMessagesCheckBox()
        {
            int retiredMessagesCount = EVBENOROutputWindow.Plog.RetiredMessagesCount;
            if (EVBENOROutputWindow.Plog.RetiredMessagesAreSeparated && retiredMessagesCount <= 0)
            {
                checkBoxToggle.Visible = false;
            }
            else
            {
                checkBoxToggle.Visible = true;
                checkBoxToggle.Text = string.Format(Resources.SuppressedMessagesEnableText, retiredMessagesCount);
            }
        }

        /// <summary>
        /// Separate retired messages from non-retired in error list
        /// </summary>
        private void checkBoxToggle_CheckedChanged(object sender, EventArgs e)
        {
			try {
				ProgressDialog pd = new ProgressDialog(0, Resources.RetireShowInOutput, "messages", false, false);
				// The check box state is passed through as the action's parameter: true shows
				// suppressed messages in the error list, false separates them.
				pd.PerformUninterruptableProgressAction(new ProgressDialog.UninterruptableProgressAction(EVBENOROutputWindow.EnableRetiredMessagesInErrorList), checkBoxToggle.Checked, this);
				EVBENOROutputWindow.RefreshErrorList();
			} catch (Exception exc) {
				Utility.ProcessInternalError(exc);
			}
        }

        /// <summary>
        /// Whatever was changed while the dialog was open reaches the error list once more on
        /// close, whichever button or key closed it.
        /// </summary>
        private void MessageBaseDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            using (new WaitCursor())
            {
                EVBENOROutputWindow.RefreshErrorList();
                EVBENOROutputWindow.DumpTestData();
            }
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Suppresses every non-retired message. Nothing happens if there are none or the user
        /// declines. The progress total equals the row count.
        /// </summary>
        private void buttonAdd_Click(object sender, EventArgs e)
        {
            try
            {
                IList<KeyValuePair<string, DataRow>> allNonRetiredRows;
                using (new WaitCursor())
                {
                    // The resulting list has to be sorted in order to make it easier to remove messages from the active list
                    allNonRetiredRows = EVBENOROutputWindow.Plog.GetSortedNonRetiredRows();
                }
                int numNonRetiredRows = allNonRetiredRows.Count;
                if (numNonRetiredRows == 0)
                {
                    // Nothing to do here
                    Utility.InformationMessage(Resources.RetireNoMessages);
                    return;
                }

                if (Utility.QuestionMessage(Resources.RetireAll) == DialogResult.No)
                    return;

                ProgressDialog pd = new ProgressDialog(numNonRetiredRows, Resources.RetireProgress, "messages", true, false);
                pd.PerformProgressAction(new ProgressDialog.ProgressAction(EVBENOROutputWindow.AddAllMessagesToBase), allNonRetiredRows, this);

                // When suppressed messages are kept apart, the newly retired rows must also be
                // moved in the output window. That pass has its own progress total from
                // ComputeNumberOfRetiredRows.
                if (EVBENOROutputWindow.Plog.RetiredMessagesAreSeparated)
                {
                    // Update the whole EVBENOR Output Window
                    ProgressDialog pdUI = new ProgressDialog(EVBENOROutputWindow.ComputeNumberOfRetiredRows(), Resources.RetiredUpdatingUI, "messages", true, false);
                    pdUI.PerformProgressAction(new ProgressDialog.ProgressAction(EVBENOROutputWindow.SwapAllRetiredRows), null, this);
                }

                using (new WaitCursor())
                {
                    // Saving comes before RefreshProjectsList because that method lists only base
                    // files that already exist on disk.
                    ProcessingEngine.Instance.RetiredMessageBase.SaveAllProjects();
                    RefreshSuppressedMessagesCheckBox();
                    EVBENOROutputWindow.RefreshErrorList();
                    RefreshProjectsList();
                }

            }
            catch (Exception exc)
            {
                Utility.ProcessInternalError(exc);
            }
        }

        private void SelectAllProjectItems()
        {
            // BeginUpdate and EndUpdate stop the list box from repainting once per selected item.
            listBoxProjects.BeginUpdate();
            for (int i = 0; i < listBoxProjects.Items.Count; i++)
            {
                listBoxProjects.SetSelected(i, true);
            }
            listBoxProjects.EndUpdate();
        }

        /// <summary>
        /// Deletes the base files of the selected projects after confirmation, then saves the
        /// remaining suppressed messages and refreshes every view.
        /// </summary>
        private void buttonRemove_Click(object sender, EventArgs e)
        {
            try
            {
                if (listBoxProjects.SelectedItems.Count == 0)
                {
                    Utility.InformationMessage(Resources.RetireNoProjectsSelected);
                    return;
                }

                if (Utility.QuestionMessage(Resources.RetireClean) == DialogResult.No)
                    return;

                // Set up and perform progress tracking
                ProgressDialog pd = new ProgressDialog(listBoxProjects.SelectedItems.Count,
                    Resources.RetireProjectRemoving, "projects", false, false);

                // Copies the live SelectedItems collection into a separate list, so the removal
                // works on a fixed snapshot even when the list box is cleared and refilled
                // afterwards.
                List<ProjectPathListItem> projectPaths = new List<ProjectPathListItem>();
                foreach (ProjectPathListItem projectPathItem in listBoxProjects.SelectedItems)
                {
                    projectPaths.Add(projectPathItem);
                }
                pd.PerformProgressAction(new ProgressDialog.ProgressAction(EVBENOROutputWindow.RemoveMessagesForSelectedProjects), projectPaths, this);

                using (new WaitCursor())
                {
                    // Save remaining retired messages
                    ProcessingEngine.Instance.RetiredMessageBase.SaveAllProjects();
                    // Refreshing after the save drops the removed files from the list and updates
                    // Remove's enabled state.
                    RefreshProjectsList();
                    EVBENOROutputWindow.RefreshErrorList();
                    RefreshSuppressedMessagesCheckBox();
                }
            }
            catch (Exception exc)
            {
                Utility.ProcessInternalError(exc);
            }
        }

        /// <summary>
        /// Ctrl+A selects every base file, which the MultiExtended selection mode allows.
        /// SuppressKeyPress keeps the keystroke from reaching the list box's own key handling.
        /// </summary>
        private void listBoxProjects_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.A)
            {
                SelectAllProjectItems();
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Scanning here rather than in the constructor means the progress dialog opens with this
        /// form already on screen as its owner.
        /// </summary>
        private void MessageBaseDialog_Shown(object sender, EventArgs e)
        {
            try
            {
                using (new WaitCursor())
                {
                    RefreshProjectsList();
                }
            }
            catch (Exception exc)
            {
                Utility.ProcessInternalError(exc);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The Close button is both CancelButton and DialogResult.Cancel, so Esc closes the dialog
        /// and FormClosed still refreshes the error list.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MessageBaseDialog));
            this.label1 = new Label();
            this.groupBox1 = new GroupBox();
            this.buttonRemove = new Button();
            this.listBoxProjects = new ListBox();
            this.checkBoxToggle = new CheckBox();
            this.buttonAdd = new Button();
            this.buttonClose = new Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();

            this.label1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.label1.Location = new Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(536, 107);
            this.label1.TabIndex = 0;
            this.label1.Text = resources.GetString("label1.Text");

            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.buttonRemove);
            this.groupBox1.Controls.Add(this.listBoxProjects);
            this.groupBox1.Location = new Point(15, 166);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(533, 271);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Suppression Message Base Files";

            this.buttonRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonRemove.Location = new Point(350, 224);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new Size(177, 41);
            this.buttonRemove.TabIndex = 2;
            this.buttonRemove.Text = "Delete Selected Files";
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += this.buttonRemove_Click;

            this.listBoxProjects.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listBoxProjects.FormattingEnabled = true;
            this.listBoxProjects.HorizontalScrollbar = true;
            this.listBoxProjects.Location = new Point(6, 20);
            this.listBoxProjects.Name = "listBoxProjects";
            this.listBoxProjects.SelectionMode = SelectionMode.MultiExtended;
            this.listBoxProjects.Size = new Size(521, 199);
            this.listBoxProjects.TabIndex = 1;
            this.listBoxProjects.KeyDown += this.listBoxProjects_KeyDown;

            this.checkBoxToggle.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.checkBoxToggle.Location = new Point(15, 452);
            this.checkBoxToggle.Name = "checkBoxToggle";
            this.checkBoxToggle.Size = new Size(356, 41);
            this.checkBoxToggle.TabIndex = 3;
            this.checkBoxToggle.Text = "Display {0} Suppressed Messages in EVBENOR-Studio Output Window";
            this.checkBoxToggle.TextAlign = ContentAlignment.MiddleCenter;
            this.checkBoxToggle.UseVisualStyleBackColor = true;

            this.buttonAdd.Location = new Point(15, 119);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new Size(177, 41);
            this.buttonAdd.TabIndex = 1;
            this.buttonAdd.Text = "Suppress Current Messages";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += this.buttonAdd_Click;

            this.buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonClose.DialogResult = DialogResult.Cancel;
            this.buttonClose.Location = new Point(456, 457);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new Size(92, 29);
            this.buttonClose.TabIndex = 4;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += this.buttonClose_Click;

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new Size(560, 498);
            this.Controls.Add(this.checkBoxToggle);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label1);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(578, 542);
            this.Name = "MessageBaseDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Analyzer Message Suppression";
            this.Shown += this.MessageBaseDialog_Shown;
            this.FormClosed += this.MessageBaseDialog_FormClosed;
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
