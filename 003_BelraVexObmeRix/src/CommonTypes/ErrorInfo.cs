/*
 * One analyzer message: where it is (file, line, further lines), what it says (code, message,
 * level, analyzer), the projects it was reported for, and hashes of the source line and its two
 * neighbours, which let the error list and the suppression base find the line again after edits.
 * It is [Serializable] because it crosses process boundaries (the C# analyzer's pipe callback).
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace BelraVex.ObmeRix.CommonTypes
{
    [Serializable]
    public class ErrorInfo
    {
        public string ErrorCode { get; set; }
        public string Message { get; set; }
        public string FileName { get; set; }
        public int LineNumber { get; set; }
        /// <summary>All lines of a message that spans several, comma-separated ("12,15"), or empty.</summary>
        public string LineNumberExtension { get; set; }
        public uint Level { get; set; }
        public AnalyzerType AnalyzerType { get; set; }
        public List<string> ProjectNames { get; set; }
        public bool FalseAlarmMark { get; set; }
        public bool TrialMode { get; set; }
        public bool IsRetired { get; set; }
        public uint CodePrev { get; set; }
        public uint CodeCurrent { get; set; }
        public uint CodeNext { get; set; }

        public ErrorInfo()
        {
            ErrorCode = string.Empty;
            Message = string.Empty;
            FileName = string.Empty;
            LineNumberExtension = string.Empty;
            ProjectNames = new List<string>();
        }

        /// <summary>
        /// A copy that callers may change (e.g. make its path absolute) without touching the
        /// original; the project list is copied too.
        /// </summary>
        public ErrorInfo Clone()
        {
            ErrorInfo copy = (ErrorInfo)MemberwiseClone();
            copy.ProjectNames = new List<string>(ProjectNames);
            return copy;
        }

        /// <summary>
        /// Whether the message carries everything the suppression base keys on.
        /// </summary>
        public bool IsSuitableErrorInfo()
        {
            return MessageBaseExtensions.IsSuitableErrorInfo(this);
        }

        /// <summary>
        /// Hash of a source line that ignores white space and false-alarm marks ("//-V501"), so
        /// re-indenting a line or marking it keeps its hash (the rows keep the hash they were made
        /// with); an empty or blank line gives 0, which means "no fingerprint".
        /// </summary>
        public static uint GetHashCodeEVBENOR(string line)
        {
            uint hash = 0;
            if (line == null)
                return hash;
            line = Regex.Replace(line, @"//-V\d+", string.Empty);

            unchecked
            {
                foreach (char c in line)
                {
                    if (!char.IsWhiteSpace(c))
                        hash = hash * 31 + c;
                }
            }
            return hash;
        }

        public override string ToString()
        {
            return string.Format("{0}({1}): {2}: {3}", FileName, LineNumber, ErrorCode, Message);
        }
    }
}
