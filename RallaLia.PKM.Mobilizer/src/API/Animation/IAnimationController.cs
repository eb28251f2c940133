/*
 * Declares the dual COM interface through which clients drive animation playback. Clients pick the
 * current animation by ID, read or set the playback position as a TimeSpan or in whole seconds,
 * and play, pause or stop. Its events reuse delegate types nested in AnimationController, so that
 * class has to keep those delegate names.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace RallaLia.PKM.Mobilizer.API.Animation
{
    /// <summary>
    /// The automation interface of AnimationController: the members COM and plug-in clients reach through it.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAnimationController
    {
        event AnimationController.AnimationPlayedDelegate AnimationPlaybackStarted;
        event AnimationController.AnimationPausedDelegate AnimationPlaybackPaused;
        event AnimationController.AnimationStoppedDelegate AnimationPlaybackStopped;
        event AnimationController.AnimationTimeChangedDelegate AnimationTimeChanged;
        /// <summary>
        /// AnimationPlaybackStarting takes the same delegate type as AnimationPlaybackStarted, so a
        /// handler written for one fits the other.
        /// </summary>
        event AnimationController.AnimationPlayedDelegate AnimationPlaybackStarting;
        string CurrentAnimationID { get; set; }
        ArrayList AnimationIDs { get; }
        TimeSpan CurrentPlaybackTime { get; set; }
        int CurrentPlaybackSeconds { get; set; }
        IAnimationProperties CurrentAnimation { get; }
        bool AnimationPlaying { get; }
        bool AttachAllBeforePlay { get; set; }
        void PlayAnimation(string animationID);
        void Play();
        void Stop();
        void Pause();
        IAnimationProperties GetAnimationProperties(string animationID);
        void SetCurrentAnimation(string animationID);
    }
}
