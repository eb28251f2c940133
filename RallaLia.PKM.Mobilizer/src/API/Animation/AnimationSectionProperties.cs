/*
 * Pairs a named section of an animation with its start time, built by AnimationProperties from
 * each segment; Time reports seconds as a double, so 1500 ms reads as 1.5.
 */
using System;

namespace RallaLia.PKM.Mobilizer.API.Animation
{
    public class AnimationSectionProperties : IAnimationSectionProperties
    {
        public double Time
        {
            get { return (m_Time.TotalMilliseconds / 1000.0); }
        }

        public string Name
        {
            get { return m_Name; }
        }

        private TimeSpan m_Time;
        private string m_Name;

        public AnimationSectionProperties(TimeSpan time, string name)
        {
            m_Time = time;
            m_Name = name;
        }
    }
}
