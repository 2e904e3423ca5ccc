/*
 * Provides small shared helpers: registry key constants for Visual Studio versions, an MD5 hex
 * digest for strings, an event payload carrying a new registration state, and a dictionary that
 * serializes itself to XML. The types share no state. WriteXml and ReadXml use the same
 * item/key/value element layout, so a change to one must be matched in the other.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;

namespace BelraVex.ObmeRix.CommonTypes
{
    /// <summary>
    /// Registry key paths under the 32-bit registry view of HKEY_LOCAL_MACHINE, one per Visual
    /// Studio version; they are plain string constants and are not opened here.
    /// </summary>
    public class DevenvRegPaths
    {
        public const string VisualStudio2005 =
            @"HKEY_LOCAL_MACHINE\Software\Wow6432Node\Microsoft\VisualStudio\8.0";

        public const string VisualStudio2008 =
            @"HKEY_LOCAL_MACHINE\Software\Wow6432Node\Microsoft\VisualStudio\9.0";

        public const string VisualStudio2010 =
            @"HKEY_LOCAL_MACHINE\Software\Wow6432Node\Microsoft\VisualStudio\10.0";
    }

    public static class StringExtensions
    {
        /// <summary>
        /// Gets the MD5 hash from the input string.
        /// </summary>
        /// <param name="input">Input string.</param>
        /// <returns>MD5 hash.</returns>
        public static string GetMD5(this string input)
        {
            // Hashes the UTF-8 bytes of the string; a null input throws from GetBytes instead of
            // producing a hash.
            byte[] buffer = new UTF8Encoding().GetBytes(input);
            var md5 = (System.Security.Cryptography.HashAlgorithm)System.Security.Cryptography.CryptoConfig.CreateFromName("MD5");
            byte[] hash = md5.ComputeHash(buffer);

            // BitConverter gives uppercase pairs joined by dashes, so bytes 0x0A,0xFF give
            // "0A-FF", which becomes "0aff"; the result is always 32 lowercase hex characters.
            return BitConverter.ToString(hash).Replace("-", string.Empty).ToLower();
        }
    }

    public class LicenseReloadedEventArgs : EventArgs
    {
        public LicenseInfo.RegistrationStates NewRegistrationState { get; private set; }

        public LicenseReloadedEventArgs(LicenseInfo.RegistrationStates newRegistrationState)
        {
            NewRegistrationState = newRegistrationState;
        }
    }

    /// <summary>
    /// This code is part of dictionary XmlSerialize task.
    /// (http://msdn.microsoft.com/en-us/library/scb6bax3%28v=vs.80%29.aspx)
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue>
            : Dictionary<TKey, TValue>, System.Xml.Serialization.IXmlSerializable
    {
        public SerializableDictionary()
        {
        }

        protected SerializableDictionary(
                SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public virtual void ReadXml(System.Xml.XmlReader reader)
        {
            var keySerializer = new System.Xml.Serialization.XmlSerializer(typeof (TKey));
            var valueSerializer = new System.Xml.Serialization.XmlSerializer(typeof (TValue));
            // An empty wrapper element has no end tag, so the flag is read before Read() moves
            // past it; returning early keeps the final ReadEndElement from failing.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();
            if (wasEmpty)
                return;

            // Each pass consumes one item holding a key element then a value element, in that
            // fixed order; a repeated key makes Add throw.
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");

                reader.ReadStartElement("key");
                var key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("value");
                var value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                Add(key, value);

                reader.ReadEndElement();
                // Skips whitespace so the loop test sees either the next item or the wrapper's end
                // tag.
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        public virtual void WriteXml(System.Xml.XmlWriter writer)
        {
            var keySerializer = new System.Xml.Serialization.XmlSerializer(typeof (TKey));
            var valueSerializer = new System.Xml.Serialization.XmlSerializer(typeof (TValue));

            // Writes only the items; the caller writes the wrapper element, which matches ReadXml
            // starting on that wrapper.
            foreach (var key in Keys)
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
