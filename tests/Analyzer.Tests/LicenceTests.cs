using System.IO;
using Xunit;

namespace Analyzer.Tests
{
    public class LicenceTests
    {
        [Fact]
        public void EnteredLicenceIsWrittenInTheNewUsersHomeAndRefusedWithoutReport()
        {
            var run = new AnalyzerRun { NewUser = true };
            var project = run.WriteProject("App", "class C { }");
            run.WriteSettings("Settings.xml", "<UserName>Someone</UserName><SerialNumber>0000-0000</SerialNumber>");

            var (exitCode, output) = run.Start("-t", project, "-o", "App.plog", "-s", "Settings.xml");

            // No serial can be verified here, so the licence is not Valid and the analysis is refused (IncorrectLicense).
            Assert.True(exitCode == 6, output);
            Assert.Contains("licence is not valid", output);
            Assert.False(File.Exists(Path.Combine(run.Folder, "App.plog")));
            // A new user has no ~/.config yet: it is made, and nothing lands in the solution's folder.
            var lic = File.ReadAllLines(Path.Combine(run.Folder, "home", ".config", "EVBENOR-Studio", "EVBENOR-Studio.lic"), System.Text.Encoding.Unicode);
            Assert.Equal(new[] { "Someone", "0000-0000" }, lic);
            Assert.False(Directory.Exists(Path.Combine(run.Folder, "EVBENOR-Studio")));
        }

        [Fact]
        public void SettingsWithoutLicenceRemoveTheLicenceFileAndRunAsDemo()
        {
            var run = new AnalyzerRun();
            var project = run.WriteProject("App", "class C { }");
            run.Write(Path.Combine("config", "EVBENOR-Studio", "EVBENOR-Studio.lic"), "Someone\n0000-0000\n");
            run.WriteSettings("Settings.xml");

            var (exitCode, output) = run.Start("-t", project, "-o", "App.plog", "-s", "Settings.xml");

            Assert.True(exitCode == 0, output);
            Assert.False(File.Exists(Path.Combine(run.UserDataFolder, "EVBENOR-Studio.lic")));
        }
    }
}
