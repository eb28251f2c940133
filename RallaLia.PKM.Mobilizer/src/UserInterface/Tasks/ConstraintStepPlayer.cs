/*
 * Runs a constrained-movement task step: it watches how the user moves parts on the primary canvas
 * and decides whether the step is completed or failed. Initialize must come first, because
 * PlayStep needs the stored context. PlayStep then records the selected part nodes, the enabled
 * constraints, the nodes each constraint lets move and the start transforms of physical-constraint
 * parts, and subscribes to mouse-down, selection-completed, node-moved and parts-bin drag events.
 * Each completed selection is checked: moving an unrelated part fails the step, and otherwise
 * every constraint in the step is tested against its target distance, angle or animation time.
 * Completion or failure unregisters the handlers, so one step can end only once, and Stop,
 * Suspend, Resume and Dispose manage the same handlers and shared lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.Plugins;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks.Constraints;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.Utility;
using RallaLia.Viewer.Extensibility.Tasks;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.Mobilizer.UserInterface.Tasks
{
    /// <summary>
    /// Ths class is a ConstraintStep player.
    /// </summary>
    public class ConstraintStepPlayer : StepPlayerBase
    {
        #region Constructors/Destructors

        /// <summary>
        /// Creates a new instance of <see cref="ConstraintStepPlayer"/>.
        /// </summary>
        public ConstraintStepPlayer()
        {
            // Identity values come from the private static fields at the end of the class, and the
            // step type is set to the constraint step type.
            m_ID = PluginID;
            m_Name = PluginName;
            m_Version = PluginVersion;
            m_StepType = ConstraintStep.ConstraintStepType;
        }

        #endregion

        #region Public/Protected StepPlayerBase Implementation

        /// <include file='..\Framework\Extensibility\Plugins\Tasks\IStepPlayer.doc.xml' path='doc/method[@name="Initialize"]/*'/>
        public override void Initialize(IHost host)
        {
            Precondition.ArgumentNotNull(host, "host");

            // PlayStep, RegisterHandlers and UnregisterHandlers all read these fields, so this
            // call must come before any of them; RegisterHandlers also requires the host to be an
            // IViewerHost.
            m_Host = host;
            m_Context = host.Context;
        }

        /// <include file='..\Framework\Extensibility\Plugins\Tasks\StepPlayerBase.doc.xml' path='doc/method[@name="Dispose"]/*'/>
        public override void Dispose()
        {
            // Runs before m_Context is cleared, because UnregisterHandlers checks that the context
            // and host are set.
            UnregisterHandlers();
            if (m_InitiallyEnabledConstraints != null)
            {
                m_InitiallyEnabledConstraints.Clear();
                m_InitiallyEnabledConstraints = null;
            }

            if (m_InitialSelection != null)
            {
                m_InitialSelection.Clear();
                m_InitialSelection = null;
            }

            if (m_ConstrainedNodes != null)
            {
                m_ConstrainedNodes.Clear();
                m_ConstrainedNodes = null;
            }

            if (m_StartTransforms != null)
            {
                m_StartTransforms.Clear();
                m_StartTransforms = null;
            }

            // After this the player cannot play again: PlayStep's checks on m_Context and
            // m_InitialSelection fail.
            m_Context = null;
            m_ConstraintStep = null;
            base.Dispose();
        }

        /// <include file='..\Framework\Extensibility\Plugins\Tasks\StepPlayerBase.doc.xml' path='doc/method[@name="PlayStep"]/*'/>
        public override void PlayStep(ITaskStep step)
        {
            Precondition.ArgumentNotNull(step, "step");
            Precondition.Check(step.StepType == StepType, "Invalid step type");
            Precondition.ObjectNotNull(m_Context, "m_Context");
            // This list is null only after Dispose.
            Precondition.ObjectNotNull(m_InitialSelection, "m_InitialSelection");
            // Handlers stay registered while a step runs and are removed by Stop, Suspend,
            // completion or failure, so a second PlayStep without one of these fails this check.
            Precondition.Check(!m_HandlersRegistered, "Handlers must not be registered before step");

            base.PlayStep(step);

            // The `as` cast gives null for any other step class, which the invariant then rejects.
            m_ConstraintStep = step as ConstraintStep;
            Invariant.ObjectNotNull(m_ConstraintStep, "constraintStep");

            // The loop casts each collected value to IHierarchyPartNode, so the collector must
            // return only part nodes here.
            m_InitialSelection.Clear();
            IDictionary partsToEnlarge = m_Context.HierarchyRoot.Collect(
                NodeCollector.Selector.SelectedNodes &
                NodeCollector.Selector.PartNodes);
            foreach (IHierarchyPartNode node in partsToEnlarge.Values)
            {
                m_InitialSelection.Add(node);
            }

            // A separate list of the constraints enabled now; RestoreConstraints compares against
            // it to put enablement back after the step.
            m_InitiallyEnabledConstraints = new List<IConstraint>(m_Context.ConstraintManager.AllEnabledConstraints);

            // Cleared so that allowed nodes and start transforms from an earlier step do not carry
            // over.
            m_ConstrainedNodes.Clear();
            m_StartTransforms.Clear();

            foreach (KeyValuePair<IConstraint, IConstraintActionData> pair in m_ConstraintStep.ConstraintData)
            {
                // Two separate ifs rather than an else, so a constraint that is both physical and
                // animated gets both kinds of setup.
                if (pair.Key is IPhysicalConstraint)
                {
                    SetupPhysicalConstraintData(pair.Key as IPhysicalConstraint);
                }

                if (pair.Key is IAnimatedConstraint)
                {
                    SetupAnimatedConstraintData(pair.Key as IAnimatedConstraint, pair.Value as AnimatedConstraintActionData);
                }
            }

            // Reset before the handlers go live, because HierarchyNodeMovedHandler and
            // OnSelectionChanged both set this flag.
            m_HasStepFailed = false;
            RegisterHandlers();
        }

        /// <include file='..\Framework\Extensibility\Plugins\Tasks\StepPlayerBase.doc.xml' path='doc/method[@name="Stop"]/*'/>
        public override void Stop()
        {
            Precondition.ObjectNotNull(m_ConstraintStep, "m_ContstraintStep");
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(m_InitialSelection, "m_InitialSelection");
            Precondition.ObjectNotNull(m_ConstrainedNodes, "m_ConstrainedNodes");

            // Ends the step here without raising completion or failure; RestoreConstraints skips
            // the constraint reset if completion already did it and cleared the list.
            UnregisterHandlers();
            RestoreConstraints();

            base.Stop();
        }

        /// <include file='..\Framework\Extensibility\Plugins\Tasks\StepPlayerBase.doc.xml' path='doc/method[@name="Suspend"]/*'/>
        public override void Suspend()
        {
            base.Suspend();
            // Remembers whether handlers were live, so Resume re-registers only then; a step that
            // already completed or failed stays inert after resuming.
            m_HandlersRegisteredAtSuspend = m_HandlersRegistered;
            UnregisterHandlers();
        }

        /// <include file='..\Framework\Extensibility\Plugins\Tasks\StepPlayerBase.doc.xml' path='doc/method[@name="Resume"]/*'/>
        public override void Resume()
        {
            base.Resume();

            if (m_HandlersRegisteredAtSuspend)
            {
                RegisterHandlers();
            }
        }
        #endregion

        #region Private Implementation

        private void RegisterHandlers()
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            // The checks run outside the lock, and the lock covers only the test-and-set of
            // m_HandlersRegistered, so two calls cannot subscribe twice.
            Precondition.Check(m_Context.PrimaryCanvas is Control, "Canvas is not Control");
            Precondition.ObjectNotNull(m_Host, "m_Host");
            Precondition.Check(m_Host is RallaLia.Viewer.Extensibility.IViewerHost, "m_Host not IViewerHost");

            lock (this)
            {
                // A second call is a no-op, so callers may register without checking first.
                if (m_HandlersRegistered)
                {
                    return;
                }

                ((Control)m_Context.PrimaryCanvas).MouseDown += OnMouseDown;
                m_Context.SelectionController.SelectionCompleted += OnSelectionChanged;

                // Looks up the hub by the context's key; UnregisterHandlers uses the same key to
                // unsubscribe from the same hub.
                EventHub hub = EventHubController.Instance[m_Context.EventHubKey];
                Invariant.ObjectNotNull(hub, "hub");
                hub.RegisterAsListenerForEvent(typeof(HierarchyNodeMoved),
                    new HierarchyNodeMoved.Delegate(HierarchyNodeMovedHandler));
                ((RallaLia.Viewer.Extensibility.IViewerHost)m_Host).PartsBin.PartDraggedToBin += OnPartDraggedToBin;

                m_HandlersRegistered = true;
            }
        }

        private void UnregisterHandlers()
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.Check(m_Context.PrimaryCanvas is Control, "Canvas is not Control");
            Precondition.ObjectNotNull(m_Host, "m_Host");
            Precondition.Check(m_Host is RallaLia.Viewer.Extensibility.IViewerHost, "m_Host not IViewerHost");

            lock (this)
            {
                // Calling this when nothing is registered is a no-op, which lets Dispose, Stop,
                // Suspend and the failure paths all call it freely.
                if (!m_HandlersRegistered)
                {
                    return;
                }

                ((Control)m_Context.PrimaryCanvas).MouseDown -= OnMouseDown;
                m_Context.SelectionController.SelectionCompleted -= OnSelectionChanged;

                EventHub hub = EventHubController.Instance[m_Context.EventHubKey];
                Invariant.ObjectNotNull(hub, "hub");
                hub.UnRegisterAsListenerForEvent(typeof(HierarchyNodeMoved),
                    new HierarchyNodeMoved.Delegate(HierarchyNodeMovedHandler));
                ((RallaLia.Viewer.Extensibility.IViewerHost)m_Host).PartsBin.PartDraggedToBin -= OnPartDraggedToBin;

                m_HandlersRegistered = false;
            }
        }

        /// <summary>
        /// Sets Enabled on each constraint in turn; an empty sequence changes nothing.
        /// </summary>
        private void EnableConstraints(IEnumerable<IConstraint> constraints, bool enable)
        {
            foreach (IConstraint constraint in constraints)
            {
                constraint.Enabled = enable;
            }
        }

        /// <summary>
        /// Disables every available constraint that was not enabled at PlayStep and then enables
        /// the recorded ones; for example, recorded {A} with available {A, B, C} leaves B and C
        /// disabled and A enabled.
        /// </summary>
        private void RestoreConstraints()
        {
            // The list is null if completion already restored the constraints, so a later Stop
            // only clears the node lists.
            if (m_InitiallyEnabledConstraints != null)
            {
                List<IConstraint> constraintsToDisable = new List<IConstraint>();
                foreach (IConstraint constraint in m_Context.ConstraintManager.AvailableConstraints)
                {
                    if (!m_InitiallyEnabledConstraints.Contains(constraint))
                    {
                        constraintsToDisable.Add(constraint);
                    }
                }

                EnableConstraints(constraintsToDisable, false);
                EnableConstraints(m_InitiallyEnabledConstraints, true);
                m_InitiallyEnabledConstraints.Clear();
                m_InitiallyEnabledConstraints = null;
            }

            // Needs m_InitialSelection to be non-null, which Stop checks first.
            m_InitialSelection.Clear();
            m_ConstrainedNodes.Clear();
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            // Presses with a button other than left, or in camera rotate or move mode, mark the
            // next selection to be skipped by the completion check in OnSelectionChanged.
            if (e.Button != MouseButtons.Left || m_Context.IsRotateCameraMode ||
                m_Context.IsMoveCameraMode)
            {
                m_IgnoreNextMouseUp = true;
                return;
            }

            m_IgnoreNextMouseUp = false;
        }

        /// <summary>
        /// Both lists are mapped to locked-assembly roots, so a locked part counts as allowed when
        /// its assembly root was selected or constrained.
        /// </summary>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(m_ConstraintStep, "m_ConstraintStep");

            IList<IHierarchyNode> initialSelection = GetPartNodesAndAssemblies(m_InitialSelection);
            IList<IHierarchyNode> constrainedNodes = GetPartNodesAndAssemblies(m_ConstrainedNodes);

            IHierarchyNodeCollection selectedNodes = m_Context.HierarchyRoot.Collect(
                NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes);
            // Overwritten on every completed selection, so it lists only the most recent
            // selection.
            m_Step.LearnerResponse = string.Format(LearnerResponseFormat, GetNodeList(selectedNodes));

            foreach (IHierarchyNode node in selectedNodes.Values)
            {
                // Each selected node is mapped the same way as the two lists; the first node whose
                // root is in neither list marks the step as failed and suppresses the completion
                // check.
                IHierarchyNode rootNode = node.IsLocked ? node.LockedAssemblyRoot : node;
                if (!initialSelection.Contains(rootNode) && !constrainedNodes.Contains(rootNode))
                {
                    m_HasStepFailed = true;
                    m_IgnoreNextMouseUp = true;
                    break;
                }
            }

            // The flag may also come from HierarchyNodeMovedHandler; failure is reported only if
            // CheckSelectedPartsWereDragged returns false, and reporting unregisters the handlers
            // so no more events reach this step.
            if (m_HasStepFailed && !CheckSelectedPartsWereDragged(initialSelection, selectedNodes))
            {
                UnregisterHandlers();
                OnStepFailed(new TaskStepPlayerEventArgs(CannotMoveUnrelatedPartsMessage));
                m_HasStepFailed = false;
            }
            else if (!m_IgnoreNextMouseUp)
            {
                // Skipped after a non-left or camera-mode press and after an unrelated selection
                // that was not reported as a failure.
                IsStepComplete();
            }

            // Cleared so the skip applies only to the selection that follows one mouse press.
            m_IgnoreNextMouseUp = false;
        }

        private void OnPartDraggedToBin(CancellablePartDraggedEventArgs args)
        {
            // Any drag into the bin fails the step at once, and the learner response names the
            // dragged parts.
            m_Step.LearnerResponse = string.Format(PartInBinLearnerResponse, GetNodeList(args.Parts));
            UnregisterHandlers();
            OnStepFailed(new TaskStepPlayerEventArgs(CannotDragPartIntoBinMessage));
        }

        /// <summary>
        /// Returns true when exactly one of the two sets has a part outside the target workspace;
        /// for example, if every initially selected part is in the workspace and a selected part is
        /// not, this gives true and OnSelectionChanged reports no failure.
        /// </summary>
        private bool CheckSelectedPartsWereDragged(IEnumerable<IHierarchyNode> initialSelection, IDictionary selectedNodes)
        {
            Precondition.ArgumentNotNull(initialSelection, "initialSelection");
            Precondition.ArgumentNotNull(selectedNodes, "selectedNodes");

            bool isSelectionInPartsBin = ArePartInBin(initialSelection);
            bool isNoChangeInSelection = ArePartInBin(selectedNodes.Values);

            return isSelectionInPartsBin != isNoChangeInSelection;
        }

        /// <summary>
        /// Returns true at the first part node whose part is not in the target workspace; non-part
        /// nodes are skipped, and an empty sequence gives false.
        /// </summary>
        private bool ArePartInBin(IEnumerable nodes)
        {
            foreach (IHierarchyNode node in nodes)
            {
                IHierarchyPartNode partNode = node as IHierarchyPartNode;
                if (partNode != null && !m_Host.Context.PrimaryCanvas.TargetWorkspace.Contains(partNode.Part))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only records failure, and only for a part that is still in the workspace and is moved by
        /// no constraint in the step; OnSelectionChanged decides whether to report it.
        /// </summary>
        private void HierarchyNodeMovedHandler(object sender, HierarchyNodeMoved.Arguments arguments)
        {
            Precondition.ObjectNotNull(arguments, "arguments");
            Precondition.ObjectNotNull(arguments.ValueObject, "ValueObject");
            Precondition.ObjectNotNull(arguments.ValueObject.Node, "Node");
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(m_Context.PrimaryCanvas, "m_Context.PrimaryCanvas");
            Precondition.ObjectNotNull(m_Context.PrimaryCanvas.TargetWorkspace, "m_Context.PrimaryCanvas.TargetWorkspace");

            IHierarchyPartNode partNode = arguments.ValueObject.Node as IHierarchyPartNode;
            IFrameworkWorkspace workspace = m_Context.PrimaryCanvas.TargetWorkspace;
            // partNode comes from an `as` cast, so this handler expects the moved node to be a
            // part node.
            if (workspace.Contains(partNode.Part) &&
                !ShouldMoveConstrainedPart(partNode))
            {
                m_HasStepFailed = true;
            }
        }

        /// <summary>
        /// Returns one entry per input node, each replaced by its locked-assembly root when locked;
        /// duplicates are kept.
        /// </summary>
        private IList<IHierarchyNode> GetPartNodesAndAssemblies(IEnumerable<IHierarchyNode> nodesCollection)
        {
            IList<IHierarchyNode> nodes = new List<IHierarchyNode>();
            foreach (IHierarchyNode node in nodesCollection)
            {
                IHierarchyNode nodeToAdd = node.IsLocked ? node.LockedAssemblyRoot : node;
                nodes.Add(nodeToAdd);
            }

            return nodes;
        }

        private bool ShouldMoveConstrainedPart(IHierarchyPartNode part)
        {
            Precondition.ArgumentNotNull(part, "part");
            Precondition.ObjectNotNull(m_ConstraintStep, "m_ConstraintStep");

            // Physical constraints are compared by locked-assembly root, while animated ones
            // receive the raw part node, since DoesPartMove takes the part itself.
            IHierarchyNode partToCheck = part.IsLocked ? part.LockedAssemblyRoot : part;
            foreach (KeyValuePair<IConstraint, IConstraintActionData> pair in m_ConstraintStep.ConstraintData)
            {
                if (pair.Key is IPhysicalConstraint)
                {
                    // Returns true at the first constraint that lets the part move; an empty
                    // ConstraintData gives false.
                    if (ShouldMoveConstrainedPart(partToCheck, pair.Key as IPhysicalConstraint))
                    {
                        return true;
                    }
                }
                else if (pair.Key is IAnimatedConstraint &&
                    ShouldMoveConstrainedPart(part, pair.Key as IAnimatedConstraint, pair.Value))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool ShouldMoveConstrainedPart(IHierarchyNode partToCheck, IPhysicalConstraint constraint)
        {
            Precondition.ArgumentNotNull(partToCheck, "partToCheck");
            Precondition.ArgumentNotNull(constraint, "constraint");

            IHierarchyNode partConstrained = constraint.ConstrainedPart.IsLocked ?
                constraint.ConstrainedPart.LockedAssemblyRoot : constraint.ConstrainedPart;

            IHierarchyNode partStatic = constraint.StaticPart.IsLocked ?
                constraint.StaticPart.LockedAssemblyRoot : constraint.StaticPart;

            // Either side of the constraint counts, so moving the static part is allowed as well
            // as the constrained one.
            return (partConstrained == partToCheck || partStatic == partToCheck);
        }

        private static bool ShouldMoveConstrainedPart(IHierarchyPartNode partToCheck, IAnimatedConstraint constraint,
            IConstraintActionData data)
        {
            Precondition.ArgumentNotNull(partToCheck, "partToCheck");
            Precondition.ArgumentNotNull(constraint, "constraint");
            Precondition.ArgumentNotNull(data, "data");

            // A direct cast, so data that is not AnimatedConstraintActionData throws
            // InvalidCastException.
            AnimatedConstraintActionData animationData = (AnimatedConstraintActionData)data;
            return constraint.Animation.DoesPartMove(partToCheck, animationData.StartTime, animationData.EndTime);
        }

        /// <summary>
        /// The step completes only when every constraint passes; a key that is neither
        /// PhysicalConstraint nor IAnimatedConstraint matches no branch and counts as passing, and
        /// an empty ConstraintData completes on the first accepted selection.
        /// </summary>
        private void IsStepComplete()
        {
            bool isStepComplete = true;

            foreach (KeyValuePair<IConstraint, IConstraintActionData> pair in m_ConstraintStep.ConstraintData)
            {
                if (pair.Key is PhysicalConstraint)
                {
                    if (!VerifyPhysicalConstraintCompletion(pair.Key as PhysicalConstraint,
                        pair.Value as PhysicalConstraintActionData))
                    {
                        isStepComplete = false;
                        break;
                    }
                }
                else if (pair.Key is IAnimatedConstraint &&
                    !VerifyAnimatedConstraintCompletion(pair.Key as IAnimatedConstraint,
                        pair.Value as AnimatedConstraintActionData))
                {
                    isStepComplete = false;
                    break;
                }
            }

            if (!isStepComplete)
            {
                return;
            }

            // Handlers are removed before the constraints are restored and completion is raised.
            UnregisterHandlers();
            RestoreConstraints();
            OnStepCompleted();
        }

        private bool VerifyPhysicalConstraintCompletion(PhysicalConstraint constraint,
            PhysicalConstraintActionData data)
        {
            // A physical constraint must be active and pass both tests; each test returns true for
            // constraint types it does not apply to.
            if (!constraint.Active || !HasPassedDistanceTest(constraint, data) ||
                !HasPassedAngleTest(constraint, data))
            {
                return false;
            }

            return true;
        }

        private bool VerifyAnimatedConstraintCompletion(IAnimatedConstraint constraint,
            AnimatedConstraintActionData data)
        {
            Precondition.ArgumentNotNull(constraint, "constraint");
            Precondition.ArgumentNotNull(data, "data");

            // Default tolerance defers to IsAtEndTime; otherwise the time must fall within the
            // inclusive tolerance window, so a window of 2s to 3s accepts 2.5s.
            TimeSpan constraintTime = constraint.CurrentTime;
            if (!constraint.Active)
            {
                return false;
            }

            if (data.IsDefaultTolerance)
            {
                return data.IsAtEndTime(constraintTime);
            }

            return constraintTime >= data.StartToleranceTime && constraintTime <= data.EndToleranceTime;
        }

        private bool HasPassedDistanceTest(PhysicalConstraint constraint, PhysicalConstraintActionData data)
        {
            Precondition.ObjectNotNull(constraint, "constraint");
            Precondition.ObjectNotNull(data, "data");

            // Angle constraints have no translation to test.
            if (constraint.Type == ConstraintType.Angle)
            {
                return true;
            }

            IHierarchyPartNode constrained = constraint.ConstrainedPart;
            IHierarchyPartNode staticPart = constraint.StaticPart;

            // The start distance uses the translations stored by SetupPhysicalConstraintData at
            // PlayStep.
            double startDistance = constraint.GetPartsProjectedDistance(
                m_StartTransforms[constrained].Translation, m_StartTransforms[staticPart].Translation);
            double currentDistance = constraint.GetPartsProjectedDistance();

            // A negative product means the part moved opposite to the planned direction; for
            // example, planned 0 to 10 with movement from 5 to 3 gives 10 × -2 = -20, which fails.
            // No movement gives zero and passes this test.
            if ((data.EndDistance - data.StartDistance) * (currentDistance - startDistance) < 0)
            {
                return false;
            }

            // With non-default tolerance, a plane constraint whose distance tolerance is default
            // passes; otherwise the current projected distance, not the distance moved, must lie
            // between the two tolerance bounds, taken in either order.
            if (!data.IsDefaultTolerance)
            {
                if (constraint.Type == ConstraintType.Plane && data.IsDefaultDistanceTolerance)
                {
                    return true;
                }

                double minimumDistance = Math.Min(data.StartToleranceDistance, data.EndToleranceDistance);
                double maximumDistance = Math.Max(data.StartToleranceDistance, data.EndToleranceDistance);
                return (minimumDistance <= currentDistance && currentDistance <= maximumDistance);
            }

            // Default tolerance: the distance moved from the recorded start must match the planned
            // span within 25%; with a planned span of 0 to 20 the allowance is 5, so moving 17
            // passes and 26 fails.
            double constraintDistance = Math.Abs(currentDistance - startDistance);
            double totalInitialDistance = Math.Abs(data.EndDistance - data.StartDistance);
            double tolerance = TranslationTolerancePercentage * totalInitialDistance;

            return (Math.Abs(constraintDistance - totalInitialDistance) <= tolerance);
        }

        private bool HasPassedAngleTest(PhysicalConstraint constraint, PhysicalConstraintActionData data)
        {
            Precondition.ObjectNotNull(constraint, "constraint");
            Precondition.ObjectNotNull(data, "data");

            // Line and point constraints have no rotation to test.
            if (constraint.Type == ConstraintType.Line || constraint.Type == ConstraintType.Point)
            {
                return true;
            }

            IHierarchyPartNode constrained = constraint.ConstrainedPart;
            IHierarchyPartNode staticPart = constraint.StaticPart;

            // Angles are compared in degrees after GetPositiveAngle maps negatives into the
            // positive range.
            double currentAngle = GetPositiveAngle(ConstraintCalculator.FindRelativeAngleBetweenParts(
                constrained.Part.WorldTransform, staticPart.Part.WorldTransform, constraint));

            if (data.IsDefaultTolerance)
            {
                double endAngle = GetPositiveAngle(data.EndAngle);
                double angleDifference = Math.Abs(currentAngle - endAngle);
                // Takes the shorter way around the circle; current 355 and end 2 differ by 353,
                // giving 360 − 353 = 7, which is within 7.5.
                angleDifference = Math.Min(angleDifference, MaximumDegreeOfRotation - angleDifference);
                return (angleDifference <= RotationToleranceDegree);
            }

            return HandleNonDefaultTolerance(constraint, data, currentAngle, constrained, staticPart);
        }

        private bool HandleNonDefaultTolerance(PhysicalConstraint constraint, PhysicalConstraintActionData data,
            double currentAngle, IHierarchyPartNode constrainedPart, IHierarchyPartNode staticPart)
        {
            Precondition.ArgumentNotNull(constraint, "constraint");
            Precondition.ArgumentNotNull(data, "data");
            Precondition.ArgumentNotNull(constrainedPart, "constrainedPart");
            Precondition.ArgumentNotNull(staticPart, "staticPart");

            // A plane constraint with default angle tolerance skips the angle window.
            if (constraint.Type == ConstraintType.Plane && data.IsDefaultAngleTolerance)
            {
                return true;
            }

            // The expected angle is taken at the constraint end point predicted for the parts'
            // current projected distance, and the tolerance bounds are offsets from it.
            double predictedDistance = constraint.GetPartsProjectedDistance(
                constrainedPart.Part.WorldTransform.Translation, staticPart.Part.WorldTransform.Translation);
            IConstraintPoint predictedPoint = constraint.GetEndPoint(predictedDistance);
            double predictedAngle = ConstraintCalculator.FindRelativeAngleBetweenParts(
                predictedPoint.ConstrainedPartMatrix, predictedPoint.StaticPartMatrix, constraint);

            double minimumAngle = GetPositiveAngle(Math.Min(data.StartToleranceAngle,
                data.EndToleranceAngle) + predictedAngle);
            double maximumAngle = GetPositiveAngle(Math.Max(data.StartToleranceAngle,
                data.EndToleranceAngle) + predictedAngle);

            // A window that wraps past zero degrees ends up with its minimum above its maximum.
            if (minimumAngle > maximumAngle)
            {
                // For example, tolerances −10 and 5 with a predicted angle of 2 give a minimum of
                // 352 and a maximum of 7, so 355 passes and 20 fails.
                return (minimumAngle <= currentAngle || currentAngle <= maximumAngle);
            }

            return (minimumAngle <= currentAngle && currentAngle <= maximumAngle);
        }

        /// <summary>
        /// Adds 360 once to a negative value: −30 becomes 330, but −400 becomes −40; non-negative
        /// values, including those above 360, are unchanged.
        /// </summary>
        private double GetPositiveAngle(double angle)
        {
            if (angle < 0)
            {
                return MaximumDegreeOfRotation + angle;
            }

            return angle;
        }

        private void SetupPhysicalConstraintData(IPhysicalConstraint constraint)
        {
            Precondition.ArgumentNotNull(constraint, "constraint");

            IHierarchyPartNode constrainedPart = constraint.ConstrainedPart;
            // Only the constrained side becomes an allowed mover here; the static part gets a
            // start transform but is not added to m_ConstrainedNodes.
            if (!m_ConstrainedNodes.Contains(constrainedPart))
            {
                m_ConstrainedNodes.Add(constrainedPart);
            }

            if (!m_StartTransforms.ContainsKey(constrainedPart))
            {
                // Each part's transform is stored once, even when several constraints share it,
                // and HasPassedDistanceTest reads it later as the start position.
                m_StartTransforms.Add(constrainedPart, constrainedPart.Part.WorldTransform.Clone());
            }

            IHierarchyPartNode staticPart = constraint.StaticPart;
            if (!m_StartTransforms.ContainsKey(staticPart))
            {
                m_StartTransforms.Add(staticPart, staticPart.Part.WorldTransform.Clone());
            }
        }

        private void SetupAnimatedConstraintData(IAnimatedConstraint constraint, AnimatedConstraintActionData data)
        {
            Precondition.ArgumentNotNull(constraint, "constraint");
            Precondition.ArgumentNotNull(data, "data");

            // The action data is clamped first, so the part list below comes from the clamped time
            // window.
            EnsureConstraintTime(constraint, data);

            IEnumerable<IHierarchyPartNode> movingAndConstrainedParts = constraint.Animation.
                GetMovingAndConstrainedParts(data.StartTime, data.EndTime);
            foreach (IHierarchyPartNode node in movingAndConstrainedParts)
            {
                if (!m_ConstrainedNodes.Contains(node))
                {
                    m_ConstrainedNodes.Add(node);
                }
            }
        }

        /// <summary>
        /// Changes the step's action data in place; with an animation length of 10s, a StartTime of
        /// 12s becomes the constraint's current time, an EndTime of 15s becomes 10s, and any
        /// tolerance time past 10s resets the tolerance to default.
        /// </summary>
        private static void EnsureConstraintTime(IAnimatedConstraint constraint, AnimatedConstraintActionData data)
        {
            Precondition.ArgumentNotNull(constraint, "constraint");
            Precondition.ArgumentNotNull(data, "data");

            TimeSpan animationLength = constraint.Animation.Length;
            if (data.StartTime > animationLength)
            {
                data.StartTime = constraint.CurrentTime;
            }

            if (data.EndTime > animationLength)
            {
                data.EndTime = animationLength;
            }

            if (data.StartToleranceTime > animationLength || data.EndToleranceTime > animationLength)
            {
                data.ResetDefaultTolerance();
            }
        }

        #endregion

        #region Private Constants

        /// <summary>
        /// Plugin identity; the name is the step type followed by "Player".
        /// </summary>
        private static readonly Guid PluginID = new Guid("CAFAD5A6-2D8E-4a11-BD5C-41C4C884EBE2");
        private static readonly string PluginName = ConstraintStep.ConstraintStepType + "Player";
        private static readonly Version PluginVersion = new Version(1, 0);

        /// <summary>
        /// 0.25 is the share of the planned span allowed in the default distance test, 7.5 is the
        /// default angle tolerance in degrees, and 360 is used for angle wrap-around.
        /// </summary>
        private static readonly double TranslationTolerancePercentage = 0.25;
        private static readonly double RotationToleranceDegree = 7.5;
        private static readonly double MaximumDegreeOfRotation = 360.0;

        /// <summary>
        /// The two messages are passed to OnStepFailed, and the two formats fill LearnerResponse
        /// with the GetNodeList output.
        /// </summary>
        private static readonly string CannotMoveUnrelatedPartsMessage = "This part cannot be moved because it is" +
            " not part of the current step.";

        private static readonly string LearnerResponseFormat = "User moved the following parts: {0}";

        private static readonly string CannotDragPartIntoBinMessage = "Cannot drag parts into the bin during a" +
            " constrained movement step.";

        private static readonly string PartInBinLearnerResponse = "User moved the following parts into the bin: {0}";

        #endregion

        #region Private Variables

        private IKnowledgeObjectContext m_Context;
        private ConstraintStep m_ConstraintStep;
        /// <summary>
        /// Created with the instance, refilled by each PlayStep and set to null by Dispose.
        /// </summary>
        private List<IHierarchyNode> m_InitialSelection = new List<IHierarchyNode>();
        /// <summary>
        /// Null until PlayStep, and null again once RestoreConstraints has used it.
        /// </summary>
        private List<IConstraint> m_InitiallyEnabledConstraints;
        /// <summary>
        /// Nodes that may move besides the initial selection; physical constraints add their
        /// constrained part and animated constraints add the parts their animation returns.
        /// </summary>
        private List<IHierarchyNode> m_ConstrainedNodes = new List<IHierarchyNode>();
        /// <summary>
        /// Keyed by part node and used as the start position in the distance test.
        /// </summary>
        private Dictionary<IHierarchyPartNode, IMatrix4x4> m_StartTransforms =
            new Dictionary<IHierarchyPartNode, IMatrix4x4>();

        private bool m_HandlersRegistered;
        /// <summary>
        /// Read by Resume to decide whether to re-register.
        /// </summary>
        private bool m_HandlersRegisteredAtSuspend;
        /// <summary>
        /// Set by OnMouseDown and cleared at the end of every OnSelectionChanged.
        /// </summary>
        private bool m_IgnoreNextMouseUp;
        /// <summary>
        /// Set by HierarchyNodeMovedHandler or the selection check, and cleared at PlayStep and
        /// after a failure is reported.
        /// </summary>
        private bool m_HasStepFailed;

        #endregion
    }
}
