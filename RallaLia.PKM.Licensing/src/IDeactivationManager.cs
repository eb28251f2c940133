namespace RallaLia.PKM.Licensing
{
    /// <summary>
    /// Contract for an object capable of performing the desired license deactivation process.
    /// </summary>
    public interface IDeactivationManager
    {
        /// <summary>
        /// Carries out the actions needed to return the license being used by the Modeler.  
        /// As part of this the license code is removed and the local secret word is erased.
        /// This way the user is free to either install another license in this computer or 
        /// use it to activate another computer.
        /// </summary>
        /// <returns>Enumeration instance representing the result of the process.</returns>
        DeactivationResult PerformReturnLicense();
    }
}
