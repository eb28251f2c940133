/*
 * Factory contract for an undoable command that inserts a vertex after the given flow vertex.
 */
using RallaLia.Extensibility;
using RallaLia.Extensibility.KnowledgeObject.Flows;

namespace RallaLia.PKM.Flows.Producer.Commands
{
	public interface IInsertFlowVertexAfterFlowVertexCommandFactory
	{
		IUndoableCommand Create(IFlow flow, IFlowVertex flowVertex);
	}
}
