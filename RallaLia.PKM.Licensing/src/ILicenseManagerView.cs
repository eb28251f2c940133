using System;

namespace RallaLia.PKM.Licensing
{
    /// <summary>
    /// Contract for an object whose purpose is managing the modeler licensing.  
    /// The manager object is responsible for providing a situation report to the 
    /// user, containing the necessary data (such as license code and activation 
    /// code) and current status.
    /// </summary>
    public interface ILicenseManagerView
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
        /// Event fired when the user clicks on the help button available on this screen.
        /// </summary>
        event EventHandler HelpFileRequested;

        /// <summary>
        /// Event fired when the user clicks the 'import offline activation' button.
        /// </summary>
        event EventHandler ImportActivationLicenseRequested;

        /// <summary>
        /// Specifies the device id that is currently being used for activation checks.
        /// </summary>
        /// <param name="deviceId">Computer device id, as read by the SHAFER methods.</param>
        void SetDeviceId(string deviceId);

        /// <summary>
        /// Sets the license code to be displayed in this dialog.
        /// </summary>
        /// <param name="code">Code of license installed. Pass null or empty if a trial (not serial number).</param>
        void SetLicenseCode(string code);

        /// <summary>
        /// Sets the license status to be displayed in this dialog.
        /// </summary>
        /// <param name="status">Human-readable name according to status.</param>
        void SetLicenseStatusText(string status);

        /// <summary>
        /// Sets the number of days left for the license (perpetual, subscription or trial - displays the time counter accordingly).
        /// </summary>
        /// <param name="daysCount">The number of days (actual count depends on the context) to be displayed in the trial period text box</param>
        void SetLicenseDatesRemaining(string daysCount);

        /// <summary>
        /// Sets the activation button visibility
        /// </summary>
        /// <param name="visible">true to make the button visible; false to hide</param>
        void SetActivationButtonVisibility(bool visible);

        /// <summary>
        /// Sets the visibility of the 'Return License Button'
        /// </summary>
        /// <param name="visible">true to make the button visible; false to hide</param>
        void SetReturnLicenseButtonVisibility(bool visible);

        /// <summary>
        /// Sets whether trial values are displayed.
        /// </summary>
        /// <param name="visible">Boolean value indicating visibility setting.</param>
        void SetTrialLicenseVisibility(bool visible);

        /// <summary>
        /// Sets whether the import button is visible,
        /// </summary>
        /// <param name="visible">Boolean value indicating visibility setting.</param>
        void SetImportActivationLicenseVisibility(bool visible);

        /// <summary>
        /// Displays the license manager interface for the user to validate their information 
        /// and visualize the current situation of the license.
        /// </summary>
        void ShowView();
    }
}
