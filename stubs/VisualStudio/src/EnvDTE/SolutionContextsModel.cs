// Stands in for Visual Studio: the project contexts of a solution configuration (EnvDTE.SolutionContexts),
// one per project of the .sln, 1-based or by the project's unique name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EnvDTE;

namespace DevEnv
{
    public class SolutionContextsModel : SolutionContexts
    {
        private readonly SolutionConfiguration parent;
        private readonly List<SolutionContextModel> contexts;

        public SolutionContextsModel(SolutionConfiguration parent, SolutionModel solution, string solutionConfiguration)
        {
            this.parent = parent;
            contexts = solution.File.Projects.Select(p => new SolutionContextModel(this, solution.File, p, solutionConfiguration)).ToList();
        }

        public int Count
        {
            get { return contexts.Count; }
        }

        public SolutionContext Item(object index)
        {
            string name = index as string;
            int i = name != null ? contexts.FindIndex(c => c.ProjectName.Equals(name, StringComparison.OrdinalIgnoreCase)) + 1 : Convert.ToInt32(index);
            if (i < 1 || i > contexts.Count)
                throw new ArgumentException("No project context " + index);
            return contexts[i - 1];
        }

        public IEnumerator GetEnumerator()
        {
            return contexts.GetEnumerator();
        }

        public SolutionConfiguration Parent
        {
            get { return parent; }
        }

        public DTE DTE { get { throw new NotImplementedException(); } }
    }
}
