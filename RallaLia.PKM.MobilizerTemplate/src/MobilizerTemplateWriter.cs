using System.Xml.Serialization;

namespace RallaLia.PKM.MobilizerTemplate {
    ///<summary>
    /// Provides access to the <see cref="Template"/> serializer. 
    ///</summary>
    internal class MobilizerTemplateWriter: MobilizerTemplateSerializer.XmlSerializationWriterTemplate {
        
        ///<summary>
        /// Writes a <see cref="Template"/> object to the output file. 
        ///</summary>
        internal void Write(Template value) {
            // Writes the whole template from its root element; the writer raises no events, unlike
            // the reader.
            Write19_MobilizerTemplate(value);
        }
    }
}
