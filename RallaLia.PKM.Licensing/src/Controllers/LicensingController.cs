/*
 * Coordinates licensing for the application. At construction it opens the licence server channel,
 * refreshes the current licence and fills the licence manager view. After that it reacts to the
 * view's buttons by delegating to the activation and deactivation managers, refreshing the view
 * only on success. On the event hub it closes the channel and unsubscribes at shutdown, and
 * refreshes and shows the view when the activations manager is requested. On a verification
 * request it keeps prompting until the licence is valid or the user declines, and declining raises
 * InvalidLicenseError.
 */
using System;
using System.Windows.Forms;
using RallaLia.Extensibility;
using RallaLia.PKM.Events;
using RallaLia.PKM.Extensibility.InversionOfControl;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.Licensing.Events;
using RallaLia.PKM.ShaferWrapper;

namespace RallaLia.PKM.Licensing.Controllers
{
    [Service]
    public class LicensingController : ILicensingController
    {
        /// <summary>
        /// Fixed identifiers passed to the server channel's Open in RefreshLicense.
        /// </summary>
        private const int CustomerID = 4683;
        private const int ProductID = 102;

        private readonly ILicenseServerChannel m_LicensingServer;
        private readonly ILicenseManagerViewController m_LicenseManagerViewController;
        private readonly IActivationManager m_ActivationManager;
        private readonly IDeactivationManager m_DeactivationManager;
        private readonly EventHubSubscriptions m_EventHubSubscriptions;
        private readonly IHelpManager m_HelpManager;
        private readonly INotificationManager m_NotificationManager;

        public event EventHandler InvalidLicenseError;

        /// <summary>
        /// Starts as Trial, but RefreshLicense in the constructor replaces it with Undefined when
        /// Open fails or with the server's reported status otherwise.
        /// </summary>
        private LicenseStatus m_LicenseStatus = LicenseStatus.Trial;
        /// <summary>
        /// Last code read from the server; it stays null if Open fails. OnRequestActivationsManager
        /// uses it.
        /// </summary>
        private string m_LicenseCode;

        public LicensingController(ILicenseServerChannel server,
            ILicenseManagerViewController licenseManagerViewController,
            IActivationManager activationManager,
            IDeactivationManager deactivationManager,
            EventHub eventHub,
            IHelpManager helpManager,
            INotificationManager notificationManager)
        {
            m_LicenseManagerViewController = licenseManagerViewController;
            m_LicenseManagerViewController.ActivationRequested += OnLicenseManagerActivationRequested;
            m_LicenseManagerViewController.ReturnLicenseRequested += OnLicenseManagerReturnLicenseRequested;
            m_LicenseManagerViewController.ImportActivationLicenseRequested += OnLicenseManagerImportActivationLicenseRequested;
            m_LicenseManagerViewController.HelpRequested += OnHelpRequested;

            m_ActivationManager = activationManager;
            m_DeactivationManager = deactivationManager;
            m_LicensingServer = server;
            m_HelpManager = helpManager;
            m_NotificationManager = notificationManager;

            m_EventHubSubscriptions = new EventHubSubscriptions();
            // The subscriptions are kept in m_EventHubSubscriptions so OnApplicationShuttingDown
            // can remove them all at once.
            m_EventHubSubscriptions.Subscribe(eventHub,
                new ApplicationShuttingDown.Delegate(OnApplicationShuttingDown),
                new RequestActivationsManager.Delegate(OnRequestActivationsManager),
                new PerformLicenseVerification.Delegate(OnPerformVerificationRequired));

            // Runs last, after every field and subscription is set, because it calls both the
            // server channel and the view controller.
            RefreshLicense();
        }

        /// <summary>
        /// Checks the live status from the server, not the cached m_LicenseStatus. Perpetual is
        /// always valid and Returned never is. Trial and Subscription are valid only while their
        /// remaining seconds are above zero, and any other status, such as Undefined, is invalid.
        /// </summary>
        private bool IsValidLicense()
        {
            LicenseStatus licenseStatus = m_LicensingServer.CheckLicenseStatus();

            if (licenseStatus == LicenseStatus.Perpetual)
            {
                return true;
            }

            if (licenseStatus == LicenseStatus.Returned)
            {
                return false;
            }

            if (licenseStatus == LicenseStatus.Trial)
            {
                return m_LicensingServer.GetRemainingTrialSecs() > 0;
            }

            if (licenseStatus == LicenseStatus.Subscription)
            {
                return m_LicensingServer.GetRemainingSubscriptionSecs() > 0;
            }

            return false;
        }

        public LicenseStatus LicenseType
        {
            get { return m_LicenseStatus; }
        }

        public string CurrentLicense
        {
            get
            {
                // Reads from the server on every access, unlike the cached m_LicenseCode.
                return m_LicensingServer.GetLicenseCode();
            }
        }

        private void RefreshLicense()
        {
            ALCErrorCode status = m_LicensingServer.Open(CustomerID, ProductID);
            if (status != ALCErrorCode.E_OKAY)
            {
                // When Open fails, only the status is set. The device id and the view are not
                // updated, and m_LicenseCode keeps its previous value.
                m_LicenseStatus = LicenseStatus.Undefined;
                return;
            }

            m_LicenseCode = m_LicensingServer.GetLicenseCode();

            // A returned licence is not requested again. Any other status gets a GetLicense call
            // whose result is ignored, and the view then reflects whatever status the server
            // reports afterwards.
            if (m_LicensingServer.CheckLicenseStatus() != LicenseStatus.Returned)
            {
                m_LicensingServer.GetLicense(m_LicenseCode);
            }

            m_LicenseManagerViewController.SetDeviceId(m_LicensingServer.GetComputerId());
            SetupManagerView();
        }

        private void SetupManagerView()
        {
            // This also refreshes the cached status that LicenseType returns.
            m_LicenseStatus = m_LicensingServer.CheckLicenseStatus();

            // Stays 0 for any status other than Trial and Subscription, whose day count the view
            // does not display anyway.
            int timeRemainingSeconds = 0;
            if (m_LicenseStatus == LicenseStatus.Trial)
            {
                timeRemainingSeconds = m_LicensingServer.GetRemainingTrialSecs();
            }

            if (m_LicenseStatus == LicenseStatus.Subscription)
            {
                timeRemainingSeconds = m_LicensingServer.GetRemainingSubscriptionSecs();
            }

            // Only Perpetual and Subscription pass a real code, because the view shows fixed text
            // in place of the code for the other statuses.
            string licenseCode = (m_LicenseStatus == LicenseStatus.Perpetual || m_LicenseStatus == LicenseStatus.Subscription)
                ? m_LicensingServer.GetLicenseCode()
                : string.Empty;

            // Seconds are rounded up to whole days: 90000 s is about 1.04 days and shows as 2, and
            // 0 s shows as 0. For Trial or Subscription, -86400 s or less gives a negative count,
            // which SetLicenseStatus rejects with ArgumentException.
            m_LicenseManagerViewController.SetLicenseStatus(m_LicenseStatus, (int)Math.Ceiling(TimeSpan.FromSeconds(timeRemainingSeconds).TotalDays), licenseCode);
        }

        private void OnLicenseManagerActivationRequested(object sender, EventArgs unused)
        {
            // On Cancelled or Failure the view is left unchanged; ActivationManager has already
            // shown any error.
            if (m_ActivationManager.PerformActivation() != ActivationResult.Success)
            {
                return;
            }

            // The new code is read from the server after activation, not taken from the dialog.
            m_LicenseCode = m_LicensingServer.GetLicenseCode();
            SetupManagerView();
        }

        private void OnLicenseManagerReturnLicenseRequested(object sender, EventArgs unused)
        {
            if (m_DeactivationManager.PerformReturnLicense() != DeactivationResult.Success)
            {
                return;
            }

            m_LicenseCode = m_LicensingServer.GetLicenseCode();
            SetupManagerView();
        }

        private void OnLicenseManagerImportActivationLicenseRequested(object sender, EventArgs unused)
        {
            if (m_ActivationManager.PerformImport() != ActivationResult.Success)
            {
                return;
            }

            m_LicenseCode = m_LicensingServer.GetLicenseCode();
            SetupManagerView();
        }

        private void OnApplicationShuttingDown(object sender, ApplicationShuttingDown.Arguments unused)
        {
            // The channel is closed first and then every hub subscription is removed, so this
            // controller receives no further hub events.
            m_LicensingServer.Close();
            m_EventHubSubscriptions.UnsubscribeAll();
        }

        private void OnRequestActivationsManager(object sender, RequestActivationsManager.Arguments unused)
        {
            // Uses the cached code from construction or from the last successful activate, import
            // or return.
            m_LicensingServer.GetLicense(m_LicenseCode);
            SetupManagerView();
            m_LicenseManagerViewController.Show();
        }

        private void OnPerformVerificationRequired(object sender, PerformLicenseVerification.Arguments unused)
        {
            // The licence is checked again each time the manager view's Show returns, so
            // activating or importing there can end the loop. It repeats for as long as the
            // licence stays invalid and the user keeps accepting.
            while (!IsValidLicense())
            {
                if (m_NotificationManager.DisplayInvalidLicenseError())
                {
                    m_LicenseManagerViewController.Show();
                }
                else
                {
                    // Declining raises InvalidLicenseError once and ends verification.
                    OnInvalidLicenseError();
                    break;
                }
            }
        }

        private void OnHelpRequested(object sender, EventArgs unused)
        {
            // Fixed help topic key handed to the help manager.
            m_HelpManager.ProcessHelpRequest("activating-rallalia-vergence");
        }

        private void OnInvalidLicenseError()
        {
            if (InvalidLicenseError != null)
            {
                InvalidLicenseError(this, EventArgs.Empty);
            }
        }
    }
}
