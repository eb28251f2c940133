using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.PKM.HierarchyTaskLinking.Task.GUI;
using RallaLia.PKM.JulietApplication.Resources.Strings;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    /// <summary>
    /// Handles user interface for creating a task from an animation.
    /// </summary>
    internal class AnimationToTaskController
    {
        #region Private static constants

        private static readonly int WizardLocationBuffer = 5;

        private static readonly int MinCreateStepsPhases = 4;

        /// <summary>
        /// Dash used in the headers.
        /// </summary>
        private static readonly string Dash = " - ";

        private static readonly string Space = " ";

        #endregion

        #region Private types

        /// <summary>
        /// Specifies the current wizard state.
        /// </summary>
        private enum WizardStates
        {
            /// <summary>
            /// No creation in progress.
            /// </summary>
            None,

            /// <summary>
            /// Wizard has been started.
            /// </summary>
            Started,

            /// <summary>
            /// Showing Task Properties page.
            /// </summary>
            TaskProperties,

            /// <summary>
            /// Showing Auto Failure Actions page.
            /// </summary>
            AutoFailureActions,

            /// <summary>
            /// Showing one of the step creation pages.
            /// </summary>
            CreateStep
        }

        #endregion

        #region Public events

        /// <summary>
        /// Task generation complete.
        /// </summary>
        public event TaskGeneratedHandler TaskGenerationCompleted;

        /// <summary>
        /// Fired when task generation was cancelled.
        /// </summary>
        public event EventHandler TaskGenerationCanceled;
        
        #endregion

        #region Public properties

        /// <summary>
        /// Gets whether a task generation is in progress.
        /// </summary>
        public bool IsRunning
        {
            get { return m_State != WizardStates.None; }
        }

        #endregion

        #region Data members

        /// <summary>
        /// Task being edited.
        /// </summary>
        private ITask m_Task;

        /// <summary>
        /// Wizard used to edit a task.
        /// </summary>
        private AnimationToTaskWizard m_Wizard;

        /// <summary>
        /// Current state of the wizard.
        /// </summary>
        private WizardStates m_State = WizardStates.None;

        /// <summary>
        /// Current knowledge object context being used for the task creation.
        /// </summary>
        private IKnowledgeObjectContext m_Context;

        /// <summary>
        /// The current workspace
        /// </summary>
        private Workspace m_Workspace;

        /// <summary>
        /// Total phases of creating a step.
        /// </summary>
        private int m_TotalCreateStepPhaseCount;

        /// <summary>
        /// Flag designating whether or not the task should proceed even if the action fails.
        /// </summary>
        private bool m_ProceedeOnFailure = false;

        /// <summary>
        /// The message to be displayed when the task proceeds on failure.
        /// </summary>
        private string m_ProceedeOnFailureMessage = String.Empty;

        /// <summary>
        /// Collection of actions to be executed when the task fails.
        /// </summary>
        private List<IAutoTaskAction> m_FailureActions;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="OwnerForm">The owner form.</param>
        public AnimationToTaskController(Form OwnerForm)
        {
            m_Wizard = new AnimationToTaskWizard();
            m_Wizard.Owner = OwnerForm;
            m_Wizard.NextButtonClicked += OnNextButtonClicked;
            m_Wizard.FinishButtonClicked += OnFinishButtonClicked;
            m_Wizard.CancelTaskButtonClicked += OnCancelTaskClicked;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Begins the process of generating a task from an animation.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        public void BeginGenerateTask(Workspace workspace)
        {
            Precondition.ArgumentNotNull(workspace, "workspace");

            // Get the current knowledge object context and reset the wizard.
            if (m_State == WizardStates.None)
            {
                m_Workspace = workspace;
                m_Context = workspace.KnowledgeObjectContext;

                // Callout deletion is blocked before anything else happens. Every exit path
                // (finish or cancel) calls AllowCalloutDeletion, which keeps the block and its
                // release paired.
                PreventCalloutDeletion();

                m_Task = m_Context.ActiveConfiguration.TaskDataManager.CreateTask();
                // The draft task must not pull in parts on its own. Parts come only from the
                // recorded steps.
                m_Task.IsAutomaticPartAttachmentAllowed = false;

                Invariant.ObjectNotNull(m_Context, "m_Context");
                if (m_Context.ActiveConfiguration.AnimationManager.CurrentKeyFrameDictionary != null)
                {
                    RenameTaskAsAnimation();
                }

                // The scene as it is now is captured as the task's start state. This happens
                // before the wizard is shown, so later changes made while recording steps do not
                // alter it.
                IKeyFrame startState = new KeyFrame(m_Context, m_Context.EventHubKey);
                startState.SaveCurrentState();
                m_Task.StartState = startState;

                RunWizard();
            }
            else
            {
                MessageBox.Show(
                    JulietMessages.AnimationToTaskAlreadyRunning,
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Renames the task to the current animation name.
        /// </summary>
        private void RenameTaskAsAnimation()
        {
            Precondition.ObjectNotNull(m_Task, "task");
            Precondition.ObjectNotNull(m_Context.ActiveConfiguration.AnimationManager.CurrentKeyFrameDictionary, "selectedAnimation");
            // An empty animation name would produce an empty task name, which would leave Next
            // disabled on the properties page.
            Precondition.Check(m_Context.ActiveConfiguration.AnimationManager.CurrentKeyFrameDictionary.Name.Length > 0, "Selected animation name is empty");

            string newTaskName = m_Context.ActiveConfiguration.AnimationManager.CurrentKeyFrameDictionary.Name;
            string stem = newTaskName;

            int counter = 0;
            while (m_Context.ActiveConfiguration.TaskDataManager.Tasks.Contains(newTaskName))
            {
                // Appends a counter until the name is unused. With "Lift" and "Lift 1" already
                // taken, the result is "Lift 2". The stem stays fixed, so suffixes never stack up,
                // as in "Lift 1 1".
                newTaskName = stem + Space + Convert.ToString(++counter);
            }

            m_Task.Name = newTaskName;
        }

        /// <summary>
        /// Cancels the current task generation, rolling back all appropriate operations.
        /// </summary>
        public void Cancel()
        {
            // Get rid of it.
            if (m_State != WizardStates.None)
            {
                CancelTaskCreation();
                // The field is cleared only after CancelTaskCreation, because that method needs
                // the task in order to remove it from the task data manager.
                m_Task = null;
            }
        }

        #endregion

        #region Private task properties methods

        /// <summary>
        /// Populates the task properties page into the wizard.
        /// </summary>
        private void PopulateTaskPropertiesPage()
        {
            Precondition.ObjectNotNull(m_Wizard, "m_Wizard");
            Precondition.ObjectNotNull(m_Task, "m_Task");

            // Update state.
            m_State = WizardStates.TaskProperties;

            // Create the user control.
            TaskProperties taskPropertiesControl = new TaskProperties();
            taskPropertiesControl.SetTask(m_Task);
            SetMainControl(taskPropertiesControl);

            // Start listening to changes in the task name, we need to know 
            // when it goes from empty to non-empty and vice versa.
            taskPropertiesControl.TaskNameChanged += OnTaskNameChanged;

            // Update headers.
            m_Wizard.SetLeftHeaderText(JulietApplicationStrings.TaskWizardTaskPropertiesHeader);
            m_Wizard.SetLeftHeaderDescription(JulietApplicationStrings.TaskWizardTaskPropertiesDescriptive);

            // Update button states.
            m_Wizard.NextButton.Visible = true;
            m_Wizard.FinishButton.Visible = false;
            m_Wizard.CancelTaskButton.Visible = true;
            m_Wizard.EnableNextButton(!string.IsNullOrEmpty(m_Task.Name));
        }

        #endregion

        #region Private auto failure actions methods

        /// <summary>
        /// Populates the auto failure actions page into the wizard.
        /// </summary>
        private void PopulateAutoFailureActionsPage()
        {
            Precondition.ObjectNotNull(m_Wizard, "m_Wizard");
            Precondition.ObjectNotNull(m_Task, "m_Task");

            // Update state.
            m_State = WizardStates.AutoFailureActions;

            // Create the user control.
            AutoFailureActions autoFailureActionsControl = new AutoFailureActions();
            SetMainControl(autoFailureActionsControl);

            // Update headers.
            m_Wizard.SetLeftHeaderText(JulietApplicationStrings.TaskWizardFailureActionsHeader);
            m_Wizard.SetLeftHeaderDescription(JulietApplicationStrings.TaskWizardDefaultFailureDescriptive);

            // Update button states.
            m_Wizard.CancelTaskButton.Visible = true;
            m_Wizard.FinishButton.Visible = false;
            m_Wizard.NextButton.Visible = true;
        }
        #endregion

        #region Private page-specific methods

        /// <summary>
        /// Populates the create new step control into the wizard.
        /// </summary>
        private void PopulateCreateNewStepPage()
        {
            Precondition.ObjectNotNull(m_Wizard, "m_Wizard");
            Precondition.ObjectNotNull(m_Task, "m_Task");
            
            // Update state.
            m_State = WizardStates.CreateStep;

            // Create the user control.
            StepCreation stepCreationControl = new StepCreation();
            stepCreationControl.StepCreationStarted +=
                new StepCreation.StepCreationHandler(OnStepCreationStarted);
            stepCreationControl.StepCreationEnded +=
                new StepCreation.StepCreationHandler(OnStepCreationEnded);
            stepCreationControl.ProcessPartChanged +=
                new StepCreation.ProcessPartChangedHandler(OnStepProcessPartChanged);
            // The failure settings collected on the previous page are passed in here, so
            // FillTaskAutoFailureActions must run before this page is built.
            stepCreationControl.SetUp(m_Task, m_Workspace, m_TotalCreateStepPhaseCount, m_ProceedeOnFailure, m_ProceedeOnFailureMessage, m_FailureActions);

            SetMainControl(stepCreationControl);

            // Update headers.
            m_Wizard.SetLeftHeaderText(JulietApplicationStrings.TaskWizardCreateStepHeader + Dash +
                stepCreationControl.GetCurrentState());
            m_Wizard.SetLeftHeaderDescription(JulietApplicationStrings.TaskWizardAddStepDescriptive);

            // Update button states.
            m_Wizard.NextButton.Visible = false;
            m_Wizard.CancelTaskButton.Visible = true;
            m_Wizard.FinishButton.Visible = true;
            // Finish is shown but stays disabled until a step is completed.
            m_Wizard.FinishButton.Enabled = false;
        }

        /// <summary>
        /// Called when the step creation changes a part.
        /// </summary>
        /// <param name="title">New title of the header.</param>
        /// <param name="description">New description of the header.</param>
        /// <param name="part">The new part of the composite operation.</param>
        private void OnStepProcessPartChanged(string title, string description, int part)
        {
            Precondition.ArgumentNotNull(title, "title");

            // Any running preview is stopped before the headers change. This is done on the
            // calling thread, before the UI-thread check.
            StopTransitionAnimationPreview();

            // Ensure UI thread.
            if (m_Wizard.InvokeRequired)
            {
                m_Wizard.Invoke(new StepStateChangedDelegate(OnStepProcessPartChanged),
                    new object[] { title, description, part});
                return;
            }

            // Update headers.
            m_Wizard.SetLeftHeaderText(JulietApplicationStrings.TaskWizardCreateStepHeader + Dash + title);
            m_Wizard.SetLeftHeaderDescription(description);
            m_Wizard.SetCurrentStep(part);
        }

        /// <summary>
        /// Called when the step wizard ends.
        /// </summary>
        private void OnStepCreationEnded()
        {
            StopTransitionAnimationPreview();


            // Finish stays disabled until at least one step exists. It is also disabled while a
            // step is being recorded (see OnStepCreationStarted).
            m_Wizard.FinishButton.Enabled = m_Task.StepList.Count > 0;
            // Zero clears the phase progress display between steps.
            m_Wizard.SetNumberOfSteps(0);
        }

        /// <summary>
        /// Handles the step creation started event.
        /// </summary>
        private void OnStepCreationStarted()
        {
            // The phase progress runs over MinCreateStepsPhases plus one phase for each default
            // failure action, as computed by DeterminePhaseCount.
            m_Wizard.SetNumberOfSteps(m_TotalCreateStepPhaseCount);
            m_Wizard.SetCurrentStep(0);
            m_Wizard.FinishButton.Enabled = false;
        }

        /// <summary>
        /// Shows and initializes the wizard.
        /// </summary>
        private void RunWizard()
        {
            Precondition.ObjectNotNull(m_Wizard, "m_Wizard");
            Precondition.ObjectNotNull(m_Context, "m_Context");

            // Start the wizard.
            m_State = WizardStates.Started;
            Control canvas = m_Context.PrimaryCanvas as Control;
            Invariant.ObjectNotNull(canvas, "canvas");
            // The canvas owns the wizard. It is shown first so that its Height is valid for the
            // placement below.
            m_Wizard.Show(canvas);

            // Reposition it.
            m_Wizard.Location = canvas.PointToScreen(
                new Point(WizardLocationBuffer, canvas.Bottom - m_Wizard.Height - WizardLocationBuffer));

            // Create the appropriate controls.
            PopulateTaskPropertiesPage();
        }

        /// <summary>
        /// Handles the step wizard Finish button being clicked.
        /// </summary>
        private void OnFinishButtonClicked(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(m_Wizard, "m_Wizard");

            if (m_State == WizardStates.CreateStep)
            {
                // Finishing is only possible from the step page. In that state the step control is
                // the single child of the control area, as set by SetMainControl. EndWizard
                // returns the task that is then used for the rest of finishing.
                StepCreation stepCreationControl = m_Wizard.ControlArea.Controls[0] as StepCreation;
                m_Task = stepCreationControl.EndWizard();
            }

            /* Copy the parts bin data (which will give us our initial parts bin state
             * for the task if we have at least one step) and update the callout
             * names to match. */
            ITaskStep step = null;
            for (int i = 0; i < m_Task.StepList.Count; ++i)
            {
                step = m_Task.StepList[i];
                if (i == 0)
                {
                    // Only the first step's start parts bin state becomes the task's initial
                    // state. A task with no steps keeps whatever InitialPartsBinState it already
                    // had, and the loop does nothing else.
                    m_Task.InitialPartsBinState = TaskUtilities.CopyPartsBinData(step.StartPartsBinState);
                }

                foreach (ITaskAction a in step.FailureActions)
                {
                    if (a is ShowCalloutAction)
                    {
                        ShowCalloutAction action = a as ShowCalloutAction;
                        foreach (string calloutID in action.CalloutIDs)
                        {
                            ICallout calloutToRename = m_Context.CalloutManager.GetCallout(calloutID);
                            List<ICallout> calloutList = new List<ICallout>();
                            calloutList.Add(calloutToRename);
                            // Each callout name loses its first character here, so a name of
                            // "Xvalve" becomes "valve". This assumes every callout named by a
                            // ShowCalloutAction still exists and has a non-empty name. Blocking
                            // callout deletion for the whole run is what keeps the GetCallout
                            // lookup above from coming back empty.
                            m_Context.CalloutManager.UpdateCalloutNames(calloutList, calloutToRename.Name.Substring(1));
                        }
                    }
                }
            }

            // Clean up.
            m_State = WizardStates.None;
            m_Wizard.Hide();
            AllowCalloutDeletion();

            // Make callback.
            if (TaskGenerationCompleted != null)
            {
                TaskGenerationCompleted(this, m_Task, true);
            }

            // Prevent leak.
            m_Task = null;
        }

        /// <summary>
        /// Handles the user clicking the next button.
        /// </summary>
        private void OnNextButtonClicked(object sender, EventArgs e)
        {
            // If we're currently on the naming page, start creating.
            if (m_State == WizardStates.TaskProperties)
            {
                // The name is copied into the task, and the name listener is detached, before the
                // page is replaced. After that point OnTaskNameChanged would fail its state
                // checks.
                FillTaskProperties();
                PopulateAutoFailureActionsPage();
            }
            else if (m_State == WizardStates.AutoFailureActions)
            {
                FillTaskAutoFailureActions();
                // The phase count depends on m_FailureActions, so it has to be computed after
                // FillTaskAutoFailureActions and before the step page uses it.
                DeterminePhaseCount();
                PopulateCreateNewStepPage();
            }
        }

        /// <summary>
        /// Cancels task creation, removing any steps in the task and the task itself.
        /// </summary>
        private void CancelTaskCreation()
        {
            StopTransitionAnimationPreview();

            // Remove the task.
            if (m_Task != null && m_Context != null) m_Context.ActiveConfiguration.TaskDataManager.RemoveTask(m_Task);

            // Tell step creation manager to cancel.
            if (m_State == WizardStates.CreateStep)
            {
                StepCreation stepCreationControl = m_Wizard.ControlArea.Controls[0] as StepCreation;
                stepCreationControl.CancelWizard();
            }
            m_State = WizardStates.None;
            m_Wizard.Hide();

            // Make callback.
            if (TaskGenerationCanceled != null)
            {
                TaskGenerationCanceled(this, EventArgs.Empty);
            }

            // Make sure callouts can be deleted again.
            AllowCalloutDeletion();
        }

        /// <summary>
        /// Cancels the current task generation, rolling back all appropriate operations.
        /// </summary>
        private void OnCancelTaskClicked(object sender, EventArgs e)
        {
            CancelTaskCreation();
            // Focus goes back to the workspace only when the user cancels. A programmatic Cancel
            // leaves focus alone.
            m_Workspace.Focus();
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Handles changes to the task's name.
        /// </summary>
        private void OnTaskNameChanged(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_Wizard, "m_Wizard");
            Precondition.Check(m_State == WizardStates.TaskProperties, "Wrong state");
            Precondition.Check(m_Wizard.ControlArea.Controls.Count > 0, "No control");
            Precondition.Check(m_Wizard.ControlArea.Controls[0] is TaskProperties, "Wrong control");

            TaskProperties taskPropertiesControl = m_Wizard.ControlArea.Controls[0] as TaskProperties;
            // Whitespace-only names count as empty here. The initial check in
            // PopulateTaskPropertiesPage does not trim.
            m_Wizard.EnableNextButton(!string.IsNullOrEmpty(taskPropertiesControl.TaskName.Trim()));
        }

        #endregion


        #region Utilities

        /// <summary>
        /// Stops any transition animation preview.
        /// </summary>
        private void StopTransitionAnimationPreview()
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");
            Invariant.ObjectNotNull(m_Context.ActiveConfiguration, "Active configuration");
            Invariant.ObjectNotNull(m_Context.ActiveConfiguration.AnimationManager, "Animation manager");
            Invariant.ObjectNotNull(m_Context.ActiveConfiguration.AnimationManager.Player, "Animation player");

            // Only a playing preview is stopped. Calling this when nothing is playing has no
            // effect.
            if (m_Context.ActiveConfiguration.AnimationManager.Player.CurrentState == PlayerState.Playing)
            {
                m_Context.ActiveConfiguration.AnimationManager.Player.Stop(true);
            }
        }

        /// <summary>
        /// Prevents the deletion of callouts so that the wizard can process them.
        /// </summary>
        private void PreventCalloutDeletion()
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");

            m_Context.CalloutManager.BlockCalloutDeletion(true, JulietApplicationStrings.TaskWizardBlockCalloutDeletion);
        }

        /// <summary>
        /// Allows the deletion of callouts.
        /// </summary>
        private void AllowCalloutDeletion()
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");

            m_Context.CalloutManager.BlockCalloutDeletion(false, null);
        }

        /// <summary>
        /// Fills in task properties.
        /// </summary>
        private void FillTaskProperties()
        {
            Precondition.ObjectNotNull(m_Wizard, "m_Wizard");
            Precondition.ObjectNotNull(m_Task, "m_Task");
            Precondition.Check(m_Wizard.ControlArea.Controls.Count > 0, "No controls");
            Precondition.Check(m_Wizard.ControlArea.Controls[0] is TaskProperties, "Wrong control");

            TaskProperties taskPropertiesControl = m_Wizard.ControlArea.Controls[0] as TaskProperties;
            taskPropertiesControl.PopulateTask(m_Task);
            // Unhooking stops a control that is about to be discarded from calling back into this
            // controller once the state has moved on.
            taskPropertiesControl.TaskNameChanged -= OnTaskNameChanged;
        }

        /// <summary>
        /// Fills the task autofailure actions.
        /// </summary>
        private void FillTaskAutoFailureActions()
        {
            Precondition.ObjectNotNull(m_Wizard, "m_Wizard");
            Precondition.ObjectNotNull(m_Task, "m_Task");
            Precondition.Check(m_Wizard.ControlArea.Controls.Count > 0, "No controls");
            Precondition.Check(m_Wizard.ControlArea.Controls[0] is AutoFailureActions, "Wrong control");

            AutoFailureActions autoFailureActionsControl = m_Wizard.ControlArea.Controls[0] as AutoFailureActions;
            autoFailureActionsControl.PopulateTask(out m_ProceedeOnFailure, out m_ProceedeOnFailureMessage, out m_FailureActions);
        }

        /// <summary>
        /// Determines the phase count for the phases in the Create Step page.
        /// </summary>
        private void DeterminePhaseCount()
        {
            Invariant.ObjectNotNull(m_FailureActions, "m_FailureActions");

            // Worked example: with 2 default failure actions the count is 4 + 2 = 6. With none it
            // stays at 4.
            m_TotalCreateStepPhaseCount = MinCreateStepsPhases;

            foreach (IAutoTaskAction action in m_FailureActions)
            {
                // Add 1 for each failure action we are creating.
                m_TotalCreateStepPhaseCount++;
            }
        }

        /// <summary>
        /// Sets the main control in the dialog box.
        /// </summary>
        /// <param name="control">Control to set.</param>
        private void SetMainControl(Control control)
        {
            Precondition.ArgumentNotNull(control, "control");
            Precondition.ObjectNotNull(m_Wizard, "m_Wizard");

            // The wizard always holds exactly one page control. The other methods depend on this
            // when they read Controls[0].
            m_Wizard.ControlArea.Controls.Clear();
            m_Wizard.ControlArea.Controls.Add(control);
            control.Dock = DockStyle.Fill;
        }

        #endregion
    }
}
