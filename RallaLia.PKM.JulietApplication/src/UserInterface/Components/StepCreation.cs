using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Windows.Forms;

using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.PKM.Animation;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.HierarchyTaskLinking.Task;
using System.Drawing;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using RallaLia.PKM.N3DServices.Utilities;
using RallaLia.Extensibility.Producer;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using IViewport = RallaLia.Extensibility.KnowledgeObject.IViewport;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
	/// <summary>
	/// Wizard-like usercontrol that uses other controls to create and append a step to a task.
	/// </summary>
	public class StepCreation : UserControl
	{
        static readonly string NewStartAnimationName = "{0} - {1} - Start";
        static readonly string NewSuccessAnimationName = "{0} - {1} - Success";
        static readonly string UniqueAnimationNameFormatting = "{0} {1}";
        static readonly string NextButtonText = "&Next >";
        static readonly string CompleteButtonText = "&Finish Step";
        static readonly string StepNameKey = "TaskWizardStepName";
        /// <summary>
        /// Two entries, so at most two failure callouts can be labelled per step.
        /// </summary>
        static readonly string[] FailureIndexStrings = new string[] { "First", "Second" };
        static readonly string EndAnimationFormatting = "Success Animation: {0} - {1}";
        static readonly string StartAnimationFormatting = "Start Animation: {0} - {1}";
        static readonly string NewLineAndSpaces = "\n   ";
        /// <summary>
        /// Yields "{step name}", a newline with three spaces, then "{step type}: {parts list}".
        /// </summary>
        static readonly string ToolTipFormatting = "{0}" + NewLineAndSpaces + "{1}: {2}";
        private delegate void ChangeControlDelegate(Control newControl, string title);
        private delegate void VoidDelegate();

        private const int NextButtonWidth = 50;
        private const int CompleteButtonWidth = 80;
        private const int NextButtonXPosition = 171;
        private const int CompleteButtonXPosition = 141;

        /// <summary>
        /// The event handler for a step creation
        /// </summary>
        public delegate void StepCreationHandler();

        /// <summary>
        /// This event is fired when a step creation begins.
        /// </summary>
        public event StepCreationHandler StepCreationStarted;

        /// <summary>
        /// This event is fired when a step creation has ended.
        /// </summary>
        public event StepCreationHandler StepCreationEnded;

        /// <summary>
        /// The event handler for the process part changed event
        /// </summary>
        /// <param name="title">The title of the part</param>
        /// <param name="description">The description of the part</param>
        /// <param name="part">The current part we are in in the wizard</param>
        public delegate void ProcessPartChangedHandler(string title, string description, int part);

        /// <summary>
        /// This event is fired when a part of the wizard has been changed.
        /// </summary>
        public event ProcessPartChangedHandler ProcessPartChanged;

        /// <summary>
        /// The declaration order is relied on: OnCancelClick uses "&gt; CaptureStep" to tell
        /// whether the bins were already changed.
        /// </summary>
        private enum StepStates 
        { 
            None,
            AddStep,
            StartAnimation,
            CaptureStep,
            Callout,
            SuccessAnimation,
            NameAndCommentStep
        }

        /// <summary>
        /// The phase is -1 before a step is started. Each Populate*Page call increments it, so the
        /// start animation page is phase 0.
        /// </summary>
        private StepStates m_State = StepStates.AddStep;
        private int m_CurrentCreateStepPhase = -1;
        private Dictionary<int, List<IKeyFrame>> m_StartAnimationParameters = new Dictionary<int, List<IKeyFrame>>();
        private Dictionary<int, List<IKeyFrame>> m_SuccessAnimationParameters = new Dictionary<int, List<IKeyFrame>>();
        private string m_StepName = String.Empty;
        private string m_StepComment = String.Empty;
        private List<IHierarchyPartNode> m_PartsInBin = new List<IHierarchyPartNode>();
        private CreateStepType.StepTypes m_CurrentStepType = CreateStepType.StepTypes.None;
        private IContainer components;
        private GroupBox m_StepsGroup;
        private ListBox m_StepsList;
        private GroupBox m_StepGroupBox;
        private Button m_NextButton;
        private Button m_CancelStepButton;
        private Control m_StepControl;
        private ToolTip m_ListBoxToolTip;
        private ITaskStep m_Step;
        private ITask m_Task;
        private IKnowledgeObjectContext m_Context;
        private Workspace m_Workspace;
        private int m_TotalCreateStepPhaseCount;
        private Panel m_ControlContainerPanel;
		
		private AutomaticFailureActionCreator m_CalloutCreator;
        private SelectTransitionAnimation m_SelectTransitionAnimation;   

        private bool m_ProceedeOnFailure;
        private string m_ProceedeOnFailureMessage;

        private List<IAutoTaskAction> m_FailureActions;
        private bool m_ZoomedPartsBin;

		/// <summary>
		/// Default constructor required for forms designer
		/// </summary>
		public StepCreation()
		{
			InitializeComponent();

            // Puts the first page in the panel so GetMainControl always has a child. No handler
            // can be attached to StepCreationEnded yet, so raising it here reaches none.
            DisplayAddStep();
        }

		/// <summary>
		/// Setup the Step Creator Panel for the first run
		/// </summary>
		/// <param name="task">The Task that the step is being created for</param>
		/// <param name="workspace">All relevant parts of the Applications workspace</param>
		/// <param name="proceedeOnFailure">If the task is to proceed on failure or not</param>
		/// <param name="proceedeOnFailureMessage">The message to be shown if the step is to proceed on failure</param>
		/// <param name="failureActions">Object that contains all the failure actions</param>
		/// <param name="totalSteps">Total steps currently in the attach/disassemble task</param>
		internal void SetUp(ITask task, Workspace workspace, int totalSteps, bool proceedeOnFailure,
			string proceedeOnFailureMessage, List<IAutoTaskAction> failureActions)
		{
			Precondition.ArgumentNotNull(task, "task");
			Precondition.ArgumentNotNull(proceedeOnFailureMessage, "proceedeOnFailureMessage");
			Precondition.ArgumentNotNull(failureActions, "failureActions");
			Precondition.ArgumentNotNull(workspace, "workspace");

			m_StepsList.Items.Clear();

			// The list box mirrors StepList one to one. Its item index is used as the key into the
			// animation dictionaries for the tooltip.
			foreach (ITaskStep step in task.StepList)
				m_StepsList.Items.Add(step);

			m_Workspace = workspace;
			m_Context = workspace.KnowledgeObjectContext;
			m_Task = task;
			m_TotalCreateStepPhaseCount = totalSteps;

			m_FailureActions = failureActions;
			m_ProceedeOnFailure = proceedeOnFailure;
			m_ProceedeOnFailureMessage = proceedeOnFailureMessage;
			// Cleared so the first step created after SetUp computes the parts bin zoom again.
			m_ZoomedPartsBin = false;

			m_CalloutCreator = new AutomaticFailureActionCreator(m_Context);
			m_CalloutCreator.BeforeCreateFixedCalloutAction += OnBeforeCalloutCreation;
			m_CalloutCreator.CalloutCreationCompleted += OnCalloutCreationCompleted;
			m_CalloutCreator.BeforeCreateFloatingCalloutAction += OnBeforeCreateFloatingCalloutAction;
			m_CalloutCreator.SwitchFixedCalloutToFloating += OnSwitchFixedCalloutToFloating;
			m_CalloutCreator.CalloutSetupCompleted += OnCalloutSetupCompleted;

			// Each SetUp adds this handler, and TearDown removes one copy. Each SetUp therefore
			// needs a matching EndWizard or CancelWizard.
			m_Context.SelectionController.SelectionChanged += OnSelectionChanged;

			// Snapshots the current locked assemblies and bin contents as the task's initial state
			// before any step changes them.
			SetInitialLockedAssemblies();
			SetInitialPartsBinState();

			// Part tracking starts empty for each SetUp. SetStepPartsBinEndState keeps only
			// tracked parts in the first bin.
			m_PartsInBin.Clear();
			
		}

        /// <summary>
        /// Apply the final start and end animation information to the step.
        /// </summary>
        public ITask EndWizard()
        {
            // Runs before TearDown and only for committed steps. Entries for an unfinished step
            // are discarded by the Clear inside CreateAnimation.
            CreateAnimation(m_StartAnimationParameters, true);
            CreateAnimation(m_SuccessAnimationParameters, false);

            TearDown();

            return m_Task;
        }

        /// <summary>
        /// Undo everything that has been added and change the mode back to startup.
        /// </summary>
        public void CancelWizard()
        {
            // TearDown first ends any open callout action. Only then are callouts deleted: those
            // of every committed step and of the in-progress step if it was not appended.
            // Committed steps keep their place but lose their failure actions.
            TearDown();
            DeleteTaskCallouts();

            if (m_Step != null && !m_Task.StepList.Contains(m_Step))
            {
                DeleteStepCallouts(m_Step);
            }
        }

        /// <summary>
        /// Get the name of the current state from the Group Box
        /// </summary>
        public string GetCurrentState()
        {
            return m_StepGroupBox.Text;
        }

        /// <summary>
        /// Locks the workspace
        /// </summary>
        private void LockWorkspace()
        {
            EventHub hub = EventHubController.Instance[m_Context.EventHubKey];
            Invariant.ObjectNotNull(hub, "hub");
            // Invariant throws if no hub is registered for the context key.
            hub.Events[typeof(LockDisplay)].Invoke(this, null);
        }

        /// <summary>
        /// Unlocks the workspace
        /// </summary>
        private void UnlockWorkspace()
        {
            EventHub hub = EventHubController.Instance[m_Context.EventHubKey];
            Invariant.ObjectNotNull(hub, "hub");
            hub.Events[typeof(UnlockDisplay)].Invoke(this, null);
        }

		/// <summary>
		/// Builds the keyframe of the current workspace to be stored to 
		/// the task step and the KeyFrameDictionaryCollection
		/// </summary>
		/// <returns>The keyframe of the current workspace</returns>
        private IKeyFrame GetWorkspaceKeyFrame()
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            // Capturing switches RenderCanvas to the primary canvas, and it stays there
            // afterwards.
            m_Context.RenderCanvas = m_Context.PrimaryCanvas;
            return new KeyFrame(m_Context, m_Context.EventHubKey);
        }

        /// <summary>
        /// Display the AddStep changes
        /// </summary>
        private void DisplayAddStep()
        {
            CreateStep createStep = new CreateStep();
            createStep.AddStepRequested += OnAddStepRequested;
            SetMainControl(createStep, JulietApplicationStrings.TaskWizardAddStep);
            // Restores the Next label, which PopulateStepNameAndComment set to "Finish Step".
            m_NextButton.Text = NextButtonText;
            m_NextButton.Hide();
            m_CancelStepButton.Hide();
            m_State = StepStates.AddStep;

            if (StepCreationEnded != null)
            {
                // Raised on every return to this page: after commit, after cancel, and at
                // construction.
                StepCreationEnded();
            }
        }

        /// <summary>
        /// Display the page that queries for the Step Name and Step Comment
        /// </summary>
        private void PopulateStepNameAndComment()
        {
            Invariant.ObjectNotNull(m_Step, "m_Step");
            m_State = StepStates.NameAndCommentStep;
            m_CurrentCreateStepPhase++;

            CreateStepNameComment nameComment = new CreateStepNameComment();
            // Runs before the name is copied into the page, so the generated name becomes the
            // default.
            GenerateStepName();

            nameComment.StepName = m_Step.Name;
            nameComment.StepComment = m_Step.Instruction;
            nameComment.LegalInputChanged += OnStepNameLegalInputChanged;
            
            m_NextButton.Text = CompleteButtonText;
            SetMainControl(nameComment, JulietApplicationStrings.TaskWizardNameStepHeader);
        }

        /// <summary>
        /// Generates a step name using the format specified in the Application's config file.
        /// </summary>
        private void GenerateStepName()
        {
            string format = ConfigurationManager.AppSettings[StepNameKey];

            // Without the TaskWizardStepName setting, AppSettings returns null and the creator's
            // name is kept.
            if (format != null)
            {
                m_Step.Name = TaskTextSearchAndReplace.SearchAndReplaceText(format, m_Step);
            }
        }

        /// <summary>
        /// This happens when the step name and comment information changed.
        /// </summary>
        /// <param name="legal">If the information is legal or not</param>
        private void OnStepNameLegalInputChanged(bool legal)
        {
            m_NextButton.Enabled = legal;
        }

        /// <summary>
        /// Set the main UserControl to the new control
        /// </summary>
        private void SetMainControl(Control newControl, string title)
        {
            ApplicationHack.DoEvents();

            Precondition.ArgumentNotNull(newControl, "newControl");
            Precondition.ArgumentNotNull(title, "partNumber");

            if (m_StepControl != null)
            {
                // Disposing a child also removes it from m_ControlContainerPanel. After the Add
                // below, the new control is the panel's last child, which GetMainControl depends
                // on.
                if (m_StepControl.InvokeRequired)
                {
                    m_StepControl.Invoke(new ChangeControlDelegate(SetMainControl), new object[]{newControl, title});
                    return;
                }

                if (!m_StepControl.IsDisposed)
                {
                    m_StepControl.Dispose();
                    m_StepControl = null;
                }
            }

            m_StepControl = newControl;

            if (m_StepGroupBox.InvokeRequired)
            {
                m_StepGroupBox.Invoke(new ChangeControlDelegate(SetMainControl), new object[] {newControl, title});
                return;
            }

            m_ControlContainerPanel.Controls.Add(newControl);
            m_StepGroupBox.Text = title;
            newControl.Dock = DockStyle.Fill;
            newControl.Visible = true;
            newControl.TabIndex = 1;
        }

        /// <summary>
        /// Retrieve the control that is this panels last child (ie, the latest one added.)
        /// </summary>
        private Control GetMainControl()
        {
            // Throws if the panel is empty. The constructor places a CreateStep control, so a
            // child exists from then on.
            return m_ControlContainerPanel.Controls[m_ControlContainerPanel.Controls.Count - 1];
        }

        /// <summary>
        /// Show the screen for the start animation
        /// </summary>
        private void PopulateStartAnimationPage()
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            m_NextButton.Show();
            m_CancelStepButton.Show();
            m_State = StepStates.StartAnimation;

            PopulateAnimationPage(true);
            SetNextButtonForTransitionAnimation();             
        }

        /// <summary>
        /// Show the screen for the success animation
        /// </summary>
        private void PopulateSuccessAnimationPage()
        {
            m_State = StepStates.SuccessAnimation;

            PopulateAnimationPage(false);
            SetNextButtonForTransitionAnimation();
        }

        /// <summary>
        /// Initialize the SelectTransitionAnimation control and add to MainControl.
        /// </summary>
        /// <param name="isStartAnimation">True if it is the start animtion</param>
        private void PopulateAnimationPage(bool isStartAnimation)
        {
            m_CurrentCreateStepPhase++;

            if (m_SelectTransitionAnimation != null)
            {
                m_SelectTransitionAnimation.UseAnimationChanged -= OnUseAnimationChanged;
                m_SelectTransitionAnimation.KeyframesChanged -= OnTransitionAnimationFramesChanged;
                m_SelectTransitionAnimation.Dispose();
            }

            m_SelectTransitionAnimation = new SelectTransitionAnimation(m_Context);
            m_SelectTransitionAnimation.UseAnimationChanged += OnUseAnimationChanged;
            m_SelectTransitionAnimation.KeyframesChanged += OnTransitionAnimationFramesChanged;
            SetMainControl(m_SelectTransitionAnimation, 
				isStartAnimation ? JulietApplicationStrings.TaskWizardStartAnimationGroupBox :
				JulietApplicationStrings.TaskWizardSuccessAnimationGroupBox );
        }

        /// <summary>
        /// This control is the main bit that the user has to use to get their step to work.
        /// </summary>
        private void PopulateCaptureStepPage()
        {
            m_State = StepStates.CaptureStep;
            m_CurrentCreateStepPhase++;

            m_Context.CurrentState = KnowledgeObjectContextState.TaskRecording;
            m_Context.SelectionController.DeselectAll();

            CreateStepType stepType = new CreateStepType();
            stepType.StepType = m_CurrentStepType;
            stepType.StepTypeChanged += OnStepTypeChanged;
            SetMainControl(stepType, JulietApplicationStrings.TaskWizardStepTypeHeader);

            SetNextButtonForStepCapture();
        }

        /// <summary>
        /// Setup the first callout stage (anchored callout)
        /// </summary>
        private void PopulateFixedCalloutPage()
        {
            if (m_State == StepStates.Callout)
            {
                m_CurrentCreateStepPhase++;

                CreateFixedCallout createFixedCallout = new CreateFixedCallout();

                int failure = m_Step.FailureActions.Count;
                // FailureIndexStrings has two entries, so FailureActions.Count must be 0 or 1
                // here. The page is shown before this failure's action exists.
                createFixedCallout.SetFailureString(FailureIndexStrings[failure].ToLower());
                SetMainControl(createFixedCallout, string.Format(JulietApplicationStrings.TaskWizardCalloutHeader, FailureIndexStrings[failure].ToLower()));
                // Stays disabled until OnSelectionChanged sees a selected part while in the
                // Callout state.
                m_NextButton.Enabled = false;

                if (ProcessPartChanged != null)
                {
					ProcessPartChanged(m_StepGroupBox.Text, 
						string.Format(JulietApplicationStrings.TaskWizardCalloutDescriptive, FailureIndexStrings[failure].ToLower()),
						m_CurrentCreateStepPhase);
                }
            }
        }

        /// <summary>
        /// Unregister all callout events
        /// </summary>
        private void TearDown()
        {
            m_Context.SelectionController.SelectionChanged -= OnSelectionChanged;

            if (m_State == StepStates.Callout)
            {
                // The callout action is still open in the Callout state, so it is ended before the
                // handlers are removed.
                m_CalloutCreator.EndAddCalloutAction(true, true);
            }

            if (m_SelectTransitionAnimation != null)
            {
                m_SelectTransitionAnimation.UseAnimationChanged -= OnUseAnimationChanged;
                m_SelectTransitionAnimation.KeyframesChanged -= OnTransitionAnimationFramesChanged;
                m_SelectTransitionAnimation.Dispose();
            }

            m_CalloutCreator.BeforeCreateFixedCalloutAction -= OnBeforeCalloutCreation;
            m_CalloutCreator.CalloutCreationCompleted -= OnCalloutCreationCompleted;
            m_CalloutCreator.BeforeCreateFloatingCalloutAction -= OnBeforeCreateFloatingCalloutAction;
            m_CalloutCreator.SwitchFixedCalloutToFloating -= OnSwitchFixedCalloutToFloating;
            m_CalloutCreator.CalloutSetupCompleted -= OnCalloutSetupCompleted;
            // After this, m_CalloutCreator is null. A second TearDown, or a callout call before
            // the next SetUp, would fail.
            m_CalloutCreator = null;
        }

        /// <summary>
        /// Remove all callouts created from the current task
        /// </summary>
        private void DeleteTaskCallouts()
        {
            Invariant.ObjectNotNull(m_Task, "m_Task");

            foreach (ITaskStep step in m_Task.StepList)
            {
                DeleteStepCallouts(step);
            }
        }

        /// <summary>
        /// Remove all callouts created from the given step
        /// </summary>
        /// <param name="step">The step that is to have all of its callouts deleted</param>
        private void DeleteStepCallouts(ITaskStep step)
        {
            Precondition.ArgumentNotNull(step, "step");
            Invariant.ObjectNotNull(m_Context, "m_Context");

            List<string> idList = new List<string>();

            // Collecting IDs first removes duplicates, so each callout gets one DeleteCallout
            // event even when several actions share it.
            foreach (ShowCalloutAction taskAction in step.EnumerateTaskActions<ShowCalloutAction>())
            {
                foreach (string id in taskAction.CalloutIDs)
                {
                    if (!idList.Contains(id))
                    {
                        idList.Add(id);
                    }
                }
            }

            step.FailureActions.Clear();

            bool oldSetting = m_Context.CalloutManager.BlockDeletion;
            string oldMessage = m_Context.CalloutManager.BlockDeletionMessage;
            // The manager's deletion block is lifted for the loop, then restored with its earlier
            // flag and message.
            m_Context.CalloutManager.BlockCalloutDeletion(false, null);
            EventHub hub = EventHubController.Instance[m_Context.EventHubKey];
           
            foreach (string id in idList)
            {
                hub.Events[typeof(DeleteCallout)].Invoke(this, new DeleteCallout.Arguments(new DeleteCallout.Arguments.Values(id)));
            }

            m_Context.CalloutManager.BlockCalloutDeletion(oldSetting, oldMessage);
        }

        /// <summary>
        /// Show the screen that will let the user make callouts
        /// </summary>
        private void CreateStepFailureCallouts()
        {
            Precondition.ObjectNotNull(m_Task, "m_Task");
            Precondition.ObjectNotNull(m_Step, "m_Step");
            Precondition.ObjectNotNull(m_CalloutCreator, "m_CalloutCreator");

            // Stays disabled until CalloutSetupCompleted fires.
            Enabled = false;
            m_State = StepStates.Callout;

            List<ITaskStep> stepList = new List<ITaskStep>();
            stepList.Add(m_Step);

            // The creator may report back from another thread. Its handlers marshal to the UI
            // thread before touching controls.
            m_CalloutCreator.CreateAutomaticFailureActions(stepList, false, m_ProceedeOnFailure, 
				m_ProceedeOnFailureMessage, m_FailureActions, m_Task.Name);
        }

        /// <summary>
        /// Finish the failure action and inform the creator that we are finished
        /// </summary>
        private void EndCalloutCreation()
        {
            Precondition.ObjectNotNull(m_CalloutCreator, "m_CalloutCreator");
            Precondition.ObjectNotNull(m_Step, "m_Step");

            m_CalloutCreator.EndAddCalloutAction(false, false);
        }

		/// <summary>
		/// Called when the creation for both callout actions is completed. This is fired from
		/// the thread that created the callout actions. 
		/// </summary>
		/// <param name="sender">The sender, typically this class</param>
		/// <param name="e">The args, typically empty</param>
		private void OnCalloutSetupCompleted(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                // For an EventHandler invoked without arguments, Control.Invoke supplies the
                // control as sender and EventArgs.Empty.
                Invoke(new EventHandler(OnCalloutSetupCompleted));
                return;
            }

			// Allow the user to start working.
			Enabled = true;
		}

        /// <summary>
        /// This event is called when the callout action handler has been setup as a fixed callout.
        ///  It will put a fixed callout into the scene and advance us to the fixed callout screen
        /// </summary>
        /// <param name="unusedTwo">Unused</param>
		private void OnBeforeCalloutCreation(ITaskStep unusedTwo)
		{
			SetupForAnchoredCallout();
		}

        /// <summary>
        /// Sets the wizard UI to handle anchored callouts
        /// </summary>
        private void SetupForAnchoredCallout()
        {
            if (GetMainControl().InvokeRequired)
            {
                // This may happen from another thread and we have to make sure we set up the callout from the UI thread
                // which is invokable
                GetMainControl().Invoke(new VoidDelegate(SetupForAnchoredCallout));
                return;
            }

            m_Context.CurrentState = KnowledgeObjectContextState.TaskRecording;
            m_Context.SelectionController.DeselectAll();

            PopulateFixedCalloutPage();
        }

        /// <summary>
        /// Sets the wizard UI to handle floating callouts
        /// </summary>
        private void SetupForFloatingCallout()
        {
            if (GetMainControl().InvokeRequired)
            {
                // This may happen from another thread and we have to make sure we set up the callout from the UI thread
                // which is invokable
                GetMainControl().Invoke(new VoidDelegate(SetupForFloatingCallout));
                return;
            }

            m_CurrentCreateStepPhase++;

            CreateFloatingCallout createFloatingCallout = new CreateFloatingCallout();
            // Count - 1 means this failure's action is already in FailureActions here. The count
            // must be 1 or 2.
            int failure = m_Step.FailureActions.Count - 1;
            SetMainControl(createFloatingCallout, string.Format(JulietApplicationStrings.TaskWizardCalloutHeader, FailureIndexStrings[failure].ToLower()));
        }

        /// <summary>
        /// This callback gets called when the node display is switched to a floating node
        /// </summary>
        /// <param name="step">The step that it is being created from</param>
        private void OnBeforeCreateFloatingCalloutAction(ITaskStep step)
        {
            SetupForFloatingCallout();

            if (ProcessPartChanged != null)
            {
                // Raised after SetupForFloatingCallout, so the phase passed includes the floating
                // page's increment.
                ProcessPartChanged(m_StepGroupBox.Text,
					string.Format(JulietApplicationStrings.TaskWizardCalloutDescriptive, 
					FailureIndexStrings[step.FailureActions.Count - 1].ToLower()), m_CurrentCreateStepPhase);
            }
        }

        /// <summary>
        /// This callback gets called when the node on the screen has been converted to a
        /// floating node
        /// </summary>
        /// <param name="step">The step that it is being created from</param>
        private void OnSwitchFixedCalloutToFloating(ITaskStep step)
        {
            // Cancels one phase increment. A fixed callout switched to floating, together with its
            // floating page, then advances the phase by one.
            m_CurrentCreateStepPhase--;
        }

        /// <summary>
        /// This callback gets called when the callout creation is completed.
        /// </summary>
        /// <param name="sender">The object from which the event originated.</param>
        /// <param name="e">The arguments that were passed into this call.</param>
        private void OnCalloutCreationCompleted(object sender, EventArgs e)
        {
            // SetMainControl and SetNextButtonForTransitionAnimation marshal to the UI thread
            // themselves.
            PopulateSuccessAnimationPage();

            if (ProcessPartChanged != null)
            {
                ProcessPartChanged(JulietApplicationStrings.TaskWizardSuccessAnimationHeader,
					JulietApplicationStrings.TaskWizardEndAnimationDescriptive, m_CurrentCreateStepPhase);
            }

            EnableThisControl();
        }

        /// <summary>
        /// Changes the Enabled property of the StepCreation control in a thread-safe manner
        /// </summary>
        private void EnableThisControl()
        {
            if (InvokeRequired)
            {
                // This may happen from another thread and we have to make sure we change this from the UI thread
                // which is invokable
                Invoke(new VoidDelegate(EnableThisControl));
                return;
            }

            Enabled = true;
        }

        /// <summary>
        /// Hide the callouts that were created previously because they have the potential to get in the way
        /// during the animation or the next step creation
        /// </summary>
        private void HideCreatedCallouts()
        {
            Precondition.ObjectNotNull(m_Step, "m_Step");
            Precondition.ObjectNotNull(m_Context, "m_Context");

            foreach (ITaskAction taskAction in m_Step.FailureActions)
            {
                // Callouts are hidden, not deleted, and stay in CalloutManager. IDs with no
                // callout are skipped.
                if (taskAction is ShowCalloutAction)
                {
                    foreach (string id in (taskAction as ShowCalloutAction).CalloutIDs)
                    {
                        ICallout callout = m_Context.CalloutManager.Callouts.Get(id);

                        if (callout != null)
                        {
                            callout.IsVisible = false;
                            callout.CalloutBox.ApplyChanges();
                            callout.CalloutBox.CurrentMode = CalloutMode.FlatForHitTestOnly;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Grab the data from the step name and comment screen and to the current step.
        /// </summary>
        private void CaptureStepNameAndComment()
        {
            CreateStepNameComment nameStep = GetMainControl() as CreateStepNameComment;
            Invariant.ObjectNotNull(nameStep, "nameStep");

            m_Step.Name = nameStep.StepName;
            m_Step.Instruction = nameStep.StepComment;
            m_StepsList.Items.Add(m_Step);
        }

        /// <summary>
        /// Dispose of the given components
        /// </summary>
        /// <param name="disposing">True for disposing managed code.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Handles the selection of a part
        /// </summary>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            if (m_State == StepStates.CaptureStep)
            {
                SetNextButtonForStepCapture();
            }
            else if (m_State == StepStates.Callout && !m_NextButton.Enabled)
            {
                // Only enables. Once a part has been selected, clearing the selection does not
                // disable Next again.
                m_NextButton.Enabled = m_Context.HierarchyRoot.Collect(
                    NodeCollector.Selector.PartNodes & NodeCollector.Selector.SelectedNodes).Count > 0;
            }
        }

        /// <summary>
        /// Handles the even when the step type changes.
        /// </summary>
        private void OnStepTypeChanged(object sender, EventArgs e)
        {
            SetNextButtonForStepCapture();
        }
        
        /// <summary>
        /// Handles the event when the transition animation keyframes change.
        /// </summary>
        private void OnTransitionAnimationFramesChanged(object sender, EventArgs e)
        {
            SetNextButtonForTransitionAnimation();
        }
        
        /// <summary>
        /// Handles the event when the step needs an animation applied to it.
        /// </summary>
        private void OnUseAnimationChanged(object sender, EventArgs e)
        {
            SetNextButtonForTransitionAnimation();
        }

        /// <summary>
        /// Raised when the add animation step is requested
        /// </summary>
        /// <param name="sender">The sender, typically this class</param>
        /// <param name="e">Any arguments required, typically empty</param>
        private void OnAddStepRequested(object sender, EventArgs e)
        {
            // The CreateStep page only shows in the AddStep state, so this starts the
            // start-animation page.
            OnNextClicked(sender, e);
        }

        /// <summary>
        /// This is called when the cancel button is clicked to abandon a step after it has been created
        /// </summary>
        private void OnCancelClick(object sender, EventArgs e)
        {
            if (MessageBox.Show(JulietApplicationStrings.TaskWizardCancelStep, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
            {
                return;
            }

            if (m_State == StepStates.Callout)
            {
                m_CalloutCreator.EndAddCalloutAction(true, true);
            }

            if (m_Step != null && !m_Task.StepList.Contains(m_Step))
            {
                DeleteStepCallouts(m_Step);
            }

            // StepStates is compared by declaration order. Only states after CaptureStep have run
            // CreateTaskStep and changed the tracked bin and earlier steps.
            if (m_Step != null && m_State > StepStates.CaptureStep)
            {
                UndoPartBinChanges();
            }

            // Pending animations are keyed by StepList.Count, which is the index the abandoned
            // step would have had. Removing them keeps a later Dictionary.Add for the next step
            // from hitting an existing key.
            int stepCount = m_Task.StepList.Count;

            if (m_StartAnimationParameters.ContainsKey(stepCount))
            {
                m_StartAnimationParameters.Remove(stepCount);
            }

            if (m_SuccessAnimationParameters.ContainsKey(stepCount))
            {
                m_SuccessAnimationParameters.Remove(stepCount);
            }

            m_StepName = String.Empty;
            m_StepComment = String.Empty;
            // Reset before ProcessPartChanged, so listeners receive -1 for the add-step page.
            m_CurrentCreateStepPhase = -1;

            if (ProcessPartChanged != null)
            {
                ProcessPartChanged(JulietApplicationStrings.TaskWizardAddStep, JulietApplicationStrings.TaskWizardAddStepDescriptive,
					m_CurrentCreateStepPhase);
            }
 
            DisplayAddStep();
        }

        /// <summary>
        /// Handles the next step in the combination of actions required to create a step
        /// </summary>
        private void OnNextClicked(object sender, EventArgs e)
        {
            // The control is disabled for every branch. The CaptureStep and Callout branches leave
            // it disabled, and OnCalloutSetupCompleted or OnCalloutCreationCompleted re-enable it.
            Enabled = false;

            switch (m_State)
            {
                case StepStates.AddStep:
                    // Runs before the events so listeners receive phase 0.
                    PopulateStartAnimationPage();

                    if (StepCreationStarted != null)
                    {
                        StepCreationStarted();
                    }

                    if (ProcessPartChanged != null)
                    {
						ProcessPartChanged(JulietApplicationStrings.TaskWizardStartAnimationHeader,
							JulietApplicationStrings.TaskWizardStartAnimationDescriptive, m_CurrentCreateStepPhase);
                    }

                    Enabled = true;
                    break;
                case StepStates.StartAnimation:
                    // Must run before PopulateCaptureStepPage replaces the main control, because
                    // the keyframes are read from the SelectTransitionAnimation still shown.
                    StoreAnimationInformation(m_StartAnimationParameters);
                    PopulateCaptureStepPage();

                    if (ProcessPartChanged != null)
                    {
                        ProcessPartChanged(m_StepGroupBox.Text, JulietApplicationStrings.TaskWizardSelectPartDescriptive,
                            m_CurrentCreateStepPhase);
                    }
                    
                    Enabled = true;    
                    break;
                case StepStates.CaptureStep:
                    CreateStepType type = GetMainControl() as CreateStepType;
					// Kept so the next step's CreateStepType page opens with the same type
					// preselected.
					m_CurrentStepType = type.StepType;

					CreateTaskStep();
                    CreateStepFailureCallouts();
                    break;
                case StepStates.Callout:
                    EndCalloutCreation();
                    break;
                case StepStates.SuccessAnimation:
                    // Stored before PopulateStepNameAndComment swaps out the animation control it
                    // reads from.
                    StoreAnimationInformation(m_SuccessAnimationParameters);
                    HideCreatedCallouts();
                    PopulateStepNameAndComment();

                    if (ProcessPartChanged != null)
                    {
                        ProcessPartChanged(m_StepGroupBox.Text, JulietApplicationStrings.TaskWizardStepNameDescriptive,
                            m_CurrentCreateStepPhase);
                    }

                    Enabled = true;
                    break;
                case StepStates.NameAndCommentStep:
                    // Reads the name page before DisplayAddStep disposes it. The list box gets the
                    // step before StepList does, so both keep the same index.
                    CaptureStepNameAndComment();
                    m_Task.StepList.Add(m_Step);
                    DisplayAddStep();
                    // DisplayAddStep does not reset the phase, so it is reset here before the
                    // event fires.
                    m_CurrentCreateStepPhase = -1;

                    if (ProcessPartChanged != null)
                    {
                        ProcessPartChanged(m_StepGroupBox.Text, JulietApplicationStrings.TaskWizardAddStepDescriptive, m_CurrentCreateStepPhase);
                    }

                    Enabled = true;
                    break;
                default:
                    Enabled = true;
                    return;
            }
        }

        /// <summary>
        /// Shows tooltips that inform the user of the animation times for the applied animations
        /// </summary>
        private void OnListBoxMouseMove(object sender, MouseEventArgs e)
        {
            int index = -1;

            if (m_StepsList.ItemHeight != 0)
            {
                // Integer row math. Example: with ItemHeight 13, Y 40 and TopIndex 2, 40 / 13 = 3,
                // so the index is 5. The zero check avoids a DivideByZeroException.
                index = e.Y / m_StepsList.ItemHeight;
                index += m_StepsList.TopIndex;
            }

            if (index >= 0 && index < m_StepsList.Items.Count)
            {
                ITaskStep step = m_StepsList.Items[index] as ITaskStep;
                string partsList = TaskUtilities.GetPartsListString(step);
                string toolTipText = String.Format(ToolTipFormatting, step.Name, step.StepType, partsList);

                if (m_StartAnimationParameters.ContainsKey(index))
                {
                    List<IKeyFrame> keyframes = m_StartAnimationParameters[index];

                    toolTipText += NewLineAndSpaces + String.Format(StartAnimationFormatting, keyframes[0].Time.ToString(),
                        keyframes[keyframes.Count - 1].Time.ToString());
                }

                if (m_SuccessAnimationParameters.ContainsKey(index))
                {
                    List<IKeyFrame> keyframes = m_SuccessAnimationParameters[index];

                    toolTipText += NewLineAndSpaces + String.Format(EndAnimationFormatting, keyframes[0].Time.ToString(),
                        keyframes[keyframes.Count - 1].Time.ToString());
                }

                if (step != null)
                {
                    // SetToolTip is called only when the text changes. The same text returns early
                    // and leaves the tooltip as it is.
                    if (!m_ListBoxToolTip.GetToolTip(m_StepsList).Equals(toolTipText))
                    {
                        m_ListBoxToolTip.SetToolTip(m_StepsList, toolTipText);
                    }
                    else
                    {
                        return;
                    }
                }
            }

            // Reached when the pointer is below the last item; any tooltip shown is hidden.
            m_ListBoxToolTip.Hide(m_StepsList);
        }

        /// <summary>
        /// Enable the Next button if the user is legal.
        /// </summary>
        private void SetNextButtonForStepCapture()
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");

            bool enabled = false;
            Control mainControl = GetMainControl();

            if (mainControl is CreateStepType)
            {
                CreateStepType createStepType = mainControl as CreateStepType;
                enabled = (createStepType.StepType != CreateStepType.StepTypes.None) &&
                    m_Context.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes & 
                    NodeCollector.Selector.SelectedNodes).Count > 0;
            }

            m_NextButton.Enabled = enabled;
        }

        /// <summary>
        /// Add the current stip to the bin with the selected parts and setup all the 
        /// parts movements.
        /// </summary>
        private void CreateTaskStep()
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(m_Task, "m_Task");

            IHierarchyNodeCollection selectedParts = m_Context.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes 
                & NodeCollector.Selector.SelectedNodes);

            CreateStepType createStepType = GetMainControl() as CreateStepType;
            ICollection<ITaskPartsBinData> previousStepEndState;

            switch (createStepType.StepType)
            {
                case CreateStepType.StepTypes.Attach:
                    m_Step = AttachDetachStepCreator.CreateAttachStep(selectedParts, m_Context);
                    
                    // Remove the newly attached parts from the parts bin.
                    foreach (IHierarchyNode node in selectedParts.Values)
                    {
                        // Attached parts leave the tracked bin. Detach adds them without
                        // duplicates, and Selection leaves the bin unchanged.
                        if (node is IHierarchyPartNode && m_PartsInBin.Contains(node as IHierarchyPartNode))
                        {
                            m_PartsInBin.Remove(node as IHierarchyPartNode);
                        }
                    }
                    break;
                case CreateStepType.StepTypes.Detach:
                    m_Step = AttachDetachStepCreator.CreateDetachStep(selectedParts, m_Context);
                    
                    // Add the detached parts to the parts bin.
                    foreach (IHierarchyNode node in selectedParts.Values)
                    {
                        if (node is IHierarchyPartNode && !m_PartsInBin.Contains(node as IHierarchyPartNode))
                        {
                            m_PartsInBin.Add(node as IHierarchyPartNode);
                        }
                    }
                    break;
                case CreateStepType.StepTypes.Selection:
                    m_Step = SelectionStepCreator.CreateSelectionStep(selectedParts, m_Context);
                    break;
                default:
                    throw new ApplicationException("Invalid CreateStepType.StepType given");
            }

            // The type page stays shown, but it no longer drives the Next button.
            createStepType.StepTypeChanged -= OnStepTypeChanged;

            // Order matters. SetStepStartState builds the start state from m_Step.EndState, so the
            // end state must exist first.
            SetStepEndState();
            SetStepStartState();

            // m_Step is not in StepList yet; it is only appended on Finish. So the last listed
            // step is the one before it. For the first step, the task's initial bin snapshot taken
            // in SetUp is used instead.
            previousStepEndState = m_Task.StepList.Count > 0 ? m_Task.StepList[m_Task.StepList.Count - 1].EndPartsBinState : m_Task.InitialPartsBinState;

            // Must run before SetStepPartsBinStartState. It sets m_ZoomedPartsBin, and the start
            // state then copies the camera from the end state's first bin.
            SetStepPartsBinEndState(previousStepEndState);
            SetStepPartsBinStartState(previousStepEndState, selectedParts);
            // Read after SetStepEndState restored the pre-step keyframe, so this reflects the
            // workspace before the step's changes.
            SetStepLockedAssemblies();
        }

        /// <summary>
        /// Sets the end state of the current step as determined by the step's executed actions.
        /// </summary>
        private void SetStepEndState()
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(m_PartsInBin, "m_PartsInBin");
            Precondition.ObjectNotNull(m_Step, "m_Step");

            // Captures the workspace, applies the step's own changes (a deselect for non-selection
            // steps), captures that as the end state, then restores the first keyframe. The
            // workspace therefore ends as it began, and the display lock keeps the in-between
            // state off screen. The finally block unlocks even if a capture throws.
            LockWorkspace(); /* Some of the actions in the step will animate.  Prevent the user from seeing any changes. */

            try
            {
                IKeyFrame startKeyframe = GetWorkspaceKeyFrame();

                // to execute selection step selects part needs to be deleselect else select action won't work
                if (!(m_Step is SelectionStep))
                {
                    m_Context.SelectionController.DeselectAll();
                } 
                IKeyFrame endKeyframe = GetWorkspaceKeyFrame();
                m_Step.EndState = endKeyframe;
                startKeyframe.Invoke();
            }
            finally
            {
                UnlockWorkspace();
            }
        }

        /// <summary>
        /// Sets the start state of the current step.
        /// </summary>
        private void SetStepStartState()
        {
            Precondition.ObjectNotNull(m_Task, "m_Task");
            Precondition.ObjectNotNull(m_Step, "m_Step");
            Precondition.ObjectNotNull(m_Context, "m_Context");

            Invariant.ObjectNotNull(m_Task.StepList, "m_Task.StepList");
            int stepCount = m_Task.StepList.Count;
            IKeyFrame previousStepEnd = m_Task.StepList.Count > 0 ? m_Task.StepList[stepCount - 1].EndState : m_Task.StartState;
            Invariant.ObjectNotNull(m_Context.ActiveConfiguration, "m_Context.ActiveConfiguration");
            Invariant.ObjectNotNull(m_Context.ActiveConfiguration.AnimationManager, "m_Context.ActiveConfiguration.AnimationManager");
            // Needs the host to be an IProducerHost, which SetUp checks. The default start runs
            // from the previous step's end, or the task's StartState for the first step.
            m_Step.StartState = TaskUtilities.BuildDefaultStepStartState(m_Context, (m_Context.Host as IProducerHost).CurrentSession.PartBins, previousStepEnd, m_Step.EndState);
        }

        /// <summary>
        /// Sets the initial locked assemblies on the Task.  With each step's end state it is then possible to 
        /// build the respective locked assemblies based on what has been shown/hidden throughout the task.
        /// </summary>
        private void SetInitialLockedAssemblies()
        {
            Precondition.ObjectNotNull(m_Task, "m_Task");
            m_Task.InitialLockedAssemblies = TaskUtilities.GetCurrentLockedAssemblies(m_Context);
        }

        /// <summary>
        /// Sets the locked assemblies for the current step.
        /// </summary>
        private void SetStepLockedAssemblies()
        {
            Precondition.ObjectNotNull(m_Step, "m_Step");
            m_Step.LockedAssemblies = TaskUtilities.GetCurrentLockedAssemblies(m_Context);
        }

        /// <summary>
        /// Sets the initial state of the parts in the bins on the Task.  With each step's end parts bin state
        /// it is then possible to determine the changes over the steps using 'Detach' steps.
        /// </summary>
        private void SetInitialPartsBinState()
        {
            Precondition.ObjectNotNull(m_Task, "m_Task");
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.Check(m_Context.Host is IProducerHost, "Not Producer");

            List<ITaskPartsBinData> parts = new List<ITaskPartsBinData>();

            // The snapshot follows the session's bin order. The first entry is the bin that later
            // step edits change.
            foreach (ITaskPartsBin bin in (m_Context.Host as IProducerHost).CurrentSession.PartBins)
            {
                parts.Add(bin.CurrentState);
            }

            m_Task.InitialPartsBinState = parts;
        }

        /// <summary>
        /// Sets the start state of the parts in the bins for the current step.
        /// </summary>
        /// <param name="previousStepPartsBinEndState">The parts bin states from the previous step.</param>
        /// <param name="selectedParts">The selected parts.  If this is an attach step these parts should be brought into focus.</param>
        private void SetStepPartsBinStartState(ICollection<ITaskPartsBinData> previousStepPartsBinEndState, IHierarchyNodeCollection selectedParts)
        {
            Precondition.ArgumentNotNull(previousStepPartsBinEndState, "previousStepPartsBinEndState");
            Precondition.ObjectNotNull(m_Step, "m_Step");

            // The start state is a copy of the previous step's end state, so edits here do not
            // change that step.
            this.m_Step.StartPartsBinState = TaskUtilities.CopyPartsBinData(previousStepPartsBinEndState);

            if (IsAttachStep(m_Step))
            {
                Precondition.ArgumentNotNull(selectedParts, "selectedParts");
                TaskPartsBinData binData = null;

                // Only the first start bin receives the attached parts. The foreach casts each
                // item to TaskPartsBinData.
                foreach (TaskPartsBinData data in m_Step.StartPartsBinState)
                {
                    binData = data;
                    break;
                }

                // CreateTaskStep runs SetStepPartsBinEndState first, and that sets
                // m_ZoomedPartsBin. When the flag is already set, the start bin takes the camera
                // of the first end bin so both states show the same view.
                if (!m_ZoomedPartsBin)
                {
                    ITaskPartsBin partsBin = null;

                    foreach (ITaskPartsBin bin in m_Workspace.PartsBins.Bins)
                    {
                        partsBin = bin;
                        break;
                    }

                    SetPartsBinZoom(partsBin, binData);
                    m_ZoomedPartsBin = true;
                }
                else
                {
                    ITaskPartsBinData data = null;

                    foreach (ITaskPartsBinData data2 in m_Step.EndPartsBinState)
                    {
                        data = data2;
                        break;
                    }

                    binData.CameraTransform = data.CameraTransform;
                }

                // The attached parts leave the bin during this step, so they must sit in the bin
                // at its start. UpdatePreviousSteps then adds them to the earlier steps' bins,
                // using the rule there.
                AddPartsToBin(binData, selectedParts);
                UpdatePreviousSteps(selectedParts, true);
            }
        }

        /// <summary>
        /// Add the Hierarchy Part Nodes to the Independent Part Nodes
        /// </summary>
        /// <param name="binData">The actual data for the part bin</param>
        /// <param name="selectedParts">The actual parts the user has selected</param>
        private void AddPartsToBin(ITaskPartsBinData binData, IHierarchyNodeCollection selectedParts)
        {
            Precondition.ArgumentNotNull(binData, "binData");
            Precondition.ArgumentNotNull(selectedParts, "selectedParts");

            // foreach casts each value to IHierarchyPartNode, so selectedParts must hold only part
            // nodes.
            foreach (IHierarchyPartNode part in selectedParts.Values)
            {
                if (!binData.Parts.ContainsKey(part.ID))
                {
                    IMatrix4x4 worldHomeLocation = part.Part.WorldHomeLocation;
                    binData.Parts.Add(part.ID, worldHomeLocation);
                    binData.PartsVisibility.Add(part.ID, true);
                }
            }
        }

		/// <summary>
		/// Updates the end states and start states of the previous steps when creating a new step
		/// </summary>
		/// <param name="targetParts">The parts trying to be updated</param>
		/// <param name="isAddingParts">True to add the parts, false to remove them</param>
        private void UpdatePreviousSteps(IHierarchyNodeCollection targetParts, bool isAddingParts)
        {
            Precondition.ArgumentNotNull(targetParts, "targetParts");

            // Maps each target part to the highest step index whose Parts contains it. The loop
            // walks from the end, and ContainsKey keeps the first hit.
            Dictionary<IHierarchyPartNode, int> lastUsedStep = new Dictionary<IHierarchyPartNode, int>();

            for (int i = m_Task.StepList.Count - 1; i >= 0; i--)
            {
                // This loop casts each value to IHierarchyPartNode as well.
                foreach (IHierarchyPartNode node in targetParts.Values)
                {
                    if (!lastUsedStep.ContainsKey(node) && m_Task.StepList[i].Parts.Contains(node.ID))
                    {
                        lastUsedStep.Add(node, i);
                    }
                }
            }

            for (int i = m_Task.StepList.Count - 1; i >= 0; i--)
            {
                foreach (IHierarchyPartNode hierarchyNode in targetParts.Values)
                {
                    bool foundStepToAddPartTo = false;

                    if (lastUsedStep.ContainsKey(hierarchyNode))
                    {
                        int stepToAddPartTo = lastUsedStep[hierarchyNode];

                        // A part is written into step i only if no step uses it, or if its last
                        // using step comes before i and is not a detach step. Example: with steps
                        // 0-3 and part P last used by attach step 1, steps 2 and 3 get P and steps
                        // 0 and 1 are left as they are. If step 1 were a detach step, no step
                        // would change.
                        if (stepToAddPartTo < i && !IsDetachStep(m_Task.StepList[stepToAddPartTo]))
                        {
                            foundStepToAddPartTo = true;
                        }
                    }
                    else
                    {
                        foundStepToAddPartTo = true;
                    }

                    if (foundStepToAddPartTo)
                    {
                        // Only the first bin of each start and end state is edited. The break
                        // below stops after it.
                        foreach (ITaskPartsBinData targetPartsBinData in m_Task.StepList[i].StartPartsBinState)
                        {
                            if (isAddingParts)
                            {
                                // The ContainsKey check keeps a part that is already present,
                                // along with its stored location. New entries use the part's world
                                // home location and are visible.
                                if (!targetPartsBinData.Parts.ContainsKey(hierarchyNode.ID))
                                {
                                    targetPartsBinData.Parts.Add(hierarchyNode.ID, hierarchyNode.Part.WorldHomeLocation);
                                    targetPartsBinData.PartsVisibility.Add(hierarchyNode.ID, true);
                                }
                            }
                            else
                            {
                                targetPartsBinData.Parts.Remove(hierarchyNode.ID);
                                targetPartsBinData.PartsVisibility.Remove(hierarchyNode.ID);
                            }

                            break; // We only want it added to the first parts bin.
                        }

                        foreach (ITaskPartsBinData targetPartsBinData in m_Task.StepList[i].EndPartsBinState)
                        {
                            if (isAddingParts)
                            {
                                if (!targetPartsBinData.Parts.ContainsKey(hierarchyNode.ID))
                                {
                                    targetPartsBinData.Parts.Add(hierarchyNode.ID, hierarchyNode.Part.WorldHomeLocation);
                                    targetPartsBinData.PartsVisibility.Add(hierarchyNode.ID, true);
                                }
                            }
                            else
                            {
                                targetPartsBinData.Parts.Remove(hierarchyNode.ID);
                                targetPartsBinData.PartsVisibility.Remove(hierarchyNode.ID);
                            }

                            break; // We only want it added to the first parts bin.
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Adds every part from the previous step end states to the step end state of the current step
		/// </summary>
		/// <param name="previousStepPartsBinEndState">The previous steps end state</param>
        private void SetStepPartsBinEndState(ICollection<ITaskPartsBinData> previousStepPartsBinEndState)
        {
            Precondition.ArgumentNotNull(previousStepPartsBinEndState, "previousStepPartsBinEndState");
            Invariant.ObjectNotNull(m_Context, "m_Context");
            Invariant.ObjectNotNull(m_PartsInBin, "m_PartsInBin");
            Invariant.ObjectNotNull(m_Step, "m_Step");
            Invariant.ObjectNotNull(m_Workspace, "m_Workspace");

            ITaskPartsBinData binData = null;

            // Only the first bin is rebuilt from m_PartsInBin. The bins after it are cloned
            // unchanged further down. With no bins, binData stays null.
            foreach (ITaskPartsBinData data in previousStepPartsBinEndState)
            {
                binData = data.Clone(false);
                break;
            }

            if (!m_ZoomedPartsBin)
            {
                ITaskPartsBin partsBin = null;

                foreach (ITaskPartsBin bin in m_Workspace.PartsBins.Bins)
                {
                    partsBin = bin;
                    break;
                }

                SetPartsBinZoom(partsBin, binData);
                m_ZoomedPartsBin = true;
            }

            AttachmentSorter attachmentSorter = new AttachmentSorter(m_Context.PrimaryAttachRelationships);

            // Parts are added in the level order given by AttachmentSorter. Parts already in the
            // previous end bin keep their stored location; new ones get the world home location.
            IList<IHierarchyPartNode> sortedAttachedPartNodes = attachmentSorter.SortByLevel(m_PartsInBin);

            // This should build the path accordingly in most situations.  If there are situations in which it will not
            // build the correct paths, these situations should not be included.

            for (int i = 0; i < sortedAttachedPartNodes.Count; i++)
            {
                IHierarchyPartNode node = sortedAttachedPartNodes[i];

                if (!binData.Parts.ContainsKey(node.ID))
                {
                    IMatrix4x4 worldHomeLocation = node.Part.WorldHomeLocation;

                    binData.Parts.Add(node.ID, worldHomeLocation);
                    binData.PartsVisibility.Add(node.ID, true);
                }
            }

            // After this pass the first bin holds exactly the tracked parts. Example: previous bin
            // {A, B} and m_PartsInBin {B, C} give {B, C}. B keeps its old location and C is placed
            // at home.
            List<string> toRemove = new List<string>();

            foreach (string id in binData.Parts.Keys)
            {
                bool found = false;

                foreach (IHierarchyNode node in m_PartsInBin)
                {
                    if (node.ID == id)
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    toRemove.Add(id);
                }
            }

            foreach (string id in toRemove)
            {
                binData.Parts.Remove(id);

                if (binData.PartsVisibility.ContainsKey(id))
                {
                    binData.PartsVisibility.Remove(id);
                }
            }

            int iterationCount = 0;
            List<ITaskPartsBinData> endParts = new List<ITaskPartsBinData>();
            endParts.Add(binData);

            // The first bin was already cloned into binData, so iteration 0 is skipped here. This
            // avoids adding that bin twice.
            foreach (ITaskPartsBinData data in previousStepPartsBinEndState)
            {
                if (iterationCount != 0)
                {
                    endParts.Add(data.Clone(false));
                }

                iterationCount++;
            }

            this.m_Step.EndPartsBinState = endParts;
        }

        /// <summary>
        /// Can set the Zoom of the Parts Bin camera.
        /// </summary>
        /// <param name="partsBin">The part bin that will have the zoom set.</param>
        /// <param name="binData">The bin data to modify.</param>
        private void SetPartsBinZoom(ITaskPartsBin partsBin, ITaskPartsBinData binData)
        {
            Precondition.ArgumentNotNull(binData, "binData");
            Precondition.ArgumentNotNull(partsBin, "partsBin");

            Rectangle modelBounds = GetModelBounds(partsBin.PartsBinCanvas.TargetWorkspace);
            IViewport viewport = partsBin.PartsBinCanvas.ActiveViewport;
            double currentZoom = partsBin.PartsBinCanvas.ActiveViewport.ActiveCamera.Zoom;

            // Determine how will the window shall be zoomed in. In order to stab in the dark, this assumes that the
            // viewport is the same size as the model bounding rectangle since we only currently zoom in on the model,
            // not the whole viewport.  This makes it easier to determine how much zooming in will be required.
            double desiredZoom = Math.Min((double) viewport.RenderViewport.Size.Width / (double) modelBounds.Width,
                (double) viewport.RenderViewport.Size.Height / (double) modelBounds.Height);

            // The limits are compared against the ratio to the current zoom, but the camera's
            // absolute limit is what gets assigned.
            if ((viewport.ActiveCamera.MaximumZoom / currentZoom) < desiredZoom)
            {
                // Too close
                desiredZoom = viewport.ActiveCamera.MaximumZoom;
            }

            if ((viewport.ActiveCamera.MinimumZoom / currentZoom) > desiredZoom)
            {
                // Too far away
                desiredZoom = viewport.ActiveCamera.MinimumZoom;
            }

            // Scales x and y by 1/desiredZoom. z is left at 1.
            IPoint3D scale = m_Context.N3DFactory.PrimitivesFactory.CreatePoint3D(1d / desiredZoom, 1d / desiredZoom, 1d);

            // Reset and rotate the camera back
            binData.CameraTransform.Set(0, 3, 0);
            binData.CameraTransform.Set(1, 3, 0);
            binData.CameraTransform.Set(2, 3, -10000);
            binData.CameraTransform.AddScaling(scale);
        }

        /// <summary>
        /// Get the rectangle that encompasses the bounds of all the parts
        /// </summary>
        /// <returns>The Bounding rectangle of all the parts</returns>
        private Rectangle GetModelBounds(IFrameworkWorkspace workspace)
        {
            Precondition.ArgumentNotNull(workspace, "workspace");

            IHierarchyBranchNode root = m_Context.ActiveConfiguration.HierarchyDataManager.HierarchyRoot;
            IRect2D bounds = m_Context.N3DFactory.PrimitivesFactory.CreateRect2D();

            // The bounds are the union of every part's rectangle as projected in the given
            // workspace, starting from an empty rectangle.
            foreach (IHierarchyPartNode node in root.Enumerate(NodeCollector.Selector.PartNodes))
            {
                bounds = bounds.Union(workspace.GetBoundingRectangle(node.Part));
            }

            return new Rectangle(bounds.Left, bounds.Top, bounds.Width, bounds.Height);
        }

        /// <summary>
        /// Decide if the given control is ready to continue to animation step.
        /// </summary>
        private void SetNextButtonForTransitionAnimation()
        {
            Precondition.Check(GetMainControl() is SelectTransitionAnimation, "Wrong control");

            if (m_NextButton.InvokeRequired)
            {
                m_NextButton.Invoke(new VoidDelegate(SetNextButtonForTransitionAnimation));
                return;
            }

            // Keyframe events may arrive after the page has moved on, and those are ignored.
            if (m_State != StepStates.StartAnimation && m_State != StepStates.SuccessAnimation)
            {
                return;
            }

            SelectTransitionAnimation animation = GetMainControl() as SelectTransitionAnimation;
            // Next is allowed when no animation is used, or when the source and both end keyframes
            // are chosen.
            m_NextButton.Enabled = !animation.UseAnimation ||
                (animation.SourceAnimation != null && animation.StartKeyFrame != null && animation.EndKeyFrame != null);
        }

        /// <summary>
        /// Pull the animation infromation from the animation screen into the KeyFrame
        /// collection so it can be easilly added to the step
        /// </summary>
        /// <param name="keyframeDictionary">The dictionary that contains the stored animaitons</param>
        private void StoreAnimationInformation(Dictionary<int, List<IKeyFrame>> keyframeDictionary)
        {
            Precondition.ArgumentNotNull(keyframeDictionary, "keyframDictionary");

            SelectTransitionAnimation animation = GetMainControl() as SelectTransitionAnimation;

            // An unused or incomplete animation stores nothing. The step then keeps no start or
            // success animation.
            if (animation == null || animation.StartKeyFrame == null || animation.EndKeyFrame == null
                || !animation.UseAnimation)
            {
                return;
            }

            List<IKeyFrame> keyframeList = new List<IKeyFrame>();
            keyframeList.Add(animation.StartKeyFrame);

            // When start and end share a time, the list holds only the start frame and the middle
            // frames are dropped. The tooltip then shows the same time twice.
            if (animation.StartKeyFrame.Time != animation.EndKeyFrame.Time)
            {
                keyframeList.AddRange(animation.MiddleKeyFrames);
                keyframeList.Add(animation.EndKeyFrame);
            }

            // The key is the index the step will have once appended. For example, a task with 3
            // steps stores under 3. Dictionary.Add throws if that key is already present.
            keyframeDictionary.Add(m_Task.StepList.Count, keyframeList);
            // Leaves the workspace at the animation's final frame, so the next page starts from
            // where the animation ends.
            animation.ApplyKeyframeToWorkspace(keyframeList[keyframeList.Count - 1]);
        }

        /// <summary>
        /// Create the key frame objects and assign them to the animation step
        /// </summary>
        /// <param name="keyFrameDictionary">The keyframe containing the animation informaiton</param>
        /// <param name="startAction">True if the animation needs to be stored as a start action, false if end action</param>
        private void CreateAnimation(Dictionary<int, List<IKeyFrame>> keyFrameDictionary, bool startAction)
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");
            Invariant.ObjectNotNull(m_Task, "m_Task");
            Precondition.ArgumentNotNull(keyFrameDictionary, "keyframeDictionary");

            // Only keys below StepList.Count are turned into animations. The Clear below drops
            // entries for a step that was never appended.
            for (int i = 0; i < m_Task.StepList.Count; i++)
            {
                if (keyFrameDictionary.ContainsKey(i))
                {
                    string uniqueName = String.Empty;

                    if (startAction)
                    {
                        uniqueName = String.Format(NewStartAnimationName, m_Task.Name, m_Task.StepList[i].Name);
                    }
                    else
                    {
                        uniqueName = String.Format(NewSuccessAnimationName, m_Task.Name, m_Task.StepList[i].Name);
                    }
                    
                    // Example: if "Pump - Fit Seal - Start" is taken, this tries "Pump - Fit Seal
                    // - Start 1", then "... 2", and so on.
                    uniqueName = GetUniqueAnimationName(uniqueName);
					IKeyFrameDictionary newAnimation = AnimationCreator.CreateAnimationFromGivenKeyFrames(uniqueName, keyFrameDictionary[i], m_Context);
                    ITaskAction actionToExecute = ActionCollection.WrapInCollectionIfRequired(new PlayAnimationAction(m_Task.StepList[i]) {AnimationID = newAnimation.ID});
                    
                    if (startAction)
                    {
                        // Any existing StartAction or SuccessAction on the step is replaced.
                        m_Task.StepList[i].StartAction = actionToExecute;
                    }
                    else
                    {
                        m_Task.StepList[i].SuccessAction = actionToExecute;
                    }
                }
            }

            keyFrameDictionary.Clear();
        }

        /// <summary>
        /// Checks to see if a given animation name is unique and if not returns 
        /// a unique version of the name.
        /// </summary>
        /// <param name="animationName">The animation name to check for uniqueness</param>
        /// <returns>A unique animation name</returns>
        private string GetUniqueAnimationName(string animationName)
        {
            Precondition.ArgumentNotNull(animationName, "animationName");
            List<string> usedNames = new List<string>();

            foreach (IKeyFrameDictionary keyFrameDictionary in m_Context.ActiveConfiguration.AnimationManager.KeyFrameDictionaries.Values)
            {
                usedNames.Add(keyFrameDictionary.Name);
            }

            int count = 0;
            string returnName = animationName;

            // count starts at 0, so the first suffix tried is 1.
            while (usedNames.Contains(returnName))
            {
                count++;
                returnName = String.Format(UniqueAnimationNameFormatting, animationName, count);
            }

            return returnName;
        }

        /// <summary>
        /// Undo all the changes the Step made to the parts bins.
        /// </summary>
        private void UndoPartBinChanges()
        {
            Invariant.ObjectNotNull(m_Step, "m_Step");
            Invariant.ObjectNotNull(m_Task, "m_Task");

            // Removes this step's parts from the earlier steps' first bins. It then rebuilds the
            // tracked list from the last committed step's first end bin. With no committed steps,
            // the list is left empty.
            UpdatePreviousSteps(m_Step.Parts, false);
            m_PartsInBin.Clear();

            if (m_Task.StepList.Count > 0)
            {
                foreach (ITaskPartsBinData bin in m_Task.StepList[m_Task.StepList.Count - 1].EndPartsBinState)
                {
                    foreach (string id in bin.Parts.Keys)
                    {
                        m_PartsInBin.Add(m_Context.PartManager.GetPart(id).AssociatedHierarchyNode);
                    }

                    break;
                }
            }
        }

		/// <summary>
		/// This method will help you determine the step type by determining if the
		/// step is an attach step or not.
		/// </summary>
		/// <param name="step">The step to perform this test with.</param>
		/// <returns>True if the step is an attach step.</returns>
		private bool IsAttachStep(ITaskStep step)
		{
			Precondition.ArgumentNotNull(step, "step");

			// Steps that are not AttachDetachStep, such as selection steps, are neither attach nor
			// detach.
			if (step is AttachDetachStep)
			{
				AttachDetachStep attachDetachStep = step as AttachDetachStep;

				return attachDetachStep.ActionType == StepType.Attach;
			}

			return false;
		}

        /// <summary>
        /// This method will help you determine the step type by determining if the
        /// step is a detach step or not.
        /// </summary>
        /// <param name="step">The step to perform this test with.</param>
        /// <returns>True if the step is a detach step.</returns>
        private bool IsDetachStep(ITaskStep step)
        {
            Precondition.ArgumentNotNull(step, "step");

            if (step is AttachDetachStep)
            {
                AttachDetachStep detachStep = step as AttachDetachStep;

                return detachStep.ActionType == StepType.Detach;
            }

            return false;
        }

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(StepCreation));
            m_StepsGroup = new GroupBox();
            m_StepsList = new ListBox();
            m_StepGroupBox = new GroupBox();
            m_ControlContainerPanel = new Panel();
            m_CancelStepButton = new Button();
            m_NextButton = new Button();
            m_ListBoxToolTip = new ToolTip(components);
            m_StepsGroup.SuspendLayout();
            m_StepGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_StepsGroup
            // 
            resources.ApplyResources(m_StepsGroup, "m_StepsGroup");
            m_StepsGroup.Controls.Add(m_StepsList);
            m_StepsGroup.Name = "m_StepsGroup";
            m_StepsGroup.TabStop = false;
            // 
            // m_StepsList
            // 
            resources.ApplyResources(m_StepsList, "m_StepsList");
            m_StepsList.FormattingEnabled = true;
            m_StepsList.Name = "m_StepsList";
            m_StepsList.SelectionMode = SelectionMode.None;
            m_StepsList.TabStop = false;
            m_StepsList.MouseMove += OnListBoxMouseMove;
            // 
            // m_StepGroupBox
            // 
            resources.ApplyResources(m_StepGroupBox, "m_StepGroupBox");
            m_StepGroupBox.Controls.Add(m_ControlContainerPanel);
            m_StepGroupBox.Controls.Add(m_CancelStepButton);
            m_StepGroupBox.Controls.Add(m_NextButton);
            m_StepGroupBox.Name = "m_StepGroupBox";
            m_StepGroupBox.TabStop = false;
            // 
            // m_ControlContainerPanel
            // 
            resources.ApplyResources(m_ControlContainerPanel, "m_ControlContainerPanel");
            m_ControlContainerPanel.Name = "m_ControlContainerPanel";
            // 
            // m_CancelStepButton
            // 
            resources.ApplyResources(m_CancelStepButton, "m_CancelStepButton");
            m_CancelStepButton.Name = "m_CancelStepButton";
            m_CancelStepButton.UseVisualStyleBackColor = true;
            m_CancelStepButton.Click += OnCancelClick;
            // 
            // m_NextButton
            // 
            resources.ApplyResources(m_NextButton, "m_NextButton");
            m_NextButton.Name = "m_NextButton";
            m_NextButton.UseVisualStyleBackColor = true;
            m_NextButton.Click += OnNextClicked;
            // 
            // StepCreation
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_StepGroupBox);
            Controls.Add(m_StepsGroup);
            Name = "StepCreation";
            m_StepsGroup.ResumeLayout(false);
            m_StepGroupBox.ResumeLayout(false);
            m_StepGroupBox.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
