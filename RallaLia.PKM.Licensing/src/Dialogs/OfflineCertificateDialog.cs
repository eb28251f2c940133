using System;
using System.Windows.Forms;
using RallaLia.Extensibility.Events;

namespace RallaLia.PKM.Licensing.Dialogs
{
    /// <summary>
    /// Shows the device id, licence code and request certificate of an offline activation or
    /// return, so the user can send them by e-mail or copy them. Next confirms, Cancel stops.
    /// </summary>
    public abstract partial class OfflineCertificateDialog : Form
    {
        /// <summary>
        /// Both requests carry the whole message (device id, code and certificate) as their value.
        /// </summary>
        public event EventHandler<EventArgs<string>> CopyToClipboardRequested;

        public event EventHandler<EventArgs<string>> CreateEmailRequested;

        protected OfflineCertificateDialog(string title, string description)
        {
            InitializeComponent();
            Text = title;
            m_DescriptionLabel.Text = description;
        }

        public void SetLicenseDetails(string deviceId, string licenseCode, string certificate)
        {
            m_DeviceIdTextBox.Text = deviceId;
            m_LicenseCodeTextBox.Text = licenseCode;
            m_CertificateTextBox.Text = certificate;
        }

        public DialogResult ShowView()
        {
            return ShowDialog();
        }

        private string Message
        {
            get
            {
                return string.Format("Device ID: {0}\r\nLicense code: {1}\r\nCertificate:\r\n{2}",
                    m_DeviceIdTextBox.Text, m_LicenseCodeTextBox.Text, m_CertificateTextBox.Text);
            }
        }

        private void OnCopyButtonClicked(object sender, EventArgs unused)
        {
            if (CopyToClipboardRequested != null)
            {
                CopyToClipboardRequested(this, new EventArgs<string>(Message));
            }
        }

        private void OnEmailButtonClicked(object sender, EventArgs unused)
        {
            if (CreateEmailRequested != null)
            {
                CreateEmailRequested(this, new EventArgs<string>(Message));
            }
        }
    }

    /// <summary>
    /// The activation request certificate, sent for an activation response certificate.
    /// </summary>
    public class OfflineActivationDialog : OfflineCertificateDialog, IOfflineActivationView
    {
        public OfflineActivationDialog()
            : base("Offline Activation", "Send these details to licensing support by e-mail. You will receive an activation certificate to import in the next step.")
        {
        }
    }

    /// <summary>
    /// The deactivation request certificate; the licence is returned once support receives it.
    /// </summary>
    public class OfflineDeactivationDialog : OfflineCertificateDialog, IOfflineDeactivationView
    {
        public OfflineDeactivationDialog()
            : base("Offline License Return", "Send these details to licensing support by e-mail to complete the return of the license.")
        {
        }
    }
}
