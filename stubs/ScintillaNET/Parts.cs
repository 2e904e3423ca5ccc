// Stand-in for ScintillaNET 2.x (the native SciLexer.dll editor control, not on NuGet): see Scintilla.cs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ScintillaNET
{
    /// <summary>Undo and redo over snapshots of the text and caret, one per change.</summary>
    public class UndoRedo
    {
        readonly Scintilla owner;
        readonly List<KeyValuePair<string, int>> states = new List<KeyValuePair<string, int>>();
        int current = -1;

        internal UndoRedo(Scintilla owner) { this.owner = owner; }

        public bool CanUndo { get { return current > 0; } }
        public bool CanRedo { get { return current < states.Count - 1; } }

        internal void Record()
        {
            states.RemoveRange(current + 1, states.Count - current - 1);
            states.Add(new KeyValuePair<string, int>(owner.Box.Text, owner.Box.SelectionStart));
            current++;
        }

        public void EmptyUndoBuffer()
        {
            states.Clear();
            current = -1;
            Record();
        }

        public void Undo() { if (CanUndo) Restore(--current); }
        public void Redo() { if (CanRedo) Restore(++current); }

        void Restore(int index)
        {
            owner.Restoring = true;
            try
            {
                owner.Box.Text = states[index].Key;
                owner.Box.Select(Math.Min(states[index].Value, owner.Box.TextLength), 0);
            }
            finally { owner.Restoring = false; }
            owner.Modified = true;
        }
    }

    /// <summary>Clipboard commands of the editor (ScintillaNET's Clipboard object).</summary>
    public class ScintillaClipboard
    {
        readonly Scintilla owner;
        internal ScintillaClipboard(Scintilla owner) { this.owner = owner; }
        public bool CanCopy { get { return owner.Box.SelectionLength > 0; } }
        public bool CanCut { get { return owner.Box.SelectionLength > 0; } }
        public bool CanPaste { get { return System.Windows.Forms.Clipboard.ContainsText(); } }
        public void Copy() { owner.Box.Copy(); }
        public void Cut() { owner.Box.Cut(); }
        public void Paste() { owner.Box.Paste(); }
    }

    public class GoTo
    {
        readonly Scintilla owner;
        internal GoTo(Scintilla owner) { this.owner = owner; }

        /// <summary>Caret to the position, nothing selected, scrolled into view.</summary>
        public void Position(int position)
        {
            owner.Box.Select(Math.Max(0, Math.Min(position, owner.Box.TextLength)), 0);
            owner.Box.ScrollToCaret();
        }

        public void Line(int line) { owner.Lines[line].Goto(); }
    }

    public class Scrolling
    {
        readonly Scintilla owner;
        internal Scrolling(Scintilla owner) { this.owner = owner; }

        /// <summary>
        /// Moves the first visible line by `lines` (columns are not scrolled): the box is scrolled to
        /// the end and back up to the new top line, and the selection is put back.
        /// </summary>
        public void ScrollBy(int columns, int lines)
        {
            var box = owner.Box;
            int top = Math.Max(0, Math.Min(owner.Lines.FirstVisibleIndex + lines, owner.Lines.Count - 1));
            int start = box.SelectionStart, length = box.SelectionLength;
            box.Select(box.TextLength, 0);
            box.ScrollToCaret();
            box.Select(owner.Lines[top].StartPosition, 0);
            box.ScrollToCaret();
            box.Select(start, length);
        }
    }

    public class FindReplace
    {
        readonly Scintilla owner;
        internal FindReplace(Scintilla owner) { this.owner = owner; }

        /// <summary>First match of the text inside the range, ignoring case; null when none.</summary>
        public Range Find(Range range, string searchString)
        {
            if (string.IsNullOrEmpty(searchString)) return null;
            int index = range.Text.IndexOf(searchString, StringComparison.OrdinalIgnoreCase);
            return index < 0 ? null : new Range(owner, range.Start + index, range.Start + index + searchString.Length);
        }
    }

    public class Caret
    {
        readonly Scintilla owner;
        internal Caret(Scintilla owner) { this.owner = owner; }
        public int LineNumber { get { return owner.LineFromPosition(owner.Box.SelectionStart); } }
        public bool HighlightCurrentLine { get; set; }
        public Color CurrentLineBackgroundColor { get; set; }
        public int CurrentLineBackgroundAlpha { get; set; }
    }

    public class Margin
    {
        readonly Scintilla owner;
        int width;
        internal Margin(Scintilla owner) { this.owner = owner; }
        public int Width
        {
            get { return width; }
            set { width = value; owner.MarginsChanged(); }
        }
    }

    /// <summary>Margin 0 shows line numbers, 1 bookmarks, 2 fold signs.</summary>
    public class MarginCollection
    {
        readonly Margin[] margins;
        internal MarginCollection(Scintilla owner) { margins = new[] { new Margin(owner), new Margin(owner), new Margin(owner) }; }
        public Margin this[int index] { get { return margins[index]; } }
    }

    public class MarkerCollection
    {
        readonly Scintilla owner;
        internal MarkerCollection(Scintilla owner) { this.owner = owner; }

        /// <summary>Bit n is set when marker n is on the line.</summary>
        public uint GetMarkerMask(Line line)
        {
            uint mask;
            owner.MarkerMasks.TryGetValue(line.Number, out mask);
            return mask;
        }
    }

    public class Style
    {
        readonly Scintilla owner;
        internal Style(Scintilla owner) { this.owner = owner; }
        public int GetTextWidth(string text) { return TextRenderer.MeasureText(text, owner.Box.Font).Width; }
    }

    public class Styles
    {
        internal Styles(Scintilla owner) { LineNumber = new Style(owner); }
        public Style LineNumber { get; private set; }
    }

    public class Lexing
    {
        readonly Scintilla owner;
        internal Lexing(Scintilla owner) { this.owner = owner; }
        /// <summary>Recomputes the fold levels of the whole document.</summary>
        public void Colorize() { owner.ComputeFolding(); }
    }

    public class ConfigurationManager
    {
        public string Language { get; set; }
    }

    /// <summary>The direct message interface; of Scintilla's messages only the caret-line-visible pair is kept.</summary>
    public class NativeInterface
    {
        const uint SCI_GETCARETLINEVISIBLE = 2654u, SCI_SETCARETLINEVISIBLE = 2655u;
        bool caretLineVisible;

        public int SendMessageDirect(uint msg)
        {
            if (msg == SCI_GETCARETLINEVISIBLE) return caretLineVisible ? 1 : 0;
            throw new NotSupportedException("Scintilla message " + msg);
        }

        public int SendMessageDirect(uint msg, bool value)
        {
            if (msg != SCI_SETCARETLINEVISIBLE) throw new NotSupportedException("Scintilla message " + msg);
            caretLineVisible = value;
            return 0;
        }
    }

    public class NativeScintillaEventArgs : EventArgs { }
}
