/*
 * Builds copies through Copy, which FlowReverser also uses with the vertices in reverse order.
 */
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Flows.Core
{
    /// <summary>
    /// Makes a new flow (new id, name with " copy" added) with copies of the source's vertices
    /// and style.
    /// </summary>
    public sealed class FlowDuplicator : IDuplicator<IFlow>
    {
        private readonly IFlowVertexDuplicator m_FlowVertexDuplicator;

        public FlowDuplicator(IFlowVertexDuplicator flowVertexDuplicator)
        {
            Precondition.ArgumentNotNull(flowVertexDuplicator, "flowVertexDuplicator");
            m_FlowVertexDuplicator = flowVertexDuplicator;
        }

        public IFlow Duplicate(IFlow t)
        {
            Precondition.ArgumentNotNull(t, "t");
            return Copy(t, t.Name + " copy", t.Vertices, m_FlowVertexDuplicator);
        }

        internal static IFlow Copy(IFlow source, string name, IEnumerable<IFlowVertex> vertices, IFlowVertexDuplicator flowVertexDuplicator)
        {
            // A new Flow gets a new Guid, so the copy never shares the source's id.
            var copy = new Flow(name);
            foreach (IFlowVertex vertex in vertices)
            {
                // The copy is passed as the new parent so that Insert accepts the duplicated
                // vertex.
                copy.AppendVertex(flowVertexDuplicator.Duplicate(vertex, copy));
            }
            // Copying the style after the vertices affects only the flow's own style; each
            // vertex's style comes from the vertex duplicator.
            copy.VisualizationStyle.ReplaceWith(source.VisualizationStyle);
            return copy;
        }
    }
}
