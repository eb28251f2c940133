/*
 * Registers the flow controller with an inversion-of-control configuration: requests for
 * IFlowController are answered by a new FlowController built around the IFlowManagerProxy the
 * container provides.
 */
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.PKM.Extensibility.InversionOfControl;
using RallaLia.PKM.Mobilizer.API.Flows;

namespace RallaLia.PKM.Mobilizer.InversionOfControl {
    public static class MobilizerContainerConfigurationModule {
        public static void RegisterInto(IContainerConfiguration configuration) {
            configuration.Register<IFlowController>().
                ProvidedBy<IFlowManagerProxy, FlowController>(flowManagerProxy => new FlowController(flowManagerProxy));
        }
    }
}
