using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using BelraVex.ObmeRix;
using BelraVex.ObmeRix.CLMonitoring;
using Xunit;

namespace CLMonitor.Tests
{
    public class ClMonitoringTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "clm" + Guid.NewGuid().ToString("N"));

        public ClMonitoringTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The compiler-name table: exact names, "*"-suffix names (cross compilers), case-blind, by
        /// file name without extension; the first family whose names match wins.
        /// </summary>
        [Theory]
        [InlineData("/opt/vc/bin/CL.EXE", CLMonitoringPreprocessor.CL)]
        [InlineData("/usr/bin/gcc", CLMonitoringPreprocessor.GCC)]
        [InlineData("/opt/arm/bin/arm-none-eabi-g++", CLMonitoringPreprocessor.GCC)]
        [InlineData("/usr/bin/cc", CLMonitoringPreprocessor.GCC)]
        [InlineData("/usr/bin/c++", CLMonitoringPreprocessor.GCC)]
        [InlineData("/usr/bin/clang", CLMonitoringPreprocessor.CLANG)]
        [InlineData("/usr/bin/clang++", CLMonitoringPreprocessor.CLANG)]
        [InlineData("bcc64.exe", CLMonitoringPreprocessor.CLANG)]
        [InlineData("Bcc32.exe", CLMonitoringPreprocessor.BCC32)]
        [InlineData("mycl.exe", CLMonitoringPreprocessor.Undetermined)]
        [InlineData("/usr/bin/x86_64-linux-gnu-gcc-12", CLMonitoringPreprocessor.Undetermined)]
        [InlineData("cpp32.exe", CLMonitoringPreprocessor.Undetermined)]
        public void GetPreprocessorByImagePath_ClassifiesCompilerNames(string image, CLMonitoringPreprocessor expected)
        {
            Assert.Equal(expected, new ClMonitoring(new TraceSource("CLMonitor.Tests")).GetPreprocessorByImagePath(image));
        }

        /// <summary>
        /// The monitor polls the machine's processes (/proc here), catches the g++ runs made meanwhile
        /// (a source that takes g++ most of a second, so a poll can't miss it), keeps one entry for
        /// the same run repeated, and turns it into the preprocessing entry.
        /// </summary>
        [Fact]
        public void Monitoring_CapturesGppRuns_AsOnePreprocessingEntry()
        {
            string source = Path.Combine(dir, "main.cpp");
            File.WriteAllText(source, "#include <regex>\n#include <iostream>\nint main() { std::cout << std::regex_match(\"x\", std::regex(\"x\")); }\n");
            var monitor = new ClMonitoring(new TraceSource("CLMonitor.Tests"));
            MonitoringCompletedEventArgs result = null;
            var completed = new ManualResetEventSlim();
            monitor.MonitoringCompleted += (sender, e) => { result = e; completed.Set(); };

            monitor.StartMonitoring();
            for (int run = 0; run < 2; run++)
            {
                var gpp = Process.Start(new ProcessStartInfo("g++", "-c -DTRACED -I inc main.cpp -o main.o") { WorkingDirectory = dir, UseShellExecute = false });
                gpp.WaitForExit();
                Assert.Equal(0, gpp.ExitCode);
            }
            monitor.StopMonitoring();

            Assert.True(completed.Wait(60000));
            var entry = Assert.Single(result.PreprocessingList, info => info.SourceFileName == source);
            Assert.Equal(CLMonitoringPreprocessor.GCC, entry.preprocessor);
            Assert.Equal(dir, entry.WorkingDir);
            Assert.Equal(Path.Combine(dir, "main.i"), entry.PreprocessedFileName);
            Assert.Equal("-c -DTRACED -Iinc -DEVBENOR_STUDIO -w -E -o " + entry.PreprocessedFileName + " " + source + " ", entry.PreprocessorCommandLine);
            Assert.Contains(Path.Combine(dir, "inc"), entry.IncludeDirs);
            Assert.True(entry.Environment.ContainsKey("PATH"));
        }

        /// <summary>
        /// A compiler started from a script: the shell's child runs the shell's image until it execs
        /// the compiler (here a second later); the run is caught once, as that process, not as one of
        /// the compiler's own children before they exec. The script's own last command is exec'd in
        /// the shell's process, which was listed as the shell: it is caught as well. Each source
        /// (ten thousand statements) takes gcc most of a second, so a poll can't miss it.
        /// </summary>
        [Fact]
        public void Monitoring_CatchesCompilerThatAScriptsChildExecsLater()
        {
            string body = "#define T(x) x x x x x x x x x x\nint f(void) { int s = 0; T(T(T(T(s = s * 3 + 1;)))) return s; }\n";
            File.WriteAllText(Path.Combine(dir, "a.c"), body);
            File.WriteAllText(Path.Combine(dir, "b.c"), body);
            var monitor = new ClMonitoring(new TraceSource("CLMonitor.Tests"));
            MonitoringCompletedEventArgs result = null;
            var completed = new ManualResetEventSlim();
            monitor.MonitoringCompleted += (sender, e) => { result = e; completed.Set(); };

            monitor.StartMonitoring();
            var script = Process.Start(new ProcessStartInfo("/bin/sh", "-c \"(sleep 1; exec gcc -c a.c -o a.o) & echo $!; wait; sleep 1; exec gcc -c b.c -o b.o\"") { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true });
            int gccPid = int.Parse(script.StandardOutput.ReadLine());
            script.WaitForExit();
            monitor.StopMonitoring();

            Assert.True(completed.Wait(60000));
            Assert.Equal(gccPid, Assert.Single(result.PreprocessingList, info => info.SourceFileName == Path.Combine(dir, "a.c")).OwnerPID);
            Assert.Equal(script.Id, Assert.Single(result.PreprocessingList, info => info.SourceFileName == Path.Combine(dir, "b.c")).OwnerPID);
        }
    }
}
