namespace RallaLia.PKM.Licensing
{
    /// <summary>
    /// Outcome of an activation attempt; Cancelled separates a user choice from a driver or server
    /// error.
    /// </summary>
    public enum ActivationResult
    {
        /// <summary>
        /// Activation was successful.
        /// </summary>
        Success,

        /// <summary>
        /// User cancelled the activation process.
        /// </summary>
        Cancelled,

        /// <summary>
        /// Activation process raised an error.
        /// </summary>
        Failure
    }
}
