/*
 * Shows a flow together with the dependency paths passed in and returns whether the user confirmed
 * the deletion of that flow.
 */
using System;
using System.Collections.Generic;

using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.PKM.Flows.Producer.DependencyManagement;

namespace RallaLia.PKM.Flows.Producer
{
	public interface IFlowDeletionConfirmationView
	{
		Boolean Confirm(IFlow flow, IEnumerable<IEnumerable<DependencyGraphEdge>> dependencyPaths);
	}
}
