using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject.Snapshot;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.JulietApplication.Resources.Strings;


namespace RallaLia.PKM.JulietApplication.UndoRedo
{
    /// <summary>
    /// This action takes a tree node and new name. When it's constructor is called,
    /// the current name of the snapshot in the tree node is remembered.
    /// This action sets the name of the snapshot and its tree node to new name provided
    /// on Commit, and restores the remembered name on Rollback.
    /// </summary>
    internal class RenameSnapshotAction : IAtomicAction
    {
        #region Member Variables.
        /// <summary>
        /// Starts false, so the first call allowed is Commit; Commit and Rollback toggle it.
        /// </summary>
        private bool m_Committed = false;
        private TreeNode m_AssociatedTreeNode;
        private string m_OldName;
        private string m_NewName;
        #endregion

        #region Constructars.
        /// <summary>
        /// Initializes a new instance of the <see cref="RallaLia.PKM.JulietApplication.UndoRedo.RenameSnapshotAction"/> class.
        /// </summary>
        /// <param name="treeNodeOfSnapshot">The tree node of snapshot which is to be renamed.</param>
        /// <param name="newName">New Name Of Snapshot.</param>
        /// <exception cref="RallaLia.PKM.Diagnostics.PkmAssertionException">
        /// Throws errors when arguments are not valid.
        /// </exception>
        public RenameSnapshotAction(TreeNode treeNodeOfSnapshot, string newName)
        {
            Precondition.ArgumentNotNull(treeNodeOfSnapshot,
                "tree node of snapshot");
            Precondition.Check(treeNodeOfSnapshot.Tag is ISnapshotBase,
                "tag of tree node is not a snapshot");
            Precondition.ArgumentNotNull(newName, "new name");
            // Both null and empty names are rejected, so Commit never sets a blank name.
            Precondition.ArgumentNotEmpty(newName, "new name");

            m_AssociatedTreeNode = treeNodeOfSnapshot;
            // The old name is read when the action is built, not at Commit. Rollback restores this
            // name even if the name changed between construction and Commit.
            m_OldName = (m_AssociatedTreeNode.Tag as ISnapshotBase).Name;
            m_NewName = newName;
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

            RenameNode(m_NewName);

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

            RenameNode(m_OldName);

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
                return JulietApplicationStrings.RenameSnapshot;
            }
        }
        #endregion

        #region Helpers.
        /// <summary>
        /// Renames the node.
        /// </summary>
        /// <param name="name">The name.</param>
        private void RenameNode(string name)
        {
            // The snapshot's name is set before the node text, and the text is only assigned when
            // it differs. This avoids a second update when the user already typed the name into
            // the node.
            m_AssociatedTreeNode.BeginEdit();
            (m_AssociatedTreeNode.Tag as ISnapshotBase).Name = name;
            if (m_AssociatedTreeNode.Text != name)
            {
                m_AssociatedTreeNode.Text = name;
            }
            // Passing true cancels the label edit, so text left in the edit box does not replace
            // the name just set.
            m_AssociatedTreeNode.EndEdit(true);
            // On both commit and undo, the tree expands and scrolls as needed so the renamed node
            // is in view.
            m_AssociatedTreeNode.EnsureVisible();
        }
        #endregion
    }
}
