/*
 * Describes one source file analyzed outside any project and answers the source-file interfaces
 * from its public fields. Most methods ignore their arguments: the platform and the include
 * exclusions come straight from the fields, and the project name is always empty.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BelraVex.ObmeRix
{
    public class StandaloneProjectItem : ICppSourceFileItem, IIndividualFileItem, IProcessableItem
    {
        public string SourcefileName;
        public string PreprocessedFilename;
        public string Language;
        public Boolean DefCharIsUnsigned;
        public string Platfrom;
        public List<string> SystemInclRoot;
        public PreprocessorEnum Preprocessor;

        #region ICppSourceFileItem members

        public PreprocessorEnum GetInitialPreprocessor()
        {
            return Preprocessor;
        }

        /// <summary>
        /// ComLine is ignored; the result keeps a space after the equals sign, for example
        /// "funsigned-char= true".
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

        /// <summary>
        /// Returns null, not an empty string, whatever the arguments.
        /// </summary>
        public string GetCompilationParams(string CurPlatform, string IFileName, PreprocessorEnum preprocessor)
        {
            return null;
        }

        public string GetProjectName()
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns true for every item, with no check.
        /// </summary>
        public bool IsCompilerRight()
        {
            return true;
        }

        #endregion

        #region IIndividualFileItem
        public string GetSourceFileName()
        {
            return SourcefileName;
        }
        #endregion
    }
}
