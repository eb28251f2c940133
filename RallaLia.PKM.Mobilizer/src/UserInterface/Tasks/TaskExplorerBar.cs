using System;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Mobilizer.UserInterface.Tasks
{
	/// <summary>
	/// The list of the configuration's tasks in the task explorer. Double-clicking a task starts
	/// it; while a task plays the list can be locked with EnableGroups(false).
	/// </summary>
	internal class TaskExplorerBar : ListView
	{
		private Mobilizer m_ParentMobilizer;

		/// <summary>
		/// A task item was double-clicked.
		/// </summary>
		public event TaskItemMouseEventHandler TaskItemDoubleClicked;

		public TaskExplorerBar()
		{
			View = System.Windows.Forms.View.List;
			MultiSelect = false;
			HideSelection = false;
		}

		/// <summary>
		/// The viewer whose tasks are listed; the list is refilled whenever it loads a
		/// configuration.
		/// </summary>
		public Mobilizer ParentMobilizer
		{
			get { return m_ParentMobilizer; }
			set
			{
				if (m_ParentMobilizer != null)
				{
					m_ParentMobilizer.ConfigurationLoaded -= OnConfigurationLoaded;
				}
				m_ParentMobilizer = value;
				if (m_ParentMobilizer != null)
				{
					m_ParentMobilizer.ConfigurationLoaded += OnConfigurationLoaded;
				}
			}
		}

		/// <summary>
		/// Locks or unlocks the task list.
		/// </summary>
		public void EnableGroups(bool enable)
		{
			Enabled = enable;
		}

		/// <summary>
		/// Refills the list from the tasks of the loaded configuration.
		/// </summary>
		public void Populate()
		{
			BeginUpdate();
			try
			{
				Items.Clear();
				if (m_ParentMobilizer != null && m_ParentMobilizer.KnowledgeObjectContext != null
					&& m_ParentMobilizer.KnowledgeObjectContext.ActiveConfiguration != null)
				{
					foreach (ITask task in m_ParentMobilizer.KnowledgeObjectContext.ActiveConfiguration.TaskDataManager.Tasks)
					{
						Items.Add(new TaskItem(task));
					}
				}
			}
			finally
			{
				EndUpdate();
			}
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);

			TaskItem item = SelectedItems.Count > 0 ? SelectedItems[0] as TaskItem : null;
			if (item == null)
			{
				return;
			}
			if (TaskItemDoubleClicked != null)
			{
				TaskItemDoubleClicked(this, item);
			}
			if (m_ParentMobilizer != null)
			{
				m_ParentMobilizer.TaskController.StartTask(item.Task.ID);
			}
		}

		private void OnConfigurationLoaded(object sender, string configuration)
		{
			Populate();
		}
	}

	/// <summary>
	/// A task in the task explorer list.
	/// </summary>
	internal class TaskItem : ListViewItem
	{
		private readonly ITask m_Task;

		public TaskItem(ITask task)
		{
			Precondition.ArgumentNotNull(task, "task");
			m_Task = task;
			Text = task.Name;
		}

		public ITask Task
		{
			get { return m_Task; }
		}
	}
}
