/*
 * Keeps an ordered list of flows and lets callers create, delete and find them by id. It also
 * tracks one current flow, which must be in that list. Each flow it adds gets its Modified,
 * Renamed and VisibleChanged events subscribed. The manager then raises renames and visibility
 * changes as its own events and marks itself modified when a flow changes. DeleteFlow removes
 * these subscriptions again. CanDeleteFlow polls subscribers through a cancelable event,
 * separately from DeleteFlow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using RallaLia.Extensibility;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.PKM.Flows.Core.Utilities;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Flows.Core
{
    public sealed class FlowManager : Modifiable, IAddableFlowManager
    {
        private IFlow m_CurrentFlow;

        public IFlow CurrentFlow
        {
            get { return m_CurrentFlow; }

            set
            {
                // Null clears the selection. Any other value must already be in m_Flows, as judged
                // by List.Contains.
                if ((value != null) && (!m_Flows.Contains(value)))
                {
                    throw new ArgumentException("CurrentFlow may only be set to a flow instance owned by this FlowManager.");
                }
                SetAndRaise(value, ref m_CurrentFlow, CurrentFlowChanging, CurrentFlowChanged);
            }
        }

        public IEnumerable<IFlow> Flows
        {
            // The wrapper reads the live list, so callers cannot add or remove flows but do see
            // later changes.
            get { return m_Flows.AsReadOnly(); }
        }

        public bool CanDeleteFlow(IFlow flow)
        {
            Precondition.ArgumentNotNull(flow, "flow");
            Precondition.Argument(m_Flows.Contains(flow), "The flow must be a member of this flow manager.");
            // Deletion is allowed when no handler is attached or none leaves Cancel set.
            return (!ShouldCancel(CanDeleteFlowRequested, flow));
        }

        public void CreateFlow()
        {
            CreateFlow(() => new Flow(GetNextFlowName()));
        }

        public void CreateFlow(RallaLia.Extensibility.Func<IFlow> flowBuilder)
        {
            Precondition.ArgumentNotNull(flowBuilder, "flowBuilder");
            IFlow newFlow = flowBuilder();
            if (newFlow == null)
            {
                throw new ArgumentException("Cannot accept a null flow.");
            }
            // The flow is added and hooked before FlowCreated fires, so handlers already find it
            // in Flows.
            Add(newFlow);
            Event.Raise(this, FlowCreated, newFlow);
            OnModified();
        }

        public void DeleteFlow(IFlow flow)
        {
            Precondition.ArgumentNotNull(flow, "flow");
            // The current flow is cleared first, so the changing and changed events fire while the
            // flow is still in the list.
            if (CurrentFlow == flow)
            {
                CurrentFlow = null;
            }
            m_Flows.Remove(flow);
            flow.Renamed -= HandleFlowRenamed;
            flow.VisibleChanged -= HandleFlowVisibleChanged;
            flow.Modified -= HandleFlowModified;
            // Only the Id is passed, since the flow no longer belongs to this manager.
            Event.Raise(this, FlowDeleted, flow.Id);
            OnModified();
        }

        public IFlow Find(Guid id)
        {
            // This is a linear scan in list order, and it returns null when no flow has the id.
            foreach (var flow in Flows)
            {
                if (flow.Id == id)
                {
                    return flow;
                }
            }
            return null;
        }

        public event EventHandler<EventArgs<IFlow, IFlow>> CurrentFlowChanging;

        public event EventHandler<EventArgs<IFlow, IFlow>> CurrentFlowChanged;

        public event EventHandler<CancelEventArgs<IFlow>> CanDeleteFlowRequested;

        public event EventHandler<EventArgs<IFlow>> FlowCreated;

        public event EventHandler<EventArgs<Guid>> FlowDeleted;

        public event EventHandler<EventArgs<IFlow>> FlowRenamed;

        public event EventHandler<EventArgs<IFlow>> FlowVisibleChanged;

        /// <summary>
        /// Unlike CreateFlow, this raises neither FlowCreated nor a modification.
        /// </summary>
        void IAddableFlowManager.Add(IEnumerable<IFlow> flows)
        {
            Precondition.ArgumentNotNull(flows, "flows");
            foreach (var flow in flows)
            {
                Add(flow);
            }
        }

        /// <summary>
        /// Returns the smallest positive N not used by a name of the exact form "Flow N". For
        /// example, names Flow 1, Flow 2 and Flow 4 sort to [1,2,4], the loop stops at i=2 because
        /// 4≠3, and the result is "Flow 3". An empty list gives "Flow 1".
        /// </summary>
        private string GetNextFlowName()
        {
            var expression = new Regex(@"^Flow (?<flowNumber>[\d]+)$", RegexOptions.ExplicitCapture);
            var numbers = new List<int>();
            Match match;
            int number;
            foreach (var flow in m_Flows)
            {
                match = expression.Match(flow.Name);
                if (!match.Success) continue;
                // With ExplicitCapture only the named group is numbered, so group 1 is flowNumber.
                number = int.Parse(match.Groups[1].Captures[0].Value);
                numbers.Add(number);
            }
            numbers.Sort();
            int i;
            for (i = 0; i < numbers.Count; i++)
            {
                if (numbers[i] != (i + 1)) break;
            }
            return "Flow " + (i + 1);
        }

        private void Add(IFlow flow)
        {
            // These three subscriptions are undone in DeleteFlow.
            flow.Modified += HandleFlowModified;
            flow.Renamed += HandleFlowRenamed;
            flow.VisibleChanged += HandleFlowVisibleChanged;
            m_Flows.Add(flow);
        }

        private void HandleFlowModified(object sender, EventArgs e)
        {
            OnModified();
        }

        private void HandleFlowRenamed(object sender, EventArgs<string, string> e)
        {
            // The sender is cast to IFlow, which relies on a flow raising the event with itself as
            // sender.
            Event.Raise(this, FlowRenamed, (IFlow)sender);
        }

        private void HandleFlowVisibleChanged(object sender, EventArgs<bool> e)
        {
            Event.Raise(this, FlowVisibleChanged, (IFlow)sender);
        }

        private bool ShouldCancel(EventHandler<CancelEventArgs<IFlow>> cancelEventHandler, IFlow flow)
        {
            if (cancelEventHandler == null)
            {
                return false;
            }
            var eventArguments = new CancelEventArgs<IFlow>(flow);
            cancelEventHandler(this, eventArguments);
            // All handlers share one args object, so the result is the Cancel value left after the
            // last handler ran.
            return eventArguments.Cancel;
        }

        /// <summary>
        /// Holds the flows this manager owns, in the order they were added.
        /// </summary>
        private readonly List<IFlow> m_Flows = new List<IFlow>();
    }
}
