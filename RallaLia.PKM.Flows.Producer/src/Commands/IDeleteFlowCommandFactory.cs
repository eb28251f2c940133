/*
 * Factory contract for an undoable command that deletes a flow through a flow manager.
 */
using RallaLia.Extensibility;
using RallaLia.Extensibility.KnowledgeObject.Flows;

namespace RallaLia.PKM.Flows.Producer.Commands
{
	public interface IDeleteFlowCommandFactory
	{
		IUndoableCommand Create(IFlowManager flowManager, IFlow flow);
	}
}
