/*
 * Factory contract for an undoable command that removes one vertex from a flow.
 */
using RallaLia.Extensibility;
using RallaLia.Extensibility.KnowledgeObject.Flows;

namespace RallaLia.PKM.Flows.Producer.Commands
{
	public interface IDeleteFlowVertexCommandFactory
	{
		IUndoableCommand Create(
			IFlow flow,
			IFlowVertex flowVertex);
	}
}
