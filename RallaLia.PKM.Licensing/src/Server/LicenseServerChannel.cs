namespace RallaLia.PKM.Licensing.Server
{
    using RallaLia.PKM.ShaferWrapper;

    /// <summary>
    /// This class is responsible for handling all interaction with the license server. 
    /// </summary>
    /// <seealso cref="RallaLia.PKM.Licensing.ILicenseServerChannel" />
    public class LicenseServerChannel : ILicenseServerChannel
    {
        /// <summary>
        /// Customer Id corresponding to the product runnig the license hardware
        /// </summary>
        private int m_CustomerId;

        /// <summary>
        /// Id corresponding to the product running under the license hardware
        /// </summary>
        private int m_ProductId;

        /// <summary>
        /// Reference to the SHAFER license server library wrapper
        /// </summary>
        private readonly IShaferWrapper m_ShaferWrapper;

        /// <summary>
        /// Data object containing the last error returned by the server
        /// </summary>
        private ShaferErrorCodes m_LastError;

        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="shafer">Wrapper object to the SHAFER library</param>
        public LicenseServerChannel(IShaferWrapper shafer)
        {
            m_ShaferWrapper = shafer;
        }

        #region ILicenseServerChannel Members

        /// <summary>
        /// Executed when Knowledge Modeler is started. 
        /// </summary>
        /// <param name="customerId">Customer Id of the license hardware holder</param>
        /// <param name="productId">Id of the product running under the hardware license</param>
        /// <returns>the code of the error if there was an issue while starting the driver and opening the communication channel with the server</returns>
        public LicenseServerErrorCodes Open(int customerId, int productId)
        {
            m_CustomerId = customerId;
            m_ProductId = productId;

            // The last three arguments are always passed as zero; success is reported only when
            // the driver returns no error.
            if (m_ShaferWrapper.ApplicationStartNsl(m_CustomerId, m_ProductId, 0, 0, 0) == ShaferErrorCodes.FC_OK)
                return LicenseServerErrorCodes.Success;

            return LicenseServerErrorCodes.Error;
        }

        /// <summary>
        /// Executed when Knowledge Modeler is closed. This closed the communication with the driver.
        /// </summary>
        /// <returns>the error code corresponding to the outcome of this action</returns>
        public LicenseServerErrorCodes Close()
        {
            // Ends the driver session opened by Open; any driver error code is reduced to Error.
            if (m_ShaferWrapper.ApplicationEndNsl() == ShaferErrorCodes.FC_OK)
                return LicenseServerErrorCodes.Success;

            return LicenseServerErrorCodes.Error;
        }

        /// <summary>
        /// Invokes the API method to retrieve the information for a SHAFER hardware
        /// </summary>
        /// <param name="licenseCode">the license code that is run under the license hardware, which is necessary to perform activation</param>
        /// <returns>the code corresponding to the error returned by SHAFER when retrieving the license information</returns>
        public LicenseServerErrorCodes GetLicense(string licenseCode)
        {
            // The driver result is kept in m_LastError so GetLastErrorMsg can describe it later.
            m_LastError = m_ShaferWrapper.GetLicense(licenseCode);
            // IsExpiredSubscription also returns true when the status query fails, so either case
            // takes this recovery path.
            if (IsExpiredSubscription())
            {
                // This sequence returns the licence, ends and cleans up the driver, then starts it
                // again. The restart uses the ids stored by Open, so Open must have run first.
                m_ShaferWrapper.ReturnLicense(licenseCode);
                m_ShaferWrapper.ApplicationEndNsl();
                m_ShaferWrapper.Cleanup();
                m_ShaferWrapper.ApplicationStartNsl(m_CustomerId, m_ProductId, 0, 0, 0);
            }

            // The result depends only on the GetLicense call; the return values of the recovery
            // steps above are ignored.
            if (m_LastError == ShaferErrorCodes.FC_OK)
                return LicenseServerErrorCodes.Success;

            return LicenseServerErrorCodes.Error;
        }

        /// <summary>
        /// Fetches the current license status for the license runnign under the hardware
        /// </summary>
        /// <returns>the license status of the hardware</returns>
        public LicenseStatus CheckLicenseStatus()
        {
            ShaferLicenseStatus licenseStatus;
            // If the status cannot be read, the result is Undefined rather than an error code.
            if (m_ShaferWrapper.GetLicenseStatus(out licenseStatus) != ShaferErrorCodes.FC_OK)
                return LicenseStatus.Undefined;

            // the case of returned code in SHAFER conflicts with the real status of the license when it has been returned/deactivated
            // we need to handle this anomaly with a subsequent check to see the real status
            if (licenseStatus == ShaferLicenseStatus.SHAFER_NOT_FOUND)
                return LicenseStatus.Returned;

            // Both retail and not-activated states are shown to the user as Trial.
            if (licenseStatus == ShaferLicenseStatus.SHAFER_RETAIL || licenseStatus == ShaferLicenseStatus.SHAFER_NOT_ACTIVATED)
                return LicenseStatus.Trial;

            // An expired subscription still maps to Subscription; callers can check the remaining
            // seconds to tell it apart from an active one.
            if (licenseStatus == ShaferLicenseStatus.SHAFER_EXPIRED_SUBSCRIPTION)
                return LicenseStatus.Subscription;

            // With a valid licence, the remaining subscription time decides the kind. Zero or
            // less, which includes the -1 error result, gives Perpetual. A positive value, such as
            // 86400, gives Subscription.
            if (licenseStatus == ShaferLicenseStatus.SHAFER_VALID)
            {
                // if there's no subscription time remaining => perpetual license
                if (GetRemainingSubscriptionSecs() <= 0)
                    return LicenseStatus.Perpetual;

                return LicenseStatus.Subscription;
            }

            return LicenseStatus.Undefined;
        }

        /// <summary>
        /// Creates a certificate to be used off-line by a user for performing activation.
        /// </summary>
        /// <param name="licenseCode">the license code correspondint to the user hardware and license purchased</param>
        /// <returns>the certificate generated to be used offline</returns>
        public string CreateOfflineActivationCertificate(string licenseCode)
        {
            string offlineCertificate;
            // The third argument is always null here. On any driver error the caller gets an empty
            // string, never null.
            ShaferErrorCodes result = m_ShaferWrapper.GetActivationCert(licenseCode, out offlineCertificate, null);
            if (result != ShaferErrorCodes.FC_OK)
                return string.Empty;

            return offlineCertificate;
        }

        /// <summary>
        /// Creates a certificate to be used off-line by a user for performing a valid deactivation. If a user fails to perform the deactivation offline
        /// in the user portal then there is the risk that that license key will be lost and a new one will have to be applied for.
        /// </summary>
        /// <param name="licenseCode">the license code correspondint to the user hardware and license purchased</param>
        /// <returns>the deactivation certificate generated to be used offline</returns>
        public string CreateOfflineDeactivationCertificate(string licenseCode)
        {
            string offlineCertificate;
            // As with activation, a failed request yields an empty string, so callers should test
            // for empty before showing a certificate.
            ShaferErrorCodes result = m_ShaferWrapper.GetDeactivationCert(licenseCode, out offlineCertificate);
            if (result != ShaferErrorCodes.FC_OK)
                return string.Empty;

            return offlineCertificate;
        }

        /// <summary>
        /// Performs an off-line activation by importing a certificate
        /// </summary>
        /// <param name="licenseCode">the licence codeof the software being used</param>
        /// <param name="certificate">the certificate provided by the user portal website for the licence being used</param>
        /// <returns>the code corresponding to the outcome of the import</returns>
        public LicenseServerErrorCodes ImportOfflineCertificate(string licenseCode, string certificate)
        {
            // The import result is kept in m_LastError, so a failed import can be described with
            // GetLastErrorMsg.
            m_LastError = m_ShaferWrapper.ImportCertificate(licenseCode, certificate);
            if (m_LastError != ShaferErrorCodes.FC_OK)
                return LicenseServerErrorCodes.Error;

            return LicenseServerErrorCodes.Success;
        }

        /// <summary>
        /// Retrieves from SHAFER the number of remanining seconds if current license is perpetual + subscription
        /// </summary>
        /// <returns>the number of seconds till the subscription expires; if the function returns an error it returns values in [-1..0], where:
        /// <para>-1: corresponds to an error when retrieving the remaining seconds</para>
        /// <para>0: indicate a perpetual license - with no subscription</para>
        /// </returns>
        public int GetRemainingSubscriptionSecs()
        {
            // The value starts at zero, so a call that succeeds without writing a value reports
            // zero (perpetual).
            int remainingSecs = 0;
            // Any driver error maps to -1. For example, 3600 means one hour of subscription left.
            if (m_ShaferWrapper.GetSubscriptionExpirySecs(ref remainingSecs) != ShaferErrorCodes.FC_OK)
                return -1;

            return remainingSecs;
        }

        /// <summary>
        /// Retrieves from SHAFER the number of remanining seconds if current license is a trial license - before the trial period ends
        /// </summary>
        /// <returns>the number of seconds till the trial time expires; if the function returns an error it returns values in [-1..0], where:
        /// <para>-1: corresponds to an error when retrieving the remaining seconds</para>
        /// <para>0: the trial expired</para>
        /// </returns>
        public int GetRemainingTrialSecs()
        {
            int remainingSecs = 0;
            // Same convention as the subscription query: -1 on error and 0 when the trial has
            // expired.
            if (m_ShaferWrapper.GetTrialExpirySecs(ref remainingSecs) != ShaferErrorCodes.FC_OK)
                return -1;

            return remainingSecs;
        }

        /// <summary>
        /// Retrieves the license code that is currently being used by this computer
        /// </summary>
        /// <returns>the license code as returned by SHAFER or an empty string if the attempt fails</returns>
        public string GetLicenseCode()
        {
            string licenseCode;
            // A failed lookup yields an empty string. SecurityInfoUpdater relies on this to skip
            // the encryption update.
            if (m_ShaferWrapper.GetLicenseCode(out licenseCode) != ShaferErrorCodes.FC_OK)
                return string.Empty;

            return licenseCode;
        }

        /// <summary>
        /// Checks weather the running module has access to internet (to be used in communication with license server)
        /// </summary>
        /// <returns><see langword="true"/> if internet connetivity is online; otherwise <see langword="false"/></returns>
        public bool HasInternetConnection()
        {
            return m_ShaferWrapper.HasInternetConnection();
        }

        /// <summary>
        /// Gets the id of the computer running this module (will be matched in server product side)
        /// </summary>
        /// <returns>the id corresponding to this computer</returns>
        public string GetComputerId()
        {
            string id;
            // The driver result is ignored, so the returned id is whatever the wrapper wrote to
            // the out value.
            m_ShaferWrapper.GetComputerId(out id);

            return id;
        }

        /// <summary>
        /// Retrieves the error message corresponding to the last error io-curred while running Shafer functions
        /// </summary>
        /// <returns>the string (UTF-8) containing the error message</returns>
        public string GetLastErrorMsg()
        {
            // Describes only the error stored by GetLicense or ImportOfflineCertificate; the other
            // calls do not update m_LastError.
            return m_ShaferWrapper.GetErrorMessage(m_LastError);
        }

        /// <summary>
        /// Performs the SHAFER return license actions
        /// </summary>
        /// <param name="licenseCode">the license code</param>
        /// <returns>the error code corresponding to the operation outcome</returns>
        public LicenseServerErrorCodes ReturnLicense(string licenseCode)
        {
            // Unlike GetLicense, this does not record the driver error in m_LastError.
            if (m_ShaferWrapper.ReturnLicense(licenseCode) != ShaferErrorCodes.FC_OK)
                return LicenseServerErrorCodes.Error;

            return LicenseServerErrorCodes.Success;
        }
        #endregion

        /// <summary>
        /// Checks weather the running license runnign under the server hardware with expired subscription
        /// </summary>
        /// <returns><see langword="true"/> if license has expired; otherwise <see langword="false"/></returns>
        private bool IsExpiredSubscription()
        {
            ShaferLicenseStatus licenseStatus;
            // A failed status query counts as expired, which makes GetLicense go through the
            // return-and-restart path.
            if (m_ShaferWrapper.GetLicenseStatus(out licenseStatus) != ShaferErrorCodes.FC_OK)
                return true;

            return licenseStatus == ShaferLicenseStatus.SHAFER_EXPIRED_SUBSCRIPTION;
        }
    }
}
