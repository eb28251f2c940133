/*
 * A dialog wrapping the task properties control for one task: the constructor loads the task's
 * values, edits of the name enable OK only while the trimmed name is not empty, and closing with
 * OK writes the values back into the same task object.
 */
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI
{
	/// <summary>
	/// A dialog editing a task's name and description; OK (offered while the name is not empty)
	/// writes them into the task.
	/// </summary>
	public class TaskPropertiesDialog : Form
	{
		private readonly ITask m_Task;
		private readonly TaskProperties m_Properties = new TaskProperties { Dock = DockStyle.Fill };
		private readonly Button m_OkButton = new Button { Text = "OK", DialogResult = DialogResult.OK };

		public TaskPropertiesDialog(ITask task)
		{
			Precondition.ArgumentNotNull(task, "task");
			m_Task = task;
			Text = "Task Properties";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(380, 200);
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, AutoSize = true };
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(m_OkButton);
			Controls.Add(m_Properties);
			Controls.Add(buttons);
			AcceptButton = m_OkButton;
			CancelButton = cancel;
			m_Properties.SetTask(task);
			// Subscribed after SetTask, so loading the task does not run this; the enabled state
			// of OK follows only the edits made in the dialog.
			m_Properties.TaskNameChanged += delegate { m_OkButton.Enabled = m_Properties.TaskName.Length > 0; };
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			// base.OnFormClosing raises FormClosing first, so a handler that sets Cancel stops the
			// write; closing with Cancel or the close box leaves the task unchanged.
			if (DialogResult == DialogResult.OK && !e.Cancel)
			{
				m_Properties.PopulateTask(m_Task);
			}
		}
	}
}
