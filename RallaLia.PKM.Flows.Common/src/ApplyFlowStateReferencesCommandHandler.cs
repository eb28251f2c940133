/*
 * Listens on the event hub for ApplyFlowStateReferences commands and, for each one, maps the
 * carried flow state references against the flow manager, then hides every flow the mapper
 * returns. The subscription is made in the constructor and lasts until Dispose removes it, so
 * commands are handled only while this object is alive.
 */
using System;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.KnowledgeObject.Flows.StateReferences;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Core.StateReferences;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Flows.Common
{
    internal sealed class ApplyFlowStateReferencesCommandHandler : IDisposable
    {
        private readonly ApplyFlowStateReferences.Delegate m_CommandHandler;
        private readonly IFlowManager m_FlowManager;
        private readonly EventHubSubscriptions m_EventHubSubscriptions = new EventHubSubscriptions();
        private readonly FlowStateReferencesMapper m_FlowStateReferencesMapper = new FlowStateReferencesMapper();

        public ApplyFlowStateReferencesCommandHandler(IFlowManager flowManager, EventHub eventHub)
        {
            Precondition.ArgumentNotNull(flowManager, "flowManager");
            Precondition.ArgumentNotNull(eventHub, "eventHub");

            // The handler delegate is built once and kept in a field, so the instance handed to
            // the subscription stays referenced by this object.
            m_CommandHandler = HandleApplyFlowStateReferences;

            m_FlowManager = flowManager;

            m_EventHubSubscriptions.Subscribe(eventHub, m_CommandHandler);
        }

        private void HandleApplyFlowStateReferences(object sender, ApplyFlowStateReferences.Arguments arguments)
        {
            Apply(arguments.ValueObject.FlowStateReferences);
        }

        private void Apply(IFlowStateReferences flowStateReferences)
        {
            // The mapper reads the references and the flow manager together and returns the flows
            // they affect; all of them are hidden below.
            var recentlyAffectedFlows = m_FlowStateReferencesMapper.Map(flowStateReferences, m_FlowManager);
            foreach (var flow in recentlyAffectedFlows)
            {
                // Each returned flow is made invisible; an empty result changes nothing.
                flow.Visible = false;
            }
        }

        public void Dispose()
        {
            m_EventHubSubscriptions.UnsubscribeAll();
        }
    }
}
