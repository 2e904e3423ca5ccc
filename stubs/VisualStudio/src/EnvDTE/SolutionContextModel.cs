// Stands in for Visual Studio: a project in a solution configuration (EnvDTE.SolutionContext): its project
// configuration and whether it builds there, as the .sln says.
using System;
using EnvDTE;

namespace DevEnv
{
    public class SolutionContextModel : SolutionContext
    {
        private readonly SolutionContexts collection;
        private readonly SolutionFile file;
        private readonly SolutionFile.Entry project;
        private readonly string solutionConfiguration;

        public SolutionContextModel(SolutionContexts collection, SolutionFile file, SolutionFile.Entry project, string solutionConfiguration)
        {
            this.collection = collection;
            this.file = file;
            this.project = project;
            this.solutionConfiguration = solutionConfiguration;
        }

        /// <summary>The project's unique name (its path relative to the solution).</summary>
        public string ProjectName
        {
            get { return project.RelativePath; }
        }

        public string ConfigurationName
        {
            get { return (file.ProjectConfiguration(project, solutionConfiguration) ?? "|").Split('|')[0]; }
            set { throw new NotImplementedException(); }
        }

        public string PlatformName
        {
            get { return (file.ProjectConfiguration(project, solutionConfiguration) ?? "|").Split('|')[1]; }
        }

        public bool ShouldBuild
        {
            get { return file.ShouldBuild(project, solutionConfiguration); }
            set { throw new NotImplementedException(); }
        }

        public SolutionContexts Collection
        {
            get { return collection; }
        }

        public DTE DTE { get { throw new NotImplementedException(); } }
        public bool ShouldDeploy { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    }
}
