// Stands in for Visual Studio: building a C++ project in a configuration, as the Build command does, with the
// system's C/C++ compiler (gcc/g++) in place of cl.exe: each ClCompile file not excluded from the build and
// newer than its object file is compiled with the project's include folders and defines to
// $(ProjectDir)$(IntDir)<name>.obj. No link step. The output lines are those Visual Studio's Build pane shows.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace DevEnv
{
    public class ProjectBuilder
    {
        private readonly ProjectModel project;
        private readonly string configuration;
        private readonly Action<string> output;

        public ProjectBuilder(ProjectModel project, string configuration, Action<string> output)
        {
            this.project = project;
            this.configuration = configuration;
            this.output = output;
        }

        /// <returns>The number of files that failed to compile.</returns>
        public int Build()
        {
            VcxprojFile vcxproj = project.Vcxproj;
            output("------ Build started: Project: " + project.Name + ", Configuration: " + configuration.Replace('|', ' ') + " ------");
            string intDir = Path.Combine(vcxproj.ProjectDir, vcxproj.GetProperty(configuration, "IntDir"));
            Directory.CreateDirectory(intDir);
            int failed = 0;
            foreach (VcxprojItem item in vcxproj.Items.Where(i => i.IsCompiled))
            {
                if (vcxproj.GetToolSetting(configuration, "ClCompile", "ExcludedFromBuild", item).Equals("true", StringComparison.OrdinalIgnoreCase))
                    continue;
                string obj = Path.Combine(intDir, Path.GetFileNameWithoutExtension(item.FullPath) + ".obj");
                if (File.Exists(obj) && File.GetLastWriteTime(obj) >= File.GetLastWriteTime(item.FullPath))
                    continue;
                output(Path.GetFileName(item.FullPath));
                if (Compile(vcxproj, item, obj) != 0)
                    failed++;
            }
            output("========== Build: " + (failed == 0 ? "1 succeeded, 0 failed" : "0 succeeded, 1 failed") + " ==========");
            return failed;
        }

        private int Compile(VcxprojFile vcxproj, VcxprojItem item, string obj)
        {
            string compileAs = vcxproj.GetToolSetting(configuration, "ClCompile", "CompileAs", item);
            bool asC = compileAs.Equals("CompileAsC", StringComparison.OrdinalIgnoreCase)
                       || (!compileAs.Equals("CompileAsCpp", StringComparison.OrdinalIgnoreCase) && item.FullPath.EndsWith(".c", StringComparison.OrdinalIgnoreCase));
            string arguments = "-c";
            foreach (string dir in Split(vcxproj.GetToolSetting(configuration, "ClCompile", "AdditionalIncludeDirectories", item)))
                arguments += " \"-I" + dir.Replace('\\', '/') + "\"";
            foreach (string define in Split(vcxproj.GetToolSetting(configuration, "ClCompile", "PreprocessorDefinitions", item)))
                arguments += " \"-D" + define + "\"";
            arguments += " \"" + item.FullPath + "\" -o \"" + obj + "\"";

            ProcessStartInfo start = new ProcessStartInfo(asC ? "gcc" : "g++", arguments)
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
                WorkingDirectory = vcxproj.ProjectDir
            };
            using (Process compiler = Process.Start(start))
            {
                string errors = compiler.StandardError.ReadToEnd();
                compiler.StandardOutput.ReadToEnd();
                compiler.WaitForExit();
                foreach (string line in errors.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    output(line);
                return compiler.ExitCode;
            }
        }

        private static string[] Split(string list)
        {
            return list.Split(';').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
        }
    }
}
