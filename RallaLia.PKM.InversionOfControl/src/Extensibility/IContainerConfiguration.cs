namespace RallaLia.PKM.Extensibility.InversionOfControl
{
    /// <summary>
    /// Collects the component registrations that containers build from. Nothing is recorded until
    /// ProvidedBy is called on the returned builder.
    /// </summary>
    public interface IContainerConfiguration
    {
        IContainerConfigurationBuilder<TContract> Register<TContract>();

        IContainerConfigurationBuilder<TContract> Register<TContract>(ComponentResolution componentResolution);

        /// <summary>
        /// When invalidatedByDependentRereleasing is false, the component is not built merely as
        /// a prerequisite of an auto-resolved dependent.
        /// </summary>
        IContainerConfigurationBuilder<TContract> Register<TContract>(ComponentResolution componentResolution,
                                                                      ComponentOwnership componentOwnership,
                                                                      bool invalidatedByDependentRereleasing);
    }
}
