namespace RallaLia.PKM.Licensing
{
    /// <summary>
    /// Contract for an object capable of performing the communication with the license server.
    /// </summary>
    public interface ILicenseServerChannel
    {
        /// <summary>
        /// Opens a communication channel with the license resource provider.
        /// </summary>
        /// <param name="customerId">The customer identifier number to class the license in the resource set.</param>
        /// <param name="productId">The product identifier number to class the license  in the resource set.</param>
        /// <returns>Result code indicating the success or failure of the operation.</returns>
        LicenseServerErrorCodes Open(int customerId, int productId);

        /// <summary>
        /// Closes the open communication channel.
        /// </summary>
        /// <returns>Result code indicating the success or failure of the operation.</returns>
        LicenseServerErrorCodes Close();

        /// <summary>
        /// Retrieves the license information for this particular system.
        /// </summary>
        /// <param name="licenseCode">License code involved in the activation process.</param>
        /// <returns>Result code indicating the success or failure of the operation.</returns>
        LicenseServerErrorCodes GetLicense(string licenseCode);

        /// <summary>
        /// Checks the license status of the hardware lock currently in use.
        /// </summary>
        /// <returns>The status of the license installed in the local hardware lock.</returns>
        LicenseStatus CheckLicenseStatus();

        /// <summary>
        /// Retrieves the license code to be used for activations using this security lock.
        /// </summary>
        /// <returns>The code to be used during activation or an empty string if there's no license code available.</returns>
        string GetLicenseCode();

        /// <summary>
        /// Retrieves the number of remaining seconds on the hardware lock subscription.
        /// </summary>
        /// <returns>-1 if there's an error, 0 if hardware lock has expired.</returns>
        int GetRemainingSubscriptionSecs();

        /// <summary>
        /// Retrieves the number of remaining seconds on the hardware lock trial period.
        /// </summary>
        /// <returns>-1 if there's an error, 0 if hardware lock trial has expired.</returns>
        int GetRemainingTrialSecs();

        /// <summary>
        /// Requests a certificate for offline activation purposes.
        /// </summary>
        /// <param name="licenseCode">The license code in use by Knowledge Modeler.</param>
        /// <returns>A string containing the certificate to be used.</returns>
        string CreateOfflineActivationCertificate(string licenseCode);

        /// <summary>
        /// Requests a certificate for offline deactivation purposes.
        /// </summary>
        /// <param name="licenseCode">The license code in use by Knowledge Modeler.</param>
        /// <returns>A string containing the certificate to be used.</returns>
        string CreateOfflineDeactivationCertificate(string licenseCode);
        
        /// <summary>
        /// Imports an off-line activation certificate as in the case of a manual activation requested by the user.
        /// This method is called with facilities of the program that provide direct access to a SHAFER driver for
        /// this purpose.
        /// </summary>
        /// <param name="licenseCode">Key to be entered in user portal website.</param>
        /// <param name="certificate">Certificate to be entered in user portal website.</param>
        /// <returns>Error code corresponding to the result of the action.</returns>
        LicenseServerErrorCodes ImportOfflineCertificate(string licenseCode, string certificate);

        /// <summary>
        /// Checks weather the running module has access to internet (to be used in communication with license server)
        /// </summary>
        /// <returns><see langword="true"/> if internet connetivity is online; otherwise <see langword="false"/></returns>
        bool HasInternetConnection();

        /// <summary>
        /// Gets the id of the computer running this module (will be matched in server product side)
        /// </summary>
        /// <returns>the id corresponding to this computer</returns>
        string GetComputerId();

        /// <summary>
        /// Retrieves the error message corresponding to the last error io-curred while 
        /// running Shafer functions
        /// </summary>
        /// <returns>the string (UTF-8) containing the error message</returns>
        string GetLastErrorMsg();

        /// <summary>
        /// Performs the SHAFER return license actions
        /// </summary>
        /// <param name="licenseCode">the license code</param>
        /// <returns>the error code corresponding to the operation outcome</returns>
        LicenseServerErrorCodes ReturnLicense(string licenseCode);
    }
}
