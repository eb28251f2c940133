/*
 * Builds child containers that carry component instances supplied by the caller. Each factory
 * keeps the container passed to its constructor. Each CreateScope call makes a nested container
 * from it, registers the one to three given components into that nested container, and returns it.
 */
using RallaLia.PKM.Extensibility.InversionOfControl;

namespace RallaLia.PKM.InversionOfControl
{
    public class ContainerScopeFactory<TContract> : IContainerScopeFactory<TContract>, IContainerScopeFactory
    {
        private readonly IContainerInstance m_ContainerInstance;

        public ContainerScopeFactory(IContainerInstance containerInstance)
        {
            m_ContainerInstance = containerInstance;
        }

        public IContainerInstance CreateScope(TContract component)
        {
            // Each call makes its own nested container, so two calls with different components
            // give two separate scopes.
            var scope = m_ContainerInstance.CreateNestedContainer();
            // The component is registered as the static parameter type the caller passed, and a
            // null value goes to Register unchecked.
            scope.Register(component);

            // The scope is not disposed here, so the caller owns it; DelayedContractScope keeps it
            // and disposes it.
            return scope;
        }
    }

    public class ContainerScopeFactory<TContract1, TContract2> : IContainerScopeFactory<TContract1, TContract2>, IContainerScopeFactory
    {
        private readonly IContainerInstance m_ContainerInstance;

        public ContainerScopeFactory(IContainerInstance containerInstance)
        {
            m_ContainerInstance = containerInstance;
        }

        public IContainerInstance CreateScope(TContract1 component1, TContract2 component2)
        {
            var scope = m_ContainerInstance.CreateNestedContainer();
            // Components are registered in parameter order, first and then second.
            scope.Register(component1);
            scope.Register(component2);

            return scope;
        }
    }

    public class ContainerScopeFactory<TContract1, TContract2, TContract3> : IContainerScopeFactory<TContract1, TContract2, TContract3>, IContainerScopeFactory
    {
        private readonly IContainerInstance m_ContainerInstance;

        public ContainerScopeFactory(IContainerInstance containerInstance)
        {
            m_ContainerInstance = containerInstance;
        }

        public IContainerInstance CreateScope(TContract1 component1, TContract2 component2, TContract3 component3)
        {
            var scope = m_ContainerInstance.CreateNestedContainer();
            scope.Register(component1);
            scope.Register(component2);
            scope.Register(component3);

            return scope;
        }
    }

}
