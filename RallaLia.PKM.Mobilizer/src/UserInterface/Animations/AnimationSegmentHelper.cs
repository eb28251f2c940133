using System;
using System.Collections.Generic;
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Mobilizer.Animations;

namespace RallaLia.PKM.Mobilizer.UserInterface.Animations
{
    /// <summary>
    /// Helper class for manipulating animation segments.
    /// </summary>
    internal static class AnimationSegmentHelper
    {
        #region Private Internal Data Members
        // We make the animation time travel to the previous segment only when the animation
        // has been running for at least this amount of time.
        private const double PreviousAnimationSegmentToleranceMs = 1000;
        #endregion Private Internal Data Members

        #region Public Internal Static Methods
        /// <summary>
        /// Goes to the previous segment in current animation if available;
        /// otherwise seeks to the beginning of the animation.
        /// </summary>
        /// <param name="animationManager">Animation manager.</param>
        /// <param name="resetAnimationState">Method to invoke to reset animation state
        /// after newly position has been set.</param>
        public static void ProcessPreviousSegmentRequest(AnimationManager animationManager, MethodInvoker resetAnimationState)
        {
            // Assumes Segments enumerates in ascending time, because the search stops at the first
            // start later than the current time.
            Precondition.ArgumentNotNull(animationManager, "animationManager");
            Precondition.ArgumentNotNull(resetAnimationState, "resetAnimationState");

            IReadonlyDictionary<string, IKeyFrameDictionary> keyFrameDictionaries = animationManager.KeyFrameDictionaries;

            // An empty or unknown active ID, or a null entry, makes this a no-op. From here on,
            // Player is assumed to be non-null.
            if (!keyFrameDictionaries.ContainsKey(animationManager.ActiveAnimationID) ||
                keyFrameDictionaries[animationManager.ActiveAnimationID] == null)
            {
                return;
            }

            TimeSpan currentTime = animationManager.Player.CurrentTime;

            IKeyFrameDictionary keyFrameDictionary = keyFrameDictionaries[animationManager.ActiveAnimationID];
            IDictionary<TimeSpan, string> segments = keyFrameDictionary.Segments;

            if (null == segments)
            {
                return;
            }

            // Find previous and current segments around current animation time.
            TimeSpan? previousSegmentTimeStamp = null;
            TimeSpan? currentSegmentTimeStamp = null;
            // With segments at 0s, 10s and 20s and the time at 15s, this finds previous = 0s and
            // current = 10s. A start equal to the current time counts as current.
            foreach (KeyValuePair<TimeSpan, string> segment in segments)
            {
                if (segment.Key > currentTime)
                {
                    break;
                }

                previousSegmentTimeStamp = currentSegmentTimeStamp;
                currentSegmentTimeStamp = segment.Key;
            }

            LoadAnimationIfNecessary(animationManager);

            // Check and reset the current segment state and restart the animation state if needed.
            if (currentSegmentTimeStamp.HasValue)
            {
                // Continuing the example, playing at 15s jumps to 10s, while playing at 10.8s
                // jumps to 0s. With no earlier segment the target is zero.
                if (ShouldMoveToPreviousSegment(currentTime, currentSegmentTimeStamp.Value, animationManager))
                {
                    // Move back to previous segment.
                    MoveToTimeWhileRetainingPlayingState
                        (animationManager, previousSegmentTimeStamp.HasValue ? previousSegmentTimeStamp.Value : TimeSpan.Zero, resetAnimationState);
                }
                else
                {
                    // Move back to beginning of current segment.
                    MoveToTimeWhileRetainingPlayingState
                        (animationManager, currentSegmentTimeStamp.Value, resetAnimationState);
                }
            }
            else
            {
                // Move back to beginning of animation.
                MoveToTimeWhileRetainingPlayingState(animationManager, TimeSpan.Zero, resetAnimationState);
            }
        }

        /// <summary>
        /// Moves to the next segment in current animation if available;
        /// otherwise seeks to the end of the animation.
        /// </summary>
        /// <param name="animationManager">Animation manager.</param>
        /// <param name="resetAnimationState">Method to invoke to reset animation state
        /// after newly position has been set.</param>
        public static void ProcessNextSegmentRequest(AnimationManager animationManager, MethodInvoker resetAnimationState)
        {
            Precondition.ArgumentNotNull(animationManager, "animationManager");
            Precondition.ArgumentNotNull(resetAnimationState, "resetAnimationState");

            IReadonlyDictionary<string, IKeyFrameDictionary> keyFrameDictionaries = animationManager.KeyFrameDictionaries;

            if (!keyFrameDictionaries.ContainsKey(animationManager.ActiveAnimationID) ||
                keyFrameDictionaries[animationManager.ActiveAnimationID] == null)
            {
                return;
            }

            TimeSpan currentTime = animationManager.Player.CurrentTime;

            IKeyFrameDictionary keyFrameDictionary = keyFrameDictionaries[animationManager.ActiveAnimationID];
            IDictionary<TimeSpan, string> segments = keyFrameDictionary.Segments;

            if (null == segments)
            {
                return;
            }

            // Make sure we are not in initialized state in which case key frame loading does not work.
            LoadAnimationIfNecessary(animationManager);

            // Find out the next segment.
            TimeSpan? nextSegmentTimeStamp = null;
            // The first start strictly after the current time wins, so sitting exactly on a start
            // moves to the one after it. If there is no later segment, the target is the last key
            // frame's time, which assumes the dictionary has at least one key frame.
            foreach (KeyValuePair<TimeSpan, string> segment in segments)
            {
                if (segment.Key > currentTime)
                {
                    nextSegmentTimeStamp = segment.Key;
                    break;
                }
            }

            // Move to next segment.
            MoveToTimeWhileRetainingPlayingState
                (animationManager, nextSegmentTimeStamp.HasValue ? nextSegmentTimeStamp.Value : keyFrameDictionary[keyFrameDictionary.Count - 1].Time, resetAnimationState);
        }

        /// <summary>
        /// Seeks to specified animation time while retaining the current playing state.
        /// </summary>
        /// <param name="animationManager">Animation manager.</param>
        /// <param name="time">Animation time to seek to.</param>
        /// <param name="resetAnimationState">Method to invoke to reset animation state
        /// after newly position has been set.</param>
        public static void MoveToTimeWhileRetainingPlayingState(AnimationManager animationManager, TimeSpan time, MethodInvoker resetAnimationState)
        {
            // Callers must have selected an animation. Player is dereferenced without a null
            // check.
            Precondition.ArgumentNotNull(animationManager, "animationManager");
            Precondition.ArgumentNotNull(resetAnimationState, "resetAnimationState");
            Precondition.Check(!String.IsNullOrEmpty(animationManager.ActiveAnimationID), "No active animation");

            // During seeking disable any callout acknowledgements until it has been reached to avoid showing
            // callout as we are seeking through it.
            animationManager.Player.EnableCalloutAcknowledgement = false;

            // Retain the current playing state.
            bool wasPlaying = animationManager.Player.CurrentState == PlayerState.Playing;

            // The playing state is captured before the Pause below. Play runs after the finally
            // block, so it is skipped if seeking throws.
            try
            {
                LoadAnimationIfNecessary(animationManager);

                // Reset camera state.
                resetAnimationState();

                // A stopped player is left stopped so the seek does not leave it paused. Any other
                // state is paused so that the seek renders a still frame.
                if (PlayerState.Stopped != animationManager.Player.CurrentState)
                {
                    // If the player is not in ready state pause player to easily move to the key and render it.
                    animationManager.Player.Pause();
                }

                // Seek to time.
                animationManager.Player.CurrentTime = time;

                // Show key frame.
                animationManager.Player.ShowKeyInterpolatedFrame(animationManager.Player.CurrentTime);
            }
            finally
            {
                // Always set back to true, whatever the value was before the seek.
                animationManager.Player.EnableCalloutAcknowledgement = true;
            }

            // Play if the player was playing prior.
            if (wasPlaying)
            {
                // The seek itself never starts playback. Only a player that was playing before is
                // restarted.
                animationManager.Player.Play();
            }
        }

        /// <summary>
        /// Loads the current animation key frames unless the player is playing.
        /// </summary>
        /// <param name="animationManager">Animation manager</param>
        private static void LoadAnimationIfNecessary(AnimationManager animationManager)
        {
            // Retain whether we were playing.
            bool wasPlaying = animationManager.Player.CurrentState == PlayerState.Playing;

            // Ensure animation is loaded when not playing going to next/previous clip.
            // Loading animation key frames does not really work when player is playing.
            if (!wasPlaying &&
                0 == animationManager.Player.Engine.CurrentKeyFrameDictionary.Count)
            {
                // Loads only when the player is not playing and the current dictionary has no key
                // frames yet. That makes the repeated calls in one request inexpensive.
                animationManager.Player.Engine.LoadCurrentAnimationKeyFrames();
            }
        }

        /// <summary>
        /// Determines whether to move to previous segment.
        /// </summary>
        /// <param name="currentTime">Current animation time.</param>
        /// <param name="currentSegmentTime">Current segment animation time.</param>
        /// <param name="animationManager">Animation manager.</param>
        /// <returns>true if previous segement should be played; false otherwise.</returns>
        private static bool ShouldMoveToPreviousSegment(TimeSpan currentTime, TimeSpan currentSegmentTime, AnimationManager animationManager)
        {
            // Sitting exactly on a segment start always moves to the previous segment, whatever
            // the player state.
            if (currentTime == currentSegmentTime)
            {
                return true;
            }

            // If the animation is not playing there is no need to check timing.
            if (PlayerState.Playing != animationManager.Player.CurrentState)
            {
                // When paused or stopped, a request goes to the start of the current segment,
                // however close it is.
                return false;
            }

            // The bound is inclusive. Playing at 10.8s, or exactly 11.0s, with a segment at 10s
            // moves to the previous segment; 11.1s does not.
            return Math.Abs(currentTime.TotalMilliseconds - currentSegmentTime.TotalMilliseconds) <= PreviousAnimationSegmentToleranceMs;
        }
        #endregion Public Internal Static Methods
    }
}
