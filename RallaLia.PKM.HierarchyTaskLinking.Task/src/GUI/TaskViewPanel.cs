using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.UserInterface;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI
{
	/// <summary>
	/// The core of the task explorer: a tree of the active configuration's tasks (in their order)
	/// with their steps below them, and the task commands (create, duplicate, combine, remove,
	/// reorder) carried out on the configuration's task data.
	/// </summary>
	public class TaskViewPanel : UserControl, IEventAware
	{
		private readonly MultiSelectTreeView m_TaskTreeView;
		private object m_EventHubKey;
		private IKnowledgeObjectContext m_Context;

		public event EventHandler TaskCreated;

		public event EventHandler TaskDeleted;

		public TaskViewPanel()
		{
			m_TaskTreeView = new MultiSelectTreeView();
			m_TaskTreeView.Dock = DockStyle.Fill;
			m_TaskTreeView.HideSelection = false;
			m_TaskTreeView.MultiSelect = true;
			Controls.Add(m_TaskTreeView);
		}

		public MultiSelectTreeView TaskTreeView
		{
			get { return m_TaskTreeView; }
		}

		public object EventHubKey
		{
			get { return m_EventHubKey; }
		}

		/// <summary>The active context's task data, or null when no configuration is open.</summary>
		private ITaskDataManager TaskData
		{
			get
			{
				return (m_Context == null || m_Context.ActiveConfiguration == null)
					? null : m_Context.ActiveConfiguration.TaskDataManager;
			}
		}

		/// <summary>The task a node stands for, or the task owning the step a node stands for.</summary>
		public static ITask GetParentTask(TreeNode node)
		{
			for (TreeNode current = node; current != null; current = current.Parent)
			{
				if (current.Tag is ITask)
				{
					return (ITask)current.Tag;
				}
			}
			return null;
		}

		/// <summary>Makes a task under the next free default name and selects it.</summary>
		public void CreateTask()
		{
			Precondition.ObjectNotNull(TaskData, "TaskDataManager");
			ITask task = TaskData.CreateTask();
			AddNewTask(task, true);
		}

		/// <summary>Adds a copy of the task (steps cloned) under the next free default name.</summary>
		public void CreateDuplicateTask(ITask task)
		{
			Precondition.ArgumentNotNull(task, "task");
			ITask copy = TaskData.CreateTask();
			CopySteps(task, copy);
			copy.Description = task.Description;
			AddNewTask(copy, true);
		}

		/// <summary>Adds a task holding copies of the steps of the selected tasks, in tree order.</summary>
		public void CombineTasks()
		{
			List<ITask> tasks = new List<ITask>();
			foreach (TreeNode node in m_TaskTreeView.Nodes)
			{
				if (m_TaskTreeView.SelectedNodes.Contains(node))
				{
					tasks.Add((ITask)node.Tag);
				}
			}
			Precondition.Check(tasks.Count > 1, "Select at least two tasks to combine.");
			ITask combined = TaskData.CreateTask();
			foreach (ITask task in tasks)
			{
				CopySteps(task, combined);
			}
			AddNewTask(combined, true);
		}

		/// <summary>Shows the task (and its steps) in the tree, adding it to the task data when missing.</summary>
		public void AddNewTask(ITask task, bool selectTask)
		{
			Precondition.ArgumentNotNull(task, "task");
			if (TaskData != null && !TaskData.Tasks.Contains(task))
			{
				TaskData.Tasks.Add(task);
			}
			task.Order = (uint)m_TaskTreeView.Nodes.Count;
			TreeNode node = CreateTaskNode(task);
			m_TaskTreeView.Nodes.Add(node);
			if (TaskCreated != null)
			{
				TaskCreated(this, EventArgs.Empty);
			}
			if (selectTask)
			{
				m_TaskTreeView.SelectNode(node);
			}
		}

		public bool ContainsTask(ITask task)
		{
			return FindTaskNode(task) != null;
		}

		public void SelectTask(ITask task)
		{
			TreeNode node = FindTaskNode(task);
			if (node != null)
			{
				m_TaskTreeView.SelectNode(node);
			}
		}

		/// <summary>Removes the selected task from the tree and the task data.</summary>
		public void RemoveSelectedTask()
		{
			TreeNode node = m_TaskTreeView.SelectedNode;
			ITask task = GetParentTask(node);
			if (task == null)
			{
				return;
			}
			node = FindTaskNode(task);
			m_TaskTreeView.RemoveNode(node);
			TaskData.RemoveTask(task);
			RenumberTasks();
			if (TaskDeleted != null)
			{
				TaskDeleted(this, EventArgs.Empty);
			}
		}

		public void MoveSelectedItemUp()
		{
			MoveSelectedTask(-1);
		}

		public void MoveSelectedItemDown()
		{
			MoveSelectedTask(1);
		}

		/// <summary>Selects the task's node, or the nodes of the given steps of it.</summary>
		public void SychronizeSelection(ITask activeTask, IList<ITaskStep> selectedSteps)
		{
			TreeNode taskNode = FindTaskNode(activeTask);
			if (taskNode == null)
			{
				return;
			}
			List<TreeNode> nodes = new List<TreeNode>();
			foreach (TreeNode stepNode in taskNode.Nodes)
			{
				if (selectedSteps.Contains((ITaskStep)stepNode.Tag))
				{
					nodes.Add(stepNode);
				}
			}
			if (nodes.Count == 0)
			{
				m_TaskTreeView.SelectNode(taskNode);
			}
			else
			{
				taskNode.Expand();
				m_TaskTreeView.SelectNodes(nodes, false);
			}
		}

		/// <summary>Rebuilds the step nodes of the task (after its steps changed).</summary>
		public void RePopulateSelectedTask(ITask task)
		{
			TreeNode taskNode = FindTaskNode(task);
			if (taskNode == null)
			{
				return;
			}
			taskNode.Text = task.Name;
			taskNode.Nodes.Clear();
			AddStepNodes(taskNode, task);
		}

		/// <summary>Shows the properties of the selected task or step.</summary>
		public void UpdatePropertyExplorer()
		{
			EventHub hub = m_EventHubKey == null ? null : EventHubController.Instance[m_EventHubKey];
			if (hub == null)
			{
				return;
			}
			object properties = null;
			TreeNode node = m_TaskTreeView.SelectedNode;
			if (node != null && node.Tag is ITask)
			{
				properties = new PropertiesObject.Task((ITask)node.Tag);
			}
			else if (node != null && node.Tag is ITaskStep)
			{
				properties = new PropertiesObject.TaskStep((ITaskStep)node.Tag, m_Context);
			}
			hub.Events[typeof(UpdatePropertyExplorer)].Invoke(this,
				new UpdatePropertyExplorer.Arguments(new UpdatePropertyExplorer.Arguments.Values(properties, typeof(System.Windows.Forms.PropertyGridInternal.PropertiesTab))));
		}

		public void RegisterForEventNotification(object eventHubKey)
		{
			m_EventHubKey = eventHubKey;
			EventHub hub = EventHubController.Instance[eventHubKey];
			Invariant.ObjectNotNull(hub, "hub");
			hub.RegisterAsListenerForEvent(typeof(ContextActivated), new ContextActivated.Delegate(OnContextActivated));
			hub.RegisterAsListenerForEvent(typeof(ContextClosed), new ContextClosed.Delegate(OnContextClosed));
			hub.RegisterAsListenerForEvent(typeof(ConfigurationChanged), new ConfigurationChanged.Delegate(OnConfigurationChanged));
		}

		public void UnregisterForEventNotification(object eventHubKey)
		{
			EventHub hub = EventHubController.Instance[eventHubKey];
			if (hub != null)
			{
				hub.UnRegisterAsListenerForEvent(typeof(ContextActivated), new ContextActivated.Delegate(OnContextActivated));
				hub.UnRegisterAsListenerForEvent(typeof(ContextClosed), new ContextClosed.Delegate(OnContextClosed));
				hub.UnRegisterAsListenerForEvent(typeof(ConfigurationChanged), new ConfigurationChanged.Delegate(OnConfigurationChanged));
			}
			m_EventHubKey = null;
		}

		private void OnContextActivated(object sender, ContextActivated.Arguments arguments)
		{
			m_Context = arguments.ValueObject.NewContext;
			Populate();
		}

		private void OnContextClosed(object sender, ContextClosed.Arguments arguments)
		{
			m_Context = null;
			Populate();
		}

		private void OnConfigurationChanged(object sender, ConfigurationChanged.Arguments arguments)
		{
			m_Context = arguments.ValueObject.Configuration.ParentContext;
			Populate();
		}

		/// <summary>Fills the tree with the task data's tasks, by order.</summary>
		private void Populate()
		{
			m_TaskTreeView.ClearSelection(true);
			m_TaskTreeView.Nodes.Clear();
			if (TaskData == null)
			{
				return;
			}
			List<ITask> tasks = new List<ITask>();
			foreach (ITask task in TaskData.Tasks)
			{
				tasks.Add(task);
			}
			tasks.Sort(delegate(ITask a, ITask b) { return a.Order.CompareTo(b.Order); });
			foreach (ITask task in tasks)
			{
				m_TaskTreeView.Nodes.Add(CreateTaskNode(task));
			}
		}

		private void MoveSelectedTask(int offset)
		{
			TreeNode node = FindTaskNode(GetParentTask(m_TaskTreeView.SelectedNode));
			if (node == null)
			{
				return;
			}
			int index = node.Index + offset;
			if (index < 0 || index >= m_TaskTreeView.Nodes.Count)
			{
				return;
			}
			m_TaskTreeView.RemoveNode(node);
			m_TaskTreeView.Nodes.Insert(index, node);
			RenumberTasks();
			m_TaskTreeView.SelectNode(node);
		}

		private void RenumberTasks()
		{
			foreach (TreeNode node in m_TaskTreeView.Nodes)
			{
				((ITask)node.Tag).Order = (uint)node.Index;
			}
		}

		private TreeNode FindTaskNode(ITask task)
		{
			foreach (TreeNode node in m_TaskTreeView.Nodes)
			{
				if (node.Tag == task)
				{
					return node;
				}
			}
			return null;
		}

		private static TreeNode CreateTaskNode(ITask task)
		{
			TreeNode node = new TreeNode(task.Name);
			node.Tag = task;
			AddStepNodes(node, task);
			return node;
		}

		private static void AddStepNodes(TreeNode taskNode, ITask task)
		{
			foreach (ITaskStep step in task.StepList)
			{
				TreeNode stepNode = new TreeNode(step.Name);
				stepNode.Tag = step;
				taskNode.Nodes.Add(stepNode);
			}
		}

		private static void CopySteps(ITask source, ITask target)
		{
			foreach (ITaskStep step in source.StepList)
			{
				target.AddStep(step.Clone());
			}
		}
	}
}
