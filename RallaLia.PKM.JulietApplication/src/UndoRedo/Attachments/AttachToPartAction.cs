/*
 * Undoable action that attaches a single part through a given attach relationship, built on
 * AttachmentStateAction. The base class records the part's attachment and transform before Apply
 * runs, and Rollback puts them back. This class only names the part and performs the attach
 * through the active configuration's hierarchy data manager. It has no Restore override, so undo
 * relies wholly on the state the base class recorded.
 */
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.JulietApplication.Resources.Strings;

namespace RallaLia.PKM.JulietApplication.UndoRedo.Attachments
{
    /// <summary>
    /// Attaches one part through the chosen attach relationship (to that relationship's parent
    /// and location); undo puts the part back as it was.
    /// </summary>
    internal class AttachToPartAction : AttachmentStateAction
    {
        /// <summary>
        /// Both fields are checked non-null in the constructor and never reassigned, so Apply and
        /// AffectedParts use them without checks.
        /// </summary>
        private readonly IHierarchyPartNode m_PartNode;
        private readonly IAttachRelationship m_Relationship;

        public AttachToPartAction(IKnowledgeObjectContext context, IHierarchyPartNode partNode, IAttachRelationship relationship)
            : base(context)
        {
            Precondition.ArgumentNotNull(partNode, "partNode");
            Precondition.ArgumentNotNull(relationship, "relationship");
            m_PartNode = partNode;
            m_Relationship = relationship;
        }

        public override string Description
        {
            get { return JulietApplicationStrings.AttachToParts; }
        }

        protected override IEnumerable<IPart> AffectedParts()
        {
            // Part is read on each call. If it is null, the base class skips it and records
            // nothing for it.
            yield return m_PartNode.Part;
        }

        protected override void Apply()
        {
            // Commit calls this only after the base class has recorded the part's state.
            Context.ActiveConfiguration.HierarchyDataManager.AttachWithRelationship(m_PartNode.Part, m_Relationship);
        }
    }
}
