/*
 * Exposes one read-only flag, AllAnswers, for an inline-feedback action.
 */
namespace RallaLia.PKM.Mobilizer.API.Tasks
{
    public interface IInlineFeedbackActionProperties
    {
        bool AllAnswers { get; }
    }
}
