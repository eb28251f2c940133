namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI
{
    partial class MultipleChoiceQuestionEditor
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_AnswersGrid = new System.Windows.Forms.DataGridView();
            this.m_CorrectAnswerColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.m_LetterColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_AnswerColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_FeedbackIconColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.m_FeedbackColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.EditorToolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this.QuestionRichTextEditor = new RallaLia.PKM.UserInterface.Controls.RichTextEditing.RichTextEditor();
            this.EditorTextFormattingToolStrip = new RallaLia.PKM.UserInterface.Controls.ToolStrips.TextFormattingToolStrip();
            this.EditorImageFormattingToolStrip = new RallaLia.PKM.UserInterface.Controls.ToolStrips.ImageFormattingToolStrip();
            this.EditorFillColorToolStrip = new System.Windows.Forms.ToolStrip();
            this.BackgroundFillColorToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.m_SplitContainer = new System.Windows.Forms.SplitContainer();
            this.label3 = new System.Windows.Forms.Label();
            this.m_EnsureCorrectNumberOfAnswersCheckBox = new System.Windows.Forms.CheckBox();
            this.MoveLabel = new System.Windows.Forms.Label();
            this.m_AddButton = new System.Windows.Forms.Button();
            this.m_DeleteButton = new System.Windows.Forms.Button();
            this.m_MoveUpButton = new System.Windows.Forms.Button();
            this.m_MoveDownButton = new System.Windows.Forms.Button();
            this.m_ColorDialog = new System.Windows.Forms.ColorDialog();
            this.m_FeedbackImageList = new System.Windows.Forms.ImageList(this.components);
            this.PreviewButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_AnswersGrid)).BeginInit();
            this.EditorToolStripContainer.ContentPanel.SuspendLayout();
            this.EditorToolStripContainer.TopToolStripPanel.SuspendLayout();
            this.EditorToolStripContainer.SuspendLayout();
            this.EditorFillColorToolStrip.SuspendLayout();
            this.m_SplitContainer.Panel1.SuspendLayout();
            this.m_SplitContainer.Panel2.SuspendLayout();
            this.m_SplitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelButton.Location = new System.Drawing.Point(531, 407);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(95, 24);
            this.m_CancelButton.TabIndex = 9;
            this.m_CancelButton.Text = "Cancel";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            this.m_CancelButton.Click += new System.EventHandler(this.CancelButtonClick);
            // 
            // m_OKButton
            // 
            this.m_OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OKButton.Location = new System.Drawing.Point(430, 407);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.Size = new System.Drawing.Size(95, 24);
            this.m_OKButton.TabIndex = 8;
            this.m_OKButton.Text = "OK";
            this.m_OKButton.UseVisualStyleBackColor = true;
            this.m_OKButton.Click += new System.EventHandler(this.OkButtonClick);
            // 
            // m_AnswersGrid
            // 
            this.m_AnswersGrid.AllowUserToAddRows = false;
            this.m_AnswersGrid.AllowUserToDeleteRows = false;
            this.m_AnswersGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_AnswersGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_AnswersGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_CorrectAnswerColumn,
            this.m_LetterColumn,
            this.m_AnswerColumn,
            this.m_FeedbackIconColumn,
            this.m_FeedbackColumn});
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.m_AnswersGrid.DefaultCellStyle = dataGridViewCellStyle1;
            this.m_AnswersGrid.Location = new System.Drawing.Point(12, 25);
            this.m_AnswersGrid.MultiSelect = false;
            this.m_AnswersGrid.Name = "m_AnswersGrid";
            this.m_AnswersGrid.RowHeadersVisible = false;
            this.m_AnswersGrid.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.m_AnswersGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_AnswersGrid.Size = new System.Drawing.Size(614, 157);
            this.m_AnswersGrid.TabIndex = 2;
            this.m_AnswersGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.AnswersGridCellValueChanged);
            this.m_AnswersGrid.CurrentCellDirtyStateChanged += new System.EventHandler(this.AnswersGridCurrentCellDirtyStateChanged);
            this.m_AnswersGrid.SelectionChanged += new System.EventHandler(this.OnAnswersGridSelectionChanged);
            // 
            // m_CorrectAnswerColumn
            // 
            this.m_CorrectAnswerColumn.FalseValue = "false";
            this.m_CorrectAnswerColumn.HeaderText = "Correct";
            this.m_CorrectAnswerColumn.MinimumWidth = 30;
            this.m_CorrectAnswerColumn.Name = "m_CorrectAnswerColumn";
            this.m_CorrectAnswerColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.m_CorrectAnswerColumn.TrueValue = "true";
            this.m_CorrectAnswerColumn.Width = 47;
            // 
            // m_LetterColumn
            // 
            this.m_LetterColumn.HeaderText = "";
            this.m_LetterColumn.MinimumWidth = 17;
            this.m_LetterColumn.Name = "m_LetterColumn";
            this.m_LetterColumn.ReadOnly = true;
            this.m_LetterColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.m_LetterColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.m_LetterColumn.Width = 17;
            // 
            // m_AnswerColumn
            // 
            this.m_AnswerColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.m_AnswerColumn.DefaultCellStyle = dataGridViewCellStyle2;
            this.m_AnswerColumn.HeaderText = "Answer";
            this.m_AnswerColumn.Name = "m_AnswerColumn";
            this.m_AnswerColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // m_FeedbackIconColumn
            // 
            this.m_FeedbackIconColumn.HeaderText = "";
            this.m_FeedbackIconColumn.MinimumWidth = 25;
            this.m_FeedbackIconColumn.Name = "m_FeedbackIconColumn";
            this.m_FeedbackIconColumn.ReadOnly = true;
            this.m_FeedbackIconColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.m_FeedbackIconColumn.Width = 25;
            // 
            // m_FeedbackColumn
            // 
            this.m_FeedbackColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.m_FeedbackColumn.HeaderText = "Correct/Incorrect Inline Feedback Message (optional)";
            this.m_FeedbackColumn.Name = "m_FeedbackColumn";
            this.m_FeedbackColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(12, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Enter the question:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(24, 146);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(95, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Enter the &answers:";
            // 
            // EditorToolStripContainer
            // 
            this.EditorToolStripContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.EditorToolStripContainer.BottomToolStripPanelVisible = false;
            // 
            // EditorToolStripContainer.ContentPanel
            // 
            this.EditorToolStripContainer.ContentPanel.Controls.Add(this.QuestionRichTextEditor);
            this.EditorToolStripContainer.ContentPanel.Size = new System.Drawing.Size(614, 100);
            this.EditorToolStripContainer.LeftToolStripPanelVisible = false;
            this.EditorToolStripContainer.Location = new System.Drawing.Point(12, 28);
            this.EditorToolStripContainer.Name = "EditorToolStripContainer";
            this.EditorToolStripContainer.RightToolStripPanelVisible = false;
            this.EditorToolStripContainer.Size = new System.Drawing.Size(614, 125);
            this.EditorToolStripContainer.TabIndex = 10;
            this.EditorToolStripContainer.Text = "toolStripContainer1";
            // 
            // EditorToolStripContainer.TopToolStripPanel
            // 
            this.EditorToolStripContainer.TopToolStripPanel.Controls.Add(this.EditorTextFormattingToolStrip);
            this.EditorToolStripContainer.TopToolStripPanel.Controls.Add(this.EditorImageFormattingToolStrip);
            this.EditorToolStripContainer.TopToolStripPanel.Controls.Add(this.EditorFillColorToolStrip);
            this.EditorToolStripContainer.Leave += new System.EventHandler(this.QuestionTextAreaLeave);
            // 
            // QuestionRichTextEditor
            // 
            this.QuestionRichTextEditor.BackColor = System.Drawing.Color.White;
            this.QuestionRichTextEditor.ContextMenuVisibility = true;
            this.QuestionRichTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.QuestionRichTextEditor.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.QuestionRichTextEditor.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.QuestionRichTextEditor.Location = new System.Drawing.Point(0, 0);
            this.QuestionRichTextEditor.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.QuestionRichTextEditor.Name = "QuestionRichTextEditor";
            this.QuestionRichTextEditor.Size = new System.Drawing.Size(614, 100);
            this.QuestionRichTextEditor.TabIndex = 0;
            this.QuestionRichTextEditor.TextMargin = new System.Windows.Forms.Padding(0);
            this.QuestionRichTextEditor.TextBoxMouseDown += new System.Windows.Forms.MouseEventHandler(this.OnQuestionEditorMouseDown);
            this.QuestionRichTextEditor.MarginMouseDown += new System.Windows.Forms.MouseEventHandler(this.OnQuestionEditorMouseDown);
            this.QuestionRichTextEditor.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnQuestionEditorMouseDown);
            // 
            // EditorTextFormattingToolStrip
            // 
            this.EditorTextFormattingToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.EditorTextFormattingToolStrip.Editors = null;
            this.EditorTextFormattingToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.EditorTextFormattingToolStrip.Location = new System.Drawing.Point(3, 0);
            this.EditorTextFormattingToolStrip.Name = "EditorTextFormattingToolStrip";
            this.EditorTextFormattingToolStrip.Size = new System.Drawing.Size(454, 25);
            this.EditorTextFormattingToolStrip.TabIndex = 0;
            // 
            // EditorImageFormattingToolStrip
            // 
            this.EditorImageFormattingToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.EditorImageFormattingToolStrip.Editors = null;
            this.EditorImageFormattingToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.EditorImageFormattingToolStrip.Location = new System.Drawing.Point(457, 0);
            this.EditorImageFormattingToolStrip.Name = "EditorImageFormattingToolStrip";
            this.EditorImageFormattingToolStrip.Size = new System.Drawing.Size(78, 25);
            this.EditorImageFormattingToolStrip.TabIndex = 1;
            // 
            // EditorFillColorToolStrip
            // 
            this.EditorFillColorToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.EditorFillColorToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.EditorFillColorToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.BackgroundFillColorToolStripButton});
            this.EditorFillColorToolStrip.Location = new System.Drawing.Point(535, 0);
            this.EditorFillColorToolStrip.Name = "EditorFillColorToolStrip";
            this.EditorFillColorToolStrip.Size = new System.Drawing.Size(26, 25);
            this.EditorFillColorToolStrip.TabIndex = 2;
            // 
            // BackgroundFillColorToolStripButton
            // 
            this.BackgroundFillColorToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.BackgroundFillColorToolStripButton.Image = Properties.Resources.FillColor;
            this.BackgroundFillColorToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BackgroundFillColorToolStripButton.Name = "BackgroundFillColorToolStripButton";
            this.BackgroundFillColorToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.BackgroundFillColorToolStripButton.Text = "Background Color";
            this.BackgroundFillColorToolStripButton.Click += new System.EventHandler(this.OnQuestionFillColorToolStripButtonClick);
            // 
            // m_SplitContainer
            // 
            this.m_SplitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SplitContainer.BackColor = System.Drawing.SystemColors.Control;
            this.m_SplitContainer.Location = new System.Drawing.Point(0, 2);
            this.m_SplitContainer.Name = "m_SplitContainer";
            this.m_SplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // m_SplitContainer.Panel1
            // 
            this.m_SplitContainer.Panel1.BackColor = System.Drawing.SystemColors.Control;
            this.m_SplitContainer.Panel1.Controls.Add(this.EditorToolStripContainer);
            this.m_SplitContainer.Panel1.Controls.Add(this.label1);
            // 
            // m_SplitContainer.Panel2
            // 
            this.m_SplitContainer.Panel2.BackColor = System.Drawing.SystemColors.Control;
            this.m_SplitContainer.Panel2.Controls.Add(this.label3);
            this.m_SplitContainer.Panel2.Controls.Add(this.m_EnsureCorrectNumberOfAnswersCheckBox);
            this.m_SplitContainer.Panel2.Controls.Add(this.MoveLabel);
            this.m_SplitContainer.Panel2.Controls.Add(this.m_AnswersGrid);
            this.m_SplitContainer.Panel2.Controls.Add(this.m_AddButton);
            this.m_SplitContainer.Panel2.Controls.Add(this.m_DeleteButton);
            this.m_SplitContainer.Panel2.Controls.Add(this.m_MoveUpButton);
            this.m_SplitContainer.Panel2.Controls.Add(this.m_MoveDownButton);
            this.m_SplitContainer.Size = new System.Drawing.Size(639, 398);
            this.m_SplitContainer.SplitterDistance = 170;
            this.m_SplitContainer.SplitterWidth = 6;
            this.m_SplitContainer.TabIndex = 11;
            this.m_SplitContainer.TabStop = false;
            this.m_SplitContainer.Paint += new System.Windows.Forms.PaintEventHandler(this.OnSplitContainerPaint);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(12, 6);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(140, 13);
            this.label3.TabIndex = 10;
            this.label3.Text = "Enter the available answers:";
            // 
            // m_EnsureCorrectNumberOfAnswersCheckBox
            // 
            this.m_EnsureCorrectNumberOfAnswersCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_EnsureCorrectNumberOfAnswersCheckBox.AutoSize = true;
            this.m_EnsureCorrectNumberOfAnswersCheckBox.Checked = true;
            this.m_EnsureCorrectNumberOfAnswersCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_EnsureCorrectNumberOfAnswersCheckBox.Location = new System.Drawing.Point(286, 193);
            this.m_EnsureCorrectNumberOfAnswersCheckBox.Name = "m_EnsureCorrectNumberOfAnswersCheckBox";
            this.m_EnsureCorrectNumberOfAnswersCheckBox.Size = new System.Drawing.Size(340, 17);
            this.m_EnsureCorrectNumberOfAnswersCheckBox.TabIndex = 9;
            this.m_EnsureCorrectNumberOfAnswersCheckBox.Text = "Ensure users enter the correct number of answers on each attempt";
            this.m_EnsureCorrectNumberOfAnswersCheckBox.UseVisualStyleBackColor = true;
            // 
            // MoveLabel
            // 
            this.MoveLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.MoveLabel.AutoSize = true;
            this.MoveLabel.Location = new System.Drawing.Point(157, 194);
            this.MoveLabel.Margin = new System.Windows.Forms.Padding(3, 0, 1, 0);
            this.MoveLabel.Name = "MoveLabel";
            this.MoveLabel.Size = new System.Drawing.Size(37, 13);
            this.MoveLabel.TabIndex = 8;
            this.MoveLabel.Text = "Move:";
            // 
            // m_AddButton
            // 
            this.m_AddButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_AddButton.Image = Properties.Resources.Add;
            this.m_AddButton.Location = new System.Drawing.Point(20, 188);
            this.m_AddButton.Name = "m_AddButton";
            this.m_AddButton.Size = new System.Drawing.Size(62, 24);
            this.m_AddButton.TabIndex = 3;
            this.m_AddButton.Text = "&Add";
            this.m_AddButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_AddButton.UseVisualStyleBackColor = true;
            this.m_AddButton.Click += new System.EventHandler(this.OnAddAnswerButtonClicked);
            // 
            // m_DeleteButton
            // 
            this.m_DeleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_DeleteButton.Enabled = false;
            this.m_DeleteButton.Image = Properties.Resources.Delete;
            this.m_DeleteButton.Location = new System.Drawing.Point(88, 188);
            this.m_DeleteButton.Name = "m_DeleteButton";
            this.m_DeleteButton.Size = new System.Drawing.Size(62, 24);
            this.m_DeleteButton.TabIndex = 4;
            this.m_DeleteButton.Text = "&Delete";
            this.m_DeleteButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_DeleteButton.UseVisualStyleBackColor = true;
            this.m_DeleteButton.Click += new System.EventHandler(this.OnDeleteSelectedAnswer);
            // 
            // m_MoveUpButton
            // 
            this.m_MoveUpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_MoveUpButton.Enabled = false;
            this.m_MoveUpButton.Image = Properties.Resources.MoveUp;
            this.m_MoveUpButton.Location = new System.Drawing.Point(198, 188);
            this.m_MoveUpButton.Name = "m_MoveUpButton";
            this.m_MoveUpButton.Size = new System.Drawing.Size(24, 24);
            this.m_MoveUpButton.TabIndex = 5;
            this.m_MoveUpButton.UseVisualStyleBackColor = true;
            this.m_MoveUpButton.Click += new System.EventHandler(this.OnMoveSelectedAnswerUp);
            // 
            // m_MoveDownButton
            // 
            this.m_MoveDownButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_MoveDownButton.Enabled = false;
            this.m_MoveDownButton.Image = Properties.Resources.MoveDown;
            this.m_MoveDownButton.Location = new System.Drawing.Point(228, 188);
            this.m_MoveDownButton.Name = "m_MoveDownButton";
            this.m_MoveDownButton.Size = new System.Drawing.Size(24, 24);
            this.m_MoveDownButton.TabIndex = 6;
            this.m_MoveDownButton.UseVisualStyleBackColor = true;
            this.m_MoveDownButton.Click += new System.EventHandler(this.OnMoveSelectedAnswerDown);
            // 
            // m_ColorDialog
            // 
            this.m_ColorDialog.Color = System.Drawing.Color.White;
            // 
            // m_FeedbackImageList
            // 
            this.m_FeedbackImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.m_FeedbackImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.m_FeedbackImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // PreviewButton
            // 
            this.PreviewButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.PreviewButton.AutoSize = true;
            this.PreviewButton.Image = Properties.Resources.Preview;
            this.PreviewButton.Location = new System.Drawing.Point(12, 407);
            this.PreviewButton.Name = "PreviewButton";
            this.PreviewButton.Size = new System.Drawing.Size(234, 23);
            this.PreviewButton.TabIndex = 12;
            this.PreviewButton.Text = "Preview Question and Adjust Window Size";
            this.PreviewButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.PreviewButton.UseVisualStyleBackColor = true;
            this.PreviewButton.Click += new System.EventHandler(this.PreviewButtonClick);
            // 
            // MultipleChoiceQuestionEditor
            // 
            this.AcceptButton = this.m_OKButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(638, 442);
            this.Controls.Add(this.PreviewButton);
            this.Controls.Add(this.m_SplitContainer);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_OKButton);
            this.DoubleBuffered = true;
            this.MinimumSize = new System.Drawing.Size(645, 350);
            this.Name = "MultipleChoiceQuestionEditor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Multiple-Choice Question Step";
            this.Resize += new System.EventHandler(this.OnResize);
            ((System.ComponentModel.ISupportInitialize)(this.m_AnswersGrid)).EndInit();
            this.EditorToolStripContainer.ContentPanel.ResumeLayout(false);
            this.EditorToolStripContainer.TopToolStripPanel.ResumeLayout(false);
            this.EditorToolStripContainer.TopToolStripPanel.PerformLayout();
            this.EditorToolStripContainer.ResumeLayout(false);
            this.EditorToolStripContainer.PerformLayout();
            this.EditorFillColorToolStrip.ResumeLayout(false);
            this.EditorFillColorToolStrip.PerformLayout();
            this.m_SplitContainer.Panel1.ResumeLayout(false);
            this.m_SplitContainer.Panel1.PerformLayout();
            this.m_SplitContainer.Panel2.ResumeLayout(false);
            this.m_SplitContainer.Panel2.PerformLayout();
            this.m_SplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button m_CancelButton;
        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.Button m_AddButton;
        private System.Windows.Forms.Button m_DeleteButton;
        private System.Windows.Forms.Button m_MoveUpButton;
        private System.Windows.Forms.Button m_MoveDownButton;
        private System.Windows.Forms.DataGridView m_AnswersGrid;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ToolStripContainer EditorToolStripContainer;
        private RallaLia.PKM.UserInterface.Controls.RichTextEditing.RichTextEditor QuestionRichTextEditor;
        private RallaLia.PKM.UserInterface.Controls.ToolStrips.TextFormattingToolStrip EditorTextFormattingToolStrip;
        private RallaLia.PKM.UserInterface.Controls.ToolStrips.ImageFormattingToolStrip EditorImageFormattingToolStrip;
        private System.Windows.Forms.ToolStrip EditorFillColorToolStrip;
        private System.Windows.Forms.ToolStripButton BackgroundFillColorToolStripButton;
        private System.Windows.Forms.SplitContainer m_SplitContainer;
        private System.Windows.Forms.CheckBox m_EnsureCorrectNumberOfAnswersCheckBox;
        private System.Windows.Forms.Label MoveLabel;
        private System.Windows.Forms.Button PreviewButton;
        private System.Windows.Forms.ColorDialog m_ColorDialog;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.DataGridViewCheckBoxColumn m_CorrectAnswerColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_LetterColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_AnswerColumn;
        private System.Windows.Forms.DataGridViewImageColumn m_FeedbackIconColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_FeedbackColumn;
        private System.Windows.Forms.ImageList m_FeedbackImageList;
    }
}
