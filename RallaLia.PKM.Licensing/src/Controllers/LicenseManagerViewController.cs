/*
 * Drives the licence manager view. SetLicenseStatus turns a status, a day count and a code into
 * the texts and button visibilities the view displays. The view's four button events are re-raised
 * as this controller's own events, with this controller as sender. It holds no state beyond the
 * view reference.
 */
using System;
using RallaLia.PKM.Extensibility.InversionOfControl;

namespace RallaLia.PKM.Licensing.Controllers
{
    [Service]
    public class LicenseManagerViewController : ILicenseManagerViewController
    {
        private readonly ILicenseManagerView m_LicenseManagerView;

        public event EventHandler ActivationRequested;
        public event EventHandler ReturnLicenseRequested;
        public event EventHandler HelpRequested;
        public event EventHandler ImportActivationLicenseRequested;

        public LicenseManagerViewController(ILicenseManagerView view)
        {
            m_LicenseManagerView = view;

            m_LicenseManagerView.ActivationRequested += OnActivationRequested;
            // The view's HelpFileRequested event is surfaced here under the name HelpRequested.
            m_LicenseManagerView.HelpFileRequested += OnHelpRequested;
            m_LicenseManagerView.ImportActivationLicenseRequested += OnImportActivationLicenseClicked;
            m_LicenseManagerView.ReturnLicenseRequested += OnReturnLicenseClicked;
        }

        public void SetLicenseStatus(LicenseStatus status, int daysCount, string code)
        {
            // Only Trial and Subscription display a day count, so only those two reject negative
            // values.
            bool dateDriven = (status == LicenseStatus.Trial || status == LicenseStatus.Subscription);
            if (dateDriven && daysCount < 0)
            {
                // Example: Trial with -1 throws before the view is touched, while Perpetual with
                // -1 is accepted and the count is ignored.
                throw new ArgumentException("Invalid number of remaining license days");
            }

            // A status with no case here leaves the view exactly as it was.
            switch (status)
            {
                case LicenseStatus.Perpetual:
                    // Perpetual shows the code and the return button, and hides the activate
                    // button, trial text and import button.
                    SetViewDetails("Perpetual", "Unlimited", code, false, true, false, false);
                    break;

                case LicenseStatus.Subscription:
                    // Subscription formats the count, so 12 shows as "12 days", with the same
                    // buttons as Perpetual.
                    SetViewDetails("Subscription", string.Format("{0} days", daysCount), code, false, true, false, false);
                    break;

                case LicenseStatus.Trial:
                    // Trial ignores the code argument and shows the word "Trial" in its place. It
                    // shows the activate button, trial text and import button and hides the return
                    // button.
                    SetViewDetails("Trial", string.Format("{0} days", daysCount), "Trial", true, false, true, true);
                    break;

                case LicenseStatus.Undefined:
                    // Undefined uses the same visibilities as Trial, with "N/A" in place of both
                    // the days and the code.
                    SetViewDetails("Invalid", "N/A", "N/A", true, false, true, true);
                    break;

                case LicenseStatus.Returned:
                    // Returned is like Undefined except that the trial text is hidden.
                    SetViewDetails("Returned", "N/A", "N/A", true, false, false, true);
                    break;
            }
        }

        private void SetViewDetails(string status, string daysRemaining, string licenseCode, bool activateButtonVisible, bool returnButtonVisible, bool trialLicenseTextVisible,
            bool importActivationLicenseButtonVisible)
        {
            // Every call sets all seven view properties, so nothing from an earlier status
            // lingers.
            m_LicenseManagerView.SetLicenseStatusText(status);
            m_LicenseManagerView.SetLicenseDatesRemaining(daysRemaining);
            m_LicenseManagerView.SetLicenseCode(licenseCode);
            m_LicenseManagerView.SetActivationButtonVisibility(activateButtonVisible);
            m_LicenseManagerView.SetReturnLicenseButtonVisibility(returnButtonVisible);
            m_LicenseManagerView.SetTrialLicenseVisibility(trialLicenseTextVisible);
            m_LicenseManagerView.SetImportActivationLicenseVisibility(importActivationLicenseButtonVisible);
        }

        public void Show()
        {
            m_LicenseManagerView.ShowView();
        }

        public void SetDeviceId(string id)
        {
            m_LicenseManagerView.SetDeviceId(id);
        }
        
        /// <summary>
        /// The view's sender and arguments are dropped; subscribers always receive this controller
        /// and EventArgs.Empty. The three handlers below follow the same rule.
        /// </summary>
        private void OnActivationRequested(object sender, EventArgs unused)
        {
            if (ActivationRequested != null)
            {
                ActivationRequested(this, EventArgs.Empty);
            }
        }

        private void OnHelpRequested(object sender, EventArgs unused)
        {
            if (HelpRequested != null)
            {
                HelpRequested(this, EventArgs.Empty);
            }
        }

        private void OnImportActivationLicenseClicked(object sender, EventArgs unused)
        {
            if (ImportActivationLicenseRequested != null)
            {
                ImportActivationLicenseRequested(this, EventArgs.Empty);
            }
        }

        private void OnReturnLicenseClicked(object sender, EventArgs unused)
        {
            if (ReturnLicenseRequested != null)
            {
                ReturnLicenseRequested(this, EventArgs.Empty);
            }
        }
    }
}
