using System;
using System.Windows.Forms;

using RallaLia.Extensibility.Events;

namespace RallaLia.PKM.Licensing
{
    /// <summary>
    /// Controller for the offline activation dialog. It passes the device id, licence code and
    /// certificate to the view and forwards the clipboard and email requests, each carrying a
    /// string.
    /// </summary>
    public interface IOfflineActivationViewController
    {
        /// <summary>
        /// Sets the license details to be displayed in the controls.
        /// </summary>
        /// <param name="deviceId">Hardware identifier as read by the Shafer license.</param>
        /// <param name="licenseCode">License code.</param>
        /// <param name="offlineCertificate">Offline certificate.</param>
        void Set(string deviceId, string licenseCode, string offlineCertificate);

        /// <summary>
        /// Event fired when the user clicks on the copy to clipboard button.
        /// </summary>
        event EventHandler<EventArgs<string>> CopyToClipboardRequested;

        /// <summary>
        /// Event fired when the user clicks on the create mail client button.
        /// </summary>
        event EventHandler<EventArgs<string>> CreateEmailRequested;

        /// <summary>
        /// Displays the command representing the license that needs to be activated.
        /// </summary>
        /// <returns>Dialog result indicating accept (OK) or cancel (Cancelled) of the operation.</returns>
        DialogResult Show();
    }
}
