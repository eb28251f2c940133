namespace RallaLia.PKM.Licensing
{
    /// <summary>
    /// Enumeration containing a set of predifined constant representing the different status in which a license 
    /// may occur.
    /// </summary>
    public enum LicenseStatus
    {
        /// <summary>
        /// License is in undetermined status.
        /// </summary>
        Undefined,
        
        /// <summary>
        /// License is perpetual.
        /// </summary>
        Perpetual,

        /// <summary>
        /// License is subscription based.
        /// </summary>
        Subscription,

        /// <summary>
        /// Lincese is in a trial (non permanent) mode.
        /// </summary>
        Trial,

        /// <summary>
        /// Lincese has been returned.
        /// </summary>
        Returned
    }
}
