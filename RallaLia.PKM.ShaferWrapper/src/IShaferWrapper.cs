namespace RallaLia.PKM.ShaferWrapper
{
    /// <summary>
    /// Shafer Wrapper Interface to allow for mocking 
    /// </summary>
    public interface IShaferWrapper
    {
        #region Client Setup

        /// <summary>
        /// Wrapper onto the shafer Application Start Function, without the integer return value
        /// </summary>
        /// <param name="customerId">Shaffer customer ID number</param>
        /// <param name="productId">Shaffer Product ID number</param>
        /// <param name="x">X Key</param>
        /// <param name="y">Y Key</param>
        /// <param name="z">Z Key</param>
        /// <returns>ShaferErrorCodes</returns>
        ShaferErrorCodes ApplicationStartNsl(int customerId, int productId, uint x, uint y, uint z);

        /// <summary>
        /// This function should be called right at the end of your software program to shut down the NSL library.
        /// </summary>
        /// <returns>ShaferErrorCodes</returns>
        ShaferErrorCodes ApplicationEndNsl();
        #endregion
    
        #region Product Activation Functions

        /// <summary>
        /// Tests the server connection to see if Internet is available
        /// </summary>
        /// <returns>Boolean</returns>
        bool HasInternetConnection();

        /// <summary>
        /// Get the current License Computer Id
        /// </summary>
        /// <param name="computerId">The machines unique id</param>
        /// <returns>ShaferErrorCodes</returns>
        ShaferErrorCodes GetComputerId(out string computerId);

        /// <summary>
        /// Wrapper for the function GetLicenseStatus
        /// </summary>
        /// <param name="licenseStatus">License status</param>
        /// <returns>ShaferErrorCodes</returns>
        ShaferErrorCodes GetLicenseStatus(out ShaferLicenseStatus licenseStatus);

        /// <summary>
        /// Wrapper for the function GetLicense
        /// </summary>
        /// <param name="licenseCode">License Code</param>
        /// <returns>ShaferErrorCodes</returns>
        ShaferErrorCodes GetLicense(string licenseCode);

        /// <summary>
        /// Wrapper for the function Get License Code
        /// </summary>
        /// <param name="currentLicenseCode">The current License Code</param>
        /// <returns>ShaferErrorCodes</returns>
        ShaferErrorCodes GetLicenseCode(out string currentLicenseCode);

        /// <summary>
        /// Get Trial expiry number of seconds
        /// </summary>
        /// <param name="seconds">Seconds until expiry</param>
        /// <returns>ShaferErrorCodes</returns>
        ShaferErrorCodes GetTrialExpirySecs(ref int seconds);

        /// <summary>
        /// Get Subscription expiry Seconds
        /// </summary>
        /// <param name="seconds">Seconds until expiry</param>
        /// <returns>ShaferErrorCodes</returns>
        ShaferErrorCodes GetSubscriptionExpirySecs(ref int seconds);

        /// <summary>
        /// Get Activation Certificate
        /// </summary>
        /// <param name="licenseCode">License Code</param>
        /// <param name="certificate">Activation certificate</param>
        /// <param name="regdata">Registration Data</param>
        /// <returns>ShaferErrorCodes</returns>
        ShaferErrorCodes GetActivationCert(string licenseCode, out string certificate, string regdata);

        /// <summary>
        /// Methods for offline activation. 
        /// </summary>
        /// <param name="licenseCode">The license Code</param>
        /// <param name="certificate">The certificate</param>
        /// <returns>ShaferErrorCodes</returns>
        ShaferErrorCodes GetDeactivationCert(string licenseCode, out string certificate);

        /// <summary>
        /// Import License Certificates
        /// </summary>
        /// <param name="licenseCode">License Code</param>
        /// <param name="certificate">Certificate Code</param>
        /// <returns>ShaferErrorCodes</returns>
        ShaferErrorCodes ImportCertificate(string licenseCode, string certificate);

        /// <summary>
        /// Functions for returning a node locked license.
        /// </summary>
        /// <param name="licenseCode">The license Code to return</param> 
        /// <returns>ShaferErrorCodes</returns>
        ShaferErrorCodes ReturnLicense(string licenseCode);
        #endregion

        /// <summary>
        /// Retrieves the string value that indicates the specified error code
        /// </summary>
        /// <param name="errorCode">The ShaferErrorCode for which to get the expanded status.</param>
        /// <returns>The description of the Shafer defined Enum</returns>
        string GetErrorMessage(ShaferErrorCodes errorCode);

        /// <summary>
        /// Deletes the license directory
        /// </summary>
        void Cleanup();
    }
}
