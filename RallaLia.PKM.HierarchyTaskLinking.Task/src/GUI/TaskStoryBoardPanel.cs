using System.Windows.Forms;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI
{
	/// <summary>
	/// The dockable panel that hosts the storyboard of the active task (its start state and step
	/// tiles); the task user interface manager fills the storyboard through it.
	/// </summary>
	public class TaskStoryBoardPanel : UserControl
	{
		private readonly TaskStoryBoard m_StoryBoard;

		public TaskStoryBoardPanel()
		{
			m_StoryBoard = new TaskStoryBoard();
			m_StoryBoard.Dock = DockStyle.Fill;
			Controls.Add(m_StoryBoard);
			Name = "TaskStoryBoardPanel";
		}

		/// <summary>The hosted storyboard.</summary>
		internal TaskStoryBoard StoryBoard
		{
			get { return m_StoryBoard; }
		}
	}
}
