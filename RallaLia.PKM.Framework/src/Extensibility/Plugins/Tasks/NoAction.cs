using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins.Tasks;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
    /// <summary>
    /// An action that does nothing; fills a failure-action slot that has no action.
    /// </summary>
    public class NoAction : TaskActionBase
    {
        public const string NoActionType = "No Action";
        public static readonly string ActionName = "No action";

        public NoAction(ITaskStep step)
            : base(step)
        {
            m_ActionName = ActionName;
            m_ActionType = NoActionType;
        }

        public override ITaskAction Clone()
        {
            return new NoAction(m_Step);
        }
    }
}
