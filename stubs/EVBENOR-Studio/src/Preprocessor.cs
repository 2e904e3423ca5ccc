/*
 * Part of the EVBENOR-Studio.exe stand-in (the C++ analyzer): preprocesses the source file, as the
 * analyzer does with the compiler when the .cfg has no skip-cl-exe. The system preprocessor
 * (gcc -E -w, as C when the .cfg's language is C or, without one, for a .c file, else as C++)
 * gets the -D, -U and -I options of cl-params, written the clang way (-D "X", -I "dir") or the
 * cl.exe way (/D"X", /I"dir"); an include folder may use '\'. It runs in the project's folder
 * (vcprojectdir, else the source's), so relative include folders are the project's, and writes a
 * temporary .i file. A failed run gives gcc's messages and no file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace BelraVex.ObmeRix.CppAnalyzer
{
    static class Preprocessor
    {
        /// <summary>The temporary .i file of the source, or null with gcc's messages in errors.</summary>
        public static string Run(AnalyzerConfig cfg, string sourceFile, out string errors)
        {
            string language = cfg.Get("language");
            bool c = language != null ? language.Equals("C", StringComparison.OrdinalIgnoreCase) : Path.GetExtension(sourceFile).Equals(".c", StringComparison.OrdinalIgnoreCase);
            string[] words = Regex.Matches(cfg.Get("cl-params") ?? string.Empty, "(?:\"[^\"]*\"|[^\\s\"])+").Cast<Match>().Select(m => m.Value).ToArray();
            string options = string.Empty;
            for (int i = 0; i < words.Length; i++)
            {
                string word = words[i];
                if (word.Length < 2 || (word[0] != '-' && word[0] != '/') || "DUI".IndexOf(word[1]) < 0)
                    continue;
                string value = (word.Length > 2 ? word.Substring(2) : i + 1 < words.Length ? words[++i] : string.Empty).Replace("\"", string.Empty).Trim();
                options += " \"-" + word[1] + (word[1] == 'I' ? value.Replace('\\', '/') : value) + "\"";
            }

            string iFile = Path.GetTempFileName();
            var start = new ProcessStartInfo("gcc", "-E -w -x " + (c ? "c" : "c++") + options + " -o \"" + iFile + "\" \"" + Path.GetFullPath(sourceFile) + "\"")
            {
                WorkingDirectory = cfg.Get("vcprojectdir") ?? Path.GetDirectoryName(Path.GetFullPath(sourceFile)),
                UseShellExecute = false,
                RedirectStandardError = true
            };
            using (Process gcc = Process.Start(start))
            {
                errors = gcc.StandardError.ReadToEnd();
                gcc.WaitForExit();
                if (gcc.ExitCode == 0)
                    return iFile;
            }
            File.Delete(iFile);
            return null;
        }
    }
}
