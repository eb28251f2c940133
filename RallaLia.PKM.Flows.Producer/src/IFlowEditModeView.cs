/*
 * Controls for path edit mode: write-only enabled and active flags, plus begin and end click
 * events.
 */
using System;

namespace RallaLia.PKM.Flows.Producer
{
	public interface IFlowEditModeView
	{
		Boolean EditPathEnabled { set; }

		Boolean EditPathActive { set; }

		event EventHandler BeginEditPathClicked;

		event EventHandler EndEditPathClicked;
	}
}
