/*
 * Passes deactivation details to the offline deactivation view, shows it, and relays the view's
 * copy and email requests as its own events. The relayed events carry the view's EventArgs<string>
 * object unchanged with this controller as sender, so DeactivationManager receives the string the
 * view supplied.
 */
using System;
using System.Windows.Forms;
using RallaLia.Extensibility.Events;
using RallaLia.PKM.Extensibility.InversionOfControl;

namespace RallaLia.PKM.Licensing.Controllers
{
    [Service]
    public class OfflineDeactivationViewController : IOfflineDeactivationViewController
    {
        private readonly IOfflineDeactivationView m_View;

        public OfflineDeactivationViewController(IOfflineDeactivationView view)
        {
            m_View = view;
            // Subscribed in the constructor so that requests made while the dialog is open reach
            // this controller's subscribers.
            m_View.CopyToClipboardRequested += OnCopyToClipboardRequested;
            m_View.CreateEmailRequested += OnCreateEmailRequested;
        }

        #region IOfflineDeactivationViewController Members

        public event EventHandler<EventArgs<string>> CopyToClipboardRequested;

        public event EventHandler<EventArgs<string>> CreateEmailRequested;

        public void Set(string deviceId, string licenseCode, string offlineCertificate)
        {
            // DeactivationManager calls this before Show with the device id, the licence code and
            // a newly created certificate for that code.
            m_View.SetLicenseDetails(deviceId, licenseCode, offlineCertificate);
        }

        public DialogResult Show()
        {
            return m_View.ShowView();
        }

        #endregion

        private void OnCopyToClipboardRequested(object sender, EventArgs<string> args)
        {
            // With no subscriber the request is dropped without any message; the email handler
            // below behaves the same way.
            if (CopyToClipboardRequested != null)
            {
                CopyToClipboardRequested(this, args);
            }
        }

        private void OnCreateEmailRequested(object sender, EventArgs<string> args)
        {
            if (CreateEmailRequested != null)
            {
                CreateEmailRequested(this, args);
            }
        }
    }
}
