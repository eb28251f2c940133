/*
 * Lets the user place a callout by pressing on the primary canvas and releasing where the box
 * should go. MouseDown picks the object under the cursor and stores the hierarchy node to annotate
 * in m_Node. While m_Node is set and has a parent, MouseMove invalidates the area between the
 * press and the previous point, and OnDisplayUpdated draws a connector-coloured line from the
 * press to the cursor. MouseUp creates the callout centred on the release point, then selects and
 * focuses it. It also stops the line drawing and clears m_Node, so only a release that follows an
 * accepted press does anything.
 */
using System;
using System.Collections.Generic;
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
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.N3DServices;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.UserInterface.Controls;
using IViewport = RallaLia.Extensibility.KnowledgeObject.IViewport;

namespace RallaLia.PKM.Framework.Interaction
{
	public class CalloutTool : InteractionTool
	{
		/// <summary>
		/// Taken from the context at construction; MouseUp uses it to create the callout and look
		/// it up again.
		/// </summary>
		private ICalloutManager m_CalloutManager;
		private string m_CalloutId;
		/// <summary>
		/// Node the new callout is attached to. It is non-null only between MouseDown and the end
		/// of MouseUp, and that gates MouseMove, OnDisplayUpdated and MouseUp.
		/// </summary>
		private IHierarchyNode m_Node;
		private IPart m_TargetPart;
		/// <summary>
		/// 3D point hit by the pick in MouseDown, passed to the callout as its anchor; it stays
		/// null when nothing was hit.
		/// </summary>
		private IPoint3D m_TargetPoint;

		public CalloutTool(IKnowledgeObjectContext knowledgeObjectContext)
			: base(knowledgeObjectContext)
		{
			Precondition.Check(knowledgeObjectContext != null, "Must create CalloutTool with a valid KnowledgeObjectContext.");

			m_CalloutManager = knowledgeObjectContext.CalloutManager;
		}

		public override void Dispose()
		{
			m_CalloutManager = null;
			m_CalloutId = null;
			m_Node = null;
			m_TargetPoint = null;
			base.Dispose();
		}

		public override bool MouseDown(MouseState mouseState)
		{
			Precondition.ArgumentNotNull(mouseState, "mouseState");

			// Presses on any other canvas are ignored and leave m_Node null, so the matching
			// MouseUp does nothing.
			if (CurrentContext.RenderCanvas != CurrentContext.PrimaryCanvas)
			{
				return false;
			}
			base.MouseDown(mouseState);

			// MouseUp clears m_Node at its end, so a non-null value here means the previous press
			// was never completed.
			Precondition.Check(m_Node == null, "m_Node is not reset.");
			// Re-subscribes the line-drawing listener that the previous MouseUp removed, and
			// clears the previous pick.
			ResetCalloutTool();

			m_TargetPoint = null;
			IWorkspaceObject target;
			IViewport activeViewport = CurrentContext.ActiveViewport;
			// The overscaled items are hidden only for the pick, and the finally block shows them
			// again even if the selection throws.
			activeViewport.HideOverscaledVPCs();
			try
			{
				target = (CurrentContext.ActiveConfiguration.Workspace as IWorkspace).SelectWorkspaceObject(mouseState.Point, out m_TargetPoint);
			}
			finally
			{
				activeViewport.ShowOverscaledVPCs();
			}
			// With nothing under the cursor, the callout is attached to the hierarchy root.
			IHierarchyNode branchOrRoot = CurrentContext.HierarchyRoot;
			if (target != null)
			{
				IHierarchyPartNode part = CurrentContext.KnowledgeObject.AvailableParts.GetPart(target);
				if (part != null)
				{
					m_TargetPart = part.Part;
					branchOrRoot = part;
				}

				// A part inside a locked assembly is replaced by that assembly's root node, so the
				// callout annotates the whole assembly.
				if (branchOrRoot.IsLocked)
				{
					branchOrRoot = branchOrRoot.LockedAssemblyRoot;
				}
			}

			m_Node = branchOrRoot;
			return false;
		}

		public override bool MouseUp(MouseState mouseState)
		{
			Precondition.ArgumentNotNull(mouseState, "mouseState");

			base.MouseUp(mouseState);

			if (m_Node == null)
			{
				return false;
			}

			EventHub theEventHub = EventHubController.Instance[this.EventHubKey];

			try
			{
				if (theEventHub != null)
				{
					// The display stays locked for every update below and is unlocked in the
					// finally block, so the callout, the events and the repaint appear together.
					theEventHub.Events[typeof(LockDisplay)].Invoke(this, null);
				}

				Invariant.Check(CurrentContext.RenderCanvas is Control, "Unsupported type");

				// A non-root branch node is swapped for the node associated with the picked part.
				if (m_Node is HierarchyBranchNode && !m_Node.IsRoot)
				{
					m_Node = m_TargetPart.AssociatedHierarchyNode;
				}

				Point point = mouseState.Point;
				// The box is centred on the release point. For example, with a default size of 200
				// by 100 and a release at (300, 150), its top-left corner is (200, 100).
				m_CalloutId = m_CalloutManager.CreateNewCallout(CurrentContext.RenderCanvas as Control, m_Node, m_TargetPoint,
					new System.Drawing.Point(
						point.X - (m_CalloutManager.DEFAULT_CALLOUTBOX_WIDTH / 2),
						point.Y - (m_CalloutManager.DEFAULT_CALLOUTBOX_HEIGHT / 2)),
					new Size(m_CalloutManager.DEFAULT_CALLOUTBOX_WIDTH, m_CalloutManager.DEFAULT_CALLOUTBOX_HEIGHT),
					null, null, m_TargetPart);

				Postcondition.Check(m_CalloutId != null, "Could not create callout");

				ICallout callout = null;
				// Shown, enabled and focused so the user can type into it at once.
				if (m_CalloutId != null)
				{
					callout = m_CalloutManager.Callouts.Get(m_CalloutId);
					callout.IsVisible = true;
					callout.Enable();
					callout.Control.Focus();
				}

				if (theEventHub != null)
				{
					if (callout != null)
					{
						// Announced as a selection holding just the new callout.
						theEventHub.Events[typeof(CalloutSelected)].Invoke(this, new CalloutSelected.Arguments(new CalloutSelected.Arguments.Values(
							new List<ICallout>(new ICallout[] { callout })
						)));
					}

					theEventHub.Events[typeof(ContextModified)].Invoke(this,
						new ContextModified.Arguments(new ContextModified.Arguments.Values(CurrentContext, true)));

					// Stops the rubber-band line; ResetCalloutTool adds the listener back on the
					// next press.
					theEventHub.Events[typeof(DisplayUpdated)].RemoveListener(
						new DisplayUpdated.Delegate(this.OnDisplayUpdated));

					// A full repaint erases the line that was drawn directly onto the control.
					theEventHub.Events[typeof(InvalidateRegion)].Invoke(this, InvalidateRegion.InvalidateAll);
				}
			}
			finally
			{
				if (theEventHub != null)
				{
					theEventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
				}
			}
			// Reached only when no exception escaped. Clearing it ends the drag, so MouseMove and
			// OnDisplayUpdated stop drawing.
			m_Node = null;
			return true;
		}

		public override bool MouseMove(MouseState mouseState)
		{
			Precondition.ArgumentNotNull(mouseState, "mouseState");

			base.MouseMove(mouseState);

			// Root nodes have no parent, so a press on empty space draws no line.
			if (m_Node != null && m_Node.Parent != null)
			{
				// Invalidates the bounding box of the press and previous points, widened by one
				// pixel on each side. A press at (10, 20) and a previous point of (4, 30) give x
				// 3, y 19, width 8, height 12.
				Invariant.Check(CurrentContext.RenderCanvas is Control, "Render canvas is not control.");
				(CurrentContext.RenderCanvas as Control).Invalidate(new System.Drawing.Region(
					new RectangleF(
						Math.Min(InitialMousePoint.X, LastMousePoint.X) - 1, Math.Min(InitialMousePoint.Y, LastMousePoint.Y) - 1,
						Math.Abs(InitialMousePoint.X - LastMousePoint.X) + 2, Math.Abs(InitialMousePoint.Y - LastMousePoint.Y) + 2)
				));
			}
			return true;
		}

		protected override void OnRegisterEvents(EventHub eventHub)
		{
			base.OnRegisterEvents(eventHub);
			// Subscribed while the tool is registered with the hub; OnUnregisterEvents removes it
			// again.
			eventHub.Events[typeof(DisplayUpdated)].AddListener(new DisplayUpdated.Delegate(this.OnDisplayUpdated));
		}

		protected override void OnUnregisterEvents(EventHub eventHub)
		{
			eventHub.Events[typeof(DisplayUpdated)].RemoveListener(new DisplayUpdated.Delegate(this.OnDisplayUpdated));
			base.OnUnregisterEvents(eventHub);
		}

		/// <summary>
		/// After each display update, paints the drag line straight onto the control through a
		/// graphics object created for it, so the line sits on top of the freshly drawn scene.
		/// </summary>
		private void OnDisplayUpdated(object sender, DisplayUpdated.Arguments arguments)
		{
			if (m_Node != null && m_Node.Parent != null)
			{
				DisplayUpdated.Arguments.Values arguValues = arguments.ValueObject;
				Pen pen = new Pen(CalloutConnector.DefaultLineColor, CalloutConnector.DefaultLineWidth);
				pen.DashStyle = DashStyle.Solid;

				using (Graphics graphics = arguValues.Control.CreateGraphics())
				{
					// SourceCopy writes the pen colour over the pixels instead of blending with
					// them.
					graphics.CompositingMode = CompositingMode.SourceCopy;
					graphics.DrawLine(pen, InitialMousePoint, CurrentMousePoint);
				}
			}
		}

		private void ResetCalloutTool()
		{
			EventHub theEventHub = EventHubController.Instance[this.EventHubKey];
			if (theEventHub != null)
			{
				// Removing before adding re-subscribes the handler after MouseUp removed it.
				theEventHub.Events[typeof(DisplayUpdated)].RemoveListener(new DisplayUpdated.Delegate(this.OnDisplayUpdated));
				theEventHub.Events[typeof(DisplayUpdated)].AddListener(new DisplayUpdated.Delegate(this.OnDisplayUpdated));
			}
			m_TargetPoint = null;
			m_TargetPart = null;
		}
	}
}
