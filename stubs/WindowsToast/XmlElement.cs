// Stand-in for Windows.Data.Xml.Dom.XmlElement (Windows Runtime), over a System.Xml element.
namespace Windows.Data.Xml.Dom
{
    public class XmlElement : IXmlNode
    {
        internal readonly System.Xml.XmlElement Node;

        internal XmlElement(System.Xml.XmlElement node)
        {
            Node = node;
        }

        public string InnerText
        {
            get { return Node.InnerText; }
            set { Node.InnerText = value; }
        }

        public void SetAttribute(string attributeName, string attributeValue)
        {
            Node.SetAttribute(attributeName, attributeValue);
        }
    }
}
