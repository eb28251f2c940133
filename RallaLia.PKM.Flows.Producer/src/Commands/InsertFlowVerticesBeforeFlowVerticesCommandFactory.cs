/*
 * Combines single insert-before commands into one undoable command for several vertices of one
 * flow, sorting them with SortIntoPathOrder first.
 */
namespace RallaLia.PKM.Flows.Producer.Commands
{
    using System.Collections.Generic;
    using RallaLia.Extensibility.KnowledgeObject.Flows;
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.Flows.Producer.Extensions;

    public class InsertFlowVerticesBeforeFlowVerticesCommandFactory :
        IInsertFlowVerticesBeforeFlowVerticesCommandFactory
    {
        public InsertFlowVerticesBeforeFlowVerticesCommandFactory(
            IInsertFlowVertexBeforeFlowVertexCommandFactory insertFlowVertexBeforeFlowVertexCommandFactory)
        {
            m_InsertFlowVertexBeforeFlowVertexCommandFactory = insertFlowVertexBeforeFlowVertexCommandFactory;
        }

        public IUndoableCommand Create(IFlow flow, IEnumerable<IFlowVertex> flowVertices)
        {
            Precondition.ArgumentNotNull(flow, "flow");
            Precondition.ArgumentNotNull(flowVertices, "flowVertices");

            IEnumerable<IFlowVertex> flowPath = flow.SortIntoPathOrder(flowVertices);

            // The stack makes the commands run from the end of the path backwards. For a path in
            // ascending index order, say indices 2 and 6, inserting before 6 first leaves index 2
            // unshifted. Undo then runs in reverse, removing the insertion at 2 before the one at
            // 6, so each delete hits the vertex it added.
            var undoableCommands = new Stack<IUndoableCommand>();
            foreach (IFlowVertex flowVertex in flowPath)
            {
                undoableCommands.Push(m_InsertFlowVertexBeforeFlowVertexCommandFactory.Create(flow, flowVertex));
            }
            // An empty vertex set still yields a command, with the plural label and no effect when
            // run.
            string description = undoableCommands.Count == 1 ? "Insert flow point before" : "Insert flow points before";
            return new MultipleUndoableCommand(description, undoableCommands);
        }

        private readonly IInsertFlowVertexBeforeFlowVertexCommandFactory m_InsertFlowVertexBeforeFlowVertexCommandFactory;
    }
}
