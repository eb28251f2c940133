/*
 * A task action holding the text of a message to show. MessageBoxActionSaver stores that text as
 * an element's content, and MessageBoxActionLoader restores it.
 */
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins.Tasks;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
    /// <summary>
    /// Shows a message to the trainee.
    /// </summary>
    public class MessageBoxAction : TaskActionBase
    {
        public const string MessageBoxActionType = "Message Box";
        public static readonly string ActionName = "Message box";

        public MessageBoxAction(ITaskStep step)
            : base(step)
        {
            m_ActionName = ActionName;
            m_ActionType = MessageBoxActionType;
        }

        public string Message { get; set; }

        public override ITaskAction Clone()
        {
            // The clone keeps the same step and the same Message string, which may be null at this
            // point.
            return new MessageBoxAction(m_Step) { Message = Message };
        }
    }
}
