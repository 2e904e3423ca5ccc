// Stands in for Visual Studio: the solution's projects (EnvDTE.Projects), 1-based or by unique name.
using System;
using System.Collections;
using System.Collections.Generic;
using EnvDTE;

namespace DevEnv
{
    public class ProjectsModel : EnvDTE.Projects
    {
        private readonly DTE dte;
        private readonly List<Project> projects;

        public ProjectsModel(DTE dte, List<Project> projects)
        {
            this.dte = dte;
            this.projects = projects;
        }

        public int Count
        {
            get { return projects.Count; }
        }

        public DTE DTE
        {
            get { return dte; }
        }

        public Project Item(object index)
        {
            string name = index as string;
            if (name != null)
            {
                Project found = projects.Find(p => p.UniqueName.Equals(name, StringComparison.OrdinalIgnoreCase) || p.Name == name);
                if (found == null)
                    throw new ArgumentException("No project " + name);
                return found;
            }
            int i = Convert.ToInt32(index);
            if (i < 1 || i > projects.Count)
                throw new ArgumentException("No project at " + i);
            return projects[i - 1];
        }

        public IEnumerator GetEnumerator()
        {
            return projects.GetEnumerator();
        }

        public DTE Parent { get { throw new NotImplementedException(); } }
        public Properties Properties { get { throw new NotImplementedException(); } }
        public string Kind { get { throw new NotImplementedException(); } }
    }
}
