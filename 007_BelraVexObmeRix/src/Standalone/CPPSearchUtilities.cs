/*
 * Searches source files line by line in three modes: plain substring, whole word, and C++
 * definition. Hits are stored as FindResult values in a bindable list. FindTablessTextInFile reads
 * a file and passes each non-blank line to FindTablessText. That method matches against a copy of
 * the line with whitespace runs folded, then finds the columns in the original line. In definition
 * mode a hit must be preceded by class, struct, union, define or #define, either earlier on the
 * same line or at the end of the lines read before it, which are kept in a buffer. Matches for one
 * file are added to the result list in a single batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.ComponentModel;
using Microsoft.Win32;
using BelraVex.ObmeRix;

namespace BelraVex.ObmeRix.Standalone
{
    /// <summary>
    /// Used for storing find results.
    /// </summary>
    public struct FindResult
    {
        public FindResult(string filename, string line, int startingLine, int startingColumn, int endingColumn, string originalSearchString)
        {
            Filename = filename;
            OrigSearchString = originalSearchString;
            Line = line;
            StartingLine = startingLine;
            StartingColumn = startingColumn;
            EndingColumn = endingColumn;
        }

        public string Filename;
        public string Line;
        public string OrigSearchString;
        /// <summary>
        /// StartingLine is zero-based. The column pair refers to the untrimmed source line, even
        /// though Line is stored trimmed.
        /// </summary>
        public int StartingLine;
        public int StartingColumn;
        public int EndingColumn;

        /// <summary>
        /// Shows the line number one-based: StartingLine 41 in a.cpp gives "a.cpp(42): text".
        /// </summary>
        public string DisplayResult
        {
            get
            {
                return String.Format("{0}({1}): {2}",
                    Filename, StartingLine + 1, Line);
            }
        }
        #region Overrides

        /// <summary>
        /// The hash uses only the three positions, which Equals compares first, so equal results
        /// always get equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return StartingLine ^ StartingColumn ^ EndingColumn;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != typeof(FindResult))
                return false;
            return Equals((FindResult)obj);
        }

        /// <summary>
        /// Positions are compared first as the cheap test; the three strings are compared only when
        /// all positions match.
        /// </summary>
        public bool Equals(FindResult res)
        {
            bool rowcolEquals = (StartingLine == res.StartingLine) &&
                                (StartingColumn == res.StartingColumn) &&
                                (EndingColumn == res.EndingColumn);
            if (!rowcolEquals)
                return false;
            bool fullResultEquals = Filename.Equals(res.Filename) &&
                                    Line.Equals(res.Line) &&
                                    OrigSearchString.Equals(res.OrigSearchString);

            return fullResultEquals;
        }

        public static bool operator ==(FindResult findRes1, FindResult findRes2)
        {
            return findRes1.Equals(findRes2);
        }

        public static bool operator !=(FindResult findRes1, FindResult findRes2)
        {
            return !findRes1.Equals(findRes2);
        }
        #endregion
    }

    public static class CodeSearchUtils
    {
        /// <summary>
        /// In every mode except WholeWord, these count as word characters, so a hit next to them is
        /// rejected.
        /// </summary>
        private static readonly List<char> BoundaryChars = new List<char> { '_', '$' };
        /// <summary>
        /// A definition-mode hit is accepted only when the token just before it is exactly one of
        /// these.
        /// </summary>
        private static readonly List<string> CppDefinitionKeywords = new List<string>() { "class", "struct", "union", "define", "#define" };

        /// <summary>
        /// Reverses in place by swapping mirror positions up to the middle, so "ssalc" becomes
        /// "class". Length 0 or 1 is left unchanged.
        /// </summary>
        public static void Reverse(this StringBuilder text)
        {
            if (text.Length > 1)
            {
                for (int i = 0, half = text.Length / 2; i < half; i++)
                {
                    var counter = text.Length - (i + 1);
                    var tmp = text[i];
                    text[i] = text[counter];
                    text[counter] = tmp;
                }
            }
        }

        /// <summary>
        /// Each run of spaces and tabs becomes one space, so "a \t\tb" gives "a b". A leading run
        /// is kept as a single space, and other whitespace such as '\r' is copied unchanged.
        /// </summary>
        public static string FoldWhitespacesIntoSpaces(string Line)
        {
            StringBuilder tmp = new StringBuilder(Line.Length);

            bool foldWhitespaces = false;
            foreach (char c in Line)
            {
                if (c == ' ' || c == '\t')
                {
                    if (!foldWhitespaces)
                    {
                        foldWhitespaces = true;
                        tmp.Append(' ');
                    }
                }
                else
                {
                    foldWhitespaces = false;
                    tmp.Append(c);
                }
            }

            return tmp.ToString();
        }

        /// <summary>
        /// Returns the first occurrence of value whose neighbouring characters are both boundaries;
        /// the string's start and end count as boundaries. For "abc ab" and "ab", the hit at 0
        /// fails on 'c', the search resumes at 1 and returns 4. Returns -1 when no occurrence
        /// qualifies.
        /// </summary>
        public static Int32 IndexOfWholeWord(String target, String value, StringComparison flags, SearchMode searchMode)
        {
            Int32 searchFrom = 0;

            // The length guard keeps the next IndexOf start inside the string after searchFrom
            // moves past a rejected hit.
            while (searchFrom < target.Length && ((searchFrom = target.IndexOf(value, searchFrom, flags)) != -1))
            {
                Boolean checkLeftBorder = true;
                if (searchFrom > 0)
                {
                    checkLeftBorder = IsWordBoundary(searchMode, target[searchFrom - 1], BoundaryChars);
                }

                Boolean checkRightBorder = true;
                if (searchFrom + value.Length < target.Length)
                {
                    checkRightBorder = IsWordBoundary(searchMode, target[searchFrom + value.Length], BoundaryChars);
                }

                if (checkLeftBorder && checkRightBorder)
                {
                    return (searchFrom);
                }

                // Advancing by one instead of value.Length means overlapping occurrences are also
                // tried.
                searchFrom += 1;
            }

            return (-1);
        }

        /// <summary>
        /// Searching "foo" in "my_foo": in WholeWord mode only letters and digits are word
        /// characters, so '_' is a boundary and the hit at 3 is accepted. In other modes '_' and
        /// '$' also count as word characters, so the same hit is rejected.
        /// </summary>
        private static bool IsWordBoundary(SearchMode searchMode, char targetPosition, ICollection<char> boundaryChars)
        {
            if (searchMode != SearchMode.WholeWord)
            {
                return !(Char.IsLetterOrDigit(targetPosition) || boundaryChars.Contains(targetPosition));
            }

            return !Char.IsLetterOrDigit(targetPosition);

        }

        /// <summary>
        /// Skips trailing whitespace, collects the last whitespace-free token backwards, reverses
        /// it and looks it up among the keywords. "typedef struct " yields "struct" and returns
        /// true, while "return " returns false.
        /// </summary>
        private static bool IsCppDefinition(StringBuilder buffer)
        {
            StringBuilder tmp = new StringBuilder();

            var i = buffer.Length - 1;

            // надо выкинуть все пробелы, если они идут в конце
            while (i >= 0 && Char.IsWhiteSpace(buffer[i]))
            {
                i--;
            }

            while (i >= 0 && !Char.IsWhiteSpace(buffer[i]))
            {
                tmp.Append(buffer[i]);
                i--;
            }

            tmp.Reverse();
            return (CppDefinitionKeywords.Contains(tmp.ToString()));
        }

        /// <summary>
        /// Reports a hit by adding a FindResult and setting Result to true. A definition-mode line
        /// that fails the keyword test sets Result to whether earlier lines were reported. When
        /// nothing is found, Result and MatchesInFile are left untouched. readBuffer holds the
        /// lines read before this one.
        /// </summary>
        public static void FindTablessText(string TablessTextToFind, string TextToFind, string name, ref List<FindResult> MatchesInFile,
            StringComparison flags, SearchMode searchMode, string OrigLine, Int32 lineNumber, ref bool Result, StringBuilder readBuffer)
        {
            string tmpLine = FoldWhitespacesIntoSpaces(OrigLine);

            // LookInWholeString uses a plain substring search; every other mode requires word
            // boundaries around the hit.
            int rowIndex = searchMode == SearchMode.LookInWholeString ?
                            tmpLine.IndexOf(TablessTextToFind, flags)
                            : IndexOfWholeWord(tmpLine, TablessTextToFind, flags, searchMode);

            // Нашли, сохраняем результат
            if (rowIndex != -1)
            {
                // The folded text before the hit must end with a definition keyword. "class Foo"
                // passes because "class " precedes the hit.
                if (searchMode == SearchMode.CppDefinition)
                {
                    StringBuilder buffer = new StringBuilder(tmpLine.Substring(0, rowIndex));

                    if (!IsCppDefinition(buffer))
                    {
                        // Otherwise the hit must start the folded line and the earlier lines must
                        // end with a keyword. This accepts "class" on one line followed by "Foo"
                        // on the next.
                        if (!(String.IsNullOrEmpty(buffer.ToString()) && IsCppDefinition(readBuffer)))
                        {
                            Result = MatchesInFile.Count > 0;
                            return;
                        }
                    }
                }

                // Columns are looked up again in the original line with TextToFind, because
                // folding shifts positions. If TextToFind is not found there, the result spans the
                // whole line from column 0.
                int unTrimmedIndex = searchMode == SearchMode.LookInWholeString ?
                                    OrigLine.IndexOf(TextToFind, flags)
                                    : IndexOfWholeWord(OrigLine, TextToFind, flags, searchMode);
                if (unTrimmedIndex != -1)
                    MatchesInFile.Add(new FindResult(name, OrigLine.Trim(), lineNumber, unTrimmedIndex, unTrimmedIndex + (TextToFind).Length, TextToFind));
                else
                    MatchesInFile.Add(new FindResult(name, OrigLine.Trim(), lineNumber, 0, OrigLine.Length, TextToFind));

                Result = true;
            }
        }

        /// <summary>
        /// Matches are collected per file in a local list and published only after the whole file
        /// has been read. Exceptions other than a thread abort, for example from opening the file,
        /// propagate to the caller.
        /// </summary>
        public static void FindTablessTextInFile(string TablessTextToFind, string TextToFind, string name,
            SynchronizedBindingList<FindResult> results, StringComparison flags, SearchMode searchMode, ref bool Result, BackgroundWorker bgw = null)
        {
            try
            {
                List<FindResult> MatchesInFile = new List<FindResult>();

                using (StreamReader sr = new StreamReader(name))
                {
                    StringBuilder lineBuffer = new StringBuilder();
                    Int32 lineNumber = 0;
                    while (!sr.EndOfStream)
                    {
                        // Cancellation returns before the batch add, so matches already gathered
                        // from this file are discarded.
                        if (bgw != null && bgw.CancellationPending)
                        {
                            return;
                        }
                        string Line = sr.ReadLine();
                        // Blank lines are never searched, but they still advance lineNumber and,
                        // in definition mode, are added to the buffer.
                        if (!String.IsNullOrWhiteSpace(Line))
                        {
                            FindTablessText(TablessTextToFind, TextToFind, name, ref MatchesInFile, flags, searchMode, Line, lineNumber, ref Result, lineBuffer);
                        }
                        // Each line is added to the buffer only after it has been searched, so the
                        // buffer holds exactly the earlier lines when it is passed to
                        // FindTablessText.
                        if (searchMode == SearchMode.CppDefinition)
                        {
                            lineBuffer.AppendLine(Line);
                        }
                        lineNumber++;
                    }
                }
                if (MatchesInFile.Count > 0)
                {
                    // Adding with change events off and then calling ResetBindings once makes
                    // bound views refresh once per file instead of once per match.
                    results.RaiseListChangedEvents = false;
                    foreach (FindResult res in MatchesInFile)
                    {
                        results.Add(res);
                    }
                    results.RaiseListChangedEvents = true;
                    results.ResetBindings();
                }
            }
            catch (System.Threading.ThreadAbortException) { } // Thread aborted
        }

    }
}
