/*
 * Describes one source file analysed outside a project and exposes its public fields through the
 * interface methods. Most methods ignore their arguments and return a field as is.
 * GetPreprocessorInstallDir and GetCompilationParams return null, GetProjectName returns an empty
 * string, and IsCompilerRight always returns true.
 */
using System.Collections.Generic;

namespace BelraVex.ObmeRix
{
    public class StandaloneProjectItem : ICppSourceFileItem, IIndividualFileItem, IProcessableItem
    {
        public string SourcefileName;
        public string PreprocessedFilename;
        public string Language;
        public bool DefCharIsUnsigned;
        public string Platfrom;
        public List<string> SystemInclRoot;
        public PreprocessorEnum Preprocessor;

        public PreprocessorEnum GetInitialPreprocessor()
        {
            return Preprocessor;
        }

        /// <summary>
        /// ComLine is ignored; the result depends only on DefCharIsUnsigned, giving funsigned-char=
        /// true when it is set.
        /// </summary>
        public string GetUnsignedChar(string ComLine)
        {
            return "funsigned-char= " + (DefCharIsUnsigned ? "true" : "false");
        }

        public List<string> GetExcludeDirsFromIncludes(string VCInstDir)
        {
            return SystemInclRoot;
        }

        public string GetPreprocessorInstallDir()
        {
            return null;
        }

        public string GetPlatformName(string VCInstDir)
        {
            return Platfrom;
        }

        public string GetPreprocessedFileName()
        {
            return PreprocessedFilename;
        }

        public string GetCompilationParams(string CurPlatform, string IFileName, PreprocessorEnum preprocessor)
        {
            return null;
        }

        public string GetProjectName()
        {
            return string.Empty;
        }

        public bool IsCompilerRight()
        {
            return true;
        }

        public string GetSourceFileName()
        {
            return SourcefileName;
        }
    }
}
