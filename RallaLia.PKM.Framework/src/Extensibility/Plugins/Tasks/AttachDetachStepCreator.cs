/*
 * Builds attach/detach steps either statically from a node collection with a given context, or
 * from two parts-bin snapshots through the host's context. The snapshot path reduces each snapshot
 * to a set of part ids, compares the sets, looks the changed ids up among the knowledge object's
 * available parts and hands the nodes to the shared private CreateStep. Initialize must run before
 * the snapshot path, since it reads the host; Dispose clears the host again.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
    /// <summary>
    /// Creates attach/detach steps: from the selected parts, or from two captured states, where
    /// parts taken out of the parts bin were attached and parts put into it were detached.
    /// </summary>
    public class AttachDetachStepCreator : PluginBase, ITaskStepCreator
    {
        private static readonly Guid PluginID = new Guid("5B0C2E71-3F4A-4D9B-8E16-7A2C9D4F1E63");
        /// <summary>
        /// Evaluates to "AttachDetachCreator".
        /// </summary>
        private static readonly string PluginName = AttachDetachStep.AttachDetachStepType + "Creator";
        private static readonly Version PluginVersion = new Version(1, 0);

        /// <summary>
        /// Set by Initialize and cleared by Dispose; only the instance CreateStep reads it.
        /// </summary>
        private IHost m_Host;

        /// <summary>
        /// Thrown when one captured change both attaches and detaches parts.
        /// </summary>
        public class MixedAttachDetachActionsException : Exception
        {
            public MixedAttachDetachActionsException()
                : base("The change both attaches and detaches parts.")
            {
            }
        }

        public AttachDetachStepCreator()
        {
            m_ID = PluginID;
            m_Name = PluginName;
            m_Version = PluginVersion;
        }

        /// <summary>
        /// An attach step for the selected parts, each attached by its primary relationship.
        /// </summary>
        public static AttachDetachStep CreateAttachStep(IHierarchyNodeCollection selectedParts, IKnowledgeObjectContext context)
        {
            // The static builders need no host; they use the context they are given.
            return CreateStep(selectedParts.Values, context, StepType.Attach);
        }

        public static AttachDetachStep CreateDetachStep(IHierarchyNodeCollection selectedParts, IKnowledgeObjectContext context)
        {
            // A detach step lists its parts but records no relationships.
            return CreateStep(selectedParts.Values, context, StepType.Detach);
        }

        /// <summary>
        /// Null when no part went into or out of the parts bin between the two states.
        /// </summary>
        public ITaskStep CreateStep(IKeyFrame startState, IKeyFrame endState,
                                    ICollection<ITaskPartsBinData> startPartsBinState,
                                    ICollection<ITaskPartsBinData> endPartsBinState)
        {
            // Fails when Initialize has not run or Dispose has already cleared the host.
            Precondition.ObjectNotNull(m_Host, "m_Host");
            Precondition.ArgumentNotNull(startPartsBinState, "startPartsBinState");
            Precondition.ArgumentNotNull(endPartsBinState, "endPartsBinState");

            // Each snapshot's bins are merged into one id set, so an id in several bins counts
            // once.
            HashSet<string> before = PartsInBin(startPartsBinState);
            HashSet<string> after = PartsInBin(endPartsBinState);

            List<IHierarchyNode> attached = new List<IHierarchyNode>();
            List<IHierarchyNode> detached = new List<IHierarchyNode>();
            IHierarchyNodeCollection parts = m_Host.Context.KnowledgeObject.AvailableParts;
            // In the bin before but not after means taken out of it, i.e. attached; ids not among
            // the available parts are skipped.
            foreach (string id in before)
            {
                if (!after.Contains(id) && parts.Contains(id))
                    attached.Add(parts[id]);
            }
            // In the bin after but not before means put into it, i.e. detached.
            foreach (string id in after)
            {
                if (!before.Contains(id) && parts.Contains(id))
                    detached.Add(parts[id]);
            }

            // Mixed changes cannot form one step because a step has a single ActionType.
            if (attached.Count > 0 && detached.Count > 0)
                throw new MixedAttachDetachActionsException();
            if (attached.Count == 0 && detached.Count == 0)
                return null;

            // Only one of the lists is non-empty here, so it alone decides the step type.
            AttachDetachStep step = attached.Count > 0
                ? CreateStep(attached, m_Host.Context, StepType.Attach)
                : CreateStep(detached, m_Host.Context, StepType.Detach);
            // The states are set after building because the shared builder knows nothing of them.
            step.StartState = startState;
            step.EndState = endState;
            return step;
        }

        public override void Initialize(IHost host)
        {
            Precondition.ArgumentNotNull(host, "host");
            m_Host = host;
        }

        public void Dispose()
        {
            m_Host = null;
        }

        /// <summary>
        /// Accepts any enumerable so it serves both the collection's Values and the lists built
        /// from the snapshots.
        /// </summary>
        private static AttachDetachStep CreateStep(System.Collections.IEnumerable nodes, IKnowledgeObjectContext context, StepType actionType)
        {
            Precondition.ArgumentNotNull(nodes, "nodes");
            Precondition.ArgumentNotNull(context, "context");

            AttachDetachStep step = new AttachDetachStep(context) { ActionType = actionType };
            foreach (IHierarchyNode node in nodes)
            {
                IHierarchyPartNode part = node as IHierarchyPartNode;
                // Nodes that are not part nodes are skipped, as are parts whose ID is already in
                // the step.
                if (part == null || step.Parts.Contains(part.ID))
                    continue;

                step.Parts.Add(part);
                if (actionType == StepType.Attach)
                    step.AddAttachedPart(part, context.PrimaryAttachRelationships.GetPrimaryRelationshipByChild(part.Part));
            }
            // The step is named "Attach" or "Detach" from the enum value.
            step.Name = actionType.ToString();
            return step;
        }

        private static HashSet<string> PartsInBin(IEnumerable<ITaskPartsBinData> bins)
        {
            // Ids of parts in any bin of the snapshot; duplicates collapse.
            HashSet<string> ids = new HashSet<string>();
            foreach (ITaskPartsBinData bin in bins)
            {
                foreach (string id in bin.Parts.Keys)
                    ids.Add(id);
            }
            return ids;
        }
    }
}
