/*
 * Shows in a PropertyGrid whatever object an event hub announces, and keeps a set of property tabs
 * that matches it. RegisterForEventNotification stores a hub key and subscribes four handlers on
 * that hub. UpdatePropertyExplorer events replace the grid's selected object and its tab type.
 * Lock and unlock events move a counter that freezes non-null selections. ToggleAllControls
 * enables or disables the control, and Dispose unsubscribes if a key is still stored.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.PropertyGridInternal;

using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;

#endregion

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
	public class PropertiesExplorer : System.Windows.Forms.UserControl, IEventAware
	{
		#region Private Member Variables

		//--------------------
		private System.Windows.Forms.ImageList m_ImageList;
		private System.Windows.Forms.PropertyGrid m_PropertyGrid;
		private System.ComponentModel.IContainer components;
		//--------------------

		private Type m_OldPropertyTabType = null;
		private Object m_EventHubKey = null;
		/// <summary>
		/// Lock events minus unlock events. Any nonzero value makes LoadProperties ignore non-null
		/// selections, so nested locks need matching unlocks: two locks and one unlock leave 1,
		/// still locked.
		/// </summary>
		private int m_Locks = 0;
		#endregion

		#region Public Properties

		/// <summary>
		/// Event Hub 
		/// </summary>
		public Object EventHubKey
		{
			get
			{
				return m_EventHubKey;
			}
		}

		public ImageList ImageList
		{
			get
			{
				return m_ImageList;
			}
		}

		public System.Windows.Forms.PropertyGrid PropertyGridForm
		{
			get
			{
				return m_PropertyGrid;
			}
		}

		#endregion

		#region Constructors
		
		public PropertiesExplorer()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		
		#endregion

		#region Component Designer generated code
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertiesExplorer));
			this.m_ImageList = new System.Windows.Forms.ImageList(this.components);
			this.m_PropertyGrid = new System.Windows.Forms.PropertyGrid();
			this.SuspendLayout();
			// 
			// m_ImageList
			// 
			this.m_ImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ImageList.ImageStream")));
			this.m_ImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.m_ImageList.Images.SetKeyName(0, "");
			this.m_ImageList.Images.SetKeyName(1, "");
			this.m_ImageList.Images.SetKeyName(2, "");
			this.m_ImageList.Images.SetKeyName(3, "");
			this.m_ImageList.Images.SetKeyName(4, "");
			this.m_ImageList.Images.SetKeyName(5, "");
			this.m_ImageList.Images.SetKeyName(6, "");
			this.m_ImageList.Images.SetKeyName(7, "");
			this.m_ImageList.Images.SetKeyName(8, "");
			this.m_ImageList.Images.SetKeyName(9, "");
			// 
			// m_PropertyGrid
			// 
			resources.ApplyResources(this.m_PropertyGrid, "m_PropertyGrid");
			this.m_PropertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.m_PropertyGrid.Name = "m_PropertyGrid";
			this.m_PropertyGrid.PropertySort = System.Windows.Forms.PropertySort.NoSort;
			this.m_PropertyGrid.ToolbarVisible = false;
			this.m_PropertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.m_PropertyGrid_PropertyValueChanged);
			// 
			// PropertiesExplorer
			// 
			this.Controls.Add(this.m_PropertyGrid);
			this.Name = "PropertiesExplorer";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);

		}
				
		#endregion
		
		#region Public Methods

		public void RegisterForEventNotification(Object eventHubKey)
		{
			// A second registration first drops the subscriptions on the previously stored hub, so
			// only one hub is listened to at a time.
			if (this.EventHubKey != null)
			{
				UnregisterForEventNotification(this.EventHubKey);
			}

			// Save the Event Hub Key
			this.m_EventHubKey = eventHubKey;

			// Register For Event Notification
			// -------------------------------
			EventHubController.Instance[m_EventHubKey].RegisterAsListenerForEvent(typeof(UpdatePropertyExplorer), new UpdatePropertyExplorer.Delegate(this.LoadProperties));
			// m_EventHubKey was just set to eventHubKey, so all four handlers go to the same hub.
			EventHubController.Instance[eventHubKey].RegisterAsListenerForEvent(typeof(ToggleAllControls), new ToggleAllControls.Delegate(this.ToggleAllControlsHandler));
			EventHubController.Instance[eventHubKey].RegisterAsListenerForEvent(typeof(LockPropertyExplorer), new LockPropertyExplorer.Delegate(this.LockPropertyExplorerHandler));
			EventHubController.Instance[eventHubKey].RegisterAsListenerForEvent(typeof(UnlockPropertyExplorer), new UnlockPropertyExplorer.Delegate(this.UnlockPropertyExplorerHandler));
		}

		/// <summary>
		/// The UpdatePropertyExplorer listener is removed through the stored key and the other
		/// three through the argument. The stored key is then cleared, so a later Dispose will not
		/// unsubscribe again.
		/// </summary>
		public void UnregisterForEventNotification(Object eventHubKey)
		{
			// Unregister For Event Notification
			// ---------------------------------
			EventHubController.Instance[m_EventHubKey].UnRegisterAsListenerForEvent(typeof(UpdatePropertyExplorer), new UpdatePropertyExplorer.Delegate(this.LoadProperties));
			EventHubController.Instance[eventHubKey].UnRegisterAsListenerForEvent(typeof(ToggleAllControls), new ToggleAllControls.Delegate(this.ToggleAllControlsHandler));
			EventHubController.Instance[eventHubKey].UnRegisterAsListenerForEvent(typeof(LockPropertyExplorer), new LockPropertyExplorer.Delegate(this.LockPropertyExplorerHandler));
			EventHubController.Instance[eventHubKey].UnRegisterAsListenerForEvent(typeof(UnlockPropertyExplorer), new UnlockPropertyExplorer.Delegate(this.UnlockPropertyExplorerHandler));

			// Remove Event Hub Key
			// --------------------
			eventHubKey = m_EventHubKey = null;
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Clean up Events if we haven't already
			// -------------------------------------
			if (m_EventHubKey != null)
			{
				// This runs only while a key is still stored, i.e. after a registration with no
				// matching unregistration.
				UnregisterForEventNotification(m_EventHubKey);
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Event Handlers Methods

		private void ToggleAllControlsHandler(Object sender, ToggleAllControls.Arguments arguments)
		{
			// This disables or enables the whole control, the grid included, as the event's value
			// says.
			this.Enabled = arguments.ValueObject.AllControlsEnabled;
		}

		private void LoadProperties(Object sender, UpdatePropertyExplorer.Arguments updatePropertyExplorerArguments)
		{
			// Get Selected Object
			// -------------------
			Object selectedObject = updatePropertyExplorerArguments.ValueObject.SelectedObject;

			// Prevent unnecessary reloading of Property Grid
			// ----------------------------------------------
			if (this.m_PropertyGrid.SelectedObject == selectedObject)
			{
				// This is a reference comparison. Announcing the object already shown skips
				// rebuilding the tabs and refreshing, and so does null while the grid is already
				// empty.
				return;
			}

			// If nothing was Selected or we are not locked
			// --------------------------------------------
			if (selectedObject == null || m_Locks == 0)
			{
				// Remove all previously used Property Tabs
				// ----------------------------------------
				PropertyGrid.PropertyTabCollection tabCollection = this.m_PropertyGrid.PropertyTabs;
				// Drop component-scope tabs, the default properties tab and the tab type added
				// last time (none before the first load: Mono throws on a null type), so only the
				// new type is shown.
				tabCollection.Clear(PropertyTabScope.Component);
				tabCollection.RemoveTabType(typeof(PropertiesTab));
				if (m_OldPropertyTabType != null)
					tabCollection.RemoveTabType(m_OldPropertyTabType);
				
				// Add the Right Tabs
				// ------------------
				Type propertyTabType = updatePropertyExplorerArguments.ValueObject.PropertyTabType;
				// The type is remembered so the next load removes exactly this tab type before
				// adding its own.
				tabCollection.AddTabType(propertyTabType);
				m_OldPropertyTabType = propertyTabType;

				// Update the Grid with the selected item and refresh it
				// -----------------------------------------------------
				this.m_PropertyGrid.SelectedObject = selectedObject;
				// Refresh comes after the object and tabs are set, so the grid repaints with the
				// new tab set.
				this.m_PropertyGrid.Refresh();
			}
		}

		private void LockPropertyExplorerHandler(Object sender, IEventArgument unused)
		{
			// Each lock event adds one and stays in effect until a matching unlock; a null
			// selection still clears the grid while locked.
			m_Locks++;
		}

		private void UnlockPropertyExplorerHandler(Object sender, IEventArgument unused)
		{
			// Only this handler lowers the counter, and it subtracts one per unlock event.
			m_Locks--;
		}

		#endregion

		#region Control Events

		private void m_PropertyGrid_PropertyValueChanged(object sender, System.Windows.Forms.PropertyValueChangedEventArgs unused)
		{
            // After each edit, focus moves forward in the tab order from the control that
            // GetNextControl returns, counting controls without tab stops and nested ones, and
            // wrapping at the end.
            this.SelectNextControl(this.GetNextControl(this, true), true, false, true, true);
		}

		#endregion

        #region IEventAware Members

        bool IEventAware.IsDisposed
        {
            // Forwards to Control.IsDisposed, so the hub can ask the control whether it is
            // disposed through IEventAware.
            get { return this.IsDisposed; }
        }

        #endregion
    }
}
