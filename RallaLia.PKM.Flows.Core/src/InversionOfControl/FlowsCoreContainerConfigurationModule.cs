/*
 * Registers the flows core components with the container through factory lambdas, whose parameters
 * name the registrations each one depends on. The vertex handle mapper is built from the flow
 * handle mapper registration, which in turn takes an IFlowManager. The flow duplicator and the
 * reverser both take the IFlowVertexDuplicator registration, which is built from an
 * I3DPrimitivesFactory.
 */
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Extensibility.InversionOfControl;
using RallaLia.PKM.Flows.Core.Handles;

namespace RallaLia.PKM.Flows.Core.InversionOfControl
{
    public static class FlowsCoreContainerConfigurationModule
    {
        public static void RegisterInto(IContainerConfiguration configuration)
        {
            // Only this registration passes explicit resolution, ownership and flag arguments:
            // transient and owned. The others use Register's defaults.
            configuration
                .Register<IFlowManagerProxy>(ComponentResolution.Transient, ComponentOwnership.Owned, false)
                .ProvidedBy(() => new FlowManagerProxy());

            configuration
                .Register<IFlowVertexDuplicator>()
                .ProvidedBy((I3DPrimitivesFactory primitivesFactory) => new FlowVertexDuplicator(primitivesFactory));

            configuration
                .Register<IDuplicator<IFlow>>()
                .ProvidedBy((IFlowVertexDuplicator flowVertexDuplicator) => new FlowDuplicator(flowVertexDuplicator));

            configuration
                .Register<IReverser<IFlow>>()
                .ProvidedBy((IFlowVertexDuplicator flowVertexDuplicator) => new FlowReverser(flowVertexDuplicator));

            configuration
                .Register<IHandleMapper<IFlow>>()
                .ProvidedBy((IFlowManager flowManager) => new FlowHandleMapper(flowManager));

            configuration
                .Register<IHandleMapper<IFlowVertex>>()
                .ProvidedBy((IHandleMapper<IFlow> flowHandleMapper) => new FlowVertexHandleMapper(flowHandleMapper));
        }
    }
}
