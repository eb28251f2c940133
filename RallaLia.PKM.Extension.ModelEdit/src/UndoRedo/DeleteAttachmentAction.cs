/*
 * Deletes one attach relationship on Commit and restores it on Rollback, then reinterprets the
 * relationship's child at its current location after each change. m_Committed makes the two calls
 * alternate: Commit is allowed only when not committed and Rollback only after a commit, so a new
 * action must be committed first.
 */
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Extension.ModelEdit.UndoRedo
{
    /// <summary>
    /// One reversible step that deletes an existing attach relationship; Rollback restores it.
    /// </summary>
    internal class DeleteAttachmentAction : IAtomicAction
    {
        private static readonly string ItemDescription = "Delete Additional Attachment";

        private bool m_Committed;
        private IKnowledgeObjectContext m_Context;
        /// <summary>
        /// Each Rollback replaces this with the relationship that RestoreAttachRelationship
        /// returns, so a later Commit deletes the restored instance rather than the one first
        /// passed in.
        /// </summary>
        private IAttachRelationship m_Relationship;

        public DeleteAttachmentAction(IKnowledgeObjectContext context, IAttachRelationship relationship)
        {
            Precondition.ObjectNotNull(context, "context");
            Precondition.ObjectNotNull(relationship, "relationship");
            m_Context = context;
            m_Relationship = relationship;
        }
        #region IAtomicAction Members

        public void Commit()
        {
            Precondition.Check(CanCommit, "Cannot commit the action.");
            m_Context.AttachRelationships.DeleteAttachRelationship(m_Relationship);
            // Runs after the delete, so the call sees the relationship already removed.
            m_Context.ActiveAttachments.InterpretUsingCurrentLocation(m_Relationship.Child);
            m_Committed = true;
        }

        public void Rollback()
        {
            Precondition.Check(CanRollback, "Cannot rollback the action.");
            // The child is read from the returned instance, which is the one now held by the
            // context.
            m_Relationship = m_Context.AttachRelationships.RestoreAttachRelationship(m_Relationship);
            m_Context.ActiveAttachments.InterpretUsingCurrentLocation(m_Relationship.Child);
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
            get { return ItemDescription; }
        }

        #endregion
    }
}
