using System;
using System.IO;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Sound {
    // NOTES:
    // Layers: 2 and 3 are 1152 samples per frame. Layer 1 is 384.
    // Samples per second generally follow these basic formulas:
    // v1.0: 44100, 48000, 32000
    // v2.0: 22050, 24000, 16000
    // v2.5: 11025, 12000,  8000

    internal class MP3Frame {
        /// <summary>
        /// The various MP3 versions.
        /// </summary>
        public enum MPEGVersion {
            /// <summary>
            /// The MPEG v2.5 Beta spec. This is NOT considered part of the "official" spec.
            /// </summary>
            v25 = 0,
            /// <summary>
            /// MPEG v2.0
            /// </summary>
            v20 = 1,
            /// <summary>
            /// MPEG v1.0 (Normal)
            /// </summary>
            v10 = 2
        }

        private bool m_IsValid = false;
        /// <summary>
        /// Gets whether the current framer is valid or not.
        /// </summary>
        public bool IsValid {
            get {
                return m_IsValid;
            }
        }

        /// <summary>
        /// The bit rate of the frame. Notice that although you can set the bit rate on
        /// MP3s, in reality they are dynamically changed througout the track. As such, 
        /// this is the bitrate of this frame, and should not be construed to be the bitrate
        /// of the entire track.
        /// </summary>
        private int m_Bitrate = -1;

        /// <summary>
        /// Length in bytes of the whole frame, including the 4 header bytes. The constructor uses
        /// it to skip to the next frame.
        /// </summary>
        private int m_FrameLength;
        //FrameLengthInBytes

        private double m_Duration;
        /// <summary>
        /// Gets the duration of the frame.
        /// </summary>
        public double Duration {
            get {
                return m_Duration;
            }
        }

        private MPEGVersion m_MPEGVersion;
        private int m_LayerDescription;
        private bool m_HasCRC;
        private int m_SampleFrequency;

        private MP3Frame() {
            //Private in order to prevent internal creation
        }

        /// <summary>
        /// The reader must be positioned just after the 4 header bytes. On a valid frame the
        /// constructor moves the reader to the start of the next frame. On an invalid frame it
        /// leaves the reader where it is, so the caller has to step back itself.
        /// </summary>
        public MP3Frame(byte[] headerBytes, BinaryReader reader) {
            Precondition.ArgumentNotNull(headerBytes, "headerBytes");
            Precondition.ArgumentRange((headerBytes.Length == 4), "headerBytes must be 4 bytes long");
            Precondition.ArgumentNotNull(reader, "reader");

            // Check the header
            if (headerBytes[0] == 0xFF && headerBytes[1] >= 0xE0) { // should be 11111111 111xxxxx
                // Valid
                m_IsValid = true;

                // Get the MPEG version
                int intVersion = (headerBytes[1] >> 3) & 0x03;
                // Bits 4-3 of the second header byte select the version; 0x01 is the reserved
                // value, so the frame is rejected before any field that depends on the version is
                // read.
                switch (intVersion) {
                    case 0x00:
                        m_MPEGVersion = MPEGVersion.v25;
                        break;

                    case 0x01:
                        m_IsValid = false;
                        return;

                    case 0x02:
                        m_MPEGVersion = MPEGVersion.v20;
                        break;

                    case 0x03:
                        m_MPEGVersion = MPEGVersion.v10;
                        break;
                }

                // Get the layer desciption
                m_LayerDescription = 4 - ((headerBytes[1] >> 1) & 0x03);
                // The layer field is stored inverted (3 means layer 1, 1 means layer 3), so 4
                // minus the field gives the layer number. A field of 0 gives 4, which is reserved
                // and rejected here.
                if (m_LayerDescription < 1 || m_LayerDescription > 3) {
                    m_IsValid = false;
                    return;
                }

                // Get the bitrate
                m_Bitrate = FindBitrate((headerBytes[2] >> 4) & 0x0F, m_MPEGVersion, m_LayerDescription);
                // A negative bitrate means index 0 (free format) or 15 (reserved), which the
                // tables do not cover. The frame length cannot be worked out from either, so the
                // frame is rejected.
                if (m_Bitrate < 0) {
                    m_IsValid = false;
                    return;
                }

                // Get the sample frequency
                m_SampleFrequency = FindSampleFrequency((headerBytes[2] >> 2) & 0x03, m_MPEGVersion);
                // Sample frequency index 3 is reserved, and FindSampleFrequency returns -1 for it.
                if (m_SampleFrequency < 0) {
                    m_IsValid = false;
                    return;
                }

                // Determine padding
                bool hasPadding = ((headerBytes[2] >> 1) & 0x01) == 0x01;

                // Determine the frame length
                m_FrameLength = CalculateFrameLength(m_Bitrate, m_SampleFrequency, hasPadding, m_MPEGVersion, m_LayerDescription);

                // Determine CRC
                m_HasCRC = (headerBytes[1] & 0x01) == 0x00;

                //Calculate the duration
                m_Duration = (m_FrameLength * 8.0) / (double)m_Bitrate;

                //Jump to the next audio frame
                reader.BaseStream.Seek(m_FrameLength - 4, SeekOrigin.Current);
            }
        }

        /// <summary>
        /// Returns the bitrate in kbit/s, or -1 for index 0 or 15. The tables are indexed by the
        /// 4-bit field, and index 0 is a placeholder that is never reached.
        /// </summary>
        private int FindBitrate(int bitrateByte, MPEGVersion mpegVersion, int layer) {
            if (bitrateByte == 0x00 || bitrateByte > 0x0E) {
                // Either the free bitrate (i.e., a VBR file) (which isn't supported) or too high
                return -1;
            }
            int[] standardBitrate = new int[15] { 0, 32, 64, 96, 128, 160, 192, 224, 256, 288, 320, 352, 384, 416, 448 };
            int[] bitrate21 = new int[15] { 0, 32, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320, 384 };
            int[] bitrate22 = new int[15] { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };
            int[] bitrate31 = new int[15] { 0, 32, 48, 56, 64, 80, 96, 112, 128, 144, 160, 176, 192, 224, 256 };
            int[] bitrate32 = new int[15] { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 };
            int bitrate = -1;

            if (mpegVersion == MPEGVersion.v10) {
                // Version 1.0
                switch (layer) {
                    case 1:
                        bitrate = standardBitrate[bitrateByte];
                        break;

                    case 2:
                        bitrate = bitrate21[bitrateByte];
                        break;

                    case 3:
                        bitrate = bitrate22[bitrateByte];
                        break;
                }
            }
            else if (mpegVersion == MPEGVersion.v20 || mpegVersion == MPEGVersion.v25) {
                // Version 2.0
                if (layer == 1) {
                    bitrate = bitrate31[bitrateByte];
                }
                else if (layer == 2 || layer == 3) {
                    bitrate = bitrate32[bitrateByte];
                }
            }

            return bitrate;
        }

        /// <summary>
        /// Returns the sample rate in Hz, or -1 for the reserved index 3.
        /// </summary>
        private int FindSampleFrequency(int frequencyIndex, MPEGVersion mpegVersion) {
            int sampleFrequency = -1;

            if (frequencyIndex >= 0 && frequencyIndex <= 0x02) {
                int[] sampleFreq = null;

                switch (mpegVersion) {
                    case MPEGVersion.v10:
                        sampleFreq = new int[3] { 44100, 48000, 32000 };
                        break;

                    case MPEGVersion.v20:
                        sampleFreq = new int[3] { 22050, 24000, 16000 };
                        break;

                    case MPEGVersion.v25:
                        sampleFreq = new int[3] { 11025, 12000, 8000 };
                        break;
                }

                if (sampleFreq != null) {
                    sampleFrequency = sampleFreq[frequencyIndex];
                }
            }

            return sampleFrequency;
        }

        /// <summary>
        /// Worked example: v1.0 layer 3 at 128 kbit/s and 44100 Hz with no padding gives 144 *
        /// 128000 / 44100 = 417 bytes. Layer 1 counts in 4-byte slots, so at 32 kbit/s and 44100 Hz
        /// it gives (12 * 32000 / 44100 + 0) * 4 = 32 bytes.
        /// </summary>
        private int CalculateFrameLength(int bitrate, int sampleFrequency, bool hasPadding, MPEGVersion mpegVersion, int layer) {
            // Calculate slotsize
            int[] slotsize_v1 = new int[3] { 12, 144, 144 }; //Layer
            int[] slotsize_v2 = new int[3] { 12, 144, 72 };  //Layer
            int[] scalefactor = new int[3] { 4, 1, 1 }; //Layer


            // Decrement layer (since they're actually 0 based)
            layer--;

            // Padding calculation - whether there's an extra byte at the end of the frame
            int padding = 0;
            if (hasPadding) {
                padding = 1;
            }

            //Slotsize per layer
            int slotsize;
            if (mpegVersion == MPEGVersion.v10) {
                slotsize = slotsize_v1[layer];
            }
            else {
                slotsize = slotsize_v2[layer];
            }

            // Calculate BitRate
            int BitRate = bitrate * 1000;

            // Frame length in bytes: (slot size * bit rate / sample frequency + padding) * scale factor
            int frameLength = (slotsize * BitRate / sampleFrequency + padding) * scalefactor[layer];
            // The result is never zero for a frame that passed the checks, so the seek of
            // frameLength - 4 in the constructor always moves the reader forward.
            return frameLength;
        }
    }
}
