/*
 * Stand-in for ScintillaNET 2.x's Scintilla control, which wraps the native SciLexer.dll (Windows
 * only, not on NuGet). Only the members that the Standalone's Editor, EditorPage and StandaloneTool
 * call are here, working over a managed RichTextBox: positions are character indices into Text,
 * lines end at '\n', markers are bit masks kept per line, folding follows brace depth, undo keeps
 * snapshots of the text (also on Ctrl+Z and Ctrl+Y), zoom adds points to the font size as
 * Scintilla's zoom does. A left margin draws line numbers (margin 0), bookmarks (margin 1) and fold
 * signs (margin 2; a click toggles).
 * Collapsed lines are drawn in a one-point font, so they take almost no room.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace ScintillaNET
{
    public class Scintilla : UserControl
    {
        internal readonly RichTextBox Box = new RichTextBox();
        readonly Panel margin = new Panel();
        internal readonly Dictionary<int, uint> MarkerMasks = new Dictionary<int, uint>();
        internal readonly HashSet<int> Collapsed = new HashSet<int>();
        internal int[] FoldLevels = new int[0];
        List<int> lineStarts;
        int lastLineCount = 1;
        internal bool Restoring;
        bool modified, relayoutPending;
        int zoom;

        public Scintilla()
        {
            Box.Dock = DockStyle.Fill;
            Box.WordWrap = false;
            Box.DetectUrls = false;
            Box.AcceptsTab = true;
            Box.HideSelection = false;
            Box.BorderStyle = BorderStyle.None;
            Box.ScrollBars = RichTextBoxScrollBars.Both;
            margin.Dock = DockStyle.Left;
            margin.Width = 0;
            margin.BackColor = SystemColors.Control;
            margin.Paint += margin_Paint;
            margin.MouseClick += margin_MouseClick;
            Controls.Add(Box);
            Controls.Add(margin);
            Lines = new LineCollection(this);
            Margins = new MarginCollection(this);
            Markers = new MarkerCollection(this);
            Selection = new Selection(this);
            UndoRedo = new UndoRedo(this);
            Clipboard = new ScintillaClipboard(this);
            GoTo = new GoTo(this);
            Scrolling = new Scrolling(this);
            FindReplace = new FindReplace(this);
            Caret = new Caret(this);
            Styles = new Styles(this);
            Lexing = new Lexing(this);
            ConfigurationManager = new ConfigurationManager();
            NativeInterface = new NativeInterface();
            Encoding = Encoding.UTF8;
            Box.TextChanged += Box_TextChanged;
            Box.KeyDown += Box_KeyDown;
            Box.SelectionChanged += (s, e) => { OnSelectionChanged(e); margin.Invalidate(); };
            Box.VScroll += (s, e) => margin.Invalidate();
            Box.Resize += (s, e) => margin.Invalidate();
            UndoRedo.EmptyUndoBuffer();
        }

        public LineCollection Lines { get; private set; }
        public MarginCollection Margins { get; private set; }
        public MarkerCollection Markers { get; private set; }
        public Selection Selection { get; private set; }
        public UndoRedo UndoRedo { get; private set; }
        public ScintillaClipboard Clipboard { get; private set; }
        public GoTo GoTo { get; private set; }
        public Scrolling Scrolling { get; private set; }
        public FindReplace FindReplace { get; private set; }
        public Caret Caret { get; private set; }
        public Styles Styles { get; private set; }
        public Lexing Lexing { get; private set; }
        public ConfigurationManager ConfigurationManager { get; private set; }
        public NativeInterface NativeInterface { get; private set; }
        public Encoding Encoding { get; set; }

        public event EventHandler ModifiedChanged;

        public override string Text
        {
            get { return Box.Text; }
            set { Box.Text = value; }
        }

        /// <summary>The document as bytes in Encoding; setting it replaces the text.</summary>
        public byte[] RawText
        {
            get { return Encoding.GetBytes(Box.Text); }
            set
            {
                MarkerMasks.Clear();
                Collapsed.Clear();
                Box.Text = Encoding.GetString(value);
            }
        }

        public bool Modified
        {
            get { return modified; }
            set
            {
                if (modified == value) return;
                modified = value;
                if (ModifiedChanged != null) ModifiedChanged(this, EventArgs.Empty);
            }
        }

        public int CurrentPos { get { return Box.SelectionStart; } }

        public int Zoom
        {
            get { return zoom; }
            set
            {
                zoom = Math.Max(-10, Math.Min(20, value));
                Box.Font = new Font(Font.FontFamily, Math.Max(1f, Font.Size + zoom), Font.Style);
                ApplyFolding();
                OnZoomChanged(EventArgs.Empty);
            }
        }

        public void ZoomIn() { Zoom = zoom + 1; }
        public void ZoomOut() { Zoom = zoom - 1; }

        /// <summary>Inserts at the caret and leaves the caret after the text.</summary>
        public void InsertText(string text)
        {
            Box.SelectionLength = 0;
            Box.SelectedText = text;
        }

        public string GetCurrentLine() { return Lines.Current.Text; }

        /// <summary>The run of letters, digits and '_' around the position; empty between words.</summary>
        public string GetWordFromPosition(int position)
        {
            string text = Box.Text;
            int start = Math.Min(Math.Max(position, 0), text.Length), end = start;
            while (start > 0 && IsWordChar(text[start - 1])) start--;
            while (end < text.Length && IsWordChar(text[end])) end++;
            return text.Substring(start, end - start);
        }

        static bool IsWordChar(char c) { return char.IsLetterOrDigit(c) || c == '_'; }

        /// <summary>
        /// Position of a column on a line, tabs counting to the next multiple of 8; past the line's
        /// end it gives the line's end.
        /// </summary>
        public int FindColumn(int line, int column)
        {
            if (line < 0 || line >= Lines.Count) return line < 0 ? 0 : Box.TextLength;
            Line l = Lines[line];
            int col = 0, pos = l.StartPosition;
            while (pos < l.EndPosition && col < column)
            {
                col = Box.Text[pos] == '\t' ? (col / 8 + 1) * 8 : col + 1;
                pos++;
            }
            return pos;
        }

        protected virtual void OnDocumentChange(NativeScintillaEventArgs e) { }
        protected virtual void OnSelectionChanged(EventArgs e) { }
        protected virtual void OnZoomChanged(EventArgs e) { }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            Zoom = zoom;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Box.Focus();
        }

        protected override void OnContextMenuStripChanged(EventArgs e)
        {
            base.OnContextMenuStripChanged(e);
            Box.ContextMenuStrip = ContextMenuStrip;
        }

        internal List<int> LineStarts
        {
            get
            {
                if (lineStarts == null)
                {
                    string text = Box.Text;
                    lineStarts = new List<int> { 0 };
                    for (int i = 0; i < text.Length; i++)
                        if (text[i] == '\n') lineStarts.Add(i + 1);
                }
                return lineStarts;
            }
        }

        internal int LineFromPosition(int position)
        {
            int index = LineStarts.BinarySearch(position);
            return index >= 0 ? index : ~index - 1;
        }

        /// <summary>
        /// Markers below the edited line move with the text by as many lines as were added or
        /// removed, as in Scintilla.
        /// </summary>
        void Box_TextChanged(object sender, EventArgs e)
        {
            lineStarts = null;
            int delta = Lines.Count - lastLineCount;
            lastLineCount = Lines.Count;
            if (delta != 0 && MarkerMasks.Count > 0)
            {
                int editLine = LineFromPosition(Box.SelectionStart) - Math.Max(delta, 0);
                var moved = new Dictionary<int, uint>();
                foreach (var pair in MarkerMasks)
                {
                    int target = pair.Key > editLine ? pair.Key + delta : pair.Key;
                    if (target > editLine || pair.Key <= editLine)
                        moved[Math.Max(target, 0)] = pair.Value;
                }
                MarkerMasks.Clear();
                foreach (var pair in moved) MarkerMasks[pair.Key] = pair.Value;
            }
            FoldLevels = new int[0];
            if (delta != 0 && Collapsed.Count > 0)
            {
                Collapsed.Clear();
                ApplyFolding();
            }
            if (!Restoring)
            {
                UndoRedo.Record();
                Modified = true;
            }
            OnDocumentChange(new NativeScintillaEventArgs());
            margin.Invalidate();
        }

        /// <summary>
        /// Brace depth at the start of each line (and one more entry for the end): a line whose
        /// depth at its end is greater is a fold point.
        /// </summary>
        internal void ComputeFolding()
        {
            string text = Box.Text;
            var levels = new int[Lines.Count + 1];
            int depth = 0, line = 0;
            foreach (char c in text)
            {
                if (c == '{') depth++;
                else if (c == '}') depth = Math.Max(0, depth - 1);
                else if (c == '\n') levels[++line] = depth;
            }
            levels[Lines.Count] = depth;
            FoldLevels = levels;
        }

        internal int FoldLevel(int line)
        {
            if (FoldLevels.Length != Lines.Count + 1) ComputeFolding();
            return FoldLevels[line];
        }

        /// <summary>Lines inside a collapsed fold get a one-point font; the others the editor's.</summary>
        internal void ApplyFolding()
        {
            if (Box.TextLength == 0) return;
            int selStart = Box.SelectionStart, selLength = Box.SelectionLength;
            bool wasRestoring = Restoring, wasModified = modified;
            Restoring = true;
            Box.SelectAll();
            Box.SelectionFont = Box.Font;
            var tiny = new Font(Box.Font.FontFamily, 1f);
            foreach (int header in Collapsed)
            {
                int end = Lines[header].FoldEnd;
                if (end <= header) continue;
                int start = Lines[header + 1].StartPosition;
                Box.Select(start, Lines[end].EndPosition - start);
                Box.SelectionFont = tiny;
            }
            Box.Select(selStart, selLength);
            Restoring = wasRestoring;
            modified = wasModified;
            margin.Invalidate();
            if (!relayoutPending && IsHandleCreated)
            {
                relayoutPending = true;
                BeginInvoke(new Action(Relayout));
            }
        }

        /// <summary>
        /// Mono's RichTextBox measures formatted lines again only up to the first one whose height
        /// stays the same, so unfolded lines after such a line keep their one-point height and are
        /// drawn over each other; turning word wrap on and off measures every line. Done once for
        /// all the fold changes of one command.
        /// </summary>
        void Relayout()
        {
            relayoutPending = false;
            Box.WordWrap = true;
            Box.WordWrap = false;
            margin.Invalidate();
        }

        /// <summary>Ctrl+Z and Ctrl+Y undo and redo, as in Scintilla (not the box's own undo).</summary>
        void Box_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == (Keys.Control | Keys.Z))
                UndoRedo.Undo();
            else if (e.KeyData == (Keys.Control | Keys.Y))
                UndoRedo.Redo();
            else
                return;
            e.Handled = e.SuppressKeyPress = true;
        }

        internal int MarginWidth(int index)
        {
            int x = 0;
            for (int i = 0; i < index; i++) x += Margins[i].Width;
            return x;
        }

        internal void MarginsChanged()
        {
            margin.Width = MarginWidth(3);
            margin.Invalidate();
        }

        void margin_Paint(object sender, PaintEventArgs e)
        {
            int first = Lines.FirstVisibleIndex, count = Lines.VisibleCount + 1;
            var hidden = new HashSet<int>();
            foreach (int header in Collapsed)
                for (int i = header + 1; i <= Lines[header].FoldEnd; i++)
                    hidden.Add(i);
            for (int i = first; i < Math.Min(Lines.Count, first + count + hidden.Count); i++)
            {
                if (hidden.Contains(i))
                    continue;
                int y = Box.GetPositionFromCharIndex(Lines[i].StartPosition).Y;
                if (Margins[0].Width > 0)
                    TextRenderer.DrawText(e.Graphics, (i + 1).ToString(), Box.Font, new Rectangle(0, y, Margins[0].Width - 2, Box.Font.Height),
                        SystemColors.GrayText, TextFormatFlags.Right);
                if (Margins[1].Width > 0 && (Markers.GetMarkerMask(Lines[i]) & 1u) != 0)
                    e.Graphics.FillEllipse(Brushes.SteelBlue, MarginWidth(1) + 3, y + 2, Margins[1].Width - 6, Margins[1].Width - 6);
                if (Margins[2].Width > 0 && Lines[i].IsFoldPoint)
                {
                    int x = MarginWidth(2) + 3, s = Margins[2].Width - 6;
                    e.Graphics.DrawRectangle(Pens.Gray, x, y + 2, s, s);
                    e.Graphics.DrawLine(Pens.Black, x + 2, y + 2 + s / 2, x + s - 2, y + 2 + s / 2);
                    if (!Lines[i].FoldExpanded)
                        e.Graphics.DrawLine(Pens.Black, x + s / 2, y + 4, x + s / 2, y + s);
                }
            }
        }

        void margin_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.X < MarginWidth(2)) return;
            int pos = Box.GetCharIndexFromPosition(new Point(1, e.Y));
            Line line = Lines[LineFromPosition(pos)];
            if (line.IsFoldPoint) line.ToggleFoldExpanded();
        }
    }
}
