// Stands in for Visual Studio: a project of the open solution (EnvDTE.Project). A C++ project's Object is its
// VC project (VCProject, presented by VCInterop) and its items are the .vcxproj's ClCompile/ClInclude files;
// a C# project's items are the .csproj's Compile files; any other kind (a solution folder, ...) has no items.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using EnvDTE;

namespace DevEnv
{
    public class ProjectModel : Project
    {
        public const string CppKind = "{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}";
        public const string CSharpKind = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";

        public readonly SolutionModel Solution;
        public readonly SolutionFile.Entry Entry;
        public readonly VcxprojFile Vcxproj;
        /// <summary>"Debug|Win32", ... (a C# project's "Debug|Any CPU" as the .sln names them).</summary>
        public readonly List<string> ProjectConfigurations = new List<string>();

        private readonly object vcProject;
        private readonly ProjectItemsModel items;
        private readonly ConfigurationManagerModel configurationManager;

        public ProjectModel(SolutionModel solution, SolutionFile.Entry entry)
        {
            Solution = solution;
            Entry = entry;
            List<ProjectItem> files = new List<ProjectItem>();
            items = new ProjectItemsModel(this, files);
            if (entry.TypeGuid == CppKind)
            {
                Vcxproj = new VcxprojFile(entry.FullPath, Path.GetDirectoryName(solution.File.FullName) + Path.DirectorySeparatorChar);
                ProjectConfigurations.AddRange(Vcxproj.Configurations);
                VCProjectObject vc = new VCProjectObject(Vcxproj);
                vcProject = VCInterop.Present(vc);
                foreach (VcxprojItem item in Vcxproj.Items)
                    files.Add(new ProjectItemModel(this, item.FullPath, VCInterop.Present(new VCFileObject(Vcxproj, item, vc))));
            }
            else if (entry.TypeGuid == CSharpKind)
            {
                XNamespace ns = "http://schemas.microsoft.com/developer/msbuild/2003";
                XDocument csproj = XDocument.Load(entry.FullPath);
                foreach (XElement compile in csproj.Root.Elements(ns + "ItemGroup").SelectMany(g => g.Elements(ns + "Compile")))
                {
                    string path = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(entry.FullPath), ((string)compile.Attribute("Include")).Replace('\\', Path.DirectorySeparatorChar)));
                    ProjectItemModel file = new ProjectItemModel(this, path, null);
                    file.Object = new CsProjectItemObject(file);
                    files.Add(file);
                }
                foreach (string configuration in solution.File.Configurations)
                {
                    string mapped = solution.File.ProjectConfiguration(entry, configuration);
                    if (mapped != null && !ProjectConfigurations.Contains(mapped))
                        ProjectConfigurations.Add(mapped);
                }
            }
            configurationManager = new ConfigurationManagerModel(this);
        }

        public string Name
        {
            get { return Entry.Name; }
            set { throw new NotImplementedException(); }
        }

        public string Kind
        {
            get { return Entry.TypeGuid; }
        }

        public string FullName
        {
            get { return Entry.FullPath; }
        }

        public string FileName
        {
            get { return Entry.FullPath; }
        }

        /// <summary>The project's path relative to the solution folder, as Visual Studio names it.</summary>
        public string UniqueName
        {
            get { return Entry.RelativePath; }
        }

        public object Object
        {
            get { return vcProject; }
        }

        public ProjectItems ProjectItems
        {
            get { return items; }
        }

        public ConfigurationManager ConfigurationManager
        {
            get { return configurationManager; }
        }

        public DTE DTE
        {
            get { return Solution.DTE; }
        }

        public EnvDTE.Projects Collection
        {
            get { return Solution.Projects; }
        }

        public bool IsDirty { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public Properties Properties { get { throw new NotImplementedException(); } }
        object Project.get_Extender(string ExtenderName) { throw new NotImplementedException(); }
        public object ExtenderNames { get { throw new NotImplementedException(); } }
        public string ExtenderCATID { get { throw new NotImplementedException(); } }
        public bool Saved { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public Globals Globals { get { throw new NotImplementedException(); } }
        public ProjectItem ParentProjectItem { get { throw new NotImplementedException(); } }
        public CodeModel CodeModel { get { throw new NotImplementedException(); } }
        public void SaveAs(string NewFileName) { throw new NotImplementedException(); }
        public void Save(string FileName) { throw new NotImplementedException(); }
        public void Delete() { throw new NotImplementedException(); }
    }
}
