/*
 * Show and hide controls for the current flow, with enable flags and matching click events.
 */
using System;

namespace RallaLia.PKM.Flows.Producer
{
	public interface ICurrentFlowVisibilityView
	{
		bool HideEnabled { set; }

		bool ShowEnabled { set; }

		event EventHandler HideClicked;

		event EventHandler ShowClicked;
	}
}
