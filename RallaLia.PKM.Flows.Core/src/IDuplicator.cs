/*
 * Declares one operation producing a duplicate of a given value.
 */
namespace RallaLia.PKM.Flows.Core {
    public interface IDuplicator<T> {
        #region Methods
        // Instance Methods

        T Duplicate(T t);
        #endregion // Methods
    }
}
