using System.Collections.Generic;
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject.Snapshot;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.JulietApplication.Resources.Strings;

namespace RallaLia.PKM.JulietApplication.UndoRedo
{
    /// <summary>
    /// This action takes list of tree node which are to be moved to new location in the snapshot tree.
    /// They are moved back when the action is undone or performed again on redo.
    /// </summary>
    public class MoveSnapshotAction : IAtomicAction
    {
        #region Member Variables.
        /// <summary>
        /// Starts false, so a new action can be committed but not rolled back; Commit and Rollback
        /// toggle it.
        /// </summary>
        private bool m_Committed = false;
        private TreeNode m_DestinationNode;
        private List<TreeNode> m_NodesToMove;
        /// <summary>
        /// Groups the nodes to move by the parent they had at construction, so Rollback can return
        /// each group to its own parent. Nodes that share a parent share one list.
        /// </summary>
        private Dictionary<TreeNode, List<TreeNode>> m_OldParentToNode =
            new Dictionary<TreeNode, List<TreeNode>>();
        #endregion

        #region Constructors.
        /// <summary>
        /// Initializes a new instance of the <see cref="RallaLia.PKM.JulietApplication.UndoRedo.MoveSnapshotAction"/> class.
        /// </summary>
        /// <param name="treeNodesToMove">Tree nodes to move.</param>
        /// <param name="destination">Destination.</param>
        public MoveSnapshotAction(List<TreeNode> treeNodesToMove, TreeNode destination)
        {
            Precondition.ArgumentNotNull(treeNodesToMove, "tree nodes to move");
            Precondition.Check(treeNodesToMove.Count > 0,
                "no nodes to move");
            Precondition.ArgumentNotNull(destination, "destination");
            Precondition.Check(destination.Tag is ISnapshotFolder,
                "destination node to move to is not a folder");

            m_DestinationNode = destination;
            m_NodesToMove = treeNodesToMove;

            // Parents are recorded here, before any Commit, because after Commit each node's
            // Parent is the destination.
            foreach (TreeNode node in treeNodesToMove)
            {
                // A node with no parent has a null Parent, and a Dictionary rejects a null key, so
                // such a node makes the constructor throw.
                if (!m_OldParentToNode.ContainsKey(node.Parent))
                {
                    List<TreeNode> listOfNodesForParentNode = new List<TreeNode>();
                    listOfNodesForParentNode.Add(node);
                    m_OldParentToNode.Add(node.Parent, listOfNodesForParentNode);
                }
                else
                {
                    m_OldParentToNode[node.Parent].Add(node);
                }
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

            MoveNodes(m_NodesToMove, m_DestinationNode);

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
            Precondition.Check(this.CanRollback, "Cannot rollback the action.");

            // Each group goes back under the parent it came from. The same skip rules in MoveNodes
            // apply, so a node already under that parent stays where it is.
            foreach (TreeNode key in m_OldParentToNode.Keys)
            {
                MoveNodes(m_OldParentToNode[key], key);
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
                return JulietApplicationStrings.MoveSnapshot;
            }
        }
        #endregion

        #region Helpers.
        /// <summary>
        /// Moves the node.
        /// </summary>
        /// <param name="nodesToMove">Node to move.</param>
        /// <param name="destination">Destination.</param>
        private void MoveNodes(List<TreeNode> nodesToMove, TreeNode destination)
        {
            // A node that fails any of the three checks is skipped without error, so a call can
            // move all, some or none of the nodes.
            foreach (TreeNode node in nodesToMove)
            {
                //Source and destination are not the same.
                //Destination is not parent of source.
                //Destination is not decendent child of source.
                if ((destination != node) &&
                    (destination != node.Parent) &&
                    (!IsDecendentNodeOf(destination, node)))
                {
                    // A TreeNode belongs to only one Nodes collection at a time, so it leaves its
                    // current one before being added to the destination.
                    node.Remove();

                    // The tree moves first, then the snapshot's ParentFolder is set to the
                    // destination's folder, so the model matches the tree.
                    destination.Nodes.Add(node);

                    (node.Tag as ISnapshotBase).ParentFolder =
                        destination.Tag as ISnapshotFolder;
                }
            }
        }
        /// <summary>
        /// Determines whether [is decendent node of] [the specified child node].
        /// </summary>
        /// <param name="childNode">The child node.</param>
        /// <param name="parentNode">The parent node.</param>
        /// <returns>
        /// 	<c>true</c> if [is decendent node of] [the specified child node]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsDecendentNodeOf(TreeNode childNode, TreeNode parentNode)
        {
            // Walks up one level per call and stops at the root, where Parent is null. A node
            // three levels deep takes at most three calls.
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
        #endregion
    }
}
