/*
 * Builds selection steps, either by comparing two key frames of a recorded task or directly from a
 * given list of parts. CreateStep walks the parts selected in the end frame. It keeps those that
 * are newly selected or whose lock state changed, that sit in no parts bin at either end, and that
 * did not move; if none remain it returns null. The locked-assembly helpers turn assembly root IDs
 * into node collections, so that nodes which left a locked assembly can be detected. Initialize
 * must run before CreateStep, because the step context and the hierarchy data come from the stored
 * host.
 */
using System;
using System.Collections.Generic;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.Utility;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
    public class SelectionStepCreator : PluginBase, ITaskStepCreator
    {
        #region Constructors

        public SelectionStepCreator()
        {
            m_ID = PluginID;
            m_Name = PluginName;
            m_Version = PluginVersion;
        }

        #endregion

        #region ITaskStepCreator Members

        /// <summary>
        /// Both key frames must be KeyFrame instances, because their LockedAssemblies lists are
        /// read through a cast whose result is used directly.
        /// </summary>
        public ITaskStep CreateStep(IKeyFrame startState, IKeyFrame endState,
                                                 ICollection<ITaskPartsBinData> startPartsBinState,
                                                 ICollection<ITaskPartsBinData> endPartsBinState)
        {
            Precondition.ArgumentNotNull(startState, "startState");
            Precondition.ArgumentNotNull(endState, "endState");
            Precondition.ObjectNotNull(m_Host, "m_Host");

            SelectionStep step = new SelectionStep(m_Host.Context);

            // Holds nodes that were under an assembly locked at the start but are not under any
            // assembly locked at the end.
            IHierarchyNodeCollection lockedChanged = GetLockedChangedNodes((startState as KeyFrame).LockedAssemblies, (endState as KeyFrame).LockedAssemblies);

            foreach (IHierarchyNode node in endState.SelectedHierarchyParts.Values)
            {
                bool skip = false;
                // A node already selected at the start is skipped unless its lock state makes the
                // selection new. A locked node counts only if its locked assembly root was not
                // locked at the start. An unlocked node counts only if it came out of a locked
                // assembly. Example: a part selected in both frames whose assembly A was locked at
                // the start and unlocked at the end is in lockedChanged, so it is kept.
                if (startState.SelectedHierarchyParts.Contains(node.ID) &&
                    (node.IsLocked ?
                     ((startState as KeyFrame).LockedAssemblies.Contains(node.LockedAssemblyRoot.ID)) :
                     !lockedChanged.Contains(node.ID)))
                {
                    skip = true;
                }

                // Only part nodes with a world transformation in both frames are considered, and
                // the Parts check stops a part from being added twice.
                if (!skip && node is IHierarchyPartNode && !step.Parts.Contains(node.ID) && startState.NodeStates[node.ID] != null && endState.NodeStates[node.ID] != null && startState.NodeStates[node.ID].WorldTransformation != null && endState.NodeStates[node.ID].WorldTransformation != null)
                {
                    bool found = false;
                    // A part found in any parts bin at the start or at the end is left out; the
                    // end bins are searched only when the start bins give no match.
                    foreach (ITaskPartsBinData taskPartsBinData in startPartsBinState)
                    {
                        if (taskPartsBinData.Parts.ContainsKey(node.ID))
                        {
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        foreach (ITaskPartsBinData taskPartsBinData in endPartsBinState)
                        {
                            if (taskPartsBinData.Parts.ContainsKey(node.ID))
                            {
                                found = true;
                                break;
                            }
                        }
                    }

                    // The part is added only when MathLibrary judges its start and end world
                    // matrices similar, meaning it was selected without being moved.
                    if (!found && MathLibrary.IsMatrixSimilar(startState.NodeStates[node.ID].WorldTransformation, endState.NodeStates[node.ID].WorldTransformation))
                    {
                        step.Parts.Add(node);
                    }
                }
            }

            // Null tells the caller that no selection step belongs between these frames. A step is
            // named only once it has parts, because the name lists them.
            if (step.Parts.Count > 0)
            {
                GenerateStepName(step);
                return step;
            }
            return null;
        }

        #endregion

        #region Private Fields

        private IHost m_Host;

        #endregion

        #region IPlugin Members

        public override void Initialize(IHost host)
        {
            Precondition.ArgumentNotNull(host, "host");

            m_Host = host;
        }

        public void Dispose()
        {
            // This object has no unmanaged resources, but if it had its logic for
            // disposing of them would go here.
            m_Host = null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Example: assemblies locked at the start {A, B} and at the end {B} give the nodes
        /// collected under A, minus any that are also collected under B.
        /// </summary>
        private IHierarchyNodeCollection GetLockedChangedNodes(ICollection<string> lockedAtStart, ICollection<string> lockedAtEnd)
        {
            Precondition.ArgumentNotNull(lockedAtStart, "lockedAtStart");
            Precondition.ArgumentNotNull(lockedAtEnd, "lockedAtEnd");
            Invariant.ObjectNotNull(m_Host, "m_Host");

            IHierarchyDataManager dataManager = m_Host.Context.ActiveConfiguration.HierarchyDataManager;
            IHierarchyNodeCollection atStart = GetLockedNodes(lockedAtStart);
            IHierarchyNodeCollection atEnd = GetLockedNodes(lockedAtEnd);
            // Removing the nodes collected for the end state leaves only those whose locking ended
            // between the two frames.
            atStart.Remove(atEnd);
            return atStart;
        }

        /// <summary>
        /// Root IDs that do not resolve to a branch node are ignored, and the Contains check adds a
        /// node reached from two roots only once.
        /// </summary>
        private IHierarchyNodeCollection GetLockedNodes(ICollection<string> lockedAssemblies)
        {
            Precondition.ArgumentNotNull(lockedAssemblies, "lockedAssemblies");
            Invariant.ObjectNotNull(m_Host, "m_Host");

            IHierarchyDataManager dataManager = m_Host.Context.ActiveConfiguration.HierarchyDataManager;
            IHierarchyNodeCollection returnCollection = dataManager.CreateHierarchyCollection();
            foreach (string lockedRoot in lockedAssemblies)
            {
                IHierarchyBranchNode branch = dataManager.FindNode(lockedRoot) as IHierarchyBranchNode;
                if (branch != null)
                {
                    foreach (IHierarchyNode node in branch.Enumerate(NodeCollector.Selector.DescendantNodesOnly & NodeCollector.Selector.UnlockedNodes))
                    {
                        if (!returnCollection.Contains(node.ID))
                        {
                            returnCollection.Add(node);
                        }
                    }
                }
            }
            return returnCollection;
        }

        /// <summary>
        /// The name combines the shared default step-name format, the word "Select" and the list of
        /// the step's parts.
        /// </summary>
        private static void GenerateStepName(SelectionStep step)
        {
            step.Name = String.Format(TaskUtilities.DefaultStepNameFormat, DefaultSelectionName, TaskUtilities.GetPartsListString(step));
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Unlike CreateStep, this factory needs no host or Initialize call, and it rejects an
        /// empty parts list instead of returning null.
        /// </summary>
        public static ITaskStep CreateSelectionStep(IHierarchyNodeCollection parts, IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(parts, "parts");
            Precondition.Check(parts.Count > 0, "Empty parts list");
            Precondition.ArgumentNotNull(context, "context");

            SelectionStep step = new SelectionStep(context);
            step.Parts.Add(parts.Values);

            GenerateStepName(step);

            return step;
        }

        #endregion

        #region Static Fields

        private static readonly Guid PluginID = new Guid("CF2B4B00-84E4-4309-9736-53413CA617F0");
        private static readonly string PluginName = SelectionStep.SelectionStepType + "Creator";
        private static readonly Version PluginVersion = new Version(1, 0);

        private static readonly string DefaultSelectionName = "Select";

        #endregion
    }
}
