/*
 * Stores callout styles by ID and reads and writes itself through IXmlSerializable, which is how
 * the settings' XML serializer persists the dictionary.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.CalloutStyles
{
    /// <summary>
    /// The user's callout styles by style ID. It is kept in the user settings
    /// (CalloutStyleSettings), written as one CalloutStyle element per style.
    /// </summary>
    [XmlRoot("CalloutStyles")]
    public class CalloutStyleCollection : Dictionary<string, CalloutStyle>, IXmlSerializable
    {
        private const string StyleElement = "CalloutStyle";

        public XmlSchema GetSchema()
        {
            // No schema is supplied, as is usual for IXmlSerializable implementations.
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Read before ReadStartElement, because an empty wrapper element has no end tag and
            // ReadEndElement would fail on it.
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (isEmpty)
            {
                return;
            }
            // MoveToContent skips whitespace and comments, so the loop sees either the next
            // element or the wrapper's end tag.
            reader.MoveToContent();
            while (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == StyleElement)
                {
                    // CalloutStyle.ReadXml reads the whole element, attributes included.
                    CalloutStyle style = new CalloutStyle();
                    style.ReadXml(reader);
                    // A later style with the same ID replaces an earlier one.
                    this[style.ID] = style;
                }
                else
                {
                    // Unknown elements are skipped whole, including their children.
                    reader.Skip();
                }
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            // The serializer has already opened the wrapper element, so only the child elements
            // are written here.
            foreach (CalloutStyle style in Values)
            {
                writer.WriteStartElement(StyleElement);
                style.WriteXml(writer);
                writer.WriteEndElement();
            }
        }
    }
}
