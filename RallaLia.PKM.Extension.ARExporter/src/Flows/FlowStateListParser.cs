using System;
using System.Collections.Generic;
using System.Xml.XPath;
using System.IO;
using RallaLia.PKM.Diagnostics;
using System.Xml;
using RallaLia.Extensibility.KnowledgeObject.Flows;

namespace RallaLia.PKM.Extension.ARExporter.Flows
{
    /// <summary>
    /// Parses an xml document containing zero or more FlowState elements
    /// </summary>
    public class FlowStateListParser : FlowStateListPersistenceBase
    {
        /// <summary>
        /// Matches only FlowState children of a root FlowStates element; any other layout yields an
        /// empty list.
        /// </summary>
        private const string FlowStateXPath = FlowStatesElementName + "/" + FlowStateElementName;

        /// <summary>
        /// List.Sort is unstable, so states with equal orders may come back in any order.
        /// </summary>
        private static Comparison<FlowState> DisplayOrderFlowStateComparison =
            delegate(FlowState p1, FlowState p2) { return p1.DisplayOrder.CompareTo(p2.DisplayOrder); };

        /// <summary>
        /// Parses an xml stream containing zero or more FlowState xml elements, and produces
        /// a collection of FlowState objects.
        /// </summary>
        /// <param name="stream">A stream containing the xml document (no error checking is applied to the stream)</param>
        /// <param name="flows"></param>
        /// <returns>A list of FlowState objects</returns>
        public IEnumerable<FlowState> Parse(Stream stream, IDictionary<Guid, IFlow> flows)
        {
            Precondition.ArgumentNotNull(stream, "stream");
            Precondition.ArgumentNotNull(flows, "flows");

            List<FlowState> flowStates = new List<FlowState>();

            // DTDs are prohibited and no external resolver is used, so the document cannot pull in
            // outside entities.
            XPathDocument document = new XPathDocument(XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
            XPathNavigator navigator = document.CreateNavigator();
            foreach (XPathNavigator stateNavigator in navigator.Select(FlowStateXPath))
            {
                FlowState flowState = ParseFlowState(stateNavigator, flows);
                // ParseFlowState never returns null, so every matched element is kept, including
                // those for flows that no longer exist.
                if (flowState != null)
                {
                    flowStates.Add(flowState);
                }
            }

            // Order the flow states
            flowStates.Sort(DisplayOrderFlowStateComparison);

            return flowStates;
        }

        /// <summary>
        /// Parses an xml FlowState into a FlowState object
        /// </summary>
        /// <param name="navigator">The navigator, which must be positioned at an xml node that corresponds to a flow state</param>
        /// <param name="flows">A dictionary of flows keyed by their ID</param>
        /// <returns></returns>
        private static FlowState ParseFlowState(XPathNavigator navigator, IDictionary<Guid, IFlow> flows)
        {
            FlowState flowState = new FlowState();

            // A missing or non-numeric flowType or order attribute makes XmlConvert throw, which
            // fails the whole parse.
            flowState.FlowType = (FlowTypes)XmlConvert.ToInt32(
                    navigator.GetAttribute(FlowStateTypeAttributeName, string.Empty));

            flowState.DisplayOrder = XmlConvert.ToInt32(
                    navigator.GetAttribute(FlowDisplayOrderAttributeName, string.Empty));

            flowState.FlowId = navigator.GetAttribute(FlowIdAttributeName, string.Empty);
   
            // Look up the name of the flow
            Guid key = new Guid(flowState.FlowId);

            // Flows not in the dictionary keep a null name but are still returned.
            if (flows.ContainsKey(key))
            {
                flowState.FlowName = flows[key].Name;
            }

            return flowState;
        }
    }
}
