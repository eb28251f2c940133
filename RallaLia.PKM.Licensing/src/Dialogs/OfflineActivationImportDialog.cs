using System;
using System.Windows.Forms;

namespace RallaLia.PKM.Licensing.Dialogs
{
    /// <summary>
    /// Takes the licence code and the activation certificate received from licensing support.
    /// OK needs both; the certificate itself is checked by the licence library on import.
    /// </summary>
    public partial class OfflineActivationImportDialog : Form, IOfflineActivationImportView
    {
        public OfflineActivationImportDialog()
        {
            InitializeComponent();
            UpdateOkButton();
        }

        public string LicenseCode
        {
            get { return m_LicenseCodeTextBox.Text.Trim(); }
            set { m_LicenseCodeTextBox.Text = value; }
        }

        public string Certificate
        {
            get { return m_CertificateTextBox.Text.Trim(); }
        }

        public void SetLicenseCodeEditable(bool editable)
        {
            m_LicenseCodeTextBox.ReadOnly = !editable;
        }

        public DialogResult ShowView()
        {
            return ShowDialog();
        }

        public void Reset()
        {
            m_LicenseCodeTextBox.Text = string.Empty;
            m_CertificateTextBox.Text = string.Empty;
        }

        private void OnTextChanged(object sender, EventArgs unused)
        {
            UpdateOkButton();
        }

        private void UpdateOkButton()
        {
            m_OkButton.Enabled = LicenseCode.Length > 0 && Certificate.Length > 0;
        }
    }
}
