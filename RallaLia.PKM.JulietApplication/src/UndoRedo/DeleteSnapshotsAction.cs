using System.Collections.Generic;
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject.Snapshot;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.UserInterface;
using RallaLia.PKM.JulietApplication.Resources.Strings;


namespace RallaLia.PKM.JulietApplication.UndoRedo
{
	/// <summary>
	/// This action takes a tree node collection when its constructed and deletes the Snapshots
	/// contained in the tree node when Commit is called.
	/// </summary>
	public class DeleteSnapshotsAction : IAtomicAction
	{
        #region Member Variables.
        /// <summary>
        /// Starts false, so the first call allowed is Commit; Commit and Rollback toggle it.
        /// </summary>
        private bool m_Committed = false;

		private IDictionary<TreeNode, TreeNode> m_TreeNodeToParent;
		private MultiSelectTreeView m_parentTreeView;
        #endregion

		#region Constructor.
		/// <summary>
		/// Initializes a new instance of the <see cref="RallaLia.PKM.JulietApplication.UndoRedo.DeleteSnapshotsAction"/> class.
		/// </summary>
		/// <param name="treeNodeCollection">The tree node collection.</param>
		/// <param name="sender">tree view which invoked this action.</param>
		/// <exception cref="RallaLia.PKM.Diagnostics.PkmAssertionException">
		/// Throws errors when arguements are not valid.
		/// </exception>
		public DeleteSnapshotsAction(IList<TreeNode> treeNodeCollection, 
			MultiSelectTreeView sender)
		{
			Precondition.ArgumentNotNull(treeNodeCollection, "treeNodeCollection");
			Precondition.Check(treeNodeCollection.Count != 0,
				"There is no snapshot/folder to delete");
			Precondition.ArgumentNotNull(sender, "This action does not belong to any tree view.");
			
			m_TreeNodeToParent = new System.Collections.Generic.Dictionary<TreeNode, TreeNode>();
			m_parentTreeView = sender;
			
			//Save all the nodes and their parent in a list for future rollbacks.
			foreach (TreeNode node in treeNodeCollection)
			{
				// Parents are recorded now because removing a node clears its Parent. A root node
				// stores a null parent, and listing the same node twice makes Add throw.
				m_TreeNodeToParent.Add(node, node.Parent);
			}
		}
		#endregion

        #region IAtomicAction Members.

        /// <summary>
        /// Commits the execution.
        /// </summary>
        /// <exception cref="RallaLia.PKM.Diagnostics.PkmAssertionException">
        /// Throws error when CanCommit is false.
        /// </exception>
        public void Commit()
        {
            Precondition.Check(this.CanCommit, "Cannot commit the action.");

			//Remove every saved node from the tree view and delete its snapshot or folder.
			foreach (TreeNode node in m_TreeNodeToParent.Keys)
            {
				// The node leaves the tree view before its snapshot or folder is deleted. Every
				// node's Tag must be an ISnapshotBase.
				m_parentTreeView.RemoveNode(node);
                ISnapshotBase snapshot = (node.Tag as ISnapshotBase);
                snapshot.Delete();
			}

			m_Committed = true;
        }

        /// <summary>
        /// Rolls back the execution.
        /// </summary>
        /// <exception cref="RallaLia.PKM.Diagnostics.PkmAssertionException">
        /// Throw error when CanRollback is false.
        /// </exception>
        public void Rollback()
        {
            Precondition.Check(this.CanRollback, "Cannot commit the action.");

			//Search in the saved node parents list...and add the nodes in their respective
			//parents.
			foreach(KeyValuePair<TreeNode,TreeNode> nodeToParentPair in m_TreeNodeToParent)
			{
				// A restored node is appended at the end of its parent's Nodes, so its former
				// place among its siblings is not kept.
				nodeToParentPair.Value.Nodes.Add(nodeToParentPair.Key);
                ISnapshotBase snapshot = (nodeToParentPair.Key.Tag as ISnapshotBase);
                ISnapshotFolder parentFolder = (nodeToParentPair.Value.Tag as ISnapshotFolder);
                // The snapshot is attached again to the folder held by its saved parent node,
                // undoing the detach done in Commit.
                snapshot.ParentFolder = parentFolder;
            }

			m_Committed = false;
        }

        /// <summary>
        /// Indicates whether this action can be rollback.
        /// </summary>
        public bool CanRollback
        {
            get
            {
                return m_Committed;
            }
        }

        /// <summary>
        /// Indicates whether this action can be committed.
        /// </summary>
        public bool CanCommit
        {
            get
            {
                return !m_Committed;
            }
        }

        /// <summary>
        /// Gets the description for this action.
        /// </summary>
        public string Description
        {
            get
            {
                return JulietApplicationStrings.DeleteSnapshot;
            }
        }
        #endregion
    }
}
