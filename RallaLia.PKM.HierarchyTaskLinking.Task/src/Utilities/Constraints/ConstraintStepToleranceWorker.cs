using System;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using System.Collections.Generic;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.Producer;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks.Constraints;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.HierarchyTaskLinking.Task.GUI;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.Utilities.Constraints
{
    /// <summary>
    /// Utility service that runs the logic for constraint step tolerance calculations.
    /// </summary>
    internal class ConstraintStepToleranceWorker
    {
        #region Private Constants

        /// <summary>
        /// An allowable amount of distance that the parts should be allowed to move apart and still be considered a "simple" motion.
        /// </summary>
        private static readonly double MovementTolerance = 0.000005;

        #endregion

        #region Private Variables

        /// <summary>
        /// The constraint that is being setup for tolerance by this worker.
        /// </summary>
        private readonly IConstraint m_ConstraintInToleranceSetup;

        /// <summary>
        /// Tracking for when we are doing the actual part movement tolerance capture for a constraint step.
        /// </summary>
        private bool m_InToleranceSetup;

        /// <summary>
        /// Tracks the start matrix for the constraint's associated part when we're doing the tolerance capture for it.
        /// </summary>
        private IMatrix4x4 m_ConstraintPartStartMatrix;
        #endregion

        #region Private Variables - Initialized in Constructor

        /// <summary>
        /// Tracks the tolerance visible property for the constraint from when we began the tolerance capture operation.
        /// </summary>
        private bool m_ToleranceVisibleAtStart;

        /// <summary>
        /// The context associated with the current view of the task public API.
        /// </summary>
        private readonly IKnowledgeObjectContext m_Context;

        /// <summary>
        /// The constraint step that is being setup for tolerance by this worker.
        /// </summary>
        private readonly ConstraintStep m_ConstraintStep;

        #endregion

        #region Private Variables - Initialized during Capture

        /// <summary>
        /// The tolerance capture window that will be displayed by this instance.
        /// </summary>
        private ConstraintToleranceMessageWindow m_Dialog;

        /// <summary>
        /// The starting capture time for the animation for the constraint.
        /// </summary>
        private TimeSpan? m_AnimatedConstraintStartCaptureTime;

        /// <summary>
        /// The end capture time for the animation for the constraint.
        /// </summary>
        private TimeSpan? m_AnimatedConstraintEndCaptureTime;
        #endregion

        #region Private Variables - Passing Other Objects Between Methods

        /// <summary>
        /// The hierarchy storyboard this task step that contains the constraint.
        /// </summary>
        private readonly TaskStoryBoard m_AssociatedStoryboard;

        /// <summary>
        /// The temporarily changed starting behavior for animated constraints.
        /// </summary>
        private ConstraintPointBehavior m_AnimatedConstraintStartBehavior;

        /// <summary>
        /// The temporarily changed ending behavior for animated constraints.
        /// </summary>
        private ConstraintPointBehavior m_AnimatedConstraintEndBehavior;

        #endregion

        /// <summary>
        /// An event that indicates when the constraint's desired tolerance positions have been captured.
        /// </summary>
        internal event EventHandler ConstraintStepToleranceCaptured;

        /// <summary>
        /// Initializes a new instance of the ConstraintStepToleranceWorker class.
        /// </summary>
        /// <param name="context">The context in which the current instance of the task object manager lives in.</param>
        /// <param name="associatedStoryboard">The storyboard for the current view in which the tolerance operation is taking place in.</param>
        /// <param name="constraint">The constraint that we're going to capture a tolerance value for.</param>
        /// <param name="step">The constraint step we're going to capture a tolerance value for.</param>
        public ConstraintStepToleranceWorker(IKnowledgeObjectContext context, TaskStoryBoard associatedStoryboard, IConstraint constraint, ConstraintStep step)
        {
            //Validate our arguments
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(constraint, "constraint");
            Precondition.ArgumentNotNull(step, "step");
            Precondition.ArgumentNotNull(associatedStoryboard, "associatedStoryboard");

            //Store the objects we've been given
            m_ConstraintInToleranceSetup = constraint;
            m_ConstraintStep = step;
            m_Context = context;
            m_AssociatedStoryboard = associatedStoryboard;
        }

        /// <summary>
        /// Sets the constraint in tolerance setup mode and allow the user to setup the tolerance for it.
        /// </summary>
        public void DoToleranceOps()
        {
            // Set up the environment before the tolerance operation begins.
            CaptureInitialStateAndSnapToStepEndPosition();

            // Record the point constrained behaviors to fixed so that we can properly position the tolerance setup
            CaptureAndFixEndPointBehavior();

            // Show the dialog to indicate to the user what's going on in this process
            m_Dialog = new ConstraintToleranceMessageWindow(m_Context.EventHubKey);
            // Mouse handlers are attached only when the dialog signals it is ready, not here.
            m_Dialog.ReadyToleranceSetup += OnReadyToleranceSetup;
            // Closing the dialog by any path, including after a successful capture, runs the full
            // cleanup in OnSetupFormClosed.
            m_Dialog.FormClosed += OnSetupFormClosed;
            m_Dialog.Show(m_Context.PrimaryCanvas as Control);

            // Disable the rest of the screen
            this.ToggleAllControls(false);

            #region Transition Pieces Cleanup
            // Change the workspace environment to allow manipulations and clicks
            Invariant.ObjectNotNull(m_Context, "m_Context");
            // Interaction is turned on here and again in OnReadyToleranceSetup, so the view stays
            // usable whichever runs last.
            RenderCanvas renderCanvas = (RenderCanvas)m_Context.RenderCanvas;
            renderCanvas.InteractionEnabled = true;

            // Disable these to encourage good clicking and moving behavior
            IProducerHost hostProducer = (IProducerHost)m_Context.Host;
            hostProducer.CurrentSession.HideTaskPartsBins();
            #endregion

            // Animation-player events are watched so that a stopped animation cannot leave the
            // workspace controls re-enabled during capture.
            this.RegisterFrameworkEvents();
        }

        /// <summary>
        /// Performs the actual constraint tolerance capture work when a mouse click occurs in the viewport.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="unused">EventArgs not used by this method.</param>
        private void OnViewportClicked(object sender, ViewportClicked.Arguments unused)
        {
            // The check is on the interface but the cast is to the concrete PhysicalConstraint, so
            // any other implementation throws here.
            if (m_ConstraintInToleranceSetup is IPhysicalConstraint)
            {
                BeginPhysicalConstraintCapture((PhysicalConstraint)m_ConstraintInToleranceSetup);
            }
            else if (m_ConstraintInToleranceSetup is IAnimatedConstraint)
            {
                BeginAnimatedConstraintCapture((IAnimatedConstraint)m_ConstraintInToleranceSetup);
            }
        }

        /// <summary>
        /// Performs the actual constraint tolerance capture work when a mouse button release occurs in the viewport.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="unused">EventArgs not used by this method.</param>
        private void OnRenderCanvasMouseUp(object sender, MouseEventArgs unused)
        {
            // Mouse-up does nothing until a click has started a capture with the right parts
            // selected.
            if (!m_InToleranceSetup) return;

            if (m_ConstraintInToleranceSetup is IPhysicalConstraint)
            {
                PhysicalConstraint constraint = (PhysicalConstraint)m_ConstraintInToleranceSetup;
                // A false result means nothing moved or the user chose to redo, so the dialog
                // stays open and no captured event fires.
                if (!EndPhysicalConstraintCapture(constraint)) return;
            }
            else if (m_ConstraintInToleranceSetup is IAnimatedConstraint)
            {
                if (!EndAnimatedConstraintCapture((IAnimatedConstraint)m_ConstraintInToleranceSetup)) return;
            }

            // Closing raises FormClosed, which restores behaviours and state before listeners hear
            // of the capture.
            m_Dialog.Close();
            this.OnConstraintStepToleranceCaptured();
        }

        /// <summary>
        /// Ends the capture for constraint tolerance on a sucessful constraint tolerance capture.
        /// </summary>
        /// <returns>True if the user accepted the captured tolerance, False if the capture is restarted.</returns>
        private bool EndToleranceCaptureDialog()
        {
            // Prompt the user to check the setup
            m_Dialog.Hide();
            VerifyToleranceWindow verifyWindow = new VerifyToleranceWindow();
            // These buttons let the user preview the start or the end tolerance pose before
            // accepting.
            verifyWindow.StartPositionClick += new EventHandler((sender, unused)=>
            {
                m_AssociatedStoryboard.ShowConstraintTolerance(m_ConstraintInToleranceSetup, true);
            });
            verifyWindow.EndPositionClick += new EventHandler((sender, unused) =>
            {
                m_AssociatedStoryboard.ShowConstraintTolerance(m_ConstraintInToleranceSetup, false);
            });
            if (m_ConstraintInToleranceSetup is IAnimatedConstraint)
            {
                // Ordering of the animated times is settled before the user confirms, so the
                // stored range is already ordered when shown.
                EnsureAnimationToleranceRangeValid(m_ConstraintInToleranceSetup as IAnimatedConstraint);
            }

            // Cancel means redo: the dialog closes, which cleans up, and the whole capture
            // restarts from the step end position.
            if (verifyWindow.ShowDialog() == DialogResult.Cancel)
            {
                m_Dialog.Close();
                this.DoToleranceOps();
                return false;
            }
            return true;
        }

        /// <summary>
        /// This method should do any validation and swapping that is do-able at this point for the tolerance
        /// angles that were captured.
        /// </summary>
        /// <param name="constraint">The constraint to check the animation tolerance for.</param>
        private void EnsureAnimationToleranceRangeValid(IAnimatedConstraint constraint)
        {
            // Verify animation is valid
            Precondition.ArgumentNotNull(constraint.Animation, "constraint");

            // Grab the animatedconstraintdata
            AnimatedConstraintActionData actionData = (AnimatedConstraintActionData)m_ConstraintStep.ConstraintData[constraint];

            // Pull out the temp start times
            TimeSpan lowerTime = m_AnimatedConstraintStartCaptureTime.Value;
            // Both times are set by the time this runs, since it is only reached after
            // EndAnimatedConstraintCapture stored the end time.
            TimeSpan higherTime = m_AnimatedConstraintEndCaptureTime.Value;

            // Put them in their proper places
            if (higherTime < lowerTime)
            {
                // Dragging backwards in time gives end before start, for example 4s then 2s;
                // swapping stores the range as 2s to 4s.
                actionData.StartToleranceTime = higherTime;
                actionData.EndToleranceTime = lowerTime;
            }
        }

        /// <summary>
        /// Registers the framework events that we're interested in both for tasks and constraint step tolerance operations.
        /// </summary>
        private void RegisterFrameworkEvents()
        {
            EventHub eventHub = EventHubController.Instance[m_Context.EventHubKey];
            Invariant.ObjectNotNull(eventHub, "hub");
            // A new delegate instance is used each time; unregistering depends on the hub matching
            // delegates by target and method.
            eventHub.RegisterAsListenerForEvent(typeof(PlayerStateChanged), new PlayerStateChanged.Delegate(this.OnAnimationPlayerStateChanged));
        }

        /// <summary>
        /// Unregisters the framework events that we're interested in both for tasks and constraint step tolerance operations.
        /// </summary>
        private void UnregisterFrameworkEvents()
        {
            EventHub eventHub = EventHubController.Instance[m_Context.EventHubKey];
            Invariant.ObjectNotNull(eventHub, "hub");
            eventHub.UnRegisterAsListenerForEvent(typeof(PlayerStateChanged), new PlayerStateChanged.Delegate(this.OnAnimationPlayerStateChanged));
        }

        /// <summary>
        /// Registers for mouse related GUI events.
        /// </summary>
        private void RegisterForMouseEvents()
        {
            // Removing the handlers first keeps a repeated ready signal from attaching them twice.
            this.UnRegisterForMouseEvents();
            EventHub eventHub = EventHubController.Instance[m_Context.EventHubKey];
            Invariant.ObjectNotNull(eventHub, "hub");
            eventHub.RegisterAsListenerForEvent(typeof(ViewportClicked), new ViewportClicked.Delegate(this.OnViewportClicked));

            RenderCanvas renderCanvas = m_Context.RenderCanvas as RenderCanvas;
            // MouseUp -= with a fresh delegate works because .NET delegate equality compares
            // target and method.
            renderCanvas.MouseUp += new MouseEventHandler(this.OnRenderCanvasMouseUp);
        }

        /// <summary>
        /// Unregisters for mouse related GUI events.
        /// </summary>
        private void UnRegisterForMouseEvents()
        {
            EventHub eventHub = EventHubController.Instance[m_Context.EventHubKey];
            Invariant.ObjectNotNull(eventHub, "hub");
            eventHub.UnRegisterAsListenerForEvent(typeof(ViewportClicked), new ViewportClicked.Delegate(this.OnViewportClicked));

            RenderCanvas renderCanvas = m_Context.RenderCanvas as RenderCanvas;
            renderCanvas.MouseUp -= new MouseEventHandler(this.OnRenderCanvasMouseUp);
        }

        /// <summary>
        /// Handles the animation stopped event to keep the workspace controls disabled during the capture.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="args">The player state change arguments.</param>
        private void OnAnimationPlayerStateChanged(object sender, PlayerStateChanged.Arguments args)
        {
            // Only the Stopped state re-disables the controls, which the player could otherwise
            // have re-enabled.
            if (args.ValueObject.NewState == PlayerState.Stopped)
            {
                this.ToggleAllControls(false);
            }
        }

        /// <summary>
        /// Toggles all of the controls so the operation can run can be run with the tolerance capture window on the top with the 3D view capable of being manipulated.
        /// </summary>
        /// <param name="enabled">True to enable the controls and capabilities of the workspace, False otherwise.</param>
        private void ToggleAllControls(bool enabled)
        {
            EventHub eventHub = EventHubController.Instance[m_Context.EventHubKey];
            Invariant.ObjectNotNull(eventHub, "hub");
            eventHub.Events[typeof(ToggleAllControls)].Invoke(this, new ToggleAllControls.Arguments(new ToggleAllControls.Arguments.Values(enabled)));
        }

        /// <summary>
        /// Makes sure that we pull all of our event handlers and un-references anything that for the tolerance capture to be finished.
        /// </summary>
        private void UnregisterEventsAndFinishToleranceCapture()
        {
            this.UnRegisterForMouseEvents();
            this.UnregisterFrameworkEvents();
            // The parts go back to the step end pose, discarding wherever the user dragged them.
            RestoreInitialStateAndSnapToStepEndPosition();

            // Clear out variables from the capture
            m_ConstraintPartStartMatrix = null;
            // Clearing the flag stops any late mouse-up from being treated as a capture.
            m_InToleranceSetup = false;
        }

        /// <summary>
        /// Invokes the event that we've successfully finished moving the parts to their desired distance apart. (we're done now)
        /// </summary>
        private void OnConstraintStepToleranceCaptured()
        {
            if (this.ConstraintStepToleranceCaptured != null)
            {
                this.ConstraintStepToleranceCaptured(this, EventArgs.Empty);
            }
        }

        #region constraint Tolerance methods

        /// <summary>
        /// Gets the constraint action data from the step that contains the tolerance constraint.
        /// </summary>
        /// <returns>The constraint action data for the tolerance constraint.</returns>
        private IConstraintActionData GetConstraintActionData()
        {
            // Action data is looked up by the constraint, so the step must already hold an entry
            // for it.
            Invariant.ObjectNotNull(m_ConstraintStep, "m_ConstraintStep");
            Invariant.ObjectNotNull(m_ConstraintInToleranceSetup, "m_ConstraintInToleranceSetup");

            return m_ConstraintStep.ConstraintData[m_ConstraintInToleranceSetup];
        }

        /// <summary>
        /// Sets the constraint action data on the step that contains the tolerance constraint.
        /// </summary>
        /// <param name="newData">The data that will be the new action data.</param>
        private void SetConstraintActionData(IConstraintActionData newData)
        {
            Precondition.ArgumentNotNull(newData, "newData");
            m_ConstraintStep.ConstraintData[m_ConstraintInToleranceSetup] = newData;
        }

        /// <summary>
        /// Sets the workspace in point and click mode for tolerance setup to place the parts and helps to ensure that the GUI is properly locked down for the setup.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="unused">EventArgs not used by this method.</param>
        private void OnReadyToleranceSetup(object sender, EventArgs unused)
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");
            RenderCanvas renderCanvas = (RenderCanvas)m_Context.RenderCanvas;
            renderCanvas.InteractionEnabled = true;

            RegisterForMouseEvents();
        }

        /// <summary>
        /// Cleans up the GUI and variables so that the GUI is back to normal from the tolerance capture in the case that the setup window is closed.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="unused">FormClosed arguments not used by this method.</param>
        private void OnSetupFormClosed(object sender, FormClosedEventArgs unused)
        {
            // Behaviours go back before the final state restore, so the snap to the end pose uses
            // the user's original behaviours.
            RestoreEndPointBehavior();
            IProducerHost hostProducer = (IProducerHost)m_Context.Host;
            hostProducer.CurrentSession.ShowTaskPartsBins();
            ToggleAllControls(true);

            UnregisterEventsAndFinishToleranceCapture();
        }

        /// <summary>
        /// Tracks and forces the animation constraint behaviors to fixed for when we're placing the parts in their tolerance positions.
        /// </summary>
        private void CaptureAndFixEndPointBehavior()
        {
            IAnimatedConstraint constraint = m_ConstraintInToleranceSetup as IAnimatedConstraint;
            if (constraint == null) return;

            // The originals are saved before forcing Fixed, so RestoreEndPointBehavior can put
            // them back.
            m_AnimatedConstraintStartBehavior = constraint.StartBehavior;
            m_AnimatedConstraintEndBehavior = constraint.EndBehavior;

            // Fix the constraints in place for adjusting their end positions so that only one part is moved
            constraint.StartBehavior = ConstraintPointBehavior.Fixed;
            constraint.EndBehavior = ConstraintPointBehavior.Fixed;
        }

        /// <summary>
        /// Restores the constraint's start or end behavior back to their previous state for use after completing a tolerance capture.
        /// </summary>
        private void RestoreEndPointBehavior()
        {
            IAnimatedConstraint constraint = m_ConstraintInToleranceSetup as IAnimatedConstraint;
            if (constraint == null) return;

            constraint.StartBehavior = m_AnimatedConstraintStartBehavior;
            constraint.EndBehavior = m_AnimatedConstraintEndBehavior;
        }

        /// <summary>
        /// Captures the initial state of the constraint environment (visibility, workspace state, etc...) for return to the same state after tolerance capture.  Also, moves the
        /// parts to their ending position for the step so that we're ready to do the tolerance capture.
        /// </summary>
        private void CaptureInitialStateAndSnapToStepEndPosition()
        {
            Precondition.ArgumentNotNull(m_ConstraintInToleranceSetup, "m_ConstraintInToleranceSetup");

            // The display is locked so the visibility and pose changes appear as one update, and
            // is always unlocked again in finally.
            LockWorkspace();

            try
            {
                IConstraintActionData constraintActionData = GetConstraintActionData();
                // The earlier visibility is saved before forcing it on, so restore can bring it
                // back.
                m_ToleranceVisibleAtStart = constraintActionData.ToleranceVisible;

                // turn on the visibility of the tolerance
                constraintActionData.ToleranceVisible = true;

                // perform the physical transformation
                m_ConstraintStep.EndState.Invoke();

                // set up visibility so that we have a constraint shown in the view
                m_ConstraintInToleranceSetup.Visible = true;
                InvalidateScreen();
            }
            finally
            {
                UnlockWorkspace();
            }
        }

        /// <summary>
        /// Restores the environment to the same state it was in before beginning the tolerance capture process.
        /// </summary>
        private void RestoreInitialStateAndSnapToStepEndPosition()
        {
            Precondition.ArgumentNotNull(m_ConstraintInToleranceSetup, "m_ConstraintInToleranceSetup");

            LockWorkspace();

            try
            {
                // Move the parts back to the step's end position
                m_ConstraintStep.EndState.Invoke();

                // Hide the constraint in the view again
                m_ConstraintInToleranceSetup.Visible = false;
                InvalidateScreen();
            }
            finally
            {
                UnlockWorkspace();
                // The saved tolerance visibility is reapplied even if snapping the parts failed.
                IConstraintActionData constraintActionData = GetConstraintActionData();
                constraintActionData.ToleranceVisible = m_ToleranceVisibleAtStart;
            }
        }

        /// <summary>
        /// Locks the workspace down (i.e. doesn't allow any GUI events to occur and prevents updating the display).
        /// </summary>
        private void LockWorkspace()
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            EventHub eventHub = EventHubController.Instance[m_Context.EventHubKey];
            Invariant.ObjectNotNull(eventHub, "hub");
            eventHub.Events[typeof(LockDisplay)].Invoke(this, null);
        }

        /// <summary>
        /// Unlock the workspace (makes it so the GUI will process events again and causes the display to update if an update event occured.)
        /// </summary>
        private void UnlockWorkspace()
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            EventHub eventHub = EventHubController.Instance[m_Context.EventHubKey];
            Invariant.ObjectNotNull(eventHub, "hub");
            eventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
        }

        /// <summary>
        /// Tells the workspace to invalidate it's rendering area if it needs to update.
        /// </summary>
        private void InvalidateScreen()
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            EventHub eventHub = EventHubController.Instance[m_Context.EventHubKey];
            Invariant.ObjectNotNull(eventHub, "hub");
            eventHub.Events[typeof(InvalidateRegion)].Invoke(this, InvalidateRegion.InvalidateAll);
        }
        #endregion
        
        #region Constraint specific methods

        /// <summary>
        /// Starts the capture for constraint tolerance on a Physical constraint.
        /// </summary>
        /// <param name="constraint">The constraint to capture the tolerance for.</param>
        private void BeginPhysicalConstraintCapture(IPhysicalConstraint constraint)
        {
            Precondition.ArgumentNotNull(constraint, "constraint");

            // Capture starts only if the constrained part is among the selected nodes; otherwise a
            // mouse-up is ignored.
            m_InToleranceSetup = m_Context.SelectedNodesIDList().Contains(constraint.ConstrainedPart.ID);
            if (m_InToleranceSetup)
            {
                // This pose is the reference for both the movement test and the start tolerance
                // value.
                m_ConstraintPartStartMatrix = constraint.ConstrainedPart.Part.WorldTransform;
            }
        }

        /// <summary>
        /// Ends the capture for constraint tolerance on a physical constraint.
        /// </summary>
        /// <param name="constraint">The constraint to capture the tolerance for.</param>
        /// <returns>A value indicating whether or not we performed the physical constraint tolerance capture.</returns>
        private bool EndPhysicalConstraintCapture(PhysicalConstraint constraint)
        {
            Precondition.ArgumentNotNull(constraint, "constraint");

            //If the state of the constrained part is the same as it was when the tolerance constraint
            //got set up then it's not been moved on this refresh so don't do anything
            if (MathLibrary.IsMatrixSimilar(constraint.ConstrainedPart.Part.WorldTransform, m_ConstraintPartStartMatrix)) return false;

            PhysicalConstraintActionData constraintActionData = (PhysicalConstraintActionData)GetConstraintActionData();
            // The clone is kept so that choosing redo in the verify dialog puts the earlier data
            // back.
            IConstraintActionData originalData = constraintActionData.Clone();
            Invariant.ObjectNotNull(constraintActionData, "constraint action data");

            IMatrix4x4 staticPartMatrix = constraint.StaticPart.Part.WorldTransform;

            // we need to calculate the starting tolerance, or poll the current tolerance
            if (Math.Abs(constraintActionData.StartDistance - constraintActionData.EndDistance) > MovementTolerance)
            {
                // the distance has been captured, use that distance to calculate a new tolerance
                constraintActionData.StartToleranceDistance = constraint.GetPartsProjectedDistance(m_ConstraintPartStartMatrix.Translation, staticPartMatrix.Translation);
                constraintActionData.EndToleranceDistance = constraint.GetPartsProjectedDistance(constraint.ConstrainedPart.Part.WorldTransform.Translation, staticPartMatrix.Translation);
            }
            else
            {
                // when the start and end are the same (this indicates a non-moved state since ActionFactory forces them to be different) use the endpoint 
                // tolerance polling is the only way to get a tolerance here
                IConstraintPoint point = constraint.GetEndPoint(constraint.GetPartsProjectedDistance(constraint.ConstrainedPart.Part.WorldTransform.Translation, staticPartMatrix.Translation));
                Invariant.ObjectNotNull(point, "point");

                if (constraintActionData.StartDistance != point.DistanceBetweenParts)
                {
                    // When the stored distance differs from the end point's, new data with that
                    // distance for both start and end replaces the step's entry, and the angles
                    // below go on this new object.
                    constraintActionData = new PhysicalConstraintActionData(point.DistanceBetweenParts, point.DistanceBetweenParts, constraintActionData.StartAngle, constraintActionData.EndAngle);
                    this.m_ConstraintStep.ConstraintData[m_ConstraintInToleranceSetup] = constraintActionData;
                }

                // Angles are relative to the end point's own angle, so a pose 10 degrees past an
                // end point at 30 degrees gives a tolerance of 10.
                double originalAngle = ConstraintCalculator.FindRelativeAngleBetweenParts(point.ConstrainedPartMatrix, point.StaticPartMatrix, constraint);

                constraintActionData.StartToleranceAngle = ConstraintCalculator.FindRelativeAngleBetweenParts(m_ConstraintPartStartMatrix, staticPartMatrix, constraint) - originalAngle;
                constraintActionData.EndToleranceAngle = ConstraintCalculator.FindRelativeAngleBetweenParts(constraint.ConstrainedPart.Part.WorldTransform, staticPartMatrix, constraint) - originalAngle;
            }

            if (!EndToleranceCaptureDialog())
            {
                // Data for the earlier pose is put back because the user chose to redo the
                // capture.
                SetConstraintActionData(originalData);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Starts the capture for constraint tolerance on an Animated constraint.
        /// </summary>
        /// <param name="constraint">The constraint to capture the tolerance for.</param>
        private void BeginAnimatedConstraintCapture(IAnimatedConstraint constraint)
        {
            Precondition.ArgumentNotNull(constraint, "constraint");

            AnimatedConstraintActionData constraintActionData = (AnimatedConstraintActionData)m_ConstraintStep.ConstraintData[constraint];
            // The start and end times limit which parts count as part of this animation.
            List<IHierarchyPartNode> animationParts = new List<IHierarchyPartNode>(constraint.Animation.GetMovingAndConstrainedParts(constraintActionData.StartTime, constraintActionData.EndTime));
            m_InToleranceSetup = true;

            foreach (IHierarchyPartNode node in m_Context.HierarchyRoot.Enumerate(NodeCollector.Selector.PartNodes & NodeCollector.Selector.SelectedNodes))
            {
                // A single selected part outside the animation blocks the capture, and so does the
                // case where a part node in the hierarchy matches the selection flags.
                if (!animationParts.Contains(node))
                {
                    // in this case there is a selected part that isn't in our animation
                    m_InToleranceSetup = false;
                    break;
                }
            }
            // We are ok to collect for this constraint
            if (m_InToleranceSetup)
            {
                // The current animation time is the start of the tolerance range; the end time is
                // read on mouse-up.
                m_AnimatedConstraintStartCaptureTime = constraint.CurrentTime;
            }
        }

        /// <summary>
        /// Ends the capture for constraint tolerance on the animated constraint.
        /// </summary>
        /// <param name="constraint">The constraint to capture the tolerance for.</param>
        /// <returns>A value indicating whether or not the constraint tolerance capture has been completed.</returns>
        private bool EndAnimatedConstraintCapture(IAnimatedConstraint constraint)
        {
            Precondition.ArgumentNotNull(constraint, "constraint");

            AnimatedConstraintActionData constraintActionData = (AnimatedConstraintActionData)m_ConstraintStep.ConstraintData[constraint];
            IConstraintActionData originalData = constraintActionData.Clone();
            TimeSpan endTime = constraint.CurrentTime;
            // If the start and end time are the same, just return silently
            if (ConstraintCalculator.IsSimilar(endTime, m_AnimatedConstraintStartCaptureTime.Value))
            {
                return false;
            }
            m_AnimatedConstraintEndCaptureTime = endTime;

            // These times may be in either order; EnsureAnimationToleranceRangeValid swaps them if
            // the end comes first.
            constraintActionData.StartToleranceTime = m_AnimatedConstraintStartCaptureTime.Value;
            constraintActionData.EndToleranceTime = m_AnimatedConstraintEndCaptureTime.Value;

            if (!EndToleranceCaptureDialog())
            {
                SetConstraintActionData(originalData);
                return false;
            }
            return true;
        }
        #endregion
    }
}
