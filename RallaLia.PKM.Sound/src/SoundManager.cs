using System;
using System.Runtime.InteropServices;
using System.IO;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Win32;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Sound {
    /// <summary>
    /// Audio Manager: contains a table of audio files used in current animation. The audio files are
    /// Binary .WAV or MP3 files.
    /// </summary>
    public class SoundManager : RallaLia.Extensibility.KnowledgeObject.ISoundManager {
        #region Fields

        /// <summary>
        /// Appended to trace messages when the player reports it cannot do what was asked.
        /// </summary>
        private const string AUDIO_UNSUPPORTED_ERROR = "The audio file attached to this animation cannot play because " +
                                                       "the audio hardware is either unavailable or unsupported.";

        private const string NoAudioDeviceError = "There is a problem with the audio device on your " +
                                                  "computer. You will not hear audio in any " +
                                                  "animations, and animations exported to AVI will " +
                                                  "not contain audio.";

        private const int NO_ERROR = 0;
        private const int UNAUTHORIZED_ERROR = 1;
        /// <summary>
        /// The HRESULT that DirectShow returns when no audio device is available. Matching it
        /// decides whether to show the one-time device warning or the corrupt-file message.
        /// </summary>
        private const int ERROR_NO_AUDIO_DEVICE = -2147220906;

        private readonly bool m_IsViewer;

        /// <summary>
        /// Sounds are keyed by exact start time, so two sounds with the same start time cannot both
        /// be loaded, and lookups need an exact match.
        /// </summary>
        private Dictionary<TimeSpan, ISound> m_SoundCollection = new Dictionary<TimeSpan, ISound>();

        private string m_ID = Guid.NewGuid().ToString();
        
        private Dictionary<TimeSpan, QuartzInterop.FilgraphManagerClass> m_MediaPlayers =
            new Dictionary<TimeSpan, QuartzInterop.FilgraphManagerClass>();

        /// <summary>
        /// Static, so the no-device warning appears at most once per process across all managers.
        /// </summary>
        private static bool s_NoAudioDeviceErrorMessageShown;

        #endregion

        #region Properties

        [Browsable(false)]
        public string ID {
            get {
                return m_ID;
            }
        }

        public Dictionary<TimeSpan, ISound> SoundCollection {
            get {
                return m_SoundCollection;
            }
            set {
                m_SoundCollection = value;
            }
        }
        #endregion


        public SoundManager(string managerID, bool isViewer)
            : this(isViewer) {
            m_ID = managerID;
        }

        public SoundManager(bool isViewer) {
            m_IsViewer = isViewer;
        }

        #region Public Methods

        /// <summary>
        /// Gets the duration of the audio file coordinated at the time specified.
        /// </summary>
        /// <param name="startTime">The time in the animation at which the audio file 
        /// must be played</param>
        public TimeSpan? GetAudioDuration(TimeSpan startTime) {
            if (m_SoundCollection.ContainsKey(startTime)) {
                ISound sound = m_SoundCollection[startTime];
                return sound.EndTime - sound.StartTime;
            }
            return null;
        }

        /// <summary>
        /// Load a new audio instance.
        /// After an audio is loaded once using this method, 
        /// it can be played any time in the animation without the need to re-load it.
        /// </summary>
        /// <param name="startTime">the time in the animation at which the audio starts</param>
        /// <param name="audioPath">the path to the audio file</param>
        public void Add(TimeSpan startTime, string audioPath) {
            // startTime is a value type, so this null check always passes.
            Precondition.ArgumentNotNull(startTime, "audioID");
            Precondition.ArgumentNotNull(audioPath, "audioPath");
            Precondition.ArgumentNotEmpty(audioPath, "audioPath");
            Precondition.Check(File.Exists(audioPath), "The audio file does not exist");

            string fullAudioPath = Path.GetFullPath(audioPath);

            // Loading happens before anything is stored. A null result (no device, unreadable or
            // unauthorized file) leaves the collection unchanged, though a player entry may
            // already have been added for this start time.
            TimeSpan? audioDuration = LoadSound(startTime, fullAudioPath);
            if (!audioDuration.HasValue) {
                return;
            }

            Sound sound = new Sound(
                startTime.ToString(),
                fullAudioPath,
                startTime,
                startTime + audioDuration.Value
            );

            // This should be at the end because an exception could be raised in the load function
            m_SoundCollection.Add(startTime, sound);
        }

        /// <summary>
        /// Unload the audio instance.
        /// </summary>	
        public void Remove(TimeSpan startTime) {
            // Players are dropped without being stopped. Call StopSound first if the clip may
            // still be playing.
            if (m_MediaPlayers.ContainsKey(startTime)) {
                m_MediaPlayers.Remove(startTime);
            }
            if (m_SoundCollection.ContainsKey(startTime)) {
                m_SoundCollection.Remove(startTime);
            }
        }

        /// <summary>
        /// Checks if there exists an audio object at the specified time
        /// </summary>
        public bool Contains(TimeSpan startTime) {
            return m_SoundCollection.ContainsKey(startTime);
        }

        /// <summary>
        /// Unload all the audio instances.
        /// </summary>
        public void Clear() {
            m_SoundCollection.Clear();

            // Stop the players so they no longer render files of animations that have been closed.
            StopAllSound();
            m_MediaPlayers.Clear();
        }

        /// <summary>
        /// Starts or resumes each sound whose range contains currentTime. Playback is held back
        /// once the animation has passed the keyframe after the sound's start, but only when the
        /// sound's keyframe has callouts that need acknowledging, so narration does not restart
        /// while the animation waits for the user. currentAnimation must contain a keyframe at
        /// every sound's start time when that test is reached.
        /// </summary>
        public void DetermineActionAtCurrentTime(TimeSpan currentTime, IKeyFrameDictionary currentAnimation) {
            Precondition.ArgumentNotNull(currentAnimation, "currentAnimation");

            foreach (Sound sound in m_SoundCollection.Values) {
                if (sound == null) {
                    continue;
                }

                bool isTimeInRange = (currentTime >= sound.StartTime) && (currentTime < sound.EndTime);
                TimeSpan? nextKeyFrameTime = GetNextKeyFrameTime(sound.StartTime, currentAnimation);
                bool isCurrentTimeAfterNextKeyFrame =
                    (nextKeyFrameTime.HasValue == true && 
                    currentTime >= nextKeyFrameTime.Value &&
                    currentAnimation[sound.StartTime].HasAcknowledgeableCallouts); //< callouts that do not need to be 
                								//acknowledged should not hold up audio from playing
                                                

                if (isTimeInRange == true && isCurrentTimeAfterNextKeyFrame == false) {
                    // If we are before the start time or if the next keyframe is near, then 
                    // we should play the audio from the start.
                    // The next keyframe near audio test is done to prevent audios from being played
                    // from the start when the we are waiting for user input.
                    
                    PlaySound(sound.StartTime, currentTime);
                }
            }
        }

        /// <summary>
        /// Pauses all the audio files being played back in this animation.
        /// </summary>
        public void PauseAllSound() {
            try {
                foreach (QuartzInterop.FilgraphManagerClass player in m_MediaPlayers.Values) {
                    player.Pause();
                }
            }
            catch (NotImplementedException exception) {
                Trace.WriteLine(exception.Message + AUDIO_UNSUPPORTED_ERROR);
            }
        }

        /// <summary>
        /// Stops all the audio files being played back in this animation.
        /// </summary>
        public void StopAllSound() {
            try {
                foreach (QuartzInterop.FilgraphManagerClass player in m_MediaPlayers.Values) {
                    player.Stop();
                }
            }
            catch (NotImplementedException exception) {
                Trace.WriteLine(exception.Message + AUDIO_UNSUPPORTED_ERROR);
            }
        }

        /// <summary>
        /// Stops an audio file being played back at the specified time.
        /// </summary>		
        /// <param name="startTime">Time in the animation at which the audio file is
        /// is played</param>
        public void StopSound(TimeSpan startTime) {
            Precondition.ArgumentNotNull(startTime, "startTime");
            Precondition.Check(m_SoundCollection.ContainsKey(startTime), "SoundManager: the audio was not loaded");

            // GetState writes the filter graph state into this value: 0 stopped, 1 paused, 2
            // running. The same ordering as Sound.PlayState is what makes the comparison below
            // valid.
            int state = 0;

            if (m_MediaPlayers.ContainsKey(startTime)) {
                QuartzInterop.FilgraphManagerClass player = m_MediaPlayers[startTime];

                player.GetState(0, ref state);
                if (state != (int)Sound.PlayState.Stopped) {
                    player.Stop();
                }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Adds the audio Wav/Mp3 file to the contents of the list of audio files used by this animation.
        /// </summary>
        /// <param name="startTime">The time in the animation at which the audio starts</param>
        /// <param name="audioPath">The path of the audio file</param>
        /// <returns>Returns the duration of the audio file, or null if it cannot be loaded</returns>
        private TimeSpan? LoadSound(TimeSpan startTime, string audioPath) {

            Precondition.ArgumentNotNull(audioPath, "audioPath");
            Precondition.ArgumentNotEmpty(audioPath, "audioPath");

            // The player for this start time is reused when one exists, so loading a new file at
            // the same time replaces what that player renders.
            if (m_MediaPlayers.ContainsKey(startTime) == false) {
                m_MediaPlayers.Add(startTime, new QuartzInterop.FilgraphManagerClass());
            }

            QuartzInterop.FilgraphManagerClass mediaPlayer = m_MediaPlayers[startTime];

            try {
                mediaPlayer.RenderFile(audioPath);

                // Only the extension decides whether the parser runs. When fewer than 3 valid
                // frames are found, the duration falls back to the one the player reports, in
                // seconds.
                if (audioPath.EndsWith(Mp3FileExtension, StringComparison.OrdinalIgnoreCase) == true) {
                    MP3Parser parser = new MP3Parser(audioPath);
                    if (parser.IsMP3 == true) {
                        return TimeSpan.FromMilliseconds(parser.Duration);
                    }
                }

                return TimeSpan.FromSeconds(mediaPlayer.Duration);
            }
            catch (COMException comException) {
                if (IsNoAudioDeviceException(comException)) {
                    if (m_IsViewer == false && s_NoAudioDeviceErrorMessageShown == false) {
                        ErrorMessage(NoAudioDeviceError);
                        s_NoAudioDeviceErrorMessageShown = true;
                    }
                }
                else {
                    ErrorMessage(string.Format(AudioCorruptedError, audioPath));
                }

                return null;
            }
            catch (UnauthorizedAccessException) {
                return null;
            }
        }

        private bool IsNoAudioDeviceException(COMException e) {
            return (e.ErrorCode == ERROR_NO_AUDIO_DEVICE);
        }

        private void ErrorMessage(string Message) {
            System.Windows.Forms.MessageBox.Show(Message, System.Windows.Forms.Application.ProductName,
                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Plays the audio file from the given time
        /// </summary>
        /// <param name="startTime">The time in the animation at which the audio starts.
        ///                       Percision is important, even down to miliseconds, for this key</param>
        /// <param name="currentTime">The current time in the animation</param>
        private void PlaySound(TimeSpan startTime, TimeSpan currentTime) {
            Precondition.ArgumentNotNull(startTime, "startTime");
            Precondition.Check(m_SoundCollection.ContainsKey(startTime), "SoundManager: the audio was not loaded");

            // Stopped or paused players are moved to the offset inside the clip and run, while a
            // player that is already running is left alone. DetermineActionAtCurrentTime calls
            // this on every tick, so checking the state avoids seeking on each call.
            Sound sound = (Sound)m_SoundCollection[startTime];

            if (m_MediaPlayers.ContainsKey(startTime) == false) {
                // This means we are resuming with a filegraph that has been reset.
                // The actual position of the player will be update in several lines.
                LoadSound(startTime, sound.FilePath);
            }

            try {
                int state = 0;
                Invariant.Check(m_MediaPlayers.ContainsKey(startTime), "player not added");
                QuartzInterop.FilgraphManagerClass player = m_MediaPlayers[startTime];
                player.GetState(0, ref state);

                // Update the player's time and start if it is stopped or paused.
                if (state == 0 || state == 1) {
                    // Worked example: a sound starting at 5 s with currentTime at 7.5 s resumes
                    // 2.5 s into the clip.
                    player.CurrentPosition = (currentTime - startTime).TotalSeconds;
                    player.Run();
                }
            }
            catch (NotImplementedException exception) {
                Trace.WriteLine(exception.Message + AUDIO_UNSUPPORTED_ERROR);
            }
            catch (COMException exception) {
                Trace.WriteLine(exception.ErrorCode + AUDIO_UNSUPPORTED_ERROR);
            }
        }

        /// <summary>
        /// Returns the time of the first keyframe strictly after targetTime, or null when none
        /// follows. The scan assumes the keyframes are in ascending time order.
        /// </summary>
        private TimeSpan? GetNextKeyFrameTime(TimeSpan targetTime, IKeyFrameDictionary activeAnimation) {
            Precondition.ArgumentNotNull(activeAnimation, "activeAnimation");

            for (int i = 0; i < activeAnimation.Count; i++) {
                if (targetTime < activeAnimation[i].Time) {
                    return activeAnimation[i].Time;
                }
            }

            return null;
        }
        #endregion

        #region Constants
        private static readonly string AudioCorruptedError =
            "The following audio file cannot be played:\n<{0}>\n" +
            "The file may be corrupted or in a format other than WAV or MP3, " +
            "or your computer may be missing an MP3 codec. " +
            "To find the codec, search the Internet for a " +
            "64-bit MP3 codec for Microsoft® Windows® XP 64-bit.";

        private static readonly string Mp3FileExtension = ".mp3";
        #endregion
    }
}
