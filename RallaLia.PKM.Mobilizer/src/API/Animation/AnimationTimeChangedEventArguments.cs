/*
 * Carries the player's new time from each PlayerTimeChanged notification to AnimationTimeChanged
 * handlers; unlike the other argument classes, its constructor is public.
 */
using System;
using System.Runtime.InteropServices;

namespace RallaLia.PKM.Mobilizer.API.Animation
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class AnimationTimeChangedEventArguments
    {
        public AnimationTimeChangedEventArguments(TimeSpan currentTime)
        {
            this.m_CurrentTime = currentTime;
        }

        public TimeSpan CurrentTime
        {
            get { return m_CurrentTime; }
        }

        private TimeSpan m_CurrentTime;
    }
}
