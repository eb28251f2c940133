/*
 * Writes FlowStateReferencesData as a version byte, an Int32 record count, then each record's 16
 * Guid bytes and one packed visibility byte, the exact layout FlowStateReferencesDataBinaryParser
 * reads.
 */
using System;
using System.IO;

namespace RallaLia.PKM.Flows.Core.StateReferences.DataTransport
{
    public sealed class FlowStateReferencesDataBinaryWriter
        : FlowStateReferencesDataBinaryPersistenceBase
    {
        /// <summary>
        /// Internal so the parser can compare against it. Streams written with an older value stop
        /// parsing after it changes.
        /// </summary>
        internal const byte FlowStateReferencesVersion = 1;

        public void Write(FlowStateReferencesData referencesData, BinaryWriter writer)
        {
            writer.Write(FlowStateReferencesVersion);

            var references = referencesData.References;

            writer.Write(references.Count);

            foreach (var referenceData in references)
            {
                Write(referenceData, writer);
            }
        }

        private static void Write(FlowStateReferenceData referenceData, BinaryWriter writer)
        {
            Write(referenceData.Id, writer);
            // Visible is a plain bool. It converts to bool? for this overload, so every written
            // record has the has-value bit set.
            Write(referenceData.Visible, writer);
        }

        private static void Write(Guid guid, BinaryWriter writer)
        {
            byte[] guidBinary = guid.ToByteArray();
            writer.Write(guidBinary);
        }

        private static void Write(bool? value, BinaryWriter writer)
        {
            byte hasValueValue = value.HasValue ? NullableBoolHasValueBit : (byte)0;
            // Example: true packs to 0x10 | 0x01 = 0x11, false to 0x10, and null to 0x00.
            byte valueValue = value.HasValue && value != false ?
                                                   NullableBoolValueBit : (byte)0;
            byte packedValue = (byte)(hasValueValue | valueValue);

            writer.Write(packedValue);
        }
    }
}
