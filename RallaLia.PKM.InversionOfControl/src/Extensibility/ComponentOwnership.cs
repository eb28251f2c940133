namespace RallaLia.PKM.Extensibility.InversionOfControl
{
    /// <summary>
    /// Who disposes a component instance. Only Container-owned instances are disposed with the
    /// container that holds them.
    /// </summary>
    public enum ComponentOwnership
    {
        /// <summary>
        /// The instance's lifetime stays with whatever it was obtained from.
        /// </summary>
        Dependent = 0,

        /// <summary>
        /// Whoever registered the instance disposes it.
        /// </summary>
        Registrar = 1,

        /// <summary>
        /// The container disposes the instance when it is disposed.
        /// </summary>
        Container = 2,

        Owned = Container,
        /// <summary>
        /// The default for instances the container builds: they live as long as the container holding them.
        /// </summary>
        WithInstance = Container,
    }
}
