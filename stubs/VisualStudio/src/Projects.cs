// Stands in for Visual Studio: DTE.Solution.Projects, the projects of the open solution.
using System.Collections;
using System.Collections.Generic;

namespace DevEnv
{
    /// <summary>The solution's projects (1-based, as DTE counts).</summary>
    public class Projects
    {
        private readonly List<EnvDTE.Project> projects = new List<EnvDTE.Project>();

        public int Count
        {
            get { return projects.Count; }
        }

        public EnvDTE.Project Item(object index)
        {
            return projects[(int)index - 1];
        }

        public IEnumerator GetEnumerator()
        {
            return projects.GetEnumerator();
        }
    }
}
