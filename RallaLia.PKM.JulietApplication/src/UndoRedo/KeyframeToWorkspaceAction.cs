using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.PKM.JulietApplication.Resources.Strings;

namespace RallaLia.PKM.JulietApplication.UndoRedo
{
    /// <summary>
    /// This action takes a new keyframe to invoke when it's Commit is called. And invokes old
    /// keyframe when Rollback is requested.
    /// </summary>
    internal class KeyframeToWorkspaceAction : IAtomicAction
    {
        #region Member Variables.
        /// <summary>
        /// Starts false, so the first call allowed is Commit; Commit and Rollback toggle it.
        /// </summary>
        private bool m_Committed = false;
        private IKeyFrame m_OldKeyFrame;
        private IKeyFrame m_NewKeyFrame;
        #endregion

        #region Constructars.
        /// <summary>
        /// Initializes a new instance of the <see cref="RallaLia.PKM.JulietApplication.UndoRedo.KeyframeToWorkspaceAction"/> class.
        /// </summary>
        /// <param name="context">The current Knowledge Object Context.</param>
        /// <param name="eventHubKey">The event hub key.</param>
        /// <param name="newKeyFrame">The new key frame.</param>
        /// <exception cref="RallaLia.PKM.Diagnostics.PkmAssertionException">
        /// Throws errors when arguements are not valid.
        /// </exception>
        public KeyframeToWorkspaceAction(
            IKnowledgeObjectContext context, 
            object eventHubKey, 
            IKeyFrame newKeyFrame)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(eventHubKey, "event hub key");
            Precondition.ArgumentNotNull(newKeyFrame, "new key frame");

            // The old state is taken from the workspace when the action is built. Build the action
            // before the workspace changes, or Rollback restores the changed state.
            m_OldKeyFrame = new KeyFrame(context, eventHubKey);
            m_NewKeyFrame = newKeyFrame;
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

            // Applying the new key frame changes the workspace; the key frame itself is not
            // altered.
            m_NewKeyFrame.Invoke();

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

            // Undo reapplies the state captured at construction, whatever the workspace held just
            // before.
            m_OldKeyFrame.Invoke();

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
                return JulietApplicationStrings.UpdateWorkspace;
            }
        }
        #endregion
    }
}
