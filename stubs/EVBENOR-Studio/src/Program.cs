/*
 * EVBENOR-Studio.exe stand-in. The product's C++ analyzer is a separate program, not in this
 * repository, and no registry serves one; this small program takes its place where
 * ProcessingEngine (003) and CLMonitor (001) start it from the program folder:
 *   EVBENOR-Studio.exe --cfg "<source>.EVBENOR-Studio.cfg"
 *     reads the .cfg (source-file, i-file, skip-cl-exe, analysis-mode, exclude-path, trial-code,
 *     display-dependencies, cl-params, ...), reads the preprocessed file (i-file when skip-cl-exe =
 *     yes, else the source file preprocessed by gcc with the -D, -U and -I of cl-params, see
 *     Preprocessor.cs), performs the checks of Checks.cs on its text and prints one line
 *     per finding in the form Common.GetErrorInfo parses (OutputMarkers), after the
 *     "<}include{>" dependency lines when display-dependencies = yes. Findings in system headers
 *     (gcc marker flag 3) and in excluded paths are not printed; "//-Vnnn" on the line marks a
 *     false alarm. preprocessor, platform, timeout and the other keys change nothing in these
 *     checks (both marker styles are read whatever the preprocessor); language only picks C or C++
 *     for gcc.
 *   EVBENOR-Studio.exe --analyzer-db-file "<file> " --stage finish
 *     the finish stage: prints nothing, exit code 0 (the stand-in keeps no cross-file data).
 * Licence and trial, as the other programs: an entered licence is read from the user's
 * EVBENOR-Studio.lic by LicenseInfo, which cannot verify one (Invalid): the run is refused with the
 * IncorrectLicense line. Without a licence (Demo) the results are shown as they are when the .cfg
 * carries the trial code of this file (the hash of its lower-cased name, written while trial
 * clicks remain); otherwise they are marked as trial messages with the file "TRIAL RESTRICTION".
 * Exit code 0, or 1 for a run that could not be done (message on the error stream).
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.CppAnalyzer
{
    static class Program
    {
        static int Main(string[] args)
        {
            string cfgFile = null, stage = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--cfg")
                    cfgFile = args[++i];
                else if (args[i] == "--stage")
                    stage = args[++i];
            }
            if (stage == "finish")
                return 0;
            if (cfgFile == null)
            {
                Console.Error.WriteLine("Usage: EVBENOR-Studio.exe --cfg <file> | --analyzer-db-file <file> --stage finish");
                return 1;
            }

            try
            {
                AnalyzerConfig cfg = AnalyzerConfig.Read(cfgFile);
                string sourceFile = cfg.Get("source-file");
                if (string.IsNullOrEmpty(sourceFile))
                {
                    Console.Error.WriteLine("EVBENOR-Studio: no source-file in " + cfgFile);
                    return 1;
                }

                LicenseInfo license = new LicenseInfo();
                license.Reload();
                if (license.RegistrationState == LicenseInfo.RegistrationStates.Invalid || license.RegistrationState == LicenseInfo.RegistrationStates.Timeout)
                {
                    Console.WriteLine(OutputMarkers.IncorrectLicense);
                    return 1;
                }
                bool trial = license.RegistrationState != LicenseInfo.RegistrationStates.Valid
                             && cfg.Get("trial-code") != TrialCode(Path.GetFileName(sourceFile.ToLower())).ToString();

                bool preprocess = !cfg.IsYes("skip-cl-exe");
                string errors = null;
                string analyzedFile = preprocess ? Preprocessor.Run(cfg, sourceFile, out errors) : cfg.Get("i-file") ?? sourceFile;
                if (analyzedFile == null)
                {
                    Console.Error.Write(errors);
                    return 1;
                }
                PreprocessedFile text = PreprocessedFile.Read(analyzedFile, sourceFile);
                if (preprocess)
                    File.Delete(analyzedFile);

                if (cfg.IsYes("display-dependencies"))
                {
                    foreach (string dependency in text.Dependencies)
                        Console.WriteLine(OutputMarkers.IncludeLineStart + dependency);
                }

                int analysisMode;
                int.TryParse(cfg.Get("analysis-mode"), out analysisMode);
                Regex[] excludes = cfg.GetAll("exclude-path").Select(ExcludeMask).ToArray();
                foreach (Finding finding in Checks.Run(text.Tokens, analysisMode))
                {
                    int file = finding.Token.File, line = finding.Token.Line;
                    if (text.SystemFiles.Contains(file) || text.PseudoFiles.Contains(file) || excludes.Any(r => r.IsMatch(text.Files[file])))
                        continue;
                    string current = text.LineText(file, line);
                    bool falseAlarm = Regex.IsMatch(current, "//-" + finding.Code + @"(\s|$)", RegexOptions.IgnoreCase);
                    Console.WriteLine(OutputMarkers.Format(finding, file == 0 ? sourceFile : text.Files[file], trial, falseAlarm,
                                                           text.LineText(file, line - 1), current, text.LineText(file, line + 1)));
                }
                return 0;
            }
            catch (IOException ex)
            {
                Console.Error.WriteLine("EVBENOR-Studio: " + ex.Message);
                return 1;
            }
        }

        /// <summary>
        /// A file is excluded by a mask with * or ? that matches its path, or by a folder it lies in.
        /// </summary>
        private static Regex ExcludeMask(string path)
        {
            string mask = path.IndexOfAny(new[] { '*', '?' }) >= 0 ? path : path.TrimEnd('\\', '/') + "\\*";
            return new Regex(EnvironmentUtils.ConvertPathMasksToRegexMask(mask), RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// The trial code of a file name: the same line hash as ErrorInfo.GetHashCodeEVBENOR, with
        /// which the core makes it (hash * 31 + character over the non-blank characters).
        /// </summary>
        private static uint TrialCode(string name)
        {
            uint hash = 0;
            unchecked
            {
                foreach (char c in name.Where(c => !char.IsWhiteSpace(c)))
                    hash = hash * 31 + c;
            }
            return hash;
        }
    }
}
