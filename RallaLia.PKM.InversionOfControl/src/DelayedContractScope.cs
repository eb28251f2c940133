/*
 * Ties the lifetime of a container scope to an object. The constructor asks an injected scope
 * factory to build a nested container holding one component, and Dispose disposes that container.
 * Callers can hold any arity through the abstract non-generic base and dispose it there.
 */
using System;
using RallaLia.PKM.Extensibility.InversionOfControl;

namespace RallaLia.PKM.InversionOfControl
{
    public abstract class DelayedContractScope : IDisposable
    {
        public abstract void Dispose();
    }

    public class DelayedContractScope<TDelayedComponent, TDelayedContract1> : DelayedContractScope
        where TDelayedComponent : TDelayedContract1
    {
        private readonly IContainerInstance m_Scope;

        public DelayedContractScope(
            TDelayedComponent delayedComponent,
            IContainerScopeFactory<TDelayedContract1> factory)
        {
            // The scope is created during construction, so the component is registered before this
            // object is handed out. Any exception from the factory propagates out of the
            // constructor.
            m_Scope = factory.CreateScope(delayedComponent);
        }

        public override void Dispose()
        {
            // Disposal is forwarded straight to the scope; a repeated Dispose forwards again,
            // since nothing here guards it.
            m_Scope.Dispose();
        }
    }

    public class DelayedContractScope<TDelayedComponent, TDelayedContract1, TDelayedContract2> : DelayedContractScope
        where TDelayedComponent : TDelayedContract1, TDelayedContract2
    {
        private readonly IContainerInstance m_Scope;

        public DelayedContractScope(
            TDelayedComponent delayedComponent,
            IContainerScopeFactory<TDelayedContract1, TDelayedContract2> factory)
        {
            // The same instance is passed once for each contract. The constraint ensures it
            // converts implicitly to every contract type, so one object backs each contract in the
            // scope.
            m_Scope = factory.CreateScope(delayedComponent, delayedComponent);
        }

        public override void Dispose()
        {
            m_Scope.Dispose();
        }
    }

    public class DelayedContractScope<TDelayedComponent, TDelayedContract1, TDelayedContract2, TDelayedContract3> : DelayedContractScope
        where TDelayedComponent : TDelayedContract1, TDelayedContract2, TDelayedContract3
    {
        private readonly IContainerInstance m_Scope;

        public DelayedContractScope(
            TDelayedComponent delayedComponent,
            IContainerScopeFactory<TDelayedContract1, TDelayedContract2, TDelayedContract3> factory)
        {
            m_Scope = factory.CreateScope(delayedComponent, delayedComponent, delayedComponent);
        }

        public override void Dispose()
        {
            m_Scope.Dispose();
        }
    }
}
