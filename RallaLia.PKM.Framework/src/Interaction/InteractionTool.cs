/*
 * Base class for mouse- and keyboard-driven tools that work on one knowledge object context. It
 * keeps three mouse states: press, previous and current. MouseDown sets all three to the press,
 * while MouseMove and MouseUp shift current into previous before storing the new state. Subclasses
 * therefore call the base handler first and then read the point properties. It also resolves the
 * context's event hub to publish undo notifications and status bar messages, skipping them when no
 * hub is registered.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Framework.ObjectManagement.CameraManagement;

namespace RallaLia.PKM.Framework.Interaction
{
	public abstract class InteractionTool : RallaLia.PKM.Events.SimpleEventAwareBase, IInteractionTool
	{
		/// <summary>
		/// Format string with a single placeholder for the number of selected parts.
		/// </summary>
		protected readonly static string NumberOfPartsSelected = "Parts selected: {0}";
		protected IKnowledgeObjectContext m_KnowledgeObjectContext;
		private ISelectionController m_SelectionController;

		/// <summary>
		/// Marked obsolete so any direct use raises a warning; the property setters below suppress
		/// that warning and reject null.
		/// </summary>
		[Obsolete("Use the property, not the field. The property includes preconditions.")]
		private MouseState m_LastMouseState;
		[Obsolete("Use the property, not the field. The property includes preconditions.")]
		private MouseState m_CurrentMouseState;
		[Obsolete("Use the property, not the field. The property includes preconditions.")]
		private MouseState m_InitialMouseState;

		/// <summary>
		/// State at the last press, or MouseState.Empty before any press.
		/// </summary>
		public MouseState InitialMouseState
		{
			get
			{
				return m_InitialMouseState;
			}
			private set
			{
				Precondition.ArgumentNotNull(value, "value");
#pragma warning disable 612, 618
				m_InitialMouseState = value;
#pragma warning restore 612, 618
			}
		}

		public MouseState LastMouseState
		{
			get
			{
				return m_LastMouseState;
			}
			private set
			{
				Precondition.ArgumentNotNull(value, "value");
#pragma warning disable 612, 618
				m_LastMouseState = value;
#pragma warning restore 612, 618
			}
		}

		public MouseState CurrentMouseState
		{
			get
			{
				return m_CurrentMouseState;
			}
			private set
			{
				Precondition.ArgumentNotNull(value, "value");
#pragma warning disable 612, 618
				m_CurrentMouseState = value;
#pragma warning restore 612, 618
			}
		}

		public Point InitialMousePoint
		{
			get
			{
				return InitialMouseState.Point;
			}
		}

		public Point LastMousePoint
		{
			get
			{
				return LastMouseState.Point;
			}
		}

		public Point CurrentMousePoint
		{
			get
			{
				return CurrentMouseState.Point;
			}
		}

		internal InteractionTool(IKnowledgeObjectContext knowledgeObjectContext)
		{
			// The event hub key is read later by casting to this concrete type, so other context
			// types are rejected here.
			Precondition.Check(knowledgeObjectContext is ObjectManagement.KnowledgeObjectContext, "Unsupported type");

			m_KnowledgeObjectContext = knowledgeObjectContext;
			m_SelectionController = knowledgeObjectContext.SelectionController;

			// All three states start as MouseState.Empty, so the point properties can be read
			// before the first press.
			InitialMouseState = MouseState.Empty;
			LastMouseState = MouseState.Empty;
			CurrentMouseState = MouseState.Empty;

			RegisterForEventNotification(((m_KnowledgeObjectContext as Framework.ObjectManagement.KnowledgeObjectContext).EventHubKey));
			InitialMouseState = LastMouseState = CurrentMouseState = MouseState.Empty;
		}

		/// <summary>
		/// Runs base disposal first, then marks the tool disposed and drops its references, so
		/// CurrentContext returns null afterwards.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			m_IsDisposed = true;
			m_SelectionController = null;
			m_KnowledgeObjectContext = null;
		}

		/// <summary>
		/// Subclasses call this first so the press is recorded before they read the point
		/// properties.
		/// </summary>
		public virtual bool MouseDown(MouseState mouseState)
		{
			Precondition.ArgumentNotNull(mouseState, "mouseState");

			CacheInitialMouseState(mouseState);
			return false;
		}

		public virtual bool MouseMove(MouseState mouseState)
		{
			Precondition.ArgumentNotNull(mouseState, "mouseState");

			CacheMouseState(mouseState);
			return false;
		}

		public virtual bool MouseUp(MouseState mouseState)
		{
			Precondition.ArgumentNotNull(mouseState, "mouseState");

			CacheMouseState(mouseState);
			return false;
		}

		public void CacheInitialMouseState(MouseState mouseState)
		{
			Precondition.ArgumentNotNull(mouseState, "mouseState");

			// Trace: a press at (5, 5) sets all three points to (5, 5). A move to (8, 9) then
			// gives last (5, 5) and current (8, 9), and a second move to (12, 9) gives last (8, 9)
			// and current (12, 9).
			InitialMouseState = mouseState;
			LastMouseState = mouseState;
			CurrentMouseState = mouseState;
		}

		public void CacheMouseState(MouseState mouseState)
		{
			Precondition.ArgumentNotNull(mouseState, "mouseState");

			// Order matters: assigning CurrentMouseState first would overwrite the previous
			// position before it is saved.
			LastMouseState = CurrentMouseState;
			CurrentMouseState = mouseState;
		}

		/// <summary>
		/// Always reports no menu: the out value is null and the result is false.
		/// </summary>
		public bool TryFindContextMenuStrip(MouseState mouseState, out ContextMenuStrip contextMenuStrip)
		{
			Precondition.ArgumentNotNull(mouseState, "mouseState");
			// initialization
			contextMenuStrip = null;
			return false;
		}

		public virtual void KeyDown(KeyEventArgs keyEventArgs)
		{
		}

		public virtual void KeyUp(KeyEventArgs keyEventArgs)
		{
		}

		/// <summary>
		/// By default, any press may switch to another tool; subclasses can override this.
		/// </summary>
		public virtual bool CanMouseDownChangeInteractionTool(MouseState mouseState)
		{
			Precondition.ArgumentNotNull(mouseState, "mouseState");
			return true;
		}

		protected IKnowledgeObjectContext CurrentContext
		{
			get
			{
				return m_KnowledgeObjectContext;
			}
		}

		protected ISelectionController SelectionController
		{
			get
			{
				return m_SelectionController;
			}
		}

		/// <summary>
		/// Publishes SetUndoBeforeAction with the action type and arguments on the context's hub.
		/// Nothing is sent when the hub lookup returns null, as with the other two publishers
		/// below.
		/// </summary>
		protected void NotifyBeforeAction(UndoRedoType undoActionType, UndoableActionArgs undoableActionArguments)
		{
			EventHub theEventHub = EventHubController.Instance[(m_KnowledgeObjectContext as Framework.ObjectManagement.KnowledgeObjectContext).EventHubKey];

			if (theEventHub != null)
			{
				SetUndoBeforeAction.Arguments.Values eventArgumentValues = new Framework.Events.SetUndoBeforeAction.Arguments.Values(undoActionType, undoableActionArguments);
				SetUndoBeforeAction.Arguments eventArgument = new SetUndoBeforeAction.Arguments(eventArgumentValues);

				theEventHub.Events[typeof(SetUndoBeforeAction)].Invoke(this, eventArgument);
			}
		}

		/// <summary>
		/// Counterpart sent after the action finishes, carrying the resulting state.
		/// </summary>
		protected void NotifyAfterAction(UndoRedoType undoActionType, UndoableActionArgs undoableActionArguments)
		{
			EventHub theEventHub = EventHubController.Instance[(m_KnowledgeObjectContext as Framework.ObjectManagement.KnowledgeObjectContext).EventHubKey];

			if (theEventHub != null)
			{
				SetUndoAfterAction.Arguments.Values eventArgumentValues = new Framework.Events.SetUndoAfterAction.Arguments.Values(undoActionType, undoableActionArguments);
				SetUndoAfterAction.Arguments eventArgument = new SetUndoAfterAction.Arguments(eventArgumentValues);

				theEventHub.Events[typeof(SetUndoAfterAction)].Invoke(this, eventArgument);
			}
		}

		/// <summary>
		/// Rejects a null message before looking up the hub.
		/// </summary>
		protected void FireUpdateStatusBarEvent(string message)
		{
			Precondition.ArgumentNotNull(message, "message");

			EventHub theEventHub = EventHubController.Instance[(m_KnowledgeObjectContext as Framework.ObjectManagement.KnowledgeObjectContext).EventHubKey];

			if (theEventHub != null)
			{
				theEventHub.Events[typeof(UpdateStatusBar)].Invoke(this, new UpdateStatusBar.Arguments(
					new UpdateStatusBar.Arguments.Values(message)
				));
			}
		}
	}
}
