/*
 * A fixed-size dialog that edits a question and its expected answer through the Question and
 * Answer properties, which read and write the two text boxes directly. Every text change in either
 * box re-runs the check that enables OK, so OK stays disabled while either box holds only white
 * space.
 */
using System.Windows.Forms;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI
{
	/// <summary>
	/// Edits a short-answer (input) question step: the question asked and the expected answer.
	/// OK is offered only when both are filled in.
	/// </summary>
	public class InputQuestionDialog : Form
	{
		private readonly TextBox m_QuestionTextBox = new TextBox { Multiline = true, Dock = DockStyle.Fill };
		private readonly TextBox m_AnswerTextBox = new TextBox { Dock = DockStyle.Fill };
		private readonly Button m_OkButton = new Button { Text = "OK", DialogResult = DialogResult.OK };

		public InputQuestionDialog()
		{
			Text = "Short Answer Question";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(360, 200);
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 3 };
			// Only one row style is added, so it applies to the first row: the question row takes
			// the spare height, which suits its multi-line box.
			layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
			layout.Controls.Add(new Label { Text = "Question:", AutoSize = true }, 0, 0);
			layout.Controls.Add(m_QuestionTextBox, 1, 0);
			layout.Controls.Add(new Label { Text = "Answer:", AutoSize = true }, 0, 1);
			layout.Controls.Add(m_AnswerTextBox, 1, 1);
			FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, AutoSize = true };
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(m_OkButton);
			layout.Controls.Add(buttons, 1, 2);
			Controls.Add(layout);
			// Both buttons carry DialogResult values, so either one closes a modally shown dialog;
			// Enter and Escape are mapped to them here.
			AcceptButton = m_OkButton;
			CancelButton = cancel;
			m_QuestionTextBox.TextChanged += delegate { UpdateOkButton(); };
			m_AnswerTextBox.TextChanged += delegate { UpdateOkButton(); };
			// Run once so OK starts disabled on the empty boxes; setting Question or Answer
			// afterwards raises TextChanged, which runs the check again.
			UpdateOkButton();
		}

		public string Question
		{
			get { return m_QuestionTextBox.Text; }
			set { m_QuestionTextBox.Text = value; }
		}

		public string Answer
		{
			get { return m_AnswerTextBox.Text; }
			set { m_AnswerTextBox.Text = value; }
		}

		private void UpdateOkButton()
		{
			// For a question of three spaces, Trim gives an empty string, its length is 0, and OK
			// is disabled.
			m_OkButton.Enabled = Question.Trim().Length > 0 && Answer.Trim().Length > 0;
		}
	}
}
