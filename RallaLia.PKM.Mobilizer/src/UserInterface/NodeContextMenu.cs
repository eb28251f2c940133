/*
 * Context menu for the 3D view that hides the selected part nodes, makes every node visible again,
 * or attaches each selected part. It refuses to open while the parent viewer has no knowledge
 * object context. Its owner enables or disables Hide and Attach through EnableUnsafeItems, and
 * shows or removes Attach through AttachItemVisibility. Each click reads the selection at that
 * moment and hands node IDs to the viewer's hierarchy controller.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Mobilizer.Resources.Strings;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.Mobilizer.UserInterface
{
	/// <summary>
	/// The menu of the 3D view: hide the selected parts, show all parts again, attach the
	/// selected parts. Hide and Attach change the model, so they are the "unsafe" items that
	/// are disabled while the viewer is busy.
	/// </summary>
	internal class NodeContextMenu : ContextMenuStrip
	{
		private const string HideText = "Hide";
		private const string ShowAllText = "Show All";

		/// <summary>
		/// Source of the knowledge object context and of the hierarchy controller that every click
		/// goes to; it is set once and checked for null.
		/// </summary>
		private readonly Mobilizer m_ParentMobilizer;
		private readonly ToolStripMenuItem m_HideItem;
		private readonly ToolStripMenuItem m_ShowAllItem;
		private readonly ToolStripMenuItem m_AttachItem;

		public NodeContextMenu(Mobilizer parentMobilizer)
		{
			Precondition.ArgumentNotNull(parentMobilizer, "parentMobilizer");
			m_ParentMobilizer = parentMobilizer;

			m_HideItem = new ToolStripMenuItem(HideText, null, OnHideClicked);
			m_ShowAllItem = new ToolStripMenuItem(ShowAllText, null, OnShowAllClicked);
			m_AttachItem = new ToolStripMenuItem(BasicTools.SnapToHomeLocation, null, OnAttachClicked);
			Items.AddRange(new ToolStripItem[] { m_HideItem, m_ShowAllItem, new ToolStripSeparator(), m_AttachItem });
		}

		public bool AttachItemVisibility
		{
			// Uses Available rather than Visible, so the value reflects the item's own setting
			// even while the menu is closed.
			get { return m_AttachItem.Available; }
			set { m_AttachItem.Available = value; }
		}

		public bool EnableUnsafeItems
		{
			set
			{
				// Show All is left enabled either way.
				m_HideItem.Enabled = value;
				m_AttachItem.Enabled = value;
			}
		}

		protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
		{
			// Nothing to act on before a configuration is loaded.
			e.Cancel = m_ParentMobilizer.KnowledgeObjectContext == null;
			// Cancel is set before the base call, so Opening handlers see the decision and can
			// still change it.
			base.OnOpening(e);
		}

		/// <summary>
		/// Returns an empty list, never null, when no context is loaded.
		/// </summary>
		private ArrayList GetSelectedNodeIDs()
		{
			ArrayList ids = new ArrayList();
			IKnowledgeObjectContext context = m_ParentMobilizer.KnowledgeObjectContext;
			if (context != null)
			{
				foreach (IHierarchyNode node in context.HierarchyRoot.Enumerate(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes))
				{
					ids.Add(node.ID);
				}
			}
			return ids;
		}

		private void OnHideClicked(object sender, EventArgs e)
		{
			m_ParentMobilizer.HierarchyController.SetNodesVisibility(GetSelectedNodeIDs(), false);
		}

		private void OnShowAllClicked(object sender, EventArgs e)
		{
			m_ParentMobilizer.HierarchyController.SetNodesVisibility(m_ParentMobilizer.HierarchyController.NodeIDs, true);
		}

		private void OnAttachClicked(object sender, EventArgs e)
		{
			// Attaches the selected nodes one at a time; with nothing selected the loop does
			// nothing.
			foreach (string id in GetSelectedNodeIDs())
			{
				m_ParentMobilizer.HierarchyController.GetNodeProperties(id).Attach();
			}
		}
	}
}
