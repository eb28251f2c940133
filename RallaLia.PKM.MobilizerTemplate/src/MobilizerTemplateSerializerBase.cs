using System.Xml.Serialization;

namespace RallaLia.PKM.MobilizerTemplate {
    /// <summary>
    /// Base for serializers whose reader and writer are the template-specific classes below rather
    /// than ones the framework generates from type reflection.
    /// </summary>
    internal abstract class MobilizerTemplateSerializerBase : System.Xml.Serialization.XmlSerializer {

        ///<summary>
        /// Creates a new reader that can be used by the base serializer.
        ///</summary>
        protected override System.Xml.Serialization.XmlSerializationReader CreateReader() {
            // Each call returns a fresh reader, so no reader state carries over between
            // deserializations.
            return new MobilizerTemplateSerializer.XmlSerializationReaderTemplate();
        }

        ///<summary>
        /// Creates a new writer that can be used by the base serializer.    
        ///</summary>
        protected override System.Xml.Serialization.XmlSerializationWriter CreateWriter() {
            return new MobilizerTemplateSerializer.XmlSerializationWriterTemplate();
        }
    }
}
