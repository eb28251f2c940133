/*
 * Builds undoable commands that insert a new vertex just before a given one. Create records the
 * given vertex's index. Running the command resolves the handle, finds the vertex at that index
 * and calls InsertVertexBefore with the primitives factory. Undo removes the vertex now at that
 * index.
 */
namespace RallaLia.PKM.Flows.Producer.Commands
{
    using RallaLia.Extensibility;
    using RallaLia.Extensibility.N3D;
    using RallaLia.Extensibility.KnowledgeObject.Flows;
    using RallaLia.PKM.Flows.Core.Handles;
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.Flows.Producer.Extensions;

    public class InsertFlowVertexBeforeFlowVertexCommandFactory : IInsertFlowVertexBeforeFlowVertexCommandFactory
    {
        public InsertFlowVertexBeforeFlowVertexCommandFactory(IHandleMapper<IFlow> flowHandleMapper, I3DPrimitivesFactory primitivesFactory)
        {
            Precondition.ArgumentNotNull(flowHandleMapper, "flowHandleMapper");
            Precondition.ArgumentNotNull(primitivesFactory, "primitivesFactory");

            m_FlowHandleMapper = flowHandleMapper;
            m_PrimitivesFactory = primitivesFactory;
        }

        public IUndoableCommand Create(IFlow flow, IFlowVertex flowVertex)
        {
            var flowHandle = m_FlowHandleMapper.Map(flow);
            // Storing the position instead of the vertex lets a redo find the neighbour again
            // through the handle-mapped flow.
            int flowVertexIndex = flow.GetFlowVertexIndex(flowVertex);

            return new SingleUndoableCommand
                (
                "Insert flow point before",
                () => DoAndReturnUndoAction(flowHandle, flowVertexIndex)
                );
        }

        private Action DoAndReturnUndoAction(IHandle<IFlow> flowHandle, int flowVertexIndex)
        {
            var flow = m_FlowHandleMapper.Map(flowHandle);
            var flowVertex = flow.GetFlowVertex(flowVertexIndex);
            flow.InsertVertexBefore(flowVertex, m_PrimitivesFactory);
            return () => Undo(flowHandle, flowVertexIndex);
        }

        private void Undo(IHandle<IFlow> flowHandle, int flowVertexIndex)
        {
            var flow = m_FlowHandleMapper.Map(flowHandle);
            // The new vertex takes the recorded index and pushes the original one up. Inserting
            // before index 3 leaves the new vertex at 3 and the original at 4, so deleting at 3
            // removes only the insertion.
            var flowVertex = flow.GetFlowVertex(flowVertexIndex);
            flow.Delete(flowVertex);
        }

        private readonly IHandleMapper<IFlow> m_FlowHandleMapper;
        private readonly I3DPrimitivesFactory m_PrimitivesFactory;
    }
}
