using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Security.Permissions;
using System.Windows.Forms;
using RallaLia.Extensibility;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.Plugin.Tasks;
using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Mobilizer.API.Animation;
using RallaLia.PKM.Mobilizer.UserInterface.Tasks;
using RallaLia.PKM.Mobilizer.UserInterface.Tasks.ActionPlayers;
using RallaLia.PKM.N3DServices;
using RallaLia.Viewer.Extensibility;
using RallaLia.Viewer.Extensibility.Tasks;
using Action = RallaLia.Extensibility.Action;

namespace RallaLia.PKM.Mobilizer.Tasks
{
    /// <summary>
    /// Class to play a tasks.
    /// </summary>
    internal class TaskPlayer : ITaskPlayer, IDisposable
    {
        #region Event declaration
        #region public event TaskEventHandler TaskCompleted
        /// <summary>
        /// The event that is generated when a task has been completed.
        /// </summary>
        public event TaskEventHandler TaskCompleted;
        #endregion

        #region public event TaskStepEventHandler TaskStepStarted
        /// <summary>
        /// The event that is generated when a task started.
        /// </summary>
        public event TaskStepEventHandler TaskStepStarted;
        #endregion

        #region public event TaskStepEventHandler TaskStepFailed
        /// <summary>
        /// The event that is generated when a task step failed.
        /// </summary>
        public event TaskStepEventHandler TaskStepFailed;
        #endregion

        #region public event TaskStepEventHandler TaskStepOperationSucceeded
        /// <summary>
        /// The event that is generated when a task step operation succeeded.
        /// </summary>
        public event TaskStepEventHandler TaskStepOperationSucceeded;
        #endregion

        #region public event TaskStepEventHandler TaskStepOperationUnsucceeded
        /// <summary>
        /// The event that is generated when a task step operation unsucceeded (failed).
        /// </summary>
        public event TaskStepEventHandler TaskStepOperationUnsucceeded;
        #endregion

        #region public event EventHandler TaskStepCompleted
        /// <summary>
        /// The event that is generated when a task step operation completed.
        /// </summary>
        public event EventHandler TaskStepCompleted;
        #endregion

        #region public event TaskEventHandler TaskStopped
        /// <summary>
        /// The event that is generated when a task stopped.
        /// </summary>
        public event TaskEventHandler TaskStopped;
        #endregion

        #region public event TaskStepEventHandler TaskStepActionCompleted
        /// <summary>
        /// The event that is generated when a step success or failure action is completed.
        /// </summary>
        public event TaskStepEventHandler TaskStepActionCompleted;
        #endregion

        #region public event TaskStepEventHandler TaskStepProceededOnFailure
        /// <summary>
        /// The event that is generated when a task step failed and proceed on fail property is true.
        /// </summary>
        public event TaskStepEventHandler TaskStepProceededOnFailure;
        #endregion

        #region public event TaskStepEventHandler TaskStepBeforeStartActionStarted
        /// <summary>
        /// The event that is generated before a task step start action begins.
        /// </summary>
        public event TaskStepEventHandler TaskStepBeforeStartActionStarted;
        #endregion
        #endregion

        #region Member data
        #region private readonly Dictionary<String, ITaskStepPlayer> m_StepPlayers = new Dictionary<String, ITaskStepPlayer>();
        /// <summary>
        /// The list of step players.
        /// </summary>
        // Each type of step is associated with a player plugin hence, the key in the dictionary.
        private readonly Dictionary<String, ITaskStepPlayer> m_StepPlayers = new Dictionary<string, ITaskStepPlayer>();
        #endregion

        #region Dictionary<String, ITaskActionPlayer> m_ActionPlayers = new Dictionary<string, ITaskActionPlayer>();
        /// <summary>
        /// The list of action players.
        /// </summary>
        // Each type of action is associated with a player plugin hence, the key in the dictionary.
        private readonly Dictionary<String, ITaskActionPlayer> m_ActionPlayers = new Dictionary<String, ITaskActionPlayer>();
        #endregion

        #region private Dictionary<ITaskAction, ITaskActionPlayer> m_CurrentActionPlayers = new Dictionary<ITaskAction, ITaskActionPlayer>();
        /// <summary>
        /// The list of action players used by the current task/task step.
        /// </summary>
        private Dictionary<ITaskAction, ITaskActionPlayer>
            m_CurrentActionPlayers = new Dictionary<ITaskAction, ITaskActionPlayer>();
        #endregion

        #region private readonly List<StepCompletionState> m_StepsProgress = new List<StepCompletionState>();
        /// <summary>
        /// Stores completed state of each step
        /// </summary>
        private readonly List<StepCompletionState> m_StepsProgress = new List<StepCompletionState>();
        #endregion

        #region private TaskProcessingContinuation m_ContinueWith;
        /// <summary>
        /// Continuation processing delegate to be invoked after animation and action completed.
        /// </summary>
        private TaskProcessingContinuation m_ContinueWith;
        #endregion

        #region private PlayerState m_State;
        /// <summary>
        /// Represents the current state of the task player.
        /// </summary>
        private PlayerState m_State;
        #endregion

        #region private ITask m_Task;
        /// <summary>
        /// The current task.
        /// </summary>
        private ITask m_Task;
        #endregion

        #region private IKnowledgeObjectContext m_Context;
        /// <summary>
        /// The associated application context.
        /// </summary>
        private IKnowledgeObjectContext m_Context;
        #endregion

        #region private ITaskStepPlayer m_StepPlayer;
        /// <summary>
        /// The step player.
        /// </summary>
        private ITaskStepPlayer m_StepPlayer;
        #endregion

        #region private int m_FailCount;
        /// <summary>
        /// The number of times a failure action has started executing for the current step.
        /// </summary>
        private int m_FailCount;
        #endregion

        #region private int m_CurrentStepIndex;
        /// <summary>
        /// The index of the current step in the playlist.
        /// </summary>
        private int m_CurrentStepIndex;
        #endregion  
        #region private IKeyFrame m_StepStartState;
        /// <summary>
        /// The key frame that captures the state of the workspace before the current step begins. 
        /// </summary>
        private IKeyFrame m_StepStartState;
        #endregion

        #region private Dictionary<string, ITaskPartsBinData> m_BinStartState;
        /// <summary>
        /// The bin start state.
        /// </summary>
        private Dictionary<string, ITaskPartsBinData> m_BinStartState;
        #endregion

        #region private Dictionary<string, ITaskPartsBinData> m_BeforeActionBinState;
        /// <summary>
        /// The bin start state before an action player starts edxecuting actions.
        /// </summary>
        private Dictionary<string, ITaskPartsBinData> m_BeforeActionBinState;
        #endregion

        #region private List<IConstraint> m_BeforeActionEnabledConstraints;
        /// <summary>
        /// Constraint enabled before an action is performed.
        /// </summary>
        private List<IConstraint> m_BeforeActionEnabledConstraints;
        #endregion

        #region private IList<IConstraint> m_BeforeTaskEnabledConstraints;
        /// <summary>
        /// Constraint enabled before a task is played.
        /// </summary>
        private IList<IConstraint> m_BeforeTaskEnabledConstraints;
        #endregion

        #region private IStepPerformableState m_StepPerformableState;
        /// <summary>
        /// Stores state needed to perform a step.
        /// </summary>
        private IStepPerformableState m_StepPerformableState;
        #endregion

        #region private Dictionary<string, ITaskPartsBinData> m_BeforeTransitionalAnimationBinState;
        /// <summary>
        /// Stores the parts bin state be performing a transitional state.
        /// </summary>
        private Dictionary<string, ITaskPartsBinData> m_BeforeTransitionalAnimationBinState;
        #endregion

        #region private List<IConstraint> m_BeforeTransitionalAnimationEnabledConstraints;
        /// <summary>
        /// Stores the enabled constraints before performing a transitional animation.
        /// </summary>
        private List<IConstraint> m_BeforeTransitionalAnimationEnabledConstraints;
        #endregion

        /// <summary>
        /// Set only while Pause stops a transitional animation, so the completion callback restores
        /// the parts bins but does not go on to start the step. Pause clears it in a finally block
        /// and Stop clears it as well.
        /// </summary>
        private bool m_IsStoppingTransitionalAnimationInPause;

        /// <summary>
        /// True while a transitional animation is playing.
        /// </summary>
        private bool m_IsTransitionalAnimationInProgress;

        /// <summary>
        /// True if the step whose transitional animation is playing was reached by a jump.
        /// </summary>
        private bool m_IsStepWithTransitionalAnimationInProgressAJump;
        #endregion

        #region Private properties
        #region public int CurrentStepIndex
        /// <summary>
        /// Gets or sets the current step that is being displayed.
        /// </summary>
        /// <value>The current step that is being displayed.</value>
        /// <exception cref="ArgumentRangeException">The input is outside of the range of steps in the current task.</exception>
        public int CurrentStepIndex
        {
            get { return m_CurrentStepIndex; }
            set
            {
                // Step index should be in bounds.
                Precondition.ArgumentRange(
                    value >= 0 && value < m_Task.StepPlaylist.Count, "CurrentStepIndex");

                Invariant.Check(m_CurrentStepIndex < m_StepsProgress.Count, "Current step index does not have a completion state.");

                // Reset current step completion state.
                m_StepsProgress[m_CurrentStepIndex] = StepCompletionState.NotCompleted;

                // Play the given step
                SetContinueWith(
                    () => PlayStep(value, true /*jump*/));

                // This runs the PlayStep continuation now, replacing whatever m_State said was
                // pending.
                ContinueTaskProcessing();
            }
        }
        #endregion

        #region public ITask CurrentTask
        /// <summary>
        /// Gets the current task.
        /// </summary>
        /// <value>The current task.</value>
        public ITask CurrentTask
        {
            get { return m_Task; }
        }
        #endregion

        #region public ITaskStep CurrentTaskStep
        /// <summary>
        /// Gets the current task step.
        /// </summary>
        /// <value>The current task step.</value>
        public ITaskStep CurrentTaskStep
        {
            get { return GetTaskStep(m_CurrentStepIndex); }
        }
        #endregion

        #region public ReadOnlyCollection<StepCompletionState> StepsProgress
        /// <summary>
        /// Gets each step completion state.
        /// </summary>
        /// <value>Each Step Completion State.</value>
        public ReadOnlyCollection<StepCompletionState> StepsProgress
        {
            get { return m_StepsProgress.AsReadOnly(); }
        }

        #endregion

        #region public bool ShowAnimations
        /// <summary>
        /// Gets or sets a value indicating whether [show animations].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [show animations]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowAnimations
        {
            get
            {
                // The animation setting lives on the action player registered for "Play
                // animation".
                Precondition.Check(m_ActionPlayers.ContainsKey("Play animation"), "Do not have animation player.");
                PlayAnimationActionPlayer player =
                    m_ActionPlayers["Play animation"] as PlayAnimationActionPlayer;
                return player.ShowAnimations;
            }
            set
            {
                Precondition.Check(m_ActionPlayers.ContainsKey("Play animation"), "Do not have animation player.");
                PlayAnimationActionPlayer player =
                    m_ActionPlayers["Play animation"] as PlayAnimationActionPlayer;
                player.ShowAnimations = value;
            }
        }

        /// <summary>
        /// Gets the step start state.
        /// </summary>
        /// <value>The step start state.</value>
        internal IKeyFrame StepStartState
        {
            get { return m_StepStartState; }
        }
        #endregion
        #endregion
        #region Constructor
        #region public TaskPlayer(IKnowledgeObjectContext context)
        /// <summary>
        /// Initializes a new instance of the <see cref="TaskPlayer"/> class.
        /// </summary>
        /// <param name="context">The associated context.</param>
        /// <exception cref="ArgumentNullException"><paramref name="context"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="context"/> is null.</exception>
        public TaskPlayer(IKnowledgeObjectContext context)
        {
            // Validate argument.
            Precondition.ArgumentNotNull(context, "context");

            // Set the context.
            m_Context = context;

            // Find step players.
            FindStepPlayers(); // step players are stateless.

            // Find action players.
            FindActionPlayers(); // action players are stateless.
        }
        #endregion
        #endregion
        #region Methods

        #region "Public Methods"

        #region public void Play(ITask task)
        /// <summary>
        /// Plays the given task's first step.
        /// </summary>
        /// <param name="task">The task to be played.</param>
        public void Play(ITask task)
        {
            Play(task, 0);
        }
        #endregion

        #region public void Play(ITask task, int startStep)

        /// <summary>
        /// Plays the given task's starting at the specified step.
        /// </summary>
        /// <param name="task">The task to be played.</param>
        /// <param name="startStep">Starting step number.</param>
        /// <exception cref="ArgumentNullException"><paramref name="task"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="startStep"/> is less than zero or larger than and the step count in <paramref name="task"/>.</exception>
        public void Play(ITask task, int startStep)
        {
            Play(task, startStep, false);

        }
        #endregion

        #region public void Play(ITask task, int startStep, bool jump)

        /// <summary>
        /// Plays the given task.
        /// </summary>
        /// <param name="jump"></param>
        /// <param name="task">The task to be played.</param>
        /// <param name="startStep">Starting step number.</param>
        /// <exception cref="ArgumentNullException"><paramref name="task"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidCastException">Bad context.</exception>
        /// <exception cref="ArgumentException"><paramref name="startStep"/> is less than zero or larger than and the step count in <paramref name="task"/>.</exception>
        public void Play(ITask task, int startStep, bool jump)
        {
            // Validate arguments.
            Precondition.ArgumentNotNull(task, "task");
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ArgumentRange(startStep >= 0 && startStep < task.StepPlaylist.Count, "m_StartStep");
            m_FailCount = 0;

            // Set state.
            m_State = PlayerState.Started;
            // The progress list is only rebuilt when the task differs from the current one, so
            // replaying the same task without a Stop keeps its earlier completion states.
            SetCurrentTask(task);

            m_Context.ActiveConfiguration.TaskDataManager.IsTaskPlaying = true;
            m_CurrentStepIndex = startStep;

            // This is the set of constraints enabled before the task. Stop sets every available
            // constraint back to exactly this set.
            m_BeforeTaskEnabledConstraints = m_Context.ConstraintManager.AllEnabledConstraints;

            // Go back to the state of the knowledge object just before task activation.
            IStepPerformableState state = GetPreviousInteractionStepEndState(startStep);
            Invariant.ObjectNotNull(state, "state");
            // The workspace and bins are set to the end state of the last interaction step before
            // startStep, or to the task's start state when there is none.
            state.Restore(m_Context);
            m_Context.ActiveAttachments.InterpretUsingCurrentLocations();

            // Start the state component of the step.
            m_State = PlayerState.Started;
            PlayStep(startStep, jump);
        }
        #endregion

        #region public ITaskActionPlayerState GetCurrentActionState()
        /// <summary>
        /// Retrieves the state which captures what action command, if any, is currently being displayed by the player.
        /// </summary>
        /// <returns>The state which captures what action command, if any, is currently being displayed by the player.</returns>
        public ITaskActionPlayerState GetCurrentActionState()
        {
            // Only the three action states can have a running action.
            if (m_State != PlayerState.StepFailureActionStarted
                    && m_State != PlayerState.StepStartActionStarted
                    && m_State != PlayerState.StepSuccessActionStarted)
            {
                return null;
            }

            if (m_State == PlayerState.StepStartActionStarted)
            {
                if (CurrentTaskStep.StartAction != null)
                {
                    return GetActionPlayerState(CurrentTaskStep.StartAction);
                }
                else
                {
                    return null;
                }
            }

            if (m_State == PlayerState.StepSuccessActionStarted)
            {
                if (CurrentTaskStep.SuccessAction != null)
                {
                    return GetActionPlayerState(CurrentTaskStep.SuccessAction);
                }
                else
                {
                    return null;
                }
            }

            if (m_State == PlayerState.StepFailureActionStarted)
            {
                if (CurrentTaskStep.FailureActions == null
                        || CurrentTaskStep.FailureActions.Count == 0
                        || m_FailCount <= 0)
                {
                    return null;
                }

                // m_FailCount could possibly be larger than the number of failure action when 
                // the task only has steps with no failure action
                int failureIndex = Math.Min(m_FailCount, CurrentTaskStep.FailureActions.Count);
                // Example: m_FailCount 3 with 2 failure actions gives index 2, so actions[1] is
                // read. That is the same action OnStepFailed clamps to. The m_FailCount <= 0 check
                // above keeps the index at 1 or more.
                return GetActionPlayerState(CurrentTaskStep.FailureActions[failureIndex - 1]);
            }

            return null;
        }
        #endregion

        #region public object GetTaskState()
        /// <summary>
        /// Retrieves a state which captures the state of the player and task that is being played.
        /// </summary>
        /// <returns>The state which captures the state of the player and task that is being played.</returns>
        public object GetTaskState()
        {
            // Capture the delegate data.
            return ConstructTaskState(GetCurrentActionState(),
                                          m_IsTransitionalAnimationInProgress,
                                          m_IsStepWithTransitionalAnimationInProgressAJump);
        }
        #endregion

        #region public object Pause()
        /// <summary>
        /// Pauses the currently playing task and returns a state which captures the state of the player and task that is being played.
        /// </summary>
        /// <returns>The state which captures the state of the player and task that is being played.</returns>
        public object Pause()
        {
            // Pause the step player.
            if(m_Task!=null && CurrentTaskStep!=null && m_StepPlayer!=null)
            {
                m_StepPlayer.Stop();
                m_Context.ActiveConfiguration.TaskDataManager.IsTaskPlaying = false;
            }

            // These are read before the animation is stopped because the completion callback
            // clears m_IsTransitionalAnimationInProgress. The snapshot must still record that a
            // transition was running so that Resume plays the step.
            bool isPlayingTransitionalAnimation = m_IsTransitionalAnimationInProgress;
            bool isStepWithTransitionalAnimationInProgressAJump = m_IsStepWithTransitionalAnimationInProgressAJump;

            try
            {
                m_IsStoppingTransitionalAnimationInPause = true;
                if (m_IsTransitionalAnimationInProgress)
                {
                    // Resume's non-action path restores m_BinStartState. While a transition runs,
                    // it is pointed at the bins captured before the transition emptied them.
                    m_BinStartState = m_BeforeTransitionalAnimationBinState;
                    AnimationController controller = GetAnimationController();
                    Invariant.Check(controller.AnimationPlaying,
                                    "No animation playing when a transitional animation is playing");
                    GetAnimationController().Stop();
                }
            }
            finally
            {
                m_IsStoppingTransitionalAnimationInPause = false;
            }

            // Pause the action player.
            ITaskActionPlayerState playerState = GetCurrentActionState();
            // A non-null action state means an action is running. Its players are stopped and the
            // bins, constraints and interaction are put back as they were before the action. The
            // action state itself travels in the returned snapshot so that Resume can continue it.
            if (playerState != null)
            {
                lock (m_CurrentActionPlayers)
                {
                    // A copy is iterated because UnregisterTaskAction removes entries from
                    // m_CurrentActionPlayers, which would break an enumerator over the live
                    // dictionary. The nested lock in UnregisterTaskAction is taken by the same
                    // thread, which Monitor allows.
                    Dictionary<ITaskAction, ITaskActionPlayer> currentActionPlayers =
                        new Dictionary<ITaskAction, ITaskActionPlayer>(m_CurrentActionPlayers);
                    foreach (KeyValuePair<ITaskAction, ITaskActionPlayer> player in currentActionPlayers)
                    {
                        UnregisterTaskAction(player.Key);
                        player.Value.Stop();
                    }
                    m_CurrentActionPlayers.Clear();
                }

                RestoreStateToBeforeActionAndEnableInteraction();
            }

            // Capture the delegate data.
            return ConstructTaskState(playerState,
                                          isPlayingTransitionalAnimation,
                                          isStepWithTransitionalAnimationInProgressAJump);
        }
        #endregion

        #region public void Resume(ITask task, int stepIndex, object stateToRestore, bool fullRestore)
        /// <summary>
        /// Resumes the passed in task at the specified step, restoring the player to a previous state,
        /// </summary>
        /// <param name="task">The task to resume.</param>
        /// <param name="stepIndex">The step at which to resume playing.</param>
        /// <param name="stateToRestore">The state to restore before resuming the task playback.</param>
        /// <param name="fullRestore"></param>
        public void Resume(ITask task, int stepIndex, object stateToRestore, bool fullRestore)
        {
            // Validate arguments.
            Precondition.ArgumentNotNull(task, "task");
            Precondition.ArgumentRange(stepIndex >= 0 && stepIndex < task.StepPlaylist.Count, "stepIndex");
            Precondition.ArgumentNotNull(stateToRestore, "stateToRestore");
            Precondition.ObjectNotNull(m_Context, "m_Context");

            // Progress, player state and fail count come from the snapshot only when the task
            // changes. For the same task, the live values are kept.
            bool taskChanged = (m_Task != task);

            // Set state.
            SetCurrentTask(task);
            m_CurrentStepIndex = stepIndex;

            // The cast throws InvalidCastException when the object is not a snapshot from Pause or
            // GetTaskState.
            TaskPlayerState taskPlayerState = (TaskPlayerState)stateToRestore;

            if (taskChanged)
            {
                // Set information about the progress of the task
                m_StepsProgress.Clear();
                m_StepsProgress.AddRange(taskPlayerState.StepsProgress);

                // Set player state
                m_State = taskPlayerState.State;

                // Set failure count if it is valid
                if (m_State == PlayerState.StepFailureActionStarted)
                {
                    // The count is only meaningful in the failure state; ConstructTaskState stores
                    // -1 otherwise.
                    m_FailCount = taskPlayerState.FailCount;
                }
            }

            // Check if action is paused.
            if (taskPlayerState.InnerTaskActionPlayerState != null)
            {
                Invariant.ObjectNotNull(taskPlayerState.StepState, "state.StepState");
                Invariant.ObjectNotNull(taskPlayerState.TaskPartsBinData, "state.TaskPartsBinData");
                Invariant.ObjectNotNull(taskPlayerState.StepsProgress, "state.StepsProgress");

                // When paused during an action, the bins are restored from the pause-time capture,
                // and on full restore so are the workspace key frame and locked assemblies. The
                // action then resumes from its player state.
                Action restorePartsBinAndKeyFrameState =
                    delegate
                    {
                        RestorePartsBinState(taskPlayerState.TaskPartsBinData, true);
                        if (fullRestore)
                        {
                            taskPlayerState.StepState.Invoke();
                            // also reapply the locked assemblies
                            TaskUtilities.RestoreLockedAssembliesState(m_Context, CurrentTaskStep.LockedAssemblies);
                        }
                    };
                PerformWhileDisplayLocked(restorePartsBinAndKeyFrameState);
                ResumeAction(taskPlayerState.InnerTaskActionPlayerState);
                return;
            }

            Action restorePartsState =
                delegate
                {
                    // If Pause stopped a transition, m_BinStartState holds the bins from before
                    // that transition.
                    RestorePartsBinState(m_BinStartState, true);
                    if (fullRestore)
                    {
                        m_StepStartState.Invoke();
                    }
                };
            PerformWhileDisplayLocked(restorePartsState);

            // Check if transitional animation is in progress
            if(taskPlayerState.IsTransitionalAnimationInProgress)
            {
                // A paused transition is not replayed. The step starts directly with the saved
                // jump flag.
                PlayStep(CurrentTaskStep, taskPlayerState.IsStepWithTransitionalAnimationInProgressAJump);
                return;
            }

            // With fullRestore true, the start state is reapplied and a new step snapshot is
            // taken. With false, the existing snapshot is kept.
            PlayStepAfterStartAction(!fullRestore);
        }
        #endregion

        #region public void Stop()
        /// <summary>
        /// Stops the the current task, if one is running.
        /// </summary>
        public void Stop()
        {
            if (m_Task != null)
            {
                m_Context.ActiveConfiguration.TaskDataManager.IsTaskPlaying = false;
                lock (m_CurrentActionPlayers)
                {
                    Dictionary<ITaskAction, ITaskActionPlayer> currentActionPlayers =
                        new Dictionary<ITaskAction, ITaskActionPlayer>(m_CurrentActionPlayers);
                    foreach (KeyValuePair<ITaskAction, ITaskActionPlayer> player in currentActionPlayers)
                    {
                        UnregisterTaskAction(player.Key);
                        // Stop the current player if executing an action.
                        player.Value.Stop();
                    }
                    m_CurrentActionPlayers.Clear();
                }

                // Stop the step player.
                if(m_StepPlayer!=null)
                {
                    m_StepPlayer.Stop();
                }

                // The event is raised while m_Task is still set; the task is cleared afterwards.
                OnTaskStopped(m_Task);

                // Reset current task.
                SetCurrentTask(null);
                m_FailCount = 0;
                m_StepPlayer = null;
                // Every available constraint is set back to the set that was enabled when Play
                // began.
                EnableBeforeTaskConstraints();
            }
            // Reset state.
            m_IsStepWithTransitionalAnimationInProgressAJump = false;
            m_IsStoppingTransitionalAnimationInPause = false;
            m_IsTransitionalAnimationInProgress = false;
        }
        #endregion

        #region public void Dispose()
        /// <summary>
        /// Releases any unmanaged resources used by this instance, and releases references to managed components.
        /// </summary>
        public void Dispose()
        {
            if (m_StepPlayers != null)
            {
                foreach (ITaskStepPlayer stepPlayer in m_StepPlayers.Values)
                {
                    stepPlayer.StepCompleted -= OnStepCompleted;
                    stepPlayer.StepOperationSucceeded -= OnPlayerStepOperationSucceeded;
                    stepPlayer.StepOperationUnsucceeded -= OnPlayerStepOperationUnsucceeded;
                    stepPlayer.StepFailed -= OnPlayerStepFailed;

                    stepPlayer.Dispose();
                }
                m_StepPlayers.Clear();
            }

            if (m_ActionPlayers != null)
            {
                foreach (ITaskActionPlayer actionPlayer in m_ActionPlayers.Values)
                {
                    actionPlayer.Dispose();
                }
                m_ActionPlayers.Clear();
            }

            if (m_CurrentActionPlayers != null)
            {
                m_CurrentActionPlayers.Clear();
                m_CurrentActionPlayers = null;
            }

            if (m_StepPlayer != null)
            {
                m_StepPlayer.Dispose();
                m_StepPlayer = null;
            }

            if (m_StepStartState != null)
            {
                m_StepStartState.Dispose();
                m_StepStartState = null;
            }

            if (m_BeforeActionEnabledConstraints != null)
            {
                m_BeforeActionEnabledConstraints.Clear();
                m_BeforeActionEnabledConstraints = null;
            }

            if (m_BinStartState != null)
            {
                foreach (ITaskPartsBinData binData in m_BinStartState.Values)
                {
                    binData.Dispose();
                }
                m_BinStartState.Clear();
                m_BinStartState = null;
            }

            if (m_BeforeActionBinState != null)
            {
                foreach (ITaskPartsBinData binData in m_BeforeActionBinState.Values)
                {
                    binData.Dispose();
                }
                m_BeforeActionBinState.Clear();
                m_BeforeActionBinState = null;
            }

            if (m_StepPerformableState != null)
            {
                m_StepPerformableState.Dispose();
                m_StepPerformableState = null;
            }

            // This is done to avoid unhandled executions.
            TaskCompleted = null;
            TaskStepStarted = null;
            TaskStepFailed = null;
            TaskStepOperationSucceeded = null;
            TaskStepOperationUnsucceeded = null;
            TaskStepCompleted = null;
            TaskStopped = null;
            TaskStepActionCompleted = null;
            TaskStepProceededOnFailure = null;
            m_Context = null;

            SetCurrentTask(null);
        }
        #endregion

        #endregion

        #region Private Methods
        #region private void SetCurrentTask(ITask task)
        /// <summary>
        /// Sets the current task, resetting player state if necessary.
        /// </summary>
        /// <param name="task">the task</param>
        private void SetCurrentTask(ITask task)
        {
            if (m_Task == task)
            {
                return;
            }
            m_Task = task;
            ResetStepStates();
        }
        #endregion

        #region private void FindStepPlayers()
        /// <summary>
        /// Find all step players in the plugins directory.
        /// </summary>
        private void FindStepPlayers()
        {
            // Validate arguments.
            Precondition.ObjectNotNull(m_Context, "m_Context");

            ITaskStepPlayer player;
            IPluginLoader loader = m_Context.Host.PluginLoader;

            foreach (Type t in loader.FindPlugins(typeof (ITaskStepPlayer), true))
            {
                player = loader.Activate(t) as ITaskStepPlayer;
                Invariant.ObjectNotNull(player, "player");

                // Look if a step plugin exist for the step type.
                if (!m_StepPlayers.ContainsKey(player.StepType))
                {
                    // Register events.
                    player.StepCompleted += OnStepCompleted;
                    player.StepOperationSucceeded += OnPlayerStepOperationSucceeded;
                    player.StepOperationUnsucceeded += OnPlayerStepOperationUnsucceeded;
                    player.StepFailed += OnPlayerStepFailed;

                    // The first plugin found for a step type wins; later ones are activated but
                    // not subscribed, initialized or kept. Events are hooked only for the kept
                    // players, which matches the unsubscribes in Dispose.
                    m_StepPlayers.Add(player.StepType, player);
                    player.Initialize(m_Context.Host);
                }
            }
        }
        #endregion

        #region private void FindActionPlayers()
        /// <summary>
        /// Find all action players in the plugins directory.
        /// </summary>
        private void FindActionPlayers()
        {
            // Validate arguments.
            Precondition.ObjectNotNull(m_Context, "m_Context");

            ITaskActionPlayer player;
            IPluginLoader loader = m_Context.Host.PluginLoader;

            // Find the plugin for the action type.
            foreach (Type t in loader.FindPlugins(typeof(ITaskActionPlayer), true))
            {
                player = loader.Activate(t) as ITaskActionPlayer;
                Invariant.ObjectNotNull(player, "player");

                // At this point we know a action plugin exist for that action type.
                if (!m_ActionPlayers.ContainsKey(player.ActionType))
                {
                    // The first plugin found for an action type wins.
                    m_ActionPlayers.Add(player.ActionType, player);
                    player.Initialize(m_Context.Host);
                }
            }
        }
        #endregion

        #region private void PlayStep(ITaskStep step)
        /// <summary>
        /// Plays the specified step.
        /// </summary>
        /// <param name="step">The step to be played.</param>
        /// <param name="jump"></param>
        /// <exception cref="ArgumentNullException"><paramref name="step"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="step"/> does not belong to the current task.</exception>
        private void PlayStep(ITaskStep step, bool jump)
        {
            // Validate arguments.
            Precondition.ArgumentNotNull(step, "step");
            Precondition.ObjectNotNull(m_Task, "m_Task");
            Precondition.Check(m_Task.StepPlaylist.Contains(step), "Step is not in current task");
            // Get the state needed to perform the step.
            IStepPerformableState state = GetStatesRequiredForPerformingStep(m_CurrentStepIndex);
            // The bins the step requires are cloned as the before-action state, so they are what
            // is restored when the start action blocks or is paused.
            CopyBinDataIntoBeforeActionBinState(state.PartsBinState);

            //will set to false automatically when the step player
            //of the current step finishes or the user goes to another 
            //step using the step list /workspace tree
            if(m_CurrentStepIndex < m_StepsProgress.Count)
            {
                m_StepsProgress[m_CurrentStepIndex] = StepCompletionState.InCompleted;
            }

            if(TaskStepBeforeStartActionStarted!=null)
            {
                TaskStepBeforeStartActionStarted(this, new TaskStepEventArgs(CurrentTask, CurrentTaskStep));
            }
            // With a start action, the state is handed to the action player. On a jump without
            // one, the workspace is restored here so it does not stay at the step jumped from.
            if(jump && step.StartAction == null)
            {
                state.Restore(m_Context);
            }

            m_State = PlayerState.StepStartActionStarted;
            PerformAction(step.StartAction, state);
        }
        #endregion

        #region private void CopyBinDataIntoBeforeActionBinState(IEnumerable<ITaskPartsBinData> binDataCollection)
        /// <summary>
        /// Copies bin data into a bin structure that will be used when restoring the part bins to their state prior to particular task actions..
        /// </summary>
        /// <param name="binDataCollection">Bin data.</param>
        private void CopyBinDataIntoBeforeActionBinState(IEnumerable<ITaskPartsBinData> binDataCollection)
        {
            if (m_BeforeActionBinState != null)
            {
                m_BeforeActionBinState.Clear();
                m_BeforeActionBinState = null;
            }

            m_BeforeActionBinState = new Dictionary<string, ITaskPartsBinData>();

            //
            // NOTE: we should premptively check that at step start our parts bins are who 
            // we think they are
            //
            foreach (ITaskPartsBinData data in binDataCollection)
            {
                // When names repeat, the first entry wins.
                if (!m_BeforeActionBinState.ContainsKey(data.Name))
                {
                    m_BeforeActionBinState.Add(data.Name, data.Clone(false));
                }
            }
        }
        #endregion

        #region private void PlayStepAfterStartAction()
        /// <summary>
        /// Performs a step after having executed its start action on behalf of its associated task.
        /// </summary>
        /// <param name="isAfterFailure">If true it prevents capturing the state againwhen its playing after a failure</param>
        private void PlayStepAfterStartAction(bool isAfterFailure)
        {
            // Validate preconditions
            Precondition.ObjectNotNull(m_Task, "m_Task");
            Precondition.ObjectNotNull(CurrentTaskStep, "CurrentTaskStep");
            Precondition.ObjectNotNull(m_Context, "m_Context");

            //
            // Step is now officially starting.
            //
            OnStepStarted(m_Task, CurrentTaskStep);

            // After a failure, or a Resume without full restore, the start state is not reapplied.
            // m_StepStartState then keeps the snapshot taken when the step first started.
            if (!isAfterFailure)
            {
                if (CurrentTaskStep.StartState != null)
                {
                    CurrentTaskStep.StartState.Invoke();
                }

                RestoreStartPartsBinState(CurrentTaskStep, true);

                //
                // Set current state as step start state.
                //
                if (m_StepStartState != null)
                {
                    m_StepStartState.Dispose();
                }
                // The snapshot is taken after the start state and start bins are applied, so
                // ClearInteractions returns the workspace to exactly this point.
                m_StepStartState = new KeyFrame(m_Context, m_Context.EventHubKey, false);
                m_BinStartState = CapturePartsBinState();

                UpdatePartsBinCanvas();
            }

            // restore locked assemblies for this step
            TaskUtilities.RestoreStepLockedAssembliesState(m_Context, CurrentTaskStep);

            if (m_StepPlayers.ContainsKey(CurrentTaskStep.StepType))
            {
                // Step players are shared per step type. The running one is stopped before the
                // current step's player, possibly the same instance, is started.
                if (m_StepPlayer != null)
                {
                    m_StepPlayer.Stop();
                }

                //
                // Invoke playback step of step plugin.
                //
                m_StepPlayer = m_StepPlayers[CurrentTaskStep.StepType];
                Invariant.ObjectNotNull(m_StepPlayer, "m_StepPlayer");
                m_StepPlayer.PlayStep(CurrentTaskStep);
                return;
            }

            //
            // If we get here we didn't find a step player which means the step
            // doesn't require direct user interaction so the user can go to
            // the next step.
            //

            OnStepCompleted(this, EventArgs.Empty);
        }
        #endregion

        #region private void OnPlayerStepFailed(object sender, ITaskStepPlayerEventArgs e)
        /// <summary>
        /// Handles the <see cref="RallaLia.Viewer.Extensibility.Tasks.ITaskStepPlayer.StepFailed"/> event for a player, when it has passed its associated step.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RallaLia.Viewer.Extensibility.Tasks.ITaskStepPlayerEventArgs"/> instance containing the event data.</param>
        private void OnPlayerStepFailed(object sender, ITaskStepPlayerEventArgs e)
        {
            OnStepFailed(new TaskStepEventArgs(CurrentTask, CurrentTaskStep, e.Message, e.AdditionalInformation));
        }
        #endregion

        #region private void OnPlayerStepOperationSucceeded(object sender, ITaskStepPlayerEventArgs e)
        /// <summary>
        /// Handles the <see cref="RallaLia.Viewer.Extensibility.Tasks.ITaskStepPlayer.StepOperationSucceeded"/> event for a step, when an operation for the step was executed successfully.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RallaLia.Viewer.Extensibility.Tasks.ITaskStepPlayerEventArgs"/> instance containing the event data.</param>
        private void OnPlayerStepOperationSucceeded(object sender, ITaskStepPlayerEventArgs e)
        {
            OnStepOperationSucceeded(new TaskStepEventArgs(CurrentTask, CurrentTaskStep, e.Message, e.AdditionalInformation));
        }
        #endregion

        #region private void OnPlayerStepOperationUnsucceeded(object sender, ITaskStepPlayerEventArgs e)
        /// <summary>
        /// Handles the <see cref="RallaLia.Viewer.Extensibility.Tasks.ITaskStepPlayer.StepOperationUnsucceeded"/> event for a step, when an operation for the step was not executed successfully.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RallaLia.Viewer.Extensibility.Tasks.ITaskStepPlayerEventArgs"/> instance containing the event data.</param>
        private void OnPlayerStepOperationUnsucceeded(object sender, ITaskStepPlayerEventArgs e)
        {
            OnStepOperationUnsucceeded(new TaskStepEventArgs(CurrentTask, CurrentTaskStep, e.Message, e.AdditionalInformation));
        }
        #endregion

        #region private void OnActionBlockingCompleted(object sender, ITaskAction action)
        /// <summary>
        /// Handles the <see cref="RallaLia.Extensibility.Plugins.Tasks.ITaskActionPlayer.BlockingOperationCompleted"/> event for an action
        /// player, when it completes an action that blocks other activity.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="action">The action that completed.</param>
        private void OnActionBlockingCompleted(object sender, ITaskAction action)
        {
            Precondition.ObjectNotNull(m_Context.Host, "Host");
            Precondition.ObjectNotNull(m_Context.Host is IViewerHost, "Host is not Viewer");
            Precondition.ObjectNotNull((m_Context.Host as IViewerHost).Viewer as Control, "Viewer is not Control");

            IViewerHost host = m_Context.Host as IViewerHost;
            Control hostControl = host.Viewer as Control;
            Precondition.ObjectNotNull(hostControl, "hostControl");

            // When raised off the viewer's UI thread, the handler re-runs itself on that thread
            // through the blocking Control.Invoke and returns.
            if (hostControl.InvokeRequired)
            {
                hostControl.Invoke(new TaskActionEventHandler(OnActionBlockingCompleted), sender, action);
                return;
            }

            // Get associated step and task
            ITask task = CurrentTask;
            ITaskStep step = CurrentTaskStep;
            // Go to step and Proceed on fail have no player: a collection's report stands for them.
            ITaskAction routing = action is ActionCollection ? (action as ActionCollection).FirstOrDefault(a => a is ProceedOnFailAction || a is GoToAction) ?? action : action;

            // ProceedOnFail makes the next ContinueTaskProcessing move on to the next step instead
            // of restarting the failed one.
            if(routing is ProceedOnFailAction)
            {
                OnStepProceededOnFailure(new TaskStepEventArgs(task, step));
                m_State = PlayerState.ProceedOnFail;
            }
            else if(routing is GoToAction)
            {
                GoToAction goAction = routing as GoToAction;
                // GoToAction.StepIndex is mapped to a playlist index. The jump runs when the
                // action's ActionCompleted reaches ContinueTaskProcessing, through CurrentStepIndex,
                // which resets the failed step's state (a failed last step would end the task).
                int stepIndex = m_Task.GetStepPlaylistIndex(goAction.StepIndex);
                SetContinueWith(
                    () => CurrentStepIndex = stepIndex);
            }

            if (TaskStepActionCompleted != null && CurrentTask != null && step != null)
            {
                TaskStepActionCompleted(this, new TaskStepEventArgs(CurrentTask, step));
            }

            // On proceed-on-fail with a stored end state, the workspace moves to the step's end
            // state rather than back to where it was before the action.
            if (m_State == PlayerState.ProceedOnFail
                && step.EndState != null && step.EndPartsBinState != null)
            {
                IStepPerformableState state = BuildStepPerformableState(step.EndState,
                                                                            step.EndPartsBinState,
                                                                            step.LockedAssemblies);
                state.Restore(m_Context);
                
                host.Viewer.UserInterfaceController.EnableAllControls(true);
                (m_Context.PrimaryCanvas as RenderCanvas).InteractionEnabled = true;
            }
            else
            {
                RestoreStateToBeforeActionAndEnableInteraction();
            }

            // An ActionCollection with ResetToStartState also discards what the user did in the
            // step, restoring the start snapshot with the camera reset.
            if(action is ActionCollection && (action as ActionCollection).ResetToStartState)
            {
                ClearInteractions(true);
            }

            // This resumes the step player suspended in ExecuteAction.
            if(m_StepPlayer!=null)
            {
                m_StepPlayer.Resume();
            }
        }
        #endregion

        #region private void OnTaskActionCompleted(object sender, ITaskAction action)
        /// <summary>
        /// Performs continuation processing of task play back once a task action has completed.
        /// </summary>
        /// <param name="sender">Source that generated the action.</param>
        /// <param name="action">Action that completed execution.</param>
        private void OnTaskActionCompleted(object sender, ITaskAction action)
        {
            UnregisterTaskAction(action);
            ContinueTaskProcessing();
        }
        #endregion

        #region private void RestoreStateToBeforeActionAndEnableInteraction()
        /// <summary>
        /// Restores the state to before action and enables user interaction with the workspace.
        /// </summary>
        private void RestoreStateToBeforeActionAndEnableInteraction()
        {
            // Restore parts bin.
            if (m_BeforeActionBinState != null)
            {
                // The before-action bins are restored once and then dropped. ExecuteAction
                // captures a new set for the next action.
                RestorePartsBinState(m_BeforeActionBinState, true);

                m_BeforeActionBinState.Clear();
                m_BeforeActionBinState = null;
            }

            // Stop performing state.
            if (m_StepPerformableState != null)
            {
                m_StepPerformableState.Dispose();
                m_StepPerformableState = null;
            }

            // Restore constraints.
            if (m_BeforeActionEnabledConstraints != null)
            {
                // Only constraints that were enabled before the action are re-enabled; constraints
                // the action turned on stay on. EnableBeforeTaskConstraints, by contrast, sets the
                // exact pre-task set.
                foreach (IConstraint constraint in m_BeforeActionEnabledConstraints)
                {
                    if (!constraint.Enabled)
                    {
                        constraint.Enabled = true;
                    }
                }

                m_BeforeActionEnabledConstraints.Clear();
                m_BeforeActionEnabledConstraints = null;
            }

            // Enable interaction with viewer.
            IViewerHost host = m_Context.Host as IViewerHost;
            host.Viewer.UserInterfaceController.EnableAllControls(true);
            (m_Context.PrimaryCanvas as RenderCanvas).InteractionEnabled = true;
        }
        #endregion

        #region private void UnregisterTaskAction(ITaskAction action)
        /// <summary>
        /// Unregister events on the task action associated with the specified task action.
        /// </summary>
        /// <param name="action">Action to unregister events for.</param>
        private void UnregisterTaskAction(ITaskAction action)
        {
            lock (m_CurrentActionPlayers)
            {
                if (m_CurrentActionPlayers.ContainsKey(action))
                {
                    // Unregister events.
                    m_CurrentActionPlayers[action].ActionCompleted -= OnTaskActionCompleted;
                    m_CurrentActionPlayers[action].BlockingOperationCompleted -= OnActionBlockingCompleted;

                    m_CurrentActionPlayers.Remove(action);
                }
            }
        }
        #endregion

        #region private void PlayNextStep()
        /// <summary>
        /// Plays the next step in the task.
        /// </summary>
        private void PlayNextStep()
        {
            int nextStepIndex = (m_CurrentStepIndex + 1);

            bool@jump = false;
            if(m_Task.CompleteStepsInAnyOrder)
            {
                nextStepIndex = FindNextUncompletedStep();
                if(nextStepIndex==-1) // all steps are complete
                {
                    // All steps of an any-order task are done. The index is reset and the task is
                    // completed, which also stops the player.
                    m_CurrentStepIndex = 0;
                    OnTaskCompleted(CurrentTask);
                    return;
                }                
            }

            // When nextStepIndex equals the playlist count, after the last step, jump stays false.
            // PlayStep's completion check then ends the task before the index is used.
            if (nextStepIndex < m_Task.StepPlaylist.Count)
            {
                // Look if this is a jump from step list
                int currentIndex = m_Task.StepList.GetIndexOf(CurrentTaskStep);
                ITaskStep nextStep = m_Task.StepPlaylist[nextStepIndex];
                int nextIndex = m_Task.StepList.GetIndexOf(nextStep);
                // A jump is any move where the next step is not directly after the current one in
                // StepList order. Examples are a move from StepList position 2 to position 5, or a
                // wrap back to an earlier step.
                if(nextIndex != (currentIndex+1))
                {
                    jump = true;
                }                
            }

            PlayStep(nextStepIndex, jump);
        }
        #endregion

        #region private void PlayStep(int stepIndex)
        /// <summary>
        /// Only Play a step determined by step index.
        /// </summary>
        /// <param name="stepIndex">Step index to play.</param>
        /// <param name="jump"></param>
        private void PlayStep(int stepIndex, bool jump)
        {
            // stepIndex may equal the playlist count when PlayNextStep runs past the last step.
            // The completion check below runs before the index is stored.
            Precondition.ArgumentRange(stepIndex <= CurrentTask.StepPlaylist.Count, "stepIndex");
            // Failure escalation starts over for every step played.
            m_FailCount = 0;

            if (CheckTaskCompleted())
            {
                m_CurrentStepIndex = 0;
                OnTaskCompleted(CurrentTask);
                return;
            }

            m_CurrentStepIndex = stepIndex;

            // The previous step's player is stopped before the transition or the next step begins.
            if (m_StepPlayer != null)
            {
                m_StepPlayer.Stop();
            }

            // Check Automatic Transition Requirement
            if(PlayAutomaticTransitionalAnimation(jump))
            {
                // The completion callback of the transitional animation plays the step.
                return;
            }

            PlayStep(CurrentTaskStep, jump);
        }
        #endregion

        #region private int FindNextUncompletedStep()
        /// <summary>
        /// Finds the next un-completed step.
        /// </summary>
        /// <returns></returns>
        private int FindNextUncompletedStep()
        {
            // The search starts after the current step and wraps around; the current step itself
            // is never checked. Only NotCompleted counts, so steps marked InCompleted by PlayStep
            // are skipped. Example: with 4 steps, current 2 and progress [Successful,
            // NotCompleted, Successful, NotCompleted], indexes 3, 0 and 1 are tried, and 3 is
            // returned. With a single step the loop does not run and -1 is returned.
            for (int iteration = 1; iteration < m_StepsProgress.Count; iteration++)
            {
                int index = (m_CurrentStepIndex + iteration) % m_StepsProgress.Count;
                if (m_StepsProgress[index] == StepCompletionState.NotCompleted)
                {
                    return index;
                }                
            }
            return -1; // There is not non-completed so returns -1
        }
        #endregion

        #region private bool CheckTaskCompleted()
        /// <summary>
        /// Checks the task is completed.
        /// </summary>
        /// <returns></returns>
        private bool CheckTaskCompleted()
        {
            // Check if the checker should wait
            if (m_Task.CompleteStepsInAnyOrder
                    && m_Task.FinishTaskWhenLastListedStepCompleted !=
                        TaskStepCompletionRequiredOption.None)
            {
                // In an any-order task whose FinishTaskWhenLastListedStepCompleted is anything but
                // None, every step must be Successful or UnSuccessful. Otherwise only the state of
                // the last playlist step decides.
                return CheckAllStepsCompleted();
            }

            // Check the completion state of the last step
            StepCompletionState lastStepState =
                m_StepsProgress[CurrentTask.StepPlaylist.Count - 1];
            if (lastStepState == StepCompletionState.Successful
                    || lastStepState == StepCompletionState.UnSuccessful)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region private bool CheckAllStepsCompleted()
        /// <summary>
        /// Checks if all steps are completed.
        /// </summary>
        /// <returns></returns>
        private bool CheckAllStepsCompleted()
        {
            Invariant.Check(m_StepsProgress.Count == m_Task.StepPlaylist.Count,
                                "Not all steps are associated with a completion state.");

            foreach (StepCompletionState stepState in m_StepsProgress)
            {
                if (stepState != StepCompletionState.Successful
                        && stepState != StepCompletionState.UnSuccessful)
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        #region private IStepPerformableState GetStatesRequiredForPerformingStep(int stepIndex)
        /// <summary>
        /// Gets the workspace and part bin state needed by actions associated with the specified step.
        /// </summary>
        /// <param name="stepIndex">The index of the step for which the relevant states should be found.</param>
        /// <returns>The workspace and part bin state needed by actions associated with the specified step.</returns>
        /// <exception cref="ArgumentRangeException">The value of <paramref name="stepIndex"/> does not identify a step present in the current task's step list.</exception>
        private IStepPerformableState GetStatesRequiredForPerformingStep(int stepIndex)
        {
            Precondition.ArgumentRange(stepIndex >= 0 && stepIndex < m_Task.StepPlaylist.Count,
                                           "stepIndex");

            ITaskStep currentStep = m_Task.StepPlaylist[stepIndex];
            Invariant.ObjectNotNull(currentStep, "currentStep");

            // If it has explicit state, we should use it.  Otherwise, the task's end state as 
            // achieved by the previous interaction step (if any) should be used. 
            if (currentStep.StartState != null && currentStep.StartPartsBinState != null)
            {
                return BuildStepPerformableState(currentStep.StartState,
                                                     currentStep.StartPartsBinState,
                                                     currentStep.LockedAssemblies);
            }
            else
            {
                // clone the state from the end snapshot of the task's last step, so that the task's step states can be independent, in case the step has animation.
                return GetPreviousInteractionStepEndState(stepIndex);
            }
        }
        #endregion

        #region private IStepPerformableState GetPreviousInteractionStepEndState(int stepIndex)
        /// <summary>
        /// Get the workspace and part bin state of the task end for the last interaction step before the current step
        /// Parameter 'stepIndex' shouldn't be changed.
        /// </summary>
        /// <returns>
        /// The workspace and part bin state of the end for the nearest interaction step before the current step
        /// </returns>
        /// <param name="stepIndex">the current step index</param>
        private IStepPerformableState GetPreviousInteractionStepEndState(int stepIndex)
        {
            Precondition.ArgumentRange(stepIndex >= 0 && stepIndex < m_Task.StepPlaylist.Count,
                                           "stepIndex");

            ITaskStep currentStep = m_Task.StepPlaylist[stepIndex];
            Invariant.ObjectNotNull(currentStep, "currentStep");

            ITaskStep previousStep = GetOrderedPreviousInteractionStep(stepIndex);

            // If it has explicit state, we should use it.  Otherwise, the task's end state as 
            // achieved by the previous interaction step (if none, the current step).
            if (previousStep != null && previousStep.EndState != null && previousStep.EndPartsBinState != null)
            {
                // The previous step's end state is paired with the current step's locked
                // assemblies.
                return BuildStepPerformableState(previousStep.EndState,
                                                     previousStep.EndPartsBinState,
                                                     currentStep.LockedAssemblies);
            }
            else
            {
                return BuildStepPerformableState(m_Task.StartState,
                                                     m_Task.InitialPartsBinState,
                                                     m_Task.InitialLockedAssemblies);
            }
        }
        #endregion

        #region private ITaskStep GetOrderedPreviousInteractionStep(int currentStepIndex)
        private ITaskStep GetOrderedPreviousInteractionStep(int currentStepIndex)
        {
            ITaskStep currentStep = m_Task.StepPlaylist[currentStepIndex];
            Invariant.Check(m_Task.StepList.Contains(currentStep),
                                "Step from StepPlayList is not in the original StepList.");

            int currentIndex = m_Task.StepList.GetIndexOf(currentStep);

            // The first listed step has no predecessor, so callers fall back to the task's start
            // state.
            if (currentIndex == 0)
            {
                return null;
            }
            //
            // Find last interactive step based on step number. NOTE: That the current
            // step could have a smaller step number than the previous step as in the case of jumps.
            //
            ITaskStep previousStep;
            do
            {
                // This walks StepList, the listed order, not the playlist, and skips question
                // steps. Example: with StepList [A, Q1, Q2, B] and current step B, A is returned.
                // Position 0 is returned whatever its type, since the loop stops there.
                previousStep = m_Task.StepList[--currentIndex];
            }
            while (currentIndex > 0 && (previousStep is InputQuestionStep || previousStep is MultipleChoiceQuestionStep));

            if (currentIndex >= 0)
            {
                return previousStep;
            }
            return null;
        }
        #endregion

        #region private static IStepPerformableState BuildStepPerformableState
        /// <summary>
        /// Builds an object containing the state needed to perform a step.
        /// </summary>
        /// <param name="workspaceState">The workspace state needed to perform the step.</param>
        /// <param name="partsBinState">The part bin state needed to perform the step.</param>
        /// <param name="lockedAssemblies"></param>
        /// <returns>An object containing the state needed to perform a step.</returns>
        private static IStepPerformableState BuildStepPerformableState(IKeyFrame workspaceState,
                                                                       ICollection<ITaskPartsBinData> partsBinState,
                                                                       IEnumerable<String> lockedAssemblies)
        {
            Precondition.ArgumentNotNull(workspaceState, "workspaceState");
            Precondition.ArgumentNotNull(partsBinState, "partsBinState");
            Precondition.ArgumentNotNull(lockedAssemblies, "lockedAsseblies");

            List<ITaskPartsBinData> partsBinData = new List<ITaskPartsBinData>(partsBinState.Count);
            foreach (ITaskPartsBinData data in partsBinState)
            {
                partsBinData.Add(data.Clone(false));
            }

            // The key frame and bins are cloned, so restoring or changing the result leaves the
            // step's or task's stored data untouched.
            return new StepPerformableState(workspaceState.Clone(), partsBinData, lockedAssemblies);
        }
        #endregion

        #region private void  ResetStepStates()
        /// <summary>
        /// Resets the step states.
        /// </summary>
        private void ResetStepStates()
        {
            // One entry is kept per playlist step. The step indexes used throughout the player
            // rely on this count matching StepPlaylist.Count.
            m_StepsProgress.Clear();

            if (m_Task != null)
            {
                for (int i = 0; i < m_Task.StepPlaylist.Count; i++)
                {
                    m_StepsProgress.Add(StepCompletionState.NotCompleted);
                }
            }
        }
        #endregion

        #region private void RestoreStepStartState(bool resetCamera)
        /// <summary>
        /// Restores the state of the workspace to the state that describes the step before its start action was executed.
        /// </summary>
        /// <param name="resetCamera"></param>
        private void RestoreStepStartState(bool resetCamera)
        {
            // No need to redraw on the screen immediately.
            m_Context.PrimaryDisplay.LockDisplay();

            try
            {
                lock (this)
                {
                    // When resetCamera is false, the current camera is saved and put back after
                    // the key frame is applied, overriding whatever camera the frame sets.
                    IMatrix4x4 oldCameraMatrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                    if (!resetCamera)
                    {
                        oldCameraMatrix = m_Context.PrimaryViewport.ActiveCamera.Transformation.Clone();
                    }
                    m_StepStartState.Invoke();
                    if (!resetCamera)
                    {
                        m_Context.PrimaryViewport.ActiveCamera.Transformation = oldCameraMatrix;
                    }
                    // Attachments are re-evaluated from the restored part locations.
                    m_Context.ActiveAttachments.InterpretUsingCurrentLocations();
                }
            }
            finally
            {
                m_Context.PrimaryDisplay.UnlockDisplay();
            }
        }
        #endregion

        #region private void ClearInteractions(bool resetCamera)
        /// <summary>
        /// Returns the workspace, part bins, and camera to the start state of the current step.
        /// </summary>
        /// <param name="resetCamera"></param>
        private void ClearInteractions(bool resetCamera)
        {
            // Disable updates of the part windows.
            LockPartsBinCanvas();

            try
            {
                // The order matters: first the bins captured at step start, then the workspace
                // snapshot, then the step's own start bins on top when it has any.
                RestorePartsBinState(m_BinStartState, resetCamera);
                RestoreStepStartState(resetCamera);
                RestoreStartPartsBinState(CurrentTaskStep, resetCamera);
            }
            finally
            {
                UnlockPartsBinCanvas();
                UpdatePartsBinCanvas();
            }
        }
        #endregion

        #region private void RestartStepAfterFailure()
        /// <summary>
        /// Restarts the step after failure.
        /// </summary>
        private void RestartStepAfterFailure()
        {
            Invariant.ObjectNotNull(m_StepStartState, "m_StepStartState");

            if(m_StepPlayer!=null)
            {
                m_StepPlayer.Stop();
            }

            // The render target goes back to the primary canvas before the step is replayed.
            m_Context.RenderCanvas = m_Context.PrimaryCanvas;
            PlayStepAfterStartAction(true);
        }
        #endregion

        #region private void OnTaskCompleted(ITask task)
        /// <summary>
        /// Invokes the <see cref="TaskCompleted"/> event.
        /// </summary>
        /// <param name="task">The task that was completed.</param>
        /// <exception cref="ArgumentNullException"><paramref name="task"/> is <see langword="null"/>.</exception>
        private void OnTaskCompleted(ITask task)
        {
            Precondition.ArgumentNotNull(task, "task");

            if (TaskCompleted != null)
            {
                // The event is raised before Stop so that handlers still see the task as current.
                // Stop then raises TaskStopped as well.
                TaskCompleted(this, task);
            }

            Stop();
        }
        #endregion

        #region private void OnStepStarted(ITask task, ITaskStep step)
        /// <summary>
        /// Invokes the <see cref="TaskStepStarted"/> event.
        /// </summary>
        /// <param name="task">The task associated with the specified step.</param>
        /// <param name="step">The step that is playing.</param>
        /// <exception cref="ArgumentNullException"><paramref name="task"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="step"/> is <see langword="null"/>.</exception>
        private void OnStepStarted(ITask task, ITaskStep step)
        {
            Precondition.ArgumentNotNull(task, "task");
            Precondition.ArgumentNotNull(step, "step");

            if (TaskStepStarted != null)
            {
                TaskStepStarted(this, new TaskStepEventArgs(task, step));
            }
        }
        #endregion

        #region private void OnStepFailed(TaskStepEventArgs args)
        /// <summary>
        /// Invokes the <see cref="TaskStepFailed"/> event.
        /// </summary>
        /// <param name="args">The arguments of the <b>TaskStepFailed</b> event.</param>
        /// <exception cref="ArgumentNullException"><paramref name="args"/> is <see langword="null"/>.</exception>
        private void OnStepFailed(TaskStepEventArgs args)
        {
            Precondition.ArgumentNotNull(args, "args");
            Precondition.ObjectNotNull(m_Context, "m_Context");

            ITaskStep step = args.Step;
            Precondition.ObjectNotNull(step, "step");

            ITask task = args.Task;
            Precondition.ObjectNotNull(task, "task");

            List<ITaskAction> failureActions = step.FailureActions;
            Precondition.ObjectNotNull(failureActions, "failureActions");

            // This puts the workspace and bins back to the step's start snapshot while keeping the
            // current camera, before listeners hear of the failure.
            ClearInteractions(false);

            if (m_CurrentStepIndex < m_StepsProgress.Count)
            {
                m_StepsProgress[m_CurrentStepIndex] = StepCompletionState.UnSuccessful;
            }

            if (TaskStepFailed != null)
            {
                TaskStepFailed(this, args);
            }

            // Play failure action
            m_State = PlayerState.StepFailureActionStarted;
            // With no failure action, or LevelOfFailures of 0, PerformAction(null) goes straight
            // to ContinueTaskProcessing in StepFailureActionStarted, which restarts the step at
            // once.
            if(failureActions.Count <= 0 || task.LevelOfFailures==0)
            {
                PerformAction(null);
                return;
            }

            // Each failure plays the next failure action, held at the last one and at
            // LevelOfFailures when that is positive. Example: with 3 failure actions and
            // LevelOfFailures 2, the first failure plays actions[0], the second plays actions[1],
            // and every later failure plays actions[1] again.
            m_FailCount++;
            if (m_FailCount > failureActions.Count)
            {
                m_FailCount = failureActions.Count;
            }

            if(task.LevelOfFailures>0 && m_FailCount > task.LevelOfFailures)
            {
                m_FailCount = task.LevelOfFailures;
            }

            ITaskAction failureAction = failureActions[m_FailCount - 1];
            PerformAction(failureAction);
        }
        #endregion

        #region private void OnStepOperationSucceeded(ITaskStepEventArgs args)
        /// <summary>
        /// Invokes the <see cref="TaskStepOperationSucceeded"/> event.
        /// </summary>
        /// <param name="args">The arguments of the <see cref="TaskStepOperationSucceeded"/> event.</param>
        private void OnStepOperationSucceeded(ITaskStepEventArgs args)
        {
            Precondition.ArgumentNotNull(args, "args");

            if (TaskStepOperationSucceeded != null)
            {
                TaskStepOperationSucceeded(this, args);
            }
        }
        #endregion

        #region private void OnStepOperationUnsucceeded(ITaskStepEventArgs args)
        /// <summary>
        /// Invokes the <see cref="TaskStepOperationUnsucceeded"/> event.
        /// </summary>
        /// <param name="args">The arguments of the <see cref="TaskStepOperationUnsucceeded"/> event.</param>
        private void OnStepOperationUnsucceeded(ITaskStepEventArgs args)
        {
            Precondition.ArgumentNotNull(args, "args");

            if (TaskStepOperationUnsucceeded != null)
            {
                TaskStepOperationUnsucceeded(this, args);
            }
        }
        #endregion

        #region private void OnStepProceededOnFailure
        private void OnStepProceededOnFailure(ITaskStepEventArgs args)
        {
            Precondition.ArgumentNotNull(args, "args");

            if (TaskStepProceededOnFailure != null)
            {
                TaskStepProceededOnFailure(this, args);
            }
        }
        #endregion

        #region private void OnStepCompleted(object sender, EventArgs args)
        /// <summary>
        /// Invokes the <see cref="TaskStepCompleted"/> event when a step participating in a given part bins
        /// has been completed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnStepCompleted(object sender, EventArgs args)
        {
            //
            // If we have a question step clear all endstate changes. (MC Question viewer)
            //
            if (IsCurrentTaskStepQuestionStep())
            {
                // Question steps leave no workspace changes behind. The start snapshot is restored
                // with the camera reset.
                ClearInteractions(true);
            }

            //
            // Change step completion state.
            //
            if (m_CurrentStepIndex < m_StepsProgress.Count)
            {
                // The step is marked Successful before the success action runs, so
                // CheckTaskCompleted sees the last step as done when PlayNextStep runs afterwards.
                m_StepsProgress[m_CurrentStepIndex] = StepCompletionState.Successful;
            }

            //
            // In all cases raise event that is step completed.
            //
            if (TaskStepCompleted != null)
            {
                TaskStepCompleted(this, EventArgs.Empty);
            }

            // When the success action ends, or at once if there is none, ContinueTaskProcessing in
            // StepSuccessActionStarted plays the next step.
            PlayStepSuccessAction();
        }
        #endregion

        #region private bool IsCurrentTaskStepQuestionStep()
        /// <summary>
        /// Determines whether the current step step is a question step.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> is the current step is a question step; otherwise, <c>false</c>.
        /// </returns>
        private bool IsCurrentTaskStepQuestionStep()
        {
            return (CurrentTaskStep is MultipleChoiceQuestionStep ||
                    CurrentTaskStep is InputQuestionStep);
        }
        #endregion

        #region private void PlayStepSuccessAction()
        /// <summary>
        /// Plays the success action for the current step.
        /// </summary>
        private void PlayStepSuccessAction()
        {
            m_State = PlayerState.StepSuccessActionStarted;
            PerformAction(CurrentTaskStep.SuccessAction);
        }
        #endregion

        #region private void OnTaskStopped(ITask task)
        /// <summary>
        /// Invokes the <see cref="TaskStopped"/> event.
        /// </summary>
        /// <param name="task">The task that was played.</param>
        /// <exception cref="ArgumentNullException"><paramref name="task"/> is <see langword="null"/>.</exception>
        private void OnTaskStopped(ITask task)
        {
            Precondition.ArgumentNotNull(task, "task");
            // Progress is reset before TaskStopped is raised, so handlers see every step as
            // NotCompleted.
            ResetStepStates();
            if (TaskStopped != null)
            {
                TaskStopped(this, task);
            }
        }
        #endregion

        #region private ITaskActionPlayerState GetActionPlayerState(ITaskAction action)
        /// <summary>
        /// Gets the state of the player if its performing a task action.
        /// </summary>
        /// <param name="action">The action performed by the player.</param>
        /// <returns>State of the task action player.</returns>
        private ITaskActionPlayerState GetActionPlayerState(ITaskAction action)
        {
            ITaskActionPlayerState playerState;
            lock (m_CurrentActionPlayers)
            {
                // The result is null when the action has no running player.
                playerState = !m_CurrentActionPlayers.ContainsKey(action) ?
                               null : m_CurrentActionPlayers[action].GetCurrentState();
            }

            return playerState;
        }
        #endregion

        #region private void ResumeAction(ITaskActionPlayerState playerState)
        /// <summary>
        /// Resumed a task action that is paused.
        /// </summary>
        /// <param name="playerState">Task action player state</param>
        private void ResumeAction(ITaskActionPlayerState playerState)
        {
            Precondition.ArgumentNotNull(playerState, "playerState");

            ITaskAction action = playerState.Action;

            ExecuteAction(
                action,
                m_StepPerformableState,
                actionPlayer => actionPlayer.ResumeAction(playerState)
                );  
        }
        #endregion

        #region private void ExecuteAction(ITaskAction action, IStepPerformableState stepPerformableState, Action<ITaskActionPlayer> actionPlayerDelegate)
        /// <summary>
        /// Executes the task action.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="stepPerformableState">State of the step performable.</param>
        /// <param name="actionPlayerDelegate">The action player delegate.</param>
        private void ExecuteAction(ITaskAction action,
                                   IStepPerformableState stepPerformableState,
                                   Action<ITaskActionPlayer> actionPlayerDelegate)
        {
            // Validate preconditions.
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(m_Context.Host, "Host");
            Precondition.ObjectNotNull(m_Context.Host is IViewerHost, "Host is not Viewer");
            IViewerHost host = m_Context.Host as IViewerHost;

            lock (this)
            {
                //
                // if the action is null, don't proceed.
                //
                if (action == null || !m_ActionPlayers.ContainsKey(action.ActionType))
                {
                    // With no action, or no player for its type, processing continues at once in
                    // the current m_State. The given state is then disposed, since no player holds
                    // it. This runs inside lock(this), so the continuation may re-enter
                    // ExecuteAction on the same thread.
                    ContinueTaskProcessing();
                    //
                    // Dispose the state.
                    //
                    if (stepPerformableState != null)
                    {
                        stepPerformableState.Dispose();
                    }
                    return;
                }

                //
                // Disable interaction.
                //
                host.Viewer.UserInterfaceController.EnableAllControls(false);
                (m_Context.PrimaryCanvas as RenderCanvas).InteractionEnabled = false;

                //
                // Backup constraints.
                //
                m_BeforeActionEnabledConstraints = new List<IConstraint>(m_Context.ConstraintManager.AllEnabledConstraints);

                //
                // Pause animation player if one exist.
                //
                if (m_StepPlayer != null)
                {
                    // The step player is suspended here and resumed in OnActionBlockingCompleted.
                    m_StepPlayer.Suspend();
                }

                //
                // Backup current parts bin state if that is the start of an action and there has 
                // been no changes.
                //
                if (m_State != PlayerState.StepStartActionStarted)
                {
                    if (m_BeforeActionBinState != null)
                    {
                        m_BeforeActionBinState.Clear();
                        m_BeforeActionBinState = null;
                    }
                    m_BeforeActionBinState = CapturePartsBinState();
                }

                //
                // Set state to perform.
                //
                m_StepPerformableState = stepPerformableState;

                ITaskActionPlayer player = m_ActionPlayers[action.ActionType];

                lock (m_CurrentActionPlayers)
                {
                    // Each player is recorded per action so that Pause, Stop, GetActionPlayerState
                    // and UnregisterTaskAction can find it. The handlers added below are removed
                    // in UnregisterTaskAction.
                    m_CurrentActionPlayers[action] = player;
                }

                //
                // Hook up to events.
                //
                player.ActionCompleted += OnTaskActionCompleted;
                player.BlockingOperationCompleted += OnActionBlockingCompleted;

                actionPlayerDelegate(player);
            }
        }
        #endregion

        #region private void PerformAction(ITaskAction action)
        /// <summary>
        /// Performs the task action.
        /// </summary>
        /// <param name="action">Action to perform.</param>
        private void PerformAction(ITaskAction action)
        {
            ExecuteAction(
                action,
                m_StepPerformableState,
                actionPlayer => actionPlayer.PerformAction(action)
                );
        }
        #endregion

        #region private void PerformAction(ITaskAction action, IStepPerformableState state)
        /// <summary>
        /// Performs the task action using the state.
        /// </summary>
        /// <param name="action">Action to perform.</param>
        /// <param name="state">State to use when performing task action.</param>
        private void PerformAction(ITaskAction action, IStepPerformableState state)
        {
            ExecuteAction(
                action,
                state,
                actionPlayer => actionPlayer.PerformAction(action, state)
                );
        }
        #endregion

        #region private void ContinueTaskProcessing()
        /// <summary>
        /// Performs task processing after a particular task activity has completed.
        /// </summary>
        private void ContinueTaskProcessing()
        {
            // This dispatches on what has just finished. A start action leads to the interactive
            // part of the step, a failure action restarts the step, and a success action or
            // proceed-on-fail moves to the next step. ContinueWith runs the pending delegate,
            // while Stopped, Started and SuccessActionStarted do nothing.
            switch (m_State)
            {
                case PlayerState.StepStartActionStarted:
                    PlayStepAfterStartAction(false);
                    break;

                case PlayerState.StepFailureActionStarted:
                    RestartStepAfterFailure();
                    break;

                case PlayerState.StepSuccessActionStarted:
                    PlayNextStep();
                    break;

                case PlayerState.ProceedOnFail:
                    PlayNextStep();
                    break;

                case PlayerState.ContinueWith:
                    ContinueWith();
                    break;

                case PlayerState.Stopped:
                case PlayerState.Started:
                case PlayerState.SuccessActionStarted:
                    break;

                default:
                    Invariant.Check(false, "Invalid player state");
                    break;
            }
        }
        #endregion

        #region private void SetContinueWith(TaskProcessingContinuation continueWith)
        /// <summary>
        /// Sets the delegate to the task processing process.
        /// </summary>
        /// <param name="continueWith">Delegate to set.</param>
        private void SetContinueWith(TaskProcessingContinuation continueWith)
        {
            Precondition.ArgumentNotNull(continueWith, "continueWith");
            // The delegate runs on the next ContinueTaskProcessing call. The CurrentStepIndex
            // setter triggers that at once, and a GoToAction triggers it when the running action
            // completes.
            m_State = PlayerState.ContinueWith;
            m_ContinueWith = continueWith;
        }
        #endregion

        #region private void ContinueWith()
        /// <summary>
        /// Performs routing processing.
        /// </summary>
        private void ContinueWith()
        {
            TaskProcessingContinuation continuation = m_ContinueWith;
            // The field is cleared before invoking because the continuation may store a new
            // continuation, for example through a GoToAction, which must not be wiped afterwards.
            m_ContinueWith = null; // Clear it before invoking.
            if (continuation != null)
            {
                continuation();
            }
        }
        #endregion

        #region private Dictionary<string, ITaskPartsBinData> CapturePartsBinState()
        /// <summary>
        /// Gets the parts state of all the parts bin associate with the current context.
        /// </summary>
        /// <returns>The parts state for all the parts bins associated with the current context.</returns>
        private Dictionary<string, ITaskPartsBinData> CapturePartsBinState()
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            IViewerHost host = m_Context.Host as IViewerHost;
            Invariant.ObjectNotNull(host, "host");

            Dictionary<string, ITaskPartsBinData> stateToRestore =
                new Dictionary<string, ITaskPartsBinData>();

            foreach (KeyValuePair<string, ITaskPartsBin> keyvalue in host.PartsBin.PartBins)
            {
                if (!stateToRestore.ContainsKey(keyvalue.Key))
                {
                    stateToRestore.Add(keyvalue.Key, keyvalue.Value.CurrentState);
                }
            }

            return stateToRestore;
        }
        #endregion

        #region private void EmptyPartsBinsToBeRestored
        /// <summary>
        /// Removes parts from bins that will be restored.
        /// </summary>
        /// <param name="binsToResore">Bins to restore.</param>
        private void EmptyPartsBinsToBeRestored(Dictionary<string, ITaskPartsBinData> binsToResore)
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            IViewerHost host = m_Context.Host as IViewerHost;
            Invariant.ObjectNotNull(host, "host");

            foreach (KeyValuePair<string, ITaskPartsBin> keyvalue in host.PartsBin.PartBins)
            {
                // Only bins named in the state that carry parts are emptied. Other bins keep their
                // parts until CurrentState is assigned below.
                if (binsToResore.ContainsKey(keyvalue.Key) && binsToResore[keyvalue.Key].Parts != null)
                {
                    keyvalue.Value.Clear();
                }
            }
        }
        #endregion

        #region private void RestorePartsBinState(Dictionary<string, ITaskPartsBinData> state, bool resetCamera)
        /// <summary>
        /// Restores the part bins to the specified state.
        /// </summary>
        /// <param name="state">State to restore.</param>
        /// <param name="resetCamera"></param>
        private void RestorePartsBinState(Dictionary<string, ITaskPartsBinData> state, bool resetCamera)
        {
            // Validate arguments.
            Precondition.ArgumentNotNull(state, "state");

            Precondition.ObjectNotNull(m_Context, "m_Context");
            IViewerHost host = m_Context.Host as IViewerHost;
            Invariant.ObjectNotNull(host, "host");

            try
            {
                // Block screen repainting
                m_Context.PrimaryDisplay.LockDisplay();
                EmptyPartsBinsToBeRestored(state);
                foreach (KeyValuePair<string, ITaskPartsBin> keyvalue in host.PartsBin.PartBins)
                {
                    if (state.ContainsKey(keyvalue.Key))
                    {
                        try
                        {
                            // Block individual parts bins
                            keyvalue.Value.PartsBinCanvas.Display.LockDisplay();
                            // When resetCamera is false, the bin's camera is kept across the state
                            // assignment.
                            IMatrix4x4 oldCameraMatrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                            if (!resetCamera)
                            {
                                oldCameraMatrix = keyvalue.Value.PartsBinCanvas.ActiveViewport.ActiveCamera.Transformation.Clone();
                            }
                            keyvalue.Value.CurrentState = state[keyvalue.Key];
                            if (!resetCamera)
                            {
                                keyvalue.Value.PartsBinCanvas.ActiveViewport.ActiveCamera.Transformation = oldCameraMatrix;
                            }
                        }
                        finally
                        {
                            keyvalue.Value.PartsBinCanvas.Display.UnlockDisplay();
                        }
                    }
                }
            }
            finally
            {
                m_Context.PrimaryDisplay.UnlockDisplay();
            }
        }
        #endregion

        #region private void SetVisibilityForPartsInBin(bool visible)
        /// <summary>
        /// Sets the visibility of all parts in the bins.
        /// </summary>
        /// <param name="visible">A value of true will show all parts and a value of false will hide all parts.</param>
        private void SetVisibilityForPartsInBin(bool visible)
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            IViewerHost host = m_Context.Host as IViewerHost;
            Invariant.ObjectNotNull(host, "host");
            foreach (ITaskPartsBin bin in host.PartsBin.PartBins.Values)
            {
                foreach (IHierarchyPartNode node in bin.Parts)
                {
                    if (node.Visible != visible)
                    {
                        node.Visible = visible;
                    }
                }
            }
        }
        #endregion

        #region private void LockPartsBinCanvas()
        /// <summary>
        /// Locks the parts bin canvas.
        /// </summary>
        private void LockPartsBinCanvas()
        {
            IViewerHost host = m_Context.Host as IViewerHost;
            Invariant.ObjectNotNull(host, "host");

            foreach (ITaskPartsBin bin in host.PartsBin.PartBins.Values)
            {
                bin.PartsBinCanvas.Display.LockDisplay();
            }
        }
        #endregion

        #region private void UnlockPartsBinCanvas()
        /// <summary>
        /// Unlocks the parts bin canvas.
        /// </summary>
        private void UnlockPartsBinCanvas()
        {
            IViewerHost host = m_Context.Host as IViewerHost;
            Invariant.ObjectNotNull(host, "host");

            foreach (ITaskPartsBin bin in host.PartsBin.PartBins.Values)
            {
                bin.PartsBinCanvas.Display.UnlockDisplay();
            }
        }
        #endregion

        #region private void UpdatePartsBinCanvas()
        /// <summary>
        /// Updates the parts bin canvas.
        /// </summary>
        private void UpdatePartsBinCanvas()
        {
            IViewerHost host = m_Context.Host as IViewerHost;
            Invariant.ObjectNotNull(host, "host");

            foreach (ITaskPartsBin bin in host.PartsBin.PartBins.Values)
            {
                bin.PartsBinCanvas.Display.Invalidate();
                bin.PartsBinCanvas.UpdateScreen();
            }
        }
        #endregion

        #region private void EnableBeforeTaskConstraints()
        /// <summary>
        /// Restores constraint enabled state as it was before playing a task.
        /// </summary>
        private void EnableBeforeTaskConstraints()
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");
            Invariant.ObjectNotNull(m_BeforeTaskEnabledConstraints, "m_BeforeTaskEnabledConstraints");

            foreach (IConstraint constraint in m_Context.ConstraintManager.AvailableConstraints)
            {
                // This disables constraints turned on during the task as well as re-enabling those
                // that were turned off.
                constraint.Enabled = m_BeforeTaskEnabledConstraints.Contains(constraint);
            }
        }
        #endregion

        #region private bool PlayAutomaticTransitionalAnimation()
        /// <summary>
        /// Plays the automatic transitional animation.
        /// </summary>
        /// <param name="jump"></param>
        /// <returns>A value of true is a transitional animation is being played</returns>
        private bool PlayAutomaticTransitionalAnimation(bool jump)
        {
            // A transition plays only when AutomaticAnimationDuration is positive.
            if(CurrentTaskStep.AutomaticAnimationDuration > 0d)
            {
                AnimationController controller = GetAnimationController();
                // The bins are captured and emptied before the frames are built, because
                // GenerateTransitionalAnimation reads the captured bins.
                PreTransitionalAnimation();

                IKeyFrameDictionary animation = GenerateTransitionalAnimation(CurrentTaskStep.AutomaticAnimationDuration);
                // With no target frame, the bins are put back at once and the step plays without a
                // transition.
                if (animation == null)
                {
                    PostTransitionalAnimation();
                    return false;
                }

                m_IsTransitionalAnimationInProgress = true;
                m_IsStepWithTransitionalAnimationInProgressAJump = jump;
                // The step is played from this completion callback, which is why the method
                // returns true right after starting the animation.
                controller.PlayDynamicAnimation(animation, () =>
                {
                    m_IsTransitionalAnimationInProgress = false;
                    PostTransitionalAnimation();
                    // If this callback runs while Pause is stopping the animation, the step is
                    // left unstarted. Resume then plays it from the saved jump flag instead.
                    if(!m_IsStoppingTransitionalAnimationInPause)
                    {
                        PlayStep(CurrentTaskStep, jump);
                    }
                });

                return true;
            }
            return false;
        }
        #endregion

        #region private IKeyFrameDictionary GenerateTransitionalAnimation(double duration)
        /// <summary>
        /// Generates the transitional animation.
        /// </summary>
        /// <param name="duration">The duration.</param>
        /// <returns></returns>
        private IKeyFrameDictionary GenerateTransitionalAnimation(double duration)
        {
            Precondition.ArgumentRange(duration > 0d, "duration");
            Invariant.ObjectNotNull(m_Context, "m_Context");

            IKeyFrameDictionary animation = null;

            IKeyFrame firstFrame = null;
            if(CurrentTaskStep.StartState!=null)
            {
                firstFrame = CurrentTaskStep.StartState.Clone();
            }

            // A PlayAnimationAction in a start ActionCollection overrides the step's StartState as
            // the target, using the animation's first frame. Only the first such action is used.
            // An empty or unknown AnimationID ends the search and keeps the StartState target.
            if(CurrentTaskStep.StartAction!=null && CurrentTaskStep.StartAction is ActionCollection)
            {
                ActionCollection collection = CurrentTaskStep.StartAction as ActionCollection;
                foreach (PlayAnimationAction animationAction in collection.EnumerateTaskActions<PlayAnimationAction>())
                {
                    IAnimationManager manger = m_Context.ActiveConfiguration.AnimationManager;

                    string animationKey = animationAction.AnimationID;
                    if(String.IsNullOrEmpty(animationKey) || !manger.KeyFrameDictionaries.ContainsKey(animationKey))
                    {
                        break;
                    }

                    IKeyFrameDictionary currentDictionary = manger.KeyFrameDictionaries[animationKey];

                    // Generate commands for animation if deferred loading was used.
                    if (currentDictionary.LoadingPreference != AnimationLoadingOption.None)
                    {
                        manger.Engine.CurrentKeyFrameDictionary = currentDictionary;
                        manger.Engine.LoadCurrentAnimationKeyFrames();
                    }

                    // This is done for restoring the animation key frame to the bin relative location
                    firstFrame = currentDictionary[TimeSpan.Zero].Clone();

                    firstFrame.RemoveVisibleAcknowledgeableCallouts();

                    // The frame is rescaled to the viewport against the configured base region
                    // size while the display is locked.
                    Size baseSize = m_Context.ActiveConfiguration.CameraDataManager.BaseRegionSize;
                    m_Context.PrimaryDisplay.LockDisplay();
                    try
                    {
                        firstFrame = ScaleState.ApplyKeyFrameScale(firstFrame as KeyFrame, m_Context.PrimaryViewport, baseSize);
                    }
                    finally
                    {
                        m_Context.PrimaryDisplay.UnlockDisplay();
                    }
                    // We only use the first animation action if step has more than one
                    break;
                }
            }

            if(firstFrame!=null)
            {
                // Bin parts are hidden in the target frame, both those in the bins before the
                // transition and those the step starts with.
                MakePartsBinPartsInvisible(firstFrame, m_BeforeTransitionalAnimationBinState.Values);
                MakePartsBinPartsInvisible(firstFrame, CurrentTaskStep.StartPartsBinState);

                // Frame zero captures the workspace as it is now, with the step's start bin parts
                // hidden, and the animation runs from it to the target. Example: a duration of 1.5
                // places frames at 0 s and 1.5 s.
                KeyFrame secondFrame = new KeyFrame(m_Context, m_Context.EventHubKey);
                MakePartsBinPartsInvisible(secondFrame, CurrentTaskStep.StartPartsBinState);

                animation = new KeyFrameDictionary(m_Context.EventHubKey);
                animation.Add(TimeSpan.Zero, secondFrame);

                firstFrame.Time = TimeSpan.FromSeconds(CurrentTaskStep.AutomaticAnimationDuration);
                animation.Add(TimeSpan.FromSeconds(CurrentTaskStep.AutomaticAnimationDuration), firstFrame);
            }

            return animation;
        }
        #endregion

        #region private static void MakePartsBinPartsInvisible(IKeyFrame keyframe, IEnumerable<ITaskPartsBinData> bins)
        /// <summary>
        /// Makes the visibility of Parts Bins Parts as invisible.
        /// </summary>
        /// <param name="keyframe">The key frame.</param>
        /// <param name="bins">The bins.</param>
        private static void MakePartsBinPartsInvisible(IKeyFrame keyframe, IEnumerable<ITaskPartsBinData> bins)
        {
            Precondition.ArgumentNotNull(keyframe, "keyframe");
            Precondition.ArgumentNotNull(bins, "bins");

            foreach(ITaskPartsBinData binData in bins)
            {
                if(binData.Parts!=null)
                {
                    foreach (string path in binData.Parts.Keys)
                    {
                        keyframe.NodeStates[path].Visible = false;
                    }
                }
            }
            // Commands are rebuilt from the edited node states so that the hidden parts apply.
            keyframe.BuildCommandsFromCurrentState();
        }
        #endregion

        #region private void PreTransitionalAnimation()
        /// <summary>
        /// Performs the pre transitional animation tasks.
        /// </summary>
        private void PreTransitionalAnimation()
        {
            IViewerHost host = m_Context.Host as IViewerHost;
            Invariant.ObjectNotNull(host, "host");

            host.Viewer.UserInterfaceController.EnableAllControls(false);
            (m_Context.PrimaryCanvas as RenderCanvas).InteractionEnabled = false;

            m_BeforeTransitionalAnimationBinState = CapturePartsBinState();
            m_BeforeTransitionalAnimationEnabledConstraints = new List<IConstraint>(m_Context.ConstraintManager.AllEnabledConstraints);

            // The bin canvases stay locked for the whole transition; PostTransitionalAnimation
            // unlocks them.
            LockPartsBinCanvas();
            SetVisibilityForPartsInBin(false);
            host.PartsBin.RemoveAllParts();
        }
        #endregion

        #region private void PostTransitionalAnimation()
        /// <summary>
        /// Performs the post transitional animation.
        /// </summary>
        private void PostTransitionalAnimation()
        {
            Invariant.ObjectNotNull(m_BeforeTransitionalAnimationBinState,"m_BeforeTransitionalAnimationBinState");
            Invariant.ObjectNotNull(m_BeforeTransitionalAnimationEnabledConstraints, "m_BeforeTransitionalAnimationEnabledConstraints");

            IViewerHost host = m_Context.Host as IViewerHost;
            Invariant.ObjectNotNull(host, "host");

            RestorePartsBinState(m_BeforeTransitionalAnimationBinState, true);
            SetVisibilityForPartsInBin(true);

            UnlockPartsBinCanvas();

            // As with the action restore, constraints are only re-enabled, never disabled.
            foreach (IConstraint constraint in m_BeforeTransitionalAnimationEnabledConstraints)
            {
                if (!constraint.Enabled)
                {
                    constraint.Enabled = true;
                }
            }

            host.Viewer.UserInterfaceController.EnableAllControls(true);
            (m_Context.PrimaryCanvas as RenderCanvas).InteractionEnabled = true;
        }
        #endregion

        #region private void RestoreStartPartsBinState(ITaskStep step, bool resetCamera)
        /// <summary>
        /// Restores the start parts bin state contained in a specified step.
        /// </summary>
        /// <param name="step">Step that contains the start parts bin state to restore.</param>
        /// <param name="resetCamera"></param>
        private void RestoreStartPartsBinState(ITaskStep step, bool resetCamera)
        {
            // Validate arguments.
            Precondition.ArgumentNotNull(step, "step");

            ICollection<ITaskPartsBinData> startPartsBinState = step.StartPartsBinState;

            // An empty start bin state leaves the bins as they are rather than clearing them.
            if (startPartsBinState.Count > 0)
            {
                RestorePartsBinState(startPartsBinState, resetCamera);
            }
        }
        #endregion

        #region private void RestorePartsBinState(IEnumerable<ITaskPartsBinData> partsBinState, bool resetCamera)
        /// <summary>
        /// Restores the state of the parts bin to the state described by the given parts bin state.
        /// </summary>
        /// <param name="partsBinState">A list of string pairs defining the state for each parts bin.  The key specifies the name of the parts bin, and the value specifies the NGML commands that describe its state.</param>
        /// <param name="resetCamera"></param>
        /// <exception cref="ArgumentNullException"><paramref name="partsBinState"/> is <see langword="null"/>.</exception>
        private void RestorePartsBinState(IEnumerable<ITaskPartsBinData> partsBinState, bool resetCamera)
        {
            Precondition.ArgumentNotNull(partsBinState, "partsBinState");

            Dictionary<string, ITaskPartsBinData> state = new Dictionary<string, ITaskPartsBinData>();

            foreach (ITaskPartsBinData data in partsBinState)
            {
                // Dictionary.Add throws ArgumentException if two entries share a name, whereas
                // CopyBinDataIntoBeforeActionBinState keeps the first one.
                state.Add(data.Name, data);
            }

            RestorePartsBinState(state, resetCamera);
        }
        #endregion

        #region private ITaskStep GetTaskStep(int stepIndex)
        /// <summary>
        /// Returns the step at the given index in the specified task.
        /// </summary>
        /// <param name="stepIndex">The index of the step to get.</param>
        /// <returns>The step at the given index in the specified task.</returns>
        /// <remarks>If there is no current task, this returns null.</remarks>
        private ITaskStep GetTaskStep(int stepIndex)
        {
            if (m_Task == null)
            {
                return null;
            }

            // With a task set, the index must lie inside its playlist.
            Invariant.Check(m_Task.StepPlaylist.Count > stepIndex, "Invalid index");
            return m_Task.StepPlaylist[stepIndex];
        }
        #endregion

        #region private void PerformWhileDisplayLocked(Action action)
        /// <summary>
        /// Locks the main canvas's display before performing an action, and unlocks it afterwards.
        /// </summary>
        /// <param name="action">Action to perform while display is locked.</param>
        private void PerformWhileDisplayLocked(Action action)
        {
            // The display is unlocked even if the action throws.
            m_Context.PrimaryDisplay.LockDisplay();

            try
            {
                action();
            }
            finally
            {
                m_Context.PrimaryDisplay.UnlockDisplay();
            }
        }
        #endregion

        #region private object ConstructTaskState(ITaskActionPlayerState taskActionPlayerState, bool isPlayingTransitionalAnimation, bool isStepWithTransitionalAnimationInProgressAJump)

        /// <summary>
        /// Gets the current task state.
        /// </summary>
        /// <returns></returns>
        private object ConstructTaskState(ITaskActionPlayerState taskActionPlayerState,
                                          bool isPlayingTransitionalAnimation,
                                          bool isStepWithTransitionalAnimationInProgressAJump)
        {
            // The fail count is -1 outside the failure action state. The workspace and bins are
            // captured now, and the progress list is copied so later changes do not reach the
            // snapshot.
            return new TaskPlayerState(taskActionPlayerState,
                                       m_State,
                                       m_State == PlayerState.StepFailureActionStarted ?
                                           m_FailCount : -1,
                                       new KeyFrame(m_Context, m_Context.EventHubKey, false),
                                       CapturePartsBinState(),
                                       new List<StepCompletionState>(m_StepsProgress),
                                       isPlayingTransitionalAnimation,
                                       isStepWithTransitionalAnimationInProgressAJump);
        }

        #endregion

        #region private AnimationController GetAnimationController()
        /// <summary>
        /// Gets the animation controller
        /// </summary>
        /// <returns></returns>
        private AnimationController GetAnimationController()
        {
            IViewerHost viewerHost = m_Context.Host as IViewerHost;
            Invariant.ObjectNotNull(viewerHost, "host");
            AnimationController result = viewerHost.Viewer.AnimationController as AnimationController;
            Invariant.ObjectNotNull(result, "controller");

            return result;
        }
        #endregion
        #endregion
        #endregion

        #region Nested class declaration

        #region private delegate void TaskProcessingContinuation();
        /// <summary>
        /// Delegate to represent task processing after several activities have completed.
        /// </summary>
        private delegate void TaskProcessingContinuation();
        #endregion

        #region private enum PlayerState
        /// <summary>
        /// Enum that defines the different valid state the task player can be at.
        /// </summary>
        enum PlayerState
        {
            /// <summary>
            /// The task player is stopped.
            /// </summary>
            Stopped,
            /// <summary>
            /// The task player is started.
            /// </summary>
            Started,
            /// <summary>
            /// The step player started its start action.
            /// </summary>
            StepStartActionStarted,
            /// <summary>
            /// The step player started its failure action.
            /// </summary>
            StepFailureActionStarted,
            /// <summary>
            /// The step player started its success action.
            /// </summary>
            StepSuccessActionStarted,
            /// <summary>
            /// Success action started
            /// </summary>
            SuccessActionStarted,
            /// <summary>
            /// Proceed on fail
            /// </summary>
            ProceedOnFail,
            /// <summary>
            /// A continuation delegate is pending.
            /// </summary>
            ContinueWith,
        }
        #endregion

        #region private class TaskPlayerState

        /// <summary>
        /// Class representing a task player state.
        /// </summary>
        private class TaskPlayerState
        {
            /// <summary>
            /// The player state of the current action player, if any.
            /// </summary>
            private readonly ITaskActionPlayerState m_InnerTaskActionPlayerState;
            /// <summary>
            /// The player state
            /// </summary>
            private readonly PlayerState m_PlayerState;
            /// <summary>
            /// The fail count
            /// </summary>
            private readonly int m_FailureCount;
            /// <summary>
            /// The step state
            /// </summary>
            private readonly IKeyFrame m_StepState;
            /// <summary>
            /// The task parts state.
            /// </summary>
            private readonly Dictionary<string, ITaskPartsBinData> m_TaskPartsBinData;
            /// <summary>
            /// The steps progress
            /// </summary>
            private readonly List<StepCompletionState> m_StepsProgress;
            /// <summary>
            /// True if task player is playing a transitional animation.
            /// </summary>
            private readonly bool m_IsTransitionalAnimationInProgress;
            /// <summary>
            /// True if task player is playing a transitional animation as a result of a Jump.
            /// </summary>
            private readonly bool m_IsStepWithTransitionalAnimationInProgressAJump;

            /// <summary>
            /// Initializes a new instance of the <see cref="TaskPlayerState"/> class.
            /// </summary>
            /// <param name="innerTaskActionPlayerState">State of the inner task action player.</param>
            /// <param name="state">The state.</param>
            /// <param name="failureCount">The failure count.</param>
            /// <param name="stepState">State of the step.</param>
            /// <param name="taskPartsBinData">The task parts bin data.</param>
            /// <param name="stepsProgress">The steps progress.</param>
            /// <param name="isTransitionalAnimationInProgress">if set to <c>true</c> [is playing automatic transitional animation].</param>
            /// <param name="isStepWithTransitionalAnimationInProgressAJump"></param>
            public TaskPlayerState(ITaskActionPlayerState innerTaskActionPlayerState, PlayerState state,
                int failureCount, IKeyFrame stepState, Dictionary<string, ITaskPartsBinData> taskPartsBinData,
                List<StepCompletionState> stepsProgress, bool isTransitionalAnimationInProgress,
                bool isStepWithTransitionalAnimationInProgressAJump)
            {
                // This is an immutable snapshot, handed out as object by Pause and GetTaskState
                // and read back by Resume.
                m_InnerTaskActionPlayerState = innerTaskActionPlayerState;
                m_PlayerState = state;
                m_FailureCount = failureCount;
                m_StepState = stepState;
                m_TaskPartsBinData = taskPartsBinData;
                m_StepsProgress = stepsProgress;
                m_IsTransitionalAnimationInProgress = isTransitionalAnimationInProgress;
                m_IsStepWithTransitionalAnimationInProgressAJump =
                    isStepWithTransitionalAnimationInProgressAJump;
            }

            /// <summary>
            /// Gets the inner task action player state.
            /// </summary>
            /// <value>The state of the inner task action player.</value>
            public ITaskActionPlayerState InnerTaskActionPlayerState
            {
                get { return m_InnerTaskActionPlayerState; }
            }

            /// <summary>
            /// Gets the state.
            /// </summary>
            /// <value>The state.</value>
            public PlayerState State
            {
                get { return m_PlayerState; }
            }

            /// <summary>
            /// Gets the fail count.
            /// </summary>
            /// <value>The fail count.</value>
            public int FailCount
            {
                get { return m_FailureCount; }
            }

            /// <summary>
            /// Gets the state of the step.
            /// </summary>
            /// <value>The state of the step.</value>
            public IKeyFrame StepState
            {
                get { return m_StepState; }
            }

            /// <summary>
            /// Gets the task parts bin data.
            /// </summary>
            /// <value>The task parts bin data.</value>
            public Dictionary<string, ITaskPartsBinData> TaskPartsBinData
            {
                get { return m_TaskPartsBinData; }
            }

            /// <summary>
            /// Gets the steps progress.
            /// </summary>
            /// <value>The steps progress.</value>
            public List<StepCompletionState> StepsProgress
            {
                get { return m_StepsProgress; }
            }

            /// <summary>
            /// Gets a value indicating whether this instance is playing automatic transitional animation.
            /// </summary>
            /// <value>
            /// 	<c>true</c> if this instance is playing automatic transitional animation; otherwise, <c>false</c>.
            /// </value>
            public bool IsTransitionalAnimationInProgress
            {
                get { return m_IsTransitionalAnimationInProgress; }
            }

            /// <summary>
            /// Gets the is step with transitional animation in progress a jump.
            /// </summary>
            /// <value>The is step with transitional animation in progress a jump.</value>
            public bool IsStepWithTransitionalAnimationInProgressAJump
            {
                get { return m_IsStepWithTransitionalAnimationInProgressAJump; }
            }
        }
        #endregion
        #endregion
    }
}
