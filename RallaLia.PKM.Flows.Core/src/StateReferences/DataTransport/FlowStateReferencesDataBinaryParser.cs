/*
 * Reads the layout written by FlowStateReferencesDataBinaryWriter: a version byte that must equal
 * the writer's constant, an Int32 count, then for each record 16 Guid bytes and one packed
 * nullable-bool byte. The bit masks come from the shared persistence base, so the parser and
 * writer agree on them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Flows.Core.StateReferences.DataTransport
{
    public sealed class FlowStateReferencesDataBinaryParser
        : FlowStateReferencesDataBinaryPersistenceBase
    {
        #region Public

        public FlowStateReferencesData Parse(BinaryReader reader)
        {
            var flowStateReferencesData = new FlowStateReferencesData();

            // The constant is taken from the writer, so changing it there makes streams written
            // with the old value fail this check.
            const byte flowStateRefererencesVersion = FlowStateReferencesDataBinaryWriter
                .FlowStateReferencesVersion;
            byte actualFlowStateReferencesVersion = reader.ReadByte();

            Precondition.Check(flowStateRefererencesVersion == actualFlowStateReferencesVersion,
                string.Format(
                    "Expected Flow state references serialization version {0} but received {1}.",
                    flowStateRefererencesVersion,
                    actualFlowStateReferencesVersion));

            IList<FlowStateReferenceData> references = flowStateReferencesData.References;
            // BinaryReader reads the count little-endian. A zero or negative count skips the loop
            // and returns an empty list.
            int count = reader.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                references.Add(ParseFlowStateReferenceData(reader));
            }
            return flowStateReferencesData;
        }

        #endregion

        #region Utilities

        private static FlowStateReferenceData ParseFlowStateReferenceData(BinaryReader reader)
        {
            Guid guid = ParseGuid(reader);
            bool? visible = ParseNullableBool(reader);

            // The record needs a definite visibility, so a packed byte without the has-value bit
            // is rejected.
            Precondition.Check(visible.HasValue, "Visible property must have a value.");

            // ReSharper disable PossibleInvalidOperationException
            var result = new FlowStateReferenceData(guid, visible.Value);
            // ReSharper restore PossibleInvalidOperationException

            return result;
        }

        private static Guid ParseGuid(BinaryReader reader)
        {
            // Guid(byte[]) with 16 bytes is the inverse of the Guid.ToByteArray call the writer
            // uses.
            return new Guid(reader.ReadBytes(16));
        }

        private static bool? ParseNullableBool(BinaryReader reader)
        {
            byte packedValue = reader.ReadByte();

            // Example: 0x11 gives true and 0x10 gives false. 0x00 and 0x01 both give null, because
            // bit 4 is clear.
            bool hasValue = IsBitHigh(packedValue, NullableBoolHasValueBit);

            if (!hasValue)
                return null;

            return IsBitHigh(packedValue, NullableBoolValueBit);
        }

        private static bool IsBitHigh(byte packedValue, byte bit)
        {
            // True only when every bit of the mask is set in the packed byte.
            int intResult = packedValue & bit;

            return (intResult == bit);
        }

        #endregion
    }
}
