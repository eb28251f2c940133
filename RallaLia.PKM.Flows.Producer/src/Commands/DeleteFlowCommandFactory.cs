/*
 * Builds undoable commands that remove a whole flow from a flow manager. Running the command
 * resolves the stored handle to the current flow object, deletes that object through the manager
 * and keeps it. Undo gives the same object back to the manager through CreateFlow.
 */
namespace RallaLia.PKM.Flows.Producer.Commands
{
    using RallaLia.Extensibility;
    using RallaLia.Extensibility.KnowledgeObject.Flows;
    using RallaLia.PKM.Flows.Core.Handles;
    using RallaLia.PKM.Diagnostics;

    public sealed class DeleteFlowCommandFactory : IDeleteFlowCommandFactory
    {
        public DeleteFlowCommandFactory(IHandleMapper<IFlow> flowHandleMapper)
        {
            Precondition.ArgumentNotNull(flowHandleMapper, "flowHandleMapper");

            m_FlowHandleMapper = flowHandleMapper;
        }

        public IUndoableCommand Create(IFlowManager flowManager, IFlow flow)
        {
            var flowHandle = m_FlowHandleMapper.Map(flow);

            return new SingleUndoableCommand
                (
                "Delete flow", 
                () => DoAndReturnUndoAction(flowManager, flowHandle)
                );
        }

        private Action DoAndReturnUndoAction(IFlowManager flowManager, IHandle<IFlow> flowHandle)
        {
            var flow = m_FlowHandleMapper.Map(flowHandle);
            // The memento is the same reference, not a copy, so undo re-adds the object with
            // whatever state it had when it was deleted.
            var flowMemento = flow;
            flowManager.DeleteFlow(flow);
            return () => Undo(flowManager, flowMemento);
        }

        private static void Undo(IFlowManager flowManager, IFlow flowMemento)
        {
            var flowCopy = flowMemento;
            flowManager.CreateFlow(() => flowCopy);
        }

        private readonly IHandleMapper<IFlow> m_FlowHandleMapper;
    }
}
