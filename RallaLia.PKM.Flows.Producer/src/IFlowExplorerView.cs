/*
 * List view of flows keyed by Guid. The whole list can be replaced through SetFlows or ClearFlows,
 * or changed one flow at a time through AddFlow, RemoveFlow, SetFlowName and SetFlowVisible. User
 * actions come back as events that carry the same Guid keys. The state toggles are write-only, so
 * the caller has to keep its own copy of their values.
 */
using System;
using System.Collections.Generic;

using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.PKM.Flows.Producer.ViewModels;

namespace RallaLia.PKM.Flows.Producer
{
	public interface IFlowExplorerView
	{
		Boolean DeleteCurrentFlowEnabled { set; }

		Boolean Enabled { set; }

		Boolean InlineRenameEnabled { set; }

		void AddFlow(Guid id, FlowViewModel viewModel);

		void ClearFlows();

		void RemoveFlow(Guid id);

		void Reveal();

		void SelectFlow(Guid? id);

		void SetFlowName(Guid id, String name);

		void SetFlowVisible(Guid id, Boolean visible);

		void SetFlows(IDictionary<Guid, FlowViewModel> flowViewModelsById);

		void StartRename();

		event EventHandler CreateFlowClicked;

		event EventHandler DeleteCurrentFlowClicked;

		event EventHandler<EventArgs<Guid, IFlowContextMenuView>> FlowContextMenuOpening;

		event EventHandler<EventArgs<Guid, String>> FlowRenamed;

		event EventHandler<EventArgs<Guid?>> SelectedFlowChanged;
	}
}
