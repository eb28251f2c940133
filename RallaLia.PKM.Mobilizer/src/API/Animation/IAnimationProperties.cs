/*
 * Declares the read-only dual COM view of one animation. It covers the animation's identity and
 * descriptive text, and its length as a frame count, a TimeSpan and whole seconds. Key frames and
 * sections come as untyped ArrayLists.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace RallaLia.PKM.Mobilizer.API.Animation
{
    /// <summary>
    /// The automation interface of AnimationProperties: the members COM and plug-in clients reach through it.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAnimationProperties
    {
        string AnimationName { get; }
        int FrameCount { get; }
        TimeSpan Duration { get; }
        int DurationInSeconds { get; }
        string AnimationID { get; }
        string Description { get; }
        string Author { get; }
        bool IsHidden { get; }
        ArrayList KeyFrames { get; }
        bool HasAudio { get; }
        ArrayList AnimationSections { get; }
        /// <summary>
        /// These lookups return the concrete AnimationKeyFrameProperties class rather than
        /// IAnimationKeyFrameProperties.
        /// </summary>
        AnimationKeyFrameProperties GetKeyFrameByTime(double timeInSeconds);
        AnimationKeyFrameProperties GetKeyFrameByIndex(int index);
        AnimationKeyFrameProperties GetTransitionalKeyFrameByTime(double seconds);
    }
}
