/*
 * Undoable insertion of a snapshot or snapshot folder node into the snapshot tree view. The
 * constructor checks both nodes' tags, so the casts in Commit, Rollback and Description hold as
 * long as the tags are not changed. Commit adds the node under the folder node and points the
 * snapshot's ParentFolder at that folder. Rollback removes the node and sets ParentFolder to null.
 * The same node object is kept, so a redo after an undo adds that very node again.
 */
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject.Snapshot;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.JulietApplication.Resources.Strings;

namespace RallaLia.PKM.JulietApplication.UndoRedo
{
    /// <summary>
    /// Puts a new snapshot or folder node under a folder node of the snapshot tree and files
    /// its snapshot in that folder; Rollback takes the node out and the snapshot out of the
    /// folder again.
    /// </summary>
    internal class CreateSnapshotAction : IAtomicAction
    {
        private bool m_Committed = false;
        private readonly TreeNode m_CreatedNode;
        private readonly TreeNode m_ParentNode;

        public CreateSnapshotAction(TreeNode createdTreeNode, TreeNode parent)
        {
            Precondition.ArgumentNotNull(createdTreeNode, "createdTreeNode");
            Precondition.Check(createdTreeNode.Tag is ISnapshotBase, "tag of tree node is not a snapshot");
            Precondition.ArgumentNotNull(parent, "parent");
            Precondition.Check(parent.Tag is ISnapshotFolder, "parent node is not a folder");

            m_CreatedNode = createdTreeNode;
            m_ParentNode = parent;
        }

        public void Commit()
        {
            Precondition.Check(this.CanCommit, "Cannot commit the action.");

            m_ParentNode.Nodes.Add(m_CreatedNode);
            ISnapshotBase snapshot = (ISnapshotBase)m_CreatedNode.Tag;
            ISnapshotFolder folder = (ISnapshotFolder)m_ParentNode.Tag;
            // ParentFolder is assigned only when it differs, so a snapshot already filed in this
            // folder gets no assignment.
            if (snapshot.ParentFolder != folder)
            {
                snapshot.ParentFolder = folder;
            }

            m_Committed = true;
        }

        public void Rollback()
        {
            Precondition.Check(this.CanRollback, "Cannot rollback the action.");

            // Remove takes the node out of whatever parent it has at this moment, not only
            // m_ParentNode.
            m_CreatedNode.Remove();
            ((ISnapshotBase)m_CreatedNode.Tag).ParentFolder = null;

            m_Committed = false;
        }

        public bool CanRollback
        {
            get { return m_Committed; }
        }

        public bool CanCommit
        {
            get { return !m_Committed; }
        }

        public string Description
        {
            get
            {
                // A folder tag gives the folder-creation text, and any other snapshot gives the
                // capture text.
                return m_CreatedNode.Tag is ISnapshotFolder
                    ? JulietApplicationStrings.CreateSnapshotFolder
                    : JulietApplicationStrings.CaptureSnapshot;
            }
        }
    }
}
