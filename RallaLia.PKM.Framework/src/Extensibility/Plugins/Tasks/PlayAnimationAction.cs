/*
 * A task action naming the animation to play by its ID string. PlayAnimationActionSaver writes
 * that ID as an AnimationID attribute and PlayAnimationActionLoader reads it back.
 */
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins.Tasks;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
    /// <summary>
    /// Plays the animation with the given ID.
    /// </summary>
    public class PlayAnimationAction : TaskActionBase
    {
        /// <summary>
        /// This has the same text as ActionName, but the two are separate values; only this type
        /// string is returned as ActionType by the saver and loader.
        /// </summary>
        public const string PlayAnimationActionType = "Play animation";
        public static readonly string ActionName = "Play animation";

        public PlayAnimationAction(ITaskStep step)
            : base(step)
        {
            m_ActionName = ActionName;
            m_ActionType = PlayAnimationActionType;
        }

        public string AnimationID { get; set; }

        public override ITaskAction Clone()
        {
            // The clone keeps the same step and copies the AnimationID string.
            return new PlayAnimationAction(m_Step) { AnimationID = AnimationID };
        }
    }
}
