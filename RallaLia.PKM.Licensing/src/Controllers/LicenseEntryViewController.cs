/*
 * Forwards Reset, Show and LicenseCode straight to the licence entry view. Callers therefore reset
 * it, show it and read the entered code only after Show returns a result other than Cancel.
 */
using System.Windows.Forms;
using RallaLia.PKM.Extensibility.InversionOfControl;

namespace RallaLia.PKM.Licensing.Controllers
{
    [Service]
    public class LicenseEntryViewController : ILicenseEntryViewController
    {
        private readonly ILicenseEntryView m_View;

        public LicenseEntryViewController(ILicenseEntryView view)
        {
            m_View = view;
        }

        public string LicenseCode
        {
            get { return m_View.LicenseCode; }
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
