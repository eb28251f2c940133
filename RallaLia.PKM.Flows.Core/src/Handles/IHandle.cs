namespace RallaLia.PKM.Flows.Core.Handles {
    /// <summary>
    /// An opaque reference to an object of type T that stays valid when the object is replaced;
    /// only the IHandleMapper that made it can resolve it.
    /// </summary>
    public interface IHandle<T> where T : class {
    }
}
