#region Using Directives

using System;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.Extensibility.Producer;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks.Constraints;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StepProperties;
using RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard;
using RallaLia.PKM.HierarchyTaskLinking.Task.Utilities;
using RallaLia.PKM.HierarchyTaskLinking.Task.Utilities.Constraints;
using RallaLia.PKM.UserInterface.Controls.Tasks;

#endregion
using Strings = RallaLia.PKM.HierarchyTaskLinking.Resources.Strings.String;
using static RallaLia.PKM.Framework.ObjectManagement.KnowledgeObjectContext;
using RallaLia.PKM.Framework.Utility;
using AttachDetach = RallaLia.PKM.Framework.Extensibility.Plugins.Tasks.AttachDetachStepCreator;
using MultipleChoiceQuestionStep = RallaLia.PKM.Framework.Extensibility.Plugins.Tasks.MultipleChoiceQuestionStep;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI
{
    /// <summary>
    /// A control that allows the user to define the storyboard for a task.
    /// </summary>
    internal class TaskStoryBoard : UserControl
    {
        #region Public Events

        /// <summary> 
        /// Fired when the selection has changed. 
        /// </summary>
        public event EventHandler SelectedItemsChanged;     

        /// <summary> 
        /// Fired when the selected item is updated. 
        /// </summary>
        public event EventHandler SelectedItemUpdated;

        /// <summary> 
        /// Fired when the number of items has changed. 
        /// </summary>
        public event EventHandler ItemsChanged;

        #endregion

        #region Public Members

        public IList<TaskStoryItem> SelectedItems
        {
            // A read-only wrapper over the live list, not a snapshot; its contents follow later
            // selection changes.
            get { return m_SelectedItems.AsReadOnly(); }
        }

        /// <summary>
        /// Gets the current task being worked on.
        /// </summary>
        public ITask Task
        {
            get
            {
                // Valid only after Initialize has set the task.
                Invariant.ObjectNotNull(m_Task, "m_Task");
                return m_Task;
            }
        }

        /// <summary>
        /// Gets a list of the steps currently on the storyboard. 
        /// </summary>
        public IList<TaskStoryItem> Steps
        {
            get { return m_Steps.AsReadOnly(); }
        }

        /// <summary>
        /// Determines whether the Delete Task menu item should be enabled or not.
        /// </summary>
        internal bool ShouldAllowDeleteTask
        {
            get { return m_Task != null; }
        }

        /// <summary>
        /// Determines whether the Add Step menu item should be enabled or not.
        /// </summary>
        internal bool ShouldAllowAddStep
        {
            get { return m_Task != null; }
        }

        /// <summary>
        /// Determines whether the Delete Step menu item should be enabled or not.
        /// </summary>
        internal bool ShouldAllowDeleteStep
        {
            get
            {
                Precondition.ObjectNotNull(m_SelectedItems, "m_SelectedItems");
                foreach (TaskStoryItem storyItem in m_SelectedItems)
                {
                    // The start state item can never be deleted, even as part of a
                    // multi-selection. An empty selection also disables deletion.
                    if (storyItem is TaskStartState)
                        return false;
                }

                return m_SelectedItems.Count > 0;
            }
        }

        /// <summary>
        /// Determines whether the Recapture Workspace State, Recapture Flow State, 
        /// Recapture Part Position, and Recapture Part Display menu items should be enabled or not.
        /// </summary>
        internal bool ShouldAllowManipulateStepStates
        {
            get
            {
                Precondition.ObjectNotNull(m_SelectedItems, "m_SelectedItems");

                if (m_SelectedItems.Count <= 0)
                {
                    return false;
                }

                foreach (TaskStoryItem item in m_SelectedItems)
                {
                    if (item is TaskStoryStep)
                    {
                        TaskStoryStep storyStep = item as TaskStoryStep;
                        if (!(storyStep.TaskStep is InputQuestionStep ||
                            storyStep.TaskStep is MultipleChoiceQuestionStep ||
                            storyStep.TaskStep is UnknownStep))
                        {
                            continue;
                        }
                    }
                    else if (item is TaskStartState)
                    {
                        continue;
                    }
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Determines whether the Edit Question menu item should be enabled or not.
        /// </summary>
        internal bool ShouldAllowEditQuestion
        {
            get
            {
                Precondition.ObjectNotNull(m_SelectedItems, "m_SelectedItems");

                if (m_SelectedItems.Count == 1)
                {
                    // Only a single story step holding a question step can be edited. Neither the
                    // start state nor a multi-selection qualifies.
                    if (m_SelectedItems[0] is TaskStartState)
                        return false;

                    TaskStoryStep selectedStep = m_SelectedItems[0] as TaskStoryStep;
                    Invariant.ObjectNotNull(selectedStep, "selectedStep");

                    return (selectedStep.TaskStep is MultipleChoiceQuestionStep ||
                        selectedStep.TaskStep is InputQuestionStep);
                }

                return false;
            }
        }

        /// <summary>
        /// Determines whether the Show Task Step State menu item should be enabled or not.
        /// </summary>
        internal bool ShouldAllowShowStartState
        {
            get
            {
                Precondition.ObjectNotNull(m_SelectedItems, "m_SelectedItems");

                if (m_SelectedItems.Count == 1)
                {
                    Invariant.Check(m_SelectedItems[0] is TaskStoryStep ||
                        m_SelectedItems[0] is TaskStartState, "selectedStep is not TaskStoryStep or TaskStartState");

                    // Enabled only for a single item that has a start key frame.
                    return m_SelectedItems[0].StartState != null;
                }

                return false;
            }
        }

        /// <summary>
        /// Determines whether the Clear Start State All menu items should be enabled or not.
        /// </summary>
        internal bool ShouldAllowClearStartState
        {
            get
            {
                Precondition.ObjectNotNull(m_SelectedItems, "m_SelectedItems");

                if (ShouldAllowManipulateStepStates)
                {
                    foreach (TaskStoryItem step in m_SelectedItems)
                    {
                        if (step.StartState != null)
                        {
                            return true;
                        }
                        foreach (ITaskPartsBinData binData in step.StartPartsBinState)
                        {
                            if (binData.Parts != null || binData.PartsVisibility != null)
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Scope contraint types.
        /// </summary>
        private enum ConstraintTypeIcon
        {
            /// <summary>
            /// Bolt.
            /// </summary>
            Bolt,

            /// <summary>
            /// Custom.
            /// </summary>
            Custom,

            /// <summary>
            /// Hinge.
            /// </summary>
            Hinge,

            /// <summary>
            /// Movement.
            /// </summary>
            Movement,
        }

        #region Private Members
        /// <summary>
        /// Cover for the visible workspace.
        /// </summary>
        private readonly Control m_WorkspaceCover = new System.Windows.Forms.Control();

        /// <summary>
        /// A list of steps.
        /// </summary>
        private readonly List<TaskStoryItem> m_Steps = new List<TaskStoryItem>();

        /// <summary>
        /// A list of selected steps.
        /// </summary>
        private readonly List<TaskStoryItem> m_SelectedItems = new List<TaskStoryItem>();

        /// <summary>
        /// We store a pivot point when performing a shift+click
        /// selection to perform a range selection from that point.
        /// </summary>
        private TaskStoryItem m_ShiftSelectPivot = null;

        /// <summary>
        /// The task being calibrated in this UI.
        /// </summary>
        private ITask m_Task;

        /// <summary>
        /// The context manager.
        /// </summary>
        private IKnowledgeObjectContext m_Context;

        /// <summary>
        /// The task data manager
        /// </summary>
        private ITaskDataManager m_TaskManager;

        /// <summary>
        /// The animation controller host
        /// </summary>
        private IProducerHost m_Host;

        /// <summary>
        /// The event hub key
        /// </summary>
        private object m_EventHubKey;

        /// <summary>
        /// The start state step.
        /// </summary>
        private TaskStartState m_StartState;

        /// <summary>
        /// The stored workspace state.
        /// </summary>
        private IKeyFrame m_SavedWorkspaceState;

        /// <summary>
        /// The worker for the constraint step tolerance.
        /// </summary>
        private ConstraintStepToleranceWorker m_Worker;

        /// <summary>
        /// The restore grid.
        /// </summary>
        private bool m_RestoreGrid;

        /// <summary>
        /// The restore display frame.
        /// </summary>
        private bool m_RestoreDisplayFrame;

        /// <summary>
        /// The saved vieweport size.
        /// </summary>
        private IRect2D m_OriginalVieweportSize;

        /// <summary>
        /// The constraints hidden for UI population.
        /// </summary>
        private IList<IConstraint> m_ConstraintsHiddenForUIPopulation;
        #endregion

        /// <summary>
        /// Constructor for the TaskStoryBoard.
        /// </summary>
        public TaskStoryBoard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes this object.
        /// </summary>
        /// <param name="task">The task that is being detailed in this control.</param>
        /// <param name="context">The object context manager.</param>
        /// <param name="host">The animation controller.</param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public void Initialize(ITask task, IKnowledgeObjectContext context, IProducerHost host)
        {
            Precondition.ArgumentNotNull(task, "task");
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(host, "host");
            Precondition.ObjectNotNull(context.ActiveConfiguration, "ActiveConfiguration");
            // The context must be IEventAware. Its event hub key drives the cursor, status bar,
            // refresh and context-modified events.
            Precondition.Check(context is IEventAware, "Unsupported type");
            m_Context = context;
            m_TaskManager = m_Context.ActiveConfiguration.TaskDataManager;
            m_EventHubKey = (m_Context as IEventAware).EventHubKey;
            m_Host = host;
            // All fields are set before CreateSteps, which reads each of them.
            m_Task = task;
            // Populate the list.
            CreateSteps();
        }

        /// <summary>
        /// Inserts an interaction step at the end of the scroll page.
        /// </summary>
        internal void AddNewInteractionStep()
        {
            InsertNewInteractionStep(Math.Min(m_Steps.Count, GetStepIndexAtPoint(GetFinalStepLocation()) + 1), null);
        }

        /// <summary>
        /// Inserts a new interaction step at the specified location.
        /// </summary>
        /// <param name="location">The target position.</param>
        /// <param name="targetInteractionType">Target interaction type.</param>
        internal bool InsertNewInteractionStep(Point location, string targetInteractionType)
        {
            return InsertNewInteractionStep(GetStepIndexAtPoint(location), targetInteractionType);
        }

        /// <summary>
        /// Adds a new question step.
        /// </summary>
        /// <param name="questionTypeToAdd">New question type to add.</param>
        internal void AddNewQuestionStep(QuestionType questionTypeToAdd)
        {
            InsertNewQuestionStep(Math.Min(m_Steps.Count, GetStepIndexAtPoint(GetFinalStepLocation()) + 1),
                questionTypeToAdd);
        }

        /// <summary>
        /// Inserts a new question step. 
        /// </summary>
        /// <param name="questionTypeToAdd">Question type to add.</param>
        /// <param name="location">The location.</param>
        internal void InsertNewQuestionStep(Point location, QuestionType questionTypeToAdd)
        {
            InsertNewQuestionStep(GetStepIndexAtPoint(location), questionTypeToAdd);
        }

        /// <summary>
        /// Deletes the selected task step.
        /// </summary>
        internal void DeleteConfirmedTaskStep()
        {
            DialogResult result = MessageBox.Show(
                Strings.DEL_STEP_NODE_PROMPT,
                Strings.CONFIRM_DEL,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);

            if (result == DialogResult.Yes)
            {
                // Tolerances of the selected constraint steps are reset, and their constraints
                // hidden, while those steps still exist; the deletion then disposes them.
                ResetToleranceForSelectedSteps();
                DeleteSelectedItems();
            }
        }

        /// <summary>
        /// Shows the task step state.
        /// </summary>
        /// <param name="stepStateToShow">The step state to show.</param>
        /// <param name="item"> The selected item.</param>
        internal void ShowTaskStepState(StepStateType stepStateToShow, TaskStoryItem item)
        {
            Invariant.Check(item is TaskStoryStep || item is TaskStartState,
                "Selected item must be a task story step or a task start state.");
            TaskUtilities.LockWorkspacePartsBins(m_Context.PrimaryCanvas, m_Host.CurrentSession.PartBins);
            try
            {
                // TaskStart selects the start bin data and start key frame; any other value
                // selects the end ones.
                ICollection<ITaskPartsBinData> targetBinData = stepStateToShow == StepStateType.TaskStart ?
                    item.StartPartsBinState : item.EndPartsBinState;
                IKeyFrame frame = stepStateToShow == StepStateType.TaskStart ? item.StartState : item.EndState;

                // Show the parts bin and key frame states.
                TaskUtilities.ResetPartBinStates(m_Host.CurrentSession.PartBins, targetBinData);
                Invariant.ObjectNotNull(frame, "frame");
                frame.Invoke();
                if (item is TaskStoryStep)
                {
                    // Locked assemblies are restored from the step itself, or from the task's
                    // initial list for the start state item.
                    TaskUtilities.RestoreStepLockedAssembliesState(m_Context, (item as TaskStoryStep).TaskStep);
                }
                else if (item is TaskStartState)
                {
                    TaskUtilities.RestoreLockedAssembliesState(m_Context, m_Task.InitialLockedAssemblies);
                }
                // Constraint activity is recomputed after the key frame has moved the parts.
                m_Context.ConstraintManager.RefreshConstraintsActiveState
                    (m_Context.ConstraintManager.AllEnabledConstraints);
                m_Context.ActiveAttachments.InterpretUsingCurrentLocations();
                // The bin states are applied a second time, after the frame, constraints and
                // attachments were reapplied, so the target bin state is what remains displayed.
                TaskUtilities.ResetPartBinStates(m_Host.CurrentSession.PartBins, targetBinData);

                // Refresh the display.
                TaskLinkingUtilities.InvalidateScreen(this, m_EventHubKey);
            }
            finally
            {
                TaskUtilities.UnlockWorkspacePartsBins(m_Context.PrimaryCanvas, m_Host.CurrentSession.PartBins);
            }
        }

        /// <summary>
        /// Recaptures the task step, preserving the name and instructions, and transferring the
        /// task action to the new interaction step.
        /// </summary>
        internal void ReCaptureTaskStep()
        {
            Precondition.ObjectNotNull(m_SelectedItems, "m_SelectedItems");
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.Check(m_SelectedItems.Count == 1, "More than one item is selected.");
            m_Context.RenderCanvas = m_Context.PrimaryCanvas;
            TaskStoryItem oldItem = m_SelectedItems[0];
            Invariant.ObjectNotNull(oldItem, "oldItem");
            if (oldItem is TaskStartState)
            {
                (oldItem as TaskStartState).UpdateItemFromWorkspace();
            }
            else
            {
                TaskStoryStep oldStoryStep = oldItem as TaskStoryStep;
                Invariant.ObjectNotNull(oldStoryStep, "oldStoryStep");
                Invariant.Check(!(oldStoryStep.TaskStep is MultipleChoiceQuestionStep ||
                    oldStoryStep.TaskStep is InputQuestionStep || oldStoryStep.TaskStep is UnknownStep),
                    "The selected step must be an interaction step.");

                // The old step's own location maps to its own index, so the new step is inserted
                // in front of it and the old one shifts one place right. The new start state is
                // therefore taken from the steps before the old one. On false (no match,
                // ambiguous, or another type), nothing has changed.
                if (InsertNewInteractionStep(new Point(oldStoryStep.Left, oldStoryStep.Top),
                    oldStoryStep.TaskStep.StepType))
                {
                    // The insertion above replaced the selection with the new step.
                    TaskStoryItem newItem = m_SelectedItems[0];
                    Invariant.ObjectNotNull(newItem, "newItem");
                    TaskStoryStep newStoryStep = newItem as TaskStoryStep;
                    Invariant.ObjectNotNull(newStoryStep, "newStoryStep");

                    // Name and instruction are carried over, replacing the default name given at
                    // insertion.
                    newStoryStep.TaskStep.Name = oldStoryStep.TaskStep.Name;
                    newStoryStep.TaskStep.Instruction = oldStoryStep.TaskStep.Instruction;
                    // copy actions and feedback
                    newStoryStep.TaskStep.StartAction = oldStoryStep.TaskStep.StartAction == null ? null :
                        oldStoryStep.TaskStep.StartAction.Clone();
                    newStoryStep.TaskStep.SuccessAction = oldStoryStep.TaskStep.SuccessAction == null ? null :
                        oldStoryStep.TaskStep.SuccessAction.Clone();
                    if (oldStoryStep.TaskStep.FailureActions == null)
                    {
                        newStoryStep.TaskStep.FailureActions = null;
                    }
                    else
                    {
                        // Failure actions are cloned one by one into the new step's list. The old
                        // task step is disposed by DeleteStep below, so the new step keeps no
                        // reference to its action objects.
                        foreach (ITaskAction action in oldStoryStep.TaskStep.FailureActions)
                        {
                            newStoryStep.TaskStep.FailureActions.Add(action.Clone());
                        }
                    }
                    // Annotation time.
                    // We will copy the duration here so that if the action is changed later, we will have the duration
                    // already.
                    newStoryStep.TaskStep.AutomaticAnimationDuration = oldStoryStep.TaskStep.AutomaticAnimationDuration;
                    newStoryStep.UpdateActionIcons();

                    // Go-to references must move to the new step while the old one is still in the
                    // task. DeleteStep below removes the old step from the task and disposes it.
                    m_Task.SwitchGoToActionReference(oldStoryStep.TaskStep, newStoryStep.TaskStep);

                    // Deleting after the insert leaves the new step at the old step's former
                    // index.
                    DeleteStep(oldStoryStep);
                    LayoutItems();
                    SetContextModified();
                    FireItemsChanged();
                    OnSelectedItemUpdated();
                }
            }
        }

        /// <summary>
        /// Clears the start state information of all selected steps.
        /// </summary>
        internal void ClearTaskStepStartStateAll()
        {
            Precondition.ObjectNotNull(m_SelectedItems, "m_SelectedItems");
            PreserveWorkspaceAndPartsBinAcross(
                 delegate
                 {
                     TaskStoryStep workingStep;
                     ITaskStep targetStep;
                     foreach (TaskStoryItem item in m_SelectedItems)
                     {
                         // Only story steps are allowed here; the start state item fails the
                         // check.
                         Invariant.Check(item is TaskStoryStep, "The selected step must be a task story step.");
                         workingStep = item as TaskStoryStep;
                         targetStep = workingStep.TaskStep;
                         Invariant.ObjectNotNull(targetStep, "targetStep");
                         if (targetStep.StartState != null)
                         {
                             targetStep.StartState = null;
                         }
                         Invariant.ObjectNotNull(targetStep.StartPartsBinState, "targetStep.StartPartsBinState");
                         // The start bin state becomes clones of the end bin state, so the step
                         // starts with the bins as it leaves them.
                         targetStep.StartPartsBinState.Clear();
                         foreach (ITaskPartsBinData data in targetStep.EndPartsBinState)
                         {
                             targetStep.StartPartsBinState.Add(data.Clone(true));
                         }
                         workingStep.UpdateThumbnails();
                     }
                 });
        }

        /// <summary>
        /// Saves the workspace state and render state at the widest camera view as the task start state.
        /// If the selected item is the task start state item, update task start state.
        /// If the selected item is a task step, update the task step start state.
        /// </summary>
        internal void CaptureTaskStepStartWorkspaceAll()
        {
            // Exactly one item, either a story step or the start state item.
            Precondition.Check(m_SelectedItems.Count == 1, "One and only one task step should be selected.");
            PreserveWorkspaceAndPartsBinAcross(
                 delegate
                 {
                     TaskStoryItem activeStep = m_SelectedItems[0];
                     Invariant.ObjectNotNull(activeStep, "activeStep");
                     // A missing start key frame is created and then filled from the current
                     // workspace.
                     CreateStartStateIfNoneExists(activeStep);
                     Invariant.ObjectNotNull(m_Context, "m_Context");
                     Invariant.ObjectNotNull(activeStep.StartState, "activeStep.StartState");
                     activeStep.StartState.BuildCommands(m_Context, true);
                     activeStep.StartState.BuildCommandsFromCurrentState();

                     Invariant.ObjectNotNull(m_Host, "m_Host");
                     Invariant.ObjectNotNull(m_Host.CurrentSession, "m_Host.CurrentSession");
                     Invariant.ObjectNotNull(activeStep.EndState, "activeStep.EndState");
                     // The new start state is merged with the existing end state, and the result
                     // is applied to the workspace. The end state is then rebuilt from that
                     // workspace, so it is captured after the merge.
                     IKeyFrame updatedEndState = TaskUtilities.MergeKeyFrames(m_Context, m_Host.CurrentSession.PartBins,
                         activeStep.StartState, activeStep.EndState);
                     Invariant.ObjectNotNull(updatedEndState, "updatedEndState");
                     updatedEndState.Invoke();
                     // Attachments are reinterpreted at the merged positions before the end state
                     // is rebuilt.
                     m_Context.ActiveAttachments.InterpretUsingCurrentLocations();
                     activeStep.EndState.BuildCommands(m_Context, true);
                     activeStep.EndState.BuildCommandsFromCurrentState();

                     if (activeStep is TaskStoryStep)
                     {
                         TaskStoryStep activeStoryStep = activeStep as TaskStoryStep;
                         // Currently locked assemblies are stored on the step, or on the task for
                         // the start state item.
                         activeStoryStep.TaskStep.LockedAssemblies = TaskUtilities.GetCurrentLockedAssemblies(m_Context);
                     }
                     else if (activeStep is TaskStartState)
                     {
                         TaskStartState activeStartState = activeStep as TaskStartState;
                         activeStartState.Task.InitialLockedAssemblies = TaskUtilities
                             .GetCurrentLockedAssemblies(m_Context);
                     }

                     activeStep.UpdateThumbnails();
                 });
        }

        /// <summary>
        /// Saves the render state at the wides camera view.
        /// Leaves workspace and to the parts bin state.
        /// </summary>
        internal void CaptureTaskStepStartWorkspaceView()
        {
            CaptureTaskStepWorkspaceView(false);
        }

        /// <summary>
        /// Stores the position of the selected part in the workspace.
        /// </summary>
        internal void CaptureTaskStepStartWorkspaceSelectedPartPosition()
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(m_SelectedItems, "m_SelectedItems");
            IEngine engine = m_Context.ActiveConfiguration.AnimationManager.Engine;
            Invariant.ObjectNotNull(engine, "engine");
            PreserveWorkspaceAndPartsBinAcross(
                delegate
                {
                    // Nodes are collected once, so every selected item receives the same set.
                    IHierarchyNodeCollection updatedNodes = m_Context.HierarchyRoot.Collect(
                        NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes);
                    foreach (TaskStoryItem step in m_SelectedItems)
                    {
                        CreateStartStateIfNoneExists(step);
                        // Only the start key frame gets the part transforms; the end state is left
                        // as it was.
                        engine.UpdateKeyFramePartsTransform(step.StartState, updatedNodes.Values, false);

                        step.UpdateThumbnails();
                    }
                });
        }

        /// <summary>
        /// Stores the display status of the selected part.
        /// </summary>
        internal void CaptureTaskStepStartWorkspaceSelectedPartVisibility()
        {
            CaptureTaskStepWorkspacePartVisibility(NodeCollector.Selector.SelectedNodes &
                NodeCollector.Selector.PartNodes, false);
        }

        /// <summary>
        /// Saves all flow state references.
        /// </summary>
        internal void CaptureTaskStepStartWorkspaceFlowStateReferences()
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(SelectedItems, "SelectedItems");
            IEngine engine = m_Context.ActiveConfiguration.AnimationManager.Engine;
            Invariant.ObjectNotNull(engine, "engine");
            PreserveWorkspaceAndPartsBinAcross(
               delegate
               {
                   foreach (TaskStoryItem step in m_SelectedItems)
                   {
                       CreateStartStateIfNoneExists(step);
                       // Flow state references are refreshed in both the start and the end frames.
                       engine.UpdateKeyFrameFlowStateReferences(step.StartState, false);
                       engine.UpdateKeyFrameFlowStateReferences(step.EndState, false);
                       step.UpdateThumbnails();
                   }
               });
        }

        /// <summary>
        /// Captures the start parts bin information for all selected steps.
        /// If the selected start step is the task start state, then it saves the part's current
        /// position as its task start posisition.
        /// </summary>
        /// <returns>True if successful; otherwise, false.</returns>
        internal bool CaptureTaskStepStartPartsBinAll()
        {
            Precondition.ObjectNotNull(m_SelectedItems, "m_SelectedItems");
            Precondition.Check(m_SelectedItems.Count == 1, "One and only one task step should be selected.");
            Precondition.ObjectNotNull(m_Host, "m_Host");
            Precondition.ObjectNotNull(m_Host.CurrentSession, "m_Host.CurrentSession");
            TaskStoryItem activeItem = m_SelectedItems[0];
            bool updateM_task = false;
            // For the start state item, no conflict check is made. Its end key frame also receives
            // the bin parts' transforms and visibility at the end of this method.
            if (activeItem is TaskStartState)
            {
                updateM_task = true;
            }
            else
            {
                // Code to handle step related operation
                TaskStoryStep selectedStep = activeItem as TaskStoryStep;
                Invariant.ObjectNotNull(selectedStep, "selectedStep");
                Invariant.Check(!(selectedStep.TaskStep is MultipleChoiceQuestionStep ||
                    selectedStep.TaskStep is InputQuestionStep || selectedStep.TaskStep is UnknownStep),
                    "The selected step must be an interaction step.");

                // Checks for Parts Bin conflict in the step.
                if (CheckIfBinStateConflictStep(m_Host.CurrentSession.PartBins, selectedStep))
                {
                    // A conflict between the live bins and the step's end state cancels the
                    // capture. It returns false with nothing changed.
                    MessageBox.Show(Strings.PartsBinStateConflictWithEndState, Application.ProductName, MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk);
                    return false;
                }
            }
            Invariant.ObjectNotNull(activeItem.StartPartsBinState, "selectedStep.StartPartsBinState");
            // Existing start bin data is updated field by field from the live bin of the same
            // name, and a stored bin with no live counterpart fails the invariant. With no
            // existing data, every live bin's current state is added instead.
            if (activeItem.StartPartsBinState.Count > 0)
            {
                // Update the existing start state
                TaskLinkingUtilities.PerformActionForBins(activeItem.StartPartsBinState, delegate(ITaskPartsBinData binData)
                {
                    ITaskPartsBinData newData = FindPartsBinData(binData.Name);
                    Invariant.ObjectNotNull(newData, "newData");
                    binData.CameraTransform = newData.CameraTransform;
                    binData.Parts = newData.Parts;
                    binData.PartsVisibility = newData.PartsVisibility;
                });
            }
            else
            {
                // Build a start state based on current camera properties.
                foreach (ITaskPartsBin bin in m_Host.CurrentSession.PartBins)
                {
                    activeItem.StartPartsBinState.Add(bin.CurrentState);
                }
            }
            // End bin data gets only the camera, plus the visibility of parts listed in both the
            // stored and the live bin. Parts are never added or removed.
            TaskLinkingUtilities.PerformActionForBins(activeItem.EndPartsBinState, delegate(ITaskPartsBinData binData)
            {
                ITaskPartsBinData newData = FindPartsBinData(binData.Name);
                Invariant.ObjectNotNull(newData, "newData");
                binData.CameraTransform = newData.CameraTransform;
                // The keys are copied to an array because writing through the dictionary indexer
                // while enumerating its Keys throws on .NET Framework.
                string[] keys = new string[binData.PartsVisibility.Keys.Count];
                binData.PartsVisibility.Keys.CopyTo(keys, 0);
                foreach (string partId in keys)
                {
                    if (newData.PartsVisibility.ContainsKey(partId) &&
                        binData.PartsVisibility.ContainsKey(partId))
                    {
                        // Only allow changing visibility status (for now at least).
                        binData.PartsVisibility[partId] = newData.PartsVisibility[partId];
                    }
                }
            });

            if (updateM_task)
            {
                TaskStartState activeTaskStartState = activeItem as TaskStartState;
                IEngine engine = m_Context.ActiveConfiguration.AnimationManager.Engine;
                foreach (ITaskPartsBin bin in m_Host.CurrentSession.PartBins)
                {
                    engine.UpdateKeyFramePartsTransform(activeTaskStartState.EndState, bin.Parts, false);
                    engine.UpdateKeyFramePartsVisibility(activeTaskStartState.EndState, bin.Parts, false);
                }
            }

            return true;
        }

        /// <summary>
        /// Saves the camera properties of all available bins into the task step's end bin state,
        /// leaving the start state of the task step unchanged.
        /// </summary>
        internal void CaptureTaskStepStartPartsBinView()
        {
            Precondition.ObjectNotNull(m_Host, "m_Host");
            Precondition.ObjectNotNull(m_Host.CurrentSession, "m_Host.CurrentSession");
            // Both the start and the end bin states of every selected item get the live camera
            // transform of the bin with the same name.
            PerformBinActionForSelectedSteps(delegate(ITaskPartsBinData data)
            {
                ITaskPartsBinData sourceData = FindPartsBinData(data.Name);
                Invariant.ObjectNotNull(sourceData, "binData");
                data.CameraTransform = sourceData.CameraTransform;
            }, true, true);
        }

        /// <summary>
        /// Stores the position of the selected part in the workspace.
        /// </summary>
        internal void CaptureTaskStepStartPartsBinSelectedPartPosition()
        {
            Precondition.ObjectNotNull(m_Host, "m_Host");
            Precondition.ObjectNotNull(m_Host.CurrentSession, "m_Host.CurrentSession");
            IHierarchyNodeCollection selectedNodes = m_Context.HierarchyRoot.
                Collect(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes);
            // Only start bin states change. A selected part is written only if both the stored and
            // the live bin list it, and the stored transform is a clone.
            PerformBinActionForSelectedSteps(delegate(ITaskPartsBinData data)
            {
                ITaskPartsBinData sourceData = FindPartsBinData(data.Name);
                Invariant.ObjectNotNull(sourceData, "binData");
                foreach (string partId in selectedNodes.Keys)
                {
                    if (data.Parts.ContainsKey(partId) && sourceData.Parts.ContainsKey(partId))
                    {
                        data.Parts[partId] = sourceData.Parts[partId].Clone();
                    }
                }
            }, true, false);
        }

        /// <summary>
        /// Stores the display state of the selected part.
        /// </summary>
        internal void CaptureTaskStepStartPartsBinSelectedPartVisibility()
        {
            Precondition.ObjectNotNull(m_Host, "m_Host");
            Precondition.ObjectNotNull(m_Host.CurrentSession, "m_Host.CurrentSession");
            IHierarchyNodeCollection selectedNodes = m_Context.HierarchyRoot.
                Collect(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes);
            // Visibility of selected parts is written to the start bin states first; the loop
            // below applies the same rule to the end bin states.
            PerformBinActionForSelectedSteps(delegate(ITaskPartsBinData data)
            {
                ITaskPartsBinData sourceData = FindPartsBinData(data.Name);
                Invariant.ObjectNotNull(sourceData, "binData");
                foreach (string partId in selectedNodes.Keys)
                {
                    if (data.PartsVisibility.ContainsKey(partId) && sourceData.PartsVisibility.ContainsKey(partId))
                    {
                        data.PartsVisibility[partId] = sourceData.PartsVisibility[partId];
                    }
                }
            }, true, false);
            foreach (TaskStoryItem story in m_SelectedItems)
            {
                Invariant.Check(story is TaskStoryStep || story is TaskStartState,
                    "The selected item must be a task story step or task start state.");
                ICollection<ITaskPartsBinData> source = story.EndPartsBinState;
                Action<ITaskPartsBinData> action = delegate(ITaskPartsBinData data)
                {
                    ITaskPartsBinData sourceData = FindPartsBinData(data.Name);
                    Invariant.ObjectNotNull(sourceData, "binData");
                    foreach (string partId in selectedNodes.Keys)
                    {
                        if (data.PartsVisibility.ContainsKey(partId) && sourceData.PartsVisibility.ContainsKey(partId))
                        {
                            data.PartsVisibility[partId] = sourceData.PartsVisibility[partId];
                        }
                    }
                };
                TaskLinkingUtilities.PerformActionForBins(source, action);
            }
        }

        /// <summary>
        /// Edit multiple choice and input questions in the question step.
        /// </summary>
        /// <param name="item">Task story item. Which should be Task Story Step of Question type.</param>
        internal void EditQuestionStep(TaskStoryItem item)
        {
            Precondition.ArgumentNotNull(item, "item");
            Precondition.Argument(item is TaskStoryStep, "Invalid TaskStoryStep");
            TaskStoryStep storyStep = item as TaskStoryStep;
            Precondition.Argument(storyStep.TaskStep is InputQuestionStep ||
                storyStep.TaskStep is MultipleChoiceQuestionStep, "Invalid TaskStep.");
            ITaskStep editedStep;
            if (storyStep.TaskStep is InputQuestionStep)
            {
                editedStep = ShowInputStepDialog(storyStep.TaskStep as InputQuestionStep);
            }
            else
            {
                editedStep = ShowMultipleChoiceDialog(storyStep.TaskStep as MultipleChoiceQuestionStep);
            }

            // User has not cancel the dialog, replace target step.
            if (editedStep != null)
            {
                // The multiple-choice dialog returns the original step on cancel, and the input
                // dialog returns null. Either way the current step is kept.
                storyStep.TaskStep = editedStep;
            }
        }

        /// <summary>
        /// Shows the advanced properties dialog for the selected task step.
        /// </summary>
        /// <param name="stateToShow">
        /// State of the step to show in the dialog, or null.
        /// </param>
        internal void ShowTaskStepProperties(StepStateType? stateToShow)
        {
            Precondition.Check(m_SelectedItems.Count == 1, "Invalid selection count.");
            Precondition.Check(m_SelectedItems[0] is TaskStoryStep, "Invalid selection.");
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(m_Host, "m_Host");
            Precondition.ObjectNotNull(m_EventHubKey, "m_EventHubKey");
            TaskStoryStep step = m_SelectedItems[0] as TaskStoryStep;
            ITaskStep taskStep = step.TaskStep;

            using (AdvancedPropertiesDialog dlg = new AdvancedPropertiesDialog(taskStep, m_Host, stateToShow))
            {
                dlg.Text = string.Format(AdvancedPropertiesDialog.TitleFormat, taskStep.Name);
                // Only OK marks the context modified and reports the item as updated.
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    SetContextModified();
                    OnSelectedItemUpdated();
                }
            }
        }

        /// <summary>
        /// Specifies a new tolerance for the constraint, capturing the current constraint position
        /// as tolerance for the selected task step.
        /// </summary>
        /// <param name="targetConstraint">The target constraint to update.</param>
        internal void SpecifyConstraintTolerance(IConstraint targetConstraint)
        {
            Precondition.ArgumentNotNull(targetConstraint, "targetConstraint");
            Precondition.ObjectNotNull(m_SelectedItems, "m_SelectedItems");
            Precondition.Check(m_SelectedItems.Count == 1, "Only one item should be selected.");
            TaskStoryStep selectedStep = m_SelectedItems[0] as TaskStoryStep;
            Invariant.ObjectNotNull(selectedStep, "selectedStep");
            ConstraintStep constraintStep = selectedStep.TaskStep as ConstraintStep;
            Invariant.ObjectNotNull(constraintStep, "constraintStep");
            // An animated constraint whose stored start or end time lies past the current
            // animation length is refused with a message.
            IAnimatedConstraint animatedConstraint = targetConstraint as IAnimatedConstraint;

            // Check for animated constraint step: 
            //  if the animated constraint step precedes all animations applied to the constrained item,
            //  then the step must be valid.
            if (animatedConstraint != null && !IsValidAnimatedConstraintStep(animatedConstraint, constraintStep))
            {
                MessageBox.Show(Strings.OutdatedAnimatedConstraintState, Application.ProductName, MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                return;
            }

            // The worker is held in a field so the completion handler can unhook it and release
            // it.
            m_Worker = new ConstraintStepToleranceWorker(m_Context, this, targetConstraint, constraintStep);
            m_Worker.ConstraintStepToleranceCaptured += OnConstraintStepToleranceUpdated;
            m_Worker.DoToleranceOps();
        }

        /// <summary>
        /// Shows the constraints at its original transform states.
        /// </summary>
        /// <param name="targetConstraint">The target constraint.</param>
        /// <param name="atStart">If it's at start state.</param>
        internal void ShowConstraintTolerance(IConstraint targetConstraint, bool atStart)
        {
            Precondition.ArgumentNotNull(targetConstraint, "targetConstraint");
            Precondition.ObjectNotNull(m_SelectedItems, "m_SelectedItems");
            Precondition.Check(m_SelectedItems.Count == 1, "Only one item should be selected.");
            TaskStoryStep selectedStep = m_SelectedItems[0] as TaskStoryStep;
            Invariant.ObjectNotNull(selectedStep, "selectedStep");
            ConstraintStep constraintStep = selectedStep.TaskStep as ConstraintStep;
            Invariant.ObjectNotNull(constraintStep, "constraintStep");
            TaskUtilities.LockWorkspacePartsBins(m_Context.PrimaryCanvas, m_Host.CurrentSession.PartBins);
            try
            {
                IConstraintActionData data = constraintStep.ConstraintData[targetConstraint];
                // The tolerance flag and the constraint are both made visible;
                // HideConstraintTolerance clears both.
                data.ToleranceVisible = targetConstraint.Visible = true;
                if (targetConstraint is IPhysicalConstraint)
                {
                    PhysicalConstraintActionData physicalData = (PhysicalConstraintActionData)data;
                    (targetConstraint as PhysicalConstraint).SnapConstrainedPartToInitialPosition();
                    if (!physicalData.IsDefaultDistanceTolerance)
                    {
                        (targetConstraint as PhysicalConstraint).ShowAtDistance(atStart ?
                            physicalData.StartToleranceDistance : physicalData.EndToleranceDistance);
                    }
                    else if (!physicalData.IsDefaultAngleTolerance)
                    {
                        (targetConstraint as PhysicalConstraint).ShowAtAngle(atStart ?
                            physicalData.StartToleranceAngle : physicalData.EndToleranceAngle);
                    }
                }
                else if (targetConstraint is IAnimatedConstraint)
                {
                    IAnimatedConstraint animatedConstraint = targetConstraint as IAnimatedConstraint;
                    TimeSpan animationDuration = animatedConstraint.Animation.Length;
                    AnimatedConstraintActionData animatedData = (AnimatedConstraintActionData)data;
                    TimeSpan targetTime = atStart ? animatedData.StartToleranceTime : animatedData.EndToleranceTime;
                    // The time is clamped to the animation length: a 4 s animation with a 5 s end
                    // tolerance is shown at 4 s.
                    if (targetTime > animationDuration)
                    {
                        targetTime = animationDuration;
                    }
                    animatedConstraint.ShowAtTime(m_Context, targetTime);
                }

                OnSelectedItemUpdated();
                TaskLinkingUtilities.InvalidateScreen(this, m_EventHubKey);
            }
            finally
            {
                TaskUtilities.UnlockWorkspacePartsBins(m_Context.PrimaryCanvas, m_Host.CurrentSession.PartBins);
            }
        }

        /// <summary>
        /// Hides the constrasints showed by ShowConstraintTolerance.
        /// </summary>
        /// <param name="constraint">The constraint target.</param>
        internal void HideConstraintTolerance(IConstraint constraint)
        {
            TaskStoryStep selectedStep = m_SelectedItems[0] as TaskStoryStep;
            Invariant.ObjectNotNull(selectedStep, "selectedStep");
            ConstraintStep constraintStep = selectedStep.TaskStep as ConstraintStep;
            Invariant.ObjectNotNull(constraintStep, "constraintStep");
            TaskUtilities.LockWorkspacePartsBins(m_Context.PrimaryCanvas, m_Host.CurrentSession.PartBins);
            try
            {
                // Hide any tolerance introduced for this constraint.
                IConstraintActionData data = constraintStep.ConstraintData[constraint];
                data.ToleranceVisible = constraint.Visible = false;
                TaskLinkingUtilities.InvalidateScreen(this, m_EventHubKey);
            }
            finally
            {
                TaskUtilities.UnlockWorkspacePartsBins(m_Context.PrimaryCanvas, m_Host.CurrentSession.PartBins);
            }
        }

        /// <summary>
        /// Set the current key frame as the animation and
        /// adds play animation action.
        /// </summary>
        /// <param name="isStartAnimation">
        /// if True use Start state.
        /// if False use success state
        /// </param>
        internal void SetCurrentKeyFramesAsAnimation(bool isStartAnimation)
        {
            Precondition.Check(m_SelectedItems.Count == 1, "Invalid selection count.");
            TaskStoryStep targetStep = m_SelectedItems[0] as TaskStoryStep;
            Invariant.ObjectNotNull(targetStep, "selectedStep");
            PlayAnimationAction animationAction = null;
            if (isStartAnimation)
            {
                animationAction = TransitionAnimationCreator.
                        CreateStartAnimationFromSelectedKeyFrames(this.Task.Name, targetStep.TaskStep, m_Context);
            }
            else
            {
                animationAction = TransitionAnimationCreator.
                        CreateSuccessAnimationFromSelectedKeyFrames(this.Task.Name, targetStep.TaskStep, m_Context);
            }
            
            // Null means no animation could be built, and the existing action is left as it was.
            if (animationAction != null)
            {
                if (isStartAnimation)
                {
                    // Replaces the whole start action with the animation, wrapped in a collection
                    // if required.
                    targetStep.TaskStep.StartAction = ActionCollection.
                        WrapInCollectionIfRequired(animationAction);
                }
                else
                {
                    targetStep.TaskStep.SuccessAction = ActionCollection.
                        WrapInCollectionIfRequired(animationAction);
                }
                OnSelectedItemUpdated();
            }
        }

        /// <summary>
        /// Synchronizes the controls' current selection with the provided list of items to select.
        /// </summary>
        /// <param name="itemsToSelect">
        /// A list of items that is to be selected, replacing the current selection.
        /// </param>
        internal void SynchronizeSelection(IList<TaskStoryItem> itemsToSelect)
        {
            Precondition.ArgumentNotNull(itemsToSelect, "itemsToSelect");
            // Replaces the selection and raises one change event at the end. The Shift anchor is
            // not touched.
            ClearSelection(false);
            foreach (TaskStoryItem selectedStep in itemsToSelect)
            {
                selectedStep.Selected = true;
                m_SelectedItems.Add(selectedStep);
            }

            OnSelectedItemsChanged();
        }

        /// <summary>
        /// Invokes SelectedItemUpdated event and
        /// sets the current context to "modified."
        /// </summary>
        internal  void OnSelectedItemUpdated()
        {
            if (SelectedItemUpdated != null)
            {
                SelectedItemUpdated(this, EventArgs.Empty);
            }
            // Every item update also marks the context as modified.
            SetContextModified();
        }

        #region Overrides
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The auto-scrolling state is cleared around Focus so that taking focus does not
            // scroll a child into view and move the storyboard under the mouse.
            SetScrollState(ScrollStateAutoScrolling, false);
            Focus();
            SetScrollState(ScrollStateAutoScrolling, true);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            // A click on the empty background clears the selection and the Shift anchor.
            ClearSelection(true);
            m_ShiftSelectPivot = null;
            OnSelectedItemsChanged();
            base.OnMouseClick(e);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Creates and initializes steps.
        /// </summary>
        private void CreateSteps()
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(m_Task, "m_Task");

            EventHub hub = EventHubController.Instance[m_EventHubKey];

            // Save the cursor, and set it up to a wait cursor.
            Cursor oldCursor = Cursor.Current;
            SetMouseCursor(Cursors.WaitCursor);

            // Cover the visible workspace and Lock the editing bins/assemblies to prevent users from making changes to them.
            CoverWorkspace();
            // CreateSteps locks the bins here, and BeginStepPopulation locks them again. Each lock
            // is matched by an unlock, one in EndStepPopulation and one in the finally below.
            TaskUtilities.LockWorkspacePartsBins(m_Context.PrimaryCanvas, m_Host.CurrentSession.PartBins);

            // Prepare the UI for step population.
            BeginStepPopulation();
            try
            {
                // The start state item is kept out of m_Steps. LayoutItems places the steps to the
                // right of it, and range selection never includes it.
                m_StartState = new TaskStartState();
                m_StartState.Initialize(m_Context, m_Task);
                m_StartState.Click += OnStepClicked;
                Controls.Add(m_StartState);

                // Create the steps.
                for (int i = 0; i < m_Task.StepList.Count; i++)
                {
                    // The bins are set to this step's end bin state before its storyboard item is
                    // created and initialized.
                    ITaskStep step = m_Task.StepList[i];

                    // Reset the part bin state.
                    TaskUtilities.ResetPartBinStates(m_Host.CurrentSession.PartBins, step.EndPartsBinState);

                    // Draw the steps.
                    TaskStoryStep createdStep = AddStep(step);

                    // Update the loading progress indicator.
                    float progressAmount = (float)(i + 1) / (float)(m_Task.StepList.Count);

                    // Progress is reported after each step. With 4 steps the fractions are 0.25,
                    // 0.5, 0.75 and 1, shown with the "P" percent format.
                    hub.Events[typeof(Framework.Events.UpdateStatusBar)].Invoke(this,
                        new Framework.Events.UpdateStatusBar.Arguments(
                        new Framework.Events.UpdateStatusBar.Arguments.Values(
                        string.Format(Strings.TaskLoadingProgressCaption, progressAmount.ToString("P")))));
                    // Keep the viewport at the snapshot size.
                    SetPrimaryViewportToFixedSize();
                    // Pending messages are pumped so the status bar update appears during a long
                    // load. The viewport is forced back to the snapshot size just before this.
                    N3DServices.Utilities.ApplicationHack.DoEvents();
                }

                // Restore the initial parts bin state of the task.
                if (m_Task.StepList.Count != 0)
                {
                    // The bins are only reset when at least one step was loaded; with no steps the
                    // loop never changed them.
                    TaskUtilities.ResetPartBinStates(m_Host.CurrentSession.PartBins, m_Task.InitialPartsBinState);
                }
            }
            finally
            {
                // Cleanup runs in reverse order: end population (restores viewport, constraints,
                // grid, frame and UI), report the task loaded, unlock, then uncover. Uncovering
                // reapplies the workspace state saved by CoverWorkspace.
                EndStepPopulation();
                hub.Events[typeof(Framework.Events.UpdateStatusBar)].Invoke(this,
                    new Framework.Events.UpdateStatusBar.Arguments(
                    new Framework.Events.UpdateStatusBar.Arguments.Values(Strings.TaskLoadedCaption)));
                TaskUtilities.UnlockWorkspacePartsBins(m_Context.PrimaryCanvas, m_Host.CurrentSession.PartBins);
                UncoverWorkspace();
                // Restore the cursor, which was a wait cursor.
                if (oldCursor == null)
                {
                    // SetMouseCursor rejects null, so a missing saved cursor falls back to the
                    // default one.
                    SetMouseCursor(Cursors.Default);
                }
                else
                {
                    SetMouseCursor(oldCursor);
                }
                
            }

            // Reached only when loading did not throw.
            LayoutItems();
        }

        /// <summary>
        /// Records the current system view and covers the screen with a captured image of it.
        /// </summary>
        private void CoverWorkspace()
        {
            Precondition.ObjectNotNull(m_WorkspaceCover, "m_WorkspaceCover");
            // Only one cover can be active at a time; UncoverWorkspace must have cleared the saved
            // state first.
            Precondition.Check(m_SavedWorkspaceState == null, "m_SavedWorkspaceState");
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(m_EventHubKey, "m_EventHubKey");
            Precondition.Check(m_Context.PrimaryCanvas is Control, "Canvas is not Control");
            // Records the workspace as it is now. UncoverWorkspace invokes this key frame to put
            // the workspace back after the steps have been rendered.
            m_SavedWorkspaceState = new KeyFrame(m_Context, m_EventHubKey);
            Control canvas = m_Context.PrimaryCanvas as Control;
            Invariant.ObjectNotNull(canvas, "canvas");
            m_WorkspaceCover.Size = canvas.Size;
            // The snapshot image stays on top of the canvas, so the per-step rendering underneath
            // is not seen. UncoverWorkspace disposes this image.
            m_WorkspaceCover.BackgroundImage = m_Context.PrimaryCanvas.GetSnapshot();
            canvas.Controls.Add(m_WorkspaceCover);
            m_WorkspaceCover.BringToFront();
        }

        /// <summary>
        /// Restores the system view to what it was before the cover was activated.
        /// </summary>
        private void UncoverWorkspace()
        {
            Precondition.ObjectNotNull(m_WorkspaceCover, "m_WorkspaceCover");
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(m_SavedWorkspaceState, "m_SavedWorkspaceState");
            Precondition.Check(m_Context.PrimaryCanvas is Control, "Canvas is not Control");
            // Restore, dispose and clear, in that order. Clearing lets the next CoverWorkspace
            // pass its precondition.
            m_SavedWorkspaceState.Invoke();
            m_SavedWorkspaceState.Dispose();
            m_SavedWorkspaceState = null;
            Control canvas = m_Context.PrimaryCanvas as Control;
            Invariant.ObjectNotNull(canvas, "canvas");
            canvas.Controls.Remove(m_WorkspaceCover);
            // The snapshot image was created for the cover and is released here; the cover lets go of it too, since
            // Mono still paints a removed control and a disposed image makes no brush.
            m_WorkspaceCover.BackgroundImage.Dispose();
            m_WorkspaceCover.BackgroundImage = null;
        }

        /// <summary>
        /// Asks all listening windows to either enable and disable themselves, and any events that
        /// they are listening to.
        /// </summary>
        /// <param name="enable">
        /// When true, UI enables itself and handles all its events.
        /// When false, UI disables itself and ignores all its events.
        /// </param>
        private void EnableUIAndHandleEvents(bool enable)
        {
            Precondition.ObjectNotNull(m_EventHubKey, "m_EventHubKey");
            EventHub hub = EventHubController.Instance[m_EventHubKey];
            Invariant.ObjectNotNull(hub, "hub");
            // Tells every listening window to enable or disable itself, then suspends or resumes
            // event handling to match.
            hub.Events[typeof(Framework.Events.ToggleAllControls)].Invoke(this,
               new Framework.Events.ToggleAllControls.Arguments(
               new Framework.Events.ToggleAllControls.Arguments.Values(enable)));
            if (!enable)
            {
                hub.Events[typeof(Framework.Events.SuspendHandling)].Invoke(this, null);
            }
            else
            {
                hub.Events[typeof(Framework.Events.ResumeHandling)].Invoke(this, null);
            }
        }

        /// <summary>
        /// Begin step population (hides UI elements so that we don't have to refresh them while the
        /// step positions are changed.
        /// </summary>
        private void BeginStepPopulation()
        {
            // Grid, display frame, visible constraints and viewport size are saved in fields that
            // EndStepPopulation restores. Calls must be paired and never nested: a second Begin
            // would overwrite the saved values with the hidden ones.
            Precondition.ObjectNotNull(m_Context, "m_Context");

            // Lock the editing bins/assemblies to prevent users from making changes to them.
            TaskUtilities.LockWorkspacePartsBins(m_Context.PrimaryCanvas, m_Host.CurrentSession.PartBins);

            EnableUIAndHandleEvents(false);
            IProducerHost host = m_Context.Host as IProducerHost;
            Invariant.ObjectNotNull(host, "host");
            m_RestoreGrid = host.GridVisibility;
            host.GridVisibility = false;

            m_RestoreDisplayFrame = host.DisplayFrameVisibility;
            host.DisplayFrameVisibility = false;

            // This same list is made visible again and then emptied in EndStepPopulation.
            m_ConstraintsHiddenForUIPopulation = m_Context.ConstraintManager.VisibleConstraints;
            m_Context.ConstraintManager.SetConstraintVisibility(m_ConstraintsHiddenForUIPopulation, false);

            // Save the viewport size and switch to the snapshot size.
            m_OriginalVieweportSize = m_Context.PrimaryViewport.Size;
            // Steps are rendered at TaskStoryItem.SnapshotSize, and EndStepPopulation restores the
            // saved size.
            SetPrimaryViewportToFixedSize();
        }

        /// <summary>
        /// Forces the primary viewport to become the fixed snapshot size.
        /// </summary>
        private void SetPrimaryViewportToFixedSize()
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            SetPrimaryViewportSize(N3DFactory.PrimitivesFactory.CreateRect2D(
                0, 0, TaskStoryItem.SnapshotSize.Width, TaskStoryItem.SnapshotSize.Height));
        }

        /// <summary>
        /// Sets a new resolution on the primary viewport.
        /// </summary>
        /// <param name="size">The target size.</param>
        private void SetPrimaryViewportSize(IRect2D size)
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");

            // The display stays locked while the viewport is resized, and the finally always
            // unlocks it.
            m_Context.PrimaryDisplay.LockDisplay();
            try
            {
                m_Context.PrimaryViewport.Size = size;
            }
            finally
            {
                m_Context.PrimaryDisplay.UnlockDisplay();
            }
        }

        private void EndStepPopulation()
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            IProducerHost host = m_Context.Host as IProducerHost;
            Invariant.ObjectNotNull(host, "host");
            // Restores everything BeginStepPopulation saved, then re-enables the UI and unlocks
            // the bins last.
            SetPrimaryViewportSize(m_OriginalVieweportSize);

            m_Context.ConstraintManager.SetConstraintVisibility(m_ConstraintsHiddenForUIPopulation, true);
            m_ConstraintsHiddenForUIPopulation.Clear();
            m_ConstraintsHiddenForUIPopulation = null;
            host.DisplayFrameVisibility = m_RestoreDisplayFrame;
            host.GridVisibility = m_RestoreGrid;
            EnableUIAndHandleEvents(true);
            TaskUtilities.UnlockWorkspacePartsBins(m_Context.PrimaryCanvas, m_Host.CurrentSession.PartBins);
        }

        /// <summary>
        /// Sets the cursor that should be accessible from anywhere in the UI.
        /// </summary>
        /// <param name="cursor">The target cursor.</param>
        private void SetMouseCursor(Cursor cursor)
        {
            Precondition.ArgumentNotNull(cursor, "cursor");
            Precondition.ObjectNotNull(m_EventHubKey, "m_EventHubKey");

            EventHub hub = EventHubController.Instance[m_EventHubKey];
            Invariant.ObjectNotNull(hub, "hub");
            hub.Events[typeof(Framework.Events.ChangeMouseCursor)].Invoke(this,
                new Framework.Events.ChangeMouseCursor.Arguments(
                new Framework.Events.ChangeMouseCursor.Arguments.Values(cursor)));
        }

        /// <summary>
        /// Called when a step is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnStepClicked(object sender, EventArgs e)
        {
            Precondition.ArgumentNotNull(sender, "sender");
            TaskStoryItem item = sender as TaskStoryItem;
            Invariant.ObjectNotNull(item, "item");
            UpdateSelection(item);
        }

        /// <summary>
        /// Synchronizes the list of selected steps with an item that's been clicked.
        /// </summary>
        /// <param name="item">The item that's been clicked.</param>
        private void UpdateSelection(TaskStoryItem item)
        {
            Precondition.ArgumentNotNull(item, "item");

            // If right clicking on a selected item, keep selection.
            if ((Control.MouseButtons == MouseButtons.Right) && item.Selected)
            {
                // Right-clicking an item that is already selected keeps the whole selection, so a
                // context menu applies to all of it.
                return;
            }

            // Reset the pivot if the shift key is not held down, indicating another
            // selection method is being used.
            if (m_ShiftSelectPivot == null || (Control.ModifierKeys & Keys.Shift) != Keys.Shift)
            {
                // The anchor moves to the clicked item on every click without Shift, and on a
                // Shift-click when no anchor exists. Later Shift-clicks keep it as the fixed end
                // of the range.
                m_ShiftSelectPivot = item;
            }

            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                // Shift key is held down.
                Invariant.ObjectNotNull(m_ShiftSelectPivot, "m_ShiftSelectPivot");
                if (item is TaskStartState)
                {
                    // The start state is not in m_Steps and cannot be an end of a range, because
                    // SelectRange requires both ends to be in m_Steps.
                    return;
                }
                if (m_SelectedItems.Contains(m_StartState))
                {
                    // Deselect the start state.
                    m_StartState.Selected = false;
                    m_SelectedItems.Remove(m_StartState);
                    // A selected start state is dropped. The anchor moves to the first step so the
                    // range still has a valid end.
                    m_ShiftSelectPivot = m_Steps[0];
                }
                SelectRange(m_ShiftSelectPivot, item);

                OnSelectedItemsChanged();
            }
            else if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                // Control key is held down.
                if (item is TaskStartState)
                {
                    // The start state cannot join a Ctrl multi-selection, and Ctrl-clicking a step
                    // removes it from the selection.
                    return;
                }
                if (m_SelectedItems.Contains(m_StartState))
                {
                    // Deselect the start state.
                    m_StartState.Selected = false;
                    m_SelectedItems.Remove(m_StartState);
                }
                if (m_SelectedItems.Contains(item))
                {
                    Invariant.Check(item.Selected, "Selection status not consistent");
                    m_SelectedItems.Remove(item);
                }
                else
                {
                    Invariant.Check(!item.Selected, "Selection status not consistent");
                    m_SelectedItems.Add(item);
                }

                // Flips the item's state to match the list change made just above.
                item.Selected = !item.Selected;
                OnSelectedItemsChanged();
            }
            else if (m_SelectedItems.Count != 1 || !item.Selected)
            {
                // A plain click selects only the clicked item. Clicking an item that is already
                // the sole selection changes nothing and raises no event.
                ClearSelection(true);

                item.Selected = true;
                m_SelectedItems.Add(item);

                OnSelectedItemsChanged();
            }
         
            // Only reset this item if there is nothing selected.
            if (m_SelectedItems.Count == 0)
            {
                // Ctrl-deselecting the last item leaves no anchor, so the next Shift-click starts
                // a new one.
                m_ShiftSelectPivot = null;
            }
        }

        /// <summary>
        /// Clears the selected items.
        /// </summary>
        private void ClearSelection(bool disableAutoScrollWhileClearing = false)
        {
            if (disableAutoScrollWhileClearing)
            {
                // Same as OnMouseDown: auto-scrolling is off while items are deselected, so the
                // scroll position is kept.
                SetScrollState(ScrollStateAutoScrolling, false);
            }

            // Deselect all.
            foreach (TaskStoryItem otherItem in m_SelectedItems)
                otherItem.Selected = false;

            m_SelectedItems.Clear();
            if (disableAutoScrollWhileClearing)
            {
                SetScrollState(ScrollStateAutoScrolling, true);
            }
        }

        /// <summary>
        /// Selects all the steps between item1 and item2, inclusively.
        /// </summary>
        /// <param name="item1">A start item.</param>
        /// <param name="item2">An end item.</param>
        private void SelectRange(TaskStoryItem item1, TaskStoryItem item2)
        {
            Precondition.Check(m_Steps.Contains(item1), "item1 not in collection");
            Precondition.Check(m_Steps.Contains(item2), "item2 not in collection");

            // The range covers both ends in either direction: an anchor at index 4 and a click at
            // index 1 select indexes 1 to 4.
            int from = Math.Min(m_Steps.IndexOf(item1), m_Steps.IndexOf(item2));
            int to = Math.Max(m_Steps.IndexOf(item1), m_Steps.IndexOf(item2));

            // The range replaces the selection rather than extending it.
            ClearSelection();

            // Select anything not currently selected.
            for (int index = from; index <= to; index++)
            {
                if (!m_SelectedItems.Contains(m_Steps[index]))
                {
                    m_Steps[index].Selected = true;
                    m_SelectedItems.Add(m_Steps[index]);
                }
            }
        }

        /// <summary>
        /// Delete the selected items.
        /// </summary>
        private void DeleteSelectedItems()
        {
            Precondition.ObjectNotNull(m_SelectedItems, "m_SelectedItems");
            // Deleting removes items from m_Steps only, not from m_SelectedItems, so the selection
            // can be enumerated here.
            foreach (TaskStoryItem item in m_SelectedItems)
            {
                Invariant.Check(!(item is TaskStartState), "The selected item cannot be the task start state.");
                TaskStoryStep step = item as TaskStoryStep;
                Invariant.ObjectNotNull(step, "step");
                DeleteStep(step);
            }

            LayoutItems();
            FireItemsChanged();
            // Until this call, the selection still lists the deleted and disposed items.
            ClearSelection();
            OnSelectedItemsChanged();
            SetContextModified();
        }

        /// <summary>
        /// Deletes the specified step.
        /// </summary>
        /// <param name="step">The step to delete.</param>
        private void DeleteStep(TaskStoryStep step)
        {
            Precondition.ArgumentNotNull(step, "step");
            Precondition.ObjectNotNull(m_Steps, "m_Steps");
            Precondition.ObjectNotNull(m_Task, "m_Task");

            m_Task.RemoveStep(step.TaskStep);
            // The UI item is removed only if the task actually dropped the step; otherwise the
            // storyboard keeps showing it.
            if (!m_Task.StepList.Contains(step.TaskStep))
            {
                m_Steps.Remove(step);
                // The item leaves the list and its task step is disposed. Then the control is
                // removed, unhooked and disposed.
                step.TaskStep.Dispose();

                Controls.Remove(step);
                step.Click -= OnStepClicked;
                step.Dispose();
            }
        }

        /// <summary>
        /// Returns the index of the step that the specified point is positioned on.
        /// </summary>
        /// <param name="location">The point to look at.</param>
        /// <returns>The index of the step that is at the location. If the location is out of bounds, 
        /// returns the index of the last item.</returns>
        private int GetStepIndexAtPoint(Point location)
        {
            Precondition.ArgumentNotNull(location, "location");
            Precondition.ObjectNotNull(m_Steps, "m_Steps");

            // Scans from the last step back to the first and returns the last step whose left edge
            // is at or left of X. Index 0 is returned without a test, so a point left of every
            // step gives 0, and so does an empty storyboard. Example: lefts at 140, 280 and 420
            // with X = 300 give index 1.
            int index = 0;
            if (m_Steps.Count > 0)
            {
                index = m_Steps.Count - 1;
                for (; index > 0; index--)
                {
                    if (location.X >= m_Steps[index].Left)
                    {
                        break;
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Creates the specified step, and inserts it into the step list.
        /// </summary>
        /// <param name="step">The step to add.</param>
        private void CreateAndInsertUIStep(ITaskStep step)
        {
            Precondition.ArgumentNotNull(step, "step");
            Precondition.ObjectNotNull(m_Task, "m_Task");
            Precondition.Check(m_Task.StepList.Contains(step), "step not in task's step list");

            // The UI item is created in population mode, at the snapshot size with the UI
            // disabled.
            BeginStepPopulation();
            TaskStoryStep createdStep = null;
            try
            {
                createdStep = AddStep(step);
            }
            finally
            {
                EndStepPopulation();
            }
            LayoutItems();
            SetContextModified();

            // The new item becomes the only selection.
            ClearSelection();
            m_SelectedItems.Add(createdStep);
            createdStep.Selected = true;
            OnSelectedItemsChanged();
        }

        /// <summary>
        /// Inserts an interaction step at the specified position.
        /// </summary>
        /// <param name="stepIndexToInsert">The index of the step to insert the new interaction step into.</param>
        private bool InsertNewInteractionStep(int stepIndexToInsert, string targetInteractionType)
        {
            Precondition.ObjectNotNull(m_Task, "m_Task");
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(m_TaskManager, "m_TaskManager");

            int startIndex = -1;
            int endIndex = -1;

            // If this is not the first step, we will get the end state of the previous step..
            if (stepIndexToInsert > 0)
            {
                // Both indexes start at the step just before the insert point. endIndex then walks
                // back to the nearest step that uses the parts bin, which supplies the start bin
                // state. If it reaches -1, the task's initial bin state is used instead.
                startIndex = endIndex = stepIndexToInsert - 1;
                TaskStoryStep storyStep = m_Steps[endIndex] as TaskStoryStep;
                while (!storyStep.TaskStep.IsUsingPartsBin)
                {
                    endIndex--;
                    if (endIndex < 0)
                        break;
                    storyStep = m_Steps[endIndex] as TaskStoryStep;
                }
                // startIndex walks back past question steps to the nearest other step, whose end
                // key frame becomes the new step's start state. If it reaches -1, the task's start
                // state is used. Example: with steps [A, question Q] and an insert at index 2,
                // startIndex goes from 1 to 0, so A's end state is used.
                storyStep = m_Steps[startIndex] as TaskStoryStep;
                while (storyStep.TaskStep is MultipleChoiceQuestionStep ||
                    storyStep.TaskStep is InputQuestionStep)
                {
                    startIndex--;
                    if (startIndex < 0)
                        break;
                    storyStep = m_Steps[startIndex] as TaskStoryStep;
                }
            }

            // We will use the end state of the previous step as our new step's starting state.
            IKeyFrame startState = startIndex >= 0 ? m_Steps[startIndex].EndState : m_Task.StartState;
            Invariant.ObjectNotNull(startState, "startState");

            // We will use the full workspace as the final state.
            IKeyFrame endState = this.GetWorkspaceKeyFrame();
            Invariant.ObjectNotNull(endState, "endState");

            // We will use the ending bin state of the previous step's bin state as our start state bin state.
            ICollection<ITaskPartsBinData> startPartsBinState = endIndex >= 0 ?
                m_Steps[endIndex].EndPartsBinState : m_Task.InitialPartsBinState;
            Invariant.ObjectNotNull(startPartsBinState, "startPartsBinState");

            // We will simply capture the entire bin. Let the task step creator figure out what parts are required.
            ICollection<ITaskPartsBin> currentPartBins = m_Host.CurrentSession.PartBins;
            //We will use the bin states as our final bin state.
            ICollection<ITaskPartsBinData> endPartsBinState =
                new List<ITaskPartsBinData>();
            foreach (ITaskPartsBin bin in currentPartBins)
            {
                endPartsBinState.Add(bin.CurrentState);
            }

            // Capture any currently locked assemblies.
            IEnumerable<string> lockedAssemblies = TaskUtilities.GetCurrentLockedAssemblies(m_Context);

            // Transfer it all.
            {
                bool multipleActionFound = false;
                List<ITaskStep> matchedSteps = new List<ITaskStep>();
                try
                {
                    // Every registered creator gets the same start and end states, and exactly one
                    // of them must return a step. A second non-null result stops the loop and
                    // counts as ambiguous, so nothing is inserted.
                    for (int i = 0; i < m_TaskManager.StepCreators.Count; i++)
                    {
                        ITaskStep step = m_TaskManager.StepCreators[i].CreateStep(startState, endState, startPartsBinState,
                           endPartsBinState);
                        if (step != null)
                        {
                            if (matchedSteps.Count == 0)
                            {
                                matchedSteps.Add(step);
                            }
                            else
                            {
                                multipleActionFound = true;
                                break;
                            }
                        }
                    }
                }
                catch (AttachDetach.MixedAttachDetachActionsException)
                {
                    // Detects the exception where an attach detach step creator
                    // finds a mixed attach and detach action.
                    // Flags an error for the user to adjust before recapturing.
                    multipleActionFound = true;
                }
                
                // Sort the steps, as flow changes may have influenced the creation order in the steps.
                matchedSteps.Sort(new TaskStepComparer());

                // A mixed attach/detach capture is caught above and reported with the same warning
                // as two matching creators. The author has to change the workspace and capture
                // again.
                if (multipleActionFound)
                {
                    MessageBox.Show(Strings.MultipleInteractionStepWarning, Application.ProductName, MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                }
                else if (matchedSteps.Count == 0)
                {
                    MessageBox.Show(Strings.IncorrectInteractionStepWarning, Application.ProductName, MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                }
                else if (matchedSteps.Count == 1)
                {
                    ITaskStep insertedStep = matchedSteps[0];
                    Invariant.ObjectNotNull(insertedStep, "step");
                    // An empty target type accepts whatever type was detected. Recapture passes
                    // the old step's type, so a capture that now detects another interaction is
                    // refused. It shows a warning, returns false and leaves the old step in place.
                    if (string.IsNullOrEmpty(targetInteractionType) ||
                        insertedStep.StepType == targetInteractionType)
                    {
                        // An end state supplied by the creator is kept. Otherwise the step gets a
                        // clone of the workspace snapshot rather than the endState object itself.
                        if (insertedStep.EndState == null)
                        {
                            insertedStep.EndState = endState.Clone();
                        }
                        // The start key frame is built from the preceding step's end state and the
                        // new end state, not from the live workspace.
                        insertedStep.StartState = TaskUtilities.BuildDefaultStepStartState(m_Context,
                            m_Host.CurrentSession.PartBins, startState,
                            insertedStep.EndState);
                        // The step stores clones of the collected bin states, not the objects the
                        // bins returned.
                        insertedStep.EndPartsBinState = new List<ITaskPartsBinData>();
                        foreach (ITaskPartsBinData binData in endPartsBinState)
                        {
                            insertedStep.EndPartsBinState.Add(binData.Clone(false));
                        }
                        insertedStep.StartPartsBinState = TaskUtilities.BuildDefaultStepPartsBinStartState(
                            startPartsBinState, insertedStep.EndPartsBinState);
                        insertedStep.LockedAssemblies = lockedAssemblies;

                        Invariant.ObjectNotNull(insertedStep, "step");
                        // The step must be in the task's list before CreateAndInsertUIStep runs.
                        // That method's preconditions require it, and AddStep places the UI item
                        // at the step's index in that list.
                        m_Task.AddStep(insertedStep, stepIndexToInsert);
                        if (insertedStep.Name == null || insertedStep.Name == string.Empty)
                        {
                            // Step numbers are one-based: inserting at index 2 names the step as
                            // number 3.
                            insertedStep.Name = string.Format(Strings.
                                NewTaskStepFormat, stepIndexToInsert + 1);
                        }
                        // Proceed to insert the step.
                        stepIndexToInsert++;
                        // CreateAndInsertUIStep leaves the new item as the only selection.
                        // ReCaptureTaskStep reads it back from m_SelectedItems[0].
                        CreateAndInsertUIStep(insertedStep);
                        return true;
                    }
                    MessageBox.Show(Strings.IncorrectRecaptureStepWarning, Application.ProductName, MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                }
                return false;
            }
        }

        /// <summary>
        /// Inserts a new question step at the selected index.
        /// </summary>
        /// <param name="stepIndexToInsert">Step index to insert.</param>
        /// <param name="questionTypeToAdd">The question type to add.</param>
        private void InsertNewQuestionStep(int stepIndexToInsert, QuestionType questionTypeToAdd)
        {
            ITaskStep insertedStep;
            if (questionTypeToAdd == QuestionType.Input)
            {
                insertedStep = ShowInputStepDialog(null);
            }
            else
            // Other wise it's multiple choice.
            {
               insertedStep = ShowMultipleChoiceDialog(null);
            }
            // A cancelled dialog adds nothing.
            if (insertedStep != null)
            {
                // The default question name replaces any name the dialog produced.
                insertedStep.Name = Strings.DefaultQuestionStepName;
                Invariant.ObjectNotNull(m_Task, "m_Task");
                // The step is added to the task before CreateAndInsertUIStep, which requires it to
                // be there.
                m_Task.AddStep(insertedStep, stepIndexToInsert);
                // For Multiple choice question, add a default inlinefeedback
                // and an all correct dialog.
                if (insertedStep is MultipleChoiceQuestionStep)
                {
                    // A new multiple-choice step gets an inline feedback failure action with
                    // AllAnswers set to false.
                    insertedStep.FailureActions.Add(
                        ActionCollection.WrapInCollectionIfRequired(new InlineFeedbackAction(insertedStep)
                        {
                            AllAnswers = false
                        })
                        );
                }
                CreateAndInsertUIStep(insertedStep);
            }
        }

        /// <summary>
        /// Adds a step to the storyboard.
        /// </summary>
        /// <param name="step">The new task step.</param>
        private TaskStoryStep AddStep(ITaskStep step)
        {
            Precondition.ArgumentNotNull(step, "step");
            Precondition.ObjectNotNull(m_Task, "m_Task");
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.Check(m_Task.StepList.Contains(step), "Step not added");

            // m_Steps mirrors the task's step order, so the UI item is inserted at the step's
            // index in the task list. The step must already be in the task, as the precondition
            // requires.
            TaskStoryStep uiStep = new TaskStoryStep();
            uiStep.Initialize(m_Context, step);
            uiStep.Click += OnStepClicked;
            Controls.Add(uiStep);

            // Insert into UI.
            m_Steps.Insert(m_Task.StepList.GetIndexOf(step), uiStep);

            // Raised once per step, so loading a task raises ItemsChanged once for every step.
            FireItemsChanged();
            return uiStep;
        }

        /// <summary>
        /// Takes a snapshot of the current working workspace.
        /// </summary>
        /// <returns>The current working workspace.</returns>
        private IKeyFrame GetWorkspaceKeyFrame()
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.Check(m_Context is IEventAware, "Unsupported type");

            return new KeyFrame(m_Context, (m_Context as IEventAware).EventHubKey);
        }

        /// <summary>
        /// Notifies interested listeners that the number of selected items has changed.
        /// </summary>
        private void OnSelectedItemsChanged()
        {
            if (SelectedItemsChanged != null)
            {
                SelectedItemsChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Notifies interested listens that the number of items in the step list has changd.
        /// </summary>
        private void FireItemsChanged()
        {
            if (ItemsChanged != null)
            {
                ItemsChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called when a key is pressed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Delete key deletes selection.
            if (e.KeyCode == Keys.Delete && ShouldAllowDeleteStep)
            {
                DeleteConfirmedTaskStep();
            }
        }

        /// <summary>
        /// Indicate the contexts has been modified and
        /// triggers RefreshUserInterface event.
        /// </summary>
        private void SetContextModified()
        {
            Invariant.ObjectNotNull(m_EventHubKey, "m_EventHubKey");
            Invariant.ObjectNotNull(m_Context, "m_Context");
            EventHub hub = EventHubController.Instance[m_EventHubKey];
            Invariant.ObjectNotNull(hub, "hub");
            // Marks this context modified, then asks all UI to refresh.
            hub.Events[typeof(Framework.Events.ContextModified)].Invoke(this,
                new Framework.Events.ContextModified.Arguments(
                new Framework.Events.ContextModified.Arguments.Values(m_Context, true)));
            hub.Events[typeof(Framework.Events.RefreshUserInterface)].Invoke(this,
                new Framework.Events.RefreshUserInterface.Arguments(
                new Framework.Events.RefreshUserInterface.Arguments.Values())
                );
        }

        /// <summary>
        /// Shows the multiple choice dialog tool.
        /// Create a new multiple choice question step if the step param is null.
        /// </summary>
        /// <param name="step">Any multiple choice question step. Null will create a new step.</param>
        private MultipleChoiceQuestionStep ShowMultipleChoiceDialog(MultipleChoiceQuestionStep step)
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");

            MultipleChoiceQuestionEditor questionEditor = new MultipleChoiceQuestionEditor();

            if (step == null)
            {
                questionEditor.Step = new MultipleChoiceQuestionStep(m_Context);
                questionEditor.Text = MultipleChoiceQuestionEditor.
                    InsertMultipleChoiceQuestionTitle;
            }
            // Update multiple choice question, retain history value.
            else
            {
                questionEditor.Step = step;
                // The title shows the step's one-based position in the task.
                questionEditor.Text = string.Format(MultipleChoiceQuestionEditor.
                    EditMultipleChoiceQuestionTitleFormat,
                    m_Task.StepList.GetIndexOf(step) + 1, step.Name);
            }

            questionEditor.PreviewButtonClicked += OnMultipleChoiceQuestionPreview;
            bool modified = questionEditor.ShowDialog() == DialogResult.OK;

            if (modified)
            {
                SetContextModified();
            }

            // On cancel the passed step is returned unchanged, which is null when creating.
            return modified ? questionEditor.Step : step;
        }

        /// <summary>
        /// Preview multiple choice question dialog.
        /// </summary>
        /// <param name="sender">Preview button clicked sender.</param>
        /// <param name="args">Preview event argument.</param>
        private void OnMultipleChoiceQuestionPreview(object sender, MultipleChoiceQuestionEditor.PreviewEventArgs args)
        {
            Precondition.ArgumentNotNull(args, "args");
            MultipleChoiceQuestionStep editedStep = args.Step;
            UserInterface.Controls.Tasks.MultipleChoiceQuestionDialog dialog =
                new UserInterface.Controls.Tasks.MultipleChoiceQuestionDialog(editedStep.DialogSize,
                editedStep.DialogSplitterDistance, editedStep.EnsureCorrectNumberSelected);
            MultipleChoiceQuestionDialogController dialogController = new MultipleChoiceQuestionDialogController(
                dialog, editedStep);
            RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.DialogDisplayMode displayMode =
                RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.DialogDisplayMode.Initial;

            if (dialogController.ShowDialog(this, displayMode) == DialogResult.OK)
            {
                editedStep.DialogSize = dialog.Size;
                editedStep.DialogSplitterDistance = dialog.SplitterDistance;
            }
        }

        /// <summary>
        /// Shows input step dialog.
        /// If the provided task step is null, the dialog will create a new input step.
        /// Else the provided taskstep must be an input task step.
        /// </summary>
        /// <param name="step">Can be null to create a new step. Otherwise must be input step.</param>
        /// <returns> created task step. Null if the user cancels.</returns>
        private InputQuestionStep ShowInputStepDialog(InputQuestionStep step)
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            InputQuestionDialog dlg = new InputQuestionDialog();
            InputQuestionStep newStep = null;
            // Edit correct answer.
            if (step != null)
            {
                dlg.Question = step.Question;
                //Trim the step answer to allow the blind entry of default quote characters.
                dlg.Answer = step.Answer.Trim();
                newStep = step;
            }
            else
            {
                newStep = new InputQuestionStep(m_Context);
            }

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                newStep.Question = dlg.Question;
                newStep.Answer = dlg.Answer.Trim();
                SetContextModified();
            }
            else
            {
                // Cancel returns null, even when an existing step was passed in.
                newStep = null;
            }
            return newStep;
        }

        /// <summary>
        /// Determines whether the selection contains a step that does not have any action.
        /// Question steps do not have actions.
        /// </summary>
        /// <returns>True if the selection contains a step that does not have an action;
        /// otherwise, false.</returns>
        private bool SelectionContainsNonActionStep()
        {
            foreach (TaskStoryItem story in this.SelectedItems)
            {
                // The start state item is never counted as a non-action step.
                if (story is TaskStoryStep)
                {
                    if ((story as TaskStoryStep).TaskStep is InputQuestionStep ||
                        (story as TaskStoryStep).TaskStep is MultipleChoiceQuestionStep)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Captures the task step workspace view.
        /// </summary>
        /// <param name="ignoreStartState">
        /// A Boolean value indicating whether the workspace view is viewed as start state.</param>
        private void CaptureTaskStepWorkspaceView(bool ignoreStartState)
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(m_SelectedItems, "m_SelectedItems");
            IEngine engine = m_Context.ActiveConfiguration.AnimationManager.Engine;
            Invariant.ObjectNotNull(engine, "engine");
            PreserveWorkspaceAndPartsBinAcross(
                delegate
                {
                    // Camera views are read once, so every selected item receives the same views.
                    ICameraPropertiesDictionary properties = engine.GetCurrentCameraViews();
                    foreach (TaskStoryItem step in m_SelectedItems)
                    {
                        Invariant.Check((step is TaskStoryStep || step is TaskStartState),
                            "The selected item must be a task story step or task start state.");
                        // When ignoreStartState is true, only the end frame is updated and no
                        // start frame is created.
                        if (!ignoreStartState)
                        {
                            CreateStartStateIfNoneExists(step);
                            engine.UpdateKeyFrameCamera(properties, step.StartState, false);
                        }
                        engine.UpdateKeyFrameCamera(properties, step.EndState, false);

                        step.UpdateThumbnails();
                    }
                });
        }

        /// <summary>
        /// Captures selected part visibility.
        /// </summary>
        /// <param name="selector">
        /// The target selection node collector. It determines part id that should be included.
        /// </param>
        /// <param name="ignoreStartState">
        /// A Boolean value indicating whether the part visibility is added at the end animation at the end state.
        /// </param>
        private void CaptureTaskStepWorkspacePartVisibility(IHierarchyNodeSelector selector, bool ignoreStartState)
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(this.SelectedItems, "SelectedItems");
            IEngine engine = m_Context.ActiveConfiguration.AnimationManager.Engine;
            Invariant.ObjectNotNull(engine, "engine");
            PreserveWorkspaceAndPartsBinAcross(
               delegate
               {
                   IHierarchyNodeCollection parts = m_Context.HierarchyRoot.Collect(selector);
                   foreach (TaskStoryItem item in m_SelectedItems)
                   {
                       if (!ignoreStartState)
                       {
                           CreateStartStateIfNoneExists(item);
                           // Visibility of the collected parts is written to the start frame and
                           // then to the end frame.
                           engine.UpdateKeyFramePartsVisibility(item.StartState, parts.Values, true);
                       }
                       engine.UpdateKeyFramePartsVisibility(item.EndState, parts.Values, true);
                       item.UpdateThumbnails();
                   }
               });
        }

        /// <summary>
        /// Preserves the workspace and part bin. Used to execute actions maniplulating parts bins
        /// and workspace state.
        /// </summary>
        /// <param name="action">Action to perform.</param>
        private void PreserveWorkspaceAndPartsBinAcross(RallaLia.Extensibility.Action action)
        {
            IKnowledgeObjectContext context = m_Context;
            Precondition.ObjectNotNull(context, "context");
            IProducerHost host = m_Host;
            Precondition.ObjectNotNull(host, "host");
            ISession currentSession = host.CurrentSession;
            Precondition.ObjectNotNull(currentSession, "currentSession");
            ICollection<ITaskPartsBin> partBins = currentSession.PartBins;
            Precondition.ObjectNotNull(partBins, "partBins");
            // Each link of the host, session and bin chain is checked before the action runs.
            TaskUtilities.PreserveWorkspaceAndPartsBinAcross(context, partBins, true, action);
        }

        /// <summary>
        /// Called when the constraint step tolerance has been updated.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="unused">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnConstraintStepToleranceUpdated(object sender, EventArgs unused)
        {
            Invariant.ObjectNotNull(m_Worker, "m_Worker");
            TaskUtilities.LockWorkspacePartsBins(m_Context.PrimaryCanvas, m_Host.CurrentSession.PartBins);
            try
            {
                // Unhooks and releases the worker, so a later tolerance capture starts with a new
                // one.
                m_Worker.ConstraintStepToleranceCaptured -= OnConstraintStepToleranceUpdated;
                // Release the worker.
                m_Worker = null;
                OnSelectedItemUpdated();
                TaskLinkingUtilities.InvalidateScreen(this, m_EventHubKey);
            }
            finally
            {
                TaskUtilities.UnlockWorkspacePartsBins(m_Context.PrimaryCanvas, m_Host.CurrentSession.PartBins);
            }
        }

        /// <summary>
        /// Resets the tolerance for selected steps.
        /// </summary>
        private void ResetToleranceForSelectedSteps()
        {
            TaskUtilities.LockWorkspacePartsBins(m_Context.PrimaryCanvas, m_Host.CurrentSession.PartBins);
            try
            {
                ConstraintStep constraintStep;
                foreach (TaskStoryItem item in m_SelectedItems)
                {
                    if (item is TaskStoryStep && (item as TaskStoryStep).TaskStep is ConstraintStep)
                    {
                        constraintStep = (item as TaskStoryStep).TaskStep as ConstraintStep;

                        foreach (KeyValuePair<IConstraint, IConstraintActionData> data in constraintStep.ConstraintData)
                        {
                            // Only tolerances that differ from the default are reset, but every
                            // constraint of the step is hidden.
                            if (!data.Value.IsDefaultTolerance)
                            {
                                data.Value.ResetDefaultTolerance();
                            }
                            data.Key.Visible = false;
                        }
                    }
                }

                OnSelectedItemUpdated();
                TaskLinkingUtilities.InvalidateScreen(this, m_EventHubKey);
            }
            finally
            {
                TaskUtilities.UnlockWorkspacePartsBins(m_Context.PrimaryCanvas, m_Host.CurrentSession.PartBins);
            }
        }

        /// <summary>
        /// Determines whether the animated constraint step is value.
        /// A valid animated constraint step requires its end time being valid, 
        /// which must be no greater than the animation's length.
        /// </summary>
        /// <param name="constraint">The target animated constraint.</param>
        /// <param name="step">The constraint step.</param>
        /// <returns>
        /// True if it's valid; otherwise, false.
        /// </returns>
        private static bool IsValidAnimatedConstraintStep(IAnimatedConstraint constraint, ConstraintStep step)
        {
            Precondition.ArgumentNotNull(constraint, "constraint");
            Precondition.ArgumentNotNull(step, "step");
            AnimatedConstraintActionData data = step.ConstraintData[constraint] as AnimatedConstraintActionData;
            Invariant.ObjectNotNull(data, "data");
            TimeSpan animationDuration = constraint.Animation.Length;
            // Both times must lie within the length: with a 3 s animation, StartTime 1 s and
            // EndTime 3.5 s give false.
            return data.StartTime <= animationDuration && data.EndTime <= animationDuration;
        }

        /// <summary>
        /// Determines whether the SelectedItems contains part bins or not.
        /// </summary>
        /// <returns>
        /// True if SelectedItems contains part bins; otherwise, false.
        /// </returns>
        private bool SelectedItemsHasPartsBins()
        {
            foreach (TaskStoryItem item in SelectedItems)
            {
                // False as soon as one selected item has no start bin data. An empty selection
                // gives true.
                if (item.StartPartsBinState.Count == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Determines whether the bins has the item match the delegate.
        /// </summary>
        /// <param name="bins">Parts Bins.</param>
        /// <param name="match">Delegate to match.</param>
        /// <returns>True if parts bins has matched object; otherwise, false.</returns>
        private bool PerformCheckForCurrentBins(ICollection<ITaskPartsBin> bins, Predicate<ITaskPartsBin> match)
        {
            Precondition.ArgumentNotNull(bins, "bins");
            Precondition.ArgumentNotNull(match, "match");
            foreach (ITaskPartsBin bin in bins)
            {
                // True on the first matching bin; no bins gives false.
                if (match(bin))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Performs the bin action for selected steps.
        /// </summary>
        /// <param name="action">The action to perform.</param>
        /// <param name="processStartState">Indicates whether to change the start parts bin state.</param>
        /// <param name="processEndState">Indicates whether to change the end parts bin state.</param>
        private void PerformBinActionForSelectedSteps(Action<ITaskPartsBinData> action,
            bool processStartState, bool processEndState)
        {
            Precondition.ArgumentNotNull(action, "action");
            foreach (TaskStoryItem item in SelectedItems)
            {
                Invariant.Check(item is TaskStoryStep || item is TaskStartState,
                    "The item must be a task story step or task start state.");
                // The same action is applied to the start bins, the end bins, or both, for each
                // selected item.
                if (processStartState)
                {
                    TaskLinkingUtilities.PerformActionForBins(item.StartPartsBinState, action);
                }
                if (processEndState)
                {
                    TaskLinkingUtilities.PerformActionForBins(item.EndPartsBinState, action);
                }
            }
        }

        /// <summary>
        /// Checks if bin state conflict step.
        /// </summary>
        /// <param name="bins">Parts Bins.</param>
        /// <param name="item">TaskStorySelection Box.</param>
        /// <returns>True if the part number and the parts bin number conflicts; otherwise, false.</returns>
        private bool CheckIfBinStateConflictStep(ICollection<ITaskPartsBin> bins, TaskStoryStep item)
        {
            Precondition.ArgumentNotNull(bins, "bins");
            Precondition.ArgumentRange(bins.Count > 0, "bins");
            Precondition.ArgumentNotNull(item, "item");
            // Only attach/detach steps are checked; any other step never conflicts. The first
            // conflicting part returns true.
            AttachDetachStep step = item.TaskStep as AttachDetachStep;

            if (step != null)
            {
                foreach (string partID in step.Parts.Keys)
                {
                    IHierarchyPartNode partNode = m_Context.KnowledgeObject.AvailableParts[partID] as IHierarchyPartNode;

                    // For an attach step, every part must already be in the workspace, and one
                    // missing part is a conflict.
                    if (step.ActionType == StepType.Attach)    // Attach Step.
                    {
                        //Attaching an attached part must not conflict with the parts bin state.
                        if (m_Context.PrimaryCanvas.TargetWorkspace.Contains(partNode.Part))
                        {                            
                            continue;
                        }                        
                        else
                        {
                            return true;                            
                        }
                    }
                    //Detach Step.
                    IAttachRelationship attachRelationship = step.GetRegisteredRelationship(partNode);
                    if (attachRelationship != null)
                    {
                        // A part with a registered relationship that came out of a bin conflicts
                        // only if it is already in the workspace.
                        if (IsPartComingFromBin(item, partNode.ID))
                        {
                            if (!m_Context.PrimaryCanvas.TargetWorkspace.Contains(partNode.Part))
                            {
                                continue;
                            }
                            else
                            {
                                return true;
                            }
                        }
                        // Otherwise the part conflicts when it is in the workspace at the position
                        // its relationship gives it: the parent's world transform combined with
                        // the relative child transform.
                        IMatrix4x4 parentWorldTransform =
                                    MathLibrary.CalculateWorldTransform(attachRelationship.Parent.WorldTransform,
                                    attachRelationship.RelativeChildTransform);
                        if (!m_Context.PrimaryCanvas.TargetWorkspace.Contains(partNode.Part) ||
                            !MathLibrary.IsMatrixSimilar(parentWorldTransform, partNode.Part.WorldTransform))
                        {
                            continue;
                        }
                        else
                        {
                            return true;
                        }
                    }

                    IAttachRelationship primaryAttachRelationship =
                        m_Context.PrimaryAttachRelationships.GetPrimaryRelationshipByChild(partNode.Part);

                    // A part with no primary attachment, whose end position equals its home
                    // location and that did not come from a bin, conflicts only when it is both at
                    // home and in the workspace.
                    if (primaryAttachRelationship == null)  // Detaching a non-attached part.
                    {
                        bool matchCurrentState = MathLibrary.IsMatrixSimilar(
                            item.TaskStep.EndState.NodeStates[partNode.ID].WorldTransformation, 
                            partNode.Part.WorldHomeLocation);
                      
                        if(matchCurrentState && !IsPartComingFromBin(item, partNode.ID))
                        {
                            if (!MathLibrary.IsMatrixSimilar(partNode.Part.WorldHomeLocation, partNode.Part.WorldTransform) 
                                || !m_Context.PrimaryCanvas.TargetWorkspace.Contains(partNode.Part))
                            {
                                continue;
                            }
                            else
                            {
                                return true;
                            }
                        }                        
                    }
                    // Any other part conflicts when it is in the workspace.
                    if (m_Context.PrimaryCanvas.TargetWorkspace.Contains(partNode.Part))
                    {
                        return true;
                    }
                }
            }
            return false;    
        }

        /// <summary>
        /// Determines whether the part is coming from bin.
        /// </summary>
        /// <param name="step">Target step.</param>
        /// <param name="partId">Part Id.</param>
        /// <returns>True if the part id is coming from bin; otherwise, false.</returns>
        private bool IsPartComingFromBin(TaskStoryStep step, string partId)
        {
            Precondition.ArgumentNotNull(step, "step");
            Precondition.ArgumentNotNull(partId, "partId");
            Precondition.ArgumentNotEmpty(partId, "partId");
            int stepIndex = this.Steps.IndexOf(step);
            Invariant.Check(stepIndex >= 0, "The step index is out of range.");
            // The first step looks at the task's initial bin state, and any later step at the
            // previous step's end bin state. A part listed in any bin counts as coming from a bin.
            ICollection<ITaskPartsBinData> previousEndPartsBinState = stepIndex == 0 ?
                    this.Task.InitialPartsBinState : this.Steps[stepIndex - 1].EndPartsBinState;
            Invariant.ObjectNotNull(previousEndPartsBinState, "previousEndPartsBinState");
            foreach (ITaskPartsBinData data in previousEndPartsBinState)
            {
                if (data.Parts.ContainsKey(partId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the task data of the specific name.
        /// </summary>
        /// <param name="name">Parts bin name.</param>
        /// <returns>
        /// Task parts bin data.
        /// If not found, null.
        /// </returns>
        private ITaskPartsBinData FindPartsBinData(string name)
        {
            Precondition.ObjectNotNull(m_Host, "m_Host");
            Precondition.Check(!string.IsNullOrEmpty(name), "Parts bin name cannot be null nor empty.");
            Invariant.ObjectNotNull(m_Host.CurrentSession, "m_Host.CurrentSession");
            foreach (ITaskPartsBin bin in m_Host.CurrentSession.PartBins)
            {
                // An exact, case-sensitive match; the first bin with that name wins.
                if (bin.BinName.Equals(name))
                {
                    return bin.CurrentState;
                }
            }
            return null;
        }

        #region Transitional Animation Tool
        /// <summary>
        /// Removes all previously inserted transitional animation tools.
        /// </summary>
        private void RemoveAllTransitionalAnimationTool()
        {
            // The children are copied to an array first, because removing from Controls while
            // enumerating it would change the collection being enumerated.
            Control[] childrens = new Control[this.Controls.Count];
            this.Controls.CopyTo(childrens, 0);
            foreach (Control ctrl in childrens)
            {
                if (ctrl is TransitionalAnimationTool)
                {
                    this.Controls.Remove(ctrl);
                    ctrl.MouseClick -= TransitionalAnimationToolMouseClick;
                    ctrl.Dispose();
                }
            }
        }
        /// <summary>
        /// Insert a transitional animation tool.
        /// </summary>
        /// <param name="targetStep">Target step to transition to.</param>
        /// <param name="horizontalPosition">Horizontal position.</param>
        /// <param name="verticalPosition">Vertical position.</param>
        /// <returns>Transitional Animation Tool.</returns>
        private TransitionalAnimationTool InsertTransitionalAnimationTool(TaskStoryStep targetStep, int horizontalPosition, int verticalPosition)
        {
            Precondition.ArgumentNotNull(targetStep, "targetStep");
            TransitionalAnimationTool tool = new TransitionalAnimationTool(targetStep);
            // A tool is added for every step but is enabled only where a transition applies to
            // that step.
            tool.Enabled = TaskLinkingUtilities.IsTransitionToolApplicable(targetStep);
            tool.MouseClick += TransitionalAnimationToolMouseClick;
            this.Controls.Add(tool);
            tool.Location = new Point(horizontalPosition, verticalPosition);
            return tool;
        }

        /// <summary>
        /// Handles transitional animation mouse click.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event argument.</param>
        void TransitionalAnimationToolMouseClick(object sender, MouseEventArgs e)
        {

            // A click on a transition tool is treated as a click on the background.
            OnMouseClick(e);
        }

        /// <summary>
        /// Layouts Items for Animation Tool.
        /// </summary>
        private void LayoutItems()
        {
            this.SuspendLayout();

            // Tools are rebuilt on every layout. Each step, including a newly inserted one, gets a
            // fresh tool, and none remain for deleted steps.
            RemoveAllTransitionalAnimationTool();

            // x starts at the right edge of the start state item. It is shifted by
            // AutoScrollPosition.X, which is zero or negative when scrolled, so positions are in
            // scrolled client coordinates. Each step is preceded by its transition tool. Example:
            // start width 120, tool width 20, step width 120, no scroll: tool at 120, step at 140,
            // next tool at 260, next step at 280.
            int x = m_StartState.Width + this.AutoScrollPosition.X;
            for (int index = 0; index < m_Steps.Count; ++index)
            {
                if (!(m_Steps[index] is TaskStartState))
                {
                    TaskStoryStep stepToMove = m_Steps[index] as TaskStoryStep;
                    Invariant.ObjectNotNull(stepToMove, "stepToMove");
                    TransitionalAnimationTool animationTool = InsertTransitionalAnimationTool(stepToMove, x, 0);
                    x += animationTool.Width;
                    stepToMove.Location = new Point(x, 0);
                    x += stepToMove.Width;
                }
            }
            this.ResumeLayout();
        }

        /// <summary>
        /// Gets the the point to the right of the final step.
        /// </summary>
        /// <returns>A Point.</returns>
        private Point GetFinalStepLocation()
        {
            Invariant.ObjectNotNull(m_Steps, "m_Steps");
            if (m_Steps.Count > 0)
            {
                return m_Steps[m_Steps.Count - 1].Location;
            }
            // An empty storyboard gives (0,0).
            return default(Point);
        }

        private void CreateStartStateIfNoneExists(TaskStoryItem targetStep)
        {
            Precondition.ArgumentNotNull(targetStep, "targetStep");
            // Creates a start key frame only if none exists, so the engine updates that follow
            // always have a frame to write to.
            if (targetStep.StartState == null)
            {
                Invariant.ObjectNotNull(m_Context, "m_Context");
                Invariant.ObjectNotNull(m_EventHubKey, "m_EventHubKey");
                if (targetStep is TaskStoryStep)
                {
                    (targetStep as TaskStoryStep).TaskStep.StartState = new KeyFrame(m_Context, m_EventHubKey, true);
                }
                else if (targetStep is TaskStartState)
                {
                    (targetStep as TaskStartState).Task.StartState = new KeyFrame(m_Context, m_EventHubKey, true);
                }
                else
                {
                    Invariant.Check(false, "targetStep is not a task story step or task start state.");
                }
            }
        }
        #endregion
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private ToolStripMenuItem toolStripMenuItem8;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripMenuItem();
            this.SuspendLayout();
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Size = new System.Drawing.Size(32, 19);
            // 
            // TaskStoryBoard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMargin = new System.Drawing.Size(108, 0);
            this.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Name = "TaskStoryBoard";
            this.Size = new System.Drawing.Size(465, 96);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
