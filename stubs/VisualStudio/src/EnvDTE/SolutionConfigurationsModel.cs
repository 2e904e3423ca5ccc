// Stands in for Visual Studio: the solution's configurations (EnvDTE.SolutionConfigurations) as the .sln lists
// them, one per configuration name as Visual Studio counts them ("Debug", "Release"), 1-based.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EnvDTE;

namespace DevEnv
{
    public class SolutionConfigurationsModel : SolutionConfigurations
    {
        private readonly SolutionBuildModel build;

        public SolutionConfigurationsModel(SolutionBuildModel build)
        {
            this.build = build;
        }

        private List<string> Names
        {
            get
            {
                if (build.Solution.File == null)
                    return new List<string>();
                return build.Solution.File.Configurations.GroupBy(c => c.Split('|')[0]).Select(g => g.First()).ToList();
            }
        }

        public int Count
        {
            get { return Names.Count; }
        }

        public SolutionConfiguration Item(object index)
        {
            List<string> names = Names;
            string name = index as string;
            int i = name != null ? names.FindIndex(n => n.Split('|')[0] == name) + 1 : Convert.ToInt32(index);
            if (i < 1 || i > names.Count)
                throw new ArgumentException("No solution configuration " + index);
            return new SolutionConfigurationModel(this, names[i - 1]);
        }

        public IEnumerator GetEnumerator()
        {
            return Names.Select(n => new SolutionConfigurationModel(this, n)).GetEnumerator();
        }

        public SolutionBuild Parent
        {
            get { return build; }
        }

        public DTE DTE { get { throw new NotImplementedException(); } }
        public SolutionConfiguration Add(string NewName, string ExistingName, bool Propagate) { throw new NotImplementedException(); }
    }
}
