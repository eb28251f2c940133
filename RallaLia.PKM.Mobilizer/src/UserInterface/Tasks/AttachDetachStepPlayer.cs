namespace RallaLia.PKM.Mobilizer.UserInterface.Tasks
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using RallaLia.Extensibility.KnowledgeObject;
    using RallaLia.Extensibility.KnowledgeObject.Attachments;
    using RallaLia.Extensibility.KnowledgeObject.Constraint;
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
    using RallaLia.Extensibility.KnowledgeObject.Parts;
    using RallaLia.Extensibility.KnowledgeObject.Tasks;
    using RallaLia.Extensibility.N3D;
    using RallaLia.Extensibility.Plugins;
    using RallaLia.Extensibility.Plugins.Tasks;
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.Events;
    using RallaLia.PKM.Framework;
    using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
    using RallaLia.PKM.Framework.Events;
    using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
    using RallaLia.PKM.Framework.Utility;
    using RallaLia.PKM.Mobilizer.Parts;
    using Part = RallaLia.PKM.Mobilizer.Parts.Part;
    using RallaLia.PKM.Mobilizer.Tasks;
    using RallaLia.Viewer.Extensibility;
    using RallaLia.Viewer.Extensibility.Tasks;
    using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

    /// <summary>
    /// A task step player for attach parts and detach parts steps
    /// </summary>
    public class AttachDetachStepPlayer : StepPlayerBase
    {
        #region private static constant

            private static readonly string LearnerResponseFormat = "User {0} or moved the following parts: {1}";
            private static readonly string LearnerAttached = "attached";
            private static readonly string LearnerDetached = "detached";

            private static readonly Guid PluginID = new Guid("C5FF7C12-7036-4189-9EB8-4A112D1F9716");
            private static readonly string PluginName = AttachDetachStep.AttachDetachStepType + "Player";
            private static readonly Version PluginVersion = new Version(1, 0);

            /// <summary>The failure message format string</summary>
            private static readonly string FailureMessageFormat = "Part {0}, {1} {2} incorrectly.";

            /// <summary>The success message format string</summary>
            private static readonly string SuccessMessageFormat = "Part {0}, {1} {2} correctly.";

            /// <summary>The unsuccess message format string</summary>
            private static readonly string UnsuccessMessageFormat = "Part {0}, {1} {2} incorrectly.";

            /// <summary>The attached string</summary>
            private static readonly string AttachedString = "Attached";

            /// <summary>The detached string</summary>
            private static readonly string DetachedString = "Detached";

            /// <summary>The cannot move unrelated parts message</summary>
            private static readonly string CannotMoveUnrelatedPartsMessage = "This part cannot be moved because it is not part of the current step.";
        #endregion

        #region private fields
            private IKnowledgeObjectContext m_KnowledgeObjectContext;
            private AttachDetachTaskLogic m_TaskLogic;
            private object m_EventHubKey;
            private IRenderCanvas m_MainCanvas;

            /// <summary>
            /// Holds the parts moved since the last evaluation. It is cleared on play, after each
            /// evaluation, on failure and on completion.
            /// </summary>
            private readonly HierarchyNodeCollection m_MovingParts = new HierarchyNodeCollection();
            /// <summary>
            /// Parts of these constraints may move without failing the step.
            /// </summary>
            private readonly IList<IAnimatedConstraint> m_ActingAnimatedConstraints = new List<IAnimatedConstraint>();

            private bool m_HandlersRegistered;
            private bool m_HandlersRegisteredAtSuspend;
            private bool m_IsStepInProgress;
            /// <summary>
            /// Defaults to true until PlayStep caches the user's setting.
            /// </summary>
            private bool m_MultiSelectCache = true;
        #endregion

        #region constructor
            /// <summary>
            /// Initializes a new instance of <see cref="AttachDetachStepPlayer"/> class.
            /// </summary>
            public AttachDetachStepPlayer()
            {
                m_ID = PluginID;
                m_Name = PluginName;
                m_Version = PluginVersion;

                m_StepType = AttachDetachStep.AttachDetachStepType;
            }
        #endregion

        #region IStepPlayer implementation

            /// <summary>
            /// Initializes the step player plugin.
            /// </summary>
            /// <param name="host">The host.</param>
            /// <exception cref="System.ArgumentNullException">If parameter is null.</exception>
            /// <exception cref="System.InvalidOperationException">If host does not support Context.</exception>
            /// <exception cref="IDNotSetException">If plugin has not been identified.</exception>
            public override void Initialize(IHost host)
            {
                // The later casts to IEventAware and IViewerHost rely on these checks.
                Precondition.ArgumentNotNull(host, "host");
                Precondition.ObjectNotNull(host.Context, "Context");
                Precondition.Check(host.Context is IEventAware, "Unsupported type");
                Precondition.Check(host is IViewerHost, "Plugin not hosted by viewer");

                m_Host = host;

                m_KnowledgeObjectContext = m_Host.Context;
                m_MainCanvas = m_KnowledgeObjectContext.RenderCanvas;
                m_EventHubKey = (m_Host.Context as IEventAware).EventHubKey;
            }

            /// <summary>
            /// Plays the specified task step.
            /// </summary>
            /// <param name="step">The step.</param>
            public override void PlayStep(ITaskStep step)
            {
                Precondition.ArgumentNotNull(step, "step");
                Precondition.ObjectNotNull(m_Host, "m_Host");
                Precondition.Check(m_Host is IViewerHost, "Host is not Viewer");

                m_IsStepInProgress = true;

                base.PlayStep(step);

                // Unregister before anything else, this is to ensure no
                // duplicate handlers
                UnregisterHandlers();

                // Create Task Part Playing Logic
                m_TaskLogic = new AttachDetachTaskLogic(step, m_KnowledgeObjectContext);
                // Moves from a previous step must not count toward this one.
                m_MovingParts.Clear();

                // Cache acting animated constraints
                CacheActingAnimatedConstraints();

                // Register Handlers
                RegisterHandlers();

                // set allow multi select to be false
                m_MultiSelectCache = ((IViewerHost)m_Host).Viewer.UserInterfaceController.AllowMultiplePartSelection;
                ((IViewerHost)m_Host).Viewer.UserInterfaceController.AllowMultiplePartSelection = false;
            }

            /// <summary>
            /// Stops playing the task.
            /// </summary>
            public override void Stop()
            {
                UnregisterHandlers();

                // Without a played step the cache still holds its default true, which would switch
                // multiple selection on.
                if (m_IsStepInProgress)
                {
                    RestoreMultipleSelection();
                }

                m_IsStepInProgress = false;
            }

            /// <summary>
            /// Suspends this instance.
            /// </summary>
            public override void Suspend()
            {
                base.Suspend();

                // Remembers whether handlers were active, so Resume does not re-register a step
                // that already completed or failed.
                m_HandlersRegisteredAtSuspend = m_HandlersRegistered;

                if (m_HandlersRegistered)
                {
                    UnregisterHandlers();
                }
            }

            /// <summary>
            /// Resumes this instance.
            /// </summary>
            public override void Resume()
            {
                base.Resume();

                // Re-registers against the same m_TaskLogic; the step is not restarted.
                if (m_HandlersRegisteredAtSuspend)
                {
                    RegisterHandlers();
                }
            }

            /// <summary>
            /// Releases resources held by this Plugin instance.
            /// </summary>
            public override void Dispose()
            {
                // UnregisterHandlers requires m_EventHubKey and m_Host, so Dispose relies on
                // Initialize having run.
                UnregisterHandlers();

                if (m_TaskLogic != null)
                {
                    m_TaskLogic.Dispose();
                    m_TaskLogic = null;
                }

                m_KnowledgeObjectContext = null;
                m_MainCanvas = null;

                base.Dispose();
            }
        #endregion

        #region private methods
            /// <summary>
            /// Registers the handlers.
            /// </summary>
            private void RegisterHandlers()
            {
                Precondition.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
                Precondition.ObjectNotNull(m_KnowledgeObjectContext.RenderCanvas, "m_KnowledgeObjectContext.RenderCanvas");
                Precondition.ObjectNotNull(m_EventHubKey, "m_EventHubKey");
                Precondition.ObjectNotNull(m_TaskLogic, "m_TaskLogic");

                // Registration and unregistration share this lock so the flag and the
                // subscriptions change together.
                lock (this)
                {
                    // get the event hub
                    EventHub hub = EventHubController.Instance[m_EventHubKey];
                    Invariant.ObjectNotNull(hub, "hub");

                    // register the listeners
                    Invariant.ObjectNotNull(m_Host, "m_Host");

                    // UnregisterHandlers builds its own delegate for the same method and target,
                    // so both must name HierarchyNodeMovedHandler.
                    hub.RegisterAsListenerForEvent(typeof(HierarchyNodeMoved), new HierarchyNodeMoved.Delegate(HierarchyNodeMovedHandler));
                    ((IViewerHost)m_Host).Viewer.SelectionController.AttachmentCompleted += AttachmentCompletedHandler;

                    // register mouse up
                    Control canvas = ((IViewerHost)m_Host).Context.PrimaryCanvas as Control;
                    Invariant.ObjectNotNull(canvas, "canvas");
                    // A mouse release runs the same evaluation as a completed attachment.
                    canvas.MouseUp += RenderCanvasMouseUp;

                    // register in bin events
                    IPartsBin partsBin = ((IViewerHost)m_Host).PartsBin;
                    Invariant.ObjectNotNull(partsBin, "partsBin");
                    partsBin.PartDraggedToBin += OnPartDraggedToBin;
                    partsBin.PartDraggedFromBin += OnPartDraggedFromBin;
                    partsBin.PartDraggingFromBin += OnPartDraggingFromBin;

                    // register task events
                    m_TaskLogic.TaskStepCompleted += OnStepCompleted;
                    m_TaskLogic.TaskStepOperationSucceeded += OnStepOperationSucceeded;
                    m_TaskLogic.TaskStepOperationUnsucceeded += OnStepOperationUnsucceeded;

                    // Read by Suspend to decide whether Resume must re-register.
                    m_HandlersRegistered = true;
                }
            }

            /// <summary>
            /// Unregisters the handlers.
            /// </summary>
            private void UnregisterHandlers()
            {
                Precondition.ObjectNotNull(m_EventHubKey, "m_EventHubKey");
                Precondition.ObjectNotNull(m_Host, "m_Host");

                lock (this)
                {
                    // get the event hub
                    EventHub hub = EventHubController.Instance[m_EventHubKey];
                    Invariant.ObjectNotNull(hub, "hub");

                    // unregister the listeners
                    hub.UnRegisterAsListenerForEvent(typeof(HierarchyNodeMoved), new HierarchyNodeMoved.Delegate(HierarchyNodeMovedHandler));
                    ((IViewerHost)m_Host).Viewer.SelectionController.AttachmentCompleted -= AttachmentCompletedHandler;

                    // unregister mouse up
                    Control canvas = ((IViewerHost)m_Host).Context.PrimaryCanvas as Control;
                    Invariant.ObjectNotNull(canvas, "canvas");
                    canvas.MouseUp -= RenderCanvasMouseUp;

                    // unregister in bin events
                    IPartsBin partsBin = ((IViewerHost)m_Host).PartsBin;

                    // The bin may be absent here, because unregistration also runs before anything
                    // has been registered, as at the start of PlayStep.
                    if (partsBin != null)
                    {
                        partsBin.PartDraggedToBin -= OnPartDraggedToBin;
                        partsBin.PartDraggedFromBin -= OnPartDraggedFromBin;
                        partsBin.PartDraggingFromBin -= OnPartDraggingFromBin;
                    }

                    // unregister task events
                    if (m_TaskLogic != null)
                    {
                        m_TaskLogic.TaskStepCompleted -= OnStepCompleted;
                        m_TaskLogic.TaskStepOperationSucceeded -= OnStepOperationSucceeded;
                        m_TaskLogic.TaskStepOperationUnsucceeded -= OnStepOperationUnsucceeded;
                    }

                    m_HandlersRegistered = false;
                }
            }

            /// <summary>
            /// Called whenever the hierarchy node is moved.
            /// </summary>
            /// <param name="sender">The sender.</param>
            /// <param name="arguments">The arguments.</param>
            private void HierarchyNodeMovedHandler(object sender, HierarchyNodeMoved.Arguments arguments)
            {
                Precondition.ObjectNotNull(m_Step, "m_Step");

                // Only part nodes are expected; any other node type trips the invariant.
                IHierarchyPartNode part = arguments.ValueObject.Node as IHierarchyPartNode;
                Invariant.ObjectNotNull(part, "part");

                // if a part has been moved twice, then add it only once
                if (!m_MovingParts.Contains(part))
                {
                    m_MovingParts.Add(part);
                }

                // The response lists every part moved since the last evaluation and is rewritten
                // on each move.
                m_Step.LearnerResponse = string.Format(LearnerResponseFormat, ((AttachDetachStep)m_Step).ActionType == RallaLia.Extensibility.KnowledgeObject.Tasks.StepType.Detach ? LearnerDetached : LearnerAttached, GetNodeList(m_MovingParts));
            }

            /// <summary>
            /// Validates if the moving parts are the correct parts at the correct time
            /// </summary>
            /// <returns><c>true</c> if movement is valid, otherwise <c>false</c></returns>
            private bool ValidateMovingCorrectParts()
            {
                Precondition.ObjectNotNull(m_Step, "m_Step");
                Invariant.ObjectNotNull(m_MovingParts, "m_MovingParts");

                IFrameworkWorkspace mainWorkspace = m_KnowledgeObjectContext.PrimaryCanvas.TargetWorkspace;

                foreach (IHierarchyPartNode part in m_MovingParts.Values)
                {
                    bool isValidMoving = ValidateMovingPart(part);

                    // A part that fails validation only fails the step while it is still in the
                    // main workspace. An empty m_MovingParts always passes.
                    if (!isValidMoving && mainWorkspace.Contains(part.Part))
                    {
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// Validates the moving part
            /// </summary>
            /// <param name="part">The part.</param>
            /// <returns><c>true</c> if successful, otherwise <c>false</c></returns>
            private bool ValidateMovingPart(IHierarchyPartNode part)
            {
                // Is part in current step
                if (m_TaskLogic.IsPartRelatedToStep(part))
                {
                    return true;
                }

                // Is part the parent of the animated constraints
                foreach (IAnimatedConstraint constraint in m_ActingAnimatedConstraints)
                {
                    if (constraint.Parts.Contains(part.ID))
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Caches the acting animated constraints.
            /// </summary>
            private void CacheActingAnimatedConstraints()
            {
                Precondition.ObjectNotNull(m_Step, "m_Step");

                m_ActingAnimatedConstraints.Clear();

                // look for animated constraints that relate to this step
                foreach (IConstraint constraint in m_Step.EndState.Constraints.Keys)
                {
                    if (constraint is IAnimatedConstraint)
                    {
                        IAnimatedConstraint animatedConstraint = (IAnimatedConstraint)constraint;

                        foreach (IHierarchyPartNode partNode in m_Step.Parts.Values)
                        {
                            if (animatedConstraint.Parts.Contains(partNode.ID))
                            {
                                // since the end state of this step has the animated constraint in it
                                // then this step acts with this animated constraint alone
                                m_ActingAnimatedConstraints.Add(animatedConstraint);
                                break;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Updates the children attached when parent is attached.
            /// </summary>
            /// <param name="parent">The newly attached parent.</param>
            private void UpdateChildrenAttachedWhenAttached(IHierarchyPartNode parent)
            {
                Precondition.ArgumentNotNull(parent, "parent");

                // Every other step part whose attach information names this parent, and which
                // already sits in its attach position, is reported as attached too. Locked parts
                // are reported through their assembly root.
                foreach (IHierarchyNode node in m_Step.Parts.Values)
                {
                    if (node != parent)
                    {
                        Invariant.Check(node is IHierarchyPartNode, "The task step part is not a part node.");

                        bool parentMatch = false;
                        IList<IAttachRelationship> partAttachInfo = ((AttachDetachStep)m_Step).GetAttachInformation((IHierarchyPartNode)node, m_KnowledgeObjectContext);

                        foreach (IAttachRelationship info in partAttachInfo)
                        {
                            if (info.Parent == parent.Part)
                            {
                                parentMatch = true;
                                break;
                            }
                        }

                        if (parentMatch && IsPartAttached((IHierarchyPartNode)node) != null)
                        {
                            m_TaskLogic.PartAttached(Part.Create(node.IsLocked ? node.LockedAssemblyRoot : node));
                        }
                    }
                }
            }

            /// <summary>
            /// Determines whether the specified part is attached.
            /// </summary>
            /// <param name="part">The part.</param>
            /// <returns>
            ///   If the part is attached then return the new attach part, otherwise <c>null</c>.
            /// </returns>
            /// <exception cref="System.ArgumentNullException">If <paramref name="part"/> is <c>null</c>.</exception>
            private IHierarchyNode IsPartAttached(IHierarchyPartNode part)
            {
                IList<IAttachRelationship> attachInfo = ((AttachDetachStep)m_Step).GetAttachInformation(part, m_KnowledgeObjectContext);

                if (attachInfo.Count > 0)
                {
                    bool isDirectlyAttachedToLockedParent = false;
                    foreach (IAttachRelationship relationship in attachInfo)
                    {
                        // check if the part is attached directly to partial assy root.
                        if (relationship != null)
                        {
                            IHierarchyPartNode parentNode = ((IPart)relationship.Parent).AssociatedHierarchyNode;

                            // A relationship inside the same locked assembly counts as attached
                            // without any position check. The loop continues so that a position
                            // match on another relationship can still return first.
                            if (part.IsLocked && parentNode.IsLocked && part.LockedAssemblyRoot == parentNode.LockedAssemblyRoot)
                            {
                                isDirectlyAttachedToLockedParent = true;
                                continue;
                            }
                        }
                        
                        // check that the part location is not same as attach relationship info
                        IMatrix4x4 worldTransform = part.Part.WorldHomeLocation;
                        IMatrix4x4 partTransform = part.Part.WorldTransform;

                        if (relationship != null)
                        {
                            // calculate child world transform
                            worldTransform = MathLibrary.CalculateRelativeTransform(relationship.Parent.WorldTransform, part.Part.WorldTransform);
                            partTransform = relationship.RelativeChildTransform;
                        }

                        if (MathLibrary.IsMatrixSimilar(partTransform, worldTransform))
                        {
                            // is moved nodes part of current step
                            if (part != null && !part.IsLocked && relationship != null)
                            {
                                // For an unlocked part this returns the step's registered part for
                                // the matched relationship, which may be a different node from the
                                // one moved.
                                return ((AttachDetachStep)m_Step).GetRegisteredPart(relationship);
                            }

                            return part;
                        }
                    }

                    // The locked-parent match is reported only when no relationship matched by
                    // position.
                    if (isDirectlyAttachedToLockedParent)
                    {
                        return part;
                    }
                }
                else
                {
                    // no attach information, it can only be a detached
                    // and will only be detached properly if it is locked
                    if (part.IsLocked)
                    {
                        return part;
                    }
                    else
                    {
                        // Step parts not caught by the check below are returned as detached.
                        // Unlocked parts outside the step fall through to null.
                        if (m_Step.Parts.Contains(part.ID))
                        {
                            // No attachment
                            if (m_Host.Context.PrimaryAttachRelationships.
                                GetPrimaryRelationshipByChild(part.Part) == null)
                            {
                                // If the part is still in the initial location, return null
                                IMatrix4x4 finalTransform = m_Step.FinalState.NodeStates[part.ID].WorldTransformation;
                                // The part is treated as not yet placed (null) when its
                                // final-state transform equals its home location but its current
                                // transform is away from it.
                                if (MathLibrary.IsMatrixSimilar(part.Part.WorldHomeLocation, finalTransform) &&
                                    !(MathLibrary.IsMatrixSimilar(part.Part.WorldTransform, finalTransform)))
                                {
                                    return null;
                                }
                            }

                            // there is no attachment (should logically be already detached, but
                            // parts part from library might still be attached, forcing the part to be inserted
                            // from a library to make the part detached
                            return part;
                        }
                    }

                }

                // if this is not a detached part, then we are pretty sure that this part is just moved
                return null;
            }

            /// <summary>
            /// Gets the attached and detached parts from move.
            /// </summary>
            /// <param name="movedParts">The moved parts.</param>
            /// <param name="attachedParts">The attached parts.</param>
            /// <param name="detachedParts">The detached parts.</param>
            /// <exception cref="System.ArgumentNullException">If <paramref name="movedParts"/> is <c>null</c>.</exception>
            private void GetAttachedAndDetachedPartsFromMoved(HierarchyNodeCollection movedParts,
                out  List<IHierarchyNode> attachedParts, out List<IHierarchyNode> detachedParts)
            {
                Precondition.ObjectNotNull(m_Step, "m_Step");
                Precondition.ArgumentNotNull(movedParts, "movedParts");
                // Only attach steps split moves this way. Detach steps classify by workspace
                // membership in AttachmentCompletedHandler.
                Precondition.Check(((AttachDetachStep)m_Step).ActionType == RallaLia.Extensibility.KnowledgeObject.Tasks.StepType.Attach, "Method should only be called for attach step types.");

                attachedParts = new List<IHierarchyNode>();
                detachedParts = new List<IHierarchyNode>();
                // Locked members are resolved per assembly root and added only after the loop, so
                // each root appears once in the output lists.
                Dictionary<IHierarchyNode, bool> locked = new Dictionary<IHierarchyNode, bool>();

                foreach (IHierarchyPartNode part in movedParts.Values)
                {
                    // do not want to duplicate the nodes
                    IHierarchyNode movedPart = !part.IsLocked ? part : (IHierarchyNode)part.LockedAssemblyRoot;
                    if (!attachedParts.Contains(movedPart) && !detachedParts.Contains(movedPart))
                    {
                        IHierarchyNode attachedPart = IsPartAttached(part);

                        if (attachedPart != null)
                        {
                            // Recomputed because IsPartAttached may return a different node from
                            // the one moved.
                            movedPart = attachedPart.IsLocked ? attachedPart.LockedAssemblyRoot : attachedPart;

                            if (attachedPart.IsLocked)
                            {
                                if (!locked.ContainsKey(movedPart))
                                {
                                    locked[movedPart] = true;
                                }
                            }
                            else if (!attachedParts.Contains(movedPart))
                            {
                                attachedParts.Add(movedPart);
                            }
                        }
                        else if (part.IsLocked)
                        {
                            locked[movedPart] = false;
                        }
                        else
                        {
                            detachedParts.Add(movedPart);
                        }
                    }
                }

                foreach (IHierarchyNode lockedNode in locked.Keys)
                {
                    if (locked[lockedNode])
                    {
                        attachedParts.Add(lockedNode);
                    }
                    else
                    {
                        detachedParts.Add(lockedNode);
                    }
                }
            }

            /// <summary>
            /// Called after the right mouse button has been released
            /// </summary>
            /// <param name="sender">The sender.</param>
            /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
            private void RenderCanvasMouseUp(object sender, MouseEventArgs e)
            {
                AttachmentCompletedHandler(this, EventArgs.Empty);
            }

            /// <summary>
            /// called on attachment completed
            /// </summary>
            /// <param name="sender">The sender.</param>
            /// <param name="arguments">Event arguments</param>
            private void AttachmentCompletedHandler(object sender, EventArgs arguments)
            {
                // The unrelated-part check runs before any classification. Handlers are removed
                // before the failure is raised, so no further moves are evaluated, and the
                // collected moves are dropped.
                if (!ValidateMovingCorrectParts())
                {
                    UnregisterHandlers();
                    OnStepFailed(new TaskStepPlayerEventArgs(CannotMoveUnrelatedPartsMessage));
                    m_MovingParts.Clear();
                    return;
                }

                if (((AttachDetachStep)m_Step).ActionType == RallaLia.Extensibility.KnowledgeObject.Tasks.StepType.Attach)
                {
                    // get attached and detached parts
                    List<IHierarchyNode> attachedNodes, detachedNodes;
                    GetAttachedAndDetachedPartsFromMoved(m_MovingParts, out attachedNodes, out detachedNodes);
                    Postcondition.ObjectNotNull(attachedNodes, "attachedNodes");
                    Postcondition.ObjectNotNull(detachedNodes, "detachedNodes");

                    // find attached and move them
                    foreach (IHierarchyNode node in attachedNodes)
                    {
                        m_TaskLogic.PartAttached(Part.Create(node.IsLocked ? node.LockedAssemblyRoot : node));

                        // Special step processing for part with touchingpair constraint removed from step
                        if (node is IHierarchyPartNode)
                        {
                            UpdateChildrenAttachedWhenAttached((IHierarchyPartNode)node);
                        }
                    }

                    foreach (IHierarchyNode node in detachedNodes)
                    {
                        Part part = Part.Create(node.IsLocked ? node.LockedAssemblyRoot : node);
                        m_TaskLogic.PartDetachedInWorkspace(part);
                    }
                }
                else // if its a detach, if it's put in the workspace in through moving a part
                {
                    // collect all moved nodes, which are left in the workspace, the task logic
                    // will decide what to do with them
                    List<IHierarchyPartNode> nodes = new List<IHierarchyPartNode>();

                    // Copied into a separate list because the task logic can complete or fail the
                    // step in the middle of this loop, and both of those paths clear
                    // m_MovingParts.
                    foreach (IHierarchyPartNode node in m_MovingParts.Values)
                    {
                        nodes.Add(node);
                    }

                    IFrameworkWorkspace mainWorkspace = m_KnowledgeObjectContext.PrimaryCanvas.TargetWorkspace;
                    Invariant.ObjectNotNull(mainWorkspace, "mainWorkspace");

                    foreach (IHierarchyPartNode node in nodes)
                    {
                        // this is the node which was actually moved
                        IHierarchyNode movedPart = !node.IsLocked ? node : (IHierarchyNode)node.LockedAssemblyRoot;
                        Part part = Part.Create(movedPart);

                        // a valid detachment occurs when a branch is moved and it is in the workspace
                        if ((node is IHierarchyBranchNode && mainWorkspace.ContainsRange(((IHierarchyBranchNode)node).Children)) ||
                            (node != null && mainWorkspace.Contains(node.Part)))
                        {
                            m_TaskLogic.PartDetachedInWorkspace(part);
                        }
                        // a part is moved to the bin
                        else
                        {
                            m_TaskLogic.PartPutInBin(part);

                            // break out of the for loop if
                            // OnStepCompleted or OnStepFailed has been called by the IsStepCompleted method in task logic and the
                            // logic has unregistered handlers directly
                            if (!m_IsStepInProgress)
                            {
                                break;
                            }
                        }
                    }
                }

                // Cleared after every evaluation, so the next check only sees moves made after
                // this one.
                m_MovingParts.Clear();
            }

            /// <summary>
            /// Determine whether part can be droped
            /// </summary>
            /// <param name="part">The part</param>
            /// <returns><c>true</c> if part can be droped, otherwise <c>false</c></returns>
            private bool CanDropPart(Part part)
            {
                return m_TaskLogic.IsPartRelatedToStep(part.UnderlyingNode);
            }

            /// <summary>
            /// Called when parts are dragged to bin
            /// </summary>
            /// <param name="args">The arguments.</param>
            private void OnPartDraggedToBin(CancellablePartDraggedEventArgs args)
            {
                Invariant.ObjectNotNull(args.Parts, "part");
                Invariant.ObjectNotNull(m_TaskLogic, "m_TaskLogic");

                bool allRelated = true;

                // remove duplicate parts from the list to avoid putting the same part twice in the bin
                Dictionary<string, ITaskPart> partsToPutInBin = new Dictionary<string, ITaskPart>();
                foreach (ITaskPart p in args.Parts)
                {
                    Part part = p as Part;
                    Invariant.ObjectNotNull(part, "part");
                    if (part.UnderlyingNode.IsLocked)
                    {
                        part = Part.Create(part.UnderlyingNode.LockedAssemblyRoot);
                    }

                    if (!partsToPutInBin.ContainsKey(part.ID))
                    {
                        partsToPutInBin.Add(part.ID, part);
                    }
                }

                // This is all or nothing: one unrelated part fails the step, and then no part is
                // put in the bin.
                foreach (ITaskPart part in partsToPutInBin.Values)
                {
                    if (!m_TaskLogic.IsPartRelatedToStep(((Part)part).UnderlyingNode))
                    {
                        allRelated = false;
                        OnStepFailed(part);
                        break;
                    }
                }

                if (allRelated)
                {
                    foreach (ITaskPart part in partsToPutInBin.Values)
                    {
                        m_TaskLogic.PartPutInBin(part);
                    }
                }
            }

            /// <summary>
            /// Called when parts are dragged from bin
            /// </summary>
            /// <param name="args">The arguments.</param>
            private void OnPartDraggedFromBin(CancellablePartDraggedEventArgs args)
            {
                // Only 1 part can be picked
                Invariant.ObjectNotNull(args.Parts.Count == 1, "Invalid part count");

                // Only the first dragged part is used.
                IHierarchyNode draggedNode = m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.FindNode(args.Parts[0].ID);
                Invariant.ObjectNotNull(draggedNode, "draggedNode");

                // The drop check uses the locked assembly root when the part is locked.
                if (!CanDropPart(Part.Create(draggedNode.IsLocked ? draggedNode.LockedAssemblyRoot : draggedNode)))
                {
                    OnStepFailed(args.Parts[0]);

                    // It is defined in here, because an error will be issued after failing the step that
                    // the PartsBinCanvas is null reference.
                    m_KnowledgeObjectContext.SelectionController.DeselectAll();
                    IViewerHost viewerHost = (IViewerHost)m_Host;
                    Invariant.ObjectNotNull(viewerHost, "viewerHost");
                    // Bin canvases are repainted after the failure so they drop the deselected
                    // part.
                    foreach (ITaskPartsBin bin in viewerHost.PartsBin.PartBins.Values)
                    {
                        bin.PartsBinCanvas.UpdateScreen();
                    }
                }

                // focus on the render canvas
                Control mainCanvas = m_MainCanvas as Control;
                Invariant.ObjectNotNull(mainCanvas, "canvas");
                mainCanvas.Focus();

                AttachmentCompletedHandler(this, EventArgs.Empty);
            }

            /// <summary>
            /// Called when part is being dragged from bin
            /// </summary>
            /// <param name="args">The arguments.</param>
            private void OnPartDraggingFromBin(CancellablePartDraggedEventArgs args)
            {
                // Drags are ignored when no step is active: before play, or after completion,
                // failure or stop.
                if (!m_IsStepInProgress)
                {
                    return;
                }

                IHierarchyPartNode draggedPart = m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.FindNode(args.Parts[0].ID) as IHierarchyPartNode;
                IHierarchyPartNode partToCalculateInsertAt;

                if (draggedPart.IsLocked)
                {
                    // Here just insert as if it were a branch
                    IHierarchyBranchNode lockedRoot = draggedPart.LockedAssemblyRoot;
                    Invariant.Check(lockedRoot.DescendantNodesLocked, "Invalid branch");

                    IHierarchyNodeCollection simPartsInBranch = lockedRoot.Collect(NodeCollector.Selector.DescendantNodesOnly & NodeCollector.Selector.PartNodes);

                    // Find the anchor point part
                    IHierarchyPartNode anchorPointPart = null;
                    // The anchor is the first map entry that has no relationship and lies inside
                    // the locked branch, or whose child is inside the branch while its parent is
                    // outside it. That part is where the assembly joins the rest.
                    foreach (KeyValuePair<IHierarchyPartNode, IAttachRelationship> attachPair in ((AttachDetachStep)m_Step).AttachPartsMap)
                    {
                        IAttachRelationship attachInfo = attachPair.Value;
                        if ((attachInfo == null && simPartsInBranch.Contains(attachPair.Key.ID)) ||
                            attachInfo != null && simPartsInBranch.Contains(((IPart)attachInfo.Child).ID) &&
                                    !simPartsInBranch.Contains(((IPart)attachInfo.Parent).ID))
                        {
                            anchorPointPart = attachPair.Key;
                            break;
                        }
                    }


                    // With no anchor found nothing is moved; the screen is only redrawn.
                    if (anchorPointPart != null)
                    {
                        // so now we can simply find the transform of the anchor point part, and push all the others by the
                        // relative offsets as required. (Anchor Point Part will be moved with the bin canvas
                        IMatrix4x4 anchorPointOldTransform = anchorPointPart.Part.WorldTransform.Clone();
                        IMatrix4x4 anchorPointNewTransform = CalculateInsertTransform(anchorPointPart);
                        anchorPointPart.Part.SetWorldTransform(anchorPointNewTransform, true);

                        foreach (IHierarchyPartNode part in simPartsInBranch.Values)
                        {
                            if (part != anchorPointPart)
                            {
                                // This is a rigid move: each member keeps its offset from the
                                // anchor. With pure translation, an anchor going from (0,0,0) to
                                // (10,0,0) takes a member at (2,0,0) to (12,0,0).
                                IMatrix4x4 relativeXform =
                                    MathLibrary.CalculateRelativeTransform(anchorPointOldTransform, part.Part.WorldTransform);
                                part.Part.SetWorldTransform(
                                    MathLibrary.CalculateWorldTransform(anchorPointNewTransform, relativeXform)
                                    , true);
                            }
                        }
                    }
                }
                else
                {
                    partToCalculateInsertAt = draggedPart;

                    IMatrix4x4 newTransform = CalculateInsertTransform(partToCalculateInsertAt);
                    partToCalculateInsertAt.Part.SetWorldTransform(newTransform, true);
                }

                m_KnowledgeObjectContext.PrimaryCanvas.UpdateScreen();
            }

            /// <summary>
            /// Calculates the transform of part to be just below the mouse when dragging
            /// from the bin
            /// </summary>
            /// <param name="part">The part.</param>
            /// <returns><see cref="IMatrix4x4"/> reprsenting the transform</returns>
            private IMatrix4x4 CalculateInsertTransform(IHierarchyPartNode part)
            {
                Precondition.ArgumentNotNull(part, "part");
                Invariant.ObjectNotNull(m_Step, "m_Step");

                // The target pose is the attach pose from the step's relationship, or the home
                // location when the part has none.
                IAttachRelationship stepAttachInfo = ((AttachDetachStep)m_Step).GetRegisteredRelationship(part);

                IMatrix4x4 stepTransform = (stepAttachInfo == null ? part.Part.WorldHomeLocation :
                    MathLibrary.CalculateWorldTransform(stepAttachInfo.Parent.WorldTransform,
                    stepAttachInfo.RelativeChildTransform));
                Point stepScreenPoint = ConvertWorldToScreenPoint(stepTransform.Translation);

                // The part's current screen position is taken as the cursor position.
                Point currentMousePoint = ConvertWorldToScreenPoint(part.Part.WorldTransform.Translation);

                // The screen gap between the target and the cursor becomes a world offset through
                // the active camera. If the target projects to (400,300) and the part sits at
                // (450,320), the 50 by 20 pixel gap is what gets converted. Adding it keeps the
                // target orientation while the part follows the cursor.
                IPoint3D screenOffset = CoordinateConverter.ComputeWorldOffset(stepScreenPoint, currentMousePoint,
                    m_KnowledgeObjectContext.PrimaryViewport.ActiveCamera.Transformation);

                stepTransform.AddTranslation(screenOffset);

                return stepTransform;
            }

            /// <summary>
            /// Converts the world point to screen point.
            /// </summary>
            /// <param name="worldPoint">The world point.</param>
            /// <returns>The screen position point of the world point.</returns>
            private Point ConvertWorldToScreenPoint(IPoint3D worldPoint)
            {
                Precondition.ArgumentNotNull(worldPoint, "worldPoint");

                Point result = CoordinateConverter.WorldToScreen(
                    worldPoint,
                    m_KnowledgeObjectContext.PrimaryViewport.RenderViewport.ActiveCamera,
                    m_KnowledgeObjectContext.PrimaryViewport.Size);

                return result;
            }

            /// <summary>
            /// Gets the selected part node.
            /// </summary>
            /// <returns>The selected part node.</returns>
            private HierarchyNodeBase GetSelectedPartNode()
            {
                ICollection selection = m_KnowledgeObjectContext.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes & NodeCollector.Selector.SelectedNodes).Values;

                if (selection.Count > 0)
                {
                    IEnumerator e = selection.GetEnumerator();
                    e.MoveNext();

                    return (HierarchyNodeBase)e.Current;
                }

                return null;
            }

            /// <summary>
            /// Called when the step is completed.
            /// </summary>
            /// <param name="sender">The sender.</param>
            /// <param name="args">The <see cref="System.EventArgs"/> instance containing the event data.</param>
            private void OnStepCompleted(object sender, EventArgs args)
            {
                Precondition.ObjectNotNull(m_MovingParts, "m_MovingParts");
                Precondition.ObjectNotNull(m_Step, "m_Step");

                // On completion the response lists all the step's parts instead of the moved ones.
                m_Step.LearnerResponse = string.Format(LearnerResponseFormat, ((AttachDetachStep)m_Step).ActionType == RallaLia.Extensibility.KnowledgeObject.Tasks.StepType.Detach ? LearnerDetached : LearnerAttached, GetNodeList(m_Step.Parts));

                // State is reset before the handlers and the base event run, so the detach loop in
                // AttachmentCompletedHandler sees m_IsStepInProgress as false and stops.
                RestoreMultipleSelection();
                m_IsStepInProgress = false;

                m_MovingParts.Clear();

                UnregisterHandlers();

                OnStepCompleted();
            }

            /// <summary>
            /// Step failed, based on the ITaskPart.
            /// </summary>
            /// <param name="part">The part.</param>
            private void OnStepFailed(ITaskPart part)
            {
                // The same reset order as completion, so the detach loop stops after a failure
                // raised by the task logic.
                RestoreMultipleSelection();
                m_IsStepInProgress = false;

                // Task learn: user is allowed to continue working on the task even after a fail.
                UnregisterHandlers();

                // For part ID P1 named Bolt on an attach step this gives "Part P1, Bolt Attached
                // incorrectly."
                OnStepFailed(new TaskStepPlayerEventArgs(string.Format(FailureMessageFormat, part.ID, part.Name,
                ((AttachDetachStep)m_Step).ActionType == RallaLia.Extensibility.KnowledgeObject.Tasks.StepType.Attach ? AttachedString : DetachedString)));

                m_MovingParts.Clear();
            }

            /// <summary>
            /// Handler for check mode success operation on task data
            /// </summary>
            /// <param name="part">the part</param>
            private void OnStepOperationSucceeded(ITaskPart part)
            {
                // Reports a single part's result; the step stays in progress.
                OnStepOperationSucceeded(new TaskStepPlayerEventArgs(string.Format(SuccessMessageFormat, part.ID, part.Name,
                ((AttachDetachStep)m_Step).ActionType == RallaLia.Extensibility.KnowledgeObject.Tasks.StepType.Attach ? AttachedString : DetachedString)));
            }

            /// <summary>
            /// Handler for check mode unsuccess operation on task data
            /// </summary>
            /// <param name="part">the part</param>
            private void OnStepOperationUnsucceeded(ITaskPart part)
            {
                OnStepOperationUnsucceeded(new TaskStepPlayerEventArgs(string.Format(UnsuccessMessageFormat, part.ID, part.Name,
                    ((AttachDetachStep)m_Step).ActionType == RallaLia.Extensibility.KnowledgeObject.Tasks.StepType.Attach ? AttachedString : DetachedString)));
            }

            /// <summary>
            /// Restores Multiple Selection after attach/detach step.
            /// </summary>
            private void RestoreMultipleSelection()
            {
                Invariant.ObjectNotNull(m_Host, "m_Host");
                Invariant.Check(m_Host is IViewerHost, "Host is not Viewer");
                ((IViewerHost)m_Host).Viewer.UserInterfaceController.AllowMultiplePartSelection = m_MultiSelectCache;
            }
        #endregion
    }
}
