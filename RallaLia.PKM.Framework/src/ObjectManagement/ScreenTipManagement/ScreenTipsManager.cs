/*
 * Shows a screen-tips box over a canvas for a hierarchy node and ties that box to a knowledge
 * object context. There are two modes: the two-argument constructor binds a context and canvas at
 * once, while the parameterless constructor waits for ContextActivated and ContextClosed events to
 * build and tear down the box. RegisterForEventNotification subscribes to visibility events, and
 * in dynamic mode also to the context events. DisplayScreenTips builds the list of nodes to
 * describe by climbing locked ancestors, then refills and shows the box, and leaving the canvas
 * hides it. Dispose unregisters, disposes the box and detaches the canvas handler, and a second
 * Dispose throws.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.ScreenTipManagement
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using RallaLia.Extensibility.KnowledgeObject;
	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.Events;
	using RallaLia.PKM.Framework.Events;
	using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
	using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

	public class ScreenTipsManager : IEventAware, IDisposable
	{
		/// <summary>
		/// Msg to show when an AssemblyToolTipType enum is not DisplayMetadata or DisplayBoth. 
		/// </summary>
		private static readonly string NotValidType = "The locked assembly tooltip type is not a valid type.";

		private const int BOX_OFFSET_X = 12;
		private const int BOX_OFFSET_Y = 12;
		private const int SCREENTIPS_OFFSET_FROM_BORDER = 20;
		private const double SHOW_DELAY = 700;

		/// <summary>
		/// True only when built by the parameterless constructor; it decides whether context events
		/// are subscribed and whether the context handlers accept a call.
		/// </summary>
		private bool m_DynamicConfigurationMode = false;
		private string m_NodeID;
		/// <summary>
		/// Node shown last; DisplayScreenTips compares against it to skip refilling the same node
		/// while the box is still visible.
		/// </summary>
		private string m_LastNodeID;
		private bool m_OrderLabels = false;
		private object m_EventHubKey;
		private IKnowledgeObjectContext m_KnowledgeObjectContext = null;
		private ScreenTipsBox m_ScreenTipsBox;
		private Control m_Canvas;
		private bool m_IsDisposed = false;
		/// <summary>
		/// Location stored by DisplayScreenTips and applied to the box by ShowScreenTipsBox.
		/// </summary>
		private Point m_BoxLocation = new Point(0, 0);
		private bool m_IgnoreHiddenLabels = false;


		/// <summary>
		/// In static mode this comes from the context at construction, and
		/// RegisterForEventNotification replaces it.
		/// </summary>
		public object EventHubKey
		{
			get 
			{
				if(m_IsDisposed) { throw new ObjectDisposedException(string.Empty); }
				return m_EventHubKey;
			}
		}

		/// <summary>
		/// Returns the current knowledge object context for this configuration control.
		/// Disposal of the/a Knowledge Object Context is controlled by event notification, in dynamic configuration mode.
		/// </summary>
		public IKnowledgeObjectContext KnowledgeObjectContext
		{
			get
			{	
				if(m_IsDisposed) { throw new ObjectDisposedException(string.Empty); }

				return m_KnowledgeObjectContext;
			}
		}
		public ScreenTipsBox ScreenTipsBox
		{
			get
			{	
				if(m_IsDisposed) { throw new ObjectDisposedException(string.Empty); }

				return m_ScreenTipsBox;
			}
		}

		/// <summary>
		/// Read on each refill, so a change does not affect a box already showing until the next
		/// node is displayed.
		/// </summary>
		public bool OrderLabels
		{
			get
			{
				if(m_IsDisposed) { throw new ObjectDisposedException(string.Empty); }

				return m_OrderLabels;
			}
			set
			{
				if(m_IsDisposed) { throw new ObjectDisposedException(string.Empty); }

				m_OrderLabels = value;
			}
		}

		public bool IsDisposed
		{
			get{ return m_IsDisposed; }
		}

		/// <summary>
		/// if true, then hidden labels will be ignored.
		/// </summary>
		public bool IgnoreHiddenLabels
		{
			// Unlike most members this has no disposal check, and it is read only at the next
			// refill.
			get{ return m_IgnoreHiddenLabels; }
			set{ m_IgnoreHiddenLabels = value; }
		}


		/// <summary>
		/// Uses the context's PrimaryCanvas; if that is not a Control the cast gives null and the
		/// canvas precondition rejects it.
		/// </summary>
		public ScreenTipsManager(IKnowledgeObjectContext knowledgeObjectContext)
			: this(knowledgeObjectContext, knowledgeObjectContext.PrimaryCanvas as Control)
		{
		}
		/// <summary>
		/// The context must be the concrete KnowledgeObjectContext because the event hub key is
		/// read from it. The box starts hidden and disabled, and only a ChangeScreenTipsVisibility
		/// event changes Enabled.
		/// </summary>
		public ScreenTipsManager(IKnowledgeObjectContext knowledgeObjectContext, Control canvas)
		{
			Precondition.ArgumentNotNull(knowledgeObjectContext, @"knowledgeObjectContext");
			Precondition.Check(knowledgeObjectContext is KnowledgeObjectContext, @"Unsupported type");
			Precondition.ArgumentNotNull(canvas, @"canvas");

			m_KnowledgeObjectContext = knowledgeObjectContext;
			m_EventHubKey = (knowledgeObjectContext as KnowledgeObjectContext).EventHubKey;
			m_DynamicConfigurationMode = false;
			m_Canvas = canvas;
			m_Canvas.MouseLeave += new System.EventHandler(RenderCanvasMouseLeave);

			m_ScreenTipsBox = new ScreenTipsBox(m_KnowledgeObjectContext, m_Canvas);
			m_ScreenTipsBox.Hide();
			m_ScreenTipsBox.Enabled = false;
		}

		/// <summary>
		/// No context, canvas or box exist until OnContextActivated runs, so DisplayScreenTips must
		/// wait for activation.
		/// </summary>
		public ScreenTipsManager()
		{
			m_DynamicConfigurationMode = true;
		}

		public void RegisterForEventNotification(object eventHubKey)
		{
			if(m_IsDisposed) { throw new ObjectDisposedException(string.Empty); }

			// Keys are compared by reference, so moving to a different hub first unregisters from
			// the old one while it is still stored in m_EventHubKey.
			if(m_EventHubKey != null && m_EventHubKey != eventHubKey)
			{
				UnregisterForEventNotification(m_EventHubKey);
			}

			m_EventHubKey = eventHubKey;

			if(m_DynamicConfigurationMode)
			{
				EventHubController.Instance[m_EventHubKey].RegisterAsListenerForEvent(typeof(ContextActivated), new ContextActivated.Delegate(OnContextActivated));
				EventHubController.Instance[m_EventHubKey].RegisterAsListenerForEvent(typeof(ContextClosed), new ContextClosed.Delegate(OnContextClosed));
			}

			EventHubController.Instance[m_EventHubKey].RegisterAsListenerForEvent(
				typeof(ChangeScreenTipsVisibility), 
				new ChangeScreenTipsVisibility.Delegate(ChangeScreenTipsVisibilityHandler));
			EventHubController.Instance[m_EventHubKey].RegisterAsListenerForEvent(
				typeof(ToggleAllControls),
				new ToggleAllControls.Delegate(ToggleAllControlsHandler));
		}


		/// <summary>
		/// Unregisters from the hub stored in m_EventHubKey, not the argument, which is why
		/// RegisterForEventNotification calls this before overwriting the field.
		/// </summary>
		public void UnregisterForEventNotification(object eventHubKey)
		{
			if(m_IsDisposed) { throw new ObjectDisposedException(string.Empty); }

			EventHubController.Instance[m_EventHubKey].UnRegisterAsListenerForEvent(
				typeof(ChangeScreenTipsVisibility), 
				new ChangeScreenTipsVisibility.Delegate(ChangeScreenTipsVisibilityHandler));
			EventHubController.Instance[m_EventHubKey].UnRegisterAsListenerForEvent(
				typeof(ToggleAllControls),
				new ToggleAllControls.Delegate(ToggleAllControlsHandler));

			if(m_DynamicConfigurationMode)
			{
				EventHubController.Instance[m_EventHubKey].UnRegisterAsListenerForEvent(typeof(ContextActivated), new ContextActivated.Delegate(OnContextActivated));
				EventHubController.Instance[m_EventHubKey].UnRegisterAsListenerForEvent(typeof(ContextClosed), new ContextClosed.Delegate(OnContextClosed));
			}
		}

		public void Dispose()
		{
			if(m_IsDisposed) { throw new ObjectDisposedException(string.Empty); }

			// Runs before m_IsDisposed is set, because both the EventHubKey getter and
			// UnregisterForEventNotification throw once it is set.
			UnregisterForEventNotification(EventHubKey);

			if(m_ScreenTipsBox != null)
			{
				m_ScreenTipsBox.Dispose();
				m_ScreenTipsBox = null;
			}

			if(m_Canvas != null)
			{
				// A new delegate with the same target and method compares equal, so this removes
				// the handler added in the constructor or OnContextActivated.
				m_Canvas.MouseLeave -= new System.EventHandler(RenderCanvasMouseLeave);
			}

			m_KnowledgeObjectContext = null;
			m_IsDisposed = true;
		}

		/// <summary>
		/// Displays ScreenTips box.
		/// </summary>
		/// <param name="nodeID"></param>
		/// <param name="location">The location for the tooltip</param>
		public void DisplayScreenTips(string nodeID, Point location)
		{
			if(m_IsDisposed) { throw new ObjectDisposedException(string.Empty); }

			m_BoxLocation = location;
			m_NodeID = nodeID;

			// The node must exist in the active configuration's hierarchy, and its parent, if any,
			// must be a HierarchyBranchNode or the cast throws.
			HierarchyNodeBase hnode       = (HierarchyNodeBase)(m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.FindNode(m_NodeID));		
			HierarchyBranchNode parentnode = (HierarchyBranchNode)(hnode.Parent);
			
			List<IHierarchyNode> ce = new List<IHierarchyNode>(); 
			ce.Add(hnode);
			// Climbs while each ancestor is locked or has locked descendants, and stops at the
			// first that is neither. Example: node N under A (descendants locked, DisplayBoth)
			// under B (descendants locked, DisplayAssemblyMetadata) gives [N], then [N, A], then
			// [B]. If B were DisplayBoth the list would be [N, A, B]. An ancestor that is only
			// IsLocked adds nothing but keeps the climb going.
			while(parentnode != null && (parentnode.IsLocked || parentnode.DescendantNodesLocked)) 
			{
				if(parentnode.DescendantNodesLocked)
				{
					switch(parentnode.ToolTipType)
					{
						case LockedAssemblyToolTipTypes.DisplayAssemblyMetadata:  //display parent assembly info only
							// Remove previously added item(s)
							ce.Clear();
							ce.Add(parentnode);
							break;
						case LockedAssemblyToolTipTypes.DisplayBoth:
							// Display assembly metadata first
							ce.Add(parentnode);
							break;
						default:
							// Display Nothing (continue until finding the deepest/previous version).
							break;
					}
				}	
				parentnode = (HierarchyBranchNode)(parentnode.Parent);
			}
			
			// Puts the outermost ancestor first, so assembly metadata comes before the node's own
			// tips, e.g. [N, A, B] becomes [B, A, N].
			ce.Reverse();
			
			if(m_NodeID != null && m_NodeID != string.Empty)
			{
				// Refills when the node changed or the box was hidden, for example by leaving the
				// canvas. Repeated calls for the same visible node leave the box as it is.
				if(m_NodeID!= m_LastNodeID || m_ScreenTipsBox.Visible == false)
				{
					m_ScreenTipsBox.RefillLabels(m_KnowledgeObjectContext, ce, m_BoxLocation, m_OrderLabels, m_IgnoreHiddenLabels);
					ShowScreenTipsBox();
					// Recorded only after a successful show, so a failed refill is retried on the
					// next call.
					m_LastNodeID = m_NodeID;
				}
			}
		}

		#region Event handling

		/// <summary>
		/// Needs any earlier context to have been closed first, so that context and box are null. A
		/// second activation without a close fails these checks.
		/// </summary>
		private void OnContextActivated(object sender, ContextActivated.Arguments args)
		{
			Precondition.ArgumentNotNull(args, @"args");
			Precondition.Argument(args.ValueObject != null, @"Invalid event argument.");
			Precondition.Argument(args.ValueObject.NewContext != null, @"Invalid event argument.");
			Precondition.Check(m_DynamicConfigurationMode, @"Incorrect configuration mode.");
			Precondition.Check(m_KnowledgeObjectContext == null, @"Previous context not reset.");
			Precondition.Check(m_ScreenTipsBox == null, @"Previous screen tips box not reset.");

			m_KnowledgeObjectContext = args.ValueObject.NewContext;

			Invariant.ObjectNotNull(m_KnowledgeObjectContext.PrimaryCanvas, @"RenderCanvas");
			Invariant.Check(m_KnowledgeObjectContext.PrimaryCanvas is Control, @"Canvas is not control");

			m_Canvas = m_KnowledgeObjectContext.PrimaryCanvas as Control;
			m_Canvas.MouseLeave += new System.EventHandler(RenderCanvasMouseLeave);

			// Built hidden and disabled, like in the static constructor, so both modes start the
			// box in the same state.
			m_ScreenTipsBox = new ScreenTipsBox(m_KnowledgeObjectContext, m_Canvas);
			m_ScreenTipsBox.Hide();
			m_ScreenTipsBox.Enabled = false;
		}

		/// <summary>
		/// Clears the context and disposes the box so the next ContextActivated passes its null
		/// checks.
		/// </summary>
		private void OnContextClosed(object sender, ContextClosed.Arguments args)
		{
			Precondition.ArgumentNotNull(args, @"args");
			Precondition.Argument(args.ValueObject != null, @"Invalid event argument.");
			Precondition.Check(m_DynamicConfigurationMode, @"Incorrect configuration mode.");

			m_KnowledgeObjectContext = null;

			if(m_ScreenTipsBox != null)
			{
				m_ScreenTipsBox.Dispose();
				m_ScreenTipsBox = null;
			} 
		}

		private void ToggleAllControlsHandler(object sender, ToggleAllControls.Arguments arguments)
		{
		}

		/// <summary>
		/// In dynamic mode before activation or after close the box is null and the event is ignored.
		/// </summary>
		private void ChangeScreenTipsVisibilityHandler(object sender, ChangeScreenTipsVisibility.Arguments changeScreenTipsVisibilityArguments)
		{
			if(m_ScreenTipsBox == null) { return; }
			// The visibility flag sets Enabled, not Visible; showing and hiding are done by
			// DisplayScreenTips and RenderCanvasMouseLeave.
			m_ScreenTipsBox.Enabled = changeScreenTipsVisibilityArguments.ValueObject.Visibility;
		}

		private Point RelocateScreenTipsBox(Point originalPoint)
		{
			Precondition.ObjectNotNull(m_Canvas, @"m_Canvas");		

			Control renderCanvas = m_Canvas;
			Point mousePoint = System.Windows.Forms.Cursor.Position;

			if(originalPoint.X + m_ScreenTipsBox.Width >= renderCanvas.Width)
			{
				originalPoint.X = originalPoint.X - ((originalPoint.X + m_ScreenTipsBox.Width) - renderCanvas.Left - renderCanvas.Width) - SCREENTIPS_OFFSET_FROM_BORDER;
				if(mousePoint.X > m_ScreenTipsBox.Left && mousePoint.X < m_ScreenTipsBox.Left + m_ScreenTipsBox.Width)
				{
					m_ScreenTipsBox.Left = m_ScreenTipsBox.Left - ((m_ScreenTipsBox.Left + m_ScreenTipsBox.Width) - mousePoint.X) - SCREENTIPS_OFFSET_FROM_BORDER;
				}
			}
			if(originalPoint.Y + m_ScreenTipsBox.Height >= renderCanvas.Height)
			{					
				originalPoint.Y = originalPoint.Y - (m_ScreenTipsBox.Top + m_ScreenTipsBox.Height - renderCanvas.Top - renderCanvas.Height) - SCREENTIPS_OFFSET_FROM_BORDER;
				if(mousePoint.Y > m_ScreenTipsBox.Height && mousePoint.Y < m_ScreenTipsBox.Top + m_ScreenTipsBox.Height)
				{
					m_ScreenTipsBox.Top = m_ScreenTipsBox.Top - ((m_ScreenTipsBox.Top + m_ScreenTipsBox.Height) - mousePoint.Y) - SCREENTIPS_OFFSET_FROM_BORDER;
				}
			}

			return originalPoint;
		}

		private void ShowScreenTipsBox()
		{
			Precondition.ObjectNotNull(m_ScreenTipsBox, @"m_ScreenTipsBox");
			Precondition.ObjectNotNull(m_Canvas, @"m_Canvas");

			// Uses the location stored by the latest DisplayScreenTips, so that call must set
			// m_BoxLocation before this runs.
			m_ScreenTipsBox.Location = m_BoxLocation;

			m_ScreenTipsBox.Show();

		}

		private void RenderCanvasMouseLeave(object sender, EventArgs e)
		{			
			// The box is null in dynamic mode before activation or after close. Hiding it makes
			// the next DisplayScreenTips refill even for the same node.
			if(m_ScreenTipsBox != null)
			{
				m_ScreenTipsBox.Hide();
			}
		}

		
		#endregion
		
	}
}
