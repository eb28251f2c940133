using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins.Tasks;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
    /// <summary>
    /// Shows the callouts with the given IDs; the ones that need no acknowledgement stay up for
    /// Duration.
    /// </summary>
    public class ShowCalloutAction : TaskActionBase
    {
        public const string ShowCalloutActionType = "Show callouts";
        public static readonly string ActionName = "Show callout";

        private readonly List<string> m_CalloutIDs = new List<string>();

        public ShowCalloutAction(ITaskStep step)
            : base(step)
        {
            m_ActionName = ActionName;
            m_ActionType = ShowCalloutActionType;
            // The seconds box's default; the viewer's timer takes no 0.
            Duration = 10;
        }

        public IList<string> CalloutIDs
        {
            get { return m_CalloutIDs; }
        }

        public uint Duration { get; set; }

        public override ITaskAction Clone()
        {
            ShowCalloutAction clone = new ShowCalloutAction(m_Step) { Duration = Duration };
            clone.m_CalloutIDs.AddRange(m_CalloutIDs);
            return clone;
        }
    }
}
