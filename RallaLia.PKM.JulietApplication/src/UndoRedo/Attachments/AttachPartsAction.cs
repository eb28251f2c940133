/*
 * Wraps attaching a collection of hierarchy nodes as an undoable action: the constructor keeps the
 * collection, AffectedParts overrides the base to report the parts of its part nodes, and Apply
 * hands the whole collection to the active configuration's hierarchy data manager.
 */
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.JulietApplication.Resources.Strings;

namespace RallaLia.PKM.JulietApplication.UndoRedo.Attachments
{
    /// <summary>
    /// Attaches the given parts where the knowledge object's attach relationships put them
    /// (parts not attached go home first); undo puts each part back as it was.
    /// </summary>
    internal class AttachPartsAction : AttachmentStateAction
    {
        private readonly IHierarchyNodeCollection m_Parts;

        public AttachPartsAction(IKnowledgeObjectContext context, IHierarchyNodeCollection parts)
            : base(context)
        {
            // A null collection fails here, at construction, rather than later in AffectedParts or
            // Apply.
            Precondition.ArgumentNotNull(parts, "parts");
            m_Parts = parts;
        }

        public override string Description
        {
            get { return JulietApplicationStrings.AttachParts; }
        }

        protected override IEnumerable<IPart> AffectedParts()
        {
            foreach (IHierarchyNode node in m_Parts.Values)
            {
                // Nodes that are not part nodes are skipped here, yet Apply still passes them with
                // the rest of the collection.
                IHierarchyPartNode partNode = node as IHierarchyPartNode;
                if (partNode != null)
                {
                    yield return partNode.Part;
                }
            }
        }

        protected override void Apply()
        {
            Context.ActiveConfiguration.HierarchyDataManager.AttachParts(m_Parts);
        }
    }
}
