/*
 * Shows the tasks of the context's active configuration in a drop-down and turns a selection into
 * start, resume or a confirmed restart through the TaskController. It then follows TaskManager
 * events to build a step drop-down whose icons mark active, completed and failed steps, with a
 * "Step: n of m" counter and name and instruction labels. Construct it with a controller, then
 * call Initialize with a context before use, because the task manager, its event handlers and the
 * task list all come from there. Uninitialize or Dispose detaches those handlers. The
 * m_SuspendUpdate flag keeps selection changes made by code from restarting playback, and the four
 * Show properties decide which toolbar groups are visible.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Mobilizer.API.Tasks;
using RallaLia.PKM.Mobilizer.Tasks;

namespace RallaLia.PKM.Mobilizer.UserInterface.Explorers
{
    /// <summary>
    ///   Bottom bar that lists the tasks, controls their playback and shows the progress of the active task.
    /// </summary>
    public partial class TaskBottomBar : UserControl
    {
        #region Constructors

        /// <summary>
        /// Layout-only constructor, reached through this() from the public constructor so designer
        /// setup always runs first.
        /// </summary>
        private TaskBottomBar()
        {
            InitializeComponent();
            // Pads both sides of the label table by the scroll bar width, so the centred step
            // labels stay balanced whether or not the vertical scroll bar shows.
            m_TableLayoutPanel.Padding = new Padding(
                SystemInformation.VerticalScrollBarWidth,
                0,
                SystemInformation.VerticalScrollBarWidth,
                0);
        }

        /// <summary>
        ///   Initializes an instance of the TaskBottomBar class.
        /// </summary>
        /// <param name="controller">The task controller, must not be null</param>
        public TaskBottomBar(TaskController controller)
            : this()
        {
            Precondition.ArgumentNotNull(controller, "controller");
            m_TaskController = controller;

            // Shows the prompt text until a task starts; the instruction label starts empty.
            UpdateStepLabels(DefaultStepLabelText, String.Empty);
            SetTitleBarInitialState();
        }

        #endregion
        #region Public Methods

        ///<summary>
        ///  Initializes the TaskBottomBar. It is necessary to separate the constructors when
        ///  the object is non-serializable and, therefore, cannot be passed as a constructor parameter.
        ///</summary>
        public void Initialize(IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(context, "context");
            m_Context = context;
            // The task manager comes from the controller, so the controller given to the
            // constructor must already own one.
            m_TaskManager = m_TaskController.TaskManager;

            // Each handler added here is removed in Uninitialize and Dispose; the lists must stay in step.
            m_TaskManager.TaskStarted += OnTaskStarted;
            m_TaskManager.TaskPaused += OnTaskStateChanged;
            m_TaskManager.TaskResumed += OnTaskStateChanged;
            m_TaskManager.TaskStopped += OnTaskStateChanged;

            m_TaskManager.TaskStepStarted += OnTaskStepStarted;
            m_TaskManager.TaskStepProceededOnFailure += OnTaskStepProceededOnFailure;
            m_TaskManager.TaskStepCompleted += OnTaskStepCompleted;

            m_TaskManager.StepFailed += OnStepFailed;

            // Fills the list only after the handlers are attached, since the list needs m_Context
            // set above.
            PopulateTasksList();
        }

        /// <summary>
        /// Resets the selection and counter, empties both drop-downs and detaches from the task
        /// manager. After this Initialize may be called again with a new context.
        /// </summary>
        public void Uninitialize()
        {
            // Clearing the selection raises SelectedIndexChanged, but with no selected item that
            // handler does nothing further.
            ClearState();
            if (m_TaskListDropDown != null)
            {
                m_TaskListDropDown.Items.Clear();
            }
            if (m_StepListDropDown != null)
            {
                m_StepListDropDown.DropDownItems.Clear();
            }

            // Must run before m_TaskManager is nulled, because it detaches through that field.
            UnregisterTaskManagerEvents();

            m_Context = null;
            m_TaskManager = null;
        }

        #endregion

        /// <summary>
        /// Removes exactly the handlers added in Initialize. It does nothing when m_TaskManager is
        /// null, so it can run after Uninitialize and again from Dispose.
        /// </summary>
        private void UnregisterTaskManagerEvents()
        {
            if (m_TaskManager != null)
            {
                m_TaskManager.TaskStarted -= OnTaskStarted;
                m_TaskManager.TaskPaused -= OnTaskStateChanged;
                m_TaskManager.TaskResumed -= OnTaskStateChanged;
                m_TaskManager.TaskStopped -= OnTaskStateChanged;

                m_TaskManager.TaskStepStarted -= OnTaskStepStarted;
                m_TaskManager.TaskStepProceededOnFailure -= OnTaskStepProceededOnFailure;
                m_TaskManager.TaskStepCompleted -= OnTaskStepCompleted;

                m_TaskManager.StepFailed -= OnStepFailed;
            }
        }

        #region Overriden Methods

        /// <summary>
        ///   Free the resources associated with an explorer.
        /// </summary>
        /// <param name="disposing">True if we are disposing, false if finalizing</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Detaches handlers even when finalizing, so the task manager no longer references
            // this control.
            UnregisterTaskManagerEvents();
            m_TaskManager = null;


            m_TaskController = null;
            m_Context = null;
            base.Dispose(disposing);
        }

        #endregion

        #region Private Methods

        private void SetTitleBarInitialState()
        {
            Invariant.ObjectNotNull(m_TitleBar, "m_TitleBar");
            // At construction the control is usually not focused yet, so the title bar normally
            // starts inactive.
            m_TitleBar.SetActiveState(Focused && Enabled);
        }
        
        private void OnPlayButtonClicked(object sender, EventArgs unused)
        {
            Invariant.ObjectNotNull(m_TaskController, "m_TaskController");
            Invariant.ObjectNotNull(m_TaskManager, "m_TaskManager");
            // Started asks before replacing the running task, Paused resumes the current task
            // whatever is selected, and None starts the selected task. Any other state does
            // nothing.
            switch (m_TaskController.State)
            {
                default:
                    break;

                case TaskControllerState.Started:
                    if (MessageBox.Show(StartTaskConfirmation, Mobilizer.ProductName,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    {
                        // Putting the active task back in the list raises SelectedIndexChanged
                        // again, but the selection then matches the running task while Started, so
                        // nothing is replayed.
                        m_TaskListDropDown.SelectedItem = m_TaskManager.ActiveTask;
                    }
                    else
                    {
                        StartSelectedTask();
                    }
                    break;

                case TaskControllerState.Paused:
                    m_TaskController.Resume();
                    break;

                case TaskControllerState.None:
                    StartSelectedTask();
                    break;
            }
        }

        private void OnPauseButtonClicked(object sender, EventArgs unused)
        {
            Invariant.ObjectNotNull(m_TaskController, "m_TaskController");
            m_TaskController.Pause();
        }

        private void OnStopButtonClicked(object sender, EventArgs unused)
        {
            Invariant.ObjectNotNull(m_TaskController, "m_TaskController");
            m_TaskController.Stop();
        }

        private void OnTaskListDropDownShown(object sender, EventArgs unused)
        {
            // Widens only the opened list, never the combo box, so long task names are readable
            // without taking up toolbar room.
            m_TaskListDropDown.DropDownWidth = FindDropDownWidth(m_TaskListDropDown);
        }

        private void PopulateTasksList()
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");

            // Tasks are copied into a list and sorted, so the list order comes from ITask's own
            // comparison, not from the dictionary.
            var tasks = m_Context.ActiveConfiguration.TaskDataManager.Tasks.Values;
            var sortedTasks = new List<ITask>(tasks.Count);
            foreach (ITask task in tasks)            
            {
                sortedTasks.Add(task);
            }

            sortedTasks.Sort();
            // Clearing before refilling means calling this twice does not duplicate tasks.
            m_TaskListDropDown.Items.Clear();
            foreach (var task in sortedTasks)
            {
                m_TaskListDropDown.Items.Add(task);
            }
        }

        /// <summary>
        /// Builds one menu item per step of the selected task in playlist order, so an item's index
        /// in the drop-down equals the step's index in StepPlaylist and in the player's
        /// StepsProgress.
        /// </summary>
        private void PopulateStepsList()
        {
            var task = m_TaskListDropDown.SelectedItem as ITask;
            Invariant.ObjectNotNull(task, "task");

            m_StepListDropDown.DropDownItems.Clear();
            ToolStripItem item;
            foreach (ITaskStep itemStep in task.StepPlaylist)
            {
                // The item is added before CanJumpToStep runs because that method finds the step's
                // progress by the item's index in the drop-down.
                item = m_StepListDropDown.DropDownItems.Add(itemStep.Name);
                item.Image = StepIconBullet;
                item.Enabled = CanJumpToStep(item);
                // The step is kept in Tag; FindStepItem relies on every item having one.
                item.Tag = itemStep;
                item.Click += OnStepItemClicked;
            }
        }

        /// <summary>
        /// Decides if the user may jump to a step. Jumping needs CompleteStepsInAnyOrder, plus
        /// either AllowUsersToRedoSteps or a step already completed or failed. For example, with
        /// any-order on and redo off, a Completed step is enabled while a step not yet tried is
        /// disabled. A task played in order disables every item here.
        /// </summary>
        private bool CanJumpToStep(ToolStripItem stepItem)
        {
            Precondition.ArgumentNotNull(stepItem, "stepItem");
            Invariant.ObjectNotNull(m_TaskManager, "TaskManager");
            Invariant.ObjectNotNull(m_TaskManager.TaskPlayer, "TaskPlayer");

            bool stepAttemptedOnce;
            if (m_TaskManager.TaskPlayer.StepsProgress == null || m_TaskManager.TaskPlayer.StepsProgress.Count == 0)
            {
                // With no progress recorded yet every step counts as attempted, so any-order tasks
                // start with all steps jumpable.
                stepAttemptedOnce = true;
            }
            else
            {
                var stepIndex = m_StepListDropDown.DropDownItems.IndexOf(stepItem);
                // Assumes StepsProgress has at least as many entries as the drop-down has items,
                // indexed the same way.
                var stepState = m_TaskManager.TaskPlayer.StepsProgress[stepIndex];
                stepAttemptedOnce = (stepState == StepCompletionState.Completed || 
                                     stepState == StepCompletionState.Failed);
            }

            var task = m_TaskListDropDown.SelectedItem as ITask;
            Invariant.ObjectNotNull(task, "task");

            if (task.CompleteStepsInAnyOrder 
                && (task.AllowUsersToRedoSteps || stepAttemptedOnce))
            {
                return true;
            }
            
            return false;
        }

        private void OnTaskListDropDownSelectedIndexChanged(object sender, EventArgs unused)
        {
            // Set while OnTaskStateChanged syncs the selection to the active task, so that sync is
            // not treated as a user request to play.
            if (m_SuspendUpdate)
            {
                return;
            }
            Invariant.ObjectNotNull(m_TaskController, "m_TaskController");
            if (m_TaskListDropDown.SelectedItem != null)
            {
                var selectedTask = m_TaskListDropDown.SelectedItem as ITask;
                Invariant.ObjectNotNull(selectedTask, "selectedTask");

                // Playback is started only for a different task or when nothing is running.
                // Reselecting the task already running or paused is ignored.
                if (m_TaskController.CurrentTask == null || 
                    selectedTask.ID != m_TaskController.CurrentTask.ID ||
                    m_TaskController.State == TaskControllerState.None)
                {
                    OnPlayButtonClicked(this, EventArgs.Empty);
                }
            }
        }

        private void OnTaskListDropDownClosed(object sender, EventArgs unused)
        {
            // Moves focus off the combo box once the list closes.
            m_TopToolstrip.Focus();
        }

        private void OnStepItemClicked(object sender, EventArgs unused)
        {
            Precondition.ArgumentNotNull(sender, "step item");
            Precondition.Check(sender is ToolStripItem, "The selected step item is not a ToolStripItem");
            Invariant.ObjectNotNull(m_TaskController, "m_TaskController");
            // Jumps are only allowed while a task is running.
            Invariant.Check(m_TaskController.State == TaskControllerState.Started, "Incorrect task controller state");

            // Ordered tasks ignore clicks even if an item was enabled, such as the active step.
            if (m_TaskController.CurrentTask.CompleteStepsInAnyOrder)
            {
                var stepItem = sender as ToolStripItem;
                var index = m_StepListDropDown.DropDownItems.IndexOf(stepItem);
                // The item's index in the drop-down is the playlist index.
                ContinueToTaskStep(index);
            }
        }

        private void OnTaskStarted(ITask task)
        {
            Precondition.ArgumentNotNull(task, "task");
            // The selection must show the started task before PopulateStepsList, which reads the
            // steps from the selected item.
            if (m_TaskListDropDown.SelectedItem != task)
            {
                m_TaskListDropDown.SelectedItem = task;
            }
            PopulateStepsList();
            // These subscriptions are removed in OnTaskStateChanged once the controller returns to
            // None; the enabled state of each step item depends on both flags.
            task.AllowUsersToRedoStepsChanged += OnAllowUsersToRedoStepsChanged;
            task.CompleteStepsInAnyOrderChanged += OnCompleteStepsInAnyOrderChanged;
            UpdateToolbar();
        }

        private void OnTaskStateChanged(ITask task)
        {
            Precondition.ArgumentNotNull(task, "task");
            Invariant.ObjectNotNull(m_TaskController, "m_TaskController");
            // None means the task has stopped, so the UI goes back to its idle prompt and stops
            // watching the task's settings.
            if (m_TaskController.State == TaskControllerState.None)
            {
                ClearState();
                // update the step label and progress label
                UpdateStepLabels(DefaultStepLabelText, String.Empty);
                task.AllowUsersToRedoStepsChanged -= OnAllowUsersToRedoStepsChanged;
                task.CompleteStepsInAnyOrderChanged -= OnCompleteStepsInAnyOrderChanged;
            }

            if (m_TaskController.State == TaskControllerState.Started
                && m_TaskListDropDown.SelectedItem != m_TaskController.TaskManager.ActiveTask)
            {
                // No need to re-play the task, but the controller
                // has restored its state, so reflect this state in the UI.
                m_SuspendUpdate = true;
                try
                {
                    // Selects the active task when the controller is running one the list does not
                    // show.
                    m_TaskListDropDown.SelectedItem = m_TaskController.TaskManager.ActiveTask;
                }
                finally
                {
                    m_SuspendUpdate = false;
                }
            }

            UpdateToolbar();
        }

        private void OnTaskStepStarted(ITask task, ITaskStep taskStep)
        {
            Precondition.ArgumentNotNull(task, "task");
            Precondition.ArgumentNotNull(taskStep, "taskStep");
            // The step must belong to the list built in OnTaskStarted.
            Invariant.Check(FindStepItem(taskStep) != null, "Non-existing task step");

            // Only one step carries the active arrow at a time.
            ClearActiveSteps();
            var item = FindStepItem(taskStep);
            Invariant.ObjectNotNull(item, "item");
            item.Image = StepIconActive;
            // The active step is always enabled, even in an ordered task where CanJumpToStep would
            // say no.
            item.Enabled = true;

            // update the step label and progress label
            UpdateStepLabels(taskStep.Name, taskStep.Instruction);
            UpdateStepCountLabel();
        }

        private void OnAllowUsersToRedoStepsChanged(object sender, EventArgs<bool> args)
        {
            UpdateDropDownStepItemsEnabledState();
        }

        private void OnCompleteStepsInAnyOrderChanged(object sender, EventArgs<bool> args)
        {
            UpdateDropDownStepItemsEnabledState();
        }

        private void OnStepFailed(object sender, ITaskStepEventArgs args)
        {
            var item = FindStepItem(args.Step);
            Invariant.ObjectNotNull(item, "item");
            item.Image = StepIconFailed;
            // Recomputed because a failed step now counts as attempted.
            item.Enabled = CanJumpToStep(item);
            
            UpdateStepLabels(String.Empty, String.Empty);
        }

        private void OnTaskStepCompleted(object sender, EventArgs unused)
        {
            // Takes the step from ActiveStep rather than the event, so it relies on ActiveStep
            // still naming the step just completed when this runs.
            var item = FindStepItem(m_TaskManager.ActiveStep);
            Invariant.ObjectNotNull(item, "item");
            item.Image = StepIconSucceeded;
            item.Enabled = CanJumpToStep(item);
            
            UpdateStepLabels(String.Empty, String.Empty);
        }

        private void OnTaskStepProceededOnFailure(object sender, ITaskStepEventArgs args)
        {
            var item = FindStepItem(args.Step);
            Invariant.ObjectNotNull(item, "item");
            item.Image = StepIconFailed;
            item.Enabled = CanJumpToStep(item);
            
            UpdateStepLabels(String.Empty, String.Empty);
        }

        /// <summary>
        /// Re-evaluates every item when either task rule changes, since either can switch every
        /// step on or off.
        /// </summary>
        private void UpdateDropDownStepItemsEnabledState()
        {
            foreach (ToolStripItem item in m_StepListDropDown.DropDownItems)
            {
                item.Enabled = CanJumpToStep(item);
            }
        }

        private void ClearActiveSteps()
        {
            var items = m_StepListDropDown.DropDownItems;
            foreach (ToolStripItem item in items)
            {
                // Compares by reference with the shared static icon, which works because every
                // item gets one of the static bitmaps, never a copy.
                if (item.Image == StepIconActive)
                {
                    item.Image = StepIconBullet;
                }
            }
        }

        /// <summary>
        /// Matches by reference, not by name, so two steps with the same name stay distinct.
        /// Returns null when the step is not in the list.
        /// </summary>
        private ToolStripItem FindStepItem(ITaskStep step)
        {
            Precondition.ArgumentNotNull(step, "step");
            ITaskStep tag;
            var items = m_StepListDropDown.DropDownItems;
            foreach (ToolStripItem item in items)
            {
                tag = item.Tag as ITaskStep;
                Invariant.ObjectNotNull(tag, "stepTag");
                if (tag == step)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Playback buttons per controller state. None: Play shown but disabled with the Start
        /// tooltip, Stop disabled. Started: Play hidden, Pause enabled, steps enabled. Paused: Play
        /// enabled with the Resume tooltip, Pause hidden, task list disabled so it cannot be
        /// changed while paused. A task in None is started by choosing it in the list.
        /// </summary>
        private void UpdateToolbar()
        {
            Invariant.ObjectNotNull(m_TaskController, "m_TaskController");
            m_PlayButton.Enabled = m_TaskController.State == TaskControllerState.Paused;
            m_PlayButton.Visible = ShowTaskPlaybackControl && m_TaskController.State != TaskControllerState.Started;
            m_PlayButton.ToolTipText = m_TaskController.State == TaskControllerState.None
                ? StartTaskTooltip
                : ResumeTaskTooltip;

            m_PauseButton.Enabled = m_TaskController.State == TaskControllerState.Started;
            // Pause is visible only while Started, when playback controls are shown.
            m_PauseButton.Visible = ShowTaskPlaybackControl && m_TaskController.State == TaskControllerState.Started;

            m_StopButton.Enabled = m_TaskController.State != TaskControllerState.None;

            m_StepsLabel.Enabled = m_StepListDropDown.Enabled = (m_TaskController.State == TaskControllerState.Started);
            m_TaskListDropDown.Enabled = m_TaskController.State != TaskControllerState.Paused;
        }

        /// <summary>
        /// Applies the Show flags. The separator between the task and step groups appears only when
        /// both groups have something visible, and the whole toolbar hides when neither does. For
        /// example, ShowTaskList false and ShowTaskPlaybackControl false hides the separator but
        /// keeps the step controls.
        /// </summary>
        private void UpdateToolbarVisibility()
        {
            m_TasksLabel.Visible = m_TaskListDropDown.Visible = ShowTaskList;
            // These visibilities are refined by state the next time UpdateToolbar runs.
            m_PlayButton.Visible = m_PauseButton.Visible = m_StopButton.Visible = ShowTaskPlaybackControl;
            m_StepsLabel.Visible = ShowStepsProgress;
            m_StepListDropDown.Visible = m_StepListSeparator.Visible = ShowStepsList;

            var showTaskInfo = ShowTaskList || ShowTaskPlaybackControl;
            var showStepsInfo = ShowStepsProgress || ShowStepsList;

            m_TasksStepsSeparator.Visible = showTaskInfo && showStepsInfo;
            m_TopToolstrip.Visible = showTaskInfo || showStepsInfo;
        }

        private void UpdateStepLabels(string nameText, string instructionText)
        {
            Precondition.ArgumentNotNull(nameText, "nameText");
            Precondition.ArgumentNotNull(instructionText, "instructionText");
            m_StepNameLabel.Text = nameText;
            m_StepDescriptionLabel.Text = instructionText;
        }

        private void UpdateStepCountLabel()
        {
            Invariant.ObjectNotNull(m_TaskManager, "m_TaskManager");
            // ActiveStepIndex is zero-based, so index 2 of a five-step task shows "Step: 3 of 5".
            m_StepsLabel.Text = String.Format(
                    StepCountLabelText,
                    m_TaskManager.ActiveStepIndex + 1,
                    m_TaskManager.ActiveTask.StepPlaylist.Count);
        }

        private void StartSelectedTask()
        {
            Invariant.ObjectNotNull(m_TaskController, "m_TaskController");
            var selectedTask = m_TaskListDropDown.SelectedItem as ITask;
            Invariant.ObjectNotNull(selectedTask, "selectedTask");

            // Starts by ID; the controller's events then update this control.
            m_TaskController.StartTask(selectedTask.ID);
        }

        /// <summary>
        /// Picks the longest item text by character count, measures it in the drop-down's font,
        /// adds buffer room and never goes below the current width. For example, width 120 and
        /// measured text 150 give 160.
        /// </summary>
        private int FindDropDownWidth(ToolStripComboBox dropdown)
        {
            Precondition.ArgumentNotNull(dropdown, "dropdown");

            string itemText;
            string longestText = String.Empty;

            foreach (var item in dropdown.Items)
            {
                itemText = dropdown.ComboBox.GetItemText(item);
                if (itemText.Length > longestText.Length)
                {
                    longestText = itemText;
                }
            }

            var size = TextRenderer.MeasureText(longestText, dropdown.Font);

            // buffer room for missed text
            return Math.Max(dropdown.Width, size.Width + DropDownTextBufferRoom);
        }

        private void ClearState()
        {
            m_TaskListDropDown.SelectedItem = null;
            // Resets the counter to "Step: 0 of 0".
            m_StepsLabel.Text = String.Format(StepCountLabelText, 0, 0);
        }

        private void ContinueToTaskStep(int stepNumber)
        {
            Invariant.ObjectNotNull(m_TaskController, "m_TaskController");
            Invariant.ObjectNotNull(m_TaskManager, "m_TaskManager");
            // The number is the drop-down index, which matches the playlist index.
            m_TaskManager.JumpToStepIndex(stepNumber);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Each Show setter refreshes visibility only when the value really changes.
        /// </summary>
        public bool ShowTaskList
        {
            get { return m_ShowTaskList; }
            set
            {
                if (m_ShowTaskList != value)
                {
                    m_ShowTaskList = value;
                    UpdateToolbarVisibility();
                }
            }
        }

        public bool ShowTaskPlaybackControl
        {
            get { return m_ShowTaskPlaybackControl; }
            set
            {
                if (m_ShowTaskPlaybackControl != value)
                {
                    m_ShowTaskPlaybackControl = value;
                    UpdateToolbarVisibility();
                }
            }
        }

        public bool ShowStepsProgress
        {
            get { return m_ShowStepsProgress; }
            set
            {
                if (m_ShowStepsProgress != value)
                {
                    m_ShowStepsProgress = value;
                    UpdateToolbarVisibility();
                }
            }
        }

        public bool ShowStepsList
        {
            get { return m_ShowStepsList; }
            set
            {
                if (m_ShowStepsList != value)
                { 
                    m_ShowStepsList = value;
                    UpdateToolbarVisibility();
                }
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// All toolbar groups start visible.
        /// </summary>
        private bool m_ShowTaskList = true;
        private bool m_ShowTaskPlaybackControl = true;
        private bool m_ShowStepsProgress = true;
        private bool m_ShowStepsList = true;
        #endregion
        #region Assigned in the constructor
        private TaskController m_TaskController;
        #endregion
        #region Assigned in Initialize
        private IKnowledgeObjectContext m_Context;
        private TaskManager m_TaskManager;
        
        /// <summary>
        /// True only during the programmatic selection in OnTaskStateChanged; the try/finally
        /// always clears it.
        /// </summary>
        private bool m_SuspendUpdate;
        #endregion
    }
}
