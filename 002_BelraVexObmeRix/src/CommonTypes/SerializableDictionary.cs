/*
 * Extends Dictionary so XmlSerializer can read and write it: each entry becomes an item element
 * holding key and value children, each containing that object's own XmlSerializer output. WriteXml
 * writes only the items inside the element the caller has already opened, while ReadXml consumes
 * the whole container element including its end tag. The Serializable attribute together with the
 * protected constructor keeps the base class's binary serialization working.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.Serialization;
using System.Xml;
using System.Security.Permissions;

namespace BelraVex.ObmeRix.CommonTypes
{
  [Serializable]
  public class SerializableDictionary<TKey,TValue>: Dictionary<TKey,TValue>, IXmlSerializable
  {
    public SerializableDictionary(): base()
    {
    }

    /// <summary>
    /// Called by the runtime during binary deserialization so the base dictionary can rebuild its
    /// entries.
    /// </summary>
    protected SerializableDictionary( SerializationInfo info, StreamingContext context ): base( info, context )
    {
    }

    #region IXmlSerializable Members
    public XmlSchema GetSchema()
    {
      return null;
    }

    public virtual void ReadXml( XmlReader reader )
    {
      XmlSerializer ksz = new XmlSerializer( typeof( TKey ) );
      XmlSerializer vsz = new XmlSerializer( typeof( TValue ) );

      // An empty container such as <root/> has no end tag, so this must be checked before Read
      // moves past the start tag; returning then leaves the dictionary unchanged.
      bool wasEmpty = reader.IsEmptyElement;
      reader.Read();

      if( wasEmpty )
        return;

      while( reader.NodeType != XmlNodeType.EndElement )
      {
        reader.ReadStartElement( "item" );

        reader.ReadStartElement( "key" );
        TKey key = (TKey)ksz.Deserialize( reader );
        reader.ReadEndElement();

        reader.ReadStartElement( "value" );
        TValue value = (TValue)vsz.Deserialize( reader );
        reader.ReadEndElement();

        // Add throws on a key already present, so a document that repeats a key aborts the read.
        this.Add( key, value );

        reader.ReadEndElement();
        // Skips whitespace between items so the loop test sees either the next item or the
        // container's end tag.
        reader.MoveToContent();
      }
      reader.ReadEndElement();
    }

    public virtual void WriteXml( XmlWriter writer )
    {
      XmlSerializer ksz = new XmlSerializer( typeof( TKey ) );
      XmlSerializer vsz = new XmlSerializer( typeof( TValue ) );

      foreach( TKey key in Keys )
      {
        writer.WriteStartElement( "item" );

        writer.WriteStartElement( "key" );
        ksz.Serialize( writer, key );
        writer.WriteEndElement();

        writer.WriteStartElement( "value" );
        TValue value = this[key];
        vsz.Serialize( writer, value );
        writer.WriteEndElement();

        writer.WriteEndElement();
      }
    }
    #endregion
  }
}
