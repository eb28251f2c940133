using System.Xml.XPath;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject.Flows;

namespace RallaLia.PKM.Extension.ARExporter.Flows
{
    /// <summary>
    /// Base class containing xml constants for parsing an out a list of FlowState elements.
    /// </summary>
    public class FlowStateListPersistenceBase
    {
        /// <summary>
        /// The file layout is FlowStates/FlowState, with flowId, flowType and order attributes.
        /// </summary>
        protected const string FlowStatesElementName = "FlowStates";
        protected const string FlowStateElementName = "FlowState";
        protected const string FlowIdAttributeName = "flowId";
        protected const string FlowStateTypeAttributeName = "flowType";
        protected const string FlowDisplayOrderAttributeName = "order";
    }
}
