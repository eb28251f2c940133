using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Help;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.Utilities.Constraints
{
    /// <summary>
    /// Instructions for the "Move to Tolerance" workflow. Also presents a
    /// "Learn More" link that could lead to a topic in the help.
    /// </summary>
    internal class ConstraintToleranceMessageWindow: Form
    {
        /// <summary>
        /// The left mouse button is pressed to indicate that the user wants to
        /// start over and redefine the "tolerance window".
        /// </summary>
        public event EventHandler ReadyToleranceSetup;


        #region Construction.

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstraintToleranceMessageWindow"/> class.
        /// </summary>
        internal ConstraintToleranceMessageWindow()
        {
            InitializeComponent();
        }

        #endregion Construction.


        #region Startup.

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstraintToleranceMessageWindow"/> class.
        /// </summary>
        /// <param name="eventHubKey">The key for Library's Event Hub. This
        /// allows the tolerance window to raise events.</param>
        internal ConstraintToleranceMessageWindow(object eventHubKey)
            : this()
        {
            // The parameterless constructor has already built the controls through this(), so only
            // the key remains to be checked and kept here.
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");

            m_EventHubKey = eventHubKey;
        }

        #endregion Startup.


        #region Event Handlers.

        /// <summary>
        /// Raise the <see cref="ReadyToleranceSetup"/> event. This prepares all
        /// viewers to start receiving mouse event notifications in order to
        /// define the start (and end) of the "tolerance window".
        /// </summary>
        private void OnBeginButtonClicked(object sender, EventArgs unused)
        {
            // Disabled before the event is raised so a second click cannot start another capture
            // while the first is under way. Nothing in this class enables it again, so each window
            // starts at most one capture.
            m_CaptureStartPositionButton.Enabled = false;

            // With no subscriber, the click only disables the button, which leaves the window with
            // no way to begin capture.
            if (null != ReadyToleranceSetup)
            {
                ReadyToleranceSetup(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Show an informational message that explains the bounding box of the 
        /// current attachment position and describes the fuzziness of the part's
        /// end position that is still an acceptable "hit."
        /// </summary>
        private void OnHelpButtonClicked(object sender, EventArgs unused)
        {
            // The link label is wired to this handler. The topic shown depends only on HelpAnchor,
            // so renaming the help topic means changing that string.
            HelpManager.Instance.ProcessHelpRequest(ConstraintToleranceMessageWindow.HelpAnchor);
        }

        #endregion Event Handlers.


        #region Privates.

        /// <summary>
        /// The XML anchor value for the help topic that describes constraint
        /// tolerance.
        /// </summary>
        private static readonly string HelpAnchor =
            "defining-the-tolerance-region-for-a-move-step";

        #endregion Privates.




        #region Disposal.

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Disposal.


        #region Windows Form Designer generated code.

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ConstraintToleranceMessageWindow));
            m_CaptureStartPositionButton = new Button();
            label1 = new Label();
            m_LearnMoreLinkLabel = new LinkLabel();
            label2 = new Label();
            SuspendLayout();
            // 
            // m_CaptureStartPositionButton
            // 
            m_CaptureStartPositionButton.Anchor = AnchorStyles.Right;
            m_CaptureStartPositionButton.Location = new System.Drawing.Point(246, 99);
            m_CaptureStartPositionButton.Name = "m_CaptureStartPositionButton";
            m_CaptureStartPositionButton.Size = new System.Drawing.Size(200, 23);
            m_CaptureStartPositionButton.TabIndex = 1;
            m_CaptureStartPositionButton.Text = "Capture Start of Tolerance Region";
            m_CaptureStartPositionButton.UseCompatibleTextRendering = true;
            m_CaptureStartPositionButton.UseVisualStyleBackColor = true;
            m_CaptureStartPositionButton.Click += OnBeginButtonClicked;
            // 
            // label1
            // 
            label1.Location = new System.Drawing.Point(6, 9);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(458, 32);
            label1.TabIndex = 4;
            label1.Text = "Users will successfully complete the task step when they move or rotate the constrained parts to somewhere within the tolerance region.";
            label1.UseCompatibleTextRendering = true;
            // 
            // m_LearnMoreLinkLabel
            // 
            m_LearnMoreLinkLabel.BackColor = System.Drawing.Color.Transparent;
            m_LearnMoreLinkLabel.Location = new System.Drawing.Point(246, 22);
            m_LearnMoreLinkLabel.Name = "m_LearnMoreLinkLabel";
            m_LearnMoreLinkLabel.Size = new System.Drawing.Size(76, 19);
            m_LearnMoreLinkLabel.TabIndex = 5;
            m_LearnMoreLinkLabel.TabStop = true;
            m_LearnMoreLinkLabel.Text = "Learn more...";
            m_LearnMoreLinkLabel.UseCompatibleTextRendering = true;
            m_LearnMoreLinkLabel.Click += OnHelpButtonClicked;
            // 
            // label2
            // 
            label2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            label2.Location = new System.Drawing.Point(9, 54);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(458, 125);
            label2.TabIndex = 6;
            label2.Text = resources.GetString("label2.Text");
            label2.UseCompatibleTextRendering = true;
            // 
            // ConstraintToleranceMessageWindow
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(476, 198);
            Controls.Add(m_LearnMoreLinkLabel);
            Controls.Add(m_CaptureStartPositionButton);
            Controls.Add(label2);
            Controls.Add(label1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ConstraintToleranceMessageWindow";
            ShowInTaskbar = false;
            Text = "Specify Constraint Tolerance";
            TopMost = true;
            ResumeLayout(false);
        }

        private IContainer components;
        private Button m_CaptureStartPositionButton;
        private Label label1;
        private LinkLabel m_LearnMoreLinkLabel;
        private Label label2;
        private object m_EventHubKey;

        #endregion
    }
}
