// Stands in for Visual Studio: the open solution (EnvDTE80.Solution2, DTE.Solution), read from the .sln
// given to the host: its projects (C++ .vcxproj, C# .csproj, others by kind only) and its build
// configurations. With no .sln the solution is closed (IsOpen false, no projects).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace DevEnv
{
    public class SolutionModel : EnvDTE.Solution, Solution2
    {
        private readonly DTE dte;
        private readonly SolutionFile file;
        private readonly ProjectsModel projects;
        private readonly SolutionBuildModel solutionBuild;
        private readonly Dictionary<Project, ProjectHierarchy> hierarchies = new Dictionary<Project, ProjectHierarchy>();

        /// <param name="fullName">The .sln, or null for no open solution.</param>
        public SolutionModel(DTE dte, string fullName)
        {
            this.dte = dte;
            List<Project> loaded = new List<Project>();
            projects = new ProjectsModel(dte, loaded);
            if (fullName != null)
            {
                file = new SolutionFile(fullName);
                foreach (SolutionFile.Entry entry in file.Projects)
                    loaded.Add(new ProjectModel(this, entry));
            }
            solutionBuild = new SolutionBuildModel(this);
        }

        public SolutionFile File
        {
            get { return file; }
        }

        public DTE DTE
        {
            get { return dte; }
        }

        public bool IsOpen
        {
            get { return file != null; }
        }

        public string FullName
        {
            get { return file == null ? string.Empty : file.FullName; }
        }

        public string FileName
        {
            get { return FullName; }
        }

        public EnvDTE.Projects Projects
        {
            get { return projects; }
        }

        public int Count
        {
            get { return projects.Count; }
        }

        public Project Item(object index)
        {
            return projects.Item(index);
        }

        public IEnumerator GetEnumerator()
        {
            return projects.GetEnumerator();
        }

        public SolutionBuild SolutionBuild
        {
            get { return solutionBuild; }
        }

        /// <summary>The project item of a file of one of the solution's projects, or null.</summary>
        public ProjectItem FindProjectItem(string FileName)
        {
            string fullName = Path.GetFullPath(FileName);
            foreach (ProjectModel project in projects)
            {
                foreach (ProjectItem item in project.ProjectItems)
                {
                    if (string.Equals(item.get_FileNames(1), fullName, StringComparison.OrdinalIgnoreCase))
                        return item;
                }
            }
            return null;
        }

        /// <summary>IVsSolution.GetProjectOfUniqueName / GetProjectOfGuid / GetProjectTypeGuid: a project by unique name, path or GUID, or null.</summary>
        public ProjectModel FindProject(string uniqueNameOrPath)
        {
            return projects.Cast<ProjectModel>().FirstOrDefault(p => p.UniqueName.Equals(uniqueNameOrPath, StringComparison.OrdinalIgnoreCase)
                                                                     || p.FullName.Equals(Path.GetFullPath(uniqueNameOrPath), StringComparison.OrdinalIgnoreCase));
        }

        public ProjectModel FindProject(Guid projectGuid)
        {
            return projects.Cast<ProjectModel>().FirstOrDefault(p => new Guid(p.Entry.Guid) == projectGuid);
        }

        public IVsHierarchy Hierarchy(ProjectModel project)
        {
            ProjectHierarchy hierarchy;
            if (!hierarchies.TryGetValue(project, out hierarchy))
                hierarchies[project] = hierarchy = new ProjectHierarchy(project);
            return hierarchy;
        }

        /// <summary>IVsSolution.GetProjectEnum: the loaded projects, of one project type with EPF_MATCHTYPE.</summary>
        public IEnumHierarchies EnumHierarchies(uint flags, Guid projectType)
        {
            bool matchType = (flags & (uint)__VSENUMPROJFLAGS.EPF_MATCHTYPE) != 0;
            return new HierarchyEnumerator(projects.Cast<ProjectModel>()
                .Where(p => !matchType || new Guid(p.Entry.TypeGuid) == projectType)
                .Select(Hierarchy).ToList());
        }

        public DTE Parent { get { throw new NotImplementedException(); } }
        public Properties Properties { get { throw new NotImplementedException(); } }
        public bool IsDirty { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public bool Saved { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public Globals Globals { get { throw new NotImplementedException(); } }
        public AddIns AddIns { get { throw new NotImplementedException(); } }
        public object ExtenderNames { get { throw new NotImplementedException(); } }
        public string ExtenderCATID { get { throw new NotImplementedException(); } }
        public void SaveAs(string FileName) { throw new NotImplementedException(); }
        public Project AddFromTemplate(string FileName, string Destination, string ProjectName, bool Exclusive) { throw new NotImplementedException(); }
        public Project AddFromFile(string FileName, bool Exclusive) { throw new NotImplementedException(); }
        public void Open(string FileName) { throw new NotImplementedException(); }
        public void Close(bool SaveFirst) { throw new NotImplementedException(); }
        public void Remove(Project proj) { throw new NotImplementedException(); }
        public string get_TemplatePath(string projectType) { throw new NotImplementedException(); }
        public object get_Extender(string extenderName) { throw new NotImplementedException(); }
        public void Create(string Destination, string Name) { throw new NotImplementedException(); }
        public string ProjectItemsTemplatePath(string ProjectKind) { throw new NotImplementedException(); }
        public Project AddSolutionFolder(string Name) { throw new NotImplementedException(); }
        public string GetProjectTemplate(string TemplateName, string Language) { throw new NotImplementedException(); }
        public string GetProjectItemTemplate(string TemplateName, string Language) { throw new NotImplementedException(); }
    }
}
