/*
 * Undoable move of a set of workspace objects under a new default parent through the context's
 * PrimaryAttachRelationships. Apply remembers each child's old primary parent, moves all children
 * in one call and raises DefaultAttachmentChanged mapping every child to the new parent. Restore
 * moves the remembered children back and raises the event with the old mapping. The base class
 * then restores the recorded attachments and transforms of those children that are parts.
 */
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.JulietApplication.Resources.Strings;

namespace RallaLia.PKM.JulietApplication.UndoRedo.Attachments
{
    /// <summary>
    /// Gives the parts a new default (primary) parent, as when they are dragged onto another
    /// part in the parts tree; undo gives each its old default parent back. Listeners hear
    /// DefaultAttachmentChanged both times.
    /// </summary>
    internal class ChangeDefaultAttachmentAction : AttachmentStateAction
    {
        private readonly IWorkspaceObject m_NewParent;
        private readonly IList<IWorkspaceObject> m_Children;
        /// <summary>
        /// Maps each child to its primary parent before the last Apply. Children that had no
        /// primary relationship have no entry.
        /// </summary>
        private readonly Dictionary<IWorkspaceObject, IWorkspaceObject> m_OldParents = new Dictionary<IWorkspaceObject, IWorkspaceObject>();

        public ChangeDefaultAttachmentAction(IKnowledgeObjectContext context, IWorkspaceObject newParent, IList<IWorkspaceObject> children)
            : base(context)
        {
            Precondition.ArgumentNotNull(newParent, "newParent");
            Precondition.ArgumentNotNull(children, "children");
            m_NewParent = newParent;
            m_Children = children;
        }

        public override string Description
        {
            get { return JulietApplicationStrings.ChangeDefaultAttachments; }
        }

        protected override IEnumerable<IPart> AffectedParts()
        {
            foreach (IWorkspaceObject child in m_Children)
            {
                // Children that are not IPart yield null, and the base class skips them, so their
                // attachment and transform are not recorded.
                yield return child as IPart;
            }
        }

        protected override void Apply()
        {
            // Cleared so that a redo remembers only the parents current at that time.
            m_OldParents.Clear();
            Dictionary<IWorkspaceObject, IWorkspaceObject> childToParent = new Dictionary<IWorkspaceObject, IWorkspaceObject>();
            foreach (IWorkspaceObject child in m_Children)
            {
                IAttachRelationship primary = Context.PrimaryAttachRelationships.GetPrimaryRelationshipByChild(child);
                if (primary != null)
                {
                    m_OldParents[child] = primary.Parent;
                }
                // Every child is mapped to the new parent, including a child that had no primary
                // relationship before.
                childToParent[child] = m_NewParent;
            }
            Context.PrimaryAttachRelationships.MovePartsToNewParent(m_Children, m_NewParent);
            RaiseDefaultAttachmentChanged(childToParent);
        }

        protected override void Restore()
        {
            // Only children with an entry are moved back. A child that had no primary parent
            // before the change stays under m_NewParent here.
            Context.PrimaryAttachRelationships.MovePartsToNewParents(m_OldParents);
            // A copy is sent, so listeners do not hold m_OldParents, which the next Apply clears.
            RaiseDefaultAttachmentChanged(new Dictionary<IWorkspaceObject, IWorkspaceObject>(m_OldParents));
        }
    }
}
