using System;
using System.Windows.Forms;

using RallaLia.Extensibility.Events;

namespace RallaLia.PKM.Licensing
{
    /// <summary>
    /// Controller class for the offline deactivation process.
    /// </summary>
    public interface IOfflineDeactivationViewController
    {
        /// <summary>
        /// Sets the license details to be displayed in the controls.
        /// </summary>
        /// <param name="deviceId">Hardware identifier as read by the Shafer license.</param>
        /// <param name="licenseCode">License code.</param>
        /// <param name="offlineCertificate">Offline deactivation certificate.</param>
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
        /// Displays the offline deactivation view process for the user.
        /// </summary>
        /// <returns>Dialog result indicating OK if the certificate was invalidated in the system file pool, or Cancelled
        /// otherwise.</returns>
        DialogResult Show();
    }
}
