using System;

namespace RallaLia.PKM.Licensing
{
    /// <summary>
    /// Controller over ILicenseManagerView. It takes the status, day count and code through the
    /// single call SetLicenseStatus and forwards the view's button events. HelpRequested
    /// corresponds to the view's HelpFileRequested event. The day count is an integer here, while
    /// the view receives it as text.
    /// </summary>
    public interface ILicenseManagerViewController
    {
        /// <summary>
        /// Event fired when the user attempts to activate the license.
        /// </summary>
        event EventHandler ActivationRequested;

        /// <summary>
        /// Event fired when the user attempts to return the license to the server.  
        /// This will provide him with a certificate to perform the action offline.
        /// </summary>
        event EventHandler ReturnLicenseRequested;

        /// <summary>
        /// Event fired when the user clicks the 'Help' button on the view.
        /// </summary>
        event EventHandler HelpRequested;


        /// <summary>
        /// Event fired when the user clicks the import offline activation license button.
        /// </summary>
        event EventHandler ImportActivationLicenseRequested;

        /// <summary>
        /// Specifies the device id that is currently being used for activation checks.
        /// </summary>
        /// <param name="deviceId">Computer device id, as read by the SHAFER methods.</param>
        void SetDeviceId(string deviceId);

        /// <summary>
        /// Sets the license status to be displayed in this dialog.
        /// </summary>
        /// <param name="status">Status of the license.</param>
        /// <param name="daysCount">Number of days remaining for the license (perpetual, subscription or trial - depends on the status parameter).</param>
        /// <param name="code">License code to be displayed.</param>
        void SetLicenseStatus(LicenseStatus status, int daysCount, string code);

        /// <summary>
        /// Displays the license manager interface for the user to validate their information 
        /// and visualize the current situation of the license.
        /// </summary>
        void Show();
    }
}
