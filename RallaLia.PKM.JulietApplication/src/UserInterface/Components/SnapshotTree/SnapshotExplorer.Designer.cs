using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject.Snapshot;
using RallaLia.PKM.JulietApplication.UserInterface.Windows;
using RallaLia.PKM.Framework.ObjectManagement.SnapshotManagement;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Events;
using RallaLia.PKM.JulietApplication.Properties;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.SnapshotTree
{
	/// <summary>
	/// Summary description for SnapshotExplorer.
	/// </summary>
	public class SnapshotExplorer : System.Windows.Forms.UserControl
	{
		private object m_EventHubKey = null;
		private MainFormBase m_OwnerForm = null;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private SnapshotTree m_SnapshotTree;
		private System.Windows.Forms.ToolStrip m_ToolStrip;
		private System.Windows.Forms.ToolStripButton m_AddFolderButton;
		private System.Windows.Forms.ToolStripButton m_AddSnapshotButton;
		#region Constructor

		/// <summary>
		/// Actual constructor
		/// </summary>
		internal SnapshotExplorer(MainFormBase mainForm)
		{
			Precondition.ArgumentNotNull(mainForm, "main form");
			m_OwnerForm = mainForm;
			InitializeComponent();
		}
		#endregion

		#region Snapshot functionality

		#region Various public accessors and event handlers

		internal MainFormBase OwnerForm
		{
			get
			{
				return m_OwnerForm;
			}
		}
		public object EventHubKey
		{
			get
			{
				return m_EventHubKey;
			}
		}
		public void RegisterForEventNotification(object eventHubKey)
		{
			UnregisterForEventNotification(eventHubKey);
			m_EventHubKey = eventHubKey;

			EventHub.RegisterAsListenerForEvent(typeof (ContextClosed),
				new ContextClosed.Delegate(OnContextClosed));
			EventHub.RegisterAsListenerForEvent(typeof(ConfigurationActivated),
				new ConfigurationActivated.Delegate(OnConfigurationActivated));
		}

		public void UnregisterForEventNotification(object eventHubKey)
		{
			m_EventHubKey = eventHubKey;

			EventHub.UnRegisterAsListenerForEvent(typeof (ContextClosed),
				new ContextClosed.Delegate(OnContextClosed));
			EventHub.UnRegisterAsListenerForEvent(typeof(ConfigurationActivated),
				new ConfigurationActivated.Delegate(OnConfigurationActivated));
			m_EventHubKey = null;
		}

		private EventHub EventHub
		{
			get
			{
				Precondition.ObjectNotNull(EventHubKey, "EventHubKey");
				EventHub eventHub = EventHubController.Instance[EventHubKey];
				Invariant.ObjectNotNull(eventHub, "hub");
				return eventHub;
			}
		}

		private void OnContextClosed(object sender, ContextClosed.Arguments contextClosedEventArgument)
		{
			// disable, we don't have anything.
			this.Enabled = false;
			m_AddFolderButton.Enabled = m_AddSnapshotButton.Enabled = false;

			// remove current snapshot tree
			m_SnapshotTree.ClearTree();
		}

		private void OnConfigurationActivated(object sender, ConfigurationActivated.Arguments arguments)
		{
			// enable, so we can interect with the tree.
			this.Enabled = true;
			m_AddFolderButton.Enabled = m_AddSnapshotButton.Enabled = true;
			
			// Create a new snapshot tree for this configuration
			m_SnapshotTree.FillTree(arguments.ValueObject.Context);
		}

		private void OnControlGotFocus(object sender, System.EventArgs e)
		{
			this.OnGotFocus(e);
		}

		private void OnAddSnapshotButtonClick(object sender, System.EventArgs e)
		{
			m_SnapshotTree.AddSnapshot();
		}

		private void OnAddFolderButtonClick(object sender, System.EventArgs e)
		{
			m_SnapshotTree.AddSnapshotFolder();
		}

		private void OnSnapshotTreeAfterSelect(object sender, TreeViewEventArgs e)
		{
			// folder buttons are meaningless when we have a snapshot selected
			// or the root "snapshots" tree node
			m_AddFolderButton.Enabled = m_AddSnapshotButton.Enabled =
				e.Node == null || (e.Node.Tag is ISnapshotFolder &&
				m_SnapshotTree.GetSelectedNodesCount() == 1);
		}
		#endregion
		#endregion

		#region Disposal of resources

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SnapshotExplorer));
            this.m_ToolStrip = new System.Windows.Forms.ToolStrip();
            this.m_SnapshotTree = new SnapshotTree();
            this.m_AddFolderButton = new System.Windows.Forms.ToolStripButton();
            this.m_AddSnapshotButton = new System.Windows.Forms.ToolStripButton();
            this.m_ToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ToolStrip
            // 
            resources.ApplyResources(this.m_ToolStrip, "m_ToolStrip");
            this.m_ToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_ToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_AddFolderButton,
            this.m_AddSnapshotButton});
            this.m_ToolStrip.Name = "m_ToolStrip";
            this.m_ToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.m_ToolStrip.Stretch = true;
            this.m_ToolStrip.GotFocus += new System.EventHandler(this.OnControlGotFocus);
            // 
            // m_SnapshotTree
            // 
            this.m_SnapshotTree.AllowDrop = true;
            this.m_SnapshotTree.CursorNode = null;
            resources.ApplyResources(this.m_SnapshotTree, "m_SnapshotTree");
            this.m_SnapshotTree.HideSelection = false;
            this.m_SnapshotTree.LabelEdit = true;
            this.m_SnapshotTree.MultiSelect = true;
            this.m_SnapshotTree.Name = "m_SnapshotTree";
            this.m_SnapshotTree.ShowRootLines = false;
            this.m_SnapshotTree.Sorted = true;
            this.m_SnapshotTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnSnapshotTreeAfterSelect);
            this.m_SnapshotTree.GotFocus += new System.EventHandler(this.OnControlGotFocus);
            // 
            // m_AddFolderButton
            // 
            resources.ApplyResources(this.m_AddFolderButton, "m_AddFolderButton");
            this.m_AddFolderButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_AddFolderButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Folder_Closed;
            this.m_AddFolderButton.Name = "m_AddFolderButton";
            this.m_AddFolderButton.Click += new System.EventHandler(this.OnAddFolderButtonClick);
            // 
            // m_AddSnapshotButton
            // 
            resources.ApplyResources(this.m_AddSnapshotButton, "m_AddSnapshotButton");
            this.m_AddSnapshotButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_AddSnapshotButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Snapshot;
            this.m_AddSnapshotButton.Name = "m_AddSnapshotButton";
            this.m_AddSnapshotButton.Click += new System.EventHandler(this.OnAddSnapshotButtonClick);
            // 
            // SnapshotExplorer
            // 
            this.Controls.Add(this.m_SnapshotTree);
            this.Controls.Add(this.m_ToolStrip);
            this.Name = "SnapshotExplorer";
            resources.ApplyResources(this, "$this");
            this.m_ToolStrip.ResumeLayout(false);
            this.m_ToolStrip.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

	}
}
