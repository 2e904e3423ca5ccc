// Stands in for Visual Studio: DTE.Documents, the open documents, and DTE.ActiveDocument.
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace DevEnv
{
    /// <summary>The documents open in the main window, in the order they were opened; the active one is the shown tab.</summary>
    public class Documents
    {
        public readonly List<Document> All = new List<Document>();

        public int Count
        {
            get { return All.Count; }
        }

        /// <summary>Item(1..Count) or Item(name or full path).</summary>
        public EnvDTE.Document Item(object index)
        {
            Document found = index is int ? All[(int)index - 1] : Find((string)index);
            return found != null ? StandIn.For<EnvDTE.Document>(found) : null;
        }

        public IEnumerator GetEnumerator()
        {
            var documents = new List<EnvDTE.Document>();
            foreach (Document document in All)
                documents.Add(StandIn.For<EnvDTE.Document>(document));
            return documents.GetEnumerator();
        }

        public Document Find(string path)
        {
            foreach (Document document in All)
                if (string.Equals(document.FullName, Path.GetFullPath(path), System.StringComparison.OrdinalIgnoreCase)
                    || string.Equals(document.Name, path, System.StringComparison.OrdinalIgnoreCase))
                    return document;
            return null;
        }

        /// <summary>The open document of a file, opened in a new tab when it is not open yet.</summary>
        public Document Open(string path)
        {
            Document document = Find(path);
            if (document == null)
            {
                document = new Document(path);
                All.Add(document);
            }
            document.Activate();
            return document;
        }

        /// <summary>DTE.ActiveDocument: the document of the shown tab, or null.</summary>
        public EnvDTE.Document Active
        {
            get
            {
                Document active = Program.Window.ActiveDocument;
                return active != null ? StandIn.For<EnvDTE.Document>(active) : null;
            }
        }
    }
}
