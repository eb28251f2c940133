namespace RallaLia.PKM.Licensing
{
    /// <summary>
    /// Contract for an object capable of managing the license activation process.
    /// </summary>
    public interface IActivationManager
    {
        /// <summary>
        /// Carries out the license activation process.
        /// </summary>
        /// <returns>Result code indicating the result of the process.</returns>
        ActivationResult PerformActivation();

        /// <summary>
        /// Carries out the offline activation via certificate import.
        /// </summary>
        /// <returns>Result code indicating the result of the process.</returns>
        ActivationResult PerformImport();
    }
}
