/*
 * Serializes the Callouts root. It accepts a reader only when it is on a Callouts start element in
 * the callouts namespace, and it writes by passing the object to Write13_Callouts.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.CalloutManagement {
    
    
    public sealed class CalloutsSerializer : XmlSerializer1 {
        
        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            return xmlReader.IsStartElement("Callouts", "urn:rallalia:pkm:callouts");
        }
        
        protected override void Serialize(System.Object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriterCallouts)(writer)).Write13_Callouts(objectToSerialize);
        }
    }
}
