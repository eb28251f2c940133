using System;
using System.Collections;
using System.Collections.Generic;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using RallaLia.PKM.Framework.UndoRedo;

namespace RallaLia.PKM.UndoRedo
{
    /// <summary>
    /// Records the world transforms of the selected parts before a group operation, so undo can
    /// ungroup the branches and put each part back where it was in world space.
    /// </summary>
    public class GroupBranchAction : BaseAction
    {
        #region Public methods

        /// <summary>
        /// Перегрузка метода обработки действия
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arguments"></param>
        /// <returns></returns>
        public override IUndoRedoOperation OnBefore(object sender, EventArgs arguments)
        {
            Precondition.Check(arguments != null, "LockAction.OnBefore: event arguments cannot be null.");

            m_KnowledgeObjectContext = ((UndoableActionArgs)arguments).CurrentKnowledgeObjectContext;
            object[] actionParameters = ((UndoableActionArgs)arguments).Param;

            // Build a dictionary of world transformation that describes the 3D world prior to this action
            Dictionary<IHierarchyPartNode, IMatrix4x4> partsBeforeGroupMatrices = new Dictionary<IHierarchyPartNode, IMatrix4x4>();
            // Only parts selected when the action starts are captured. A part that is not selected
            // here has no entry, and undo cannot restore its transform.
            foreach (IHierarchyPartNode node in m_KnowledgeObjectContext.HierarchyRoot.Enumerate(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes))
            {
                // Each matrix is built fresh and has the current transform added to it, so the
                // stored value does not depend on the part's live matrix after the group changes
                // it.
                IMatrix4x4 transformationMatrix = m_N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                transformationMatrix.AddTransform(node.Part.WorldTransform);

                partsBeforeGroupMatrices.Add(node, transformationMatrix);
            }

            // Param[0] is expected to be the grouped branch collection. If it is missing or of
            // another type, the "as" cast gives null and the command constructor's precondition
            // fails.
            UndoableCommand result = new UndoableCommand(m_KnowledgeObjectContext, actionParameters[0] as HierarchyNodeCollection, partsBeforeGroupMatrices);

            // Valid is always true for this command, so a command is returned whenever
            // construction succeeds.
            return (result.Valid) ? result : null;
        }

        #endregion

        #region Inner classes

        public class UndoableCommand : BaseUndoableInteraction
        {
            #region Constructor

            /// <summary>
            /// The selection is read again through OrganizeSelectedNodes, not taken from the
            /// caller. Undo looks up every node from that list in partsBeforeGroupMatrices, so both
            /// must come from the same selection.
            /// </summary>
            public UndoableCommand(IKnowledgeObjectContext currentContext, IHierarchyNodeCollection branchesGrouped, Dictionary<IHierarchyPartNode, IMatrix4x4> partsBeforeGroupMatrices)
                : base(currentContext)
            {
                Precondition.Check(branchesGrouped != null, "GroupBranchAction.UndoableCommand: grouped branch is invalid.");
                m_BranchesGrouped = branchesGrouped;

                m_SelectedNodes = new ArrayList();
                m_SelectedAnchorNodes = new ArrayList();

                // Save the selected nodes
                OrganizeSelectedNodes(m_SelectedNodes, m_SelectedAnchorNodes);

                // Organize the selected anchor nodes from the highest level to the lowest level
                m_SelectedAnchorNodes.Sort(new HierarchyLevelSortComparer());

                // Save the world tansformation prior to the group action
                // To undo the transform we only need to save the world matrix before the action
                m_BeforeGroupTransformationMatrices = partsBeforeGroupMatrices;
            }

            #endregion

            #region Public Properties

            /// <summary>
            /// The initial empty collection is always replaced by the constructor argument.
            /// </summary>
            IHierarchyNodeCollection m_BranchesGrouped = new HierarchyNodeCollection();
            Dictionary<IHierarchyPartNode, IMatrix4x4> m_BeforeGroupTransformationMatrices = null;
            ArrayList m_SelectedNodes;
            ArrayList m_SelectedAnchorNodes;

            public override string Description
            {
                get { return "Lock  Assemblies"; }
            }

            public override bool Valid
            {
                get { return true; }
            }

            public override string StackID
            {
                get { return m_KnowledgeObjectContext.ID; }
            }

            #endregion

            #region Public methods

            /// <summary>
            /// Перегрузка метода отмены действия
            /// </summary>
            public override void Undo()
            {
                // Only branches that still exist and are still locked are ungrouped. Branches
                // removed or already unlocked since the group are skipped, so undo does not fail
                // on them.
                Precondition.Check(m_BranchesGrouped != null, "GroupBranchAction.Undo: invalid branch undo node.");

                // Get the active branch node
                IHierarchyNodeCollection branchNodes = m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.HierarchyRoot.Collect(NodeCollector.Selector.BranchNodes & !NodeCollector.Selector.Root);

                // Remove the node which hasn't locked
                IHierarchyNodeCollection ungroupNodes = new HierarchyNodeCollection();
                foreach (HierarchyBranchNode node in m_BranchesGrouped.Values)
                {
                    if (branchNodes.Contains(node.ID)
                        && node.DescendantNodesLocked == true)
                    {
                        ungroupNodes.Add(node);
                    }
                }

                // Ungroup the branch node
                m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.UngroupBranches(ungroupNodes, false, true);

                // Restore the preselection matrix using the current selectedNodes nodes
                foreach (IHierarchyPartNode node in m_SelectedNodes)
                {
                    // Ungrouping can change each part's parent, so the saved world matrix is
                    // turned back into a relative one against the part's current snap-to node. If
                    // a selected part has no saved matrix, the dictionary lookup throws.
                    node.Part.RelativeTransform = CalculateRelativeTransform(node, m_BeforeGroupTransformationMatrices[node]);
                }
            }

            /// <summary>
            /// The world transform is multiplied by the inverse of the attached node's saved world
            /// transform, or its current one if none was saved. For example, if the parent sits at translation (10,0,0) and the saved
            /// world position is (12,0,0), the relative translation comes out as (2,0,0), assuming
            /// AddTransform composes in that order. With no snap-to node, the world matrix is used
            /// as the relative one.
            /// </summary>
            private IMatrix4x4 CalculateRelativeTransform(IHierarchyPartNode node, IMatrix4x4 worldTransform)
            {
                IHierarchyPartNode attachedToNode = node.Part.GetSnapToNode();
                if (attachedToNode != null)
                {
                    IMatrix4x4 result = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                    result.AddTransform(worldTransform);
                    IMatrix4x4 attachedWorldTransform;
                    if (!m_BeforeGroupTransformationMatrices.TryGetValue(attachedToNode, out attachedWorldTransform))
                    {
                        attachedWorldTransform = attachedToNode.Part.WorldTransform;
                    }
                    result.AddTransform(attachedWorldTransform.Inverse());

                    return result;
                }
                else
                {
                    return worldTransform;
                }
            }

            public override void Redo()
            {
                Precondition.Check(m_BranchesGrouped != null, "GroupBranchAction.Redo: invalid branch undo node.");

                // Get the current branch node
                IHierarchyNodeCollection branchNodes = m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.HierarchyRoot.Collect(NodeCollector.Selector.BranchNodes & !NodeCollector.Selector.Root);

                // Remove the node which has locked or holds no parts
                IHierarchyNodeCollection groupNodes = new HierarchyNodeCollection();
                // On redo, only branches that still exist, are unlocked and still contain at least
                // one part are grouped again. Already-locked or empty branches are left as they
                // are.
                foreach (HierarchyBranchNode node in m_BranchesGrouped.Values)
                {
                    if (branchNodes.Contains(node.ID)
                        && node.DescendantNodesLocked == false
                        && node.Collect(NodeCollector.Selector.PartNodes).Count > 0)
                    {
                        groupNodes.Add(node);
                    }
                }

                // Group the branch node
                m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.GroupBranches(groupNodes, false, true);
            }

            #endregion
        }

        #endregion
    }
}
