namespace RallaLia.PKM.Extensibility.InversionOfControl
{
    /// <summary>
    /// A component the container starts once the registration or resolution that built it has
    /// finished.
    /// </summary>
    public interface IStartable
    {
        void Start();
    }
}
