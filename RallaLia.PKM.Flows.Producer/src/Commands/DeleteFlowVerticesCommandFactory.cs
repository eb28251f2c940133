/*
 * Combines single-vertex delete commands into one undoable command for a set of vertices of one
 * flow, sorting the vertices with SortIntoPathOrder first.
 */
namespace RallaLia.PKM.Flows.Producer.Commands
{
    using System.Collections.Generic;
    using RallaLia.Extensibility.KnowledgeObject.Flows;
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.Flows.Producer.Extensions;

    public class DeleteFlowVerticesCommandFactory :
        IDeleteFlowVerticesCommandFactory
    {
        public DeleteFlowVerticesCommandFactory(IDeleteFlowVertexCommandFactory deleteFlowVertexCommandFactory)
        {
            Precondition.ArgumentNotNull(deleteFlowVertexCommandFactory, "deleteFlowVertexCommandFactory");

            m_DeleteFlowVertexCommandFactory = deleteFlowVertexCommandFactory;
        }

        public IUndoableCommand Create(IFlow flow, IEnumerable<IFlowVertex> flowVertices)
        {
            Precondition.ArgumentNotNull(flow, "flow");
            Precondition.ArgumentNotNull(flowVertices, "flowVertices");

            IEnumerable<IFlowVertex> flowPath = flow.SortIntoPathOrder(flowVertices);

            // The stack reverses path order, so vertices later in the path are deleted first. Each
            // single command deletes by the index it captured at Create. For a path in ascending
            // index order, say indices 2 and 5, removing 5 first leaves index 2 still pointing at
            // the right vertex.
            var undoableCommands = new Stack<IUndoableCommand>();
            foreach (IFlowVertex flowVertex in flowPath)
            {
                undoableCommands.Push(m_DeleteFlowVertexCommandFactory.Create(flow, flowVertex));
            }
            string description = undoableCommands.Count == 1 ? "Delete flow point" : "Delete flow points";
            return new MultipleUndoableCommand(description, undoableCommands);
        }

        private readonly IDeleteFlowVertexCommandFactory m_DeleteFlowVertexCommandFactory;
    }
}
