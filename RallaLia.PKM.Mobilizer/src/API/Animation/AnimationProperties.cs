/*
 * Gives a read-only view of one animation's key frame dictionary, looked up once by ID from the
 * AnimationManager when the object is built. The knowledge object context is kept alongside it so
 * that frames can be handed out as AnimationKeyFrameProperties. Name, count, duration and the
 * other scalar properties read the dictionary on each access, while the list properties build
 * fresh wrapper objects on every call. Frames can be fetched by index, by a time rounded to
 * 0.2-second steps, or as an interpolated frame computed by the active configuration's engine.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.PKM.Mobilizer.Animations;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Mobilizer.API.Animation
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("88E6B1CC-554C-4e92-B119-134CC28B97AE")]
    public class AnimationProperties : IAnimationProperties
    {
        public string AnimationName
        {
            get
            {
                Precondition.ObjectNotNull(m_AnimationInfo,"m_AnimationInfo");
                return m_AnimationInfo.Name;
            }
        }

        public int FrameCount
        {
            get
            {
                Precondition.ObjectNotNull(m_AnimationInfo,"m_AnimationInfo");
                return m_AnimationInfo.Count;
            }
        }

        public TimeSpan Duration
        {
            get
            {
                Precondition.ObjectNotNull(m_AnimationInfo,"m_AnimationInfo");

                // Duration is the time of the last key frame, which the animation's length keeps
                // also while its key frames are not loaded (before a first play).
                return m_AnimationInfo.Length;
            }
        }

        public int DurationInSeconds
        {
            // Truncates toward zero, so a 12.8-second animation reports 12.
            get { return (int) Duration.TotalSeconds; }
        }

        public string AnimationID
        {
            get
            {
                Precondition.ObjectNotNull(m_AnimationInfo,"m_AnimationInfo");
                return m_AnimationInfo.ID;
            }
        }

        public string Description
        {
            get
            {
                Precondition.ObjectNotNull(m_AnimationInfo,"m_AnimationInfo");
                return m_AnimationInfo.Description;
            }
        }

        public string Author
        {
            get
            {
                Precondition.ObjectNotNull(m_AnimationInfo,"m_AnimationInfo");
                return m_AnimationInfo.Author;
            }
        }

        public bool IsHidden
        {
            get { return m_AnimationInfo.IsHidden; }
        }

        /// <summary>
        /// Builds a new list on every access, giving each wrapper the frame's position in the
        /// dictionary as its index.
        /// </summary>
        public ArrayList KeyFrames
        {
            get
            {
                Precondition.ObjectNotNull(m_AnimationInfo,"m_AnimationInfo");
                Precondition.ObjectNotNull(m_KnowledgeObjectContext,"m_AnimationInfo");

                ArrayList frames = new ArrayList(m_AnimationInfo.Count);
				
                for(int i=0; i < m_AnimationInfo.Count; i++)
                {
                    IKeyFrame frame = m_AnimationInfo[i];
                    frames.Add(new AnimationKeyFrameProperties(i,frame,m_KnowledgeObjectContext));
                }
                return frames;
            }
        }

        public bool HasAudio
        {
            get
            {
                Precondition.ObjectNotNull(m_AnimationInfo,"m_AnimationInfo");
                return m_AnimationInfo.HasAudio;
            }
        }

        public ArrayList AnimationSections
        {
            get
            {
                // Each segment pairs a start time with a name and becomes one
                // AnimationSectionProperties, in the dictionary's enumeration order.
                ArrayList sections = new ArrayList(m_AnimationInfo.Segments.Count);

                foreach (System.Collections.Generic.KeyValuePair<TimeSpan, string> namedSection in m_AnimationInfo.Segments)
                {
                    sections.Add(new AnimationSectionProperties(namedSection.Key, namedSection.Value));
                }

                return sections;
            }
        }   

        private readonly IKeyFrameDictionary m_AnimationInfo;
        private readonly IKnowledgeObjectContext m_KnowledgeObjectContext;

        /// <summary>
        /// The ID must name a known dictionary or the precondition fails; GetAnimationProperties
        /// checks this first and returns null instead.
        /// </summary>
        internal AnimationProperties(string animationID, AnimationManager animationManager, IKnowledgeObjectContext knowledgeObjectContext)
        {
            Precondition.ArgumentNotEmpty(animationID,"animationID");
            Precondition.ArgumentNotNull(animationManager,"animationManager");
            Precondition.Check(animationManager.KeyFrameDictionaries.ContainsKey(animationID),"Unknown animation");
            Precondition.ArgumentNotNull(knowledgeObjectContext,"knowledgeObjectContext");

            m_AnimationInfo = animationManager.KeyFrameDictionaries[animationID];
            m_KnowledgeObjectContext = knowledgeObjectContext;

            Postcondition.ObjectNotNull(m_AnimationInfo,"m_AnimationInfo");
        }

        // Only returns frames at .2 second increments.
        public AnimationKeyFrameProperties GetKeyFrameByTime(double timeInSeconds)
        {
            // Puts the requested time and each frame's time on the same 0.2-second grid and
            // returns the first frame that matches. For example, 1.33 s and a frame at 1.38 s both
            // map to 14. The scan ends at the first frame past the target, so it relies on frames
            // being in ascending time order.
            int normalizedTestTime = RoundToNearestFrameTime(timeInSeconds);

            for (int i = 0; i < m_AnimationInfo.Count; i++)
            {
                int normalizedFrameTime = RoundToNearestFrameTime(m_AnimationInfo[i].Time.TotalMilliseconds/1000);

                if (normalizedFrameTime == normalizedTestTime)
                {
                    return new AnimationKeyFrameProperties(i, m_AnimationInfo[i], m_KnowledgeObjectContext);
                }

                if (normalizedFrameTime > normalizedTestTime)
                {
                    return null;
                }
            }

            return null;
        }

        public AnimationKeyFrameProperties GetKeyFrameByIndex(int index)
        {
            Precondition.ObjectNotNull(m_AnimationInfo,"m_AnimationInfo");
            Precondition.ObjectNotNull(m_KnowledgeObjectContext,"m_KnowledgeObjectContext");

            // Out-of-range indexes, negatives included, yield null rather than an exception.
            if (index < 0 ||
                index >= m_AnimationInfo.Count)
            {
                return null;
            }

            return new AnimationKeyFrameProperties(index, m_AnimationInfo[index], m_KnowledgeObjectContext);
        }

        public AnimationKeyFrameProperties GetTransitionalKeyFrameByTime(double seconds)
        {
            // The engine takes milliseconds. The returned frame is not a stored key frame, which
            // is why the wrapper gets index -1.
            IKeyFrame frame = m_KnowledgeObjectContext.ActiveConfiguration.AnimationManager.Engine.FindInterpolatedFrame(seconds * 1000.0);
            return (frame == null) ? null : new AnimationKeyFrameProperties(-1,frame,m_KnowledgeObjectContext);
        }

        /// <summary>
        /// Returns the time in tenths of a second, snapped to even values, which is a 0.2-second
        /// grid. For example, 1.25 × 5 = 6.25 rounds to 6, and 6 × 2 gives 12, meaning 1.2 s.
        /// Math.Round sends exact halves to the even neighbour.
        /// </summary>
        private int RoundToNearestFrameTime(double timeInSeconds)
        {
            double secondsInSixes = timeInSeconds * 5;
            int roundSecondsInSixes = (int) Math.Round(secondsInSixes);

            return roundSecondsInSixes * 2;
        }
    }
}
