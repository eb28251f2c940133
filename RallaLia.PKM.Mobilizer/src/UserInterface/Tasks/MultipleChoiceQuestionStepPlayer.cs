using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Mobilizer.API.Extensibility;
using RallaLia.PKM.Mobilizer.API.Tasks;
using RallaLia.PKM.Mobilizer.Tasks;
using RallaLia.PKM.Mobilizer.Utilities;
using RallaLia.PKM.UserInterface.Controls.Tasks;
using RallaLia.Viewer.Extensibility;
using RallaLia.Viewer.Extensibility.Tasks;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace RallaLia.PKM.Mobilizer.UserInterface.Tasks
{
    /// <summary>
    /// Plugin for MultipleChoiceQuestionStepPlayer. Used to build the UI for
    /// the multiple choice question step at runtime.
    /// </summary>
    public class MultipleChoiceQuestionStepPlayer : StepPlayerBase
    {
        #region Constructor
        /// <summary>
        /// Constructor for MultipleChoiceQuestionStepPlayer class. Public default constructor.
        /// </summary>
        public MultipleChoiceQuestionStepPlayer()
        {
            // Set up my plugin metadata
            m_ID = PluginID;
            m_Name = PluginName;
            m_Version = PluginVersion;
            m_StepType = MultipleChoiceQuestionStep.MultipleChoiceQuestionStepType;
        }
        #endregion // Constructor

        #region Setup, TearDown, and Dispose Methods

        /// <summary>
        /// Called by the framework to allow the step player to initialize itself
        /// </summary>
        /// <param name="host">The host</param>
        public override void Initialize(IHost host)
        {
            Precondition.ObjectNotNull(host, "host");
            m_Host = host;
        }

        #endregion // Setup, TearDown, and Dispose Methods

        #region Public Methods

        /// <summary>
        /// Called by the framework to start playback of this step.
        /// </summary>
        /// <param name="step"><see cref="IStepData"/> for the step to play.</param>
        public override void PlayStep(ITaskStep step)
        {
            // Check parameters
            Precondition.ArgumentNotNull(step, "step");
            Precondition.Check(step.StepType == StepType, "Invalid step type");

            // Check to see if my host is a viewer host
            Invariant.ObjectNotNull(m_Host, "m_Host");

            MultipleChoiceQuestionStep multipleChoiceStep = step as MultipleChoiceQuestionStep;
            Invariant.ObjectNotNull(multipleChoiceStep, "multipleChoiceStep");

            // Get the task manager and ask it for a dialog
            m_CurrentStep = multipleChoiceStep;
            // Reset on every play because only Stop sets it. While it is true, a non-OK result
            // does not stop the task.
            m_StepStopped = false;
            IViewerHost viewerHost = m_Host as IViewerHost;
            // The explicit cast throws InvalidCastException if the viewer's task controller is not
            // a TaskController.
            TaskManager taskManager = ((TaskController)viewerHost.Viewer.TaskController).TaskManager;
            // The dialog controller belongs to the task manager rather than to this player. Its
            // dialog and step can therefore carry over from one play to the next.
            MultipleChoiceQuestionDialogController taskManagerDialogController = taskManager.DialogController;

            // If the dialog is not already active with some other step, create it
            if ((taskManagerDialogController.Step != multipleChoiceStep) || (taskManagerDialogController.StepCompletionState != QuestionCompletionState.Attempted))
            {
                // A new dialog is built unless the shared controller already holds this same step
                // in the Active state. A different or finished step always gets a fresh dialog,
                // sized from the step's own settings.
                taskManagerDialogController.Dialog = new MultipleChoiceQuestionDialog(multipleChoiceStep.DialogSize,
                    multipleChoiceStep.DialogSplitterDistance, multipleChoiceStep.EnsureCorrectNumberSelected);
                taskManagerDialogController.Step = multipleChoiceStep;
                // Inline feedback is turned off. This player reports correctness itself through
                // OnStepCompleted or OnStepFailed once a result arrives.
                taskManagerDialogController.FeedbackMode = RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.InlineFeedbackMode.None;
            }

            // Attached on every play. It is detached either in OnShowModelessResult or in Stop,
            // and each play needs exactly one of those removals or the handler runs once per extra
            // subscription. Removal works with a new delegate because delegates compare equal by
            // target and method.
            taskManagerDialogController.ShowModelessResult += new MultipleChoiceQuestionDialogController.ShowModelessHandler(
                OnShowModelessResult);

            // Get the viewer host to get the parent
            ViewerHost ourViewerHost = this.m_Host as ViewerHost;
            IWin32Window parent = DialogUtility.GetParentWindow(ourViewerHost);
            
            taskManagerDialogController.ShowModeless(parent,
                RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.DialogDisplayMode.ShowOnAllPages);
        }

        /// <summary>
        /// Called by the framework to stop playback of the step player. This method is not called if the
        /// step is completed. Perform any final cleanup e.g. unregister event handlers.
        /// </summary>
        public override void Stop()
        {
            TaskManager taskManager = ((TaskController)((IViewerHost)m_Host).Viewer.TaskController).TaskManager;
            MultipleChoiceQuestionDialogController dialogController = taskManager.DialogController;

            if (dialogController.Dialog != null)
            {
                // Flag that the step had been stopped when closing the dialog for cleanup.
                m_StepStopped = true;

                // Hide the window, don't just close it, to avoid errors where subsequent steps in the same task
                // won't reuse a closed dialog.
                dialogController.Dialog.Hide();

                // m_StepStopped is set before hiding, so a non-OK result arriving after Stop does
                // not stop the whole task.
                dialogController.ShowModelessResult -= new MultipleChoiceQuestionDialogController.ShowModelessHandler(
                    OnShowModelessResult);
            }
        }
        #endregion // Public methods

        #region Event Handling

        /// <summary>
        /// Event handler for the ShowModelessResult event
        /// </summary>
        /// <param name="result">The dialog result</param>
        private void OnShowModelessResult(DialogResult result)
        {
            // Get the task manager from the viewer host
            TaskManager taskManager = ((TaskController)((IViewerHost)this.m_Host).Viewer.TaskController).TaskManager;
            // The handler serves a single result per play, so it detaches itself first. Any result
            // other than OK stops the whole task unless Stop has already run.
            MultipleChoiceQuestionDialogController taskManagerDialogController = taskManager.DialogController;

            // Remove the delegate
            taskManagerDialogController.ShowModelessResult -= new MultipleChoiceQuestionDialogController.ShowModelessHandler(
                OnShowModelessResult);

            // Handle the result
            if (result == DialogResult.OK) // Get the answer and result and check to see if the step is completed
            {
                // Fill in the learner response
                m_CurrentStep.LearnerResponse = string.Format(LearnerResponseFormat, 
                    GetAnsweredLetterIndexString(taskManagerDialogController.Dialog.AnsweredIndices));

                // Check whether the user selection was correct
                if (taskManagerDialogController.IsUserSelectionCorrect(m_CurrentStep.CorrectAnswerIndices))
                {
                    // A question played again (Go to step) gets a fresh window, not the answered one.
                    taskManagerDialogController.StepCompletionState = QuestionCompletionState.Completed;
                    OnStepCompleted();
                }
                else
                {
                    // Both answers are formatted as letters, e.g. "User answered: B.\r\nThe
                    // correct answer is: A, C".
                    OnStepFailed(new TaskStepPlayerEventArgs(string.Format(ErrorMessageFormat, 
                        GetAnsweredLetterIndexString(taskManagerDialogController.Dialog.AnsweredIndices),
                        GetAnsweredLetterIndexString(m_CurrentStep.CorrectAnswerIndices))));
                }
            }
            else
            {
                // Stop the task
                if (!m_StepStopped)
                {
                    (m_Host as IViewerHost).Viewer.TaskController.Stop();
                }
            }
        }

        /// <summary>
        /// Returns the string that formats answers to questions with multiple answers.
        /// </summary>
        /// <param name="indices">Indices of the letter answers to include in the string</param>
        /// <returns>A formatted string.</returns>
        private string GetAnsweredLetterIndexString(IList<int> indices)
        {
            StringBuilder bldr = new StringBuilder();

            for (int i = 0; i < indices.Count; i++)
            {
                // The separator goes before every item except the first, so there is no trailing
                // comma. An empty list gives an empty string.
                if (i > 0)
                {
                    bldr.Append(Comma);
                }

                // Index 0 maps to 'A', 1 to 'B', and so on: indices [0, 2] give "A, C".
                bldr.Append((char)(FirstAnswerLetter + indices[i]));
            }

            return bldr.ToString();
        }
        #endregion // Event Handling

        #region Private Members

        /// <summary>
        /// Format of the string shown when the answer is incorrect.
        /// </summary>
        private static readonly string ErrorMessageFormat = "User answered: {0}.\r\nThe correct answer is: {1}";

        /// <summary>
        /// Format of the string stored as the user's response for the step, when the user selects 
        /// responses from a checklist.
        /// </summary>
        private static readonly string LearnerResponseFormat = "User selected: {0}";

        /// <summary>
        /// Separation character between answers.
        /// </summary>
        private static readonly string Comma = ", ";

        /// <summary>
        /// First alphabetical letter in answers.
        /// </summary>
        private static readonly char FirstAnswerLetter = 'A';

        /// <summary>
        /// The guid for the plugin
        /// </summary>
        private static readonly Guid PluginID = new Guid("1FA67673-05EC-413b-BF8D-B8B86A6C9277");

        /// <summary>
        /// Name of the plugin.
        /// </summary>
        private static readonly string PluginName = MultipleChoiceQuestionStep.MultipleChoiceQuestionStepType + "Player";

        /// <summary>
        /// Version of the plugin.
        /// </summary>
        private static readonly Version PluginVersion = new Version(1, 0);

        /// <summary>
        /// The current step being played, or null if no step is being played or if this player
        /// is being used to edit steps.
        /// </summary>
        private MultipleChoiceQuestionStep m_CurrentStep;

        /// <summary>
        /// Whether the step has been stopped.  Used to stop the task if necessary.
        /// </summary>
        private bool m_StepStopped;
        #endregion // Private Members
    }
}
