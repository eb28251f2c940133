/*
 * Answers every query as an empty manager would: no current flow, an empty flow list, no flow
 * found and no flow deletable. Every operation that would create, delete or select a flow throws
 * with one shared message, and every event accessor ignores its handler.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject.Flows;

namespace RallaLia.PKM.Flows.Core
{
    /// <summary>
    /// Stands for "no flow manager" (no configuration active): it holds no flows, has no current
    /// flow and raises no events; changing anything throws InvalidOperationException.
    /// </summary>
    internal sealed class UnavailableFlowManager : IFlowManager
    {
        private const string UnavailableMessage = "No flow manager is available.";

        public IFlow CurrentFlow
        {
            // Reading gives null; only setting throws.
            get { return null; }
            set { throw new InvalidOperationException(UnavailableMessage); }
        }

        public IEnumerable<IFlow> Flows
        {
            // A new empty array on each read, so enumerating is always possible and yields
            // nothing.
            get { return new IFlow[0]; }
        }

        public bool CanDeleteFlow(IFlow flow)
        {
            // False for any argument, null included, so callers can check before calling
            // DeleteFlow.
            return false;
        }

        public void CreateFlow()
        {
            throw new InvalidOperationException(UnavailableMessage);
        }

        public void CreateFlow(RallaLia.Extensibility.Func<IFlow> flowBuilder)
        {
            throw new InvalidOperationException(UnavailableMessage);
        }

        public void DeleteFlow(IFlow flow)
        {
            throw new InvalidOperationException(UnavailableMessage);
        }

        /// <summary>
        /// Null for any id, as when a flow is not found.
        /// </summary>
        public IFlow Find(Guid id)
        {
            return null;
        }

        /// <summary>
        /// Adding or removing a handler does nothing and keeps no reference to the subscriber, so
        /// subscribing here cannot keep it alive.
        /// </summary>
        public event EventHandler Modified { add { } remove { } }
        public event EventHandler<EventArgs<IFlow, IFlow>> CurrentFlowChanging { add { } remove { } }
        public event EventHandler<EventArgs<IFlow, IFlow>> CurrentFlowChanged { add { } remove { } }
        public event EventHandler<CancelEventArgs<IFlow>> CanDeleteFlowRequested { add { } remove { } }
        public event EventHandler<EventArgs<IFlow>> FlowCreated { add { } remove { } }
        public event EventHandler<EventArgs<Guid>> FlowDeleted { add { } remove { } }
        public event EventHandler<EventArgs<IFlow>> FlowRenamed { add { } remove { } }
        public event EventHandler<EventArgs<IFlow>> FlowVisibleChanged { add { } remove { } }
    }
}
