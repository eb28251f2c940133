/*
 * Runs the licence activation dialogs and reports the outcome as an ActivationResult.
 * PerformActivation asks for a licence code and then activates online through the server channel.
 * Without an internet connection it instead walks the user through an offline certificate request
 * and the import of the returned certificate. PerformImport goes straight to the import dialog.
 * Both start m_ActivationSuccess at Failure and, unless the user cancels, set it from the server's
 * error code and show the server's last error message on failure. Copy and email requests from the
 * offline dialog are forwarded to the communications manager as activation requests.
 */
using System;
using System.Windows.Forms;
using RallaLia.Extensibility.Events;
using RallaLia.PKM.Extensibility.InversionOfControl;
using RallaLia.PKM.ShaferWrapper;

namespace RallaLia.PKM.Licensing.Controllers
{
    [Service]
    public class ActivationManager : IActivationManager
    {
        private readonly ILicenseServerChannel m_Server;
        private readonly ILicenseEntryViewController m_LicenseEntryViewController;
        private readonly IOfflineActivationViewController m_OfflineActivationViewController;
        private readonly IOfflineActivationImportViewController m_OfflineActivationImportViewController;
        private readonly INotificationManager m_NotificationManager;
        private readonly ICommunicationsManager m_CommunicationsManager;
        /// <summary>
        /// Outcome of the run in progress, shared by the Perform methods and PostprocessActivation;
        /// it only means something during a single call.
        /// </summary>
        private ActivationResult m_ActivationSuccess;

        public ActivationManager(ILicenseServerChannel server,
            ILicenseEntryViewController licenseEntryViewController,
            IOfflineActivationViewController offlineActivationViewController,
            IOfflineActivationImportViewController offlineActivationImportViewController,
            INotificationManager notificationManager,
            ICommunicationsManager communicationsManager)
        {
            m_LicenseEntryViewController = licenseEntryViewController;

            m_OfflineActivationViewController = offlineActivationViewController;
            // These handlers stay subscribed for the life of this object and pass the event's
            // string straight to the communications manager.
            m_OfflineActivationViewController.CopyToClipboardRequested += OnOfflineActivationClipboardRequested;
            m_OfflineActivationViewController.CreateEmailRequested += OnOfflineActivationEmailRequested;

            m_OfflineActivationImportViewController = offlineActivationImportViewController;

            m_NotificationManager = notificationManager;
            m_CommunicationsManager = communicationsManager;
            m_Server = server;
        }

        public ActivationResult PerformActivation()
        {
            PreprocessActivation();

            m_LicenseEntryViewController.Reset();
            if (m_LicenseEntryViewController.Show() == DialogResult.Cancel)
            {
                // Every Cancelled return, here and below, leaves before PostprocessActivation, so
                // a cancelled run never shows an error message.
                return ActivationResult.Cancelled;
            }

            string licenseCode = m_LicenseEntryViewController.LicenseCode;

            ALCErrorCode status = ALCErrorCode.E_TESTERROR;
            // Offline path: the user must agree, send a generated request certificate, then import
            // the certificate sent back; each of these three steps can cancel.
            if (!m_Server.HasInternetConnection())
            {
                if (!m_NotificationManager.DisplayOfflineActivationRequest())
                {
                    return ActivationResult.Cancelled;
                }

                // The view gets the computer id, the entered code and an offline activation
                // certificate the server channel creates for that code. While the view is shown,
                // the user can copy or email it through the subscribed events.
                m_OfflineActivationViewController.Set(m_Server.GetComputerId(), licenseCode, m_Server.CreateOfflineActivationCertificate(licenseCode));
                if (m_OfflineActivationViewController.Show() == DialogResult.Cancel)
                {
                    return ActivationResult.Cancelled;
                }

                m_OfflineActivationImportViewController.Reset();
                m_OfflineActivationImportViewController.LicenseCode = licenseCode;
                // The import dialog is prefilled with the code from the first dialog and locked,
                // so the certificate is imported against the code the request was made for.
                m_OfflineActivationImportViewController.SetLicenseCodeEditable(false);

                if (m_OfflineActivationImportViewController.Show() == DialogResult.Cancel)
                {
                    return ActivationResult.Cancelled;
                }

                // The code is read back from the import view, which was set to licenseCode above
                // and made non-editable.
                status = PerformImportCertificate(m_OfflineActivationImportViewController.LicenseCode, m_OfflineActivationImportViewController.Certificate);
            }
            else
            {
                // Online path: a single GetLicense call on the server channel does the activation.
                status = m_Server.GetLicense(licenseCode);
            }

            // Only E_OKAY maps to Success; every other error code becomes Failure.
            m_ActivationSuccess = status == ALCErrorCode.E_OKAY ? ActivationResult.Success : ActivationResult.Failure;

            PostprocessActivation();

            return m_ActivationSuccess;
        }

        public ActivationResult PerformImport()
        {
            PreprocessActivation();

            m_OfflineActivationImportViewController.Reset();
            // Unlike the offline step in PerformActivation, here the user supplies both the code
            // and the certificate.
            m_OfflineActivationImportViewController.SetLicenseCodeEditable(true);
            if (m_OfflineActivationImportViewController.Show() == DialogResult.Cancel)
            {
                return ActivationResult.Cancelled;
            }

            ALCErrorCode status = PerformImportCertificate(m_OfflineActivationImportViewController.LicenseCode, m_OfflineActivationImportViewController.Certificate);
            m_ActivationSuccess = status == ALCErrorCode.E_OKAY ? ActivationResult.Success : ActivationResult.Failure;

            PostprocessActivation();

            return m_ActivationSuccess;
        }

        private void PreprocessActivation()
        {
            // Each run starts at Failure, and both Perform methods overwrite it before
            // PostprocessActivation reads it.
            m_ActivationSuccess = ActivationResult.Failure;
        }

        private void PostprocessActivation()
        {
            // Only Failure triggers the message, because Cancelled runs return before reaching
            // here.
            if (m_ActivationSuccess == ActivationResult.Failure)
            {
                m_NotificationManager.DisplayActivationError(m_Server.GetLastErrorMsg());
            }
        }

        private ALCErrorCode PerformImportCertificate(string licenseCode, string certificate)
        {
            return m_Server.ImportOfflineCertificate(licenseCode, certificate);
        }

        private void OnOfflineActivationEmailRequested(object sender, EventArgs<string> args)
        {
            // true selects the activation subject line and the activation fallback message.
            m_CommunicationsManager.CreateEmailWithDefaultClient(args.Value, true);
        }

        private void OnOfflineActivationClipboardRequested(object sender, EventArgs<string> args)
        {
            m_CommunicationsManager.CopyEmailToClipboard(args.Value);
        }
    }
}
