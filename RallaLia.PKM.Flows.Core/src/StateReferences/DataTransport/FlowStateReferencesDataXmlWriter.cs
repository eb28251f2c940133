/*
 * Serializes FlowStateReferencesData into one FlowStateReferences element, with one
 * FlowStateReference child per record carrying id and visible attributes, and appends it as the
 * last child of the given parent. The names come from the shared base, so
 * FlowStateReferencesDataXmlParser can read the output when given the created element.
 */
using System.Xml;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Flows.Core.StateReferences.DataTransport
{
    public sealed class FlowStateReferencesDataXmlWriter : FlowStateReferencesDataXmlPersistenceBase
    {
        #region Public

        public void Write(
            FlowStateReferencesData referencesData,
            XmlDocument document,
            XmlElement parentNode)
        {
            Precondition.ArgumentNotNull(referencesData, "flowStateReferencesData");
            Precondition.ArgumentNotNull(document, "document");
            Precondition.ArgumentNotNull(parentNode, "parentNode");

            // Flow state references element
            XmlElement flowStateReferencesElement = document.CreateElement(FlowStateReferencesElementName);

            // Serialize value
            foreach (FlowStateReferenceData referenceData in referencesData.References)
                flowStateReferencesElement.AppendChild(XmlElementFrom(referenceData, document));

            // The element is attached only after all its children are built. An empty list still
            // adds an empty FlowStateReferences element.
            parentNode.AppendChild(flowStateReferencesElement);
        }

        #endregion

        private XmlNode XmlElementFrom(
            FlowStateReferenceData referenceData,
            XmlDocument document)
        {
            var flowStateElement = document.CreateElement(FlowStateReferenceElementName);

            flowStateElement.SetAttribute(
                FlowStateReferenceIDAttributeName, XmlConvert.ToString(referenceData.Id));
            bool visibility = referenceData.Visible;

            flowStateElement.SetAttribute(
                FlowStateReferenceVisibleAttributeName, XmlConvert.ToString(visibility));

            return flowStateElement;
        }
    }
}
