// Stands in for Visual Studio: the VC project engine's compiler tool (VCCLCompilerTool and its rule storage
// IVCRulePropertyStorage, both the project's own declarations) of a configuration, or of one file in it.
// Every ClCompile setting is read from the .vcxproj, evaluated (macros, "%(Name)" of the definitions).

using System;
using CompileAsOptions = Microsoft.VisualStudio.VCProjectEngine.CompileAsOptions;

namespace DevEnv
{
    [PresentedAs("VCCLCompilerTool", "IVCRulePropertyStorage")]
    public class VCCLCompilerToolObject
    {
        private readonly VcxprojFile project;
        private readonly string configuration;
        private readonly VcxprojItem item;

        /// <param name="item">null for the configuration's own tool.</param>
        public VCCLCompilerToolObject(VcxprojFile project, string configuration, VcxprojItem item)
        {
            this.project = project;
            this.configuration = configuration;
            this.item = item;
        }

        public string GetEvaluatedPropertyValue(string bstrPropertyName)
        {
            return project.GetToolSetting(configuration, "ClCompile", bstrPropertyName, item);
        }

        /// <summary>/J among the additional options.</summary>
        public bool DefaultCharIsUnsigned
        {
            get { return (" " + GetEvaluatedPropertyValue("AdditionalOptions") + " ").Contains(" /J "); }
            set { throw new NotImplementedException(); }
        }

        public bool OpenMP
        {
            get { return GetEvaluatedPropertyValue("OpenMPSupport").Equals("true", StringComparison.OrdinalIgnoreCase); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>ObjectFileName, by default $(IntDir) as Visual Studio has it; left unevaluated, as the engine gives it.</summary>
        public string ObjectFile
        {
            get
            {
                string objectFile = GetEvaluatedPropertyValue("ObjectFileName");
                return string.IsNullOrEmpty(objectFile) ? "$(IntDir)" : objectFile;
            }
            set { throw new NotImplementedException(); }
        }

        public CompileAsOptions CompileAs
        {
            get
            {
                switch (GetEvaluatedPropertyValue("CompileAs").ToLowerInvariant())
                {
                    case "compileasc": return CompileAsOptions.compileAsC;
                    case "compileascpp": return CompileAsOptions.compileAsCPlusPlus;
                    default: return CompileAsOptions.compileAsDefault;
                }
            }
            set { throw new NotImplementedException(); }
        }

        /// <summary>The /Wp64 switch of old projects, among the additional options.</summary>
        public bool Detect64BitPortabilityProblems
        {
            get { return (" " + GetEvaluatedPropertyValue("AdditionalOptions") + " ").Contains(" /Wp64 "); }
            set { throw new NotImplementedException(); }
        }
    }
}
