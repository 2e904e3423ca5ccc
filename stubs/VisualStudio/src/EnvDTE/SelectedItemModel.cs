// Stands in for Visual Studio: one selected node of the solution tree (EnvDTE.SelectedItem): a project or a
// project's file.
using System;
using EnvDTE;

namespace DevEnv
{
    public class SelectedItemModel : SelectedItem
    {
        private readonly EnvDTE.SelectedItems collection;
        private readonly Project project;
        private readonly ProjectItem projectItem;

        public SelectedItemModel(EnvDTE.SelectedItems collection, Project project, ProjectItem projectItem)
        {
            this.collection = collection;
            this.project = project;
            this.projectItem = projectItem;
        }

        public Project Project
        {
            get { return project; }
        }

        public ProjectItem ProjectItem
        {
            get { return projectItem; }
        }

        public string Name
        {
            get { return project != null ? project.Name : projectItem.Name; }
        }

        public EnvDTE.SelectedItems Collection
        {
            get { return collection; }
        }

        public DTE DTE
        {
            get { return collection.DTE; }
        }

        public short InfoCount { get { throw new NotImplementedException(); } }
        object SelectedItem.get_Info(short index) { throw new NotImplementedException(); }
    }
}
