namespace RallaLia.PKM.Extensibility.InversionOfControl
{
    /// <summary>
    /// An object that holds the root container of its components.
    /// </summary>
    public interface IContainerOwner
    {
        IContainerInstance Container { get; }
    }
}
