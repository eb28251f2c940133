using System;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.Extensibility.Producer;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.PKM.HierarchyTaskLinking.Properties;
using RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard;
using RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard.ContextMenus;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI
{
	/// <summary>
	/// This is the base tile for one step on a TaskStoryBoard. Derived classes supply the states,
	/// the thumbnails and delete handling. Every menu and mouse handler resolves Parent as
	/// TaskStoryBoard and asserts it, so the tile must be hosted directly in a story board.
	/// </summary>
	internal abstract class TaskStoryItem : UserControl
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="TaskStoryItem"/> class.
		/// </summary>
		public TaskStoryItem()
		{
			// The designer members must exist before the Initialize* calls below, because those
			// calls assert their menu items are non-null.
			InitializeComponent();

			// Events are wired once, here. Calling these again would attach duplicate handlers and
			// make each click act twice.
			InitializeInsertMenuEvents();
			InitializeCaptureMenuEvents();
			InitializeToleranceEvents();
			InitializeToolTips();
		}

		#endregion	// Constructor

		#region Public Properties

		/// <summary>
		/// Gets the current start state keyframe.
		/// </summary>
		public abstract IKeyFrame StartState
		{
			get;
		}

		/// <summary>
		/// Gets the current end state keyframe.
		/// </summary>
		public abstract IKeyFrame EndState
		{
			get;
		}

		/// <summary>
		/// Gets the current start state parts bin.
		/// </summary>
		public abstract System.Collections.Generic.ICollection<ITaskPartsBinData> StartPartsBinState
		{
			get;
		}

		/// <summary>
		/// Gets the current end state parts bin.
		/// </summary>
		public abstract System.Collections.Generic.ICollection<ITaskPartsBinData> EndPartsBinState
		{
			get;
		}

		#endregion	// Public Properties

		#region Public Methods

		/// <summary>
		/// Refresh the thumbnail images of this step.
		/// </summary>
		public abstract void UpdateThumbnails();

		#endregion	// Public Methods

		#region Protected Methods

		/// <summary>
		/// Sets this step item as the start state of the task.
		/// </summary>
		protected void SetAsStartState()
		{
			// This turns a step tile into the task start tile, with its own title, colour and
			// left-aligned label.
			m_StepTitle.Icon.Icon = Properties.Resources.Task;
			m_StepTitle.Title = TaskStartStateTitle;
			m_StepTitle.TitleColor = TaskStartStateTitleColor;
			m_StartstateLabel.Text = TaskStartStateLabel;
			m_StartstateLabel.TextAlign = ContentAlignment.MiddleLeft;

			// With the button hidden and Delete dropped from the rebuilt menu below, this tile
			// offers no way to delete itself.
			m_DeleteStepButton.Visible = false;

			m_EndstatePanel.Visible = false;
			// The end panel is hidden and the tile shrinks by its width plus the start panel's
			// left offset. With the designer values that is 80 + 0, so 167 becomes 87. Each call
			// shrinks the tile again, so call this once per item.
			Width -= m_EndstatePanel.Width + m_StartstatePanel.Left;

			ToolStripMenuItem menuItem = m_StartStateItem;
			menuItem.DropDownItems.Remove(m_StartStateSetStartAnimationItem);
			menuItem.DropDownItems.Remove(m_StartStateClearAllItem);
			menuItem.DropDownItems.Remove(m_StartStateSeparator2);
			menuItem.DropDownItems.Remove(m_StartStateSeparator3);

			// Clearing drops Insert, Recapture Step, End State, Edit Question, the tolerance
			// items, Edit Step Actions and Delete. The start-state tile keeps only Show, Capture
			// All, Capture Workspace and Capture Parts Bin, and these now sit at the top level.
			m_ContextMenu.Items.Clear();
			// Adding a ToolStripItem to another strip removes it from its current owner, so the
			// drop-down items are first copied into an array. Adding them while walking
			// DropDownItems would change that collection under the walk.
			ToolStripItem[] menu = new ToolStripItem[menuItem.DropDownItems.Count];
			menuItem.DropDownItems.CopyTo(menu, 0);
			m_ContextMenu.Items.AddRange(menu);
		}

		/// <summary>
		/// Gets the current workspace snapshot.
		/// </summary>
		/// <returns>An <see cref="IKeyFrame"/> of the workspace.</returns>
		protected IKeyFrame GetWorkspaceKeyFrame()
		{
			// Make sure the target has been set before you call this method.
			Precondition.ObjectNotNull(m_Context, "m_Context");

			// Make sure the context supports the event hub.
			Precondition.Check(m_Context is IEventAware, "Unsupported type");

			// The snapshot is tied to the context's event hub key, which the check above ensures
			// exists.
			return new KeyFrame(m_Context, (m_Context as IEventAware).EventHubKey);
		}

		/// <summary>
		/// Gets the current workspace snapshot.
		/// </summary>
		/// <returns>An <see cref="Bitmap"/> of the workspace.</returns>
		protected System.Drawing.Bitmap GetWorkspaceSnapshot(bool isViewportResized)
		{
			// Make sure the target has been set before you call this method.
			Precondition.ObjectNotNull(m_Context, "m_Context");

			// Get the producer host.
			IProducerHost producerHost = m_Context.Host as IProducerHost;

			// Temporarily turn off the gizmo.
			bool isGizmoEnabled = false;
			// The finally turns the gizmo off even if reading its state throws. In that case
			// isGizmoEnabled stays false and the exception still propagates.
			try
			{
				isGizmoEnabled = producerHost.PartGizmoEnabled;
			}
			finally
			{
				producerHost.PartGizmoEnabled = false;
			}

			// Temporarily turn off the axis lines visibility.
			bool isAxisLinesVisibilityOn = producerHost.DisplayFrameVisibility;
			// Axis lines are hidden before rendering so they are absent from the captured image.
			// They are restored right after the snapshot.
			producerHost.DisplayFrameVisibility = false;

			// Create the step view snapshot.
			m_Context.RenderCanvas = m_Context.PrimaryCanvas;
			// The canvas must be a Windows Forms Control so that its pixel size can be read for
			// the scale.
			System.Windows.Forms.Control canvas = m_Context.RenderCanvas as System.Windows.Forms.Control;
			Invariant.ObjectNotNull(canvas, "canvas");
			// This is the largest scale at which the whole canvas fits the snapshot without
			// distortion. For example, an 810x500 canvas with the 81x68 snapshot gives min(0.1,
			// 0.136) = 0.1. A zero canvas dimension makes that ratio float infinity rather than
			// throwing.
			float scale = Math.Min((float)SnapshotSize.Width / (float)canvas.Size.Width, (float)SnapshotSize.Height / (float)canvas.Size.Height);
			Bitmap image = m_Context.PrimaryCanvas.GetScaledSnapshot(SnapshotSize.Width, SnapshotSize.Height, scale, isViewportResized);

			// Restore settings.
			producerHost.DisplayFrameVisibility = isAxisLinesVisibilityOn;
			// The gizmo is written back only when its current value differs from the saved one,
			// which avoids a redundant set.
			if (producerHost.PartGizmoEnabled != isGizmoEnabled)
			{
				producerHost.PartGizmoEnabled = isGizmoEnabled;
			}

			return image;
		}

		/// <summary>
		/// Locks the workspace, invoke the event <see cref="LockDisplay"/>.
		/// </summary>
		protected void LockWorkspace()
		{
			// Make sure the target has been set before you call this method.
			Precondition.ObjectNotNull(m_Context, "m_Context");

			// Check if there's a current event hub.
			EventHub hub = EventHubController.Instance[m_Context.EventHubKey];
			// A hub must be registered under the context's key. The display event is raised with
			// this tile as sender and no arguments.
			Invariant.ObjectNotNull(hub, "hub");

			// Fire the event to the current event hub
			hub.Events[typeof(LockDisplay)].Invoke(this, null);
		}

		/// <summary>
		/// Unlocks the workspace, invoke the event <see cref="UnlockDisplay"/>.
		/// </summary>
		protected void UnlockWorkspace()
		{
			// Make sure the target has been set before you call this method.
			Precondition.ObjectNotNull(m_Context, "m_Context");

			// Check if there's a current event hub.
			EventHub hub = EventHubController.Instance[m_Context.EventHubKey];
			// As in LockWorkspace, a hub must exist for the context's key before UnlockDisplay can
			// be raised on it.
			Invariant.ObjectNotNull(hub, "hub");

			// Fire the event to the current event hub
			hub.Events[typeof(UnlockDisplay)].Invoke(this, null);
		}

		/// <summary>
		/// Paints the control and draws the selection border when selected.
		/// </summary>
		/// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			if (m_Selected)
			{
				// The pen is centred on the client rectangle's edge, so roughly half of the
				// 6-pixel width falls outside the client area and is clipped.
				e.Graphics.DrawRectangle(new Pen(SelectionPenColor, SelectionPenWidth), ClientRectangle);
			}
		}

		#endregion	// Protected Methods

		#region Protected Properties

		/// <summary>
		/// Gets or sets if the control item shall be treated as selected any show reflect on the GUI.
		/// </summary>
		public bool Selected
		{
			get
			{
				return m_Selected;
			}
			set
			{
				// Do not re-Draw if value is same
				if (m_Selected != value)
				{
					m_Selected = value;
					// Passing true also invalidates the child controls, so the whole tile
					// repaints.
					Invalidate(true);
				}

				// Make it visible in the scrolling region.
				TaskStoryBoard board = Parent as TaskStoryBoard;
				if (board != null)
				{
					board.ScrollControlIntoView(this);
				}
			}
		}

		#endregion	// Protected Properties

		/// <summary>
		/// Gets the size of the snapshot images.
		/// </summary>
		public static System.Drawing.Size SnapshotSize
		{
			get
			{
				return SnapshotImageSize;
			}
		}

		#region Protected members

		/// <summary>
		/// Indicate the parent contenxt of this control.
		/// </summary>
		protected IKnowledgeObjectContext m_Context = null;

		/// <summary>
		/// Indicate if the component shall be treated as selected
		/// </summary>
		protected bool m_Selected = false;

		#endregion	// Protected members

		#region Protected event handlers

		/// <summary>
		/// Handles the OnDeleteButtonClick event. The specific handling action is delegated to derived classes.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		protected abstract void OnDeleteButtonClick(object sender, EventArgs e);

		/// <summary>
		/// Handles the OnMouseDown event by raising a click on this item.
		/// </summary>
		protected void OnMouseDown(object sender, MouseEventArgs e)
		{
			// Simply inherit the mouse click action from the parent.
			InvokeOnClick(this, e);
		}

		/// <summary>
		/// Handles the OnContextMenuOpening event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
		private void OnContextMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The sender is only checked for null, because the menu state is driven by the story
			// board's selection and not by the sender.
			Precondition.ArgumentNotNull(sender, "sender");

			// Find the story board to operate upon.
			TaskStoryBoard targetBoard = Parent as TaskStoryBoard;
			Invariant.ObjectNotNull(targetBoard, "targetBoard");
			// Most entries below require exactly one selected step, so SelectedItems must be
			// present before it is counted.
			Invariant.ObjectNotNull(targetBoard.SelectedItems, "targetBoard.SelectedItems");

			// Start state.
			bool encounterEnabled = false;
			// The non-short-circuit |= evaluates every assignment, so each child's Enabled is
			// always set. The parent submenu becomes enabled if any child is enabled. Using ||
			// would skip the later assignments and leave stale Enabled values.
			encounterEnabled |= m_StartStateShowItem.Enabled = targetBoard.ShouldAllowShowStartState;
			encounterEnabled |= m_StartStateCaptureAllItem.Enabled = 
				targetBoard.SelectedItems.Count == 1 &&
				targetBoard.ShouldAllowManipulateStepStates;
			encounterEnabled |= m_StartStateCaptureWorkspaceItem.Enabled = 
				m_StartStateCaptureWorkspaceItem.PrepareMenuItems(CaptureOptionMenuItems.CaptureTarget.Workspace, targetBoard, m_Context);
			encounterEnabled |= m_StartStateCapturePartsBinItem.Enabled = 
				m_StartStateCapturePartsBinItem.PrepareMenuItems(CaptureOptionMenuItems.CaptureTarget.PartsBins, targetBoard, m_Context);
			encounterEnabled |= m_StartStateSetStartAnimationItem.Enabled = 
				targetBoard.SelectedItems.Count == 1 &&
				TransitionAnimationCreator.IsCurrentSelectionContinuous(m_Context);
			encounterEnabled |= m_StartStateClearAllItem.Enabled = targetBoard.ShouldAllowClearStartState;
			m_StartStateItem.Enabled = encounterEnabled;

			// End state.
			bool resolutionEnabled = false;
			// Show and Recapture Step share one condition through the chained assignment, so they
			// are always enabled together.
			resolutionEnabled |= m_EndStateShowItem.Enabled = m_EndStateCaptureAllItem.Enabled =
				targetBoard.SelectedItems.Count == 1 &&
				targetBoard.ShouldAllowManipulateStepStates;
			resolutionEnabled |= m_EndStateSetSuccessAnimationItem.Enabled =
				targetBoard.SelectedItems.Count == 1 &&
				TransitionAnimationCreator.IsCurrentSelectionContinuous(m_Context);
			m_EndStateItem.Enabled = resolutionEnabled;

			// Edit step action.
			m_EditQuestionItem.Enabled = targetBoard.ShouldAllowEditQuestion;
			// Constraint tolerance.
			bool toleranceEnabled =
					m_SpecifyToleranceItem.PrepareMenuItems(ConstraintToleranceMenuItems.ConstraintToleranceMenuType.Specification, targetBoard) &&
					m_ShowHideToleranceItem.PrepareMenuItems(ConstraintToleranceMenuItems.ConstraintToleranceMenuType.ShowHide, targetBoard);
			// The && short-circuits. When the specification item's PrepareMenuItems returns false,
			// the show/hide item is not prepared at all. Both items are then disabled together.
			m_SpecifyToleranceItem.Enabled = m_ShowHideToleranceItem.Enabled = toleranceEnabled;
			// Insert menu.
			m_InsertItem.InteractionItem.Enabled = m_InsertItem.MultipleChoiceItem.Enabled = m_InsertItem.ShortAnswerItem.Enabled = 
			m_AdvancedPropertiesItem.Enabled = m_InsertItem.Enabled =
				targetBoard.SelectedItems.Count == 1;
		}

		/// <summary>
		/// Handles the OnStartstateMouseDoubleClick event. .
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
		private void OnStartstateDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Only the start thumbnail checks for a captured state before opening it. The end
			// thumbnail forwards the double-click unconditionally.
			if (StartState != null)
			{
				OnStartStateShowItemClick(sender, null);
			}
		}

		/// <summary>
		/// Handles the OnEndstateMouseDoubleClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
		private void OnEndstateDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			OnEndStateShowItemClick(sender, null);
		}

		/// <summary>
		/// Handles the OnQuestionDoubleClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
		private void OnQuestionBoxDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			OnEditQuestionItemClick(sender, null);
		}

		/// <summary>
		/// Handles the OnInsertItemInteractionStepClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnInsertItemInteractionStepClick(object sender, EventArgs e)
		{
			// Find the story board to operate upon.
			TaskStoryBoard targetBoard = Parent as TaskStoryBoard;
			Invariant.ObjectNotNull(targetBoard, "targetBoard");

			// The tile's own location tells the board where to insert the new step.
			targetBoard.InsertNewInteractionStep(Location, null);
		}

		/// <summary>
		/// Handles the OnInsertItemMultipleChoiceClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnInsertItemMultipleChoiceClick(object sender, EventArgs e)
		{
			// Find the story board to operate upon.
			TaskStoryBoard targetBoard = Parent as TaskStoryBoard;
			Invariant.ObjectNotNull(targetBoard, "targetBoard");

			targetBoard.InsertNewQuestionStep(Location, QuestionType.MultipleChoice);
		}

		/// <summary>
		/// Handles the OnInsertItemBalnkClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnInsertItemShortAnswerClick(object sender, EventArgs e)
		{
			// Find the story board to operate upon.
			TaskStoryBoard targetBoard = Parent as TaskStoryBoard;
			Invariant.ObjectNotNull(targetBoard, "targetBoard");

			targetBoard.InsertNewQuestionStep(Location, QuestionType.ShortAnswer);
		}

		/// <summary>
		/// Handles the OnStartStateShowItemClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnStartStateShowItemClick(object sender, EventArgs e)
		{
			// Find the story board to operate upon.
			TaskStoryBoard targetBoard = Parent as TaskStoryBoard;
			Invariant.ObjectNotNull(targetBoard, "targetBoard");

			targetBoard.ShowTaskStepState(StepStateType.Start, this);
		}

		/// <summary>
		/// Handles the OnStartStateCaptureAllItemClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnStartStateCaptureAllItemClick(object sender, EventArgs e)
		{
			// Find the story board to operate upon.
			TaskStoryBoard targetBoard = Parent as TaskStoryBoard;
			Invariant.ObjectNotNull(targetBoard, "targetBoard");

			// The start parts bin is captured first. The workspace is captured only when that call
			// returns true, so a failed or declined parts bin capture leaves the workspace
			// unchanged.
			if (targetBoard.CaptureTaskStepStartPartsBinAll())
			{
				targetBoard.CaptureTaskStepStartWorkspaceAll();
			}
		}

		/// <summary>
		/// Handles the OnStartStateCaptureWorkspaceItemViewClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnStartStateCaptureWorkspaceItemViewClick(object sender, EventArgs e)
		{
			// Find the story board to operate upon.
			TaskStoryBoard targetBoard = Parent as TaskStoryBoard;
			Invariant.ObjectNotNull(targetBoard, "targetBoard");

			targetBoard.CaptureTaskStepStartWorkspaceView();
		}

		/// <summary>
		/// Handles the OnStartStateCaptureWorkspaceItemSelectedPartPositionClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnStartStateCaptureWorkspaceItemSelectedPartPositionClick(object sender, EventArgs e)
		{
			// Find the story board to operate upon.
			TaskStoryBoard targetBoard = Parent as TaskStoryBoard;
			Invariant.ObjectNotNull(targetBoard, "targetBoard");

			targetBoard.CaptureTaskStepStartWorkspaceSelectedPartPosition();
		}

		/// <summary>
		/// Handles the OnStartStateCaptureWorkspaceItemSelectedPartVisibilityClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnStartStateCaptureWorkspaceItemSelectedPartVisibilityClick(object sender, EventArgs e)
		{
			// Find the story board to operate upon.
			TaskStoryBoard targetBoard = Parent as TaskStoryBoard;
			Invariant.ObjectNotNull(targetBoard, "targetBoard");

			targetBoard.CaptureTaskStepStartWorkspaceSelectedPartVisibility();
		}

		/// <summary>
		/// Handles the OnStartStateCaptureWorkspaceItemFlowVisibilitiesClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnStartStateCaptureWorkspaceItemFlowVisibilitiesClick(object sender, EventArgs e)
		{
			// Find the story board to operate upon.
			TaskStoryBoard targetBoard = Parent as TaskStoryBoard;
			Invariant.ObjectNotNull(targetBoard, "targetBoard");

			targetBoard.CaptureTaskStepStartWorkspaceFlowStateReferences();
		}

		/// <summary>
		/// Handles the OnStartStateCapturePartsBinItemViewClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnStartStateCapturePartsBinItemViewClick(object sender, EventArgs e)
		{
			// Find the story board to operate upon.
			TaskStoryBoard targetBoard = Parent as TaskStoryBoard;
			Invariant.ObjectNotNull(targetBoard, "targetBoard");

			targetBoard.CaptureTaskStepStartPartsBinView();
		}

		/// <summary>
		/// Handles the OnStartStateCapturePartsBinItemSelectedPartPositionClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnStartStateCapturePartsBinItemSelectedPartPositionClick(object sender, EventArgs e)
		{
			// Find the story board to operate upon.
			TaskStoryBoard targetBoard = Parent as TaskStoryBoard;
			Invariant.ObjectNotNull(targetBoard, "targetBoard");

			targetBoard.CaptureTaskStepStartPartsBinSelectedPartPosition();
		}

		/// <summary>
		/// Handles the OnStartStateCapturePartsBinItemSelectedPartVisibilityClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnStartStateCapturePartsBinItemSelectedPartVisibilityClick(object sender, EventArgs e)
		{
			// Find the story board to operate upon.
			TaskStoryBoard targetBoard = Parent as TaskStoryBoard;
			Invariant.ObjectNotNull(targetBoard, "targetBoard");

			targetBoard.CaptureTaskStepStartPartsBinSelectedPartVisibility();
		}

		/// <summary>
		/// Handles the OnStartStateSetStartAnimationItemClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnStartStateSetStartAnimationItemClick(object sender, EventArgs e)
		{
			// Find the story board to operate upon.
			TaskStoryBoard targetBoard = Parent as TaskStoryBoard;
			Invariant.ObjectNotNull(targetBoard, "targetBoard");

			// true selects the start animation. The success handler passes false.
			targetBoard.SetCurrentKeyFramesAsAnimation(true);
		}

		/// <summary>
		/// Handles the OnStartStateClearAllItemClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnStartStateClearAllItemClick(object sender, EventArgs e)
		{
			// Find the story board to operate upon.
			TaskStoryBoard targetBoard = Parent as TaskStoryBoard;
			Invariant.ObjectNotNull(targetBoard, "targetBoard");

			targetBoard.ClearTaskStepStartStateAll();
		}

		/// <summary>
		/// Handles the OnEndStateShowItemClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnEndStateShowItemClick(object sender, EventArgs e)
		{
			// Find the story board to operate upon.
			TaskStoryBoard targetBoard = Parent as TaskStoryBoard;
			Invariant.ObjectNotNull(targetBoard, "targetBoard");

			targetBoard.ShowTaskStepState(StepStateType.End, this);
		}

		/// <summary>
		/// Handles the OnEndStateCaptureAllItemClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnEndStateCaptureAllItemClick(object sender, EventArgs e)
		{
			// Find the story board to operate upon.
			TaskStoryBoard targetBoard = Parent as TaskStoryBoard;
			Invariant.ObjectNotNull(targetBoard, "targetBoard");

			// The end state's "Capture All" item is labelled "Recapture Step" and recaptures the
			// whole step.
			targetBoard.ReCaptureTaskStep();
		}

		/// <summary>
		/// Handles the OnEndStateSetSuccessAnimationItemClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnEndStateSetSuccessAnimationItemClick(object sender, EventArgs e)
		{
			// Find the story board to operate upon.
			TaskStoryBoard targetBoard = Parent as TaskStoryBoard;
			Invariant.ObjectNotNull(targetBoard, "targetBoard");

			targetBoard.SetCurrentKeyFramesAsAnimation(false);
		}

		/// <summary>
		/// Handles the OnEditQuestionItemClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnEditQuestionItemClick(object sender, EventArgs e)
		{
			// Find the story board to operate upon.
			TaskStoryBoard targetBoard = Parent as TaskStoryBoard;
			Invariant.ObjectNotNull(targetBoard, "targetBoard");

			targetBoard.EditQuestionStep(this);
		}

		/// <summary>
		/// Handles the OnSpecifyToleranceItemClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="ConstraintToleranceMenuItems.ConstraintToleranceItemClickEventArgs"/> instance containing the event data.</param>
		private void OnSpecifyToleranceItemClick(object sender, ConstraintToleranceMenuItems.ConstraintToleranceItemClickEventArgs e)
		{
			Precondition.ArgumentNotNull(e, "event arguments");

			// Find the story board to operate upon.
			TaskStoryBoard targetBoard = Parent as TaskStoryBoard;
			Invariant.ObjectNotNull(targetBoard, "targetBoard");

			// The handler asserts the event arguments are non-null before reading the constraint
			// the menu item was built for.
			targetBoard.SpecifyConstraintTolerance(e.TargetConstraint);
		}

		/// <summary>
		/// Handles the OnStartToleranceItemClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="ConstraintToleranceMenuItems.ConstraintToleranceItemClickEventArgs"/> instance containing the event data.</param>
		private void OnStartToleranceItemClick(object sender, ConstraintToleranceMenuItems.ConstraintToleranceItemClickEventArgs e)
		{
			Precondition.ArgumentNotNull(e, "event arguments");

			// Find the story board to operate upon.
			TaskStoryBoard targetBoard = Parent as TaskStoryBoard;
			Invariant.ObjectNotNull(targetBoard, "targetBoard");

			// true shows the start tolerance. The end handler passes false to the same call.
			targetBoard.ShowConstraintTolerance(e.TargetConstraint, true);
		}

		/// <summary>
		/// Handles the OnEndToleranceItemClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="ConstraintToleranceMenuItems.ConstraintToleranceItemClickEventArgs"/> instance containing the event data.</param>
		private void OnEndToleranceItemClick(object sender, ConstraintToleranceMenuItems.ConstraintToleranceItemClickEventArgs e)
		{
			Precondition.ArgumentNotNull(e, "event arguments");

			// Find the story board to operate upon.
			TaskStoryBoard targetBoard = Parent as TaskStoryBoard;
			Invariant.ObjectNotNull(targetBoard, "targetBoard");

			targetBoard.ShowConstraintTolerance(e.TargetConstraint, false);
		}

		/// <summary>
		/// Handles the OnHideToleranceItemClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="ConstraintToleranceMenuItems.ConstraintToleranceItemClickEventArgs"/> instance containing the event data.</param>
		private void OnHideToleranceItemClick(object sender, ConstraintToleranceMenuItems.ConstraintToleranceItemClickEventArgs e)
		{
			Precondition.ArgumentNotNull(e, "event arguments");

			// Find the story board to operate upon.
			TaskStoryBoard targetBoard = Parent as TaskStoryBoard;
			Invariant.ObjectNotNull(targetBoard, "targetBoard");

			targetBoard.HideConstraintTolerance(e.TargetConstraint);
		}

		/// <summary>
		/// Handles the OnAdvancedPropertiesItemClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnAdvancedPropertiesItemClick(object sender, EventArgs e)
		{
			// Find the story board to operate upon.
			TaskStoryBoard targetBoard = Parent as TaskStoryBoard;
			Invariant.ObjectNotNull(targetBoard, "targetBoard");

			targetBoard.ShowTaskStepProperties(null);
		}

		/// <summary>
		/// Handles the OnQuestionDeleteItemClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnDeleteItemClick(object sender, EventArgs e)
		{
			// The context menu Delete routes through the same abstract handler as the title-bar
			// button, so derived classes handle both in one place.
			OnDeleteButtonClick(sender, e);
		}

		/// <summary>
		/// Handles the StartstateNotCapturedLabel's OnMouseDown event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
		private void OnStartstateNotCapturedLabelMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Simply inherit the mouse click action from the parent.
			OnMouseDown(sender, e);
		}

		#endregion	// Protected event handlers

		#region Initialization
		/// <summary>
		/// Initializes the insert menu events.
		/// </summary>
		private void InitializeInsertMenuEvents()
		{
			// This relies on InitializeComponent having created the menu item first.
			Precondition.ObjectNotNull(m_InsertItem, "m_InsertItem");

			// Initialize events.
			m_InsertItem.InsertInteractionStepClick += new EventHandler(OnInsertItemInteractionStepClick);
			m_InsertItem.InsertMultipleChoiceStepClick += new EventHandler(OnInsertItemMultipleChoiceClick);
			m_InsertItem.InsertShortAnswerStepClick += new EventHandler(OnInsertItemShortAnswerClick);
		}

		/// <summary>
		/// Initializes the capture menu events.
		/// </summary>
		private void InitializeCaptureMenuEvents()
		{
			Precondition.ObjectNotNull(m_StartStateCaptureWorkspaceItem, "m_StartStateCaptureWorkspaceItem");
			Precondition.ObjectNotNull(m_StartStateCapturePartsBinItem, "m_StartStateCapturePartsBinItem");

			// Initialize events.
			m_StartStateCaptureWorkspaceItem.CaptureViewClick += new EventHandler(OnStartStateCaptureWorkspaceItemViewClick);
			m_StartStateCaptureWorkspaceItem.CaptureSelectedPartPositionClick += new EventHandler(OnStartStateCaptureWorkspaceItemSelectedPartPositionClick);
			m_StartStateCaptureWorkspaceItem.CaptureSelectedPartVisibilityClick += new EventHandler(OnStartStateCaptureWorkspaceItemSelectedPartVisibilityClick);
			m_StartStateCaptureWorkspaceItem.CaptureFlowVisibilitiesClick += new EventHandler(OnStartStateCaptureWorkspaceItemFlowVisibilitiesClick);
			m_StartStateCapturePartsBinItem.CaptureViewClick += new EventHandler(OnStartStateCapturePartsBinItemViewClick);
			m_StartStateCapturePartsBinItem.CaptureSelectedPartPositionClick += new EventHandler(OnStartStateCapturePartsBinItemSelectedPartPositionClick);
			m_StartStateCapturePartsBinItem.CaptureSelectedPartVisibilityClick += new EventHandler(OnStartStateCapturePartsBinItemSelectedPartVisibilityClick);
		}

		/// <summary>
		/// Initializes the constraint tolerance events.
		/// </summary>
		private void InitializeToleranceEvents()
		{
			Precondition.ObjectNotNull(m_SpecifyToleranceItem, "m_SpecifyToleranceItem");
			Precondition.ObjectNotNull(m_ShowHideToleranceItem, "m_ShowHideToleranceItem");

			m_SpecifyToleranceItem.ConstraintToleranceItemClick += new ConstraintToleranceMenuItems.ConstraintToleranceItemClickEventHandler(OnSpecifyToleranceItemClick);
			m_ShowHideToleranceItem.ConstraintStartToleranceItemClick += new ConstraintToleranceMenuItems.ConstraintToleranceItemClickEventHandler(OnStartToleranceItemClick);
			m_ShowHideToleranceItem.ConstraintEndToleranceItemClick += new ConstraintToleranceMenuItems.ConstraintToleranceItemClickEventHandler(OnEndToleranceItemClick);
			m_ShowHideToleranceItem.HideConstraintToleranceItemClick += new ConstraintToleranceMenuItems.ConstraintToleranceItemClickEventHandler(OnHideToleranceItemClick);
		}

		/// <summary>
		/// Initializes the tool tips.
		/// </summary>
		private void InitializeToolTips()
		{
			m_ToolTip.SetToolTip(m_DeleteStepButton, Resources.Strings.String.DeleteButtonToolTip);
		}
		#endregion	// Initialization		
		
		#region Clean up

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The context menu and tooltip were created with this container, so disposing
			// components releases them too.
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion	// Clean up

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskStoryItem));
			this.m_LayoutPanel = new System.Windows.Forms.Panel();
			this.m_QuestionBox = new System.Windows.Forms.Label();
			this.m_TitleBarContainer = new System.Windows.Forms.Panel();
			this.m_StartstatePanel = new System.Windows.Forms.Panel();
			this.m_StartstateSnapshot = new System.Windows.Forms.Panel();
			this.m_ContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_Separator1 = new System.Windows.Forms.ToolStripSeparator();
			this.m_EndStateCaptureAllItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_EndStateSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.m_StartStateItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_StartStateShowItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_StartStateSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.m_StartStateCaptureAllItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_StartStateSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.m_StartStateSetStartAnimationItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_StartStateSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.m_StartStateClearAllItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_EndStateItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_EndStateShowItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_EndStateSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.m_EndStateSetSuccessAnimationItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_Separator2 = new System.Windows.Forms.ToolStripSeparator();
			this.m_EditQuestionItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_Separator3 = new System.Windows.Forms.ToolStripSeparator();
			this.m_Separator4 = new System.Windows.Forms.ToolStripSeparator();
			this.m_AdvancedPropertiesItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_Separator5 = new System.Windows.Forms.ToolStripSeparator();
			this.m_DeleteItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_StartstateNotCapturedLabel = new System.Windows.Forms.Label();
			this.m_StartStateBottomBar = new System.Windows.Forms.Panel();
			this.m_StartstateLabel = new System.Windows.Forms.Label();
			this.m_EndstatePanel = new System.Windows.Forms.Panel();
			this.m_EndstateSnapshot = new System.Windows.Forms.Panel();
			this.m_EndStateBottomBar = new System.Windows.Forms.Panel();
			this.m_EndstateLabel = new System.Windows.Forms.Label();
			this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.m_InsertItem = new RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard.ContextMenus.InsertStepMenuItems();
			this.m_StartStateCaptureWorkspaceItem = new RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard.ContextMenus.CaptureOptionMenuItems();
			this.m_StartStateCapturePartsBinItem = new RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard.ContextMenus.CaptureOptionMenuItems();
			this.m_SpecifyToleranceItem = new RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard.ContextMenus.ConstraintToleranceMenuItems();
			this.m_ShowHideToleranceItem = new RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard.ContextMenus.ConstraintToleranceMenuItems();
			this.m_StepTitle = new RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard.StepTitle();
			this.m_DeleteStepButton = new System.Windows.Forms.Button();
			this.m_StartActionIcon = new RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StepTitleIcon();
			this.m_SuccessActionIcon = new RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StepTitleIcon();
			this.m_FailureActionIcon = new RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StepTitleIcon();
			this.m_LayoutPanel.SuspendLayout();
			this.m_TitleBarContainer.SuspendLayout();
			this.m_StartstatePanel.SuspendLayout();
			this.m_StartstateSnapshot.SuspendLayout();
			this.m_ContextMenu.SuspendLayout();
			this.m_StartStateBottomBar.SuspendLayout();
			this.m_EndstatePanel.SuspendLayout();
			this.m_EndStateBottomBar.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_LayoutPanel
			// 
			this.m_LayoutPanel.Controls.Add(this.m_QuestionBox);
			this.m_LayoutPanel.Controls.Add(this.m_TitleBarContainer);
			this.m_LayoutPanel.Controls.Add(this.m_StartstatePanel);
			this.m_LayoutPanel.Controls.Add(this.m_EndstatePanel);
			this.m_LayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_LayoutPanel.Location = new System.Drawing.Point(2, 2);
			this.m_LayoutPanel.Name = "m_LayoutPanel";
			this.m_LayoutPanel.Padding = new System.Windows.Forms.Padding(1);
			this.m_LayoutPanel.Size = new System.Drawing.Size(163, 102);
			this.m_LayoutPanel.TabIndex = 4;
			this.m_LayoutPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			// 
			// m_QuestionBox
			// 
			this.m_QuestionBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_QuestionBox.BackColor = System.Drawing.Color.White;
			this.m_QuestionBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_QuestionBox.Location = new System.Drawing.Point(1, 18);
			this.m_QuestionBox.Margin = new System.Windows.Forms.Padding(3);
			this.m_QuestionBox.Name = "m_QuestionBox";
			this.m_QuestionBox.Padding = new System.Windows.Forms.Padding(5);
			this.m_QuestionBox.Size = new System.Drawing.Size(161, 65);
			this.m_QuestionBox.TabIndex = 2;
			this.m_QuestionBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_QuestionBox.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnQuestionBoxDoubleClick);
			this.m_QuestionBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			// 
			// m_TitleBarContainer
			// 
			this.m_TitleBarContainer.Controls.Add(this.m_StepTitle);
			this.m_TitleBarContainer.Controls.Add(this.m_DeleteStepButton);
			this.m_TitleBarContainer.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_TitleBarContainer.Location = new System.Drawing.Point(1, 1);
			this.m_TitleBarContainer.Margin = new System.Windows.Forms.Padding(0);
			this.m_TitleBarContainer.Name = "m_TitleBarContainer";
			this.m_TitleBarContainer.Size = new System.Drawing.Size(161, 16);
			this.m_TitleBarContainer.TabIndex = 6;
			// 
			// m_StartstatePanel
			// 
			this.m_StartstatePanel.Controls.Add(this.m_StartstateSnapshot);
			this.m_StartstatePanel.Controls.Add(this.m_StartStateBottomBar);
			this.m_StartstatePanel.Location = new System.Drawing.Point(0, 17);
			this.m_StartstatePanel.Name = "m_StartstatePanel";
			this.m_StartstatePanel.Padding = new System.Windows.Forms.Padding(1);
			this.m_StartstatePanel.Size = new System.Drawing.Size(80, 83);
			this.m_StartstatePanel.TabIndex = 5;
			this.m_StartstatePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			// 
			// m_StartstateSnapshot
			// 
			this.m_StartstateSnapshot.BackColor = System.Drawing.SystemColors.ControlDark;
			this.m_StartstateSnapshot.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.m_StartstateSnapshot.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_StartstateSnapshot.ContextMenuStrip = this.m_ContextMenu;
			this.m_StartstateSnapshot.Controls.Add(this.m_StartstateNotCapturedLabel);
			this.m_StartstateSnapshot.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_StartstateSnapshot.Location = new System.Drawing.Point(1, 1);
			this.m_StartstateSnapshot.Name = "m_StartstateSnapshot";
			this.m_StartstateSnapshot.Size = new System.Drawing.Size(78, 64);
			this.m_StartstateSnapshot.TabIndex = 6;
			this.m_StartstateSnapshot.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnStartstateDoubleClick);
			this.m_StartstateSnapshot.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			// 
			// m_ContextMenu
			// 
			this.m_ContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_InsertItem,
            this.m_Separator1,
            this.m_EndStateCaptureAllItem,
            this.m_EndStateSeparator2,
            this.m_StartStateItem,
            this.m_EndStateItem,
            this.m_Separator2,
            this.m_EditQuestionItem,
            this.m_Separator3,
            this.m_SpecifyToleranceItem,
            this.m_ShowHideToleranceItem,
            this.m_Separator4,
            this.m_AdvancedPropertiesItem,
            this.m_Separator5,
            this.m_DeleteItem});
			this.m_ContextMenu.Name = "m_ContextMenu";
			this.m_ContextMenu.Size = new System.Drawing.Size(226, 238);
			this.m_ContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
			// 
			// m_Separator1
			// 
			this.m_Separator1.Name = "m_Separator1";
			this.m_Separator1.Size = new System.Drawing.Size(222, 6);
			// 
			// m_EndStateCaptureAllItem
			// 
			this.m_EndStateCaptureAllItem.Name = "m_EndStateCaptureAllItem";
			this.m_EndStateCaptureAllItem.Size = new System.Drawing.Size(225, 22);
			this.m_EndStateCaptureAllItem.Text = "&Recapture Step";
			this.m_EndStateCaptureAllItem.Click += new System.EventHandler(this.OnEndStateCaptureAllItemClick);
			// 
			// m_EndStateSeparator2
			// 
			this.m_EndStateSeparator2.Name = "m_EndStateSeparator2";
			this.m_EndStateSeparator2.Size = new System.Drawing.Size(222, 6);
			// 
			// m_StartStateItem
			// 
			this.m_StartStateItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_StartStateShowItem,
            this.m_StartStateSeparator1,
            this.m_StartStateCaptureAllItem,
            this.m_StartStateCaptureWorkspaceItem,
            this.m_StartStateCapturePartsBinItem,
            this.m_StartStateSeparator2,
            this.m_StartStateSetStartAnimationItem,
            this.m_StartStateSeparator3,
            this.m_StartStateClearAllItem});
			this.m_StartStateItem.Name = "m_StartStateItem";
			this.m_StartStateItem.Size = new System.Drawing.Size(225, 22);
			this.m_StartStateItem.Text = "&Start State";
			// 
			// m_StartStateShowItem
			// 
			this.m_StartStateShowItem.Name = "m_StartStateShowItem";
			this.m_StartStateShowItem.Size = new System.Drawing.Size(300, 22);
			this.m_StartStateShowItem.Text = "&Show";
			this.m_StartStateShowItem.Click += new System.EventHandler(this.OnStartStateShowItemClick);
			// 
			// m_StartStateSeparator1
			// 
			this.m_StartStateSeparator1.Name = "m_StartStateSeparator1";
			this.m_StartStateSeparator1.Size = new System.Drawing.Size(297, 6);
			// 
			// m_StartStateCaptureAllItem
			// 
			this.m_StartStateCaptureAllItem.Name = "m_StartStateCaptureAllItem";
			this.m_StartStateCaptureAllItem.Size = new System.Drawing.Size(300, 22);
			this.m_StartStateCaptureAllItem.Text = "Capture A&ll";
			this.m_StartStateCaptureAllItem.Click += new System.EventHandler(this.OnStartStateCaptureAllItemClick);
			// 
			// m_StartStateSeparator2
			// 
			this.m_StartStateSeparator2.Name = "m_StartStateSeparator2";
			this.m_StartStateSeparator2.Size = new System.Drawing.Size(297, 6);
			// 
			// m_StartStateSetStartAnimationItem
			// 
			this.m_StartStateSetStartAnimationItem.Name = "m_StartStateSetStartAnimationItem";
			this.m_StartStateSetStartAnimationItem.Size = new System.Drawing.Size(300, 22);
			this.m_StartStateSetStartAnimationItem.Text = "Set Selected Key Frames as Start &Animation";
			this.m_StartStateSetStartAnimationItem.Click += new System.EventHandler(this.OnStartStateSetStartAnimationItemClick);
			// 
			// m_StartStateSeparator3
			// 
			this.m_StartStateSeparator3.Name = "m_StartStateSeparator3";
			this.m_StartStateSeparator3.Size = new System.Drawing.Size(297, 6);
			// 
			// m_StartStateClearAllItem
			// 
			this.m_StartStateClearAllItem.Name = "m_StartStateClearAllItem";
			this.m_StartStateClearAllItem.Size = new System.Drawing.Size(300, 22);
			this.m_StartStateClearAllItem.Text = "&Clear All";
			this.m_StartStateClearAllItem.Click += new System.EventHandler(this.OnStartStateClearAllItemClick);
			// 
			// m_EndStateItem
			// 
			this.m_EndStateItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_EndStateShowItem,
            this.m_EndStateSeparator1,
            this.m_EndStateSetSuccessAnimationItem});
			this.m_EndStateItem.Name = "m_EndStateItem";
			this.m_EndStateItem.Size = new System.Drawing.Size(225, 22);
			this.m_EndStateItem.Text = "&End State";
			// 
			// m_EndStateShowItem
			// 
			this.m_EndStateShowItem.Name = "m_EndStateShowItem";
			this.m_EndStateShowItem.Size = new System.Drawing.Size(317, 22);
			this.m_EndStateShowItem.Text = "&Show";
			this.m_EndStateShowItem.Click += new System.EventHandler(this.OnEndStateShowItemClick);
			// 
			// m_EndStateSeparator1
			// 
			this.m_EndStateSeparator1.Name = "m_EndStateSeparator1";
			this.m_EndStateSeparator1.Size = new System.Drawing.Size(314, 6);
			// 
			// m_EndStateSetSuccessAnimationItem
			// 
			this.m_EndStateSetSuccessAnimationItem.Name = "m_EndStateSetSuccessAnimationItem";
			this.m_EndStateSetSuccessAnimationItem.Size = new System.Drawing.Size(317, 22);
			this.m_EndStateSetSuccessAnimationItem.Text = "Set Selected Key Frames as Success &Animation";
			this.m_EndStateSetSuccessAnimationItem.Click += new System.EventHandler(this.OnEndStateSetSuccessAnimationItemClick);
			// 
			// m_Separator2
			// 
			this.m_Separator2.Name = "m_Separator2";
			this.m_Separator2.Size = new System.Drawing.Size(222, 6);
			// 
			// m_EditQuestionItem
			// 
			this.m_EditQuestionItem.Name = "m_EditQuestionItem";
			this.m_EditQuestionItem.Size = new System.Drawing.Size(225, 22);
			this.m_EditQuestionItem.Text = "Edit &Question...";
			this.m_EditQuestionItem.Click += new System.EventHandler(this.OnEditQuestionItemClick);
			// 
			// m_Separator3
			// 
			this.m_Separator3.Name = "m_Separator3";
			this.m_Separator3.Size = new System.Drawing.Size(222, 6);
			// 
			// m_Separator4
			// 
			this.m_Separator4.Name = "m_Separator4";
			this.m_Separator4.Size = new System.Drawing.Size(222, 6);
			// 
			// m_AdvancedPropertiesItem
			// 
			this.m_AdvancedPropertiesItem.Name = "m_AdvancedPropertiesItem";
			this.m_AdvancedPropertiesItem.Size = new System.Drawing.Size(225, 22);
			this.m_AdvancedPropertiesItem.Text = "Edit Step &Actions...";
			this.m_AdvancedPropertiesItem.Click += new System.EventHandler(this.OnAdvancedPropertiesItemClick);
			// 
			// m_Separator5
			// 
			this.m_Separator5.Name = "m_Separator5";
			this.m_Separator5.Size = new System.Drawing.Size(222, 6);
			// 
			// m_DeleteItem
			// 
			this.m_DeleteItem.Name = "m_DeleteItem";
			this.m_DeleteItem.Size = new System.Drawing.Size(225, 22);
			this.m_DeleteItem.Text = "&Delete";
			this.m_DeleteItem.Click += new System.EventHandler(this.OnDeleteItemClick);
			// 
			// m_StartstateNotCapturedLabel
			// 
			this.m_StartstateNotCapturedLabel.BackColor = System.Drawing.SystemColors.ControlDark;
			this.m_StartstateNotCapturedLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_StartstateNotCapturedLabel.ForeColor = System.Drawing.SystemColors.Control;
			this.m_StartstateNotCapturedLabel.Location = new System.Drawing.Point(0, 0);
			this.m_StartstateNotCapturedLabel.Name = "m_StartstateNotCapturedLabel";
			this.m_StartstateNotCapturedLabel.Size = new System.Drawing.Size(76, 62);
			this.m_StartstateNotCapturedLabel.TabIndex = 1;
			this.m_StartstateNotCapturedLabel.Text = "Not Captured";
			this.m_StartstateNotCapturedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_StartstateNotCapturedLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnStartstateNotCapturedLabelMouseDown);
			// 
			// m_StartStateBottomBar
			// 
			this.m_StartStateBottomBar.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.m_StartStateBottomBar.Controls.Add(this.m_StartActionIcon);
			this.m_StartStateBottomBar.Controls.Add(this.m_StartstateLabel);
			this.m_StartStateBottomBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_StartStateBottomBar.Location = new System.Drawing.Point(1, 65);
			this.m_StartStateBottomBar.Name = "m_StartStateBottomBar";
			this.m_StartStateBottomBar.Size = new System.Drawing.Size(78, 17);
			this.m_StartStateBottomBar.TabIndex = 7;
			// 
			// m_StartstateLabel
			// 
			this.m_StartstateLabel.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.m_StartstateLabel.Dock = System.Windows.Forms.DockStyle.Right;
			this.m_StartstateLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.m_StartstateLabel.Location = new System.Drawing.Point(0, 0);
			this.m_StartstateLabel.Name = "m_StartstateLabel";
			this.m_StartstateLabel.Size = new System.Drawing.Size(78, 17);
			this.m_StartstateLabel.TabIndex = 5;
			this.m_StartstateLabel.Text = "start";
			this.m_StartstateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.m_StartstateLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			// 
			// m_EndstatePanel
			// 
			this.m_EndstatePanel.Controls.Add(this.m_EndstateSnapshot);
			this.m_EndstatePanel.Controls.Add(this.m_EndStateBottomBar);
			this.m_EndstatePanel.Location = new System.Drawing.Point(81, 17);
			this.m_EndstatePanel.Name = "m_EndstatePanel";
			this.m_EndstatePanel.Padding = new System.Windows.Forms.Padding(1);
			this.m_EndstatePanel.Size = new System.Drawing.Size(80, 83);
			this.m_EndstatePanel.TabIndex = 4;
			this.m_EndstatePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			// 
			// m_EndstateSnapshot
			// 
			this.m_EndstateSnapshot.BackColor = System.Drawing.SystemColors.ControlDark;
			this.m_EndstateSnapshot.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.m_EndstateSnapshot.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_EndstateSnapshot.ContextMenuStrip = this.m_ContextMenu;
			this.m_EndstateSnapshot.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_EndstateSnapshot.Location = new System.Drawing.Point(1, 1);
			this.m_EndstateSnapshot.Name = "m_EndstateSnapshot";
			this.m_EndstateSnapshot.Size = new System.Drawing.Size(78, 64);
			this.m_EndstateSnapshot.TabIndex = 3;
			this.m_EndstateSnapshot.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnEndstateDoubleClick);
			this.m_EndstateSnapshot.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			// 
			// m_EndStateBottomBar
			// 
			this.m_EndStateBottomBar.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.m_EndStateBottomBar.Controls.Add(this.m_SuccessActionIcon);
			this.m_EndStateBottomBar.Controls.Add(this.m_FailureActionIcon);
			this.m_EndStateBottomBar.Controls.Add(this.m_EndstateLabel);
			this.m_EndStateBottomBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_EndStateBottomBar.Location = new System.Drawing.Point(1, 65);
			this.m_EndStateBottomBar.Name = "m_EndStateBottomBar";
			this.m_EndStateBottomBar.Size = new System.Drawing.Size(78, 17);
			this.m_EndStateBottomBar.TabIndex = 4;
			// 
			// m_EndstateLabel
			// 
			this.m_EndstateLabel.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.m_EndstateLabel.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_EndstateLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.m_EndstateLabel.Location = new System.Drawing.Point(0, 0);
			this.m_EndstateLabel.Name = "m_EndstateLabel";
			this.m_EndstateLabel.Size = new System.Drawing.Size(37, 17);
			this.m_EndstateLabel.TabIndex = 4;
			this.m_EndstateLabel.Text = "end";
			this.m_EndstateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_EndstateLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			// 
			// m_InsertItem
			// 
			this.m_InsertItem.Name = "m_InsertItem";
			this.m_InsertItem.Size = new System.Drawing.Size(225, 22);
			this.m_InsertItem.Text = "&Insert";
			// 
			// m_StartStateCaptureWorkspaceItem
			// 
			this.m_StartStateCaptureWorkspaceItem.Name = "m_StartStateCaptureWorkspaceItem";
			this.m_StartStateCaptureWorkspaceItem.Size = new System.Drawing.Size(300, 22);
			this.m_StartStateCaptureWorkspaceItem.Text = "Capture &Workspace";
			// 
			// m_StartStateCapturePartsBinItem
			// 
			this.m_StartStateCapturePartsBinItem.Name = "m_StartStateCapturePartsBinItem";
			this.m_StartStateCapturePartsBinItem.Size = new System.Drawing.Size(300, 22);
			this.m_StartStateCapturePartsBinItem.Text = "Capture &Parts Bin";
			// 
			// m_SpecifyToleranceItem
			// 
			this.m_SpecifyToleranceItem.Name = "m_SpecifyToleranceItem";
			this.m_SpecifyToleranceItem.Size = new System.Drawing.Size(225, 22);
			this.m_SpecifyToleranceItem.Text = "Speci&fy Constraint Tolerance";
			// 
			// m_ShowHideToleranceItem
			// 
			this.m_ShowHideToleranceItem.Name = "m_ShowHideToleranceItem";
			this.m_ShowHideToleranceItem.Size = new System.Drawing.Size(225, 22);
			this.m_ShowHideToleranceItem.Text = "Show Constraint &Tolerance";
			// 
			// m_StepTitle
			// 
			this.m_StepTitle.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_StepTitle.Location = new System.Drawing.Point(0, 0);
			this.m_StepTitle.Margin = new System.Windows.Forms.Padding(0);
			this.m_StepTitle.Name = "m_StepTitle";
			this.m_StepTitle.Size = new System.Drawing.Size(145, 16);
			this.m_StepTitle.TabIndex = 2;
			this.m_StepTitle.Title = "";
			this.m_StepTitle.TitleColor = System.Drawing.SystemColors.Info;
			this.m_StepTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			// 
			// m_DeleteStepButton
			// 
			this.m_DeleteStepButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.m_DeleteStepButton.Dock = System.Windows.Forms.DockStyle.Right;
			this.m_DeleteStepButton.Image = ((System.Drawing.Image)(resources.GetObject("m_DeleteStepButton.Image")));
			this.m_DeleteStepButton.Location = new System.Drawing.Point(145, 0);
			this.m_DeleteStepButton.Name = "m_DeleteStepButton";
			this.m_DeleteStepButton.Size = new System.Drawing.Size(16, 16);
			this.m_DeleteStepButton.TabIndex = 5;
			this.m_DeleteStepButton.UseCompatibleTextRendering = true;
			this.m_DeleteStepButton.UseVisualStyleBackColor = false;
			this.m_DeleteStepButton.Click += new System.EventHandler(this.OnDeleteButtonClick);
			this.m_DeleteStepButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			// 
			// m_StartActionIcon
			// 
			this.m_StartActionIcon.BackColor = System.Drawing.Color.Transparent;
			this.m_StartActionIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.m_StartActionIcon.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_StartActionIcon.Icon = global::RallaLia.PKM.HierarchyTaskLinking.Properties.Resources.TaskStepActionStart;
			this.m_StartActionIcon.Location = new System.Drawing.Point(0, 0);
			this.m_StartActionIcon.Margin = new System.Windows.Forms.Padding(4);
			this.m_StartActionIcon.Name = "m_StartActionIcon";
			this.m_StartActionIcon.Size = new System.Drawing.Size(16, 17);
			this.m_StartActionIcon.TabIndex = 1;
			this.m_StartActionIcon.TabStop = false;
			this.m_StartActionIcon.ToolTipText = "";
			this.m_StartActionIcon.Visible = false;
			this.m_StartActionIcon.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			// 
			// m_SuccessActionIcon
			// 
			this.m_SuccessActionIcon.BackColor = System.Drawing.Color.Transparent;
			this.m_SuccessActionIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.m_SuccessActionIcon.Dock = System.Windows.Forms.DockStyle.Right;
			this.m_SuccessActionIcon.Icon = global::RallaLia.PKM.HierarchyTaskLinking.Properties.Resources.TaskStepActionSuccess;
			this.m_SuccessActionIcon.Location = new System.Drawing.Point(46, 0);
			this.m_SuccessActionIcon.Margin = new System.Windows.Forms.Padding(4);
			this.m_SuccessActionIcon.Name = "m_SuccessActionIcon";
			this.m_SuccessActionIcon.Size = new System.Drawing.Size(16, 17);
			this.m_SuccessActionIcon.TabIndex = 2;
			this.m_SuccessActionIcon.TabStop = false;
			this.m_SuccessActionIcon.ToolTipText = "";
			this.m_SuccessActionIcon.Visible = false;
			this.m_SuccessActionIcon.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			// 
			// m_FailureActionIcon
			// 
			this.m_FailureActionIcon.BackColor = System.Drawing.Color.Transparent;
			this.m_FailureActionIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.m_FailureActionIcon.Dock = System.Windows.Forms.DockStyle.Right;
			this.m_FailureActionIcon.Icon = global::RallaLia.PKM.HierarchyTaskLinking.Properties.Resources.TaskStepActionFailure;
			this.m_FailureActionIcon.Location = new System.Drawing.Point(62, 0);
			this.m_FailureActionIcon.Margin = new System.Windows.Forms.Padding(4);
			this.m_FailureActionIcon.Name = "m_FailureActionIcon";
			this.m_FailureActionIcon.Size = new System.Drawing.Size(16, 17);
			this.m_FailureActionIcon.TabIndex = 3;
			this.m_FailureActionIcon.TabStop = false;
			this.m_FailureActionIcon.ToolTipText = "";
			this.m_FailureActionIcon.Visible = false;
			this.m_FailureActionIcon.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			// 
			// TaskStoryItem
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ContextMenuStrip = this.m_ContextMenu;
			this.Controls.Add(this.m_LayoutPanel);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "TaskStoryItem";
			this.Padding = new System.Windows.Forms.Padding(2);
			this.Size = new System.Drawing.Size(167, 106);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			this.m_LayoutPanel.ResumeLayout(false);
			this.m_TitleBarContainer.ResumeLayout(false);
			this.m_StartstatePanel.ResumeLayout(false);
			this.m_StartstateSnapshot.ResumeLayout(false);
			this.m_ContextMenu.ResumeLayout(false);
			this.m_StartStateBottomBar.ResumeLayout(false);
			this.m_EndstatePanel.ResumeLayout(false);
			this.m_EndStateBottomBar.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion	// Windows Form Designer generated code

		#region Designer members

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Members marked protected are the ones derived tiles fill in, such as the thumbnails,
		/// title, question text and action icons.
		/// </summary>
		protected System.Windows.Forms.Panel m_EndstateSnapshot;
		protected RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard.StepTitle m_StepTitle;
		private System.Windows.Forms.Panel m_LayoutPanel;
		protected StepTitleIcon m_SuccessActionIcon;
		protected StepTitleIcon m_StartActionIcon;
		protected StepTitleIcon m_FailureActionIcon;
		private System.Windows.Forms.Panel m_EndstatePanel;
		private System.Windows.Forms.Label m_EndstateLabel;
		private System.Windows.Forms.Panel m_StartstatePanel;
		protected System.Windows.Forms.Panel m_StartstateSnapshot;
		private System.Windows.Forms.Label m_StartstateLabel;
		private System.Windows.Forms.Button m_DeleteStepButton;
		private System.Windows.Forms.ContextMenuStrip m_ContextMenu;
		private System.Windows.Forms.ToolStripMenuItem m_AdvancedPropertiesItem;
		private RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard.ContextMenus.InsertStepMenuItems m_InsertItem;
		private System.Windows.Forms.ToolStripMenuItem m_EditQuestionItem;
		private RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard.ContextMenus.ConstraintToleranceMenuItems m_SpecifyToleranceItem;
		private RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard.ContextMenus.ConstraintToleranceMenuItems m_ShowHideToleranceItem;
		protected System.Windows.Forms.Label m_StartstateNotCapturedLabel;
		private System.Windows.Forms.ToolTip m_ToolTip;
		private System.Windows.Forms.ToolStripMenuItem m_StartStateItem;
		private System.Windows.Forms.ToolStripMenuItem m_EndStateItem;
		private System.Windows.Forms.ToolStripMenuItem m_StartStateShowItem;
		private System.Windows.Forms.ToolStripSeparator m_StartStateSeparator1;
		private RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard.ContextMenus.CaptureOptionMenuItems m_StartStateCaptureWorkspaceItem;
		private RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard.ContextMenus.CaptureOptionMenuItems m_StartStateCapturePartsBinItem;
		private System.Windows.Forms.ToolStripSeparator m_StartStateSeparator2;
		private System.Windows.Forms.ToolStripMenuItem m_StartStateClearAllItem;
		private System.Windows.Forms.ToolStripMenuItem m_EndStateShowItem;
		private System.Windows.Forms.ToolStripSeparator m_EndStateSeparator1;
		private System.Windows.Forms.ToolStripMenuItem m_EndStateCaptureAllItem;
		private System.Windows.Forms.ToolStripSeparator m_Separator1;
		private System.Windows.Forms.ToolStripSeparator m_Separator2;
		private System.Windows.Forms.ToolStripSeparator m_Separator3;
		private System.Windows.Forms.ToolStripSeparator m_Separator4;
		private System.Windows.Forms.ToolStripSeparator m_Separator5;
		private System.Windows.Forms.ToolStripMenuItem m_DeleteItem;
		private System.Windows.Forms.ToolStripMenuItem m_StartStateSetStartAnimationItem;
		private System.Windows.Forms.ToolStripSeparator m_StartStateSeparator3;
		private System.Windows.Forms.ToolStripSeparator m_EndStateSeparator2;
		private System.Windows.Forms.ToolStripMenuItem m_EndStateSetSuccessAnimationItem;
		protected System.Windows.Forms.Label m_QuestionBox;
		private System.Windows.Forms.ToolStripMenuItem m_StartStateCaptureAllItem;
		private System.Windows.Forms.Panel m_TitleBarContainer;
		private System.Windows.Forms.Panel m_EndStateBottomBar;
		private System.Windows.Forms.Panel m_StartStateBottomBar;

		#endregion	// Designer members

		#region Private members

		private static readonly string TaskStartStateTitle = "Task";
		private static readonly string TaskStartStateLabel = "task start";
		private static readonly Color TaskStartStateTitleColor = System.Drawing.SystemColors.Control;

		private static readonly Color SelectionPenColor = System.Drawing.SystemColors.Highlight;
		/// <summary>
		/// The width is in pixels. About half of it is visible inside the tile, as noted in
		/// OnPaint.
		/// </summary>
		private static readonly float SelectionPenWidth = 6f;
		/// <summary>
		/// This is the size, in pixels, of the snapshots captured for thumbnails. It is shared by
		/// every tile through SnapshotSize. The designer's snapshot panels are 78x64.
		/// </summary>
		private static System.Drawing.Size SnapshotImageSize = new System.Drawing.Size(81, 68);

		#endregion	// Private members
	}
}
