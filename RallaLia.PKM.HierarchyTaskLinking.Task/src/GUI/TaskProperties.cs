/*
 * A user control with a name box and a multi-line description box; SetTask copies a task's values
 * into the boxes and PopulateTask copies the edited values back. Each edit of the name raises
 * TaskNameChanged, so a host can react when the name becomes empty or filled, as the OK button of
 * the task properties dialog does.
 */
using System;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI
{
	/// <summary>
	/// Edits a task's name and description: SetTask shows a task's values, PopulateTask writes the
	/// edited values into a task.
	/// </summary>
	public class TaskProperties : UserControl
	{
		private readonly TextBox m_NameTextBox = new TextBox { Dock = DockStyle.Fill };
		private readonly TextBox m_DescriptionTextBox = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical };

		public event EventHandler TaskNameChanged;

		public TaskProperties()
		{
			TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 2 };
			// Labels keep their natural width and the editors take the rest; the second row style
			// gives the description row all the spare height.
			layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
			layout.Controls.Add(new Label { Text = "Name:", AutoSize = true }, 0, 0);
			layout.Controls.Add(m_NameTextBox, 1, 0);
			layout.Controls.Add(new Label { Text = "Description:", AutoSize = true }, 0, 1);
			layout.Controls.Add(m_DescriptionTextBox, 1, 1);
			Controls.Add(layout);
			Size = new System.Drawing.Size(360, 160);
			m_NameTextBox.TextChanged += delegate
			{
				if (TaskNameChanged != null)
				{
					TaskNameChanged(this, EventArgs.Empty);
				}
			};
		}

		/// <summary>The name as edited, trimmed.</summary>
		public string TaskName
		{
			get { return m_NameTextBox.Text.Trim(); }
		}

		public void SetTask(ITask task)
		{
			Precondition.ArgumentNotNull(task, "task");
			// If the loaded name differs from the box's text, TextChanged fires and listeners of
			// TaskNameChanged see the loaded name.
			m_NameTextBox.Text = task.Name;
			m_DescriptionTextBox.Text = task.Description;
		}

		public void PopulateTask(ITask task)
		{
			Precondition.ArgumentNotNull(task, "task");
			// The check runs before anything is written, so a name of only spaces fails here with
			// the task's name and description both untouched.
			Precondition.Check(TaskName.Length > 0, "The task name cannot be empty.");
			task.Name = TaskName;
			task.Description = m_DescriptionTextBox.Text;
		}
	}
}
