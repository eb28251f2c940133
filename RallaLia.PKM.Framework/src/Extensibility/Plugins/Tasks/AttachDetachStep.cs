using System;
using System.Collections.Generic;
using System.Drawing;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
    /// <summary>
    /// A step in which the trainee attaches parts to (or detaches them from) the model. For an
    /// attach step every part has the relationship it must be attached by (null: its home
    /// location).
    /// </summary>
    public class AttachDetachStep : TaskStepBase
    {
        public static readonly string AttachDetachStepType = "AttachDetach";
        private static readonly string AttachDetachStepIconPath = "RallaLia.PKM.Framework.Extensibility.Plugins.Tasks.Attach_Detach.Attach_Detach_Step.png";
        private static readonly string AttachVerb = "Attach";
        private static readonly string DetachVerb = "Detach";

        private readonly Dictionary<IHierarchyPartNode, IAttachRelationship> m_AttachPartsMap =
            new Dictionary<IHierarchyPartNode, IAttachRelationship>();

        public AttachDetachStep(IKnowledgeObjectContext context)
            : base(context)
        {
            m_StepType = AttachDetachStepType;
        }

        public StepType ActionType { get; set; }

        /// <summary>
        /// The parts of an attach step and the relationship each must be attached by.
        /// </summary>
        public IDictionary<IHierarchyPartNode, IAttachRelationship> AttachPartsMap
        {
            get { return m_AttachPartsMap; }
        }

        public void AddAttachedPart(IHierarchyPartNode part, IAttachRelationship relationship)
        {
            Precondition.ArgumentNotNull(part, "part");
            m_AttachPartsMap[part] = relationship;
        }

        /// <summary>
        /// The relationship registered for the part, or null.
        /// </summary>
        public IAttachRelationship GetRegisteredRelationship(IHierarchyPartNode part)
        {
            IAttachRelationship relationship;
            return part != null && m_AttachPartsMap.TryGetValue(part, out relationship) ? relationship : null;
        }

        /// <summary>
        /// The step part registered with the relationship, or null.
        /// </summary>
        public IHierarchyPartNode GetRegisteredPart(IAttachRelationship relationship)
        {
            foreach (KeyValuePair<IHierarchyPartNode, IAttachRelationship> pair in m_AttachPartsMap)
            {
                if (ReferenceEquals(pair.Value, relationship))
                    return pair.Key;
            }
            return null;
        }

        /// <summary>
        /// The relationships the part counts as attached by: the registered one (which may be
        /// null, meaning its home location) and, for a classified part, every relationship of
        /// its classification. Empty when the part is not a part of this step.
        /// </summary>
        public IList<IAttachRelationship> GetAttachInformation(IHierarchyPartNode part, IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(part, "part");
            List<IAttachRelationship> result = new List<IAttachRelationship>();
            if (!m_AttachPartsMap.ContainsKey(part))
                return result;

            result.Add(m_AttachPartsMap[part]);
            if (context != null && context.AttachRelationships != null && part.Part.IsClassified)
            {
                foreach (IAttachRelationship relationship in context.AttachRelationships.GetAttachRelationships(part.Part.Classification))
                {
                    if (!result.Contains(relationship))
                        result.Add(relationship);
                }
            }
            return result;
        }

        public override ITaskStep Clone()
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(String.Empty);

            AttachDetachStep clone = new AttachDetachStep(m_Context) { ActionType = ActionType };
            foreach (KeyValuePair<IHierarchyPartNode, IAttachRelationship> pair in m_AttachPartsMap)
                clone.m_AttachPartsMap.Add(pair.Key, pair.Value);
            CloneProperties(clone);
            return clone;
        }

        public override Image Icon
        {
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                return GetEmbeddedImage(AttachDetachStepIconPath);
            }
        }

        public override string Verb
        {
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                return ActionType == RallaLia.Extensibility.KnowledgeObject.Tasks.StepType.Attach ? AttachVerb : DetachVerb;
            }
        }
    }
}
