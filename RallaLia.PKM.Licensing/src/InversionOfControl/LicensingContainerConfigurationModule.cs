/*
 * Maps the licensing interfaces to factories inside a container configuration, so that the
 * container can build the whole licensing object graph. Each `ProvidedBy` call lists dependency
 * types first and the implementation type last, and the factory lambda receives resolved instances
 * of those dependencies in the same order. Views are paired with their controllers, and the
 * activation and deactivation managers are built from controllers, the server channel and the
 * notification and communications managers. `LicensingController` then composes all of these, and
 * `SecurityInfoUpdater` joins a session to the server channel.
 */
using RallaLia.PKM.Extensibility.InversionOfControl;
using RallaLia.PKM.Licensing.Controllers;
using RallaLia.PKM.Licensing.Server;
using RallaLia.PKM.ShaferWrapper;
using RallaLia.PKM.Licensing.Dialogs;
using RallaLia.PKM.Events;
using RallaLia.PKM.Extensibility;
using RallaLia.Extensibility;
using RallaLia.Extensibility.Producer;

namespace RallaLia.PKM.Licensing.InversionOfControl
{
	public static class LicensingContainerConfigurationModule
	{
		/// <summary>
		/// Register the dependencies before anything that lists them. The types `EventHub`,
		/// `IHelpManager` and `ISession` are not registered here, so other registrations must make
		/// them resolvable for the controller and the updater.
		/// </summary>
		public static void RegisterInto(IContainerConfiguration configuration)
		{
			configuration.Register<IShaferWrapper>().ProvidedBy<Shafer>(() => new Shafer());
			configuration.Register<INotificationManager>().ProvidedBy<NotificationManager>(() => new NotificationManager());
			configuration.Register<ICommunicationsManager>().ProvidedBy<CommunicationsManager>(() => new CommunicationsManager());

			// The channel wraps whatever implementation the container resolves for
			// `IShaferWrapper`, which is `Shafer` as registered above.
			configuration.Register<ILicenseServerChannel>().ProvidedBy<IShaferWrapper, LicenseServerChannel>((wrapper) => new LicenseServerChannel(wrapper));

			configuration.Register<ILicenseManagerView>().ProvidedBy<Dialogs.LicenseManager>(() => new Dialogs.LicenseManager());
			// Each controller takes only its view, and the container supplies that view from the
			// registration on the preceding line.
			configuration.Register<ILicenseManagerViewController>().ProvidedBy<ILicenseManagerView, LicenseManagerViewController>(
						(view) => new LicenseManagerViewController(view)
					);
			configuration.Register<ILicenseEntryView>().ProvidedBy<Dialogs.ActivationCodeEntry>(() => new Dialogs.ActivationCodeEntry());
			configuration.Register<ILicenseEntryViewController>().ProvidedBy<ILicenseEntryView, LicenseEntryViewController>(
						(view) => new LicenseEntryViewController(view)
					);
			configuration.Register<IOfflineActivationView>().ProvidedBy<Dialogs.OfflineActivationDialog>(() => new Dialogs.OfflineActivationDialog());
			configuration.Register<IOfflineActivationViewController>().ProvidedBy<IOfflineActivationView, OfflineActivationViewController>(
						(view) => new OfflineActivationViewController(view)
					);
			configuration.Register<IOfflineActivationImportView>().ProvidedBy<Dialogs.OfflineActivationImportDialog>(() => new Dialogs.OfflineActivationImportDialog());
			configuration.Register<IOfflineActivationImportViewController>().ProvidedBy<IOfflineActivationImportView, OfflineActivationImportViewController>(
						(view) => new OfflineActivationImportViewController(view)
					);
			configuration.Register<IOfflineDeactivationView>().ProvidedBy<Dialogs.OfflineDeactivationDialog>(() => new Dialogs.OfflineDeactivationDialog());
			configuration.Register<IOfflineDeactivationViewController>().ProvidedBy<IOfflineDeactivationView, OfflineDeactivationViewController>(
						(view) => new OfflineDeactivationViewController(view)
					);

			// The six dependency types match the lambda parameters one to one. Reordering either
			// list without the other would pass the wrong instance, or fail to compile where the
			// types differ.
			configuration.Register<IActivationManager>().ProvidedBy<ILicenseServerChannel,
				ILicenseEntryViewController,
				IOfflineActivationViewController,
				IOfflineActivationImportViewController,
				INotificationManager,
				ICommunicationsManager,
				ActivationManager>((server, entryViewController, offlineViewController, offlineImportViewController, notificationManager, communicationsManager) =>
					new ActivationManager(server, entryViewController, offlineViewController, offlineImportViewController, notificationManager, communicationsManager));
			// This lambda takes its dependencies in a different order from ActivationManager, with
			// the notification and communications managers first and the server channel third.
			configuration.Register<IDeactivationManager>().ProvidedBy<INotificationManager,
				ICommunicationsManager,
				ILicenseServerChannel,
				IOfflineDeactivationViewController,
				DeactivationManager>((notificationManager, communicationsManager, serverChannel, offlineDeactivationViewController) =>
					new DeactivationManager(notificationManager, communicationsManager, serverChannel, offlineDeactivationViewController));

			// This is the only registration here given an explicit `ComponentResolution`. All the
			// others use the default behaviour of `Register`.
			configuration.Register<ILicensingController>(ComponentResolution.LazilyPerChildContainer).ProvidedBy<ILicenseServerChannel,
				ILicenseManagerViewController,
				IActivationManager,
				IDeactivationManager,
				EventHub,
				IHelpManager,
				INotificationManager,
				LicensingController>((server, managerViewController, activationManager, deactivationManager, hub, helpManager, notificationManager) =>
					new LicensingController(server, managerViewController, activationManager, deactivationManager, hub, helpManager, notificationManager));

			// `SecurityInfoUpdater` is registered under its concrete type rather than an
			// interface, so consumers must request the class itself.
			configuration.Register<SecurityInfoUpdater>().ProvidedBy<ISession, ILicenseServerChannel, SecurityInfoUpdater>((session, server) => new SecurityInfoUpdater(session, server));

		}
	}
}
