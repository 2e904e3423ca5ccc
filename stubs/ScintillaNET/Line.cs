// Stand-in for ScintillaNET 2.x (the native SciLexer.dll editor control, not on NuGet): see Scintilla.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ScintillaNET
{
    /// <summary>One line of the document, by number; Text includes its '\n', EndPosition does not.</summary>
    public class Line
    {
        readonly Scintilla owner;

        internal Line(Scintilla owner, int number)
        {
            this.owner = owner;
            Number = number;
        }

        public int Number { get; private set; }

        public int StartPosition { get { return owner.LineStarts[Number]; } }

        public int EndPosition
        {
            get
            {
                var starts = owner.LineStarts;
                return Number + 1 < starts.Count ? starts[Number + 1] - 1 : owner.Box.TextLength;
            }
        }

        public string Text
        {
            get
            {
                var starts = owner.LineStarts;
                int end = Number + 1 < starts.Count ? starts[Number + 1] : owner.Box.TextLength;
                return owner.Box.Text.Substring(StartPosition, end - StartPosition);
            }
        }

        public Range Range { get { return new Range(owner, StartPosition, EndPosition); } }

        public void Select() { owner.Box.Select(StartPosition, EndPosition - StartPosition); }

        public void Goto() { owner.GoTo.Position(StartPosition); }

        public void AddMarker(int marker)
        {
            uint mask;
            owner.MarkerMasks.TryGetValue(Number, out mask);
            owner.MarkerMasks[Number] = mask | (1u << marker);
            owner.Invalidate(true);
        }

        public void DeleteMarker(int marker)
        {
            uint mask;
            if (!owner.MarkerMasks.TryGetValue(Number, out mask)) return;
            mask &= ~(1u << marker);
            if (mask == 0) owner.MarkerMasks.Remove(Number);
            else owner.MarkerMasks[Number] = mask;
            owner.Invalidate(true);
        }

        /// <summary>The nearest line after this one holding a marker of the mask, or null.</summary>
        public Line FindNextMarker(uint mask)
        {
            for (int i = Number + 1; i < owner.Lines.Count; i++)
                if ((owner.Markers.GetMarkerMask(owner.Lines[i]) & mask) != 0)
                    return owner.Lines[i];
            return null;
        }

        public Line FindPreviousMarker(uint mask)
        {
            for (int i = Number - 1; i >= 0; i--)
                if ((owner.Markers.GetMarkerMask(owner.Lines[i]) & mask) != 0)
                    return owner.Lines[i];
            return null;
        }

        /// <summary>A line that opens more braces than it closes starts a fold.</summary>
        public bool IsFoldPoint { get { return owner.FoldLevel(Number + 1) > owner.FoldLevel(Number); } }

        public bool FoldExpanded { get { return !owner.Collapsed.Contains(Number); } }

        /// <summary>Last line of the fold this line starts: the last following line still deeper than it.</summary>
        internal int FoldEnd
        {
            get
            {
                int level = owner.FoldLevel(Number), end = Number;
                while (end + 1 < owner.Lines.Count && owner.FoldLevel(end + 1) > level) end++;
                return end;
            }
        }

        /// <summary>The fold point whose fold holds this line, or null at the top level.</summary>
        public Line FoldParent
        {
            get
            {
                int level = owner.FoldLevel(Number);
                for (int i = Number - 1; i >= 0; i--)
                {
                    Line l = owner.Lines[i];
                    if (owner.FoldLevel(i) < level && l.IsFoldPoint && l.FoldEnd >= Number)
                        return l;
                }
                return null;
            }
        }

        public void ToggleFoldExpanded()
        {
            if (!IsFoldPoint) return;
            if (!owner.Collapsed.Remove(Number))
                owner.Collapsed.Add(Number);
            owner.ApplyFolding();
        }

        public override bool Equals(object obj) { var l = obj as Line; return l != null && l.owner == owner && l.Number == Number; }
        public override int GetHashCode() { return Number; }
    }

    public class LineCollection : IEnumerable<Line>
    {
        readonly Scintilla owner;

        internal LineCollection(Scintilla owner) { this.owner = owner; }

        public int Count { get { return owner.LineStarts.Count; } }

        public Line this[int index]
        {
            get
            {
                if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException("index");
                return new Line(owner, index);
            }
        }

        public Line Current { get { return this[owner.LineFromPosition(owner.Box.SelectionStart)]; } }

        public int FirstVisibleIndex
        {
            get { return owner.LineFromPosition(owner.Box.GetCharIndexFromPosition(new System.Drawing.Point(1, 1))); }
        }

        public int VisibleCount
        {
            get { return Math.Max(1, owner.Box.ClientSize.Height / Math.Max(1, owner.Box.Font.Height)); }
        }

        public IEnumerator<Line> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
