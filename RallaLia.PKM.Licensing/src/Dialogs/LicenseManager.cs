/*
 * A modal license dialog that acts as a passive view: a caller pushes license status text,
 * remaining days, device id and license code into labels and read-only text boxes, toggles which
 * action buttons are visible, then calls ShowView. Button clicks wired in InitializeComponent are
 * forwarded as events with the form as sender and EventArgs.Empty, so the actual license work
 * lives with subscribers. Values meant to appear on opening must be set before ShowView, because
 * ShowDialog blocks the caller until the form closes.
 */
using System;
using System.Windows.Forms;

namespace RallaLia.PKM.Licensing.Dialogs
{
    public partial class LicenseManager : Form, ILicenseManagerView
    {
        public event EventHandler ActivationRequested;

        public event EventHandler ReturnLicenseRequested;

        public event EventHandler HelpFileRequested;

        public event EventHandler ImportActivationLicenseRequested;

        public event EventHandler ImportDeactivationLicenseRequested;

        public LicenseManager()
        {
            // Creates the controls and attaches the click handlers, so it must run before any
            // setter below touches those fields.
            InitializeComponent();
        }

        public void SetLicenseStatusText(string status)
        {
            m_LicenseTypeLabel.Text = status;
        }

        public void SetLicenseDatesRemaining(string daysCount)
        {
            m_RemainingDaysLabel.Text = daysCount;
            
        }

        public void SetActivationButtonVisibility(bool visible)
        {
            m_ActivateButton.Visible = visible;
        }

        public void SetReturnLicenseButtonVisibility(bool visible)
        {
            m_ReturnLicenseButton.Visible = visible;
        }

        /// <summary>
        /// Only the contact label is toggled here.
        /// </summary>
        public void SetTrialLicenseVisibility(bool visible)
        {
            m_ContactLabel.Visible = visible;
        }

        public void SetImportActivationLicenseVisibility(bool visible)
        {
            m_ImportActivationLicenseButton.Visible = visible;
        }

        public void SetDeviceId(string id)
        {
            DeviceIdTextbox.Text = id;
        }

        public void SetLicenseCode(string code)
        {
            LicenseCodeTextbox.Text = code;
        }

        public void ShowView()
        {
            // Returns only after the dialog closes; the DialogResult it returns is discarded.
            ShowDialog();
        }

        private void OnActivateButtonClicked(object sender, EventArgs unused)
        {
            // With no subscriber attached, a click does nothing instead of throwing.
            if (ActivationRequested != null)
            {
                ActivationRequested(this, EventArgs.Empty);
            }
        }

        private void OnHelpButtonClicked(object sender, EventArgs unused)
        {
            if (HelpFileRequested != null)
            {
                HelpFileRequested(this, EventArgs.Empty);
            }
        }

        private void OnImportActivationLicenseClicked(object sender, EventArgs unused)
        {
            if (ImportActivationLicenseRequested != null)
            {
                ImportActivationLicenseRequested(this, EventArgs.Empty);
            }
        }

        private void OnImportDeactivationLicenseClicked(object sender, EventArgs unused)
        {
            if (ImportDeactivationLicenseRequested != null)
            {
                ImportDeactivationLicenseRequested(this, EventArgs.Empty);
            }
        }

        private void OnReturnLicenseClicked(object sender, EventArgs unused)
        {
            if(ReturnLicenseRequested != null)
            {
                ReturnLicenseRequested(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// This button is also the form's AcceptButton with DialogResult OK, so Enter closes the
        /// dialog as well.
        /// </summary>
        private void OnCloseButtonClicked(object sender, EventArgs unused)
        {
            Close();
        }
    }
}
