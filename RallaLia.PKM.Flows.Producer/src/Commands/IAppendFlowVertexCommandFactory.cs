/*
 * Factory contract that builds an undoable command adding a vertex at a given 3D location to a
 * flow.
 */
using RallaLia.Extensibility;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.N3D;

namespace RallaLia.PKM.Flows.Producer.Commands
{
	public interface IAppendFlowVertexCommandFactory
	{
		IUndoableCommand Create(IFlow flow, IPoint3D location);
	}
}
