/*
 * Represents a task action that may carry an animation, which is found by its id and can be
 * removed.
 */
namespace RallaLia.Extensibility.Plugins.Tasks
{
    public interface ITaskActionWithAnimation : ITaskAction
    {
        string AnimationID { get; }
        bool HasAnimation { get; }

        bool HasNonAnimationBehaviour { get; }

        void RemoveAnimation();
    }
}
