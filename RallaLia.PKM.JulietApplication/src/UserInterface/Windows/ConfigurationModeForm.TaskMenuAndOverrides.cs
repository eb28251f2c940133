/*
 * Handles the configuration-mode window's animation and task menu commands, and the overrides that
 * move the form into and out of this mode and keep its menus, buttons, palettes and cursor in line
 * with the open workspace. Animation commands either change key frames on the animation engine
 * between suspend and resume events on the event hub, or publish a request event for other code to
 * handle. Task commands check that m_EventBinder exists, bring the task explorer forward, and pass
 * m_TaskUIManager to the binder. FinishLoadingForm creates the binder and the publishing managers,
 * so it must run before any task handler fires. HideMode saves state that ShowMode later restores,
 * including the parts-bin visibility in m_WasBinVisible and the binder's configuration-mode data.
 */
using System;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.Animation;
using RallaLia.PKM.Animation.Events;
using RallaLia.PKM.Animation.Export.Exporters.AVI;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.HierarchyTaskLinking.Task.GUI;
using RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard;
using RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard.ContextMenus;
using RallaLia.PKM.JulietApplication.FileManager;
using RallaLia.PKM.JulietApplication.Publishing;
using RallaLia.PKM.JulietApplication.UserInterface.Components;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.SCORM;
using RallaLia.PKM.UserInterface.Docking.Toolbar;
using Action = System.Action;

namespace RallaLia.PKM.JulietApplication.UserInterface.Windows
{
    internal partial class ConfigurationModeForm : MainFormBase
	{
        #region Animation

        /// <summary>
        /// Captures the current view in all of the selected key frames.
        /// </summary>
        private void OnViewCaptureWorkspaceInKeyFrameClick(object sender, EventArgs e)
        {
            // Both checks come before the delegate is built, so the capture never starts without
            // an animation manager and explorer.
            Invariant.ObjectNotNull(m_AnimationManager, "m_AnimationManager");
            Invariant.ObjectNotNull(m_AnimationExplorer, "m_AnimationExplorer");
            // The capture is wrapped so that, if the timeline had focus when the command was
            // chosen, it gets focus back after the key frames are updated.
            ExecuteWhileRetainingTimelineFocus(
                delegate
                {
                	// The selection is read inside the delegate, so it reflects the key frames
                	// selected when the capture actually runs.
                	var selectedKeyFrames = m_AnimationExplorer.SelectedKeyFrames;
                    var eventHub = EventHub;
                    // Event handling on the hub is suspended for the duration of the camera update
                    // and resumed straight after, so the update runs as one step instead of
                    // triggering handlers as each key frame changes.
                    eventHub.Events[typeof(RallaLia.PKM.Framework.Events.SuspendHandling)].Invoke(this, null);
                    m_AnimationManager.Engine.UpdateKeyFrameCamera(selectedKeyFrames);
                    eventHub.Events[typeof(RallaLia.PKM.Framework.Events.ResumeHandling)].Invoke(this, null);
                });
        }

        /// <summary>
        /// Captures the current part positions in all of the selected key frames.
        /// </summary>
        private void OnPartPositionCaptureWorkspaceInKeyFrameClick(object sender, EventArgs e)
        {
            Invariant.ObjectNotNull(m_AnimationManager, "m_AnimationManager");
            Invariant.ObjectNotNull(m_AnimationExplorer, "m_AnimationExplorer");
            ExecuteWhileRetainingTimelineFocus(
                delegate
                {
                    var selectedKeyFrames = m_AnimationExplorer.SelectedKeyFrames;
                    // The same suspend, update, resume pairing as the camera capture, applied here
                    // to part transforms in the selected key frames.
                    var engine = EventHub;
                    engine.Events[typeof(RallaLia.PKM.Framework.Events.SuspendHandling)].Invoke(this, null);
                    m_AnimationManager.Engine.UpdateKeyFramePartsTransform(selectedKeyFrames);
                    engine.Events[typeof(RallaLia.PKM.Framework.Events.ResumeHandling)].Invoke(this, null);
                });
        }

        #region Animation menu
        private void OnExportAnimationClick(object sender, EventArgs e)
        {
            // The form does not export anything itself; it publishes a request on the event hub
            // that names AVIExporter as the exporter type to use.
            EventHub.Events[typeof (AnimationExportRequested)].Invoke(this, 
                new AnimationExportRequested.Arguments(new AnimationExportRequested.Arguments.Values(typeof(AVIExporter))));
        }

        private void OnAnimationReverseCreateClick(object sender, EventArgs e)
        {
            Invariant.ObjectNotNull(m_AnimationManager, "m_AnimationManager");
            // The animation to reverse is taken from the engine's current key frame dictionary,
            // not from the explorer's selection.
            var selectedAnimation = m_AnimationManager.Engine.CurrentKeyFrameDictionary.ID;
            EventHub.Events[typeof(CreateReverseAnimation)].Invoke(this,
                new CreateReverseAnimation.Arguments(new CreateReverseAnimation.Arguments.Values(selectedAnimation)));
        }

        private void OnDeleteAnimationClick(object sender, EventArgs e)
        {
            // The delete request carries empty values, so which animation is deleted is decided by
            // whoever handles the event.
            EventHub.Events[typeof(InitializeDeleteAnimation)].Invoke(this,
                new InitializeDeleteAnimation.Arguments(new InitializeDeleteAnimation.Arguments.Values()));
        }
        #endregion
        #endregion

        #region Task

        #region StartState

        /// <summary>
        /// Shows start state
        /// </summary>
        private void OnStartStateShowItemClick(object sender, EventArgs e)
        {
            // Every task handler below follows this pattern: check the binder, activate the task
            // explorer, then hand the task UI manager to one binder call.
            Precondition.ObjectNotNull(m_EventBinder, "m_EventBinder");
            ActivateTaskExplorer();
            m_EventBinder.ShowTaskStepState(m_TaskUIManager, StepStateType.Start);
        }

        /// <summary>
        /// Captures the start state with all bins and the workspace.
        /// </summary>
        private void OnStartStateCaptureAllItemClick(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_EventBinder, "m_EventBinder");
            ActivateTaskExplorer();
            // The workspace start state is captured only when the parts-bin capture returns true,
            // so if that capture reports false the workspace part of the start state is left as it
            // was.
            if (m_EventBinder.CaptureTaskStepStartPartsBinAll(m_TaskUIManager))
            {
                m_EventBinder.CaptureTaskStepStartWorkspaceAll(m_TaskUIManager);
            }
        }

        private void OnStartStateWorkspaceCaptureViewClick(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_EventBinder, "m_EventBinder");
            ActivateTaskExplorer();
            m_EventBinder.CaptureTaskStepStartWorkspaceView(m_TaskUIManager);
        }

        private void OnStartStateWorkspaceCaptureSelectedPartPositionClick(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_EventBinder, "m_EventBinder");
            ActivateTaskExplorer();
            m_EventBinder.CaptureTaskStepStartWorkspaceSelectedPartPosition(m_TaskUIManager);
        }

        private void OnStartStateWorkspaceCaptureSelectedPartVisibilityClick(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_EventBinder, "m_EventBinder");
            ActivateTaskExplorer();
            m_EventBinder.CaptureTaskStepStartWorkspaceSelectedPartVisibility(m_TaskUIManager);
        }

        private void OnStartStateWorkspaceCaptureFlowVisibilitiesClick(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_EventBinder, "m_EventBinder");
            ActivateTaskExplorer();
            m_EventBinder.CaptureTaskStepStartWorkspaceFlowStateReferences(m_TaskUIManager);
        }

        private void OnStartStateBinsCaptureViewClick(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_EventBinder, "m_EventBinder");
            ActivateTaskExplorer();
            m_EventBinder.CaptureTaskStepStartPartsBinView(m_TaskUIManager);
        }

        private void OnStartStateBinsCaptureSelectedPartPositionClick(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_EventBinder, "m_EventBinder");
            ActivateTaskExplorer();
            m_EventBinder.CaptureTaskStepStartPartsBinSelectedPartPosition(m_TaskUIManager);
        }

        private void OnStartStateBinsCaptureSelectedPartVisibilityClick(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_EventBinder, "m_EventBinder");
            ActivateTaskExplorer();
            m_EventBinder.CaptureTaskStepStartPartsBinSelectedPartVisibility(m_TaskUIManager);
        }

        private void OnStartStateSetStartAnimationItemClick(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_EventBinder, "m_EventBinder");
            ActivateTaskExplorer();
            // Passing true stores the current key frames as the step's start animation; the
            // end-state handler passes false for the success animation.
            m_EventBinder.SetCurrentKeyFramesAsAnimation(m_TaskUIManager, true);
        }

        private void OnStartStateClearAllItemClick(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_EventBinder, "m_EventBinder");
            ActivateTaskExplorer();
            m_EventBinder.ClearTaskStepStartStateAll(m_TaskUIManager);
        }

        #endregion

        #region EndState

        /// <summary>
        /// Shows end state
        /// </summary>
        private void OnEndStateShowItemClick(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_EventBinder, "m_EventBinder");
            ActivateTaskExplorer();
            m_EventBinder.ShowTaskStepState(m_TaskUIManager, StepStateType.End);
        }

        private void OnEndStateCaptureAllItemClick(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_EventBinder, "m_EventBinder");
            ActivateTaskExplorer();
            // Unlike the start state, which captures bins and workspace in two calls, capturing
            // the whole end state is a single recapture of the task step.
            m_EventBinder.ReCaptureTaskStep(m_TaskUIManager);
        }

        private void OnEndStateSetSuccessAnimationItemClick(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_EventBinder, "m_EventBinder");
            ActivateTaskExplorer();
            m_EventBinder.SetCurrentKeyFramesAsAnimation(m_TaskUIManager, false);
        }

        private void OnEditQuestionItemClick(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_EventBinder, "m_EventBinder");
            ActivateTaskExplorer();
            m_EventBinder.EditQuestionStep(m_TaskUIManager);
        }

        #endregion

        private void OnSpecifyToleranceItemClick(object sender, ConstraintToleranceMenuItems.ConstraintToleranceItemClickEventArgs e)
        {
            // The event arguments are checked because the target constraint is read from them.
            Precondition.ArgumentNotNull(e, "event arguments");
            Precondition.ObjectNotNull(m_EventBinder, "m_EventBinder");
            ActivateTaskExplorer();
            m_EventBinder.SpecifyConstraintTolerance(m_TaskUIManager, e.TargetConstraint);
        }

        private void OnStartToleranceItemClick(object sender, ConstraintToleranceMenuItems.ConstraintToleranceItemClickEventArgs e)
        {
            Precondition.ArgumentNotNull(e, "event arguments");
            Precondition.ObjectNotNull(m_EventBinder, "m_EventBinder");
            ActivateTaskExplorer();
            // The boolean picks which tolerance is shown: true here for the start tolerance, false
            // in the end-tolerance handler.
            m_EventBinder.ShowConstraintTolerance(m_TaskUIManager, e.TargetConstraint, true);
        }

        private void OnEndToleranceItemClick(object sender, ConstraintToleranceMenuItems.ConstraintToleranceItemClickEventArgs e)
        {
            Precondition.ArgumentNotNull(e, "event arguments");
            Precondition.ObjectNotNull(m_EventBinder, "m_EventBinder");
            ActivateTaskExplorer();
            m_EventBinder.ShowConstraintTolerance(m_TaskUIManager, e.TargetConstraint, false);
        }

        private void OnHideToleranceItemClick(object sender, ConstraintToleranceMenuItems.ConstraintToleranceItemClickEventArgs e)
        {
            Precondition.ArgumentNotNull(e, "event arguments");
            Precondition.ObjectNotNull(m_EventBinder, "m_EventBinder");
            ActivateTaskExplorer();
            m_EventBinder.HideConstraintTolerance(m_TaskUIManager, e.TargetConstraint);
        }

        private void OnStepPropertiesItemClick(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_EventBinder, "m_EventBinder");
            ActivateTaskExplorer();
            // Null is passed as the second argument, so the properties are shown for whatever the
            // binder treats as the current step.
            m_EventBinder.ShowTaskStepProperties(m_TaskUIManager, null);
        }

        private void OnCreateDuplicateTaskItemClick(object sender, EventArgs unused)
        {
            // Here the binder call runs first and the task explorer is activated afterwards, the
            // reverse of the step handlers above.
            Invariant.ObjectNotNull(m_EventBinder, "m_EventBinder");
            m_EventBinder.CreateDuplicateTask(m_TaskUIManager);
            ActivateTaskExplorer();
        }

        private void OnCombineTasksItemClicked(object sender, EventArgs unused)
        {
            Invariant.ObjectNotNull(m_EventBinder, "m_EventBinder");
            m_EventBinder.CombineTasks(m_TaskUIManager);
            ActivateTaskExplorer();
        }

        #endregion


        /// <summary>
        /// Executes the specified action while maintaining focus on the animation timeline
        /// if the timeline has focus.
        /// </summary>
        /// <param name="action">The action.</param>
        private void ExecuteWhileRetainingTimelineFocus(Action action)
		{
            // Focus is sampled before the action runs; a null timeline means focus is never
            // restored.
            bool keepFocus = (m_AnimationTimeline != null && m_AnimationTimeline.ContainsFocus);
            action();
            if (keepFocus)
            {
                // Re-establish focus in the case that the animator was launched from the timeline.
                m_AnimationTimeline.Focus();
	        }
	    }

        protected override void OnCloseCommandButtonClick(object sender, EventArgs e)
        {
            // Any running animation-to-task wizard is cancelled before the base close runs, and
            // the configuration combo box is refreshed only after the close has finished.
            CancelAnimationToTaskWizard();
            base.OnCloseCommandButtonClick(sender, e);

            RefreshConfigurationComboBox(this, new SessionManager.ConfigurationsEditedEventArguments(string.Empty));
        }

		/// <summary>
		/// Finish loading any additional Form contents.
		/// </summary>
		protected internal override void FinishLoadingForm()
		{
			// The base form loads first, then the event-aware components and the task UI manager
			// are created before the binder, which receives this form.
			base.FinishLoadingForm();
			InitializeEventAwareComponents();
			
			// request the task controller to be created.
			CreateTaskUIManager();

			// The binder and both publishing managers are built on the same event hub key, so they
			// all share this form's event hub.
			m_EventBinder = new ConfigurationFormEventBinder(this, m_EventHubKey);
			m_PublishingManager = new PublishingManager((m_EventHubKey));
			m_ScormManager = new SCORMPublishingManager((m_EventHubKey));

            // From here on, any edit to the session's configurations refreshes the combo box
            // through this handler.
            SessionManager.ConfigurationsEdited += RefreshConfigurationComboBox;
			SessionManager.MobilizerSettings = m_MobilizerTemplateExplorer;

            WorkspaceContextMenu = m_WorkspaceContextMenuStrip;
			
			// hide the pen drawing toolstrip
			PenDrawingToolStrip.Visible = false;

			// Events are registered only after the binder, managers and context menu exist, so
			// handlers never see them unset.
			RegisterEvents();
            ConstraintsPanel.SetProducerMode(Producer.Modes.ConfigurationMode, null);
		}

		/// <summary>
		/// Hide Form mode.
		/// </summary>
		public override void HideMode(bool isUndo)
		{
            // The mode-exit steps need a workspace with a shape controller; without one, none of
            // them run and m_WasBinVisible keeps its earlier value.
            if (SessionManager != null && SessionManager.Workspace != null && SessionManager.Workspace.ShapeController != null)
            {
                ExitDrawingMode();                

                // Store the parts visibility, and hide the parts bin when exiting the section..
                m_WasBinVisible = SessionManager.Workspace.PartsBinVisible;
                SessionManager.Workspace.HideTaskPartsBins();

                // Hide the callouts. Callouts drawn in model mode should not be able to be manipulated.
                HideAllCalloutsAndSaveStateBeforeEnteringModelMode();
                SessionManager.Workspace.SetModelMode(true);
            }

			// The callout toolstrip is hidden while a callout box is in edit mode; ShowMode shows
			// it again if that box is still set.
			if (m_CalloutBoxInEditMode != null)
			{
                ChangeCalloutToolStripIsVisible(false);
			}
				
			// The binder saves its configuration-mode data before the base form hides the mode;
			// ShowMode restores it after the base form shows the mode, mirroring this order.
			m_EventBinder.SaveConfigModeData(isUndo);
			base.HideMode(isUndo);
		}

		/// <summary>
		/// Show the Form mode.
		/// </summary>
		public override void ShowMode(bool isUndo)
		{
			Workspace workspace = SessionManager.Workspace;

            // The display is locked while the mode is set up and unlocked in the finally block
            // under the same condition, so lock and unlock stay paired even if a step in between
            // throws.
            if (workspace != null && workspace.KnowledgeObjectContext != null && workspace.KnowledgeObjectContext.PrimaryCanvas != null)
            {
                workspace.KnowledgeObjectContext.PrimaryDisplay.LockDisplay();
            }

			try
			{
				if (workspace != null)
				{
					KnowledgeObjectContext context = workspace.KnowledgeObjectContext;
					Invariant.ObjectNotNull(context, "context in workspace");

                    // This flag is cleared once used, so the combo box is synced to the active
                    // configuration's name only the first time the mode is shown after such a file
                    // open.
                    if (m_FileOpenedInModelEdit)
                    {
                        RefreshConfigurationComboBox(this, new SessionManager.ConfigurationsEditedEventArguments(context.ActiveConfiguration.Name));
                        m_FileOpenedInModelEdit = false;
                    }

					// Constraints are hidden each time the mode is entered.
					context.ConstraintManager.ConstraintsVisible = false;
					UpdateCurrentMode();

					// changing the background
					context.ActiveViewport.SetNewColorBackGround(context.ActiveViewport.GetColorBackground());

					// Enable the editing of callouts.
					workspace.SetModelMode(false);

                    // Restore visibility of all callouts in model mode.
                    RestoreVisibleCalloutsAfterLeavingModelMode();
                                       
                    // Uses the visibility HideMode stored: bins that were visible when the mode
                    // was left are shown again, while hidden ones stay hidden.
                    if (m_WasBinVisible)
					{
						workspace.ShowTaskPartsBins();
					}
				}

				// The base form is shown before the binder restores its data, the mirror of
				// HideMode's order.
				base.ShowMode(isUndo);				
				m_EventBinder.RestoreConfigModeData(isUndo);
			}
			finally
			{
                if (workspace != null
                    && workspace.KnowledgeObjectContext != null
                    && workspace.KnowledgeObjectContext.PrimaryCanvas != null)
				{
                    workspace.KnowledgeObjectContext.PrimaryDisplay.UnlockDisplay();
				}
			}

			// The viewer tree is always docked; then either the task explorer is shown (bins
			// visible) or the animation explorer and timeline are shown (bins hidden or no
			// workspace).
			MainDockContainer.ShowControl(m_ViewerTreeExplorer);
            if (workspace != null && workspace.PartsBinVisible)
			{
				MainDockContainer.ShowControl(m_TaskExplorer);
			}
			else
			{
				MainDockContainer.ShowControl(m_AnimationExplorer);
                MainDockContainer.ShowControl(m_AnimationTimeline);
			}

            // A callout box still in edit mode gets its toolstrip back, attached to that same box.
            if (m_CalloutBoxInEditMode != null)
            {
                m_CalloutToolStripWindow.SetAssociatedCalloutBox(m_CalloutBoxInEditMode);
                ChangeCalloutToolStripIsVisible(true);
            }

			// The animation menu is reset last, after the mode and its panels are in place.
			ResetAnimationMenu();
		}

		/// <summary>
		/// Called when the context state has changed.
		/// </summary>
		/// <remarks>
		/// This is used to determine whether the mouse is in a drawing mode, as well as
		/// setting the cursor.
		/// </remarks>
		protected override void OnContextStateChanged(object sender, ContextStateChanged.Arguments arguments)
		{
			var context = arguments.ValueObject.Context;

			// While all controls are disabled the shape tool is left alone, but the base handler
			// still runs in every case.
			if (!AllControlsDisabled)
			{
				DrawingUIController shapeController = SessionManager.Workspace.ShapeController;

                // The shape tool state is cleared only in creation mode, and not when the context
                // is manipulating callouts or drawing 2D lines, since those modes also use
                // creation mode but must not reset the drawing flags.
                if (shapeController != null && shapeController.InteractionMode == DrawingUIController.InteractionModes.Creation &&
					// callout manipulation is essentially the same as drawing mode, but should not affect the drawing flags.
					!context.IsCalloutManipulationMode && 
					// similarly, for 2d line drawing mode
					!context.Is2DLineDrawingMode
					)
				{
					ClearShapeToolState();
				}
			}

		    base.OnContextStateChanged(sender, arguments);
		}

        internal override void FileOpened()
        {
            base.FileOpened();
            // After a file opens, the configuration combo box and the line drawing palette are
            // refreshed on top of the base handling.
            RefreshConfigurationComboBox(this, new SessionManager.ConfigurationsEditedEventArguments(string.Empty));
            LineDrawingPalette.RefreshDetailValue();
        }

        #region Context Event handlers

        protected override void OnConfigurationLoaded(object sender, ConfigurationLoaded.Arguments arguments)
        {
            // The base handler runs first, then the display frame palette is pointed at the new
            // workspace.
            base.OnConfigurationLoaded(sender, arguments);

            m_DisplayFramePalette.SetWorkspace(SessionManager.Workspace);
			
            // The task UI manager is bound to the task explorer, the workspace's parts bins and
            // the storyboard panel, then reset, and the bins start hidden after each load.
            if (m_TaskUIManager != null)
            {
				m_TaskUIManager.Initialize(m_TaskExplorer, SessionManager.Workspace.PartsBins, m_TaskStoryBoardPanel);
				m_TaskUIManager.Reset();
				SessionManager.Workspace.HideTaskPartsBins();
				m_TaskUIManager.PartsBinsContainer.ResizePartsBin += OnTaskPartsBinWidthChanged;
			}

			// Selects the first combo box item whose displayed text equals the active
			// configuration's name; if none match, the current selection is kept.
			foreach (object item in ConfigurationsComboBox.Items)
			{
				var configName = ConfigurationsComboBox.ComboBox.GetItemText(item);
                if (configName == SessionManager.Workspace.KnowledgeObjectContext.ActiveConfiguration.Name)
				{
					ConfigurationsComboBox.SelectedItem = item;
					break;
				}
			}
            // Shape selection changes in the newly loaded workspace are routed to this form.
            SessionManager.Workspace.ShapeController.SelectionChanged += OnShapeControllerSelectionChanged;

			// The binder is told about the load only after the task UI manager has been set up
			// above.
			m_EventBinder.OnConfigurationLoaded();
			
            ResetAnimationMenu();

            // Callouts are enabled on every load, and the callout toolstrip is given the loaded
            // context.
            SessionManager.Workspace.KnowledgeObjectContext.CalloutManager.EnableCallouts();
            m_CalloutToolStripWindow.Context = arguments.ValueObject.Context;
        }

        /// <summary>
        /// Undoes what OnConfigurationLoaded set up: the palette loses its workspace, the task UI
        /// manager is uninitialized, and the callout toolstrip drops its context and box.
        /// </summary>
        protected override void OnContextClosed(object sender, ContextClosed.Arguments arguments)
        {
            base.OnContextClosed(sender, arguments);
            m_DisplayFramePalette.SetWorkspace(null);

            if (m_TaskUIManager != null)
            {
                m_TaskUIManager.Uninitialize();
            }

            SetAnimationTimelineTitleToDefault();
            m_CalloutToolStripWindow.Context = null;
            m_CalloutToolStripWindow.SetAssociatedCalloutBox(null);
            // The saved visible callouts are cleared so they cannot be restored into the next
            // context.
            m_VisibleCalloutsWhenLeavingKnowledgeMode.Clear();
        }

        #endregion

        protected override void InitializeMergedControls()
        {
            // Each configuration-mode toolstrip is set to merge into the matching shared strip
            // before the base form merges its controls.
            m_ToolStripLayout.SetMergeParent(ConfigurationMainMenu, MainMenu);
            m_ToolStripLayout.SetMergeParent(ConfigurationFileToolStrip, FileToolStrip);
            m_ToolStripLayout.SetMergeParent(ConfigurationEditToolStrip, EditToolStrip);
            m_ToolStripLayout.SetMergeParent(ConfigurationViewToolstrip, ViewToolStrip);    
            base.InitializeMergedControls();
        }

		#region On Click Events
		protected override void OnContextViewClick(object sender, EventArgs e)
		{
			// The cursor is refreshed after the base handler so it matches the view state that
			// handler set.
			base.OnContextViewClick(sender, e);
			RefreshStateCursor();
		}

		protected override void OnZoomOnRegionClick(object sender, EventArgs e)
		{
			base.OnZoomOnRegionClick(sender, e);
			RefreshStateCursor();
		}

		public override void OnMoveWorldClick(object sender, EventArgs e)
		{
			base.OnMoveWorldClick(sender, e);
			// Choosing a move or rotate tool clears any active shape tool so the two cannot stay
			// active together; the buttons and cursor are then refreshed to match.
			ClearShapeToolState();
			RefreshDrawingToolStateButtons();
			RefreshStateCursor();
		}

		public override void OnRotateWorldClick(object sender, EventArgs e)
		{
			base.OnRotateWorldClick(sender, e);
			ClearShapeToolState();
			RefreshDrawingToolStateButtons();
			RefreshStateCursor();
		}

		public override void OnMovePartClick(object sender, EventArgs e)
		{
			base.OnMovePartClick(sender, e);
			ClearShapeToolState();
			RefreshDrawingToolStateButtons();
			RefreshStateCursor();
		}

		public override void OnRotatePartClick(object sender, EventArgs e)
		{
			base.OnRotatePartClick(sender, e);
			ClearShapeToolState();
			RefreshDrawingToolStateButtons();
			RefreshStateCursor();
		}
		#endregion

		public override void RefreshAll()
		{
			// Nothing is refreshed once the form is disposed or while all controls are disabled.
			if (!IsDisposed && !AllControlsDisabled)
			{
				base.RefreshAll();

				RefreshUndoRedoList();
				RefreshConfigurationButtons();
				RefreshDrawingToolbar();

                // The workspace buttons need a knowledge object context, so they are skipped when
                // no workspace or context is loaded.
                if (SessionManager != null &&
                    SessionManager.Workspace != null &&
                    SessionManager.Workspace.KnowledgeObjectContext != null )
                {
                    RefreshWorkspaceButtons();
                }
			}
		}

		public override void ToggleAllControls(bool enable)
		{
			base.ToggleAllControls(enable);
			// The line drawing palette follows the enable flag directly, while callouts are
			// enabled or disabled only when a context is loaded.
			LineDrawingPalette.Enabled = enable;
			if (SessionManager.Workspace != null && SessionManager.Workspace.KnowledgeObjectContext != null)
			{
				if (enable)
				{
					SessionManager.Workspace.KnowledgeObjectContext.CalloutManager.EnableCallouts();
				}
				else
				{
					SessionManager.Workspace.KnowledgeObjectContext.CalloutManager.DisableCallouts();
				}
			}
		}

		public override void RefreshFileButtons(bool contextModified)
		{
			base.RefreshFileButtons(contextModified);

            // For example, with a context loaded but a canvas other than the primary one active,
            // the export, load-order and properties buttons are enabled while the image, snapshot
            // and startup-state buttons are not.
            var havePrimaryDisplayContext = !AllControlsDisabled && SessionManager.Workspace != null && SessionManager.Workspace.KnowledgeObjectContext != null;

			SaveAsImageCommandButton.Enabled = 
			    ResetToStartupSnapshotToolStripButton.Enabled = 
			    RefreshStartupStateCommandButton.Enabled = havePrimaryDisplayContext && IsPrimaryCanvasActive;

            SetPartLoadingOrderCommandButton.Enabled =
                ExportToLowerResolutionCommandButton.Enabled =
                ExportDKOCommandButton.Enabled = havePrimaryDisplayContext;

		    PropertiesCommandButton.Enabled = havePrimaryDisplayContext;
		}

		public override void RefreshViewButtons()
		{
			base.RefreshViewButtons();

            var haveContext = !AllControlsDisabled && SessionManager.Workspace != null && SessionManager.Workspace.KnowledgeObjectContext != null;

			XrayViewStateButton.Enabled = 
			    XrayViewToolStripButton.Enabled = 
			    DisplayFrameCommandButton.Enabled =
			    LineDrawingViewToolstripButton.Enabled =
			    LineDrawingViewStateButton.Enabled = haveContext && IsPrimaryCanvasActive;

			LabelEditorCommandButton.Enabled =
			    LabelEditorToolStripButton.Enabled = haveContext;

			PartsExplosionToolStripDropDownButton.Enabled = haveContext && IsPrimaryCanvasActive;

			// The Checked state mirrors the palette's visibility even when no context is loaded.
			DisplayFrameCommandButton.Checked = m_DisplayFramePalette.Visible;

			if (SessionManager.Workspace != null && SessionManager.Workspace.KnowledgeObjectContext != null)
			{
				// The check marks are only updated when a context exists; otherwise they keep
				// their previous state.
				XrayViewStateButton.Checked = XrayViewToolStripButton.Checked = SessionManager.Workspace.KnowledgeObjectContext.IsInXRayView;
				LineDrawingViewToolstripButton.Checked = LineDrawingViewStateButton.Checked =
					SessionManager.Workspace.KnowledgeObjectContext.IsInLineDrawingView;
			}
		}

		public override void RefreshUndoRedoList()
		{
			base.RefreshUndoRedoList();

            // Undo and redo are forced off while a callout box is being edited or the primary
            // canvas is inactive; otherwise the state set by the base method stands.
            if (m_CalloutBoxInEditMode != null || !IsPrimaryCanvasActive)
			{
				UndoCommandButton.Enabled =
				RedoCommandButton.Enabled =
				UndoToolStripButton.Enabled =
				RedoToolStripButton.Enabled = false;
			}
		}

		public override void RefreshPalettes()
		{
			base.RefreshPalettes();

			if (SessionManager != null)
			{
				// The && short-circuits, so the context is only read for its line drawing view
				// when a workspace and context exist.
				var enablePalettes = !AllControlsDisabled && SessionManager.Workspace != null && SessionManager.Workspace.KnowledgeObjectContext != null;
				LineDrawingPalette.SetPaletteEnabledState(enablePalettes && SessionManager.Workspace.KnowledgeObjectContext.IsInLineDrawingView);
			}
		}

		protected override System.Windows.Forms.Cursor FindStateCursor(RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext context)
		{
			// The checks set a precedence: callout manipulation, then 2D line drawing, then
			// drawing, then flow manipulation, and the base cursor last; for example, a context in
			// both drawing and flow mode gets the pen or eraser cursor.
			if (context.IsCalloutManipulationMode)
			{
				return ProducerCursors.Callouts;
			}

			if (context.Is2DLineDrawingMode)
			{
				return ProducerCursors.Crosshair;
			}

			if (context.IsDrawingMode)
			{
				// Any drawing tool other than the pen gets the eraser cursor.
				return context.GraphicIndicatorManager.CurrentDrawingTool == GraphicIndicatorDrawingToolState.Pen
					? ProducerCursors.Pen
					: ProducerCursors.Eraser;
			}

            if (context.IsFlowManipulationMode)
            {
                return ProducerCursors.AppendFlowVertex;
            }
            
            return base.FindStateCursor(context);
		}

		#region Event Handlers
		protected override void OnFilterPopupDropdownOpening(object sender, EventArgs unused)
		{
		    base.OnFilterPopupDropdownOpening(sender, unused);
            // The checks short-circuit, so the context is never read when no workspace or context
            // exists.
            var enableState = !AllControlsDisabled
                && SessionManager.Workspace != null
                && SessionManager.Workspace.KnowledgeObjectContext != null
                && SessionManager.Workspace.KnowledgeObjectContext.ActiveConfiguration != null;

			// High-speed and enhanced-quality rendering can only be chosen when a configuration is
			// active and neither line drawing view nor X-ray view is on.
			HighSpeedStateButton.Enabled =
				EnhancedQualityStateButton.Enabled =  enableState
                    && !SessionManager.Workspace.KnowledgeObjectContext.IsInLineDrawingView
                    && !SessionManager.Workspace.KnowledgeObjectContext.IsInXRayView;
		}
		#endregion
    }
}
