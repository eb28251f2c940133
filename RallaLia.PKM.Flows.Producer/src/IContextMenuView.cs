/*
 * Base contract for context menu views, which raise Closed when the menu closes.
 */
using System;

namespace RallaLia.PKM.Flows.Producer
{
	public interface IContextMenuView
	{
		event EventHandler Closed;
	}
}
