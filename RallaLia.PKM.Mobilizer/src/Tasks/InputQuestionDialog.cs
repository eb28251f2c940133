/*
 * Shows a read-only question and collects a typed answer in a modeless window that hides itself
 * instead of closing, so the same instance can be shown again. Submit hides the form and raises
 * ShowModelessSubmitted, after which the owner reads Answer. The Stop Task button and the
 * title-bar close both go through OnFormClosing, which asks for confirmation; on Yes the form
 * hides and raises ShowModelessStopTask. A user-initiated close is always cancelled, and the
 * answer box is cleared each time the form becomes visible.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.UserInterface.Controls;

namespace RallaLia.PKM.Mobilizer.Tasks
{
    internal class InputQuestionDialog : ActivateOwnerOnClosingForm
    {
        private static readonly string StopTaskConfirmationMessageTitle = "Stop Task";
        private static readonly string StopTaskConfirmationMessage =
            "Are you sure you want to stop the current task?";

        public event EventHandler ShowModelessSubmitted;
        public event EventHandler ShowModelessStopTask;

        /// <summary>
        /// OnVisibleChanged clears the answer box on every show, so read this after
        /// ShowModelessSubmitted and before showing the form again.
        /// </summary>
        public string Answer {
            get 
            {
                Precondition.ObjectNotNull(m_Answer, "m_Answer");
                return m_Answer.Text;
            }
        }

        public string Question {
            get 
            { 
                return m_Question.Text; 
            }

            set 
            {
                Precondition.ArgumentNotNull(value, "Question");
                m_Question.Text = value;
            }
        }

        private InputQuestionDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The constructor makes the question box read-only, so the user can only edit the answer.
        /// </summary>
        public InputQuestionDialog(InputQuestionStep step) : this()
        {
            Precondition.ArgumentNotNull(step, "step");

            m_Question.Text = step.Question;
            m_Question.ReadOnly = true;
        }

        /// <summary>
        /// Calling Hide rather than Close keeps the form alive and skips the stop-task confirmation
        /// in OnFormClosing.
        /// </summary>
        private void OnSubmitClicked(object sender, EventArgs e)
        {
            Hide();
            OnShowModelessSubmitted();
        }

        /// <summary>
        /// Close reports CloseReason.UserClosing, so this takes the same confirm-and-cancel path as
        /// the title-bar close box.
        /// </summary>
        private void OnStopTaskButtonClicked(object sender, EventArgs e)
        {
            Close();
        }

        private void OnShowModelessSubmitted()
        {
            if (ShowModelessSubmitted != null)
            {
                ShowModelessSubmitted(this, EventArgs.Empty);
            }
        }

        private void OnShowModelessStopTask()
        {
            if (ShowModelessStopTask != null)
            {
                ShowModelessStopTask(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clicking or tabbing into the read-only question box sends focus back to the answer box,
        /// so typed text always lands in the answer.
        /// </summary>
        private void m_Question_Enter(object sender, EventArgs e)
        {
            m_Answer.Focus();
        }

        /// <summary>
        /// Clearing only when the form becomes visible means Answer still holds the submitted text
        /// while the form is hidden.
        /// </summary>
        private void OnVisibleChanged(object sender, EventArgs e)
        {
            if (Visible == true)
            {
                m_Answer.ResetText();
            }
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // Closes for other reasons, such as application exit, pass through and really close
            // the form.
            if (e.CloseReason != CloseReason.UserClosing)
            {
                return;
            }

            if (ConfirmStopTask() == true)
            {
                Hide();
                OnShowModelessStopTask();
            }

            // The close is cancelled either way: on Yes the form is already hidden, and on No it
            // stays open for more input.
            e.Cancel = true;
        }

        private static bool ConfirmStopTask()
        {
            DialogResult msgResult = MessageBox.Show(
                StopTaskConfirmationMessage,
                StopTaskConfirmationMessageTitle,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);

            return msgResult == DialogResult.Yes;
        }

        #region Forms Designer Related

        private IContainer components;
        private TextBox m_Question;
        private Button m_SubmitButton;
        private TextBox m_Answer;
        private Label label1;
        private Button m_StopTaskButton;
        private Label label2;
        private Panel panel1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_Question = new System.Windows.Forms.TextBox();
            this.m_SubmitButton = new System.Windows.Forms.Button();
            this.m_Answer = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_StopTaskButton = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_Question
            // 
            this.m_Question.BackColor = System.Drawing.SystemColors.Window;
            this.m_Question.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_Question.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_Question.Location = new System.Drawing.Point(0, 0);
            this.m_Question.MaxLength = 0;
            this.m_Question.Multiline = true;
            this.m_Question.Name = "m_Question";
            this.m_Question.ReadOnly = true;
            this.m_Question.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.m_Question.Size = new System.Drawing.Size(267, 106);
            this.m_Question.TabIndex = 4;
            this.m_Question.Enter += new System.EventHandler(this.m_Question_Enter);
            // 
            // m_SubmitButton
            // 
            this.m_SubmitButton.Location = new System.Drawing.Point(204, 208);
            this.m_SubmitButton.Name = "m_SubmitButton";
            this.m_SubmitButton.Size = new System.Drawing.Size(80, 28);
            this.m_SubmitButton.TabIndex = 2;
            this.m_SubmitButton.Text = "&Submit";
            this.m_SubmitButton.UseVisualStyleBackColor = true;
            this.m_SubmitButton.Click += new System.EventHandler(this.OnSubmitClicked);
            // 
            // m_Answer
            // 
            this.m_Answer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_Answer.Location = new System.Drawing.Point(12, 172);
            this.m_Answer.Name = "m_Answer";
            this.m_Answer.Size = new System.Drawing.Size(272, 20);
            this.m_Answer.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(84)))), ((int)(((byte)(227)))));
            this.label1.Location = new System.Drawing.Point(9, 151);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(90, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Enter the answer:";
            // 
            // m_StopTaskButton
            // 
            this.m_StopTaskButton.Location = new System.Drawing.Point(12, 208);
            this.m_StopTaskButton.Name = "m_StopTaskButton";
            this.m_StopTaskButton.Size = new System.Drawing.Size(80, 28);
            this.m_StopTaskButton.TabIndex = 3;
            this.m_StopTaskButton.Text = "Stop &Task";
            this.m_StopTaskButton.UseVisualStyleBackColor = true;
            this.m_StopTaskButton.Click += new System.EventHandler(this.OnStopTaskButtonClicked);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(84)))), ((int)(((byte)(227)))));
            this.label2.Location = new System.Drawing.Point(12, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(52, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Question:";
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.m_Question);
            this.panel1.Location = new System.Drawing.Point(15, 30);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(269, 108);
            this.panel1.TabIndex = 7;
            // 
            // InputQuestionDialog
            // 
            this.AcceptButton = this.m_SubmitButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(296, 248);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_StopTaskButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_Answer);
            this.Controls.Add(this.m_SubmitButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputQuestionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Answer the Question";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
