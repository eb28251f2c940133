using System.Collections.Generic;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Snapshot;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.SnapshotManagement;
using RallaLia.PKM.JulietApplication.Resources.Strings;

namespace RallaLia.PKM.JulietApplication.UndoRedo
{
    /// <summary>
    /// This action takes a snapshot collection when its constructed and updates the Snapshots
    /// to the current scene state when Commit is called.
    /// </summary>
    public class UpdateSnapshotsAction : IAtomicAction
    {
        #region Member Variables.
        /// <summary>
        /// Starts false, so the first call allowed is Commit; Commit and Rollback toggle it.
        /// </summary>
        private bool m_Committed = false;
        private ISnapshot m_SceneStateSnapshot;
        private IDictionary<ISnapshot, ISnapshot> m_SnapshotReference;
        #endregion

        #region Constructor.
        /// <summary>
        /// Initializes a new instance of the <see cref="RallaLia.PKM.JulietApplication.UndoRedo.UpdateSnapshotsAction"/> class.
        /// </summary>
        /// <param name="context">The current Knowledge Object Context.</param>
        /// <param name="snapshotCollection">The snapshot collection.</param>
        /// <exception cref="PkmInvalidArgumentException">
        /// Throws errors when arguements are not valid.
        /// </exception>
        public UpdateSnapshotsAction(
            IKnowledgeObjectContext context, 
            IList<ISnapshot> snapshotCollection)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(snapshotCollection, "snapshotCollection");
            Precondition.Check(snapshotCollection.Count != 0,
                "There is no snapshot to update");

            // The scene state is captured when the action is built, not at Commit. Redo therefore
            // applies the same state even if the scene has changed since.
            m_SceneStateSnapshot = new Snapshot(context.ActiveConfiguration.SnapshotManager);

            m_SnapshotReference = new Dictionary<ISnapshot, ISnapshot>();

            foreach (ISnapshot snapshot in snapshotCollection)
            {
                // A clone of each snapshot's content is stored as its undo backup. Listing the
                // same snapshot twice makes Add throw.
                m_SnapshotReference.Add(snapshot, snapshot.Clone());
            }
        }
        #endregion

        #region IAtomicAction Members.

        /// <summary>
        /// Commits the execution.
        /// </summary>
        /// <exception cref="PkmAssertionException">
        /// Throws error when CanCommit is false.
        /// </exception>
        public void Commit()
        {
            Precondition.Check(this.CanCommit, "Cannot commit the action.");

            foreach (ISnapshot snapshot in m_SnapshotReference.Keys)
            {
                // Every listed snapshot gets the same captured content. The snapshot object is
                // updated in place, so anything else that holds it sees the new content.
                snapshot.CopyContentFrom(m_SceneStateSnapshot);
            }
            m_Committed = true;
        }

        /// <summary>
        /// Rolls back the execution.
        /// </summary>
        /// <exception cref="PkmAssertionException">
        /// Throw error when CanRollback is false.
        /// </exception>
        public void Rollback()
        {
            Precondition.Check(this.CanRollback, "Cannot commit the action.");

            foreach (KeyValuePair<ISnapshot, ISnapshot> nodeToParentPair in m_SnapshotReference)
            {
                // Each live snapshot, the key, is restored from its own clone, the value, taken
                // before any update.
                nodeToParentPair.Key.CopyContentFrom(nodeToParentPair.Value);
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
                return JulietApplicationStrings.UpdateSnapshots;
            }
        }
        #endregion

    }
}
