using System;

namespace RallaLia.PKM.Extensibility.InversionOfControl
{
    /// <summary>
    /// A container scope: holds component instances, builds configured components on request and
    /// disposes the instances it owns.
    /// </summary>
    public interface IContainerInstance : IDisposable
    {
        void Register<TContract>(TContract componentInstance);

        /// <summary>
        /// Throws InvalidOperationException when no instance exists and no registration is
        /// configured for the contract.
        /// </summary>
        TContract Resolve<TContract>();

        IContainerInstance CreateNestedContainer();

        /// <summary>
        /// Returns this container or the one descendant that holds or can build the contract, or
        /// null when none can.
        /// </summary>
        IContainerInstance FindDescendantOrSelfWhereIsResolvable<TContract>() where TContract : class;
    }
}
