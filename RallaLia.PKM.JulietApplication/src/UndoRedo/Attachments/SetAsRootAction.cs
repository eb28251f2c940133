/*
 * Undoable change of the context's base part through Context.SetBasePart. Apply makes the new part
 * the base and Restore makes the old one the base again. Each raises DefaultAttachmentChanged with
 * a single child-to-parent entry. The base class records both parts and puts back their
 * attachments and transforms after Restore.
 */
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.JulietApplication.Resources.Strings;

namespace RallaLia.PKM.JulietApplication.UndoRedo.Attachments
{
    /// <summary>
    /// Makes a part the base part that the others attach to; undo makes the old base part the
    /// base again and puts both parts back as they were.
    /// </summary>
    internal class SetAsRootAction : AttachmentStateAction
    {
        private readonly IWorkspaceObject m_OldBasePart;
        private readonly IWorkspaceObject m_NewBasePart;

        public SetAsRootAction(IKnowledgeObjectContext context, IWorkspaceObject oldBasePart, IWorkspaceObject newBasePart)
            : base(context)
        {
            Precondition.ArgumentNotNull(oldBasePart, "oldBasePart");
            Precondition.ArgumentNotNull(newBasePart, "newBasePart");
            m_OldBasePart = oldBasePart;
            m_NewBasePart = newBasePart;
        }

        public override string Description
        {
            get { return JulietApplicationStrings.SetAsRoot; }
        }

        protected override IEnumerable<IPart> AffectedParts()
        {
            // An object that is not an IPart yields null and is skipped by the base class, so its
            // state is not recorded.
            yield return m_OldBasePart as IPart;
            yield return m_NewBasePart as IPart;
        }

        protected override void Apply()
        {
            Context.SetBasePart(m_NewBasePart);
            // The old base part is reported as the child of the new one. For example, replacing
            // base A with B sends { A: B }.
            RaiseDefaultAttachmentChanged(new Dictionary<IWorkspaceObject, IWorkspaceObject> { { m_OldBasePart, m_NewBasePart } });
        }

        protected override void Restore()
        {
            Context.SetBasePart(m_OldBasePart);
            // The mirrored entry, { B: A } in that example, tells listeners that the old base is
            // the parent again.
            RaiseDefaultAttachmentChanged(new Dictionary<IWorkspaceObject, IWorkspaceObject> { { m_NewBasePart, m_OldBasePart } });
        }
    }
}
