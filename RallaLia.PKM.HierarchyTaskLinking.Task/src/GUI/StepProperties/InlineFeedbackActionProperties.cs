/*
 * A properties panel for an inline-feedback action on multiple-choice question steps. Two radio
 * buttons mirror the action's AllAnswers flag; the designer wires a handler only to the All
 * answers button. A button opens the question editor on the panel's current step. From that
 * editor, a preview shows the question dialog, and on OK the dialog's size and splitter position
 * are stored back into the step. ValidateAction accepts only multiple-choice steps with an action
 * sequence, and Initialize asserts the same step type.
 */
using System;
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep;
using RallaLia.Extensibility.Producer.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.HierarchyTaskLinking.Properties;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Framework.Help;
using RallaLia.PKM.UserInterface.Controls.Tasks;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StepProperties
{
    public class InlineFeedbackActionProperties : ActionPropertiesBase
    {
        /// <summary>
        /// IEditableActionProperties
        /// </summary>
        public override RallaLia.Extensibility.Plugins.Tasks.ITaskAction Action 
        {
            get
            {
                return m_Action;
            }
            set
            {
                // m_Action is assigned before the buttons are set. Changing Checked raises
                // AllAnswersRadioButtonCheckedChanged, which writes the same value back into this
                // new action.
                m_Action = value as InlineFeedbackAction;
                m_AllAnswersRadioButton.Checked = m_Action.AllAnswers;
                // The two buttons share a container, so checking one unchecks the other. Setting
                // both keeps them consistent even if the first assignment raised no event.
                m_SubmittedAnswersRadioButton.Checked = !m_Action.AllAnswers;
            }
        }

        /// <summary>
        /// IEditableActionProperties
        /// </summary>
        public override System.Drawing.Image Icon
        {
            get
            {
                Precondition.Check(IconImageList.Images.Count > 0, "Icon missing");
                return IconImageList.Images[0];
            }
        }

        /// <summary>
        /// IEditableActionProperties
        /// </summary>
        public override RallaLia.Extensibility.Plugins.Tasks.ITaskAction NewActionInstance
        {
            get 
            {
                return new InlineFeedbackAction(m_Step);
            }
        }

        public InlineFeedbackActionProperties()
        {
            InitializeComponent();
            PopulateImageLists();

            m_ActionType = "Inline Feedback";
            m_OrderValue = OrderValue;
        }

        public override bool ValidateAction(RallaLia.Extensibility.KnowledgeObject.Tasks.ITaskStep step,
                                            ActionSequence actionSequence)
        {
            // Both conditions are required. For example, a multiple-choice step with
            // ActionSequence.None is rejected.
            return step is MultipleChoiceQuestionStep && actionSequence != ActionSequence.None;
        }

        public override void Initialize(RallaLia.Extensibility.KnowledgeObject.Tasks.ITaskStep step)
        {
            Invariant.ObjectNotNull(m_Host, "m_Host");
            Precondition.ArgumentNotNull(step, "ITaskStep: step");
            // This mirrors ValidateAction, so the panel is only initialized for steps that the
            // panel accepts.
            Precondition.Check(step is MultipleChoiceQuestionStep, "Invalid step type");
            Invariant.ObjectNotNull(m_Host.CurrentSession.Context.ActiveConfiguration,
                                    "active configuration");

            base.Initialize(step);
        }

        /// <summary>
        /// CheckedChanged fires both when the All button gains the check and when it loses it. This
        /// single handler therefore also covers the user picking the Submitted button.
        /// </summary>
        private void AllAnswersRadioButtonCheckedChanged(object sender, System.EventArgs e)
        {
            m_Action.AllAnswers = m_AllAnswersRadioButton.Checked;
        }

        private void EditQuestionButtonClick(object sender, System.EventArgs e)
        {
            Precondition.ObjectNotNull(m_Step, "m_Step");
            Precondition.Check(m_Step is MultipleChoiceQuestionStep, "Invalid step type");

            // m_Step is non-null here, so the editor always opens on the existing step rather than
            // creating one.
            ShowMultipleChoiceDialog(m_Step as MultipleChoiceQuestionStep);
        }

        /// <summary>
        /// Opens the question editor as a modal dialog. A null step creates a new question under
        /// the insert title; otherwise the given step is edited under a title containing its name.
        /// Returns the editor's step on OK and the passed-in step otherwise.
        /// </summary>
        private MultipleChoiceQuestionStep ShowMultipleChoiceDialog(MultipleChoiceQuestionStep step)
        {
            Precondition.ObjectNotNull(m_Host.Context, "m_Host.Context");

            MultipleChoiceQuestionEditor editor = new MultipleChoiceQuestionEditor();
            if(step == null)
            {
                editor.Step = new MultipleChoiceQuestionStep(m_Host.Context);
                editor.Text = MultipleChoiceQuestionEditor.InsertMultipleChoiceQuestionTitle;
            }
            else
            {
                editor.Step = step;
                editor.Text = string.Format(MultipleChoiceQuestionEditor.EditMultipleChoiceQuestionTitleFormat, step.Name);
            }

			// The preview handler is attached before the modal ShowDialog call, so that previews
			// requested from inside the editor reach this panel.
			editor.PreviewButtonClicked += OnMultipleChoiceQuestionPreview;

			bool dialogResultOk = editor.ShowDialog() == DialogResult.OK;

            return dialogResultOk ? editor.Step : step;
        }

		private void OnMultipleChoiceQuestionPreview(object sender, MultipleChoiceQuestionEditor.PreviewEventArgs args)
		{
            Precondition.ArgumentNotNull(args, "args");
            MultipleChoiceQuestionStep step = args.Step;

            // The dialog opens with the layout last saved on the step and uses the step's
            // EnsureCorrectNumberSelected setting.
            MultipleChoiceQuestionDialog dialog = new MultipleChoiceQuestionDialog(step.DialogSize,
                                                                                   step.DialogSplitterDistance,
                                                                                   step.EnsureCorrectNumberSelected);
            MultipleChoiceQuestionDialogController controller = new MultipleChoiceQuestionDialogController(dialog, step);
			DialogDisplayMode displayMode = DialogDisplayMode.AsSubmissionResponseSingleAnswer;
		    // This panel is the owner. The dialog is shown as a response to a submission with a
		    // single answer.
		    System.Windows.Forms.DialogResult result = controller.ShowDialog(this, displayMode);

            if(result == DialogResult.OK)
            {
                // Only an OK result saves the dialog's current size and splitter distance into the
                // step, so the next preview reopens with that layout.
                step.DialogSize = dialog.Size;
                step.DialogSplitterDistance = dialog.SplitterDistance;
            }
		}

        private void PopulateImageLists()
        {
            IconImageList.Images.Clear();
            // The panel icon is stored at index 0, which the Icon getter reads.
            IconImageList.Images.Add(Properties.Resources.MultipleChoiceQuestionStep);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region InitializeComponent
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_Label = new System.Windows.Forms.Label();
            this.m_AllAnswersRadioButton = new System.Windows.Forms.RadioButton();
            this.m_SubmittedAnswersRadioButton = new System.Windows.Forms.RadioButton();
            this.m_EditQuestionLabel = new System.Windows.Forms.Label();
            this.m_EditQuestionButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_Label
            // 
            this.m_Label.AutoSize = true;
            this.m_Label.Location = new System.Drawing.Point(3, 47);
            this.m_Label.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.m_Label.Name = "m_Label";
            this.m_Label.Size = new System.Drawing.Size(179, 13);
            this.m_Label.TabIndex = 2;
            this.m_Label.Text = "Display inline feedback message for:";
            this.m_Label.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // m_AllAnswersRadioButton
            // 
            this.m_AllAnswersRadioButton.AutoSize = true;
            this.m_AllAnswersRadioButton.Location = new System.Drawing.Point(20, 89);
            this.m_AllAnswersRadioButton.Name = "m_AllAnswersRadioButton";
            this.m_AllAnswersRadioButton.Size = new System.Drawing.Size(78, 17);
            this.m_AllAnswersRadioButton.TabIndex = 3;
            this.m_AllAnswersRadioButton.TabStop = true;
            this.m_AllAnswersRadioButton.Text = "All answers";
            this.m_AllAnswersRadioButton.UseVisualStyleBackColor = true;
            this.m_AllAnswersRadioButton.CheckedChanged += new System.EventHandler(this.AllAnswersRadioButtonCheckedChanged);
            // 
            // m_SubmittedAnswersRadioButton
            // 
            this.m_SubmittedAnswersRadioButton.AutoSize = true;
            this.m_SubmittedAnswersRadioButton.Checked = true;
            this.m_SubmittedAnswersRadioButton.Location = new System.Drawing.Point(20, 66);
            this.m_SubmittedAnswersRadioButton.Name = "m_SubmittedAnswersRadioButton";
            this.m_SubmittedAnswersRadioButton.Size = new System.Drawing.Size(151, 17);
            this.m_SubmittedAnswersRadioButton.TabIndex = 4;
            this.m_SubmittedAnswersRadioButton.TabStop = true;
            this.m_SubmittedAnswersRadioButton.Text = "Only for submitted answers";
            this.m_SubmittedAnswersRadioButton.UseVisualStyleBackColor = true;
            // 
            // m_EditQuestionLabel
            // 
            this.m_EditQuestionLabel.Anchor = System.Windows.Forms.AnchorStyles.Top
                                              | System.Windows.Forms.AnchorStyles.Left
                                              | System.Windows.Forms.AnchorStyles.Right;
            this.m_EditQuestionLabel.Location = new System.Drawing.Point(3, 115);
            this.m_EditQuestionLabel.Name = "m_EditQuestionLabel";
            this.m_EditQuestionLabel.Size = new System.Drawing.Size(219, 28);
            this.m_EditQuestionLabel.TabIndex = 5;
            this.m_EditQuestionLabel.Text = "View or edit the question\'s inline feedback messages by clicking this button.";
            this.m_EditQuestionLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // m_EditQuestionButton
            // 
            this.m_EditQuestionButton.AutoSize = true;
            this.m_EditQuestionButton.Image = Properties.Resources.MultipleChoiceQuestionStep;
            this.m_EditQuestionButton.Location = new System.Drawing.Point(13, 149);
            this.m_EditQuestionButton.Name = "m_EditQuestionButton";
            this.m_EditQuestionButton.Size = new System.Drawing.Size(195, 26);
            this.m_EditQuestionButton.TabIndex = 6;
            this.m_EditQuestionButton.Text = "Edit Inline Question Feedback ...";
            this.m_EditQuestionButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_EditQuestionButton.UseVisualStyleBackColor = true;
            this.m_EditQuestionButton.Click += new System.EventHandler(this.EditQuestionButtonClick);
            // 
            // InlineFeedbackActionProperties
            // 
            this.Controls.Add(this.m_EditQuestionButton);
            this.Controls.Add(this.m_EditQuestionLabel);
            this.Controls.Add(this.m_SubmittedAnswersRadioButton);
            this.Controls.Add(this.m_AllAnswersRadioButton);
            this.Controls.Add(this.m_Label);
            this.Name = "InlineFeedbackActionProperties";
            this.Size = new System.Drawing.Size(225, 250);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion InitializeComponent

        #region Member Variables
        /// <summary>
        /// Copied into m_OrderValue by the constructor; the go-to panel uses 600 and the no-action
        /// panel 0.
        /// </summary>
        private static readonly int OrderValue = 400;

        private InlineFeedbackAction m_Action;

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label m_Label;
        private System.Windows.Forms.RadioButton m_AllAnswersRadioButton;
        private System.Windows.Forms.RadioButton m_SubmittedAnswersRadioButton;
        private System.Windows.Forms.Label m_EditQuestionLabel;
        private System.Windows.Forms.Button m_EditQuestionButton;
        #endregion Member Variables
    }
}
