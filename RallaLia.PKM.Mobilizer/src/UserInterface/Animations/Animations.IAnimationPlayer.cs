/*
 * An animation player control raises play, pause and stop events and events for the start and end
 * of a scan. It receives its AnimationManager from the caller and takes a write-only
 * task-in-progress flag.
 */
using System;
using RallaLia.PKM.Mobilizer.Animations;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Mobilizer.UserInterface.Animations
{
    internal interface IAnimationPlayerControl
    {
		event System.EventHandler PlayAnimation;
		event System.EventHandler PauseAnimation;
		event System.EventHandler StopAnimation;
		event System.EventHandler BeginAnimationScan;
		event System.EventHandler EndAnimationScan;

        void SetAnimationManager(AnimationManager manager);
        bool IsTaskInProgress { set;}
    }
}
