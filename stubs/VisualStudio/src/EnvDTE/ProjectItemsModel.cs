// Stands in for Visual Studio: the items of a project or of a file (EnvDTE.ProjectItems), 1-based or by name.
using System;
using System.Collections;
using System.Collections.Generic;
using EnvDTE;

namespace DevEnv
{
    public class ProjectItemsModel : ProjectItems
    {
        private readonly Project project;
        private readonly List<ProjectItem> items;

        public ProjectItemsModel(Project project, List<ProjectItem> items)
        {
            this.project = project;
            this.items = items;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public Project ContainingProject
        {
            get { return project; }
        }

        public ProjectItem Item(object index)
        {
            string name = index as string;
            if (name != null)
            {
                ProjectItem found = items.Find(i => i.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
                if (found == null)
                    throw new ArgumentException("No item " + name);
                return found;
            }
            int i = Convert.ToInt32(index);
            if (i < 1 || i > items.Count)
                throw new ArgumentException("No item at " + i);
            return items[i - 1];
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public object Parent { get { throw new NotImplementedException(); } }
        public DTE DTE { get { throw new NotImplementedException(); } }
        public string Kind { get { throw new NotImplementedException(); } }
        public ProjectItem AddFromFile(string FileName) { throw new NotImplementedException(); }
        public ProjectItem AddFromTemplate(string FileName, string Name) { throw new NotImplementedException(); }
        public ProjectItem AddFromDirectory(string Directory) { throw new NotImplementedException(); }
        public ProjectItem AddFolder(string Name, string Kind) { throw new NotImplementedException(); }
        public ProjectItem AddFromFileCopy(string FilePath) { throw new NotImplementedException(); }
    }
}
