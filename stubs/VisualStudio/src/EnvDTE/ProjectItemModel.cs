// Stands in for Visual Studio: a file of a project (EnvDTE.ProjectItem): its name and path, its project and,
// as Object, its VC file (VCFile, presented by VCInterop) or its C# item (VSLangProj.VSProjectItem). A C#
// file's Properties hold its BuildAction (Compile).
using System;
using System.Collections.Generic;
using System.IO;
using EnvDTE;

namespace DevEnv
{
    public class ProjectItemModel : ProjectItem
    {
        public const string PhysicalFileKind = "{6BB5F8EE-4483-11D3-8BCF-00C04F8EC28C}";

        private readonly ProjectModel project;
        private readonly string fullPath;
        private readonly ProjectItemsModel children;

        public ProjectItemModel(ProjectModel project, string fullPath, object vcFile)
        {
            this.project = project;
            this.fullPath = fullPath;
            Object = vcFile;
            children = new ProjectItemsModel(project, new List<ProjectItem>());
        }

        public object Object { get; set; }

        public string Name
        {
            get { return Path.GetFileName(fullPath); }
            set { throw new NotImplementedException(); }
        }

        string ProjectItem.get_FileNames(short index)
        {
            return fullPath;
        }

        public short FileCount
        {
            get { return 1; }
        }

        public string Kind
        {
            get { return PhysicalFileKind; }
        }

        public Project ContainingProject
        {
            get { return project; }
        }

        public ProjectItems Collection
        {
            get { return project.ProjectItems; }
        }

        /// <summary>A file has no items of its own.</summary>
        public ProjectItems ProjectItems
        {
            get { return children; }
        }

        public DTE DTE
        {
            get { return project.DTE; }
        }

        /// <summary>
        /// A C# file's properties, in the order the C# project system gives them (BuildAction 6th, 1 = Compile): the
        /// package (VCsProjectEngine.GetPropertyValue) reads Item(6) before it looks for the name, and an index past
        /// Count throws. A C++ file has none here.
        /// </summary>
        public Properties Properties
        {
            get
            {
                if (project.Kind != ProjectModel.CSharpKind)
                    return null;
                return new PropertiesModel(this, "FileName", Name, "FullPath", fullPath, "LocalPath", fullPath, "URL", new Uri(fullPath).AbsoluteUri,
                                           "Extension", Path.GetExtension(fullPath), "BuildAction", 1, "CustomTool", string.Empty, "SubType", "Code");
            }
        }

        public bool IsDirty { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        bool ProjectItem.get_IsOpen(string ViewKind) { throw new NotImplementedException(); }
        object ProjectItem.get_Extender(string ExtenderName) { throw new NotImplementedException(); }
        public object ExtenderNames { get { throw new NotImplementedException(); } }
        public string ExtenderCATID { get { throw new NotImplementedException(); } }
        public bool Saved { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public ConfigurationManager ConfigurationManager { get { throw new NotImplementedException(); } }
        public FileCodeModel FileCodeModel { get { throw new NotImplementedException(); } }
        public EnvDTE.Document Document { get { throw new NotImplementedException(); } }
        public Project SubProject { get { throw new NotImplementedException(); } }
        public bool SaveAs(string NewFileName) { throw new NotImplementedException(); }
        public Window Open(string ViewKind) { throw new NotImplementedException(); }
        public void Remove() { throw new NotImplementedException(); }
        public void ExpandView() { throw new NotImplementedException(); }
        public void Save(string FileName) { throw new NotImplementedException(); }
        public void Delete() { throw new NotImplementedException(); }
    }
}
