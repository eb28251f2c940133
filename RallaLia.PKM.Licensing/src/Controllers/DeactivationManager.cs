/*
 * Returns (deactivates) the licence currently stored in the server channel after the user
 * confirms. With an internet connection it asks the server to return the code and maps E_OKAY to
 * Success. Without one it shows an offline deactivation certificate for the user to send in, and
 * the run counts as a success once that dialog is confirmed. Failures that were not cancelled show
 * the server's last error message. Copy and email requests from the offline dialog go to the
 * communications manager as deactivation requests.
 */
using System.Windows.Forms;
using RallaLia.Extensibility.Events;
using RallaLia.PKM.Extensibility.InversionOfControl;
using RallaLia.PKM.ShaferWrapper;

namespace RallaLia.PKM.Licensing.Controllers
{
    [Service]
    public class DeactivationManager : IDeactivationManager
    {
        private readonly INotificationManager m_NotificationManager;
        private readonly ILicenseServerChannel m_LicenseServer;
        private readonly IOfflineDeactivationViewController m_OfflineDeactivationViewController;
        private readonly ICommunicationsManager m_CommunicationsManager;

        /// <summary>
        /// Outcome of the current PerformReturnLicense call, read by PostprocessDeactivation.
        /// </summary>
        private DeactivationResult m_DeactivationSuccess;
        
        public DeactivationManager(INotificationManager notificationManager,
            ICommunicationsManager communicationsManager,
            ILicenseServerChannel server,
            IOfflineDeactivationViewController offlineDeactivationViewController)
        {
            m_NotificationManager = notificationManager;
            m_CommunicationsManager = communicationsManager;
            m_LicenseServer = server;
            m_OfflineDeactivationViewController = offlineDeactivationViewController;
            m_OfflineDeactivationViewController.CreateEmailRequested += OnOfflineDeactivationEmailRequested;
            m_OfflineDeactivationViewController.CopyToClipboardRequested += OnOfflineDeactivationClipboardRequested;
        }

        public DeactivationResult PerformReturnLicense()
        {
            // The field is reset to Failure before any early return. Cancelled runs return
            // Cancelled and skip the error message.
            PreprocessDeactivation();
            if (!m_NotificationManager.DisplayReturnLicenseConfirmation())
            {
                return DeactivationResult.Cancelled;
            }

            // The code comes from the server channel, so the licence returned is the one it
            // currently holds, not one the user types.
            string licenseCode = m_LicenseServer.GetLicenseCode();
            if (!m_LicenseServer.HasInternetConnection())
            {
                if (!m_NotificationManager.DisplayOfflineDeactivationRequest())
                {
                    return DeactivationResult.Cancelled;
                }

                // The certificate is created for that code before the dialog opens, and the user
                // passes it on by clipboard or email through the subscribed events.
                m_OfflineDeactivationViewController.Set(m_LicenseServer.GetComputerId(), licenseCode, m_LicenseServer.CreateOfflineDeactivationCertificate(licenseCode));
                if (m_OfflineDeactivationViewController.Show() == DialogResult.Cancel)
                {
                    return DeactivationResult.Cancelled;
                }

                // No server call or status check follows the dialog on this path, so
                // PostprocessDeactivation never shows an error for an offline return.
                m_NotificationManager.DisplayOfflineDeactivationCompleted();

                m_DeactivationSuccess = DeactivationResult.Success;
            }
            else
            {
                // Online path: any error code other than E_OKAY becomes Failure.
                m_DeactivationSuccess = m_LicenseServer.ReturnLicense(licenseCode) == ALCErrorCode.E_OKAY ? DeactivationResult.Success : DeactivationResult.Failure;
            }

            PostprocessDeactivation();
            return m_DeactivationSuccess;
        }

        private void PreprocessDeactivation()
        {
            m_DeactivationSuccess = DeactivationResult.Failure;
        }

        private void PostprocessDeactivation()
        {
            if (m_DeactivationSuccess == DeactivationResult.Failure)
            {
                m_NotificationManager.DisplayDeactivationError(m_LicenseServer.GetLastErrorMsg());
            }
        }

        private void OnOfflineDeactivationEmailRequested(object sender, EventArgs<string> args)
        {
            // false selects the deactivation subject line and the deactivation fallback message.
            m_CommunicationsManager.CreateEmailWithDefaultClient(args.Value, false);
        }

        private void OnOfflineDeactivationClipboardRequested(object sender, EventArgs<string> args)
        {
            m_CommunicationsManager.CopyEmailToClipboard(args.Value);
        }
    }
}
