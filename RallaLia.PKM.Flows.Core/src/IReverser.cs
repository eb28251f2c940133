/*
 * Declares one operation returning a reversed form of a given value.
 */
namespace RallaLia.PKM.Flows.Core {
    public interface IReverser<T> {
        #region Methods
        // Instance Methods

        T Reverse(T t);
        #endregion // Methods
    }
}
