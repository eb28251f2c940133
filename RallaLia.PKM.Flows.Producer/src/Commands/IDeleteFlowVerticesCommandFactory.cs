/*
 * Factory contract that wraps the deletion of several vertices from one flow in a single undoable
 * command.
 */
using System.Collections.Generic;

using RallaLia.Extensibility;
using RallaLia.Extensibility.KnowledgeObject.Flows;

namespace RallaLia.PKM.Flows.Producer.Commands
{
	public interface IDeleteFlowVerticesCommandFactory
	{
		IUndoableCommand Create(
			IFlow flow,
			IEnumerable<IFlowVertex> flowVertices);
	}
}
