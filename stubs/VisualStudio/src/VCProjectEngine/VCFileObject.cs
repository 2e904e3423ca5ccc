// Stands in for Visual Studio: a file of a VC project (VCFile, the project's own declaration, on the engine's
// VCProjectItem): its name, its type by extension and its configurations.
using System;
using System.IO;

namespace DevEnv
{
    [PresentedAs("VCFile")]
    public class VCFileObject
    {
        private readonly VcxprojItem item;
        private readonly VCCollection fileConfigurations = new VCCollection();

        public VCFileObject(VcxprojFile project, VcxprojItem item, VCProjectObject vcProject)
        {
            this.item = item;
            foreach (VCConfigurationObject configuration in vcProject.Configurations as VCCollection)
                fileConfigurations.Add(configuration.Name, new VCFileConfigurationObject(project, item, configuration));
        }

        public string Name
        {
            get { return Path.GetFileName(item.FullPath); }
        }

        public object FileConfigurations
        {
            get { return fileConfigurations; }
        }

        /// <summary>C/C++ code for .c/.cpp/.cxx/.cc, a header for .h/.hpp/.hxx/.hh, as the engine types them.</summary>
        public int FileType
        {
            get
            {
                switch (Path.GetExtension(item.FullPath).ToLowerInvariant())
                {
                    case ".c": case ".cpp": case ".cxx": case ".cc": return 0;
                    case ".h": case ".hpp": case ".hxx": case ".hh": return 2;
                    default: return -1;
                }
            }
            set { throw new NotImplementedException(); }
        }
    }
}
