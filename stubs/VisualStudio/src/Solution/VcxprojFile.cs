// Stands in for Visual Studio: the VC project engine's reading of a .vcxproj (MSBuild XML), as far as the
// package asks for it: the project configurations (ProjectConfiguration items), the properties of each
// configuration (PropertyGroups, with their Conditions on Configuration and Platform), the ClCompile
// definitions of each configuration (ItemDefinitionGroup) and the ClCompile/ClInclude items with their own
// metadata. Imports (Microsoft.Cpp.*.props/targets) are not read: what they would define is empty here,
// except the defaults Visual Studio gives IntDir and OutDir (with this system's folder separator) and
// VCInstallDir and IncludePath (the C++ tools of VCInstallation).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace DevEnv
{
    public class VcxprojFile
    {
        static readonly XNamespace ns = "http://schemas.microsoft.com/developer/msbuild/2003";

        public readonly string FullName;
        public readonly string SolutionDir;
        /// <summary>"Debug|Win32", ... in the order of the ProjectConfiguration items.</summary>
        public readonly List<string> Configurations = new List<string>();
        /// <summary>Compiled (ClCompile) and header (ClInclude) files, full paths, in the project's order.</summary>
        public readonly List<VcxprojItem> Items = new List<VcxprojItem>();

        private readonly XDocument document;

        public VcxprojFile(string fullName, string solutionDir)
        {
            FullName = Path.GetFullPath(fullName);
            SolutionDir = solutionDir;
            document = XDocument.Load(FullName);
            foreach (XElement configuration in Elements("ItemGroup", "ProjectConfiguration"))
                Configurations.Add((string)configuration.Attribute("Include"));
            foreach (XElement item in Elements("ItemGroup", "ClCompile").Concat(Elements("ItemGroup", "ClInclude")))
            {
                string include = (string)item.Attribute("Include");
                string path = Path.GetFullPath(Path.Combine(ProjectDir, include.Replace('\\', Path.DirectorySeparatorChar)));
                Items.Add(new VcxprojItem(path, item.Name.LocalName == "ClCompile", item));
            }
        }

        public string ProjectDir
        {
            get { return Path.GetDirectoryName(FullName) + Path.DirectorySeparatorChar; }
        }

        public string ProjectName
        {
            get { return Path.GetFileNameWithoutExtension(FullName); }
        }

        /// <summary>
        /// A property of the configuration ("Debug|Win32"): the last value the PropertyGroups give it, then
        /// Visual Studio's own macros and defaults; "" when nothing defines it.
        /// </summary>
        public string GetProperty(string configuration, string name)
        {
            string value = null;
            foreach (XElement group in document.Root.Elements(ns + "PropertyGroup"))
            {
                if (!ConditionHolds(group, configuration))
                    continue;
                foreach (XElement property in group.Elements(ns + name))
                {
                    if (ConditionHolds(property, configuration))
                        value = property.Value;
                }
            }
            if (value != null)
                return Evaluate(configuration, value);

            string[] parts = configuration.Split('|');
            string separator = Path.DirectorySeparatorChar.ToString();
            switch (name)
            {
                case "Configuration": return parts[0];
                case "Platform": return parts[1];
                case "ConfigurationName": return parts[0];
                case "PlatformName": return parts[1];
                case "ProjectDir": return ProjectDir;
                case "ProjectName": return ProjectName;
                case "TargetName": return ProjectName;
                case "ProjectPath": return FullName;
                case "ProjectFileName": return Path.GetFileName(FullName);
                case "MSBuildProjectDirectory": return Path.GetDirectoryName(FullName);
                case "SolutionDir": return SolutionDir;
                case "OutDir": return Evaluate(configuration, parts[1] == "Win32" ? "$(SolutionDir)$(Configuration)" + separator : "$(SolutionDir)$(Platform)" + separator + "$(Configuration)" + separator);
                case "VCInstallDir": return VCInstallation.InstallDir(GetProperty(configuration, "PlatformToolset"));
                case "IncludePath": return Evaluate(configuration, "$(VCInstallDir)include");
                case "IntDir": return Evaluate(configuration, parts[1] == "Win32" ? "$(Configuration)" + separator : "$(Platform)" + separator + "$(Configuration)" + separator);
            }
            return Environment.GetEnvironmentVariable(name) ?? string.Empty;
        }

        /// <summary>
        /// A ClCompile (or CustomBuildStep, ...) setting of the configuration: the item's own metadata over the
        /// ItemDefinitionGroup's, "%(Name)" in the item's value standing for the definition's value.
        /// </summary>
        public string GetToolSetting(string configuration, string tool, string name, VcxprojItem item)
        {
            string definition = null;
            foreach (XElement group in document.Root.Elements(ns + "ItemDefinitionGroup"))
            {
                if (!ConditionHolds(group, configuration))
                    continue;
                foreach (XElement toolElement in group.Elements(ns + tool))
                {
                    foreach (XElement setting in toolElement.Elements(ns + name))
                    {
                        if (ConditionHolds(setting, configuration))
                            definition = setting.Value.Replace("%(" + name + ")", definition ?? string.Empty);
                    }
                }
            }
            string value = definition;
            if (item != null)
            {
                foreach (XElement setting in item.Element.Elements(ns + name))
                {
                    if (ConditionHolds(setting, configuration))
                        value = setting.Value.Replace("%(" + name + ")", definition ?? string.Empty);
                }
            }
            return value == null ? string.Empty : Evaluate(configuration, value);
        }

        /// <summary>Expands $(Name) by the configuration's properties and the environment.</summary>
        public string Evaluate(string configuration, string text)
        {
            if (string.IsNullOrEmpty(text))
                return text ?? string.Empty;
            return Regex.Replace(text, @"\$\(([A-Za-z_][A-Za-z0-9_]*)\)", m => GetProperty(configuration, m.Groups[1].Value));
        }

        private IEnumerable<XElement> Elements(string group, string name)
        {
            return document.Root.Elements(ns + group).SelectMany(g => g.Elements(ns + name));
        }

        /// <summary>
        /// The Conditions Visual Studio writes: '$(Configuration)|$(Platform)'=='Debug|Win32' (also with !=);
        /// an element without one always holds.
        /// </summary>
        private bool ConditionHolds(XElement element, string configuration)
        {
            string condition = (string)element.Attribute("Condition");
            if (string.IsNullOrWhiteSpace(condition))
                return true;
            string[] parts = configuration.Split('|');
            string expanded = condition.Replace("$(Configuration)", parts[0]).Replace("$(Platform)", parts[1]);
            Match match = Regex.Match(expanded, @"^\s*'([^']*)'\s*(==|!=)\s*'([^']*)'\s*$");
            if (!match.Success)
                return false;
            bool equal = string.Equals(match.Groups[1].Value, match.Groups[3].Value, StringComparison.OrdinalIgnoreCase);
            return match.Groups[2].Value == "==" ? equal : !equal;
        }
    }
}
