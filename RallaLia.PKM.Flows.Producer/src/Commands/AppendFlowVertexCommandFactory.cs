/*
 * Builds undoable commands that add a point to the end of a flow. Create turns the flow into a
 * handle and takes a snapshot of the location. Running the command resolves the handle, appends a
 * copy of that snapshot, and returns an undo that removes the flow's last vertex.
 */
namespace RallaLia.PKM.Flows.Producer.Commands
{
    using RallaLia.Extensibility;
    using RallaLia.Extensibility.N3D;
    using RallaLia.Extensibility.KnowledgeObject.Flows;
    using RallaLia.PKM.Flows.Core.Extensions;
    using RallaLia.PKM.Flows.Core.Handles;
    using RallaLia.PKM.Diagnostics;

    public class AppendFlowVertexCommandFactory : IAppendFlowVertexCommandFactory
    {
        public AppendFlowVertexCommandFactory(IHandleMapper<IFlow> flowHandleMapper, I3DPrimitivesFactory primitivesFactory)
        {
            Precondition.ArgumentNotNull(flowHandleMapper, "flowHandleMapper");
            Precondition.ArgumentNotNull(primitivesFactory, "primitivesFactory");

            m_FlowHandleMapper = flowHandleMapper;
            m_PrimitivesFactory = primitivesFactory;
        }

        public IUndoableCommand Create(IFlow flow, IPoint3D location)
        {
            var flowHandle = m_FlowHandleMapper.Map(flow);
            // The snapshot is taken now, so later changes to the caller's point do not alter what
            // the command appends.
            IPoint3D locationMemento = m_PrimitivesFactory.Clone(location);

            return new SingleUndoableCommand
                (
                "Append flow point", 
                () => DoAndReturnUndoAction(flowHandle, locationMemento)
                );
        }

        private Action DoAndReturnUndoAction(IHandle<IFlow> flowHandle, IPoint3D locationMemento)
        {
            var flow = m_FlowHandleMapper.Map(flowHandle);
            // The flow receives a fresh Clone of the memento, not the memento object itself, so
            // each redo appends its own point.
            IPoint3D copyOfLocationMemento = m_PrimitivesFactory.Clone(locationMemento);
            flow.AppendVertex(copyOfLocationMemento);
            return () => Undo(flowHandle);
        }

        private void Undo(IHandle<IFlow> flowHandle)
        {
            var flow = m_FlowHandleMapper.Map(flowHandle);
            // Undo assumes the appended vertex is still last, so the undos of any later commands
            // must run first.
            IFlowVertex lastFlowVertex = flow.Vertices.LastOrDefault();
            flow.Delete(lastFlowVertex);
        }

        private readonly IHandleMapper<IFlow> m_FlowHandleMapper;
        private readonly I3DPrimitivesFactory m_PrimitivesFactory;
    }
}
