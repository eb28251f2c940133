using System;

using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject
{
	using System.Windows.Forms;

	///<summary>Represents an interaction controller.</summary>
	///<remarks>
	///  <para>Interaction controllers are classes that receives mouse events
	///  to facilitate the process of viewing and manipulating models.</para>
	///</remarks>
	public interface IInteractionController: IDisposable
	{
		/// <summary>
		/// Mouse down action triggered by the interaction controller.
		/// </summary>
		bool MouseDown(MouseState mouseState);

		/// <summary>
		/// Mouse move action triggered by the interaction controller.
		/// </summary>
		bool MouseMove(MouseState mouseState);

		/// <summary>
		/// Mouse up action triggered by the interaction controller.
		/// </summary>
		bool MouseUp(MouseState mouseState);

		/// <summary>The tool related to this interaction controller.</summary>
		IInteractionTool Tool {get;}

		///<summary>
		/// Attempts to find a context menu.
		/// </summary>
		/// <param name="mouseState">State of the mouse.</param>
		/// <param name="contextMenuStrip">Out parameter. Returns the found
		/// menu strip.</param>
		/// <returns>True if found, false otherwise.</returns>
		bool TryFindContextMenuStrip(
			MouseState mouseState, out ContextMenuStrip contextMenuStrip);

		/// <summary>Action to be performed when the user presses a key.</summary>
		/// <param name="keyEventArgs">Key args</param>
		void KeyDown(KeyEventArgs keyEventArgs);

		/// <summary>Action to be performed when the user releases a key.</summary>
		/// <param name="keyEventArgs">Key args</param>
		void KeyUp(KeyEventArgs keyEventArgs);

		/// <summary>Query if the mouse down can change the current interaction tool.</summary>
		/// <param name="mouseState">Mouse state</param>
		/// <returns>
		///	True if the interaction can change the interaction tool; otherwise, false.
		///	</returns>
		bool CanMouseDownChangeInteractionTool(MouseState mouseState);
	}//IInteractionController
}//namespace RallaLia.Extensibility.KnowledgeObject
