using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BelraVex.ObmeRix.Plog;
using Xunit;

namespace Core.Tests
{
    /// <summary>
    /// Check Solution from the command line of the Visual Studio stand-in (bin/devenv.exe): the package collects the C++
    /// project's files and compiler settings through the host's solution, runs the C++ analyzer stand-in on them, writes
    /// the .plog and exits. The configuration's defines count: the finding under #else of its _DEBUG is not reported.
    /// </summary>
    public class CheckSolutionCommandTests
    {
        [Fact]
        public void CommandLineCheckSolutionWritesThePlogOfTheSolutionsFindings()
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CheckSolution-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "App"));
            File.WriteAllText(Path.Combine(folder, "App.sln"), string.Join("\r\n",
                "Microsoft Visual Studio Solution File, Format Version 12.00",
                "Project(\"{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}\") = \"App\", \"App\\App.vcxproj\", \"{3F1C2A10-5B6E-4D2A-9C41-7E0B1A2C3D01}\"",
                "EndProject",
                "Global",
                "\tGlobalSection(SolutionConfigurationPlatforms) = preSolution",
                "\t\tDebug|Win32 = Debug|Win32",
                "\tEndGlobalSection",
                "\tGlobalSection(ProjectConfigurationPlatforms) = postSolution",
                "\t\t{3F1C2A10-5B6E-4D2A-9C41-7E0B1A2C3D01}.Debug|Win32.ActiveCfg = Debug|Win32",
                "\t\t{3F1C2A10-5B6E-4D2A-9C41-7E0B1A2C3D01}.Debug|Win32.Build.0 = Debug|Win32",
                "\tEndGlobalSection",
                "EndGlobal"));
            File.WriteAllText(Path.Combine(folder, "App", "App.vcxproj"),
                "<Project xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">" +
                "<ItemGroup><ProjectConfiguration Include=\"Debug|Win32\" /></ItemGroup>" +
                "<PropertyGroup><PlatformToolset>v140</PlatformToolset></PropertyGroup>" +
                "<ItemDefinitionGroup><ClCompile><PreprocessorDefinitions>WIN32;_DEBUG</PreprocessorDefinitions></ClCompile></ItemDefinitionGroup>" +
                "<ItemGroup><ClCompile Include=\"same.cpp\" /><ClCompile Include=\"clean.cpp\" /></ItemGroup></Project>");
            File.WriteAllLines(Path.Combine(folder, "App", "same.cpp"), new[] { "int same(int a, int b)", "{", "#ifdef _DEBUG", "    return a == b && a == b;", "#else", "    return a - a;", "#endif", "}" });
            File.WriteAllLines(Path.Combine(folder, "App", "clean.cpp"), new[] { "int add(int a, int b)", "{", "    return a + b;", "}" });
            string plog = Path.Combine(folder, "out.plog");

            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "devenv.exe") + "\" App.sln /command \"ObmeRix.CheckSolution Win32|Debug|" + plog + "\"")
            {
                WorkingDirectory = folder,
                UseShellExecute = false
            };
            // Its own user data (settings, licence, registry), as a fresh user has.
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(folder, "config");
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(folder, "registry");
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            try
            {
                using (Process devenv = Process.Start(start))
                {
                    Assert.True(devenv.WaitForExit(180000), "devenv.exe did not exit");
                }

                using (var reader = new PlogController())
                {
                    reader.ResetTableBinding();
                    string error, solution;
                    Assert.True(reader.ReadPlog(plog, out error, out solution), error);
                    Assert.Equal(Path.Combine(folder, "App.sln"), solution);
                    var finding = reader.GetMessages(false).Single();
                    Assert.Equal("V501", finding.ErrorCode);
                    Assert.Equal(4, finding.LineNumber);
                    Assert.EndsWith("same.cpp", finding.FileName);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
