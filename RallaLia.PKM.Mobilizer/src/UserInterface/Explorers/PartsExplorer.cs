using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.UserInterface;
using NodeModifier = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;

namespace RallaLia.PKM.Mobilizer.UserInterface.Explorers
{
	/// <summary>
	/// The side panel's parts tree: the hierarchy of the loaded configuration, one tree node per
	/// hierarchy node. Selecting tree nodes selects the parts in the view.
	/// </summary>
	internal class PartsExplorer : UserControl
	{
		private readonly ExplorerTitleBar m_TitleBar;
		private readonly MultiSelectionHierarchyTree m_Tree;
		private readonly Dictionary<string, TreeNode> m_TreeNodes = new Dictionary<string, TreeNode>();
		private IKnowledgeObjectContext m_Context;
		private bool m_AllowWorkspaceSelection = true;
		private bool m_IsUpdatingSelection;

		public PartsExplorer()
		{
			m_TitleBar = new ExplorerTitleBar();
			m_TitleBar.Dock = DockStyle.Top;
			m_TitleBar.Height = 16;
			m_TitleBar.Text = "Parts";
			m_TitleBar.SetActiveState(false);

			m_Tree = new MultiSelectionHierarchyTree();
			m_Tree.Dock = DockStyle.Fill;
			m_Tree.HideSelection = false;
			m_Tree.SelectionChanged += OnTreeSelectionChanged;

			Controls.Add(m_Tree);
			Controls.Add(m_TitleBar);
		}

		public bool AllowMultipleSelection
		{
			get { return m_Tree.AllowMultipleSelection; }
			set { m_Tree.AllowMultipleSelection = value; }
		}

		/// <summary>
		/// Whether choosing tree nodes selects the parts in the workspace.
		/// </summary>
		public bool AllowWorkspaceSelection
		{
			get { return m_AllowWorkspaceSelection; }
			set { m_AllowWorkspaceSelection = value; }
		}

		/// <summary>
		/// The tree nodes, by hierarchy node ID.
		/// </summary>
		internal IDictionary<string, TreeNode> TreeNodes
		{
			get { return m_TreeNodes; }
		}

		/// <summary>
		/// Rebuilds the tree from the context's hierarchy; with no context the tree is emptied.
		/// </summary>
		public void FillTree(IKnowledgeObjectContext context, bool hierarchyLoadingComplete)
		{
			m_Context = context;
			m_Tree.BeginUpdate();
			try
			{
				m_Tree.Nodes.Clear();
				m_TreeNodes.Clear();
				if (context != null && context.HierarchyRoot != null)
				{
					foreach (IHierarchyNode child in context.HierarchyRoot.Children.Values)
					{
						m_Tree.Nodes.Add(CreateTreeNode(child, hierarchyLoadingComplete));
					}
					m_Tree.ExpandAll();
				}
			}
			finally
			{
				m_Tree.EndUpdate();
			}
		}

		public void UpdateTreeNode(IHierarchyNode node)
		{
			Precondition.ArgumentNotNull(node, "node");

			TreeNode treeNode;
			if (m_TreeNodes.TryGetValue(node.ID, out treeNode))
			{
				UpdateText(treeNode, node);
			}
		}

		public void UpdateAllNodes()
		{
			foreach (TreeNode treeNode in m_TreeNodes.Values)
			{
				UpdateText(treeNode, (IHierarchyNode)treeNode.Tag);
			}
		}

		/// <summary>
		/// Before the parts' geometry is loaded a node shows only its name; UpdateAllNodes gives
		/// it its state once the load is complete.
		/// </summary>
		private TreeNode CreateTreeNode(IHierarchyNode node, bool hierarchyLoadingComplete)
		{
			TreeNode treeNode = new TreeNode(node.Name);
			treeNode.Tag = node;
			if (hierarchyLoadingComplete)
			{
				UpdateText(treeNode, node);
			}
			m_TreeNodes[node.ID] = treeNode;

			IHierarchyBranchNode branch = node as IHierarchyBranchNode;
			if (branch != null && branch.HasChildren)
			{
				foreach (IHierarchyNode child in branch.Children.Values)
				{
					treeNode.Nodes.Add(CreateTreeNode(child, hierarchyLoadingComplete));
				}
			}
			return treeNode;
		}

		/// <summary>
		/// A hidden node shows its name in grey.
		/// </summary>
		private static void UpdateText(TreeNode treeNode, IHierarchyNode node)
		{
			treeNode.Text = node.Name;
			treeNode.ForeColor = node.Visible ? System.Drawing.SystemColors.WindowText : System.Drawing.SystemColors.GrayText;
		}

		/// <summary>
		/// Highlights the tree nodes of the selected hierarchy nodes (no selection event is
		/// raised) and returns the last of them, or null.
		/// </summary>
		internal IHierarchyNode ShowSelection()
		{
			List<TreeNode> selected = new List<TreeNode>();
			List<TreeNode> unselected = new List<TreeNode>();
			foreach (TreeNode treeNode in m_TreeNodes.Values)
			{
				IHierarchyNode node = (IHierarchyNode)treeNode.Tag;
				if (!node.IsDisposed)
				{
					(node.Selected ? selected : unselected).Add(treeNode);
				}
			}
			m_Tree.SetNewSelection(selected.ToArray());
			// A node losing its highlight takes the tree's colours: a hidden one is greyed again.
			foreach (TreeNode treeNode in unselected)
			{
				UpdateText(treeNode, (IHierarchyNode)treeNode.Tag);
			}
			return selected.Count > 0 ? (IHierarchyNode)selected[selected.Count - 1].Tag : null;
		}

		private void OnTreeSelectionChanged(object sender, TreeNodeSelectionArguments arguments)
		{
			if (m_IsUpdatingSelection || !m_AllowWorkspaceSelection || m_Context == null || m_Context.SelectionController == null)
			{
				return;
			}

			m_IsUpdatingSelection = true;
			try
			{
				// The event names the nodes clicked (or the range reached with Shift): they replace
				// the selection, or with Ctrl join it, a selected one clicked with Ctrl leaving it.
				ISelectionController selection = m_Context.SelectionController;
				selection.BeginSelectionUpdate();
				if (!arguments.ControlKeyPressed)
				{
					selection.DeselectAll();
				}
				foreach (TreeNode treeNode in arguments.SelectedNodes)
				{
					IHierarchyNode node = (IHierarchyNode)treeNode.Tag;
					if (arguments.ControlKeyPressed && !arguments.ShiftKeyPressed && node.Selected)
					{
						IHierarchyBranchNode branch = node as IHierarchyBranchNode;
						if (branch != null)
						{
							branch.Apply(NodeModifier.Modifier.DeselectNodes);
						}
						node.Selected = false;
					}
					else
					{
						selection.SelectNode(node, true);
					}
				}
				selection.EndSelectionUpdate();
				// A click ends the selection as a click in the workspace does (a task's selection step hears it).
				selection.CompleteSelection();
			}
			finally
			{
				m_IsUpdatingSelection = false;
			}
		}
	}

	/// <summary>
	/// The side panel's properties pane: name, ID and state of the selected part.
	/// </summary>
	internal class PropertiesExplorer : UserControl
	{
		private readonly ExplorerTitleBar m_TitleBar;
		private readonly PropertyGrid m_Grid;

		public PropertiesExplorer()
		{
			m_TitleBar = new ExplorerTitleBar();
			m_TitleBar.Dock = DockStyle.Top;
			m_TitleBar.Height = 16;
			m_TitleBar.Text = "Properties";
			m_TitleBar.SetActiveState(false);

			m_Grid = new PropertyGrid();
			m_Grid.Dock = DockStyle.Fill;
			m_Grid.ToolbarVisible = false;
			m_Grid.HelpVisible = false;

			Controls.Add(m_Grid);
			Controls.Add(m_TitleBar);
		}

		/// <summary>
		/// The object whose properties show; null empties the pane.
		/// </summary>
		public object SelectedObject
		{
			get { return m_Grid.SelectedObject; }
			set { m_Grid.SelectedObject = value; }
		}
	}
}
