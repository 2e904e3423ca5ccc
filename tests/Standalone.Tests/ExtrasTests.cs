using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelraVex.ObmeRix;
using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.Standalone;
using BelraVex.ObmeRix.Statistics;
using BelraVex.ObmeRix.UI;
using BelraVex.ObmeRix.UI.DynamicErrorList;
using Xunit;

namespace Standalone.Tests
{
    /// <summary>
    /// The comment window and external tool, a code's documentation page, suppressing and hiding
    /// messages and the statistics of runs (whose chart needs Excel), each started from the error
    /// list or the window as the user starts it.
    /// </summary>
    [Collection("main window")]
    public class ExtrasTests
    {
        readonly MainWindow window;

        public ExtrasTests(MainWindow window)
        {
            this.window = window;
            // Other test classes of the fixture may have replaced the report; the tests here start on it, once its
            // load has ended (the window's commands are locked while it runs).
            if (!ShowsReport())
                window.LoadReport();
            Assert.True(ShowsReport());
        }

        static bool ShowsReport()
        {
            var plog = DynamicErrorListControl.Instance.Plog;
            return plog.NumberOfRows == 1 && plog.GetMessages(false)[0].ErrorCode == "V501";
        }

        static IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (var grandChild in Descendants(child))
                    yield return grandChild;
            }
        }

        static SourceGrid.DataGrid Grid()
        {
            var grid = Descendants(DynamicErrorListControl.Instance).OfType<SourceGrid.DataGrid>().Single();
            Assert.True(MainWindow.Pump(() => grid.Rows.Count > grid.FixedRows));
            return grid;
        }

        /// <summary>A client point inside the given column of the first message row.</summary>
        static Point MessageCell(SourceGrid.DataGrid grid, int column)
        {
            int x = Enumerable.Range(0, grid.Width).First(px => grid.Columns.ColumnAtPoint(px) == column);
            int y = Enumerable.Range(0, grid.Height).First(py => grid.Rows.RowAtPoint(py) == grid.FixedRows);
            return new Point(x + 2, y + 2);
        }

        /// <summary>The error list's context menu, shown on its first message row, which it selects.</summary>
        static ContextMenuStrip MenuOnFirstMessage(SourceGrid.DataGrid grid)
        {
            grid.Selection.ResetSelection(false);
            grid.Selection.SelectRow(grid.FixedRows, true);
            var menu = DynamicErrorListControl.Instance.ContextMenuStrip;
            menu.Show(grid, MessageCell(grid, 4));
            return menu;
        }

        [Fact]
        public void MessageGoesToExternalToolWithComment()
        {
            string output = Path.Combine(window.Folder, "external-tool.txt");
            var settings = SettingsManager.Instance.Settings;
            string oldPath = settings.ExternalToolPath, oldCommandLine = settings.ExternalToolCommandLine;
            settings.ExternalToolPath = "/bin/sh";
            settings.ExternalToolCommandLine = "-c 'echo \"$@\" > \"$0\"' " + output + " %code %filename %line %comment";
            try
            {
                var menu = MenuOnFirstMessage(Grid());
                var send = menu.Items.OfType<ToolStripMenuItem>().Single(item => item.Text.StartsWith("Send this message to external tool"));
                Assert.True(MainWindow.Pump(() => send.Visible));
                send.PerformClick();
                menu.Close();

                var comment = ReportWindow.Instance;
                Assert.True(MainWindow.Pump(() => comment.Visible));
                Assert.Equal(SystemColors.ControlText, Descendants(comment).OfType<CheckBox>().Single().ForeColor);
                comment.RichTextBoxReport.Text = "checked by hand";
                Descendants(comment).OfType<Button>().Single(button => button.Text == "Start External tool").PerformClick();

                Assert.True(MainWindow.Pump(() => File.Exists(output) && File.ReadAllText(output).Length > 0));
                Assert.Equal("V501 main.cpp 5 checked by hand", File.ReadAllLines(output)[0]);
                Assert.False(comment.Visible);
            }
            finally
            {
                settings.ExternalToolPath = oldPath;
                settings.ExternalToolCommandLine = oldCommandLine;
            }
        }

        [Fact]
        public void CodeClickOpensItsDocumentationPage()
        {
            var grid = Grid();
            var cell = MessageCell(grid, 3);
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, cell.X, cell.Y, 0) });

            var page = Assert.IsType<BrowserPage>(window.Form.ActiveDocument);
            Assert.Equal(new Uri("http://www.analyzer-help.example/en/V501"), page.URL);
            page.Close();
        }

        [Fact]
        public void ReportMessageIsSuppressedIntoTheBaseBesideTheReport()
        {
            string suppress = Path.ChangeExtension(window.Report, "suppress");
            var messageBase = ProcessingEngine.Instance.RetiredMessageBase;
            try
            {
                var menu = MenuOnFirstMessage(Grid());
                menu.Items.OfType<ToolStripMenuItem>().Single(item => item.Text == "Add selected messages to suppression base").PerformClick();
                menu.Close();

                Assert.True(File.Exists(suppress));
                Assert.True(messageBase.ContainsMessage(suppress, window.Message()));
            }
            finally
            {
                messageBase.RemoveMessage(suppress, window.Message());
                messageBase.SaveAllProjects();
                File.Delete(suppress);
                window.LoadReport();
            }
        }

        [Fact]
        public void FolderEntryOfTheListMenuHidesTheFolderMessages()
        {
            // A C/C++ run's messages name their files with backslashes (Common.GetErrorInfo).
            string report = Path.Combine(window.Folder, "backslash.plog");
            var message = window.Message();
            message.FileName = window.Source.Replace('/', '\\');
            using (var plog = new BelraVex.ObmeRix.Plog.PlogController())
            {
                ErrorInfo bad;
                plog.AppendMessages(new List<ErrorInfo> { message }, out bad);
                plog.WritePlog(report, BelraVex.ObmeRix.Plog.WriteMode.Full, string.Empty, "Standalone");
            }
            var settings = SettingsManager.Instance.Settings;
            string[] pathMasks = settings.PathMasks;
            try
            {
                Assert.True(MainWindow.Loads(() => ProcessingEngine.Instance.LoadLog(report)));
                Assert.Equal(message.FileName, DynamicErrorListControl.Instance.Plog.GetMessages(false)[0].FileName);
                var grid = Grid();
                var menu = MenuOnFirstMessage(grid);
                var hideFrom = menu.Items.OfType<ToolStripMenuItem>().Single(item => item.Text.StartsWith("Don't check files and hide all messages from"));
                string folder = Path.GetDirectoryName(window.Source).Replace('/', '\\') + "\\";
                hideFrom.DropDownItems.Cast<ToolStripItem>().Single(item => item.Text == folder).PerformClick();
                menu.Close();

                Assert.Contains(folder, settings.PathMasks);
                Assert.True(MainWindow.Pump(() => grid.Rows.Count == grid.FixedRows));
            }
            finally
            {
                settings.PathMasks = pathMasks;
                SettingsManager.Instance.Save(string.Empty);
                window.LoadReport();
            }
        }

        [Fact]
        public void CheckedFolderRunIsListedInStatistics()
        {
            string id = Path.GetFileName(window.Folder);
            StandaloneTool.instance.ProjectGroupFilename = window.Folder;
            try
            {
                DynamicErrorListControl.Instance.WriteStatistics();
                var run = StatisticsManager.Instance.EnumStatistics(id).Single();
                Assert.True(run.Groups[AnalyzerType.General].Codes.ContainsKey("V501"));

                using (var dialog = new StatisticsDialog())
                {
                    dialog.Show(window.Form);
                    var list = Descendants(dialog).OfType<ListBox>().Single();
                    Assert.True(MainWindow.Pump(() => list.Items.Contains(id)));
                    Descendants(dialog).OfType<CheckBox>().First(box => box.Parent is TableLayoutPanel).Checked = true;
                    Descendants(dialog).OfType<Button>().Single(button => button.Text == "Show in Excel").PerformClick();
                    Assert.Contains(Resources.StatisticsExcelNotFound, File.ReadAllText(Path.Combine(window.Folder, "messages.txt")));
                    dialog.Close();
                }
            }
            finally
            {
                StandaloneTool.instance.ProjectGroupFilename = string.Empty;
                Directory.Delete(Path.Combine(StatisticsManager.Instance.StatisticsRoot, id), true);
            }
        }
    }
}
