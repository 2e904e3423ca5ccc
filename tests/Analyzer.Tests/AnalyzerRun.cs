using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Analyzer.Tests
{
    /// <summary>
    /// Runs EVBENOR-Studio_Cs.dll as its user does, in a fresh folder outside the temp folder (which
    /// the analyzer skips) and with its own user data folder (XDG_CONFIG_HOME).
    /// </summary>
    internal sealed class AnalyzerRun
    {
        public string Folder { get; }
        public string UserDataFolder => Path.Combine(Folder, "config", "EVBENOR-Studio");

        /// <summary>Runs as a new user: no XDG_CONFIG_HOME, and a home (Folder/home) with no .config folder yet.</summary>
        public bool NewUser { get; set; }

        public AnalyzerRun()
        {
            Folder = Path.Combine(AppContext.BaseDirectory, "AnalyzerTestRuns", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(UserDataFolder);
        }

        public string Write(string relativePath, string text)
        {
            var path = Path.Combine(Folder, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        public string WriteSettings(string fileName, string extraElements = "") =>
            Write(fileName, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<ApplicationSettings><ThreadCount>1</ThreadCount>" + extraElements + "</ApplicationSettings>\n");

        /// <summary>A one-file SDK project; returns the .csproj path.</summary>
        public string WriteProject(string name, string source)
        {
            Write(Path.Combine(name, name + ".cs"), source);
            return Write(Path.Combine(name, name + ".csproj"),
                "<Project Sdk=\"Microsoft.NET.Sdk\"><PropertyGroup><TargetFramework>net10.0</TargetFramework></PropertyGroup></Project>\n");
        }

        public (int ExitCode, string Output) Start(params string[] args)
        {
            var info = new ProcessStartInfo("dotnet")
            {
                WorkingDirectory = Folder,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "EVBENOR-Studio_Cs.dll"));
            foreach (var arg in args)
                info.ArgumentList.Add(arg);
            info.Environment["XDG_CONFIG_HOME"] = Path.Combine(Folder, "config");
            if (NewUser)
            {
                info.Environment.Remove("XDG_CONFIG_HOME");
                info.Environment["HOME"] = Directory.CreateDirectory(Path.Combine(Folder, "home")).FullName;
            }
            // The analyzer skips files in the temp folder; where the checkout itself lies in it, give the run its own.
            info.Environment["TMPDIR"] = Directory.CreateDirectory(Path.Combine(Folder, "tmp")).FullName;

            using (var process = Process.Start(info))
            {
                var stderr = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output + stderr.Result);
            }
        }

        /// <summary>The message rows of a .plog.</summary>
        public static List<DataRow> ReadPlog(string plogPath)
        {
            var set = new DataSet();
            set.ReadXml(plogPath);
            return set.Tables["EVBENOR-Studio_Analysis_Log"]?.Rows.Cast<DataRow>().ToList() ?? new List<DataRow>();
        }
    }
}
