// Stands in for Visual Studio: its main window, with the package's menu, the document tabs, the tool windows and
// the status bar.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;

namespace DevEnv
{
    /// <summary>
    /// The main window: the menus of the command table (each item executed through the package's command target,
    /// as Visual Studio does), documents in tabs above, tool windows in tabs below or in windows of their own.
    /// </summary>
    public class MainForm : Form
    {
        private readonly MenuStrip menu = new MenuStrip();
        private readonly TabControl documentTabs = new TabControl { Dock = DockStyle.Fill };
        private readonly TabControl toolTabs = new TabControl { Dock = DockStyle.Fill };
        public readonly ToolStripStatusLabel StatusText = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft };
        public readonly ToolStripProgressBar StatusProgress = new ToolStripProgressBar { Visible = false };
        public readonly ToolStripStatusLabel CaretPosition = new ToolStripStatusLabel();
        public readonly List<ToolWindowFrame> Frames = new List<ToolWindowFrame>();

        public MainForm()
        {
            Text = "Microsoft Visual Studio (stand-in)";
            Size = new Size(1200, 800);
            var split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, SplitterDistance = 380 };
            split.Panel1.Controls.Add(documentTabs);
            split.Panel2.Controls.Add(toolTabs);
            var status = new StatusStrip();
            status.Items.Add(StatusText);
            status.Items.Add(StatusProgress);
            status.Items.Add(CaretPosition);
            Controls.Add(split);
            Program.Explorer = new SolutionExplorer();
            Controls.Add(Program.Explorer);
            Controls.Add(status);
            Controls.Add(menu);
            MainMenuStrip = menu;

            ToolStripMenuItem file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add("&Open Solution...", null, (s, e) => OpenSolution());
            file.DropDownItems.Add("E&xit", null, (s, e) => Close());
            menu.Items.Add(file);
            foreach (var table in Program.Table.Menus())
                menu.Items.Add(PackageMenu(table.Item1, table.Item2));
            ToolStripMenuItem build = new ToolStripMenuItem("&Build");
            build.DropDownItems.Add("&Build Solution", null, (s, e) => ExecuteCommand("Build.BuildSolution", string.Empty));
            menu.Items.Add(build);
            ToolStripMenuItem tools = new ToolStripMenuItem("&Tools");
            tools.DropDownItems.Add("&Options...", null, (s, e) => ExecuteCommand("Tools.Options", string.Empty));
            menu.Items.Add(tools);
        }

        /// <summary>DTE.MainWindow's window handle.</summary>
        public IntPtr HWnd
        {
            get { return Handle; }
        }

        public string Caption
        {
            get { return Text; }
        }

        /// <summary>The document of the shown document tab.</summary>
        public Document ActiveDocument
        {
            get { return documentTabs.SelectedTab != null ? documentTabs.SelectedTab.Tag as Document : null; }
        }

        private ToolStripMenuItem PackageMenu(string text, List<List<CommandTable.Button>> groups)
        {
            ToolStripMenuItem top = new ToolStripMenuItem(text);
            foreach (List<CommandTable.Button> group in groups)
            {
                if (top.DropDownItems.Count > 0)
                    top.DropDownItems.Add(new ToolStripSeparator());
                foreach (CommandTable.Button button in group)
                    if (!button.CommandWellOnly)
                    {
                        CommandTable.Button command = button;
                        top.DropDownItems.Add(new ToolStripMenuItem(button.Text, null, (s, e) => Exec(command, null)) { Tag = button });
                    }
            }
            top.DropDownOpening += (s, e) =>
            {
                foreach (ToolStripItem item in top.DropDownItems)
                    if (item.Tag is CommandTable.Button)
                        QueryStatus((ToolStripMenuItem)item);
            };
            return top;
        }

        /// <summary>Asks the package's command target whether the item's command (its Tag) is visible, enabled and checked.</summary>
        public void QueryStatus(ToolStripMenuItem item)
        {
            CommandTable.Button button = (CommandTable.Button)item.Tag;
            Guid set = button.Set;
            OLECMD[] status = { new OLECMD { cmdID = (uint)button.ID } };
            ((IOleCommandTarget)Program.Package).QueryStatus(ref set, 1, status, IntPtr.Zero);
            item.Visible = (status[0].cmdf & (uint)OLECMDF.OLECMDF_SUPPORTED) != 0 && (status[0].cmdf & (uint)OLECMDF.OLECMDF_INVISIBLE) == 0;
            item.Enabled = (status[0].cmdf & (uint)OLECMDF.OLECMDF_ENABLED) != 0;
            item.Checked = (status[0].cmdf & (uint)OLECMDF.OLECMDF_LATCHED) != 0;
        }

        /// <summary>Executes a package command through its command target, with its argument as a VARIANT.</summary>
        public void Exec(CommandTable.Button button, string argument)
        {
            Guid set = button.Set;
            IntPtr variant = IntPtr.Zero;
            try
            {
                if (!string.IsNullOrEmpty(argument))
                {
                    variant = Marshal.AllocCoTaskMem(64);
                    Marshal.GetNativeVariantForObject(argument, variant);
                }
                int hr = ((IOleCommandTarget)Program.Package).Exec(ref set, (uint)button.ID, 0, variant, IntPtr.Zero);
                if (hr < 0)
                    Marshal.ThrowExceptionForHR(hr);
            }
            finally
            {
                if (variant != IntPtr.Zero)
                    Marshal.FreeCoTaskMem(variant);
            }
        }

        /// <summary>DTE.ExecuteCommand: a command of the package's table by its name, or one of the shell's own.</summary>
        public void ExecuteCommand(string name, string argument)
        {
            foreach (CommandTable.Button button in Program.Table.Buttons())
                if (string.Equals(button.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    Exec(button, argument);
                    return;
                }
            if (Program.Explorer.ExecuteCommand(name, argument))
                return;
            switch (name)
            {
                case "Tools.Options":
                    CommandEvents events = Program.Dte.EventObjects.Command(Microsoft.VisualStudio.VSConstants.GUID_VSStandardCommandSet97,
                        (int)Microsoft.VisualStudio.VSConstants.VSStd97CmdID.ToolsOptions);
                    if (events.RaiseBeforeExecute(argument))
                        return;
                    using (var options = new OptionsDialog(argument))
                        options.ShowDialog(this);
                    events.RaiseAfterExecute(argument);
                    return;
                case "View.Output":
                    ShowFrame((ToolWindowFrame)StandIn.TargetOf(Program.OutputWindow.Frame), true);
                    return;
                case "File.SaveAll":
                case "File.SaveSelectedItems":
                    foreach (Document document in Program.Dte.DocumentObjects.All)
                        if (!document.Saved && (name == "File.SaveAll" || document == ActiveDocument))
                            document.Save(null);
                    return;
                case "File.OpenProject":
                    Program.OpenSolution(argument.Trim().Trim('"'));
                    return;
                case "File.Exit":
                    Close();
                    return;
            }
            throw new COMException("Command \"" + name + "\" is not valid.", Program.E_INVALIDARG);
        }

        private void OpenSolution()
        {
            using (var dialog = new OpenFileDialog { Filter = "Solution Files (*.sln)|*.sln" })
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    Program.OpenSolution(dialog.FileName);
        }

        /// <summary>Shows a frame: a tab of the tool window area, or a window of its own for a floating tool window.</summary>
        public void ShowFrame(ToolWindowFrame frame, bool activate)
        {
            if (frame.Host == null)
            {
                Control content = frame.Content;
                content.Dock = DockStyle.Fill;
                if (frame.Floating)
                {
                    Form window = new Form { Text = frame.Caption, Size = new Size(600, 450), Owner = this, ShowInTaskbar = false };
                    window.FormClosing += (s, e) =>
                    {
                        if (e.CloseReason != CloseReason.UserClosing)
                            return;
                        e.Cancel = true;
                        HideFrame(frame);
                    };
                    window.Controls.Add(content);
                    frame.Host = window;
                }
                else
                {
                    TabPage page = new TabPage(frame.Caption);
                    page.Controls.Add(content);
                    frame.Host = page;
                }
            }
            if (frame.Host is Form)
            {
                frame.Host.Show();
                if (activate)
                    ((Form)frame.Host).Activate();
            }
            else
            {
                TabPage page = (TabPage)frame.Host;
                if (!toolTabs.TabPages.Contains(page))
                    toolTabs.TabPages.Add(page);
                page.Visible = true;
                if (activate)
                    toolTabs.SelectedTab = page;
            }
            frame.Notify(__FRAMESHOW.FRAMESHOW_WinShown);
        }

        public void HideFrame(ToolWindowFrame frame)
        {
            if (frame.Host is Form)
                frame.Host.Hide();
            else if (frame.Host != null)
            {
                toolTabs.TabPages.Remove((TabPage)frame.Host);
                frame.Host.Visible = false;
            }
            frame.Notify(__FRAMESHOW.FRAMESHOW_WinHidden);
        }

        public void ShowCaption(ToolWindowFrame frame)
        {
            frame.Host.Text = frame.Caption;
        }

        public void ShowDocument(Document document)
        {
            if (!documentTabs.TabPages.Contains(document.Page))
                documentTabs.TabPages.Add(document.Page);
            documentTabs.SelectedTab = document.Page;
        }

        /// <summary>A web page in a tab of the document area.</summary>
        public void ShowWebPage(string url)
        {
            TabPage page = new TabPage(url);
            page.Controls.Add(new Label { Text = url, Dock = DockStyle.Top, Height = 24 });
            documentTabs.TabPages.Add(page);
            documentTabs.SelectedTab = page;
            try
            {
                WebBrowser browser = new WebBrowser { Dock = DockStyle.Fill };
                page.Controls.Add(browser);
                browser.BringToFront();
                browser.Navigate(url);
            }
            catch (Exception e)
            {
                page.Controls.Add(new Label { Text = e.Message, Dock = DockStyle.Fill });
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (!e.Cancel)
                Program.ShutDown();
        }
    }
}
