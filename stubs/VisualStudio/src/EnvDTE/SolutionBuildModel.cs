// Stands in for Visual Studio: the solution's build (EnvDTE80.SolutionBuild2): the active solution
// configuration (the .sln's first until one is chosen, by Build.SolutionConfigurations /
// Build.SolutionPlatforms or Activate), its configurations, and Build, which raises BuildBegin, builds
// the C++ projects that build in the active configuration (ProjectBuilder) and raises BuildDone.
using System;
using System.Linq;
using EnvDTE;
using EnvDTE80;

namespace DevEnv
{
    public class SolutionBuildModel : SolutionBuild2
    {
        private readonly SolutionModel solution;
        private readonly SolutionConfigurationsModel configurations;

        /// <summary>The host's BuildEvents raise these (OnBuildBegin, OnBuildDone).</summary>
        public event Action<vsBuildScope, vsBuildAction> BuildBegin;
        public event Action<vsBuildScope, vsBuildAction> BuildDone;
        /// <summary>Each line of the build's output, for the Output window's Build pane.</summary>
        public event Action<string> BuildOutput;

        public SolutionBuildModel(SolutionModel solution)
        {
            this.solution = solution;
            configurations = new SolutionConfigurationsModel(this);
            if (solution.File != null && solution.File.Configurations.Count > 0)
                ActiveName = solution.File.Configurations[0];
        }

        /// <summary>"Debug|Win32".</summary>
        public string ActiveName { get; set; }

        public SolutionModel Solution
        {
            get { return solution; }
        }

        public SolutionConfiguration ActiveConfiguration
        {
            get { return ActiveName == null ? null : new SolutionConfigurationModel(configurations, ActiveName); }
        }

        public SolutionConfigurations SolutionConfigurations
        {
            get { return configurations; }
        }

        /// <summary>Build.SolutionConfigurations: the named configuration, keeping the platform where the solution has it.</summary>
        public bool SelectConfiguration(string configuration)
        {
            string platform = ActiveName == null ? null : ActiveName.Split('|')[1];
            string found = solution.File.Configurations.FirstOrDefault(c => c == configuration + "|" + platform)
                           ?? solution.File.Configurations.FirstOrDefault(c => c.Split('|')[0] == configuration);
            if (found != null)
                ActiveName = found;
            return found != null;
        }

        /// <summary>Build.SolutionPlatforms: the named platform of the active configuration.</summary>
        public bool SelectPlatform(string platform)
        {
            string found = solution.File.Configurations.FirstOrDefault(c => c == ActiveName.Split('|')[0] + "|" + platform);
            if (found != null)
                ActiveName = found;
            return found != null;
        }

        public void Build(bool WaitForBuildToFinish)
        {
            if (BuildBegin != null)
                BuildBegin(vsBuildScope.vsBuildScopeSolution, vsBuildAction.vsBuildActionBuild);
            foreach (ProjectModel project in solution.Projects)
            {
                if (project.Vcxproj != null && solution.File.ShouldBuild(project.Entry, ActiveName))
                    new ProjectBuilder(project, solution.File.ProjectConfiguration(project.Entry, ActiveName), Output).Build();
            }
            if (BuildDone != null)
                BuildDone(vsBuildScope.vsBuildScopeSolution, vsBuildAction.vsBuildActionBuild);
        }

        private void Output(string line)
        {
            if (BuildOutput != null)
                BuildOutput(line);
        }

        public DTE DTE { get { throw new NotImplementedException(); } }
        public EnvDTE.Solution Parent { get { throw new NotImplementedException(); } }
        public BuildDependencies BuildDependencies { get { throw new NotImplementedException(); } }
        public vsBuildState BuildState { get { throw new NotImplementedException(); } }
        public int LastBuildInfo { get { throw new NotImplementedException(); } }
        public object StartupProjects { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public int LastPublishInfo { get { throw new NotImplementedException(); } }
        public vsPublishState PublishState { get { throw new NotImplementedException(); } }
        public void Debug() { throw new NotImplementedException(); }
        public void Deploy(bool WaitForDeployToFinish) { throw new NotImplementedException(); }
        public void Clean(bool WaitForCleanToFinish) { throw new NotImplementedException(); }
        public void Run() { throw new NotImplementedException(); }
        public void BuildProject(string SolutionConfiguration, string ProjectUniqueName, bool WaitForBuildToFinish) { throw new NotImplementedException(); }
        public void Publish(bool WaitForPublishToFinish) { throw new NotImplementedException(); }
        public void PublishProject(string SolutionConfiguration, string ProjectUniqueName, bool WaitForPublishToFinish) { throw new NotImplementedException(); }
        public void DeployProject(string SolutionConfiguration, string ProjectUniqueName, bool WaitForDeployToFinish) { throw new NotImplementedException(); }
    }
}
