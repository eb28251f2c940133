/*
 * Context menu for a single flow that builds on the base menu's Closed event. It adds write-only
 * enable flags for showing and hiding the flow, and one click event for each flow action.
 */
using System;

namespace RallaLia.PKM.Flows.Producer
{
	public interface IFlowContextMenuView : IContextMenuView
	{
		bool ShowFlowEnabled { set; }

		bool HideFlowEnabled { set; }

		event EventHandler DeleteClicked;

		event EventHandler DuplicateClicked;

		event EventHandler RenameClicked;

		event EventHandler ReverseClicked;

		event EventHandler ShowFlowClicked;

		event EventHandler HideFlowClicked;

		event EventHandler EditPathClicked;
	}
}
