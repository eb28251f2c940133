/*
 * Checks that a flow context-menu command acts on the flow the menu was opened for, even when the
 * menu's Closed event fires before the item's click. The explorer and menu views are fakes whose
 * event subscriptions are gathered in dictionaries by event name. The test then raises those
 * events itself, after a controller resolved from the Producer container has subscribed to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.Producer;
using RallaLia.PKM.Flows.Common;
using RallaLia.PKM.Flows.Core;
using RallaLia.PKM.Flows.Core.InversionOfControl;
using RallaLia.PKM.Flows.Producer;
using RallaLia.PKM.Flows.Producer.Commands;
using RallaLia.PKM.Flows.Producer.InversionOfControl;
using RallaLia.PKM.InversionOfControl;
using RallaLia.Tests.FlowsCore;
using Xunit;

namespace RallaLia.Tests.FlowsProducer
{
    public class FlowContextMenuTests
    {
        /// <summary>A view whose events are kept by name, to be raised as the control would.</summary>
        private static T View<T>(Dictionary<string, Delegate> on) where T : class
        {
            // Property setters and stored getters are handled by the fake itself, so mainly event
            // accessors and unset getters reach this function.
            return Fake<T>.Create((name, args) =>
            {
                // For "add_Closed" the key is "Closed". Members other than add and remove only
                // look the key up and return null.
                string e = name.Substring(name.IndexOf('_') + 1);
                Delegate d;
                // A missing key leaves d null, and Delegate.Combine with null returns the new
                // handler unchanged.
                on.TryGetValue(e, out d);
                if (name.StartsWith("add_")) on[e] = Delegate.Combine(d, (Delegate)args[0]);
                if (name.StartsWith("remove_")) on[e] = Delegate.Remove(d, (Delegate)args[0]);
                return null;
            });
        }

        [Fact]
        public void CommandActsOnTheFlowTheMenuWasOpenedOnWhenItClosesFirst()
        {
            var manager = new FlowManager();
            IFlow a = FlowsCoreTests.NewFlow(manager), b = FlowsCoreTests.NewFlow(manager);
            var configuration = new ContainerConfiguration();
            FlowsCoreContainerConfigurationModule.RegisterInto(configuration);
            FlowsProducerContainerConfigurationModule.RegisterInto(configuration);
            var container = new ContainerInstance(configuration);
            container.Register<IFlowManager>(manager);
            // The manipulation state and command executor are bare fakes, so their members do
            // nothing.
            container.Register(Fake<IFlowManipulationState>.Create());
            container.Register(Fake<IUndoableCommandExecutor>.Create());
            container.Register<IFeatureFlags>(FeatureFlags.Instance);
            container.Register(FlowsCoreTests.Primitives);
            var explorer = new Dictionary<string, Delegate>();
            var items = new Dictionary<string, Delegate>();
            container.Register(View<IFlowExplorerView>(explorer));
            // Resolving the controller makes it subscribe to the explorer view's events.
            container.Resolve<FlowExplorerController>();
            IFlowContextMenuView menu = View<IFlowContextMenuView>(items);
            Action<IFlow, string> use = (flow, item) =>
            {
                // Opening the menu passes the flow's id together with the menu view, which the
                // controller then subscribes to.
                explorer["FlowContextMenuOpening"].DynamicInvoke(null, new EventArgs<Guid, IFlowContextMenuView>(flow.Id, menu));
                foreach (string e in new[] { "Closed", item })  // Mono closes the menu before the item's Click.
                    if (items.ContainsKey(e) && items[e] != null) items[e].DynamicInvoke(menu, EventArgs.Empty);
            };

            // Hiding through a menu opened on a leaves b visible.
            use(a, "HideFlowClicked");
            Assert.False(a.Visible);
            Assert.True(b.Visible);
            // Duplicating b through its own menu appends "Flow 2 copy" after the existing flows.
            use(b, "DuplicateClicked");
            Assert.Equal(new[] { "Flow 1", "Flow 2", "Flow 2 copy" }, manager.Flows.Select(f => f.Name));
        }
    }
}
