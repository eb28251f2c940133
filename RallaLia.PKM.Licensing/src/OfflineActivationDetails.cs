namespace RallaLia.PKM.Licensing
{
    /// <summary>
    /// Data object class representing the details for a license that requires offline activation
    /// </summary>
    public class OfflineActivationDetails
    {
        /// <summary>
        /// Key to be entered in user portal website.
        /// </summary>
        public string LicenseCode;

        /// <summary>
        /// Certificate to be entered in user portal website.
        /// </summary>
        public string Certificate;
    }
}
