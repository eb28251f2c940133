using System;

namespace RallaLia.PKM.Flows.Producer
{
	/// <summary>
	/// Vertex context menu with enable flags for insert-before, insert-after and select-all, and
	/// click events for those actions and for delete.
	/// </summary>
	public interface IFlowVertexContextMenuView
	{
		Boolean InsertVertexBeforeEnabled { set; }

		Boolean InsertVertexAfterEnabled { set; }

		Boolean SelectAllVerticesEnabled { set; }

		event EventHandler DeleteVertexClicked;

		event EventHandler InsertVertexBeforeClicked;

		event EventHandler InsertVertexAfterClicked;

		event EventHandler SelectAllVerticesClicked;
	}
}
