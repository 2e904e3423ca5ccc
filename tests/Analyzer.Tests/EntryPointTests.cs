using System.IO;
using Xunit;

namespace Analyzer.Tests
{
    public class EntryPointTests
    {
        [Theory]
        [InlineData(new[] { "-s", "Settings.xml" }, 2, "No target given")]                              // IncorectArguments
        [InlineData(new[] { "-t", "Missing.sln", "-s", "Settings.xml" }, 3, "Could not find the solution or project file")] // FileNotFound
        [InlineData(new[] { "-t", "Settings.xml", "-s", "Settings.xml" }, 8, "is not supported")]       // IncorrectExtension
        [InlineData(new[] { "-t", "App.sln", "-s", "NoSuch.xml" }, 3, "Could not find the settings file")]
        [InlineData(new[] { "-t", "App.sln" }, 3, "Could not find the default settings file")]
        [InlineData(new[] { "--no-such-option" }, 2, "--target")]                                      // usage text
        [InlineData(new[] { "-t", "App.sln", "-s", "Settings.xml" }, 4, "No file format header")]       // AnalysisFail: invalid solution
        public void BadCallPrintsItsMessageAndCode(string[] args, int expectedExitCode, string expectedMessage)
        {
            var run = new AnalyzerRun();
            run.WriteSettings("Settings.xml");
            run.Write("App.sln", "this is not a solution\n");

            var (exitCode, output) = run.Start(args);

            Assert.Equal(expectedExitCode, exitCode);
            Assert.Contains(expectedMessage, output);
        }

        [Fact]
        public void ConfigurationTheSolutionLacksIsRefusedAfterTheReport()
        {
            var run = new AnalyzerRun();
            run.WriteProject("App", "class C { }");
            run.Write("App.sln", "\nMicrosoft Visual Studio Solution File, Format Version 12.00\nGlobal\n\tGlobalSection(SolutionConfigurationPlatforms) = preSolution\n\t\tDebug|Any CPU = Debug|Any CPU\n\tEndGlobalSection\nEndGlobal\n");
            run.WriteSettings("Settings.xml");

            var (exitCode, output) = run.Start("-t", "App.sln", "-c", "Nope", "-p", "Any CPU", "-s", "Settings.xml");

            Assert.Equal(2, exitCode);
            Assert.Contains("no configuration 'Nope'", output);
            Assert.True(File.Exists(Path.Combine(run.Folder, "App.plog")));
        }
    }
}
