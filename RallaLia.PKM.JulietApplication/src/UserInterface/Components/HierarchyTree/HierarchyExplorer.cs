/*
 * Hosts a hierarchy tree view under a toolstrip whose buttons create, group, ungroup and rebuild
 * branches, each by calling the tree view. The tree's AvailableActionsChanged event refreshes
 * which of those buttons are enabled. Through the event hub named by a key, the control also
 * handles node renames, context close, configuration activation and Ctrl+L style shortcuts.
 * Closing a context disables the control and drops the stored context, and activating a
 * configuration enables it with the new one. RegisterForEventNotification must run before the
 * EventHub property is read, because that property requires a non-null key.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.JulietApplication.Properties;
using RallaLia.PKM.JulietApplication.UserInterface.Windows;
using RallaLia.PKM.JulietApplication.Resources.Strings;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.HierarchyTree
{
	public class HierarchyExplorer : UserControl, IEventAware
	{
		#region Data

		/// <summary>
		/// Set by OnConfigurationActivated and cleared by OnContextClosed, so it is null whenever
		/// no configuration is active.
		/// </summary>
		private IKnowledgeObjectContext m_Context;
		/// <summary>
		/// Key under which EventHubController holds the hub; null after
		/// UnregisterForEventNotification.
		/// </summary>
		private object m_EventHubKey;
		private MainFormBase m_OwnerForm;

		#endregion

		#region Construction/Destruction



		internal HierarchyExplorer( MainFormBase form )
		{
			InitializeComponent();

			// Kept only to be returned by OwnerForm.
			m_OwnerForm = form;
		}


		#endregion


		#region API

		/// <summary>
		/// Returns the branches which haven't been expanded in the tree.
		/// </summary>
		public IHierarchyNodeCollection GetCollapsedNodes()
		{
			return m_HierarchyTreeView.GetCollapsedNodes();
		}


		/// <summary>
		/// Update the hierarchy in the treeview. This is used when Update language was performed,
		/// because the root node (the model name) isn't localized by default.
		/// </summary>
		internal void UpdateModelName()
		{
			Invariant.ObjectNotNull( m_HierarchyTreeView, "m_HierarchyTreeView" );
			m_HierarchyTreeView.UpdateModelName();
		}

		#endregion


		#region Properties

		public object EventHubKey
		{
			get { return m_EventHubKey; }
		}


		#endregion


		#region IEventAware Members

		public void RegisterForEventNotification( object eventHubKey )
		{
			// Removes any earlier listeners for this key first, so registering again does not
			// start from a leftover registration.
			UnregisterForEventNotification( eventHubKey );

			m_HierarchyTreeView.RegisterForEventNotification( eventHubKey );


			// Must be set again here because UnregisterForEventNotification ends by nulling the
			// key, and the EventHub property below needs it non-null.
			m_EventHubKey = eventHubKey;

			EventHub.RegisterAsListenerForEvent( typeof( NodeNameChanged ),
				new NodeNameChanged.Delegate( OnNodeNameChanged ) );

			EventHub.RegisterAsListenerForEvent( typeof( ContextClosed ),
				new ContextClosed.Delegate(OnContextClosed));

			EventHub.RegisterAsListenerForEvent( typeof( ConfigurationActivated ),
				new ConfigurationActivated.Delegate(OnConfigurationActivated));

			EventHub.RegisterAsListenerForEvent( typeof(KeyDown),
				new KeyDown.Delegate(OnKeyDown) );
		}


		public void UnregisterForEventNotification( object eventHubKey )
		{
			m_HierarchyTreeView.UnregisterForEventNotification( eventHubKey );


			// Stored only long enough for the EventHub property to resolve the hub for the
			// removals below, then cleared again.
			m_EventHubKey = eventHubKey;

			EventHub.UnRegisterAsListenerForEvent( typeof( NodeNameChanged ),
				new NodeNameChanged.Delegate( OnNodeNameChanged ) );

			EventHub.UnRegisterAsListenerForEvent( typeof( ContextClosed ),
				new ContextClosed.Delegate( OnContextClosed ) );

			EventHub.UnRegisterAsListenerForEvent( typeof( ConfigurationActivated ),
				new ConfigurationActivated.Delegate( OnConfigurationActivated ));

			EventHub.UnRegisterAsListenerForEvent(typeof(KeyDown),
				new KeyDown.Delegate(OnKeyDown));

			m_EventHubKey = null;
		}


		internal EventHub EventHub
		{
			get
			{

				Precondition.ObjectNotNull( EventHubKey, "EventHubKey" );


				// An unknown key yields no hub, which the invariant check rejects.
				EventHub hub = EventHubController.Instance[EventHubKey];

				Invariant.ObjectNotNull( hub, "hub" );

				return hub;
			}
		}


		internal MainFormBase OwnerForm
		{
			get
			{
				return m_OwnerForm;
			}
		}



		private void OnNodeNameChanged( object sender, NodeNameChanged.Arguments unused )
		{
			// The Begin/End selection pair is skipped when no context is active or the context has
			// no hierarchy root.
			if ( m_Context != null && m_Context.HierarchyRoot != null)
			{
				m_Context.SelectionController.BeginSelectionUpdate();
				m_Context.SelectionController.EndSelectionUpdate();
			}
		}


		private void OnContextClosed(object sender, ContextClosed.Arguments contextClosedEventArgument)
		{
			Enabled = false;
			m_Context = null;
		}


		private void OnConfigurationActivated( object sender, ConfigurationActivated.Arguments arguments )
		{
			Enabled = true;
			m_Context = arguments.ValueObject.Context;
		}

		private void OnKeyDown( object sender, KeyDown.Arguments keyDownArguments)
		{
			// The whole Keys value is compared exactly: Ctrl+L groups and Ctrl+Shift+L ungroups,
			// while Ctrl+Alt+L matches neither and leaves Handled unset.
			Keys keyPress = keyDownArguments.ValueObject.KeysPressed;

			bool isGroupingPossible;
			bool isUngroupingPossible;

			// Same availability check that drives the toolbar buttons, so a shortcut works only
			// when its button would be enabled.
			m_HierarchyTreeView.CanLockOrUnlockBranches( out isGroupingPossible, out isUngroupingPossible );

			if (isGroupingPossible && keyPress == (Keys.L | Keys.Control))
			{
				m_HierarchyTreeView.GroupSelectedBranches();
				keyDownArguments.Handled = true;
				// Returns so a grouping keystroke is not checked again as an ungroup.
				return;
			}

			if (isUngroupingPossible &&
				keyPress == (Keys.L | Keys.Shift | Keys.Control))
			{
				m_HierarchyTreeView.UngroupSelectedBranches();
				keyDownArguments.Handled = true;
			}
		}


		/// <summary>
		/// Wired to the tree view's AvailableActionsChanged in InitializeComponent.
		/// </summary>
		private void OnTreeAvailableActionChanged( object sender, EventArgs e )
		{
			UpdateBranchButtons();
		}
		#endregion



		#region Component Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Every branch action in this control is delegated to this tree view.
		/// </summary>
		private RallaLia.PKM.JulietApplication.UserInterface.Components.HierarchyTree.HierarchyTreeView m_HierarchyTreeView;
		private System.Windows.Forms.ToolTip m_ToolTip;
		private System.Windows.Forms.ToolStrip m_ToolStrip;
		private System.Windows.Forms.ToolStripButton m_UngroupButton;
		private System.Windows.Forms.ToolStripButton m_GroupButton;
		private System.Windows.Forms.ToolStripButton m_NewBranchButton;
		private System.Windows.Forms.ToolStripButton m_RebuildTree;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}


		#region General

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( RallaLia.PKM.JulietApplication.UserInterface.Components.HierarchyTree.HierarchyExplorer ) );
			this.m_ToolTip = new System.Windows.Forms.ToolTip( this.components );
			this.m_ToolStrip = new System.Windows.Forms.ToolStrip();
			this.m_NewBranchButton = new System.Windows.Forms.ToolStripButton();
			this.m_UngroupButton = new System.Windows.Forms.ToolStripButton();
			this.m_GroupButton = new System.Windows.Forms.ToolStripButton();
			this.m_RebuildTree = new System.Windows.Forms.ToolStripButton();
			this.m_HierarchyTreeView = new RallaLia.PKM.JulietApplication.UserInterface.Components.HierarchyTree.HierarchyTreeView();
			this.m_ToolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_ToolStrip
			// 
			this.m_ToolStrip.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources( this.m_ToolStrip, "m_ToolStrip" );
			this.m_ToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.m_ToolStrip.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.m_NewBranchButton,
            this.m_UngroupButton,
            this.m_GroupButton,
            this.m_RebuildTree} );
			this.m_ToolStrip.Name = "m_ToolStrip";
			this.m_ToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.m_ToolStrip.Stretch = true;
			this.m_ToolStrip.Click += new System.EventHandler( this.OnToolStripClick );
			// 
			// m_NewBranchButton
			// 
			resources.ApplyResources( this.m_NewBranchButton, "m_NewBranchButton" );
			this.m_NewBranchButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_NewBranchButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Create_Assembly;
			this.m_NewBranchButton.Name = "m_NewBranchButton";
			this.m_NewBranchButton.Click += new System.EventHandler( this.OnNewBranchButtonClick );
			// 
			// m_UngroupButton
			// 
			resources.ApplyResources( this.m_UngroupButton, "m_UngroupButton" );
			this.m_UngroupButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_UngroupButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Unlock_Assembly;
			this.m_UngroupButton.Name = "m_UngroupButton";
			this.m_UngroupButton.Click += new System.EventHandler( this.OnUngroupButtonClick );
			// 
			// m_GroupButton
			// 
			resources.ApplyResources( this.m_GroupButton, "m_GroupButton" );
			this.m_GroupButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_GroupButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Lock_Assembly;
			this.m_GroupButton.Name = "m_GroupButton";
			this.m_GroupButton.Click += new System.EventHandler( this.OnGroupButtonClick );
			// 
			// m_RebuildTree
			// 
			this.m_RebuildTree.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.m_RebuildTree.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_RebuildTree.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Generate_Parts_List_Based_On_Attachments;
			resources.ApplyResources( this.m_RebuildTree, "m_RebuildTree" );
			this.m_RebuildTree.Name = "m_RebuildTree";
			this.m_RebuildTree.Click += new System.EventHandler( this.OnRebuildTreeClick );
			// 
			// m_HierarchyTreeView
			// 
			this.m_HierarchyTreeView.AllowDrop = true;
			this.m_HierarchyTreeView.CursorNode = null;
			resources.ApplyResources( this.m_HierarchyTreeView, "m_HierarchyTreeView" );
			this.m_HierarchyTreeView.MultiSelect = true;
			this.m_HierarchyTreeView.Name = "m_HierarchyTreeView";
			this.m_HierarchyTreeView.Sorted = true;
			this.m_HierarchyTreeView.AvailableActionsChanged += new System.EventHandler( this.OnTreeAvailableActionChanged );
			// 
			// HierarchyExplorer
			// 
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.m_HierarchyTreeView );
			this.Controls.Add( this.m_ToolStrip );
			this.Name = "HierarchyExplorer";
			this.m_ToolStrip.ResumeLayout( false );
			this.m_ToolStrip.PerformLayout();
			this.ResumeLayout( false );
			this.PerformLayout();

		}
		#endregion
		#endregion


		#region IEventAware Members


		/// <summary>
		/// Reports the control's own disposed state to the event hub side through the interface.
		/// </summary>
		bool IEventAware.IsDisposed
		{
			get { return IsDisposed; }
		}


		#endregion


		/// <summary>
		/// Clicking the strip background moves focus to the strip.
		/// </summary>
		private void OnToolStripClick( object sender, EventArgs e )
		{
			m_ToolStrip.Focus();
		}


		private void OnNewBranchButtonClick( object sender, EventArgs e )
		{
			m_HierarchyTreeView.CreateAssembly();
		}

		private void OnGroupButtonClick( object sender, EventArgs e )
		{
			m_HierarchyTreeView.GroupSelectedBranches();
		}

		private void OnUngroupButtonClick( object sender, EventArgs e )
		{
			m_HierarchyTreeView.UngroupSelectedBranches();
		}

		/// <summary>
		/// Recomputes the enabled state of the new, group and ungroup buttons from the tree; the
		/// rebuild button is always left enabled.
		/// </summary>
		private void UpdateBranchButtons()
		{
			bool newBranchEnabled = m_HierarchyTreeView.CanCreateNewAssembly();

			bool groupEnabled;
			bool ungroupEnabled;

			m_HierarchyTreeView.CanLockOrUnlockBranches(out groupEnabled, out ungroupEnabled);

			m_NewBranchButton.Enabled = newBranchEnabled;
			m_GroupButton.Enabled = groupEnabled;
			m_UngroupButton.Enabled = ungroupEnabled;
		}

		private void OnRebuildTreeClick( object sender, EventArgs e )
		{
			// Rebuilds only after a Yes answer; the tree is hidden while BuildTree runs and shown
			// again afterwards.
			if ( MessageBox.Show( JulietApplicationStrings.RebuildTreeConfirmation,
				Application.ProductName, MessageBoxButtons.YesNo ) == DialogResult.Yes) {
				m_HierarchyTreeView.Hide();
				m_HierarchyTreeView.BuildTree();
				m_HierarchyTreeView.Show();
			}
		}

	}
}
