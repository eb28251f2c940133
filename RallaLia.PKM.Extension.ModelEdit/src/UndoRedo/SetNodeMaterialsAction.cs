/*
 * An undoable action that changes the materials of part nodes, keyed by node id, and can be
 * previewed before it is committed. Every operation collects the current part nodes from the
 * hierarchy root, skips ids that are not found there, and applies materials through the hierarchy
 * data manager. Preview and Commit record the old materials the first time either one runs.
 * CancelPreview and Rollback reapply that record and then clear it, so the next preview or commit
 * records afresh. Once the action is committed, the preview methods throw; Commit and Rollback
 * also raise AnimationSelected with a null value.
 */
using System.Collections.Generic;
using System.Linq;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;
using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.Extension.ModelEdit.UndoRedo
{
    class SetNodeMaterialsAction : IAtomicAction
    {
        /// <summary>
        /// The map is copied into a new dictionary, so adding or removing entries in the caller's
        /// map later does not change this action. The material objects themselves are shared.
        /// </summary>
        public SetNodeMaterialsAction(IDictionary<string, IVPCMaterial> materials, IKnowledgeObjectContext context)
        {
            m_Context = context;
            m_NodeNewMaterials = new Dictionary<string, IVPCMaterial>(materials);
        }

        /// <summary>
        /// Previews the action.
        /// </summary>
        public void Preview()
        {
            if (m_Comitted)
            {
                throw new System.ApplicationException("Cannot preview. The action is already committed..");
            }

            // The part nodes are collected again on every call, so nodes added or removed since an
            // earlier step are taken into account.
            IHierarchyNodeCollection nodes = m_Context.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes);

            if (m_NodeOldMaterials == null)
            {
                StoreOldMaterials(m_NodeNewMaterials.Keys, nodes);
            }
            else
            {
                // On a repeat preview, only ids not yet recorded are added, so each id keeps the
                // material it had before its first preview. Example: Preview with {A: m1}, then
                // Preview with {A: m2, B: m3}: A's record stays its original material, and B's
                // current material is recorded now.
                foreach (var nodeId in m_NodeNewMaterials.Keys)
                {
                    // if the old material has no value and the node is in the collection, store its current value
                    if (m_NodeOldMaterials.ContainsKey(nodeId) == false && nodes.Contains(nodeId))
                    {
                        var node = nodes[nodeId] as IHierarchyPartNode;
                        m_NodeOldMaterials.Add(nodeId, node.Part.Material);
                    }
                }
            }

            SetMaterials(m_NodeNewMaterials, nodes);
        }

        /// <summary>
        /// Previews the action.
        /// </summary>
        public void Preview(IDictionary<string, IVPCMaterial> materials)
        {
            if (m_Comitted)
            {
                throw new System.ApplicationException("Cannot preview. The action is already committed..");
            }
            // Replaces the target map but keeps the old record. An id dropped from the new map
            // keeps its previewed material until CancelPreview or Rollback reapplies the record,
            // which still holds that id.
            m_NodeNewMaterials = new Dictionary<string, IVPCMaterial>(materials);
            Preview();
        }

        /// <summary>
        /// Cancels the preview of the action.
        /// </summary>
        public void CancelPreview()
        {
            if (m_Comitted)
            {
                throw new System.ApplicationException("Cannot preview. The action is already committed..");
            }

            // With no preview taken, or after an earlier cancel, there is nothing to restore.
            if (m_NodeOldMaterials == null)
            {
                return;
            }

            IHierarchyNodeCollection nodes = m_Context.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes);
            // Restores every recorded id that still exists in the hierarchy.
            SetMaterials(m_NodeOldMaterials, nodes);

            // to allow preview
            m_NodeOldMaterials = null;
        }

        /// <summary>
        /// Commits this instance.
        /// </summary>
        public void Commit()
        {
            if (!CanCommit)
            {
                throw new System.ApplicationException("Cannot commit the action. It is already committed.");
            }

            IHierarchyNodeCollection nodes = m_Context.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes);

            // If a preview already ran, the record holds the materials from before the preview, so
            // it is kept. Taking it now would capture the previewed materials instead.
            if (m_NodeOldMaterials == null)
            {
                StoreOldMaterials(m_NodeNewMaterials.Keys, nodes);
            }

            SetMaterials(m_NodeNewMaterials, nodes);
            // Raised only on Commit and Rollback, not during preview.
            ResetAnimation();
            m_Comitted = true;
        }

        /// <summary>
        /// Rollbacks this instance.
        /// </summary>
        public void Rollback()
        {
            if (!CanRollback)
            {
                throw new System.ApplicationException("Cannot commit the action. It is already committed.");
            }

            IHierarchyNodeCollection nodes = m_Context.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes);

            // Clearing the record afterwards means a later Preview or Commit records the materials
            // as they are after this restore.
            SetMaterials(m_NodeOldMaterials, nodes);

            // to allow preview
            m_NodeOldMaterials = null;

            ResetAnimation();
            m_Comitted = false;
        }

        /// <summary>
        /// Gets a value indicating whether this instance can rollback.
        /// </summary>
        /// <value><c>true</c> if this instance can rollback; otherwise, <c>false</c>.</value>
        public bool CanRollback
        {
            get
            {
                // After Commit the record is always set, because Commit creates it if it is
                // missing. So this is effectively true only while the action is committed.
                return m_NodeOldMaterials != null && m_Comitted;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can commit.
        /// </summary>
        /// <value><c>true</c> if this instance can commit; otherwise, <c>false</c>.</value>
        public bool CanCommit
        {
            get
            {
                return !m_Comitted;
            }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get
            {
                return ActionDescription;
            }
        }

        /// <summary>
        /// Stores the previous materials.
        /// </summary>
        private void StoreOldMaterials(IEnumerable<string> nodeIds, IHierarchyNodeCollection allPartNodes)
        {
            // Ids with no matching part node are not recorded, so a later restore leaves them
            // alone.
            m_NodeOldMaterials = new Dictionary<string, IVPCMaterial>();

            foreach (var id in nodeIds)
            {
                if (allPartNodes.Contains(id))
                {
                    var node = allPartNodes[id] as IHierarchyPartNode;
                    m_NodeOldMaterials.Add(id, node.Part.Material);
                }
            }
        }


        /// <summary>
        /// Turns ids into node objects and applies all matched entries in one call to the hierarchy
        /// data manager.
        /// </summary>
        private void SetMaterials(Dictionary<string, IVPCMaterial> materialsToSet, IHierarchyNodeCollection allPartNodes)
        {
            // The capacity is the total number of part nodes, which is an upper bound on the
            // number of matches.
            var materials = new Dictionary<IHierarchyPartNode, IVPCMaterial>(allPartNodes.Count);

            foreach (var nodeId in materialsToSet.Keys)
            {
                // Ids that are missing from the current hierarchy are skipped without error.
                if (allPartNodes.Contains(nodeId) == true)
                {
                    var node = allPartNodes[nodeId] as IHierarchyPartNode;
                    materials.Add(node, materialsToSet[nodeId]);
                }
            }

            m_Context.ActiveConfiguration.HierarchyDataManager.SetMaterials(materials);
        }

        /// <summary>
        /// Resets the animation.
        /// </summary>
        private void ResetAnimation()
        {
            // Looks up the event hub by the context's key, checks that it is present, and raises
            // AnimationSelected with a null value.
            EventHub hub = EventHubController.Instance[m_Context.EventHubKey];
            Invariant.ObjectNotNull(hub, "event hub");
            hub.Events[typeof(AnimationSelected)].Invoke(
                this,
                new AnimationSelected.Arguments(
                    new AnimationSelected.Arguments.Values(null)));
        }

        private static readonly string ActionDescription = "Change Material Settings";

        /// <summary>
        /// Starts false. Commit sets it and Rollback clears it, and while it is set the preview
        /// methods throw.
        /// </summary>
        private bool m_Comitted;
        private Dictionary<string, IVPCMaterial> m_NodeNewMaterials;
        private Dictionary<string, IVPCMaterial> m_NodeOldMaterials;
        private IKnowledgeObjectContext m_Context;
    }
}
