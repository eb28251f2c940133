/*
 * Chooses which interaction tool handles input in the producer views, adding constraint-editing
 * and flow-manipulation tools to what the constraint controller already offers. The controller
 * listens to its workspace. Whenever the constraint being edited changes, it drops the current
 * tool and picks a new one for the current context state. GetNewInteractionTool tries three
 * sources in order: a constraint-edit tool, then the base class's tool, then a flow manipulation
 * tool built in its own nested container. That flow tool is wrapped so that disposing it also
 * disposes the container it came from.
 */
using System;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Extensibility.InversionOfControl;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement.Tools;
using RallaLia.PKM.JulietApplication.UserInterface.Components;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.Interaction
{
	internal class ProducerInteractionController : ConstraintInteractionController
	{
		/// <summary>
		/// Workspace whose edited constraint drives the tool choice; set in the constructor and set
		/// to null in Dispose.
		/// </summary>
		private Workspace m_Workspace;

		public ProducerInteractionController( Workspace parentWorkspace, bool explicitGroupedPartsSelectionEnabled, object eventHubKey )
			: base( explicitGroupedPartsSelectionEnabled, eventHubKey )
		{
			// These checks run after the base constructor has already received eventHubKey.
			Precondition.ArgumentNotNull( parentWorkspace, "parentWorkspace" );
			Precondition.ArgumentNotNull( eventHubKey, "eventHubKey" );

			m_Workspace = parentWorkspace;
			// The subscription lasts until Dispose removes it; until then the workspace keeps
			// calling back into this controller.
			m_Workspace.EditingConstraintChanged += OnWorkspaceEditingConstraintChanged;
		}

		public override void Dispose()
		{
			// Unsubscribing first stops constraint-change events from reaching the controller
			// during teardown; m_Workspace is cleared last because the handler reads it.
			m_Workspace.EditingConstraintChanged -= OnWorkspaceEditingConstraintChanged;
			base.Dispose();
			m_Workspace = null;
		}

		/// <summary>
		/// Returns the tool for the current context, or null when nothing applies. An edited
		/// constraint overrides the base class's choice only in manipulation or rotation mode.
		/// </summary>
		protected override IInteractionTool GetNewInteractionTool( KnowledgeObjectContextState oldState, bool explicitGroupedPartsSelectionEnabled )
		{
			var currentContext = base.CurrentContext;
			Invariant.ObjectNotNull( currentContext, "currentContext" );

			if ( m_Workspace.ConstraintInEdit != null )
			{
				if ( currentContext.IsManipulationMode || currentContext.IsRotationMode )
				{
					// The constraint type can override the mode. A Rigid or ComplianceOnly
					// constraint gets the manipulate tool even in rotation mode, and a Rotation
					// constraint gets the rotate tool even in manipulation mode.
					switch ( m_Workspace.ConstraintInEdit.Type )
					{
						case ConstraintType.Rigid:
						case ConstraintType.ComplianceOnly:
							return new ConstraintEditManipulateTool( currentContext, explicitGroupedPartsSelectionEnabled, m_Workspace.ConstraintInEdit );

						case ConstraintType.Rotation:
							return new ConstraintEditRotateTool( currentContext, explicitGroupedPartsSelectionEnabled, m_Workspace.ConstraintInEdit );

						// Any other constraint type follows the mode: manipulation mode gives the
						// manipulate tool, rotation mode gives the rotate tool, and manipulation
						// wins if both flags are set.
						default:
						{
							if ( currentContext.IsManipulationMode == true )
							{
								return new ConstraintEditManipulateTool( currentContext, explicitGroupedPartsSelectionEnabled, m_Workspace.ConstraintInEdit );
							}
							else if ( currentContext.IsRotationMode )
							{
								return new ConstraintEditRotateTool( currentContext, explicitGroupedPartsSelectionEnabled, m_Workspace.ConstraintInEdit );
							}
							break;
						}
					}
				}
			}

			// With no edited constraint, or in another mode, the base controller chooses first;
			// the flow tool is only a fallback.
			var tool = base.GetNewInteractionTool( oldState, explicitGroupedPartsSelectionEnabled );
			if ( tool != null )
			{
				return tool;
			}

			// The flow tool is offered only when flow manipulation mode is on and the primary
			// viewport is active; otherwise no tool is returned.
			if ( currentContext.IsFlowManipulationMode && currentContext.IsPrimaryViewportActive )
			{
				return CreateFlowManipulationTool( currentContext );
			}

			return null;
		}

		/// <summary>
		/// Resolves a FlowManipulationTool from a fresh nested container, so each tool gets its own
		/// set of resolved dependencies, and ties that container's lifetime to the returned tool.
		/// </summary>
		private static IInteractionTool CreateFlowManipulationTool( IKnowledgeObjectContext currentContext )
		{
			var containerOwner = currentContext.Host as IContainerOwner;
			Invariant.ObjectNotNull( containerOwner, "containerOwner" );

			var rootContainer = containerOwner.Container;
			Invariant.ObjectNotNull( rootContainer, "rootContainer" );

			// Searches from the host's root container down for the first container able to resolve
			// FlowManipulationTool; the invariant requires one to exist.
			var flowManipulationToolCapableContainer = rootContainer.FindDescendantOrSelfWhereIsResolvable<FlowManipulationTool>();
			Invariant.ObjectNotNull( flowManipulationToolCapableContainer, "flowManipulationToolCapableContainer" );

			var newContainer = flowManipulationToolCapableContainer.CreateNestedContainer();
			var toolInstance = newContainer.Resolve<FlowManipulationTool>();
			return new ContainerOwnedInteractionTool( newContainer, toolInstance );
		}


		private void OnWorkspaceEditingConstraintChanged( object sender, EventArgs unused )
		{
			// The old tool is reset before switching, so the replacement is chosen with the new
			// constraint already in edit.
			ResetTool();
			SwitchInteractionTool( m_Workspace.KnowledgeObjectContext.CurrentState );
		}

		/// <summary>
		/// Forwards every input call and mouse property to the wrapped tool unchanged; its only
		/// added behaviour is owning the nested container.
		/// </summary>
		private class ContainerOwnedInteractionTool : IInteractionTool
		{
			private readonly IContainerInstance m_Container;
			private readonly IInteractionTool m_Tool;

			public ContainerOwnedInteractionTool( IContainerInstance container, IInteractionTool tool )
			{
				m_Container = container;
				m_Tool = tool;
			}
			public MouseState InitialMouseState
			{
				get { return m_Tool.InitialMouseState; }
			}

			public MouseState LastMouseState
			{
				get { return m_Tool.LastMouseState; }
			}

			public MouseState CurrentMouseState
			{
				get { return m_Tool.CurrentMouseState; }
			}

			public System.Drawing.Point InitialMousePoint
			{
				get { return m_Tool.InitialMousePoint; }
			}

			public System.Drawing.Point LastMousePoint
			{
				get { return m_Tool.LastMousePoint; }
			}

			public System.Drawing.Point CurrentMousePoint
			{
				get { return m_Tool.CurrentMousePoint; }
			}

			public void CacheInitialMouseState( MouseState mouseState )
			{
				m_Tool.CacheInitialMouseState( mouseState );
			}

			public void CacheMouseState( MouseState mouseState )
			{
				m_Tool.CacheMouseState( mouseState );
			}

			public bool MouseDown( MouseState mouseState )
			{
				return m_Tool.MouseDown( mouseState );
			}

			public bool MouseMove( MouseState mouseState )
			{
				return m_Tool.MouseMove( mouseState );
			}

			public bool MouseUp( MouseState mouseState )
			{
				return m_Tool.MouseUp( mouseState );
			}

			public bool TryFindContextMenuStrip( MouseState mouseState, out System.Windows.Forms.ContextMenuStrip contextMenuStrip )
			{
				return m_Tool.TryFindContextMenuStrip( mouseState, out contextMenuStrip );
			}

			public void KeyDown( System.Windows.Forms.KeyEventArgs keyEventArgs )
			{
				m_Tool.KeyDown( keyEventArgs );
			}

			public void KeyUp( System.Windows.Forms.KeyEventArgs keyEventArgs )
			{
				m_Tool.KeyUp( keyEventArgs );
			}

			public bool CanMouseDownChangeInteractionTool( MouseState mouseState )
			{
				return m_Tool.CanMouseDownChangeInteractionTool( mouseState );
			}

			/// <summary>
			/// Disposes only the nested container, not m_Tool directly.
			/// </summary>
			public void Dispose()
			{
				m_Container.Dispose();
			}
		}
	}
}
