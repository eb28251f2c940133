/*
 * Works out which parts and assemblies of the active configuration are never shown, so they can be
 * excluded, and stores them in a dictionary keyed by node ID. CaptureInvisibleParts first gathers
 * the IDs of visible parts from animation keyframes, tasks, snapshots and the startup state, then
 * marks every other given part as invisible. It next takes parts back out of that set when a
 * constraint used by the configuration ties them to visible parts. Finally it adds assemblies
 * whose children are all invisible. The result replaces NodesCollection, which ExcludedPartsCount
 * and CreateDataTransportContext read, so those reflect the latest capture only when used after
 * it.
 */
using System;
using System.Collections.Generic;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.KnowledgeObject.Snapshot;
using RallaLia.PKM.Diagnostics;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.JulietApplication.FileManager
{
    /// <summary>
    /// Builds the excluded-node set on the producer side; every helper method is static and works
    /// only on the collections passed to it, and the only instance member this class writes is
    /// NodesCollection, at the end of CaptureInvisibleParts.
    /// </summary>
    internal class ProducerExcludedNodesManager : ExcludedNodesManager
    {
        #region 公共属性

        /// <summary>
        /// 获取部件工作台掩藏部件数掩藏部件总数。
        /// </summary>
        public int ExcludedPartsCount
        {
            get
            {
                // Counts only entries of type Part, leaving out the assembly entries added by
                // FindEmptyAssemblies; the whole collection is scanned on each read.
                int count = 0;

                foreach (ExcludedNodeData info in NodesCollection.Values)
                {
                    if (info.Type == ExcludedNodeType.Part)
                    {
                        count++;
                    }
                }

                return count;
            }
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// 获取不可见部件。
        /// </summary>
        /// <param name="allPartIds">部件ID列表。</param>
        /// <param name="context">对象上下文。</param>
        public void CaptureInvisibleParts(IEnumerable<string> allPartIds, IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(allPartIds, "allPartIds");
            Precondition.ArgumentNotNull(context, "context");

            // The list is used as a set: every FindVisibleParts overload checks Contains before
            // adding, so each ID appears once.
            List<string> visibleParts = new List<string>();
            // All sources below are read from the active configuration only, so a part shown only
            // in another configuration counts as invisible here.
            IKnowledgeObjectConfiguration activatedConfiguration = context.ActiveConfiguration;

            IReadonlyDictionary<string, IKeyFrameDictionary> animations = activatedConfiguration.AnimationManager.KeyFrameDictionaries;
            // The count checks skip empty sources; the overloads do nothing on an empty collection
            // anyway.
            if (animations.Count > 0)
            {
                FindVisibleParts(animations.Values, visibleParts, context);
            }

            ITaskCollection tasks = activatedConfiguration.TaskDataManager.Tasks;
            if (tasks.Count > 0)
            {
                FindVisibleParts(tasks, visibleParts);
            }

            ICollection<ISnapshot> snapshots = activatedConfiguration.SnapshotManager.GetAllSnapshots();
            if (snapshots.Count > 0)
            {
                FindVisibleParts(snapshots, visibleParts);
            }

            FindVisibleParts(activatedConfiguration.StartUpDataManager.StartUpState, visibleParts);
            // Every part ID not found above becomes an invisible Part entry named from
            // AvailableParts; Dictionary.Add throws ArgumentException on a repeated key, so
            // allPartIds must not repeat an ID.
            Dictionary<string, ExcludedNodeData> invisibleNodes = new Dictionary<string, ExcludedNodeData>();
            foreach (string partId in allPartIds)
            {
                if (!visibleParts.Contains(partId))
                {
                    invisibleNodes.Add(partId, new ExcludedNodeData(ExcludedNodeType.Part, context.KnowledgeObject.AvailableParts[partId].Name));
                }
            }

            // Order matters: constraints are applied to the part-only set before assemblies are
            // added, so each assembly is judged on the parts that remain invisible after
            // constraint filtering.
            FindVisibleParts(context, invisibleNodes);
            FindEmptyAssemblies(invisibleNodes, context.HierarchyRoot);

            // The new dictionary replaces the previous collection outright; nothing from an
            // earlier capture is kept.
            this.NodesCollection = invisibleNodes;
        }

        /// <summary>
        /// 创建数据传输上下文实例。
        /// </summary>
        /// <returns>返回创建的数据传输上下文实例。</returns>
        public DataTransportContext CreateDataTransportContext()
        {
            // Wraps whatever NodesCollection holds at the time of the call, so call it after
            // CaptureInvisibleParts to get the current result.
            return new DataTransportContext(NodesCollection);
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 获取所有组件都为不可见状态的装配。
        /// </summary>
        /// <param name="invisibleNodes">不可见节点集合。</param>
        /// <param name="hierarchyRoot">产品结构层次根节点。</param>
        private static void FindEmptyAssemblies(IDictionary<string, ExcludedNodeData> invisibleNodes,
            IHierarchyBranchNode hierarchyRoot)
        {
            Precondition.ArgumentNotNull(invisibleNodes, "invisibleNodes");
            Precondition.ArgumentNotNull(hierarchyRoot, "hierarchyRoot");

            List<IHierarchyBranchNode> emptyBranches = new List<IHierarchyBranchNode>();
            foreach (IHierarchyBranchNode node in hierarchyRoot.Enumerate(NodeCollector.Selector.BranchNodes & NodeCollector.Selector.DescendantNodesOnly))
            {
                emptyBranches.Add(node);
            }

            // 把分支按层次从小到大排序
            emptyBranches.Sort(delegate (IHierarchyBranchNode left, IHierarchyBranchNode right)
            {
                // Only the order between different levels matters; branches on the same level
                // never look at each other, so their order among equals does not change the
                // result.
                return left.Level.CompareTo(right.Level);
            }
            );

            // 首先假设所有分支都符合条件
            foreach (IHierarchyBranchNode node in emptyBranches)
            {
                // Dictionary.Add throws if a branch ID is already a key, so branch IDs must differ
                // from the part IDs already in the set.
                invisibleNodes.Add(node.ID, new ExcludedNodeData(ExcludedNodeType.Assembly, node.Name));
            }

            // 再逐个淘汰不符合条件的装配

            // 去掉有一个可见子节点的分支
            for (int j = emptyBranches.Count - 1; j >= 0; j--)
            {
                // Walking from the end visits the highest Level first, so as long as a child
                // branch has a higher Level than its parent, each child is settled before its
                // parent checks it. Example: assembly A holds assembly B, which holds only part p;
                // if p is visible, B is removed first, and A then finds B missing and is removed
                // too. If p is invisible, both stay.
                IHierarchyBranchNode node = emptyBranches[j];
                foreach (IHierarchyNode subNode in node.Children.Values)
                {
                    // A child counts as visible when it has no entry; a branch with no children is
                    // never removed and so stays listed as an empty assembly.
                    if (!invisibleNodes.ContainsKey(subNode.ID))
                    {
                        invisibleNodes.Remove(node.ID);
                        break;
                    }
                }
            }
        }//private static void FindEmptyAssemblies(IDictionary<string, ExcludedNodeData> invisibleNodes,

        /// <summary>
        /// 根据动画关键帧字典集合。获取可见部件。
        /// </summary>
        /// <param name="animations">动画关键帧字典集合。</param>
        /// <param name="visibleParts">可见部件ID列表。</param>
        private static void FindVisibleParts(IEnumerable<IKeyFrameDictionary> animations, IList<string> visibleParts, IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(animations, "animations");
            Precondition.ArgumentNotNull(visibleParts, "visibleParts");

            foreach (IKeyFrameDictionary animation in animations)
            {
                //当关键帧被延迟时计算所有的关键帧
                bool releaseAfterCalculate = false;
                // An empty dictionary is treated as one whose keyframes have not been loaded yet;
                // the engine loads them so they can be scanned.
                if (animation.Count == 0)
                {
                    context.ActiveConfiguration.AnimationManager.Engine.LoadCurrentAnimationKeyFrames(animation);
                    releaseAfterCalculate = true;
                }

                foreach (IKeyFrame keyFrame in animation.Values)
                {
                    FindVisiblePartInKeyFrame(keyFrame, visibleParts);
                }

                // Keyframes loaded just for this scan are unloaded again, restoring the
                // dictionary's empty state, which the postcondition then checks.
                if (releaseAfterCalculate)
                {
                    animation.UnloadKeyFrames();
                    Postcondition.Check(animation.Count == 0, "Animation not cleared.");
                }
            }
        }//private static void FindVisibleParts(IEnumerable<IKeyFrameDictionary> animations

        /// <summary>
        /// 获取任务中的可见部件。
        /// </summary>
        /// <param name="tasks">任务集合。</param>
        /// <param name="visibleParts">可见部件ID列表。</param>
        private static void FindVisibleParts(ITaskCollection tasks, IList<string> visibleParts)
        {
            Precondition.ArgumentNotNull(tasks, "tasks");
            Precondition.ArgumentNotNull(visibleParts, "visibleParts");

            foreach (ITask task in tasks)
            {
                // Each step contributes its start, end and final keyframes when present, plus
                // every part in its Parts keys, whether or not any keyframe shows that part.
                foreach (ITaskStep step in task.StepList)
                {
                    if (step.StartState != null)
                    {
                        FindVisiblePartInKeyFrame(step.StartState, visibleParts);
                    }

                    if (step.EndState != null)
                    {
                        FindVisiblePartInKeyFrame(step.EndState, visibleParts);
                    }

                    if (step.FinalState != null)
                    {
                        FindVisiblePartInKeyFrame(step.FinalState, visibleParts);
                    }

                    foreach (string partId in step.Parts.Keys)
                    {
                        if (!visibleParts.Contains(partId))
                        {
                            visibleParts.Add(partId);
                        }
                    }
                }

                // The task's own start state is scanned after its steps and, like them, only when
                // it is set.
                if (task.StartState != null)
                {
                    FindVisiblePartInKeyFrame(task.StartState, visibleParts);
                }
            }
        }//private static void FindVisibleParts(ITaskCollection tasks, IList<string> visibleParts)

        /// <summary>
        /// 获取可见部件。
        /// </summary>
        /// <param name="snapshots">模型快照集合。</param>
        /// <param name="visibleParts">可见部件ID列表。</param>
        private static void FindVisibleParts(IEnumerable<ISnapshot> snapshots, IList<string> visibleParts)
        {
            Precondition.ArgumentNotNull(snapshots, "snapshots");
            Precondition.ArgumentNotNull(visibleParts, "visibleParts");

            foreach (ISnapshot snapshot in snapshots)
            {
                // KeyFrameData is passed without a null check, and FindVisiblePartInKeyFrame's
                // precondition rejects null.
                FindVisiblePartInKeyFrame(snapshot.KeyFrameData, visibleParts);
            }
        }//private static void FindVisibleParts(IEnumerable<ISnapshot> snapshots, IList<string> visibleParts)

        /// <summary>
        /// 获取初始状态中的可见部件。
        /// </summary>
        /// <param name="startupState">启动状态。</param>
        /// <param name="visibleParts">可见部件ID列表。</param>
        private static void FindVisibleParts(IStartUpState startupState, IList<string> visibleParts)
        {
            Precondition.ArgumentNotNull(startupState, "startupState");
            Precondition.ArgumentNotNull(visibleParts, "visibleParts");

            foreach (IHierarchyReference reference in startupState.HierarchyReferences.Values)
            {
                // Only references marked Visible count; unlike keyframe scanning, no check is made
                // that the reference is a part node, so any visible reference ID is added.
                if (reference.Visible && !visibleParts.Contains(reference.ID))
                {
                    visibleParts.Add(reference.ID);
                }
            }
        }//private static void FindVisibleParts(IStartUpState startupState, IList<string> visibleParts)

        /// <summary>
        /// 获取约束涉及的可见部件。
        /// </summary>
        /// <param name="context">对象上下文。</param>
        /// <param name="invisibleNodes">不可见的节点集合。</param>
        private static void FindVisibleParts(IKnowledgeObjectContext context, IDictionary<string, ExcludedNodeData> invisibleNodes)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(invisibleNodes, "invisibleNodes");

            // Only constraints used somewhere in the active configuration are considered; each is
            // handled once, in the order AvailableConstraints yields them, so a part released by a
            // later constraint does not revisit earlier ones.
            List<IConstraint> allUsedConstraints = GetAllUsedConstraints(context);
            foreach (IConstraint constraint in allUsedConstraints)
            {
                // The physical test comes first, so a constraint implementing both interfaces is
                // handled as physical; constraints of any other kind are ignored.
                if (constraint is IPhysicalConstraint)
                {
                    FilterVisibleNodesInPhysicalConstraint(invisibleNodes, constraint as IPhysicalConstraint);
                }
                else if (constraint is IAnimatedConstraint)
                {
                    FilterVisibleNodesInAnimatedConstraint(invisibleNodes, constraint as IAnimatedConstraint);
                }
            }
        }//private static void FindVisibleParts(IKnowledgeObjectContext context, IDictionary<string, ExcludedNodeData> invisibleNodes)

        /// <summary>
        /// 过滤掉物理约束涉及的移动部件和静止部件的可见节点。
        /// </summary>
        /// <param name="invisibleNodes">不可见的节点集合。</param>
        /// <param name="physicalConstraint">约束。</param>
        private static void FilterVisibleNodesInPhysicalConstraint(IDictionary<string, ExcludedNodeData> invisibleNodes,
            IPhysicalConstraint physicalConstraint)
        {
            Precondition.ArgumentNotNull(invisibleNodes, "invisibleNodes");
            Precondition.ArgumentNotNull(physicalConstraint, "physicalConstraint");

            string constrainedPartId = physicalConstraint.ConstrainedPart.ID;
            string staticPartId = physicalConstraint.StaticPart.ID;

            // When exactly one side of the constraint is invisible, that side is released.
            // Example: constrained part invisible, static part visible, so the first test removes
            // the constrained part and the second then sees both visible and does nothing. When
            // both sides are invisible or both visible, neither test passes and the set is
            // unchanged.
            if (invisibleNodes.ContainsKey(constrainedPartId) && !invisibleNodes.ContainsKey(staticPartId))
            {
                invisibleNodes.Remove(constrainedPartId);
            }

            if (!invisibleNodes.ContainsKey(constrainedPartId) && invisibleNodes.ContainsKey(staticPartId))
            {
                invisibleNodes.Remove(staticPartId);
            }
        }//private static void FilterVisibleNodesInPhysicalConstraint(IDictionary<string, ExcludedNodeData> invisibleNodes,

        /// <summary>
        /// 过滤掉动画约束中的可见节点。
        /// </summary>
        /// <param name="invisibleNodes">不可见的节点集合。</param>
        /// <param name="animatedConstraint">动画约束。</param>
        private static void FilterVisibleNodesInAnimatedConstraint(IDictionary<string, ExcludedNodeData> invisibleNodes,
            IAnimatedConstraint animatedConstraint)
        {
            Precondition.ArgumentNotNull(invisibleNodes, "invisibleNodes");
            Precondition.ArgumentNotNull(animatedConstraint, "animatedConstraint");

            // Parts of an animated constraint are released only if at least one of its moving or
            // constrained parts is already visible; if all are invisible, the constraint changes
            // nothing.
            bool containsVisibleNode = false;
            IEnumerable<IHierarchyPartNode> movingAndConstrainedParts = animatedConstraint.Animation.GetMovingAndConstrainedParts();
            foreach (IHierarchyPartNode easyAnimatedPart in movingAndConstrainedParts)
            {
                if (!invisibleNodes.ContainsKey(easyAnimatedPart.ID))
                {
                    containsVisibleNode = true;
                    break;
                }
            }

            if (containsVisibleNode)
            {
                // Each part is released if any keyframe of the constraint's animation lists it as
                // visible; Dictionary.Remove on an ID already gone returns false, so repeated hits
                // have no effect.
                foreach (IHierarchyPartNode easyAnimatedPart in movingAndConstrainedParts)
                {
                    foreach (IKeyFrame keyFrame in animatedConstraint.Animation.Values)
                    {
                        if (keyFrame.VisibleNodes.Contains(easyAnimatedPart))
                        {
                            invisibleNodes.Remove(easyAnimatedPart.ID);
                        }
                    }
                }
            }
        }//private static void FilterVisibleNodesInAnimatedConstraint(IDictionary<string, ExcludedNodeData> invisibleNodes,

        /// <summary>
        /// 获取关键帧中的可见部件。
        /// </summary>
        /// <param name="keyframe">关键帧。</param>
        /// <param name="parts">存放部件ID的容器。</param>
        private static void FindVisiblePartInKeyFrame(IKeyFrame keyframe, ICollection<string> parts)
        {
            Precondition.ArgumentNotNull(keyframe, "keyframe");
            Precondition.ArgumentNotNull(parts, "parts");

            // Only part nodes are taken from the visible nodes; visible branch nodes are skipped,
            // and assemblies are decided later by FindEmptyAssemblies.
            foreach (IHierarchyNode visibleNode in keyframe.VisibleNodes.Values)
            {
                if (visibleNode is IHierarchyPartNode && !parts.Contains(visibleNode.ID))
                {
                    parts.Add(visibleNode.ID);
                }
            }

            // An outline drawing tied to a part also makes that part count as visible, even if the
            // part is not among the visible nodes; other drawing types are skipped.
            foreach (IGraphicDrawing graphicObject in keyframe.GraphicDrawingsInZorder)
            {
                IOutlineDrawing drawing = graphicObject as IOutlineDrawing;
                if (drawing != null && drawing.AssociatedPart != null && !parts.Contains(drawing.AssociatedPart.ID))
                {
                    parts.Add(drawing.AssociatedPart.ID);
                }
            }
        }//private static void FindVisiblePartInKeyFrame(IKeyFrame keyframe, ICollection<string> parts)

        /// <summary>
        /// 获取上下文对象中正在使用的约束。
        /// </summary>
        /// <param name="context">要检查的上下文对象。</param>
        /// <returns>上下文对象中正在使用的约束。</returns>
        private static List<IConstraint> GetAllUsedConstraints(IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(context, "context");

            // Every available constraint is tested against the whole active configuration, so the
            // work grows with the number of constraints times the number of keyframes.
            IEnumerable<IConstraint> allConstraints = context.ConstraintManager.AvailableConstraints;
            Invariant.ObjectNotNull(allConstraints, "allConstraints");

            List<IConstraint> usedConstraints = new List<IConstraint>();
            foreach (IConstraint constraint in allConstraints)
            {
                if (CurrentConfigurationUsesConstraint(context, constraint))
                {
                    usedConstraints.Add(constraint);
                }
            }

            return usedConstraints;
        }//private static List<IConstraint> GetAllUsedConstraints(IKnowledgeObjectContext context)

        /// <summary>
        /// 查验当前配置中是否有使用了指定的约束。
        /// </summary>
        /// <param name="context">要查验的对象上下文。</param>
        /// <param name="constraint">约束。</param>
        /// <returns>如果当前配置中使用了指定的约束，返回true；否则，返回false。</returns>
        private static bool CurrentConfigurationUsesConstraint(IKnowledgeObjectContext context, IConstraint constraint)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(constraint, "constraint");

            // The sources are checked in the order startup state, snapshots, animation keyframes
            // and tasks, returning at the first use found.
            IStartUpState startupState = context.ActiveConfiguration.StartUpDataManager.StartUpState;
            if (startupState.EnabledConstraints.Contains(constraint.ID))
            {
                return true;
            }

            foreach (ISnapshot snapshot in context.ActiveConfiguration.SnapshotManager.GetAllSnapshots())
            {
                if (KeyFrameUsesConstraint(snapshot.KeyFrameData, constraint))
                {
                    return true;
                }
            }

            // Only the keyframes each dictionary currently holds are read; nothing deferred is
            // loaded here.
            foreach (IKeyFrameDictionary animation in context.ActiveConfiguration.AnimationManager.KeyFrameDictionaries.Values)
            {
                foreach (IKeyFrame keyframe in animation.Values)
                {
                    if (KeyFrameUsesConstraint(keyframe, constraint))
                    {
                        return true;
                    }
                }
            }

            foreach (ITask task in context.ActiveConfiguration.TaskDataManager.Tasks)
            {
                // Like the step states, task.StartState is checked for null before it is read.
                if (task.StartState != null && KeyFrameUsesConstraint(task.StartState, constraint))
                {
                    return true;
                }

                foreach (ITaskStep step in task.StepList)
                {
                    // A null step state is skipped rather than passed to KeyFrameUsesConstraint,
                    // whose precondition rejects null.
                    if (step.StartState != null && KeyFrameUsesConstraint(step.StartState, constraint))
                    {
                        return true;
                    }
                    if (step.EndState != null && KeyFrameUsesConstraint(step.EndState, constraint))
                    {
                        return true;
                    }
                }
            }

            return false;
        }//private static bool CurrentConfigurationUsesConstraint(IKnowledgeObjectContext context, IConstraint constraint)

        /// <summary>
        /// 查验关键帧是否使用了指定的约束。
        /// </summary>
        /// <param name="keyFrame">待检查的关键帧。</param>
        /// <param name="constraint">约束。</param>
        /// <returns>关键帧如果有使用了指定的约束，返回true；否则，返回false。</returns>
        private static bool KeyFrameUsesConstraint(IKeyFrame keyFrame, IConstraint constraint)
        {
            Precondition.ArgumentNotNull(keyFrame, "keyFrame");
            Precondition.ArgumentNotNull(constraint, "constraint");

            // A match needs the same constraint instance, compared by reference, and a true flag;
            // an entry with a false flag does not count.
            foreach (KeyValuePair<IConstraint, bool> constraintAndState in keyFrame.Constraints)
            {
                if (object.ReferenceEquals(constraintAndState.Key, constraint) && constraintAndState.Value)
                {
                    return true;
                }
            }

            return false;
        }//private static bool KeyFrameUsesConstraint(IKeyFrame keyFrame, IConstraint constraint)

        #endregion
    }
}
