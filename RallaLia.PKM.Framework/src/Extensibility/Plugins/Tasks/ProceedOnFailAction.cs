using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins.Tasks;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
    /// <summary>
    /// After a failure, moves on to the next step instead of repeating the failed one.
    /// </summary>
    public class ProceedOnFailAction : TaskActionBase
    {
        public const string ProceedOnFailActionType = "Proceed on fail";
        public static readonly string ActionName = "Proceed on fail";

        public ProceedOnFailAction(ITaskStep step)
            : base(step)
        {
            m_ActionName = ActionName;
            m_ActionType = ProceedOnFailActionType;
        }

        public override ITaskAction Clone()
        {
            return new ProceedOnFailAction(m_Step);
        }
    }
}
