// Stands in for Visual Studio: reading a .sln as Visual Studio opens it: its projects (type, name, path,
// GUID), its solution configurations ("Debug|Win32") and, for each project and solution configuration, the
// project configuration it maps to and whether the project builds in it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace DevEnv
{
    public class SolutionFile
    {
        public class Entry
        {
            public string TypeGuid;
            public string Name;
            public string FullPath;
            public string RelativePath;
            public string Guid;
        }

        public readonly string FullName;
        public readonly List<Entry> Projects = new List<Entry>();
        public readonly List<string> Configurations = new List<string>();
        /// <summary>"{GUID}.Debug|Win32.ActiveCfg" / ".Build.0" -> "Debug|Win32".</summary>
        public readonly Dictionary<string, string> ProjectConfigurations = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public SolutionFile(string fullName)
        {
            FullName = Path.GetFullPath(fullName);
            string section = null;
            foreach (string rawLine in File.ReadAllLines(FullName))
            {
                string line = rawLine.Trim();
                Match project = Regex.Match(line, "^Project\\(\"(\\{[^}]+\\})\"\\)\\s*=\\s*\"([^\"]*)\"\\s*,\\s*\"([^\"]*)\"\\s*,\\s*\"(\\{[^}]+\\})\"");
                if (project.Success)
                {
                    string relative = project.Groups[3].Value;
                    Projects.Add(new Entry
                    {
                        TypeGuid = project.Groups[1].Value.ToUpperInvariant(),
                        Name = project.Groups[2].Value,
                        RelativePath = relative,
                        FullPath = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(FullName), relative.Replace('\\', Path.DirectorySeparatorChar))),
                        Guid = project.Groups[4].Value.ToUpperInvariant()
                    });
                    continue;
                }
                Match sectionStart = Regex.Match(line, "^GlobalSection\\((\\w+)\\)");
                if (sectionStart.Success)
                {
                    section = sectionStart.Groups[1].Value;
                    continue;
                }
                if (line == "EndGlobalSection")
                {
                    section = null;
                    continue;
                }
                int separator = line.IndexOf(" = ", StringComparison.Ordinal);
                if (separator < 0)
                    continue;
                if (section == "SolutionConfigurationPlatforms")
                    Configurations.Add(line.Substring(0, separator).Trim());
                else if (section == "ProjectConfigurationPlatforms")
                    ProjectConfigurations[line.Substring(0, separator).Trim()] = line.Substring(separator + 3).Trim();
            }
        }

        /// <summary>The project configuration ("Debug|Win32") of a project in a solution configuration, or null.</summary>
        public string ProjectConfiguration(Entry project, string solutionConfiguration)
        {
            string value;
            return ProjectConfigurations.TryGetValue(project.Guid + "." + solutionConfiguration + ".ActiveCfg", out value) ? value : null;
        }

        public bool ShouldBuild(Entry project, string solutionConfiguration)
        {
            return ProjectConfigurations.ContainsKey(project.Guid + "." + solutionConfiguration + ".Build.0");
        }
    }
}
