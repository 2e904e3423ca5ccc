// Stand-in for Windows.Data.Xml.Dom.IXmlNode (Windows Runtime): a node of a toast's XML.
namespace Windows.Data.Xml.Dom
{
    public interface IXmlNode
    {
        string InnerText { get; set; }
    }
}
