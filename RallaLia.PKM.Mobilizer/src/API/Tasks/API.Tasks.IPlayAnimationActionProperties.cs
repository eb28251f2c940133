/*
 * Exposes the action's animation plus a read-only flag named AnimationPreserveEndState.
 */
namespace RallaLia.PKM.Mobilizer.API.Tasks
{
    public interface IPlayAnimationActionProperties
    {
        RallaLia.PKM.Mobilizer.API.Animation.IAnimationProperties Animation { get; }
        bool AnimationPreserveEndState { get; }
    }
}
