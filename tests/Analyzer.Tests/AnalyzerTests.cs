using System.IO;
using System.Linq;
using Xunit;

namespace Analyzer.Tests
{
    public class AnalyzerTests
    {
        private const string Planted = @"namespace App
{
    public class Planted
    {
        public int Run(int a, int b)
        {
            a = a;
            return a + b;
        }
    }
}
";

        [Fact]
        public void SolutionWithPlantedFindingIsReportedInTrialForm()
        {
            var run = new AnalyzerRun();
            var project = run.WriteProject("App", Planted);
            run.Write("App.sln", SolutionText(project));
            run.WriteSettings("Settings.xml");

            var (exitCode, output) = run.Start("-t", "App.sln", "-o", "App.plog", "-s", "Settings.xml");

            Assert.True(exitCode == 7, output); // ExitCodes.AnalysisDiff: messages were found
            var row = Assert.Single(AnalyzerRun.ReadPlog(Path.Combine(run.Folder, "App.plog")));
            Assert.Equal("V3005", row["ErrorCode"]);
            Assert.Equal(7, row["Line"]);
            Assert.Equal("The 'a' variable is assigned to itself.", row["Message"]);
            // No licence: the Demo state, whose results are marked as the trial's.
            Assert.Equal("TRIAL RESTRICTION", row["File"]);
            Assert.Equal(true, row["TrialMessage"]);
        }

        [Fact]
        public void CleanProjectWithDefaultSettingsEndsWithoutMessages()
        {
            var run = new AnalyzerRun();
            var project = run.WriteProject("Clean", Planted.Replace("a = a;", "a = b;"));
            run.WriteSettings(Path.Combine("config", "EVBENOR-Studio", "Settings.xml"));

            var (exitCode, output) = run.Start("-t", project);

            Assert.True(exitCode == 0, output);
            Assert.Contains("Using the default settings file", output);
            Assert.Empty(AnalyzerRun.ReadPlog(Path.ChangeExtension(project, ".plog")));
        }

        private static string SolutionText(string projectPath) =>
            "\nMicrosoft Visual Studio Solution File, Format Version 12.00\n# Visual Studio Version 17\n" +
            "Project(\"{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}\") = \"App\", \"App" + Path.DirectorySeparatorChar + "App.csproj\", \"{11111111-2222-3333-4444-555555555555}\"\nEndProject\n" +
            "Global\n\tGlobalSection(SolutionConfigurationPlatforms) = preSolution\n\t\tDebug|Any CPU = Debug|Any CPU\n\tEndGlobalSection\n" +
            "\tGlobalSection(ProjectConfigurationPlatforms) = postSolution\n" +
            "\t\t{11111111-2222-3333-4444-555555555555}.Debug|Any CPU.ActiveCfg = Debug|Any CPU\n" +
            "\t\t{11111111-2222-3333-4444-555555555555}.Debug|Any CPU.Build.0 = Debug|Any CPU\n\tEndGlobalSection\nEndGlobal\n";
    }
}
