using System.Collections.Generic;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.PKM.JulietApplication.Resources.Strings;

namespace RallaLia.PKM.JulietApplication.UndoRedo
{
    /// <summary>
    /// This action takes a list of key frames when its constructed and update these key frames
    /// to current scene state when Commit is called.
    /// </summary>
    public class UpdateKeyFramesAction : IAtomicAction
    {
        #region Member Variables.
        /// <summary>
        /// Starts false, so the first call allowed is Commit; Commit and Rollback toggle it.
        /// </summary>
        private bool m_Committed = false;
        private IKeyFrame m_SceneStateKeyFrame;
        private IDictionary<IKeyFrame, IKeyFrame> m_KeyFrameReference;
        #endregion

        #region Constructor.
        /// <summary>
        /// Initializes a new instance of the <see cref="RallaLia.PKM.JulietApplication.UndoRedo.UpdateKeyFramesAction"/> class.
        /// </summary>
        /// <param name="context">The current Knowledge Object Context.</param>
        /// <param name="eventHubKey">The event hub key.</param>
        /// <param name="keyFrameCollection">The key frame collection.</param>
        /// <exception cref="RallaLia.PKM.Diagnostics.PkmAssertionException">
        /// Throws errors when arguements are not valid.
        /// </exception>
        public UpdateKeyFramesAction(
            IKnowledgeObjectContext context, 
            object eventHubKey, 
            IList<IKeyFrame> keyFrameCollection)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");
            Precondition.ArgumentNotNull(keyFrameCollection, "keyFrameCollection");
            Precondition.Check(keyFrameCollection.Count != 0,
                "There is no key frame to update");

            // The scene state is captured as a key frame when the action is built, so redo applies
            // this state, not the scene as it is at redo time.
            m_SceneStateKeyFrame = new KeyFrame(context, eventHubKey);

            m_KeyFrameReference = new Dictionary<IKeyFrame, IKeyFrame>();

            foreach (IKeyFrame keyFrame in keyFrameCollection)
            {
                // A clone of each key frame is stored as its undo backup. Listing the same key
                // frame twice makes Add throw.
                m_KeyFrameReference.Add(keyFrame, keyFrame.Clone());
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

            foreach (IKeyFrame keyFrame in m_KeyFrameReference.Keys)
            {
                // Every listed key frame receives the same captured state and is changed in place,
                // not replaced.
                keyFrame.CopyFrom(m_SceneStateKeyFrame as IFrame);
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

            foreach (KeyValuePair<IKeyFrame, IKeyFrame> keyFrameToBackupKeyFramePair in
                m_KeyFrameReference)
            {
                // Each live key frame is restored from its own clone, taken before the update.
                keyFrameToBackupKeyFramePair.Key.CopyFrom(
                    keyFrameToBackupKeyFramePair.Value as IFrame);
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
                return JulietApplicationStrings.UpdateKeyFrames;
            }
        }
        #endregion
    }
}
