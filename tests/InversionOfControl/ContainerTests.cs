/*
 * Tests the container by registering components with provider lambdas, whose parameters the
 * container fills by resolving other components, and then resolving through root and nested
 * instances. Four behaviours are checked: reuse of a resolved instance, starting IStartable
 * components, disposal that follows ownership, and Factory components that are found only in a
 * scope that supplies their dependency.
 */
using System;
using RallaLia.PKM.Extensibility.InversionOfControl;
using RallaLia.PKM.InversionOfControl;
using Xunit;

namespace RallaLia.Tests.InversionOfControl
{
    public class ContainerTests
    {
        public interface IEngine { }

        /// <summary>
        /// Records its own disposal, so a test can tell which engines the container disposed.
        /// </summary>
        public class Engine : IEngine, IDisposable
        {
            public bool IsDisposed;
            public void Dispose() { IsDisposed = true; }
        }

        public class Car
        {
            public readonly IEngine Engine;
            public Car(IEngine engine) { Engine = engine; }
        }

        /// <summary>
        /// Counts Start calls, so a test can catch a startable that was started twice.
        /// </summary>
        public class Radio : IStartable
        {
            public int Starts;
            public void Start() { Starts++; }
        }

        /// <summary>
        /// Takes the container itself as a dependency, so that its Start can resolve another
        /// startable while it is itself being started.
        /// </summary>
        public class Dashboard : IStartable
        {
            readonly IContainerInstance m_Container;
            public int Starts;
            public Dashboard(IContainerInstance container) { m_Container = container; }
            /// <summary>
            /// Radio is resolved here during Dashboard's own start, so the container must start
            /// Radio once without starting Dashboard again.
            /// </summary>
            public void Start() { Starts++; m_Container.Resolve<Radio>(); }
        }

        [Fact]
        public void ResolvesRegisteredComponentWithItsDependencies()
        {
            ContainerConfiguration configuration = new ContainerConfiguration();
            configuration.Register<IEngine>().ProvidedBy(() => new Engine());
            configuration.Register<Car>().ProvidedBy((IEngine engine) => new Car(engine));
            ContainerInstance container = new ContainerInstance(configuration);

            Car car = container.Resolve<Car>();
            // Car's provider received the same IEngine that a direct resolve returns, and a second
            // resolve of Car returns the first Car.
            Assert.Same(container.Resolve<IEngine>(), car.Engine);
            Assert.Same(car, container.Resolve<Car>());
            // string was never registered, so resolving it throws instead of returning null.
            Assert.Throws<InvalidOperationException>(() => container.Resolve<string>());
        }

        [Fact]
        public void AStartableThatResolvesAnotherStartableStartsEachOnce()
        {
            ContainerConfiguration configuration = new ContainerConfiguration();
            configuration.Register<Radio>().ProvidedBy(() => new Radio());
            configuration.Register<Dashboard>().ProvidedBy((IContainerInstance container) => new Dashboard(container));
            ContainerInstance container = new ContainerInstance(configuration);

            Dashboard dashboard = container.Resolve<Dashboard>();
            // Both counts are 1, although Radio was first resolved from inside Dashboard.Start and
            // is resolved again here.
            Assert.Equal(1, dashboard.Starts);
            Assert.Equal(1, container.Resolve<Radio>().Starts);
        }

        [Fact]
        public void DisposesOnlyWhatItOwns()
        {
            ContainerConfiguration configuration = new ContainerConfiguration();
            // Registered as owned, so the engine built for the nested container is one the
            // container must dispose.
            configuration.Register<IEngine>(ComponentResolution.Transient, ComponentOwnership.Owned, false).ProvidedBy(() => new Engine());
            ContainerInstance container = new ContainerInstance(configuration);
            IContainerInstance nested = container.CreateNestedContainer();
            Engine owned = (Engine)nested.Resolve<IEngine>();
            Engine registered = new Engine();
            // An instance passed in through Register is only held, not owned, so the container
            // leaves its disposal to the caller.
            nested.Register<IDisposable>(registered);

            // Only the root is disposed; the owned engine's disposal shows that the nested
            // container is disposed along with it.
            container.Dispose();
            Assert.True(owned.IsDisposed);
            Assert.False(registered.IsDisposed);
        }

        [Fact]
        public void FactoryComponentIsBuiltInTheScopeThatSuppliesItsDependency()
        {
            ContainerConfiguration configuration = new ContainerConfiguration();
            configuration.Register<IContainerScopeFactory<IEngine>>()
                .ProvidedBy((IContainerInstance container) => new ContainerScopeFactory<IEngine>(container));
            // Car needs an IEngine, which the root has no registration for, so Car can be resolved
            // only in a scope that supplies an engine.
            configuration.Register<Car>(ComponentResolution.Factory).ProvidedBy((IEngine engine) => new Car(engine));
            ContainerInstance root = new ContainerInstance(configuration);
            // The search covers the root and its nested containers; none can build Car yet, so it
            // returns null.
            Assert.Null(root.FindDescendantOrSelfWhereIsResolvable<Car>());

            Engine engine = new Engine();
            // CreateScope gives a nested container that holds the given engine, and that container
            // then becomes the one able to build Car.
            IContainerInstance scope = root.Resolve<IContainerScopeFactory<IEngine>>().CreateScope(engine);
            Assert.Same(scope, root.FindDescendantOrSelfWhereIsResolvable<Car>());
            Assert.Same(engine, scope.Resolve<Car>().Engine);

            scope.Dispose();
            // A disposed scope is no longer one of the root's descendants, so the search is empty
            // again.
            Assert.Null(root.FindDescendantOrSelfWhereIsResolvable<Car>());
        }
    }
}
