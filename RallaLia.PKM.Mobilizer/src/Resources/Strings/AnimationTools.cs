/*
 * Supplies the fixed English labels for the animation controls (play, pause, stop, progress
 * indicator and selector). Each label is held as a constant and read through a static get-only
 * property. Nothing is looked up or computed, so every call returns the same string.
 */
using System;

namespace RallaLia.PKM.Mobilizer.Resources.Strings
{
    class AnimationTools
    {
        private const string PLAY = "Play";
        private const string PAUSE = "Pause";
        private const string STOP = "Stop";
        private const string PROGRESS_INDICATOR = "Animation Progress Indicator";
        private const string ANIMATION_SELECTOR = "Animation Selector";

        public static string Play
        {
            get { return Strings.AnimationTools.PLAY; }
        }
        public static string Pause
        {
            get { return Strings.AnimationTools.PAUSE; }
        }
        public static string Stop
        {
            get { return Strings.AnimationTools.STOP; }
        }
        public static string ProgressIndicator
        {
            get { return Strings.AnimationTools.PROGRESS_INDICATOR; }
        }
        public static string AnimationSelector
        {
            get { return Strings.AnimationTools.ANIMATION_SELECTOR; }
        }
    }
}
