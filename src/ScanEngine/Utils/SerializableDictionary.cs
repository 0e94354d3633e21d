/*
 * Lets XmlSerializer read and write a Dictionary. WriteXml emits one item element per entry, with
 * key and value children. Each child is filled by an XmlSerializer built for TKey or TValue.
 * ReadXml walks the same layout back and adds entries to whatever the dictionary already holds.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ScanEngine.Utils
{
    /// <summary>
    /// A Dictionary that XmlSerializer can write and read: each entry is an "item" element holding
    /// a "key" and a "value" element, each written by an XmlSerializer of its type.
    /// </summary>
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        public SerializableDictionary()
        {
        }

        public SerializableDictionary(IDictionary<TKey, TValue> oDictionary) : base(oDictionary)
        {
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// XmlSerializer calls this while positioned on the wrapper element. The method must
        /// consume that whole element, start to end, or the outer reader is left misplaced. An
        /// empty wrapper such as &lt;dictionary/&gt; has no end tag, so emptiness is noted before
        /// Read moves past it.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            XmlSerializer oKeySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer oValueSerializer = new XmlSerializer(typeof(TValue));
            bool bEmpty = reader.IsEmptyElement;
            reader.Read();
            if (bEmpty)
                return;
            // MoveToContent after each item skips whitespace so this test sees the next item or
            // the wrapper's end tag. Add throws ArgumentException on a key already present, which
            // ends the read.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");
                reader.ReadStartElement("key");
                TKey oKey = (TKey)oKeySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement("value");
                TValue oValue = (TValue)oValueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                this.Add(oKey, oValue);
                reader.ReadEndElement();
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the items. XmlSerializer writes the wrapper element around them.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer oKeySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer oValueSerializer = new XmlSerializer(typeof(TValue));
            foreach (KeyValuePair<TKey, TValue> oEntry in this)
            {
                writer.WriteStartElement("item");
                writer.WriteStartElement("key");
                oKeySerializer.Serialize(writer, oEntry.Key);
                writer.WriteEndElement();
                writer.WriteStartElement("value");
                oValueSerializer.Serialize(writer, oEntry.Value);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }
}
