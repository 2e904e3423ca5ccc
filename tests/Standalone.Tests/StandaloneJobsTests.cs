using System.IO;
using System.Linq;
using System.Windows.Forms;
using BelraVex.ObmeRix;
using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.Plog;
using BelraVex.ObmeRix.Standalone;
using BelraVex.ObmeRix.UI.DynamicErrorList;
using Xunit;

namespace Standalone.Tests
{
    /// <summary>The Standalone's jobs, each started the way its window starts it.</summary>
    [Collection("main window")]
    public class StandaloneJobsTests
    {
        readonly MainWindow window;

        public StandaloneJobsTests(MainWindow window)
        {
            this.window = window;
        }

        internal static ToolStripMenuItem MenuItem(Form form, string text)
        {
            return form.MainMenuStrip.Items.Cast<ToolStripMenuItem>()
                .SelectMany(menu => menu.DropDownItems.OfType<ToolStripMenuItem>())
                .First(item => item.Text.Replace("&", "") == text);
        }

        [Fact]
        public void StartShowsStartPageAndErrorList()
        {
            Assert.Same(window.Form, StandaloneTool.ParentMDIForm);
            Assert.Equal("Start Page", window.FirstDocument);
            Assert.NotNull(DynamicErrorListControl.Instance);
            Assert.True(DynamicErrorListControl.Instance.Visible);
        }

        [Fact]
        public void ReportFromCommandLineFillsTheListAndSavesAs()
        {
            Assert.Equal(1, DynamicErrorListControl.Instance.Plog.NumberOfRows);

            string copy = Path.Combine(window.Folder, "copy.plog");
            ProcessingEngine.Instance.SaveLog(copy);
            MainWindow.Pump(() => File.Exists(copy));
            Assert.Contains("<ErrorCode>V501</ErrorCode>", File.ReadAllText(copy));
        }

        [Fact]
        public void MessageOpensItsLineAndBackReturns()
        {
            var message = window.Message();
            Assert.True(StandaloneTool.instance.OpenFileInIDEAndNavigateTo(window.Source, 0, 0));
            Assert.True(StandaloneTool.instance.OpenFileInIDEAndNavigateTo(message.FileName, message.LineNumber - 1, 1));
            Assert.True(DynamicErrorListControl.Instance.SearchForLine(message.CodeCurrent, message.CodePrev, message.CodeNext));

            var page = (EditorPage)window.Form.ActiveDocument;
            Assert.Equal(MainWindow.MessageLine - 1, page.Editor.Caret.LineNumber);

            var recent = MenuItem(window.Form, "Recent Files");
            Assert.Equal(window.Source, recent.DropDownItems[0].Text);

            MenuItem(window.Form, "Navigate Back").PerformClick();
            Assert.Equal(0, page.Editor.Caret.LineNumber);
            MenuItem(window.Form, "Navigate Forward").PerformClick();
            Assert.Equal(MainWindow.MessageLine - 1, page.Editor.Caret.LineNumber);
        }

        [Fact]
        public void FalseAlarmMarkIsWrittenAndRemovedAndTodoAdded()
        {
            var message = window.Message();
            Assert.True(StandaloneTool.instance.PlaceFalseAlarmMarkInCode(message, ProcessLineCommand.Insert));
            var page = (EditorPage)window.Form.ActiveDocument;
            Assert.EndsWith("//-V501", page.Editor.Lines[MainWindow.MessageLine - 1].Text.TrimEnd());

            Assert.True(StandaloneTool.instance.PlaceFalseAlarmMarkInCode(message, ProcessLineCommand.Remove));
            Assert.Equal(MainWindow.SourceLines[MainWindow.MessageLine - 1], page.Editor.Lines[MainWindow.MessageLine - 1].Text.TrimEnd());

            string todo = StandaloneTool.instance.AddTODOtaskMark(message);
            Assert.Contains("//TODO: V501", todo);
            Assert.Contains("//TODO: V501", File.ReadAllLines(window.Source)[MainWindow.MessageLine - 1]);
            page.Editor.UndoRedo.Undo();
            page.Save();
        }

        [Fact]
        public void FalseAlarmMarkOfALongerCodeIsLeftAsItIs()
        {
            var message = new ErrorInfo { ErrorCode = "V501" };
            string line = "    if (a == a) //-V5010";
            Assert.Equal(line + " //-V501", DynamicErrorListControl.Instance.ProcessLineForFalseAlarmMark(line, message, ProcessLineCommand.Insert));
            Assert.Equal(line, DynamicErrorListControl.Instance.ProcessLineForFalseAlarmMark(line, message, ProcessLineCommand.Remove));
        }

        [Fact]
        public void FailedSaveKeepsTheReportModified()
        {
            var list = DynamicErrorListControl.Instance;
            // A folder cannot be written as a file.
            string target = Path.Combine(Path.GetTempPath(), "FailedSave-" + System.Guid.NewGuid().ToString("N") + ".plog");
            Directory.CreateDirectory(target);
            string oldLog = list.CurrentLogFile, oldDirectory = list.CurrentLogDirectory;
            list.LogModified = true;
            try
            {
                list.SaveXMLLog(target);
                Assert.True(list.LogModified);
                Assert.Equal(oldLog, list.CurrentLogFile);
            }
            finally
            {
                list.LogModified = false; // a modified list would ask to be saved before the next load
                list.CurrentLogDirectory = oldDirectory;
                Directory.Delete(target);
            }
        }

        [Fact]
        public void OptionsDialogShowsPropertyGridPage()
        {
            using (var dialog = new OptionsDialog())
            {
                dialog.ShowDontCheckFilesPage(); // a WPF page, which Mono cannot show
                dialog.Show(window.Form);
                MainWindow.Pump(() => dialog.Controls.OfType<Panel>().Any(panel => panel.Controls.OfType<PropertyGrid>().Any()));
                var grid = dialog.Controls.OfType<Panel>().SelectMany(panel => panel.Controls.OfType<PropertyGrid>()).Single();
                Assert.IsType<OptionsPageCommon>(grid.SelectedObject);
                dialog.Close();
                Utility.ProcessInternalErrorFlag = false; // the page's internal error would cut the next analysis run short
            }
        }
    }
}
