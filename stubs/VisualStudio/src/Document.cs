// Stands in for Visual Studio: an open document (EnvDTE.Document, its window frame and its text buffer).
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;

namespace DevEnv
{
    /// <summary>
    /// A file opened in a tab of the main window's document area, as plain text. The same object answers as the
    /// automation Document, as the document's window frame and (as its DocData) as the text buffer.
    /// </summary>
    public class Document
    {
        public readonly TabPage Page;
        public readonly TextBox Text;
        private readonly string path;

        public Document(string path)
        {
            this.path = System.IO.Path.GetFullPath(path);
            Text = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, HideSelection = false };
            Text.Text = File.ReadAllText(this.path, Encoding.Default).Replace("\r\n", "\n").Replace("\n", "\r\n");
            Text.Modified = false;
            Page = new TabPage(Name) { Tag = this };
            Page.Controls.Add(Text);
        }

        public string FullName
        {
            get { return path; }
        }

        public EnvDTE.Window ActiveWindow
        {
            get { return StandIn.For<EnvDTE.Window>(new DocumentWindow(this)); }
        }

        public EnvDTE.ProjectItem ProjectItem
        {
            get { return Program.Explorer.Solution.FindProjectItem(path); }
        }

        public string Name
        {
            get { return System.IO.Path.GetFileName(path); }
        }

        public string Path
        {
            get { return System.IO.Path.GetDirectoryName(path) + System.IO.Path.DirectorySeparatorChar; }
        }

        public bool Saved
        {
            get { return !Text.Modified; }
        }

        /// <summary>Object("TextDocument") or Object(""): the document's text.</summary>
        public object Object(string ModelKind)
        {
            return StandIn.For<EnvDTE.TextDocument>(new TextDocument(this));
        }

        public void Activate()
        {
            Program.Window.ShowDocument(this);
        }

        public EnvDTE.vsSaveStatus Save(string FileName)
        {
            File.WriteAllText(string.IsNullOrEmpty(FileName) ? path : FileName, Text.Text, Encoding.Default);
            Text.Modified = false;
            return EnvDTE.vsSaveStatus.vsSaveSucceeded;
        }

        public int Show()
        {
            Activate();
            return 0;
        }

        /// <summary>As a frame: its DocData is the document's text buffer.</summary>
        public int GetProperty(int propid, out object pvar)
        {
            pvar = null;
            if (propid != (int)__VSFPROPID.VSFPROPID_DocData)
                return Program.E_NOTIMPL;
            pvar = StandIn.For<VsTextBuffer>(this);
            return 0;
        }

        /// <summary>Moves the caret to a line (0-based) and column (0-based) and selects up to the end position.</summary>
        public void Select(int startLine, int startColumn, int endLine, int endColumn)
        {
            int start = Position(startLine, startColumn);
            Text.Select(start, System.Math.Max(0, Position(endLine, endColumn) - start));
            ShowCaret();
        }

        /// <summary>Scrolls to the caret and shows its line in the status bar ("Ln 5").</summary>
        public void ShowCaret()
        {
            Text.ScrollToCaret();
            Program.Window.CaretPosition.Text = "Ln " + (Text.GetLineFromCharIndex(Text.SelectionStart) + 1);
        }

        /// <summary>The index into the text of a line (0-based) and column, kept within the text.</summary>
        public int Position(int line, int column)
        {
            int lines = System.Math.Max(1, Text.Lines.Length);
            line = System.Math.Min(System.Math.Max(line, 0), lines - 1);
            int first = Text.GetFirstCharIndexFromLine(line);
            if (first < 0)
                return Text.TextLength;
            int length = line < Text.Lines.Length ? Text.Lines[line].Length : 0;
            return first + System.Math.Min(System.Math.Max(column, 0), length);
        }
    }
}
