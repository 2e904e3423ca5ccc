// Stands in for Visual Studio: EnvDTE.TextDocument, the text of an open document.
namespace DevEnv
{
    /// <summary>The text of a document: its first and last points and its selection.</summary>
    public class TextDocument
    {
        private readonly Document document;

        public TextDocument(Document document)
        {
            this.document = document;
        }

        public EnvDTE.TextPoint StartPoint
        {
            get { return StandIn.For<EnvDTE.TextPoint>(new TextPoint(1)); }
        }

        public EnvDTE.TextPoint EndPoint
        {
            get { return StandIn.For<EnvDTE.TextPoint>(new TextPoint(System.Math.Max(1, document.Text.Lines.Length))); }
        }

        public EnvDTE.TextSelection Selection
        {
            get { return StandIn.For<EnvDTE.TextSelection>(new TextSelection(document)); }
        }
    }
}
