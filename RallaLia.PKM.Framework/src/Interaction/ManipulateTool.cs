using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement.Tools;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.N3DServices;


namespace RallaLia.PKM.Framework.Interaction
{
	/// <summary>
	/// Tool used to manipulate an object in the Modelview
	/// </summary>
	public class ManipulateTool : RubberBandSelectionTool
	{
		#region Member Variables

		/// <summary>
		/// Holds the selected part nodes during a drag. It is null between drags.
		/// </summary>
		protected ICollection m_TargetObjects = null;
		private bool m_HasMouseMoved;
		private bool m_ProcessingMouseEvents = false;
		private bool m_IsMouseDown = false;

		/// <summary>
		/// Drag-to-attach will only work if the overlap factor is greater than the specified ratio.
		/// </summary>
		private static readonly double DragToAttachRatio = 0.7;
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public ManipulateTool(IKnowledgeObjectContext knowledgeObjectContext, bool explicitGroupedPartsSelectionEnabled)
			: base(knowledgeObjectContext, explicitGroupedPartsSelectionEnabled)
		{
		}
		#endregion

		#region Destructor
		/// <summary>
		/// Destructor
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
		}
		#endregion

		#region Public Methods
		public override bool MouseDown(MouseState mouseState)
		{
			RallaLia.PKM.Diagnostics.Precondition.ArgumentNotNull(mouseState, "mouseState");

			lock(this)
			{
				// A press that arrives while the previous one never saw MouseUp discards that
				// drag's state first.
				if ( m_IsMouseDown )
				{
					m_TargetObjects = null;

					m_HasMouseMoved = false;

					m_ProcessingMouseEvents = false;
				}

				bool returnVal = base.MouseDown(mouseState);

				if ( this.IsDisposed )
					return returnVal;

				// While a rubber band is active, this tool leaves MouseMove and MouseUp to the
				// base class.
				m_ProcessingMouseEvents = !this.RubberBandActive;

				if ( !m_ProcessingMouseEvents )
					return returnVal;

				PerformSelection();

				Invariant.Check
					(
						m_KnowledgeObjectContext != null	&&
						m_KnowledgeObjectContext.ActiveViewport != null &&
						m_KnowledgeObjectContext.ActiveViewport.Client != null,
						"The active viewport client cannot be null"
					);

				Point mousePoint = mouseState.Point;
				m_PickedObject = N3DFactory.WorkspaceFactory.CreatePickedObject
					(
						m_KnowledgeObjectContext.ActiveViewport.Client,
						mousePoint.X,
						mousePoint.Y
					);

				// Undo records the state before any movement. The matching NotifyAfterAction in
				// MouseUp is sent only if the mouse point changed.
				this.NotifyBeforeAction(UndoRedoType.ManipulateAction, new UndoableActionArgs(this.CurrentContext));
				m_IsMouseDown = true;

				return returnVal;
			}
		}

		public override bool MouseMove(MouseState mouseState)
		{
			Precondition.ArgumentNotNull(mouseState, "mouseState");
			Precondition.Check
					(
						this.CurrentContext.ActiveViewport.ActiveCamera != null,
						"Invalid camera given."
					);


			bool returnVal = base.MouseMove(mouseState);

			// Only handle mouse moves over valid voxels
			bool hasValidVoxel = m_PickedObject != null && m_PickedObject.PointsToAVoxel();

			if ( !m_ProcessingMouseEvents || !hasValidVoxel )
				return returnVal;

			// When this call returns true, the move is dropped entirely.
			if ( this.MoveWithExternalConstraint && ConstraintInteractionHelper.ShowMultipleActiveConstraintsTooltip(this.CurrentContext, this.InitialMousePoint) )
				return returnVal;

			Point currentPoint = mouseState.Point;
			// An unchanged point would give a zero offset, so it is skipped.
			if ( m_TargetObjects != null && m_TargetObjects.Count>0 && (currentPoint != this.LastMousePoint) )
			{
				try
				{
					m_HasMouseMoved = true;

					// LockDisplay sits inside the try so UnlockDisplay in the finally runs on
					// every path.
					LockDisplay();
					{
						// The offset is incremental, from the previous mouse point, not from the
						// press point.
						IPoint3D worldDisplacement = CoordinateConverter.ComputeWorldOffset(this.LastMousePoint, currentPoint, this.CurrentContext.ActiveViewport.ActiveCamera.Transformation);

						this.HandleMouseMovement(worldDisplacement);
					}
					returnVal = true;
				}
				finally
				{
					UnlockDisplay();
				}
			}

			return returnVal;

		}
		public override bool MouseUp(MouseState mouseState)
		{
			RallaLia.PKM.Diagnostics.Precondition.ArgumentNotNull(mouseState, "mouseState");

			lock(this)
			{
				bool returnVal = base.MouseUp(mouseState);

				if ( !m_ProcessingMouseEvents )
					return returnVal;

				m_ProcessingMouseEvents = false;

				// Snapping is attempted only after an actual drag with drag-attach enabled.
				if ( CurrentContext.RenderCanvas.DragAttachEnabled && m_HasMouseMoved )
				{
					Invariant.ObjectNotNull(m_PartNodeUnderCursor, "m_PartNodeUnderCursor");
					IHierarchyNode node = m_PartNodeUnderCursor;

					IWorkspaceObject basePart = m_KnowledgeObjectContext.GetBasePart();

					IHierarchyNodeCollection selectedParts =
						CurrentContext.HierarchyRoot.Collect (RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector.Selector.PartNodes &
						RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector.Selector.SelectedNodes);

					IHierarchyPartNode snappingPart = null;
					bool isRootSnapping;
					IAttachRelationship relationshipToAttachTo = GetAttachLocation(node, 
						mouseState.Point, 
						basePart,
						selectedParts,
						ref snappingPart, 
						out isRootSnapping);

					if ( relationshipToAttachTo != null || isRootSnapping )
					{
						// While external constraints are active, the constrained position stands
						// and no snap is made.
						if ( ! m_KnowledgeObjectContext.ConstraintManager.HasActiveExternalConstraints )
						{
							this.SnapSelectedNodes(snappingPart, selectedParts, relationshipToAttachTo, isRootSnapping);

							// Deselection is batched between Begin and EndSelectionUpdate.
							this.SelectionController.BeginSelectionUpdate();
							selectedParts.Apply(RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier.Modifier.DeselectNodes);
							// selectedParts holds only part nodes, so a dragged group's own node
							// needs deselecting separately.
							if ( m_PartNodeUnderCursor is IHierarchyBranchNode ) // If we move a group, we want to always deselect the parent node
								m_PartNodeUnderCursor.Selected = false;
							this.SelectionController.EndSelectionUpdate();
						}
						
					}

				}

				// The state is cleared so the next press starts a fresh drag.
				m_TargetObjects = null;

				m_HasMouseMoved = false;

				// A click without movement records no after-action.
				if ( !this.CurrentMousePoint.Equals(this.InitialMousePoint) )
					this.NotifyAfterAction(UndoRedoType.ManipulateAction, new UndoableActionArgs(this.CurrentContext));

				this.SelectionController.CompleteSelection();
				
				m_IsMouseDown = false;

				return returnVal;

			}
		}


        #endregion

		#region Public Static Methods

		/// <summary>
		/// Displaces the given nodes in the direction of the specified guide normal.
		/// </summary>
		/// <param name="context"> Context to use. </param>
		/// <param name="eventHubKey"> Event bundle key to use when locking/unlocking the display.</param>
		/// <param name="targetObjects">Nodes to displace.</param>
		/// <param name="guide">Guide along which to displace the nodes.</param>
		/// <param name="displacement"> The displacement.</param>
		public static void Displacement(IKnowledgeObjectContext context, object eventHubKey,  ICollection targetObjects,  IGuide guide,  double displacement)	
		{
			Precondition.Check(guide != null, "ManipulationTool::Displacement - Invalid guide given.");
			Precondition.ArgumentNotNull(context, "context");

			// If there is no hub for this key, the displacement proceeds without locking the
			// display.
			EventHub eventHub = EventHubController.Instance[eventHubKey];

			try
			{
				if (eventHub != null)
					eventHub.Events[typeof(LockDisplay)].Invoke(null, null);

				foreach (HierarchyNodeBase node in targetObjects)
				{
					ApplyDisplacement(node, guide, displacement);
				}

				// Attachments are re-read only after every node has moved.
				context.ActiveAttachments.InterpretUsingCurrentLocationsForHierarchyNodes(targetObjects);

			}
			finally
			{
				if (eventHub != null)
					eventHub.Events[typeof(UnlockDisplay)].Invoke(null, null);
			}
        }


        #endregion



		/// <summary>
		/// Returning false skips the multiple-active-constraints check in MouseMove.
		/// </summary>
		protected virtual bool MoveWithExternalConstraint
		{
			get { return true; }
		}
		#region Protected Methods

		protected virtual void HandleMouseMovement(IPoint3D worldOffset)
		{
			Precondition.ArgumentNotNull(worldOffset, "worldOffset");

			IGuide guide = CurrentContext.ActiveGuide;

			HierarchyNodeBase[] selectedNodes = new HierarchyNodeBase[m_TargetObjects.Count];

			m_TargetObjects.CopyTo(selectedNodes, 0);

			if (guide != null)
			{
				double offsetLength = 0;
				// Adjust the worldOffset if a guide is in effect
				IMatrix4x4 worldOffsetAdjusted = PartLocationCalculator.TranslateAlongAxis
					(
						N3DFactory.PrimitivesFactory.CreatePoint3D(guide.TargetX, guide.TargetY, guide.TargetZ), 
						guide.GuideVector,
						worldOffset,
						out offsetLength
					);

				foreach (HierarchyNodeBase node in selectedNodes)
				{
					// This cast holds because PerformSelection collects only part nodes.
					IHierarchyPartNode n = (IHierarchyPartNode)(object)node;
					n.Part.AddWorldTransform(worldOffsetAdjusted, true);
				}

				// For performance we interpret only those relationships that involve any selected node.
				m_KnowledgeObjectContext.ActiveAttachments.InterpretUsingCurrentLocationsForHierarchyNodes(selectedNodes);

				EventHub eventHub = EventHubController.Instance[this.EventHubKey];
				if (eventHub != null)
				{
					eventHub.Events[typeof(UpdateGuideDisplacement)].Invoke(this, new UpdateGuideDisplacement.Arguments(new UpdateGuideDisplacement.Arguments.Values(guide, offsetLength)));
				}
			}

			else
			{

				IList<IConstraint> activeExternalConstraints = m_KnowledgeObjectContext.ConstraintManager.ActiveExternalConstraints;

				IHierarchyPartNode movedPart = this.GetPartUnderMouse();

				// With no part under the mouse, nothing moves for this event.
				if( movedPart == null )
				{
					return;
				}

				// Constraint-driven movement applies only when exactly one external constraint is
				// active. With none or several, the selection is translated freely and snapping is
				// attempted.
				if (activeExternalConstraints.Count == 1)
				{
					IConstraint constraint = activeExternalConstraints[0];

					if (constraint is IPhysicalConstraint)
					{
						// The physical constraint helper takes screen points, with z fixed at 0.
						IPoint3D lastPoint = N3DFactory.PrimitivesFactory.CreatePoint3D(LastMousePoint.X, LastMousePoint.Y, 0);
						IPoint3D currentPoint = N3DFactory.PrimitivesFactory.CreatePoint3D(CurrentMousePoint.X, CurrentMousePoint.Y, 0);

						ConstraintInteractionHelper.HandlePhysicalConstraintMouseAction(m_KnowledgeObjectContext, selectedNodes,
							lastPoint, currentPoint, worldOffset, null, movedPart, constraint as IPhysicalConstraint);
					}
					else if (constraint is IAnimatedConstraint)
					{
						if (!ConstraintInteractionHelper.HandleAnimatedConstraintMouseAction(m_KnowledgeObjectContext, movedPart,
							GetCachedMouseDownWorldPoint(), worldOffset, constraint as IAnimatedConstraint))
						{
							ConstraintInteractionHelper.ShowPartDoesNotMoveToolTip(m_KnowledgeObjectContext, InitialMousePoint, selectedNodes,
								constraint as IAnimatedConstraint);
						}
					}
				}
				else
				{
					IMatrix4x4 matrixTransform =  N3DFactory.PrimitivesFactory.CreateMatrix4x4();
					matrixTransform.AddTranslation(worldOffset);

					ConstraintInteractionHelper.AddTransformAndTrySnapping(m_KnowledgeObjectContext, movedPart, matrixTransform,
						selectedNodes);
				}
			}
		}

		protected virtual void PerformSelection()
		{
			// Found a part. Get the list of all selected nodes and drag them.
			m_TargetObjects = 
				CurrentContext.HierarchyRoot.Collect(RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector.Selector.PartNodes &
				RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector.Selector.SelectedNodes).Values;

		}

		/// <summary>
		/// Locks the display by invocking the LockDisplay event
		/// </summary>
		protected void LockDisplay()
		{
			EventHub eventHub = EventHubController.Instance[this.EventHubKey];
			if (eventHub != null)
				eventHub.Events[typeof(LockDisplay)].Invoke(null, null);
		}

		/// <summary>
		/// Unlocks the display by invocking the UnlockDisplay event
		/// </summary>
		protected void UnlockDisplay()
		{
			EventHub eventHub = EventHubController.Instance[this.EventHubKey];

			if (eventHub != null)
				eventHub.Events[typeof(UnlockDisplay)].Invoke(null, null);
		}

		#endregion

		#region Private Methods

		private static void ApplyDisplacement (HierarchyNodeBase node, IGuide guide, double displacement)
		{
			// Create Transform Matrix
			if (node is HierarchyPartNode)
			{
				// The outer steps come in mirrored pairs: the translation to the guide target and
				// the two rotations are undone in reverse order. Only the z translation remains,
				// so the part shifts by displacement along the guide axis without rotating.
				// Reordering or dropping one step of a pair leaves a residual rotation or offset.
				IMatrix4x4 transform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
				transform.AddTranslation(N3DFactory.PrimitivesFactory.CreatePoint3D(-guide.TargetX, -guide.TargetY, -guide.TargetZ));
				transform.AddRotation(N3DFactory.PrimitivesFactory.CreatePoint3D(0d, 1d, 0d), guide.YRotation);
				transform.AddRotation(N3DFactory.PrimitivesFactory.CreatePoint3D(1d, 0d, 0d), -guide.XRotation);
				transform.AddTranslation(N3DFactory.PrimitivesFactory.CreatePoint3D(0d, 0d, -displacement));
				transform.AddRotation(N3DFactory.PrimitivesFactory.CreatePoint3D(1d, 0d, 0d), guide.XRotation);
				transform.AddRotation(N3DFactory.PrimitivesFactory.CreatePoint3D(0d, 1d, 0d), -guide.YRotation);
				transform.AddTranslation(N3DFactory.PrimitivesFactory.CreatePoint3D(guide.TargetX, guide.TargetY, guide.TargetZ));

				// Apply transform to object
				IPart part = (node as HierarchyPartNode).Part;
				Invariant.ObjectNotNull(part, "ManipulateTool.ApplyDisplacement->part");
				part.AddWorldTransform(transform, true);
			}

			// Otherwise apply the transform to a branch node's children
			else if (node is HierarchyBranchNode)
			{
				HierarchyBranchNode branchNode = node as HierarchyBranchNode;
				foreach (HierarchyNodeBase child in branchNode.Children.Values)
				{
					ApplyDisplacement(child, guide, displacement);
				}
			}
		}

		/// <summary>
		/// Gets the best attachment point for the children of the given group, or null if there's no appropriate attach.
		/// This function also specifies if the math indicates that the part was typed to the home part. All these results
		/// are evaluated in regards to the given drag to attach ratio.
		/// </summary>
		/// <remarks>Does not change the node's transform.</remarks>
		/// <param name="node"></param>
		/// <param name="screenLocation"></param>
		/// <param name="basePart"></param>
		/// <param name="selectedParts"></param>
		/// <param name="snappingPart"></param>
		/// <param name="isRootSnapping"></param>
		/// <returns></returns>
		private IAttachRelationship GetAttachLocation(IHierarchyNode node, Point screenLocation, IWorkspaceObject basePart, IHierarchyNodeCollection selectedParts, ref IHierarchyPartNode snappingPart, out bool isRootSnapping)
		{
			IHierarchyPartNode partNode = node as IHierarchyPartNode;
			isRootSnapping = false;

			if (partNode != null)
			{
				IAttachRelationship snap = this.GetAttachLocation(partNode, screenLocation, basePart, out isRootSnapping);
				// snappingPart is set to this node only when a snap or a return home was found.
				snappingPart = (snap != null || isRootSnapping) ? partNode : null;
				return snap;
			}
			IHierarchyBranchNode branchNode = node as IHierarchyBranchNode;
			Invariant.ObjectNotNull(branchNode, "branchNode");
			foreach (IHierarchyPartNode child in branchNode.Enumerate(RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector.Selector.PartNodes))
			{
				// Children that are already attached are not candidates.
				if (!child.Attached)
				{
					IAttachRelationship possibleAttach = this.GetAttachLocation(child, screenLocation, basePart, selectedParts, ref snappingPart, out isRootSnapping);
					// A child is accepted only if it is selected and its parent is not, so the
					// group cannot attach to one of its own moving members. The first qualifying
					// child wins.
					if (possibleAttach != null && selectedParts.Contains((possibleAttach.Child as IPart).ID) && !selectedParts.Contains((possibleAttach.Parent as IPart).ID))
						return possibleAttach;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the best attachment point for the given part node.
		/// 
		/// </summary>
		/// <param name="partNode"></param>
		/// <param name="screenLocation"></param>
		/// <param name="basePart"></param>
		/// <param name="isRootSnapping"></param>
		/// <returns></returns>
		private IAttachRelationship GetAttachLocation(IHierarchyPartNode partNode, Point screenLocation, IWorkspaceObject basePart, out bool isRootSnapping)
		{

			isRootSnapping = false;
			// Kept as a separate matrix so the starting transform survives while GetAreaRatio
			// moves the part to each candidate and back.
			IMatrix4x4 originalTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
			originalTransform.AddTransform(partNode.Part.WorldTransform);
			IRect2D rect = this.FindPartProjectedRectangle(partNode);

			//If we are dealing with the home part
			if (partNode.Part == basePart)
			{
				double areaRatio = this.GetAreaRatio(partNode, partNode.Part.WorldHomeLocation, originalTransform, rect);
				if (areaRatio >= DragToAttachRatio)
					isRootSnapping = true;
				return null;
			}
			// Starting at MinValue lets the first non-NaN candidate always become bestSnap. The
			// threshold is then applied once, to the winner only.
			double greatestRatio = double.MinValue;
			IAttachRelationship bestSnap = null;


			ICollection<IAttachRelationship> snaps = null;
			if (partNode.Part.IsClassified)
			{
				snaps = CurrentContext.AttachRelationships.GetAttachRelationships(partNode.Part.Classification);
			}
			else
			{
				snaps = CurrentContext.AttachRelationships.GetAttachRelationshipsForChild(partNode.Part);
			}

			foreach (IAttachRelationship relationship in CurrentContext.ActiveAttachments.GetUnoccupiedAttachRelationships(snaps))
			{
				IHierarchyPartNode parent = (relationship.Parent as IPart).AssociatedHierarchyNode;
				// A parent shown in the target workspace is measured at its current transform.
				// Otherwise the child's own home location serves as the parent frame.
				IMatrix4x4 currentMatrix = m_KnowledgeObjectContext.PrimaryCanvas.TargetWorkspace.Contains(parent.Part) ? parent.Part.WorldTransform : partNode.Part.WorldHomeLocation;

				IMatrix4x4 attachedMatrix = MathLibrary.CalculateWorldTransform(currentMatrix, relationship.RelativeChildTransform);
				double areaRatio = GetAreaRatio(partNode, attachedMatrix, originalTransform, rect);
				if (areaRatio > greatestRatio)
				{
					bestSnap = relationship;
					greatestRatio = areaRatio;
				}

			}
			// A ratio of exactly DragToAttachRatio qualifies.
			if (greatestRatio >= ManipulateTool.DragToAttachRatio)
				return bestSnap;
			return null;
		}

		private double GetAreaRatio(IHierarchyPartNode partNode, IMatrix4x4 attachedMatrix, IMatrix4x4 originalTransform, IRect2D currentBoundingRect)
		{
			RallaLia.PKM.Diagnostics.Precondition.ArgumentNotNull(partNode, "partNode");
			RallaLia.PKM.Diagnostics.Precondition.ArgumentNotNull(attachedMatrix, "attachedMatrix");
			RallaLia.PKM.Diagnostics.Precondition.ArgumentNotNull(originalTransform, "originalTransform");
			RallaLia.PKM.Diagnostics.Precondition.ArgumentNotNull(currentBoundingRect, "currentBoundingRect");

			// The part is moved to the candidate transform only long enough to measure its
			// projected rectangle. It is set back on the next line before returning, so the drop
			// is measured without the part actually moving. The false flag is used for both calls.
			partNode.Part.SetWorldTransform(attachedMatrix, false);

			IRect2D attachedBoundingRect = this.FindPartProjectedRectangle(partNode);
			partNode.Part.SetWorldTransform(originalTransform, false);

			return CompareWithAreaRatio(currentBoundingRect, attachedBoundingRect);
		}

		private double CompareWithAreaRatio(IRect2D currentBoundingRect, IRect2D attachedBoundingRect)
		{
			// this is the area of the bounding rectangles, which may intersect in many different ways and in which the rectangles
			// may be flat but are not required to be flat. To account for this, we do an intersection, then consider the Width
			// and Height to be the area of the rectangle.
			// The visual result due to this however is that if you have a big object and a small object, because the small object can have
			// its whole area completely over the big objects area, the calculation may end being 1 and the objects will snap together,
			// but visually the small object would be sitting on top of the big on in its middle.

			RallaLia.PKM.Diagnostics.Precondition.ArgumentNotNull(currentBoundingRect, "currentBoundingRect");
			RallaLia.PKM.Diagnostics.Precondition.ArgumentNotNull(attachedBoundingRect, "attachedBoundingRect");

			// Attached Rect represents the Bounding box of the child as if it were attached to the parent.
			IRect2D intersection = currentBoundingRect.Intersection (attachedBoundingRect);

			double overlapFraction = attachedBoundingRect.Width*attachedBoundingRect.Height;
			double intersectionArea = intersection.Width*intersection.Height;
			// The size of the part is measured as it would be when attached
			return intersectionArea/overlapFraction;
		}

		private IRect2D FindPartProjectedRectangle(IHierarchyPartNode part)
		{
			Precondition.ArgumentNotNull(part, "part");
			return this.CurrentContext.PrimaryCanvas.ActiveViewport.RenderViewport.GetBoundingRectangle(part.Part);

		}

		private void SnapSelectedNodes(IHierarchyPartNode targetPart, IHierarchyNodeCollection selectedNodes, IAttachRelationship relationshipToAttachTo, bool isRootSnapping)
		{
			Precondition.ArgumentNotNull(targetPart, "targetPart");
			Precondition.ArgumentNotNull(selectedNodes, "selectedNodes");
			if(!isRootSnapping)
				Precondition.ArgumentNotNull(relationshipToAttachTo, "relationshipToAttachTo");

			Invariant.ObjectNotNull(m_PartNodeUnderCursor, "m_PartNodeUnderCursor");
			// This is captured before the target moves. Every other selected node keeps its offset
			// from the target. For example, a node 2 units to the right of the target before the
			// snap stays 2 units to the right of the target's new location.
			IMatrix4x4 originalMatrix = targetPart.Part.WorldTransform;

			if (isRootSnapping)
				targetPart.ReturnToHome();
			else
				m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.AttachWithRelationship(targetPart.Part, relationshipToAttachTo);

			foreach (IHierarchyPartNode node in selectedNodes.Values)
			{
				if (node != targetPart)
				{
					// calculate relationship between this part and node
					IMatrix4x4 relative = MathLibrary.CalculateRelativeTransform(originalMatrix, node.Part.WorldTransform);
					IMatrix4x4 result = MathLibrary.CalculateWorldTransform(targetPart.Part.WorldTransform, relative);
					node.Part.SetWorldTransform(result, true /*vmConstrained*/);
				}
			}

			// Attachments are re-read from the new locations after all nodes have moved.
			m_KnowledgeObjectContext.ActiveAttachments.InterpretUsingCurrentLocationsForHierarchyNodes(selectedNodes.Values);
		}	 

		#endregion

	}
}
