/*
 * Forwards the offline import dialog's operations to its view. Callers reset it, optionally
 * prefill and lock the licence code, show it, and then read the code and the entered certificate
 * back.
 */
using System.Windows.Forms;
using RallaLia.PKM.Extensibility.InversionOfControl;

namespace RallaLia.PKM.Licensing.Controllers
{
    [Service]
    public class OfflineActivationImportViewController : IOfflineActivationImportViewController
    {
        private readonly IOfflineActivationImportView m_View;

        public OfflineActivationImportViewController(IOfflineActivationImportView view)
        {
            m_View = view;
        }

        public string LicenseCode
        {
            get { return m_View.LicenseCode; }
            // The setter writes straight to the view, which is how ActivationManager prefills the
            // code before showing the dialog.
            set { m_View.LicenseCode = value; }
        }

        public string Certificate
        {
            get { return m_View.Certificate; }
        }

        public void SetLicenseCodeEditable(bool editable)
        {
            m_View.SetLicenseCodeEditable(editable);
        }

        public DialogResult Show()
        {
            return m_View.ShowView();
        }

        public void Reset()
        {
            m_View.Reset();
        }
    }
}
