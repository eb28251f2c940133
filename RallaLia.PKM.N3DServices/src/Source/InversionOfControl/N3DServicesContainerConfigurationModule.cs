/*
 * Wires the N3D factory implementations into the inversion-of-control container. RegisterInto
 * binds I3DPrimitivesFactory and I3DWorkspaceFactory to factory classes, each supplied through a
 * lambda that constructs a new instance.
 */
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Extensibility.InversionOfControl;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices.Factories;
using RallaLia.Extensibility.N3D;

namespace RallaLia.PKM.N3DServices.Source.InversionOfControl
{
	/// <summary>
	/// Contains the configuration for N3DServices.
	/// Config changes should be implemented here.
	/// </summary>
	public static class N3DServicesContainerConfigurationModule
	{
		public static void RegisterInto(IContainerConfiguration configuration)
		{
			// The lambdas are only handed to ProvidedBy here, and the container decides when they
			// run.
			configuration.Register<I3DPrimitivesFactory>()
				.ProvidedBy<N3DPrimitivesFactory>( () => new N3DPrimitivesFactory() );

			configuration.Register<I3DWorkspaceFactory>()
				.ProvidedBy<N3DWorkspaceFactory>( () => new N3DWorkspaceFactory() );
		}
	}
}
