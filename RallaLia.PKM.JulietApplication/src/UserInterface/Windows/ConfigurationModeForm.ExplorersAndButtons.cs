/*
 * Keeps the configuration-mode window's docked explorers, toolbars and menus in step with the
 * current workspace, and wires up the event-aware panels, animation objects and task UI manager.
 * InitializeEventAwareComponents creates and registers the panels against m_EventHubKey and ends
 * by calling DockExplorers. CreateTaskUIManager then relies on the task explorer and storyboard
 * panel already existing. The Refresh methods gate controls on a common test: controls not
 * globally disabled, and a workspace whose KnowledgeObjectContext has an ActiveConfiguration.
 * RefreshConfigurationComboBox records whether more than one configuration exists, and
 * RefreshConfigurationButtons reads that flag to enable the switch button. Task changes show or
 * hide the parts bins and apply the task's stored parts-bin width.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;


using RallaLia.Extensibility.Producer;
using RallaLia.PKM.JulietApplication.FileManager;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.JulietApplication.UserInterface.Components;
using RallaLia.PKM.Animation;
using RallaLia.PKM.Animation.UserInterface.Windows.Timeline;
using RallaLia.PKM.Animation.UserInterface.Windows.TreeView;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using RallaLia.PKM.HierarchyTaskLinking.Task.GUI;
using RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard;
using RallaLia.PKM.Events;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.JulietApplication.UserInterface.Windows
{
	/// <summary>
	/// The MainForm is a document based container.
	/// This Form houses a three pane control ( left, center, right ) in which it
	/// displays different explorer controls dependant on the selected state of 
	/// the MainForm.
	/// </summary>
    internal partial class ConfigurationModeForm : MainFormBase
    {
        #region Overrides

        /// <summary>
        /// Dock the explorer windows on the Produce side
        /// </summary>
        protected override void DockExplorers()
        {
            // Only five controls are checked here. The animation explorer, animation timeline and
            // storyboard panel are created in InitializeEventAwareComponents just before it calls
            // this method, so calling it any earlier would dock null controls.
            Invariant.ObjectNotNull( MainDockContainer, "MainDockContainer in DockExplorers" );
            Invariant.ObjectNotNull( m_PartsTreeExplorer, "m_HierarchyExplorer in DockExplorers" );
            Invariant.ObjectNotNull( m_CalloutExplorer, "m_CalloutExplorer in DockExplorers" );
            Invariant.ObjectNotNull( m_PropertiesExplorer, "m_PropertiesExplorer in DockExplorers" );
            Invariant.ObjectNotNull( m_SnapshotExplorer, "m_SnapshotExplorer in DockExplorers" );

            // Right pane
            MainDockContainer.DockControls( new Control[] { m_ViewerTreeExplorer },
                m_ViewerTreeExplorer, DockStyle.Right );

            // Right pane (tabbed)
            MainDockContainer.DockControls( new Control[] { m_PartsTreeExplorer },
                m_PartsTreeExplorer, m_ViewerTreeExplorer, DockStyle.Fill );

            // Right pane
            MainDockContainer.DockControls( new Control[] { m_AnimationExplorer },
                m_AnimationExplorer, m_ViewerTreeExplorer, DockStyle.Bottom );

            // Right pane (tabbed)
            MainDockContainer.DockControls( new Control[] { m_TaskExplorer },
                m_TaskExplorer, m_AnimationExplorer, DockStyle.Fill );

            // Right pane (tabbed)
            MainDockContainer.DockControls( new Control[] { m_CalloutExplorer },
                m_CalloutExplorer, m_TaskExplorer, DockStyle.Fill );

            // Right pane (tabbed)
            MainDockContainer.DockControls( new Control[] { ConstraintsPanel },
                ConstraintsPanel, m_CalloutExplorer, DockStyle.Fill );

            // Right pane (tabbed)
            MainDockContainer.DockControls( new Control[] { m_LinksExplorer },
                m_LinksExplorer, ConstraintsPanel, DockStyle.Fill );

            // Right pane
            MainDockContainer.DockControls( new Control[] { m_PropertiesExplorer },
                m_PropertiesExplorer, m_LinksExplorer, DockStyle.Bottom );

            // Right pane (tabbed)
            MainDockContainer.DockControls( new Control[] { m_SnapshotExplorer },
                m_SnapshotExplorer, m_PropertiesExplorer, DockStyle.Fill );

            // Right pane (tabbed)
            MainDockContainer.DockControls( new Control[] { m_FlowsExplorer },
                m_FlowsExplorer, m_SnapshotExplorer, DockStyle.Fill );

            // Animation Timeline.
            MainDockContainer.DockControls( new Control[] { m_AnimationTimeline },
                m_AnimationTimeline, MainDockContainer.CenterArea, DockStyle.Bottom );

            // Task Timeline and Cluster Summary Page.
            MainDockContainer.DockControls( new Control[] { m_TaskStoryBoardPanel },
                m_TaskStoryBoardPanel, m_AnimationTimeline, DockStyle.Fill );

            // Show the viewer tree explorer and tabbed parts and constraints
            MainDockContainer.ShowControl( m_ViewerTreeExplorer );
            // Only these four are passed to ShowControl here. The storyboard panel is shown later,
            // from OnTaskUIManagerActiveTaskChanged, once a task becomes active.
            MainDockContainer.ShowControl( m_AnimationExplorer );
            MainDockContainer.ShowControl( m_PropertiesExplorer );
            MainDockContainer.ShowControl( m_AnimationTimeline );

            return;
        }

        #endregion Overrides

        #region Event Handling

        private void OnPropertiesCommandButtonClick( object sender, EventArgs e )
        {
            // Opens the properties editor for the viewer tree explorer through the shared event
            // binder.
            m_EventBinder.DisplayPropertiesEditor( m_ViewerTreeExplorer );
        }

        private void OnModelModeCommandButtonClick( object sender, EventArgs e )
        {
            // Delegates the whole switch to the event binder as a single call.
            m_EventBinder.SwitchToModelModeAtomic();
        }

        #endregion Event Handling

        //
        // Producer/Consumer Configuration Mode Specific Command Button Controls
        //
        #region Command Button Controls

	    /// <summary>
        /// Enables or disables all of the Producer command buttons
        /// </summary>
	    public void RefreshConfigurationButtons()
	    {
            // Unlike RefreshWorkspaceButtons, this test also needs the animation-to-task
            // controller to be idle, so every publish and configuration command is disabled while
            // a task is being generated from an animation. m_AnimationToTaskController is created
            // in InitializeEventAwareComponents, so this method must not run before that.
            bool isEnabled = ( (   !AllControlsDisabled ) &&
                                   ( SessionManager.Workspace != null ) &&
                                   ( SessionManager.Workspace.KnowledgeObjectContext != null ) &&
                                   ( SessionManager.Workspace.KnowledgeObjectContext.ActiveConfiguration != null ) &&
                                   ( m_AnimationToTaskController.IsRunning == false ) );


            PublishHTMLCommandButton.Enabled = isEnabled;
			PublishToScorm12CommandButton.Enabled = isEnabled;
			PublishToScorm2004CommandButton.Enabled = isEnabled;
			PreviewConfigurationCommandButton.Enabled = isEnabled;
			PreviewToolStripButton.Enabled = isEnabled;
            BackgroundColorPicker.Enabled = isEnabled;
			BackgroundColorPickerToolStripButton.Enabled = isEnabled;
			ConfigurationManagerCommandButton.Enabled = isEnabled;
			SwitchConfigurationCommandButton.Enabled = isEnabled;
			ConfigurationsComboBox.Enabled = isEnabled;
			ConfigurationManagerToolStripButton.Enabled = isEnabled;

			// Background and start-snapshot buttons additionally need the primary canvas to be
			// active. With isEnabled true but IsPrimaryCanvasActive false, they stay disabled
			// while the rest are enabled.
			BackgroundButton.Enabled = BackgroundToolStripButton.Enabled = isEnabled && IsPrimaryCanvasActive;
            SetStartSnapshotCommandButton.Enabled = SetStartupSnapshotToolStripButton.Enabled = isEnabled && IsPrimaryCanvasActive;

            viewerSettingsToolStripMenuItem.Enabled = isEnabled;

            // This overrides the assignment made a few lines above. m_IsMoreThanOneConfiguration
            // is set by RefreshConfigurationComboBox, so the combo box should be refreshed first
            // for the flag to be current. With exactly one configuration, Count is 1, the flag is
            // false and the switch button stays disabled.
            if ( isEnabled )
            {
                SwitchConfigurationCommandButton.Enabled = m_IsMoreThanOneConfiguration;
            }
		}

		/// <summary>
		/// Refreshes the configuration combo box List to reflect
		/// the changes in configurations. uses Session Manager save and
		/// open events.
		/// </summary>
		/// <param name="sender">sender.</param>
		/// <param name="arguments">SessionManager ConfigurationsEditedEventArguments.</param>
        public void RefreshConfigurationComboBox( Object sender, SessionManager.ConfigurationsEditedEventArguments arguments )
		{
            // Items and text are cleared before any check. If the session, workspace, context or
            // active configuration is missing, the combo box is left empty and
            // m_IsMoreThanOneConfiguration keeps whatever value it had before.
            ConfigurationsComboBox.Items.Clear();

            ConfigurationsComboBox.Text = string.Empty;

			if ( SessionManager != null )
			{
                if ( SessionManager.Workspace != null )
                {
                    Framework.ObjectManagement.KnowledgeObjectContext knowledgeObjectContext =
                        SessionManager.Workspace.KnowledgeObjectContext;

                    if ( knowledgeObjectContext != null )
                    {
                        if ( ( knowledgeObjectContext.ActiveConfiguration != null ) && ( knowledgeObjectContext.ConfigurationsList != null ) )
                        {
                            // Updates the configuration combo box list.
                            System.Collections.Hashtable configurationsList =
                                knowledgeObjectContext.ConfigurationsList;
                            m_IsMoreThanOneConfiguration = configurationsList.Count > 1;

                            string activeConfiguration = String.Empty;
                            // A non-empty name carried in the event arguments wins over the
                            // context's active configuration. For example, Values "Config B"
                            // selects "Config B" even if the context still reports "Config A" as
                            // active.
                            if ( arguments.Values != string.Empty )
                            {
                                activeConfiguration = arguments.Values;
                            }
                            else
                            {
                                activeConfiguration = knowledgeObjectContext.ActiveConfiguration.Name;
                            }
                            // Hashtable.Values enumerates in no defined order, so the combo item
                            // order follows the table rather than the names. If no name matches
                            // activeConfiguration, no item is selected, yet the workspace text is
                            // still set below.
                            foreach ( Framework.DataTransport.ConfigurationProperties configuration in configurationsList.Values )
                            {
                                ConfigurationsComboBox.Items.Add( configuration.Name );
                                if ( configuration.Name.Equals( activeConfiguration ) )
                                {
                                    ConfigurationsComboBox.SelectedItem = configuration.Name;
                                }
                            }

                            // Sets selected workspace text tile to active configuration
                            SessionManager.Workspace.Text = activeConfiguration;
                        }
                    }
                }
			}
        }

        #endregion Command Button Controls        

        #region Drawing/Callout controls

        public void RefreshDrawingToolbar()
        {
            // KLUDGE: In some rare cases, this method is being called
            // when the tool strip is hidden.  This can lead to problems
            // during animation playback.
            if ( !m_ShapeFormattingToolStrip.IsFloating )
            {
                // The shape formatting strip is made floating at its stored location before any
                // button state changes.
                m_ShapeFormattingToolStrip.MakeToolStripFloating( ShapeFormattingToolStripLocation );
            }

            // Every drawing button is disabled first, so any failed condition below leaves the
            // whole palette disabled. Passing the condition re-enables them all and then syncs
            // their checked states.
            CalloutsToolStripButton.Enabled = LineShapeToolStripButton.Enabled =
                BorderLineShapeToolStripButton.Enabled = LineArrowShapeToolStripButton.Enabled =
                RectangleShapeToolStripButton.Enabled = EllipseShapeToolStripButton.Enabled =
                BlockArrowShapeToolStripButton.Enabled = DrawingPenColorToolStripButton.Enabled =
                PenToolStripButton.Enabled = EraserToolStripButton.Enabled =
                ClearToolStripButton.Enabled = false;

            if ( !AllControlsDisabled && ( SessionManager.Workspace != null ) &&
                ( SessionManager.Workspace.KnowledgeObjectContext != null ) &&
                ( SessionManager.Workspace.KnowledgeObjectContext.ActiveConfiguration != null ) )
            {
                CalloutsToolStripButton.Enabled = LineShapeToolStripButton.Enabled =
                    BorderLineShapeToolStripButton.Enabled = LineArrowShapeToolStripButton.Enabled =
                    RectangleShapeToolStripButton.Enabled = EllipseShapeToolStripButton.Enabled =
                    BlockArrowShapeToolStripButton.Enabled = true;

                PenToolStripButton.Enabled = EraserToolStripButton.Enabled =
                    DrawingPenColorToolStripButton.Enabled = ClearToolStripButton.Enabled = true;

                // Enabled state is settled first; this call then sets which button appears
                // pressed.
                RefreshDrawingToolStateButtons();
            }
        }

        public void RefreshDrawingToolStateButtons()
        {
            if ( SessionManager.Workspace != null )
            {
                // CreationMode holds one value, so at most one shape button is checked, and none
                // is checked outside creation interaction mode.
                DrawingUIController controller = SessionManager.Workspace.ShapeController;

                // First, update the graphics palette, if any
                bool inCreationMode =
                    ( controller.InteractionMode == DrawingUIController.InteractionModes.Creation );
                CalloutsToolStripButton.Checked =
                    ( inCreationMode && ( controller.CreationMode == DrawingUIController.DrawingType.Callout ) );
                LineShapeToolStripButton.Checked =
                    ( inCreationMode && ( controller.CreationMode == DrawingUIController.DrawingType.Line ) );
                BorderLineShapeToolStripButton.Checked =
                    ( inCreationMode && ( controller.CreationMode == DrawingUIController.DrawingType.BorderedLine ) );
                LineArrowShapeToolStripButton.Checked =
                    ( inCreationMode && ( controller.CreationMode == DrawingUIController.DrawingType.ArrowLine ) );
                RectangleShapeToolStripButton.Checked =
                    ( inCreationMode && ( controller.CreationMode == DrawingUIController.DrawingType.Rectangle ) );
                EllipseShapeToolStripButton.Checked =
                    ( inCreationMode && ( controller.CreationMode == DrawingUIController.DrawingType.Ellipse ) );
                BlockArrowShapeToolStripButton.Checked =
                    ( inCreationMode && ( controller.CreationMode == DrawingUIController.DrawingType.BlockArrow ) );

                // Second, update the drawing palette, if any
                bool inDrawingMode = SessionManager.Workspace.KnowledgeObjectContext.IsDrawingMode;
                // Pen and eraser compare the same CurrentDrawingTool value, so at most one is
                // checked, and neither is checked unless the context is in drawing mode.
                PenToolStripButton.Checked = ( inDrawingMode &&
                    SessionManager.Workspace.KnowledgeObjectContext.GraphicIndicatorManager.CurrentDrawingTool ==
                    RallaLia.Extensibility.KnowledgeObject.GraphicIndicatorDrawingToolState.Pen );
                EraserToolStripButton.Checked = ( inDrawingMode &&
                    SessionManager.Workspace.KnowledgeObjectContext.GraphicIndicatorManager.CurrentDrawingTool ==
                    RallaLia.Extensibility.KnowledgeObject.GraphicIndicatorDrawingToolState.Eraser );

            }
        }
	
        #endregion Drawing/Callout controls

        /// <summary>
        /// Set up controls for when we are running a free version of the product.  
        /// Marks paid features and shows the up-sell link.
        /// </summary>
        private void SetupForFreeVersion()
        {          
            // Nothing is changed unless the feature flags report the free edition.
            if ( FeatureFlags.Instance.IsFree == false )
            {
                return;
            }

            // The About command text is replaced with the free-edition menu text from the string
            // resources.
            AboutCommandButton.Text = Resources.Strings.JulietApplicationStrings.FreeProducerAboutMenuText;

            m_UpSellLink.Visible = true;

            // Six controls are registered with the paid-feature resource, which the
            // feature-flagged control manager keeps for them. SCORM 1.2 and 2004 publishing appear
            // here as well as being enabled or disabled by RefreshConfigurationButtons.
            FeatureFlaggedControlManager.Instance.Add( this.GoToModelPreparationToolStripMenuItem, global::RallaLia.PKM.JulietApplication.Properties.Resources.Paid_Feature ); 
            FeatureFlaggedControlManager.Instance.Add( this.ExportToLowerResolutionCommandButton, global::RallaLia.PKM.JulietApplication.Properties.Resources.Paid_Feature ); 
            FeatureFlaggedControlManager.Instance.Add( this.ExportDKOCommandButton, global::RallaLia.PKM.JulietApplication.Properties.Resources.Paid_Feature ); 
            FeatureFlaggedControlManager.Instance.Add( this.ExportAnimationMenuItem, global::RallaLia.PKM.JulietApplication.Properties.Resources.Paid_Feature ); 
            FeatureFlaggedControlManager.Instance.Add( this.PublishToScorm12CommandButton, global::RallaLia.PKM.JulietApplication.Properties.Resources.Paid_Feature ); 
            FeatureFlaggedControlManager.Instance.Add( this.PublishToScorm2004CommandButton, global::RallaLia.PKM.JulietApplication.Properties.Resources.Paid_Feature ); 
        }
        #region Properties

        #region Event objects

        /// <summary>
        /// EventHub for thie form.
        /// </summary>
        private EventHub EventHub
        {
            // The hub is looked up on every access by indexing EventHubController.Instance with
            // this form's key. Both the key and the resulting hub are checked for null by the
            // Invariant and Postcondition helpers.
            get
            {
                Object eventHubKey = EventHubKey;
                Invariant.ObjectNotNull( eventHubKey, "eventHubKey" );

                EventHub eventHub = EventHubController.Instance[ EventHubKey ];
                Postcondition.ObjectNotNull( eventHub, "eventHub" );

                return eventHub;
            }
        }

        #endregion Event objects

        #endregion Properties

        #region Methods

        #region Parts bin

        /// <summary>
        /// Cause the parts bin width to change
        /// </summary>
        private void ApplyPartsBinWidth()
        {
            // All three preconditions must hold, so this method is only called when a task is
            // active. OnTaskUIManagerActiveTaskChanged calls it only in its non-null branch.
            Precondition.ObjectNotNull( SessionManager.Workspace, "SessionManager.Workspace" );
            Precondition.ObjectNotNull( m_TaskUIManager.ActiveTask, "m_TaskUIManager.ActiveTask" );
            Precondition.ObjectNotNull( m_PropertiesExplorer.PropertyGridForm, "m_PropertiesExplorer.PropertyGridForm" );

            Workspace workspace = SessionManager.Workspace;
            RallaLia.Extensibility.KnowledgeObject.Tasks.ITask task = m_TaskUIManager.ActiveTask;

            // An InitialPartsBinWidth of -1 means the task stores no width of its own, so the
            // workspace default is used.
            int taskWidth = task.InitialPartsBinWidth;
            int width = ( taskWidth == -1 ) ? workspace.DefaultPartsBinsWidth : taskWidth;

            workspace.ResizeTaskPartsBins( width );

            HierarchyTaskLinking.PartsBin.GUI.TaskPartsBinsContainer container = workspace.PartsBins;

            // After resizing, the container's actual width is written back to the task when the
            // two differ. If the task asked for 300 and the container reports 250, the task's
            // stored width becomes 250. A task using the default (-1) is never written back.
            if ( ( taskWidth != -1 ) && ( container.Width != taskWidth ) )
            {
                task.InitialPartsBinWidth = container.Width;
            }

            // The property grid is refreshed so it shows the width that may have just been written
            // to the task.
            m_PropertiesExplorer.PropertyGridForm.Refresh();
        }

        #endregion Parts bin

        /// <summary>
        /// Refreshes the workspace buttons.
        /// </summary>
        private void RefreshWorkspaceButtons()
        {
            // This is the same gate as the drawing toolbar, without the animation controller check
            // used by RefreshConfigurationButtons.
            bool isEnabled = (!AllControlsDisabled) &&
                             (SessionManager.Workspace != null) &&
                             (SessionManager.Workspace.KnowledgeObjectContext != null) &&
                             (SessionManager.Workspace.KnowledgeObjectContext.ActiveConfiguration != null);

            //
            // Update whether the callouts and extended line drawing menu items can be found.
            //
            m_WorkspaceLineDrawingMenuItem.Enabled =
                m_WorkspaceToolStripSeparator.Enabled =
                m_WorkspaceHideCalloutsMenuItem.Enabled =
                m_WorkspaceShowCalloutsMenuItem.Enabled =
                isEnabled;

            // Visibility and checked state are only updated when enabled. When disabled, the items
            // keep their previous visibility but cannot be used.
            if ( isEnabled )
            {
                Framework.ObjectManagement.KnowledgeObjectContext context = SessionManager.Workspace.KnowledgeObjectContext;
                Invariant.ObjectNotNull( context, "Context is null." );

                //
                // Determine whether the extended line drawing capabilities that the line drawing
                // palette provides are needed.
                //
                bool isExtendedLineDrawingItemVisible =
                    ( context.IsManipulationMode ) || ( context.IsRotationMode ) ||
                    ( context.IsRotateCameraMode ) || ( context.IsMoveCameraMode );
                // The line drawing item is shown only in manipulation, rotation, rotate-camera or
                // move-camera mode.
                m_WorkspaceLineDrawingMenuItem.Visible = isExtendedLineDrawingItemVisible;

                // Initialize whether the extended line drawing palette is enabled.
                m_WorkspaceLineDrawingMenuItem.Checked = context.IsInLineDrawingView;

                // Set whether the callout menu items are visible in the context menu.
                System.Collections.ICollection selectedNodes =
                    context.HierarchyRoot.Collect( Framework.ObjectManagement.HierarchyManagement.NodeCollector.Selector.SelectedNodes & Selector.PartNodes ).Values;

                // Callout menu items appear only in manipulation or rotation mode with at least
                // one collected node. With no nodes collected they are hidden even though they
                // were enabled above.
                bool calloutItemsAreVisible =
                    ( context.IsManipulationMode || context.IsRotationMode ) && selectedNodes.Count > 0;
                m_WorkspaceToolStripSeparator.Visible =
                    m_WorkspaceHideCalloutsMenuItem.Visible =
                    m_WorkspaceShowCalloutsMenuItem.Visible =
                    calloutItemsAreVisible;

                // Initialize whether the callout editing commands can be displayed.
                m_WorkspaceShowCalloutsMenuItem.Enabled = m_EventBinder.CanSetCalloutsVisible( selectedNodes, true );
                // Show and Hide get their own Enabled values, replacing the shared isEnabled
                // assignment made earlier. Each depends on whether the binder can set the selected
                // nodes' callouts to that visibility.
                m_WorkspaceHideCalloutsMenuItem.Enabled = m_EventBinder.CanSetCalloutsVisible( selectedNodes, false );
            }
        }

        #region Event handling

        private void RegisterEvents()
        {
            // Callout editing and visibility events are subscribed first, then animation player
            // and animation selection events. Each handler is added with +=, so calling this
            // method twice would subscribe every handler twice.
            EventRegistrationManager.CalloutEnterEditMode += OnCalloutEnterEditMode;
            EventRegistrationManager.CalloutExitEditMode += OnCalloutExitEditMode;
            EventRegistrationManager.ChangeCalloutVisibility += OnCalloutVisibilityChanged;
            EventRegistrationManager.HideAllCallouts += OnHideAllCallouts;

            EventRegistrationManager.PlayerStateChanged += OnAnimationPlayerStateChanged;
            EventRegistrationManager.AnimationSelected += OnAnimationSelected;
            EventRegistrationManager.ChangePlayerState += OnAnimationChangePlayerState;
            EventRegistrationManager.PlayerTimeChanged += OnAnimationPlayerTimeChanged;
            EventRegistrationManager.AnimationDeleted += OnAnimationDeleted;
        }

        #endregion Event handling

        private void ToggleLineDrawingPalette()
        {
            // willBeVisible is true when the palette is currently hidden, meaning it is about to be
            // shown. The command button's Checked state then matches the palette's new visibility.
            bool willBeVisible = !LineDrawingPalette.Visible;
            if ( willBeVisible )
            {
                LineDrawingPalette.Show( this );
            }
            else
            {
                LineDrawingPalette.Hide();
                // After hiding the palette, input focus is moved back to this form.
                Focus();
            }

            LineDrawingSettingCommandButton.Checked = willBeVisible;
        }

        #region Initialization

        /// <summary>
        /// Initialize event-aware components.
        /// </summary>
        private void InitializeEventAwareComponents()
        {
            Invariant.ObjectNotNull( m_DisplayFramePalette, "m_DisplayFramePalette" );
            // Both palettes and the mobilizer template explorer share OnPaletteWindowClosing as
            // their FormClosing handler.
            m_DisplayFramePalette.RegisterForEventNotification( m_EventHubKey );
            m_DisplayFramePalette.FormClosing += OnPaletteWindowClosing;

            Invariant.ObjectNotNull( LineDrawingPalette, "m_LineDrawingPalette" );
            LineDrawingPalette.RegisterForEventNotification( m_EventHubKey );
            LineDrawingPalette.FormClosing += OnPaletteWindowClosing;

            m_PartsExplosionControl.RegisterForEventNotification( m_EventHubKey );

            Invariant.ObjectNotNull( m_MobilizerTemplateExplorer, "m_MobilizerTemplateExplorer" );
            // Each explorer gets a pane key as Name, a display Text, and registration with the
            // same event hub key. Names from ChildPaneKeys are resource constants, while the links
            // and flows explorers use literal names.
            m_MobilizerTemplateExplorer.Name = Resources.Strings.ChildPaneKeys.MobilizerSettings;
            m_MobilizerTemplateExplorer.Text = "Viewer Settings";
            m_MobilizerTemplateExplorer.RegisterForEventNotification( m_EventHubKey );
            m_MobilizerTemplateExplorer.FormClosing += OnPaletteWindowClosing;

            Invariant.ObjectNotNull( m_CalloutExplorer, "m_CalloutExplorer" );
            m_CalloutExplorer.Name = Resources.Strings.ChildPaneKeys.CalloutExplorer;
            m_CalloutExplorer.Text = "Callouts";
            m_CalloutExplorer.RegisterForEventNotification( m_EventHubKey );

            Invariant.ObjectNotNull( m_LinksExplorer, "m_LinksExplorer" );
            m_LinksExplorer.Name = "LinksExplorer";
            m_LinksExplorer.Text = "Part Links";
            // The links explorer alone sets a TabText ("Links") that is shorter than its title
            // ("Part Links").
            m_LinksExplorer.TabText = "Links";
            m_LinksExplorer.RegisterForEventNotification( m_EventHubKey );

            Invariant.ObjectNotNull( m_FlowsExplorer, "m_FlowsExplorer" );
            m_FlowsExplorer.Name = "FlowsExplorer";
            m_FlowsExplorer.Text = "Flows";

            Invariant.ObjectNotNull( m_PartsTreeExplorer, "m_PartsTreeExplorer" );
            m_PartsTreeExplorer.Name = Resources.Strings.ChildPaneKeys.PartManager;
            m_PartsTreeExplorer.Text = "Attachments";
            m_PartsTreeExplorer.RegisterForEventNotification( m_EventHubKey );

            Invariant.ObjectNotNull( m_ViewerTreeExplorer, "m_ViewerTreeExplorer" );
            m_ViewerTreeExplorer.Name = Resources.Strings.ChildPaneKeys.ViewerTreeExplorer;
            m_ViewerTreeExplorer.Text = "Parts";
            m_ViewerTreeExplorer.RegisterForEventNotification( m_EventHubKey );

            Invariant.ObjectNotNull( m_TaskExplorer, "m_TaskExplorer" );
            m_TaskExplorer.Name = Resources.Strings.ChildPaneKeys.TaskExplorer;
            m_TaskExplorer.Text = "Tasks";
            m_TaskExplorer.RegisterForEventNotification( m_EventHubKey );

            Invariant.ObjectNotNull( m_SnapshotExplorer, "m_SnapshotExplorer" );
            m_SnapshotExplorer.Name = Resources.Strings.ChildPaneKeys.SnapshotExplorer;
            m_SnapshotExplorer.Text = "Snapshots";
            m_SnapshotExplorer.RegisterForEventNotification( m_EventHubKey );

            // The animation manager must exist before the animation explorer and timeline, because
            // both take it in their constructors. It also gets the producer context as its host.
            m_AnimationManager = new AnimationManager( m_EventHubKey );
            m_AnimationManager.ProducerHost = ProducerContext;
            m_AnimationManager.AnimationCreated += OnAnimationCreated;
            m_AnimationManager.AnimationLoading += OnAnimationLoading;
            m_AnimationManager.AnimationLoaded += OnAnimationLoaded;

            m_AnimationExplorer = new AnimationTreeExplorer( m_AnimationManager );
            m_AnimationExplorer.Text = "Animations";
            m_AnimationExplorer.RegisterForEventNotification( m_EventHubKey );
            m_AnimationExplorer.GenerateTaskFromAnimationRequested += OnCreateTaskFromAnimationClicked;

            m_AnimationTimeline = new AnimationTimeline( m_AnimationManager );
            // The timeline title is set to its default first, and then its tab text is set to the
            // same default string.
            SetAnimationTimelineTitleToDefault();
            m_AnimationTimeline.TabText = DefaultAnimationTimelineTitle;
            m_AnimationTimeline.RegisterForEventNotification( m_EventHubKey );

            m_TaskStoryBoardPanel = new TaskStoryBoardPanel();
            m_TaskStoryBoardPanel.Text = StoryBoardTabText;

            // This controller is created here, so RefreshConfigurationButtons and
            // OnTaskUIManagerActiveTaskChanged, which read its IsRunning, depend on this method
            // having run.
            m_AnimationToTaskController = new AnimationToTaskController( ParentForm );
            m_AnimationToTaskController.TaskGenerationCompleted += OnAnimationToTaskCompleted;
            m_AnimationToTaskController.TaskGenerationCanceled += OnAnimationToTaskCanceled;

            // The play, stop and pause toolbar buttons register with the same hub as the
            // explorers.
            PlayToolStripButton.RegisterForEventNotification( m_EventHubKey );
            StopToolStripButton.RegisterForEventNotification( m_EventHubKey );
            PauseToolStripButton.RegisterForEventNotification( m_EventHubKey );

            // Start-state capture items exist for the workspace and for the bins. Only the
            // workspace item wires a flow-visibilities capture handler.
            m_StartStateCaptureWorkspaceItem.CaptureViewClick += OnStartStateWorkspaceCaptureViewClick;
            m_StartStateCaptureWorkspaceItem.CaptureSelectedPartPositionClick +=
                OnStartStateWorkspaceCaptureSelectedPartPositionClick;
            m_StartStateCaptureWorkspaceItem.CaptureSelectedPartVisibilityClick +=
                OnStartStateWorkspaceCaptureSelectedPartVisibilityClick;

            m_StartStateCaptureWorkspaceItem.CaptureFlowVisibilitiesClick +=
                OnStartStateWorkspaceCaptureFlowVisibilitiesClick;

            m_StartStateCaptureBinsItem.CaptureViewClick += OnStartStateBinsCaptureViewClick;
            m_StartStateCaptureBinsItem.CaptureSelectedPartPositionClick +=
                OnStartStateBinsCaptureSelectedPartPositionClick;
            m_StartStateCaptureBinsItem.CaptureSelectedPartVisibilityClick +=
                OnStartStateBinsCaptureSelectedPartVisibilityClick;

            // One item handles specifying a tolerance. The other handles showing start or end
            // tolerance and hiding the tolerance visuals.
            m_SpecifyToleranceItem.ConstraintToleranceItemClick += OnSpecifyToleranceItemClick;
            m_ShowHideToleranceItem.ConstraintStartToleranceItemClick += OnStartToleranceItemClick;
            m_ShowHideToleranceItem.ConstraintEndToleranceItemClick += OnEndToleranceItemClick;
            m_ShowHideToleranceItem.HideConstraintToleranceItemClick += OnHideToleranceItemClick;
            // Docking comes last because DockExplorers needs every explorer, the timeline and the
            // storyboard panel created above.
            DockExplorers();
        }

        /// <summary>
        /// Create the taskUIManager and hook up its events.
        /// </summary>
        private void CreateTaskUIManager()
        {
            // These preconditions require the task explorer and storyboard panel, which
            // InitializeEventAwareComponents creates or checks. This method therefore has to run
            // after it.
            Precondition.ObjectNotNull( m_EventHubKey, "m_EventHubKey" );
            Precondition.ObjectNotNull( m_Host, "m_Host" );
            Precondition.ObjectNotNull( m_TaskExplorer, "m_TaskExplorer" );
            Precondition.ObjectNotNull( m_TaskStoryBoardPanel, "m_TaskStoryBoardPanel" );

            // The task UI manager shares the form's event hub key and host. Its two events drive
            // the task-change and step-selection handlers below.
            m_TaskUIManager = new TaskUIManager( m_EventHubKey, m_Host );
            m_TaskUIManager.ActiveTaskChanged += OnTaskUIManagerActiveTaskChanged;
            m_TaskUIManager.SelectedItemChanged += OnTaskUIManagerSelectedItemChanged;
        }

        private void OnTaskUIManagerSelectedItemChanged( object sender, TaskUIManager.SelectedItemEventArgs args )
        {
            // The handler requires an active task as well as arguments.
            Precondition.ArgumentNotNull( args, "args" );
            Precondition.ObjectNotNull( m_TaskUIManager.ActiveTask, "m_TaskUIManager.ActiveTask" );

            // The selected steps are copied into a new list before being handed to the session
            // manager.
            SessionManager.UpdateTaskStepSelectionDetails( new List<RallaLia.Extensibility.KnowledgeObject.Tasks.ITaskStep>( args.Steps ) );
        }

        private void OnTaskPartsBinWidthChanged( Object sender, EventArgs e )
        {
            // A parts-bin width change re-runs the whole width logic, including its active-task
            // precondition.
            ApplyPartsBinWidth();
        }

        private void OnTaskUIManagerActiveTaskChanged( Object sender, EventArgs e )
        {
            // Tolerance visuals are hidden on every task change, whether a task became active or
            // the active task was cleared.
            HideConstraintToleranceVisuals();

            // An active task shows the parts bins and the storyboard panel, applies the wizard UI
            // state when the animation-to-task controller exists, and finally applies the task's
            // parts-bin width. With no active task, only the bins are hidden.
            if ( m_TaskUIManager.ActiveTask != null )
            {
                SessionManager.Workspace.ShowTaskPartsBins();              

                MainDockContainer.ShowControl( m_TaskStoryBoardPanel );

                if ( m_AnimationToTaskController != null )
                {
                    SetUIForTaskWizard( m_AnimationToTaskController.IsRunning );
                }

                ApplyPartsBinWidth();
            }
            else
            {
                SessionManager.Workspace.HideTaskPartsBins();
            }

            // Preview task is only available while there is an active task.
            m_PreviewTaskMenuItem.Enabled = ( m_TaskUIManager.ActiveTask != null );
        }

        #endregion
        #endregion
    }
}
