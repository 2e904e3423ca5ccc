using System;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using CommandLine;
using BelraVex.ObmeRix.Analyzer;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Integration;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix
{
    internal class EntryPoint
    {
        static ApplicationSettings _settings = new ApplicationSettings();

        static int Main(string[] args)
        {
            try
            {
                InitializeEnvironment();

                var arguments = ParseArguments(args);

                // A pipe name alone is enough to start; without it a target file is required.
                if (string.IsNullOrWhiteSpace(arguments.PipeName) && string.IsNullOrWhiteSpace(arguments.FilePath))
                {
                    throw new CommandlineArgumentException(AnalyzerResources.ErrorMessageTargetNotSpecified + Environment.NewLine + Environment.NewLine + arguments.GetUsage(), ExitCodes.IncorectArguments);
                }


                // The target is checked before the pipe branch, so a service started with a
                // missing target still fails with FileNotFound.
                if (!string.IsNullOrWhiteSpace(arguments.FilePath) && !File.Exists(arguments.FilePath))
                {
                    throw new CommandlineArgumentException(string.Format(AnalyzerResources.ErrorMessageCouldNotFindFileSolutionOrProject, arguments.FilePath), ExitCodes.FileNotFound);
                }
                
                if (!string.IsNullOrWhiteSpace(arguments.PipeName))
                {
                    return (int)AnalyzerServiceHostManager.RunAnalyzerService(arguments.PipeName, _settings, arguments.FilePath,
                        arguments.Configuration, arguments.Platform, arguments.Benchmark);
                }
                                
                //step 1. analyze target
                AnalyzerOptions analyzerOptions = new AnalyzerOptions(arguments.Configuration, arguments.Platform, arguments.Benchmark);
                using(var analyzer = new DotNetAnalyzer(_settings, analyzerOptions, arguments.Progress, true))
                {
                    var result = analyzer.Analyze(arguments.FilePath);
                    // Extension and licence failures return before WriteToLog, so no report file
                    // is produced for them.
                    if (result == AnalysisRunState.IncorectExtension)
                        return (int)ObmeRix.ExitCodes.IncorrectExtension;
                    if (result == AnalysisRunState.IncorrectLicense)
                        return (int)ObmeRix.ExitCodes.IncorrectLicense;

                    // The report is written before the remaining states are checked, so
                    // configuration errors, file failures and diffs still leave a report.
                    analyzer.WriteToLog(arguments.FilePath, arguments.PlogPath);

                    if (result == AnalysisRunState.IncorentConfiguration)
                        throw new CommandlineArgumentException(string.Format(AnalyzerResources.ErrorMessageIncorentConfigaration,
                            arguments.Configuration, arguments.Platform), ExitCodes.IncorectArguments);

                    if (result == AnalysisRunState.FilesFail)
                        return (int)ObmeRix.ExitCodes.FilesFail;

                    if (result == AnalysisRunState.Diff)
                        return (int)ObmeRix.ExitCodes.AnalysisDiff;

                    if (result == AnalysisRunState.InvalidSolution)
                        return (int)ObmeRix.ExitCodes.AnalysisFail;
                }
            }
            catch (CommandlineArgumentException ex)
            {
                EVBENORLogger.LogError(ex.Message);

                return (int)ex.ExitCode;
            }
            catch (Exception ex)
            {
                // Any other exception is logged with its whole inner chain and mapped to
                // InternalError.
                EVBENORLogger.LogError(ex, "");
                return (int)ObmeRix.ExitCodes.GeneralExeption;
            }

            return (int)ObmeRix.ExitCodes.Success;
        }

        private static void InitializeEnvironment()
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            // Clearing this variable keeps a value inherited from the parent environment away from
            // MSBuild in this process.
            Environment.SetEnvironmentVariable("MSBUILDTREATALLTOOLSVERSIONSASCURRENT", null);
#if NET
            // On .NET the MSBuild that loads projects is the SDK's, found before any MSBuild type is touched.
            Microsoft.Build.Locator.MSBuildLocator.RegisterDefaults();
#endif
        }

        private static AnalyzerArguments ParseArguments(string[] args)
        {
            AnalyzerArguments arguments = new AnalyzerArguments();

            // Strict parsing with unknown arguments rejected turns any bad option into
            // IncorectArguments with the usage text. The parser has already written the usage to
            // HelpWriter and ends the process in its onFail.
            if (!new Parser(parsingSettings =>
             {
                 parsingSettings.HelpWriter = Console.Error;
                 parsingSettings.IgnoreUnknownArguments = false;
             }).ParseArgumentsStrict(args, arguments, () => Environment.Exit((int)ExitCodes.IncorectArguments)))
            {
                throw new CommandlineArgumentException(arguments.GetUsage(), ExitCodes.IncorectArguments);
            }

            // MSBuild's SolutionFile needs a rooted path, and the default report is placed beside the target.
            if (!string.IsNullOrWhiteSpace(arguments.FilePath))
                arguments.FilePath = Path.GetFullPath(arguments.FilePath);

            if (string.IsNullOrWhiteSpace(arguments.PlogPath))
            {
                // The default report sits beside the target with the same base name, e.g.
                // C:\src\App.sln gives C:\src\App.plog. With no target (pipe mode) the directory
                // part is empty.
                arguments.PlogPath = $"{Path.GetDirectoryName(arguments.FilePath)}{Path.DirectorySeparatorChar}{Path.GetFileNameWithoutExtension(arguments.FilePath)}.{"plog"}";
            }
            else if (!Path.IsPathRooted(arguments.PlogPath))
            {
                // Relative output paths are resolved against the current directory at startup, not
                // against the target.
                arguments.PlogPath = Path.Combine(Environment.CurrentDirectory, arguments.PlogPath);
            }

            if (!string.IsNullOrWhiteSpace(arguments.SettingsPath))
            {
                if (!File.Exists(arguments.SettingsPath))
                {
                    throw new CommandlineArgumentException(string.Format(AnalyzerResources.ErrorMessageCouldNotFindSettingsFile, arguments.SettingsPath),
                        ExitCodes.FileNotFound);
                }
            }
            else
            {
                // Without an explicit settings path the per-user data folder is used, and the file
                // must exist there.
                var defaultSettingsFile = EnvironmentUtils.GetCurrentUserEVBENORDataFolder() + Path.DirectorySeparatorChar + "Settings.xml";
                arguments.SettingsPath = defaultSettingsFile;
                if (File.Exists(arguments.SettingsPath))
                {
                    EVBENORLogger.LogInfo(AnalyzerResources.InfoMessageDefaultSettingsFile, arguments.SettingsPath);
                }
                else
                {
                    throw new CommandlineArgumentException(string.Format(AnalyzerResources.ErrorMessageCouldNotFindDefaultSettingsFile, arguments.SettingsPath),
                        ExitCodes.FileNotFound);
                }
            }
            LoadSettings(arguments.SettingsPath);
            
            return arguments;
        }

        private static void LoadSettings(string settingsPath)
        {
            IOException exceptionRead = null;
            // The mutex name is derived from the lower-cased path, so every process reading the
            // same settings file, whatever its casing, is serialised.
            EnvironmentUtils.ExecuteSynchronousOperationThroughMutex(() =>
            {
                XmlSerializer formatter = new XmlSerializer(typeof(ApplicationSettings));

                FileStream fs = null;
                // Up to 5 attempts, 100 ms apart, for IO failures such as another process holding
                // the file; only the last failure is rethrown.
                for (int i = 0; i < 5; i++)
                {
                    try
                    {
                        fs = new FileStream(settingsPath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                        _settings = (ApplicationSettings)formatter.Deserialize(fs);
                        fs.Close();

                        // A successful read clears any error left by an earlier attempt.
                        exceptionRead = null;
                    }
                    catch (IOException ex)
                    {
                        if (fs != null)
                            fs.Close();

                        exceptionRead = ex;

                        Thread.Sleep(100);
                        continue;
                    }
                    catch
                    {
                        if (fs != null)
                            fs.Close();

                        throw;
                    }
                    break;
                }
            }, settingsPath.ToLower().GetMD5());
            
            if (exceptionRead != null)
                throw exceptionRead;

            //Generate license file
            // The file keeps the path LicenseInfo reads (case matters off Windows); only the mutex name is lower-cased.
            var licFilePath = Path.Combine(EnvironmentUtils.GetCurrentUserEVBENORDataFolder(), "EVBENOR-Studio.lic");
            Directory.CreateDirectory(Path.GetDirectoryName(licFilePath));
            EnvironmentUtils.ExecuteSynchronousOperationThroughMutex(() =>
            {
                _settings.GenerateLicFile(licFilePath);
            }, licFilePath.ToLower().GetMD5());
        }
    }
}
