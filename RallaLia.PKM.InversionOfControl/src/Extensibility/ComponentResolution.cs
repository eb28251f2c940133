namespace RallaLia.PKM.Extensibility.InversionOfControl
{
    /// <summary>
    /// When a container builds a registered component. The later names are the ones other parts
    /// register with; each has the value of the behaviour it asks for.
    /// </summary>
    public enum ComponentResolution
    {
        /// <summary>
        /// Built when resolved directly, or as a prerequisite of an auto-resolved dependent.
        /// </summary>
        OnDemand = 0,

        /// <summary>
        /// Built by the container as soon as all its dependencies are there.
        /// </summary>
        AlwaysAutoResolve = 1,

        OnlyWhenRequestedDirectlyOrByAutoResolvableDependent = OnDemand,
        Transient = OnDemand,
        AtMostOnce = OnDemand,
        LazilyPerChildContainer = OnDemand,

        SingleUse = AlwaysAutoResolve,
        Factory = AlwaysAutoResolve,
        Isolated = AlwaysAutoResolve,
    }
}
