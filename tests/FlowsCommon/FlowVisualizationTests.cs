/*
 * Checks the flow visualizer end to end. A container built from the common flows module resolves
 * the visualizer, and a real flow manager is wrapped in a faked configuration. Raising
 * ConfigurationLoaded on the event hub makes the visualizer draw into a faked workspace, which
 * records every inserted object. Because of that record, the test can take a drawn object's
 * pixel-cube id and map it back to its flow vertex. It then checks hiding the flow, disabling the
 * visualizer and raising ConfigurationClosing.
 */
using System.Collections.Generic;
using System.Linq;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Events;
using RallaLia.PKM.Flows.Common.InversionOfControl;
using RallaLia.PKM.Flows.Common.Visualization;
using RallaLia.PKM.Flows.Core;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.InversionOfControl;
using RallaLia.PKM.N3DServices;
using RallaLia.Tests.FlowsCore;
using Xunit;

namespace RallaLia.Tests.FlowsCommon
{
    public class FlowVisualizationTests
    {
        [Fact]
        public void VisualizerDrawsTheLoadedConfigurationsFlows()
        {
            // The hub is created, fetched by its key and registered in the container before the
            // visualizer is resolved, so the visualizer is built against this hub's events.
            EventHub hub = EventHubController.Instance[EventHubController.Instance.CreateEventHub()];
            var configuration = new ContainerConfiguration();
            FlowsCommonContainerConfigurationModule.RegisterInto(configuration);
            var container = new ContainerInstance(configuration);
            container.Register(hub);
            IFlowVisualizer visualizer = container.Resolve<IFlowVisualizer>();

            var manager = new FlowManager();
            manager.CreateFlow();
            IFlow flow = manager.Flows.Single();
            I3DPrimitivesFactory primitives = KnowledgeObjectContext.N3DFactory.PrimitivesFactory;
            flow.AppendVertex(primitives.CreatePoint3D(0, 0, 0));
            flow.AppendVertex(primitives.CreatePoint3D(400, 0, 0));
            var inserted = new List<IWorkspaceObject>();
            // The context fake answers only the N3DFactory getter, so every other member gets null
            // or its return type's default.
            IKnowledgeObjectContext context = Fake<IKnowledgeObjectContext>.Create((name, args) =>
                name == "get_N3DFactory" ? KnowledgeObjectContext.N3DFactory : null);
            // The workspace fake adds each Insert argument to the inserted list, so the test can
            // reach the objects the visualizer draws.
            IKnowledgeObjectConfiguration loaded = Fake<IKnowledgeObjectConfiguration>.Create((name, args) =>
                name == "get_FlowManager" ? manager
                : name == "get_ParentContext" ? context
                : name == "get_AnimationManager" ? Fake<IAnimationManager>.Create()
                : name == "get_Workspace" ? Fake<IFrameworkWorkspace>.Create((member, values) => { if (member == "Insert") inserted.Add((IWorkspaceObject)values[0]); return null; })
                : (object)null);

            // Raising the load event on the hub is what hands the faked configuration, and with it
            // the flow manager, to the visualizer.
            hub.Events[typeof(ConfigurationLoaded)].Invoke(this, new ConfigurationLoaded.Arguments(new ConfigurationLoaded.Arguments.Values(loaded, context)));
            Assert.NotEmpty(visualizer.GetNonInteractiveWorkspaceObjects());

            // Objects inserted after this count come from turning the path on, so
            // inserted[drawnBefore] is the first of them, and the assertions below show it belongs
            // to the first vertex.
            int drawnBefore = inserted.Count;
            flow.IsPathVisible = true;
            IVPixelCube firstHandle = Fake<IVPixelCube>.Create();
            // The fake stores the set Id, so the visualizer's lookup sees the drawn object's
            // pixel-cube id.
            firstHandle.Id = ((BaseVoxelObject)inserted[drawnBefore]).Vpc.Id;
            IFlowVertex picked;
            Assert.True(visualizer.TryGetFlowVertex(firstHandle, out picked));
            Assert.Same(flow.Vertices.First(), picked);

            // With the flow hidden, the visualizer reports no non-interactive objects at all.
            flow.Visible = false;
            Assert.Empty(visualizer.GetNonInteractiveWorkspaceObjects());
            visualizer.Enabled = false;
            // Once the visualizer is disabled, the same handle that resolved above no longer maps
            // to a vertex.
            Assert.False(visualizer.TryGetFlowVertex(firstHandle, out picked));
            hub.Events[typeof(ConfigurationClosing)].Invoke(this, new ConfigurationClosing.Arguments(new ConfigurationClosing.Arguments.Values(loaded)));
        }
    }
}
