/*
 * Declares the flow manager: it creates flows, finds them by Guid, deletes them and tracks a
 * current flow. Deletion can be checked first, and CanDeleteFlowRequested carries cancelable
 * arguments for that check.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.Events;

namespace RallaLia.Extensibility.KnowledgeObject.Flows
{
    public interface IFlowManager : IModifiable
    {
        bool CanDeleteFlow(IFlow flow);
        IFlow CurrentFlow { get; set; }
        IEnumerable<IFlow> Flows { get; }
        void CreateFlow();
        void CreateFlow(Func<IFlow> flowBuilder);
        void DeleteFlow(IFlow flow);
        IFlow Find(Guid id);

        #region Events
        event EventHandler<EventArgs<IFlow, IFlow>> CurrentFlowChanging;
        event EventHandler<EventArgs<IFlow, IFlow>> CurrentFlowChanged;
        event EventHandler<CancelEventArgs<IFlow>> CanDeleteFlowRequested;
        event EventHandler<EventArgs<IFlow>> FlowCreated;
        /// <summary>
        /// Carries only the Guid, not the deleted flow object.
        /// </summary>
        event EventHandler<EventArgs<Guid>> FlowDeleted;
        event EventHandler<EventArgs<IFlow>> FlowRenamed;
        event EventHandler<EventArgs<IFlow>> FlowVisibleChanged;
        #endregion
    }
}
