/*
 * Wraps one C++ item from the IDE so the rest of the tool can ask about the item without touching
 * the IDE directly. Most build settings (include directories, the unsigned-char option, the
 * preprocessor install directory, compiler checks) are passed on to the package's C++ project
 * engine. Project paths and names come from the shared application instance. Compiler command
 * lines are built by a new MSVCParamsGenerator on each call. The preprocessor choice is fixed when
 * the object is constructed and is only read back afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EnvDTE;

namespace BelraVex.ObmeRix
{
	public class VSPkgCppProjectItem : ICppSourceFileItem, IIndividualFileItem, IProjectContainingItem, IProcessableItem
	{
		public EnvDTE.ProjectItem IDESpecificItem;

		private ObmeRix VsPkgInstance;
		private PreprocessorEnum Preprocessor;

		public PreprocessorEnum GetInitialPreprocessor()
		{
			return Preprocessor;
		}

		public VSPkgCppProjectItem(EnvDTE.ProjectItem item, ObmeRix package, PreprocessorEnum preprocessor)
		{
			IDESpecificItem = item;
			VsPkgInstance = package;
			Preprocessor = preprocessor;
		}

		/// <summary>
		/// Returns the flag text only when the project engine reports unsigned char as active for
		/// this item under the given command line; otherwise returns an empty string, so callers
		/// can append the result without checking it.
		/// </summary>
		public string GetUnsignedChar(string ComLine)
		{
			if (this.VsPkgInstance.CppProjectEngineInstance.IsUnsignedCharActive(this.IDESpecificItem, ComLine))
				return "funsigned-char= true";
			else 
				return string.Empty;
		}

		/// <summary>
		/// Cuts the source path at its last '.', keeps only the bare file name, and places it in
		/// the project directory with an ".i" extension; for example "C:\src\foo.cpp" becomes
		/// "&lt;project dir&gt;\foo.i".
		/// </summary>
		public string GetPreprocessedFileName()
		{
			string srcFile = GetSourceFileName();

			int lastSlash = srcFile.LastIndexOf('.');
			srcFile = srcFile.Remove(lastSlash, srcFile.Length - lastSlash);

			FileInfo fileInfo = new FileInfo(srcFile);
			srcFile = GetVCProjectDir() + Path.DirectorySeparatorChar + fileInfo.Name + ".i";

			return srcFile;
		}

		/// <summary>
		/// Gathers the system includes and then the additional include directories, and passes the
		/// list by reference to Common.FilterOutNonSystemPaths with the install directory and the
		/// containing project's folder, which may change the list in place.
		/// </summary>
		public List<string> GetExcludeDirsFromIncludes(string VCInstDir)
		{
			List<string> needExcludeDirs = new List<string>();

			needExcludeDirs.AddRange(this.VsPkgInstance
				.CppProjectEngineInstance
				.GetSystemIncludes(this.IDESpecificItem));
			needExcludeDirs.AddRange(this.VsPkgInstance
				.CppProjectEngineInstance.GetAdditionalIncludeDirectories(this.IDESpecificItem));

			string projectDir = new FileInfo(
				this.IDESpecificItem.ContainingProject.FullName).DirectoryName;
			Common.FilterOutNonSystemPaths(
				ref needExcludeDirs, VCInstDir, projectDir);

			return needExcludeDirs;
		}

		public string GetPreprocessorInstallDir()
		{
			return this.VsPkgInstance
				.CppProjectEngineInstance.GetPreprocessorInstallDir(this.IDESpecificItem);
		}

		public string GetPlatformName(string VCInstDir)
		{
			return ObmeRix.AppInstance.GetPlatformName(IDESpecificItem);
		}

		public string GetVCProjectDir()
		{
			return GetProjectDir();
		}

        public string GetProjectDir()
        {
            return ObmeRix.AppInstance.GetVCProjectDir(IDESpecificItem);
        }

        public string GetProjectPath()
        {
            return ObmeRix.AppInstance.GetVCProjectPath(IDESpecificItem);
        }

		public string GetCompilationParams(string CurPlatform, string IFileName, PreprocessorEnum preprocessor)
		{
			MSVCParamsGenerator paramsGenerator = new MSVCParamsGenerator(
				IDESpecificItem, CurPlatform, IFileName, preprocessor);

			return paramsGenerator.GenerateCompilerCommandLine();
		}

		public string GetProjectName()
		{
			return ObmeRix.AppInstance.GetProjectName(IDESpecificItem);
		}

		public bool IsCompilerRight()
		{
			return this.VsPkgInstance.CppProjectEngineInstance.IsCompilerRight(IDESpecificItem);
		}
		
		public string GetSourceFileName()
		{
			return Application.GetSourceFilename(IDESpecificItem);
		}
	}
}
