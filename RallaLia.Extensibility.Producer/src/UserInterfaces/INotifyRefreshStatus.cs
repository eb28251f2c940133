using System;

namespace RallaLia.Extensibility.Producer.UserInterfaces
{
    /// <summary>
    /// Something that fires an event to be hooked to refresh the status of a control
    /// </summary>
    public interface INotifyRefreshStatus
    {
        /// <summary>
        /// Tells the universe refresh status is needed
        /// </summary>
        event EventHandler NotifyRefreshStatus;
    }
}
