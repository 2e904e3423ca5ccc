// Stands in for Visual Studio: a solution configuration (EnvDTE80.SolutionConfiguration2), "Debug" on
// "Win32", with the project contexts the .sln gives it.
using System;
using EnvDTE;
using EnvDTE80;

namespace DevEnv
{
    public class SolutionConfigurationModel : SolutionConfiguration2
    {
        private readonly SolutionConfigurationsModel collection;
        private readonly string fullName;

        public SolutionConfigurationModel(SolutionConfigurationsModel collection, string fullName)
        {
            this.collection = collection;
            this.fullName = fullName;
        }

        public string Name
        {
            get { return fullName.Split('|')[0]; }
        }

        public string PlatformName
        {
            get { return fullName.Split('|')[1]; }
        }

        public SolutionContexts SolutionContexts
        {
            get { return new SolutionContextsModel(this, ((SolutionBuildModel)collection.Parent).Solution, fullName); }
        }

        public SolutionConfigurations Collection
        {
            get { return collection; }
        }

        public void Activate()
        {
            ((SolutionBuildModel)collection.Parent).ActiveName = fullName;
        }

        public DTE DTE { get { throw new NotImplementedException(); } }
        public void Delete() { throw new NotImplementedException(); }
    }
}
