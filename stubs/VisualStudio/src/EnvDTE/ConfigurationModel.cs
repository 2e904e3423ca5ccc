// Stands in for Visual Studio: one configuration of a project (EnvDTE.Configuration), "Debug|Win32".
using System;
using EnvDTE;

namespace DevEnv
{
    public class ConfigurationModel : Configuration
    {
        private readonly ConfigurationManager collection;
        private readonly string[] parts;

        public ConfigurationModel(ConfigurationManager collection, string name)
        {
            this.collection = collection;
            parts = name.Split('|');
        }

        public string ConfigurationName
        {
            get { return parts[0]; }
        }

        public string PlatformName
        {
            get { return parts[1]; }
        }

        public ConfigurationManager Collection
        {
            get { return collection; }
        }

        public DTE DTE { get { throw new NotImplementedException(); } }
        public vsConfigurationType Type { get { throw new NotImplementedException(); } }
        public object Owner { get { throw new NotImplementedException(); } }
        public Properties Properties { get { throw new NotImplementedException(); } }
        public bool IsBuildable { get { throw new NotImplementedException(); } }
        public bool IsRunable { get { throw new NotImplementedException(); } }
        public bool IsDeployable { get { throw new NotImplementedException(); } }
        public object Object { get { throw new NotImplementedException(); } }
        object Configuration.get_Extender(string ExtenderName) { throw new NotImplementedException(); }
        public object ExtenderNames { get { throw new NotImplementedException(); } }
        public string ExtenderCATID { get { throw new NotImplementedException(); } }
        public OutputGroups OutputGroups { get { throw new NotImplementedException(); } }
    }
}
