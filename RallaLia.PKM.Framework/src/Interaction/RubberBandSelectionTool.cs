/*
 * Implements rubber-band selection: a drag that starts over empty canvas draws a focus rectangle
 * and, on release, selects the visible parts whose shrunken screen bounding boxes fall inside it.
 * MouseDown decides whether a drag is a rubber band, MouseMove asks for a full redraw, and
 * OnDisplayUpdated paints the rectangle over each refreshed display. MouseUp does the hit test and
 * the selection change. The m_Processing flag links these handlers, and MouseUp and the Escape key
 * both clear it. MouseDown must come first, because every other handler does nothing until it sets
 * the flag.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;


using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;


using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.N3DServices;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using NodeModifier = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;
using IViewport = RallaLia.Extensibility.KnowledgeObject.IViewport;

namespace RallaLia.PKM.Framework.Interaction
{
	public class RubberBandSelectionTool : MouseSelectTool
	{
		/// <summary>
		/// Fraction of a part's screen bounding box that must lie inside the band, measured from
		/// its center. Example: a 100x50 box centered at (200,100) gives half sizes of 30 and 15,
		/// so the corners (170,85) and (230,115) must both be inside the band.
		/// </summary>
		private const double scaleFactor = 0.6;

		 

		 
		/// <summary>
		/// True from a qualifying MouseDown until MouseUp or Escape; every drawing and selection
		/// step is gated on it.
		/// </summary>
		private bool m_Processing = false;
		/// <summary>
		/// Set on the first MouseMove of a drag, so a press without movement never paints a
		/// rectangle.
		/// </summary>
		private bool m_DrawFocusRectangle = false;

		#region RubberBand

		/// <summary>
		/// Exposes m_Processing so callers can tell whether a band drag is in progress.
		/// </summary>
		public bool RubberBandActive{
			get {
				return m_Processing;
			}
		}

		#endregion

		#region Constructor Responsibilities

		/// <summary>
		/// The argument check runs after the base constructor has already received the context.
		/// </summary>
		public RubberBandSelectionTool( IKnowledgeObjectContext knowledgeObjectContext,  bool explicitGroupedPartsSelectionEnabled ) : 
			base( knowledgeObjectContext, explicitGroupedPartsSelectionEnabled )
		{
			 
			Precondition.ArgumentNotNull( knowledgeObjectContext, "knowledgeObjectContext" );
		}

		public override void Dispose(){
			base.Dispose();
		}

		#endregion

		#region Public Methods

		 

		/// <summary>
		/// m_Processing is cleared before the base call so that a stale flag does not survive a
		/// base handler that disposes the tool. After disposal the method returns without starting
		/// a drag.
		/// </summary>
		public override bool MouseDown( MouseState mouseState )
		{
			 
			Precondition.ArgumentNotNull( mouseState, "mouseState" );

			m_Processing = false;
			bool result = base.MouseDown( mouseState );
			if ( IsDisposed ){
				return result;
			}

			// Whether this press starts a band is decided once, here, through the virtual
			// IsProcessing.
			m_Processing = IsProcessing();
			m_DrawFocusRectangle = false;

			return result;
		}

		/// <summary>
		/// The base handler runs first. The band logic runs only if MouseDown started a band and
		/// Escape did not cancel it, and m_Processing is cleared on every normal exit.
		/// </summary>
		public override bool MouseUp( MouseState mouseState )
		{
			 
			Precondition.ArgumentNotNull( mouseState, "mouseState" );

			bool result = base.MouseUp( mouseState );

			if ( m_Processing ) {
				// LockDisplay is paired with the UnlockDisplay in the outer finally. This keeps
				// the display from staying locked on an early return or an exception. The key is
				// read through the context's interface and used as it is (an int, not a string).
				EventHub eventHub =
					EventHubController.Instance[CurrentContext.EventHubKey];

				if ( eventHub != null ) {
					eventHub.Events[typeof( LockDisplay)].Invoke( this, null );
				}
				try {
					//we assume that it is a rubber band operation - otherwise it would have been cancelled in MouseDown
					Point location = mouseState.Point;
					// Normalises the drag to any direction. Example: a start of (10,20) and an end
					// of (4,50) give width 6 and height 30, and the band's corner is (4,20).
					int width = Math.Abs( location.X - InitialMousePoint.X );
					int height = Math.Abs( location.Y - InitialMousePoint.Y );

					// A click without a drag changes no selection. This return still passes the
					// outer finally, which unlocks the display, and SuspendHandling has not been
					// raised yet, so nothing needs resuming.
					if ((height == 0) && (width == 0)){
						//no area dragged
						m_Processing = false;
						return result;
					}

					if ( eventHub != null ) {
						eventHub.Events[typeof( SuspendHandling)].Invoke( this, null );
					}

					//create rect over selected area
					IRect2D rubberBand = N3DFactory.PrimitivesFactory.CreateRect2D(
						Math.Min( InitialMousePoint.X, location.X ),
						Math.Min( InitialMousePoint.Y, location.Y ),
						width,
						height );

					//Get the Selected parts
					HierarchyNodeCollection selectedNodes = new HierarchyNodeCollection();

					try {
						// Caches the union rectangle of each locked assembly so it is computed
						// once. Every later part of the same assembly reuses it, so those parts
						// are tested against the same combined box.
						Dictionary<IHierarchyBranchNode, IRect2D> lockedAssemblyMapping =
							new Dictionary<IHierarchyBranchNode, IRect2D>();

						// Only visible part nodes that the target workspace contains are tested;
						// the others are skipped without error.
						foreach (HierarchyNodeBase node in CurrentContext.HierarchyRoot.Enumerate(NodeCollector.Selector.PartNodes)){
							if ( node.Visible ) {
								IHierarchyPartNode partNode = node as IHierarchyPartNode;
								Invariant.ObjectNotNull( partNode, "partNode" );

								if ( CurrentContext.RenderCanvas.TargetWorkspace.Contains( partNode.Part ) ) {
									IRect2D partBoundingRect =
										CurrentContext.RenderCanvas.TargetWorkspace.GetBoundingRectangle(
											partNode.Part );

									// With locked-assembly selection allowed, a locked part is
									// judged by the bounds of its whole assembly rather than by
									// its own bounds.
									if ((partNode.IsLocked) && m_KnowledgeObjectContext.RenderCanvas.AllowLockedAssemblySelection) {
										IHierarchyBranchNode lockedAssemblyRoot = partNode.LockedAssemblyRoot;
										if (!lockedAssemblyMapping.ContainsKey(lockedAssemblyRoot)){
											foreach (IHierarchyPartNode assemblyPartNode in
												lockedAssemblyRoot.Collect(NodeCollector.Selector.PartNodes).Values) {
												partBoundingRect =
													partBoundingRect.Union(CurrentContext.RenderCanvas.TargetWorkspace.GetBoundingRectangle(assemblyPartNode.Part));
											}

											lockedAssemblyMapping.Add( lockedAssemblyRoot, partBoundingRect );
										} else{
											partBoundingRect = lockedAssemblyMapping[lockedAssemblyRoot];
										}
									}

									//test if rubberband contains part - the actual criterion is defined by scale factor
									//(with factor value == 1 the complete part must be part of the rubber band but we
									//also accept parts with a bounding box that is more than 50% included in the rubber band)

									IScreenPoint partCenter =
										N3DFactory.PrimitivesFactory.CreateScreenPoint(
											(partBoundingRect.Right + partBoundingRect.Left) / 2,
											(partBoundingRect.Bottom + partBoundingRect.Top) / 2 );
									int scaledHalfPartWidth =
										Convert.ToInt32( partBoundingRect.Width*scaleFactor/2 );
									int scaledHalfPartheight =
										Convert.ToInt32( partBoundingRect.Height*scaleFactor/2 );
									IScreenPoint scaledPartUpLeft =
										N3DFactory.PrimitivesFactory.CreateScreenPoint( partCenter.X - scaledHalfPartWidth, partCenter.Y - scaledHalfPartheight );
									IScreenPoint scaledPartLowRight =
										N3DFactory.PrimitivesFactory.CreateScreenPoint( partCenter.X + scaledHalfPartWidth, partCenter.Y + scaledHalfPartheight );
									// The ID check keeps a node from being added twice, for
									// example when it was already added as an assembly root.
									if ( (rubberBand.Contains( scaledPartUpLeft )) && (rubberBand.Contains( scaledPartLowRight )) && (!selectedNodes.Contains( node.ID )) ) {
										selectedNodes.Add( node );
										//also select locked assemblies
										if ((node.IsLocked) && (!selectedNodes.Contains(node.LockedAssemblyRoot.ID))){
											selectedNodes.Add( node.LockedAssemblyRoot );
										}
										// When the canvas allows only one part, the first hit in
										// enumeration order wins and the scan stops.
										if ( !CurrentContext.RenderCanvas.AllowMultiplePartSelection ) {
											break;
										}
									}
								}
							}
						}
					}
					finally {
						//continue only after selection has been updated
						if ( eventHub != null ) {
							// ResumeHandling is raised in a finally so that an exception during
							// the hit test cannot leave handling suspended.
							eventHub.Events[typeof( ResumeHandling)].Invoke( this, null );
						}
					}
					
					// The before and after SelectAction notifications bracket the whole selection
					// change.
					NotifyBeforeAction( UndoRedoType.SelectAction, new UndoableActionArgs( CurrentContext ) );
					SelectionController.BeginSelectionUpdate();
					// Outside multi-select mode the band replaces the selection, so the root and
					// every node are deselected first. In multi-select mode the hits are added to
					// the existing selection.
					if (!MultiSelectMode) {
						//deselect all selected parts
						CurrentContext.HierarchyRoot.Selected = false;
						CurrentContext.HierarchyRoot.Apply( NodeModifier.Modifier.DeselectNodes );
					}
					//apply to selected parts 
					selectedNodes.Apply( NodeModifier.Modifier.SelectNodes );
					SelectionController.EndSelectionUpdate();
					 
					// The status bar count covers every selected part node in the hierarchy, not
					// only this band's hits, so it includes earlier selections in multi-select
					// mode.
					FireUpdateStatusBarEvent( string.Format( InteractionTool.NumberOfPartsSelected, CurrentContext.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes & NodeCollector.Selector.SelectedNodes).Count.ToString() ) );
					NotifyAfterAction( UndoRedoType.SelectAction, new UndoableActionArgs( CurrentContext ) );
					 
					// Requests a full redraw so that the new selection becomes visible.
					if ( eventHub != null ) {
						eventHub.Events[typeof( InvalidateRegion)].Invoke( this,
							InvalidateRegion.InvalidateAll );
					}
				}
				finally {
					if ( eventHub != null ) {
						eventHub.Events[typeof( UnlockDisplay)].Invoke( this, null );
					}
				}
			}

			m_Processing = false;
			return result;
		}

		/// <summary>
		/// During a band drag, each move marks the rectangle for drawing and invalidates the whole
		/// display. The rectangle itself is painted later, in OnDisplayUpdated.
		/// </summary>
		public override bool MouseMove( MouseState mouseState )
		{
			 
			Precondition.ArgumentNotNull( mouseState, "mouseState" );

			bool result = base.MouseMove( mouseState );

			if ( m_Processing ) {
				m_DrawFocusRectangle = true;

				EventHub eventHub = EventHubController.Instance[EventHubKey];

				if ( eventHub != null ) {
					eventHub.Events[typeof( InvalidateRegion)].Invoke( this,
						InvalidateRegion.InvalidateAll );
				}
			}

			return result;
		}

		/// <summary>
		/// Adds the listeners for display refreshes, which draw the rectangle, and for Escape,
		/// which cancels the drag.
		/// </summary>
		protected override void OnRegisterEvents( EventHub eventHub )
		{
			base.OnRegisterEvents( eventHub );

			eventHub.RegisterAsListenerForEvent( typeof( DisplayUpdated),
				new DisplayUpdated.Delegate( OnDisplayUpdated ) );
			eventHub.RegisterAsListenerForEvent( typeof( EscapeKeyPressed),
				new EscapeKeyPressed.EscapeKeyPressedDelegate( OnEscapeKeyPressed ) );
		}

		/// <summary>
		/// Mirrors OnRegisterEvents by removing the same two event types with the same handler
		/// methods.
		/// </summary>
		protected override void OnUnregisterEvents( EventHub eventHub )
		{
			base.OnUnregisterEvents( eventHub );

			eventHub.UnRegisterAsListenerForEvent( typeof( DisplayUpdated),
				new DisplayUpdated.Delegate( OnDisplayUpdated ) );
			eventHub.UnRegisterAsListenerForEvent( typeof( EscapeKeyPressed),
				new EscapeKeyPressed.EscapeKeyPressedDelegate( OnEscapeKeyPressed ) );
		}

		#endregion

		#region Protected and Private Methods

		/// <summary>
		/// A band starts only when the press is not over a part node and the canvas allows part
		/// selection. Subclasses can override this test.
		/// </summary>
		protected virtual bool IsProcessing()
		{
			return ((m_PartNodeUnderCursor == null) &&
			        CurrentContext.RenderCanvas.AllowPartSelection);
		}

		private void GetMinMaxCoordinates( double x, double y, double z, IMatrix4x4 transformation, ref double left,
			ref double top, ref double right, ref double bottom )
		{
			Precondition.ArgumentNotNull( transformation, "transformation" );

			IVector4 result = transformation.Multiply( N3DFactory.PrimitivesFactory.CreateVector4( x, y, z, 1 ) );

			left = Math.Min( left, result.X );
			bottom = Math.Min( bottom, result.Y );
			right = Math.Max( right, result.X );
			top = Math.Max( top, result.Y );
		}

		private IRect2D GetBoundingRectangle( IViewport viewport, IHierarchyPartNode partNode )
		{
			Precondition.ArgumentNotNull( viewport, "viewport" );
			Precondition.ArgumentNotNull( partNode, "partNode" );

			IPointInt3D partMinPoint = partNode.BoundingBox.MinPoint;
			IPointInt3D partMaxPoint = partNode.BoundingBox.MaxPoint;
			IPoint3D offset = N3DFactory.PrimitivesFactory.CreatePoint3D(
				-partNode.Part.BoundingBox.Width/2, -partNode.Part.BoundingBox.Height/2,
				-partNode.Part.BoundingBox.Depth/2 );
			double minX = partMinPoint.X + offset.X;
			double minY = partMinPoint.Y + offset.Y;
			double minZ = partMinPoint.Z + offset.Z;

			double maxX = partMaxPoint.X + offset.X;
			double maxY = partMaxPoint.Y + offset.Y;
			double maxZ = partMaxPoint.Z + offset.Z;

			double left = double.MaxValue;
			double bottom = double.MinValue;
			double right = double.MinValue;
			double top = double.MaxValue;

			IMatrix4x4 transformation = viewport.ActiveCamera.Transformation.Inverse();

			GetMinMaxCoordinates( minX, minY, minZ, transformation, ref left, ref bottom, ref right, ref top );
			GetMinMaxCoordinates( maxX, minY, minZ, transformation, ref left, ref bottom, ref right, ref top );
			GetMinMaxCoordinates( minX, maxY, minZ, transformation, ref left, ref bottom, ref right, ref top );
			GetMinMaxCoordinates( minX, minY, maxZ, transformation, ref left, ref bottom, ref right, ref top );
			GetMinMaxCoordinates( maxX, maxY, minZ, transformation, ref left, ref bottom, ref right, ref top );
			GetMinMaxCoordinates( maxX, minY, maxZ, transformation, ref left, ref bottom, ref right, ref top );
			GetMinMaxCoordinates( minX, maxY, maxZ, transformation, ref left, ref bottom, ref right, ref top );
			GetMinMaxCoordinates( maxX, maxY, maxZ, transformation, ref left, ref bottom, ref right, ref top );

			int centerX = viewport.Size.Width/2;
			int centerY = viewport.Size.Height/2;

			int intLeft = Convert.ToInt32( Math.Floor( left ) );
			int intBottom = Convert.ToInt32( Math.Floor( top ) );
			int intRight = Convert.ToInt32( Math.Ceiling( right ) );
			int intTop = Convert.ToInt32( Math.Ceiling( bottom ) );

			IRect2D result =
				N3DFactory.PrimitivesFactory.CreateRect2D( centerX + intLeft, centerY - intBottom,
					intRight - intLeft, intBottom - intTop );

			return result;
		}

		 

		/// <summary>
		/// Runs after each display refresh and paints the band straight onto the control, on top of
		/// the fresh image. It uses the same normalisation as MouseUp, with the latest mouse point
		/// as the second corner.
		/// </summary>
		private void OnDisplayUpdated( object sender, DisplayUpdated.Arguments arguments )
		{
			if ( m_Processing && m_DrawFocusRectangle ) {
				int width = Math.Abs( LastMousePoint.X - InitialMousePoint.X );
				int height = Math.Abs( LastMousePoint.Y - InitialMousePoint.Y );
				var focusRect =
					new Rectangle(
						Math.Min( InitialMousePoint.X, LastMousePoint.X ),
						Math.Min( InitialMousePoint.Y, LastMousePoint.Y ), width, height );

				DisplayUpdated.Arguments.Values values = arguments.ValueObject;

				// The using block disposes the Graphics that CreateGraphics returns once the
				// rectangle is drawn.
				using ( Graphics g = values.Control.CreateGraphics() ) {
					ControlPaint.DrawFocusRectangle( g, focusRect, values.Control.BackColor, Color.Black );
				}
			}
		}

		/// <summary>
		/// Cancels the drag: a later MouseUp skips the selection, and the forced redraw removes the
		/// rectangle because OnDisplayUpdated no longer paints it.
		/// </summary>
		private void OnEscapeKeyPressed( object sender, EscapeKeyPressed.Arguments args )
		{
			m_Processing = false;

			EventHub eventHub = EventHubController.Instance[EventHubKey];
			if ( eventHub != null ) {
				eventHub.Events[typeof( InvalidateRegion)].Invoke( this, InvalidateRegion.InvalidateAll );
			}
		}
		#endregion
	}
}
