using System;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Sound
{
    /// <summary>
    /// Represents an audio file, e.g., a voice over for an animation. A sound 
    /// is played when its starting time is reached
    /// </summary>
    public class Sound : ISound
    {
        #region Enums

        /// <summary>
        /// The play state for the audio file.
        /// </summary>
        public enum PlayState
        {
            /// <summary>
            /// No audio file being played
            /// </summary>
            Stopped,

            /// <summary>
            /// Playing the audio file
            /// </summary>
            Playing,

            /// <summary>
            /// Audio file is paused
            /// </summary>
            Paused,

            /// <summary>
            /// Not determined
            /// </summary>
            Invalid
        }
        #endregion 

        #region Fields
        private string m_FilePath = string.Empty;
        private string m_ID = string.Empty;

        private TimeSpan m_StartTime = TimeSpan.Zero;
        private TimeSpan m_EndTime = TimeSpan.Zero;
        #endregion

        #region Constants
        private static readonly string WavFileExtension = ".wav";
        private static readonly string Mp3FileExtension = ".mp3";
        #endregion

        #region Properties
        /// <summary>
        /// Gets path for the Wav or Mp3 file along with the name of the file.
        /// </summary>
        public string FilePath
        {
            get
            {
                return m_FilePath;
            }

            set
            {
                // The setter applies the same rules as the constructors: non-empty, existing, and
                // ending in .wav or .mp3 in any case.
                Precondition.Check(!value.Equals(string.Empty), "Sound: filePath cannot be empty!");
                Precondition.Check(System.IO.File.Exists(value), "Sound: File in filePath does not exist!");
                bool validfile = value.ToLower().EndsWith(WavFileExtension) || value.ToLower().EndsWith(Mp3FileExtension);
                Precondition.Check(validfile, "Sound: Invalid extension for audio file. Only WAV or MP3 files can be played");
                m_FilePath = value;
            }
                
        }

        public string ID
        {
            get
            {
                return m_ID;
            }
        }

        public TimeSpan StartTime
        {
            set
            {
                m_StartTime = value;
            }
            get
            {
               return m_StartTime;
            }
        }

        public TimeSpan EndTime
        {
            set
            {
                m_EndTime = value;
            }
            get
            {
                return m_EndTime;
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new instance of Sound object.
        /// </summary>
        /// <param name="id">ID assigned to the sound</param>
        /// <param name="filePath">Path of the audio file</param>
        public Sound(string id, string filePath)
        {
            // id and filePath must be non-null. Empty values, missing files, and extensions other
            // than .wav or .mp3 fail the precondition checks.
            Precondition.Check(!filePath.Equals(string.Empty), "Sound: filePath cannot be empty!");
            Precondition.Check(!id.Equals(string.Empty), "Sound: id cannot be empty!");
            Precondition.Check(System.IO.File.Exists(filePath), "Sound: File in filePath does not exist!");
            bool validfile = filePath.ToLower().EndsWith(WavFileExtension) || filePath.ToLower().EndsWith(Mp3FileExtension);
            Precondition.Check(validfile, "Sound: Invalid extension for audio file. Only WAV or MP3 files can be played");
            m_FilePath = filePath;
            m_ID = id;

            StartTime = TimeSpan.Zero;
            // With no end given, the sound counts as in range for any time from the start onward.
            EndTime = TimeSpan.MaxValue;
        }

        /// <summary>
        /// Create a new instance of a Sound Object
        /// </summary>
        /// <param name="id">The id for the audio</param>
        /// <param name="filePath">The path for the audio file</param>
        /// <param name="startTime">The start time for the audio to be played</param>
        /// <param name="endTime">The end time for the audio to be played</param>
        public Sound(string id, string filePath, TimeSpan startTime, TimeSpan endTime)
        {
            Precondition.Check(!filePath.Equals(string.Empty), "Sound: filePath cannot be empty!");
            Precondition.Check(!id.Equals(string.Empty), "Sound: id cannot be empty!");
            Precondition.Check(System.IO.File.Exists(filePath), "Sound: File in filePath does not exist!");
            bool validfile = filePath.ToLower().EndsWith(WavFileExtension) || filePath.ToLower().EndsWith(Mp3FileExtension);
            Precondition.Check(validfile, "Sound: Invalid extension for audio file. Only WAV or MP3 files can be played");
            m_FilePath = filePath;
            m_ID = id;

            // The end time is not checked against the start time, so an end before the start gives
            // a sound that is never in range.
            StartTime = startTime;
            EndTime = endTime;
        }
        #endregion
    }
}
