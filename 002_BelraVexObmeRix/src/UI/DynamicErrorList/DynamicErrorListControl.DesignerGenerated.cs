/*
 * Creates and lays out the error list control's child widgets and wires each of them to a handler
 * in the other half of this partial class. The widgets are a context menu over the grid, a main
 * toolbar with severity, analyzer-group, search, filter and navigation items, a quick-filter
 * toolbar, and the data grid. Layout of the control and its strips is suspended while items are
 * added and resumed at the end, so each strip is measured once. Dispose releases the component
 * container and the plog controller that the error-list setup creates.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using DevAge.ComponentModel;

using BelraVex.ObmeRix.Plog;

namespace BelraVex.ObmeRix.UI.DynamicErrorList
{
    public partial class DynamicErrorListControl : UserControl
    {

        /// <summary>
        /// Managed members are released only when disposing is true. The container owns the context
        /// menu and the tooltip, and the plog controller may still be null if construction stopped
        /// before the error list was set up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                if (_plogController != null)
                    _plogController.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid is added before the two toolbars. WinForms docks the last-added control first,
        /// so the toolbars claim the top edge and the Fill-docked grid takes the remaining area.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DynamicErrorListControl));

            this.EVBENORContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.markSelectedErrorsAsFalseAlarmsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeFalseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
            this.addSelectedMessagesToSuppressionBaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeFromRetiredMessagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.AddToUndetectMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hideAllMessagesFromToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addTODOItemToTaskListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem_Columns = new System.Windows.Forms.ToolStripMenuItem();
            this.iDToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.projectsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.navigateToIDToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.EVBENORToolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStrip_Errors = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.toolstrip_L1Warnings = new System.Windows.Forms.ToolStripButton();
            this.toolstrip_L2Warnings = new System.Windows.Forms.ToolStripButton();
            this.toolstrip_L3Warnings = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripButton_Gen = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_OP = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_64 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_CS = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabelFalseAlarms = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator_FalseAlarms = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton_Find = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_Filters = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton_PrevMsg = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton_NextMsg = new System.Windows.Forms.ToolStripButton();
            this.TrialClickCounter = new System.Windows.Forms.ToolStripLabel();
            this.currentLogToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.currentLogLabel = new System.Windows.Forms.ToolStripLabel();
            this.FiltersToolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripButton_ClearFilters = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.QF_Projects = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.QF_Files = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.QF_Messages = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.QF_Codes = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.EVBENORErrorList = new EVBENORDataGrid();
            this.EVBENORContextMenuStrip.SuspendLayout();
            this.EVBENORToolStrip.SuspendLayout();
            this.FiltersToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // EVBENORContextMenuStrip
            // 
            this.EVBENORContextMenuStrip.ImageScalingSize = new System.Drawing.Size(18, 18);
            this.EVBENORContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.markSelectedErrorsAsFalseAlarmsToolStripMenuItem,
            this.removeFalseToolStripMenuItem,
            this.toolStripSeparator16,
            this.addSelectedMessagesToSuppressionBaseToolStripMenuItem,
            this.removeFromRetiredMessagesToolStripMenuItem,
            this.toolStripSeparator8,
            this.AddToUndetectMenuItem,
            this.hideAllMessagesFromToolStripMenuItem,
            this.addTODOItemToTaskListToolStripMenuItem,
            this.sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem,
            this.toolStripSeparator7,
            this.toolStripMenuItem_Columns,
            this.toolStripSeparator5,
            this.copyToolStripMenuItem,
            this.navigateToIDToolStripMenuItem});
            this.EVBENORContextMenuStrip.Name = "EVBENORContextMenuStrip";
            this.EVBENORContextMenuStrip.Size = new System.Drawing.Size(476, 292);
            this.EVBENORContextMenuStrip.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.EVBENORContextMenuStrip_Closed);
            this.EVBENORContextMenuStrip.Opened += new System.EventHandler(this.EVBENORContextMenuStrip_Opened);
            // 
            // markSelectedErrorsAsFalseAlarmsToolStripMenuItem
            // 
            this.markSelectedErrorsAsFalseAlarmsToolStripMenuItem.Image = Resources.Icon_FAlarm_add;
            this.markSelectedErrorsAsFalseAlarmsToolStripMenuItem.Name = "markSelectedErrorsAsFalseAlarmsToolStripMenuItem";
            this.markSelectedErrorsAsFalseAlarmsToolStripMenuItem.Size = new System.Drawing.Size(475, 24);
            this.markSelectedErrorsAsFalseAlarmsToolStripMenuItem.Text = "Mark selected messages as False Alarms";
            this.markSelectedErrorsAsFalseAlarmsToolStripMenuItem.Click += new System.EventHandler(this.markSelectedErrorsAsFalseAlarmsToolStripMenuItem_Click);
            // 
            // removeFalseToolStripMenuItem
            // 
            this.removeFalseToolStripMenuItem.Image = Resources.Icon_FAlarm;
            this.removeFalseToolStripMenuItem.Name = "removeFalseToolStripMenuItem";
            this.removeFalseToolStripMenuItem.Size = new System.Drawing.Size(475, 24);
            this.removeFalseToolStripMenuItem.Text = "Remove False Alarm marks from selected messages";
            this.removeFalseToolStripMenuItem.Click += new System.EventHandler(this.removeFalseToolStripMenuItem_Click);
            // 
            // toolStripSeparator16
            // 
            this.toolStripSeparator16.Name = "toolStripSeparator16";
            this.toolStripSeparator16.Size = new System.Drawing.Size(472, 6);
            // 
            // addSelectedMessagesToSuppressionBaseToolStripMenuItem
            // 
            this.addSelectedMessagesToSuppressionBaseToolStripMenuItem.Name = "addSelectedMessagesToSuppressionBaseToolStripMenuItem";
            this.addSelectedMessagesToSuppressionBaseToolStripMenuItem.Size = new System.Drawing.Size(475, 24);
            this.addSelectedMessagesToSuppressionBaseToolStripMenuItem.Text = "Add selected messages to suppression base";
            this.addSelectedMessagesToSuppressionBaseToolStripMenuItem.Click += new System.EventHandler(this.addSelectedMessagesToSuppressionBaseToolStripMenuItem_Click);
            // 
            // removeFromRetiredMessagesToolStripMenuItem
            // 
            this.removeFromRetiredMessagesToolStripMenuItem.Name = "removeFromRetiredMessagesToolStripMenuItem";
            this.removeFromRetiredMessagesToolStripMenuItem.Size = new System.Drawing.Size(475, 24);
            this.removeFromRetiredMessagesToolStripMenuItem.Text = "Un-suppress selected messages";
            this.removeFromRetiredMessagesToolStripMenuItem.Click += new System.EventHandler(this.removeFromRetiredMessagesToolStripMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(472, 6);
            this.toolStripSeparator8.Visible = false;
            // 
            // AddToUndetectMenuItem
            // 
            this.AddToUndetectMenuItem.Name = "AddToUndetectMenuItem";
            this.AddToUndetectMenuItem.Size = new System.Drawing.Size(475, 24);
            this.AddToUndetectMenuItem.Text = "Hide all {0} errors";
            this.AddToUndetectMenuItem.Visible = false;
            this.AddToUndetectMenuItem.Click += new System.EventHandler(this.AddToUndetectMenuItem_Click);
            // 
            // hideAllMessagesFromToolStripMenuItem
            // 
            this.hideAllMessagesFromToolStripMenuItem.Name = "hideAllMessagesFromToolStripMenuItem";
            this.hideAllMessagesFromToolStripMenuItem.Size = new System.Drawing.Size(475, 24);
            this.hideAllMessagesFromToolStripMenuItem.Text = "Don\'t check files and hide all messages from...";
            this.hideAllMessagesFromToolStripMenuItem.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.hideAllMessagesFromToolStripMenuItem_DropDownItemClicked);
            // 
            // addTODOItemToTaskListToolStripMenuItem
            // 
            this.addTODOItemToTaskListToolStripMenuItem.Name = "addTODOItemToTaskListToolStripMenuItem";
            this.addTODOItemToTaskListToolStripMenuItem.Size = new System.Drawing.Size(475, 24);
            this.addTODOItemToTaskListToolStripMenuItem.Text = "Add TODO comment for Task List";
            this.addTODOItemToTaskListToolStripMenuItem.Visible = false;
            this.addTODOItemToTaskListToolStripMenuItem.Click += new System.EventHandler(this.addTODOItemToTaskListToolStripMenuItem_Click);
            // 
            // sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem
            // 
            this.sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem.Name = "sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem";
            this.sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem.Size = new System.Drawing.Size(475, 24);
            this.sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem.Text = "Send this message to external tool (bugtracker client, editor, etc.)";
            this.sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem.Visible = false;
            this.sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem.Click += new System.EventHandler(this.sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(472, 6);
            // 
            // toolStripMenuItem_Columns
            // 
            this.toolStripMenuItem_Columns.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.iDToolStripMenuItem,
            this.projectsToolStripMenuItem});
            this.toolStripMenuItem_Columns.Name = "toolStripMenuItem_Columns";
            this.toolStripMenuItem_Columns.Size = new System.Drawing.Size(475, 24);
            this.toolStripMenuItem_Columns.Text = "Show Columns";
            // 
            // iDToolStripMenuItem
            // 
            this.iDToolStripMenuItem.Name = "iDToolStripMenuItem";
            this.iDToolStripMenuItem.Size = new System.Drawing.Size(120, 24);
            this.iDToolStripMenuItem.Text = "ID";
            this.iDToolStripMenuItem.Click += new System.EventHandler(this.SetColumnVisibilityHandler);
            // 
            // projectsToolStripMenuItem
            // 
            this.projectsToolStripMenuItem.Name = "projectsToolStripMenuItem";
            this.projectsToolStripMenuItem.Size = new System.Drawing.Size(120, 24);
            this.projectsToolStripMenuItem.Text = "Project";
            this.projectsToolStripMenuItem.Click += new System.EventHandler(this.SetColumnVisibilityHandler);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(472, 6);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Image = Resources.Icon_Copy;
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl + C";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(475, 24);
            this.copyToolStripMenuItem.Text = "Copy selected messages to clipboard";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // navigateToIDToolStripMenuItem
            // 
            this.navigateToIDToolStripMenuItem.Name = "navigateToIDToolStripMenuItem";
            this.navigateToIDToolStripMenuItem.Size = new System.Drawing.Size(475, 24);
            this.navigateToIDToolStripMenuItem.Text = "Navigate to ID...";
            this.navigateToIDToolStripMenuItem.Click += new System.EventHandler(this.navigateToIDToolStripMenuItem_Click);
            // 
            // EVBENORToolStrip
            // 
            this.EVBENORToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.EVBENORToolStrip.ImageScalingSize = new System.Drawing.Size(22, 22);
            this.EVBENORToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator3,
            this.ToolStrip_Errors,
            this.toolStripSeparator1,
            this.toolStripLabel2,
            this.toolstrip_L1Warnings,
            this.toolstrip_L2Warnings,
            this.toolstrip_L3Warnings,
            this.toolStripSeparator2,
            this.toolStripLabel1,
            this.toolStripButton_Gen,
            this.toolStripButton_OP,
            this.toolStripButton_64,
            this.toolStripButton_CS,
            this.toolStripSeparator6,
            this.toolStripLabelFalseAlarms,
            this.toolStripSeparator_FalseAlarms,
            this.toolStripButton_Find,
            this.toolStripButton_Filters,
            this.toolStripSeparator10,
            this.toolStripButton_PrevMsg,
            this.toolStripButton_NextMsg,
            this.TrialClickCounter,
            this.currentLogToolStripSeparator,
            this.currentLogLabel});
            this.EVBENORToolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.EVBENORToolStrip.Location = new System.Drawing.Point(0, 0);
            this.EVBENORToolStrip.Name = "EVBENORToolStrip";
            this.EVBENORToolStrip.Size = new System.Drawing.Size(1107, 32);
            this.EVBENORToolStrip.TabIndex = 1;
            this.EVBENORToolStrip.Text = "EVBENOR-Studio";
            this.EVBENORToolStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.EVBENORToolStrip_ItemClicked);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 32);
            // 
            // ToolStrip_Errors
            // 
            this.ToolStrip_Errors.AutoToolTip = false;
            this.ToolStrip_Errors.Checked = true;
            this.ToolStrip_Errors.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ToolStrip_Errors.Image = Resources.Icon_Error;
            this.ToolStrip_Errors.Name = "ToolStrip_Errors";
            this.ToolStrip_Errors.Size = new System.Drawing.Size(76, 29);
            this.ToolStrip_Errors.Text = "Fails: 0";
            this.ToolStrip_Errors.ToolTipText = "Failures during analysis";
            this.ToolStrip_Errors.Click += new System.EventHandler(this.ToolStrip_Errors_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 32);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(60, 29);
            this.toolStripLabel2.Text = "Severity:";
            this.toolStripLabel2.ToolTipText = "Severity levels of analyzer warnings. Start from \'High\' level warnings.";
            // 
            // toolstrip_L1Warnings
            // 
            this.toolstrip_L1Warnings.Checked = true;
            this.toolstrip_L1Warnings.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolstrip_L1Warnings.Image = ((System.Drawing.Image)(resources.GetObject("toolstrip_L1Warnings.Image")));
            this.toolstrip_L1Warnings.Name = "toolstrip_L1Warnings";
            this.toolstrip_L1Warnings.Size = new System.Drawing.Size(79, 29);
            this.toolstrip_L1Warnings.Text = "High: 0";
            this.toolstrip_L1Warnings.ToolTipText = "Level 1 Warnings (High Severity)";
            this.toolstrip_L1Warnings.Click += new System.EventHandler(this.toolstrip_Warnings_Click);
            // 
            // toolstrip_L2Warnings
            // 
            this.toolstrip_L2Warnings.Checked = true;
            this.toolstrip_L2Warnings.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolstrip_L2Warnings.Image = ((System.Drawing.Image)(resources.GetObject("toolstrip_L2Warnings.Image")));
            this.toolstrip_L2Warnings.Margin = new System.Windows.Forms.Padding(1, 1, 1, 2);
            this.toolstrip_L2Warnings.Name = "toolstrip_L2Warnings";
            this.toolstrip_L2Warnings.Size = new System.Drawing.Size(101, 29);
            this.toolstrip_L2Warnings.Text = "Medium: 0";
            this.toolstrip_L2Warnings.ToolTipText = "Level 2 Warnings (Medium Severity)";
            this.toolstrip_L2Warnings.Click += new System.EventHandler(this.toolStrip_L2Warnings_Click);
            // 
            // toolstrip_L3Warnings
            // 
            this.toolstrip_L3Warnings.Checked = true;
            this.toolstrip_L3Warnings.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolstrip_L3Warnings.Image = ((System.Drawing.Image)(resources.GetObject("toolstrip_L3Warnings.Image")));
            this.toolstrip_L3Warnings.Name = "toolstrip_L3Warnings";
            this.toolstrip_L3Warnings.Size = new System.Drawing.Size(75, 29);
            this.toolstrip_L3Warnings.Text = "Low: 0";
            this.toolstrip_L3Warnings.ToolTipText = "Level 3 Warnings (Low Severity)";
            this.toolstrip_L3Warnings.Click += new System.EventHandler(this.toolStrip_L3Warnings_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 32);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(70, 29);
            this.toolStripLabel1.Text = "Analyzers:";
            this.toolStripLabel1.ToolTipText = "You can show or hide specific analyzer rule sets using these buttons.";
            // 
            // toolStripButton_Gen
            // 
            this.toolStripButton_Gen.Checked = true;
            this.toolStripButton_Gen.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripButton_Gen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton_Gen.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.toolStripButton_Gen.ForeColor = System.Drawing.Color.SteelBlue;
            this.toolStripButton_Gen.Image = Resources.Icon_GA;
            this.toolStripButton_Gen.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton_Gen.ImageTransparentColor = System.Drawing.Color.White;
            this.toolStripButton_Gen.Name = "toolStripButton_Gen";
            this.toolStripButton_Gen.Size = new System.Drawing.Size(33, 29);
            this.toolStripButton_Gen.Text = "GA";
            this.toolStripButton_Gen.ToolTipText = "Show General Analysis results";
            this.toolStripButton_Gen.CheckedChanged += new System.EventHandler(this.toolStripGroupButtonCheckedChanged);
            this.toolStripButton_Gen.Click += new System.EventHandler(this.toolStripButton_Gen_Click);
            this.toolStripButton_Gen.EnabledChanged += new System.EventHandler(this.toolStripButtonGroupEnabledChanged);
            // 
            // toolStripButton_OP
            // 
            this.toolStripButton_OP.Checked = true;
            this.toolStripButton_OP.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripButton_OP.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton_OP.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.toolStripButton_OP.ForeColor = System.Drawing.Color.SteelBlue;
            this.toolStripButton_OP.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_OP.Image")));
            this.toolStripButton_OP.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton_OP.ImageTransparentColor = System.Drawing.Color.White;
            this.toolStripButton_OP.Name = "toolStripButton_OP";
            this.toolStripButton_OP.Size = new System.Drawing.Size(33, 29);
            this.toolStripButton_OP.Text = "OP";
            this.toolStripButton_OP.ToolTipText = "Show Optimization analysis results";
            this.toolStripButton_OP.CheckedChanged += new System.EventHandler(this.toolStripGroupButtonCheckedChanged);
            this.toolStripButton_OP.Click += new System.EventHandler(this.toolStripButton_OP_Click);
            this.toolStripButton_OP.EnabledChanged += new System.EventHandler(this.toolStripButtonGroupEnabledChanged);
            // 
            // toolStripButton_64
            // 
            this.toolStripButton_64.Checked = true;
            this.toolStripButton_64.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripButton_64.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton_64.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.toolStripButton_64.ForeColor = System.Drawing.Color.SteelBlue;
            this.toolStripButton_64.Image = Resources.Icon_64;
            this.toolStripButton_64.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton_64.ImageTransparentColor = System.Drawing.Color.White;
            this.toolStripButton_64.Name = "toolStripButton_64";
            this.toolStripButton_64.Size = new System.Drawing.Size(29, 29);
            this.toolStripButton_64.Text = "64";
            this.toolStripButton_64.ToolTipText = "Show 64-bit analysis results (Viva64)";
            this.toolStripButton_64.CheckedChanged += new System.EventHandler(this.toolStripGroupButtonCheckedChanged);
            this.toolStripButton_64.Click += new System.EventHandler(this.toolStripButton_64_Click);
            this.toolStripButton_64.EnabledChanged += new System.EventHandler(this.toolStripButtonGroupEnabledChanged);
            // 
            // toolStripButton_CS
            // 
            this.toolStripButton_CS.Checked = true;
            this.toolStripButton_CS.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripButton_CS.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton_CS.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.toolStripButton_CS.ForeColor = System.Drawing.Color.SteelBlue;
            this.toolStripButton_CS.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_CS.Image")));
            this.toolStripButton_CS.ImageTransparentColor = System.Drawing.Color.White;
            this.toolStripButton_CS.Name = "toolStripButton_CS";
            this.toolStripButton_CS.Size = new System.Drawing.Size(30, 29);
            this.toolStripButton_CS.Text = "CS";
            this.toolStripButton_CS.ToolTipText = "Show Customer Specific analysis results";
            this.toolStripButton_CS.Visible = false;
            this.toolStripButton_CS.CheckedChanged += new System.EventHandler(this.toolStripGroupButtonCheckedChanged);
            this.toolStripButton_CS.Click += new System.EventHandler(this.toolStripButton_CS_Click);
            this.toolStripButton_CS.EnabledChanged += new System.EventHandler(this.toolStripButtonGroupEnabledChanged);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 32);
            // 
            // toolStripLabelFalseAlarms
            // 
            this.toolStripLabelFalseAlarms.Name = "toolStripLabelFalseAlarms";
            this.toolStripLabelFalseAlarms.Size = new System.Drawing.Size(36, 29);
            this.toolStripLabelFalseAlarms.Text = "FA:0";
            this.toolStripLabelFalseAlarms.ToolTipText = "Number of messages marked as \'False Alarms\'";
            this.toolStripLabelFalseAlarms.Visible = false;
            // 
            // toolStripSeparator_FalseAlarms
            // 
            this.toolStripSeparator_FalseAlarms.Name = "toolStripSeparator_FalseAlarms";
            this.toolStripSeparator_FalseAlarms.Size = new System.Drawing.Size(6, 32);
            this.toolStripSeparator_FalseAlarms.Visible = false;
            // 
            // toolStripButton_Find
            // 
            this.toolStripButton_Find.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton_Find.Image = Resources.SearchIcon;
            this.toolStripButton_Find.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton_Find.Name = "toolStripButton_Find";
            this.toolStripButton_Find.Size = new System.Drawing.Size(26, 29);
            this.toolStripButton_Find.Text = "Find";
            this.toolStripButton_Find.ToolTipText = "Find in EVBENOR-Studio Output...";
            this.toolStripButton_Find.Click += new System.EventHandler(this.toolStripButton_Find_Click);
            // 
            // toolStripButton_Filters
            // 
            this.toolStripButton_Filters.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton_Filters.Image = Resources.FunnelB;
            this.toolStripButton_Filters.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton_Filters.Name = "toolStripButton_Filters";
            this.toolStripButton_Filters.Size = new System.Drawing.Size(26, 29);
            this.toolStripButton_Filters.Text = "Quick Filters";
            this.toolStripButton_Filters.Click += new System.EventHandler(this.toolStripButton_Filters_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(6, 32);
            // 
            // toolStripButton_PrevMsg
            // 
            this.toolStripButton_PrevMsg.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton_PrevMsg.Image = Resources.Icon_PrevMsg;
            this.toolStripButton_PrevMsg.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton_PrevMsg.Name = "toolStripButton_PrevMsg";
            this.toolStripButton_PrevMsg.Size = new System.Drawing.Size(33, 29);
            this.toolStripButton_PrevMsg.Text = "PreviousMessage";
            this.toolStripButton_PrevMsg.ToolTipText = "Go to Previous Message";
            this.toolStripButton_PrevMsg.Click += new System.EventHandler(this.toolStripButton_PrevMsg_Click);
            // 
            // toolStripButton_NextMsg
            // 
            this.toolStripButton_NextMsg.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton_NextMsg.Image = Resources.Icon_NextMsg;
            this.toolStripButton_NextMsg.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButton_NextMsg.Name = "toolStripButton_NextMsg";
            this.toolStripButton_NextMsg.Size = new System.Drawing.Size(33, 29);
            this.toolStripButton_NextMsg.Text = "NextMessage";
            this.toolStripButton_NextMsg.ToolTipText = "Go to Next Message";
            this.toolStripButton_NextMsg.Click += new System.EventHandler(this.toolStripButton_NextMsg_Click);
            // 
            // TrialClickCounter
            // 
            this.TrialClickCounter.ActiveLinkColor = System.Drawing.Color.Red;
            this.TrialClickCounter.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.TrialClickCounter.BackColor = System.Drawing.Color.White;
            this.TrialClickCounter.Font = new System.Drawing.Font("Segoe UI", 9.163636F, System.Drawing.FontStyle.Bold);
            this.TrialClickCounter.ForeColor = System.Drawing.Color.Red;
            this.TrialClickCounter.Name = "TrialClickCounter";
            this.TrialClickCounter.Size = new System.Drawing.Size(135, 29);
            this.TrialClickCounter.Text = "Clicks remaining: 0";
            this.TrialClickCounter.ToolTipText = "Clicks count remaining in trial mode";
            this.TrialClickCounter.Visible = false;
            this.TrialClickCounter.Click += new System.EventHandler(this.TrialClickCounter_Click);
            // 
            // currentLogToolStripSeparator
            // 
            this.currentLogToolStripSeparator.Name = "currentLogToolStripSeparator";
            this.currentLogToolStripSeparator.Size = new System.Drawing.Size(6, 32);
            this.currentLogToolStripSeparator.Visible = false;
            // 
            // currentLogLabel
            // 
            this.currentLogLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.currentLogLabel.Name = "currentLogLabel";
            this.currentLogLabel.Size = new System.Drawing.Size(118, 29);
            this.currentLogLabel.Text = "currentLogLabel";
            this.currentLogLabel.Visible = false;
            // 
            // FiltersToolStrip
            // 
            this.FiltersToolStrip.BackColor = System.Drawing.SystemColors.ControlLight;
            this.FiltersToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.FiltersToolStrip.ImageScalingSize = new System.Drawing.Size(18, 18);
            this.FiltersToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton_ClearFilters,
            this.toolStripSeparator11,
            this.QF_Projects,
            this.toolStripSeparator15,
            this.QF_Files,
            this.toolStripSeparator13,
            this.QF_Messages,
            this.toolStripSeparator12,
            this.QF_Codes,
            this.toolStripSeparator14});
            this.FiltersToolStrip.Location = new System.Drawing.Point(0, 32);
            this.FiltersToolStrip.Name = "FiltersToolStrip";
            this.FiltersToolStrip.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.FiltersToolStrip.Size = new System.Drawing.Size(1107, 26);
            this.FiltersToolStrip.TabIndex = 2;
            this.FiltersToolStrip.Text = "Quick Filters";
            // 
            // toolStripButton_ClearFilters
            // 
            this.toolStripButton_ClearFilters.Image = Resources.Ok_icon;
            this.toolStripButton_ClearFilters.ImageTransparentColor = System.Drawing.Color.White;
            this.toolStripButton_ClearFilters.Name = "toolStripButton_ClearFilters";
            this.toolStripButton_ClearFilters.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.toolStripButton_ClearFilters.Size = new System.Drawing.Size(101, 23);
            this.toolStripButton_ClearFilters.Text = "Reset filters";
            this.toolStripButton_ClearFilters.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.toolStripButton_ClearFilters.ToolTipText = "Reset All Filters";
            this.toolStripButton_ClearFilters.Click += new System.EventHandler(this.toolStripButton_FiltersApply_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(6, 26);
            // 
            // QF_Projects
            // 
            this.QF_Projects.ForeColor = System.Drawing.SystemColors.GrayText;
            this.QF_Projects.Name = "QF_Projects";
            this.QF_Projects.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.QF_Projects.Size = new System.Drawing.Size(100, 26);
            this.QF_Projects.Text = "Filter Projects";
            this.QF_Projects.Enter += new System.EventHandler(this.QF_Projects_Enter);
            this.QF_Projects.Leave += new System.EventHandler(this.QF_Projects_Leave);
            this.QF_Projects.KeyDown += new System.Windows.Forms.KeyEventHandler(this.QF_Projects_KeyDown);
            this.QF_Projects.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.QF_Projects_KeyPress);
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            this.toolStripSeparator15.Size = new System.Drawing.Size(6, 26);
            // 
            // QF_Files
            // 
            this.QF_Files.ForeColor = System.Drawing.SystemColors.GrayText;
            this.QF_Files.Name = "QF_Files";
            this.QF_Files.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.QF_Files.Size = new System.Drawing.Size(100, 26);
            this.QF_Files.Text = "Filter Files";
            this.QF_Files.Enter += new System.EventHandler(this.QF_Files_Enter);
            this.QF_Files.Leave += new System.EventHandler(this.QF_Files_Leave);
            this.QF_Files.KeyDown += new System.Windows.Forms.KeyEventHandler(this.QF_Files_KeyDown);
            this.QF_Files.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.QF_Files_KeyPress);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            this.toolStripSeparator13.Size = new System.Drawing.Size(6, 26);
            // 
            // QF_Messages
            // 
            this.QF_Messages.ForeColor = System.Drawing.SystemColors.GrayText;
            this.QF_Messages.Name = "QF_Messages";
            this.QF_Messages.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.QF_Messages.Size = new System.Drawing.Size(100, 26);
            this.QF_Messages.Text = "Filter Messages";
            this.QF_Messages.Enter += new System.EventHandler(this.QF_Messages_Enter);
            this.QF_Messages.Leave += new System.EventHandler(this.QF_Messages_Leave);
            this.QF_Messages.KeyDown += new System.Windows.Forms.KeyEventHandler(this.QF_Messages_KeyDown);
            this.QF_Messages.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.QF_Messages_KeyPress);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Size = new System.Drawing.Size(6, 26);
            // 
            // QF_Codes
            // 
            this.QF_Codes.ForeColor = System.Drawing.SystemColors.GrayText;
            this.QF_Codes.Name = "QF_Codes";
            this.QF_Codes.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.QF_Codes.Size = new System.Drawing.Size(100, 26);
            this.QF_Codes.Text = "Filter Codes";
            this.QF_Codes.Enter += new System.EventHandler(this.QF_Codes_Enter);
            this.QF_Codes.Leave += new System.EventHandler(this.QF_Codes_Leave);
            this.QF_Codes.KeyDown += new System.Windows.Forms.KeyEventHandler(this.QF_Codes_KeyDown);
            this.QF_Codes.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.QF_Codes_KeyPress);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            this.toolStripSeparator14.Size = new System.Drawing.Size(6, 26);
            // 
            // EVBENORErrorList
            // 
            this.EVBENORErrorList.AutoSize = true;
            this.EVBENORErrorList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.EVBENORErrorList.ClipboardMode = SourceGrid.ClipboardMode.Copy;
            this.EVBENORErrorList.DeleteQuestionMessage = "Are you sure to delete all the selected rows?";
            this.EVBENORErrorList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EVBENORErrorList.EnableSort = false;
            this.EVBENORErrorList.FixedRows = 1;
            this.EVBENORErrorList.Location = new System.Drawing.Point(0, 58);
            this.EVBENORErrorList.Name = "EVBENORErrorList";
            this.EVBENORErrorList.SelectionMode = SourceGrid.GridSelectionMode.Row;
            this.EVBENORErrorList.Size = new System.Drawing.Size(1107, 242);
            this.EVBENORErrorList.TabIndex = 0;
            this.EVBENORErrorList.TabStop = true;
            this.EVBENORErrorList.ToolTipText = " ";
            this.EVBENORErrorList.Paint += new System.Windows.Forms.PaintEventHandler(this.DynamicErrorList_Paint);
            this.EVBENORErrorList.MouseClick += new System.Windows.Forms.MouseEventHandler(this.EVBENORErrorList_MouseClick);
            this.EVBENORErrorList.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnRowChangedByMouseClick);
            this.EVBENORErrorList.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.OnRowChangedByKeyDown);
            this.EVBENORErrorList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.EVBENORErrorList_MouseDoubleClick);
            // 
            // DynamicErrorListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(110F, 110F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.ContextMenuStrip = this.EVBENORContextMenuStrip;
            this.Controls.Add(this.EVBENORErrorList);
            this.Controls.Add(this.FiltersToolStrip);
            this.Controls.Add(this.EVBENORToolStrip);
            this.Name = "DynamicErrorList";
            this.Size = new System.Drawing.Size(1107, 300);
            this.EVBENORContextMenuStrip.ResumeLayout(false);
            this.EVBENORToolStrip.ResumeLayout(false);
            this.EVBENORToolStrip.PerformLayout();
            this.FiltersToolStrip.ResumeLayout(false);
            this.FiltersToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary>
        /// Created first in InitializeComponent so the context menu and the tooltip can register
        /// with it and be disposed together in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Context Menu Strip

        private ContextMenuStrip EVBENORContextMenuStrip;
        private ToolStripMenuItem markSelectedErrorsAsFalseAlarmsToolStripMenuItem;
        private ToolStripMenuItem removeFalseToolStripMenuItem;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem toolStripMenuItem_Columns;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripMenuItem projectsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripMenuItem AddToUndetectMenuItem;
        private ToolStripMenuItem navigateToIDToolStripMenuItem;
        private ToolStripMenuItem hideAllMessagesFromToolStripMenuItem;
        private System.Windows.Forms.ToolTip toolTip1;
        #endregion

        #region Main ToolStrip

        private ToolStripMenuItem addTODOItemToTaskListToolStripMenuItem;
        private ToolStripMenuItem sendThisMessageToExternalToolbugtrackerClientEditorEtcToolStripMenuItem;
        private ToolStripMenuItem iDToolStripMenuItem;
        private ToolStripMenuItem removeFromRetiredMessagesToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator16;
        private ToolStripMenuItem addSelectedMessagesToSuppressionBaseToolStripMenuItem;
        private ToolStrip EVBENORToolStrip;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton ToolStrip_Errors;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripLabel toolStripLabel2;
        private ToolStripButton toolstrip_L1Warnings;
        private ToolStripButton toolstrip_L2Warnings;
        private ToolStripButton toolstrip_L3Warnings;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripLabel toolStripLabel1;
        /// <summary>
        /// The four analyzer-group buttons and TrialClickCounter are public, unlike the other
        /// items, so code outside this control can read or change their state.
        /// </summary>
        public ToolStripButton toolStripButton_Gen;
        public ToolStripButton toolStripButton_OP;
        public ToolStripButton toolStripButton_64;
        public ToolStripButton toolStripButton_CS;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripSeparator toolStripSeparator_FalseAlarms;
        private ToolStripButton toolStripButton_Find;
        private ToolStripButton toolStripButton_Filters;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripButton toolStripButton_PrevMsg;
        private ToolStripButton toolStripButton_NextMsg;
        public ToolStripLabel TrialClickCounter;

        #endregion
        
        private ToolStripSeparator currentLogToolStripSeparator;
        private ToolStripLabel currentLogLabel;                

        #region Quick Filters

        private ToolStrip FiltersToolStrip;
        private ToolStripButton toolStripButton_ClearFilters;
        private ToolStripSeparator toolStripSeparator11;
        private ToolStripTextBox QF_Projects;
        private ToolStripSeparator toolStripSeparator15;
        private ToolStripTextBox QF_Files;
        private ToolStripSeparator toolStripSeparator13;
        private ToolStripTextBox QF_Messages;
        private ToolStripSeparator toolStripSeparator12;
        private ToolStripTextBox QF_Codes;
        private ToolStripSeparator toolStripSeparator14;

        #endregion

        private EVBENORDataGrid EVBENORErrorList;
        private ToolStripLabel toolStripLabelFalseAlarms;
    }
}
