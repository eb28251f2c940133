/*
 * A user control that collects a step name and a free-text description, exposing both as string
 * properties. Each change to the name box runs OnNameTextChanged, which raises LegalInputChanged
 * with true when the name has non-whitespace text and false otherwise. This includes assignments
 * through StepName that change the text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components {
    public class CreateStepNameComment : UserControl
    {
        public delegate void LegalInputHandler(bool legal);
        public event LegalInputHandler LegalInputChanged;

        /// <summary>
        /// The designer sets the initial name text before subscribing to TextChanged, so no
        /// LegalInputChanged is raised for it; listeners must read StepName themselves at start.
        /// </summary>
        public CreateStepNameComment() {
            InitializeComponent();
        }

        #region Properties
        public string StepName {
            get { return m_StepName.Text; }
            set { m_StepName.Text = value; }
        }

        public string StepComment {
            get { return m_StepComment.Text; }
            set { m_StepComment.Text = value; }
        }
        #endregion

        private void OnNameTextChanged(object sender, EventArgs args) {
            // Trimming makes a name of only spaces, such as "   ", illegal, so false is passed.
            var legal = !m_StepName.Text.Trim().Equals(string.Empty);

            // With no subscribers the delegate is null, and nothing is raised.
            if (LegalInputChanged != null)
                LegalInputChanged(legal);
        }

        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit Dispose call, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_StepComment = new System.Windows.Forms.TextBox();
            this.m_StepName = new System.Windows.Forms.TextBox();
            this.m_CommentLabel = new System.Windows.Forms.Label();
            this.m_NameLabel = new System.Windows.Forms.Label();
            this.m_Required = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_StepComment
            // 
            this.m_StepComment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.m_StepComment.Location = new System.Drawing.Point(6, 79);
            this.m_StepComment.Multiline = true;
            this.m_StepComment.Name = "m_StepComment";
            this.m_StepComment.Size = new System.Drawing.Size(212, 102);
            this.m_StepComment.TabIndex = 1;
            // 
            // m_StepName
            // 
            this.m_StepName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.m_StepName.Location = new System.Drawing.Point(6, 22);
            this.m_StepName.Name = "m_StepName";
            this.m_StepName.Size = new System.Drawing.Size(212, 20);
            this.m_StepName.TabIndex = 0;
            this.m_StepName.Text = "Select right_leg";
            this.m_StepName.TextChanged += new System.EventHandler(this.OnNameTextChanged);
            // 
            // m_CommentLabel
            // 
            this.m_CommentLabel.AutoSize = true;
            this.m_CommentLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_CommentLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_CommentLabel.Location = new System.Drawing.Point(3, 60);
            this.m_CommentLabel.Margin = new System.Windows.Forms.Padding(3);
            this.m_CommentLabel.Name = "m_CommentLabel";
            this.m_CommentLabel.Size = new System.Drawing.Size(60, 13);
            this.m_CommentLabel.TabIndex = 12;
            this.m_CommentLabel.Text = "Description";
            // 
            // m_NameLabel
            // 
            this.m_NameLabel.AutoSize = true;
            this.m_NameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_NameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_NameLabel.Location = new System.Drawing.Point(3, 3);
            this.m_NameLabel.Margin = new System.Windows.Forms.Padding(3);
            this.m_NameLabel.Name = "m_NameLabel";
            this.m_NameLabel.Size = new System.Drawing.Size(39, 13);
            this.m_NameLabel.TabIndex = 15;
            this.m_NameLabel.Text = "Name*";
            // 
            // m_Required
            // 
            this.m_Required.AutoSize = true;
            this.m_Required.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Required.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_Required.Location = new System.Drawing.Point(3, 187);
            this.m_Required.Margin = new System.Windows.Forms.Padding(3);
            this.m_Required.Name = "m_Required";
            this.m_Required.Size = new System.Drawing.Size(54, 13);
            this.m_Required.TabIndex = 16;
            this.m_Required.Text = "*Required";
            // 
            // CreateStepNameComment
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_Required);
            this.Controls.Add(this.m_NameLabel);
            this.Controls.Add(this.m_StepComment);
            this.Controls.Add(this.m_StepName);
            this.Controls.Add(this.m_CommentLabel);
            this.Name = "CreateStepNameComment";
            this.Size = new System.Drawing.Size(221, 208);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Fields
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox m_StepComment;
        private System.Windows.Forms.TextBox m_StepName;
        private System.Windows.Forms.Label m_CommentLabel;
        private System.Windows.Forms.Label m_NameLabel;
        private System.Windows.Forms.Label m_Required;
        #endregion
    }
}
