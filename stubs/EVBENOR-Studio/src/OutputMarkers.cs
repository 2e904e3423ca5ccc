/*
 * Part of the EVBENOR-Studio.exe stand-in (the C++ analyzer). The form of its output lines, which
 * Common.GetErrorInfo (003) parses: 13 fields joined by "<#~>" -- the message marker, the trial
 * marker (or empty), line, file, an empty field GetErrorInfo does not read, code, message, the
 * false alarm mark ("true"/"false"), level, the texts of the line before, the line and the line
 * after, and the further lines (empty). The marker texts are the core's resource strings
 * ErrorMessagePattern, TrialMessagePattern and IncorrectLicense (003/src/Resources.resx).
 */
namespace BelraVex.ObmeRix.CppAnalyzer
{
    static class OutputMarkers
    {
        public const string ErrorMessagePattern = "EVBENOR-Studio message";
        public const string TrialMessagePattern = "EVBENOR-Studio trial message";
        public const string IncorrectLicense = "EVBENOR-Studio: the license is not valid";

        /// <summary>File name the trial shows in place of the real one, as the C# analyzer does.</summary>
        public const string TrialFileName = "TRIAL RESTRICTION";

        public const string IncludeLineStart = "<}include{>";

        public static string Format(Finding finding, string fileName, bool trial, bool falseAlarm, string prev, string current, string next)
        {
            return string.Join("<#~>", new[]
            {
                ErrorMessagePattern,
                trial ? TrialMessagePattern : string.Empty,
                finding.Token.Line.ToString(),
                trial ? TrialFileName : fileName,
                string.Empty,
                finding.Code,
                finding.Message,
                falseAlarm ? "true" : "false",
                finding.Level.ToString(),
                prev,
                current,
                next,
                string.Empty
            });
        }
    }
}
