/*
 * Controller contract that raises RenameRequested when a rename of a flow is requested.
 */
using System;

namespace RallaLia.PKM.Flows.Producer
{
	public interface IFlowContextMenuController
	{
		event EventHandler RenameRequested;
	}
}
