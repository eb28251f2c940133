/*
 * Exposes one read-only integer step index for a go-to action.
 */
namespace RallaLia.PKM.Mobilizer.API.Tasks
{
    public interface IGoToActionProperties
    {
        int StepIndex { get; }
    }
}
