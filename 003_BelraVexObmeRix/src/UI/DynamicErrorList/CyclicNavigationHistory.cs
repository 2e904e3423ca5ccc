/*
 * Keeps one shared cursor that cycles through the line numbers attached to an error-list row, so
 * repeated navigation on the same row visits each of its lines in ascending order and wraps
 * around. TryParseLineExt turns a comma-separated line list into integers. GetNextLineNumber
 * rebuilds the cursor whenever the row hash changes and otherwise just advances it. Reset drops
 * the cursor so the next call starts over. All of this state lives in the instance returned by
 * Single.
 */
using System;

namespace BelraVex.ObmeRix.UI.DynamicErrorList
{
    /// <summary>
    /// Данные о навигационном цикле, которые позволяют циклически 
    /// переключать строки текущей сессии навигации между друг другом.
    /// </summary>
    internal sealed class CyclicNavigationHistory
    {
        private HistoryPoint _historyPoint = HistoryPoint.Empty;
        public int LastSelectedHashCode;
        /// <summary>
        /// The only instance; the constructor is private, so callers reach it only through Single.
        /// </summary>
        private static readonly CyclicNavigationHistory History = new CyclicNavigationHistory();
        public readonly int[] StopKeys = {33, 34, 35, 36, 38, 40};
        private static readonly char[] Separator = {','};

        private CyclicNavigationHistory() { }

        internal static CyclicNavigationHistory Single => History;

        //LineExt looks like 0,532,0

        internal static bool TryParseLineExt(string lineExtObj, out int[] multiLines)
        {
            // Succeeds only for at least two comma-separated integers. "0,532,0" gives [0,532,0]
            // and true, "5" gives an empty array and false, and empty entries such as the middle
            // one in "1,,2" are dropped before counting.
            if (string.IsNullOrEmpty(lineExtObj))
            {
                multiLines = new int[0];
                return false;
            }
            var lines = lineExtObj.Split(Separator, StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length < 2)
            {
                multiLines = new int[0];
                return false;
            }
            var result = true;
            multiLines = new int[lines.Length];
            for (var index = 0; index < lines.Length; index++)
            {
                // Stops at the first entry that is not an integer and returns false; multiLines
                // then holds the parsed prefix followed by zeros, so "1,x,3" yields [1,0,0].
                if (int.TryParse(lines[index], out multiLines[index])) continue;
                result = false;
                break;
            }
            return result;
        }
        
        internal int GetNextLineNumber(int rowHash, int sourceLineNumber, int[] multiLines)
        {
            // Equality compares only RowHash, so emptiness is checked by the absence of lines
            // rather than by comparing with Empty.
            if (_historyPoint.IsEmpty || _historyPoint.RowHash != rowHash)
            {
                // Sorts the caller's array in place, as BinarySearch needs. For source 7 and lines
                // {532,0,7} this gives {0,7,532} and a start index of 1.
                Array.Sort(multiLines);
                var searchResult = Array.BinarySearch(multiLines, sourceLineNumber);
                // A source line that is not among the lines makes BinarySearch negative, so the
                // cycle then starts from the smallest line.
                var index = searchResult < 0 ? 0 : searchResult;
                _historyPoint = new HistoryPoint(rowHash, multiLines, index);
            }
            // _historyPoint is a mutable field, so the getter advances its index in place.
            // Continuing the example, calls for the same row return 7, 532, 0, 7 and so on.
            return _historyPoint.CyclicalLine;
        }

        internal void Reset()
        {
            _historyPoint = HistoryPoint.Empty;
        }

        private struct HistoryPoint : IEquatable<HistoryPoint>
        {
            private const int DegenerateRowHash = -1;
            /// <summary>
            /// Shared empty point: null lines mark it as empty, and -1 is its row hash.
            /// </summary>
            private static readonly HistoryPoint DegeneratePoint = new HistoryPoint(DegenerateRowHash, DegenerateLines, 0);
            private readonly int _rowHash;
            private readonly int[] _lines;
            /// <summary>
            /// Not readonly, because CyclicalLine advances it on each read.
            /// </summary>
            private int _lastNavigationIndex;
            private const int[] DegenerateLines = null;

            internal HistoryPoint(int rowHash, int[] lines, int lastNavigationIndex)
            {
                _rowHash = rowHash;
                _lines = lines;
                _lastNavigationIndex = lastNavigationIndex;
            }

            public static HistoryPoint Empty => DegeneratePoint;

            /// <summary>
            /// Возвращает строку по текущему индексу навигации и переводит индекс
            /// на следующую строку; после последней строки индекс возвращается к первой.
            /// </summary>
            internal int CyclicalLine
            {
                get
                {
                    var index = _lastNavigationIndex;
                    // With three lines the index moves 0, 1, 2 and then back to 0.
                    _lastNavigationIndex = _lastNavigationIndex == _lines.Length - 1
                        ? 0
                        : _lastNavigationIndex + 1;
                    return _lines[index];
                }
            }

            public int RowHash => _rowHash;

            internal bool IsEmpty => _lines == null;

            /// <summary>
            /// Two points with the same row hash are equal whatever their lines or index, which
            /// matches GetHashCode.
            /// </summary>
            public bool Equals(HistoryPoint other)
            {
                return _rowHash == other._rowHash;
            }

            public override bool Equals(object obj)
            {
                return obj != null && obj is HistoryPoint && Equals((HistoryPoint)obj);
            }

            public override int GetHashCode()
            {
                return _rowHash;
            }

            public static bool operator ==(HistoryPoint left, HistoryPoint right)
            {
                return left.Equals(right);
            }

            public static bool operator !=(HistoryPoint left, HistoryPoint right)
            {
                return !left.Equals(right);
            }
        }
    }
}
