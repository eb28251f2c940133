/*
 * Bit masks shared by the binary writer and parser for a packed nullable bool: bit 4 marks that a
 * value exists, and bit 0 holds the value.
 */
namespace RallaLia.PKM.Flows.Core.StateReferences.DataTransport
{
    public abstract class FlowStateReferencesDataBinaryPersistenceBase
    {
        protected FlowStateReferencesDataBinaryPersistenceBase()
        {
        }

        #region Constants

        // Reserve 4 bits for Boolean types
        // 4 bits for backwards compatibility

        protected static readonly byte NullableBoolHasValueBit = 1 << 4;
        protected static readonly byte NullableBoolValueBit = 1;

        #endregion
    }
}
