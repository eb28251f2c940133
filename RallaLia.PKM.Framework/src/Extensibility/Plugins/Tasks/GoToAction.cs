/*
 * A task action that carries the index of the step to continue at. GoToActionSaver writes that
 * index and GoToActionLoader reads it back.
 */
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins.Tasks;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
    /// <summary>
    /// Continues the task at the step with the given index.
    /// </summary>
    public class GoToAction : TaskActionBase
    {
        /// <summary>
        /// GoToActionSaver and GoToActionLoader both return this string as their ActionType, so the
        /// three values must stay equal.
        /// </summary>
        public const string GoToActionType = "Go To";
        public static readonly string ActionName = "Go to step";

        public GoToAction(ITaskStep step)
            : base(step)
        {
            m_ActionName = ActionName;
            m_ActionType = GoToActionType;
        }

        public int StepIndex { get; set; }

        public override ITaskAction Clone()
        {
            // The clone shares the original's step and copies StepIndex. No range check is made on
            // the index.
            return new GoToAction(m_Step) { StepIndex = StepIndex };
        }
    }
}
