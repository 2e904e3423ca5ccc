// Stands in for Visual Studio: a VC project (VCProject, the project's own declaration, on the engine's
// VCProjectItem), the Object of a C++ EnvDTE.Project: its configurations from the .vcxproj and its engine.
using System;

namespace DevEnv
{
    [PresentedAs("VCProject")]
    public class VCProjectObject
    {
        private static readonly VCProjectEngineObject engine = new VCProjectEngineObject();
        private readonly VCCollection configurations = new VCCollection();

        public VCProjectObject(VcxprojFile project)
        {
            foreach (string name in project.Configurations)
                configurations.Add(name, new VCConfigurationObject(project, name));
        }

        public object Configurations
        {
            get { return configurations; }
        }

        public object VCProjectEngine
        {
            get { return engine; }
        }
    }
}
