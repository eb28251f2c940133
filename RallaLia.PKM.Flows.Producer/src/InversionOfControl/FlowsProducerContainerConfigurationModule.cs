/*
 * Wires the flow producer's controllers and command factories into a container configuration so
 * the container can build them on request. Each registration names a service type and lists the
 * types the container must resolve first. It ends with the concrete type the lambda returns, and
 * the lambda's parameters receive the resolved values in the listed order. Every controller is
 * registered with ComponentResolution.Factory, while the command factories and the scope factory
 * use Register without an argument. The single-vertex delete and insert factories feed their
 * multi-vertex counterparts, which in turn feed the vertex context menu controller.
 */
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.Producer;
using RallaLia.PKM.Extensibility.InversionOfControl;
using RallaLia.PKM.Flows.Common;
using RallaLia.PKM.Flows.Core;
using RallaLia.PKM.Flows.Core.Handles;
using RallaLia.PKM.Flows.Producer.Commands;
using RallaLia.PKM.Flows.Producer.DependencyManagement;
using RallaLia.PKM.InversionOfControl;

namespace RallaLia.PKM.Flows.Producer.InversionOfControl
{
    /// <summary>
    /// Holds no state; its one method only adds registrations to a configuration owned by the
    /// caller.
    /// </summary>
    public static class FlowsProducerContainerConfigurationModule
    {
        /// <summary>
        /// Resolving these types also needs IFlowManager, IFlowManipulationState,
        /// IHandleMapper&lt;IFlow&gt;, IUndoableCommandExecutor and the view interfaces, none of
        /// which this method registers.
        /// </summary>
        public static void RegisterInto(IContainerConfiguration configuration)
        {
            // This controller and most of the others below take IFlowManipulationState; whether
            // they share one instance depends on how that state is registered.
            configuration
                .Register<FlowPathVisibilityController>(ComponentResolution.Factory)
                .ProvidedBy<IFlowManager, IFlowManipulationState, FlowPathVisibilityController>((flowManager, flowManipulationState) =>
                    new FlowPathVisibilityController(flowManager, flowManipulationState));

            // Registered under its interface, so FlowExplorerController and
            // FlowContextMenuController depend only on IDeleteFlowCommandFactory; building it
            // needs just the flow handle mapper.
            configuration.Register<IDeleteFlowCommandFactory>().ProvidedBy<IHandleMapper<IFlow>, DeleteFlowCommandFactory>((handleMapper) =>
                new DeleteFlowCommandFactory(handleMapper));

            configuration
                .Register<FlowPaletteController>(ComponentResolution.Factory)
                .ProvidedBy<IFlowManager, IFlowManipulationState, IFlowPaletteView, FlowPaletteController>((flowManager, flowManipulationState, flowPaletteView) =>
                    new FlowPaletteController(flowManager, flowManipulationState, flowPaletteView));

            // Built from the container instance itself; its type arguments, IFlow and
            // IFlowContextMenuView, are the same two types FlowContextMenuController takes besides
            // its services.
            configuration.Register<IContainerScopeFactory<IFlow, IFlowContextMenuView>>().ProvidedBy<IContainerInstance, ContainerScopeFactory<IFlow, IFlowContextMenuView>>((containerInstance) =>
                new ContainerScopeFactory<IFlow, IFlowContextMenuView>(containerInstance));

            // With seven dependencies, the lambda's parameters must stay in the same order as the
            // generic arguments before FlowExplorerController; adding a dependency means adding
            // both a type argument and a lambda parameter.
            configuration
                .Register<FlowExplorerController>(ComponentResolution.Factory)
                .ProvidedBy<IFlowManager, IFlowManipulationState, IUndoableCommandExecutor, IDeleteFlowCommandFactory, IContainerScopeFactory<IFlow, IFlowContextMenuView>, IFeatureFlags, IFlowExplorerView, FlowExplorerController>((flowManager, flowManipulationState, undoableCommandExecutor, deleteFlowCommandFactory, containerScopeFactory, featureFlags, flowExplorerView) =>
                    new FlowExplorerController(flowManager, flowManipulationState, undoableCommandExecutor, deleteFlowCommandFactory, containerScopeFactory, featureFlags, flowExplorerView));

            // Needs only the flow manager and its view; unlike most controllers here, it does not
            // take IFlowManipulationState.
            configuration
                .Register<CurrentFlowVisibilityController>(ComponentResolution.Factory)
                .ProvidedBy<IFlowManager, ICurrentFlowVisibilityView, CurrentFlowVisibilityController>((flowManager, currentFlowVisibilityView) =>
                    new CurrentFlowVisibilityController(flowManager, currentFlowVisibilityView));

            // Depends on the manipulation state and its view but not on IFlowManager.
            configuration
                .Register<FlowEditModeController>(ComponentResolution.Factory)
                .ProvidedBy<IFlowManipulationState, IFlowEditModeView, FlowEditModeController>((flowManipulationState, flowEditModeView) =>
                    new FlowEditModeController(flowManipulationState, flowEditModeView));

            // The only registration here that takes IDependencyPathFinder, alongside the flow
            // manager and the confirmation view.
            configuration
                .Register<FlowDeletionConfirmationController>(ComponentResolution.Factory)
                .ProvidedBy<IFlowManager, IDependencyPathFinder, IFlowDeletionConfirmationView, FlowDeletionConfirmationController>((flowManager, dependencyPathFinder, flowDeletionConfirmationView) => 
                    new FlowDeletionConfirmationController(flowManager, dependencyPathFinder, flowDeletionConfirmationView));

            // Registered under IFlowContextMenuController rather than its concrete type; because
            // it requires an IFlow, it can be resolved only where a particular flow is available.
            configuration
                .Register<IFlowContextMenuController>(ComponentResolution.Factory)
                .ProvidedBy<IFlowManager, IFlowManipulationState, IDuplicator<IFlow>, IReverser<IFlow>, IUndoableCommandExecutor, IDeleteFlowCommandFactory, IFlow, IFlowContextMenuView, FlowContextMenuController>((flowManager, flowManipulationState, flowDuplicator, flowReverser, undoableCommandExecutor, deleteFlowCommandFactory, flow, flowContextMenuView) =>
                    new FlowContextMenuController(flowManager, flowManipulationState, flowDuplicator, flowReverser, undoableCommandExecutor, deleteFlowCommandFactory, flow, flowContextMenuView));

            // Unlike the insert and append factories, vertex deletion also takes
            // IFlowVertexDuplicator.
            configuration.Register<IDeleteFlowVertexCommandFactory>().ProvidedBy<IHandleMapper<IFlow>, IFlowVertexDuplicator, DeleteFlowVertexCommandFactory>((flowHandleMapper, flowVertexDuplicator) =>
                new DeleteFlowVertexCommandFactory(flowHandleMapper, flowVertexDuplicator));

            // Wraps the single-vertex delete factory, so resolving this one also requires the
            // registration above.
            configuration.Register<IDeleteFlowVerticesCommandFactory>().ProvidedBy<IDeleteFlowVertexCommandFactory, DeleteFlowVerticesCommandFactory>((deleteFlowVertexCommandFactory) =>
                new DeleteFlowVerticesCommandFactory(deleteFlowVertexCommandFactory));

            // The insert-before factory takes the handle mapper and the 3D primitives factory, and
            // the plural factory below wraps it.
            configuration.Register<IInsertFlowVertexBeforeFlowVertexCommandFactory>().ProvidedBy<IHandleMapper<IFlow>, RallaLia.Extensibility.N3D.I3DPrimitivesFactory, InsertFlowVertexBeforeFlowVertexCommandFactory>(
                (flowHandleMapper, primitivesFactory) => new InsertFlowVertexBeforeFlowVertexCommandFactory(flowHandleMapper, primitivesFactory));

            // Resolving this needs the single insert-before factory registered just above.
            configuration.Register<IInsertFlowVerticesBeforeFlowVerticesCommandFactory>().ProvidedBy<IInsertFlowVertexBeforeFlowVertexCommandFactory, InsertFlowVerticesBeforeFlowVerticesCommandFactory>(
                (insertFlowVertexBeforeFlowVertexCommandFactory) => new InsertFlowVerticesBeforeFlowVerticesCommandFactory(insertFlowVertexBeforeFlowVertexCommandFactory));

            // Mirrors the insert-before registration with the same two dependencies.
            configuration.Register<IInsertFlowVertexAfterFlowVertexCommandFactory>().ProvidedBy<IHandleMapper<IFlow>, RallaLia.Extensibility.N3D.I3DPrimitivesFactory, InsertFlowVertexAfterFlowVertexCommandFactory>(
                (flowHandleMapper, primitivesFactory) => new InsertFlowVertexAfterFlowVertexCommandFactory(flowHandleMapper, primitivesFactory));

            // Wraps the insert-after factory the same way the before variant is wrapped.
            configuration.Register<IInsertFlowVerticesAfterFlowVerticesCommandFactory>().ProvidedBy<IInsertFlowVertexAfterFlowVertexCommandFactory, InsertFlowVerticesAfterFlowVerticesCommandFactory>(
                (insertFlowVertexAfterFlowVertexCommandFactory) => new InsertFlowVerticesAfterFlowVerticesCommandFactory(insertFlowVertexAfterFlowVertexCommandFactory));

            // Append has no multi-vertex wrapper and no consumer among the registrations in this
            // method.
            configuration.Register<IAppendFlowVertexCommandFactory>().ProvidedBy<IHandleMapper<IFlow>, RallaLia.Extensibility.N3D.I3DPrimitivesFactory, AppendFlowVertexCommandFactory>(
                (flowHandleMapper, primitivesFactory) => new AppendFlowVertexCommandFactory(flowHandleMapper, primitivesFactory));

            // Like the flow context menu, it needs an IFlow, plus the multi-vertex delete and both
            // multi-vertex insert factories; the append factory is not among its dependencies.
            configuration.Register<FlowVerticesContextMenuController>(ComponentResolution.Factory)
                .ProvidedBy<IFlow, IFlowVertexContextMenuView, IUndoableCommandExecutor, IDeleteFlowVerticesCommandFactory, IInsertFlowVerticesBeforeFlowVerticesCommandFactory, IInsertFlowVerticesAfterFlowVerticesCommandFactory, FlowVerticesContextMenuController>((flow, flowVertexContextMenu, undoableCommandExecutor, deleteFlowVerticesCommandFactory, insertFlowVerticesBeforeFlowVerticesCommandFactory, insertFlowVerticesAfterFlowVerticesCommandFactory) =>
                    new FlowVerticesContextMenuController(flow, flowVertexContextMenu, undoableCommandExecutor, deleteFlowVerticesCommandFactory, insertFlowVerticesBeforeFlowVerticesCommandFactory, insertFlowVerticesAfterFlowVerticesCommandFactory));
        }
    }
}
