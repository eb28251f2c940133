/*
 * Lets the user edit the current flow's vertices in a 3D view with the mouse. A left press picks a
 * vertex handle. Moving the mouse then either updates the selection or drags every selected vertex
 * relative to the camera. A release that never left the movement tolerance applies the selection,
 * or appends a vertex at the surface under the cursor. Selection is mirrored in a SelectionList,
 * one bool per vertex, which is rebuilt whenever the flow, its vertices or a vertex's IsSelected
 * change from outside; the tool writes states back while muting its own change handler. Calls are
 * expected in MouseDown, MouseMove, MouseUp order, because the initial mouse state and pending
 * vertex cached at MouseDown drive the later decisions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.Extensibility;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Extensibility.InversionOfControl;
using RallaLia.PKM.Flows.Common.Visualization;
using RallaLia.PKM.Flows.Core.Extensions;
using RallaLia.PKM.Flows.Core.Handles;
using RallaLia.PKM.Flows.Core.Selections;
using RallaLia.PKM.Flows.Producer;
using RallaLia.PKM.Flows.Producer.Commands;
using RallaLia.PKM.Framework.Extensions;
using RallaLia.PKM.JulietApplication.UserInterface.Components.Flows;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.Interaction;
using RallaLia.PKM.UserInterface;

using Action=System.Action;
using Keys=System.Windows.Forms.Keys;
using EnumerableExtensions=RallaLia.PKM.Flows.Core.Extensions.EnumerableExtensions;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.Interaction
{
	// Mode of Operation:
	// Left click to select/append vertices (unless pick nothing)
	// Left click in vertex selection state while moving mouse to move selection
	// Shift + left click on vertices to extend vertex selection list
	// Ctrl + left click on vertices to toggle vertices in the vertex selection list
	// Right click pop up context menu that allows vertex selection list modification
	internal sealed class FlowManipulationTool : IInteractionTool, IDisposable
	{
		/// <summary>
		/// Filter kept after an append lands on an opaque object; when it finds nothing,
		/// AppendVertex retries with TransparentPickedObjectFilter.
		/// </summary>
		private const PickedObjectFilter SolidPickedObjectFilter = PickedObjectFilter.OpaqueNurbsSurfaces | PickedObjectFilter.OpaqueMesh;
		private const PickedObjectFilter TransparentPickedObjectFilter = PickedObjectFilter.TransparentNurbsSurfaces | PickedObjectFilter.TransparentMesh;
		/// <summary>
		/// Starting filter, and the one restored whenever an append lands on a transparent object.
		/// </summary>
		private const PickedObjectFilter BothPickedObjectFilter = PickedObjectFilter.AnyNurbsSurfaces | PickedObjectFilter.OpaqueMesh | PickedObjectFilter.TransparentMesh;

		private readonly ObjectPicker m_ObjectPicker;
		private readonly ICameraRelativeRelocator m_CameraRelativeRelocator;
		private readonly IFlowVertexHandleVisualizer m_FlowVertexHandleVisualizer;
		private readonly IFlowManager m_FlowManager;
		private readonly IHandleMapper<IFlowVertex> m_FlowVertexHandleMapper;
		private readonly IUndoableCommandExecutor m_UndoableCommandExecutor;
		private readonly IAppendFlowVertexCommandFactory m_AppendFlowVertexCommandFactory;
		private readonly IContainerScopeFactory<IFlow, IFlowVertexContextMenuView> m_FlowAndFlowVertexContextMenuContainerScopeFactory;
		/// <summary>
		/// Filled on the first relocation of a drag with each selected vertex's location before
		/// moving, and drained into one undoable command at mouse-up; non-empty means a drag is
		/// still uncommitted.
		/// </summary>
		private readonly Dictionary<IFlowVertex, IPoint3D> m_PreMovementLocationsByVertex = new Dictionary<IFlowVertex, IPoint3D>();
		private IFlow m_Flow;
		/// <summary>
		/// Vertex under the cursor at the left press, or null when the press hit no vertex handle;
		/// reset at mouse-up.
		/// </summary>
		private IFlowVertex m_MouseDownFlowVertex;
		/// <summary>
		/// Vertex whose selection change is deferred until the mouse moves or is released; set back
		/// to null once applied, so each press changes the selection at most once.
		/// </summary>
		private IFlowVertex m_PendingSelectionFlowVertex;
		/// <summary>
		/// One selection state per vertex of Flow, in Vertices order; null when there is no flow or
		/// the flow has no vertices.
		/// </summary>
		private SelectionList m_VertexSelectionList;
		/// <summary>
		/// Cached result of GetHasSelectedVertices, refreshed each time the selection list changes;
		/// movement is skipped while it is false.
		/// </summary>
		private bool m_HasSelectedVertices;
		/// <summary>
		/// Latched to true once the pointer leaves the tolerance, and cleared only when a new
		/// gesture starts; it separates a click from a drag.
		/// </summary>
		private bool m_MouseMovedBeyondTolerance;
		private bool m_CancelVertexSelectionAndMovement;
		/// <summary>
		/// Set while the tool itself writes IsSelected, so HandleFlowVertexIsSelectedChanged does
		/// not rebuild the list partway through the write.
		/// </summary>
		private bool m_IsChangingFlowVertexIsSelectedStates;
		private IDisposable m_FlowAndFlowVertexContextMenuContainerScope;
		private PickedObjectFilter m_PickedObjectFilter = BothPickedObjectFilter;
        /// <summary>
        /// The four mouse-state fields are read and written through properties whose setters reject
        /// null.
        /// </summary>
        [Obsolete("Use the property, not the field. The property includes preconditions.")]
        private MouseState m_LastMouseState;
        [Obsolete("Use the property, not the field. The property includes preconditions.")]
		private MouseState m_LastEffectiveMouseState;
        [Obsolete("Use the property, not the field. The property includes preconditions.")]
		private MouseState m_CurrentMouseState;
        [Obsolete("Use the property, not the field. The property includes preconditions.")]
		private MouseState m_InitialMouseState;

		public FlowManipulationTool(
			IFlowManager flowManager,
			ObjectPicker objectPicker,
			IFlowVertexHandleVisualizer flowVertexHandleVisualizer,
			ICameraRelativeRelocator cameraRelativeRelocator,
			IHandleMapper<IFlowVertex> flowVertexHandleMapper,
			IUndoableCommandExecutor undoableCommandExecutor,
			IAppendFlowVertexCommandFactory appendFlowVertexCommandFactory,
			IContainerScopeFactory<IFlow, IFlowVertexContextMenuView> flowAndFlowVertexContextMenuContainerScopeFactory)
		{
			Precondition.ArgumentNotNull(flowManager, "flowManager");
			Precondition.ArgumentNotNull(objectPicker, "objectPicker");
			Precondition.ArgumentNotNull(flowVertexHandleVisualizer, "flowVertexHandleVisualizer");
			Precondition.ArgumentNotNull(cameraRelativeRelocator, "cameraRelativeRelocator");
			Precondition.ArgumentNotNull(flowVertexHandleMapper, "flowVertexHandleMapper");
			Precondition.ArgumentNotNull(undoableCommandExecutor, "undoableCommandExecutor");
			Precondition.ArgumentNotNull(appendFlowVertexCommandFactory, "appendFlowVertexCommandFactory");
			Precondition.ArgumentNotNull(
				flowAndFlowVertexContextMenuContainerScopeFactory, "flowAndFlowVertexContextMenuContainerScopeFactory");

			this.m_FlowManager = flowManager;
			this.m_ObjectPicker = objectPicker;
			this.m_FlowVertexHandleVisualizer = flowVertexHandleVisualizer;
			this.m_CameraRelativeRelocator = cameraRelativeRelocator;
			this.m_FlowVertexHandleMapper = flowVertexHandleMapper;
			this.m_UndoableCommandExecutor = undoableCommandExecutor;
			this.m_AppendFlowVertexCommandFactory = appendFlowVertexCommandFactory;
			this.m_FlowAndFlowVertexContextMenuContainerScopeFactory = flowAndFlowVertexContextMenuContainerScopeFactory;
			// Assigned through the property, so handlers for flow and vertex events are attached
			// to the current flow.
			this.Flow = this.m_FlowManager.CurrentFlow;

			this.m_FlowManager.CurrentFlowChanged += this.HandleFlowManagerCurrentFlowChanged;
			this.UpdateVertexSelectionList();
			// Seeds every mouse-state property with MouseState.Empty, so the point and key getters
			// work before the first press.
			this.ClearMouseState();
		}

		public MouseState InitialMouseState
		{
			get { return this.m_InitialMouseState; }
			private set
			{
				Precondition.ArgumentNotNull(value, "value");
				this.m_InitialMouseState = value;
			}
		}

		public MouseState LastMouseState
		{
			get { return this.m_LastMouseState; }
			private set
			{
				Precondition.ArgumentNotNull(value, "value");
				this.m_LastMouseState = value;
			}
		}

		public MouseState CurrentMouseState
		{
			get { return this.m_CurrentMouseState; }
			private set
			{
				Precondition.ArgumentNotNull(value, "value");
				this.m_CurrentMouseState = value;
			}
		}

		public Point InitialMousePoint
		{
			get { return this.InitialMouseState.Point; }
		}

		public Point LastMousePoint
		{
			get { return this.LastMouseState.Point; }
		}

		public Point CurrentMousePoint
		{
			get { return this.CurrentMouseState.Point; }
		}

		private Keys InitialModifierKeys
		{
			get { return this.InitialMouseState.ModifierKeys; }
		}

		/// <summary>
		/// The last point, after any Shift constraint, from which the selection was relocated; the
		/// next relocation starts from here.
		/// </summary>
		private MouseState LastEffectiveMouseState
		{
			get { return this.m_LastEffectiveMouseState; }
			set
			{
				Precondition.ArgumentNotNull(value, "value");
				this.m_LastEffectiveMouseState = value;
			}
		}

		/// <summary>
		/// Changing flows disposes any context menu scope bound to the old flow and moves the
		/// vertex-event and IsSelectedChanged handlers to the new flow's vertices; assigning the
		/// same flow returns early, so no handler is attached twice.
		/// </summary>
		private IFlow Flow
		{
			get { return this.m_Flow; }
			set
			{
				if (this.m_Flow == value)
				{
					return;
				}

				if (this.m_Flow != null)
				{
					this.DisposeAnyFlowAndFlowVertexContextMenuContainerScope();
					this.m_Flow.VertexAdded -= this.HandleCurrentFlowVertexAdded;
					this.m_Flow.VertexDeleting -= this.HandleCurrentFlowVertexDeleting;
					this.m_Flow.VertexDeleted -= this.HandleCurrentFlowVertexDeleted;
					foreach (IFlowVertex flowVertex in this.m_Flow.Vertices)
					{
						this.Unsubscribe(flowVertex);
					}
				}

				this.m_Flow = value;

				if (this.m_Flow != null)
				{
					this.m_Flow.VertexAdded += this.HandleCurrentFlowVertexAdded;
					this.m_Flow.VertexDeleting += this.HandleCurrentFlowVertexDeleting;
					this.m_Flow.VertexDeleted += this.HandleCurrentFlowVertexDeleted;
					foreach (IFlowVertex flowVertex in this.m_Flow.Vertices)
					{
						this.Subscribe(flowVertex);
					}
				}
			}
		}

		/// <summary>
		/// Starts a new gesture: all four states take the same value and the moved flag is cleared.
		/// </summary>
		public void CacheInitialMouseState(MouseState mouseState)
		{
			Precondition.ArgumentNotNull(mouseState, "mouseState");

			this.InitialMouseState = mouseState;
			this.LastMouseState = mouseState;
			this.LastEffectiveMouseState = mouseState;
			this.CurrentMouseState = mouseState;
			this.m_MouseMovedBeyondTolerance = false;
		}

		/// <summary>
		/// Shifts current into last, then tests both the total offset from the press and the step
		/// from the last position against the tolerance; once the flag is true it stays true for
		/// the rest of the gesture.
		/// </summary>
		public void CacheMouseState(MouseState mouseState)
		{
			Precondition.ArgumentNotNull(mouseState, "mouseState");

			this.LastMouseState = this.CurrentMouseState;
			this.CurrentMouseState = mouseState;

			if (this.m_MouseMovedBeyondTolerance)
			{
				return;
			}

			if (MouseMovedBeyondTolerance(this.InitialMousePoint, this.CurrentMousePoint)
				|| MouseMovedBeyondTolerance(this.LastMousePoint, this.CurrentMousePoint))
			{
				this.m_MouseMovedBeyondTolerance = true;
			}
		}

		/// <summary>
		/// Caches the initial state for every button, but only a left press is handled. The picked
		/// vertex is only marked as pending, so the Ctrl/Shift choice and the click-or-drag choice
		/// can be made later.
		/// </summary>
		public bool MouseDown(MouseState mouseState)
		{
			Precondition.ArgumentNotNull(mouseState, "mouseState");

			this.CacheInitialMouseState(mouseState);

			if (mouseState.MouseButtons != MouseButtons.Left)
			{
				return false;
			}

			this.TryPickFlowVertex(mouseState.Point, out this.m_MouseDownFlowVertex);
			this.m_PendingSelectionFlowVertex = this.m_MouseDownFlowVertex;

			return true;
		}

		/// <summary>
		/// Re-caches the state first, so the moved flag stays current even when the rest of the
		/// method bails out.
		/// </summary>
		public bool MouseMove(MouseState mouseState)
		{
			Precondition.ArgumentNotNull(mouseState, "mouseState");

			this.CacheMouseState(mouseState);

			if (this.m_CancelVertexSelectionAndMovement)
			{
				return false;
			}

			if (mouseState.MouseButtons != MouseButtons.Left)
			{
				return false;
			}

			// Selection is applied on the first move unless this is a plain press on a vertex that
			// is already selected; that case keeps a multi-selection intact, so the whole group is
			// dragged.
			if (this.InitialModifierKeys != Keys.None
				|| this.m_MouseDownFlowVertex == null
				|| !this.m_MouseDownFlowVertex.IsSelected)
			{
				this.UpdateSelection();
			}

			// Only a press on a vertex with no modifier keys moves anything; a drag with modifiers
			// only edits the selection.
			if (this.InitialModifierKeys == Keys.None && this.m_MouseDownFlowVertex != null)
			{
				Precondition.Check(
					this.m_MouseDownFlowVertex.IsSelected,
					"Flow vertex must be selected by the time movement handling begins. " +
					"The lifecycle of this FlowManipulationTool has violated expectations.");

				if (this.m_HasSelectedVertices)
				{
					Point mousePoint = mouseState.Point;
					Point constrainedMousePoint = mousePoint;

					// Though this tool does not currently participate in IConstrainable, the modifier key
					// behavior is intentionally the same as it.
					if ((mouseState.ModifierKeys & Keys.Shift) == Keys.Shift)
					{
						int deltaX = mousePoint.X - this.InitialMousePoint.X;
						int deltaY = mousePoint.Y - this.InitialMousePoint.Y;

						if (Math.Abs(deltaX) < Math.Abs(deltaY))
						{
                            Point initialPoint = this.InitialMousePoint;
                            constrainedMousePoint = new Point(initialPoint.X, mousePoint.Y);
						}
						else
						{
							constrainedMousePoint = new Point(mousePoint.X, this.InitialMousePoint.Y);
						}
					}

					// Relocation is relative, moving from the last effective point to the new one,
					// so a move is only applied when the constrained point differs from the last
					// effective point.
					if (constrainedMousePoint != this.LastEffectiveMouseState.Point)
					{
						// Takes the pre-move snapshot once, just before the first real relocation
						// of this drag.
						this.EnsureAnySubsequentVertexMovementWillBeUndoable();

						foreach (IFlowVertex selectedVertex in this.GetSelectedVertices())
						{
							selectedVertex.Location = this.m_CameraRelativeRelocator.Relocate(
								selectedVertex.Location, this.LastEffectiveMouseState.Point, constrainedMousePoint);
						}
					}

					// Stored even when no relocation happened, so the next step is measured from
					// the constrained point.
					this.LastEffectiveMouseState = new MouseState(constrainedMousePoint, mouseState.ModifierKeys, mouseState.MouseButtons);
				}
			}

			return true;
		}

		/// <summary>
		/// A release within the tolerance counts as a click: the pending selection is applied, and
		/// a plain click on empty space appends a vertex. After any release, the gesture state is
		/// reset and a drag is committed for undo.
		/// </summary>
		public bool MouseUp(MouseState mouseState)
		{
			Precondition.ArgumentNotNull(mouseState, "mouseState");

			this.CacheMouseState(mouseState);

			if (!this.m_MouseMovedBeyondTolerance)
			{
				this.UpdateSelection();

				if (this.m_MouseDownFlowVertex == null && this.InitialModifierKeys == Keys.None)
				{
					this.AppendVertex(mouseState.Point);
				}
			}

			this.ClearMouseState();

			this.m_MouseDownFlowVertex = null;
			this.m_CancelVertexSelectionAndMovement = false;

			// Turns all relocations made during this gesture into one undo step, then forgets the
			// snapshot.
			this.EnsureAnyAntecedentVertexMovementCanNowBeUndone();

			return true;
		}

		/// <summary>
		/// Handles a right-click on a vertex. An unselected vertex is reselected using the current
		/// modifier keys, while a selected one keeps the selection, so the menu acts on it. The
		/// scope ties the menu to the current flow; any earlier scope is disposed first. Returns
		/// false with a null strip when no vertex is under the point.
		/// </summary>
		public bool TryFindContextMenuStrip(MouseState mouseState, out ContextMenuStrip contextMenuStrip)
		{
			Precondition.ArgumentNotNull(mouseState, "mouseState");

			IFlowVertex pickedFlowVertex;
			if (!this.TryPickFlowVertex(mouseState.Point, out pickedFlowVertex))
			{
				contextMenuStrip = null;
				return false;
			}

			this.CacheInitialMouseState(mouseState);

			if (!pickedFlowVertex.IsSelected)
			{
				this.UpdateSelection(pickedFlowVertex, GetSelectionModificationKind(this.InitialModifierKeys));
			}

			this.ClearMouseState();
			FlowVertexContextMenu flowVertexContextMenu = new FlowVertexContextMenu();

			this.DisposeAnyFlowAndFlowVertexContextMenuContainerScope();
			this.m_FlowAndFlowVertexContextMenuContainerScope = this.m_FlowAndFlowVertexContextMenuContainerScopeFactory.CreateScope(this.Flow, flowVertexContextMenu);

			contextMenuStrip = flowVertexContextMenu;

			return true;
		}

		/// <summary>
		/// Key down and key up both go to HandleKeyEvent, so pressing or releasing Shift mid-drag
		/// reapplies the axis constraint at once.
		/// </summary>
		public void KeyDown(KeyEventArgs keyEventArgs)
		{
			this.HandleKeyEvent(keyEventArgs);
		}

		public void KeyUp(KeyEventArgs keyEventArgs)
		{
			this.HandleKeyEvent(keyEventArgs);
		}

		/// <summary>
		/// False only for a Shift+left press on a vertex, which keeps that selection-extending
		/// gesture in this tool.
		/// </summary>
		public bool CanMouseDownChangeInteractionTool(MouseState mouseState)
		{
			Precondition.ArgumentNotNull(mouseState, "mouseState");

			IFlowVertex pickedFlowVertex;

			return (mouseState.ModifierKeys & Keys.Shift) != Keys.Shift
				|| mouseState.MouseButtons != MouseButtons.Left
				|| !this.TryPickFlowVertex(mouseState.Point, out pickedFlowVertex);
		}

		/// <summary>
		/// Releases any context menu scope and detaches from the flow manager's current-flow event.
		/// </summary>
		public void Dispose()
		{
			this.DisposeAnyFlowAndFlowVertexContextMenuContainerScope();
			this.m_FlowManager.CurrentFlowChanged -= this.HandleFlowManagerCurrentFlowChanged;
		}

		private void DisposeAnyFlowAndFlowVertexContextMenuContainerScope()
		{
			if (this.m_FlowAndFlowVertexContextMenuContainerScope != null)
			{
				this.m_FlowAndFlowVertexContextMenuContainerScope.Dispose();
				this.m_FlowAndFlowVertexContextMenuContainerScope = null;
			}
		}

		/// <summary>
		/// MouseState.Empty acts as the idle value between gestures.
		/// </summary>
		private void ClearMouseState()
		{
			this.CacheInitialMouseState(MouseState.Empty);
		}

		/// <summary>
		/// The list is rebuilt so the new vertex has a slot; its selection changes are then
		/// tracked.
		/// </summary>
		private void HandleCurrentFlowVertexAdded(
			object sender,
			EventArgs<IFlowVertex> e)
		{
			this.UpdateVertexSelectionList();
			this.Subscribe(e.Value);
		}

		/// <summary>
		/// Detached before removal; the list is rebuilt only after deletion, once Vertices reflects
		/// the new indices.
		/// </summary>
		private void HandleCurrentFlowVertexDeleting(
			object sender,
			EventArgs<IFlowVertex> e)
		{
			this.Unsubscribe(e.Value);
		}

		private void HandleCurrentFlowVertexDeleted(
			object sender,
			EventArgs e)
		{
			this.UpdateVertexSelectionList();
		}

		private void Subscribe(IFlowVertex flowVertex)
		{
			flowVertex.IsSelectedChanged += this.HandleFlowVertexIsSelectedChanged;
		}

		private void Unsubscribe(IFlowVertex flowVertex)
		{
			flowVertex.IsSelectedChanged -= this.HandleFlowVertexIsSelectedChanged;
		}

		/// <summary>
		/// Selection changes made elsewhere rebuild the list; writes made by the tool itself are
		/// skipped.
		/// </summary>
		private void HandleFlowVertexIsSelectedChanged(
			object sender,
			EventArgs<bool> e)
		{
			if (this.m_IsChangingFlowVertexIsSelectedStates)
			{
				return;
			}

			this.UpdateVertexSelectionList();
		}

		/// <summary>
		/// Rebuilds the list from each vertex's current IsSelected, then refreshes the selected
		/// flag.
		/// </summary>
		private void UpdateVertexSelectionList()
		{
			this.m_VertexSelectionList = this.Flow == null
				? null
				: this.CreateSelectionStates();

			this.UpdateHasSelectedVertices();
		}

		/// <summary>
		/// An empty flow gives a null list, so GetHasSelectedVertices reports false.
		/// </summary>
		private SelectionList CreateSelectionStates()
		{
			List<bool> selectionStates = new List<bool>(GetSelectionStates(this.Flow));
			return selectionStates.Count == 0 ? null : new SelectionList(selectionStates);
		}

		private void UpdateHasSelectedVertices()
		{
			this.m_HasSelectedVertices = this.GetHasSelectedVertices();
		}

		private bool GetHasSelectedVertices()
		{
			if (this.m_VertexSelectionList == null)
			{
				return false;
			}

			foreach (bool isSelected in this.m_VertexSelectionList.SelectionStates)
			{
				if (isSelected)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// The Flow setter swaps event handlers only when the flow actually changes, but the list
		/// is rebuilt either way.
		/// </summary>
		private void HandleFlowManagerCurrentFlowChanged(
			object sender,
			EventArgs<IFlow, IFlow> e)
		{
			this.Flow = this.m_FlowManager.CurrentFlow;
			this.UpdateVertexSelectionList();
		}

		/// <summary>
		/// Picks with no filter, then asks the visualizer whether the picked pixel cube belongs to
		/// a vertex handle. Returns false when nothing is hit or the hit is not a vertex.
		/// </summary>
		private bool TryPickFlowVertex(
			Point point,
			out IFlowVertex flowVertex)
		{
			Pick pick = this.m_ObjectPicker.Pick(point);

			if (pick == null)
			{
				flowVertex = null;
				return false;
			}

			IVPixelCube vpc = pick.Vpc;
			return this.m_FlowVertexHandleVisualizer.TryGetFlowVertex(vpc, out flowVertex) && flowVertex != null;
		}

		/// <summary>
		/// Applies the deferred selection using the modifiers held at the press; does nothing when
		/// no vertex was pressed or it was already applied.
		/// </summary>
		private void UpdateSelection()
		{
			if (this.m_PendingSelectionFlowVertex == null)
			{
				return;
			}

			this.UpdateSelection(
				this.m_PendingSelectionFlowVertex,
				GetSelectionModificationKind(this.InitialModifierKeys));

			// Do not deselect flow vertex that is being moved at mouse up, regardless of modifier keys
			this.m_PendingSelectionFlowVertex = null;
		}

		/// <summary>
		/// Making the vertex's flow current can fire CurrentFlowChanged, which swaps Flow and
		/// rebuilds the list before the index lookup. The index is the vertex's position in
		/// Vertices, matching the list's order.
		/// </summary>
		private void UpdateSelection(
			IFlowVertex vertex,
			SelectionModificationKind selectionModificationKind)
		{
			Precondition.ArgumentNotNull(vertex, "vertex");
			Precondition.ObjectNotNull(this.m_VertexSelectionList, "m_VertexSelectionList should not be null by the time UpdateSelection is called.");

			this.m_FlowManager.CurrentFlow = vertex.Flow;
			List<IFlowVertex> flowVertices = new List<IFlowVertex>(this.Flow.Vertices);
			int vertexIndex = flowVertices.IndexOf(vertex);

			this.m_VertexSelectionList.ModifySelectionStates(vertexIndex, selectionModificationKind);

			this.UpdateHasSelectedVertices();
			this.UpdateFlowVertexSelectionStatesFromSelectionList();
		}

		/// <summary>
		/// EquiZip pairs each vertex with the state at the same position in the selection list.
		/// </summary>
		private void UpdateFlowVertexSelectionStatesFromSelectionList()
		{
			List<EnumerableExtensions.ZipItem<IFlowVertex, bool>> flowVerticesWithNewIsSelected = new List<EnumerableExtensions.ZipItem<IFlowVertex, bool>>(
				this.Flow.Vertices.EquiZip(this.m_VertexSelectionList.SelectionStates));

			// Select any lazy deselections to avoid selection flashing if all is deselected, then selecting something
			this.UpdateWhereNewIsSelectedIs(true, flowVerticesWithNewIsSelected);
			this.UpdateWhereNewIsSelectedIs(false, flowVerticesWithNewIsSelected);
		}

		/// <summary>
		/// The guard flag is reset in finally, so an exception from a setter cannot leave external
		/// selection changes ignored.
		/// </summary>
		private void UpdateWhereNewIsSelectedIs(
			bool newIsSelected,
			IEnumerable<EnumerableExtensions.ZipItem<IFlowVertex, bool>> flowVerticesWithNewIsSelected)
		{
			this.m_IsChangingFlowVertexIsSelectedStates = true;

			try
			{
				foreach (EnumerableExtensions.ZipItem<IFlowVertex, bool> flowVertexWithNewIsSelected in flowVerticesWithNewIsSelected)
				{
					if (flowVertexWithNewIsSelected.Right == newIsSelected)
					{
						flowVertexWithNewIsSelected.Left.IsSelected = newIsSelected;
					}
				}
			}
			finally
			{
				this.m_IsChangingFlowVertexIsSelectedStates = false;
			}
		}

		/// <summary>
		/// Picks with the remembered filter. If the solid filter misses, it retries with
		/// transparent objects only, and gives up when that also misses. The object hit then sets
		/// the filter for the next append: transparent gives both, opaque gives solid only.
		/// </summary>
		private void AppendVertex(Point newPoint)
		{
			IFlow currentFlow = this.m_FlowManager.CurrentFlow;
			Precondition.ObjectNotNull(currentFlow, "currentFlow");

			Pick newPick = this.m_ObjectPicker.Pick(newPoint, this.m_PickedObjectFilter);

			if (newPick == null)
			{
				// Otherwise, when transparent surfaces are ON, it would sometimes be very difficult to get new
				// points to be added despite picking perfectly on a solid surface.
				if (this.m_PickedObjectFilter == SolidPickedObjectFilter)
				{
					newPick = this.m_ObjectPicker.Pick(newPoint, TransparentPickedObjectFilter);
				}

				if (newPick == null)
				{
					return;
				}
			}

			this.UpdatePickedObjectFilter(newPick);

			IPoint3D appendedVertexPoint = newPick.WorldLocation;

			IFlowVertex vertex;
			// A click whose world location equals the last vertex's location reuses that vertex
			// instead of appending a duplicate.
			if (!TryGetEquivalentFinalFlowVertex(currentFlow, appendedVertexPoint, out vertex))
			{
				vertex = this.AppendFlowVertex(currentFlow, appendedVertexPoint);
				// Rebuilt before UpdateSelection, which needs a slot for the new vertex.
				this.UpdateVertexSelectionList();
			}

			// Always deselect starting selection since nothing is selected when mouse down gets into this method
			this.UpdateSelection(vertex, SelectionModificationKind.None);
		}

		/// <summary>
		/// Appends through the undo executor, so the append can be undone, then returns the last
		/// vertex, taken to be the new one.
		/// </summary>
		private IFlowVertex AppendFlowVertex(
			IFlow flow,
			IPoint3D location)
		{
			this.m_UndoableCommandExecutor.Execute(this.m_AppendFlowVertexCommandFactory.Create(flow, location));

			return flow.Vertices.LastOrDefault();
		}

		private void UpdatePickedObjectFilter(Pick pick)
		{
			this.m_PickedObjectFilter = pick.Vpc.Transparent
				? BothPickedObjectFilter
				: SolidPickedObjectFilter;
		}

		/// <summary>
		/// Only the Shift key matters, and only while a pressed vertex is being dragged past the
		/// tolerance. MouseMove is replayed at the same point with the live Control.ModifierKeys.
		/// </summary>
		private void HandleKeyEvent(KeyEventArgs keyEventArgs)
		{
			if (keyEventArgs.KeyCode == Keys.ShiftKey && this.m_MouseDownFlowVertex != null && this.m_MouseMovedBeyondTolerance)
			{
				keyEventArgs.Handled = true;
				MouseState mouseState = new MouseState(
					this.CurrentMouseState.Point, System.Windows.Forms.Control.ModifierKeys, this.CurrentMouseState.MouseButtons);
				this.MouseMove(mouseState);
			}
		}

		/// <summary>
		/// Records locations only when the snapshot is empty, so later steps of the same drag keep
		/// the original before-locations.
		/// </summary>
		private void EnsureAnySubsequentVertexMovementWillBeUndoable()
		{
			if (this.m_PreMovementLocationsByVertex.Count > 0)
			{
				return;
			}

			foreach (IFlowVertex vertex in this.GetSelectedVertices())
			{
				this.m_PreMovementLocationsByVertex.Add(vertex, vertex.Location);
			}
		}

		/// <summary>
		/// Builds before and after maps keyed by vertex handles; the command resolves each handle
		/// back to a vertex through the mapper whenever it runs. Running the command sets the
		/// after-locations (already in place) and returns an undo action that restores the
		/// before-locations. With one vertex the label is singular. The snapshot is cleared either
		/// way.
		/// </summary>
		private void EnsureAnyAntecedentVertexMovementCanNowBeUndone()
		{
			if (this.m_PreMovementLocationsByVertex.Count != 0)
			{
				Dictionary<IHandle<IFlowVertex>, IPoint3D> beforeLocationsByVertexHandle = new Dictionary<IHandle<IFlowVertex>, IPoint3D>();
				Dictionary<IHandle<IFlowVertex>, IPoint3D> afterLocationsByVertexHandle = new Dictionary<IHandle<IFlowVertex>, IPoint3D>();

				foreach (KeyValuePair<IFlowVertex, IPoint3D> premovementLocationByVertex in this.m_PreMovementLocationsByVertex)
				{
					IFlowVertex vertex = premovementLocationByVertex.Key;
					IPoint3D beforeLocation = premovementLocationByVertex.Value;
					IHandle<IFlowVertex> vertexHandle = this.m_FlowVertexHandleMapper.Map(vertex);

					beforeLocationsByVertexHandle.Add(vertexHandle, beforeLocation);
					afterLocationsByVertexHandle.Add(vertexHandle, vertex.Location);
				}

				string description = beforeLocationsByVertexHandle.Count == 1
					? "Move flow point"
					: "Move flow points";
				SingleUndoableCommand command = new SingleUndoableCommand(
					description,
					() =>
					{
						this.SetFlowVertexLocations(afterLocationsByVertexHandle);
						return () => this.SetFlowVertexLocations(beforeLocationsByVertexHandle);
					});

				this.m_UndoableCommandExecutor.Execute(command);
			}

			this.EnsureAnyAntecedentVertexMovementWillNotBeUndoable();
		}

		private void SetFlowVertexLocations(Dictionary<IHandle<IFlowVertex>, IPoint3D> locationsByVertexHandle)
		{
			foreach (KeyValuePair<IHandle<IFlowVertex>, IPoint3D> locationByVertexHandle in locationsByVertexHandle)
			{
				IHandle<IFlowVertex> vertexHandle = locationByVertexHandle.Key;
				IPoint3D location = locationByVertexHandle.Value;
				IFlowVertex vertex = this.m_FlowVertexHandleMapper.Map(vertexHandle);

				vertex.Location = location;
			}
		}

		private void EnsureAnyAntecedentVertexMovementWillNotBeUndoable()
		{
			this.m_PreMovementLocationsByVertex.Clear();
		}

		/// <summary>
		/// Lazy, and reads IsSelected on each vertex rather than the selection list.
		/// </summary>
		private IEnumerable<IFlowVertex> GetSelectedVertices()
		{
			foreach (IFlowVertex vertex in this.m_Flow.Vertices)
			{
				if (vertex.IsSelected)
				{
					yield return vertex;
				}
			}
		}

		/// <summary>
		/// True when the two points are more than MovementToleranceInPixels apart, as measured by
		/// IsDistanceGreaterThan.
		/// </summary>
		private static bool MouseMovedBeyondTolerance(Point point1, Point point2)
		{
			const int MovementToleranceInPixels = 2;
			return point1.IsDistanceGreaterThan(point2, MovementToleranceInPixels);
		}

		private static IEnumerable<bool> GetSelectionStates(
			IFlow flow)
		{
			foreach (IFlowVertex vertex in flow.Vertices)
			{
				yield return vertex.IsSelected;
			}
		}

		/// <summary>
		/// Ctrl adds Invert and Shift adds Retain; with both held the result is Invert | Retain,
		/// and with neither it is None.
		/// </summary>
		private static SelectionModificationKind GetSelectionModificationKind(
			Keys initialModifierKeys)
		{
			SelectionModificationKind selectionModificationKind = SelectionModificationKind.None;
			if ((initialModifierKeys & Keys.Control) == Keys.Control)
			{
				selectionModificationKind |= SelectionModificationKind.Invert;
			}
			if ((initialModifierKeys & Keys.Shift) == Keys.Shift)
			{
				selectionModificationKind |= SelectionModificationKind.Retain;
			}
			return selectionModificationKind;
		}

		/// <summary>
		/// Compares only against the flow's last vertex, and with exact Equals; an empty flow
		/// always yields false.
		/// </summary>
		private static bool TryGetEquivalentFinalFlowVertex(
			IFlow flow,
			IPoint3D location,
			out IFlowVertex finalFlowVertex)
		{
			List<IFlowVertex> vertices = new List<IFlowVertex>(flow.Vertices);
			if (vertices.Count != 0)
			{
				finalFlowVertex = vertices[vertices.Count - 1];
				if (finalFlowVertex.Location.Equals(location))
				{
					return true;
				}
			}

			finalFlowVertex = null;
			return false;
		}
	}
}
