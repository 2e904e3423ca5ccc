using System.Diagnostics;
using System.IO;
using BelraVex.ObmeRix.CLMonitoring;
using Xunit;

namespace CLMonitor.Tests
{
    /// <summary>
    /// CLMonitor.exe's verbs and exit codes, run as its user runs it.
    /// </summary>
    public class VerbTests
    {
        private static int Run(string arguments, out string output)
        {
            var start = new ProcessStartInfo(typeof(CommandLineArguments).Assembly.Location, arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = Path.GetTempPath()
            };
            using (var process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEndAsync();
                output = process.StandardOutput.ReadToEnd() + error.Result;
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        [Theory]
        [InlineData("help")]
        [InlineData("nosuchverb")]
        [InlineData("analyze")]
        [InlineData("analyze -s")]
        public void HelpAndBadArguments_PrintUsage_AndExitWithIncorrectCmdArgument(string arguments)
        {
            Assert.Equal(6, Run(arguments, out var output));
            Assert.Contains("Usage: Command <arguments>", output);
        }

        /// <summary>
        /// With -l the arguments parse and the verb goes on to ask the monitoring server to stop.
        /// No server runs, so it fails there: exit 4 (ServerIsNotRunning) on Windows, 1 under Mono,
        /// whose WCF opens no duplex channel over net.pipe.
        /// </summary>
        [Fact]
        public void Analyze_WithLog_ParsesAndGoesOnToTheServer()
        {
            int exitCode = Run("analyze -l " + Path.Combine(Path.GetTempPath(), "clm-none.plog"), out var output);
            Assert.NotEqual(6, exitCode);
            Assert.DoesNotContain("Usage: Command <arguments>", output);
        }
    }
}
