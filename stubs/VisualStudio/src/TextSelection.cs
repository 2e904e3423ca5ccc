// Stands in for Visual Studio: EnvDTE.TextSelection, the caret and selection of an open document.
namespace DevEnv
{
    /// <summary>The selection of a document's text box; lines are 1-based, as DTE counts.</summary>
    public class TextSelection
    {
        private readonly Document document;

        public TextSelection(Document document)
        {
            this.document = document;
        }

        public int CurrentLine
        {
            get { return document.Text.GetLineFromCharIndex(document.Text.SelectionStart + document.Text.SelectionLength) + 1; }
        }

        public EnvDTE.VirtualPoint TopPoint
        {
            get { return StandIn.For<EnvDTE.VirtualPoint>(new TextPoint(document.Text.GetLineFromCharIndex(document.Text.SelectionStart) + 1)); }
        }

        public string Text
        {
            get { return document.Text.SelectedText; }
        }

        public void GotoLine(int Line, bool Select)
        {
            int start = document.Position(Line - 1, 0);
            document.Text.Select(start, Select ? document.Position(Line, 0) - start : 0);
            document.ShowCaret();
        }

        /// <summary>Selects the caret's whole line with its line end.</summary>
        public void SelectLine()
        {
            int line = document.Text.GetLineFromCharIndex(document.Text.SelectionStart);
            int start = document.Position(line, 0);
            int end = line + 1 < document.Text.Lines.Length ? document.Position(line + 1, 0) : document.Text.TextLength;
            document.Text.Select(start, end - start);
        }
    }
}
