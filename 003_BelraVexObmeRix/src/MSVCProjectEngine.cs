/*
 * Connects the extension to the Visual C++ project engine. It reads per-file and per-project build
 * settings, decides whether a file or its toolset qualifies for processing, and edits project XML
 * to add or remove build integration. Most queries start from an EnvDTE project item, take its
 * VCFile and resolve a VCFileConfiguration through GetVCFileConfiguration, which matches the name
 * from ObmeRix.AppInstance.GetConfigurationPattern. When nothing resolves, most queries return an
 * empty, false or null result. The two context menu commands are registered in
 * AssignHandlersToVCProjectContextMenuItems, and their visibility and actions both depend on
 * GetEVBENORIntegrationStatusForVCProj. m_ProjectItemsEvents_ItemRemoved sets the
 * ProcessingStarted flag that GetVCFileConfiguration reads when choosing which message to show.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.VCProjectEngine;
using Microsoft.Win32;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix
{
    /// <summary>
    /// Classes, which contains appropriate logic for working with MSVC project engine. 
    /// </summary>
    public class MSVCProjectEngine : IMSVSProjectEngine
    {
        /// <summary>
        /// Command ids passed to ObmeRix.Package.AddCommand.
        /// ProjectNodeTopLeveMenu_BeforeQueryStatus compares CommandID.ID against these two values
        /// to decide which of the two menu items to show.
        /// </summary>
        const int cmdidVCAddMSBuildIntegration = 320;
        const int cmdidVCRemoveMSBuildIntegration = 321;

        VCProjectEngineEvents m_ProjectItemsEvents;

        /// <summary>
        /// Maps a PlatformToolset value to the version key used in the registry path
        /// HKLM\Software\Microsoft\VisualStudio\{version}\Setup\VC read by
        /// GetPreprocessorInstallDir. For example, "v120_xp" resolves to "12.0". Toolsets absent
        /// from this map, such as the driver toolsets in SupportedToolSets, skip the registry read
        /// and fall back to the evaluated VCInstallDir.
        /// </summary>
        Dictionary<string, string> toolsetRegistryPaths
            = new Dictionary<string, string>() {
                { "v80", "8.0"},
                { "v90", "9.0"},
                { "v100", "10.0"},
                { "v110", "11.0"},
                { "v110_xp", "11.0"},
                { "v120", "12.0"},
                { "v120_xp", "12.0"},
                { "v140", "14.0"},
                { "v140_xp", "14.0"}
            };

        /// <summary>
        /// Set of supported toolsets, which are associated with Visual Studio protocol installations.
        /// </summary>
        readonly string[] SupportedToolSets = {
            "v80", //Microsoft Visual C++ 2005
            "v90", //Microsoft Visual C++ 2008
            "v100", //Microsoft Visual C++ 2010
            "v110", //Microsoft Visual C++ 2012
            "v110_xp", //Microsoft Visual C++ 2012 (XP)
            "v110_wp80", //Microsoft Visual C++ 2012 with Windows Phone
            "v120", //Microsoft Visual C++ 2013
            "v120_xp", //Microsoft Visual C++ 2013 (XP)
            "v120_wp80", //Microsoft Visual C++ 2013 with Windows Phone 8.0 
            "v120_wp81", //Microsoft Visual C++ 2013 with Windows Phone 8.1 
            "v140", //Microsoft Visual C++ 2015
            "v140_xp", //additional toolset
            "WindowsApplicationForDrivers8.0", //Visual Studio 2012 & WDK 8.0
            "WindowsKernelModeDriver8.0", //Visual Studio 2012 & WDK 8.0
            "WindowsUserModeDriver8.0", //Visual Studio 2012 & WDK 8.0
            "WindowsApplicationForDrivers8.1", //Visual Studio 2013 & WDK 8.1
            "WindowsKernelModeDriver8.1", //Visual Studio 2013 & WDK 8.1
            "WindowsUserModeDriver8.1", //Visual Studio 2013 & WDK 8.1
            "Windows7.1SDK" //Windows 7.1SDK
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="MSVCProjectEngine" /> class.
        /// </summary>
        public MSVCProjectEngine()
        {
        }

        /// <summary>
        /// Checks whether an option "Unsigned CHAR" is active.
        /// </summary>
        /// <param name="item">Project item.</param>
        /// <param name="CompilerCommandLine">Full compiler command with parameters.</param>
        /// <returns>Status of option.</returns>
        public bool IsUnsignedCharActive(EnvDTE.ProjectItem item, string CompilerCommandLine)
        {
            VCFile vcfile = item.Object as VCFile;

            // Without a file configuration for the current pattern, the option is reported as
            // inactive, whatever the command line says.
            VCFileConfiguration vcFileCfg = GetVCFileConfiguration(item, vcfile);
            if (vcFileCfg == null)
            {
                return false;
            }

            // The project-level cl tool is fetched by name from the configuration's tool
            // collection. Its DefaultCharIsUnsigned counts even when the file-level tool leaves
            // that option off.
            VCConfiguration vcproj_cfg = vcFileCfg.ProjectConfiguration as VCConfiguration;
            VCCLCompilerTool tool_project = (vcproj_cfg.Tools as IVCCollection).Item("VCCLCompilerTool") as VCCLCompilerTool;

            VCCLCompilerTool tool_c_file = null;
            // A file built by any tool other than cl reports false before the command line is
            // examined.
            if (vcFileCfg.Tool is VCCLCompilerTool)
            {
                tool_c_file = vcFileCfg.Tool as VCCLCompilerTool;
            }
            else
            {
                return false;
            }
            
            // The "/J" and "-J" tests compare whole arguments, so only a standalone switch counts.
            string[] cmdArgs = CompilerCommandLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Any one of five sources makes char unsigned: the project setting, the file setting,
            // a standalone /J or -J argument, or the text -funsigned-char anywhere in the command
            // line. For example, "cl /nologo /J a.cpp" splits into four arguments, one of which is
            // "/J", so the result is true. The -funsigned-char test is a substring match, unlike
            // the /J tests.
            if (tool_project.DefaultCharIsUnsigned || 
                tool_c_file.DefaultCharIsUnsigned ||
                Array.IndexOf(cmdArgs, "/J") >= 0 || 
                Array.IndexOf(cmdArgs, "-J") >= 0 ||
                CompilerCommandLine.Contains("-funsigned-char")
               )
                return true;

            return false;
        }

        /// <summary>
        /// Checks whether an option to support OpenMP is disable or not.
        /// </summary>
        /// <param name="item">Project item</param>
        /// <returns>Status of option.</returns>
        public bool IsOpenMPDisabled(EnvDTE.ProjectItem item)
        {
            VCFile vcfile = item.Object as VCFile;

            // A missing file configuration is treated like a file without a cl tool.
            VCFileConfiguration vcFileCfg = GetVCFileConfiguration(item, vcfile);
            if (vcFileCfg == null)
            {
                return true;
            }

            VCCLCompilerTool tool_c_file = null;
            if (vcFileCfg.Tool is VCCLCompilerTool)
            {
                tool_c_file = vcFileCfg.Tool as VCCLCompilerTool;
            }
            // True when the file is not compiled by cl, or when its cl tool has OpenMP off. Only a
            // cl tool with OpenMP enabled yields false.
            return tool_c_file == null || !tool_c_file.OpenMP;
        }

        /// <summary>
        /// Gets the value of VCInstallDir environment variable, which contains the path to the root of preprocessor installation. Overrides if protocol supports WP8.
        /// </summary>
        /// <param name="item">Project item.</param>
        /// <returns>Appropriate path.</returns>
        public string GetPreprocessorInstallDir(EnvDTE.ProjectItem item)
        {
            VCFile vcfile = item.Object as VCFile;
            VCFileConfiguration vcFileCfg = GetVCFileConfiguration(item, vcfile);
            if (vcFileCfg == null)
            {
                return string.Empty;
            }

            Project prj = item.ContainingProject;
            VCConfiguration vcproj_cfg = (VCConfiguration)vcFileCfg.ProjectConfiguration;

            // VCInstallDir is evaluated first. It is the result on every path except two: a
            // non-empty WP80ToolSetPath, or a blank VCInstallDir combined with a registry
            // ProductDir.
            string Include = vcFileCfg.Evaluate("$(VCInstallDir)");

            string Wp80include = vcFileCfg.Evaluate("$(WP80ToolSetPath)");

            // A non-empty WP80ToolSetPath wins over both VCInstallDir and the registry.
            if (! string.IsNullOrEmpty(Wp80include))
            {
                return Wp80include;
            }

            string toolSetVer = vcFileCfg.Evaluate("$(PlatformToolset)");

            // Example: PlatformToolset "v140_xp" maps to "14.0", so ProductDir is read from
            // HKEY_LOCAL_MACHINE\Software\Microsoft\VisualStudio\14.0\Setup\VC. Registry.GetValue
            // returns null when the key is absent, which leaves Include as the result.
            if (!string.IsNullOrEmpty(toolSetVer) && toolsetRegistryPaths.ContainsKey(toolSetVer))
            {
                string productDir = Microsoft.Win32.Registry.GetValue(
                    string.Format("HKEY_LOCAL_MACHINE\\Software\\Microsoft\\VisualStudio\\{0}\\Setup\\VC", toolsetRegistryPaths[toolSetVer]),
                    "ProductDir", null) as string;

                // The registry ProductDir is returned when VCInstallDir is blank. Otherwise the
                // evaluated VCInstallDir is returned.
                if (!string.IsNullOrEmpty(productDir))
                {
                    if (string.IsNullOrWhiteSpace(Include))
                    {
                        return productDir;
                    }
                    else
                    {
                        return Include;
                    }
                }
            }

            return Include;
        }

        /// <summary>
        /// Retrieves the full paths to system headers.
        /// </summary>
        /// <param name="item">Project item.</param>
        /// <returns>Retrieved headers.</returns>
        public List<string> GetSystemIncludes(EnvDTE.ProjectItem item)
        {
            // When no file configuration resolves, the result is an empty list and no exception is
            // thrown.
            var includes = new List<string>();

            VCFile vcfile = item.Object as VCFile;
            VCFileConfiguration vcFileCfg = GetVCFileConfiguration(item, vcfile);
            if (vcFileCfg == null)
            {
                return includes;
            }

            VCConfiguration vcproj_cfg = (VCConfiguration)vcFileCfg.ProjectConfiguration;

            // Throws ObmeRixException when no include rule storage is found (see
            // GetVCIncludeDirs).
            includes.AddRange(GetVCIncludeDirs(vcproj_cfg, item));
            return includes;
        }

        /// <summary>
        /// Reports the custom build tool's command line, with macros expanded by the configuration
        /// that GetVCProjectConfiguration picks, and the tool's ToolPath. Both outputs are empty
        /// strings unless a configuration and a custom build tool are found.
        /// </summary>
        public void GetCustomBuildStepArgs(EnvDTE.Project project, out string args, out string toolPath)
        {
            args = string.Empty;
            toolPath = string.Empty;

            // With no matching configuration there is no custom build step; the out parameters stay
            // empty.
            VCConfiguration vcproj_cfg = GetVCProjectConfiguration(project);
            if (vcproj_cfg == null)
                return;

            // The tool is looked up by name in the configuration's tool collection. A null result
            // after the cast leaves both outputs empty.
            var tool = ((vcproj_cfg.Tools as IVCCollection).Item("VCCustomBuildTool") as VCCustomBuildTool);
            if (tool == null)
                return;

            // Only the command line goes through Evaluate. toolPath is returned as stored, so any
            // macros in it stay unexpanded.
            args = vcproj_cfg.Evaluate(tool.CommandLine);
            toolPath = tool.ToolPath;
        }

        /// <summary>
        /// Retrieves the full paths to additional include directories.
        /// </summary>
        /// <param name="item">Project item.</param>
        /// <returns>Retrieved directories.</returns>
        public List<string> GetAdditionalIncludeDirectories(EnvDTE.ProjectItem item)
        {
            var includes = new List<string>();

            VCFile vcfile = item.Object as VCFile;
            VCFileConfiguration vcFileCfg = GetVCFileConfiguration(item, vcfile);
            if (vcFileCfg == null)
            {
                return includes;
            }

            VCConfiguration vcproj_cfg = (VCConfiguration)vcFileCfg.ProjectConfiguration;

            object tool = (vcproj_cfg.Tools as IVCCollection).Item("VCCLCompilerTool");

            VCCLCompilerTool tool_c_file = null;
            if (vcFileCfg.Tool is VCCLCompilerTool)
            {
                tool_c_file = vcFileCfg.Tool as VCCLCompilerTool;
            }

            // Reads AdditionalIncludeDirectories through the rule storage interface of the
            // file-level cl tool, so the returned value has its macros already evaluated.
            IVCRulePropertyStorage rule = (tool_c_file as IVCRulePropertyStorage);
            string directories = rule.GetEvaluatedPropertyValue("AdditionalIncludeDirectories");
            if (!string.IsNullOrEmpty(directories))
            {
                // Splitting on ';' keeps empty entries. For example, "a;;b;" yields "a", "", "b"
                // and "".
                includes.AddRange(directories.Split(';'));
            }
            
            return includes;
        }
        
        /// <summary>
        /// Assigns handlers to VCProj context menu items responsible of including this project in the EVBENOR studio MS Build integration.
        /// </summary>
        public void AssignHandlersToVCProjectContextMenuItems()
        {
            // Registers both commands with their click handlers, then attaches one shared
            // BeforeQueryStatus handler to each; that handler tells the two apart by CommandID.
            OleMenuCommand addMSBuildIntegrationMenuItem = ObmeRix.Package.AddCommand(cmdidVCAddMSBuildIntegration,
                                                         new EventHandler(AddMSBuildIntegration));
            OleMenuCommand removeMSBuildIntegrationMenuItem = ObmeRix.Package.AddCommand(cmdidVCRemoveMSBuildIntegration,
                                                         new EventHandler(RemoveMSBuildIntegration));

            addMSBuildIntegrationMenuItem.BeforeQueryStatus += ProjectNodeTopLeveMenu_BeforeQueryStatus;
            removeMSBuildIntegrationMenuItem.BeforeQueryStatus += ProjectNodeTopLeveMenu_BeforeQueryStatus;
        }

        /// <summary>
        /// Determines whether the specified project item is CPP header file.
        /// </summary>
        /// <param name="projectItem">Project item.</param>
        /// <returns>
        /// true if file is C/CPP header file; otherwise, false.
        /// </returns>
        public bool IsCPPHeader(ProjectItem projectItem)
        {
            if (projectItem == null)
                return false;

            // Items whose Object is not a VCFile, such as non-VC files or folders, count as not a
            // header.
            var IsCPPHeader = false;
            VCFile vcFileAsVcFile = projectItem.Object as VCFile;
            if (vcFileAsVcFile != null)
            {
                IsCPPHeader = vcFileAsVcFile.FileType == eFileType.eFileTypeCppHeader;
            }

            return IsCPPHeader;
        }

        /// <summary>
        /// Determines whether the specified project item is CPP source file.
        /// </summary>
        /// <param name="projectItem">Project item.</param>
        /// <returns>
        /// true if file is C/CPP source file; otherwise, false.
        /// </returns>
        public bool IsCPPSource(ProjectItem projectItem)
        {
            // The using block ensures the TraceGuard is disposed on every early return below.
            using (new TraceGuard(MethodInfo.GetCurrentMethod().Name, TraceEventType.Verbose))
            {
                if (projectItem == null)
                {
                    TraceGuard.TraceMessage("Project item was null, leaving IsCPPSource with false", TraceEventType.Verbose);
                    return false;
                }

                VCFile vcfile = projectItem.Object as VCFile;

                if (vcfile == null)
                {
                    TraceGuard.TraceMessage("VCFile for" + projectItem.Name + " was null, leaving IsCPPSource with false", TraceEventType.Verbose);
                    return false;
                }

                // The checks run in this order: file type, configuration lookup, build exclusion,
                // then tool type. A file passes only when it is C/C++ code, has a resolved
                // configuration, is not excluded from the build and is compiled by cl.
                if (vcfile.FileType != eFileType.eFileTypeCppCode)
                {
                    TraceGuard.TraceMessage("VCFile " + vcfile.Name + " was not CppCode type, leaving IsCPPSource with false", TraceEventType.Verbose);
                    return false;
                }

                VCFileConfiguration vcFileCfg = GetVCFileConfiguration(projectItem, vcfile);

                if (vcFileCfg == null)
                {
                    TraceGuard.TraceMessage("VCFile " + vcfile.Name + " fileconfig was null, leaving IsCPPSource with false", TraceEventType.Verbose);
                    return false;
                }

                if (vcFileCfg.ExcludedFromBuild)
                {
                    TraceGuard.TraceMessage("Fileconfig for " + vcfile.Name + " was excluded from build, leaving IsCPPSource with false", TraceEventType.Verbose);
                    return false;
                }
                // Reading Tool is guarded, so any exception it raises is treated as "not a source
                // file" rather than being reported.
                try
                {
                    if (!(vcFileCfg.Tool is VCCLCompilerTool))
                    {
                        TraceGuard.TraceMessage("File Compiler tool for " + vcfile.Name + " was null, leaving IsCPPSource with false", TraceEventType.Verbose);
                        return false;
                    }
                }
                catch (Exception)
                {
                    return false;
                }

                TraceGuard.TraceMessage("Leaving IsCPPSource with true for " + vcfile.Name + " as Cpp file", TraceEventType.Verbose);
                return true;
            }
        }

        /// <summary>
        /// Determines whether select compiler corresponds installed tools.
        /// </summary>
        /// <param name="projectItem">Project item.</param>
        /// <returns>
        /// true if select compiler correct; otherwise, false.
        /// </returns>
        public bool IsCompilerRight(ProjectItem projectItem)
        {
            // The check succeeds when the active configuration and the project's VC project engine
            // can be read. Any exception in those reads, including a cast or null failure when
            // Object is not a VCProject, shows the same warning as a missing project and returns
            // false.
            Project project = projectItem.ContainingProject;
            if (project == null)
            {
                Utility.WarningMessage(Resources.SelectVisualCPP);
                return false;
            }
            try
            {
                var activeConfig = project.ConfigurationManager.ActiveConfiguration;
                VCProjectEngine CProjectEngine = (VCProjectEngine)(project.Object as VCProject).VCProjectEngine;
                return true;
            }
            catch (Exception)
            {
                Utility.WarningMessage(Resources.SelectVisualCPP);
                return false;
            }
        }

        /// <summary>
        /// This function used to determine, whether selected project is CPP.
        /// </summary>
        /// <param name="prj">Selected active project in Visual Studio.</param>
        public bool IsCppProject(Project prj)
        {
            // Only the runtime type of the DTE project's Object decides the answer.
            if (!(prj.Object is VCProject))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the cl ObjectFile setting for the file, with macros expanded in the file
        /// configuration. The result is empty when no configuration resolves or the file is not
        /// compiled by cl.
        /// </summary>
        public string GetObjectFileNameForProjectItem(EnvDTE.ProjectItem projectitem)
        {
            VCFile vcfile = projectitem.Object as VCFile;
            VCFileConfiguration vcFileCfg = GetVCFileConfiguration(projectitem, vcfile);

            if (vcFileCfg == null)
            {
                return string.Empty;
            }

            VCCLCompilerTool vcCLCompilerTool = null;

            vcCLCompilerTool = vcFileCfg.Tool as VCCLCompilerTool;

            if (vcCLCompilerTool == null)
                return string.Empty;

            return vcFileCfg.Evaluate(vcCLCompilerTool.ObjectFile);
        }

        /// <summary>
        /// Tells whether this file is the one that creates the precompiled header named by
        /// PrecompiledHeaderOutput, and outputs the configured PrecompiledHeaderFile. The file
        /// qualifies only when its PrecompiledHeader property evaluates to "create" and the .pch
        /// path it would produce, expanded against the project directory, equals the expanded
        /// PrecompiledHeaderOutput, ignoring case.
        /// </summary>
        public bool IsSourceFileForPrecompiledHeaderGeneration(EnvDTE.ProjectItem item, string PrecompiledHeaderOutput, out string CurrentPrecompHeaderFilename)
        {

            VCConfiguration vcproj_cfg;
            VCCLCompilerTool vcCLCompilerTool;
            VCFile vcfile = item.Object as VCFile;

            VCFileConfiguration vcFileCfg = GetVCFileConfiguration(item, vcfile);
            // A missing configuration means the file is not a generation source.
            if (vcFileCfg == null)
            {
                CurrentPrecompHeaderFilename = string.Empty;
                return false;
            }
            vcproj_cfg = (VCConfiguration)vcFileCfg.ProjectConfiguration;

            vcCLCompilerTool = vcFileCfg.Tool as VCCLCompilerTool;

            string PrecompFilename;
            string SourceFileName = Application.GetSourceFilename(item);

            string sProjectPath = ObmeRix.AppInstance.GetVCProjectDir(item);

            // Both names are reset before the property checks, so the out parameter holds a
            // defined value on every return path.
            PrecompFilename = string.Empty;
            CurrentPrecompHeaderFilename = string.Empty;

            IVCRulePropertyStorage rule = (vcCLCompilerTool as IVCRulePropertyStorage);

            // The comparison ignores case, so "Create" also matches. Files that use a precompiled
            // header, or none, return false here with empty outputs.
            if (!rule.GetEvaluatedPropertyValue("PrecompiledHeader").Equals("create", StringComparison.InvariantCultureIgnoreCase))
                return false;

            // Both values come from the rule storage, so they are macro-evaluated. An empty output
            // file triggers the derivation below.
            PrecompFilename = rule.GetEvaluatedPropertyValue("PrecompiledHeaderOutputFile");
            CurrentPrecompHeaderFilename = rule.GetEvaluatedPropertyValue("PrecompiledHeaderFile");

            //Try to build output filename of precompiled header from direrectory and source filename 
            if (string.IsNullOrEmpty(PrecompFilename))
            {
                //Check whether filename for source precompiled headers is set in project settings
                if (! string.IsNullOrEmpty(CurrentPrecompHeaderFilename))
                {
                    //use only filename ...
                    PrecompFilename = Path.GetFileNameWithoutExtension(CurrentPrecompHeaderFilename) + ".pch";
                }
                else
                {
                    //Default filename of precompiled header generate from source header filename and his directory 
                    PrecompFilename = Path.GetDirectoryName(SourceFileName) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(SourceFileName) + ".pch";

                    // Example: source C:\proj\src\stdafx.cpp with project directory C:\proj gives
                    // C:\proj\src\stdafx.pch, which becomes \src\stdafx.pch after the project
                    // prefix is removed. StartsWith compares case-sensitively here, so a prefix
                    // that differs only in case keeps the full path.
                    if (! string.IsNullOrEmpty(sProjectPath))
                    {
                        if (PrecompFilename.StartsWith(sProjectPath))
                        {
                            PrecompFilename = (Path.DirectorySeparatorChar).ToString() +
                                              PrecompFilename.Replace(sProjectPath, string.Empty)
                                                 .TrimStart(new char[] {Path.DirectorySeparatorChar});
                        }
                    }
                }
            }
            else
            if (string.IsNullOrEmpty(Path.GetExtension(PrecompFilename)))
            {
                // An explicit output name without an extension gets ".pch" appended. For example,
                // "Debug\app" becomes "Debug\app.pch", while a name that already has any extension
                // is kept as given.
                PrecompFilename = PrecompFilename + ".pch";
            }

            //Try to nomalize relative pathnames to maximum absolute pathname
            if (!Common.ExpandRelativePath(ref PrecompFilename, sProjectPath) || !Common.ExpandRelativePath(ref PrecompiledHeaderOutput, sProjectPath))
            {
                // If either path cannot be expanded by Common.ExpandRelativePath, the file is not
                // treated as the generating source. When the first expansion fails, the second is
                // not attempted.
                return false;
            }

            // For example, C:\Proj\Debug\App.pch matches c:\proj\debug\app.pch, because the
            // comparison ignores case.
            if (string.Equals(PrecompFilename, PrecompiledHeaderOutput, StringComparison.InvariantCultureIgnoreCase)) 
                return true;

            return false;

        }

        /// <summary>
        /// Finds the project configuration whose Name equals the pattern from
        /// GetConfigurationPattern, using the default string comparison, so case must match too.
        /// </summary>
        public VCConfiguration GetVCProjectConfiguration(EnvDTE.Project project)
        {
            VCProject vco_project = project.Object as VCProject;

            VCConfiguration vcproj_cfg = null;

            string need_cfg_name = ObmeRix.AppInstance.GetConfigurationPattern(project);

            IVCCollection vco_configurations = vco_project.Configurations as IVCCollection;
            if (vco_configurations == null)
            {
                return null;
            }

            // Scans from index 1 through Count inclusive. Entries that do not cast to
            // VCConfiguration are skipped.
            for (int i = 1; i <= vco_configurations.Count; i++)
            {
                vcproj_cfg = vco_configurations.Item(i as object) as VCConfiguration;
                if (vcproj_cfg != null)
                {
                    // If no name matches, the loop ends and null is returned.
                    if (vcproj_cfg.Name == need_cfg_name)
                    {
                        return vcproj_cfg;
                    }
                }
            }

            // Returns null when the collection is missing, empty, or has no matching configuration.
            return null;
        }

        /// <summary>
        /// Looks up the file configuration by the pattern name. An empty pattern returns null
        /// without touching the collection. An ArgumentException from the lookup is ignored. Other
        /// exceptions are reported unless Visual Studio is shutting down. In both cases fcfg stays
        /// null and the fallback below runs.
        /// </summary>
        public VCFileConfiguration GetVCFileConfiguration(EnvDTE.ProjectItem item, VCFile vcfile)
        {
            Project proj = item.ContainingProject;

            string need_cfg_name = ObmeRix.AppInstance.GetConfigurationPattern(proj);

            if (string.IsNullOrEmpty(need_cfg_name))
            {
                return null;
            }

            VCFileConfiguration fcfg = null;

            IVCCollection fcfg_collection = vcfile.FileConfigurations as IVCCollection;
            
            try
            {
                fcfg = fcfg_collection.Item(need_cfg_name as object) as VCFileConfiguration;
            }
            catch (ArgumentException)
            {
            }
            catch (Exception exc)
            {
                if (!ObmeRix.AppInstance.VisualStudioWantShutdown())
                {
                    Utility.ProcessInternalError(exc, ObmeRix.AppInstance.GetSolution());
                }
            }

            // Fallback: when the file has exactly one configuration, that one is used regardless
            // of its name.
            if (fcfg == null)
            {
				if (fcfg_collection.Count == 1)
				{
					// VC collections are 1-based, as in the loop in GetVCProjectConfiguration.
					fcfg = fcfg_collection.Item(1 as object) as VCFileConfiguration;
				}
				else
				{
					// With several configurations and no match, the result is null after a
					// half-second pause. The message shown depends on
					// ProcessingStarted.ProjectItemsHaveBeenChanged, which
					// m_ProjectItemsEvents_ItemRemoved sets during a run: a removed item produces
					// an informational notice instead of the "not found" error.
					System.Threading.Thread.Sleep(500);
					if (!ProcessingStarted.ProjectItemsHaveBeenChanged)
					{
					    Utility.ErrorMessage("Pattern "+ need_cfg_name +" not found in available configurations.", CommonTypes.EnvironmentUtils.GetAppName());                        
					}
				    else
				    {
                        Utility.InformationMessage(Resources.ProjectItemChanged);
                    }
				}
            }

            return fcfg;
        }      
        
        /// <summary>
        /// Reads IncludePath from the ConfigurationDirectories rule. Only when that rule is absent
        /// and the process was started with /useenv does it read INCLUDE from the
        /// VCEnvironmentVariables rule instead.
        /// </summary>
        public List<string> GetVCIncludeDirs(VCConfiguration cfg, EnvDTE.ProjectItem projectItem)
        {
            string includes = string.Empty;

            Project proj = projectItem.ContainingProject;

            IVCRulePropertyStorage rule = (IVCRulePropertyStorage)cfg.Rules.Item("ConfigurationDirectories");

            if (rule != null)
            {
                includes = rule.GetEvaluatedPropertyValue("IncludePath");
            }
            else
            {           
                // These are the hosting process's own arguments. Each is trimmed and compared
                // ignoring case, so " /USEENV " also matches. The loop stops at the first match.
                string[] arguments = System.Environment.GetCommandLineArgs();
                foreach (string argument in arguments)
                {
                    if (argument.Trim().Equals("/useenv", StringComparison.InvariantCultureIgnoreCase))
                    {
                        rule = (IVCRulePropertyStorage)cfg.Rules.Item("VCEnvironmentVariables");

			            if (rule == null)
                            break;

                        includes = rule.GetEvaluatedPropertyValue("INCLUDE");
                        break;
                    }
                }                
            }

            // A missing rule on either path ends here with an ObmeRixException. This includes the
            // case where the first rule is absent and /useenv was not given.
            if (rule == null)
            {
                throw new ObmeRixException(Resources.RuleStorageNotFound_Directories);
            }

            //Expand environment variable references(%..%).
            string exp_includes = System.Environment.ExpandEnvironmentVariables(includes);

            // ExpandEnvironmentVariables leaves references to undefined variables as written. The
            // split keeps empty entries, so a trailing ';' adds an empty string to the list.
            return new List<string>(exp_includes.Split(';'));
        }      

        /// <summary>
        /// Returns the first SupportedMSVC version whose registry ProductDir is contained, ignoring
        /// case, in the full path from GetPreprocessorInstallDir. Returns null when that path is
        /// empty or no version matches.
        /// </summary>
        public string GetSupportedToolSetVersion(EnvDTE.ProjectItem item)
        {
            //String constant which will be contains installation directory of VC compiller

            string root = GetPreprocessorInstallDir(item);

            if (!string.IsNullOrEmpty(root))
            {
                //some tool is used
                var rootInfo = new System.IO.DirectoryInfo(root);
                foreach (string vs_version in CommonTypes.EnvironmentUtils.SupportedMSVC)
                {
                    string InstallDir = Microsoft.Win32.Registry.GetValue(
                                "HKEY_LOCAL_MACHINE\\Software\\Microsoft\\VisualStudio\\" + vs_version + "\\Setup\\VC", "ProductDir", null) as string;

                    // This is a containment test, not equality. For example, root C:\VS\VC\bin
                    // contains ProductDir C:\VS\VC\, so that version is returned. Because the
                    // first match wins, the order of SupportedMSVC decides between overlapping
                    // install paths.
                    if (!string.IsNullOrEmpty(InstallDir) && rootInfo.FullName.ToLower().Contains(new System.IO.DirectoryInfo(InstallDir).FullName.ToLower()))
                    {
                        return vs_version;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Two gates must both pass. First, the PlatformToolset, or "unspecified" when empty, must
        /// appear in SupportedToolSets, ignoring case. Second, the install directory must lie under
        /// a registered ProductDir, using the same containment test as GetSupportedToolSetVersion.
        /// </summary>
        public bool VCToolsetIsSupported(VSPkgCppProjectItem BaseProjectItem)
        {
            using (new TraceGuard(MethodInfo.GetCurrentMethod().Name, TraceEventType.Information))
            {
                try
                {
                    ProjectItem item = BaseProjectItem.IDESpecificItem;
                    VCFile vcfile = item.Object as VCFile;

                    if (vcfile == null)
                    {
                        return false;
                    }

                    VCFileConfiguration vcFileCfg = GetVCFileConfiguration(item, vcfile);

                    if (vcFileCfg != null)
                    {
                        string ToolSetName = vcFileCfg.Evaluate("$(PlatformToolset)");

                        // "unspecified" is not in SupportedToolSets, so an empty toolset fails the
                        // first gate and is logged under that name.
                        string ToolSet = string.IsNullOrEmpty(ToolSetName) ? "unspecified" : ToolSetName;

                        bool IsSupportedToolset = false;

                        foreach (string SupportedToolSet in SupportedToolSets)
                        {
                            if (SupportedToolSet.Equals(ToolSet, StringComparison.InvariantCultureIgnoreCase))
                            {
                                IsSupportedToolset = true;
                                break;
                            }
                        }

                        if (IsSupportedToolset)
                        {

                            //String constant which will be contains installation directory of VC compiller
                            string root = GetPreprocessorInstallDir(item);

                            if (!string.IsNullOrEmpty(root))
                            {
                                //some tool is used
                                var rootInfo = new System.IO.DirectoryInfo(root);
                                foreach (string vs_version in CommonTypes.EnvironmentUtils.SupportedMSVC)
                                {
                                    string InstallDir = Microsoft.Win32.Registry.GetValue(
                                        "HKEY_LOCAL_MACHINE\\Software\\Microsoft\\VisualStudio\\" + vs_version + "\\Setup\\VC",
                                        "ProductDir", null) as string;

                                    if (!string.IsNullOrEmpty(InstallDir) &&
                                        rootInfo.FullName.ToLower().Contains(
                                            new System.IO.DirectoryInfo(InstallDir)
                                                .FullName.ToLower()))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }

                        // Reached when either gate fails but a configuration was resolved. The
                        // toolset name is logged against the project before returning false.
                        string projectname = ObmeRix.AppInstance.GetProjectName(item);

                        Utility.LogMessageFromExtension(string.Empty, string.Format(Resources.ProjectToolSetNotSupported, ToolSet), projectname);

                        return false;
                    }

                    // No resolved configuration means false with nothing logged.
                    return false;
                }
                catch (System.ObjectDisposedException)
                {
                    // A disposed object is treated as unsupported without any report.
                    return false;
                }
                catch (Exception exc)
                {
                    // Other exceptions are reported unless Visual Studio is shutting down, and the
                    // method then returns false.
                    if (!ObmeRix.AppInstance.VisualStudioWantShutdown())
                    {
                        Utility.ProcessInternalError(exc, ObmeRix.AppInstance.GetSolution());
                    }
                }

                return false;
            }
        }


        public void m_ProjectItemsEvents_ItemRemoved(object item, object itemParent)
        {
            // Changes are recorded only while a processing run is active. GetVCFileConfiguration
            // reads this flag to pick its message.
            if (ProcessingStarted.IsRunning)
            {
                ProcessingStarted.ProjectItemsHaveBeenChanged = true;
            }
        }

        private void ProjectNodeTopLeveMenu_BeforeQueryStatus(object sender, EventArgs e)
        {
            try
            {
                var command = sender as OleMenuCommand;

                if (command == null)
                    return;

                // Both items are hidden whenever the EnableMSBuildIntegration setting is off.
                if (!SettingsManager.Instance.Settings.EnableMSBuildIntegration)
                {
                    command.Visible = false;
                    return;
                }

                var selectedItems = ObmeRix.DTE.SelectedItems;
                SelectedItem selItem = null;
                var VCProjectSelected = false;

                // Only a single selected item qualifies: its project must be a VCProject and its
                // Kind must equal the fixed GUID string. Multiple or zero selections hide both
                // items.
                if (selectedItems.Count == 1)
                {
                    selItem = selectedItems.Item(1);

                    if ((selItem.Project != null) && (selItem.Project.Object is VCProject) &&
                        (selItem.Project.Kind.Equals("{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}")))
                        VCProjectSelected = true;
                }

                if (!VCProjectSelected)
                {
                    command.Visible = false;
                    return;
                }

                // The project file is loaded from its path on disk each time the menu is queried,
                // so visibility reflects the saved file.
                var doc = new XmlDocument();
                doc.Load(selItem.Project.FullName);

                var toBeHided = GetEVBENORIntegrationStatusForVCProj(ref doc);

                // Remove is shown when integration is present and Add when it is absent, so
                // exactly one of the two is visible.
                if (command.CommandID.ID == cmdidVCRemoveMSBuildIntegration)
                {
                    command.Visible = toBeHided;
                }
                else if (command.CommandID.ID == cmdidVCAddMSBuildIntegration)
                {
                    command.Visible = !toBeHided;
                }
            }
            catch (Exception exception)
            {
                Utility.ProcessInternalError(exception);
            }
        }

        private void AddMSBuildIntegration(object sender, EventArgs e)
        {
            try
            {
                // Acts only on the first selected item. A missing project, or one whose Object is
                // not a VCProject, returns silently.
                if ((ObmeRix.DTE.SelectedItems.Item(1).Project == null ||
                    ObmeRix.DTE.SelectedItems.Item(1).Project.Object == null))
                    return;

                if (!(ObmeRix.DTE.SelectedItems.Item(1).Project.Object is VCProject))
                {
                    return;
                }

                ProcessVCProjAnalysisIntegration(ObmeRix.DTE.SelectedItems.Item(1).Project.FullName, false);
            }
            catch (Exception exception)
            {
                Utility.ProcessInternalError(exception);
            }
        }

        private void RemoveMSBuildIntegration(object sender, EventArgs e)
        { 
            try
            {
                // Uses the same checks as AddMSBuildIntegration, but passes true to request
                // removal.
                if ((ObmeRix.DTE.SelectedItems.Item(1).Project == null ||
                    ObmeRix.DTE.SelectedItems.Item(1).Project.Object == null))
                    return;

                if (!(ObmeRix.DTE.SelectedItems.Item(1).Project.Object is VCProject))
                {
                    return;
                }

                ProcessVCProjAnalysisIntegration(ObmeRix.DTE.SelectedItems.Item(1).Project.FullName, true);
            }
            catch (Exception exception)
            {
                Utility.ProcessInternalError(exception);
            }
        }

        /// <summary>
        /// Loads the project XML from Path, checks the integration status, then removes or appends
        /// nodes and saves back to the same Path. Nothing is written when the requested state
        /// already holds; an information message is shown instead.
        /// </summary>
        private void ProcessVCProjAnalysisIntegration(string Path, bool Remove)
        {
            var doc = new XmlDocument();

            doc.Load(Path);
            var NeedToRemove = GetEVBENORIntegrationStatusForVCProj(ref doc);

            if (Remove)
            {
                if (NeedToRemove)
                {
                    var nsMgr = new XmlNamespaceManager(doc.NameTable);
                    nsMgr.AddNamespace("ns1", "http://schemas.microsoft.com/developer/msbuild/2003");

                    // Removes every Target that has a ObmeRix child and every UsingTask
                    // with the product task name. Only direct children of Project match, which is
                    // what RemoveChild on the document element needs.
                    XmlNodeList nodes = doc.SelectNodes(
                        "/ns1:Project/ns1:Target[ns1:ObmeRix] | /ns1:Project/ns1:UsingTask[@TaskName=\"BelraVex.ObmeRix.ObmeRix\"]",
                        nsMgr);
                    // Removal walks the matches from last to first, detaching each from the root
                    // Project element.
                    for (int i = nodes.Count - 1; i >= 0; i--)
                        doc.DocumentElement.RemoveChild(nodes[i]);
                    doc.Save(Path);
                }
                else
                {
                    Utility.InformationMessage(string.Format(Resources.IntegrationNotFound, Path));
                }
            }
            else if (!Remove)
            {
                // The nodes to add come from Utility.ObmeRixNodes. Each is imported deeply before
                // appending, because a node owned by another XmlDocument cannot be appended
                // directly.
                XmlNodeList nodes = Utility.ObmeRixNodes;

                if (NeedToRemove)
                {
                    Utility.InformationMessage(string.Format(Resources.IntegrationAlreadyPresent, Path));
                    return;
                }

                foreach (XmlNode node in nodes)
                {
                    XmlNode imported = doc.DocumentElement.OwnerDocument.ImportNode(node, true);
                    doc.DocumentElement.AppendChild(imported);
                }
                doc.Save(Path);
            }
        }

        /// <summary>
        /// Integration counts as present only when both a UsingTask with the task name
        /// BelraVex.ObmeRix.ObmeRix and a Target containing an ObmeRix element sit directly under
        /// Project in the MSBuild namespace. A file with only one of the two reads as absent.
        /// Project files without that namespace match nothing. The document is only queried, never
        /// modified.
        /// </summary>
        private bool GetEVBENORIntegrationStatusForVCProj(ref XmlDocument doc)
        {
            var nsMgr = new XmlNamespaceManager(doc.NameTable);
            nsMgr.AddNamespace("ns1", "http://schemas.microsoft.com/developer/msbuild/2003");
            bool NeedToRemove = false;

            if ((doc.SelectNodes("/ns1:Project/ns1:UsingTask[@TaskName=\"BelraVex.ObmeRix.ObmeRix\"]", nsMgr).Count >= 1) &&
                (doc.SelectNodes("/ns1:Project/ns1:Target[ns1:ObmeRix]", nsMgr).Count >= 1)
                )
                NeedToRemove = true;
            return NeedToRemove;
        }          
    }
}
