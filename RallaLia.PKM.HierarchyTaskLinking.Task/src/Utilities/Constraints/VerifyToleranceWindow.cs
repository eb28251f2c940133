using System;
using System.Drawing;
using System.Windows.Forms;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.Utilities.Constraints
{
    /// <summary>
    /// A floating message window that presents the captured constraint tolerance
    /// to the user so they can get visual verification of the captured region.
    /// </summary>
    public class VerifyToleranceWindow: Form
    {
        /// <summary>
        /// Occurs when the user clicks on the "Start" button to refresh the
        /// tolerance region's starting position from the selected object's
        /// current starting location.
        /// </summary>
        public event EventHandler StartPositionClick;

        /// <summary>
        /// Occurs when the user clicks on the "End" button to refresh the
        /// tolerance region's goal position from the selected object's
        /// current ending location.
        /// </summary>
        public event EventHandler EndPositionClick;


        #region Construction.

        /// <summary>
        /// Initializes a new instance of the <see cref="VerifyToleranceWindow"/> class.
        /// </summary>
        public VerifyToleranceWindow()
        {
            InitializeComponent();

            // Convert System Icon to bitmap because it would otherwise appear
            // nearly empty.
            m_IconPictureBox.Image = SystemIcons.Question.ToBitmap();
        }

        #endregion Construction.


        #region Event Handlers.

        /// <summary>
        /// Occurs when [accept button click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnAcceptButtonClick(object sender, EventArgs e)
        {
            // The Yes button has no DialogResult of its own, so this is what makes it return OK.
            // It also runs when Enter triggers the form's AcceptButton. Setting DialogResult
            // closes a modal form.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Handles the FormClosing event of the OnFormClosing control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.FormClosingEventArgs"/> instance containing the event data.</param>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // If the user closes us by clicking the little 'X' at the top,
            // we'll interpret that as meaning that they want to set
            // a new start position for the tolerance window.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // Only closes started by the user are remapped, giving the X the same Cancel
                // result as the No button. Closes from code or Windows shutdown keep whatever
                // DialogResult is already set.
                DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Triggers a <see cref="StartPositionClick"/> event.
        /// </summary>
        private void OnStartButtonClicked(object sender, EventArgs unused)
        {
            if (null != StartPositionClick)
            {
                // sender is the Start button, not this window, so handlers should not cast it to
                // VerifyToleranceWindow. The window stays open, and refreshing the position is
                // left to subscribers.
                StartPositionClick(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Triggers an <see cref="EndPositionClick"/> event.
        /// </summary>
        private void OnEndButtonClicked(object sender, EventArgs unused)
        {
            if (null != EndPositionClick)
            {
                // As with Start, sender is the End button, and the window stays open while
                // subscribers refresh the goal position.
                EndPositionClick(sender, EventArgs.Empty);
            }
        }

        #endregion Event Handlers.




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
            label1 = new Label();
            label2 = new Label();
            m_CancelButton = new Button();
            m_StartPositionButton = new Button();
            m_EndPositionButton = new Button();
            m_AcceptButton = new Button();
            m_IconPictureBox = new PictureBox();
            panel1 = new Panel();
            ((System.ComponentModel.ISupportInitialize)(m_IconPictureBox)).BeginInit();
            SuspendLayout();
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(56, 20);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(222, 13);
            label1.TabIndex = 0;
            label1.Text = "Are you satisfied with the captured tolerance?";
            // 
            // label2
            // 
            label2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(56, 55);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(116, 13);
            label2.TabIndex = 1;
            label2.Text = "Show tolerance region:";
            // 
            // m_CancelButton
            // 
            m_CancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_CancelButton.DialogResult = DialogResult.Cancel;
            m_CancelButton.Location = new System.Drawing.Point(285, 109);
            m_CancelButton.Name = "m_CancelButton";
            m_CancelButton.Size = new System.Drawing.Size(75, 23);
            m_CancelButton.TabIndex = 2;
            m_CancelButton.Text = "&No";
            m_CancelButton.UseVisualStyleBackColor = true;
            // 
            // m_StartPositionButton
            // 
            m_StartPositionButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_StartPositionButton.Location = new System.Drawing.Point(178, 50);
            m_StartPositionButton.Name = "m_StartPositionButton";
            m_StartPositionButton.Size = new System.Drawing.Size(89, 23);
            m_StartPositionButton.TabIndex = 3;
            m_StartPositionButton.Text = "&Start Position";
            m_StartPositionButton.UseVisualStyleBackColor = true;
            m_StartPositionButton.Click += OnStartButtonClicked;
            // 
            // m_EndPositionButton
            // 
            m_EndPositionButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_EndPositionButton.Location = new System.Drawing.Point(273, 50);
            m_EndPositionButton.Name = "m_EndPositionButton";
            m_EndPositionButton.Size = new System.Drawing.Size(89, 23);
            m_EndPositionButton.TabIndex = 4;
            m_EndPositionButton.Text = "&End Position";
            m_EndPositionButton.UseVisualStyleBackColor = true;
            m_EndPositionButton.Click += OnEndButtonClicked;
            // 
            // m_AcceptButton
            // 
            m_AcceptButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_AcceptButton.Location = new System.Drawing.Point(204, 109);
            m_AcceptButton.Name = "m_AcceptButton";
            m_AcceptButton.Size = new System.Drawing.Size(75, 23);
            m_AcceptButton.TabIndex = 5;
            m_AcceptButton.Text = "&Yes";
            m_AcceptButton.UseVisualStyleBackColor = true;
            m_AcceptButton.Click += OnAcceptButtonClick;
            // 
            // m_IconPictureBox
            // 
            m_IconPictureBox.Location = new System.Drawing.Point(12, 20);
            m_IconPictureBox.Name = "m_IconPictureBox";
            m_IconPictureBox.Size = new System.Drawing.Size(32, 32);
            m_IconPictureBox.TabIndex = 6;
            m_IconPictureBox.TabStop = false;
            // 
            // panel1
            // 
            panel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            panel1.BackColor = System.Drawing.SystemColors.ControlDark;
            panel1.BorderStyle = BorderStyle.Fixed3D;
            panel1.Location = new System.Drawing.Point(12, 99);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(348, 1);
            panel1.TabIndex = 7;
            // 
            // VerifyToleranceWindow
            // 
            AcceptButton = m_AcceptButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = m_CancelButton;
            ClientSize = new System.Drawing.Size(372, 144);
            Controls.Add(panel1);
            Controls.Add(m_IconPictureBox);
            Controls.Add(m_AcceptButton);
            Controls.Add(m_EndPositionButton);
            Controls.Add(m_StartPositionButton);
            Controls.Add(m_CancelButton);
            Controls.Add(label2);
            Controls.Add(label1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "VerifyToleranceWindow";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Verify Tolerance";
            FormClosing += OnFormClosing;
            ((System.ComponentModel.ISupportInitialize)(m_IconPictureBox)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private Label label1;
        private Label label2;
        private Button m_CancelButton;
        private Button m_StartPositionButton;
        private Button m_EndPositionButton;
        private Button m_AcceptButton;
        private PictureBox m_IconPictureBox;
        private Panel panel1;

        #endregion
    }
}
