namespace RallaLia.PKM.UserInterface.Controls.Tasks
{
  partial class MultipleChoiceQuestionDialog
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if(disposing && (components != null)) {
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
      this.components = new System.ComponentModel.Container();
      this.m_AnswersPanel = new System.Windows.Forms.Panel();
      this.m_AnswersTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this.m_SubmitButton = new System.Windows.Forms.Button();
      this.label1 = new System.Windows.Forms.Label();
      this.m_AnswerPanelLabel = new System.Windows.Forms.Label();
      this.m_SplitContainer = new System.Windows.Forms.SplitContainer();
      this.QuestionRichTextEditor = new RallaLia.PKM.UserInterface.Controls.RichTextEditing.RichTextEditor();
      this.m_ResultPictureBox = new System.Windows.Forms.PictureBox();
      this.m_StopTaskLinkLabel = new System.Windows.Forms.LinkLabel();
      this.m_SubmitButtonLabel = new System.Windows.Forms.Label();
      this.m_ImageList = new System.Windows.Forms.ImageList(this.components);
      this.m_LargeImageList = new System.Windows.Forms.ImageList(this.components);
      this.m_ShowInlineFeedbackCheckBox = new System.Windows.Forms.CheckBox();
      this.m_AnswersPanel.SuspendLayout();
      this.m_SplitContainer.Panel1.SuspendLayout();
      this.m_SplitContainer.Panel2.SuspendLayout();
      this.m_SplitContainer.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_ResultPictureBox)).BeginInit();
      this.SuspendLayout();
      // 
      // m_AnswersPanel
      // 
      this.m_AnswersPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.m_AnswersPanel.AutoScroll = true;
      this.m_AnswersPanel.BackColor = System.Drawing.SystemColors.Window;
      this.m_AnswersPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.m_AnswersPanel.Controls.Add(this.m_AnswersTableLayoutPanel);
      this.m_AnswersPanel.Location = new System.Drawing.Point(15, 25);
      this.m_AnswersPanel.Name = "m_AnswersPanel";
      this.m_AnswersPanel.Size = new System.Drawing.Size(364, 180);
      this.m_AnswersPanel.TabIndex = 2;
      // 
      // m_AnswersTableLayoutPanel
      // 
      this.m_AnswersTableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.m_AnswersTableLayoutPanel.AutoSize = true;
      this.m_AnswersTableLayoutPanel.ColumnCount = 3;
      this.m_AnswersTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 23F));
      this.m_AnswersTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 22F));
      this.m_AnswersTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.m_AnswersTableLayoutPanel.Location = new System.Drawing.Point(0, -1);
      this.m_AnswersTableLayoutPanel.Name = "m_AnswersTableLayoutPanel";
      this.m_AnswersTableLayoutPanel.RowCount = 1;
      this.m_AnswersTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.m_AnswersTableLayoutPanel.Size = new System.Drawing.Size(362, 10);
      this.m_AnswersTableLayoutPanel.TabIndex = 0;
      // 
      // m_SubmitButton
      // 
      this.m_SubmitButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.m_SubmitButton.AutoSize = true;
      this.m_SubmitButton.Enabled = false;
      this.m_SubmitButton.Location = new System.Drawing.Point(295, 327);
      this.m_SubmitButton.Name = "m_SubmitButton";
      this.m_SubmitButton.Size = new System.Drawing.Size(87, 28);
      this.m_SubmitButton.TabIndex = 0;
      this.m_SubmitButton.Text = "&Submit Answer";
      this.m_SubmitButton.UseVisualStyleBackColor = true;
      this.m_SubmitButton.Click += new System.EventHandler(this.OnSubmitButtonClicked);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
      this.label1.Location = new System.Drawing.Point(12, 7);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(52, 13);
      this.label1.TabIndex = 4;
      this.label1.Text = "Question:";
      // 
      // m_AnswerPanelLabel
      // 
      this.m_AnswerPanelLabel.AutoSize = true;
      this.m_AnswerPanelLabel.ForeColor = System.Drawing.SystemColors.ControlText;
      this.m_AnswerPanelLabel.Location = new System.Drawing.Point(12, 9);
      this.m_AnswerPanelLabel.Name = "m_AnswerPanelLabel";
      this.m_AnswerPanelLabel.Size = new System.Drawing.Size(131, 13);
      this.m_AnswerPanelLabel.TabIndex = 5;
      this.m_AnswerPanelLabel.Text = "Select the correct answer:";
      // 
      // m_SplitContainer
      // 
      this.m_SplitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.m_SplitContainer.Location = new System.Drawing.Point(0, 0);
      this.m_SplitContainer.Name = "m_SplitContainer";
      this.m_SplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
      // 
      // m_SplitContainer.Panel1
      // 
      this.m_SplitContainer.Panel1.Controls.Add(this.QuestionRichTextEditor);
      this.m_SplitContainer.Panel1.Controls.Add(this.label1);
      this.m_SplitContainer.Panel1MinSize = 60;
      // 
      // m_SplitContainer.Panel2
      // 
      this.m_SplitContainer.Panel2.Controls.Add(this.m_ResultPictureBox);
      this.m_SplitContainer.Panel2.Controls.Add(this.m_AnswerPanelLabel);
      this.m_SplitContainer.Panel2.Controls.Add(this.m_AnswersPanel);
      this.m_SplitContainer.Panel2MinSize = 120;
      this.m_SplitContainer.Size = new System.Drawing.Size(393, 328);
      this.m_SplitContainer.SplitterDistance = 110;
      this.m_SplitContainer.SplitterWidth = 6;
      this.m_SplitContainer.TabIndex = 6;
      this.m_SplitContainer.Paint += new System.Windows.Forms.PaintEventHandler(this.OnSplitContainerPaint);
      // 
      // QuestionRichTextEditor
      // 
      this.QuestionRichTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.QuestionRichTextEditor.BackColor = System.Drawing.Color.White;
      this.QuestionRichTextEditor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.QuestionRichTextEditor.ContextMenuVisibility = false;
      this.QuestionRichTextEditor.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
      this.QuestionRichTextEditor.Location = new System.Drawing.Point(15, 23);
      this.QuestionRichTextEditor.Name = "QuestionRichTextEditor";
      this.QuestionRichTextEditor.Size = new System.Drawing.Size(364, 81);
      this.QuestionRichTextEditor.TabIndex = 6;
      this.QuestionRichTextEditor.TextMargin = new System.Windows.Forms.Padding(0);
      // 
      // m_ResultPictureBox
      // 
      this.m_ResultPictureBox.Location = new System.Drawing.Point(12, 0);
      this.m_ResultPictureBox.Name = "m_ResultPictureBox";
      this.m_ResultPictureBox.Size = new System.Drawing.Size(24, 24);
      this.m_ResultPictureBox.TabIndex = 6;
      this.m_ResultPictureBox.TabStop = false;
      this.m_ResultPictureBox.Visible = false;
      // 
      // m_StopTaskLinkLabel
      // 
      this.m_StopTaskLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.m_StopTaskLinkLabel.AutoSize = true;
      this.m_StopTaskLinkLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.m_StopTaskLinkLabel.Location = new System.Drawing.Point(12, 335);
      this.m_StopTaskLinkLabel.Name = "m_StopTaskLinkLabel";
      this.m_StopTaskLinkLabel.Size = new System.Drawing.Size(56, 13);
      this.m_StopTaskLinkLabel.TabIndex = 7;
      this.m_StopTaskLinkLabel.TabStop = true;
      this.m_StopTaskLinkLabel.Text = "Stop &Task";
      this.m_StopTaskLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.m_StopTaskLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnStopTaskLinkClicked);
      // 
      // m_SubmitButtonLabel
      // 
      this.m_SubmitButtonLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.m_SubmitButtonLabel.Location = new System.Drawing.Point(75, 331);
      this.m_SubmitButtonLabel.Name = "m_SubmitButtonLabel";
      this.m_SubmitButtonLabel.Size = new System.Drawing.Size(215, 21);
      this.m_SubmitButtonLabel.TabIndex = 8;
      this.m_SubmitButtonLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // m_ImageList
      // 
      this.m_ImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      this.m_ImageList.ImageSize = new System.Drawing.Size(16, 16);
      this.m_ImageList.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // m_LargeImageList
      // 
      this.m_LargeImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      this.m_LargeImageList.ImageSize = new System.Drawing.Size(24, 24);
      this.m_LargeImageList.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // m_ShowInlineFeedbackCheckBox
      // 
      this.m_ShowInlineFeedbackCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.m_ShowInlineFeedbackCheckBox.AutoSize = true;
      this.m_ShowInlineFeedbackCheckBox.Location = new System.Drawing.Point(16, 334);
      this.m_ShowInlineFeedbackCheckBox.Name = "m_ShowInlineFeedbackCheckBox";
      this.m_ShowInlineFeedbackCheckBox.Size = new System.Drawing.Size(191, 17);
      this.m_ShowInlineFeedbackCheckBox.TabIndex = 9;
      this.m_ShowInlineFeedbackCheckBox.Text = "Show all inline feedback messages";
      this.m_ShowInlineFeedbackCheckBox.UseVisualStyleBackColor = true;
      this.m_ShowInlineFeedbackCheckBox.Visible = false;
      this.m_ShowInlineFeedbackCheckBox.CheckedChanged += new System.EventHandler(this.OnShowInlineFeedbackCheckboxCheckedChanged);
      // 
      // MultipleChoiceQuestionDialog
      // 
      this.AcceptButton = this.m_SubmitButton;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(394, 367);
      this.Controls.Add(this.m_ShowInlineFeedbackCheckBox);
      this.Controls.Add(this.m_SubmitButtonLabel);
      this.Controls.Add(this.m_StopTaskLinkLabel);
      this.Controls.Add(this.m_SplitContainer);
      this.Controls.Add(this.m_SubmitButton);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(405, 275);
      this.Name = "MultipleChoiceQuestionDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Answer the Question";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
      this.Resize += new System.EventHandler(this.OnResize);
      this.m_AnswersPanel.ResumeLayout(false);
      this.m_AnswersPanel.PerformLayout();
      this.m_SplitContainer.Panel1.ResumeLayout(false);
      this.m_SplitContainer.Panel1.PerformLayout();
      this.m_SplitContainer.Panel2.ResumeLayout(false);
      this.m_SplitContainer.Panel2.PerformLayout();
      this.m_SplitContainer.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.m_ResultPictureBox)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.Panel m_AnswersPanel;
    private System.Windows.Forms.Button m_SubmitButton;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label m_AnswerPanelLabel;
    private RallaLia.PKM.UserInterface.Controls.RichTextEditing.RichTextEditor QuestionRichTextEditor;
    private System.Windows.Forms.SplitContainer m_SplitContainer;
    private System.Windows.Forms.LinkLabel m_StopTaskLinkLabel;
    private System.Windows.Forms.Label m_SubmitButtonLabel;
    private System.Windows.Forms.TableLayoutPanel m_AnswersTableLayoutPanel;
    private System.Windows.Forms.ImageList m_ImageList;
    private System.Windows.Forms.PictureBox m_ResultPictureBox;
    private System.Windows.Forms.ImageList m_LargeImageList;
    private System.Windows.Forms.CheckBox m_ShowInlineFeedbackCheckBox;
  }
}
