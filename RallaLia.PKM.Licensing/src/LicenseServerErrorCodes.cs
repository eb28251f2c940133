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
        Error = 1,

        /// <summary>
        /// The names the controllers read the outcome by (as <c>ALCErrorCode</c>): success ...
        /// </summary>
        E_OKAY = Success,

        /// <summary>
        /// ... and error, the value an outcome holds until a command has run.
        /// </summary>
        E_TESTERROR = Error
    }
}
