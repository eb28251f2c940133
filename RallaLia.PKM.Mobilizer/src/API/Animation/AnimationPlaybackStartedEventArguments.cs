/*
 * Carries a start time: zero for AnimationPlaybackStarting, and the player's time on entering
 * Playing for AnimationPlaybackStarted.
 */
using System;
using System.Runtime.InteropServices;

namespace RallaLia.PKM.Mobilizer.API.Animation
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class AnimationPlaybackStartedEventArguments
    {
        internal AnimationPlaybackStartedEventArguments(TimeSpan startTime)
        {
            m_StartTime = startTime;
        }

        public TimeSpan StartTime
        {
            get { return m_StartTime; }
        }

        private TimeSpan m_StartTime;
    }
}
