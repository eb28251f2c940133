/*
 * Combines single insert-after commands into one undoable command for several vertices of one
 * flow, sorting them with SortIntoPathOrder first.
 */
namespace RallaLia.PKM.Flows.Producer.Commands
{
    using System.Collections.Generic;
    using RallaLia.Extensibility.KnowledgeObject.Flows;
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.Flows.Producer.Extensions;

    public class InsertFlowVerticesAfterFlowVerticesCommandFactory : 
        IInsertFlowVerticesAfterFlowVerticesCommandFactory
    {
        public InsertFlowVerticesAfterFlowVerticesCommandFactory(IInsertFlowVertexAfterFlowVertexCommandFactory insertFlowVertexAfterFlowVertexCommandFactory)
        {
            m_InsertFlowVertexAfterFlowVertexCommandFactory = insertFlowVertexAfterFlowVertexCommandFactory;
        }

        public IUndoableCommand Create(IFlow flow, IEnumerable<IFlowVertex> flowVertices)
        {
            Precondition.ArgumentNotNull(flow, "flow");
            Precondition.ArgumentNotNull(flowVertices, "flowVertices");

            IEnumerable<IFlowVertex> flowPath = flow.SortIntoPathOrder(flowVertices);

            // Pushing onto the stack reverses path order, so the insertion after the last vertex
            // happens first. For a path in ascending index order, say indices 1 and 4, inserting
            // after 4 first does not shift index 1, so both captured indices stay valid.
            var undoableCommands = new Stack<IUndoableCommand>();
            foreach (IFlowVertex flowVertex in flowPath)
            {
                undoableCommands.Push(m_InsertFlowVertexAfterFlowVertexCommandFactory.Create(flow, flowVertex));
            }
            // The label is singular only when exactly one vertex was given. An empty set gives a
            // plural label and a command that changes nothing.
            string description = undoableCommands.Count == 1 ? "Insert flow point after" : "Insert flow points after";
            return new MultipleUndoableCommand(description, undoableCommands);
        }

        private readonly IInsertFlowVertexAfterFlowVertexCommandFactory m_InsertFlowVertexAfterFlowVertexCommandFactory;
    }
}
