using System;
using System.Windows.Forms;

namespace RallaLia.PKM.Licensing.Dialogs
{
    /// <summary>
    /// Asks for the licence code to activate. It checks nothing beyond the code not being empty;
    /// the licence server decides whether the code is valid.
    /// </summary>
    public partial class ActivationCodeEntry : Form, ILicenseEntryView
    {
        public ActivationCodeEntry()
        {
            InitializeComponent();
            UpdateOkButton();
        }

        /// <summary>
        /// The code as typed, without surrounding blanks.
        /// </summary>
        public string LicenseCode
        {
            get { return m_LicenseCodeTextBox.Text.Trim(); }
        }

        public DialogResult ShowView()
        {
            return ShowDialog();
        }

        public void Reset()
        {
            m_LicenseCodeTextBox.Text = string.Empty;
        }

        private void OnLicenseCodeTextChanged(object sender, EventArgs unused)
        {
            UpdateOkButton();
        }

        private void UpdateOkButton()
        {
            m_OkButton.Enabled = LicenseCode.Length > 0;
        }
    }
}
