/*
 * Undoable switch of the workspace to a given snapshot. The constructor captures the current
 * workspace state as a new Snapshot built from the active configuration's snapshot manager. Commit
 * invokes the given snapshot and Rollback invokes the captured one, alternating through
 * m_Committed.
 */
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Snapshot;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.SnapshotManagement;
using RallaLia.PKM.JulietApplication.Resources.Strings;

namespace RallaLia.PKM.JulietApplication.UndoRedo
{
    /// <summary>
    /// Shows a snapshot in the workspace. The workspace's state is captured when the action is
    /// built, and Rollback shows that state again.
    /// </summary>
    internal class SnapshotToWorkspaceAction : IAtomicAction
    {
        private bool m_Committed = false;
        private readonly ISnapshot m_OldState;
        private readonly ISnapshot m_NewState;

        public SnapshotToWorkspaceAction(IKnowledgeObjectContext context, ISnapshot snapshot)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(snapshot, "snapshot");

            // The state is captured at construction, not at Commit. Changes made to the workspace
            // between building and committing the action are therefore not restored by undo, and
            // every undo returns to this same state.
            m_OldState = new Snapshot(context.ActiveConfiguration.SnapshotManager);
            m_NewState = snapshot;
        }

        public void Commit()
        {
            Precondition.Check(this.CanCommit, "Cannot commit the action.");
            // The same snapshot object is invoked again on each redo.
            m_NewState.Invoke();
            m_Committed = true;
        }

        public void Rollback()
        {
            Precondition.Check(this.CanRollback, "Cannot rollback the action.");
            m_OldState.Invoke();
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
            get { return JulietApplicationStrings.UpdateWorkspace; }
        }
    }
}
