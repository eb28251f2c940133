using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.JulietApplication.UserInterface.Components;
using RallaLia.PKM.Licensing;
using RallaLia.PKM.N3DServices;
using Workspace = RallaLia.PKM.JulietApplication.UserInterface.Components.Workspace;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints
{
	/// <summary>
	/// Manages the constraint gizmos in a workspace.
	/// </summary>
	internal class ConstraintGizmoView : SimpleEventAwareBase
	{
		/// <summary>
		/// Cleared in Dispose; the event handlers and the size handler below read it without a null
		/// check, so they must not run after disposal.
		/// </summary>
		private Workspace m_ParentWorkspace;

		// dictionary of the gizmos/controls to affect the constraints
		private Dictionary<IConstraint, ConstraintGizmoSet> m_Gizmos = new Dictionary<IConstraint, ConstraintGizmoSet>();

		// the event firing manager
		private EventFiringManager m_EventFiringManager;

		// the constraint in edit
		private IPhysicalConstraint m_EditingConstraint;

		// the N3D factory
		private static I3DFactory m_N3DFactory = KnowledgeObjectContext.N3DFactory;

		#region Public Methods

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="parent">The parent workspace.</param>
		public ConstraintGizmoView(Workspace parent)
		{
			// Throws before any subscription is made, so a failed construction leaves no handler
			// attached to the workspace.
			Precondition.ArgumentNotNull(parent, "parent workspace at GridManager's constructor");

			m_ParentWorkspace = parent;
			parent.EditingConstraintChanged += new EventHandler(OnEditingConstraintChanged);
			parent.RenderCanvas.BufferPainting += new PaintEventHandler(OnRenderCanvasPaint);
			parent.RenderCanvas.SizeChanged += OnWorkspaceSizeChanged;

			// Created before registering with the hub so that hub events arriving straight away
			// can already request invalidation.
			m_EventFiringManager = new EventFiringManager(this, parent.EventHubKey);

			this.RegisterForEventNotification(parent.EventHubKey);
			// The dictionary is still empty here, so this sets no size; each gizmo created later
			// takes the workspace size in CreateNewGizmo.
			UpdateScreenSize(m_ParentWorkspace.Size);
		}

		public override void Dispose()
		{
			// Runs before the workspace is cleared, so a hub event cannot reach a handler that
			// reads a null workspace.
			UnregisterForEventNotification(EventHubKey);

			if (m_ParentWorkspace != null)
			{
				// Removing a new delegate works because delegate equality compares target and
				// method, not instance.
				m_ParentWorkspace.EditingConstraintChanged -= new EventHandler(OnEditingConstraintChanged);
				m_ParentWorkspace.RenderCanvas.BufferPainting -= new PaintEventHandler(OnRenderCanvasPaint);
				m_ParentWorkspace.RenderCanvas.SizeChanged -= OnWorkspaceSizeChanged;
				m_ParentWorkspace = null;
			}

			base.Dispose();
		}

		/// <summary>
		/// Gets the gizmo set for a specified constraint.
		/// </summary>
		public ConstraintGizmoSet GetConstraintVisuals(IConstraint constraint)
		{
			// Callers must check HasConstraintVisuals first; an unknown constraint fails this
			// check rather than throwing KeyNotFoundException.
			Invariant.Check(m_Gizmos.ContainsKey(constraint), "invalid constraint");
			return m_Gizmos[constraint];
		}

		public bool HasConstraintVisuals(IConstraint constraint)
		{
			Precondition.ArgumentNotNull(constraint, "constraint");
			Invariant.ObjectNotNull(m_Gizmos, "m_Gizmos");
			return m_Gizmos.ContainsKey(constraint);
		}


		/// <summary>
		/// Only sets the flag on existing sets; a set created afterwards keeps its own default
		/// until this is called again.
		/// </summary>
		public void SetModelMode(bool modelMode)
		{
			Invariant.ObjectNotNull(m_Gizmos, "m_Gizmos");
			foreach (ConstraintGizmoSet gizmoSet in m_Gizmos.Values)
			{
				gizmoSet.IsInModelEditMode = modelMode;
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Registers the interest of events.
		/// </summary>
		/// <param name="eventHub">The event hub.</param>
		/// <exception cref="ArgumentNullException">If the <see cref="EventHub"/> is null.</exception>
		protected override void OnRegisterEvents(EventHub eventHub)
		{
			Precondition.ArgumentNotNull(eventHub,
				   "eventHub in GridManager.OnRegisterEvents");

			base.OnRegisterEvents(eventHub);

			eventHub.RegisterAsListenerForEvent(
				typeof(CameraTransformChanged), new CameraTransformChanged.Delegate(OnCameraTransformChanged));

			eventHub.RegisterAsListenerForEvent(
				typeof(ConstraintChanged), new ConstraintChanged.Delegate(OnConstraintChanged));

			eventHub.RegisterAsListenerForEvent(
				typeof(ConfigurationChanged), new ConfigurationChanged.Delegate(OnConfigurationChanged));

			eventHub.RegisterAsListenerForEvent(
				typeof(HierarchyNodeMoved), new HierarchyNodeMoved.Delegate(OnHierarchyNodeMoved));
		}

		/// <summary>
		/// Unregisters the interest of events.
		/// </summary>
		/// <param name="eventHub">The event hub.</param>
		protected override void OnUnregisterEvents(EventHub eventHub)
		{
			Precondition.ArgumentNotNull(eventHub,
				"eventHub in GridManager.OnUnregisterEvents");

			base.OnUnregisterEvents(eventHub);

			eventHub.UnRegisterAsListenerForEvent(
				typeof(CameraTransformChanged), new CameraTransformChanged.Delegate(OnCameraTransformChanged));

			eventHub.UnRegisterAsListenerForEvent(
				typeof(ConstraintChanged), new ConstraintChanged.Delegate(OnConstraintChanged));

			eventHub.UnRegisterAsListenerForEvent(
				typeof(ConfigurationChanged), new ConfigurationChanged.Delegate(OnConfigurationChanged));

			eventHub.UnRegisterAsListenerForEvent(
				typeof(HierarchyNodeMoved), new HierarchyNodeMoved.Delegate(OnHierarchyNodeMoved));
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Gizmos need the canvas size to project to screen; redraw everything because every handle
		/// moves when the view resizes.
		/// </summary>
		private void OnWorkspaceSizeChanged(object sender, EventArgs e)
		{
			UpdateScreenSize(m_ParentWorkspace.RenderCanvas.Size);

			m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
		}

		/// <summary>
		/// Called back on the render canvas' BufferPainting event.
		/// </summary>
		private void OnRenderCanvasPaint(object sender, PaintEventArgs e)
		{
			// A zero-sized view has no valid projection, so nothing is drawn while the workspace
			// is minimised or collapsed.
			if (m_ParentWorkspace.Width > 0 && m_ParentWorkspace.Height > 0)
			{
				// Transforms are refreshed on every paint so handles follow parts that moved
				// without a camera or constraint event.
				UpdateGizmoTransforms();

				foreach (ConstraintGizmoSet gizmoSet in m_Gizmos.Values)
				{
					if (gizmoSet.AssociatedConstraint.Visible)
					{
						gizmoSet.Paint(e.Graphics);
					}
				}
			}
		}

		/// <summary>
		/// Called when the editing constraint is changed.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event argument.</param>
		private void OnEditingConstraintChanged(object sender, EventArgs e)
		{
			// The previous constraint is dropped only if it is no longer in the manager, for
			// example an edit that was cancelled before the constraint was added.
			if (m_EditingConstraint != null)
			{
				if (!m_ParentWorkspace.KnowledgeObjectContext.ConstraintManager.ConstraintExists(m_EditingConstraint))
				{
					m_Gizmos.Remove(m_EditingConstraint);
				}

				m_EditingConstraint = null;
			}
			if (m_ParentWorkspace.ConstraintInEdit != null)
			{
				m_EditingConstraint = m_ParentWorkspace.ConstraintInEdit;

				// An edited constraint that is already registered keeps its existing set; a new
				// one gets a set before it exists in the manager.
				if (!m_Gizmos.ContainsKey(m_EditingConstraint))
				{
					CreateNewGizmo(m_EditingConstraint);
				}
			}
		}

		/// <summary>
		/// Updates the camera and object transforms of the constraint gizmos.
		/// </summary>
		private void UpdateGizmoTransforms()
		{
			if (m_ParentWorkspace.Width > 0 && m_ParentWorkspace.Height > 0)
			{
				// get the camera transform
				IMatrix4x4 cameraTransform =
					m_ParentWorkspace.KnowledgeObjectContext.PrimaryViewport.ActiveCamera.Transformation;

				// Hidden constraints are skipped, so their transforms may be stale until they
				// become visible and are painted again.
				foreach (ConstraintGizmoSet gizmo in m_Gizmos.Values)
				{
					if (gizmo.AssociatedConstraint.Visible)
					{
						gizmo.CameraTransform = cameraTransform;

						gizmo.UpdateObjectTransforms();
					}
				}
			}
		}

		/// <summary>
		/// Updates the camera transform of the constraint gizmos.
		/// </summary>
		private void UpdateCameraTransform(IMatrix4x4 cameraTransform)
		{
			Precondition.ObjectNotNull(m_ParentWorkspace, "m_ParentWorkspace");

			foreach (ConstraintGizmoSet gizmoSet in m_Gizmos.Values)
			{
				if (gizmoSet.AssociatedConstraint.Visible)
				{
					gizmoSet.CameraTransform = cameraTransform;
				}
			}
		}

		/// <summary>
		/// Applies only to existing sets; new sets read the size themselves when they are created.
		/// </summary>
		private void UpdateScreenSize(System.Drawing.Size size)
		{
			foreach (ConstraintGizmoSet gizmoSet in m_Gizmos.Values)
			{
				gizmoSet.ScreenSize = size;
			}
		}

		/// <summary>
		/// Called when the active camera transform is changed.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="args">The event argument.</param>
		private void OnCameraTransformChanged(object sender, CameraTransformChanged.Arguments args)
		{
			IKnowledgeObjectContext koc = m_ParentWorkspace.KnowledgeObjectContext;
			// Changes to other cameras are ignored; only the primary viewport's active camera
			// drives the handles.
			if (koc != null
				&& args.ValueObject.Camera == koc.PrimaryViewport.ActiveCamera)
			{
				UpdateCameraTransform(args.ValueObject.NewTransformation);
			}
		}

		/// <summary>
		/// Called when a constraint is changed.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="args">The event argument.</param>
		private void OnConstraintChanged(object sender, ConstraintChanged.Arguments args)
		{
			// Other actions, such as edits, need no rebuild because transforms are re-read on each
			// paint.
			switch (args.ValueObject.Action)
			{
				case ConstraintChanged.Action.Added:
					CreateConstraintGizmos(args.ValueObject.Constraints);
					break;

				case ConstraintChanged.Action.Removed:
					RemoveConstraintGizmos(args.ValueObject.Constraints);
					break;
			}
		}

		/// <summary>
		/// Removes the constraint gizmos.
		/// </summary>
		private void RemoveConstraintGizmos(IEnumerable<IConstraint> constraints)
		{
			foreach (IConstraint constraint in constraints)
			{
				// Removing a key that is not present is a no-op, so non-physical constraints need
				// no filter here.
				m_Gizmos.Remove(constraint);
			}
		}

		/// <summary>
		/// Configure constraint gizmos for a list of constraint.
		/// </summary>
		private void CreateConstraintGizmos(IEnumerable<IConstraint> constraints)
		{
			foreach (IConstraint constraint in constraints)
			{
				// Only physical constraints get gizmos; others are skipped silently.
				if (constraint is IPhysicalConstraint && !m_Gizmos.ContainsKey(constraint))
				{
					CreateNewGizmo(constraint as IPhysicalConstraint);
				}
			}
		}

		/// <summary>
		/// Called when the configuration is changed.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="args">The event argument.</param>
		private void OnConfigurationChanged(object sender, ConfigurationChanged.Arguments args)
		{
			// remove the old gizmo controls
			m_Gizmos.Clear();

			// add back the new gizmo controls
			foreach (IConstraint constraint in args.ValueObject.Configuration.ParentContext.ConstraintManager.AvailableConstraints)
			{
				// Rebuilt from the new configuration's own manager, so gizmos from the previous
				// configuration never survive.
				if (constraint is IPhysicalConstraint)
				{
					CreateNewGizmo(constraint as IPhysicalConstraint);
				}
			}
		}

		/// <summary>
		/// Dictionary.Add throws on a duplicate key; callers must make sure the constraint has no
		/// set yet.
		/// </summary>
		private void CreateNewGizmo(IPhysicalConstraint constraint)
		{
			ConstraintGizmoSet gizmoCollection = new ConstraintGizmoSet(
				constraint,
				new ConstraintUtility(
				this,
				m_ParentWorkspace.KnowledgeObjectContext,
				constraint));

			// Takes the active viewport's camera, while updates later follow the primary
			// viewport's camera.
			gizmoCollection.CameraTransform =
				m_ParentWorkspace.KnowledgeObjectContext.ActiveViewport.ActiveCamera.Transformation;

			gizmoCollection.ScreenSize = m_ParentWorkspace.Size;

			m_Gizmos.Add(constraint, gizmoCollection);
		}

		/// <summary>
		/// Moving a part shifts the handles of the constraint being edited, so the whole view is
		/// repainted only while an edit is open.
		/// </summary>
		private void OnHierarchyNodeMoved(object sender, HierarchyNodeMoved.Arguments args)
		{
			if (m_EditingConstraint != null)
			{
				m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
			}
		}
		#endregion
	}
}
