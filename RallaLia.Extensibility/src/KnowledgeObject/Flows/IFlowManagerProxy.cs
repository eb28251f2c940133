/*
 * A flow manager that forwards to a swappable manager and signals when a manager becomes available
 * or unavailable.
 */
using System;

namespace RallaLia.Extensibility.KnowledgeObject.Flows
{
    public interface IFlowManagerProxy : IChangeableProxy<IFlowManager>, IFlowManager, IModifiable
    {
        #region Events
        event EventHandler BecameAvailable;
        event EventHandler BecomingUnavailable;
        #endregion
    }
}
