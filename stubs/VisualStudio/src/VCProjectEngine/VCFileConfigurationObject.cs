// Stands in for Visual Studio: one file's settings in one configuration (VCFileConfiguration, the project's
// own declaration): its compiler tool with the item's own ClCompile metadata, whether it is excluded from the
// build, macro evaluation and its project configuration.
using System;

namespace DevEnv
{
    [PresentedAs("VCFileConfiguration")]
    public class VCFileConfigurationObject
    {
        private readonly VcxprojFile project;
        private readonly VcxprojItem item;
        private readonly VCConfigurationObject projectConfiguration;

        public VCFileConfigurationObject(VcxprojFile project, VcxprojItem item, VCConfigurationObject projectConfiguration)
        {
            this.project = project;
            this.item = item;
            this.projectConfiguration = projectConfiguration;
        }

        /// <summary>The compiler tool for a ClCompile item; a header has none (null).</summary>
        public object Tool
        {
            get { return item.IsCompiled ? new VCCLCompilerToolObject(project, projectConfiguration.Name, item) : null; }
            set { throw new NotImplementedException(); }
        }

        public bool ExcludedFromBuild
        {
            get { return project.GetToolSetting(projectConfiguration.Name, "ClCompile", "ExcludedFromBuild", item).Equals("true", StringComparison.OrdinalIgnoreCase); }
            set { throw new NotImplementedException(); }
        }

        public string Evaluate(string bstrIn)
        {
            return project.Evaluate(projectConfiguration.Name, bstrIn);
        }

        public object ProjectConfiguration
        {
            get { return projectConfiguration; }
        }
    }
}
