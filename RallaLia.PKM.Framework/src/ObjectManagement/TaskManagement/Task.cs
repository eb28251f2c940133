/*
 * Holds one task's steps, settings and start state, and turns changes to them into events for
 * listeners. The task owns its step collection: the constructor subscribes to the collection's
 * property-change and add/remove events, and the handlers forward a task-level event. On an add or
 * remove they also drop the cached playlist. StepPlaylist builds that cache lazily, and only while
 * RandomizeStepOrder is set, so every setter or mutation that could change which steps play resets
 * the cache to null first. Clone, SwitchGoToActionReference and the action enumerators all work
 * through the same step collection, and Dispose removes the subscriptions.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;

namespace RallaLia.PKM.Framework.ObjectManagement.TaskManagement
{
    /// <summary>
    /// A task of the knowledge object: its ordered steps, the state the model starts in, the
    /// parts bin set-up and the rules for playing the steps. The playlist is the order the steps
    /// are played in: the step list, or a shuffled selection of it when RandomizeStepOrder is set.
    /// </summary>
    public class Task : ITask
    {
        /// <summary>
        /// The task only passes this on to clones; it does not otherwise use it.
        /// </summary>
        private readonly IKnowledgeObjectContext m_Context;
        /// <summary>
        /// A fresh GUID per instance, so a clone gets its own ID; the public setter can overwrite
        /// it.
        /// </summary>
        private string m_ID = Guid.NewGuid().ToString();
        private string m_Name = string.Empty;
        private string m_Description = string.Empty;
        private readonly StepCollection m_Steps = new StepCollection();
        /// <summary>
        /// The cached shuffled order, where null means not built yet. Only StepPlaylist fills it,
        /// and it is read only while m_RandomizeStepOrder is true.
        /// </summary>
        private StepCollection m_Playlist;
        /// <summary>
        /// Never null, because the property setter swaps null for an empty list; UsesPartsBin and
        /// Clone rely on this.
        /// </summary>
        private ICollection<ITaskPartsBinData> m_InitialPartsBinState = new List<ITaskPartsBinData>();
        private IEnumerable<string> m_InitialLockedAssemblies = new List<string>();
        private int m_InitialPartsBinWidth;
        private bool m_CompleteStepsInAnyOrder;
        private bool m_AllowUsersToRedoSteps;
        private bool m_RandomizeStepOrder;
        /// <summary>
        /// A value of zero or less means no cut, so every step stays in the playlist.
        /// </summary>
        private int m_NumberOfStepsToDisplay;

        public event EventHandler NameChanged;
        /// <summary>
        /// Raised for task-level changes: name, description, the randomize settings, and steps
        /// added or removed.
        /// </summary>
        public event EventHandler TaskPropertyChange;
        public event EventHandler StepPropertyChange;
        public event EventHandler InitialPartsBinWidthChanged;
        public event EventHandler<EventArgs<bool>> CompleteStepsInAnyOrderChanged;
        public event EventHandler<EventArgs<bool>> AllowUsersToRedoStepsChanged;

        public Task(IKnowledgeObjectContext context)
        {
            m_Context = context;
            // These two subscriptions are the only route from step changes to the task's events
            // and to the playlist reset; Dispose removes them.
            m_Steps.StepPropertyChange += OnStepPropertyChange;
            m_Steps.ChildrenModification += OnStepsModified;
        }

        public Task(IKnowledgeObjectContext context, string name)
            : this(context)
        {
            m_Name = name;
        }

        public string ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set
            {
                // Equal names return early, so NameChanged and TaskPropertyChange fire only when
                // the name really changes.
                if (m_Name == value)
                    return;
                m_Name = value;
                Raise(NameChanged);
                Raise(TaskPropertyChange);
            }
        }

        public string Description
        {
            get { return m_Description; }
            set
            {
                // Unlike Name, this setter has no equality check, so TaskPropertyChange fires on
                // every assignment.
                m_Description = value;
                Raise(TaskPropertyChange);
            }
        }

        public IStepCollection StepList
        {
            get { return m_Steps; }
        }

        public IKeyFrame StartState { get; set; }

        public ICollection<ITaskPartsBinData> InitialPartsBinState
        {
            get { return m_InitialPartsBinState; }
            set { m_InitialPartsBinState = value ?? new List<ITaskPartsBinData>(); }
        }

        public IEnumerable<string> InitialLockedAssemblies
        {
            get { return m_InitialLockedAssemblies; }
            set { m_InitialLockedAssemblies = value ?? new List<string>(); }
        }

        public uint Order { get; set; }

        /// <summary>
        /// True when the task starts with parts in the parts bin.
        /// </summary>
        public bool UsesPartsBin
        {
            get { return m_InitialPartsBinState.Count > 0; }
        }

        public bool ScreenTipsVisible { get; set; }

        public bool PartsBinScreenTipsVisible { get; set; }

        public bool CompleteStepsInAnyOrder
        {
            get { return m_CompleteStepsInAnyOrder; }
            set
            {
                if (m_CompleteStepsInAnyOrder == value)
                    return;
                m_CompleteStepsInAnyOrder = value;
                // Only this dedicated event reports the change, carrying the new value;
                // TaskPropertyChange is not raised for this setting.
                if (CompleteStepsInAnyOrderChanged != null)
                    CompleteStepsInAnyOrderChanged(this, new EventArgs<bool>(value));
            }
        }

        public bool AllowUsersToRedoSteps
        {
            get { return m_AllowUsersToRedoSteps; }
            set
            {
                if (m_AllowUsersToRedoSteps == value)
                    return;
                m_AllowUsersToRedoSteps = value;
                if (AllowUsersToRedoStepsChanged != null)
                    AllowUsersToRedoStepsChanged(this, new EventArgs<bool>(value));
            }
        }

        public TaskStepCompletionRequiredOption FinishTaskWhenLastListedStepCompleted { get; set; }

        public int InitialPartsBinWidth
        {
            get { return m_InitialPartsBinWidth; }
            set
            {
                if (m_InitialPartsBinWidth == value)
                    return;
                m_InitialPartsBinWidth = value;
                Raise(InitialPartsBinWidthChanged);
            }
        }

        /// <summary>
        /// The steps in the order they are played. With RandomizeStepOrder the order is shuffled
        /// once and, when NumberOfStepsToDisplay is positive, cut to that many steps; it is made
        /// again after the steps or these settings change.
        /// </summary>
        public IStepCollection StepPlaylist
        {
            get
            {
                // Without randomizing, the live step list itself is returned, so edits to it show
                // at once.
                if (!m_RandomizeStepOrder)
                    return m_Steps;

                if (m_Playlist == null)
                {
                    // The shuffle and the trim happen in a new collection built from m_Steps, so
                    // m_Steps is not reordered.
                    m_Playlist = new StepCollection(m_Steps);
                    m_Playlist.Randomize();
                    // Example: 10 steps with NumberOfStepsToDisplay 4 give RemoveRange(4, 6),
                    // which keeps the first 4 shuffled steps; a value of 0, or of 10 or more,
                    // keeps all 10.
                    if (m_NumberOfStepsToDisplay > 0 && m_NumberOfStepsToDisplay < m_Playlist.Count)
                        m_Playlist.RemoveRange(m_NumberOfStepsToDisplay, m_Playlist.Count - m_NumberOfStepsToDisplay);
                }
                return m_Playlist;
            }
        }

        /// <summary>
        /// The playlist position of the step at stepIndex in the step list, or -1 when the step is
        /// not played.
        /// </summary>
        public int GetStepPlaylistIndex(int stepIndex)
        {
            // stepIndex must lie in 0..Count-1 of the step list, not of the playlist.
            Precondition.ArgumentRange(stepIndex >= 0 && stepIndex < m_Steps.Count, "stepIndex");
            // Reading StepPlaylist builds the shuffle on first use; a step trimmed off by
            // NumberOfStepsToDisplay is then not found in it.
            return StepPlaylist.GetIndexOf(m_Steps[stepIndex]);
        }

        public bool IsAutomaticPartAttachmentAllowed { get; set; }

        public void AddStep(ITaskStep step)
        {
            Precondition.ArgumentNotNull(step, "step");
            m_Steps.Add(step);
        }

        public void AddStep(ITaskStep step, int index)
        {
            Precondition.ArgumentNotNull(step, "step");
            m_Steps.Insert(index, step);
        }

        public void RemoveStep(ITaskStep step)
        {
            Precondition.ArgumentNotNull(step, "step");
            m_Steps.Remove(step);
        }

        public void ClearSteps()
        {
            m_Steps.Clear();
            // The playlist is reset here explicitly, so a shuffle of the old steps cannot outlive
            // the clear.
            m_Playlist = null;
        }

        // Nothing sets it (neither files nor the Producer): the player caps its failure actions at a positive value
        // and plays none at 0, so a task plays all its step's failure actions.
        public int LevelOfFailures { get; set; } = -1;

        /// <summary>
        /// A copy with a new ID, copies of the steps and the same settings.
        /// </summary>
        public ITask Clone()
        {
            // The setters in this initializer raise events on the clone, but the new instance has
            // no subscribers yet. StartState is shared rather than copied, and the parts bin and
            // locked-assembly lists are new lists holding the same items.
            Task clone = new Task(m_Context, m_Name)
            {
                Description = m_Description,
                StartState = StartState,
                InitialPartsBinState = new List<ITaskPartsBinData>(m_InitialPartsBinState),
                InitialLockedAssemblies = new List<string>(m_InitialLockedAssemblies),
                Order = Order,
                ScreenTipsVisible = ScreenTipsVisible,
                PartsBinScreenTipsVisible = PartsBinScreenTipsVisible,
                CompleteStepsInAnyOrder = m_CompleteStepsInAnyOrder,
                AllowUsersToRedoSteps = m_AllowUsersToRedoSteps,
                FinishTaskWhenLastListedStepCompleted = FinishTaskWhenLastListedStepCompleted,
                InitialPartsBinWidth = m_InitialPartsBinWidth,
                IsAutomaticPartAttachmentAllowed = IsAutomaticPartAttachmentAllowed,
                LevelOfFailures = LevelOfFailures,
                RandomizeStepOrder = m_RandomizeStepOrder,
                NumberOfStepsToDisplay = m_NumberOfStepsToDisplay,
            };
            // The clone receives each step's Clone() result, not the original step objects.
            foreach (ITaskStep step in m_Steps)
                clone.AddStep(step.Clone());
            return clone;
        }

        /// <summary>
        /// Go-to actions that jump to oldStep jump to newStep afterwards.
        /// </summary>
        public void SwitchGoToActionReference(ITaskStep oldStep, ITaskStep newStep)
        {
            // GoToAction.StepIndex is a step-list index, so both steps are resolved to positions
            // first; if either step is not in this task, nothing changes.
            int oldIndex = m_Steps.GetIndexOf(oldStep);
            int newIndex = m_Steps.GetIndexOf(newStep);
            if (oldIndex < 0 || newIndex < 0)
                return;

            foreach (GoToAction action in m_Steps.EnumerateTaskActions<GoToAction>())
            {
                // Example: with oldStep at index 2 and newStep at index 5, every StepIndex of 2
                // becomes 5, and actions pointing elsewhere are untouched.
                if (action.StepIndex == oldIndex)
                    action.StepIndex = newIndex;
            }
        }

        public bool RandomizeStepOrder
        {
            get { return m_RandomizeStepOrder; }
            set
            {
                // There is no equality check, so assigning the same value still discards the
                // cached playlist, and the next StepPlaylist read shuffles again.
                m_RandomizeStepOrder = value;
                m_Playlist = null;
                Raise(TaskPropertyChange);
            }
        }

        public int NumberOfStepsToDisplay
        {
            get { return m_NumberOfStepsToDisplay; }
            set
            {
                // Discarding the cache makes the new count take effect on the next StepPlaylist
                // read.
                m_NumberOfStepsToDisplay = value;
                m_Playlist = null;
                Raise(TaskPropertyChange);
            }
        }

        public void AcceptAndReplace<TTaskAction>(VisitAndReplaceTaskAction<TTaskAction> visitAndReplaceTaskAction) where TTaskAction : ITaskAction
        {
            m_Steps.AcceptAndReplace(visitAndReplaceTaskAction);
        }

        public IEnumerable<TTaskAction> EnumerateTaskActions<TTaskAction>() where TTaskAction : ITaskAction
        {
            return m_Steps.EnumerateTaskActions<TTaskAction>();
        }

        /// <summary>
        /// Tasks sort by Order, then by name.
        /// </summary>
        public int CompareTo(object obj)
        {
            ITask other = obj as ITask;
            // Anything that is not an ITask, including null, sorts before this task.
            if (other == null)
                return 1;
            int byOrder = Order.CompareTo(other.Order);
            // Example: Order 1 sorts before Order 2 whatever the names; two tasks that both have
            // Order 3 fall back to a culture-aware name comparison.
            return byOrder != 0 ? byOrder : string.Compare(Name, other.Name, StringComparison.CurrentCulture);
        }

        public void Dispose()
        {
            // The handlers are removed before the collection is disposed, so its teardown no
            // longer reaches this task's handlers.
            m_Steps.StepPropertyChange -= OnStepPropertyChange;
            m_Steps.ChildrenModification -= OnStepsModified;
            m_Steps.Dispose();
            m_Playlist = null;
        }

        private void OnStepPropertyChange(object sender, ITaskStep step)
        {
            Raise(StepPropertyChange);
        }

        private void OnStepsModified(object sender, ITaskStep step, bool added)
        {
            // Any add or remove invalidates the cached shuffle, since it could still hold a
            // removed step or lack a new one.
            m_Playlist = null;
            Raise(TaskPropertyChange);
        }

        private void Raise(EventHandler handler)
        {
            // An event with no subscribers is null, so it is checked before it is called.
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
