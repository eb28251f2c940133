/*
 * Writes an IFlowStateReferences object either under a given XML parent element or to a binary
 * stream, the reverse of FlowStateReferencesLoader. Each Save first maps the object to
 * FlowStateReferencesData with a fresh mapper, then hands that data to a writer for the chosen
 * format. Nothing is kept between calls.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.FlowManagement {
    using System.IO;
    using System.Xml;
    using RallaLia.Extensibility.KnowledgeObject.Flows.StateReferences;
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.Flows.Core.StateReferences.DataTransport;

    internal sealed class FlowStateReferencesSaver
    {
        public void Save(IFlowStateReferences references, XmlDocument document, XmlElement parentNode) {
            Precondition.ArgumentNotNull(references, "references");
            Precondition.ArgumentNotNull(document, "document");
            Precondition.ArgumentNotNull(parentNode, "parentNode");

            FlowStateReferencesData data = Map(references);

            var writer = new FlowStateReferencesDataXmlWriter();
            writer.Write(data, document, parentNode);
        }

        public void Save(IFlowStateReferences references, BinaryWriter binaryWriter) {
            Precondition.ArgumentNotNull(references, "references");
            Precondition.ArgumentNotNull(binaryWriter, "binaryWriter");

            FlowStateReferencesData data = Map(references);

            var writer = new FlowStateReferencesDataBinaryWriter();
            writer.Write(data, binaryWriter);
        }

        private static FlowStateReferencesData Map(IFlowStateReferences references) {
            var mapper = new FlowStateReferencesDataMapper();
            return mapper.Map(references);
        }
    }
}
