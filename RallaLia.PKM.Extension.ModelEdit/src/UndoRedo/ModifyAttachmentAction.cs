/*
 * Swaps two versions of an attach relationship. Commit deletes the previous version and restores
 * the current one; Rollback deletes the current version and restores the previous one. Each call
 * ends by reinterpreting the child of the version now in place. m_Committed gates the calls so
 * they alternate, starting with Commit.
 */
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Extension.ModelEdit.UndoRedo
{
    /// <summary>
    /// One reversible step that replaces an attach relationship by its edited copy: Commit swaps
    /// the previous one for the current one, Rollback swaps them back.
    /// </summary>
    internal class ModifyAttachmentAction : IAtomicAction
    {
        private static readonly string ItemDescription = "Modify Attachment";

        private bool m_Committed;
        private IKnowledgeObjectContext m_Context;
        /// <summary>
        /// Both fields are reassigned from RestoreAttachRelationship whenever their relationship is
        /// put back, so the next swap deletes the instance actually stored in the context and not a
        /// stale one.
        /// </summary>
        private IAttachRelationship m_Previous;
        private IAttachRelationship m_Current;

        public ModifyAttachmentAction(IKnowledgeObjectContext context, IAttachRelationship previous, IAttachRelationship current)
        {
            Precondition.ObjectNotNull(context, "context");
            Precondition.ObjectNotNull(previous, "previous");
            Precondition.ObjectNotNull(current, "current");
            m_Context = context;
            m_Previous = previous;
            m_Current = current;
        }
        #region IAtomicAction Members

        public void Commit()
        {
            Precondition.Check(CanCommit, "Cannot commit the action.");
            // Because the delete comes before the restore, the two versions are not present in the
            // relationships together during the swap.
            m_Context.AttachRelationships.DeleteAttachRelationship(m_Previous);
            m_Current = m_Context.AttachRelationships.RestoreAttachRelationship(m_Current);
            // The child comes from the restored instance because that instance replaced m_Current
            // on the line above.
            m_Context.ActiveAttachments.InterpretUsingCurrentLocation(m_Current.Child);
            m_Committed = true;
        }

        public void Rollback()
        {
            Precondition.Check(CanRollback, "Cannot rollback the action.");
            m_Context.AttachRelationships.DeleteAttachRelationship(m_Current);
            m_Previous = m_Context.AttachRelationships.RestoreAttachRelationship(m_Previous);
            m_Context.ActiveAttachments.InterpretUsingCurrentLocation(m_Previous.Child);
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
