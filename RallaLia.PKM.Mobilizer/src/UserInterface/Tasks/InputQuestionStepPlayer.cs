using RallaLia.Extensibility.Plugins;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Mobilizer.API.Extensibility;
using RallaLia.PKM.Mobilizer.Tasks;
using RallaLia.PKM.Mobilizer.Utilities;
using RallaLia.Viewer.Extensibility;
using RallaLia.Viewer.Extensibility.Tasks;
using System;
using System.Windows.Forms;

namespace RallaLia.PKM.Mobilizer.UserInterface.Tasks
{
    /// <summary>
    /// Plugin for InputQuestionStepPlayer. Used to build the UI for
    /// the inputquestion step at runtime.
    /// </summary>
    public class InputQuestionStepPlayer : StepPlayerBase
    {
        #region Constructor
        /// <summary>
        /// Constructor for InputQuestionStepPlayer class. Public default constructor.
        /// </summary>
        public InputQuestionStepPlayer()
        {
            // Set up my plugin metadata
            m_ID = PluginID;
            m_Name = PluginName;
            m_Version = PluginVersion;
            m_StepType = InputQuestionStep.InputQuestionStepType;
        }
        #endregion // Constructor

        #region Public Methods

        /// <summary>
        /// Called by the framework to allow the step player to initialize itself
        /// </summary>
        /// <param name="host">The host</param>
        public override void Initialize(IHost host)
        {
            // Initialize must run before PlayStep, because PlayStep and the stop-task handler both
            // require m_Host to be set.
            Precondition.ObjectNotNull(host, "host");
            m_Host = host;
        }

        /// <summary>
        /// Called by the framework to start playback of this step.
        /// </summary>
        /// <param name="step"><see cref="IStepData"/> for the step to play.</param>
        public override void PlayStep(RallaLia.Extensibility.KnowledgeObject.Tasks.ITaskStep step)
        {
            Precondition.ArgumentNotNull(step, "step");
            // The step type must equal the StepType set in the constructor.
            Precondition.Check(step.StepType == StepType, "Invalid step type");

            Invariant.ObjectNotNull(m_Host, "m_Host");

            InputQuestionStep inputQuestionStep = step as InputQuestionStep;
            // A step whose type string matches but which is not an InputQuestionStep fails here.
            Invariant.ObjectNotNull(inputQuestionStep, "inputQuestionStep");


            // Create the dialog if it isn't created or was disposed
            m_CurrentStep = inputQuestionStep;
            // Cleared on every play because only Stop sets it. While it is true, the stop-task
            // handler ignores the dialog's request, so a reused player must reset it before
            // showing the dialog again.
            m_StepStopped = false;
            // Handlers are attached only when a new dialog is built. A reused dialog keeps its
            // existing subscriptions, so attaching them again would run each handler twice per
            // event.
            if ((m_Dialog == null) || (m_Dialog.IsDisposed))
            {
                m_Dialog = new InputQuestionDialog(m_CurrentStep);

                // Set the handler for a successful entry
                m_Dialog.ShowModelessSubmitted += new EventHandler(OnShowModelessSubmitted);
                // On submit, the learner response keeps the raw text. The answer check ignores
                // case and surrounding whitespace, so " Valve " matches "valve".
                m_Dialog.ShowModelessStopTask += new EventHandler(OnShowModelessStopTask);

            }
            else // Update the question
            {
                // A reused dialog was built for an earlier step, so only its question text is
                // refreshed from the current step.
                m_Dialog.Question = m_CurrentStep.Question;
            }

            // Get the viewer host to get the parent
            ViewerHost viewerHost = this.m_Host as ViewerHost;
            IWin32Window parent = DialogUtility.GetParentWindow(viewerHost);

            // Show the dialog modelessly 
            m_Dialog.Show(parent);
        }

        /// <summary>
        /// Called by the framework to stop playback of the step player. This method is not called if the
        /// step is completed. Perform any final cleanup e.g. unregister event handlers.
        /// </summary>
        public override void Stop()
        {
            // Stop can come before any PlayStep or after the dialog was disposed. In that case
            // nothing is hidden and the flag is left as it was. Hiding rather than closing keeps
            // the dialog undisposed, so the next PlayStep reuses it.
            if ((m_Dialog != null) && (!m_Dialog.IsDisposed))
            {
                // Stop the step
                m_StepStopped = true;

                // Hide the dialog
                m_Dialog.Hide();
            }
        }
        #endregion // Public methods

        #region Event Handling

        /// <summary>
        /// Event handler for the ShowModelessSubmitted event
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">The associated argument data.</param>
        private void OnShowModelessSubmitted(object sender, EventArgs e)
        {
            // Fill in the learner response
            m_CurrentStep.LearnerResponse = string.Format(LearnerResponseFormat, m_Dialog.Answer);

            // Check to see if the answer is correct.
            if (m_Dialog.Answer.ToLower().Trim() == m_CurrentStep.Answer.ToLower().Trim())
            {
                // The user got the step right
                OnStepCompleted();
            }
            else
            {
                // The user got the step wrong
                OnStepFailed(new TaskStepPlayerEventArgs(string.Format(ErrorMessageFormat, m_Dialog.Answer, m_CurrentStep.Answer)));
            }

        }

        /// <summary>
        /// Event raised when the user requests to stop the whole task.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">Event args.</param>
        private void OnShowModelessStopTask(object sender, EventArgs e)
        {
            Invariant.ObjectNotNull(m_Host, "m_Host");

            // After Stop has run, a stop request from the dialog does not stop the task again.
            // Only a request made while the step is playing stops it.
            if (!m_StepStopped)
            {
                // Stop the task
                (m_Host as IViewerHost).Viewer.TaskController.Stop();
            }
        }
        #endregion // Event Handling

        #region Private Members

        /// <summary>
        /// Format of the string shown when the answer is incorrect.
        /// </summary>
        private static readonly string ErrorMessageFormat = "User answered ({0}), correct answer is ({1})";

        /// <summary>
        /// Format of the string stored when the user gives an input
        /// </summary>
        private static readonly string LearnerResponseFormat = "User entered the following: {0}";

        /// <summary>
        /// The guid for the plugin
        /// </summary>
        private static readonly Guid PluginID = new Guid("42254642-50A0-4688-981C-3332ABD54863");

        /// <summary>
        /// Name of the plugin.
        /// </summary>
        private static readonly string PluginName = InputQuestionStep.InputQuestionStepType + "Player";

        /// <summary>
        /// Version of the plugin.
        /// </summary>
        private static readonly Version PluginVersion = new Version(1, 0);

        /// <summary>
        /// The current step being played, or null if no step is being played or if this player
        /// is being used to edit steps.
        /// </summary>
        private InputQuestionStep m_CurrentStep;

        /// <summary>
        /// Dialog being used for playing the step
        /// </summary>
        private InputQuestionDialog m_Dialog;

        /// <summary>
        /// Whether the step has been stopped.  Used to stop the task if necessary.
        /// </summary>
        private bool m_StepStopped;
        #endregion // Private Members
    }
}
