// Stand-in for ScintillaNET 2.x (the native SciLexer.dll editor control, not on NuGet): see Scintilla.cs.
using System;

namespace ScintillaNET
{
    /// <summary>A span of the document from Start to End (exclusive).</summary>
    public class Range
    {
        readonly Scintilla owner;

        public Range(Scintilla owner, int start, int end)
        {
            this.owner = owner;
            Start = start;
            End = end;
        }

        public int Start { get; private set; }
        public int End { get; private set; }
        public string Text { get { return owner.Box.Text.Substring(Start, End - Start); } }

        public void Select() { owner.Box.Select(Start, End - Start); }
    }

    public class Selection
    {
        readonly Scintilla owner;

        internal Selection(Scintilla owner) { this.owner = owner; }

        /// <summary>Moving the start keeps the end where it was, as in Scintilla.</summary>
        public int Start
        {
            get { return owner.Box.SelectionStart; }
            set { int end = End; owner.Box.Select(value, Math.Max(0, end - value)); }
        }

        public int End
        {
            get { return owner.Box.SelectionStart + owner.Box.SelectionLength; }
            set { owner.Box.Select(Start, Math.Max(0, value - Start)); }
        }

        public int Length { get { return owner.Box.SelectionLength; } }

        /// <summary>Setting replaces the selected text; the caret ends after the new text.</summary>
        public string Text
        {
            get { return owner.Box.SelectedText; }
            set { owner.Box.SelectedText = value; }
        }

        public void SelectAll() { owner.Box.SelectAll(); }

        public void Clear() { if (Length > 0) owner.Box.SelectedText = string.Empty; }
    }
}
