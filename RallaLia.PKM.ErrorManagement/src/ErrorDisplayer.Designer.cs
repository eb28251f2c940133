namespace RallaLia.PKM.ErrorManagement
{
    partial class ErrorDisplayer
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button m_CloseBtn;
        private System.Windows.Forms.TableLayoutPanel m_ErrorInfoLayout;
        private System.Windows.Forms.Label m_SolutionsLabel;
        private System.Windows.Forms.Label m_ExceptionDetailsLabel;
        private System.Windows.Forms.Panel m_ErrorInfoPanel;
        private System.Windows.Forms.Label m_CausesTitleLabel;
        private System.Windows.Forms.Label m_CausesLabel;
        private System.Windows.Forms.Label m_SolutionsTitleLabel;
        private System.Windows.Forms.Button m_CopyBtn;
        private System.Windows.Forms.LinkLabel m_ShowHideDetailsLink;
        private System.Windows.Forms.TableLayoutPanel m_DataLayout;
        private System.Windows.Forms.TableLayoutPanel m_ResultsLayout;
        private System.Windows.Forms.Label m_ErrorMessageLabel;
        private System.Windows.Forms.LinkLabel m_SupportLink;
        private System.Windows.Forms.Label m_InstructionLabel;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_ErrorInfoPanel = new System.Windows.Forms.Panel();
            this.m_ResultsLayout = new System.Windows.Forms.TableLayoutPanel();
            this.m_ErrorInfoLayout = new System.Windows.Forms.TableLayoutPanel();
            this.m_SolutionsLabel = new System.Windows.Forms.Label();
            this.m_CausesTitleLabel = new System.Windows.Forms.Label();
            this.m_CausesLabel = new System.Windows.Forms.Label();
            this.m_SolutionsTitleLabel = new System.Windows.Forms.Label();
            this.m_ExceptionDetailsLabel = new System.Windows.Forms.Label();
            this.m_ShowHideDetailsLink = new System.Windows.Forms.LinkLabel();
            this.m_CloseBtn = new System.Windows.Forms.Button();
            this.m_CopyBtn = new System.Windows.Forms.Button();
            this.m_DataLayout = new System.Windows.Forms.TableLayoutPanel();
            this.m_InstructionLabel = new System.Windows.Forms.Label();
            this.m_SupportLink = new System.Windows.Forms.LinkLabel();
            this.m_ErrorMessageLabel = new System.Windows.Forms.Label();
            this.m_ErrorInfoPanel.SuspendLayout();
            this.m_ResultsLayout.SuspendLayout();
            this.m_ErrorInfoLayout.SuspendLayout();
            this.m_DataLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ErrorInfoPanel
            // 
            this.m_ErrorInfoPanel.AutoScroll = true;
            this.m_ErrorInfoPanel.Controls.Add(this.m_ResultsLayout);
            this.m_ErrorInfoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ErrorInfoPanel.Location = new System.Drawing.Point(3, 72);
            this.m_ErrorInfoPanel.Name = "m_ErrorInfoPanel";
            this.m_ErrorInfoPanel.Size = new System.Drawing.Size(462, 158);
            this.m_ErrorInfoPanel.TabIndex = 1;

            // 
            // m_ResultsLayout
            // 
            this.m_ResultsLayout.AutoSize = true;
            this.m_ResultsLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_ResultsLayout.ColumnCount = 1;
            this.m_ResultsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_ResultsLayout.Controls.Add(this.m_ErrorInfoLayout, 0, 0);
            this.m_ResultsLayout.Controls.Add(this.m_ExceptionDetailsLabel, 0, 3);
            this.m_ResultsLayout.Controls.Add(this.m_ShowHideDetailsLink, 0, 2);
            this.m_ResultsLayout.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_ResultsLayout.Location = new System.Drawing.Point(0, 0);
            this.m_ResultsLayout.Name = "m_ResultsLayout";
            this.m_ResultsLayout.RowCount = 4;
            this.m_ResultsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_ResultsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.m_ResultsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_ResultsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_ResultsLayout.Size = new System.Drawing.Size(462, 131);
            this.m_ResultsLayout.TabIndex = 0;

            // 
            // m_ErrorInfoLayout
            // 
            this.m_ErrorInfoLayout.AutoSize = true;
            this.m_ErrorInfoLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_ErrorInfoLayout.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Outset;
            this.m_ErrorInfoLayout.ColumnCount = 1;
            this.m_ErrorInfoLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_ErrorInfoLayout.Controls.Add(this.m_SolutionsLabel, 0, 4);
            this.m_ErrorInfoLayout.Controls.Add(this.m_CausesTitleLabel, 0, 0);
            this.m_ErrorInfoLayout.Controls.Add(this.m_CausesLabel, 0, 1);
            this.m_ErrorInfoLayout.Controls.Add(this.m_SolutionsTitleLabel, 0, 3);
            this.m_ErrorInfoLayout.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_ErrorInfoLayout.Location = new System.Drawing.Point(3, 3);
            this.m_ErrorInfoLayout.Name = "m_ErrorInfoLayout";
            this.m_ErrorInfoLayout.RowCount = 5;
            this.m_ErrorInfoLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_ErrorInfoLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_ErrorInfoLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.m_ErrorInfoLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_ErrorInfoLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_ErrorInfoLayout.Size = new System.Drawing.Size(456, 79);
            this.m_ErrorInfoLayout.TabIndex = 0;
            // 
            // m_SolutionsLabel
            // 
            this.m_SolutionsLabel.AutoSize = true;
            this.m_SolutionsLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_SolutionsLabel.Location = new System.Drawing.Point(5, 64);
            this.m_SolutionsLabel.Name = "m_SolutionsLabel";
            this.m_SolutionsLabel.Size = new System.Drawing.Size(446, 13);
            this.m_SolutionsLabel.TabIndex = 1;
            this.m_SolutionsLabel.Text = "No potential solutions are found.";
            this.m_SolutionsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_CausesTitleLabel
            // 
            this.m_CausesTitleLabel.AutoSize = true;
            this.m_CausesTitleLabel.BackColor = System.Drawing.Color.Black;
            this.m_CausesTitleLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_CausesTitleLabel.ForeColor = System.Drawing.Color.White;
            this.m_CausesTitleLabel.Location = new System.Drawing.Point(2, 2);
            this.m_CausesTitleLabel.Margin = new System.Windows.Forms.Padding(0);
            this.m_CausesTitleLabel.Name = "m_CausesTitleLabel";
            this.m_CausesTitleLabel.Size = new System.Drawing.Size(452, 13);
            this.m_CausesTitleLabel.TabIndex = 4;
            this.m_CausesTitleLabel.Text = "Possible Causes";
            this.m_CausesTitleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_CausesLabel
            // 
            this.m_CausesLabel.AutoSize = true;
            this.m_CausesLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_CausesLabel.Location = new System.Drawing.Point(5, 17);
            this.m_CausesLabel.Name = "m_CausesLabel";
            this.m_CausesLabel.Size = new System.Drawing.Size(446, 13);
            this.m_CausesLabel.TabIndex = 5;
            this.m_CausesLabel.Text = "No possible causes are identified.";
            this.m_CausesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_SolutionsTitleLabel
            // 
            this.m_SolutionsTitleLabel.AutoSize = true;
            this.m_SolutionsTitleLabel.BackColor = System.Drawing.Color.Black;
            this.m_SolutionsTitleLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_SolutionsTitleLabel.ForeColor = System.Drawing.Color.White;
            this.m_SolutionsTitleLabel.Location = new System.Drawing.Point(2, 49);
            this.m_SolutionsTitleLabel.Margin = new System.Windows.Forms.Padding(0);
            this.m_SolutionsTitleLabel.Name = "m_SolutionsTitleLabel";
            this.m_SolutionsTitleLabel.Size = new System.Drawing.Size(452, 13);
            this.m_SolutionsTitleLabel.TabIndex = 6;
            this.m_SolutionsTitleLabel.Text = "Recommendations";
            this.m_SolutionsTitleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_ExceptionDetailsLabel
            // 
            this.m_ExceptionDetailsLabel.AutoSize = true;
            this.m_ExceptionDetailsLabel.BackColor = System.Drawing.Color.White;
            this.m_ExceptionDetailsLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_ExceptionDetailsLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_ExceptionDetailsLabel.ForeColor = System.Drawing.Color.Black;
            this.m_ExceptionDetailsLabel.Location = new System.Drawing.Point(3, 113);
            this.m_ExceptionDetailsLabel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.m_ExceptionDetailsLabel.Name = "m_ExceptionDetailsLabel";
            this.m_ExceptionDetailsLabel.Size = new System.Drawing.Size(456, 15);
            this.m_ExceptionDetailsLabel.TabIndex = 3;
            this.m_ExceptionDetailsLabel.Text = "No Exception";
            this.m_ExceptionDetailsLabel.Visible = false;
            // 
            // m_ShowHideDetailsLink
            // 
            this.m_ShowHideDetailsLink.AutoSize = true;
            this.m_ShowHideDetailsLink.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_ShowHideDetailsLink.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ShowHideDetailsLink.Location = new System.Drawing.Point(3, 100);
            this.m_ShowHideDetailsLink.Name = "m_ShowHideDetailsLink";
            this.m_ShowHideDetailsLink.Size = new System.Drawing.Size(456, 13);
            this.m_ShowHideDetailsLink.TabIndex = 7;
            this.m_ShowHideDetailsLink.TabStop = true;
            this.m_ShowHideDetailsLink.Text = "Show Exception Details";
            this.m_ShowHideDetailsLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnShowHideLinkClicked);
            // 
            // m_CloseBtn
            // 
            this.m_CloseBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CloseBtn.Location = new System.Drawing.Point(405, 251);
            this.m_CloseBtn.Name = "m_CloseBtn";
            this.m_CloseBtn.Size = new System.Drawing.Size(75, 23);
            this.m_CloseBtn.TabIndex = 1;
            this.m_CloseBtn.Text = "Close";
            this.m_CloseBtn.UseVisualStyleBackColor = true;
            this.m_CloseBtn.Click += new System.EventHandler(this.OnCloseBtnClick);
            // 
            // m_CopyBtn
            // 
            this.m_CopyBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CopyBtn.Location = new System.Drawing.Point(294, 251);
            this.m_CopyBtn.Name = "m_CopyBtn";
            this.m_CopyBtn.Size = new System.Drawing.Size(105, 23);
            this.m_CopyBtn.TabIndex = 3;
            this.m_CopyBtn.Text = "Copy to Clipboard";
            this.m_CopyBtn.UseVisualStyleBackColor = true;
            this.m_CopyBtn.Click += new System.EventHandler(this.OnCopyBtnClick);
            // 
            // m_DataLayout
            // 
            this.m_DataLayout.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_DataLayout.ColumnCount = 1;
            this.m_DataLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_DataLayout.Controls.Add(this.m_InstructionLabel, 0, 0);
            this.m_DataLayout.Controls.Add(this.m_ErrorInfoPanel, 0, 5);
            this.m_DataLayout.Controls.Add(this.m_SupportLink, 0, 1);
            this.m_DataLayout.Controls.Add(this.m_ErrorMessageLabel, 0, 3);
            this.m_DataLayout.Location = new System.Drawing.Point(12, 12);
            this.m_DataLayout.Name = "m_DataLayout";
            this.m_DataLayout.RowCount = 6;
            this.m_DataLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_DataLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_DataLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.m_DataLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_DataLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.m_DataLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_DataLayout.Size = new System.Drawing.Size(468, 233);
            this.m_DataLayout.TabIndex = 4;
            // 
            // m_InstructionLabel
            // 
            this.m_InstructionLabel.AutoSize = true;
            this.m_InstructionLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_InstructionLabel.Location = new System.Drawing.Point(3, 0);
            this.m_InstructionLabel.Name = "m_InstructionLabel";
            this.m_InstructionLabel.Size = new System.Drawing.Size(462, 13);
            this.m_InstructionLabel.TabIndex = 5;
            this.m_InstructionLabel.Text = "An error has occurred in the program. If the problem persists, please contact:";
            // 
            // m_SupportLink
            // 
            this.m_SupportLink.AutoSize = true;
            this.m_SupportLink.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_SupportLink.Location = new System.Drawing.Point(3, 13);
            this.m_SupportLink.Name = "m_SupportLink";
            this.m_SupportLink.Size = new System.Drawing.Size(462, 13);
            this.m_SupportLink.TabIndex = 3;
            this.m_SupportLink.TabStop = true;
            this.m_SupportLink.Text = "RALLALIA Customer Support.";
            this.m_SupportLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnSupportLinkClicked);
            // 
            // m_ErrorMessageLabel
            // 
            this.m_ErrorMessageLabel.AutoSize = true;
            this.m_ErrorMessageLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_ErrorMessageLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ErrorMessageLabel.Location = new System.Drawing.Point(3, 41);
            this.m_ErrorMessageLabel.Name = "m_ErrorMessageLabel";
            this.m_ErrorMessageLabel.Size = new System.Drawing.Size(462, 13);
            this.m_ErrorMessageLabel.TabIndex = 2;
            this.m_ErrorMessageLabel.Text = "Unspecified Error";
            // 
            // ErrorDisplayer
            // 
            this.AcceptButton = this.m_CloseBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(492, 286);
            this.Controls.Add(this.m_DataLayout);
            this.Controls.Add(this.m_CopyBtn);
            this.Controls.Add(this.m_CloseBtn);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(500, 320);
            this.Name = "ErrorDisplayer";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "RALLALIA Error";
            this.TopMost = true;
            this.m_ErrorInfoPanel.ResumeLayout(false);
            this.m_ErrorInfoPanel.PerformLayout();
            this.m_ResultsLayout.ResumeLayout(false);
            this.m_ResultsLayout.PerformLayout();
            this.m_ErrorInfoLayout.ResumeLayout(false);
            this.m_ErrorInfoLayout.PerformLayout();
            this.m_DataLayout.ResumeLayout(false);
            this.m_DataLayout.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
