/*
 * Abstracts the queries on the IDE's C++ project model that analysis needs for each item. These
 * cover whether a project or file is C/C++, compiler settings such as unsigned char and OpenMP,
 * include directories, object-file names and the project's custom build step.
 */
using System.Collections.Generic;
using EnvDTE;
using EnvDTE80;
using Microsoft.Build;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Execution;
using Microsoft.Build.Construction;
using Microsoft.Build.Logging;
using Project = EnvDTE.Project;
using ProjectItem = EnvDTE.ProjectItem;

namespace BelraVex.ObmeRix
{
    public interface IMSVSProjectEngine
    {
        void AssignHandlersToVCProjectContextMenuItems      ();
        bool IsCPPHeader                   (ProjectItem projectItem);
        bool IsCPPSource                   (ProjectItem projectItem);
        bool IsCompilerRight               (ProjectItem projectItem);
        bool IsCppProject                  (Project prj);
        /// <summary>
        /// Any implementation must assign the out name before returning, even when it returns
        /// false.
        /// </summary>
        bool IsSourceFileForPrecompiledHeaderGeneration(ProjectItem item, string PrecompiledHeaderOutput, out string precompiledHeaderName);
        bool IsUnsignedCharActive          (ProjectItem item , string CompilerCommandLine);
        bool IsOpenMPDisabled              (ProjectItem item);
        
        string GetPreprocessorInstallDir   (ProjectItem item);
        string GetObjectFileNameForProjectItem (ProjectItem projectitem);
        List<string> GetSystemIncludes     (ProjectItem item);
        List<string> GetAdditionalIncludeDirectories (ProjectItem item);

        /// <summary>
        /// Both values come back through out parameters, so every return path of an implementation
        /// must assign each of them.
        /// </summary>
        void GetCustomBuildStepArgs        (Project project, out string commandLine, out string toolPath);
    }
}
