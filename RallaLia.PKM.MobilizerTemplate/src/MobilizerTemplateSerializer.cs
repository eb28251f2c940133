/*
 * Reads and writes the template XML through the XmlSerializer framework. TemplateSerializer
 * accepts a document only when its root is the MobilizerTemplate element in the template
 * namespace. It then hands the reader to Read19_MobilizerTemplate, which moves to the root and
 * reads it through Read18_Template. Each ReadN method builds a fresh XmlSerializer for its type,
 * rooted at the current element's own name and namespace, so a subclass that overrides one sees
 * that object. Writing serializes the object as Template, with the template namespace as the
 * default one.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace RallaLia.PKM.MobilizerTemplate {
    /// <summary>
    /// The template's XML reader and writer. Each ReadN method reads the element the reader stands
    /// on as its type through the framework's XmlSerializer, so the reader subclass can observe
    /// every object read.
    /// </summary>
    internal static class MobilizerTemplateSerializer {

        /// <summary>
        /// The serializer of a whole template, using the given reader.
        /// </summary>
        internal class TemplateSerializer : MobilizerTemplateSerializerBase {
            private readonly XmlSerializationReaderTemplate m_Reader;

            public TemplateSerializer(XmlSerializationReaderTemplate reader) {
                m_Reader = reader;
            }

            protected override XmlSerializationReader CreateReader() {
                // A null reader from the constructor leaves reader creation to the base class.
                return m_Reader ?? base.CreateReader();
            }

            public override bool CanDeserialize(XmlReader xmlReader) {
                // IsStartElement first skips whitespace, comments and processing instructions,
                // then matches both the local name and the namespace, so a MobilizerTemplate root
                // in another namespace is refused.
                return xmlReader.IsStartElement(TemplateElementName, TemplateNamespace);
            }

            protected override object Deserialize(XmlSerializationReader reader) {
                // The cast needs the reader from CreateReader to be an
                // XmlSerializationReaderTemplate; any other reader makes it throw
                // InvalidCastException.
                return ((XmlSerializationReaderTemplate)reader).Read19_MobilizerTemplate();
            }

            protected override void Serialize(object objectToSerialize, XmlSerializationWriter writer) {
                ((XmlSerializationWriterTemplate)writer).Write19_MobilizerTemplate(objectToSerialize);
            }
        }

        internal const string TemplateElementName = "MobilizerTemplate";
        internal const string TemplateNamespace = "urn:rallalia:pkm:mobilizerTemplate";

        internal class XmlSerializationReaderTemplate : XmlSerializationReader {

            /// <summary>
            /// Reads the root element as a template.
            /// </summary>
            public object Read19_MobilizerTemplate() {
                // MoveToContent skips the XML declaration and leading whitespace or comments, so
                // ReadElement sees the root element's name.
                Reader.MoveToContent();
                return Read18_Template(true, true);
            }

            protected virtual Template Read18_Template(bool isNullable, bool checkType) {
                return ReadElement<Template>();
            }

            protected virtual Template.Metadata Read17_Metadata(bool isNullable, bool checkType) {
                return ReadElement<Template.Metadata>();
            }

            protected virtual AutoScale Read16_AutoScale(bool isNullable, bool checkType) {
                return ReadElement<AutoScale>();
            }

            protected virtual ActiveMode Read15_ActiveMode(bool isNullable, bool checkType) {
                return ReadElement<ActiveMode>();
            }

            protected virtual ZoomSettings Read14_ZoomSettings(bool isNullable, bool checkType) {
                return ReadElement<ZoomSettings>();
            }

            protected virtual VisualEffect Read13_VisualEffect(bool isNullable, bool checkType) {
                return ReadElement<VisualEffect>();
            }

            protected virtual VisualEffect.VisualSetting Read12_VisualSetting(string s) {
                // Enum.Parse is case-sensitive here and accepts a member name or a numeric string;
                // it throws ArgumentException for any other text and ArgumentNullException for
                // null.
                return (VisualEffect.VisualSetting)Enum.Parse(typeof(VisualEffect.VisualSetting), s);
            }

            protected virtual VisualEffect.Quality Read11_Quality(string s) {
                return (VisualEffect.Quality)Enum.Parse(typeof(VisualEffect.Quality), s);
            }

            protected virtual ToolbarButton Read10_ToolbarButton(bool isNullable, bool checkType) {
                return ReadElement<ToolbarButton>();
            }

            protected virtual Mode Read9_Mode(bool isNullable, bool checkType) {
                return ReadElement<Mode>();
            }

            protected virtual NonTogglableToolButtonGroup Read8_NonTogglableToolButtonGroup(bool isNullable, bool checkType) {
                return ReadElement<NonTogglableToolButtonGroup>();
            }

            protected virtual ToolButtonGroup Read7_ToolButtonGroup(bool isNullable, bool checkType) {
                return ReadElement<ToolButtonGroup>();
            }

            protected virtual ToolbarPushedButton Read6_ToolbarPushedButton(bool isNullable, bool checkType) {
                return ReadElement<ToolbarPushedButton>();
            }

            protected virtual ToolButton Read5_ToolButton(bool isNullable, bool checkType) {
                return ReadElement<ToolButton>();
            }

            protected virtual Panel Read4_Panel(bool isNullable, bool checkType) {
                return ReadElement<Panel>();
            }

            protected virtual Template.Color Read3_Color(bool checkType) {
                return ReadElement<Template.Color>();
            }

            /// <summary>
            /// The element the reader stands on, read as T whatever its name.
            /// </summary>
            private T ReadElement<T>() {
                // Naming the root after the current element lets XmlSerializer accept the element
                // whatever its name. Without it, the serializer expects the type's own root name
                // and throws InvalidOperationException on a mismatch.
                XmlRootAttribute root = new XmlRootAttribute(Reader.LocalName);
                root.Namespace = Reader.NamespaceURI;
                // The reader must stand on a start element; Deserialize consumes the whole element
                // and leaves the reader after its end tag.
                return (T)new XmlSerializer(typeof(T), root).Deserialize(Reader);
            }

            /// <summary>
            /// Left empty because every object is read by the inner XmlSerializer, so nothing is
            /// registered here.
            /// </summary>
            protected override void InitCallbacks() {
            }

            protected override void InitIDs() {
            }
        }

        internal class XmlSerializationWriterTemplate : XmlSerializationWriter {

            /// <summary>
            /// Writes the template as the root element.
            /// </summary>
            public void Write19_MobilizerTemplate(object o) {
                // Mapping the empty prefix to the template namespace makes it the default
                // namespace, so elements are written without a prefix.
                XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
                namespaces.Add(string.Empty, TemplateNamespace);
                // XmlSerializer throws InvalidOperationException when the object cannot be
                // serialized as a Template.
                new XmlSerializer(typeof(Template)).Serialize(Writer, o, namespaces);
            }

            protected override void InitCallbacks() {
            }
        }
    }
}
