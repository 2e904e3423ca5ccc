// Stands in for Visual Studio: the window of an open document (EnvDTE.Window, Document.ActiveWindow): visible
// while the document's tab is in the main window.
namespace DevEnv
{
    public class DocumentWindow
    {
        private readonly Document document;

        public DocumentWindow(Document document)
        {
            this.document = document;
        }

        public bool Visible
        {
            get { return document.Page.Parent != null; }
        }

        public string Caption
        {
            get { return document.Name; }
        }

        public EnvDTE.Document Document
        {
            get { return StandIn.For<EnvDTE.Document>(document); }
        }
    }
}
