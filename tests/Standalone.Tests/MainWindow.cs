using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using BelraVex.ObmeRix;
using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.Plog;
using BelraVex.ObmeRix.UI.DynamicErrorList;
using BelraVex.ObmeRix.Standalone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Standalone.Tests
{
    /// <summary>
    /// One main window for all tests, as the program makes it (StandaloneTool is a single shared
    /// instance); message boxes are answered by the core's command-line mode instead of shown.
    /// A folder holds a C++ source and a .plog with one V501 message on its line 5, given to the
    /// window as its command-line path.
    /// </summary>
    public sealed class MainWindow : IDisposable
    {
        public const int MessageLine = 5;
        public readonly FormMain Form;
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "StandaloneTests-" + Guid.NewGuid().ToString("N"));
        public readonly string Source;
        public readonly string Report;
        public readonly string FirstDocument;

        public static readonly string[] SourceLines =
        {
            "#include <stdio.h>",
            "int main()",
            "{",
            "    int a = 1;",
            "    if (a == a)",
            "    {",
            "        printf(\"%d\", a);",
            "    }",
            "    return 0;",
            "}"
        };

        public MainWindow()
        {
            Directory.CreateDirectory(Folder);
            // Its own user data folder (settings, licence, statistics; the analyzer runs read the licence there), so
            // that the other test programs running beside it, which enter a licence, don't change these runs.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
            Source = Path.Combine(Folder, "main.cpp");
            Report = Path.Combine(Folder, "report.plog");
            File.WriteAllLines(Source, SourceLines);

            ProcessingEngine.Instance.RunFromCommandLine = true;
            Utility.ExceptionsLogName = Path.Combine(Folder, "messages.txt");
            Form = new FormMain(Report);
            WriteReport(Report);
            Loads(Form.Show);
            FirstDocument = ((Form)Form.ActiveDocument).Text;
        }

        public ErrorInfo Message()
        {
            return new ErrorInfo
            {
                ErrorCode = "V501",
                Message = "There are identical sub-expressions 'a' to the left and to the right of the '==' operator.",
                FileName = Source,
                LineNumber = MessageLine,
                Level = 1,
                AnalyzerType = AnalyzerType.General,
                CodePrev = ErrorInfo.GetHashCodeEVBENOR(SourceLines[MessageLine - 2]),
                CodeCurrent = ErrorInfo.GetHashCodeEVBENOR(SourceLines[MessageLine - 1]),
                CodeNext = ErrorInfo.GetHashCodeEVBENOR(SourceLines[MessageLine])
            };
        }

        void WriteReport(string path)
        {
            using (var plog = new PlogController())
            {
                ErrorInfo bad;
                plog.AppendMessages(new List<ErrorInfo> { Message() }, out bad);
                plog.WritePlog(path, WriteMode.Full, Folder, "Standalone");
            }
        }

        /// <summary>Runs the window's message loop until the condition holds or 60 s pass (the machine may be busy).</summary>
        public static bool Pump(Func<bool> until)
        {
            var watch = Stopwatch.StartNew();
            while (!until() && watch.ElapsedMilliseconds < 60000)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(20);
            }
            return until();
        }

        /// <summary>
        /// Opens a report and waits until its load has ended: the list's loaded event, after which the report's
        /// suppression base is set (a load is no longer ProcessingStarted a moment before that).
        /// </summary>
        public static bool Loads(System.Action open)
        {
            bool loaded = false;
            DynamicErrorListControl.LogLoadEventHandler handler = (sender, e) => loaded = true;
            DynamicErrorListControl.Instance.ObmeRixLogLoadedSuccessfully += handler;
            open();
            bool result = Pump(() => loaded);
            DynamicErrorListControl.Instance.ObmeRixLogLoadedSuccessfully -= handler;
            return result;
        }

        public void LoadReport()
        {
            Assert.True(Loads(() => ProcessingEngine.Instance.LoadLog(Report)));
        }

        public void Dispose()
        {
            Form.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    [CollectionDefinition("main window")]
    public class MainWindowCollection : ICollectionFixture<MainWindow> { }
}
