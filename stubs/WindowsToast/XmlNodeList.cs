// Stand-in for Windows.Data.Xml.Dom.XmlNodeList (Windows Runtime): the elements found by a tag name.
using System.Collections.Generic;

namespace Windows.Data.Xml.Dom
{
    public sealed class XmlNodeList
    {
        private readonly List<IXmlNode> _nodes = new List<IXmlNode>();

        internal XmlNodeList(System.Xml.XmlNodeList nodes)
        {
            foreach (System.Xml.XmlElement node in nodes)
                _nodes.Add(new XmlElement(node));
        }

        public uint Length
        {
            get { return (uint)_nodes.Count; }
        }

        public IXmlNode this[int index]
        {
            get { return _nodes[index]; }
        }
    }
}
