/*
 * A multi-select tree view that shows a context's snapshot folders and snapshots and lets the user
 * create, rename, move, delete, restore and update them. Each tree node's Tag holds its
 * ISnapshotFolder or ISnapshot, and the selection checks, drop targets, name-collision tests and
 * deletion prompts all read that tag. FillTree must run first: it stores the context, creates the
 * event firing manager and builds the node hierarchy from the root folder. Most edits are wrapped
 * in undoable actions committed to the hosting explorer's undo/redo stack. The context menu's
 * buttons are shown or enabled again on every selection change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Web;
using Microsoft.Win32;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Snapshot;
using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.ObjectManagement.SnapshotManagement;
using RallaLia.PKM.Framework.UserInterface;
using RallaLia.PKM.JulietApplication;
using RallaLia.PKM.JulietApplication.FileManager;
using RallaLia.PKM.JulietApplication.Properties;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using RallaLia.PKM.JulietApplication.UndoRedo;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.DialogManagement;
using RallaLia.PKM.Framework.ObjectManagement.LinkManagement;
using RallaLia.PKM.Framework.Utility;


namespace RallaLia.PKM.JulietApplication.UserInterface.Components.SnapshotTree
{
	/// <summary>
	/// Selection helpers such as SelectedNodes, SelectNode, SelectNodes, DeselectNodes and
	/// ClearSelection come from the MultiSelectTreeView base class.
	/// </summary>
	public class SnapshotTree : MultiSelectTreeView
	{
		/// <summary>
		/// Indices into the tree's ImageList; they assume the constructor adds the folder image
		/// before the snapshot image.
		/// </summary>
		private static readonly int FolderImageIndex = 0;
		private static readonly int SnapshotImageIndex = 1;
		/// <summary>
		/// Default names are the base name, a space and a counter; for example, base "X" with
		/// counter 2 gives "X 2".
		/// </summary>
		private static readonly string DefaultNameFormat = "{0} {1}";

		/// <summary>
		/// Prefixed to every listed callout or part name in the deletion warning, so each name sits
		/// indented on its own line.
		/// </summary>
		private static readonly string TabIndent = "        ";

		/// <summary>
		/// Key passed to DoNotShowAgainDialog so the user's "do not show again" choice is tied to
		/// the delete prompt.
		/// </summary>
		private static readonly string DeleteSnapshotWarningID = "SnapshotDeleteWarningDialog";

		/// <summary>
		/// {0} receives the plural suffix from PluralHelper and {1} the possessive from
		/// TheirItsHelper.
		/// </summary>
		private const string DeleteFolderMessage =
				"Are you sure you want to delete the selected folder{0}? The folder{0} and {1} content{0} will be deleted permanently.";
		private const string DeleteSnapshotMessage =
				"Are you sure you want to delete the selected snapshot{0}? The snapshot{0} will be deleted permanently.";
		/// <summary>
		/// {0} is the folder plural suffix, {1} the snapshot plural suffix, and {2} the folders'
		/// possessive.
		/// </summary>
		private const string DeleteMixedMessage =
				"Are you sure you want to delete the selected folder{0} and snapshot{1}? The folder{0} and {2} content{0} and the snapshot{1} will be deleted permanently.";

		private const string DeleteSnapshotActionMessage =
				"If {0} is deleted, the following things will occur.";
		/// <summary>
		/// Placeholders: item count, plural suffix, this/these word, plural suffix again, a
		/// newline, then the indented list of names.
		/// </summary>
		private const string DeleteSnapshotHotspotLinkMessage =
				"The {0} snapshot hotspot link{1} in {2} callout{3} will be deleted:{4}{5}";
		private const string DeleteSnapshotPartLinkMessage =
				"The {0} linked snapshot{1} on {2} part{3} will be deleted:{4}{5}";

		/// <summary>
		/// Node for the context's root folder; FillTree sets it and ClearTree resets it to null. It
		/// cannot be collapsed, renamed, deleted or dragged.
		/// </summary>
		private TreeNode m_RootTreeNode;
		private IKnowledgeObjectContext m_Context;
		/// <summary>
		/// Node under the cursor during a drag; OnDragOver highlights it and OnDragDrop uses it as
		/// the drop target.
		/// </summary>
		private TreeNode m_NodeDraggedOver;
		/// <summary>
		/// Created for each context in FillTree; it reports the context as modified after nodes are
		/// added or deleted.
		/// </summary>
		private EventFiringManager m_EventFiringManager;

		private IContainer components;
		private ImageList m_TreeViewImageList;
		private ContextMenuStrip m_SnapshotContextMenu;
		private ToolStripMenuItem m_UpdateSnapshotButton;
		private ToolStripMenuItem m_RestoreSnapshotButton;
		private ToolStripSeparator m_Separator1;
		private ToolStripMenuItem m_NewFolderButton;
		private ToolStripMenuItem m_NewSnapshotButton;
		private ToolStripSeparator m_Separator2;
		private ToolStripMenuItem m_DeleteSelectionButton;
		private ToolStripMenuItem m_RenameSelectionButton;

		/// <summary>
		/// Installed as TreeViewNodeSorter: folders sort before snapshots, and nodes of the same
		/// kind sort by text. For example, folder "Z" comes before snapshot "A".
		/// </summary>
		private class FolderFirstComparer : IComparer
		{
			#region IComparer Members

			public int Compare(object x, object y)
			{
				var nodeX = x as TreeNode;
				var nodeY = y as TreeNode;

				// Covers both arguments being null as well as the same node passed twice.
				if (ReferenceEquals(nodeX, nodeY))
				{
					return 0;
				}
				// A null node sorts before any non-null node.
				if ((nodeX == null) || (nodeY == null))
				{
					if (nodeX != null)
					{
						return 1;
					}
					return -1;
				}

				var tagX = nodeX.Tag as ISnapshotFolder;
				var tagY = nodeY.Tag as ISnapshotFolder;
				
				if (tagX != null && tagY == null)
				{
					return -1;
				}
				if (tagX == null && tagY != null)
				{
					return 1;
				}

				// string.CompareTo uses the current culture, so the order follows culture rules
				// rather than ordinal code points.
				return nodeX.Text.CompareTo(nodeY.Text);
			}

			#endregion
		}

		/// <summary>
		/// Orders nodes by depth, with the root at level 0 first, so GetTopMostSelectedNodes sees
		/// ancestors before their descendants.
		/// </summary>
		private class LevelComparer : IComparer<TreeNode>
		{
			#region IComparer Members

			public int Compare(TreeNode x, TreeNode y)
			{
				if ((x == null) || (y == null))
				{
					if (x != null)
					{
						return 1;
					}
					return -1;
				}

				return x.Level.CompareTo(y.Level);
			}
			#endregion
		}
		#region Constructors

		public SnapshotTree()
			: base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			// From here on every Sort call uses the folder-first order.
			this.TreeViewNodeSorter = new FolderFirstComparer();

			// Appended to the ImageList that InitializeComponent assigned to the tree.
			this.ImageList.Images.Add(Properties.Resources.Folder_Closed);
			this.ImageList.Images.Add(Properties.Resources.Snapshot);
		}
		#endregion

		#region Methods

		/// <summary>
		/// BeginUpdate and EndUpdate suppress redrawing while the old nodes are cleared and the new
		/// hierarchy is built.
		/// </summary>
		public void FillTree(IKnowledgeObjectContext context)
		{
			Precondition.ArgumentNotNull(context, "context");

			this.BeginUpdate();

			ClearTree();

			// Must be set before the RootFolder property is read below, because that property
			// reads through m_Context.
			m_Context = context;
			m_EventFiringManager = new EventFiringManager(this, m_Context.EventHubKey);

			// FillSnapshotItem builds the nodes directly, so loading a tree commits nothing to the
			// undo stack.
			m_RootTreeNode = FillSnapshotItem(this.RootFolder);
			this.Nodes.Add(m_RootTreeNode);
			this.Sort();
			ExpandAll();
			this.EndUpdate();
		}

		/// <summary>
		/// Selection is cleared before the nodes are removed so that no removed node remains
		/// selected. On a disposed control, only the event manager is dropped.
		/// </summary>
		public void ClearTree()
		{
			if (!IsDisposed)
			{
				if (GetSelectedNodesCount() > 0)
				{
					ClearSelection();
				}
				ClearNodes();
				m_Context = null;
				m_RootTreeNode = null;
			}
			m_EventFiringManager = null;
		}

		public void AddSnapshotFolder()
		{
			// SelectionContainsFoldersOnly is also true when nothing is selected; in that case
			// GetSelectedFolder falls back to the root folder.
			Invariant.Check(this.GetSelectedNodesCount() <= 1,
					"too many tree nodes selected");
			Invariant.Check(this.SelectionContainsFoldersOnly(), "selection contains snapshots");
			Invariant.ObjectNotNull(m_EventFiringManager, "m_EventFiringManager");

			TreeNode selectedFolder = GetSelectedFolder();

			// The new folder is constructed with its parent folder, and its name is then replaced
			// with the first unused default name among that parent's children.
			ISnapshotFolder snapshotFolder = new SnapshotFolder(
					selectedFolder.Tag as ISnapshotFolder);
			snapshotFolder.Name = GettingDefaultNames(
					snapshotFolder.Name, (SnapshotFolder)selectedFolder.Tag);
			
			// Inserted through an undoable CreateSnapshotAction, so the addition can be undone.
			TreeNode createdTreeNode = InsertSnapShotFolder(snapshotFolder, selectedFolder);
			selectedFolder.Expand();
			// Starting a label edit lets the user rename the node at once; the edited name goes
			// through the validation in OnAfterLabelEdit.
			createdTreeNode.BeginEdit();
			this.SelectNode(createdTreeNode);
			m_EventFiringManager.ContextModified(m_Context, true);
		}

		// New snapshot button
		public void AddSnapshot()
		{
			// Same rules as AddSnapshotFolder: at most one node may be selected and it must be a
			// folder, or nothing selected, which targets the root folder.
			Invariant.Check(GetSelectedNodesCount() <= 1,
					"too many tree nodes selected");
			Invariant.Check(SelectionContainsFoldersOnly(), "selection contains snapshots");
			Invariant.ObjectNotNull(m_EventFiringManager, "m_EventFiringManager");

			TreeNode selectedFolder = GetSelectedFolder();

			ISnapshot snapshot = new Snapshot(selectedFolder.Tag as ISnapshotFolder);
			snapshot.Name = GettingDefaultNames(snapshot.Name, 
					(SnapshotFolder)selectedFolder.Tag);

			//snapshot tree node
			TreeNode createdTreeNode = InsertSnapShot(snapshot, selectedFolder);

			selectedFolder.Expand();
			createdTreeNode.BeginEdit();
			this.SelectNode(createdTreeNode);
			m_EventFiringManager.ContextModified(m_Context, true);
		}

		protected override void OnItemDrag(ItemDragEventArgs e)
		{
			// Dragging is ignored until FillTree has supplied a context.
			if (m_Context == null)
			{
				return;
			}

			TreeNode item = e.Item as TreeNode;

			// Drags start only with the left button and a non-empty selection that does not
			// include the root node.
			if (item != null && e.Button == MouseButtons.Left && GetSelectedNodesCount() > 0 &&
					!m_RootTreeNode.IsSelected)
			{
				// OnDragDrop does not read this payload; it rebuilds the list to move from the
				// current selection.
				this.DoDragDrop(SelectedNodes, DragDropEffects.Move);
			 }

			base.OnItemDrag(e);
		}


		/// <summary>
		/// Runs on each drag movement. It clears the previous target's highlight, hit-tests the
		/// cursor, scrolls neighbouring nodes into view so the user can drag past the visible edge,
		/// and highlights the node under the cursor.
		/// </summary>
		protected override void OnDragOver(DragEventArgs e)
		{
			if (m_NodeDraggedOver != null)
			{
				ClearImlicitHighlight(m_NodeDraggedOver);
			}

			// DragEventArgs carries screen coordinates, while HitTest needs client coordinates.
			Point p = PointToClient(new Point(e.X, e.Y));
			// Over empty space this becomes null; the drop effect is then left unchanged by this
			// method.
			m_NodeDraggedOver = HitTest(p).Node;

			if (m_NodeDraggedOver != null)
			{
				if (m_NodeDraggedOver.PrevVisibleNode != null &&
						!m_NodeDraggedOver.PrevVisibleNode.IsVisible)
				{
					m_NodeDraggedOver.PrevVisibleNode.EnsureVisible();
				}
				if (m_NodeDraggedOver.NextVisibleNode != null &&
						!m_NodeDraggedOver.NextVisibleNode.IsVisible)
				{
					m_NodeDraggedOver.NextVisibleNode.EnsureVisible();
				}
				ImplicitHighlightNode(m_NodeDraggedOver);

				// Only folders accept a drop. Over a snapshot the effect is None and the highlight
				// is removed again.
				if (m_NodeDraggedOver.Tag is ISnapshotFolder)
				{
					e.Effect = DragDropEffects.Move;
				}
				else
				{
					e.Effect = DragDropEffects.None;
					ClearImlicitHighlight(m_NodeDraggedOver);
				}
			}

			base.OnDragOver(e);
		}


		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			Invariant.ObjectNotNull(m_NodeDraggedOver, "m_NodeDraggedOver");
			Invariant.Check(m_NodeDraggedOver.Tag is ISnapshotFolder,
					"node dragged over is not a folder");

			// Only the top-most selected nodes are moved, so a folder and its selected descendants
			// are not moved twice.
			List<TreeNode> nodesToMove = GetTopMostSelectedNodes();

			Invariant.ObjectNotNull(nodesToMove, "nodesToMove");

			// A name clash for any moved node cancels the whole move and shows a message instead.
			if (CanMoveNodes(nodesToMove, m_NodeDraggedOver))
			{
				MoveSnapshots(nodesToMove, m_NodeDraggedOver);
				m_NodeDraggedOver.Expand();
			}
			else
			{
				MessageBox.Show(JulietApplicationStrings.SnapshotOrFolderNameAlreadyExistOnDragDrop);
			}

			ClearImlicitHighlight(m_NodeDraggedOver);
			m_NodeDraggedOver = null;
			base.OnDragDrop(drgevent);

			// The selection is cleared and then set to the nodes that were dragged. Raising
			// OnSelectionChanged updates the context menu for the new selection.
			SelectNode(null);
			SelectNodes(nodesToMove, false);
			if (nodesToMove.Count > 0)
			{
				OnSelectionChanged(new TreeViewEventArgs(nodesToMove[0]));
			}
		}

		/// <summary>
		/// A double-click on a single selected snapshot restores it into the workspace through an
		/// undoable action; folders are ignored.
		/// </summary>
		private void OnTreeDoubleClick(object sender, EventArgs e)
		{
			// make sure the double click isn't on the root folder
			if (GetSelectedNodesCount() == 1 &&
					this.SelectedNode.Tag as ISnapshot != null)
			{
				UpdateWorkspace(this.SelectedNode.Tag as ISnapshot);
			}
		}

		protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
		{
			// Keeps the root folder expanded at all times.
			if (e.Node == m_RootTreeNode)
			{
				e.Cancel = true;
			}
			base.OnBeforeCollapse(e);
		}

		protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
		{
			// Blocks the edit whenever the root is anywhere in the selection, not only when the
			// root itself is being edited.
			if (m_RootTreeNode.IsSelected)
			{
				//root snapshot can not be renamed
				e.CancelEdit = true;
			}
			base.OnBeforeLabelEdit(e);
		}

		protected override void OnAfterLabelEdit(NodeLabelEditEventArgs args)
		{
			// A null label means the edit produced no new text, so there is nothing to validate.
			if (args.Node == null || args.Label == null)
			{
				base.OnAfterLabelEdit(args);
				return;
			}

			ISnapshotBase snapshot = args.Node.Tag as ISnapshotBase;

			if ( args.Label != snapshot.Name)
			{
				string newName = args.Label;
				string oldName = args.Node.Text;

				// The text is set by hand and CancelEdit is set so the TreeView does not apply the
				// label itself; the real rename happens through the undoable action below.
				args.Node.Text = newName;
				args.CancelEdit = true;
				base.OnAfterLabelEdit(args);

				// Root edits are cancelled in OnBeforeLabelEdit, so an edited node has a parent
				// folder here.
				ISnapshotFolder parentFolder = args.Node.Parent.Tag as ISnapshotFolder;

				//if the user input nothing
				if (newName.Trim() == string.Empty)
				{
					MessageBox.Show(JulietApplicationStrings.SnapshotNameCannotBeEmpty);
					args.Node.Text = oldName;
					args.Node.BeginEdit();
					return;
				}

				ISnapshotBase childWithExpectedName;
				// A name already used by a sibling folder or snapshot is refused, and the message
				// says which kind holds that name.
				if (parentFolder.TryGetChildWithName(newName, out childWithExpectedName))
				{
					// sibling snapshot or folder with the same name already exist
					MessageBox.Show(childWithExpectedName is ISnapshot ?
							JulietApplicationStrings.SnapshotNameAlreadyExist :
							JulietApplicationStrings.FolderNameAlreadyExist);
					args.Node.Text = oldName;
					args.Node.BeginEdit();
					return;
				}

				RenameSnapsnot(args.Node, newName);
				
				//after rename, we need to restore the selection
				TreeNode selectedNode = SelectedNode;
				Sort();
				SelectNode(selectedNode);
			}
		}

		protected override void OnUserSelectionChanging(NodeSelectionEventArgs args)
		{
			// Despite its name, this flag ends up true only when every node in the new selection
			// is already selected.
			bool anySelected = true;
			foreach (TreeNode node in args.NewSelection)
			{
				if (!node.IsSelected)
				{
					anySelected = false;
					break;
				}
			}

			// Clicking inside an existing multi-selection would otherwise collapse it to one node,
			// for example just before dragging it.
			if (anySelected &&
					args.NewSelection.Count > 0)
			{
				// prevent deselection when clicking on selected nodes
				args.Cancel = true;
			}
			
			base.OnUserSelectionChanging(args);

			bool controlDown = (ModifierKeys & Keys.Control) == Keys.Control;
			// With Shift held, the new nodes are added to the selection.
			if ((ModifierKeys & Keys.Shift) == Keys.Shift)
			{
				this.SelectNodes(args.NewSelection, false);
				return;
			}

			if (controlDown)
			{
				// If the Control key is down, select the new nodes ourselves and
				// clear the new selection list. Or deselect the already selected new nodes.
				List<TreeNode> newSelection = new List<TreeNode>(this.SelectedNodes);
				 // A new selection smaller than the current one means one node was Ctrl-clicked
				 // off; the difference must be exactly that one node, which is then deselected.
				 if (args.NewSelection.Count < newSelection.Count)
				{
					// One node has been deselected
					newSelection.RemoveAll(delegate(TreeNode node) { return args.NewSelection.Contains(node); });
					Invariant.Check(newSelection.Count == 1, "There is more or less than one node to select with control selection.");
					
					// Do also the click deselection
					this.DeselectNodes(newSelection);
				}
			}
		}

		protected override void OnSelectionChanged(TreeViewEventArgs args)
		{
			base.OnSelectionChanged(args);

			// Both checks are true for an empty selection, which is why every visibility rule
			// below also checks nodeCount.
			bool foldersOnly = SelectionContainsFoldersOnly();
			bool snaphotsOnly = SelectionContainsSnapshotsOnly();
			// Requires FillTree to have run, since m_RootTreeNode is read without a null check.
			bool selectedRootFolder = m_RootTreeNode.IsSelected;
			int nodeCount = GetSelectedNodesCount();

			// Be sure to update the folder buttons before the item buttons
			m_NewFolderButton.Visible = m_NewSnapshotButton.Visible = m_Separator2.Visible = nodeCount <= 0 ? false : foldersOnly;
			m_NewFolderButton.Enabled = m_NewSnapshotButton.Enabled = nodeCount != 1 ? false : foldersOnly;
			
			
			
			// Don't update or restore the root folder
			m_UpdateSnapshotButton.Visible = m_RestoreSnapshotButton.Visible = m_Separator1.Visible = nodeCount <= 0 ? false : snaphotsOnly;
			m_RestoreSnapshotButton.Enabled = m_UpdateSnapshotButton.Enabled = nodeCount != 1 ? false : snaphotsOnly;

			m_RenameSelectionButton.Visible = m_DeleteSelectionButton.Visible = nodeCount > 0;
			// Rename needs a single non-root node, while Delete accepts any non-empty selection
			// without the root.
			m_RenameSelectionButton.Enabled = !selectedRootFolder && nodeCount == 1;
			m_DeleteSelectionButton.Enabled = !selectedRootFolder && nodeCount > 0;	
		}

		private void OnNewSnapshotClick(object sender, EventArgs e)
		{
			AddSnapshot();
		}

		private void OnNewFolderClick(object sender, EventArgs e)
		{
			AddSnapshotFolder();
		}

		private void OnRenameSelectionClick(object sender, EventArgs e)
		{
			if (GetSelectedNodesCount() == 1)
			{
				// Opens the label editor; the rename is then validated in OnAfterLabelEdit.
				this.SelectedNode.BeginEdit();
			}
		}

		private void OnDeleteSelectionClick(object sender, EventArgs e)
		{
			DeleteSelection();
		}


		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			// The Delete key takes the same path as the menu item, including the confirmation
			// prompt.
			if (e.KeyCode == Keys.Delete)
			{
				DeleteSelection();
			}
		}

		private void OnRestoreSnapshotClick(object sender, EventArgs e)
		{
			// The menu item is enabled only for one selected snapshot, so these checks restate
			// that menu rule.
			Invariant.Check(GetSelectedNodesCount() == 1, "wrong number of nodes selected");
			Invariant.Check(SelectionContainsSnapshotsOnly(), "selection contains folders");

			UpdateWorkspace(this.SelectedNode.Tag as ISnapshot);
		}

		private void OnUpdateSnapshotClick(object sender, EventArgs e)
		{
			Invariant.Check(SelectionContainsSnapshotsOnly(), "selection contains folders");

			// Gathers every selected snapshot into a single undoable update action.
			List<ISnapshot> snapshotCollection = new List<ISnapshot>();
			foreach (TreeNode node in SelectedNodes)
			{
				snapshotCollection.Add(node.Tag as ISnapshot);
			}
			UpdateSnapshots(snapshotCollection);
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Returns false if the destination folder already has a child named like any node being
		/// moved. For example, dropping snapshot "A" into a folder that holds "A" is refused.
		/// </summary>
		private bool CanMoveNodes(List<TreeNode> nodesToMove, 
				TreeNode destinationNode)
		{
			ISnapshotFolder destinationFolder = destinationNode.Tag as ISnapshotFolder;
			Invariant.ObjectNotNull(destinationFolder, "destination is not a folder");
			ISnapshotBase child;
			foreach (TreeNode node in nodesToMove)
			{
				if (destinationFolder.TryGetChildWithName(
						(node.Tag as ISnapshotBase).Name, out child))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Counts up from 1 until the parent has no child with the formatted name. For example, if
		/// base "X" already has "X 1" and "X 2" as children, this returns "X 3".
		/// </summary>
		public string GettingDefaultNames(string baseName, ISnapshotFolder parentFolder)
		{
			int count = 1;
			//compare the defaultname with the existed ones
			string defaultName = string.Format(DefaultNameFormat, baseName, 
					count.ToString());
			ISnapshotBase childWithSameName;
			while (parentFolder.TryGetChildWithName(defaultName,out childWithSameName))
			{
				count ++;
				defaultName = string.Format(DefaultNameFormat, baseName, 
						count.ToString());
			}
			return defaultName;
		}

		/// <summary>
		/// Walks up the parent chain. A node is not counted as its own descendant, and a top-level
		/// node has no ancestors.
		/// </summary>
		private bool IsDecendentNodeOf(TreeNode childNode, TreeNode parentNode)
		{
			TreeNode parent = childNode.Parent;
			if (parent == null)
			{
				return false;
			}
			if (parent == parentNode)
			{
				return true;
			}
			return IsDecendentNodeOf(parent, parentNode);
		}

		/// <summary>
		/// Builds the folder node, fills in its children first, then attaches it. Each child
		/// insertion commits its own CreateSnapshotAction under the new node. The root folder is
		/// added directly to Nodes without any undo action.
		/// </summary>
		private TreeNode InsertSnapShotFolder(ISnapshotFolder folder, 
				TreeNode parentTreeNode)
		{
			Precondition.ArgumentNotNull(folder, "folder");
			TreeNode newTreeNode = new TreeNode(folder.Name,
					FolderImageIndex, FolderImageIndex);
			newTreeNode.Tag = folder;

			foreach (ISnapshotBase child in folder.ChildNodeCollection)
			{
				InsertSnapshotBase(child, newTreeNode);
			}
			if (folder != this.RootFolder)
			{
				CreateSnapshotNode(newTreeNode, parentTreeNode);
			}
			else
			{
				this.Nodes.Add(newTreeNode);
			}
			return newTreeNode;
		}

		/// <summary>
		/// Creates the snapshot's node and attaches it to the parent node through an undoable
		/// CreateSnapshotAction.
		/// </summary>
		private TreeNode InsertSnapShot(ISnapshot snapShot, 
				TreeNode parentTreeNode)
		{
			Precondition.ArgumentNotNull(parentTreeNode, "parentTreeNode");
			Precondition.ArgumentNotNull(snapShot, "snapShot");

			TreeNode newTreeNode = new TreeNode(snapShot.Name,
					SnapshotImageIndex, SnapshotImageIndex);
			newTreeNode.Tag = snapShot;

			CreateSnapshotNode(newTreeNode, parentTreeNode);

			return newTreeNode;
		}

		/// <summary>
		/// Dispatches on the runtime type. Anything that is neither a folder nor a snapshot fails
		/// the invariant and returns null.
		/// </summary>
		private TreeNode InsertSnapshotBase(ISnapshotBase snapshot, 
				TreeNode parentTreeNode)
		{
			Precondition.ArgumentNotNull(snapshot, "snapshot");

			if (snapshot is ISnapshotFolder)
			{
				return InsertSnapShotFolder(snapshot as ISnapshotFolder, parentTreeNode);
			}
			if (snapshot is ISnapshot)
			{
				return InsertSnapShot(snapshot as ISnapshot, parentTreeNode);
			}

			Invariant.Check(false, "Unknown snapshot type.");
			return null;
		}

		/// <summary>
		/// Vacuously true for an empty selection.
		/// </summary>
		private bool SelectionContainsFoldersOnly()
		{
			foreach (TreeNode node in this.SelectedNodes)
			{
				if (!(node.Tag is ISnapshotFolder))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Vacuously true for an empty selection.
		/// </summary>
		private bool SelectionContainsSnapshotsOnly()
		{
			foreach (TreeNode node in this.SelectedNodes)
			{
				if (!(node.Tag is ISnapshot))
				{
					return false;
				}
			}
			return true;
		}

		private bool SelectedAnyNode()
		{
			if (GetSelectedNodesCount() > 0)
			{
				return true;
			}
			return false;
		}

		// this method can be used to retrieve all snapshot or folders, but not all be used 
		// because this will retrieve all the root folder's children recursively if so used.
		private IList<T>  GetSelectedOfType<T>()
		{
			List<T> matchingTypes = new List<T>();
			foreach (TreeNode node in this.SelectedNodes)
			{
				// Only the selected nodes' own tags are collected, so a folder's descendants
				// appear only if they are selected themselves.
				if (node.Tag is T)
				{
					matchingTypes.Add((T)node.Tag);
				}
			}
			return matchingTypes;
		}

		private void ClearImlicitHighlight(TreeNode node)
		{
			Precondition.ArgumentNotNull(node, "node");

			// Restores the tree's own colours, undoing ImplicitHighlightNode.
			if (node.ForeColor != this.ForeColor)
			{
				node.ForeColor = this.ForeColor;
			}
			if (node.BackColor != this.BackColor)
			{
				node.BackColor = this.BackColor;
			}
		}

		private void ImplicitHighlightNode(TreeNode node)
		{
			Precondition.ArgumentNotNull(node, "node");

			// Inverted system colours mark the current drop target during a drag.
			if (node.ForeColor != SystemColors.ControlLightLight)
			{
				node.ForeColor = SystemColors.ControlLightLight;
			}
			if (node.BackColor != SystemColors.ControlDarkDark)
			{
				node.BackColor = SystemColors.ControlDarkDark;
			}
		}

		// because the order in which tree nodes are selected can vary form user to user,
		// I chose to have the first node in the list to be the first one highest in the tree,
		// and the folowing nodes come in the order they appear in the tree
		private List<TreeNode> GetTopMostSelectedNodes()
		{
			List<TreeNode> topMostNodes = new List<TreeNode>();
			List<TreeNode> levelSortedSelectedNodes = new List<TreeNode>();
			levelSortedSelectedNodes.AddRange(SelectedNodes);
			// Because nodes are sorted by level, every ancestor is examined before its
			// descendants. Example: with folder F at level 1, its child S at level 2 and T at
			// level 1 selected, the result is F and T.
			levelSortedSelectedNodes.Sort(new LevelComparer());

			foreach (TreeNode node in levelSortedSelectedNodes)
			{
				bool insert = false;
				for (int i = 0; i < topMostNodes.Count; i++)
				{
					// A node lying under any node already kept is skipped, since moving that
					// ancestor carries the node along with it.
					if (IsDecendentNodeOf(node, topMostNodes[i]))
					{
						insert = true;
						break;
					}
				}

				if (!insert)
				{
					topMostNodes.Add(node);
				}
			}

			return topMostNodes;
		}

		private SessionManager SessionManager
		{
			get
			{
				// Every undoable commit goes through this property, so the tree must be hosted
				// directly in a SnapshotExplorer.
				Invariant.Check(this.Parent is SnapshotExplorer,
						"parent is not snapshot explorer, we cannot get the session manager");
				return (this.Parent as SnapshotExplorer).OwnerForm.SessionManager;
			}
		}

		private TreeNode GetSelectedFolder()
		{
			// With nothing selected the root folder is used; a selected snapshot resolves to its
			// parent folder; a selected folder is used as it is.
			TreeNode selectedFolder = SelectedNode;
			if (selectedFolder == null)
			{
				selectedFolder = m_RootTreeNode;
			}
			else if (selectedFolder.Tag is ISnapshot)
			{
				selectedFolder = selectedFolder.Parent;
			}
			Postcondition.ObjectNotNull(selectedFolder, "selectedFolder");
			return selectedFolder;
		}

		private TreeNode FillSnapshotItem(ISnapshotBase item)
		{
			// Recursively mirrors the folder hierarchy into tree nodes without committing undo
			// actions; FillTree adds the result to Nodes itself.
			Precondition.ArgumentNotNull(item, "item");

			int imageIndex = item is ISnapshotFolder ? FolderImageIndex : SnapshotImageIndex;
			TreeNode newNode = new TreeNode(item.Name, imageIndex, imageIndex);
			newNode.Tag = item;

			if (item is ISnapshotFolder)
			{
				foreach (ISnapshotBase childItem in (item as ISnapshotFolder).ChildNodeCollection)
				{
					newNode.Nodes.Add(FillSnapshotItem(childItem));
				}
			}
			return newNode;
		}

		private ISnapshotFolder RootFolder
		{
			get
			{
				Precondition.ArgumentNotNull("m_Context", "m_Context");
				// Reads the root from the active configuration's snapshot manager, so m_Context
				// must already be set.
				return m_Context.ActiveConfiguration.SnapshotManager.RootFolder;
			}
		}

		private void UpdateWorkspace(ISnapshot snapshot)
		{
			// Restoring a snapshot into the workspace is committed as an undoable action.
			SnapshotToWorkspaceAction undoableAction = new SnapshotToWorkspaceAction(m_Context, snapshot);
			SessionManager.UndoRedoStack.Commit(undoableAction);
		}

		private void UpdateSnapshots(IList<ISnapshot> snapshotCollection)
		{
			UpdateSnapshotsAction updateSnapshotsAction = new UpdateSnapshotsAction(m_Context, snapshotCollection);
			SessionManager.UndoRedoStack.Commit(updateSnapshotsAction);
		}

		private void DeleteSelection()
		{
			// Deletion quietly does nothing when the selection is empty or includes the root
			// folder.
			if (!SelectedAnyNode() ||
					m_RootTreeNode.IsSelected)
			{
				return;
			}

			Invariant.Check(!m_RootTreeNode.IsSelected,
					"Can not delete the root folder");

			// The selected nodes are copied into a list, which is then used for both the prompt
			// and the delete action.
			List<TreeNode> snapshotCollection = new List<TreeNode>();
			foreach (TreeNode node in this.SelectedNodes)
			{
				snapshotCollection.Add(node);
			}

			// Stops if the user declines the confirmation.
			if (PromptUserToStopDeletion(snapshotCollection))
			{
				return;
			}

			DeleteSnapshots(snapshotCollection);
			this.ClearSelection();
			// Once the delete action has been committed, the context is reported as modified.
			m_EventFiringManager.ContextModified(m_Context, true);
		}

		/// <summary>
		/// Returns true when the user does not answer Yes. The wording is chosen from whether the
		/// selection holds folders, snapshots or both, and in-use details are appended to it.
		/// </summary>
		private bool PromptUserToStopDeletion(IEnumerable<TreeNode> snapshotCollection)
		{
			string promptMessage;
			if(SelectionContainsFoldersOnly())
			{
				IList<ISnapshotFolder> folders = GetSelectedOfType<ISnapshotFolder>();
				promptMessage = string.Format(DeleteFolderMessage, 
						MessageUtility.PluralHelper<ISnapshotFolder>(folders),
						MessageUtility.TheirItsHelper<ISnapshotFolder>(folders, true));
			}
			else if (SelectionContainsSnapshotsOnly())
			{
				IList<ISnapshot> snapshots = GetSelectedOfType<ISnapshot>();
				promptMessage = string.Format(DeleteSnapshotMessage, 
						MessageUtility.PluralHelper<ISnapshot>(snapshots));
			}
			else
			{
				IList<ISnapshotFolder> folders = GetSelectedOfType<ISnapshotFolder>();
				IList<ISnapshot> snapshots = GetSelectedOfType<ISnapshot>();
				promptMessage = string.Format(DeleteMixedMessage,
						MessageUtility.PluralHelper<ISnapshotFolder>(folders),
						MessageUtility.PluralHelper<ISnapshot>(snapshots),
						MessageUtility.TheirItsHelper<ISnapshotFolder>(folders, true));
			}
			promptMessage += GetSnapshotsInUseDeletionMessage(snapshotCollection);

			return (DoNotShowAgainDialog.Show(promptMessage,
					Application.ProductName,
					MessageBoxButtons.YesNo, 
					MessageBoxIcon.Exclamation, DialogResult.Yes,
					DeleteSnapshotWarningID) != DialogResult.Yes);
		}

		/// <summary>
		/// Snapshots inside selected folders and selected snapshots themselves are collected into
		/// one dictionary keyed by ID. This way a snapshot selected directly and also through its
		/// folder is reported only once.
		/// </summary>
		private string GetSnapshotsInUseDeletionMessage(
				IEnumerable<TreeNode> snapshotCollection)
		{
			Dictionary<string, ISnapshot> snapshots = new Dictionary<string, ISnapshot>();
			foreach (TreeNode node in snapshotCollection)
			{
				ISnapshotFolder folder = node.Tag as ISnapshotFolder;
				if (folder != null)
				{
					ICollection<ISnapshot> folderSnapshots = folder.GetSnapshots();
					foreach (ISnapshot snapshot in folderSnapshots)
					{
						if (!snapshots.ContainsKey(snapshot.ID))
						{
							snapshots.Add(snapshot.ID, snapshot);
						}
					}
				}
				else
				{
					ISnapshot snapshot = node.Tag as ISnapshot;
					if (snapshot != null &&
							!snapshots.ContainsKey(snapshot.ID))
					{
						snapshots.Add(snapshot.ID, snapshot);
					}
				}
			}

			// An empty result adds nothing to the prompt.
			if (snapshots.Count == 0)
			{
				return string.Empty;
			}

			List<string> inUseMessages = new List<string>();
			foreach (ISnapshot snapshot in snapshots.Values)
			{
				string snapshotMessage = GetSnapshotInUseDeletionMessage(snapshot);
				if (!string.IsNullOrEmpty(snapshotMessage))
				{
					inUseMessages.Add(snapshotMessage);
				}
			}
			if (inUseMessages.Count == 0)
			{
				return string.Empty;
			}

			// Two newlines separate the details from the main question, and each snapshot's block
			// ends with a blank line.
			string message = Environment.NewLine + Environment.NewLine;
			foreach (string inUseMessage in inUseMessages)
			{
				message += inUseMessage + Environment.NewLine +
						Environment.NewLine;
			}

			return message;
		}

		/// <summary>
		/// Returns null when no part links or callouts use the snapshot. Otherwise it returns a
		/// header followed by a section for callout hotspot links and a section for linked parts.
		/// </summary>
		private string GetSnapshotInUseDeletionMessage(ISnapshot snapshot)
		{
			string nodeId = snapshot.ID;
			string name = snapshot.Name;
			List<string> partBranchNames = 
					LinkDataManager.RetrieveNodeLinkNamesWithSnapshotInUse(nodeId, m_Context);
			List<string> calloutNames = m_Context.CalloutManager.RetrieveCalloutDisplayTextWithSnapshotInUse(nodeId);

			if (partBranchNames.Count == 0 &&
					calloutNames.Count == 0)
			{
				return null;
			}

			string message = string.Format(DeleteSnapshotActionMessage, name);

			if (calloutNames.Count > 0)
			{
				// Called on the list before its names are joined, so whatever this helper does to
				// the elements shows up in the text. With two callouts, the count is 2 and the
				// names appear on two indented lines.
				MessageUtility.NumberStringListElements(calloutNames);
				message +=
						Environment.NewLine + Environment.NewLine + 
						string.Format(DeleteSnapshotHotspotLinkMessage,
						calloutNames.Count,
						MessageUtility.PluralHelper<string>(calloutNames),
						MessageUtility.ThisTheseHelper<string>(calloutNames, true),
						MessageUtility.PluralHelper<string>(calloutNames),
						Environment.NewLine,
						TabIndent + String.Join(Environment.NewLine + TabIndent,
						 calloutNames.ToArray()));
			}

			if (partBranchNames.Count > 0)
			{
				// Formatted the same way as the callout section, but for part links.
				MessageUtility.NumberStringListElements(partBranchNames);
				message +=
						Environment.NewLine + Environment.NewLine + 
						string.Format(DeleteSnapshotPartLinkMessage,
						partBranchNames.Count,
						MessageUtility.PluralHelper<string>(partBranchNames),
						MessageUtility.ThisTheseHelper<string>(partBranchNames, true),
						MessageUtility.PluralHelper<string>(partBranchNames),
						Environment.NewLine,
						TabIndent + String.Join(Environment.NewLine + TabIndent,
						 partBranchNames.ToArray()));
			}

			return message;
		}

		private void DeleteSnapshots(IList<TreeNode> treeNodeCollection)
		{
			// The action receives the tree itself along with the nodes to delete.
			DeleteSnapshotsAction undoableAction = new DeleteSnapshotsAction(treeNodeCollection,
					this);
			SessionManager.UndoRedoStack.Commit(undoableAction);
		}


		private void CreateSnapshotNode(TreeNode createdTreeNode, 
		                                TreeNode parent )
		{
			// Adding a node is committed as an undo action.
			CreateSnapshotAction undoableAction = new CreateSnapshotAction(createdTreeNode, parent);
			SessionManager.UndoRedoStack.Commit(undoableAction);
		}
		private void RenameSnapsnot(TreeNode nodeToRename, string newName)
		{
			// Renaming is committed as an undo action, which is why OnAfterLabelEdit cancels the
			// TreeView's own edit.
			RenameSnapshotAction renameAction = new RenameSnapshotAction(nodeToRename, newName);
			SessionManager.UndoRedoStack.Commit(renameAction);
		}
		private void MoveSnapshots(List<TreeNode> nodesToMove, TreeNode destination)
		{
			// All nodes in one drop are moved in a single undoable action.
			MoveSnapshotAction moveAction = new MoveSnapshotAction(nodesToMove, destination);
			SessionManager.UndoRedoStack.Commit(moveAction);
		}
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Disposes the designer-created components, which include the image list and the context
		/// menu.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer setup: it wires the menu click handlers, the DoubleClick and KeyDown handlers,
		/// enables AllowDrop and MultiSelect, and assigns the ImageList before the constructor adds
		/// its images.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SnapshotTree));
			this.m_TreeViewImageList = new System.Windows.Forms.ImageList(this.components);
			this.m_SnapshotContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_RestoreSnapshotButton = new System.Windows.Forms.ToolStripMenuItem();
			this.m_UpdateSnapshotButton = new System.Windows.Forms.ToolStripMenuItem();
			this.m_Separator1 = new System.Windows.Forms.ToolStripSeparator();
			this.m_NewFolderButton = new System.Windows.Forms.ToolStripMenuItem();
			this.m_NewSnapshotButton = new System.Windows.Forms.ToolStripMenuItem();
			this.m_Separator2 = new System.Windows.Forms.ToolStripSeparator();
			this.m_DeleteSelectionButton = new System.Windows.Forms.ToolStripMenuItem();
			this.m_RenameSelectionButton = new System.Windows.Forms.ToolStripMenuItem();
			this.m_SnapshotContextMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_TreeViewImageList
			// 
			this.m_TreeViewImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			resources.ApplyResources(this.m_TreeViewImageList, "m_TreeViewImageList");
			this.m_TreeViewImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// m_SnapshotContextMenu
			// 
			this.m_SnapshotContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
					this.m_RestoreSnapshotButton,
					this.m_UpdateSnapshotButton,
					this.m_Separator1,
					this.m_NewFolderButton,
					this.m_NewSnapshotButton,
					this.m_Separator2,
					this.m_DeleteSelectionButton,
					this.m_RenameSelectionButton});
			this.m_SnapshotContextMenu.Name = "m_SnapshotContextMenu";
			resources.ApplyResources(this.m_SnapshotContextMenu, "m_SnapshotContextMenu");
			// 
			// m_RestoreSnapshotButton
			// 
			resources.ApplyResources(this.m_RestoreSnapshotButton, "m_RestoreSnapshotButton");
			this.m_RestoreSnapshotButton.Name = "m_RestoreSnapshotButton";
			this.m_RestoreSnapshotButton.Click += new System.EventHandler(this.OnRestoreSnapshotClick);
			// 
			// m_UpdateSnapshotButton
			// 
			resources.ApplyResources(this.m_UpdateSnapshotButton, "m_UpdateSnapshotButton");
			this.m_UpdateSnapshotButton.Name = "m_UpdateSnapshotButton";
			this.m_UpdateSnapshotButton.Click += new System.EventHandler(this.OnUpdateSnapshotClick);
			// 
			// m_Separator1
			// 
			this.m_Separator1.Name = "m_Separator1";
			resources.ApplyResources(this.m_Separator1, "m_Separator1");
			// 
			// m_NewFolderButton
			// 
			resources.ApplyResources(this.m_NewFolderButton, "m_NewFolderButton");
			this.m_NewFolderButton.Name = "m_NewFolderButton";
			this.m_NewFolderButton.Click += new System.EventHandler(this.OnNewFolderClick);
			// 
			// m_NewSnapshotButton
			// 
			resources.ApplyResources(this.m_NewSnapshotButton, "m_NewSnapshotButton");
			this.m_NewSnapshotButton.Name = "m_NewSnapshotButton";
			this.m_NewSnapshotButton.Click += new System.EventHandler(this.OnNewSnapshotClick);
			// 
			// m_Separator2
			// 
			this.m_Separator2.Name = "m_Separator2";
			resources.ApplyResources(this.m_Separator2, "m_Separator2");
			// 
			// m_DeleteSelectionButton
			// 
			resources.ApplyResources(this.m_DeleteSelectionButton, "m_DeleteSelectionButton");
			this.m_DeleteSelectionButton.Name = "m_DeleteSelectionButton";
			this.m_DeleteSelectionButton.Click += new System.EventHandler(this.OnDeleteSelectionClick);
			// 
			// m_RenameSelectionButton
			// 
			resources.ApplyResources(this.m_RenameSelectionButton, "m_RenameSelectionButton");
			this.m_RenameSelectionButton.Name = "m_RenameSelectionButton";
			this.m_RenameSelectionButton.Click += new System.EventHandler(this.OnRenameSelectionClick);
			// 
			// SnapshotTree
			// 
			this.AllowDrop = true;
			this.ContextMenuStrip = this.m_SnapshotContextMenu;
			this.HideSelection = false;
			resources.ApplyResources(this, "$this");
			this.ImageList = this.m_TreeViewImageList;
			this.LineColor = System.Drawing.Color.Black;
			this.MultiSelect = true;
			this.DoubleClick += new System.EventHandler(this.OnTreeDoubleClick);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
			this.m_SnapshotContextMenu.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

	}
}
