/*
 * Runs the drawing and callout tools of the configuration-mode main window. Pen, eraser, callout
 * and shape toolbar buttons put the workspace's KnowledgeObjectContext into drawing mode or put
 * its ShapeController into a creation mode. Selection changes decide whether the shape formatting
 * strip or the floating callout tool window is shown. m_PreviousState is the shared state between
 * these tools. SwitchShapeTool saves the context state when a shape tool is chosen.
 * ExitDrawingMode restores it once the controller raises DrawingCreated, and ClearShapeToolState
 * drops it when the pen or eraser takes over. Callout visibility, property and edit-mode events
 * keep the callout window, the undo/redo list and the workspace rendering in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.Producer;
using RallaLia.Extensibility.Producer.UserInterfaces;
using RallaLia.PKM.Animation;
using RallaLia.PKM.Animation.UserInterface.Buttons;
using RallaLia.PKM.Animation.UserInterface.Windows.Timeline;
using RallaLia.PKM.Animation.UserInterface.Windows.TreeView;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Help;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
using RallaLia.PKM.Framework.UserInterface;
using RallaLia.PKM.Framework.UserInterface.PartsExplosion;
using RallaLia.PKM.HierarchyTaskLinking.Task.GUI;
using RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard;
using RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard.ContextMenus;
using RallaLia.PKM.JulietApplication.Events;
using RallaLia.PKM.JulietApplication.Publishing;
using RallaLia.PKM.JulietApplication.UserInterface.Components;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.CalloutStyles;
using RallaLia.PKM.SCORM;
using RallaLia.PKM.UserInterface.Docking.Toolbar;
using RallaLia.PKM.JulietApplication.UserInterface.Components.PartsTree;
using RallaLia.PKM.JulietApplication.UserInterface.Components.Flows;
using RallaLia.PKM.JulietApplication.UserInterface.Components.SnapshotTree;
using RallaLia.PKM.ErrorManagement;
using RallaLia.PKM.DialogManagement;
using RallaLia.PKM.JulietApplication.UserInterface.Components.HierarchyTree;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Flows.Producer;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.JulietApplication.UserInterface.Windows
{
    /// <summary>
    /// This is the Configuration Mode MainForm of Producer.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Can't break this big class into pieces for now.")]
    internal partial class ConfigurationModeForm : MainFormBase
    {
        /// <summary>
        /// Handle to the bin explorer visible flag before hide parts and animations
        /// </summary>
        protected bool m_WasBinVisible;

        private bool m_IsMoreThanOneConfiguration;
        /// <summary>
        /// The callout box currently being edited. OnCalloutEnterEditMode sets it and
        /// OnCalloutExitEditMode resets it to null, and each of them refreshes the undo/redo list
        /// after the change.
        /// </summary>
        private ICalloutBoxUserInterface m_CalloutBoxInEditMode;

        /// <summary>
        /// Manages the animation related state.
        /// </summary>
        private AnimationManager m_AnimationManager;

        /// <summary>
        /// Shows all the animations within each layer.
        /// </summary>
        private AnimationTimeline m_AnimationTimeline;

        /// <summary>
        /// Shows the animation hierarchy in tree format.
        /// </summary>
        private AnimationTreeExplorer m_AnimationExplorer;

        /// <summary>
        /// Shows a list of callouts for this file.
        /// </summary>
        private CalloutExplorer m_CalloutExplorer;

        /// <summary>
        /// Shows a list of links for this file.
        /// </summary>
        private LinkExplorer m_LinksExplorer;

        /// <summary>
        /// Shows a list of flows for this file.
        /// </summary>
        private FlowExplorer m_FlowsExplorer;

        /// <summary>
        /// Shows a list of snapshots for this file.
        /// </summary>
        private SnapshotExplorer m_SnapshotExplorer;
        /// <summary>
        /// Floating tool window for callout editing. It is readonly, so the instance never changes.
        /// Its associated callout boxes are set or cleared each time its visibility is decided, and
        /// it is shown with this form as owner.
        /// </summary>
        private readonly FloatingCalloutToolStripWindow m_CalloutToolStripWindow;
        private readonly FlowPalette m_FlowPalette;
        private PartsTreeExplorer m_PartsTreeExplorer;
        private HierarchyExplorer m_ViewerTreeExplorer;

        /// <summary>
        /// Receives forwarded drawing work from this code: DrawingsChanged, ChangeDrawingPenColor,
        /// CanSetCalloutsVisible and SetCalloutsVisible.
        /// </summary>
        private ConfigurationFormEventBinder m_EventBinder;

        private PublishingManager m_PublishingManager;

        private SCORMPublishingManager m_ScormManager;

        /// <summary>
        /// TaskUIManager for configuration form.
        /// </summary>
        private TaskUIManager m_TaskUIManager;

        /// <summary>
        /// Host whose Context.CalloutManager is handed to CalloutGrid.UpdateCalloutProperties when
        /// callout properties are edited.
        /// </summary>
        private IProducerHost m_Host;

        /// <summary>
        /// TaskStoryBoardPanel for Configuration form
        /// </summary>
        private TaskStoryBoardPanel m_TaskStoryBoardPanel;

        /// <summary>
        /// Called this control when the animation item is selected in animation explorer.
        /// </summary>
        private AnimationToTaskController m_AnimationToTaskController;
        private readonly PartsExplosionControl m_PartsExplosionControl;

        #region Windows Form Visual Designer Generated Code



        private System.ComponentModel.IContainer components;
        private ToolStripPanel m_TopToolStripPanel;
        private ToolStripMenuItem configurationToolStripMenuItem;
        private MenuStrip ConfigurationMainMenu;
        private ToolStripMenuItem BackgroundButton;
        private ToolStripMenuItem BackgroundColorPicker;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem SetStartSnapshotCommandButton;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem SwitchConfigurationCommandButton;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem ConfigurationManagerCommandButton;
        private RallaLia.PKM.UserInterface.Docking.Toolbar.DockableToolStrip ConfigurationToolStrip;
        private ToolStripButton BackgroundToolStripButton;
        private ToolStripButton BackgroundColorPickerToolStripButton;
        private ToolStripButton SetStartupSnapshotToolStripButton;
        private ToolStripButton PreviewToolStripButton;
        private ToolStripComboBox ConfigurationsComboBox;
        private ToolStripButton ConfigurationManagerToolStripButton;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem RefreshStartupStateCommandButton;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem SetPartLoadingOrderCommandButton;
        private RallaLia.PKM.UserInterface.Docking.Toolbar.DockableToolStrip ConfigurationViewToolstrip;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripMenuItem AnimationToolStripMenuItem;
        private ToolStripMenuItem CreateAnimationMenuItem;
        private ToolStripMenuItem CreateDuplicateAnimationMenuItem;
        private ToolStripMenuItem CreateReverseAnimationMenuItem;
        private ToolStripMenuItem DeleteAnimationMenuItem;
        private ToolStripMenuItem ExportAnimationMenuItem;
        private ToolStripMenuItem PauseAnimationMenuItem;
        private ToolStripMenuItem StopAnimationMenuItem;
        private ToolStripSeparator WorkspaceCaptureSeparator1;
        private ToolStripSeparator WorkspaceCaptureSeparator2;
        private ToolStripMenuItem CaptureWorkspaceInKeyFrameItem;
        private ToolStripMenuItem AllCaptureWorkSpaceItem;
        private ToolStripMenuItem SelectedCalloutsVisibleCaptureWorkSpaceItem;
        private ToolStripSeparator WorkspaceCaptureSeparator3;
        private ToolStripMenuItem FlowVisibilitiesCaptureWorkSpaceItem;
        private ToolStripMenuItem ViewCaptureWorkSpaceItem;
        private ToolStripMenuItem PartPositionCaptureWorkSpaceItem;
        private ToolStripMenuItem PartVisibilityCaptureWorkSpaceItem;
        private ToolStripMenuItem ShowAnimationKeyFrameItem;
        private ToolStripMenuItem PlayAnimationMenuItem;
        private ToolStripMenuItem EditToolStripMenuItem;
        private ToolStripMenuItem DisplayFrameCommandButton;
        private ToolStripMenuItem panelsToolStripMenuItem1;
        private ToolStripMenuItem PartsManagerCommandButton;
        private ToolStripMenuItem CalloutsExplorerCommandButton;
        private ToolStripMenuItem LinksMenuItem;
        private ToolStripMenuItem FlowsMenuItem;
        private ToolStripMenuItem TasksCommandButton;
        private ToolStripMenuItem AnimationExplorerCommandButton;
        private ToolStripMenuItem AnimationTimelineCommandButton;
        private ToolStripMenuItem LabelEditorCommandButton;
        private ToolStripMenuItem ExportToCommandBar;
        private ToolStripMenuItem ExportToLowerResolutionCommandButton;
        private ToolStripMenuItem ExportDKOCommandButton;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripSeparator toolStripSeparator24;
        private ToolStripSeparator toolStripSeparator25;
        private ToolStripSeparator toolStripSeparator26;
        private ExtensibleContextMenuStrip m_WorkspaceContextMenuStrip;
        private ToolStripMenuItem m_WorkspaceShowCalloutsMenuItem;
        private ToolStripMenuItem m_WorkspaceHideCalloutsMenuItem;
        private DockableToolStrip AnimationToolStrip;
        private PlayButton PlayToolStripButton;
        private PauseButton PauseToolStripButton;
        private StopButton StopToolStripButton;
        private DockableToolStrip ConfigurationFileToolStrip;
        private ToolStripButton ResetToStartupSnapshotToolStripButton;
        private ToolStripMenuItem SaveAsImageCommandButton;
        private ToolStripMenuItem CreateTaskFromAnimation;
        private ToolStripButton XrayViewToolStripButton;
        private ToolStripMenuItem XrayViewStateButton;
        private ToolStripMenuItem GoToModelPreparationToolStripMenuItem;
        private DockableToolStrip AnnotationToolStrip;
        private ToolStripButton CalloutsToolStripButton;
        private ToolStripSeparator toolStripSeparator21;
        private ToolStripButton LineShapeToolStripButton;
        private ToolStripButton BorderLineShapeToolStripButton;
        private ToolStripButton LineArrowShapeToolStripButton;
        private ToolStripButton RectangleShapeToolStripButton;
        private ToolStripButton EllipseShapeToolStripButton;
        private ToolStripButton BlockArrowShapeToolStripButton;
        private RallaLia.PKM.UserInterface.Docking.Toolbar.DockableToolStrip PenDrawingToolStrip;
        private ToolStripButton DrawingPenColorToolStripButton;
        private ToolStripButton PenToolStripButton;
        private ToolStripButton EraserToolStripButton;
        private ToolStripButton ClearToolStripButton;
        private ToolStripButton LineDrawingViewToolstripButton;
        private ToolStripMenuItem LineDrawingViewStateButton;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripMenuItem m_WorkspaceLineDrawingMenuItem;
        private ToolStripSeparator m_WorkspaceToolStripSeparator;
        private ToolStripMenuItem SnapshotsCommandButton;
        private ToolStripMenuItem PublishCommandButton;
        private ToolStripMenuItem viewerSettingsToolStripMenuItem;
        private ToolStripMenuItem PreviewConfigurationCommandButton;
        private ToolStripMenuItem PublishHTMLCommandButton;
        private ToolStripMenuItem PublishToScorm12CommandButton;
        private ToolStripMenuItem PublishToScorm2004CommandButton;
        private ToolStripMenuItem LineDrawingSettingCommandButton;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem viwerTreeToolStripMenuItem;
        private ToolStripMenuItem taskStoryboardToolStripMenuItem;
        private ToolStripMenuItem PropertiesCommandButton;
        private ToolStripMenuItem m_TasksMenuItem;
        private ToolStripMenuItem m_CreateTaskItem;
        private ToolStripMenuItem m_DeleteTaskItem;
        private ToolStripSeparator m_TaskSeparator1;
        private ToolStripMenuItem m_AddInteractionStepItem;
        private ToolStripMenuItem m_AddMultipleChoiceItem;
        private ToolStripMenuItem m_AddShortAnswerItem;
        private ToolStripSeparator m_TaskSeparator2;
        private ToolStripMenuItem m_StartStateItem;
        private ToolStripMenuItem m_EndStateItem;
        private ToolStripSeparator m_TaskSeparator3;
        private ToolStripMenuItem m_DeleteStepItem;
        private ToolStripMenuItem m_StartStateShowItem;
        private ToolStripSeparator m_StartStateSeparator1;
        private CaptureOptionMenuItems m_StartStateCaptureWorkspaceItem;
        private CaptureOptionMenuItems m_StartStateCaptureBinsItem;
        private ToolStripSeparator m_StartStateSeparator2;
        private ToolStripMenuItem m_EndStateShowItem;
        private ToolStripSeparator m_EndStateSeparator1;
        private ToolStripMenuItem m_EndStateCaptureAllItem;
        private ToolStripMenuItem m_EditQuestionItem;
        private ToolStripSeparator m_TaskSeparator4;
        private ConstraintToleranceMenuItems m_SpecifyToleranceItem;
        private ConstraintToleranceMenuItems m_ShowHideToleranceItem;
        private ToolStripMenuItem m_StartStateClearAllItem;
        private ToolStripSeparator m_TaskSeparator5;
        private ToolStripMenuItem m_StepPropertiesItem;
        private ToolStripSeparator m_TaskSeparator6;
        private ToolStripMenuItem m_StartStateSetStartAnimationItem;
        private ToolStripSeparator m_StartStateSeparator3;
        private ToolStripSeparator m_EndStateSeparator2;
        private ToolStripMenuItem m_EndStateSetSuccessAnimationItem;
        private ToolStripMenuItem m_CombineTasksItem;
        private ToolStripMenuItem m_CreateDuplicateTaskItem;
        private ToolStripMenuItem m_EditStepMenuItem;
        private ToolStripSeparator m_TaskSeparator7;
        private ToolStripMenuItem m_PreviewTaskMenuItem;
        private ToolStripMenuItem m_StartStateCaptureAllItem;
        private DockableToolStrip ConfigurationEditToolStrip;
        private ToolStripButton LabelEditorToolStripButton;
        private ToolStripDropDownButton PartsExplosionToolStripDropDownButton;

        #endregion

        #region Controls

        /// <summary>
        /// Formatting strip for non-callout drawings. Its GraphicDrawings is set to the selection
        /// only while it is shown and is set back to null whenever it is hidden.
        /// </summary>
        private ShapeFormattingToolStrip m_ShapeFormattingToolStrip;

        private FlowToolStrip m_FlowToolStrip;

        private ToolStripSeparator toolStripSeparator9;
        private ToolStripSeparator toolStripSeparator10;
        private ProUpsellLinkMenuControl m_UpSellLink;
        /// <summary>
        /// Context state saved when a shape creation tool is first chosen. A non-null value means a
        /// shape tool is active. ExitDrawingMode restores this state, while ClearShapeToolState
        /// discards it without restoring.
        /// </summary>
        private KnowledgeObjectContextState? m_PreviousState;

        /// <summary>
        /// Returns true as soon as one selected drawing is a callout box whose parent callout is
        /// not floating, so it finds anchored callouts. Drawings that are not callout boxes are
        /// skipped. An empty selection yields false, and a null argument is rejected by the
        /// precondition.
        /// </summary>
        private bool SelectionContainsAnchoredCallouts(IEnumerable<IGraphicDrawing> selectedGraphics)
        {
            Precondition.ArgumentNotNull(selectedGraphics, "selectedGraphics");

            foreach (IGraphicDrawing drawing in selectedGraphics)
            {

                // The as cast gives null for any drawing that is not a callout box, and the null
                // test below then skips it.
                ICalloutBox calloutBox = drawing as ICalloutBox;
                if (calloutBox != null && !calloutBox.ParentCallout.IsFloatingCallout)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Static check that stops at the first ICalloutBox in the selection. For example, a
        /// selection of a rectangle followed by a callout box returns true on the second item, and
        /// an empty selection returns false.
        /// </summary>
        private static bool SelectionContainsCallouts(IEnumerable<IGraphicDrawing> selectedGraphics)
        {
            Precondition.ArgumentNotNull(selectedGraphics, "selectedGraphics");

            foreach (IGraphicDrawing drawing in selectedGraphics)
            {
                if (drawing is ICalloutBox)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Chooses between the two formatting UIs from the shape controller's selection. Callouts
        /// take priority: a mixed selection of a rectangle and a callout box shows only the callout
        /// window. A selection of shapes alone shows the shape strip, and no visible drawing hides
        /// both. The UI that is hidden always has its drawings cleared.
        /// </summary>
        private void OnShapeControllerSelectionChanged(object sender,
            EventArgs<DrawingSelectionChangedEventArgs> eventArgs)
        {

            // The drawing toolbar is refreshed first in every case, before the branch decides
            // which strip or window to show.
            RefreshDrawingToolbar();

            // Only visible drawings count. A selection made only of hidden drawings takes the
            // final branch and hides both UIs.
            bool isDrawingSelected = SessionManager.Workspace.ShapeController.HasVisibleDrawingsInSelection;

            if (isDrawingSelected)
            {
                bool hasCallout = SelectionContainsCallouts(SessionManager.Workspace.ShapeController.SelectedGraphicDrawings);

                if (hasCallout)
                {
                    m_ShapeFormattingToolStrip.GraphicDrawings = null;
                    ChangeShapeFormattingToolStripVisibility(false);
                    // The connector-line flag from the event is passed along, so the callout
                    // window knows whether the click was on a callout's connector line rather than
                    // its box.
                    m_CalloutToolStripWindow.SetAssociatedCalloutBoxes(SessionManager.Workspace.ShapeController.SelectedGraphicDrawings,
                        eventArgs.Value.CalloutConnectorLineClicked);
                    ChangeCalloutToolStripIsVisible(true);
                }
                else
                {
                    m_ShapeFormattingToolStrip.GraphicDrawings = SessionManager.Workspace.ShapeController.SelectedGraphicDrawings;
                    ChangeShapeFormattingToolStripVisibility(true);
                    m_CalloutToolStripWindow.SetAssociatedCalloutBoxes(null, false);
                    ChangeCalloutToolStripIsVisible(false);
                }
            }
            else
            {
                m_ShapeFormattingToolStrip.GraphicDrawings = null;
                ChangeShapeFormattingToolStripVisibility(false);
                m_CalloutToolStripWindow.SetAssociatedCalloutBoxes(null, false);
                ChangeCalloutToolStripIsVisible(false);
            }
        }

        /// <summary>
        /// Any property change on a formatting strip is reported to the event binder as a drawings
        /// change.
        /// </summary>
        private void OnShapePropertyChanged(object sender, EventArgs unused)
        {
            m_EventBinder.DrawingsChanged();
        }

        /// <summary>
        /// Acts only when the pen button reads as checked after the click. It enters drawing mode
        /// if the context is not already in it, makes the pen the current indicator tool, and drops
        /// any pending shape tool so the pen and a shape creation mode are not both active. Button
        /// states and the cursor are refreshed at the end in every case.
        /// </summary>
        private void OnPenItemClicked(object sender, EventArgs unused)
        {
            if (PenToolStripButton.Checked)
            {
                // SetDrawingMode is called only when the context is not already in drawing mode,
                // so repeated pen clicks do not re-enter it.
                if (!SessionManager.Workspace.KnowledgeObjectContext.IsDrawingMode)
                {
                    SessionManager.Workspace.KnowledgeObjectContext.SetDrawingMode();
                }
                SessionManager.Workspace.KnowledgeObjectContext.GraphicIndicatorManager.CurrentDrawingTool = GraphicIndicatorDrawingToolState.Pen;
                ClearShapeToolState();
            }

            //always set checked state,so that clicking on a check ,which it not checked,would re-select it
            PenToolStripButton.Checked = true;

            // The refresh comes after Checked is forced to true, so the toolbar shows the pen as
            // the selected tool.
            RefreshDrawingToolStateButtons();

            RefreshStateCursor();
        }

        /// <summary>
        /// Mirrors the pen handler with the eraser tool. It enters drawing mode if needed, selects
        /// the eraser, clears any shape tool, forces the button checked, and then refreshes the
        /// buttons and the cursor.
        /// </summary>
        private void OnEraserItemClicked(object sender, EventArgs unused)
        {
            if (EraserToolStripButton.Checked)
            {
                if (!SessionManager.Workspace.KnowledgeObjectContext.IsDrawingMode)
                {
                    SessionManager.Workspace.KnowledgeObjectContext.SetDrawingMode();
                }
                SessionManager.Workspace.KnowledgeObjectContext.GraphicIndicatorManager.CurrentDrawingTool = GraphicIndicatorDrawingToolState.Eraser;

                ClearShapeToolState();
            }

            //always set checked state,so that clicking on a check ,which it not checked,would re-select it
            EraserToolStripButton.Checked = true;

            RefreshDrawingToolStateButtons();

            RefreshStateCursor();
        }

        /// <summary>
        /// Raises ChangeGraphicIndicator on the event hub keyed by m_EventHubKey, with a null value
        /// inside its arguments. What is cleared is decided by that event's subscribers.
        /// </summary>
        private void OnClearAllItemClick(object sender, EventArgs unused)
        {

            EventHubController.Instance[m_EventHubKey].Events[typeof(ChangeGraphicIndicator)].Invoke(this, new ChangeGraphicIndicator.Arguments(new ChangeGraphicIndicator.Arguments.Values(null)));
        }

        /// <summary>
        /// Pen colour selection is entirely delegated to the event binder.
        /// </summary>
        private void OnDrawingPenColorButtonClick(object sender, EventArgs e)
        {
            m_EventBinder.ChangeDrawingPenColor();
        }

        /// <summary>
        /// A checked callout button starts callout creation through SwitchShapeTool. An unchecked
        /// click is undone by re-checking the button. Unlike the other shape buttons, this handler
        /// also refreshes the tool buttons and the cursor.
        /// </summary>
        private void OnCalloutsToolStripItemClick(object sender, EventArgs unused)
        {
            if (CalloutsToolStripButton.Checked)
            {
                SwitchShapeTool(DrawingUIController.DrawingType.Callout);
            }
            else
            {
                //always set checked state,so that clicking on a check ,which it not checked,would re-select it
                CalloutsToolStripButton.Checked = true;
            }

            RefreshDrawingToolStateButtons();

            RefreshStateCursor();
        }
        /// <summary>
        /// Follows the callout button's pattern for plain lines: when checked it switches to Line
        /// creation, otherwise it re-checks the button. This handler does not refresh the buttons
        /// or the cursor.
        /// </summary>
        private void OnLineShapeToolStripButtonClick(object sender, EventArgs unused)
        {
            if (LineShapeToolStripButton.Checked)
            {
                SwitchShapeTool(DrawingUIController.DrawingType.Line);
            }
            else
            {
                LineShapeToolStripButton.Checked = true;
            }
        }

        /// <summary>
        /// Same pattern as the line button, switching the shape controller to ArrowLine creation
        /// when the button is checked.
        /// </summary>
        private void OnLineArrowShapeToolStripButtonClick(object sender,
            EventArgs unused)
        {
            if (LineArrowShapeToolStripButton.Checked)
            {
                SwitchShapeTool(DrawingUIController.DrawingType.ArrowLine);
            }
            else
            {
                LineArrowShapeToolStripButton.Checked = true;
            }
        }

        /// <summary>
        /// Same pattern, switching to BorderedLine creation when checked and restoring the checked
        /// state otherwise.
        /// </summary>
        private void OnBorderLineShapeToolStripButtonClick(object sender, EventArgs unused)
        {
            if (BorderLineShapeToolStripButton.Checked)
            {
                SwitchShapeTool(DrawingUIController.DrawingType.BorderedLine);
            }
            else
            {
                BorderLineShapeToolStripButton.Checked = true;
            }
        }
        /// <summary>
        /// Same pattern, switching to Rectangle creation when checked and restoring the checked
        /// state otherwise.
        /// </summary>
        private void OnRectangleShapeToolStripButtonClick(object sender, EventArgs unused)
        {
            if (RectangleShapeToolStripButton.Checked)
            {
                SwitchShapeTool(DrawingUIController.DrawingType.Rectangle);
            }
            else
            {
                RectangleShapeToolStripButton.Checked = true;
            }
        }

        /// <summary>
        /// Same pattern, switching to Ellipse creation when checked and restoring the checked state
        /// otherwise.
        /// </summary>
        private void OnEllipseShapeToolStripButtonClick(object sender, EventArgs unused)
        {
            if (EllipseShapeToolStripButton.Checked)
            {
                SwitchShapeTool(DrawingUIController.DrawingType.Ellipse);
            }
            else
            {
                EllipseShapeToolStripButton.Checked = true;
            }
        }
        /// <summary>
        /// Same pattern, switching to BlockArrow creation when checked and restoring the checked
        /// state otherwise.
        /// </summary>
        private void OnBlockArrowShapeToolStripButtonClick(object sender, EventArgs unused)
        {
            if (BlockArrowShapeToolStripButton.Checked)
            {
                SwitchShapeTool(DrawingUIController.DrawingType.BlockArrow);
            }
            else
            {
                BlockArrowShapeToolStripButton.Checked = true;
            }
        }

        private void OnWorkspaceShowCalloutsMenuItemClick(object sender, EventArgs e)
        {
            // Collects nodes from the hierarchy root with the two selector flags combined by
            // bitwise AND. The Values of the returned dictionary become the node collection.
            ICollection nodeCollection = ((IDictionary)((IHierarchyNodeCollect)(SessionManager.Workspace.KnowledgeObjectContext.HierarchyRoot)).Collect(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes)).Values;

            // Precondition.Check fails with this message when the binder reports that callouts
            // cannot be shown for these nodes, so SetCalloutsVisible is reached only after a
            // positive check.
            Precondition.Check(m_EventBinder.CanSetCalloutsVisible(nodeCollection, true), "Cannot show callouts in the nodes collection.");

            m_EventBinder.SetCalloutsVisible(nodeCollection, true);
        }

        /// <summary>
        /// Mirrors the show handler with a visibility of false. It collects the same kind of nodes,
        /// checks with the binder, and then hides their callouts.
        /// </summary>
        private void OnWorkspaceHideCalloutsMenuItemClick(object sender, EventArgs e)
        {
            ICollection nodeCollection = ((IDictionary)((IHierarchyNodeCollect)(SessionManager.Workspace.KnowledgeObjectContext.HierarchyRoot)).Collect(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes)).Values;

            Precondition.Check(m_EventBinder.CanSetCalloutsVisible(nodeCollection, false), "Cannot hide callouts in the nodes collection.");

            m_EventBinder.SetCalloutsVisible(nodeCollection, false);
        }

        /// <summary>
        /// Cancels a pending shape tool without restoring the saved context state. Nothing happens
        /// when no shape tool is active. Otherwise it returns the controller to selection mode,
        /// forgets the saved state and refreshes the whole UI. The pen and eraser handlers call it
        /// after they take over the context's mode.
        /// </summary>
        private void ClearShapeToolState()
        {
            if (m_PreviousState.HasValue)
            {
                SessionManager.Workspace.ShapeController.InteractionMode = DrawingUIController.InteractionModes.Selection;
                m_PreviousState = null;
                RefreshAll();
            }
        }

        /// <summary>
        /// Saves the context state only when none is saved yet. For example, with state S, choosing
        /// Rectangle saves S. Switching to Ellipse keeps S because HasValue is already true. After
        /// the ellipse is drawn, ExitDrawingMode restores S rather than any state in between. The
        /// DrawingCreated subscription is what ends the mode after one drawing.
        /// </summary>
        private void SwitchShapeTool(DrawingUIController.DrawingType newShape)
        {
            Invariant.ObjectNotNull(SessionManager.Workspace.ShapeController, "SessionManager.Workspace.ShapeController");
            KnowledgeObjectContext context = SessionManager.Workspace.KnowledgeObjectContext;
            if (!m_PreviousState.HasValue)
            {
                m_PreviousState = context.CurrentState;
            }
            // ExitDrawingMode removes this handler again when a drawing is created.
            SessionManager.Workspace.ShapeController.DrawingCreated += OnDrawingCreated;
            SessionManager.Workspace.ShapeController.SetCreationMode(newShape);
        }

        private void OnDrawingCreated(object sender, EventArgs args)
        {
            ExitDrawingMode();
        }

        /// <summary>
        /// Visible is assigned only when it actually differs from the requested value.
        /// </summary>
        private void ChangeShapeFormattingToolStripVisibility(bool isVisible)
        {
            if (m_ShapeFormattingToolStrip.Visible != isVisible)
            {
                m_ShapeFormattingToolStrip.Visible = isVisible;
            }
        }

        /// <summary>
        /// Show(this) makes this form the owner of the floating window. Show and Hide are called
        /// only when the current visibility differs from the requested one.
        /// </summary>
        private void ChangeCalloutToolStripIsVisible(bool isVisible)
        {
            if (m_CalloutToolStripWindow.Visible != isVisible)
            {
                if (isVisible)
                {
                    m_CalloutToolStripWindow.Show(this);
                }
                else
                {
                    m_CalloutToolStripWindow.Hide();
                }
            }
        }

        /// <summary>
        /// Runs when a shape has been created. It returns the controller to selection mode,
        /// unsubscribes from DrawingCreated, and restores the context state saved by
        /// SwitchShapeTool if there is one. m_PreviousState is cleared in every case, so the next
        /// SwitchShapeTool call saves a fresh state.
        /// </summary>
        private void ExitDrawingMode()
        {
            Invariant.ObjectNotNull(SessionManager.Workspace.ShapeController, "SessionManager.Workspace.ShapeController");
            KnowledgeObjectContext context = SessionManager.Workspace.KnowledgeObjectContext;
            SessionManager.Workspace.ShapeController.InteractionMode = DrawingUIController.InteractionModes.Selection;
            SessionManager.Workspace.ShapeController.DrawingCreated -= OnDrawingCreated;
            if (m_PreviousState.HasValue)
            {
                context.CurrentState = m_PreviousState.Value;
            }
            m_PreviousState = null;
        }

        /// <summary>
        /// Handles the HideAllCallouts event by dropping the callout window's boxes and hiding it,
        /// so the window is left holding no callout boxes.
        /// </summary>
        private void OnHideAllCallouts(object sender, HideAllCallouts.Arguments arg)
        {
            // Explicitly clear the information and then hide the callout toolstrip
            m_CalloutToolStripWindow.SetAssociatedCalloutBoxes(null, false);
            ChangeCalloutToolStripIsVisible(false);
        }

        /// <summary>
        /// Decides the callout window from a visibility change. Only user-driven changes are
        /// inspected. If any callout in the map became visible, the window is shown for the current
        /// selection; otherwise it is cleared and hidden. For example, a user showing one callout
        /// and hiding another shows the window, while a change with ChangedByUser false always
        /// hides it.
        /// </summary>
        private void OnCalloutVisibilityChanged(object sender, ChangeCalloutVisibility.Arguments arg)
        {
            // It might be called when a part's callouts get hidden
            bool hasVisibleCallout = false;
            bool allFloatingCallouts = true;
            if (arg.ValueObject.ChangedByUser)
            {
                foreach (ICallout callout in arg.ValueObject.CalloutAndVisibiility.Keys)
                {
                    if (arg.ValueObject.CalloutAndVisibiility[callout])
                    {
                        hasVisibleCallout = true;
                    }

                    allFloatingCallouts = allFloatingCallouts && !callout.IsFloatingCallout;
                }
            }

            m_CalloutToolStripWindow.SetAssociatedCalloutBoxes(hasVisibleCallout ? SessionManager.Workspace.ShapeController.SelectedGraphicDrawings : null, false);
            ChangeCalloutToolStripIsVisible(hasVisibleCallout);
        }

        /// <summary>
        /// Records the callout box entering edit mode and refreshes the undo/redo list after the
        /// field is set.
        /// </summary>
        private void OnCalloutEnterEditMode(object sender, CalloutEnterEditMode.Arguments args)
        {
            m_CalloutBoxInEditMode = args.ValueObject.CalloutBox;
            this.RefreshUndoRedoList();
        }

        private void OnCalloutExitEditMode(object sender, CalloutExitEditMode.Arguments unused)
        {
            m_CalloutBoxInEditMode = null;
            this.RefreshUndoRedoList();
        }

        /// <summary>
        /// Reads the callouts selected in the callout explorer and applies the property grid's
        /// edits to them through CalloutGrid, using the host's callout manager, the session's style
        /// manager and this form's event hub key. It then commits each callout box's view state so
        /// the change reaches the rendered callout.
        /// </summary>
        private void OnCalloutPropertyChanged(object sender, EventArgs unused)
        {
            CalloutCollection selectedCallouts = m_CalloutExplorer.GetSelectedCallouts();

            //These call-outs are directly modified from the property grid, so need to update each one after that
            CalloutGrid.UpdateCalloutProperties(selectedCallouts, m_Host.Context.CalloutManager, SessionManager.CalloutStyleManager, this.m_EventHubKey);

            //It didn't update end point leaderline. So update the visual explicitly
            foreach (ICallout callout in selectedCallouts)
            {
                callout.CalloutBox.CommitViewState();
            }
        }

        /// <summary>
        /// A connector line property change invalidates the whole region through the event hub, so
        /// the entire workspace is redrawn rather than only the affected area.
        /// </summary>
        private void OnCalloutConnectorLinePropertyChanged(object sender, EventArgs e)
        {
            EventHubController.Instance[m_EventHubKey].Events[typeof(InvalidateRegion)].Invoke(this, InvalidateRegion.InvalidateAll);
        }

        #endregion
    }
}
