/*
 * Cycles through the source lines of a message that spans several lines, one line per call.
 * TryParseLineExt turns a comma-separated list into line numbers. GetNextLineNumber starts a new
 * cycle when the row changes and otherwise moves on to the next line, wrapping at the end. Reset
 * sends the next call back to a fresh start.
 */
using System;

namespace BelraVex.ObmeRix.UI.DynamicErrorList
{
    sealed class CyclicNavigationHistory
    {
        // Для хранения предыдущей строки строки в ошибке, от
        // сюда можно получить следующую строку в прежней ошибке
        //
        public int LastSelectedHashCode;
        /// <summary>
        /// Holds the current row and its cursor. It is Empty before the first navigation and after
        /// Reset.
        /// </summary>
        HistoryPoint _historyPoint = HistoryPoint.Empty;

        // Не удалять, настоящая история навигации здесь
        //
        internal static CyclicNavigationHistory Single { get { return History; } }

        public readonly int[] StopKeys = { 33, 34, 35, 36, 38, 40 };

        static readonly CyclicNavigationHistory History = new CyclicNavigationHistory();

        static readonly char[] Separator = { ','};
        
        CyclicNavigationHistory() { }

        internal static bool TryParseLineExt(string lineExtObj, out int []multiLines)
        {
            if(string.IsNullOrEmpty(lineExtObj))
            {   
                multiLines = new int[0];
                return false;
            }
            
            // Example: "12,5,9" gives {12, 5, 9}. Empty pieces such as the one in "5,,9" are
            // dropped before counting.
            var rawMultiLines = lineExtObj.Split(Separator, StringSplitOptions.RemoveEmptyEntries);
            // A single line gives nothing to cycle through, so it counts as a failure.
            if(rawMultiLines.Length < 2)
            {
                multiLines = new int[0];
                return false;
            }
            
            bool allParsed = true;
            multiLines = new int[rawMultiLines.Length];
            for(int i = 0; i < rawMultiLines.Length; i++)
            {
                // Stops at the first piece that is not a number. Later slots stay 0 and the method
                // returns false.
                if(!int.TryParse(rawMultiLines[i], out multiLines[i]))
                {
                    allParsed = false;
                    break;
                }
            }

            return allParsed;
        }

        internal int GetNextLineNumber(int rowHash, int sourceLineNumber, int[] multiLines)
        {
            // First invoke or not first, but with next row - 
            // reload multilines and find cyclical start
            if (_historyPoint == HistoryPoint.Empty || _historyPoint.RowHash != rowHash)
            {
                // Sorts the caller's array in place, because the binary search needs ascending
                // order.
                Array.Sort(multiLines);
                var cand = Array.BinarySearch(multiLines, sourceLineNumber);

                var startIndex = cand < 0 ? 0 : cand;
                _historyPoint = new HistoryPoint(rowHash, multiLines, startIndex);
            }

            // Reading CyclicalLine moves the cursor forward. That only persists because
            // _historyPoint is a mutable field, since a readonly field would hand back a copy.
            // Successive calls for the row above return 9, 12, 5, 9.
            return _historyPoint.CyclicalLine;
        }

        internal void Reset()
        {
            _historyPoint = HistoryPoint.Empty;
        }
        
        struct HistoryPoint : IEquatable<HistoryPoint>
        {
            const int DegenerateRowHash = -1;

            /// <summary>
            /// Empty carries no lines, so CyclicalLine is read only after GetNextLineNumber has
            /// replaced Empty.
            /// </summary>
            static readonly int[] DegenerateLines = null;

            static readonly HistoryPoint DegeneratePoint = new HistoryPoint(DegenerateRowHash, DegenerateLines, 0);

            readonly int _rowHash;

            readonly int[] _lines;

            int _lastNavigationIndex;

            internal HistoryPoint(int rowHash, int[] lines, int lastNavigationIndex)
            {
                _rowHash = rowHash;
                _lines = lines;
                _lastNavigationIndex = lastNavigationIndex;
            }

            public static HistoryPoint Empty { get { return DegeneratePoint; } }

            internal int CyclicalLine
            {
                get
                {
                    var currentIndex = _lastNavigationIndex;
                    // Wraps from the last index back to 0.
                    _lastNavigationIndex = _lastNavigationIndex == _lines.Length - 1 ? 0 : _lastNavigationIndex + 1;
                    return _lines[currentIndex];
                }
            }

            public int RowHash { get { return _rowHash; } }

            public bool Equals(HistoryPoint other)
            {
                // Points compare by row hash alone. Lines and cursor are ignored, so the same row
                // keeps its cursor.
                return _rowHash == other._rowHash;
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj)) return false;
                return obj is HistoryPoint && Equals((HistoryPoint)obj);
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
