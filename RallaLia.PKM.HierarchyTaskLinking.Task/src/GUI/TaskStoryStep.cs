using System;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins.Tasks;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;


namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI
{
    //
    // This class represents a single task step within a story board. It visually displays the step's name, 
    // before and after thumbnails of the workspace, and icons for the step's associated actions. 
    // Question steps display their question in place of the thumbnails.
    //
    internal class TaskStoryStep : TaskStoryItem
    {
        // Constants.
        private static readonly string StartActionIconToolTip = "Start Action";
        private static readonly string FailureActionIconToolTip = "Failure Actions";
        private static readonly string SuccessActionIconToolTip = "Success Action";

        // The task step listed on this item. This value is null if the item has not been inialized.
        private ITaskStep m_Step = null;

        // Images denoting this step's start and end states. These values are null if they haven't been generated yet.
        private System.Drawing.Image m_StartImage = null;
        private System.Drawing.Image m_EndImage = null;

        // Designer-managed components.
        private System.ComponentModel.IContainer components = null;


        //
        // Returns the task step displayed by this item.
        //
        public ITaskStep TaskStep
        {
            get
            {
                return m_Step;
            }

            set
            {
                // A null step is rejected; setting a new step redraws the tile but does not
                // capture new thumbnails or move event handlers.
                Precondition.ArgumentNotNull(value, "value");

                m_Step = value;
                UpdateStep();
            }
        }


        //
        // Returns the placement of nodes within the workspace when this step's task is selected.
        //
        public override RallaLia.Extensibility.KnowledgeObject.Animations.IKeyFrame StartState
        {
            get
            {
                // Reading any state before a step is set fails the precondition rather than
                // returning null.
                Precondition.ObjectNotNull(m_Step, "m_Step");
                return m_Step.StartState;
            }
        }


        //
        // Returns the placement of nodes within the workspace when this step completes normally.
        //
        public override RallaLia.Extensibility.KnowledgeObject.Animations.IKeyFrame EndState
        {
            get
            {
                Precondition.ObjectNotNull(m_Step, "m_Step");
                return m_Step.EndState;
            }
        }


        //
        // Returns 'StartPartsBinState' of the TaskStep
        //
        public override ICollection<ITaskPartsBinData> StartPartsBinState
        {
            get
            {
                Precondition.ObjectNotNull(m_Step, "m_Step");
                return m_Step.StartPartsBinState;
            }
        }
        
        //
        // Returns 'EndPartsBinState' of the TaskStep
        //
        public override ICollection<ITaskPartsBinData> EndPartsBinState
        {
            get
            {
                Precondition.ObjectNotNull(m_Step, "m_Step");
                return m_Step.EndPartsBinState;
            }
        }

        //
        // Initializes the item to display the thumbnails from specified story step.
        //
        public void Initialize(IKnowledgeObjectContext context, ITaskStep taskStep)
        {
            // Validate.
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(taskStep, "taskStep");

            // Set the step.
            m_Context = context;
            m_Step = taskStep;
            // Both handlers are attached here, so later name or action changes refresh the title
            // and icons. Assigning TaskStep does not attach them.
            m_Step.NameChanged += OnStepNameChanged;
            m_Step.TaskStepActionUpdated += OnTaskStepActionUpdated;

            // Capture happens before UpdateStep so that non-question steps have images to assign.
            // The true flag is passed on to GetWorkspaceSnapshot.
            CreateImage(true);

            // Update the item layout.
            UpdateStep();
        }


        //
        // Updates the icons of actions indicating which actions are active.
        //
        public void UpdateActionIcons()
        {
            Precondition.ObjectNotNull(m_Step, "m_Step");

            // Set the visibility of the action icons.
            m_StartActionIcon.Visible = (m_Step.StartAction != null);
            m_SuccessActionIcon.Visible = (m_Step.SuccessAction != null);
            // The failure icon needs a non-empty collection; an empty or null list hides it.
            m_FailureActionIcon.Visible = (m_Step.FailureActions != null && m_Step.FailureActions.Count > 0);
        }

        //
        // Updates the thumbanils.  
        //
        public override void UpdateThumbnails()
        {
            // The control's background images are disposed first because they are the same objects
            // as m_StartImage and m_EndImage, which CreateImage disposes and replaces next.
            if(m_StartstateSnapshot.BackgroundImage != null)
            {
                m_StartstateSnapshot.BackgroundImage.Dispose();
                m_StartstateSnapshot.BackgroundImage = null;
            }
            if(m_EndstateSnapshot.BackgroundImage != null)
            {
                m_EndstateSnapshot.BackgroundImage.Dispose();
                m_EndstateSnapshot.BackgroundImage = null;
            }
            // The workspace stays locked only while the new images are captured and assigned;
            // UnlockWorkspace runs even when capture fails.
            LockWorkspace();
            try
            {
                CreateImage(false);
                m_StartstateSnapshot.BackgroundImage = m_StartImage;
                // A missing start snapshot shows the "not captured" label instead of an empty
                // picture. No such label exists for the end state.
                m_StartstateNotCapturedLabel.Visible = m_StartImage == null;
                m_EndstateSnapshot.BackgroundImage = m_EndImage;
            }
            finally
            {
                UnlockWorkspace();
            }
        }


        #region Delete Button Handling

        //
        // Delete the step from the parent storyboard.
        //


        protected override void OnDeleteButtonClick(object sender, EventArgs e)
        {
            // The tile must sit directly inside a TaskStoryBoard; otherwise the invariant check
            // fails.
            TaskStoryBoard targetBoard = Parent as TaskStoryBoard;
            Invariant.ObjectNotNull(targetBoard, "targetBoard");
            // The board deletes its confirmed step; this tile does not pass itself or its step.
            targetBoard.DeleteConfirmedTaskStep();
        }

        #endregion


        #region Labeling

        //
        // Populate the labels with the step's information.
        //
        private void PopulateStepTitle()
        {
            m_StepTitle.Title = m_Step.Name;
            AccessibleName = m_Step.Name;
        }


        //
        // Adds a icon to the title bar to be associated with specified storyboard.
        //
        private void AddStepIcon()
        {
            // A null icon leaves the current title icon unchanged rather than clearing it.
            Image icon = m_Step.Icon;
            if (icon != null)
            {
                m_StepTitle.Icon.Icon = icon;
            }
        }


        //
        // Adds tool-tips to the action-icon buttons.
        //
        private void AddIconToolTips()
        {
            m_StartActionIcon.ToolTipText = StartActionIconToolTip;
            m_FailureActionIcon.ToolTipText = FailureActionIconToolTip;
            m_SuccessActionIcon.ToolTipText = SuccessActionIconToolTip;
        }


        //
        // Displays a question in the thumbnail area.
        //
        private void DisplayQuestionThumbnail(string question)
        {
            Precondition.ObjectNotNull(m_QuestionBox, "m_QuestionBox");

            m_QuestionBox.Text = question;
            m_QuestionBox.BringToFront();
            m_QuestionBox.Visible = true;

            // The snapshots are also disabled so they cannot be interacted with while hidden under
            // the question box.
            m_StartstateSnapshot.Visible = m_EndstateSnapshot.Visible = m_StartstateSnapshot.Enabled = m_EndstateSnapshot.Enabled = false;
        }


        //
        // Updates the item.
        //
        private void UpdateStep()
        {
            Precondition.ObjectNotNull(m_Step, "m_Step");

            // Is this a question step.
            if (m_Step is InputQuestionStep)
            {
                // Question steps show their text and hide both snapshots, so any captured images
                // are kept but not shown.
                DisplayQuestionThumbnail((m_Step as InputQuestionStep).Question);
            }
            else if (m_Step is MultipleChoiceQuestionStep)
            {
                DisplayQuestionThumbnail((m_Step as MultipleChoiceQuestionStep).Question.Text);
            }
            else
            {
                // Non-question steps hide the question box left by an earlier question step and
                // restore the stored images.
                m_QuestionBox.Visible = false;
                m_StartstateSnapshot.BackgroundImage = m_StartImage;
                m_StartstateNotCapturedLabel.Visible = m_StartImage == null;
                m_EndstateSnapshot.BackgroundImage = m_EndImage;
            }

            // Update the information in labels.
            PopulateStepTitle();
            AddStepIcon();
            AddIconToolTips();
            UpdateActionIcons();
        }


        //
        // Captures images representing the step's start and end states of the workspace.
        //
        private void CreateImage(bool isWorkspaceResized)
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(m_Step, "m_Step");
            

            // The canvas and parts bins stay locked while steps are replayed for capture; the
            // finally block always unlocks them, even if a restore or snapshot throws.
            TaskUtilities.LockWorkspacePartsBins(m_Context.PrimaryCanvas, (m_Context.Host as RallaLia.Extensibility.Producer.IProducerHost).CurrentSession.PartBins);
            try
            {
                // Old snapshots are disposed before new ones are taken, so repeated captures do
                // not leak images. If a state is null, its image stays null.
                if (m_StartImage != null)
                {
                    m_StartImage.Dispose();
                    m_StartImage = null;
                }
                if (m_EndImage != null)
                {
                    m_EndImage.Dispose();
                    m_EndImage = null;
                }

                if (m_Step.StartState != null)
                {
                    // Restoring the start state moves the shared workspace itself; the snapshot
                    // reflects whatever the workspace shows after this call.
                    TaskUtilities.RestoreStates(m_Context, m_Step.StartState, m_Step.StartPartsBinState, (m_Context.Host as RallaLia.Extensibility.Producer.IProducerHost).CurrentSession.PartBins, false, true);
                    m_StartImage = GetWorkspaceSnapshot(isWorkspaceResized);
                }

                if (m_Step.EndState != null)
                {

                    // Record which nodes already hold context-view highlighting before the step's
                    // parts are forced on, so the original highlighting can be put back after the
                    // end-state capture.
                    IHierarchyNodeCollection highlightedInOriginalHierarchy = m_Context.HierarchyRoot.Collect(NodeCollector.Selector.NodesWithHighlightInContextView);
                    // For selection steps every selected part is highlighted during the end-state
                    // capture; for other step types this call does nothing.
                    SetContextViewHighlighting(true, null);

                    try
                    {
                        TaskUtilities.RestoreStates(m_Context, m_Step.EndState, m_Step.EndPartsBinState, (m_Context.Host as RallaLia.Extensibility.Producer.IProducerHost).CurrentSession.PartBins, false, true);
                        m_EndImage = GetWorkspaceSnapshot(isWorkspaceResized);
                    }
                    finally
                    {
                        // Passing the recorded list inverts the flag for parts that were
                        // highlighted before capture, so those parts end up highlighted again and
                        // the rest are cleared. This runs even if the restore or snapshot fails.
                        SetContextViewHighlighting(false, highlightedInOriginalHierarchy);
                    }
                }

                // Attachments are reinterpreted from the node locations left by the last restored
                // state.
                m_Context.ActiveAttachments.InterpretUsingCurrentLocations();
            }
            finally
            {
                TaskUtilities.UnlockWorkspacePartsBins(m_Context.PrimaryCanvas, (m_Context.Host as RallaLia.Extensibility.Producer.IProducerHost).CurrentSession.PartBins);
            }
        }


        //
        // Processes a change in the name of the wrapped step. Updates the step title.
        //
        private void OnStepNameChanged(object sender, EventArgs eventArgs)
        {
            Precondition.ObjectNotNull(m_Step, "m_Step");
            Precondition.ObjectNotNull(m_StepTitle, "m_StepTitle");

            // Update the step title.
            m_StepTitle.Title = m_Step.Name;
            AccessibleName = m_Step.Name;
        }


        //
        // Processes a change in the action of the wrapped step. Updates the action icons
        //
        private void OnTaskStepActionUpdated(object sender, EventArgs unused)
        {
            Precondition.ObjectNotNull(m_Step, "m_Step");
            Precondition.ObjectNotNull(m_StepTitle, "m_StepTitle");

            // Update the icons.
            UpdateActionIcons();
        }

        //
        // Sets up the highlighting of the chunks for this particular step when capturing an image.
        //
        private void SetContextViewHighlighting(bool highlight, IHierarchyNodeCollection oppositeList)
        {
            // Only selection steps change highlighting; their Parts are read as a dictionary and
            // non-part values are skipped.
            if (TaskStep.StepType == SelectionStep.SelectionStepType)
            {
                foreach (object item in TaskStep.Parts.Values)
                {
                    IHierarchyPartNode node = item as IHierarchyPartNode;
                    if (node != null)
                    {
                        bool shouldHighlight;
                        if (oppositeList == null)
                        {
                            shouldHighlight = highlight;
                        }
                        else
                        {
                            // With no recorded list every part gets the requested flag; with a
                            // list, parts in it get the opposite flag.
                            if (oppositeList.Contains(node.ID))
                                shouldHighlight = !highlight;
                            else
                                shouldHighlight = highlight;
                        }

                        node.MaintainHighlightInContextView = shouldHighlight;
                    }   
                }
            }
        }
        #endregion


        #region Dispose

        //
        // Clean up any resources being used.
        //
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the snapshot images are not released
            // by this method.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion 


        #region Component Designer generated code

        //
        // Initialize the designer-managed components.
        //
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Story Step
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.ControlLightLight;
            this.Name = "TaskStoryStep";
            this.Size = new System.Drawing.Size(108, 108);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
