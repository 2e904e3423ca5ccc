/*
 * Lets XmlSerializer read and write a generic dictionary. Each pair is written as an item element
 * holding a key element and a value element, and each key or value is filled in by a serializer
 * built for its type. ReadXml expects exactly the layout that WriteXml produces, and it adds pairs
 * through Add.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Xml.Schema;
using System.Xml;

namespace BelraVex.ObmeRix.CommonTypes
{
	/// <summary>
	/// Represents an entry in a Dictionary which is available for XmlSerialization
	/// </summary>
	/// <typeparam name="TKey">The Dictionary key</typeparam>
	/// <typeparam name="TValue">The Dictionary Value</typeparam>
	[Serializable]
	public class SerializableDictionary<TKey, TValue>
	 : Dictionary<TKey, TValue>, IXmlSerializable
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the SerializableDictionary class
		/// </summary>
		public SerializableDictionary()
		{
		}

		/// <summary>
		/// Initializes a new instance of the SerializableDictionary class
		/// </summary>
		/// <param name="info">Serialization info</param>
		/// <param name="context">Streaming context</param>
		protected SerializableDictionary(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion


		/// <summary>
		/// Gets the Schema for this dictionary (returns null)
		/// </summary>
		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Reads the Xml representation
		/// </summary>
		/// <param name="reader">Xml reader to parse</param>
		public virtual void ReadXml(XmlReader reader)
		{
			XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
			XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

			// IsEmptyElement has to be captured before Read moves past the wrapper. An empty
			// wrapper has no end tag to consume, so one Read is enough and the method returns.
			bool wasEmpty = reader.IsEmptyElement;
			reader.Read();

			if (wasEmpty)
				return;

			while (reader.NodeType != XmlNodeType.EndElement)
			{
				reader.ReadStartElement("item");

				reader.ReadStartElement("key");
				TKey key = (TKey)keySerializer.Deserialize(reader);
				reader.ReadEndElement();

				reader.ReadStartElement("value");
				TValue value = (TValue)valueSerializer.Deserialize(reader);
				reader.ReadEndElement();
				// The dictionary is not cleared first, so Add throws on any key already present,
				// including keys added before ReadXml was called.
				this.Add(key, value);

				reader.ReadEndElement();
				// This skips whitespace between items, so the loop test sees either the next item
				// or the wrapper's end tag.
				reader.MoveToContent();
			}

			// This consumes the wrapper's end tag, leaving the reader on whatever follows the
			// dictionary.
			reader.ReadEndElement();
		}

		/// <summary>
		/// Writes the Xml representation
		/// </summary>
		/// <param name="writer">Xml writer to write into</param>
		public virtual void WriteXml(XmlWriter writer)
		{
			XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
			XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

			// Only the items are written here; the enclosing element is written by whoever
			// serializes the dictionary.
			foreach (TKey key in this.Keys)
			{
				writer.WriteStartElement("item");

				writer.WriteStartElement("key");
				keySerializer.Serialize(writer, key);
				writer.WriteEndElement();

				writer.WriteStartElement("value");
				TValue value = this[key];
				valueSerializer.Serialize(writer, value);
				writer.WriteEndElement();

				writer.WriteEndElement();
			}
		}
	}
}
