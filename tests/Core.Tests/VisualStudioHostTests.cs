using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using BelraVex.ObmeRix;
using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.Plog;
using Xunit;

namespace Core.Tests
{
    /// <summary>The package in the Visual Studio stand-in (devenv.exe): a report opened by its menu command.</summary>
    public class VisualStudioHostTests
    {
        [Fact]
        public void OpenAnalysisReportListsTheReportInTheResultsWindow()
        {
            IObmeRixPlugin oldPlugin = ProcessingEngine.PluginInstance;
            using (var dir = new TempDir())
            {
                File.WriteAllText(dir.File("App.sln"), string.Empty);
                using (var controller = new PlogController())
                {
                    ErrorInfo incorrect;
                    controller.AppendMessages(new[] { Message("V501", 5), Message("V559", 8) }, out incorrect);
                    controller.FillMetadataTable(dir.File("App.sln"), "VS2015");
                    controller.WritePlog(dir.File("App.plog"), WriteMode.Full, dir.File("App.sln"), "VS2015");
                }
                try
                {
                    DevEnv.Program.Start();
                    DevEnv.Program.Window.Show();
                    DevEnv.Program.Shell.ShellIsUp();
                    // A file that is not a report first: its error is logged (command-line mode), and the report after it opens.
                    File.WriteAllBytes(dir.File("Bad.plog"), new byte[] { 0x3c, 0xff, 0xfe, 0x00, 0x81 });
                    ProcessingEngine.Instance.RunFromCommandLine = true;
                    Utility.ExceptionsLogName = dir.File("errors.txt");
                    DevEnv.Program.Window.ExecuteCommand("ObmeRix.OpenAnalysisReport", dir.File("Bad.plog"));
                    Pump(() => File.Exists(Utility.ExceptionsLogName) && !ProcessingStarted.IsRunning);
                    Assert.True(File.Exists(Utility.ExceptionsLogName), "the bad file's error is reported");
                    DevEnv.Program.Window.ExecuteCommand("ObmeRix.OpenAnalysisReport", dir.File("App.plog"));

                    var results = BelraVex.ObmeRix.ObmeRix.EVBENORErrorList_pane.control;
                    Pump(() => results.VisibleRowsCount >= 2 && !ProcessingStarted.IsRunning);
                    Assert.Equal(2, results.VisibleRowsCount);
                    Assert.Equal(new[] { "V501", "V559" }, results.Plog.GetMessages(false).Select(m => m.ErrorCode).OrderBy(c => c));
                    Assert.Equal(dir.File("App.plog"), results.CurrentLogFile);
                }
                finally
                {
                    DevEnv.Program.Window.Close();
                    ProcessingEngine.Instance.RunFromCommandLine = false;
                    Utility.ExceptionsLogName = string.Empty;
                    ProcessingEngine.PluginInstance = oldPlugin;
                }
            }
        }

        /// <summary>Runs the window's message loop until the condition holds or 60 s pass (the machine may be busy).</summary>
        private static void Pump(Func<bool> until)
        {
            var watch = Stopwatch.StartNew();
            while (!until() && watch.ElapsedMilliseconds < 60000)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private static ErrorInfo Message(string code, int line)
        {
            return new ErrorInfo
            {
                ErrorCode = code, Message = "message " + line, FileName = "/src/a.cpp", LineNumber = line, Level = 1,
                AnalyzerType = AnalyzerType.General, ProjectNames = new List<string> { "App" },
            };
        }
    }
}
