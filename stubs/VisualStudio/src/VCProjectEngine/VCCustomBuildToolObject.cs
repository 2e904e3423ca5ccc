// Stands in for Visual Studio: the VC project engine's custom build step tool of a configuration
// (VCCustomBuildTool, the project's own declaration), read from the .vcxproj's CustomBuildStep definition.
// Visual Studio runs the step's command through cmd.exe.
using System;

namespace DevEnv
{
    [PresentedAs("VCCustomBuildTool")]
    public class VCCustomBuildToolObject
    {
        private readonly VcxprojFile project;
        private readonly string configuration;

        public VCCustomBuildToolObject(VcxprojFile project, string configuration)
        {
            this.project = project;
            this.configuration = configuration;
        }

        public string CommandLine
        {
            get { return project.GetToolSetting(configuration, "CustomBuildStep", "Command", null); }
            set { throw new NotImplementedException(); }
        }

        public string ToolPath
        {
            get { return "cmd.exe"; }
        }
    }
}
