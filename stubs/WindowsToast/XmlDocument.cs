// Stand-in for Windows.Data.Xml.Dom.XmlDocument (Windows Runtime), over a System.Xml document.
namespace Windows.Data.Xml.Dom
{
    public class XmlDocument
    {
        internal readonly System.Xml.XmlDocument Document = new System.Xml.XmlDocument();

        public void LoadXml(string xml)
        {
            Document.LoadXml(xml);
        }

        public string GetXml()
        {
            return Document.OuterXml;
        }

        public XmlNodeList GetElementsByTagName(string tagName)
        {
            return new XmlNodeList(Document.GetElementsByTagName(tagName));
        }
    }
}
