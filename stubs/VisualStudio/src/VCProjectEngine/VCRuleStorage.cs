// Stands in for Visual Studio: a rule of a configuration (IVCRulePropertyStorage, the project's own
// declaration), here ConfigurationDirectories, whose properties (IncludePath, ...) are the configuration's
// evaluated properties in the .vcxproj.

namespace DevEnv
{
    [PresentedAs("IVCRulePropertyStorage")]
    public class VCRuleStorage
    {
        private readonly VcxprojFile project;
        private readonly string configuration;

        public VCRuleStorage(VcxprojFile project, string configuration)
        {
            this.project = project;
            this.configuration = configuration;
        }

        public string GetEvaluatedPropertyValue(string bstrPropertyName)
        {
            return project.GetProperty(configuration, bstrPropertyName);
        }
    }
}
