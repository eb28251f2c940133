/*
 * Builds undoable commands that insert a new vertex just after a given one. Create records the
 * given vertex's index. Running the command resolves the handle, finds the vertex by that index
 * and calls InsertVertexAfter with the primitives factory. Undo removes the vertex that follows
 * it.
 */
namespace RallaLia.PKM.Flows.Producer.Commands
{
    using RallaLia.Extensibility;
    using RallaLia.Extensibility.N3D;
    using RallaLia.Extensibility.KnowledgeObject.Flows;
    using RallaLia.PKM.Flows.Core.Handles;
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.Flows.Producer.Extensions;

    public class InsertFlowVertexAfterFlowVertexCommandFactory : IInsertFlowVertexAfterFlowVertexCommandFactory
    {
        public InsertFlowVertexAfterFlowVertexCommandFactory(IHandleMapper<IFlow> flowHandleMapper, I3DPrimitivesFactory primitivesFactory)
        {
            Precondition.ArgumentNotNull(flowHandleMapper, "flowHandleMapper");
            Precondition.ArgumentNotNull(primitivesFactory, "primitivesFactory");

            m_FlowHandleMapper = flowHandleMapper;
            m_PrimitivesFactory = primitivesFactory;
        }

        public IUndoableCommand Create(IFlow flow, IFlowVertex flowVertex)
        {
            var flowHandle = m_FlowHandleMapper.Map(flow);
            // Only the index is kept, so a redo after an undo finds the neighbour by position, not
            // by an object reference.
            int flowVertexIndex = flow.GetFlowVertexIndex(flowVertex);

            return new SingleUndoableCommand
                (
                "Insert flow point after",
                () => DoAndReturnUndoAction(flowHandle, flowVertexIndex)
                );
        }

        private Action DoAndReturnUndoAction(IHandle<IFlow> flowHandle, int flowVertexIndex)
        {
            var flow = m_FlowHandleMapper.Map(flowHandle);
            var flowVertex = flow.GetFlowVertex(flowVertexIndex);
            flow.InsertVertexAfter(flowVertex, m_PrimitivesFactory);
            return () => Undo(flowHandle, flowVertexIndex);
        }

        private void Undo(IHandle<IFlow> flowHandle, int flowVertexIndex)
        {
            var flow = m_FlowHandleMapper.Map(flowHandle);
            // The new vertex sits right after the recorded one; inserting after index 3 puts it at
            // 4, which is what undo deletes. This assumes nothing else has shifted the vertices in
            // between.
            var flowVertex = flow.GetFlowVertex(flowVertexIndex + 1);
            flow.Delete(flowVertex);
        }

        private readonly IHandleMapper<IFlow> m_FlowHandleMapper;
        private readonly I3DPrimitivesFactory m_PrimitivesFactory;
    }
}
