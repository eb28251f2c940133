/*
 * Base class for task actions that keeps the step given to its constructor, plus a name and type
 * that read "Unknown" until a subclass sets the protected fields. Subclasses must implement Clone.
 */
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins.Tasks;
namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
	public abstract class TaskActionBase : ITaskAction
	{
		public abstract ITaskAction Clone();

		protected string	m_ActionName = "Unknown";
		protected string	m_ActionType = "Unknown";
		protected ITaskStep m_Step;

		protected TaskActionBase(ITaskStep step)
		{
            m_Step = step;
		}
		#region ITaskAction Members

        /// <summary>
        /// Subclasses can override ActionType, but Name always returns m_ActionName.
        /// </summary>
        public virtual string ActionType
		{
			get { return m_ActionType; }
        }

		public string Name
		{
			get { return m_ActionName; }
		}

		public ITaskStep Step
		{
			get { return m_Step; }
		}

		#endregion
	}
}
