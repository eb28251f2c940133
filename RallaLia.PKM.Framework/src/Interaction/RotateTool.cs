using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement.Tools;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.N3DServices;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using ICamera = RallaLia.Extensibility.KnowledgeObject.Camera.ICamera;
using IViewport = RallaLia.Extensibility.KnowledgeObject.IViewport;

namespace RallaLia.PKM.Framework.Interaction
{
	/// <summary>
	/// Rotates the selected object(s) according to the 3d mouse movements.
	/// </summary>
	public class RotateTool : RubberBandSelectionTool
	{
		/// <summary>
		/// The angle between the camera and a guide pointing directly away from it.
		/// </summary>
		private static readonly double ReverseAngle = 180; // Guide may be directed away from the camera
		/// <summary>
		/// The tolerance in degrees used by ComputeRotationDirectionAndGain on either side of 0°
		/// and of ReverseAngle.
		/// </summary>
		private static readonly double CameraGuideAngleTolerance = 5; // How many degrees we permit the angles to differ without reversing the triad

		#region Constructors

		/// <summary>
		/// Instanciate a new RotateTool.
		/// </summary>
		public RotateTool(IKnowledgeObjectContext knowledgeObjectContext, bool explicitGroupedPartsSelectionEnabled)
			: base(knowledgeObjectContext, explicitGroupedPartsSelectionEnabled)
		{
			Precondition.ObjectNotNull(knowledgeObjectContext, "knowledgeObjectContext");
			// Mouse handling relies on the render canvas being a Windows Forms Control.
			Precondition.Check(knowledgeObjectContext.RenderCanvas is Control, "Canvas is not Control");

			m_Viewport = CurrentContext.ActiveViewport;
			m_Camera = CurrentContext.ActiveViewport.ActiveCamera;
		}

		#endregion

		#region "public methods"

		/// <summary>
		/// Handles cleanup of resources.
		/// </summary>
		public override void Dispose()
		{
			//  Release our aquired resources
			m_Start3D = null;

			m_Camera = null;

			m_Viewport = null;

			if (m_RotatedVPCs != null)
			{
				m_RotatedVPCs.Clear();
				m_RotatedVPCs = null;
			}

			m_RotationCenter = null;

			base.Dispose();
		}

		/// <summary>
		/// Based on the current settings, instantiates the correct local members to
		/// make calculating mouse interactions efficient. Also records undo information.
		/// </summary>
		/// <param name="mouseState">The current mouse state.</param>
		/// <returns>true if the base class should not process this input further.</returns>
		public override bool MouseDown(MouseState mouseState)
		{
			// Pre-conditions
			Precondition.ArgumentNotNull(mouseState, "mouseState");
			// Each MouseDown that starts processing must be matched by a MouseUp that clears the
			// flag.
			Precondition.Check(!m_ProcessingMouseEvents, "Member m_ProcessingMouseEvents not cleared.");

			bool handled = base.MouseDown(mouseState);
			// The base handling can dispose this tool, and the members after this point would then
			// be null.
			if (IsDisposed) return handled;

			// Only continue if we're not doing a rubber band selection
			m_ProcessingMouseEvents = (RubberBandActive == false);
			// Rubber-band selection takes the whole gesture, and MouseMove and MouseUp then skip
			// rotation.
			if (m_ProcessingMouseEvents == false) return handled;

			// Perform the selection operation
			PerformSelection();
			// An empty selection leaves processing enabled but nothing is rotated. No undo action
			// is opened.
			if (m_TargetObjects.Count == 0) return handled;

			// Cast a ray to find the first voxel (rather tha stopping at external constraints!!)
			System.Drawing.Point targetPoint = mouseState.Point;
			m_PickedObject = N3DFactory.WorkspaceFactory.CreatePickedObject(m_Viewport.Client, targetPoint.X, targetPoint.Y);

			// Only continue if the user hit a voxel
			if (m_PickedObject.PointsToAVoxel() == false) return handled;

			// Remove the last position so that we can calculate a new position
			m_Start3D = null;
			// This mutates the point object held from the previous drag. ComputeRotationCenter
			// then swaps in a new object for this drag.
			m_RotationCenter.Set(0, 0, 0);

			// For non-guide rotation
			m_Radius = GetRadius();

			// Calculate the direction and speed for rotating about a guide
			IGuide guide = CurrentContext.ActiveGuide;
			if (guide != null)
			{
				IPoint3D guideTarget = N3DFactory.PrimitivesFactory.CreatePoint3D(guide.TargetX, guide.TargetY, guide.TargetZ);
				// The guide gain depends on the camera at mouse-down and is fixed for the whole
				// drag.
				m_GuideRotateGain = ComputeRotationDirectionAndGain(guide.GuideVector, guideTarget);
			}

			// Voxel cubes and the centre must be gathered before the before-action undo
			// notification, because both read the selection as it is now.
			PrepareVpcsForRotation();

			ComputeRotationCenter();

			// Notify Undo / Redo before we manipulate the object.
			NotifyBeforeAction(UndoRedoType.RotateAction, new UndoableActionArgs(CurrentContext, null));
			m_BeforeActionSent = true;

			// Do not pass the event to our base class, we will handle it in MouseMove!
			return false;
		}

		private void AddRotatedVPCs(HierarchyNodeBase node, Hashtable rotatedVPCs)
		{
			// Only leaf nodes themselves are to be considered for rotation
			if (node is HierarchyBranchNode) 
			{
				foreach (HierarchyNodeBase childNode in (node as HierarchyBranchNode).Children.Values)
				{
					AddRotatedVPCs (childNode, rotatedVPCs);
				}
			}
			else // Adding child node of branch node
			{
				IVPixelCube vpc = Hack.GetVpc ((node as HierarchyPartNode).Part);
				// Parts reached through several branches share one cube, keyed by Id, so each cube
				// is stored once.
				if (rotatedVPCs.ContainsKey (vpc.Id) == false) rotatedVPCs.Add (vpc.Id, vpc);
			}
		}

		/// <summary>
		/// Move the selected objects according to the user input.
		/// </summary>
		/// <param name="mouseState">The current mouse state.</param>
		/// <returns>true if the base class should not process this input further.</returns>
		public override bool MouseMove(MouseState mouseState)
		{
			// Pre-conditions
			Precondition.ArgumentNotNull(mouseState, "mouseState");
			Invariant.ObjectNotNull(m_Camera, "m_Camera");

			// Keep the current rotation center so we can check that it does not change
			IPoint3D originalRotationCenter = m_RotationCenter;

			bool handled = base.MouseMove(mouseState);

			bool cubesSelected = (m_PickedObject != null) && (m_PickedObject.PointsToAVoxel());
			if (m_ProcessingMouseEvents == false || cubesSelected == false) return handled;

			// When this helper returns true, the move is ignored and nothing rotates.
			if(RotateWithExternalConstraint && ConstraintInteractionHelper.ShowMultipleActiveConstraintsTooltip(CurrentContext, InitialMousePoint)) return handled;

			// Move the objects according to the user mouse input
			System.Drawing.Point targetPoint = mouseState.Point;
			if (m_TargetObjects != null &&
				m_TargetObjects.Count > 0 &&
				targetPoint != LastMousePoint)
			{
				try
				{
					// Invalidate the display before making changes
					LockDisplay();

					// Convert the last and current mouse positions, relative to the viewport center, to world positions
					IPoint3D rotationStartPoint = GetWorldPosition(new System.Drawing.Point(LastMousePoint.X - m_Viewport.Size.Width / 2, m_Viewport.Size.Height / 2 - LastMousePoint.Y));
					IPoint3D rotationEndPoint = GetWorldPosition(new System.Drawing.Point(targetPoint.X - m_Viewport.Size.Width / 2, m_Viewport.Size.Height / 2 - targetPoint.Y));

					IMatrix4x4 matrix4x4 = ComputeRotation(targetPoint);

					HandleMouseRotation(rotationStartPoint, rotationEndPoint, matrix4x4);

					// Since we have preprocessed the mouse input we don't want the base class to handle the event, even if processed.
					handled = true;
				}
				finally
				{
					// Allow displaying again, display a frame
					UnlockDisplay();
				}
			}

			// This compares references. ComputeRotationCenter replaces m_RotationCenter with a new
			// object, and it runs only in MouseDown, so a drag must keep the same instance.
			Invariant.Check(originalRotationCenter == m_RotationCenter, "We should never change our center of rotation.");
			return handled;
		}

		/// <summary>
		/// Rotates the objects according to the passed in rotation value.
		/// </summary> 
		public static void Rotation(IKnowledgeObjectContext context, object eventHubKey, ICollection targetObjects, IGuide guide, double rotation)
		{			
			// Pre - conditions
			Precondition.Check(guide != null, "RotationTool::Rotation - Invalid guide given.");
			Precondition.ArgumentNotNull(context, "context");

			// Get the current event hub
			EventHub eventHub = EventHubController.Instance[eventHubKey];

			// The try/finally makes the unlock event fire even when a rotation throws, so the
			// display is never left locked.
			try
			{
				if (eventHub != null)
				{
					// Invalidate the display before making changes
					eventHub.Events[typeof (LockDisplay)].Invoke(null, null);
				}

				// Branch nodes are walked recursively by ApplyRotation, so every leaf part gets
				// the same guide rotation.
				foreach (HierarchyNodeBase hierarchyNode in targetObjects)
				{
					ApplyRotation(hierarchyNode, guide, rotation);
				}

				// after the operations dump the audits we don't need any
				context.ActiveAttachments.InterpretUsingCurrentLocationsForHierarchyNodes(targetObjects);
			}
			finally
			{
				if (eventHub != null)
				{
					// Allow displaying again
					eventHub.Events[typeof (UnlockDisplay)].Invoke(null, null);
				}
			}
		}

		/// <summary>
		/// Called when a mouse up event is detected.
		/// </summary>
		/// <param name="mouseState">The current mouse state.</param>
		/// <returns>true if the base class should not process this input further.</returns>
		public override bool MouseUp(MouseState mouseState)
		{
			// Pre-conditions
			Precondition.ArgumentNotNull(mouseState, "mouseState");

			// Let the base class handle this event as well
			bool handled = base.MouseUp(mouseState);

			// Don't continue on if not processing mouse events
			if (m_ProcessingMouseEvents == false)
				return handled;

			// Reset member so that it can be used again
			m_ProcessingMouseEvents = false;

			// The after-action undo step is sent only when MouseDown sent the matching
			// before-action undo step and the mouse ended somewhere other than where it was pressed.
			if (m_BeforeActionSent && CurrentMousePoint.Equals(InitialMousePoint) == false)
			{
				// Notify Undo / Redo that we are done manipulating the object.
				NotifyAfterAction(UndoRedoType.RotateAction, new UndoableActionArgs(CurrentContext, null));
			}
			m_BeforeActionSent = false;

			// Sends events that ends updating of selected objects
			SelectionController.CompleteSelection();

			return handled;
		}
		#endregion

		#region "protected members"

		protected virtual bool RotateWithExternalConstraint
		{
			get
			{
				// Subclasses can return false to skip the check for multiple active constraints
				// before rotating.
				return true;
			}
		}

		/// <summary>
		/// Carries out rotation
		/// </summary>
		protected virtual void HandleMouseRotation(IPoint3D rotationStartPoint, IPoint3D rotationEndPoint, IMatrix4x4 freeRotationMatrix)
		{

			int i = 0;
			// The collection is copied to an array for indexed access and for passing to the
			// constraint helpers.
			HierarchyNodeBase[] targetObjects = new HierarchyNodeBase[m_TargetObjects.Count];
			m_TargetObjects.CopyTo(targetObjects, 0);

			// If the guide is activated and we should use it to move objects
			IGuide guide = CurrentContext.ActiveGuide;

			if (guide != null)
			{
				double rotation = 0;
				// Calculate and retrieve the current rotation of the guide
				IPoint3D guideTarget = N3DFactory.PrimitivesFactory.CreatePoint3D(guide.TargetX, guide.TargetY, guide.TargetZ);
				// The guide rotation is measured against the world point cached at mouse-down. The
				// rotation angle applied is returned through 'rotation'.
				IMatrix4x4 matrix = PartLocationCalculator.RotateAlongAxis(guideTarget, guide.GuideVector, GetCachedMouseDownWorldPoint(), rotationStartPoint, rotationEndPoint, m_GuideRotateGain, out rotation);

				// Go through every selected object and apply thetransform to it.
				for (i = 0; i < targetObjects.Length; i++)
				{
					// The cast assumes every target is a part node. PerformSelection collects part
					// nodes only.
					IHierarchyPartNode node = (IHierarchyPartNode)targetObjects[i];

					node.Part.AddWorldTransform(matrix, true);
				}

				// after the operations dump the audits we don't need any
				m_KnowledgeObjectContext.ActiveAttachments.InterpretUsingCurrentLocationsForHierarchyNodes(targetObjects);

				// Update guide triad
				EventHub eventHub = EventHubController.Instance[EventHubKey];
				if (eventHub != null)
				{
					// The triad is given the negated angle so it turns in step with the parts.
					eventHub.Events[typeof (UpdateGuideRotation)].Invoke(this, new UpdateGuideRotation.Arguments(new UpdateGuideRotation.Arguments.Values(guide, -rotation)));
				}
			}
			else
			{
				IList<IConstraint> activeExternalConstraints = m_KnowledgeObjectContext.ConstraintManager.ActiveExternalConstraints;

				// We need to add the constraint processing here since we're not calling the OnProcessMouseMovement

				IHierarchyPartNode partUnderMouse = GetPartUnderMouse();

				// With no part under the cursor the move does nothing, neither constraint handling
				// nor snapping.
				if (partUnderMouse == null)
					return;

				// Only a single active external constraint drives the move. Zero or several fall
				// through to snapping with the free rotation.
				if (activeExternalConstraints.Count == 1)
				{
					IConstraint activeExternalConstraint = activeExternalConstraints[0];

					if (activeExternalConstraint is IPhysicalConstraint)
					{
						ConstraintInteractionHelper.HandlePhysicalConstraintMouseAction(m_KnowledgeObjectContext, targetObjects, rotationStartPoint, rotationEndPoint, null, GetCachedMouseDownWorldPoint(), partUnderMouse, activeExternalConstraint as IPhysicalConstraint);
					}
					else if (activeExternalConstraint is IAnimatedConstraint)
					{
						// The offset covers only the last mouse step, from the previous point to
						// the current one.
						IPoint3D worldOffset = CoordinateConverter.ComputeWorldOffset(LastMousePoint, CurrentMousePoint, CurrentContext.PrimaryViewport.ActiveCamera.Transformation);

						bool success = ConstraintInteractionHelper.HandleAnimatedConstraintMouseAction(m_KnowledgeObjectContext, GetPartUnderMouse(), GetCachedMouseDownWorldPoint(), worldOffset, activeExternalConstraint as IAnimatedConstraint);
						// A tooltip is shown when the animated constraint reports that the part
						// did not move.
						if (!success) ConstraintInteractionHelper.ShowPartDoesNotMoveToolTip(m_KnowledgeObjectContext, InitialMousePoint, targetObjects, activeExternalConstraint as IAnimatedConstraint);
					}
				}
				else
				{
					// We don't have an explicit action defined - try snapping to where we are
					ConstraintInteractionHelper.AddTransformAndTrySnapping(m_KnowledgeObjectContext, partUnderMouse, freeRotationMatrix, targetObjects);
				}
			}
		}

		/// <summary>
		/// Calculate the correct rotation to apply to the selected voxels.
		/// </summary>
		/// <param name="newPoint">The mouse position (in screen space).</param>
		/// <returns>Matrix4x4 containing the new transformation.</returns>
		protected IMatrix4x4 ComputeRotation(System.Drawing.Point newPoint)
		{
			IPoint3D centerOfRotationTranslation = N3DFactory.PrimitivesFactory.CreatePoint3D(-m_RotationCenter.X, -m_RotationCenter.Y, -m_RotationCenter.Z);

			// Calculate the initial starting point on the camera image plane if we haven't done that before...
			if (m_Start3D == null)
			{
				// Screen Y grows downward, so it is negated before mapping into camera space.
				m_Start3D = m_Camera.Transformation.MultiplyPoint(N3DFactory.PrimitivesFactory.CreatePoint3D(InitialMousePoint.X, -InitialMousePoint.Y, 0));
			}

			// Calculate the current position on the camera image plane
			IPoint3D end = m_Camera.Transformation.MultiplyPoint(N3DFactory.PrimitivesFactory.CreatePoint3D(newPoint.X, -newPoint.Y, 0));

			// Get the camera direction and normalize it to have a length of 1
			IPoint3D cameraDirection = m_Camera.Direction;
			cameraDirection.Normalize();

			// Calculate the axis and angle of rotation
			IMatrix4x4 matrix4x4 = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
			// The order must stay translate to origin, rotate, translate back. Otherwise the parts
			// would orbit the world origin instead of their common centre.
			matrix4x4.AddTranslation(centerOfRotationTranslation);

			double angle = 0;
			IPoint3D axisRotationVector;
			IPoint3D distance = N3DFactory.PrimitivesFactory.CreatePoint3D(end.X - m_Start3D.X, end.Y - m_Start3D.Y, end.Z - m_Start3D.Z);

			// The axis is the cross product of the drag vector and the view direction, so it is
			// perpendicular to both. Parts turn as if the drag pushed the near surface sideways.
			axisRotationVector = N3DFactory.PrimitivesFactory.CreatePoint3D(distance.Y * cameraDirection.Z - distance.Z * cameraDirection.Y, distance.Z * cameraDirection.X - distance.X * cameraDirection.Z, distance.X * cameraDirection.Y - distance.Y * cameraDirection.X);
			// A zero drag, or a drag parallel to the view, gives a zero axis that cannot be
			// normalized. The fallback Z axis is paired with angle 0, so that step applies no
			// rotation.
			if (axisRotationVector.X != 0 || axisRotationVector.Y != 0 || axisRotationVector.Z != 0)
			{
				axisRotationVector.Normalize();

				// The angle is twice the drag length in camera space. For example, a drag of (3,
				// 4, 0) gives an angle of 10 in whatever unit AddRotation takes.
				angle = 2 * Math.Sqrt(distance.X * distance.X + distance.Y * distance.Y + distance.Z * distance.Z);
			}
			else
			{
				axisRotationVector.Set(0, 0, 1);
			}

			matrix4x4.AddRotation(axisRotationVector, angle);
			matrix4x4.AddTranslation(m_RotationCenter);

			// Store the new starting position to keep for next mouse move
			m_Start3D = end;

			return matrix4x4;
		}

		protected double ComputeRotationDirectionAndGain(IPoint3D guideDirection, IPoint3D guideTarget)
		{
			// We need to apply extra gain to the degree of rotation about the guide axis as the guide becomes more edge-on to the camera.
			// We can calculate this by finding the angle between the camera vector (which is perpendicular to our field of view) and the guide
			// vector.
			IPoint3D cameraVector = m_Camera.Direction;

			// Project the guide onto the camera plane, then find the resultant as a fraction of the original vector.  This is a value between 0 and 1
			// since the two vectors are at most parallel and at least perpendicular
			double dotProduct = Math.Abs(guideDirection.X * cameraVector.X + guideDirection.Y * cameraVector.Y + guideDirection.Z * cameraVector.Z);

			// Bounds checking to prevent errors by floating point rounding errors
			if (dotProduct > 1)
				dotProduct = 1;

			// Find the angle (in degrees) between the guide's axis and camera plane
			double angleFromPlaneDegs = Math.Asin(dotProduct) * 180 / Math.PI;

			/* Calculate the rotation gain factor in order to maintain constant angular velocity of the mouse IRRESPECTIVE of the angle between the
			 * guide triad and the camera.  Ignore this factor when the guide is a near-exact match to the camera axis.  Remember we need to maintain
			 * perpendicularity between the guide and the camera so the triad will never be skewed more than 90 degrees.
			 */
			double rotation = 1;

			if (angleFromPlaneDegs < 89)
			{
				// Quadratic gain on the angle between the guide and the image plane: 0° gives
				// 49.265, 45° gives 36.35 (49.265 - 10.125 - 2.79), 88° gives about 5.09. At 89°
				// or more the gain stays 1, so it never reaches the curve's negative tail.
				rotation = -0.005 * angleFromPlaneDegs * angleFromPlaneDegs - .062 * angleFromPlaneDegs + 49.265;
			}

			// Mouse dragging (pan) seems to work fine when the guide axis is 90+- 5 degrees away from the camera
			double camGuideAngle = ConstraintCalculator.AngleBetweenVectors(cameraVector, guideDirection);
			// The zoom is not added when the guide is within 5° of the camera direction, or within
			// 5° of the reverse direction (175° to 185°). Every other orientation adds the camera
			// zoom to the gain.
			if (camGuideAngle <= CameraGuideAngleTolerance || Math.Abs(camGuideAngle - ReverseAngle) <= CameraGuideAngleTolerance)
			{
				return rotation;
			}

			// Apply extra gain to a guide pointing towards or away from the camera
			return rotation + m_Camera.Zoom;
		}

		/// <summary>
		///  Put all voxel cubes of all selected parts into a list for synchronous rotation
		/// </summary>
		protected virtual void PrepareVpcsForRotation()
		{
			int i = 0;
			HierarchyNodeBase[] targetObjects = new HierarchyNodeBase[m_TargetObjects.Count];
			m_TargetObjects.CopyTo(targetObjects, 0);

			// The table is cleared so cubes from an earlier drag are not rotated again.
			m_RotatedVPCs.Clear();
			for (i = 0; i < targetObjects.Length; i++)
			{
				AddRotatedVPCs (targetObjects[i], m_RotatedVPCs);
			}
		}

		/// <summary>
		/// Invalidate the display before making changes 
		/// </summary>
		protected void LockDisplay()
		{
			EventHub eventHub = EventHubController.Instance[EventHubKey];
			if (eventHub != null)
			{
				eventHub.Events[typeof (LockDisplay)].Invoke(null, null);
			}
		}

		/// <summary>
		/// Allow displaying again, display a frame
		/// </summary>
		protected void UnlockDisplay()
		{
			EventHub eventHub = EventHubController.Instance[EventHubKey];
			if (eventHub != null)
			{
				eventHub.Events[typeof (UnlockDisplay)].Invoke(null, null);
			}
		}

		#endregion

		// data members:
		protected ICollection m_TargetObjects;
		private IPoint3D m_Start3D;
		private ICamera m_Camera;
		private IViewport m_Viewport;
		protected Hashtable m_RotatedVPCs = new Hashtable();

		private double m_Radius;
		private IPoint3D m_RotationCenter = N3DFactory.PrimitivesFactory.CreatePoint3D(0, 0, 0);
		private double m_GuideRotateGain;
		private bool m_ProcessingMouseEvents;
		private bool m_BeforeActionSent;

		#region "private methods"


		/// <summary>
		/// Gets the radius of all selected parts.
		/// </summary>
		/// <param name="workspaceObject">Workspace part.</param>
		/// <returns>Radius.</returns>
		protected long GetRadius(IWorkspaceObject workspaceObject)
		{
			int tmpXDistance, tmpYDistance, tmpZDistance;
			ICubeInt3D cubeInt3D = workspaceObject.BoundingBox;

			tmpXDistance = (cubeInt3D.MaxPoint.X - cubeInt3D.MinPoint.X);
			tmpYDistance = (cubeInt3D.MaxPoint.Y - cubeInt3D.MinPoint.Y);
			tmpZDistance = (cubeInt3D.MaxPoint.Z - cubeInt3D.MinPoint.Z);

			// Select the longest distance between the bounding box
			return Math.Max(Math.Max(tmpXDistance, tmpYDistance), tmpZDistance) / 2;
		}

		/// <summary>
		/// Collects the selected part nodes as the objects to rotate.
		/// </summary>
		protected virtual void PerformSelection()
		{
			// This acts like topNodes which is only top-visible node ala part node
			m_TargetObjects = CurrentContext.HierarchyRoot.Collect (NodeCollector.Selector.PartNodes & NodeCollector.Selector.SelectedNodes).Values;
		}

		/// <summary>
		/// Gets the radius of all selected parts.
		/// </summary>
		/// <returns>Radius.</returns>
		protected virtual long GetRadius()
		{
			long tmpRadius = 0;

			HierarchyNodeBase[] keys = new HierarchyNodeBase[m_TargetObjects.Count];
			m_TargetObjects.CopyTo(keys, 0);

			foreach (HierarchyNodeBase node in keys)
			{
				long radius = GetMaxRadiusFromNode(node);
				if (radius > tmpRadius)
				{
					tmpRadius = radius;
				}
			}

			return tmpRadius;
		}

		/// <summary>
		/// Applies the guide rotation.
		/// </summary>
		/// <param name="node">Node.</param>
		/// <param name="guide">Guide.</param>
		/// <param name="rotation">The rotation about the guide axis.</param>
		private static void ApplyRotation(HierarchyNodeBase node, IGuide guide, double rotation)
		{
			if (node is HierarchyPartNode)
			{
				IPoint3D guideTarget = N3DFactory.PrimitivesFactory.CreatePoint3D(guide.TargetX, guide.TargetY, guide.TargetZ);
				IMatrix4x4 matrix = PartLocationCalculator.RotateAlongAxis(guideTarget, guide.GuideVector, rotation);

				IPart part = (node as HierarchyPartNode).Part;

				Invariant.ObjectNotNull(part, "RotateTool.ApplyRotation->part");

				part.AddWorldTransform(matrix, true);
			}
			else if (node is HierarchyBranchNode)
			{
				HierarchyBranchNode partList = node as HierarchyBranchNode;

				foreach (HierarchyNodeBase tmpPartNode in partList.Children.Values)
				{
					ApplyRotation(tmpPartNode, guide, rotation);
				}
			}
		}

		/// <summary>
		/// Gets the world position.
		/// </summary>
		/// <param name="screenCoordinates">Point.</param>
		/// <returns>World position.</returns>
		private IPoint3D GetWorldPosition(System.Drawing.Point screenCoordinates)
		{
			IPoint3D global;

			IPoint3D local = m_Camera.Transformation.MultiplyPoint(N3DFactory.PrimitivesFactory.CreatePoint3D(screenCoordinates.X, screenCoordinates.Y, 0));
			global = local.Add(m_Camera.Target);

			return global;
		}

		/// <summary>
		/// Gets the max radius from the nodes.
		/// </summary>
		/// <param name="node">Node.</param>
		/// <returns>Max radius.</returns>
		private long GetMaxRadiusFromNode(HierarchyNodeBase node)
		{
			long radius = 0;

			if (node is HierarchyBranchNode)
			{
				foreach (HierarchyNodeBase part in (node as HierarchyBranchNode).Children.Values)
				{
					long r = GetMaxRadiusFromNode(part);
					// Keeps the largest radius found among the branch's leaves.
					radius = radius < r ? r : radius;
				}
			}
			else
			{
				radius = GetRadius((node as HierarchyPartNode).Part);
			}

			return radius;
		}

		/// <summary>
		/// Finds the collision point by making intersection with the screen sphere and the given ray.
		/// </summary>
		/// <param name="rayO">RayO.</param>
		/// <param name="rayDirection">RayDirection.</param>
		/// <param name="centre">Centre.</param>
		/// <param name="radius">Radius.</param>
		/// <returns>Collision point.</returns>
		private IPoint3D FindCollisionPoint(IPoint3D rayO, IPoint3D rayDirection, IPoint3D centre, double radius)
		{
			// The ray equation is solved as t² + a·t + b = 0, which assumes rayDirection has unit
			// length. 'a' is the linear term and 'b' the squared distance to the centre minus the
			// squared radius.
			double a = 2 * (rayDirection.X * (rayO.X - centre.X) + rayDirection.Y * (rayO.Y - centre.Y) + rayDirection.Z * (rayO.Z - centre.Z));
			double b = Math.Pow(rayO.X - centre.X, 2) + Math.Pow(rayO.Y - centre.Y, 2) + Math.Pow(rayO.Z - centre.Z, 2) - Math.Pow(radius, 2);

			double discriminant = Math.Pow(a, 2) - 4 * b;

			IPoint3D result = null;
			if (discriminant > 0)
			{
				double t1 = (-a + Math.Sqrt(discriminant)) / 2;
				double t2 = (-a - Math.Sqrt(discriminant)) / 2;

				// If either root is negative the ray origin lies inside the sphere, and the origin
				// itself is returned.
				if (t1 < 0 || t2 < 0)
				{
					result = rayO;
				}
				else if (t1 < t2)
				{
					result = N3DFactory.PrimitivesFactory.CreatePoint3D(rayO.X + rayDirection.X * (t1), rayO.Y + rayDirection.Y * (t1), rayO.Z + rayDirection.Z * (t1));
				}
				else
				{
					result = N3DFactory.PrimitivesFactory.CreatePoint3D(rayO.X + rayDirection.X * (t2), rayO.Y + rayDirection.Y * (t2), rayO.Z + rayDirection.Z * (t2));
				}
			}
			else if (discriminant == 0)
			{
				// The discriminant is zero here: the ray touches the sphere at one point.
				double t = (-a + Math.Sqrt(discriminant)) / 2;
				if (t >= 0)
				{
					result = N3DFactory.PrimitivesFactory.CreatePoint3D(rayO.X + rayDirection.X * (t), rayO.Y + rayDirection.Y * (t), rayO.Z + rayDirection.Z * (t));
				}
				else
				{
					result = rayO;
				}
			}
			else
			{
				// A negative discriminant means the ray misses the sphere.
				result = null;
			}

			return result;
		}

		/// <summary>
		/// Compute the centre of rotation for a set of parts.
		/// </summary>
		private void ComputeRotationCenter()
		{
			// Gather together a set of all points that make up all the bounding boxes (this catches rotation about the group axis
			List<IPoint3D> bbPoints = new List<IPoint3D>();
			foreach (IHierarchyNode part in m_TargetObjects)
			{
				IHierarchyPartNode hierarchyPart = (part as IHierarchyPartNode);
				// The selection must contain part nodes only, because the corners come from each
				// part's voxel cube.
				Invariant.ObjectNotNull(hierarchyPart, "selected part in rotation tool");

				bbPoints.AddRange(GetPartBoundingBoxCorners(hierarchyPart));
			}

			// Search for the extrema in (X, Y, Z) space
			double minX = Double.MaxValue;
			double minY = Double.MaxValue;
			double minZ = Double.MaxValue;
			double maxX = Double.MinValue;
			double maxY = Double.MinValue;
			double maxZ = Double.MinValue;

			foreach (IPoint3D point in bbPoints)
			{
				minX = (point.X < minX) ? point.X : minX;
				minY = (point.Y < minY) ? point.Y : minY;
				minZ = (point.Z < minZ) ? point.Z : minZ;

				maxX = (point.X > maxX) ? point.X : maxX;
				maxY = (point.Y > maxY) ? point.Y : maxY;
				maxZ = (point.Z > maxZ) ? point.Z : maxZ;
			}

			// Use the mid-point between the extrema as the center of rotation
			m_RotationCenter = N3DFactory.PrimitivesFactory.CreatePoint3D((maxX + minX) / 2, (maxY + minY) / 2, (maxZ + minZ) / 2);
		}

		/// <summary>
		/// Calculate the world-space points of the corners of a selected part.    
		/// </summary>
		/// <param name="part">A selected part.</param>
		/// <returns>List of world-space points.</returns>
		private IList<IPoint3D> GetPartBoundingBoxCorners(IHierarchyPartNode part)
		{
			// Pre-conditions
			Precondition.ArgumentNotNull(part, "part");

			List<IPoint3D> corners = new List<IPoint3D>();

			IWorkspaceObject workspaceObject = part.Part;

			foreach (IVector4 corner in Hack.GetVpc (workspaceObject).GetCornerPoints())
			{
				corners.Add(N3DFactory.PrimitivesFactory.CreatePoint3D(corner.X, corner.Y, corner.Z));
			}

			return corners;
		}
		#endregion private methods

	} // public class RotateTool
} // namespace RallaLia.PKM.Framework.Interaction
