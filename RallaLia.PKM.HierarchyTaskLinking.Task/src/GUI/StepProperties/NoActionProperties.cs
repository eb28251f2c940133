/*
 * A properties panel for choosing no feedback action. It shows fixed explanatory text and a Learn
 * more link that sends a help request for a fixed anchor. It creates NoAction instances for the
 * current step and is valid only for a negative action sequence.
 */
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Framework.Help;
using RallaLia.PKM.HierarchyTaskLinking.Properties;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StepProperties
{
    public class NoActionProperties : ActionPropertiesBase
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
                // A value that is not a NoAction becomes null through the cast. There are no
                // controls to update, since this panel edits nothing on the action.
                m_Action = value as NoAction;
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
                return new NoAction(m_Step);
            }
        }

        /// <summary>
        /// Help topic anchor passed to HelpManager when the Learn more link is clicked.
        /// </summary>
        private static readonly string HelpAnchor = "adding-or-editing-feedback-in-a-task-step";
        /// <summary>
        /// Copied into m_OrderValue by the constructor; the inline-feedback panel uses 400 and the
        /// go-to panel 600.
        /// </summary>
        private static readonly int OrderValue = 0;

        public NoActionProperties()
        {
            InitializeComponent();
            PopulateImageLists();

            m_ActionType = "None";
            m_OrderValue = OrderValue;
        }

        public override bool ValidateAction(RallaLia.Extensibility.KnowledgeObject.Tasks.ITaskStep step,
                                            RallaLia.Extensibility.Producer.Tasks.ActionSequence actionSequence)
        {
            // Unlike the go-to and inline-feedback panels, which accept any sequence except None,
            // this choice is offered only for ActionSequence.Negative, whatever the step.
            return actionSequence == RallaLia.Extensibility.Producer.Tasks.ActionSequence.Negative;
        }

        private void m_LinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Routes the anchor through the shared HelpManager singleton rather than opening
            // anything directly.
            HelpManager.Instance.ProcessHelpRequest(HelpAnchor);
        }

        private void PopulateImageLists()
        {
            IconImageList.Images.Clear();
            // The panel icon is stored at index 0, which the Icon getter reads.
            IconImageList.Images.Add(Properties.Resources.NoAction);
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
            this.m_LinkLabel = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // m_Label
            // 
            this.m_Label.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Label.Location = new System.Drawing.Point(3, 47);
            this.m_Label.Name = "m_Label";
            this.m_Label.Size = new System.Drawing.Size(219, 94);
            this.m_Label.TabIndex = 2;
            this.m_Label.Text = "The user will not be presented with any feedback action when they fail to success" +
                                "fully complete the task step on this attempt.";
            this.m_Label.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // m_LinkLabel
            // 
            this.m_LinkLabel.AutoSize = true;
            this.m_LinkLabel.Location = new System.Drawing.Point(3, 144);
            this.m_LinkLabel.Margin = new System.Windows.Forms.Padding(3);
            this.m_LinkLabel.Name = "m_LinkLabel";
            this.m_LinkLabel.Size = new System.Drawing.Size(69, 13);
            this.m_LinkLabel.TabIndex = 3;
            this.m_LinkLabel.TabStop = true;
            this.m_LinkLabel.Text = "Learn more...";
            this.m_LinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkLabel_LinkClicked);
            // 
            // NoActionProperties
            // 
            this.Controls.Add(this.m_Label);
            this.Controls.Add(this.m_LinkLabel);
            this.Name = "NoActionProperties";
            this.Size = new System.Drawing.Size(225, 250);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion InitializeComponent

        #region Member Variables
        private NoAction m_Action;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label m_Label;
        private System.Windows.Forms.LinkLabel m_LinkLabel;
        #endregion Member Variables
    }
}
