/*
 * Extends a single-file item with what preprocessing a C/C++ source needs: compiler and platform
 * details, include directories to exclude, the preprocessor's install directory, its initial
 * choice of preprocessor, and the name of the preprocessed output.
 */
using System.Collections.Generic;
using EnvDTE;
using Microsoft.Build;
using Microsoft.Build.Evaluation;
using BelraVex.ObmeRix.CommonTypes;
using Microsoft.VisualStudio.VCProjectEngine;
using Microsoft.VisualStudio.TextManager.Interop;

namespace BelraVex.ObmeRix
{
	public interface ICppSourceFileItem : IIndividualFileItem
	{
		string GetUnsignedChar(string ComLine);
		List<string> GetExcludeDirsFromIncludes(string VCInstDir);
		string GetPreprocessorInstallDir();

		string GetPlatformName(string VCInstDir);
		string GetCompilationParams(string CurPlatform, string IFileName, PreprocessorEnum preprocessor);
		bool IsCompilerRight();
		string GetPreprocessedFileName();
		PreprocessorEnum GetInitialPreprocessor();
	}
}
