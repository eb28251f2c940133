/*
 * A WinForms panel for a step that has no actions of one kind. The constructor picks an
 * explanatory message and a help anchor from the ActionSequence value. The "Learn more..." link
 * sends that anchor to HelpManager when clicked. Both child controls are created and placed at
 * fixed positions by InitializeComponent.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.Extensibility.Producer.Tasks;
using RallaLia.PKM.Framework.Help;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StepProperties
{
    public class NoActionsAddedProperties : UserControl
    {
        private static readonly string StartActionText = "No start action is currently selected.\n\r\n\rIf needed, " +
                                                         "select and add actions to start this step with.";

        private static readonly string SuccessActionText = "No success action is currently selected.\n\r\n\rIf " +
                                                           "needed, select and add actions to be performed when this " +
                                                           "step is successfully completed.";

        private static readonly string FailureActionText = "No failure actions are currently selected.\n\r\n\rThe " +
                                                           "user will not be presented with any feedback when they " +
                                                           "fail to successfully complete the task step.\n\r\n\rIf " +
                                                           "needed, select and add actions to be performed when the " +
                                                           "user attempts and fails to successfully complete the " +
                                                           "task step.";

        private static readonly string StartActionHelpAnchor =
            "adding-a-callout-or-message-to-the-start-of-a-step";

        private static readonly string SuccessActionHelpAnchor = "showing-feedback-after-a-correct-response";
        private static readonly string FailureActionHelpAnchor = "showing-feedback-after-an-incorrect-response";
        private IContainer components;
        /// <summary>
        /// Set only in the constructor. It stays empty for action types other than Start, Success
        /// and Failure.
        /// </summary>
        private readonly string m_HelpAnchor = "";
        private Label m_Label;
        private LinkLabel m_HelpLinkLabel;

        public NoActionsAddedProperties(ActionSequence actionType)
        {
            // Must run before the switch, because it creates m_Label and m_HelpLinkLabel, which
            // the switch writes to.
            InitializeComponent();

            switch (actionType)
            {
                case ActionSequence.Start:
                    m_Label.Text = StartActionText;
                    m_HelpAnchor = StartActionHelpAnchor;
                    break;

                case ActionSequence.Success:
                    m_Label.Text = SuccessActionText;
                    m_HelpAnchor = SuccessActionHelpAnchor;
                    break;

                case ActionSequence.Failure:
                    m_Label.Text = FailureActionText;
                    m_HelpAnchor = FailureActionHelpAnchor;
                    break;

                default:
                    // Clear the label and hide the help link for any other action type.
                    m_Label.Text = "";
                    // With the link hidden it cannot be clicked, so the empty anchor is never sent
                    // to the help system.
                    m_HelpLinkLabel.Hide();
                    break;
            }
        }

        private void m_HelpLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens help at the anchor chosen in the constructor for this panel's action type.
            HelpManager.Instance.ProcessHelpRequest(m_HelpAnchor);
        }

        protected override void Dispose(bool disposing)
        {
            // components may be null here, since InitializeComponent never assigns it.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The label spans y 11 to 167 (11 + 156), and the link starts at y 167. Bottom-aligning
        /// the text keeps the message just above the link. The Top, Left and Right anchors let the
        /// label widen with the control.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_Label = new System.Windows.Forms.Label();
            this.m_HelpLinkLabel = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // m_Label
            // 
            this.m_Label.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Label.Location = new System.Drawing.Point(3, 11);
            this.m_Label.Name = "m_Label";
            this.m_Label.Size = new System.Drawing.Size(219, 156);
            this.m_Label.TabIndex = 0;
            this.m_Label.Text = "";
            this.m_Label.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // m_HelpLinkLabel
            // 
            this.m_HelpLinkLabel.AutoSize = true;
            this.m_HelpLinkLabel.Location = new System.Drawing.Point(3, 167);
            this.m_HelpLinkLabel.Name = "m_HelpLinkLabel";
            this.m_HelpLinkLabel.Size = new System.Drawing.Size(69, 13);
            this.m_HelpLinkLabel.TabIndex = 1;
            this.m_HelpLinkLabel.TabStop = true;
            this.m_HelpLinkLabel.Text = "Learn more...";
            this.m_HelpLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_HelpLinkLabel_LinkClicked);
            // 
            // NoActionsAddedProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_HelpLinkLabel);
            this.Controls.Add(this.m_Label);
            this.Name = "NoActionsAddedProperties";
            this.Size = new System.Drawing.Size(225, 250);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
