namespace RallaLia.PKM.Licensing
{
    /// <summary>
    /// Enumerated constant set representing the error codes for the license library methods.
    /// </summary>
    public enum LicenseServerErrorCodes
    {
        /// <summary>
        /// The command ended successfully.
        /// </summary>
        Success = 0,

        /// <summary>
        /// The command cause an error in the licensing subsystem.
        /// </summary>
        Error = 1
    }
}
