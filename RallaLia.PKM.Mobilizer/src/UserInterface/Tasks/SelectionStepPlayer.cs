using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.Viewer.Extensibility;
using RallaLia.Viewer.Extensibility.Tasks;
using System;
using System.Collections.Generic;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.Mobilizer.UserInterface.Tasks
{
    /// <summary>
    /// Plugin for SelectionStepPlayer used to handle the user interaction 
    /// needed during a selection step.
    /// </summary>
    public class SelectionStepPlayer : StepPlayerBase
    {
        #region Constructor
        /// <summary>
        /// Constructor for SelectionStepPlayer class. Public default constructor.
        /// </summary>
        public SelectionStepPlayer()
        {
            // Set up my plugin metadata
            m_ID = PluginID;
            m_Name = PluginName;
            m_Version = PluginVersion;
            m_StepType = Framework.Extensibility.Plugins.Tasks.SelectionStep.SelectionStepType;
        }
        #endregion // Constructor

        #region Setup, TearDown, and Dispose Methods

        /// <summary>        
        /// Called by the framework to allow the step player to initialize itself        
        /// </summary>        
        /// <param name="host">The host</param>        
        public override void Initialize(IHost host)
        {
            Precondition.ArgumentNotNull(host, "host");

            m_Host = host;
            // Context and event hub are captured once here. PlayStep, the handlers and the restore
            // logic all rely on them.
            m_Context = host.Context;

            // Cache event hub reference
            m_EventHub = EventHubController.Instance[m_Context.EventHubKey];
            Postcondition.ObjectNotNull(m_EventHub, "m_EventHub");
        }

        #endregion // Setup, TearDown, and Dispose Methods

        #region Public Methods

        /// <summary>
        /// Called by the framework to start playback of the current step being handled by the step player.
        /// </summary>
        /// <param name="step"><see cref="IStepData"/> for the step to play.</param>
        public override void PlayStep(ITaskStep step)
        {
            Precondition.ArgumentNotNull(step, "step");
            Precondition.Check(step.StepType == StepType, "Invalid step type");
            // Initialize sets m_Context and Dispose clears it, so a PlayStep after Dispose fails
            // here.
            Precondition.ObjectNotNull(m_Context, "m_Context");

            // Call to the base class
            base.PlayStep(step);

            // Clear the collection of highlighted nodes
            m_ClickedParts.Clear();

            // Cache the nodes under maintain highlight
            m_OriginalMaintainHighlightParts = m_Context.HierarchyRoot.Collect(
                NodeCollector.Selector.NodesWithHighlightInContextView);

            // Cache the current viewer mode
            m_StartedInContextView = m_Context.IsInContextView;

            // Disable the drag motion in the active canvas
            m_Context.PrimaryCanvas.DragMoveEnabled = false;

            // Disable drag operations of the render canvas
            DisableDragAttachOperations();

            // Handlers are registered last, after the clicked parts are cleared, the
            // maintain-highlight snapshot is taken and dragging is disabled. That way no event is
            // handled before the state it relies on exists. Registering again while already
            // registered does nothing.
            RegisterHandlers();
        }

        /// <summary>
        /// Called by the framework to stop playback of the step player. This method is not called if the
        /// step is completed. Perform any final cleanup e.g. unregister event handlers.
        /// </summary>
        public override void Stop()
        {
            // Undoes what PlayStep set up: handlers, drag-attach, drag-move and highlight flags.
            // This class also calls Stop itself just before OnStepCompleted.
            UnregisterHandlers();

            EnableDragAttachOperations();
            m_Context.PrimaryCanvas.DragMoveEnabled = true;

            // Unhighlight parts but keep maintain highlight in context views
            RestoreClickedPartsHighlightInContextViewStatusAndClearCollection();

            base.Stop();
        }

        /// <summary>
        /// Method for stopping playback of the current step and
        /// allowing the task to continue.
        /// </summary>
        public override void Suspend()
        {
            // Call to the base class
            base.Suspend();

            // Unregister the event handlers
            UnregisterHandlers();

            // Enable dragging in the render canvas
            EnableDragAttachOperations();

            // Unhighlight parts but keep maintain highlight in context views
            RestoreClickedPartsHighlightInContextViewStatusAndClearCollection();

            // Enable the drag motion in the active canvas
            m_Context.PrimaryCanvas.DragMoveEnabled = true;
        }

        /// <summary>
        /// Method for resuming playback of the task from the beginning
        /// of the current step.
        /// </summary>
        public override void Resume()
        {
            // Call to the base class
            base.Resume();

            // Disable the drag motion in the active canvas
            m_Context.PrimaryCanvas.DragMoveEnabled = false;

            // Disable drag operations of the render canvas
            DisableDragAttachOperations();

            // Register the handlers
            RegisterHandlers();
        }

        /// <summary>
        /// Releases resources.
        /// </summary>
        public override void Dispose()
        {
            // Here we dereference the context to avoid keeping references
            // to the context despite the task being non-existent in active
            // mode.
            m_Context = null;

            // From here on, Stop and Suspend fail the m_Context precondition in
            // UnregisterHandlers.
            base.Dispose();
        }

        /// <summary>
        /// Checks whether any of the selected nodes were dragged.
        /// </summary>
        /// <param name="selectedNodes">Selected nodes.</param>
        /// <returns>Whether any selected nodes were dragged.</returns>
        public bool CheckSelectedPartsWereDragged(IHierarchyNodeCollection selectedNodes)
        {
            Precondition.ArgumentNotNull(selectedNodes, "selectedNodes");

            foreach (IHierarchyNode node in selectedNodes.Values)
            {
                // A part counts as dragged once it is no longer in the primary canvas's target
                // workspace, and one such part is enough to return true. Every node is cast to
                // IHierarchyPartNode, so only part nodes may be passed. An empty collection
                // returns false.
                if (!m_Host.Context.PrimaryCanvas.TargetWorkspace.Contains(((IHierarchyPartNode)node).Part))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion // Public methods

        #region Event Handling

        /// <summary>
        /// Event handler called when the selection changes in the workspace.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">Event args for the event.</param>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(m_Step, "m_Step");

            // Don't count any selections made in the context view
            if (m_StartedInContextView || m_Context.IsInContextView)
            {
                // Selections are ignored whenever the current view is the context view, and for
                // the whole step if it began there. In that case clicks are handled by
                // OnHierarchyNodeClicked instead.
                return;
            }

            // Update selection status
            bool stepFailed = false;
            string errorReasons = string.Empty;

            // We're working with part nodes only, cache a collection first so
            // we're not calling IHierarchyNodeCollection.Collect twice
            IHierarchyNodeCollection selectedPartNodes = m_Context.HierarchyRoot.Collect(
                NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes);

            // Set the learner response
            m_Step.LearnerResponse = string.Format(
                LearnerResponseFormat, GetNodeList(selectedPartNodes));

            foreach (IHierarchyNode node in selectedPartNodes.Values)
            {
                // The first selected part that is not in the step's list fails the check, and only
                // that part is named in the message.
                if (!m_Step.Parts.Contains(node.ID))
                {
                    // User selected the wrong object
                    stepFailed = true;
                    errorReasons = string.Format(IncorrectSelectionMessageFormat, node.Name);
                    break;
                }
            }

            // A wrong selection fails the step only if none of the selected parts were dragged out
            // of the target workspace. Otherwise it falls through to the completeness check below.
            if (stepFailed && !CheckSelectedPartsWereDragged(selectedPartNodes))
            {
                // Cancel all selection
                FailStep(errorReasons);

            }
            else
            {
                // Assume all selection was correct,
                // until found otherwise in the foreach below
                bool allSelectedCorrectly = true;

                // Make sure all those that needed to be selected were
                foreach (IHierarchyNode node in m_Step.Parts.Values)
                {
                    // Completion needs every required part to be present in the active workspace
                    // and selected. If the step lists no parts, the first selection event outside
                    // the context view completes it.
                    if (!m_Context.ActiveConfiguration.Workspace.Contains(((IHierarchyPartNode)node).Part)
                        || !(node.Selected))
                    {
                        // The user missed at least one part that was supposed to be
                        // selected -- Only positive answers are allowed
                        allSelectedCorrectly = false;
                        break;
                    }
                }

                // Check if everything was selected
                if (allSelectedCorrectly)
                {
                    // Stop runs before OnStepCompleted, so handlers are removed and canvas
                    // dragging is restored before the framework moves on.
                    Stop();
                    OnStepCompleted();
                }
            }
        }

        /// <summary>
        /// Event handler called when any part is dragged to the PartsBin
        /// of the viewer.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        private void OnPartDraggedToBin(CancellablePartDraggedEventArgs args)
        {
            // Set the learner response
            m_Step.LearnerResponse = string.Format(PartInBinLearnerResponse, GetNodeList(args.Parts));

            // Any drag into the bin fails the step, whichever parts were dragged.
            FailStep(CannotDragPartIntoBinMessage);
        }

        #endregion // Event Handling

        #region Private Methods

        /// <summary>
        /// Method for registering event handlers.
        /// </summary>
        private void RegisterHandlers()
        {
            // Check parameters
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(m_Host, "m_Host");
            Precondition.Check((m_Host is IViewerHost), "m_Host not IViewerHost");

            // Register the handlers
            lock (this)
            {
                // The flag makes registering and unregistering idempotent. PlayStep and Resume
                // both register, and a second subscription would deliver each event twice.
                if (!m_HandlersRegistered)
                {
                    m_Context.SelectionController.SelectionCompleted += OnSelectionChanged;
                    ((IViewerHost)m_Host).PartsBin.PartDraggedToBin += OnPartDraggedToBin;
                    // UnregisterHandlers removes this listener with a new delegate for the same
                    // method, so the two calls must stay in step.
                    m_EventHub.RegisterAsListenerForEvent(typeof(Framework.Events.HierarchyNodeClicked), 
                        new Framework.Events.HierarchyNodeClicked.Delegate(OnHierarchyNodeClicked));
                    m_HandlersRegistered = true;
                }
            }
        }

        /// <summary>
        /// Event handler called when any hierarchy node is clicked.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="args">Event arguments.</param>
        private void OnHierarchyNodeClicked(object sender, Framework.Events.HierarchyNodeClicked.Arguments args)
        {
            // This is applicable only in contet view...
            if (!m_StartedInContextView)
            {
                // Clicks count only when the step began in the context view, the reverse of
                // OnSelectionChanged.
                return;
            }

            IList<IHierarchyPartNode> partNodes = GetPartNodesFromHierarchyNode(args.ValueObject.Node);

            // A clicked branch that is not a locked assembly root yields no parts, so the click is
            // ignored.
            if (partNodes.Count == 0)
            {
                // No parts found, return
                return;
            }

            IHierarchyPartNode incorrectPartNode = null;

            // Highlight all after suspending redraws.
            m_Context.PrimaryDisplay.LockDisplay();

            // The display was locked just before the try, and the finally unlocks it even if the
            // invariant below throws.
            try
            {
                foreach (IHierarchyPartNode partNode in partNodes)
                {
                    // Keep the updated status while clicking wrong buttons
                    partNode.MaintainHighlightInContextView = true;

                    // Highlight the part
                    partNode.Highlighted = true;

                    // Every clicked part is highlighted and marked to keep its highlight, whether
                    // right or wrong. The restore step later resets the flag from the snapshot.
                    if (!m_Step.Parts.Contains(partNode.ID))
                    {
                        // Some hierarchy nodes may be left as "selected" after commands like
                        // "IsolateComponent", and this would mess up the selection collection
                        // on next selection. Just to prevent such cases don't allow adding 
                        // more than once, and remove from collection when user fails
                        Invariant.Check(!m_ClickedParts.Contains(partNode), "Collection not cleared on last failure");

                        // Add to list
                        m_ClickedParts.Add(partNode);

                        // A wrong part can be added only once per play. The first wrong click
                        // fails the step and unregisters the handlers, and PlayStep clears
                        // m_ClickedParts before the next try. Only the first wrong part of this
                        // click is named.
                        if (incorrectPartNode == null)
                        {
                            // Keep the first node that fails
                            incorrectPartNode = partNode;
                        }
                    }
                    else if (!m_ClickedParts.Contains(partNode))
                    {
                        // Add all only once
                        m_ClickedParts.Add(partNode);
                    }
                }

                // Set the learner response
                m_Step.LearnerResponse = string.Format(
                    LearnerResponseFormat, GetNodeList(m_ClickedParts));
            }
            finally
            {
                // Resume redraws
                m_Context.PrimaryDisplay.UnlockDisplay();
            }

            if (incorrectPartNode != null)
            {
                string name = incorrectPartNode.Name;

                // Handle locked assembly roots
                if (incorrectPartNode.IsLocked)
                {
                    // A locked part is named by the root of its locked assembly, not by the part
                    // itself.
                    name = incorrectPartNode.LockedAssemblyRoot.Name;
                }

                // Stop the step
                FailStep(string.Format(IncorrectSelectionMessageFormat, name));
            }
            else
            {
                // Assume all selection was correct,
                // until found otherwise in the foreach below
                bool allClickedCorrectly = true;

                // Make sure all those that needed to be clicked were
                foreach (IHierarchyNode node in m_Step.Parts.Values)
                {
                    // Clicks accumulate across events, so completion needs every required part to
                    // be in the active workspace and among all parts clicked during this play.
                    if (!m_Context.ActiveConfiguration.Workspace.Contains(((IHierarchyPartNode)node).Part)
                        || !m_ClickedParts.Contains(node as IHierarchyPartNode))
                    {
                        // The user missed at least one part that was supposed to be
                        // selected -- Only positive answers are allowed
                        allClickedCorrectly = false;
                        break;
                    }
                }

                // Check if everything was selected
                if (allClickedCorrectly)
                {
                    Stop();
                    OnStepCompleted();
                }
            }
        }

        /// <summary>
        /// Method to extract a collection of part nodes that can be highlighted.
        /// </summary>
        /// <param name="node">The node from which to extract 
        /// the part nodes.</param>
        /// <returns>A collection of part nodes.</returns>
        private IList<IHierarchyPartNode> GetPartNodesFromHierarchyNode(IHierarchyNode node)
        {
            List<IHierarchyPartNode> partNodes = new List<IHierarchyPartNode>();

            // A part node yields itself, and a locked assembly root yields all of its part nodes.
            // Any other branch yields an empty list.
            if (node is IHierarchyPartNode)
            {
                // Add the part node directly
                partNodes.Add((IHierarchyPartNode)node);
            }
            else if (node is IHierarchyBranchNode)
            {
                // See if the branch is a locked assembly root
                IHierarchyBranchNode branchNode = (IHierarchyBranchNode)node;

                if (branchNode.IsRootOfLockedAssembly)
                {
                    // Process all nodes
                    IHierarchyNodeCollection collection = branchNode.Collect(
                        NodeCollector.Selector.PartNodes);

                    foreach (IHierarchyPartNode partNode in collection.Values)
                    {
                        partNodes.Add(partNode);
                    }
                }
            }

            return partNodes;
        }

        /// <summary>
        /// Method for unregistering event handlers.
        /// </summary>
        private void UnregisterHandlers()
        {
            // Check parameters
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(m_Host, "m_Host");
            Precondition.Check((m_Host is IViewerHost), "m_Host not IViewerHost");

            // Unregister the handlers
            lock (this)
            {
                if (m_HandlersRegistered)
                {
                    m_Context.SelectionController.SelectionCompleted -= OnSelectionChanged;
                    ((IViewerHost)m_Host).PartsBin.PartDraggedToBin -= OnPartDraggedToBin;
                    m_EventHub.UnRegisterAsListenerForEvent(typeof(Framework.Events.HierarchyNodeClicked), 
                        new Framework.Events.HierarchyNodeClicked.Delegate(OnHierarchyNodeClicked));
                    m_HandlersRegistered = false;
                }
            }
        }


        /// <summary>
        /// Method to enable dragging in the render canvas.
        /// </summary>
        private void EnableDragAttachOperations()
        {
            m_Context.RenderCanvas.DragAttachEnabled = true;
        }

        /// <summary>
        /// Method to disable dragging in the render canvas.
        /// </summary>
        private void DisableDragAttachOperations()
        {
            m_Context.RenderCanvas.DragAttachEnabled = false;
        }

        /// <summary>
        /// Method called when the user fails a step.
        /// </summary>
        /// <param name="errorMessage">Error message to be shown to the user.</param>
        private void FailStep(string errorMessage)
        {
            // Handlers are removed first so no further events arrive while failing. OnStepFailed
            // is called last, after the canvas and highlight state have been restored.
            UnregisterHandlers();

            EnableDragAttachOperations();
            m_Context.PrimaryCanvas.DragMoveEnabled = true;

            // Restore statuses and clear collections
            RestoreClickedPartsHighlightInContextViewStatusAndClearCollection();

            OnStepFailed(new TaskStepPlayerEventArgs(errorMessage));
        }

        /// <summary>
        /// Restores the highlight in context view status of all nodes
        /// that were clicked, and clears the collection of nodes that
        /// originally maintained highlight.
        /// </summary>
        private void RestoreClickedPartsHighlightInContextViewStatusAndClearCollection()
        {
            // A null snapshot means the restore has already run or PlayStep never ran, so a second
            // call, such as Stop after FailStep, does nothing.
            if (m_OriginalMaintainHighlightParts != null)
            {
                // Reset the status of clicked nodes
                foreach (IHierarchyPartNode partNode in m_ClickedParts)
                {
                    // A clicked part keeps maintain-highlight only if it had it when PlayStep took
                    // the snapshot. For example, clicked parts A (had it) and B (did not) end up
                    // as A true and B false.
                    partNode.MaintainHighlightInContextView = m_OriginalMaintainHighlightParts.Contains(partNode);
                }

                m_OriginalMaintainHighlightParts.Clear();
                // Nulling the snapshot marks the restore as done. m_ClickedParts is left as it is
                // until the next PlayStep clears it.
                m_OriginalMaintainHighlightParts = null;
            }
        }

        #endregion // Private Methods

        #region Private Members


        /// <summary>
        /// Format of the string stored as the user's response for the selection step.
        /// </summary>
        private static readonly string LearnerResponseFormat = "User selected the following parts: {0}";

        /// <summary>
        /// Format for the string (concatenated with other strings) displayed when the user has failed to 
        /// select the correct parts from a model.
        /// </summary>
        private static readonly string IncorrectSelectionMessageFormat = "Incorrect part ({0}) selected.";

        /// <summary>
        /// Format for the string appended to the learner response when the user drags a selected
        /// part into the parts bin.
        /// </summary>
        private static readonly string PartInBinLearnerResponse = "User moved the following parts into the bin: {0}";

        /// <summary>
        /// The guid for the plugin
        /// </summary>
        private static readonly Guid PluginID = new Guid("EC2039BB-89B3-4e43-AE19-3BB30689B2B6");

        /// <summary>
        /// Name of the plugin.
        /// </summary>
        private static readonly string PluginName = Framework.Extensibility.Plugins.Tasks.
            SelectionStep.SelectionStepType + "Player";

        /// <summary>
        /// Version of the plugin.
        /// </summary>
        private static readonly Version PluginVersion = new Version(1, 0);

        /// <summary>
        /// Error message to show when the user drags parts into the parts bin during the step.
        /// </summary>
        private static readonly string CannotDragPartIntoBinMessage = "Cannot drag parts into the bin during a selection step.";        

        /// <summary>
        /// The current knowledge object context that we are playing back this step in.
        /// </summary>
        private IKnowledgeObjectContext m_Context;

        /// <summary>
        /// Indicates whether event handlers have been registered.
        /// </summary>
        private bool m_HandlersRegistered;

        /// <summary>
        /// Cached event hub reference.
        /// </summary>
        private EventHub m_EventHub;

        /// <summary>
        /// Stores the clicked hierarchy nodes.
        /// </summary>
        private readonly List<IHierarchyPartNode> m_ClickedParts = new List<IHierarchyPartNode>();

        /// <summary>
        /// The highlight in context view status of the nodes maintaining it at the start of playback,
        /// if the player starts in context view mode.
        /// </summary>
        private IHierarchyNodeCollection m_OriginalMaintainHighlightParts;

        /// <summary>
        /// Keeps track of whether the player started in context view mode.
        /// </summary>
        private bool m_StartedInContextView;

        #endregion // Private Members
    }
}
