/*
 * Registers the flows-common components into a container configuration, each with a factory lambda
 * whose parameters the container resolves. The flow manager and the knowledge object context are
 * not built here but read from an IKnowledgeObjectConfiguration, the value
 * KnowledgeObjectConfigurationScope passes to the scope factory when a configuration loads. The
 * visualizer is registered once as IFlowVisualizer and then also exposed under two more interfaces
 * by returning that same resolved object. Several components subscribe to the event hub in their
 * constructors, so resolving them is what makes them start reacting to events.
 */
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.PKM.Extensibility.InversionOfControl;
using RallaLia.PKM.Flows.Common.Visualization;
using RallaLia.PKM.InversionOfControl;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Flows.Common.InversionOfControl
{
    public static class FlowsCommonContainerConfigurationModule
    {
        public static void RegisterInto(IContainerConfiguration configuration)
        {
            // The scope factory is given the container instance itself, so scopes it creates for a
            // configuration are opened from this same container.
            configuration.Register<IContainerScopeFactory<IKnowledgeObjectConfiguration>>()
                .ProvidedBy<IContainerInstance, ContainerScopeFactory<IKnowledgeObjectConfiguration>>(
                (container) =>
                {
                    return new ContainerScopeFactory<IKnowledgeObjectConfiguration>(container);
                });

            // This component opens a configuration scope on ConfigurationLoaded and releases it on
            // ConfigurationClosing, using the scope factory registered above.
            configuration.Register<KnowledgeObjectConfigurationScope>(ComponentResolution.SingleUse)
                .ProvidedBy<IContainerScopeFactory<IKnowledgeObjectConfiguration>, EventHub, KnowledgeObjectConfigurationScope>(
                (containerScopeFactory, eventHub) =>
                {
                    return new KnowledgeObjectConfigurationScope(containerScopeFactory, eventHub);
                });

            // Taken from the current configuration rather than constructed, so it can only be
            // resolved where an IKnowledgeObjectConfiguration can be resolved.
            configuration.Register<IFlowManager>(ComponentResolution.AtMostOnce, ComponentOwnership.Dependent, invalidatedByDependentRereleasing: true)
                .ProvidedBy<IKnowledgeObjectConfiguration, IFlowManager>(
                (knowledgeObjectConfiguration) =>
                {
                    return knowledgeObjectConfiguration.FlowManager;
                });

            // Same pattern as the flow manager: the context is the configuration's ParentContext.
            configuration.Register<IKnowledgeObjectContext>(ComponentResolution.AtMostOnce, ComponentOwnership.Dependent, invalidatedByDependentRereleasing: true)
                .ProvidedBy<IKnowledgeObjectConfiguration, IKnowledgeObjectContext>((knowledgeObjectConfiguration) =>
                {
                    return knowledgeObjectConfiguration.ParentContext;
                });

            // Built from the configuration's flow manager together with an IFlowManagerProxy
            // resolved from the container.
            configuration.Register<FlowManagerProxySynchronizer>(ComponentResolution.SingleUse)
                .ProvidedBy<IFlowManager, IFlowManagerProxy, FlowManagerProxySynchronizer>((flowManager, flowManagerProxy) =>
                {
                    return new FlowManagerProxySynchronizer(flowManager, flowManagerProxy);
                });

            configuration.Register<IFlowManipulationState>()
                .ProvidedBy<IKnowledgeObjectContext, IFlowManager, FlowManipulationState>((context, flowManager) =>
                {
                    return new FlowManipulationState(context, flowManager);
                });

            // The handler subscribes to ApplyFlowStateReferences in its constructor, so flows are
            // hidden on that command only once it has been resolved.
            configuration.Register<ApplyFlowStateReferencesCommandHandler>(ComponentResolution.SingleUse)
                .ProvidedBy<IFlowManager, EventHub, ApplyFlowStateReferencesCommandHandler>(
                (flowManager, eventHub) =>
                {
                    return new ApplyFlowStateReferencesCommandHandler(flowManager, eventHub);
                });

            // The invalidator hooks Application.Idle and starts a WinForms timer, and it records
            // the constructing thread and ignores Idle raised on any other, so it should be
            // resolved on the UI thread.
            configuration.Register<AsyncInvalidator>()
                .ProvidedBy<EventHub, AsyncInvalidator>((eventHub) =>
                {
                    return new AsyncInvalidator(eventHub);
                });

            // The visualizer receives the invalidator resolved from the registration above.
            configuration.Register<IFlowVisualizer>(ComponentResolution.SingleUse)
                .ProvidedBy<EventHub, AsyncInvalidator, FlowVisualizer>((eventHub, asyncInvalidator) =>
                {
                    return new FlowVisualizer(eventHub, asyncInvalidator);
                });

            // The lambda returns the resolved visualizer unchanged, so this interface and the next
            // one give the same object as IFlowVisualizer, not new instances.
            configuration.Register<IHaveNonInteractiveWorkspaceObjects>(ComponentResolution.AtMostOnce, ComponentOwnership.Dependent,
                invalidatedByDependentRereleasing: true)
                .ProvidedBy<IFlowVisualizer, IHaveNonInteractiveWorkspaceObjects>((flowVisualizer) => { return flowVisualizer; });

            configuration.Register<IFlowVertexHandleVisualizer>(ComponentResolution.AtMostOnce, ComponentOwnership.Dependent,
                invalidatedByDependentRereleasing: true)
                .ProvidedBy<IFlowVisualizer, IFlowVertexHandleVisualizer>((flowVisualizer) => { return flowVisualizer; });
        }
    }
}
