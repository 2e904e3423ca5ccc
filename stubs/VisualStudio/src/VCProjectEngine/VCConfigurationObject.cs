// Stands in for Visual Studio: a configuration of a VC project ("Debug|Win32"; VCConfiguration, the
// project's own declaration) with its tools, its rules and its evaluated properties, from the .vcxproj.
using System;

namespace DevEnv
{
    [PresentedAs("VCConfiguration")]
    public class VCConfigurationObject
    {
        private readonly VcxprojFile project;
        private readonly string name;
        private readonly VCCollection tools = new VCCollection();
        private readonly VCCollection rules = new VCCollection();

        public VCConfigurationObject(VcxprojFile project, string name)
        {
            this.project = project;
            this.name = name;
            tools.Add("VCCLCompilerTool", new VCCLCompilerToolObject(project, name, null));
            tools.Add("VCCustomBuildTool", new VCCustomBuildToolObject(project, name));
            rules.Add("ConfigurationDirectories", new VCRuleStorage(project, name));
        }

        public string Name
        {
            get { return name; }
            set { throw new NotImplementedException(); }
        }

        public object Tools
        {
            get { return tools; }
        }

        public object Rules
        {
            get { return rules; }
        }

        public string Evaluate(string In)
        {
            return project.Evaluate(name, In);
        }

        public string GetEvaluatedPropertyValue(string bstrPropertyName)
        {
            return project.GetProperty(name, bstrPropertyName);
        }
    }
}
