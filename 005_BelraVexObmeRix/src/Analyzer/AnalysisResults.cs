/*
 * Collects the diagnostics found in one source file as ErrorInfo records. Every public append call
 * ends in the private AppendError, which turns rule data, or an explicit code, plus one-based line
 * numbers into a record built from lines read out of SourceFileInfo. A record is marked as a false
 * alarm when its first line has a "//-" comment with the same error code.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.CodeAnalysis;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.CommonTypes;
using System.Text.RegularExpressions;

namespace BelraVex.ObmeRix.Analyzer
{
    public sealed class AnalysisResults
    {
        SourceFileInfo SourceFileInfo { get; }
        public Dictionary<string, Stopwatch> DiagnosticsElapsedTime { get; }
        public List<ErrorInfo> ListErrorInfo { get; }

        /// <summary>
        /// When true, each record gets the fixed file name "TRIAL RESTRICTION" instead of a
        /// relative path, and TrialMode is set.
        /// </summary>
        public bool ResultsObfuscated { get; }

        public AnalysisResults(SourceFileInfo sourceFileInfo, bool obfuscateResults = false)
        {
            DiagnosticsElapsedTime = new Dictionary<string, Stopwatch>();
            
            SourceFileInfo = sourceFileInfo;
            ListErrorInfo = new List<ErrorInfo>();

            ResultsObfuscated = obfuscateResults;
        }

        public void AppendAnalyzerFail(uint level, string errorCode, string message, SyntaxNode node = null)
        {
            var lineNumber = (node != null) ? node.GetLineNumber() : 1;

            AppendError(errorCode, AnalyzerType.Unknown, level, new List<int> { lineNumber }, message);
        }

        public void AppendError
        (
            IRuleBase           currentRule,
            IEnumerable<SyntaxNode>      nodes,
            string              message,
            string              verboseMessage = "",
            uint?               level          = null
        )
        {
            AppendError(currentRule, nodes.Select(node => node.GetLineNumber()), message, verboseMessage, level);
        }
        
        public void AppendError
        (
            IRuleBase  currentRule,
            SyntaxNode node,
            string     message,
            string     verboseMessage = "",
            uint?      level          = null
        )
        {
            AppendError(currentRule, new List<int> { node.GetLineNumber() }, message, verboseMessage, level);
        }

        /// <summary>
        /// The rule supplies the error code and analyzer type. Its own Level is used unless a level
        /// is passed.
        /// </summary>
        public void AppendError
        (
            IRuleBase          currentRule,
            IEnumerable<int>   lineNumbers,
            string             message,
            string             verboseMessage = "",
            uint?              level          = null
        )
        {
            AppendError(
                errorCode:      currentRule.ErrorCode,
                type:           currentRule.AnalyzerType,
                level:          level ?? currentRule.Level,
                lineNumbers:    lineNumbers,
                message:        message,
                verboseMessage: verboseMessage
            );
        }

        void AppendError
        (
            string errorCode,
            AnalyzerType type,
            uint level,
            IEnumerable<int> lineNumbers,
            string message,
            string verboseMessage = ""
        )
        {
            lineNumbers = lineNumbers.Distinct().ToList();
            // SourceFileInfo is indexed from zero, while line numbers start at one.
            var lineNumber = lineNumbers.First() - 1;

            // The verbose text replaces the message only when it is non-blank and shorter than 150
            // characters. Neighbouring lines are kept as values from ErrorInfo.GetHashCodeEVBENOR;
            // before the first line or after the last one, the value for an empty string is used.
            ErrorInfo errorInfo = new ErrorInfo
            {
                AnalyzerType = type,
                ErrorCode = errorCode,
                FalseAlarmMark = IsFalseAlarm(SourceFileInfo[lineNumber], errorCode),
                FileName = ResultsObfuscated ? "TRIAL RESTRICTION" : SourceFileInfo.Settings.TransformPathToRelative(SourceFileInfo.FilePath),
                IsRetired = false,
                Level = level, 
                LineNumber = lineNumbers.First(),
                LineNumberExtension = (lineNumbers.Count() > 1) ? string.Join(",", lineNumbers) : "", 
                Message = (!string.IsNullOrWhiteSpace(verboseMessage) && verboseMessage.Length < 150) ? verboseMessage : message,
                ProjectNames = new List<string> { SourceFileInfo.CurrentProject != null ? SourceFileInfo.CurrentProject.Name : "" },
                TrialMode = ResultsObfuscated,
                CodePrev = lineNumber > 0 ? ErrorInfo.GetHashCodeEVBENOR(SourceFileInfo[lineNumber - 1]) : ErrorInfo.GetHashCodeEVBENOR(""),
                CodeCurrent = ErrorInfo.GetHashCodeEVBENOR(SourceFileInfo[lineNumber]),
                CodeNext = lineNumber < SourceFileInfo.LinesCount - 1 ? ErrorInfo.GetHashCodeEVBENOR(SourceFileInfo[lineNumber + 1]) : ErrorInfo.GetHashCodeEVBENOR("")
            };

            ListErrorInfo.Add(errorInfo);
        }
        
        /// <summary>
        /// Tests, ignoring case, whether the line has a "//-" mark with this error code. The code
        /// must be followed by whitespace or the end of the line, so //-V30011 does not match
        /// V3001.
        /// </summary>
        bool IsFalseAlarm(string str, string errorCode)
        {
            //remove strings from code
            int pos = str.LastIndexOf('"');
            str = pos < 0 ? str : str.Substring(pos + 1);

            //find comment
            pos = str.IndexOf("//");
            // From the first "//" onward, which here gives //-V3001.
            str = pos < 0 ? str : str.Substring(pos);

            //check falsealarm mark
            return Regex.IsMatch(str, $"\\.*//-{errorCode}((\\s[\\.]*)|$)", RegexOptions.IgnoreCase);
        }
    }
}
