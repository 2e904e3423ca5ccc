/*
 * Answers questions about Visual C++ project items for the active configuration, and adds or
 * removes an MSBuild task integration in .vcxproj files. Most per-item queries begin with
 * GetVCFileConfiguration, which picks the file configuration named by the configuration pattern
 * from ObmeRix.AppInstance; they then read that configuration's C/C++ compiler tool or evaluate
 * macros against it. Toolset support needs two things: the toolset name must be in a fixed list,
 * and the directory from GetPreprocessorInstallDir must lie under a Visual C++ ProductDir found in
 * the registry. Two menu commands share one query-status handler, which loads the project file and
 * shows only the command that fits its integration state. m_ProjectItemsEvents_ItemRemoved sets
 * ProcessingStarted.ProjectItemsHaveBeenChanged, and GetVCFileConfiguration reads that flag to
 * choose which message to show.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

using Microsoft.VisualStudio.VCProjectEngine;
using System.Reflection;
using Microsoft.Win32;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix
{
    /// <summary>
    /// per VC project config related settings
    /// </summary>
    public class MSVCProjectEngine : IMSVSProjectEngine
    {
        private VCProjectEngineEvents m_ProjectItemsEvents;

        /// <summary>
        /// Maps a platform toolset name to the version key under Software\Microsoft\VisualStudio
        /// that GetPreprocessorInstallDir reads. Each _xp variant shares its base version, so
        /// "v120_xp" gives "12.0". Toolsets missing from this map, such as the phone and driver
        /// ones, skip the registry lookup.
        /// </summary>
        Dictionary<string,string> toolsetRegistryPaths = new Dictionary<string,string>()
        {{"v80", "8.0"},
        {"v90", "9.0"},
        {"v100", "10.0"},
        {"v110", "11.0"},
        {"v110_xp", "11.0"},
        {"v120", "12.0"},
        {"v120_xp", "12.0"},
        {"v140", "14.0"},
        {"v140_xp", "14.0"}};

        /// <summary>
        /// VCToolsetIsSupported compares these names case-insensitively with the evaluated
        /// $(PlatformToolset). A blank toolset is turned into "unspecified", which is not listed,
        /// so it is rejected. Being listed is not enough on its own: the preprocessor directory
        /// must also lie under a registered install.
        /// </summary>
        private readonly string[] SupportedToolSets =
        {
            
                "v80",								// Microsoft Visual Studio 2005
                "v90",								// Microsoft Visual Studio 2008
                "v100",								// Microsoft Visual Studio 2010
                "v110",                 // Microsoft Visual Studio 2012
                "v110_xp",              // Microsoft Visual Studio 2012 - Windows XP support

                "v110_wp80",            // Windows Phone 8.0
                "v120",                 // Microsoft Visual Studio 2013
                "v120_xp",              // Microsoft Visual Studio 2013 - Windows XP support                
                "v120_wp80",            // Windows Phone 8.0
                "v120_wp81",            // Windows Phone 8.1

                "v140",                 // Microsoft Visual Studio 2015
                "v140_xp",              // Microsoft Visual Studio 2015 - Windows XP support

                "WindowsApplicationForDrivers8.0",
                "WindowsKernelModeDriver8.0",
                "WindowsUserModeDriver8.0",
                
                "WindowsApplicationForDrivers8.1",
                "WindowsKernelModeDriver8.1",
                "WindowsUserModeDriver8.1",


                "Windows7.1SDK",
            
        };
        public MSVCProjectEngine()
        {
        }

        /// <summary>
        /// check if we have Unsigned Char Active in the current VC projectconfig in the solution
        /// </summary>
        public bool IsUnsignedCharActive(EnvDTE.ProjectItem item, string CompilerCommandLine)
        {
            // The item is expected to wrap a VCFile, because GetVCFileConfiguration reads that
            // file's configurations.
            Microsoft.VisualStudio.VCProjectEngine.VCFile VCfile = item.Object as Microsoft.VisualStudio.VCProjectEngine.VCFile;
            Microsoft.VisualStudio.VCProjectEngine.VCFileConfiguration fileConfig = GetVCFileConfiguration(item, VCfile);
            if (fileConfig == null)
                return false;


            // Unsigned char can come from the project-level compiler tool, the file-level tool or
            // the given command line. Any one of these is enough to return true.
            Microsoft.VisualStudio.VCProjectEngine.VCConfiguration config = fileConfig.ProjectConfiguration;
            Microsoft.VisualStudio.VCProjectEngine.VCCLCompilerTool projConfigtool = config.Tools.Item("VCCLCompilerTool") as Microsoft.VisualStudio.VCProjectEngine.VCCLCompilerTool;
            Microsoft.VisualStudio.VCProjectEngine.VCCLCompilerTool FileConfig = null;

            //FileConfig
            if (fileConfig.Tool is Microsoft.VisualStudio.VCProjectEngine.VCCLCompilerTool)
            {
                FileConfig = (Microsoft.VisualStudio.VCProjectEngine.VCCLCompilerTool)fileConfig.Tool;
            }
            else
            {
                // A file built by a tool other than the C/C++ compiler reports false, even when
                // the project-level tool sets DefaultCharIsUnsigned.
                return false;
            }

            // The "/J" and "-J" tests compare whole arguments, so only a standalone switch counts.
            string[] cmdArgs = CompilerCommandLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Example: the command line "/nologo /J /W4" splits into three arguments and "/J" is
            // one of them, so the result is true. "/Jx" would not match. "-funsigned-char" is a
            // substring test, so it matches anywhere in the string.
            if (projConfigtool.DefaultCharIsUnsigned || FileConfig.DefaultCharIsUnsigned || Array.IndexOf(cmdArgs, "/J") >= 0 || Array.IndexOf(cmdArgs, "-J") >= 0 || CompilerCommandLine.Contains("-funsigned-char"))
                return true;

            return false;
        }

        //Is OpenMP disabled (directly from project configuration)
        public bool IsOpenMPDisabled(EnvDTE.ProjectItem item)
        {
            // Only the file-level compiler tool is read; the project-level OpenMP setting is not
            // consulted.
            Microsoft.VisualStudio.VCProjectEngine.VCFile VCfile = item.Object as Microsoft.VisualStudio.VCProjectEngine.VCFile;
            Microsoft.VisualStudio.VCProjectEngine.VCFileConfiguration fileConfig = GetVCFileConfiguration(item, VCfile);

            Microsoft.VisualStudio.VCProjectEngine.VCCLCompilerTool FileConfig = null;
            // A file without a configuration or a C/C++ compiler tool counts as OpenMP disabled.
            if (fileConfig != null && fileConfig.Tool is Microsoft.VisualStudio.VCProjectEngine.VCCLCompilerTool)
            {
                FileConfig = (Microsoft.VisualStudio.VCProjectEngine.VCCLCompilerTool)fileConfig.Tool;
            }
            // Example: with no file configuration, FileConfig stays null and the result is true.
            // It is false only when a compiler tool exists and has OpenMP set.
            return FileConfig == null || !FileConfig.OpenMP;
        }

        /// <summary>
        /// The order of checks is: a non-empty $(WP80ToolSetPath) wins. Next, a mapped toolset with
        /// a registry ProductDir returns that ProductDir if $(VCInstallDir) is blank. Every other
        /// case returns $(VCInstallDir), which may be empty.
        /// </summary>
        public string GetPreprocessorInstallDir(EnvDTE.ProjectItem item)
        {
            Microsoft.VisualStudio.VCProjectEngine.VCFile VCfile = item.Object as Microsoft.VisualStudio.VCProjectEngine.VCFile;
            Microsoft.VisualStudio.VCProjectEngine.VCFileConfiguration fileConfig = GetVCFileConfiguration(item, VCfile);
            if (fileConfig == null)
                return string.Empty;

            EnvDTE.Project project = item.ContainingProject;
            Microsoft.VisualStudio.VCProjectEngine.VCConfiguration cfg = fileConfig.ProjectConfiguration;
            // This is evaluated before the other checks because it is the fallback result on every
            // later path.
            string vcInstallDir = fileConfig.Evaluate("$(VCInstallDir)");
            string WP80ToolSetPath = fileConfig.Evaluate("$(WP80ToolSetPath)");
            if (!string.IsNullOrEmpty(WP80ToolSetPath))
            {
               return WP80ToolSetPath;
            }

            string PlatformToolsetName = fileConfig.Evaluate("$(PlatformToolset)");
            if ( !string.IsNullOrEmpty(PlatformToolsetName))
            {
               if (toolsetRegistryPaths.ContainsKey(PlatformToolsetName))
               {

               // Registry.GetValue returns null when the key is missing, and "as string" turns a
               // non-string value into null. Both cases fall through to vcInstallDir. Example:
               // toolset "v140" reads the key for version "14.0".
               string vsInstallDir = Microsoft.Win32.Registry.GetValue(
                   string.Format(@"HKEY_LOCAL_MACHINE\Software\Microsoft\VisualStudio\{0}\Setup\VC", toolsetRegistryPaths[PlatformToolsetName]), "ProductDir", null)
                                      as string;
               if (!string.IsNullOrEmpty(vsInstallDir))
               {
                   // When $(VCInstallDir) is blank, the registry ProductDir is returned in its
                   // place. Otherwise the evaluated vcInstallDir is returned.
                   if (string.IsNullOrWhiteSpace(vcInstallDir))
                       return vsInstallDir;
                   else
                       return vcInstallDir;
               }
               }
            }

            return vcInstallDir;
        }


        /// <summary>
        /// Returns an empty list when no file configuration matches. Otherwise it returns whatever
        /// GetVCIncludeDirs gives for the owning project configuration, and that call can throw
        /// ObmeRixException.
        /// </summary>
        public List<string> GetSystemIncludes(EnvDTE.ProjectItem item)
        {
            List<string> includeDirs = new List<string>();
            Microsoft.VisualStudio.VCProjectEngine.VCFile VCfile = item.Object as Microsoft.VisualStudio.VCProjectEngine.VCFile;
            Microsoft.VisualStudio.VCProjectEngine.VCFileConfiguration fileConfig = GetVCFileConfiguration(item, VCfile);
            if (fileConfig == null)
                return includeDirs;

            Microsoft.VisualStudio.VCProjectEngine.VCConfiguration cfg = fileConfig.ProjectConfiguration;
            includeDirs.AddRange(GetVCIncludeDirs(cfg, item));
            return includeDirs;
        }

        /// <summary>
        /// Both outputs start empty, so a caller gets empty strings when the project configuration
        /// has no custom build tool.
        /// </summary>
        public void GetCustomBuildStepArgs(EnvDTE.Project project, out string args, out string toolPath)
        {
            args = string.Empty;
            toolPath = string.Empty;            

            Microsoft.VisualStudio.VCProjectEngine.VCConfiguration config = GetVCProjectConfiguration(project);
            Microsoft.VisualStudio.VCProjectEngine.VCCustomBuildTool tool = config.Tools.Item("VCCustomBuildTool") as Microsoft.VisualStudio.VCProjectEngine.VCCustomBuildTool;
            if (null == tool)
                return;
            // The command line is expanded with the project configuration's macros. ToolPath is
            // returned as stored, without evaluation.
            args = config.Evaluate(tool.CommandLine);
            toolPath = tool.ToolPath;
        }

        /// <summary>
        /// Reads the evaluated AdditionalIncludeDirectories value from the file-level compiler tool
        /// through its rule storage. Splitting on ';' keeps empty entries, so "inc;..\lib;" gives
        /// "inc", "..\lib" and "".
        /// </summary>
        public List<string> GetAdditionalIncludeDirectories(EnvDTE.ProjectItem item)
        {

            List<string> includeDirs = new List<string>();
            Microsoft.VisualStudio.VCProjectEngine.VCFile VCfile = item.Object as Microsoft.VisualStudio.VCProjectEngine.VCFile;
            Microsoft.VisualStudio.VCProjectEngine.VCFileConfiguration fileConfig = GetVCFileConfiguration(item, VCfile);
            if (fileConfig == null)
                return includeDirs;

            Microsoft.VisualStudio.VCProjectEngine.VCConfiguration cfg = fileConfig.ProjectConfiguration;
            ((IVCCollection)cfg.Tools).Item("VCCLCompilerTool");
            VCCLCompilerTool FileConfig = fileConfig.Tool as VCCLCompilerTool;
            IVCRulePropertyStorage rule = FileConfig as IVCRulePropertyStorage;
            string s = rule.GetEvaluatedPropertyValue("AdditionalIncludeDirectories");
            if (!String.IsNullOrEmpty(s))
            {
                includeDirs.AddRange(s.Split(';'));
            }
            return includeDirs;
        }

        /// <summary>
        /// Registers command 320 (add integration) and command 321 (remove integration) with the
        /// package.
        /// </summary>
        public void AssignHandlersToVCProjectContextMenuItems()
        {
            // All VC Project menults customization
            OleMenuCommand vcProj_commandAdd = ObmeRix.Package.AddCommand(
                320,
                new EventHandler(AddMSBuildIntegration));

            OleMenuCommand vcProj_commandRemove = ObmeRix.Package.AddCommand(
                321,
                new EventHandler(RemoveMSBuildIntegration));

            // Project specific additional handlers
            vcProj_commandAdd.BeforeQueryStatus += new EventHandler(ProjectNodeTopLeveMenu_BeforeQueryStatus);
            // Both commands share one query-status handler, which decides which of the two is
            // visible from the project file's current contents.
            vcProj_commandRemove.BeforeQueryStatus += new EventHandler(ProjectNodeTopLeveMenu_BeforeQueryStatus);

        }

        /// <summary>
        /// check if the supplied ProjectItem is a Visual C++ header file
        /// </summary>
        public bool IsCPPHeader(EnvDTE.ProjectItem projectItem)
        {
            // Unlike IsCPPSource, this only checks the file type; build exclusion and
            // configuration are not considered.
            if (projectItem == null)
                return false;

            Microsoft.VisualStudio.VCProjectEngine.VCFile VCfile = projectItem.Object as Microsoft.VisualStudio.VCProjectEngine.VCFile;
            if (VCfile == null)
                return false;

            return VCfile.FileType == Microsoft.VisualStudio.VCProjectEngine.eFileType.eFileTypeCppHeader;
        }

        /// <summary>
        /// check if the supplied ProjectItem is a Visual C++ source file
        /// </summary>
        public bool IsCPPSource(EnvDTE.ProjectItem projectItem)
        {
            // The trace guard is created before the try block and disposed in finally, so the
            // trace scope closes on every return path.
            TraceGuard FunctionTrace = new TraceGuard(System.Reflection.MethodInfo.GetCurrentMethod().Name, TraceEventType.Verbose);

            try
            {
                // The checks run in this order: null item, not a VCFile, not C++ code, no matching
                // file configuration, excluded from build, and tool is not the C/C++ compiler. The
                // first check that fails returns false and logs its reason.
                if (projectItem == null)
                {
                    TraceGuard.TraceMessage("Project item was null, leaving IsCPPSource with false",TraceEventType.Verbose);
                    return false;
                }

                Microsoft.VisualStudio.VCProjectEngine.VCFile VCfile = projectItem.Object as Microsoft.VisualStudio.VCProjectEngine.VCFile;
                if (VCfile == null)
                {
                    TraceGuard.TraceMessage("VCFile for" + projectItem.Name + " was null, leaving IsCPPSource with false", TraceEventType.Verbose);
                    return false;
                }

                if (VCfile.FileType != Microsoft.VisualStudio.VCProjectEngine.eFileType.eFileTypeCppCode) //Check that file is cpp file
                {
                    TraceGuard.TraceMessage("VCFile " + VCfile.Name + " was not CppCode type, leaving IsCPPSource with false", TraceEventType.Verbose);
                    return false;
                }

                Microsoft.VisualStudio.VCProjectEngine.VCFileConfiguration fileConfig = GetVCFileConfiguration(projectItem, VCfile);
                if (fileConfig == null)
                {
                    TraceGuard.TraceMessage("VCFile " + VCfile.Name + " fileconfig was null, leaving IsCPPSource with false", TraceEventType.Verbose);
                    return false;
                }
                // A source file excluded from the active configuration's build is not treated as a
                // source to process.
                if (fileConfig.ExcludedFromBuild == true)
                {
                    TraceGuard.TraceMessage("Fileconfig for " + VCfile.Name + " was excluded from build, leaving IsCPPSource with false", TraceEventType.Verbose);
                    return false;
                }
                Microsoft.VisualStudio.VCProjectEngine.VCCLCompilerTool FileConfig = null;
                // Any exception while reading the file's tool is taken as "not a source" instead
                // of being passed to the caller.
                try
                {
                    FileConfig = fileConfig.Tool as Microsoft.VisualStudio.VCProjectEngine.VCCLCompilerTool;
                    if (FileConfig == null)
                    {
                        TraceGuard.TraceMessage("File Compiler tool for " + VCfile.Name + " was null, leaving IsCPPSource with false", TraceEventType.Verbose);
                        return false;
                    }
                }
                catch (Exception)
                {
                    return false;
                }


                TraceGuard.TraceMessage("Leaving IsCPPSource with true for " + VCfile.Name + " as Cpp file", TraceEventType.Verbose);
                return true;
            }
            finally
            {
                if (FunctionTrace != null)
                    FunctionTrace.Dispose();
            }
        }

        /// <summary>
        /// check the project to see that the C/C++ compiler is still correct, for VC it's always correct (since it's a fixed compiler)
        /// </summary>
        public bool IsCompilerRight(EnvDTE.ProjectItem projectItem)
        {
            // A project item with no containing project shows the SelectVisualCPP warning and
            // returns false.
            EnvDTE.Project pr = projectItem.ContainingProject;

            if (pr == null)
            {
                Utility.WarningMessage(Resources.SelectVisualCPP);
                return false;
            }

            // Reading the configuration manager and the VC project engine serves as the check. For
            // a project that is not a VC project, _vcprj is null, and the exception this causes is
            // caught below, which shows the warning and returns false.
            try
            {
                EnvDTE.ConfigurationManager cfgMgr = pr.ConfigurationManager;
                EnvDTE.Configuration activeCfg = cfgMgr.ActiveConfiguration;

                Microsoft.VisualStudio.VCProjectEngine.VCProject _vcprj = pr.Object as Microsoft.VisualStudio.VCProjectEngine.VCProject;
                Microsoft.VisualStudio.VCProjectEngine.VCProjectEngine _vcEngine = _vcprj.VCProjectEngine;

                return true;

            }
            catch (Exception)
            {
                Utility.WarningMessage(Resources.SelectVisualCPP);
            }

            return false;
        }

        /// <summary>
        /// check that the supplied project is indeed a Visual C++ project
        /// </summary>
        public bool IsCppProject(EnvDTE.Project prj)
        {
            // True only when the project's automation object is a VCProject.
            Microsoft.VisualStudio.VCProjectEngine.VCProject VCproject = prj.Object as Microsoft.VisualStudio.VCProjectEngine.VCProject;

            if (VCproject == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// return the object file name for the supplied project item
        /// </summary>
        public string GetObjectFileNameForProjectItem(EnvDTE.ProjectItem projectitem)
        {
            // Returns an empty string when no file configuration matches or the file is not built
            // by the C/C++ compiler.
            Microsoft.VisualStudio.VCProjectEngine.VCFile VCfile = projectitem.Object as Microsoft.VisualStudio.VCProjectEngine.VCFile;
            Microsoft.VisualStudio.VCProjectEngine.VCFileConfiguration fileConfig = GetVCFileConfiguration(projectitem, VCfile);
            if (fileConfig == null)
                return string.Empty;

            Microsoft.VisualStudio.VCProjectEngine.VCCLCompilerTool FileConfig = null;

            FileConfig = fileConfig.Tool as Microsoft.VisualStudio.VCProjectEngine.VCCLCompilerTool;

            // The value is evaluated against the file configuration, so any per-file override of
            // the object file name is used.
            if (FileConfig == null)
                return string.Empty;

            // Name may contains macro $(IntDir) evaluate it
            return fileConfig.Evaluate(FileConfig.ObjectFile);
        }

        /// <summary>
        /// Decides whether this file creates a precompiled header, and whether that header's output
        /// path equals PrecompiledHeaderOutput. The out parameter is set on every path: it is empty
        /// on the early returns and holds the evaluated PrecompiledHeaderFile once the file is
        /// known to create a PCH.
        /// </summary>
        public bool IsSourceFileForPrecompiledHeaderGeneration(EnvDTE.ProjectItem item, string PrecompiledHeaderOutput, out string CurrentPrecompHeaderFilename)
        {
            Microsoft.VisualStudio.VCProjectEngine.VCFile VCfile = item.Object as Microsoft.VisualStudio.VCProjectEngine.VCFile;
            Microsoft.VisualStudio.VCProjectEngine.VCFileConfiguration fileConfig = GetVCFileConfiguration(item, VCfile);

            // A missing configuration means the file is not a generation source.
            if (fileConfig == null)
            {
                CurrentPrecompHeaderFilename = string.Empty;
                return false;
            }
            Microsoft.VisualStudio.VCProjectEngine.VCConfiguration cfg = fileConfig.ProjectConfiguration;
            Microsoft.VisualStudio.VCProjectEngine.VCCLCompilerTool FileConfig = fileConfig.Tool as Microsoft.VisualStudio.VCProjectEngine.VCCLCompilerTool;

            string SourcefileName = Application.GetSourceFilename(item);
            var ProjDir = ObmeRix.AppInstance.GetVCProjectDir(item);
            string GenFilePath = string.Empty;
            CurrentPrecompHeaderFilename = string.Empty;

            IVCRulePropertyStorage rule = FileConfig as IVCRulePropertyStorage;
            // Only the "Create" mode (case-insensitive) passes. Files set to use a PCH or not use
            // one return false.
            if (!rule.GetEvaluatedPropertyValue("PrecompiledHeader").Equals("create", StringComparison.InvariantCultureIgnoreCase))
            {
                return false; // not a generation source for pch
            }


            GenFilePath = rule.GetEvaluatedPropertyValue("PrecompiledHeaderOutputFile");
            CurrentPrecompHeaderFilename = rule.GetEvaluatedPropertyValue("PrecompiledHeaderFile");

            // Default name when no output file is set: header "stdafx.h" gives "stdafx.pch". With
            // no header either, source "C:\proj\src\a.cpp" and ProjDir "C:\proj" give
            // "C:\proj\src\a.pch", then Replace gives "\src\a.pch", TrimStart gives "src\a.pch",
            // and the leading separator makes it "\src\a.pch".
            if (string.IsNullOrEmpty(GenFilePath))
            {
                if(!string.IsNullOrEmpty(CurrentPrecompHeaderFilename)){
                    GenFilePath = Path.GetFileNameWithoutExtension(CurrentPrecompHeaderFilename) + ".pch";
                }
                else{
                    GenFilePath = Path.GetDirectoryName(SourcefileName) 
                        + Path.DirectorySeparatorChar 
                            + Path.GetFileNameWithoutExtension(SourcefileName) + ".pch";
                    if(!string.IsNullOrEmpty(ProjDir) && GenFilePath.StartsWith(ProjDir))
                        GenFilePath = Path.DirectorySeparatorChar + GenFilePath.Replace(ProjDir,string.Empty).TrimStart(Path.DirectorySeparatorChar);
                }
                    
            }
            else if (string.IsNullOrEmpty(Path.GetExtension(GenFilePath)))
            {
                // An output named without an extension gets one, so "Debug\app" becomes
                // "Debug\app.pch".
                GenFilePath += ".pch";
            }

            // Both paths are expanded against the project directory before they are compared. If
            // either expansion fails, the result is false. PrecompiledHeaderOutput is a by-value
            // string parameter, so expanding it does not change the caller's variable.
            if (!Common.ExpandRelativePath(ref GenFilePath, ProjDir)
                ||
                 !Common.ExpandRelativePath(ref PrecompiledHeaderOutput, ProjDir))
            {                
                return false;
            }

            // The paths are compared case-insensitively, as Windows file paths are.
            if (string.Equals(GenFilePath, PrecompiledHeaderOutput, StringComparison.InvariantCultureIgnoreCase))
                return true;

            return false;
        }

        /// <summary>
        /// Walks the 1-based configuration collection and stops at the first configuration whose
        /// Name exactly equals the configuration pattern; the comparison is case-sensitive. Returns
        /// null when Configurations is not an IVCCollection.
        /// </summary>
        public Microsoft.VisualStudio.VCProjectEngine.VCConfiguration GetVCProjectConfiguration(EnvDTE.Project project)
        {
            Microsoft.VisualStudio.VCProjectEngine.VCProject VCproject = project.Object as Microsoft.VisualStudio.VCProjectEngine.VCProject;
            string configPattern = ObmeRix.AppInstance.GetConfigurationPattern(project);

            Microsoft.VisualStudio.VCProjectEngine.VCConfiguration cfg = null;
            IVCCollection configs = VCproject.Configurations as IVCCollection;

            if (configs == null)
            {
                return null;
            }

            for (int i = 1; i <= configs.Count; i++)
            {
                cfg = configs.Item(i) as Microsoft.VisualStudio.VCProjectEngine.VCConfiguration;
                if (cfg != null)
                    if (cfg.Name == configPattern)
                        break;
            }

            return cfg;
        }


        /// <summary>
        /// A blank configuration pattern returns null without looking anything up. Every caller
        /// above treats null as "no configuration" and gives up with a default answer.
        /// </summary>
        public Microsoft.VisualStudio.VCProjectEngine.VCFileConfiguration GetVCFileConfiguration(EnvDTE.ProjectItem item, Microsoft.VisualStudio.VCProjectEngine.VCFile vcfile)
        {
            EnvDTE.Project project = item.ContainingProject;

            string configPattern = ObmeRix.AppInstance.GetConfigurationPattern(project);

            if (string.IsNullOrEmpty(configPattern))
            {
                return null;
            }

            Microsoft.VisualStudio.VCProjectEngine.VCFileConfiguration fileConfig = null;
            IVCCollection fileConfigs = vcfile.FileConfigurations;
            try
            {
                // Looks up the file configuration by name. An ArgumentException is ignored so the
                // single-configuration fallback below can run. Any other exception is reported,
                // unless Visual Studio is shutting down, and the method still goes on to the
                // fallback.
                fileConfig = fileConfigs.Item(configPattern) as Microsoft.VisualStudio.VCProjectEngine.VCFileConfiguration;
            }
            catch (System.ArgumentException)
            {
                //maybe it's something custom, so we try with index 0
            }
            catch (System.Exception exc)
            {
                if (!ObmeRix.AppInstance.VisualStudioWantShutdown())
                    Utility.ProcessInternalError(exc, ObmeRix.AppInstance.GetSolution());
            }
            if (fileConfig == null)
            {
                // When exactly one file configuration exists, it is used whatever its name. This
                // fallback indexes the 1-based collection from 1, like the loop in
                // GetVCProjectConfiguration.
                if (fileConfigs.Count == 1)
                    fileConfig = (Microsoft.VisualStudio.VCProjectEngine.VCFileConfiguration)fileConfigs.Item(1);
                else
                {
                    // Sleep allow EVBENOR-Studio package process queued Fil remove event
                    System.Threading.Thread.Sleep(500);

                    // If project items were removed while processing ran, the flag set by
                    // m_ProjectItemsEvents_ItemRemoved turns the error into an informational
                    // message. In both cases the method returns null.
                    if (!ProcessingStarted.ProjectItemsHaveBeenChanged)
                        Utility.ErrorMessage("Pattern " + configPattern + " not found in available configurations.",
                            EnvironmentUtils.GetAppName());
                    else
                        Utility.InformationMessage(Resources.ProjectItemChanged);
                }
            }

            return fileConfig;
        }

        /// <summary>
        /// Returns the include search path as a list. The ConfigurationDirectories rule's evaluated
        /// IncludePath comes first. Only when that rule is absent and Visual Studio was started
        /// with /useenv is the INCLUDE value from VCEnvironmentVariables used. If neither rule is
        /// found, ObmeRixException is thrown.
        /// </summary>
        public List<string> GetVCIncludeDirs(Microsoft.VisualStudio.VCProjectEngine.VCConfiguration cfg, EnvDTE.ProjectItem projectItem)
        {
            // get all include paths: Project config, File config, vs environment
            string sIncludePaths = String.Empty;
            EnvDTE.Project project = projectItem.ContainingProject;

            //get the include directories from all the config
            IVCRulePropertyStorage confDir = cfg.Rules.Item("ConfigurationDirectories");
            if (confDir != null)
            {
                sIncludePaths = confDir.GetEvaluatedPropertyValue("IncludePath");
            }
            else
            {
                // Each command-line argument is trimmed and compared case-insensitively, so "
                // /UseEnv" also matches.
                foreach (string arg in Environment.GetCommandLineArgs())
                    if (arg.Trim().Equals("/useenv", StringComparison.InvariantCultureIgnoreCase))
                    {
                        confDir = cfg.Rules.Item("VCEnvironmentVariables");
                        if (confDir == null)
                            break;

                        sIncludePaths = confDir.GetEvaluatedPropertyValue("INCLUDE"); // for VS 2010
                        break;
                    }
            }

            if (confDir == null)
                throw new ObmeRixException(Resources.RuleStorageNotFound_Directories);

            // Expand environment variables from include paths list.
            // Retrieve system include path
            string[] paths = Environment.ExpandEnvironmentVariables(sIncludePaths).Split(';');

            List<string> arrListIncPhs = new List<string>(paths);
            return arrListIncPhs;
        }

        /// <summary>
        /// Returns the first entry of EnvironmentUtils.SupportedMSVC whose registry ProductDir is
        /// contained, ignoring case, in the full preprocessor directory path. Example: the
        /// directory "C:\VS\VC\bin" contains ProductDir "C:\VS\VC". Returns null when the directory
        /// is empty or no version matches, so the order of SupportedMSVC decides ties.
        /// </summary>
        public string GetSupportedToolSetVersion(EnvDTE.ProjectItem item)
        {
            var PreprocessorBinDir = GetPreprocessorInstallDir(item);
            if (!string.IsNullOrEmpty(PreprocessorBinDir))
            {
                var dirInfo = new DirectoryInfo(PreprocessorBinDir);
                foreach (string VSversion in EnvironmentUtils.SupportedMSVC)
                {
                    string vsInstallDir = Microsoft.Win32.Registry.GetValue(
                        string.Format(@"HKEY_LOCAL_MACHINE\Software\Microsoft\VisualStudio\{0}\Setup\VC", VSversion), "ProductDir", null)
                                      as string;
                    if (!string.IsNullOrEmpty(vsInstallDir) && dirInfo.FullName.ToLower().Contains(new DirectoryInfo(vsInstallDir).FullName.ToLower()))
                    {
                        return VSversion;
                    }
                }
            }

            return null;
        }

        public bool VCToolsetIsSupported(VSPkgCppProjectItem BaseProjectItem)
        {
            // Disposed in finally, like the trace guard in IsCPPSource.
            TraceGuard FunctionTrace = new TraceGuard(System.Reflection.MethodInfo.GetCurrentMethod().Name, System.Diagnostics.TraceEventType.Information);
            try
            { 
                EnvDTE.ProjectItem item = BaseProjectItem.IDESpecificItem;
                Microsoft.VisualStudio.VCProjectEngine.VCFile VCfile;
                Microsoft.VisualStudio.VCProjectEngine.VCFileConfiguration fileConfig;

                VCfile = item.Object as Microsoft.VisualStudio.VCProjectEngine.VCFile;

                // A non-VC item, or one with no matching file configuration, returns false without
                // logging the unsupported-toolset message.
                if (VCfile == null)
                    return false;

                fileConfig = GetVCFileConfiguration(item, VCfile);
                if (fileConfig != null)
                {
                    string PlatformToolsetName = fileConfig.Evaluate("$(PlatformToolset)");
                    string ConfigName = string.IsNullOrEmpty(PlatformToolsetName) ? "unspecified" : PlatformToolsetName;

                    bool toolsetOk = false;
                    foreach (string supportedName in SupportedToolSets)
                    {
                        if (supportedName.Equals(ConfigName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            toolsetOk = true;
                            break;
                        }
                    }
                    if (toolsetOk)
                    {
                        // The install-directory check is the same one GetSupportedToolSetVersion
                        // makes. It runs only for listed toolsets, and a match is the only way to
                        // return true.
                        var PreprocessorBinDir = GetPreprocessorInstallDir(item);
                        if (!string.IsNullOrEmpty(PreprocessorBinDir))
                        {
                            var dirInfo = new DirectoryInfo(PreprocessorBinDir);
                            foreach (string VSversion in EnvironmentUtils.SupportedMSVC)
                            {
                                string vsInstallDir = Microsoft.Win32.Registry.GetValue(
                                    string.Format(@"HKEY_LOCAL_MACHINE\Software\Microsoft\VisualStudio\{0}\Setup\VC", VSversion), "ProductDir", null)
                                                  as string;
                                if (!string.IsNullOrEmpty(vsInstallDir) && dirInfo.FullName.ToLower().Contains(new DirectoryInfo(vsInstallDir).FullName.ToLower()))
                                    return true;
                            }
                        }
                    }

                    // Reached both when the toolset name is not listed and when the preprocessor
                    // directory is not under any registered install. Either way the message names
                    // ConfigName, which may be "unspecified".
                    var ProjectName = ObmeRix.AppInstance.GetProjectName(item);          
                    Utility.LogMessageFromExtension(string.Empty, string.Format(Resources.ProjectToolSetNotSupported, ConfigName), ProjectName);
                    return false;
                }
                return false;
            }
            catch (System.ObjectDisposedException)
            {
                // A disposed COM or project object, as when a project closes, returns false
                // silently. Other exceptions are reported unless Visual Studio is shutting down.
                return false;
            }
            catch (System.Exception Ex)
            {
                if (!ObmeRix.AppInstance.VisualStudioWantShutdown())
                  Utility.ProcessInternalError(Ex, ObmeRix.AppInstance.GetSolution());
                return false;
            }
            finally
            {
                if (FunctionTrace != null)
                    FunctionTrace.Dispose();
            }
        }

        public void m_ProjectItemsEvents_ItemRemoved(object item, object itemParent)
        {
            // The change flag is only set while processing runs, so removals at other times are
            // ignored.
            if (ProcessingStarted.IsRunning)
                ProcessingStarted.ProjectItemsHaveBeenChanged = true;
        }

        /// <summary>
        /// Hides both commands when MSBuild integration is turned off in settings, when the
        /// selection is not exactly one item, or when that item's project is not a VCProject whose
        /// Kind equals the fixed GUID string. Otherwise it loads the saved project file from disk
        /// on every query and shows one command.
        /// </summary>
        void ProjectNodeTopLeveMenu_BeforeQueryStatus(object sender, EventArgs e)
        {
            {
                try
                {
                    OleMenuCommand currentMenu = sender as OleMenuCommand;
                    if (null == currentMenu)
                        return;
                    if (!SettingsManager.Instance.Settings.EnableMSBuildIntegration)
                    {
                        currentMenu.Visible = false;
                        return;
                    }

                    var selectedItems = ObmeRix.DTE.SelectedItems;

                    EnvDTE.SelectedItem selItem = null;
                    bool process = false;
                    if (selectedItems.Count == 1)
                    {
                        selItem = selectedItems.Item(1);
                        if (null != selItem.Project)
                        {
                            Microsoft.VisualStudio.VCProjectEngine.VCProject VCproject;
                            VCproject = null;
                            VCproject = selItem.Project.Object as Microsoft.VisualStudio.VCProjectEngine.VCProject;
                            if (VCproject != null && selItem.Project.Kind.Equals("{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}"))
                            {
                                process = true;
                            }
                        }
                    }

                    if (!process)
                    {
                        currentMenu.Visible = false;
                        return;
                    }
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    // With a null XmlResolver, loading does not resolve any external resources
                    // referenced by the project file.
                    doc.XmlResolver = null;
                    doc.Load(selItem.Project.FullName);

                    var IsEVBENORIntegrated = GetEVBENORIntegrationStatusForVCProj(ref doc);
                    // Command 321 (remove) is shown only when integrated, and command 320 (add)
                    // only when not, so exactly one of the two is visible.
                    if (currentMenu.CommandID.ID == 321)
                        currentMenu.Visible = IsEVBENORIntegrated;
                    else if (currentMenu.CommandID.ID == 320)
                        currentMenu.Visible = !IsEVBENORIntegrated;

                }               
                catch (System.Exception exc)
                {
                    // An exception is reported, and the command keeps whatever visibility it had
                    // before.
                    Utility.ProcessInternalError(exc);
                }
            }
        }

        void AddMSBuildIntegration(object sender, EventArgs e)
        {
            try
            {
                // Acts on the first selected item, which the query-status handler has already
                // limited to a single VC project.
                if (ObmeRix.DTE.SelectedItems.Item(1).Project == null || ObmeRix.DTE.SelectedItems.Item(1).Project.Object == null)
                    return;

                //dig out the project (check just for a good luck, since we should capture this on querystatus)
                Microsoft.VisualStudio.VCProjectEngine.VCProject VCproj = ObmeRix.DTE.SelectedItems.Item(1).Project.Object as Microsoft.VisualStudio.VCProjectEngine.VCProject;
                if (VCproj == null)
                    return;

                // Passing false adds the integration to the project file on disk.
                this.ProcessVCProjAnalysisIntegration(ObmeRix.DTE.SelectedItems.Item(1).Project.FullName, false);                

            }
            catch (System.Exception Ex)
            {
                Utility.ProcessInternalError(Ex);
            }
        }

        void RemoveMSBuildIntegration(object sender, EventArgs e)
        {
            try
            {
                if (ObmeRix.DTE.SelectedItems.Item(1).Project == null || ObmeRix.DTE.SelectedItems.Item(1).Project.Object == null)
                    return;

                //dig out the project (check just for a good luck, since we should capture this on querystatus)
                Microsoft.VisualStudio.VCProjectEngine.VCProject VCproj = ObmeRix.DTE.SelectedItems.Item(1).Project.Object as Microsoft.VisualStudio.VCProjectEngine.VCProject;
                if (VCproj == null)
                    return;

                // Passing true removes the integration from the project file on disk.
                this.ProcessVCProjAnalysisIntegration(ObmeRix.DTE.SelectedItems.Item(1).Project.FullName, true);

            }
            catch (System.Exception Ex)
            {
                Utility.ProcessInternalError(Ex);
            }
        }
        /// <summary>
        /// The parameter named Path hides System.IO.Path inside this method, so file-path helpers
        /// here would have to be fully qualified. The file is loaded, changed in memory and saved
        /// back only when something changed; otherwise an informational message explains why
        /// nothing was done.
        /// </summary>
        private void ProcessVCProjAnalysisIntegration(string Path, bool Remove)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.XmlResolver = null;
            doc.Load(Path);
            var IsEVBENORIntegrated = GetEVBENORIntegrationStatusForVCProj(ref doc);
            if (Remove)
            {
                if (IsEVBENORIntegrated)
                {
                    System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(doc.NameTable);
                    nsmgr.AddNamespace("ns1", "http://schemas.microsoft.com/developer/msbuild/2003");
                    // This removes every Target holding a ObmeRix element and every
                    // matching UsingTask that is a direct child of Project, which is the same pair
                    // that GetEVBENORIntegrationStatusForVCProj tests for.
                    var nodes = doc.SelectNodes(
                        "/ns1:Project/ns1:Target[ns1:ObmeRix] | /ns1:Project/ns1:UsingTask" +
                        "[@TaskName=\"BelraVex.ObmeRix.ObmeRix\"]", nsmgr);

                    // The XPath only selects direct children of Project, so removing them from
                    // DocumentElement is valid. Iterating from the end keeps lower indexes
                    // pointing at nodes that are still in the document.
                    for (int i = nodes.Count - 1; i >= 0; i--)
                    {
                        doc.DocumentElement.RemoveChild(nodes[i]);
                    }

                    doc.Save(Path);
                }
                else
                {
                    Utility.InformationMessage(string.Format(Resources.IntegrationNotFound, Path));
                    return;
                }
            }
            else
            {
                if (!Remove)
                {
                    // The template nodes come from another document, so each one is deep-imported
                    // with ImportNode before it is appended at the end of Project.
                    System.Xml.XmlNodeList nodes = Utility.ObmeRixNodes;
                    if (IsEVBENORIntegrated)
                    {
                        // A project that is already integrated is left unchanged, which avoids a
                        // second set of nodes.
                        Utility.InformationMessage(string.Format(Resources.IntegrationAlreadyPresent, Path));
                        return;
                    }
                    else
                    {
                        foreach (System.Xml.XmlNode node in nodes)
                        {
                            System.Xml.XmlNode newNode = doc.DocumentElement.OwnerDocument.ImportNode(node, true);
                            doc.DocumentElement.AppendChild(newNode);
                        }
                        doc.Save(Path);
                    }
                }
            }
        }

        /// <summary>
        /// A project counts as integrated only when Project has both a UsingTask with that TaskName
        /// and a Target containing an ObmeRix element, both in the MSBuild 2003 namespace. A file
        /// holding only one of them counts as not integrated, so Add appends the full template and
        /// Remove only reports that no integration was found.
        /// </summary>
        private bool GetEVBENORIntegrationStatusForVCProj(ref System.Xml.XmlDocument doc)
        {
            System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(doc.NameTable);
            nsmgr.AddNamespace("ns1", "http://schemas.microsoft.com/developer/msbuild/2003");
            bool IsEVBENORIntegrated = false;
            if (doc.SelectNodes("/ns1:Project/ns1:UsingTask[@TaskName=\"BelraVex.ObmeRix.ObmeRix\"]", nsmgr).Count >= 1
                && doc.SelectNodes("/ns1:Project/ns1:Target[ns1:ObmeRix]", nsmgr).Count >= 1)
            {
                IsEVBENORIntegrated = true;
            }
            return IsEVBENORIntegrated;
        }
    }
}
