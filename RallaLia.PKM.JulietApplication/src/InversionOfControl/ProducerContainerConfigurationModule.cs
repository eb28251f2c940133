/*
 * Builds the dependency-injection wiring for the flow editing features of the application by
 * adding provider lambdas to a container configuration. The flow explorer, palette, toolbar and
 * deletion dialog each follow one pattern: a container scope factory is registered for a list of
 * view contracts, and then a DelayedContractScope pairs the concrete component with the factory
 * that has that same list. The other registrations build the undo command executor, dependency
 * path finder, flow manipulation tool and its helpers, and a feature-flag guard. Each provider
 * lambda declares its inputs as typed parameters.
 */
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.Producer;
using RallaLia.PKM.Extensibility.InversionOfControl;
using RallaLia.PKM.Flows.Common;
using RallaLia.PKM.Flows.Common.Visualization;
using RallaLia.PKM.Flows.Core.Handles;
using RallaLia.PKM.Flows.Producer;
using RallaLia.PKM.Flows.Producer.Commands;
using RallaLia.PKM.Flows.Producer.DependencyManagement;
using RallaLia.PKM.InversionOfControl;
using RallaLia.PKM.JulietApplication.UserInterface.Components.Flows;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.Interaction;

namespace RallaLia.PKM.JulietApplication.InversionOfControl
{
  internal static class ProducerContainerConfigurationModule
  {
    /// <summary>
    /// Only records providers and constructs nothing itself, because every registration passes a
    /// lambda rather than a finished instance.
    /// </summary>
    public static void RegisterInto(IContainerConfiguration configuration)
    {
      // The three type arguments must match, in the same order, the factory parameter of the
      // FlowExplorer scope registered next. A different closed generic type would not satisfy that
      // lambda's parameter.
      configuration.Register<IContainerScopeFactory<IFlowExplorerView, ICurrentFlowVisibilityView, IFlowEditModeView>>()
        .ProvidedBy(
          (IContainerInstance containerInstance) => new ContainerScopeFactory<IFlowExplorerView, ICurrentFlowVisibilityView, IFlowEditModeView>(
            containerInstance
            )
          );

      // Registered as ComponentResolution.Isolated, unlike the scope factories, which use the
      // default overload. The constructor takes the concrete component first and its scope factory
      // second.
      configuration.Register<DelayedContractScope<UserInterface.Components.Flows.FlowExplorer, IFlowExplorerView, ICurrentFlowVisibilityView, IFlowEditModeView>>(ComponentResolution.Isolated)
        .ProvidedBy(
          (IFlowManager flowManager, UserInterface.Components.Flows.FlowExplorer flowExplorer, IContainerScopeFactory<IFlowExplorerView, ICurrentFlowVisibilityView, IFlowEditModeView> factory) =>
          new DelayedContractScope<UserInterface.Components.Flows.FlowExplorer, IFlowExplorerView, ICurrentFlowVisibilityView, IFlowEditModeView>(flowExplorer, factory)
          );

      // The palette shares the ICurrentFlowVisibilityView contract with the explorer but leaves
      // out the edit-mode view.
      configuration.Register<IContainerScopeFactory<IFlowPaletteView, ICurrentFlowVisibilityView>>()
        .ProvidedBy(
          (IContainerInstance containerInstance) => new ContainerScopeFactory<IFlowPaletteView, ICurrentFlowVisibilityView>(
            containerInstance
            )
          );

      // Same wrapping pattern as the explorer, with the palette's two-contract factory.
      configuration.Register<DelayedContractScope<UserInterface.Components.Flows.FlowPalette, IFlowPaletteView, ICurrentFlowVisibilityView>>(ComponentResolution.Isolated)
        .ProvidedBy(
          (IFlowManager flowManager, UserInterface.Components.Flows.FlowPalette flowPalette, IContainerScopeFactory<IFlowPaletteView, ICurrentFlowVisibilityView> factory) => new DelayedContractScope<UserInterface.Components.Flows.FlowPalette, IFlowPaletteView, ICurrentFlowVisibilityView>(
            flowPalette,
            factory
            )
          );

      // Single-contract factory that only the toolbar scope below consumes.
      configuration.Register<IContainerScopeFactory<IFlowEditModeView>>()
        .ProvidedBy(
          (IContainerInstance containerInstance) => new ContainerScopeFactory<IFlowEditModeView>(
            containerInstance
            )
          );

      // The toolbar is exposed through the edit-mode contract alone.
      configuration.Register<DelayedContractScope<UserInterface.Components.Flows.FlowToolStrip, IFlowEditModeView>>(ComponentResolution.Isolated)
        .ProvidedBy(
          (IFlowManager flowManager, UserInterface.Components.Flows.FlowToolStrip flowToolStrip, IContainerScopeFactory<IFlowEditModeView> factory) => new DelayedContractScope<UserInterface.Components.Flows.FlowToolStrip, IFlowEditModeView>(
            flowToolStrip,
            factory
            )
          );

      // Unlike the other three components, the concrete deletion dialog is registered here, and it
      // is built with its parameterless constructor.
      configuration.Register<FlowDeletionConfirmationView>()
        .ProvidedBy(
          () => new FlowDeletionConfirmationView()
          );

      configuration.Register<IContainerScopeFactory<IFlowDeletionConfirmationView>>()
        .ProvidedBy(
          (IContainerInstance containerInstance) => new ContainerScopeFactory<IFlowDeletionConfirmationView>(
            containerInstance
            )
          );

      // The dialog is wrapped with its single-contract factory in the same way as the other
      // components.
      configuration.Register<DelayedContractScope<FlowDeletionConfirmationView, IFlowDeletionConfirmationView>>(ComponentResolution.Isolated)
        .ProvidedBy(
          (IFlowManager flowManager, FlowDeletionConfirmationView flowDeletionConfirmationView, IContainerScopeFactory<IFlowDeletionConfirmationView> factory) =>
          new DelayedContractScope<FlowDeletionConfirmationView, IFlowDeletionConfirmationView>(flowDeletionConfirmationView, factory)
          );

      // The interface is backed by the atomic-action executor, which is bound to the ISession.
      // FlowManipulationTool below receives it through the interface.
      configuration.Register<IUndoableCommandExecutor>()
        .ProvidedBy(
          (ISession session) => new UserInterface.Components.Flows.Commands.AtomicActionUndoableCommandExecutor(session)
          );

      // Path finding uses both the knowledge object configuration and the flow manager.
      configuration.Register<IDependencyPathFinder>()
        .ProvidedBy(
          (IKnowledgeObjectConfiguration knowledgeObjectConfiguration, IFlowManager flowManager) => new CurrentConfigurationDependencyPathFinder(knowledgeObjectConfiguration, flowManager)
          );

      // Pairs IFlow with the vertex context-menu view. The factory is handed to
      // FlowManipulationTool as its last constructor argument.
      configuration.Register<IContainerScopeFactory<IFlow, IFlowVertexContextMenuView>>()
        .ProvidedBy(
          (IContainerInstance containerInstance) => new ContainerScopeFactory<IFlow, IFlowVertexContextMenuView>(
            containerInstance
            )
          );

      // Four of the eight constructor arguments come from registrations in this method:
      // ObjectPicker, CameraRelativeRelocator, the undo executor and the context-menu scope
      // factory. The arguments are passed in the same order as the lambda's parameters.
      configuration.Register<FlowManipulationTool>()
        .ProvidedBy(
          (IFlowManager flowManager, ObjectPicker objectPicker, IFlowVertexHandleVisualizer flowVertexHandleVisualizer, CameraRelativeRelocator cameraRelativeRelocator, IHandleMapper<IFlowVertex> flowVertexHandleMapper, IUndoableCommandExecutor undoableCommandExecutor, IAppendFlowVertexCommandFactory appendFlowVertexCommandFactory, IContainerScopeFactory<IFlow, IFlowVertexContextMenuView> flowAndFlowVertexContextMenuContainerScopeFactory) =>
          new FlowManipulationTool(flowManager, objectPicker, flowVertexHandleVisualizer, cameraRelativeRelocator, flowVertexHandleMapper, undoableCommandExecutor, appendFlowVertexCommandFactory, flowAndFlowVertexContextMenuContainerScopeFactory)
          );

      // Picking combines the knowledge object context, the non-interactive workspace objects and
      // the two 3D factories.
      configuration.Register<ObjectPicker>()
        .ProvidedBy(
          (IKnowledgeObjectContext context, IHaveNonInteractiveWorkspaceObjects iHaveNonInteractiveWorkspaceObjects, I3DWorkspaceFactory workspaceFactory, I3DPrimitivesFactory primitivesFactory) =>
          new ObjectPicker(context, iHaveNonInteractiveWorkspaceObjects, workspaceFactory, primitivesFactory)
          );

      // Shares the context and the primitives factory with ObjectPicker.
      configuration.Register<CameraRelativeRelocator>()
        .ProvidedBy(
          (IKnowledgeObjectContext context, I3DPrimitivesFactory primitivesFactory) => new CameraRelativeRelocator(context, primitivesFactory)
          );

      // Isolated like the contract scopes; it combines the manipulation state with feature flags.
      configuration.Register<FeatureFlaggedFlowManipulationStateGuard>(ComponentResolution.Isolated)
        .ProvidedBy(
          (IFlowManipulationState flowManipulationState, IFeatureFlags featureFlags) => new FeatureFlaggedFlowManipulationStateGuard(flowManipulationState, featureFlags)
          );

    }

  }
}
