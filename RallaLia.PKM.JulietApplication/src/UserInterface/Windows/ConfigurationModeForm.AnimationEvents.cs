/*
 * Keeps the configuration-mode main form in step with docking, palette, animation-player and
 * animation-to-task events by adjusting panels, menus, task parts bins and the timeline caption.
 * When Record is requested, drawing-event handling is suspended on every parts bin of the current
 * session, and it is resumed when the player later reports Stop. Clicking create-task clears the
 * parts bins, starts generation and disables most commands through SetUIForTaskWizard; completion,
 * cancel, Stop and animation selection re-enable them. The two callout methods share
 * m_VisibleCalloutsWhenLeavingKnowledgeMode, so a restore only shows what the matching hide
 * recorded.
 */
namespace RallaLia.PKM.JulietApplication.UserInterface.Windows
{
	#region Using directives

	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Collections.Generic;
	using System.Resources;
	using System.Xml.Serialization;

	using RallaLia.Extensibility;
	using RallaLia.Extensibility.KnowledgeObject.Animations;
	using RallaLia.Extensibility.KnowledgeObject.Tasks;
	using RallaLia.Extensibility.Plugins.Tasks;
	using RallaLia.PKM.Animation;
	using RallaLia.PKM.Animation.UserInterface.Windows.TreeView;
	using RallaLia.PKM.Animation.UserInterface.Windows.Timeline;	
	using RallaLia.PKM.Framework;
	using RallaLia.PKM.Framework.ObjectManagement;
	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.ErrorManagement;
	using RallaLia.PKM.UserInterface;
	using RallaLia.PKM.UserInterface.PropertyGrid;
	using RallaLia.PKM.UserInterface.Controls;
	using RallaLia.PKM.UserInterface.Docking;
	using RallaLia.PKM.JulietApplication.UserInterface.Windows;
	using RallaLia.PKM.JulietApplication.UserInterface.Components.SnapshotTree;
	using RallaLia.PKM.JulietApplication.Resources.Icons;
	using RallaLia.PKM.JulietApplication.Resources.Images;
	using RallaLia.PKM.JulietApplication.Resources.Strings;
	using RallaLia.PKM.Events;
	using RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard;
	using RallaLia.PKM.HierarchyTaskLinking.Task.GUI;
	using RallaLia.PKM.JulietApplication.UserInterface.Components;
	using RallaLia.PKM.HierarchyTaskLinking.PartsBin;

	using RallaLia.Extensibility.KnowledgeObject;
	using RallaLia.Extensibility.KnowledgeObject.Constraint;
	#endregion

	internal partial class ConfigurationModeForm : MainFormBase
	{
        #region Constraints

        /// <summary>
        /// Hides every physical constraint and leaves the other constraints untouched; the primary
        /// display is locked for the loop, and the finally block invalidates and unlocks it even
        /// when the invariant check throws partway through.
        /// </summary>
        private void HideConstraintToleranceVisuals()
        {
            IKnowledgeObjectContext knowledgeObjectContext = SessionManager.Workspace.KnowledgeObjectContext;
            try
            {
                knowledgeObjectContext.PrimaryDisplay.LockDisplay();
                foreach (IConstraint constraint in knowledgeObjectContext.ConstraintManager.AvailableConstraints)
                {
                    if (constraint is IPhysicalConstraint)
                    {
                        // Each physical constraint is required to have visuals registered with the
                        // workspace before it is hidden.
                        Invariant.Check(SessionManager.Workspace.HasConstraintVisuals(constraint), "constraint without visuals");
                        constraint.Visible = false;
                    }
                }
            }
            finally
            {
                knowledgeObjectContext.PrimaryDisplay.Invalidate();
                knowledgeObjectContext.PrimaryDisplay.UnlockDisplay();
            }
        }

        #endregion

		#region OnClosing

		/// <summary>
		/// Turns a user's click on a palette's close box into hiding it: the matching menu item is
		/// unchecked, the menu's own visibility handler runs, and the close is cancelled so the
		/// form instance survives. Closes for any other reason, and forms with no matching menu
		/// item, proceed normally.
		/// </summary>
		private void OnPaletteWindowClosing(object sender, FormClosingEventArgs arguments)
		{
			if (arguments.CloseReason != CloseReason.UserClosing)
			{
				return;
			}

            Precondition.Argument(sender is Form, "sender");

			Form form = (Form)sender;

			ToolStripMenuItem visibilityMenuItem = FindVisibilityMenuItemForForm( form );

			if (visibilityMenuItem != null)
			{
				// Unchecked first, so the shared click handler receives the item already
				// unchecked, as if the user had cleared it from the menu.
				visibilityMenuItem.Checked = false;

				HandlePaletteVisibilityMenuItemClick(visibilityMenuItem, form);

				arguments.Cancel = true;
			}
		}

		/// <summary>
		/// Maps a palette form to the menu item that toggles it by reference comparison; any other
		/// form yields null, which lets the close go ahead.
		/// </summary>
		private ToolStripMenuItem FindVisibilityMenuItemForForm(Form form)
		{
			if (form == m_DisplayFramePalette)
			{
				return DisplayFrameCommandButton;
			}

			if (form == LineDrawingPalette)
			{
				return LineDrawingSettingCommandButton;
			}

			if (form == m_MobilizerTemplateExplorer)
			{
				return viewerSettingsToolStripMenuItem;
			}

			return null;
		}

		#endregion

		#region Task explorer event handling

		/// <summary>
		/// Keeps the task parts bins in step with the selected docked panel: the task explorer and
		/// story board restore and show them, while the animation explorer, snapshot explorer and
		/// timeline save their state and hide them. Nothing happens before session, workspace and
		/// parts bins exist, or while panels are being reset.
		/// </summary>
		private void OnDockableControlSelected(object sender, ControlEventArgs e)
		{
			if (null != SessionManager
				&& null != SessionManager.Workspace
				&& null != SessionManager.Workspace.PartsBins
				&& !IsResettingPanels)
			{
				Invariant.ObjectNotNull(m_EventBinder, "m_EventBinder");
				// Selecting an explorer also docks its companion panel into view if hidden: the
				// story board for tasks, the timeline for animations.
				if (e.Control == m_TaskExplorer)
				{
					if (!m_TaskStoryBoardPanel.Visible)
					{
						this.MainDockContainer.ShowControl(m_TaskStoryBoardPanel);
					}
					m_EventBinder.RestorePartsBinState(false);
					SessionManager.Workspace.ShowTaskPartsBins();
				}
				else if (e.Control == m_AnimationExplorer)
				{
					if (!m_AnimationTimeline.Visible)
					{
						this.MainDockContainer.ShowControl(m_AnimationTimeline);
					}
					// State is saved only while the bins are visible, so a second hide in a row
					// keeps the state saved by the first.
					if (SessionManager.Workspace.PartsBinVisible)
					{
						m_EventBinder.SavePartsBinState();
					}
					SessionManager.Workspace.HideTaskPartsBins();
				}
                else if (e.Control == m_TaskStoryBoardPanel)
                {
                    m_EventBinder.RestorePartsBinState(false);
                    SessionManager.Workspace.ShowTaskPartsBins();
                }
                else if ((e.Control == m_SnapshotExplorer) || (e.Control == m_AnimationTimeline))
                {
                    if (SessionManager.Workspace.PartsBinVisible)
                    {
                        m_EventBinder.SavePartsBinState();
                    }
                    SessionManager.Workspace.HideTaskPartsBins();
                }
            }
        }

		#endregion

		#region OnAnimationChangePlayerState

		/// <summary>
		/// On a request to Record, LockDisplay is raised on the hub for m_EventHubKey, every bin of
		/// the current session suspends drawing-event handling, and UnlockDisplay is raised in
		/// finally even if a bin throws. Other requested states are ignored here.
		/// </summary>
		private void OnAnimationChangePlayerState(object sender, RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.ChangePlayerState.Arguments args)
		{
			if (args.ValueObject.PlayerState == PlayerState.Record)
			{
				EventHub hub = EventHubController.Instance[m_EventHubKey];
				hub.Events[typeof(RallaLia.PKM.Framework.Events.LockDisplay)].Invoke(this, null);
				try
				{
					foreach( ITaskPartsBin bin in m_Host.CurrentSession.PartBins )
					{
						bin.SuspendDrawingEventsHandling();
					}
				}
				finally
				{
					hub.Events[typeof(RallaLia.PKM.Framework.Events.UnlockDisplay)].Invoke(this, null);
				}
			}
		}

		#endregion

		#region OnAnimationPlayerStateChanged

		/// <summary>
		/// Record docks the animation explorer into view; Play raises ToggleAllControls with false;
		/// Stop resets the animation menu, re-syncs the wizard UI and resumes drawing on every
		/// parts bin, undoing the suspension made when Record was requested. Any other state
		/// changes nothing.
		/// </summary>
		private void OnAnimationPlayerStateChanged(object sender, RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.PlayerStateChanged.Arguments args)
		{
			if (args.ValueObject.NewState == PlayerState.Record)
			{
				this.MainDockContainer.ShowControl(m_AnimationExplorer);
				AnimationToolStripMenuItem.Enabled = true;
			}
			else if (args.ValueObject.NewState == PlayerState.Play)
			{
				// Raised through the form's EventHub property rather than a hub looked up by key.
				EventHub.Events[typeof(RallaLia.PKM.Framework.Events.ToggleAllControls)]
								.Invoke(this,
										new RallaLia.PKM.Framework.Events.ToggleAllControls.Arguments(new RallaLia.PKM.Framework.Events.ToggleAllControls.Arguments.Values(false)));

				AnimationToolStripMenuItem.Enabled = true;
			}
			else if (args.ValueObject.NewState == PlayerState.Stop)
			{
				ResetAnimationMenu();

                // Re-enable the TaskAutoGeneration tool strip if it was disabled.
                if (m_AnimationToTaskController != null)
                {
                    // Passing IsRunning keeps the commands disabled while a generation run is
                    // still in progress and re-enables them otherwise.
                    SetUIForTaskWizard(m_AnimationToTaskController.IsRunning);
                }

                foreach (ITaskPartsBin bin in m_Host.CurrentSession.PartBins)
				{
					bin.ResumeDrawingEventsHandling();
				}
          
            }
		}

		#endregion

		#region OnAnimationPlayerTimeChanged

		/// <summary>
		/// Responds to individual animation playback time changes.
		/// </summary>
		private void OnAnimationPlayerTimeChanged(object sender, RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.PlayerTimeChanged.Arguments args)
		{
			// it is possible for this event to fire after we exit and the
			// animation manager is disposed.
			if (m_AnimationManager == null || m_AnimationManager.Engine == null)
			{
				return;
			}
			
			// The caption shows the new playback position against the animation's length.
			SetAnimationTimelineTitle(args.ValueObject.NewTime);
		}

		#endregion

		#region OnAnimationDeleted

		private void OnAnimationDeleted(object sender, RallaLia.PKM.Animation.Events.AnimationDeleted.Arguments args)
		{
			// After a deletion the caption is rebuilt at zero, falling back to the default title
			// when no current animation remains.
			SetAnimationTimelineTitle(TimeSpan.Zero);
		}

		#endregion

		#region OnAnimationLoading

		/// <summary>
		/// The caption is reset at zero before the null check, so even a null load clears the
		/// previous position.
		/// </summary>
		private void OnAnimationLoading(object sender, IKeyFrameDictionary animation)
		{
			SetAnimationTimelineTitle(TimeSpan.Zero);
			if (animation == null)
			{
				return;
			}

			// make timeline visible
			this.MainDockContainer.ShowControl(m_AnimationTimeline);

			// Update repaints pending invalid areas at once, so the docked timeline appears before
			// loading continues.
			this.Update();
		}

		#endregion

		#region OnAnimationLoaded

		private void OnAnimationLoaded(object sender, IKeyFrameDictionary animation)
		{
			SetAnimationTimelineTitle(TimeSpan.Zero);
		}

		#endregion

		#region Animation title

		/// <summary>
		/// Builds the caption from AnimationTimelineTitleFormat with four arguments: the current
		/// animation's name, the given time, its length, and NotLoadedText when the timeline
		/// reports the animation not loaded, empty otherwise. With no manager, engine or current
		/// animation, the default title is used instead.
		/// </summary>
		private void SetAnimationTimelineTitle(TimeSpan time)
		{
			if (m_AnimationManager == null || m_AnimationManager.Engine == null || m_AnimationManager.Engine.CurrentKeyFrameDictionary == null)
			{
				SetAnimationTimelineTitleToDefault();
				return;
			}
			
		    IKeyFrameDictionary animation = m_AnimationManager.Engine.CurrentKeyFrameDictionary;
		    bool isLoaded = m_AnimationTimeline.IsAnimationLoaded(animation);
            m_AnimationTimeline.Text = string.Format(
											AnimationTimelineTitleFormat,
											animation.Name,
											TimespanToString(time),
											TimespanToString(animation.Length),
                                            isLoaded ? string.Empty : NotLoadedText);
		}

		private void SetAnimationTimelineTitleToDefault()
		{
			m_AnimationTimeline.Text = DefaultAnimationTimelineTitle;
		}

		/// <summary>
		/// Passes minutes, seconds and tenths to TimeFormat; 1 min 5.437 s gives 1, 5 and 4, since
		/// 437 / 100 is integer division. TimeSpan.Minutes is only the 0–59 component, so 1 h 2 min
		/// is passed as 2 minutes.
		/// </summary>
		private string TimespanToString(TimeSpan time)
		{
			return string.Format(TimeFormat,
								time.Minutes,
								time.Seconds,
								time.Milliseconds / 100);
		}

		#endregion

		#region OnAnimationSelected

		/// <summary>
		/// A newly selected animation resets the animation menu and re-syncs the wizard commands
		/// with the controller.
		/// </summary>
		private void OnAnimationSelected(object sender, RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.AnimationSelected.Arguments args)
		{
			ResetAnimationMenu();
            
            // Re-enable the TaskAutoGeneration tool strip if it was disabled.
            if(m_AnimationToTaskController != null)
            {
                SetUIForTaskWizard(m_AnimationToTaskController.IsRunning);
            }
		}

		#endregion

        #region OnAnimationCreated

        /// <summary>
        /// A created animation is added to the explorer only when the explorer exists; otherwise
        /// the event is ignored.
        /// </summary>
        private void OnAnimationCreated(object sender, IKeyFrameDictionary animation)
        {
            if(m_AnimationExplorer != null)
            {
                m_AnimationExplorer.AddAnimation(animation);
            }
        }

        #endregion

        #region AnimationToTask Event Handlers

        /// <summary>
        /// Starts animation-to-task generation: clears all parts from the workspace parts bins,
        /// invalidates each bin's canvas and the primary display so the emptied contents redraw,
        /// begins generation for the workspace, then disables the conflicting commands. Controller,
        /// session manager and workspace must be set.
        /// </summary>
        private void OnCreateTaskFromAnimationClicked(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_AnimationToTaskController, "m_AnimationToTaskController");
            Precondition.ObjectNotNull(SessionManager, "SessionManager");
            Precondition.ObjectNotNull(SessionManager.Workspace, "Workspace");

            // Clear existing tasks
            SessionManager.Workspace.PartsBins.RemoveAllParts();

            foreach (ITaskPartsBin bin in SessionManager.Workspace.PartsBins.Bins)
            {
                bin.PartsBinCanvas.Display.Invalidate();
            }

            SessionManager.Workspace.KnowledgeObjectContext.PrimaryDisplay.Invalidate();

            // Begin creating new task
            m_AnimationToTaskController.BeginGenerateTask(SessionManager.Workspace);

            // Disable menus associated with task generation
            SetUIForTaskWizard(true);            
        }

        /// <summary>
        /// A null task is ignored. With show true, commands are re-enabled and the task explorer is
        /// docked into view before the task is added; with show false the task is added without
        /// touching the commands.
        /// </summary>
        private void OnAnimationToTaskCompleted(object sender, ITask task, bool show)
        {
            Precondition.ObjectNotNull(m_TaskExplorer, "m_TaskExplorer");

            if(task != null)
            {
                if(show)
                {
                    // Enable tool strips that were disabled at the start of task generation.
                    SetUIForTaskWizard(false);

                    // Show the task explorer.
                    this.MainDockContainer.ShowControl(m_TaskExplorer);
                }

                // Add task to task explorer
                m_TaskExplorer.AddTask(task, show);
            }
        }

        /// <summary>
        /// Cancellation reported by the controller only re-enables the commands.
        /// </summary>
        private void OnAnimationToTaskCanceled(object sender, EventArgs e)
        {SetUIForTaskWizard(false);}        

        /// <summary>
        /// Cancels from the form side and re-enables the commands; does nothing when no controller
        /// exists.
        /// </summary>
        private void CancelAnimationToTaskWizard()
        {
            if(m_AnimationToTaskController != null)
            {
                m_AnimationToTaskController.Cancel();

                SetUIForTaskWizard(false);
            }
        }

        /// <summary>
        /// The chained assignments give every listed control the same value, the inverse of
        /// wizardIsShown, so both groups are disabled together while generation runs and enabled
        /// together afterwards.
        /// </summary>
        private void SetUIForTaskWizard(bool wizardIsShown)
        {
            BackgroundButton.Enabled = BackgroundColorPicker.Enabled =
            BackgroundColorPickerToolStripButton.Enabled =
            BackgroundToolStripButton.Enabled =
            configurationToolStripMenuItem.Enabled =
            ConfigurationManagerCommandButton.Enabled =
            ConfigurationToolStrip.Enabled =
            ExportToCommandBar.Enabled =
            ExportToLowerResolutionCommandButton.Enabled =
            ExportDKOCommandButton.Enabled =
            LabelEditorCommandButton.Enabled =
            LabelEditorToolStripButton.Enabled =
            PartsManagerCommandButton.Enabled =
            PropertiesCommandButton.Enabled =
            PublishCommandButton.Enabled =
            PublishHTMLCommandButton.Enabled =
            PublishToScorm12CommandButton.Enabled =
            PublishToScorm2004CommandButton.Enabled =
            SaveAsCommandButton.Enabled =
            SwitchConfigurationCommandButton.Enabled =
            TasksCommandButton.Enabled =
            taskStoryboardToolStripMenuItem.Enabled =
            UndoCommandButton.Enabled =
            UndoToolStripButton.Enabled =
            viewerSettingsToolStripMenuItem.Enabled =
            m_TaskStoryBoardPanel.Enabled =
                !wizardIsShown;

            FileCommandBar.Enabled =
            FileToolStrip.Enabled =
            OpenCommandButton.Enabled =
            OpenToolStripButton.Enabled =
            ExitCommandButton.Enabled =
            CloseCommandButton.Enabled =
            SaveCommandButton.Enabled =
            SaveToolStripButton.Enabled =
                GoToModelPreparationToolStripMenuItem.Enabled =
                m_TasksMenuItem.Enabled =
                !wizardIsShown;

            // A full refresh follows only on re-enabling, after the wizard ends.
            if (!wizardIsShown)
            {
                this.RefreshAll();
            }
        }

        #endregion

        private void ActivateTaskExplorer()
        {            
            // Docks the task explorer into view.
            this.MainDockContainer.ShowControl(m_TaskExplorer);
        }

        #region Callouts

        /// <summary>
        /// Records each visible, undisposed callout and hides them all with one
        /// ChangeCalloutVisibility event mapping each to false; the list is cleared first so
        /// entries from an earlier hide do not build up.
        /// </summary>
        private void HideAllCalloutsAndSaveStateBeforeEnteringModelMode()
        {
            m_VisibleCalloutsWhenLeavingKnowledgeMode.Clear();

            Dictionary<ICallout, bool> visibilityDictionary = new Dictionary<ICallout, bool>();
            KnowledgeObjectContext context = SessionManager.Workspace.KnowledgeObjectContext;
            foreach (ICallout callout in context.CalloutManager.Callouts)
            {
                if (!callout.IsDisposed && callout.IsVisible)
                {
                    m_VisibleCalloutsWhenLeavingKnowledgeMode.Add(callout);
                    visibilityDictionary.Add(callout, false);
                }
            }

            EventHub hub = EventHubController.Instance[SessionManager.EventHubKey];
            hub.Events[typeof(RallaLia.PKM.Framework.Events.ChangeCalloutVisibility)].Invoke(this,
                                                               new RallaLia.PKM.Framework.Events.ChangeCalloutVisibility.Arguments(new RallaLia.PKM.Framework.Events.ChangeCalloutVisibility.Arguments.Values(visibilityDictionary)));
        }

        /// <summary>
        /// Shows again the callouts recorded by the hide, skipping any disposed since, then clears
        /// the list so a second restore raises an empty event. The event is raised even when
        /// nothing was recorded.
        /// </summary>
        private void RestoreVisibleCalloutsAfterLeavingModelMode()
        {
            Dictionary<ICallout, bool> visibilityDictionary = new Dictionary<ICallout, bool>();
            foreach (ICallout callout in m_VisibleCalloutsWhenLeavingKnowledgeMode)
            {
                if (!callout.IsDisposed)
                {
                    visibilityDictionary.Add(callout, true);
                }
            }

            EventHub hub = EventHubController.Instance[SessionManager.EventHubKey];
            Precondition.ObjectNotNull(hub, "hub");
            hub.Events[typeof(RallaLia.PKM.Framework.Events.ChangeCalloutVisibility)].Invoke(this,
                                                               new RallaLia.PKM.Framework.Events.ChangeCalloutVisibility.Arguments(new RallaLia.PKM.Framework.Events.ChangeCalloutVisibility.Arguments.Values(visibilityDictionary)));
            m_VisibleCalloutsWhenLeavingKnowledgeMode.Clear();
        }

        #endregion

		#region IContainer implementation

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose( bool disposing )
		{
			// The designer's component container is released only on explicit disposal; the base
			// disposal always runs.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
	}
}
