using System.Collections.Generic;
using System.Linq;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Flows.Core
{
    /// <summary>
    /// Makes a new flow (new id, name with " reversed" added) running the source's path the other
    /// way: copies of its vertices in reverse order, each keeping its style, and the flow's style.
    /// </summary>
    public sealed class FlowReverser : IReverser<IFlow>
    {
        private readonly IFlowVertexDuplicator m_FlowVertexDuplicator;

        public FlowReverser(IFlowVertexDuplicator flowVertexDuplicator)
        {
            Precondition.ArgumentNotNull(flowVertexDuplicator, "flowVertexDuplicator");
            m_FlowVertexDuplicator = flowVertexDuplicator;
        }

        public IFlow Reverse(IFlow t)
        {
            Precondition.ArgumentNotNull(t, "t");
            return FlowDuplicator.Copy(t, t.Name + " reversed", t.Vertices.Reverse(), m_FlowVertexDuplicator);
        }
    }
}
