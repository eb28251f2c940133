using System;
using System.Drawing;
using System.Windows.Forms;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>
	/// The per-tool side of mouse and key handling, with the same mouse, context-menu and key
	/// members as IInteractionController plus a cache of mouse states. CacheInitialMouseState is
	/// meant for the mouse down that starts a full interactive operation and fills
	/// InitialMouseState and InitialMousePoint, the drag origin. CacheMouseState is meant for each
	/// processed event and keeps LastMouseState and CurrentMouseState, so drag deltas can come from
	/// the difference of the last and current points.
	/// </summary>
	public interface IInteractionTool: IDisposable
	{
		/// <summary>Initial state of the mouse</summary>
		MouseState InitialMouseState {get;}

		/// <summary>Last mouse state of the mouse</summary>
		MouseState LastMouseState {get;}

		/// <summary>Current mouse state of the mouse</summary>
		MouseState CurrentMouseState {get;}

		/// <summary>Initial point.</summary>
		/// <remarks>When the user performs named drags, the initial point
		/// is the location where the drag started.</remarks>
		Point InitialMousePoint {get;}

		/// <summary>Gets the last mouse point just before the start
		/// of the mouse movemente.</summary>
		Point LastMousePoint {get;}

		/// <summary>Gets the current mouse point.</summary>
		Point CurrentMousePoint {get;}

		/// <summary>Cache the state of the mouse payload when it detects a new mouse Down for a complete interactive mouse operation</summary>
		void CacheInitialMouseState(MouseState mouseState);

		/// <summary>Cache the state of the mouse payload when it detects the processing of a mouse event</summary>
		void CacheMouseState(MouseState mouseState);

		/// <summary>
		/// Mouse down action triggered by the interaction tool.
		/// </summary>
		bool MouseDown(MouseState mouseState);

		/// <summary>
		/// Mouse move action triggered by the interaction tool.
		/// </summary>
		bool MouseMove(MouseState mouseState);

		/// <summary>
		/// Mouse up action triggered by the interaction tool.
		/// </summary>
		bool MouseUp(MouseState mouseState);

		/// <summary>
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
		/// <returns>True if the interaction tool can be changed, false otherwise.</returns>
		bool CanMouseDownChangeInteractionTool(MouseState mouseState);
	}//IInteractionTool
}//namespace RallaLia.Extensibility.KnowledgeObject
