using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Flows.Core
{
    /// <summary>
    /// Copies a vertex's location (as a new point) and its style into a new vertex of the given
    /// flow; the selection is not copied.
    /// </summary>
    public sealed class FlowVertexDuplicator : IFlowVertexDuplicator
    {
        private readonly I3DPrimitivesFactory m_PrimitivesFactory;

        public FlowVertexDuplicator(I3DPrimitivesFactory primitivesFactory)
        {
            Precondition.ArgumentNotNull(primitivesFactory, "primitivesFactory");
            m_PrimitivesFactory = primitivesFactory;
        }

        public IFlowVertex Duplicate(IFlowVertex sourceVertex, IFlow newParentFlow)
        {
            Precondition.ArgumentNotNull(sourceVertex, "sourceVertex");
            Precondition.ArgumentNotNull(newParentFlow, "newParentFlow");
            var duplicate = new FlowVertex(newParentFlow, m_PrimitivesFactory.Clone(sourceVertex.Location));
            duplicate.VisualizationStyle.ReplaceWith(sourceVertex.VisualizationStyle);
            return duplicate;
        }
    }
}
