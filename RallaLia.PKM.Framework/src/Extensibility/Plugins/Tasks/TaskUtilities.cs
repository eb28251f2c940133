using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.PKM.Events;
using HierarchyManagement = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
    /// <summary>
    /// This class exposes a subset of utility methods that the 3D Instructions framework supplies for general task plugin operations.
    /// </summary>
    public sealed class TaskUtilities
    {
        /// <summary>
        /// Utility method for building a delimited list of the part names used by a <see cref="ITaskStep"/> instance.
        /// </summary>
        /// <param name="step">The specified <see cref="ITaskStep"/> instance whose parts are listed.</param>
        /// <returns>The unique part names, separated by <see cref="PartsListDelimiter"/>.</returns>
        /// <remarks>
        /// Locked parts are listed by the name of their locked assembly root; each name appears only once.
        /// </remarks>
        public static string GetPartsListString(ITaskStep step)
        {
            Precondition.ArgumentNotNull(step, "step");
            StringBuilder builder = new StringBuilder();
            IList<string> processedNames = new List<string>();
            int index = 0;

            foreach (IHierarchyNode part in step.Parts.Values)
            {
                // A locked part is listed under its assembly root's name, so several parts of one
                // assembly collapse into a single entry.
                string name = part.IsLocked ? part.LockedAssemblyRoot.Name : part.Name;
                // The list lookup is linear, so the whole method is O(n²) in the number of parts.
                if (!processedNames.Contains(name))
                {
                    // index counts every part, duplicates included. If the first part is skipped
                    // as a duplicate, later names still get a delimiter, so the string cannot
                    // start with one. For parts A, A, B the result is "A, B".
                    if (index > 0)
                        builder.Append(TaskUtilities.PartsListDelimiter);

                    builder.Append(name);
                    processedNames.Add(name);
                }
                index++;
            }

            return builder.ToString();
        }

        /// <summary>
        /// Default step name format.
        /// </summary>
        public static readonly string DefaultStepNameFormat = "{0} {1}";

        /// <summary>
        /// Parts list delimiter.
        /// </summary>
        public static readonly string PartsListDelimiter = ", ";

        /// <summary>
        /// Copies the locked assemblies from the specified <paramref name="source"/>.
        /// </summary>
        /// <param name="source">The source collection.</param>
        /// <returns>
        /// Unique collection of <paramref name="source"/>.
        /// </returns>
        public static ICollection<string> CopyLockedAssemblies(IEnumerable<string> source)
        {
            Precondition.ArgumentNotNull(source, "source");

            var result = new List<string>();
            // Items are copied in order and duplicates are kept; the returned list is independent
            // of source.
            foreach (var item in source)
            {
                result.Add(item);
            }

            return result;
        }

        /// <summary>
        /// Copies the parts bin data from the specified <paramref name="source"/>.
        /// </summary>
        /// <param name="source">The source collection.</param>
        /// <returns>
        /// Unique collection of <paramref name="source"/>.
        /// </returns>
        public static ICollection<ITaskPartsBinData> CopyPartsBinData(ICollection<ITaskPartsBinData> source)
        {
            Precondition.ArgumentNotNull(source, "source");

            var result = new List<ITaskPartsBinData>(source.Count);

            foreach (var item in source)
                result.Add(item.Clone(false));

            return result;
        }

        /// <summary>
        /// Retrieves all of the <see cref="IHierarchyNode.ID"/> values corresponding to the
        /// <see cref="IHierarchyBranchNode"/> objects that are currently locked.
        /// </summary>
        /// <param name="context"></param>
        /// <returns>
        /// An array of unique identifiers, where each value corresponds to the <see cref="IHierarchyNode.ID"/> property of a locked <see cref="IHierarchyBranchNode"/> object.
        /// </returns>
        public static ICollection<string> GetCurrentLockedAssemblies(IKnowledgeObjectContext context)
        {
            Precondition.ObjectNotNull(context, "context");

            List<string> uniqueIds = new List<string>();

            // The two selectors are combined with bitwise AND, so the result depends on how the
            // Selector flags are defined.
            foreach (IHierarchyBranchNode branch in context.HierarchyRoot.Enumerate(HierarchyManagement.NodeCollector.Selector.NodesWithDescendantsLocked & HierarchyManagement.NodeCollector.Selector.BranchNodes))
            {
                uniqueIds.Add(branch.ID);
            }

            return uniqueIds;
        }

        /// <summary>
        /// Reassembles the <see cref="IHierarchyBranchNode"/> that make up the <see cref="ITaskStep.LockedAssemblies"/>
        /// collection identified by the specified <paramref name="step"/>.
        /// </summary>
        /// <param name="context">The context hosting the plugin.</param>
        /// <param name="step">The step whose assemblies we should reassemble.</param>
        public static void RestoreStepLockedAssembliesState(IKnowledgeObjectContext context, ITaskStep step)
        {
            Precondition.ArgumentNotNull(step, "step");
            RestoreLockedAssembliesState(context, step.LockedAssemblies);
        }

        /// <summary>
        /// Reassembles the <see cref="IHierarchyBranchNode"/> that make up the <paramref name="targetAssemblies"/>
        /// that corresponds to an unique identifier from a hierarchy belongig to the <see cref="IKnowledgeObjectContext"/> context.
        /// </summary>
        /// <param name="context">The context hosting the plugin.</param>
        /// <param name="targetAssemblies">The assemblies whose assemblies we should reassemble.</param>
        public static void RestoreLockedAssembliesState(IKnowledgeObjectContext context, IEnumerable<string> targetAssemblies)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(targetAssemblies, "targetAssemblies");

            IHierarchyNodeCollection currentBranches = context.HierarchyRoot.Collect(HierarchyManagement.NodeCollector.Selector.BranchNodes);
            IHierarchyNodeCollection currentLocked = currentBranches.Collect(HierarchyManagement.NodeCollector.Selector.NodesWithDescendantsLocked);
            IHierarchyNodeCollection toLock = new HierarchyNodeCollection();

            foreach (string id in targetAssemblies)
            {
                // Ids already locked are removed from currentLocked, so whatever is left in it at
                // the end is locked but not wanted, and gets ungrouped. Ids that do not match any
                // branch are silently skipped.
                if (currentLocked.Contains(id))
                {
                    // the collection already has this branch locked
                    currentLocked.Remove(id);
                }
                else if (currentBranches.Contains(id))
                {
                    // the collection has this node; let's lock it
                    toLock.Add(currentBranches[id]);
                }
            }

            // Ungrouping is done before grouping, so the final locked set matches targetAssemblies
            // for every id that exists. With an empty target, every currently locked branch is
            // ungrouped.
            if (currentLocked.Count > 0)
                context.ActiveConfiguration.HierarchyDataManager.UngroupBranches(currentLocked, false, true);

            if (toLock.Count > 0)
                context.ActiveConfiguration.HierarchyDataManager.GroupBranches(toLock, false, true);
        }

        /// <summary>
        /// Returns a valid <see cref="IKeyFrame"/> instance that represents the default start location for the next step where
        /// the <paramref name="previousStepEndState"/> is considered to be the end state for the current step being authored or modified.
        /// </summary>
        /// <param name="context">The context hosting the plugin.</param>
        /// <param name="currentPartsBins">The current parts bins.</param>
        /// <param name="previousStepEndState">A valid <see cref="IKeyFrame"/> instance specifying the default start target for the next step, which is also
        /// the ending step location for the current step you are creating or modifying.</param>
        /// <param name="currentStepEndState"></param>
        public static IKeyFrame BuildDefaultStepStartState(IKnowledgeObjectContext context, ICollection<ITaskPartsBin> currentPartsBins, IKeyFrame previousStepEndState, IKeyFrame currentStepEndState)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(currentPartsBins, "currentPartsBins");
            Precondition.ArgumentNotNull(previousStepEndState, "previousStepEndState");
            Precondition.ArgumentNotNull(currentStepEndState, "currentStepEndState");

            return TaskUtilities.MergeKeyFrames(context, currentPartsBins, currentStepEndState, previousStepEndState);
        }

        /// <summary>
        /// Returns a list of <see cref="ITaskPartsBinData"/> objects that represent the default start location for the next step where
        /// the <paramref name="previousStepPartsBinEndState"/> is considered to be the end state for the current step being authored or modified.
        /// </summary>
        /// <param name="previousStepPartsBinEndState">A valid <see cref="ICollection{T}"/> instance specifying the default start target for the next step, which is also
        /// the ending step location for the current step you are creating or modifying.</param>
        /// <returns></returns>
        public static IList<ITaskPartsBinData> BuildDefaultStepPartsBinStartState(ICollection<ITaskPartsBinData> previousStepPartsBinEndState, 
            ICollection<ITaskPartsBinData> currentStepPartsBinEndState)
        {
            Precondition.ArgumentNotNull(previousStepPartsBinEndState, "previousStepPartsBinEndState");
            Precondition.ArgumentNotNull(currentStepPartsBinEndState, "currentStepPartsBinEndState");

            IList<ITaskPartsBinData> partsBinStatesCollection = new List<ITaskPartsBinData>();

            ITaskPartsBinData newPartsBinState;
            foreach (ITaskPartsBinData previousStepPartsBinState in previousStepPartsBinEndState)
            {
                // The result follows the order and the names of the previous bins. Bins that exist
                // only in the current end state are dropped.
                newPartsBinState = previousStepPartsBinState.Clone(false);

                foreach (ITaskPartsBinData currentStepPartsBinData in currentStepPartsBinEndState)
                {
                    if (currentStepPartsBinData.Name == previousStepPartsBinState.Name)
                    {
                        // From a current bin with the same name, only the camera and the
                        // visibility of keys the previous bin already has are taken. The first
                        // matching name wins.
                        newPartsBinState.CameraTransform = currentStepPartsBinData.CameraTransform.Clone();

                        // The keys are copied into an array first because assigning through the
                        // indexer while enumerating Keys would invalidate the enumerator.
                        string[] copyKeys = new string[newPartsBinState.PartsVisibility.Keys.Count];
                        newPartsBinState.PartsVisibility.Keys.CopyTo(copyKeys, 0);

                        foreach (string key in copyKeys)
                        {
                            if(currentStepPartsBinData.PartsVisibility.ContainsKey(key))
                                newPartsBinState.PartsVisibility[key] = currentStepPartsBinData.PartsVisibility[key];
                        }
                        break;
                    }
                }
                partsBinStatesCollection.Add(newPartsBinState);
            }
            return partsBinStatesCollection;
        }

        /// <summary>
        /// Creates and returns a new <see cref="IKeyFrame"/> instance generated from the specified <paramref name="baseSource"/> and <paramref name="previousStepEndState"/>,
        /// where the scope of changes are limited to the <see cref="IKeyFrame"/> items dependent on parts corresponding to a <see cref="IHierarchyPartNode"/> instance found in the 
        /// current <see cref="IKnowledgeObjectContext.HierarchyRoot"/> hierarchy tree.
        /// </summary>
        /// <param name="context">The context hosting the plugin.</param>
        /// <param name="currentPartsBins">The current parts bins.</param>
        /// <param name="baseSource">The base source whose state will be reflected in the resulting <see cref="IKeyFrame"/> return.</param>
        /// <param name="previousStepEndState">The previous step end state whose state will be merged into the resulting <see cref="IKeyFrame"/> return.</param>
        /// <returns>
        /// A new <see cref="IKeyFrame"/> instance whose contents represent current state information for the specified <paramref name="baseSource"/> and <paramref name="previousStepEndState"/>.
        /// </returns>
        public static IKeyFrame MergeKeyFrames(IKnowledgeObjectContext context, ICollection<ITaskPartsBin> currentPartsBins, IKeyFrame baseSource, IKeyFrame previousStepEndState)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(currentPartsBins, "currentPartsBins");
            Precondition.ArgumentNotNull(baseSource, "baseSource");
            Precondition.ArgumentNotNull(previousStepEndState, "previousStepEndState");

            // All the mutation below (clearing bins, invoking the previous end state, moving
            // parts) happens inside a preserve scope, so the caller's workspace and bins come back
            // unchanged and only the new frame carries the merged result.
            return PreserveWorkspaceAndPartsBinAcross<IKeyFrame>(context, currentPartsBins, true, delegate()
               {
                   // The result starts as a clone of baseSource, so baseSource itself is never
                   // altered here.
                   IKeyFrame resultFrame = baseSource.Clone();
                   Invariant.ObjectNotNull(resultFrame, "resultState");

                   foreach (ITaskPartsBin bin in currentPartsBins)
                   {
                       // Bins are emptied before the previous end state is invoked so that parts
                       // held in a bin do not affect the merged frame.
                       bin.Clear();
                   }

                   MergeAnimatedConstraints(context, baseSource, previousStepEndState, resultFrame);

                   // Invoking the previous end state moves the live workspace into that state; the
                   // part transforms read from the hierarchy further down depend on this having
                   // happened first.
                   previousStepEndState.Invoke();

                   // Attachments are reinterpreted only after the parts have been moved, so they
                   // reflect the new locations.
                   context.ActiveAttachments.InterpretUsingCurrentLocations();

                   // Selection comes entirely from the previous end state; whatever baseSource had
                   // selected is discarded.
                   resultFrame.SelectedHierarchyParts.Clear();
                   foreach (IHierarchyNode node in previousStepEndState.SelectedHierarchyParts.Values)
                   {
                       resultFrame.SelectedHierarchyParts.Add(node);
                   }

                   IEngine animationEngine = context.ActiveConfiguration.AnimationManager.Engine;
                   Invariant.ObjectNotNull(animationEngine, "animationEngine");

                   // Part transforms in the result are overwritten with the current positions of
                   // every part node in the hierarchy, which at this point are the positions of
                   // the previous end state.
                   animationEngine.UpdateKeyFramePartsTransform(resultFrame, context.HierarchyRoot.Collect(HierarchyManagement.NodeCollector.Selector.PartNodes).Values, false);
                   // This call opens its own nested preserve scope, so the workspace is captured
                   // and restored a second time inside the outer one.
                   UpdateConstraintsInformation(context, currentPartsBins, resultFrame, baseSource, previousStepEndState);

                   return resultFrame;
               }
            );
        }

        /// <summary>
        /// Returns a <see cref="Boolean"/> to determine if the specified <paramref name="part"/> is attached.
        /// </summary>
        /// <param name="nodeStates">The node states.</param>
        /// <param name="part">The part.</param>
        /// <param name="allRelationships">All relationships.</param>
        /// <returns></returns>
        internal static bool IsAttached(INodeStateDictionary nodeStates, IHierarchyPartNode part, IAttachRelationships allRelationships)
        {
            Precondition.ArgumentNotNull(nodeStates, "nodeStates");
            Precondition.ArgumentNotNull(part, "part");
            Invariant.ObjectNotNull(allRelationships, "allRelationships");

            // Attach relationships specific to this part are checked before the general ones for
            // its classification. The part counts as attached when its transform relative to a
            // parent is similar to the recorded one.
            var partRelationships = allRelationships.GetAttachRelationshipsForChild((IWorkspaceObject)part.Part);
            IMatrix4x4 relativeChildTransformation;
            foreach (var relationship in partRelationships)
            {
                // Both the parent's id and the part's id must be present in nodeStates, or the
                // indexer throws. A parent that is not an IPart gives a null reference here.
                relativeChildTransformation = MathLibrary.CalculateRelativeTransform(nodeStates[(relationship.Parent as IPart).ID].WorldTransformation, 
                    nodeStates[part.ID].WorldTransformation);
                if (MathLibrary.IsMatrixSimilar(relativeChildTransformation, relationship.RelativeChildTransform))
                    return true;
            }

            // no specific relationship; do general classification check
            if (part.Part.IsClassified)
            {
                partRelationships = allRelationships.GetAttachRelationships(part.Part.Classification);
                foreach (var relationship in partRelationships)
                {
                    relativeChildTransformation = MathLibrary.CalculateRelativeTransform(nodeStates[(relationship.Parent as IPart).ID].WorldTransformation,
                            nodeStates[part.ID].WorldTransformation);

                    if (MathLibrary.IsMatrixSimilar(relativeChildTransformation, relationship.RelativeChildTransform))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Restores the required states.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="workspaceState">State of the workspace.</param>
        /// <param name="partsBinState">State of the parts bin.</param>
        /// <param name="currentPartsBins">The current parts bins.</param>
        /// <param name="lockedAssemblies">The locked assemblies.</param>
        public static void RestoreRequiredStates(IKnowledgeObjectContext context, IKeyFrame workspaceState, ICollection<ITaskPartsBinData> partsBinState, ICollection<ITaskPartsBin> currentPartsBins, IEnumerable<string> lockedAssemblies)
        {
            // The display stays locked while the state is applied, and the finally block unlocks
            // it even if a step throws.
            context.PrimaryDisplay.LockDisplay();

            try
            {
                workspaceState.Invoke();

                // Bins are reset after the workspace state is invoked, so that state cannot leave
                // parts showing in bins where they do not belong.
                ResetPartBinStates(currentPartsBins, partsBinState); //Prevents parts from becoming visible if they are not supposed to be in this state

                RestoreLockedAssembliesState(context, lockedAssemblies);
            }
            finally
            {
                context.PrimaryDisplay.UnlockDisplay();
            }
        }

        /// <summary>
        /// Locks all workspace parts bins with the given canvas.
        /// </summary>
        /// <param name="workspaceCanvas">The workspace canvas.</param>
        /// <param name="currentPartsBins">The current parts bins.</param>
        public static void LockWorkspacePartsBins(IRenderCanvas workspaceCanvas, ICollection<ITaskPartsBin> currentPartsBins)
        {
            Precondition.ArgumentNotNull(workspaceCanvas, "workspaceCanvas");
            Precondition.ArgumentNotNull(currentPartsBins, "currentPartsBins");

            workspaceCanvas.Display.LockDisplay();

            foreach (ITaskPartsBin currentPartsBin in currentPartsBins)
            {
                // Each lock here should be matched by UnlockWorkspacePartsBins on the same canvas
                // and the same bins.
                currentPartsBin.PartsBinCanvas.Display.LockDisplay();
            }
        }

        /// <summary>
        /// Unlocks all workspace parts bins with the given canvas.
        /// </summary>
        /// <param name="workspaceCanvas">The workspace canvas.</param>
        /// <param name="currentPartsBins">The current parts bins.</param>
        /// <remarks>
        /// This method will force a screen-repaint on the canvas elements it operates on after unlocking.
        /// </remarks>
        public static void UnlockWorkspacePartsBins(IRenderCanvas workspaceCanvas, ICollection<ITaskPartsBin> currentPartsBins)
        {
            Precondition.ArgumentNotNull(workspaceCanvas, "workspaceCanvas");
            Precondition.ArgumentNotNull(currentPartsBins, "currentPartsBins");

            workspaceCanvas.Display.UnlockDisplay();
            workspaceCanvas.UpdateScreen();

            foreach(ITaskPartsBin currentPartsBin in currentPartsBins)
            {
                currentPartsBin.PartsBinCanvas.Display.UnlockDisplay();
                currentPartsBin.PartsBinCanvas.UpdateScreen();
            }
        }

        /// <summary>
        /// Sets the state of the specified bin via an <see cref="ITaskPartsBinData"/> instance
        /// allowing the previous state of the passed parts bins to be maintained.
        /// </summary>
        /// <param name="currentPartsBins">The current parts bins.</param>
        /// <param name="binState">State of the bin.</param>
        public static void SetPartBinState(ICollection<ITaskPartsBin> currentPartsBins, ITaskPartsBinData binState)
        {
            Precondition.ArgumentNotNull(currentPartsBins, "currentPartsBins");
            Precondition.ArgumentNotNull(binState, "binState");

            string binName = binState.Name;
            foreach (ITaskPartsBin currentPartsBin in currentPartsBins)
            {
                if (currentPartsBin.BinName == binName)
                {
                    // Only the first bin whose name matches receives the state. When no bin
                    // matches, the state is ignored.
                    currentPartsBin.CurrentState = binState;
                    break;
                }
            }
        }

        /// <summary>
        /// Registers as no-states the specified parts bins.
        /// </summary>
        /// <param name="currentPartsBins">The current parts bins.</param>
        /// <param name="partsBinStateCollection">The parts bin state collection.</param>
        public static void ResetPartBinStates(ICollection<ITaskPartsBin> currentPartsBins, ICollection<ITaskPartsBinData> partsBinStateCollection)
        {
            Precondition.ArgumentNotNull(currentPartsBins, "currentPartsBins");
            Precondition.ArgumentNotNull(partsBinStateCollection, "partsBinStateCollection");

            // All bins are cleared first, so a bin that has no entry in the collection stays
            // empty.
            foreach (ITaskPartsBin currentPartsBin in currentPartsBins)
                currentPartsBin.Clear();

            foreach (ITaskPartsBinData binState in partsBinStateCollection)
                TaskUtilities.SetPartBinState(currentPartsBins, binState);
        }

        /// <summary>
        /// Provides the ability to capture the states of the specified <paramref name="context"/> at the time of the call.
        /// </summary>
        /// <param name="capturedKeyFrame">Where the key frame information will be stored.</param>
        /// <param name="capturedBins">Where the parts bins information will be stored.</param>
        /// <param name="context">The context.</param>
        /// <param name="currentBins">The current bins.</param>
        /// <param name="shouldLockWorkspacePartsBin">Should lock workspace parts bin.</param>
        public static void CaptureStates(out IKeyFrame capturedKeyFrame, out ICollection<ITaskPartsBinData> capturedBins, IKnowledgeObjectContext context, ICollection<ITaskPartsBin> currentBins, bool shouldLockWorkspacePartsBin)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(currentBins, "currentBins");

            capturedKeyFrame = new KeyFrame(context, context.EventHubKey);
            capturedBins = new List<ITaskPartsBinData>();
            foreach (ITaskPartsBin currentBin in currentBins)
            {
                // The current bin states are cloned, so later changes to the live bins do not
                // affect the snapshot. A bin with a null CurrentState would throw here.
                capturedBins.Add(currentBin.CurrentState.Clone(false));
            }

            if (shouldLockWorkspacePartsBin)
            {
                LockWorkspacePartsBins(context.PrimaryCanvas, currentBins);
            }
        }

        /// <summary>
        /// Provides the ability to restore a previous render canvas state to the specified <paramref name="context"/> at the time of the call.        
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="targetKeyFrame">The target key frame.</param>
        /// <param name="targetPartsBinData">The target parts bin data.</param>
        /// <param name="currentPartsBins">The current parts bins.</param>
        /// <param name="shouldUnlockWorkspacePartsBin"></param>
        public static void RestoreStates(IKnowledgeObjectContext context, IKeyFrame targetKeyFrame, ICollection<ITaskPartsBinData> targetPartsBinData, ICollection<ITaskPartsBin> currentPartsBins, bool shouldUnlockWorkspacePartsBin)
        {
            RestoreStates(context, targetKeyFrame, targetPartsBinData, currentPartsBins, shouldUnlockWorkspacePartsBin, false);
        }

        /// <summary>
        /// Provides the ability to restore a previous render canvas state to the specified <paramref name="context"/> at the time of the call.       
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="targetKeyFrame">The target key frame.</param>
        /// <param name="targetPartsBinData">The target parts bin data.</param>
        /// <param name="currentPartsBins">The current parts bins.</param>
        /// <param name="shouldUnlockWorkspacePartsBin">if set to <c>true</c> [should unlock workspace parts bin].</param>
        /// <param name="maintainPrimaryViewportSize">if set to <c>true</c> [maintain primary viewport size].</param>
        public static void RestoreStates(IKnowledgeObjectContext context, 
            IKeyFrame targetKeyFrame, 
            ICollection<ITaskPartsBinData> targetPartsBinData, 
            ICollection<ITaskPartsBin> currentPartsBins, 
            bool shouldUnlockWorkspacePartsBin,
            bool maintainPrimaryViewportSize)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(targetKeyFrame, "targetKeyFrame");
            Precondition.ArgumentNotNull(targetPartsBinData, "targetPartsBinData");
            Precondition.ArgumentNotNull(currentPartsBins, "currentPartsBins");

            // The viewport size is saved before any state is applied, so it can be put back in the
            // finally block.
            IRect2D previousSize = context.PrimaryViewport.Size;

            IRenderCanvas currentWorkspaceCanvas = context.PrimaryCanvas;

            try
            {
                Invariant.ObjectNotNull(currentWorkspaceCanvas, "currentWorkspaceCanvas");

                // Bins are reset both before and after the key frame is invoked. The second reset
                // undoes any bin changes caused by invoking the frame and reinterpreting
                // attachments.
                TaskUtilities.ResetPartBinStates(currentPartsBins, targetPartsBinData); //Prevents parts from becoming visible if they are not supposed to be in this state

                targetKeyFrame.Invoke();
                context.ActiveAttachments.InterpretUsingCurrentLocations();

                ResetPartBinStates(currentPartsBins, targetPartsBinData); //Prevents parts from becoming visible if they are not supposed to be in this state
            }
            finally
            {
                // The viewport size is restored even if invoking the frame throws, but only when
                // the caller asks for it.
                if (maintainPrimaryViewportSize)
                {
                    context.Display.LockDisplay();
                    try
                    {
                        // after we drop one context / control, it's back to default settings
                        context.PrimaryViewport.Size = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateRect2D(0, 0, previousSize.Width, previousSize.Height);
                    }
                    finally
                    {
                        context.Display.UnlockDisplay();
                    }
                }
            }

            // Unlocking happens outside the finally block, so if restoring fails the displays stay
            // locked.
            if (shouldUnlockWorkspacePartsBin)
            {
                TaskUtilities.UnlockWorkspacePartsBins(currentWorkspaceCanvas, currentPartsBins);
            }
        }

        /// <summary>
        /// Preserves the workspace and parts bins across the life of a function invocation.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="taskPartsBins">The task parts bins.</param>
        /// <param name="shouldLockAndUnlockWorkspacePartsBin">if set to <c>true</c> [should lock and unlock workspace parts bin].</param>
        /// <param name="action">The action.</param>
        public static void PreserveWorkspaceAndPartsBinAcross(IKnowledgeObjectContext context, ICollection<ITaskPartsBin> taskPartsBins, bool shouldLockAndUnlockWorkspacePartsBin, RallaLia.Extensibility.Action action)
        {
            PreserveWorkspaceAndPartsBinAcross<bool>(context, taskPartsBins, shouldLockAndUnlockWorkspacePartsBin, delegate()
            {
                action();
                // The return value only satisfies the generic overload and is discarded.
                return false; // not applicable
            }
            );
        }

        /// <summary>
        /// Preserves the workspace and parts bins across the life of a function invocation.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="context">The context.</param>
        /// <param name="taskPartsBins">The task parts bins.</param>
        /// <param name="shouldLockAndUnlockWorkspacePartsBin">if set to <c>true</c> [should lock and unlock workspace parts bin].</param>
        /// <param name="func">The func.</param>
        /// <returns></returns>
        public static T PreserveWorkspaceAndPartsBinAcross<T>(IKnowledgeObjectContext context, ICollection<ITaskPartsBin> taskPartsBins, bool shouldLockAndUnlockWorkspacePartsBin, Func<T> func)
        {
            IKeyFrame currentStepEndState;
            ICollection<ITaskPartsBinData> currentPartsBinData;

            // The snapshot must be taken before func runs; when the flag is true the workspace and
            // bin displays stay locked until the finally block unlocks them.
            CaptureStates(out currentStepEndState, out currentPartsBinData, context, taskPartsBins, shouldLockAndUnlockWorkspacePartsBin);
            try
            {
                return func();
            }
            finally
            {
                // Runs even when func throws, so the workspace, the bins and the display locks go
                // back to what was captured before func ran. The captured key frame is disposed
                // only after it has been invoked by RestoreStates.
                RestoreStates(context, currentStepEndState, currentPartsBinData, taskPartsBins, shouldLockAndUnlockWorkspacePartsBin);
                currentStepEndState.Dispose();
                currentPartsBinData.Clear();
            }
        }

        /// <summary>
        /// Delegate for getting a result from this invocation.
        /// </summary>
        public delegate T Func<out T>();

        #region Private Methods

        /// <summary>
        /// Updates the constraints information.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="currentPartsBins">The current parts bins.</param>
        /// <param name="keyFrameToUpdate">The key frame to update.</param>
        /// <param name="keyFrameToCopy">The key frame to copy.</param>
        /// <param name="previousStepEndState">State of the previous step end.</param>
        private static void UpdateConstraintsInformation(IKnowledgeObjectContext context, ICollection<ITaskPartsBin> currentPartsBins,
                                                         IKeyFrame keyFrameToUpdate, IKeyFrame keyFrameToCopy, IKeyFrame previousStepEndState)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(currentPartsBins, "currentPartsBins");
            Precondition.ArgumentNotNull(keyFrameToUpdate, "keyFrameToUpdate");
            Precondition.ArgumentNotNull(keyFrameToCopy, "keyFrameToCopy");

            TaskUtilities.PreserveWorkspaceAndPartsBinAcross(context, currentPartsBins, true,
                delegate()
                {
                    // The updated frame is applied first so that the constraint changes below are
                    // made on top of its part positions.
                    keyFrameToUpdate.Invoke();

                    context.ActiveAttachments.InterpretUsingCurrentLocations();

                    // Any enabled constraint that keyFrameToCopy does not list is turned off, so
                    // the resulting commands include only that frame's constraints.
                    foreach (IConstraint constraint in context.ConstraintManager.AllEnabledConstraints)
                    {
                        // ContainsKey is tested before the loop modifies Enabled; the collection
                        // being enumerated is AllEnabledConstraints, so an implementation that
                        // filters live could be affected by that change.
                        if (!keyFrameToCopy.Constraints.ContainsKey(constraint))
                        {
                            constraint.Enabled = false;
                        }
                    }

                    // Every constraint listed in keyFrameToCopy is enabled again. Its Active flag
                    // is taken from the previous end state when that state has it; otherwise the
                    // flag is left as it was.
                    foreach (IConstraint constraint in keyFrameToCopy.Constraints.Keys)
                    {
                        constraint.Enabled = true;
                        if (previousStepEndState.Constraints.ContainsKey(constraint))
                            constraint.Active = previousStepEndState.Constraints[constraint];
                    }

                    // Commands are rebuilt from the live state just configured, which is why they
                    // must come after the enable and active changes above.
                    keyFrameToUpdate.BuildCommands(context, true);
                    keyFrameToUpdate.BuildCommandsFromCurrentState();

                }
                );
        }

        /// <summary>
        /// Merges the animated constraints.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="baseSource">The base source.</param>
        /// <param name="previousStepEndState">State of the end source.</param>
        /// <param name="resultFrame">The state being mutated.</param>
        private static void MergeAnimatedConstraints(IKnowledgeObjectContext context, IKeyFrame baseSource, IKeyFrame previousStepEndState, IKeyFrame resultFrame)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(baseSource, "baseSource");
            Precondition.ArgumentNotNull(previousStepEndState, "previousStepEndState");
            Precondition.ArgumentNotNull(resultFrame, "resultFrame");

            Dictionary<string, TimeSpan> temporaryIncludes = new Dictionary<string, TimeSpan>();

            // Keys from baseSource are added first and those from the previous end state are added
            // only if missing, so the union has no duplicates. A duplicate key inside a single
            // source would make Add throw.
            foreach (var kvp in baseSource.AnimatedConstraints)
            {
                temporaryIncludes.Add(kvp.Key, kvp.Value);
            }

            foreach (var kvp in previousStepEndState.AnimatedConstraints)
            {
                if (!temporaryIncludes.ContainsKey(kvp.Key))
                    temporaryIncludes.Add(kvp.Key, kvp.Value);
            }

            {
                string key;
                bool contains;
                Dictionary<string, TimeSpan> dic = new Dictionary<string, TimeSpan>(temporaryIncludes.Count);
                foreach (var kvp in temporaryIncludes)
                {
                    key = kvp.Key;
                    contains = previousStepEndState.AnimatedConstraints.ContainsKey(key);
                    // Each time comes from the previous end state when that state has the key; a
                    // key found only in baseSource gets TimeSpan.MinValue. For example, base
                    // {a:2s, b:3s} merged with previous {b:5s} gives {a:MinValue, b:5s}.
                    dic.Add(key, contains ? previousStepEndState.AnimatedConstraints[key] : TimeSpan.MinValue);
                }
                resultFrame.AnimatedConstraints = dic;
                ((KeyFrame)resultFrame).BuildShowAnimatedConstraintsCommand(EventHubController.Instance[context.EventHubKey]);
            }
        }
        #endregion
    }
}
