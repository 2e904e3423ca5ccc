using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelraVex.ObmeRix;
using BelraVex.ObmeRix.Standalone;
using BelraVex.ObmeRix.StandaloneEngine;
using BelraVex.ObmeRix.UI;
using BelraVex.ObmeRix.UI.DynamicErrorList;
using Xunit;
using Action = System.Action;
using Application = System.Windows.Forms.Application;

namespace Standalone.Tests
{
    /// <summary>
    /// Code search in the editor, fed by the C++ analyzer's include lines (bin/EVBENOR-Studio.exe, the stand-in), and
    /// compiler monitoring from the toolbar up to the widget's counter (bin/CLMonitor.exe, gcc).
    /// </summary>
    [Collection("main window")]
    public class SearchMonitoringTests
    {
        readonly MainWindow window;

        public SearchMonitoringTests(MainWindow window)
        {
            this.window = window;
        }

        [Fact]
        public void CheckedFolderLetsTheEditorOpenTheIncludedFile()
        {
            // Lower-case path: DependencyManager keeps paths lower-cased (as on Windows), and Mono's IOMAP maps '\\' but not case.
            string folder = Path.Combine(Path.GetTempPath(), "standalone-search-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string source = Path.Combine(folder, "main.c"), header = Path.Combine(folder, "util.h");
            string[] lines = { "#include \"util.h\"", "int main(void) { struct point p = { 1 }; return p.x - p.x; }" };
            File.WriteAllLines(source, lines);
            File.WriteAllText(header, "struct point { int x; };\n");
            File.WriteAllLines(Path.ChangeExtension(source, ".i"), new[]
            {
                "# 1 \"" + source + "\"", "# 1 \"" + header + "\" 1", "struct point { int x; };", "# 2 \"" + source + "\" 2", lines[1]
            });
            try
            {
                // Analysis > Check Preprocessed Files in Folder, with the folder chosen.
                window.Form.AnalyzeFilesInFolder(folder);
                Assert.True(MainWindow.Pump(() => !ProcessingStarted.IsRunning
                    && DynamicErrorListControl.Instance.Plog.GetMessages(false).Any(m => m.FileName.EndsWith("main.c"))));
                // The run's suppressed messages go to the base beside the checked folder.
                Assert.Equal(folder + ".suppress", StandaloneTool.instance.GetSuppressFilePath(string.Empty));

                Assert.True(StandaloneTool.instance.OpenFileInIDEAndNavigateTo(source, 0, 1));
                var menu = ((EditorPage)window.Form.ActiveDocument).Editor.ContextMenuStrip;
                menu.Show(window.Form, Point.Empty);
                ToolStripItem openInclude = menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "Open included file");
                Assert.True(openInclude.Available);
                menu.Close();

                openInclude.PerformClick();
                Assert.True(MainWindow.Pump(() => window.Form.ActiveDocument is EditorPage page && page.Filename.EndsWith("util.h")));
            }
            finally
            {
                window.LoadReport();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void MonitoringToolbarEntryStartsCLMonitorAndTheWidgetCountsACompilerRun()
        {
            var client = StandaloneTool.instance.MonitoringClient;
            // The dialog is modal: Start is pressed from inside its message loop.
            window.Form.BeginInvoke(new Action(() => Application.OpenForms.OfType<ClMonitoringDialog>().Single()
                .Controls.OfType<Button>().Single(b => b.Text == "Start Monitoring").PerformClick()));
            window.Form.Controls.OfType<ToolStrip>().First(strip => !(strip is MenuStrip) && !(strip is StatusStrip))
                .Items.Cast<ToolStripItem>().Single(i => i.Text == "Monitoring").PerformClick();
            Assert.Equal(MonitoringStatus.Monitoring, client.CurrentStatus);
            var server = (Process)typeof(CLMonitoringUIClient).GetField("MonitoringServer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client);
            try
            {
                Assert.True(MainWindow.Pump(() => Application.OpenForms.OfType<MonitoringWidgetDialog>().Any(w => w.Visible)));
                MonitoringWidgetDialog widget = Application.OpenForms.OfType<MonitoringWidgetDialog>().Single();
                // A source that takes g++ most of a second, compiled until the server (still starting at first) has seen a run.
                File.WriteAllText(Path.Combine(window.Folder, "counted.cpp"), "#include <regex>\nbool counted() { return std::regex_match(\"x\", std::regex(\"x\")); }\n");
                for (int run = 0; run < 10 && widget.labelIndicator.Text == "Compiler invocations detected: 0"; run++)
                {
                    Process.Start(new ProcessStartInfo("g++", "-c counted.cpp -o counted.o") { WorkingDirectory = window.Folder, UseShellExecute = false }).WaitForExit();
                    var watch = Stopwatch.StartNew();
                    MainWindow.Pump(() => widget.labelIndicator.Text != "Compiler invocations detected: 0" || watch.ElapsedMilliseconds > 2000);
                }
                Assert.NotEqual("Compiler invocations detected: 0", widget.labelIndicator.Text);
                Assert.StartsWith("Compiler invocations detected: ", widget.labelIndicator.Text);
            }
            finally
            {
                // A server that ends is noticed by the client, which closes the widget and stops the session.
                server.Kill();
                MainWindow.Pump(() => client.CurrentStatus == MonitoringStatus.NotRunning);
            }
            Assert.Equal(MonitoringStatus.NotRunning, client.CurrentStatus);
        }
    }
}
