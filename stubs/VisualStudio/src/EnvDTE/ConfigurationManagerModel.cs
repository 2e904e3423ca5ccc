// Stands in for Visual Studio: a project's configurations (EnvDTE.ConfigurationManager): the active one is the
// project configuration the .sln maps the active solution configuration to.
using System;
using System.Collections;
using System.Linq;
using EnvDTE;

namespace DevEnv
{
    public class ConfigurationManagerModel : ConfigurationManager
    {
        private readonly ProjectModel project;

        public ConfigurationManagerModel(ProjectModel project)
        {
            this.project = project;
        }

        /// <summary>The mapped configuration; a project the active solution configuration lacks: ArgumentException.</summary>
        public Configuration ActiveConfiguration
        {
            get
            {
                string active = ((SolutionBuildModel)project.Solution.SolutionBuild).ActiveName;
                string mapped = project.Solution.File.ProjectConfiguration(project.Entry, active);
                if (mapped == null)
                    throw new ArgumentException(project.Name + " has no configuration for " + active);
                return new ConfigurationModel(this, mapped);
            }
        }

        public object SupportedPlatforms
        {
            get { return project.ProjectConfigurations.Select(c => c.Split('|')[1]).Distinct().ToArray(); }
        }

        public int Count
        {
            get { return project.ProjectConfigurations.Count; }
        }

        public object Parent
        {
            get { return project; }
        }

        public DTE DTE { get { throw new NotImplementedException(); } }
        public object PlatformNames { get { throw new NotImplementedException(); } }
        public object ConfigurationRowNames { get { throw new NotImplementedException(); } }
        public IEnumerator GetEnumerator() { throw new NotImplementedException(); }
        public Configuration Item(object index, string Platform) { throw new NotImplementedException(); }
        public Configurations ConfigurationRow(string Name) { throw new NotImplementedException(); }
        public Configurations AddConfigurationRow(string NewName, string ExistingName, bool Propagate) { throw new NotImplementedException(); }
        public void DeleteConfigurationRow(string Name) { throw new NotImplementedException(); }
        public Configurations Platform(string Name) { throw new NotImplementedException(); }
        public Configurations AddPlatform(string NewName, string ExistingName, bool Propagate) { throw new NotImplementedException(); }
        public void DeletePlatform(string Name) { throw new NotImplementedException(); }
    }
}
