/*
 * Factory contract that returns one undoable command for inserting vertices after a whole set of
 * given flow vertices.
 */
using System.Collections.Generic;

using RallaLia.Extensibility;
using RallaLia.Extensibility.KnowledgeObject.Flows;

namespace RallaLia.PKM.Flows.Producer.Commands
{
	public interface IInsertFlowVerticesAfterFlowVerticesCommandFactory
	{
		IUndoableCommand Create(
			IFlow flow,
			IEnumerable<IFlowVertex> flowVertices);
	}
}
