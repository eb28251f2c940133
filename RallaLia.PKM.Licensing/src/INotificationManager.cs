namespace RallaLia.PKM.Licensing
{
    /// <summary>
    /// Contract for an object charged with displaying information to the user 
    /// regarding the progress of the license activation process.
    /// </summary>
    public interface INotificationManager
    {
        /// <summary>
        /// Displays a message suggestion off-line activation in case the activation via the New License Server has proven unsucessful.
        /// </summary>
        /// <returns>User selection for about using the offline backup activation method. Cancel the activation
        /// process if user chooses to not activate offline, or continues activation process if user chooses
        /// to activate offline.
        /// </returns>
        bool DisplayOfflineActivationRequest();

        /// <summary>
        /// Displays a message to the user informing of the error that occurred during activation.
        /// Each module (client, server) has a different message to display.
        /// </summary>
        /// <param name="message">Field to append a specific message for display after a generic message.</param>
        void DisplayActivationError(string message);


        /// <summary>
        /// Displays a message informing the error where the license detected in the device is invalid but cannot determine why.
        /// </summary>
        /// <returns>User selection to continue in trial mode for a period of 30 days or to select a valid license</returns>
        bool DisplayInvalidLicenseError();

        /// <summary>
        /// Displays a message to the user requesting confirmation to return the license.
        /// </summary>
        /// <returns>A boolean value specifying whether or not the confirmation was obtained.</returns>
        bool DisplayReturnLicenseConfirmation();

        /// <summary>
        /// Displays a message to the user informing of the error that occurred during license return process.
        /// Each module (client, server) has a different message to display.
        /// /// <param name="message">Field to append a specific message for display after a generic message.</param>
        /// </summary>
        void DisplayDeactivationError(string message);

        /// <summary>
        /// Displays a message suggestion off-line re-activation in case the activation via the New License Server has proven unsucessful.
        /// </summary>
        /// <returns>User selection for about using the offline backup re-activation method. Cancel the re-activation
        /// process if user chooses to not re-activate offline, or continues activation process if user chooses
        /// to re-activate offline.
        /// </returns>
        bool DisplayOfflineDeactivationRequest();

        /// <summary>
        /// Displays a message to the user informing that the offline deactivation was successfully performed
        /// </summary>
        void DisplayOfflineDeactivationCompleted();
    }
}
