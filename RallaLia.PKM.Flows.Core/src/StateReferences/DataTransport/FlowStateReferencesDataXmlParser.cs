/*
 * Builds FlowStateReferencesData from a FlowStateReferences element. It selects the element's
 * FlowStateReference children with a relative XPath name from the shared base, then reads each
 * child's id and visible attributes with XmlConvert, keeping document order.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Flows.Core.StateReferences.DataTransport
{
    public sealed class FlowStateReferencesDataXmlParser : FlowStateReferencesDataXmlPersistenceBase
    {
        #region Public

        public FlowStateReferencesData Parse(XPathNavigator flowStateReferencesElementNavigator)
        {
            Precondition.ArgumentNotNull(flowStateReferencesElementNavigator, "flowStateReferencesElementNavigator");

            var result = new FlowStateReferencesData();

            // Children
            XPathNodeIterator flowStateReferenceNodes =
                flowStateReferencesElementNavigator.Select(FlowStateReferenceElementName);

            while (flowStateReferenceNodes.MoveNext())
            {
                result.References.Add(ParseFlowStateReference(flowStateReferenceNodes.Current));
            }

            return result;
        }

        #endregion

        private FlowStateReferenceData ParseFlowStateReference(XPathNavigator navigator)
        {
            // GetAttribute returns an empty string for a missing attribute. XmlConvert.ToGuid then
            // throws FormatException for a missing or malformed id, rather than going through a
            // precondition as visible does.
            string idStr = navigator.GetAttribute(FlowStateReferenceIDAttributeName, String.Empty);
            Guid id = XmlConvert.ToGuid(idStr);
            string visibleStr = navigator.GetAttribute(
                FlowStateReferenceVisibleAttributeName, String.Empty);

            Precondition.Check(
                !string.IsNullOrEmpty(visibleStr),
                "The visible attribute of a flow state reference is required.");

            // XmlConvert.ToBoolean accepts "true", "false", "1" and "0", and throws
            // FormatException on anything else.
            bool visible = XmlConvert.ToBoolean(visibleStr);

            return new FlowStateReferenceData(id, visible);
        }
    }
}
