using RallaLia.Extensibility.Producer;
using RallaLia.PKM.Extensibility.InversionOfControl;

namespace RallaLia.Extensibility.Producer.InversionOfControl
{
    /// <summary>
    /// Class defining the IOC container configuration module for registering the extensibility services provided by this assembly.
    /// </summary>
    public static class ExtensibilityProducerContainerConfigurationModule
    {
        /// <summary>
        /// Registers the extensibiltiy services provided by this assembly using the specified configuration.
        /// </summary>
        /// <param name="configuration">The configuration object used for registrations.</param>
        public static void RegisterInto( IContainerConfiguration configuration )
        {
            // Every resolve of IFeatureFlags returns the one static instance, so the container
            // shares the same flags object that FeatureFlaggedControlManager uses.
            configuration
                .Register<IFeatureFlags>()
                .ProvidedBy<IFeatureFlags>( 
                    () => FeatureFlags.Instance
                );
        }
    }
}
