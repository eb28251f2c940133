/*
 * Exposes the read-only message text of a message-box action.
 */
namespace RallaLia.PKM.Mobilizer.API.Tasks
{
    public interface IMessageBoxActionProperties
    {
        string Message { get; }
    }
}
