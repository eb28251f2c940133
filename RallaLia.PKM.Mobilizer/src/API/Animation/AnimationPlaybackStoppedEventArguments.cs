/*
 * Carries the playback time read when the player reported Stopped to AnimationPlaybackStopped
 * handlers; the constructor replaces the field's zero default.
 */
using System;
using System.Runtime.InteropServices;

namespace RallaLia.PKM.Mobilizer.API.Animation
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class AnimationPlaybackStoppedEventArguments
    {
        internal AnimationPlaybackStoppedEventArguments(TimeSpan stopTime)
        {
            m_StopTime = stopTime;
        }

        public TimeSpan StopTime
        {
            get { return m_StopTime; }
        }

        private TimeSpan m_StopTime = TimeSpan.Zero;
    }
}
