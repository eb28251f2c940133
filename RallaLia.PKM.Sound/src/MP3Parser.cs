using System.IO;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Sound {
    /// <summary>
    /// Used to parse MP3 files.
    /// </summary>
    internal class MP3Parser {
        /// <summary>
        /// Fewer matching headers than this and the file is not treated as MP3. This guards against
        /// stray sync-like bytes in other data.
        /// </summary>
        private static int RequiredValidFrames = 3;

        private bool m_IsMP3 = false;
        /// <summary>
        /// Gets whether the original file was an MP3 or not.
        /// </summary>
        public bool IsMP3 {
            get {
                return m_IsMP3;
            }
        }

        /// <summary>
        /// Sum of the per-frame durations. Each one is frame bits divided by kbit/s, so the units
        /// are milliseconds.
        /// </summary>
        private double m_Duration;
        /// <summary>
        /// Gets the duration of the MP3 in milliseconds.
        /// </summary>
        public double Duration {
            get {
                return m_Duration;
            }
        }

        private MP3Parser() {
            // Does Nothing
        }

        public MP3Parser(string mp3FilePath) {
            Precondition.ArgumentNotNull(mp3FilePath, "mp3FilePath");
            Precondition.ArgumentNotEmpty(mp3FilePath, "mp3FilePath");
            
            if(!File.Exists(mp3FilePath)) {
                throw new IOException("mp3 file " + mp3FilePath + " does not exist.");
            }

            using(FileStream fileStream = File.OpenRead(mp3FilePath)) {
                BinaryReader binReader = new BinaryReader(fileStream);

                try {
                    ParseStream(binReader);
                } finally {
                    binReader.Close();
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// Scans the stream one byte at a time for sync words, and jumps a whole frame forward
        /// after each valid header. The loop ends when fewer than 4 bytes remain.
        /// </summary>
        private void ParseStream(BinaryReader reader) {
            byte [] headerBytes = new byte[4];

            int actuallyRead = reader.Read(headerBytes, 0, 4);

            //Counter for valid frames found.
            int validFrames = 0;

            // Go until we find some data
            while(actuallyRead == 4) {
                if (headerBytes[0] == 0xFF && ((headerBytes[1] & 0xE0) == 0xE0)) {
                    // Possibly found the beginning of a frame

                    // Create a new MP3 Frame based on the header bytes we read above
                    MP3Frame currentFrame = new MP3Frame(headerBytes, reader);

                    //Check if this is a valid frame. Sometimes data found by the code above
                    //is not actually a valid frame. If the frame is invalid, we seek the stream
                    //to the next byte as normal
                    if(currentFrame.IsValid) {
                        //Add the duration
                        m_Duration += currentFrame.Duration;
                        validFrames++;
                    }
                    else {
                        // Seek back to the position in the file we were after we read the bytes
                        // We move back three because the actuallyRead read will grab the next 4 bytes
                        reader.BaseStream.Seek(-3, SeekOrigin.Current);
                    }
                }
                else {
                    // Did not find a frame, so seek back far enough to read 4 bytes forward 1
                    // Step back 3 because the read method previously seeked forward 4
                    reader.BaseStream.Seek(-3, SeekOrigin.Current);
                }

                // Read the next 4 bytes
                actuallyRead = reader.Read(headerBytes, 0, 4);
            }

            // Any duration that was summed still stays in Duration when this check fails, but
            // callers only use it when IsMP3 is true.
            m_IsMP3 = validFrames >= RequiredValidFrames;
        }
    }
}
