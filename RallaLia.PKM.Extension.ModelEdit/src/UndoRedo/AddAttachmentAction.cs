using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Extension.ModelEdit.UndoRedo
{
    /// <summary>
    /// One reversible step that adds an attach relationship; Commit and Rollback must alternate, as
    /// guarded by m_Committed.
    /// </summary>
    internal class AddAttachmentAction : IAtomicAction
    {
        private static readonly string ItemDescription = "Add Additional Attachment";

        /// <summary>
        /// True means the link is present, so only Rollback is allowed; false allows only Commit.
        /// </summary>
        private bool m_Committed;
        private IKnowledgeObjectContext m_Context;
        private IAttachRelationship m_Relationship;

        public AddAttachmentAction(IKnowledgeObjectContext context, IAttachRelationship relationship) : this(context, relationship, false) // By default, create a redo item instead of undo item.
        { }
        public AddAttachmentAction(IKnowledgeObjectContext context, IAttachRelationship relationship, bool isUsedForDeletion)
        {
            Precondition.ObjectNotNull(context, "context");
            Precondition.ObjectNotNull(relationship, "relationship");
            m_Context = context;
            m_Relationship = relationship;
            // When true, the first call must be Rollback, which deletes the existing link.
            m_Committed = isUsedForDeletion; // if the action is used as deletion, it is considered as committed.
        }
        #region IAtomicAction Members

        public void Commit()
        {
            Precondition.Check(CanCommit, "Cannot commit the action.");
            // check the existence of the target attach relationship
            Precondition.Check(!m_Context.AttachRelationships.AttachRelationshipExists(m_Relationship.Child, m_Relationship.Parent, m_Relationship.Location),
                "cannot add an attachment that already exist");

            // call the restore method. if the attach relationship has not been deleted before, a new one will be created. Otherwise, the old one will be used.
            m_Relationship = m_Context.AttachRelationships.RestoreAttachRelationship(m_Relationship);

            // InterpretUsingCurrentLocation should be called after the exchange, due to the storage on mark promotion.
            m_Context.ActiveAttachments.InterpretUsingCurrentLocation(m_Relationship.Child);
            // Set only after restore and reinterpretation both return, so a throw leaves CanCommit
            // true.
            m_Committed = true;
        }

        public void Rollback()
        {
            Precondition.Check(CanRollback, "Cannot rollback the action.");
            // check the existence of the target attach relationship
            Precondition.Check(m_Context.AttachRelationships.AttachRelationshipExists(m_Relationship.Child, m_Relationship.Parent, m_Relationship.Location),
                "cannot remove an attachment that doesn't exist");
            // m_Relationship is kept after deletion so a later Commit hands the same object back
            // to RestoreAttachRelationship.
            m_Context.AttachRelationships.DeleteAttachRelationship(m_Relationship);

            // InterpretUsingCurrentLocation should be called after the exchange, due to the storage on mark promotion.
            m_Context.ActiveAttachments.InterpretUsingCurrentLocation(m_Relationship.Child);

            // Cleared last, so a failed delete leaves CanRollback true.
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
