/*
 * Builds undoable commands that delete one vertex from a flow, found by its position. Create
 * records the vertex index. Running the command looks the vertex up by that index, keeps a
 * duplicate of it bound to a separate static flow, and then deletes it. Undo duplicates that
 * memento back into the live flow and inserts it at the same index.
 */
namespace RallaLia.PKM.Flows.Producer.Commands
{
    using RallaLia.Extensibility;
    using RallaLia.Extensibility.KnowledgeObject.Flows;
    using RallaLia.PKM.Flows.Core;
    using RallaLia.PKM.Flows.Core.Handles;
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.Flows.Producer.Extensions;

    public class DeleteFlowVertexCommandFactory : IDeleteFlowVertexCommandFactory
    {
        public DeleteFlowVertexCommandFactory(IHandleMapper<IFlow> flowHandleMapper, IFlowVertexDuplicator flowVertexDuplicator)
        {
            Precondition.ArgumentNotNull(flowHandleMapper, "flowHandleMapper");
            Precondition.ArgumentNotNull(flowVertexDuplicator, "flowVertexDuplicator");
            m_FlowHandleMapper = flowHandleMapper;
            m_FlowVertexDuplicator = flowVertexDuplicator;
        }

        public IUndoableCommand Create(IFlow flow, IFlowVertex flowVertex)
        {
            var flowHandle = m_FlowHandleMapper.Map(flow);
            // The index is stored instead of the vertex object because, once an undo re-inserts a
            // duplicate, the original vertex object is no longer in the flow.
            int flowVertexIndex = flow.GetFlowVertexIndex(flowVertex);

            return new SingleUndoableCommand
                (
                "Delete flow point",
                () => DoAndReturnUndoAction(flowHandle, flowVertexIndex)
                );
        }

        private Action DoAndReturnUndoAction(IHandle<IFlow> flowHandle, int flowVertexIndex)
        {
            var flow = m_FlowHandleMapper.Map(flowHandle);
            var flowVertex = flow.GetFlowVertex(flowVertexIndex);
            IFlowVertex undoFlowVertexMemento = m_FlowVertexDuplicator.Duplicate(flowVertex, FlowVertexMementoFlow);
            flow.Delete(flowVertex);
            return () => Undo(flowHandle, flowVertexIndex, undoFlowVertexMemento);
        }

        private void Undo(IHandle<IFlow> flowHandle, int flowVertexIndex, IFlowVertex undoFlowVertexMemento)
        {
            var flow = m_FlowHandleMapper.Map(flowHandle);
            IFlowVertex flowVertex = m_FlowVertexDuplicator.Duplicate(undoFlowVertexMemento, flow);
            flow.Insert(flowVertexIndex, flowVertex);
        }

        /// <summary>
        /// This flow owns the memento duplicates, so copies kept for undo are bound to a flow other
        /// than the live one. Every instance of this factory shares it.
        /// </summary>
        private static readonly IFlow FlowVertexMementoFlow = new Flow("Memento");
        private readonly IHandleMapper<IFlow> m_FlowHandleMapper;
        private readonly IFlowVertexDuplicator m_FlowVertexDuplicator;
    }
}
