namespace RallaLia.PKM.Licensing
{
    /// <summary>
    /// Outcome of a return or deactivation attempt; Cancelled means the user stopped it, not that
    /// an error occurred.
    /// </summary>
    public enum DeactivationResult
    {
        /// <summary>
        /// Result code representing a successful deactivation process.
        /// </summary>
        Success,

        /// <summary>
        /// Result code representing a process that was cancelled by the user.
        /// </summary>
        Cancelled,

        /// <summary>
        /// Deactivation process raised an error.
        /// </summary>
        Failure
    }
}
