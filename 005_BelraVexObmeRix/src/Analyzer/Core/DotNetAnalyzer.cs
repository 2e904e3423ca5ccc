/*
 * Runs a static analysis over C# projects opened through MSBuild and Roslyn, starting from a
 * solution file, a single project file, or a map of project files to the source files to check.
 * Projects are opened in MSBuildWorkspaces with configuration and platform global properties.
 * Their parse options gain an extra preprocessor symbol, and their metadata references are topped
 * up from an MSBuild evaluation before compiling. PrepareProjects builds one analysis unit per
 * eligible document in parallel, filling AnalysisUnitsProjectsMap and countDocuments, while the
 * rules container is created alongside; AnalyzeProjects then runs the units on a limited
 * scheduler, marks suppressed messages and raises events. WriteToLog is meant to follow analysis
 * and serializes the collected messages into an XML data set, while the shared
 * CancellationTokenSource is checked at each stage.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Build.Construction;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Exceptions;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.MSBuild;
using Microsoft.CodeAnalysis.Text;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.Analyzer.Rules;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.Statistics;
using Project = Microsoft.CodeAnalysis.Project;

namespace BelraVex.ObmeRix.Analyzer.Core
{
    /// <summary>
    /// An instance carries one run's state: Analyze fills the project-to-units map and the
    /// counters, and WriteToLog reads them afterwards.
    /// </summary>
    internal class DotNetAnalyzer: IDisposable
    {
        #region Private members
        /// <summary>
        /// Total number of analysis units registered by PrepareProject; it sizes the task array in
        /// AnalyzeProjects and is the denominator of verbose progress lines. It is updated with
        /// Interlocked.Add because projects are prepared in parallel.
        /// </summary>
        private volatile int countDocuments = 0;
        /// <summary>
        /// Number of units whose Execute returned, incremented from the analysis tasks; shown as
        /// the numerator in verbose progress, e.g. 12/40.
        /// </summary>
        private volatile int analysedCountDocuments = 0;

        /// <summary>
        /// Prefix of a solution file's version header line; the text after it must parse as an
        /// integer key of listVSVersilon.
        /// </summary>
        private const string VS = "# Visual Studio ";

        /// <summary>
        /// Serializes FindMatchingAssembly, which RestoreProjectReferences calls from several
        /// PrepareProject tasks running in parallel.
        /// </summary>
        private readonly object findMatchingAssemblyLock = new object();

        /// <summary>
        /// Pairs a Roslyn project with the MSBuild global properties it was opened with. Project is
        /// reassigned whenever parse options or references change, since those calls return a new
        /// project. Properties is reused to evaluate the same project file in
        /// RestoreProjectReferences.
        /// </summary>
        private class ProjectBox
        {
            public Project Project { get; set; }
            public IDictionary<string, string> Properties { get; set; }

            public ProjectBox(Project project, IDictionary<string,string> properties = null)
            {
                Project = project;
                // A null dictionary becomes an empty one, so a later MSBuild evaluation always
                // gets a non-null property set.
                Properties = properties ?? new Dictionary<string, string>();
            }

            public override string ToString()
            {
                // Prefers the file path, then the project name, for log and debug output.
                return Project.FilePath ?? Project.Name ?? base.ToString();
            }
        };

        /// <summary>
        /// Treats two paths as equal when PathUtils.GetFilenameWithoutAllExtensions returns the
        /// same value for both.
        /// </summary>
        private class XamlGeneratedFileNamesComparer : IEqualityComparer<string>
        {
            public bool Equals(string x, string y)
            {
                return PathUtils.GetFilenameWithoutAllExtensions(x) == PathUtils.GetFilenameWithoutAllExtensions(y);
            }

            public int GetHashCode(string obj)
            {
                // Hashes the same stripped name that Equals compares, keeping hash and equality
                // consistent for Distinct.
                return PathUtils.GetFilenameWithoutAllExtensions(obj).GetHashCode();
            }
        }

        #endregion

        #region Public members
        public AnalyzerOptions AnalyzerOptions { get; }
        /// <summary>
        /// When true, ExecuteAnalysisUnit logs a progress line for each finished unit; the
        /// constructor sets it from displayProgress.
        /// </summary>
        public bool          VerboseMode { get; set; } = false;
        /// <summary>
        /// Tools version written to the SolutionVersion column by WriteToLog; only Analyze(string)
        /// sets it, so it stays null after the map-based overload.
        /// </summary>
        private string       ToolsVersion { get; set; }

        #region Constructors

        /// <summary>
        /// Creates the cancellation source, empty maps, the suppression base and the license info.
        /// License state is reloaded here, so CheckLicense later reads the state loaded at
        /// construction. The final flag is passed on to each unit's Execute only while the license
        /// is not Valid.
        /// </summary>
        public DotNetAnalyzer(
            ApplicationSettings settings, AnalyzerOptions analyzerOptions,
            bool displayProgress = false,
            bool obfuscateResults = true)
        {
            AnalyzerOptions        = analyzerOptions;
            VerboseMode            = displayProgress;
            Settings               = settings;
            CancellationTokenSource = new CancellationTokenSource();
            AnalysisUnitsProjectsMap = new ConcurrentDictionary<string, List<BaseAnalysisUnit>>();
            countDocuments = 0;
            ProjectToFilesMap = new ConcurrentDictionary<string, IEnumerable<string>>();
            ObfuscateResultsInTrial = obfuscateResults;
            SuppressionBase = new EVBENORMessageBase();
            LicenseStatus = new LicenseInfo();
            LicenseStatus.Reload();
        }

        #endregion

        /// <summary>
        /// Analyzes a whole solution or a single .csproj, chosen by the lowercased extension, so
        /// .SLN also matches. Returns IncorrectLicense before any work when the license is neither
        /// Demo nor Valid, and IncorectExtension for other extensions. Otherwise it returns the
        /// state from opening or from analysis.
        /// </summary>
        internal AnalysisRunState Analyze(string targetPath)
        {
            var result = AnalysisRunState.Success;
            if(!CheckLicense())
            {
                return AnalysisRunState.IncorrectLicense;
            }

            // Only rule types are collected here; RulesContainer builds from them later in
            // PrepareProjects.
            var rulesList = CreateAllRules();

            var extension = Path.GetExtension(targetPath).ToLower();
            switch (extension)
            {
                case ".sln":
                    // The tools version comes from a header line of the solution text, e.g. "#
                    // Visual Studio 2013" gives "12.0".
                    ToolsVersion = GetToolsVersionSolution(targetPath);
                    result = OpenSolution(targetPath, out var projects);
                    // A parse failure or a missing matching configuration stops here, before
                    // anything is analyzed.
                    if (result != AnalysisRunState.Success) return result;

                    result = AnalyzeProjects(rulesList, projects);
                    break;
                case ".csproj":
                    // For a project, the tools version is its evaluated SubToolsetVersion, kept
                    // only when it is a value of listVSVersilon.
                    ToolsVersion = GetToolsetVersionIsProject(targetPath);
                    var prj = new List<ProjectBox> { OpenProject(targetPath) };
                    // Solution projects get the extra preprocessor symbol inside OpenProjects; a
                    // single project gets it here. An exception from opening this project is not
                    // caught and reaches the caller.
                    prj[0].Project = prj[0].Project.WithParseOptions(ModifyParseOptions(prj[0].Project.ParseOptions));
                    result = AnalyzeProjects(rulesList, prj);
                    break;
                default:
                    EVBENORLogger.LogError(AnalyzerResources.ErrorMessageUnsupportedFileExtetion,
                        Path.GetExtension(targetPath));
                    return AnalysisRunState.IncorectExtension;
            }

            return result;
        }



        /// <summary>
        /// Analyzes only selected files: each key is a project file path and each value lists the
        /// source files to check in it. Null keys and keys that point to no existing file are
        /// dropped first. Without a solution path, each project is opened alone with the option
        /// configuration and platform. With one, projects are looked up in the parsed solution and
        /// opened with their per-solution configuration.
        /// </summary>
        internal AnalysisRunState Analyze(IDictionary<string, IEnumerable<string>> projectsToFilesMap, string solutionPath = null)
        {
            if(!CheckLicense())
            {
                return AnalysisRunState.IncorrectLicense;
            }

            projectsToFilesMap =
                projectsToFilesMap.Where(pair => pair.Key != null && File.Exists(pair.Key))
                .ToDictionary(pair => pair.Key, pair => pair.Value);
            // Entries with an empty file list are left out of ProjectToFilesMap, but their
            // projects are still opened below, so PrepareProject finds no filter for them and
            // keeps all their documents. Keys are stored as given, while PrepareProject looks them
            // up by the lowercased project path and compares values to lowercased full paths. The
            // filter therefore applies only when callers pass lowercase paths.
            ProjectToFilesMap = new ConcurrentDictionary<string, IEnumerable<string>>(projectsToFilesMap.Where(pair => pair.Value.Count() > 0));
            var rulesList = CreateAllRules();

            IEnumerable<ProjectBox> projects = null;
            if (String.IsNullOrWhiteSpace(solutionPath))
            {
                // One property dictionary is shared by the workspace and by every ProjectBox made
                // from it, since all these projects use the same configuration and platform.
                var properties = new Dictionary<string,string>();
                var workspace = GetWorkspace(
                    properties,
                    AnalyzerOptions.TargetConfiguration,
                    AnalyzerOptions.TargetPlatform);

                projects =
                    projectsToFilesMap.Select(pair =>
                        {
                            var name = String.Empty;
                            try
                            {
                                name = Path.GetFileNameWithoutExtension(pair.Key);
                                // Blocks on the async open. A failure is logged with the file name
                                // and the project is skipped, so the run is not aborted.
                                var project = workspace.OpenProjectAsync(pair.Key).Result;
                                project = project.WithParseOptions(ModifyParseOptions(project.ParseOptions));
                                return new ProjectBox(project, properties);
                            }
                            catch (Exception ex)
                            {
                                EVBENORLogger.LogError(ex, String.Format(AnalyzerResources.ErrorMessageOpeningProject, name));
                                return null;
                            }
                            finally
                            {
                                // Raised in finally, so ProjectOpened fires once per attempted
                                // project, including projects that failed to open.
                                OnProjectOpened();
                            }
                        })
                    .Where(proj => proj != null)
                    .ToList();
            }
            else
            {
                var listProjectInSolution = new List<ProjectInSolution>();
                SolutionConfigurationInSolution resultConfigurationInSolution;
                var mySolution = GetSolution(solutionPath, out resultConfigurationInSolution);
                if (mySolution == null)
                {
                    return AnalysisRunState.InvalidSolution;
                }

                foreach (var project in projectsToFilesMap)
                {
                    // A solution entry matches when its normalized absolute path, lowercased,
                    // equals the key exactly. A key in another case or form finds nothing, and
                    // that project is skipped without a message.
                    var fountProject = mySolution.ProjectsInOrder
                       .Where(projInOrder => !String.IsNullOrWhiteSpace(projInOrder.AbsolutePath))
                       .Select(projInOrder => new { projInOrder, normalizedPath = PathUtils.NormalizePath(projInOrder.AbsolutePath) })
                       .Where(a => !String.IsNullOrWhiteSpace(a.normalizedPath) && a.normalizedPath.ToLower() == project.Key)
                       .FirstOrDefault()
                       ?.projInOrder;

                    if (fountProject != null)
                    {
                        listProjectInSolution.Add(fountProject);
                    }
                }

                // getting input as *.SLN
                projects = OpenProjects(resultConfigurationInSolution, listProjectInSolution, solutionPath);
            }

            // When no project could be opened, because all were filtered out or failed, the run
            // counts as a success with nothing analyzed.
            if (projects == null || projects.Count() == 0)
            {
                return AnalysisRunState.Success;
            }

            return AnalyzeProjects(rulesList, projects);
        }

        /// <summary>
        /// Only the Demo and Valid registration states allow analysis. Any other state is logged as
        /// an error, and both Analyze overloads then return IncorrectLicense.
        /// </summary>
        private bool CheckLicense()
        {
            if (LicenseStatus.RegistrationState == LicenseInfo.RegistrationStates.Demo ||
               LicenseStatus.RegistrationState == LicenseInfo.RegistrationStates.Valid)
            {
                return true;
            }

            EVBENORLogger.LogError(AnalyzerResources.ErrorMessageIncorrectLicense);
            return false;
        }

        /// <summary>
        /// Parses the solution and opens every project in it under the matching solution
        /// configuration; projects is an empty list on either failure return.
        /// </summary>
        private AnalysisRunState OpenSolution(string targetPath, out List<ProjectBox> projects)
        {
            projects = new List<ProjectBox>();

            SolutionConfigurationInSolution resultConfigurationInSolution;
            var mySolution = GetSolution(targetPath, out resultConfigurationInSolution);

            if (mySolution == null)
            {
                return AnalysisRunState.InvalidSolution;
            }

            if (resultConfigurationInSolution == null)
            {
                return AnalysisRunState.IncorentConfiguration;
            }

            projects = OpenProjects(resultConfigurationInSolution, mySolution.ProjectsInOrder, targetPath);

            return AnalysisRunState.Success;
        }

        /// <summary>
        /// Parses a solution file and picks the first solution configuration that matches the
        /// analyzer options. Spaces are stripped from the solution's names and they are lowercased,
        /// but the option values are not, so options must already be lowercase without spaces. A
        /// blank option matches anything. E.g. options "release" and "anycpu" match the solution's
        /// "Release" and "Any CPU".
        /// </summary>
        private SolutionFile GetSolution(string filePath, out SolutionConfigurationInSolution resultConfigurationInSolution)
        {
            SolutionFile mySolution = null;
            resultConfigurationInSolution = null;
            try
            {
                mySolution = SolutionFile.Parse(filePath);
            }
            catch (InvalidProjectFileException ex)
            {
                EVBENORLogger.LogError(ex.Message);
                return null;
            }

            resultConfigurationInSolution = mySolution.SolutionConfigurations.FirstOrDefault(
                t => (String.IsNullOrWhiteSpace(AnalyzerOptions.TargetConfiguration)
                      || t.ConfigurationName?.Replace(" ", "")?.ToLower() == AnalyzerOptions.TargetConfiguration)
                     && (String.IsNullOrWhiteSpace(AnalyzerOptions.TargetPlatform)
                         || t.PlatformName?.Replace(" ", "")?.ToLower() == AnalyzerOptions.TargetPlatform));
            return mySolution;
        }

        /// <summary>
        /// Opens each C# project of the solution in its own workspace, under its mapped project
        /// configuration. All of them are then rebuilt into one fresh MSBuildWorkspace solution, so
        /// that project-to-project references point at the projects being analyzed.
        /// </summary>
        private List<ProjectBox> OpenProjects(SolutionConfigurationInSolution solutionConfigurationInSolution, IEnumerable<ProjectInSolution> listProjectInSolution, string solutionFile)
        {
            Func<object, ProjectBox> parseProjectsInSolution = sender =>
            {
                // Once cancellation is requested, the remaining projects are skipped; they are
                // neither opened nor counted by ProjectOpened.
                if (CancellationTokenSource.Token.IsCancellationRequested) return null;

                var absProj = sender as ProjectInSolution;
                var projPath = PathUtils.NormalizePath(absProj.AbsolutePath);

                // Solution folders, missing files and entries that are not .csproj are skipped;
                // the extension check is case-sensitive.
                if (string.IsNullOrWhiteSpace(projPath) || !File.Exists(projPath) || Path.GetExtension(projPath) != ".csproj")
                {
                    return null;
                }

                // Finds the project's build configuration for the chosen solution configuration by
                // its full name. Projects without one, or excluded from the build there, are
                // skipped.
                var projectConfigurations =
                    absProj
                        .ProjectConfigurations
                        .FirstOrDefault(t => t.Key == solutionConfigurationInSolution.FullName)
                        .Value;

                if (projectConfigurations == null || !projectConfigurations.IncludeInBuild) return null;

                var properties = new Dictionary<string, string>();
                // Each project gets its own workspace and property set, since configuration and
                // platform can differ per project. SolutionDir is the solution's directory with a
                // trailing separator, so project files that use $(SolutionDir) see that folder.
                var workspace =
                    GetWorkspace(properties, projectConfigurations.ConfigurationName,
                        projectConfigurations.PlatformName,
                        Path.GetDirectoryName(solutionFile) + Path.DirectorySeparatorChar);
                try
                {
                    // A failed open is logged with the solution's project name and yields null,
                    // which the caller filters out.
                    return new ProjectBox(workspace.OpenProjectAsync(absProj.AbsolutePath).Result, properties);
                }
                catch (Exception ex)
                {
                    EVBENORLogger.LogError(ex, String.Format(AnalyzerResources.ErrorMessageOpeningProject, absProj.ProjectName));
                    return null;
                }
                finally
                {
                    OnProjectOpened();
                }
            };

            var temporaryProjects =
                listProjectInSolution.Select(pis => parseProjectsInSolution(pis))
                    .Where(adt => adt != null).ToList();

            // Maps each opened project's file path to its id, used below to rewrite references
            // across workspaces. Two opened projects with the same file path make ToDictionary
            // throw.
            var dictionaryProjectIds =
                temporaryProjects
                    .Select(tp => tp.Project)
                    .ToDictionary(tp => tp.FilePath, tp => tp.Id);

            var projInfo = new List<ProjectInfo>();

            // Copies each project into a ProjectInfo with the extra preprocessor symbol and with
            // texts read now. The new solution therefore holds text snapshots that do not depend
            // on the original workspaces.
            foreach (var project in temporaryProjects.Select(tp => tp.Project))
            {
                projInfo.Add(ProjectInfo.Create(project.Id, project.Version, project.Name, project.AssemblyName,
                    project.Language, project.FilePath, project.OutputFilePath, project.CompilationOptions,
                    ModifyParseOptions(project.ParseOptions),
                    project.Documents.Select(document =>
                        {
                            // Blocks to read each document's text and version, then wraps them in
                            // a constant loader.
                            var loader =
                                TextLoader.From(TextAndVersion.Create(document.GetTextAsync().Result,
                                    document.GetTextVersionAsync().Result, document.FilePath));

                            return DocumentInfo.Create(document.Id, document.Name, document.Folders,
                                document.SourceCodeKind, loader, document.FilePath);
                        }).ToList(),
                    project.ProjectReferences.Select(pr =>
                        {
                            // A reference is kept only when its target's file path belongs to an
                            // opened project, and it is then remapped to that project's id.
                            // References to projects that were skipped or failed are dropped.
                            var targetProjectRef = project.Solution.GetProject(pr.ProjectId);
                            ProjectId outProjectId;
                            if (dictionaryProjectIds.TryGetValue(targetProjectRef.FilePath, out outProjectId))
                            {
                                return new ProjectReference(outProjectId);
                            }

                            return null;
                        }).Where(pr => pr != null).ToList(),
                    project.MetadataReferences,
                    project.AnalyzerReferences,
                    project.AdditionalDocuments.Select(document =>
                        {
                            var loader =
                                TextLoader.From(TextAndVersion.Create(document.GetTextAsync().Result,
                                    document.GetTextVersionAsync().Result, document.FilePath));
                            // Additional documents are always added with the Regular source kind.
                            return DocumentInfo.Create(document.Id, document.Name, document.Folders,
                                SourceCodeKind.Regular, loader, document.FilePath);
                        }).ToList()));
            }

            // Created without global properties; the projects are added from ProjectInfo instead
            // of being loaded from disk.
            var workspace2 = MSBuildWorkspace.Create();
            var solution2 = workspace2.CurrentSolution;

            foreach (var info in projInfo)
            {
                solution2 = solution2.AddProject(info);
            }

            // Each rebuilt project is paired again with the properties of the temporary project
            // that has the same file path, so RestoreProjectReferences evaluates it under its own
            // configuration.
            return solution2.Projects.Select(p =>
                new ProjectBox(p, temporaryProjects.First(tp => tp.Project.FilePath == p.FilePath).Properties)
            ).ToList();

        }

        #region ParseOptions
        /// <summary>
        /// For C# returns new parse options that keep language version, documentation mode, kind
        /// and the existing symbols, with EVBENOR_STUDIO appended, so code under #if EVBENOR_STUDIO
        /// is parsed. Options of any other language are returned unchanged.
        /// </summary>
        private ParseOptions ModifyParseOptions(ParseOptions parseOptions)
        {
            var cSharpParseOptions = parseOptions as Microsoft.CodeAnalysis.CSharp.CSharpParseOptions;
            if (cSharpParseOptions != null)
            {
                var builder = System.Collections.Immutable.ImmutableArray.CreateBuilder<string>();
                builder.AddRange(cSharpParseOptions.PreprocessorSymbolNames);
                builder.Add("EVBENOR_STUDIO");

                return new Microsoft.CodeAnalysis.CSharp.CSharpParseOptions(cSharpParseOptions.LanguageVersion,
                    cSharpParseOptions.DocumentationMode, cSharpParseOptions.Kind, builder.ToImmutable());
            }

            return parseOptions;
        }
        #endregion

        /// <summary>
        /// Opens one project with the option configuration and platform, blocking on the async
        /// open; exceptions from the open are not caught here.
        /// </summary>
        private ProjectBox OpenProject(string filePath)
        {
            var properties = new Dictionary<string, string>();
            return new ProjectBox(GetWorkspace(properties,
                                               AnalyzerOptions.TargetConfiguration,
                                               AnalyzerOptions.TargetPlatform)
                                              .OpenProjectAsync(filePath)
                                              .Result,
                                    properties);
        }

        /// <summary>
        /// Puts the MSBuild global properties Configuration, Platform and SolutionDir into
        /// properties, each only when its argument is non-blank, and creates a workspace from them.
        /// The caller keeps the same dictionary in its ProjectBox. The dictionary must arrive
        /// without these keys, since Add throws on a duplicate.
        /// </summary>
        private MSBuildWorkspace GetWorkspace(Dictionary<String, String> properties, String targetConfiguration = "", String targetPlatform = "", String solutionDir = "")
        {
            if (!String.IsNullOrWhiteSpace(targetConfiguration))
            {
                properties.Add("Configuration", targetConfiguration);
            }

            if (!String.IsNullOrWhiteSpace(targetPlatform))
            {
                properties.Add("Platform", targetPlatform);
            }

            if (!String.IsNullOrWhiteSpace(solutionDir))
            {
                properties.Add("SolutionDir", solutionDir);
            }

            return MSBuildWorkspace.Create(properties);
        }

        /// <summary>
        /// Evaluates the project file with MSBuild. Returns its SubToolsetVersion only when that
        /// string is a value of listVSVersilon, e.g. "12.0"; otherwise returns an empty string.
        /// </summary>
        private string GetToolsetVersionIsProject(string filePath)
        {
            var csProj = new Microsoft.Build.Evaluation.Project(filePath);
            foreach (var keyValuePair in listVSVersilon)
            {
                if (keyValuePair.Value == csProj.SubToolsetVersion)
                {
                    return csProj.SubToolsetVersion;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads the solution lazily and looks at no more than four lines; a line such as "# Visual
        /// Studio 2012" yields "11.0". Returns an empty string when no line carries a known
        /// integer.
        /// </summary>
        private string GetToolsVersionSolution(string filePath)
        {
            var readLines = File.ReadLines(filePath);
            // Only the first four lines are checked for the version header.
            foreach (var element in readLines.Take(4))
            {
                int number;
                if (element.StartsWith(VS) && int.TryParse(element.Substring(VS.Length).Trim(), out number) && listVSVersilon.Keys.Contains(number))
                {
                    return listVSVersilon[number];
                }
            }

            return "";
        }

        /// <summary>
        /// Maps the integer from a solution header to a tools version string. Its values also serve
        /// as the allowed set for a project's SubToolsetVersion.
        /// </summary>
        private Dictionary<int, string> listVSVersilon = new Dictionary<int, string>()
        {
            { 2005, "8.0" },
            { 2008, "9.0" },
            { 2010, "10.0" },
            { 2012, "11.0" },
            { 2013, "12.0" },
            { 14,   "14.0" }
        };

        /// <summary>
        /// Returns every class in IRuleBase's assembly that is assignable to IRuleBase. A failure
        /// while loading the assembly's types is logged and yields an empty list, so analysis
        /// continues with no rule types instead of stopping.
        /// </summary>
        private IEnumerable<Type> CreateAllRules()
        {
            try
            {
                return typeof(IRuleBase).Assembly
                        .GetTypes()
                        .Where(t => t.IsClass && typeof(IRuleBase).IsAssignableFrom(t));
            }
            catch (Exception e)
            {
                EVBENORLogger.LogError(e);
            }

            return new List<Type>();
        }

        /// <summary>
        /// Prepares units for all projects, then runs one task per unit on a scheduler limited to
        /// Settings.ThreadCount and waits for all of them. Returns FilesFail if any unit reports
        /// Successed false, else Diff if any unit produced a message, else Success. E.g. three
        /// successful units, one of them with two messages, give Diff.
        /// </summary>
        private AnalysisRunState AnalyzeProjects(IEnumerable<Type> rulesList, IEnumerable<ProjectBox> projects)
        {
            PrepareProjects(rulesList, projects);

            var ct = CancellationTokenSource.Token;
            var taskFactory = new TaskFactory(
                new LimitedConcurrencyLevelTaskScheduler(Settings.ThreadCount));
            var i = 0;
            // Created after PrepareProjects, so countDocuments already holds the total of
            // registered units; the loop below fills one slot per unit.
            var tasks = new Task[countDocuments];
            // Cancellation during preparation returns Success without starting any unit.
            if (ct.IsCancellationRequested)
            {
                return AnalysisRunState.Success ;
            }

            // Starting receives the unit count before any unit runs.
            OnAnalysisStarting(countDocuments);

            foreach (var pair in AnalysisUnitsProjectsMap)
                foreach (var document in pair.Value)
                    tasks[i++] = taskFactory.StartNew(() => ExecuteAnalysisUnit(document, ct));

            // ExecuteAnalysisUnit catches its own exceptions, so WaitAll returns once every unit
            // has run or been skipped by cancellation.
            Task.WaitAll(tasks);
            if (AnalysisUnitsProjectsMap.Any(pair => pair.Value.Any(unit => !unit.Successed)))
            {
                return AnalysisRunState.FilesFail;
            }

            if (AnalysisUnitsProjectsMap.Any(pair => pair.Value.Any(unit => unit.AnalysisResults.ListErrorInfo.Count > 0)))
            {
                return AnalysisRunState.Diff;
            }

            return AnalysisRunState.Success;
        }

        /// <summary>
        /// Builds analysis units for all projects in parallel and, in one extra task, creates
        /// RulesContainer, which is why the array has one slot more than there are projects.
        /// Waiting here makes sure RulesContainer is set before AnalyzeProjects starts any unit.
        /// Exceptions are logged and not rethrown.
        /// </summary>
        private void PrepareProjects(IEnumerable<Type> rulesList, IEnumerable<ProjectBox> projects)
        {
            try
            {
                var taskFactory = new TaskFactory(
                    new LimitedConcurrencyLevelTaskScheduler(Settings.ThreadCount));

                var i = 0;
                var tasks = new Task[projects.Count() + 1];
                // Each path mask is wrapped in "*" on both sides so it can match anywhere in a
                // document's path. File masks are used as given and are matched only against the
                // document name.
                var regexPathMasks =
                    Settings.PathMasks.Select(pm => EnvironmentUtils.ConvertPathMasksToRegexMask("*" + pm + "*"))
                        .ToList();
                var regexFileMasks =
                    Settings.FileMasks.Select(pm => EnvironmentUtils.ConvertPathMasksToRegexMask(pm)).ToList();
                foreach (var projectBox in projects)
                {
                    tasks[i++] =
                        taskFactory.StartNew(
                            () => PrepareProject(projectBox, regexPathMasks, regexFileMasks, CancellationTokenSource.Token));
                }

                tasks[i++] = taskFactory.StartNew(() => RulesContainer = new RulesContainer(rulesList, false));

                Task.WaitAll(tasks);
            }
            catch (Exception ex)
            {
                EVBENORLogger.LogError(ex);
            }
        }

        /// <summary>
        /// Adds missing references to the project, compiles it once, and creates one analysis unit
        /// per kept document, all sharing that compilation. Non-C# projects and cancellation leave
        /// no entry in AnalysisUnitsProjectsMap. Any other failure is logged and also leaves no
        /// entry.
        /// </summary>
        private void PrepareProject(ProjectBox currentProjectBox, List<string> regexPathMasks, List<string> regexFileMasks, CancellationToken cancellationToken)
        {
            try
            {
                if (cancellationToken.IsCancellationRequested) return;

                if (currentProjectBox.Project.Language != LanguageNames.CSharp) return; //Check that this is a C# project

                RestoreProjectReferences(currentProjectBox);

                Compilation currentCompilation = null;
                var currentProject = currentProjectBox.Project;
                try
                {
                    // Blocks on compilation; a cancellation surfaces as an AggregateException that
                    // wraps a TaskCanceledException.
                    currentCompilation = currentProject.GetCompilationAsync(cancellationToken).Result;
                }
                catch (AggregateException ex)
                {
                    // Only a cancellation that was actually requested ends quietly. Other compile
                    // failures are rethrown, and the outer catch logs them.
                    if (ex.InnerException != null && ex.InnerException is TaskCanceledException &&
                        cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    throw;
                }

                IEnumerable<string> projectFiles;
                 // projectFiles stays null when the project has no file filter, and then every
                 // document is considered.
                 ProjectToFilesMap.TryGetValue(currentProject.FilePath.ToLower(), out projectFiles);

                var curAnalysisUnits = new List<BaseAnalysisUnit>();

                foreach (var currentDocument in currentProject.Documents)
                {
                    if (cancellationToken.IsCancellationRequested) return;

                    // With a filter, a document is kept only when its lowercased full path is in
                    // the list.
                    if (projectFiles != null && currentDocument.FilePath != null && !projectFiles.Contains(new FileInfo(currentDocument.FilePath).FullName.ToLower())) continue;

                    //Check that this code is not temporary file created by XSHP
                    if (!currentDocument.FilePath.StartsWith(Path.GetTempPath(), StringComparison.InvariantCultureIgnoreCase) &&
                        !regexPathMasks.Any(rpm => Regex.IsMatch(currentDocument.FilePath, rpm, RegexOptions.IgnoreCase)) &&
                        !regexFileMasks.Any(rpm => Regex.IsMatch(currentDocument.Name, rpm, RegexOptions.IgnoreCase))
                        && currentCompilation is Microsoft.CodeAnalysis.CSharp.CSharpCompilation
                        )
                    {
                        // A unit is created only for a document outside the temp folder that no
                        // path or file mask matches, and only when the compilation is a C#
                        // compilation.
                        curAnalysisUnits.Add(new CSharpAnalysisUnit(AnalyzerOptions, currentProject, currentCompilation, currentDocument, 
                            Settings));
                    }
                }

                // Keyed by project file path. A project that is already registered, e.g. one
                // listed twice, is logged as a duplicate, and its units are neither counted nor
                // run.
                if (AnalysisUnitsProjectsMap.TryAdd(currentProject.FilePath, curAnalysisUnits))
                {
                    Interlocked.Add(ref countDocuments, curAnalysisUnits.Count);
                }
                else
                {
                    EVBENORLogger.LogError(AnalyzerResources.ErrorMessageDuplicateProject, currentProject.Name);
                }
            }
            catch (Exception ex)
            {
                EVBENORLogger.LogError(ex);
            }
        }

        /// <summary>
        /// Evaluates the project file with MSBuild under the ProjectBox's global properties and
        /// adds to the Roslyn project any referenced assemblies it lacks. A project file that does
        /// not exist on disk leaves the project unchanged.
        /// </summary>
        private void RestoreProjectReferences(ProjectBox projectBox)
        {
            var project = projectBox.Project;
            if (!File.Exists(project.FilePath))
            {
                return;
            }

            string projectDir = Path.GetDirectoryName(project.FilePath);

            // Uses the same global properties the project was opened with, so conditions on
            // Configuration or Platform evaluate the same way.
            Microsoft.Build.Evaluation.Project evaluatedProject = ProjectCollection.GlobalProjectCollection.LoadProject(
                project.FilePath, projectBox.Properties, null);

            // Defaults to 2.0 when the property is missing or cannot be parsed. The first
            // character is dropped, so "v4.5" becomes 4.5.
            Version frameworkVersion = new Version(2, 0);
            ProjectProperty property = evaluatedProject.Properties.Where(prop => prop.Name == "TargetFrameworkVersion").FirstOrDefault();
            if (property != null)
            {
                try
                {
                    frameworkVersion = new Version(property.EvaluatedValue.Substring(1));
                }
                catch (Exception)
                {
                    // Ignore invalid framework versions
                }
            }

            // Only Reference items are handled here; other item types are not touched.
            IEnumerable<ProjectItem> references = evaluatedProject.Items.Where(item => item.ItemType == "Reference");

            List<string> unresolvedAssemblies = new List<string>();

            foreach (var item in references)
            {
                var metadata = item.Metadata.Where(metaItem => metaItem.Name == "HintPath");
                if (metadata.Count() > 0)
                {
                    ProjectMetadata hintPath = metadata.First();
                    // A relative HintPath is resolved against the project directory.
                    unresolvedAssemblies.Add(Path.IsPathRooted(hintPath.EvaluatedValue) ? hintPath.EvaluatedValue : Path.Combine(projectDir, hintPath.EvaluatedValue));
                }
                else
                {
                    // Without a HintPath, the include text, e.g. "System.Xml", is looked up in the
                    // assembly cache for the framework version.
                    var matchingAssembly = FindMatchingAssembly(item.EvaluatedInclude, frameworkVersion);
                    if (matchingAssembly != null) unresolvedAssemblies.Add(matchingAssembly);
                }
            }

            // mscorlib is always added to the candidates, again chosen for the framework version.
            var standardAssembly = FindMatchingAssembly("mscorlib", frameworkVersion);
            if (standardAssembly != null) unresolvedAssemblies.Add(standardAssembly);

            var newPeReferences = new List<PortableExecutableReference>();
            foreach (var newUsedAssembly in unresolvedAssemblies)
            {
                // Candidates that do not exist are skipped, and files that cannot be read as
                // metadata are ignored.
                if (File.Exists(newUsedAssembly))
                {
                    try
                    {
                        newPeReferences.Add(MetadataReference.CreateFromFile(new FileInfo(newUsedAssembly).FullName));
                    }
                    catch (Exception)
                    {
                        //Ignore dll without .Net metadata
                    }
                }
            }

            var currentReferences = project.MetadataReferences;
            var currentPeReferences = currentReferences.Where(currentReference => currentReference is PortableExecutableReference)
                                                       .Select(currentReference => currentReference as PortableExecutableReference);

            var resultReferences = new List<MetadataReference>();
            resultReferences.AddRange(currentReferences);
            // Existing references are kept. A new file is added only when no existing file
            // reference has the same file name, compared case-insensitively; e.g. an existing
            // System.dll blocks any other System.dll.
            resultReferences.AddRange(
                newPeReferences.Where(
                    evalReference =>
                        !currentPeReferences.Any(
                            currentPeReference =>
                                Path.GetFileName(currentPeReference.FilePath.ToLower()) == Path.GetFileName(evalReference.FilePath.ToLower()))));
            // The returned project replaces the one in the box, since Roslyn projects are
            // immutable.
            projectBox.Project = project.WithMetadataReferences(resultReferences);
        }

        private void AppendXamlGeneratedFiles(ProjectBox projectBox)
        {
            var project = projectBox.Project;
            string projectDir = Path.GetDirectoryName(project.FilePath);
            var projectObjDir = Path.Combine(projectDir, "obj");

            if (!File.Exists(project.FilePath) || !Directory.Exists(projectObjDir)) return;

            var curDocumentNames = project.Documents.Select(doc => doc.Name);

            try
            {
                List<string> files = new List<string>();
                files.AddRange(Directory.GetFiles(projectObjDir, "*.g.cs", SearchOption.AllDirectories));
                files.AddRange(Directory.GetFiles(projectObjDir, "*.g.i.cs", SearchOption.AllDirectories));

                var missingXamlGeneratedFiles =
                    files.Distinct(new XamlGeneratedFileNamesComparer())
                        .Where(
                            file =>
                                !curDocumentNames.Any(doc => file.ToLower() == doc.ToLower()) &&
                                curDocumentNames.Any(doc => PathUtils.GetFilenameWithoutAllExtensions(doc) == PathUtils.GetFilenameWithoutAllExtensions(file)));

                if(missingXamlGeneratedFiles.Count()>0)
                {
                    IEnumerable<string> dw = project.Documents.Where(doc => doc.FilePath != null)
                        .Select(doc => doc.FilePath.ToLower());
                    foreach (var file in missingXamlGeneratedFiles)
                    {
                        string content = File.ReadAllText(file);
                        var document = project.AddDocument(Path.GetFileName(file), content, null, file);
                        if (document != null) project = document.Project;
                    }
                    ProjectToFilesMap.TryAdd(project.FilePath.ToLower(), dw);
                }

                projectBox.Project = project;
            }
            catch (IOException)
            {
                projectBox.Project = project;
            }
        }

        /// <summary>
        /// Calls run one at a time, through findMatchingAssemblyLock.
        /// </summary>
        private string FindMatchingAssembly(string partialName, Version frameworkVersion)
        {
            lock (findMatchingAssemblyLock)
            {
                // Cache entries for the partial name are read in the order ReadCache returns them.
                Queue<AssemblyName> matches = new Queue<AssemblyName>(Utils.FusionApiWrapper.ReadCache(partialName, 2));

                if (matches.Count > 0)
                {
                    AssemblyName assemblyEntry = matches.Dequeue();
                    // Takes entries in order until one has a version above frameworkVersion; if
                    // none does, the last entry is used. E.g. entries 2.0, 4.0 and 4.5 with
                    // framework 3.5: 2.0 is passed over and 4.0 is chosen.
                    while (matches.Count > 0 && assemblyEntry.Version <= frameworkVersion)
                    {
                        assemblyEntry = matches.Dequeue();
                    }
                    // The chosen name is loaded reflection-only to find its file, and a location
                    // that does not exist yields null.
                    string currentLocation = Assembly.ReflectionOnlyLoad(assemblyEntry.FullName).Location;
                    if (File.Exists(currentLocation))
                    {
                        return currentLocation;
                    }
                }

                return null;
            }
        }



        /// <summary>
        /// Runs one unit with the shared rules container and cancellation token, then updates
        /// progress, marks suppressed messages and raises UnitExecuted. The final Execute argument
        /// is true only when the license is not Valid and the constructor flag was set. An
        /// exception is logged, and that unit is then neither counted nor reported.
        /// </summary>
        private void ExecuteAnalysisUnit(BaseAnalysisUnit analysisUnit, CancellationToken cancellationToken)
        {
            try
            {
                if (cancellationToken.IsCancellationRequested) return;
                
                var rc = RulesContainer.GetOriginalRulesContainer();
                analysisUnit.Execute(rc, cancellationToken, 
                    LicenseStatus.RegistrationState != LicenseInfo.RegistrationStates.Valid && ObfuscateResultsInTrial);
                Interlocked.Add(ref analysedCountDocuments, 1);

                if (VerboseMode) EVBENORLogger.LogInfo("{0}/{1} {2}", analysedCountDocuments, countDocuments, analysisUnit.CurrentDocument.FilePath);

                MarkSuppressedMessages(analysisUnit);
                OnUnitExecuted(analysisUnit);
            }
            catch (Exception ex)
            {
                EVBENORLogger.LogError(ex);
            }
        }

        /// <summary>
        /// Looks for a suppression file named after the project and placed beside it, e.g.
        /// App.csproj gives App.suppress in the same folder. Sets IsRetired on each message that
        /// SuppressionBase matches. Projects with no file path, no file on disk, or unknown to
        /// SuppressionBase are skipped.
        /// </summary>
        private void MarkSuppressedMessages(BaseAnalysisUnit workUnit)
        {
            if (workUnit.CurrentProject.FilePath == null) return;

            if (!File.Exists(workUnit.CurrentProject.FilePath)) return;

            var projectFileName = workUnit.CurrentProject.FilePath;
            var supperesFileName = Path.Combine(Path.GetDirectoryName(projectFileName), Path.GetFileNameWithoutExtension(projectFileName) + ".suppress");
            if (!SuppressionBase.ContainsProject(supperesFileName)) return;

            foreach (var ei in workUnit.AnalysisResults.ListErrorInfo)
            {
                // A clone gets the absolute file name used for matching, so the stored message
                // keeps its own path form.
                var eii = ei.Clone();
                eii.FileName = Settings.TransformPathToAbsolute(eii.FileName);
                try
                {
                    // Messages whose file name is the literal TRIAL RESTRICTION are never retired.
                    if (!string.IsNullOrEmpty(supperesFileName) && eii.FileName != "TRIAL RESTRICTION" &&
                        SuppressionBase.ContainsMessage(supperesFileName, eii))
                        ei.IsRetired = true;
                }
                catch (MismatchVersionException e)
                {
                    // A version mismatch is logged once, and the remaining messages of this unit
                    // stay unmarked.
                    EVBENORLogger.LogError(e.Message);
                    return;
                }
            }
        }

        #endregion

        #region Protected members

        /// <summary>
        /// Project file path mapped to the source files to analyze in it; empty unless the
        /// map-based Analyze filled it.
        /// </summary>
        private ConcurrentDictionary<String, IEnumerable<String>> ProjectToFilesMap { get; set; }
        /// <summary>
        /// Set by the extra task in PrepareProjects; ExecuteAnalysisUnit reads it only after that
        /// task has been waited on.
        /// </summary>
        protected RulesContainer RulesContainer { get; private set; }

        /// <summary>
        /// Project file path mapped to its analysis units. PrepareProject fills it concurrently,
        /// and AnalyzeProjects and WriteToLog read it.
        /// </summary>
        protected ConcurrentDictionary<string, List<BaseAnalysisUnit>> AnalysisUnitsProjectsMap { get; }
        #endregion

        #region events

        #region AnalysisUnitExecuted Event
        /// <summary>
        /// Raised once for each unit that ran without an exception, from inside the analysis task
        /// that ran it.
        /// </summary>
        public event AnalysisUnitExecuted UnitExecuted;
        #endregion

        #region Starting Event
        /// <summary>
        /// Raised once per AnalyzeProjects call, before units start, with the total unit count.
        /// </summary>
        public event AnalysisStarted Starting;
        #endregion

        #region Base events
        /// <summary>
        /// Raised once for each project open attempt, whether the open succeeded or not.
        /// </summary>
        public event ProjectParsed ProjectOpened;
        #endregion

        #region Event invocation methods
        private void OnUnitExecuted(BaseAnalysisUnit unit)
        {
            // The handler is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot cause a null invocation.
            AnalysisUnitExecuted handler = UnitExecuted;
            if (handler != null)
            {
                handler(this, new AnalysisExecutedEventArgs(unit));
            }
        }

        private void OnAnalysisStarting(int sourceFileCount)
        {
            AnalysisStarted handler = Starting;
            if (handler != null)
            {
                handler(this, new AnalysisStartedEventArgs(sourceFileCount));
            }
        }

        private void OnProjectOpened()
        {
            ProjectParsed handler = ProjectOpened;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion

        #endregion

        #region Finalization

        /// <summary>
        /// Writes a data set holding a one-row settings table and an errors table to plogPath as
        /// XML with schema, creating the folder when needed. Projects are written in key order, so
        /// the output order is stable. With DisplayBenchmarks, time per diagnostic, summed over all
        /// units, is logged largest first with its share of the total. E.g. 3 s and 1 s show as
        /// 75.00 % and 25.00 %.
        /// </summary>
        public void WriteToLog(String targetPath, String plogPath)
        {
            var errorsTable = new System.Data.DataTable();

            var settings = new DataTable();
            DataTableUtils.CreateEVBENORDataTable(errorsTable, settings, errorsTable.DefaultView);
            var settingsRow = settings.NewRow();
            // The target path is stored relative, through Settings.
            settingsRow["SolutionPath"] = Settings.TransformPathToRelative(targetPath);
            settingsRow["SolutionVersion"] = ToolsVersion;
            settingsRow["PlogVersion"] = 3u;
            settingsRow["ModificationDate"] = DateTime.UtcNow;
            settings.Rows.Add(settingsRow);

            foreach (var projKey in AnalysisUnitsProjectsMap.Keys.OrderBy(d => d))
            {
                foreach (var au in AnalysisUnitsProjectsMap[projKey])
                {
                    if (au.AnalysisResults != null)
                        au.AnalysisResults.ListErrorInfo.ForEach(ei => DataTableUtils.AppendErrorInfoToDataTable(errorsTable, ei, Settings));
                }
            }

            if (AnalyzerOptions.DisplayBenchmarks)
            {
                var drs = AnalysisUnitsProjectsMap.SelectMany(aupm => aupm.Value.SelectMany(aupmv => aupmv.AnalysisResults.DiagnosticsElapsedTime))
                    .GroupBy(dr => dr.Key)
                    .ToDictionary(drg => drg.Key, drg => drg.Aggregate(new TimeSpan(), (a, dr) => a + dr.Value.Elapsed));

                var tisp = drs.Aggregate(new TimeSpan(), (a, dr) => a + dr.Value).TotalMilliseconds;
                foreach (var diagnosticToTime in drs.OrderByDescending(dr => dr.Value))
                {
                    EVBENORLogger.LogInfo("{0} - {1} - {2,5:#0.00} %",
                        diagnosticToTime.Key, diagnosticToTime.Value.ToString(@"hh\:mm\:ss"),
                        diagnosticToTime.Value.TotalMilliseconds / tisp * 100);
                }
            }

            var plogDs = new DataSet
            {
                Tables = { settings, errorsTable }
            };

            if (!Directory.Exists(Path.GetDirectoryName(plogPath)))
                Directory.CreateDirectory(Path.GetDirectoryName(plogPath));
            plogDs.WriteXml(plogPath, XmlWriteMode.WriteSchema);
            // Tables are removed from the data set after writing; errorsTable itself is still read
            // for statistics below.
            plogDs.Tables.Clear();

            if (Settings.SaveProjectGroupStatistics)
            {
                // Statistics are recorded under the target file name without its extension, e.g.
                // App for App.sln.
                StatisticsManager.Instance.Write(
                    Path.GetFileNameWithoutExtension(targetPath),
                    DateTime.UtcNow,
                    DataTableUtils.TransformTableToList(errorsTable, true));
            }
        }
        #endregion

        #region Exposed ApplicationSettings
        private ApplicationSettings Settings { get; }
        private LicenseInfo LicenseStatus { get; }

        /// <summary>
        /// Exposed so callers can cancel. The token is checked before each solution project is
        /// opened, before each project and document is prepared, and before each unit runs.
        /// </summary>
        public CancellationTokenSource CancellationTokenSource { get; }
        private bool ObfuscateResultsInTrial { get; }
        private EVBENORMessageBase SuppressionBase { get; }
        /// <summary>
        /// Only disposes the cancellation source; after that, reading its Token throws
        /// ObjectDisposedException, so Analyze must not be called again.
        /// </summary>
        public void Dispose()
        {
            CancellationTokenSource.Dispose();
        }
        #endregion

    }
}
