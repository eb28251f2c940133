/*
 * Carries the playback time at which the player reported Paused to AnimationPlaybackPaused
 * handlers; only code in this assembly can create it.
 */
using System;
using System.Runtime.InteropServices;

namespace RallaLia.PKM.Mobilizer.API.Animation
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class AnimationPlaybackPausedEventArguments
    {
        internal AnimationPlaybackPausedEventArguments(TimeSpan pauseTime)
        {
            m_PauseTime = pauseTime;
        }

        public TimeSpan PauseTime
        {
            get { return m_PauseTime; }
        }

        private TimeSpan m_PauseTime;
    }
}
