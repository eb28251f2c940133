/*
 * Gives animation-related undoable commands shared helpers that edit one key-frame dictionary and
 * announce each edit through the context's event hub. The dictionary is fixed in the constructor
 * and can be replaced through Animation. EventHub resolves the hub from the context on every
 * access and requires that one exists. The batch helpers AddKeyFrames and UpdateKeyFrames wrap
 * their per-frame work in LockDisplay and UnlockDisplay, with the unlock in a finally block. The
 * single-frame helpers change the dictionary or raise an event and then call InformUpdate, while
 * DeleteKeyFrames only raises DeleteKeyFrame and clears the selected time spans.
 */
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.UndoRedo;
using System;
using System.Collections.Generic;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework;

namespace RallaLia.PKM.UndoRedo
{
    public abstract class BaseUndoableAnimationInteraction : BaseUndoableInteraction
    {
        private IKeyFrameDictionary m_Animation;

        protected BaseUndoableAnimationInteraction(
            IKnowledgeObjectContext context,
            IKeyFrameDictionary animation) :
            base(context)
        {
            // A null animation is rejected here and in the setter, so the private field is
            // non-null for the object's lifetime.
            Precondition.ArgumentNotNull(animation, "animation");
            this.m_Animation = animation;
        }

        protected EventHub EventHub
        {
            get
            {
                Precondition.ObjectNotNull(this.m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
                // The hub is looked up by key on each access rather than cached. A missing hub
                // fails the invariant instead of being skipped.
                EventHub eventHub= EventHubController.Instance[this.m_KnowledgeObjectContext.EventHubKey];
                Invariant.ObjectNotNull(eventHub, "eventHub");
                return eventHub;
            }
        }

        protected IKeyFrameDictionary Animation
        {
            get
            {
                return m_Animation;
            }
            set
            {
                Precondition.ArgumentNotNull(value, "value");
                m_Animation = value;
            }
        }

        protected bool AnimationExists
        {
            get
            {
                Precondition.ObjectNotNull(this.m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
                // True while the active configuration's animation manager still holds a dictionary
                // with this animation's ID. Only the ID is compared, not the instance.
                return this.m_KnowledgeObjectContext.ActiveConfiguration.AnimationManager.KeyFrameDictionaries.ContainsKey(this.Animation.ID);
            }
        }

        protected void AddKeyFrame(IKeyFrame keyFrame)
        {
            Precondition.ArgumentNotNull(keyFrame, "keyFrame");
            Precondition.ArgumentNotNull(m_Animation, "m_Animation");
            // Duplicate times are rejected before anything changes: adding a frame at 00:00:02
            // when the dictionary already has one at 00:00:02 fails here.
            Precondition.Check(!this.m_Animation.Contains(keyFrame.Time), "Animation must not contain already contain a frame at the given time.");
            this.m_Animation.Add(keyFrame.Time, keyFrame);
            // The as-cast yields null for an IKeyFrameDictionary that is not a KeyFrameDictionary,
            // and the event then carries a null dictionary.
            KeyFrameDictionary keyFrameDictionary = this.m_Animation as KeyFrameDictionary;
            KeyFrameCreated.Arguments e = new KeyFrameCreated.Arguments(new KeyFrameCreated.Arguments.Values(keyFrameDictionary, keyFrame.Time));
            this.EventHub.Events[typeof(KeyFrameCreated)].Invoke(this, e);
            // InformUpdate runs after the event, when the frame is already in the dictionary.
            this.m_Animation.InformUpdate();
        }

        protected void AddKeyFrames(IList<IKeyFrame> keyFrames)
        {
            Precondition.ArgumentNotNull(keyFrames, "keyFrames");
            this.EventHub.Events[typeof(LockDisplay)].Invoke(this, null);
            try
            {
                // The dictionary receives Clone results rather than the caller's instances. If one
                // add fails, the frames added before it remain, and the finally block still
                // unlocks the display.
                foreach (IKeyFrame keyFrame in keyFrames)
                    this.AddKeyFrame(keyFrame.Clone());
            }
            finally
            {
                this.EventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
            }
        }

        protected void DeleteKeyFrames(IList<IKeyFrame> keyFrames)
        {
            Precondition.ArgumentNotNull(keyFrames, "keyFrames");
            Precondition.ArgumentNotNull(m_Animation, "m_Animation");
            // An empty list returns before any event is raised or any selection changes.
            if (keyFrames.Count <= 0)
                return;
            List<TimeSpan> timeSpans = new List<TimeSpan>();
            // Only times the dictionary currently holds are passed on. If none match, the event is
            // still raised with an empty list.
            foreach (IKeyFrame keyFrame in keyFrames)
            {
                if (this.m_Animation.Contains(keyFrame.Time))
                    timeSpans.Add(keyFrame.Time);
            }
            DeleteKeyFrame.Arguments e = new DeleteKeyFrame.Arguments(new DeleteKeyFrame.Arguments.Values(timeSpans));
            // This method removes nothing from m_Animation itself; it only raises DeleteKeyFrame
            // with the collected times.
            this.EventHub.Events[typeof(DeleteKeyFrame)].Invoke(this, e);
            Invariant.ObjectNotNull(this.m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
            Invariant.ObjectNotNull(this.m_KnowledgeObjectContext.ActiveConfiguration, "active configuration");
            Invariant.ObjectNotNull(this.m_KnowledgeObjectContext.ActiveConfiguration.AnimationManager, "animation manager");
            
            // The selected time spans are cleared after the event, whether or not any time
            // matched.
            m_KnowledgeObjectContext.ActiveConfiguration.AnimationManager.SelectedTimeSpans.Clear();
        }

        protected void UpdateKeyFrame(TimeSpan time, IKeyFrame toFrame)
        {
            Precondition.ArgumentNotNull(time, "time");
            Precondition.ArgumentNotNull(toFrame, "frame");
            Precondition.ArgumentNotNull(m_Animation, "m_Animation");
            Precondition.ObjectNotNull(this.m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
            // Invoke runs first, so BuildCommands on the stored frame at time sees whatever state
            // Invoke leaves in the context. The stored frame also takes toFrame's AudioPath.
            // Animation[time] is read twice and must resolve to the frame being updated.
            toFrame.Invoke();
            Animation[time].BuildCommands(this.m_KnowledgeObjectContext, true);
            Animation[time].AudioPath = toFrame.AudioPath;
            this.EventHub.Events[typeof(KeyFrameUpdated)].Invoke(this, new KeyFrameUpdated.Arguments(new KeyFrameUpdated.Arguments.Values(time)));
            this.m_Animation.InformUpdate();
        }

        protected void UpdateKeyFrames(IList<TimeSpan> frameTimes, IList<IKeyFrame> toFrameStates)
        {
            Precondition.ArgumentNotNull(frameTimes, "frameTimes");
            Precondition.ArgumentNotNull(toFrameStates, "toFrameStates");
            // Times and frames are paired by index: with times [t1, t2] and frames [f1, f2], t1
            // gets f1 and t2 gets f2. Unequal counts fail before the display is locked.
            Precondition.Check(frameTimes.Count == toFrameStates.Count, "Number of timespans must be equal to number of frames.");
            this.EventHub.Events[typeof(LockDisplay)].Invoke(this, null);
            try
            {
                for (int index = 0; index < frameTimes.Count; ++index)
                    this.UpdateKeyFrame(frameTimes[index], toFrameStates[index]);
            }
            finally
            {
                this.EventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
            }
        }

        protected void SwitchToAnimation()
        {
            Precondition.ArgumentNotNull(m_Animation, "m_Animation");
            Precondition.ObjectNotNull(this.m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
            // Returns early when this dictionary is already current, so no selection events fire
            // when nothing would change.
            if (this.m_KnowledgeObjectContext.ActiveConfiguration.AnimationManager.CurrentKeyFrameDictionary == this.m_Animation)
                return;

            KeyFrameDictionary keyframeDictionary = this.m_Animation as KeyFrameDictionary;
            // SelectAnimation is raised before AnimationSelected, and both carry the same
            // dictionary, which is null if the as-cast fails.
            this.EventHub.Events[typeof(SelectAnimation)].Invoke(this, new SelectAnimation.Arguments(new SelectAnimation.Arguments.Values(keyframeDictionary)));
            this.EventHub.Events[typeof(AnimationSelected)].Invoke(this, new AnimationSelected.Arguments(new AnimationSelected.Arguments.Values(keyframeDictionary)));
        }
    }
}
