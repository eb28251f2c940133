/*
 * Keeps one active task in step across the task explorer, the storyboard and the parts bins.
 * Initialize stores the three views and hooks their events; a selection change in the explorer
 * makes its task active, loads it into the storyboard, hands it to the bins, raises
 * ActiveTaskChanged and copies the chosen steps onto the storyboard. A selection change on the
 * storyboard is copied back to the explorer and raised as SelectedItemChanged. The m_Synchronizing
 * flag keeps each copy from being echoed back; task commands go to the explorer and step commands
 * go to the storyboard.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Producer;
using RallaLia.Extensibility.Producer.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.HierarchyTaskLinking.PartsBin.GUI;
using RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard.ContextMenus;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI
{
    /// <summary>
    /// Ties the Producer's task views together: the task explorer picks the active task, the
    /// storyboard shows and edits its steps, and the task parts bins follow it. The Producer's
    /// menus and plug-ins work on tasks and steps through this manager.
    /// </summary>
    public class TaskUIManager : ITaskUIManager
    {
        /// <summary>The steps chosen on the storyboard.</summary>
        public class SelectedItemEventArgs : EventArgs
        {
            /// <summary>
            /// The list is stored as given, so handlers receive the list built by the storyboard
            /// selection handler.
            /// </summary>
            private readonly IList<ITaskStep> m_Steps;

            public SelectedItemEventArgs(IList<ITaskStep> steps)
            {
                Precondition.ArgumentNotNull(steps, "steps");
                m_Steps = steps;
            }

            public IList<ITaskStep> Steps
            {
                get { return m_Steps; }
            }
        }

        private readonly object m_EventHubKey;
        private readonly IProducerHost m_Host;
        private TaskExplorer m_Explorer;
        private TaskPartsBinsContainer m_PartsBins;
        private TaskStoryBoardPanel m_StoryBoardPanel;
        private ITask m_ActiveTask;
        /// <summary>
        /// True while one side's selection is being copied to the other, so the selection event
        /// raised by that copy is not copied back.
        /// </summary>
        private bool m_Synchronizing;

        public TaskUIManager(object eventHubKey, IProducerHost host)
        {
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");
            Precondition.ArgumentNotNull(host, "host");
            m_EventHubKey = eventHubKey;
            m_Host = host;
        }

        public event EventHandler ActiveTaskChanged;

        public event EventHandler<SelectedItemEventArgs> SelectedItemChanged;

        /// <summary>Connects the views of the context just loaded.</summary>
        public void Initialize(TaskExplorer explorer, TaskPartsBinsContainer partsBins, TaskStoryBoardPanel storyBoardPanel)
        {
            Precondition.ArgumentNotNull(explorer, "explorer");
            Precondition.ArgumentNotNull(partsBins, "partsBins");
            Precondition.ArgumentNotNull(storyBoardPanel, "storyBoardPanel");

            // Unhooks the views of an earlier Initialize and clears the active task, so a new
            // context never leaves two subscriptions and its task is loaded even if it is the same
            // object as before.
            Uninitialize();
            m_Explorer = explorer;
            m_PartsBins = partsBins;
            m_StoryBoardPanel = storyBoardPanel;
            m_Explorer.TreeSelectionChanged += OnExplorerSelectionChanged;
            StoryBoard.SelectedItemsChanged += OnStoryBoardSelectionChanged;
            StoryBoard.ItemsChanged += OnStoryBoardItemsChanged;
            // Runs the explorer handler once so the storyboard and parts bins take up whatever
            // task the explorer already shows.
            OnExplorerSelectionChanged(m_Explorer, EventArgs.Empty);
        }

        /// <summary>Lets go of the views, e.g. when the context closes.</summary>
        public void Uninitialize()
        {
            // The storyboard handlers are removed only when an explorer is set, because the
            // storyboard panel is set together with it and StoryBoard needs the panel.
            if (m_Explorer != null)
            {
                m_Explorer.TreeSelectionChanged -= OnExplorerSelectionChanged;
                StoryBoard.SelectedItemsChanged -= OnStoryBoardSelectionChanged;
                StoryBoard.ItemsChanged -= OnStoryBoardItemsChanged;
            }
            m_Explorer = null;
            m_PartsBins = null;
            m_StoryBoardPanel = null;
            // The closing context's task is let go without announcing a change: the listeners act on the workspace
            // that is being closed.
            m_ActiveTask = null;
        }

        public TaskPartsBinsContainer PartsBinsContainer
        {
            get { return m_PartsBins; }
        }

        public ITaskExplorer TaskExplorer
        {
            get { return m_Explorer; }
        }

        public ITask ActiveTask
        {
            get { return m_ActiveTask; }
        }

        public int SelectedTaskItemsCount
        {
            // Zero without an active task, so the one-step checks below fail rather than read a
            // storyboard that shows no task.
            get { return m_ActiveTask != null ? StoryBoard.SelectedItems.Count : 0; }
        }

        public bool ShouldAllowCreateTask
        {
            get { return m_Explorer != null && Context != null; }
        }

        /// <summary>A task can be made from an animation when the configuration has one.</summary>
        public bool ShouldAllowCreateTaskFromAnimation
        {
            // ShouldAllowCreateTask checks Context first, and the && keeps the configuration from
            // being read when Context is null.
            get { return ShouldAllowCreateTask && Context.ActiveConfiguration.AnimationManager.KeyFrameDictionaries.Count > 0; }
        }

        public bool ShouldAllowDeleteTask
        {
            get { return m_ActiveTask != null && StoryBoard.ShouldAllowDeleteTask; }
        }

        public bool ShouldAllowAddStep
        {
            get { return m_ActiveTask != null && StoryBoard.ShouldAllowAddStep; }
        }

        public bool ShouldAllowDeleteStep
        {
            get { return m_ActiveTask != null && StoryBoard.ShouldAllowDeleteStep; }
        }

        public bool ShouldAllowManipulateStepStates
        {
            get { return m_ActiveTask != null && StoryBoard.ShouldAllowManipulateStepStates; }
        }

        public bool ShouldAllowEditQuestion
        {
            get { return m_ActiveTask != null && StoryBoard.ShouldAllowEditQuestion; }
        }

        public bool ShouldAllowShowStartState
        {
            get { return m_ActiveTask != null && StoryBoard.ShouldAllowShowStartState; }
        }

        public bool ShouldAllowClearStartState
        {
            get { return m_ActiveTask != null && StoryBoard.ShouldAllowClearStartState; }
        }

        /// <summary>The properties (actions) of one chosen step can be edited.</summary>
        public bool ShouldAllowEditStepActions
        {
            // Exactly one item must be chosen, and it must be a step tile rather than another kind
            // of storyboard item.
            get { return m_ActiveTask != null && StoryBoard.SelectedItems.Count == 1 && StoryBoard.SelectedItems[0] is TaskStoryStep; }
        }

        public bool ShouldAllowCreateDuplicateTask
        {
            get { return m_ActiveTask != null; }
        }

        public bool ShouldAllowCombineTasks
        {
            // Combining needs at least two tasks in the active configuration; with one or none it
            // is off.
            get { return ShouldAllowCreateTask && Context.ActiveConfiguration.TaskDataManager.Tasks.Count > 1; }
        }

        public void Reset()
        {
            // Raises ActiveTaskChanged if a task was active and gives the bins null; the
            // storyboard keeps its last content, since it is reloaded only for a task that is not
            // null.
            SetActiveTask(null);
        }

        public void CreateTask()
        {
            // Explorer asserts that the views are connected; step commands below go through
            // ActiveBoard, which also asserts that a task is active.
            Explorer.CreateTask();
        }

        public void CreateDuplicateTask()
        {
            Explorer.CreateDuplicateTask();
        }

        public void CombineTasks()
        {
            Explorer.CombineTasks();
        }

        public void DeleteSelectedTask()
        {
            Explorer.DeleteSelectedTask();
        }

        public void AddNewInteractionStep()
        {
            ActiveBoard.AddNewInteractionStep();
        }

        public void AddNewQuestionStep(QuestionType questionTypeToAdd)
        {
            ActiveBoard.AddNewQuestionStep(questionTypeToAdd);
        }

        public void DeletedSelectedTaskStep()
        {
            ActiveBoard.DeleteConfirmedTaskStep();
        }

        public void ShowTaskStepState(StepStateType stateTypeToShow)
        {
            // Checked here because the storyboard call takes the single chosen item;
            // SelectedTaskItemsCount is zero without an active task, so this also fails then.
            Precondition.Check(SelectedTaskItemsCount == 1, "One step must be chosen.");
            ActiveBoard.ShowTaskStepState(stateTypeToShow, StoryBoard.SelectedItems[0]);
        }

        public void ReCaptureTaskStep()
        {
            ActiveBoard.ReCaptureTaskStep();
        }

        public void ShowTaskStepProperties(StepStateType? stateToShow)
        {
            ActiveBoard.ShowTaskStepProperties(stateToShow);
        }

        public void CaptureTaskStepStartWorkspaceAll()
        {
            ActiveBoard.CaptureTaskStepStartWorkspaceAll();
        }

        public void CaptureTaskStepStartWorkspaceView()
        {
            ActiveBoard.CaptureTaskStepStartWorkspaceView();
        }

        public void CaptureTaskStepStartWorkspaceSelectedPartPosition()
        {
            ActiveBoard.CaptureTaskStepStartWorkspaceSelectedPartPosition();
        }

        public void CaptureTaskStepStartWorkspaceSelectedPartVisibility()
        {
            ActiveBoard.CaptureTaskStepStartWorkspaceSelectedPartVisibility();
        }

        public void CaptureTaskStepStartWorkspaceFlowStateReferences()
        {
            ActiveBoard.CaptureTaskStepStartWorkspaceFlowStateReferences();
        }

        public bool CaptureTaskStepStartPartsBinAll()
        {
            return ActiveBoard.CaptureTaskStepStartPartsBinAll();
        }

        public void CaptureTaskStepStartPartsBinView()
        {
            ActiveBoard.CaptureTaskStepStartPartsBinView();
        }

        public void CaptureTaskStepStartPartsBinSelectedPartPosition()
        {
            ActiveBoard.CaptureTaskStepStartPartsBinSelectedPartPosition();
        }

        public void CaptureTaskStepStartPartsBinSelectedPartVisibility()
        {
            ActiveBoard.CaptureTaskStepStartPartsBinSelectedPartVisibility();
        }

        public void ClearTaskStepStartStateAll()
        {
            ActiveBoard.ClearTaskStepStartStateAll();
        }

        public void EditQuestionStep()
        {
            Precondition.Check(SelectedTaskItemsCount == 1, "One step must be chosen.");
            ActiveBoard.EditQuestionStep(StoryBoard.SelectedItems[0]);
        }

        public void SpecifyConstraintTolerance(IConstraint targetConstraint)
        {
            ActiveBoard.SpecifyConstraintTolerance(targetConstraint);
        }

        public void ShowConstraintTolerance(IConstraint targetConstraint, bool atStart)
        {
            ActiveBoard.ShowConstraintTolerance(targetConstraint, atStart);
        }

        public void HideConstraintTolerance(IConstraint targetConstraint)
        {
            ActiveBoard.HideConstraintTolerance(targetConstraint);
        }

        public void SetCurrentKeyFramesAsAnimation(bool isStartAnimation)
        {
            ActiveBoard.SetCurrentKeyFramesAsAnimation(isStartAnimation);
        }

        /// <summary>
        /// Fills a start-state capture menu for the chosen steps; false (nothing to capture)
        /// without an active task.
        /// </summary>
        public bool PrepareTaskStepStateCaptureMenu(CaptureOptionMenuItems.CaptureTarget captureTarget, CaptureOptionMenuItems menu)
        {
            Precondition.ArgumentNotNull(menu, "menu");
            // Without an active task the menu is not prepared at all and false is returned;
            // otherwise the menu's own result decides.
            return m_ActiveTask != null && menu.PrepareMenuItems(captureTarget, StoryBoard, Context);
        }

        /// <summary>Fills a tolerance menu with the constraints of the chosen step.</summary>
        public void PrepareConstraintToleranceMenu(ConstraintToleranceMenuItems menu, ConstraintToleranceMenuItems.ConstraintToleranceMenuType menuType)
        {
            Precondition.ArgumentNotNull(menu, "menu");
            if (m_ActiveTask != null)
            {
                menu.PrepareMenuItems(menuType, StoryBoard);
            }
            else
            {
                // Without an active task the whole menu is disabled instead of filled.
                menu.Enabled = false;
            }
        }

        private IKnowledgeObjectContext Context
        {
            // Read from the host on each use, so it follows whatever context the host holds and
            // may be null, as ShouldAllowCreateTask allows for.
            get { return m_Host.Context; }
        }

        private TaskStoryBoard StoryBoard
        {
            get
            {
                // Asserts the panel is set, so a call before Initialize or after Uninitialize is
                // caught here rather than as a null reference further on.
                Invariant.ObjectNotNull(m_StoryBoardPanel, "m_StoryBoardPanel");
                return m_StoryBoardPanel.StoryBoard;
            }
        }

        private TaskExplorer Explorer
        {
            get
            {
                Invariant.ObjectNotNull(m_Explorer, "m_Explorer");
                return m_Explorer;
            }
        }

        /// <summary>The storyboard, which must be showing a task.</summary>
        private TaskStoryBoard ActiveBoard
        {
            get
            {
                // Step commands need a task on the storyboard; this asserts one is active before
                // handing out the storyboard.
                Invariant.ObjectNotNull(m_ActiveTask, "m_ActiveTask");
                return StoryBoard;
            }
        }

        private void SetActiveTask(ITask task)
        {
            // Choosing the same task again does nothing: the storyboard is not reloaded and no
            // event is raised.
            if (ReferenceEquals(task, m_ActiveTask))
            {
                return;
            }
            m_ActiveTask = task;
            // A null task leaves the storyboard as it was; only a real task is loaded into it,
            // with the current context and host.
            if (task != null)
            {
                StoryBoard.Initialize(task, Context, m_Host);
            }
            // The bins are unset after Uninitialize, and Reset can still be called then.
            if (m_PartsBins != null)
            {
                m_PartsBins.SelectedTask = task;
            }
            // Raised last, after the storyboard and bins hold the new task; the local copy keeps
            // the handler from changing between the check and the call.
            EventHandler handler = ActiveTaskChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>The task chosen in the explorer becomes the active one; its chosen steps are chosen on the storyboard.</summary>
        private void OnExplorerSelectionChanged(object sender, EventArgs e)
        {
            // Skips explorer changes caused by the storyboard handler copying its selection into
            // the explorer.
            if (m_Synchronizing)
            {
                return;
            }
            m_Synchronizing = true;
            try
            {
                SetActiveTask(m_Explorer.SelectedTask);
                if (m_ActiveTask != null)
                {
                    // A null list of chosen steps counts as none, so the storyboard selection is
                    // cleared.
                    IList<ITaskStep> steps = m_Explorer.SelectedTaskSteps ?? new List<ITaskStep>();
                    List<TaskStoryItem> items = new List<TaskStoryItem>();
                    // With steps A and C chosen in the explorer and tiles A, B and C on the board,
                    // items ends up holding the tiles of A and C in board order.
                    foreach (TaskStoryItem item in StoryBoard.Steps)
                    {
                        TaskStoryStep step = item as TaskStoryStep;
                        if (step != null && steps.Contains(step.TaskStep))
                        {
                            items.Add(item);
                        }
                    }
                    // If this raises the storyboard's selection event, that handler sees
                    // m_Synchronizing set, skips writing back to the explorer, and still raises
                    // SelectedItemChanged.
                    StoryBoard.SynchronizeSelection(items);
                }
            }
            finally
            {
                // Cleared in finally so an exception does not leave both directions of copying
                // blocked.
                m_Synchronizing = false;
            }
        }

        /// <summary>Steps chosen on the storyboard are chosen in the explorer too, and reported.</summary>
        private void OnStoryBoardSelectionChanged(object sender, EventArgs e)
        {
            // Selection changes with no active task are ignored and not reported.
            if (m_ActiveTask == null)
            {
                return;
            }
            List<ITaskStep> steps = new List<ITaskStep>();
            foreach (TaskStoryItem item in StoryBoard.SelectedItems)
            {
                TaskStoryStep step = item as TaskStoryStep;
                if (step != null)
                {
                    steps.Add(step.TaskStep);
                }
            }
            // The step list is built before this check because SelectedItemChanged is raised
            // whether or not the copy to the explorer runs.
            if (!m_Synchronizing)
            {
                m_Synchronizing = true;
                try
                {
                    m_Explorer.SychronizeSelection(m_ActiveTask, steps);
                }
                finally
                {
                    m_Synchronizing = false;
                }
            }
            EventHandler<SelectedItemEventArgs> handler = SelectedItemChanged;
            if (handler != null)
            {
                // Listeners get the steps in storyboard selection order; items that are not steps
                // are left out, so the list may be empty.
                handler(this, new SelectedItemEventArgs(steps));
            }
        }

        /// <summary>Steps added or removed on the storyboard show in the explorer.</summary>
        private void OnStoryBoardItemsChanged(object sender, EventArgs e)
        {
            if (m_Explorer != null)
            {
                // Rebuilds the explorer's entry for its chosen task so added or removed steps
                // show; nothing happens when no explorer is connected.
                m_Explorer.RePopulateSelectedTask();
            }
        }
    }
}
