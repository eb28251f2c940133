/*
 * Turns flow state references stored as an XML element or in a binary stream into an
 * IFlowStateReferences object. Both paths parse the input into the intermediate
 * FlowStateReferencesData with a parser for that format, then share one mapping step that builds
 * the result. Parsers and the mapper are created fresh for each call, so the loader keeps no state
 * between calls.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.FlowManagement {
    using System.IO;
    using System.Xml.XPath;
    using RallaLia.Extensibility.KnowledgeObject.Flows.StateReferences;
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.Flows.Core.StateReferences;
    using RallaLia.PKM.Flows.Core.StateReferences.DataTransport;

    internal sealed class FlowStateReferencesLoader
    {
        public IFlowStateReferences LoadFromFlowStateReferencesElement(XPathNavigator flowStateReferencesElementNavigator) {
            Precondition.ArgumentNotNull(flowStateReferencesElementNavigator, "flowStateReferencesElementNavigator");

            var parser = new FlowStateReferencesDataXmlParser();
            FlowStateReferencesData referencesData = parser.Parse(flowStateReferencesElementNavigator);
            return Map(referencesData);
        }

        public IFlowStateReferences LoadFromFlowStateReferencesElementParent(XPathNavigator parentElementNavigator) {
            Precondition.ArgumentNotNull(parentElementNavigator, "parentElementNavigator");

            // Looks only for a direct child element named FlowStateReferences; when there is none,
            // a newly constructed FlowStateReferences is returned rather than null.
            XPathNavigator flowStateReferencesNavigator = parentElementNavigator.SelectSingleNode("FlowStateReferences");
            if (flowStateReferencesNavigator == null)
            {
                return new FlowStateReferences();
            }

            return this.LoadFromFlowStateReferencesElement(flowStateReferencesNavigator);
        }

        public IFlowStateReferences Load(BinaryReader reader) {
            Precondition.ArgumentNotNull(reader, "reader");

            var parser = new FlowStateReferencesDataBinaryParser();
            FlowStateReferencesData referencesData = parser.Parse(reader);
            return Map(referencesData);
        }

        private static IFlowStateReferences Map(FlowStateReferencesData referencesData) {
            return new FlowStateReferencesDataMapper().Map(referencesData);
        }
    }
}
