using System;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Tasks;

namespace RallaLia.Extensibility.Producer.Tasks
{
    /// <summary>
    /// Handles logical flow in the task editing UI.
    /// </summary>
    /// <remarks>
    /// This is very closely related with the tasks GUI framework in MainForm, but will be
    /// eventually migrated to somethign closer to a command pattern.
    /// </remarks>
    public interface ITaskUIManager
    {
        /// <summary>
        /// Fired when the <see cref="ActiveTask" /> has been changed.
        /// </summary>
        event EventHandler ActiveTaskChanged;

        /// <summary>
        /// The task explorer control.
        /// </summary>
        ITaskExplorer TaskExplorer { get; }

        /// <summary>
        /// If there are one or more tasks selected, 
        /// this is the first selected task. Otherwise it is null.
        /// </summary>
        ITask ActiveTask { get; }

        /// <summary>
        /// The number of tasks / task steps selected.
        /// </summary>
        int SelectedTaskItemsCount { get; }

        /// <summary>
        /// Whether the <see cref="CreateTask" /> method will have any effect.
        /// </summary>
        bool ShouldAllowCreateTask { get; }

        /// <summary>
        /// Whether a task can be created from an animation. Like the other ShouldAllow flags, this
        /// is meant to be read before the matching command is enabled in a menu or toolbar.
        /// </summary>
        bool ShouldAllowCreateTaskFromAnimation { get; }

        /// <summary>
        /// Whether the <see cref="DeleteSelectedTask" /> method will have any effect.
        /// </summary>
        bool ShouldAllowDeleteTask { get; }

        /// <summary>
        /// Whether the <see cref="AddNewInteractionStep" /> and <see cref="AddNewQuestionStep" /> methods 
        /// will have any effect.
        /// </summary>
        bool ShouldAllowAddStep { get; }

        /// <summary>
        /// Whether the <see cref="DeletedSelectedTaskStep" />
        /// method will have any effect.
        /// </summary>
        bool ShouldAllowDeleteStep { get; }

        /// <summary>
        /// Whether the <see cref="ShowTaskStepState" />, <see cref="ReCaptureTaskStep" />,
        /// and <see cref="ShowTaskStepProperties" /> methods will have any effect.
        /// </summary>
        bool ShouldAllowManipulateStepStates { get; }

        /// <summary>
        /// Whether the <see cref="EditQuestionStep" />method will have any effect.
        /// </summary>
        bool ShouldAllowEditQuestion { get; }

        /// <summary>
        /// Whether the options to show the start state will be available.
        /// </summary>
        bool ShouldAllowShowStartState { get; }

        /// <summary>
        /// Whether the <see cref="ClearTaskStepStartStateAll" /> will have any effect.
        /// </summary>
        bool ShouldAllowClearStartState { get; }

        /// <summary>
        /// Whether the <see cref="CreateDuplicateTask" /> will have any effect.
        /// </summary>
        bool ShouldAllowCreateDuplicateTask { get; }

        /// <summary>
        /// Whether the <see cref="CombineTasks" /> will have any effect.
        /// </summary>
        bool ShouldAllowCombineTasks { get; }

        /// <summary>
        /// Reset the manager, so it works for another context.
        /// </summary>
        void Reset();

        /// <summary>
        /// Create a new task with the given name, and add it
        /// to the data stream and task list
        /// </summary>
        void CreateTask();

        /// <summary>
        /// Delete the task represented by the selected tree item,
        /// and remove it from the data stream.
        /// </summary>
        void DeleteSelectedTask();

        /// <summary>
        /// Add a new question step with certain properties
        /// </summary>
        void AddNewInteractionStep();

        /// <summary>
        /// Add a new question step
        /// </summary>
        /// <param name="questionTypeToAdd">The type of question to add.</param>
        void AddNewQuestionStep(QuestionType questionTypeToAdd);

        /// <summary>
        /// Delete the task step from the task
        /// </summary>
        void DeletedSelectedTaskStep();

        /// <summary>
        /// Show the state data of a task step
        /// </summary>
        /// <param name="stateTypeToShow">State type.</param>
        void ShowTaskStepState(StepStateType stateTypeToShow);

        /// <summary>
        /// Recapture starting state for the selected task step
        /// </summary>
        void ReCaptureTaskStep();

        /// <summary>
        /// Show the UI which allows editing the task step on the 
        /// currently selected step. 
        /// </summary>
        /// <param name="stateToShow">The state to show.</param>
        void ShowTaskStepProperties(StepStateType? stateToShow);

        /// <summary>
        /// Save the initial task step content in the workspace (Just select node name, visibility and position)
        /// </summary>
        void CaptureTaskStepStartWorkspaceAll();

        /// <summary>
        /// Save the initial task step content in the workspace (Just select view)
        /// </summary>
        void CaptureTaskStepStartWorkspaceView();

        /// <summary>
        /// Save the initial task step content in the workspace (Just select node name and position)
        /// </summary>
        void CaptureTaskStepStartWorkspaceSelectedPartPosition();

        /// <summary>
        /// Save the initial task step content in the workspace (Just select node name and visibility)
        /// </summary>
        void CaptureTaskStepStartWorkspaceSelectedPartVisibility();

        /// <summary>
        /// Save the initial task step content in the workspace (Just select flow state references)
        /// </summary>
        void CaptureTaskStepStartWorkspaceFlowStateReferences();

        /// <summary>
        /// Save the initial task step content in the parts bin (select node name, visibility and position)
        /// </summary>
        bool CaptureTaskStepStartPartsBinAll();

        /// <summary>
        /// Save the initial task step content in the parts bin (Just select view)
        /// </summary>
        void CaptureTaskStepStartPartsBinView();

        /// <summary>
        /// Save the initial task step content in the parts bin (select node name and position)
        /// </summary>
        void CaptureTaskStepStartPartsBinSelectedPartPosition();

        /// <summary>
        /// Save the initial task step content in the parts bin (select node name and visibility)
        /// </summary>
        void CaptureTaskStepStartPartsBinSelectedPartVisibility();

        /// <summary>
        /// Clear our the starting state of the currently selected task step
        /// step (but only begins, not success or failure states).
        /// </summary>
        void ClearTaskStepStartStateAll();

        /// <summary>
        /// Show the dialog which allows a user to modify the question step
        /// or steps currently selected.
        /// </summary>
        void EditQuestionStep();

        /// <summary>
        /// Specify the tolerance of given constraint
        /// </summary>
        void SpecifyConstraintTolerance(IConstraint targetConstraint);

        /// <summary>
        /// Show the tolerance of given constraint
        /// </summary>
        void ShowConstraintTolerance(IConstraint targetConstraint, bool atStart);

        /// <summary>
        /// Hide the tolerance of given constraint
        /// </summary>
        void HideConstraintTolerance(IConstraint targetConstraint);

        /// <summary>
        /// Set the current key frames as specified animation
        /// </summary>
        void SetCurrentKeyFramesAsAnimation(bool isStartAnimation);

        /// <summary>
        /// Create a copy with a new ID of the current Task and show it as the active task.
        /// </summary>
        void CreateDuplicateTask();

        /// <summary>
        /// Combine two tasks, steps from Task 2 are appended to Task1 and Task 2 is deleted.
        /// </summary>
        void CombineTasks();
    }
}
