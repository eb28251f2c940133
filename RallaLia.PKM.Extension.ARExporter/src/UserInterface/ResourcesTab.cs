/*
 * Hosts a ResourceList and exposes it to callers: two dialog settings pass straight through to the
 * list, ResourceItems reads its name and items back out, and Initialize fills the list and relays
 * its DataModified as this tab's own event.
 */
using System;
using System.Windows.Forms;
using RallaLia.PKM.Extension.ARExporter.ExternalResources;

namespace RallaLia.PKM.Extension.ARExporter.UserInterface
{
	public partial class ResourcesTab : UserControl, IModifcationAlert
	{
		public event EventHandler DataModified;

		public string AddResourceDialogInstructionText
		{
			get { return m_ResourceList.AddResourceDialogInstructionText; }
			set { m_ResourceList.AddResourceDialogInstructionText = value; }
		}

		public string AddResourceDialogFileFilter
		{
			get { return m_ResourceList.AddResourceFileFilter; }
			set { m_ResourceList.AddResourceFileFilter = value; }
		}

		public ResourceListData ResourceItems
		{
			get
			{
				return new ResourceListData
				{
					Name = m_ResourceList.TabName,
					Items = m_ResourceList.Resources,
				};
			}
		}

		public ResourcesTab()
		{
			InitializeComponent();
		}

		public void Initialize(ResourceListData resources)
		{
			m_ResourceList.Initialize(resources.Name, resources.Items);
			m_ResourceList.DataModified += (sender, args) => OnDataModified();
		}

		/// <summary>
		/// The handler is copied to a local first, so an unsubscribe between the null check and the
		/// call cannot leave a null delegate to invoke.
		/// </summary>
		void OnDataModified()
		{
			var dataModified = DataModified;
			if(dataModified != null)
			{
				dataModified(this, EventArgs.Empty);
			}
		}
	}
}
