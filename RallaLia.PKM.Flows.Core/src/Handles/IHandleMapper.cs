/*
 * Declares mapping a class value to an IHandle and back.
 */
namespace RallaLia.PKM.Flows.Core.Handles {
    public interface IHandleMapper<T> where T : class {
        #region Methods
        // Instance Methods

        IHandle<T> Map(T value);
        T Map(IHandle<T> handle);
        #endregion // Methods
    }
}
