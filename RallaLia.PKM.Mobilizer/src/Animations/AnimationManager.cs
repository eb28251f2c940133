/*
 * AnimationManager wraps an IAnimationManager so the UI can pick an animation by ID, drive its
 * player and listen to plain .NET events. Selecting an animation through ActiveAnimationID stops
 * playback, sets the engine's current key frame dictionary and publishes SelectAnimation on the
 * event hub found under the stored key. Play, Pause, Stop and Resume reach the player only when
 * IsPlayerAvailable holds. The constructor registers handlers for PlayerStateChanged,
 * PlayerTimeChanged and AnimationsLoaded on that hub, and those handlers re-raise them as the
 * events below. Dispose unregisters the handlers and drops the wrapped manager, after which Pause,
 * Stop and Resume do nothing.
 */
using System;
using System.Collections;
using System.Xml;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;
using RallaLia.PKM.Mobilizer.Animations.UserInterface;
using RallaLia.PKM.Mobilizer.UserInterface.Animations;

namespace RallaLia.PKM.Mobilizer.Animations
{
    /// <summary>
    /// Wraps an <see cref="IAnimationManager"/> and exposes playback operations and events.
    /// </summary>
    internal class AnimationManager
    {
        #region Events
        /// <summary>
        /// Raised only by StartAnimationControllerPlay, never by a player state change.
        /// </summary>
        public event EventHandler AnimationControllerPlayStarting;

        /// <summary>
        /// Raised from OnPlayerStateChanged when the player's state changes to Playing.
        /// </summary>
        public event EventHandler AnimationPlayStarted;

        public event EventHandler AnimationPaused;

        /// <summary>
        /// Raised when the state becomes Stopped from any state other than Ready, and then followed
        /// by a ProgressChanged reset to zero.
        /// </summary>
        public event EventHandler AnimationStopped;

        /// <summary>
        /// Raised both by RefreshAnimations and by an AnimationsLoaded hub notification that
        /// carries a value.
        /// </summary>
        public event EventHandler AnimationListChanged;

        /// <summary>
        /// Receives the current playback time and the total length; the length comes from
        /// AnimationLength, so it is zero while no player is available.
        /// </summary>
        public event ProgressChangedHandler ProgressChanged;
        #endregion

        #region Fields
        /// <summary>
        /// Set once by the constructor and set to null by Dispose; Player and IsPlayerAvailable
        /// check it for null.
        /// </summary>
        private IAnimationManager m_AnimationManager;
        /// <summary>
        /// Key into EventHubController.Instance; the same key is used to register, unregister and
        /// publish, so all three reach the same hub.
        /// </summary>
        private object m_EventHubKey;
        #endregion

        #region Properties

        /// <summary>
        /// Builds a new ID-to-Name Hashtable on every read and includes hidden animations, unlike
        /// AnimationBindingDataSource.
        /// </summary>
        public virtual Hashtable AvailableAnimations
        {
            get
            {
                return (GetAvailableAnimations());
            }
        }

        public virtual string ActiveAnimationID
        {
            get
            {
                Invariant.ObjectNotNull(m_AnimationManager, "m_AnimationManager");

                // An empty string means no animation is selected; Play and the segment helpers
                // test for it.
                if (m_AnimationManager.Engine.CurrentKeyFrameDictionary != null)
                {
                    return (m_AnimationManager.Engine.CurrentKeyFrameDictionary.ID);
                }
                else
                {
                    return (string.Empty);
                }
            }
            set
            {
                // Reselecting the current ID does nothing. An unknown ID still stops playback but
                // keeps the old selection and raises no event: with "A" active, setting "B" that
                // is not loaded stops "A" and leaves "A" selected.
                if (value != ActiveAnimationID)
                {
                    //stop current , if any, animation
                    Stop();

                    //assign new animation
                    if (m_AnimationManager.KeyFrameDictionaries.ContainsKey(value))
                    {
                        m_AnimationManager.Engine.CurrentKeyFrameDictionary = (RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine.KeyFrameDictionary)m_AnimationManager.KeyFrameDictionaries[value];

                        //fire event that the active animation has changed
                        RallaLia.PKM.Events.EventHub eventHub = RallaLia.PKM.Events.EventHubController.Instance[EventHubKey];

                        if (eventHub != null)
                        {
                            // ActiveAnimationID is read again here and now returns the newly
                            // assigned ID, so the event carries the new dictionary.
                            RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.SelectAnimation.Arguments.Values values = new RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.SelectAnimation.Arguments.Values((RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine.KeyFrameDictionary)m_AnimationManager.KeyFrameDictionaries[ActiveAnimationID]);
                            RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.SelectAnimation.Arguments arguments = new RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.SelectAnimation.Arguments(values);

                            // Only published when a hub is registered under EventHubKey; without
                            // one the selection still changes silently.
                            eventHub.Events[typeof(RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.SelectAnimation)].Invoke(this, arguments);
                        }
                    }
                }
            }
        }

        public virtual TimeSpan AnimationLength
        {
            get
            {
                // Zero is returned when nothing is selected or the player is missing, not only
                // when the animation is empty.
                if (IsPlayerAvailable())
                {
                    return Player.Duration;
                }
                else
                {
                    return (TimeSpan.Zero);
                }
            }
        }

        public virtual ArrayList AnimationBindingDataSource
        {
            get
            {
                // Lists only non-hidden animations as AnimationBindingData items, capacity sized
                // for all of them.
                ArrayList animationSequenceNames = new ArrayList(m_AnimationManager.KeyFrameDictionaries.Count);

                foreach (IKeyFrameDictionary keyFrameDictionary in m_AnimationManager.KeyFrameDictionaries.Values)
                {
                    if (!keyFrameDictionary.IsHidden)
                    {
                        string animationId = keyFrameDictionary.ID;
                        string animationName = keyFrameDictionary.Name;

                        // Order is looked up through KeyFrameDictionaries by the same ID, which is
                        // the wrapped manager's collection.
                        AnimationBindingData animationBindingData = new AnimationBindingData(animationId, animationName, KeyFrameDictionaries[animationId].Order);

                        animationSequenceNames.Add(animationBindingData);
                    }
                }

                // ArrayList.Sort uses the IComparable ordering of AnimationBindingData, which
                // receives the animation's Order value.
                animationSequenceNames.Sort();
                return (animationSequenceNames);
            }
        }

        public IPlayer Player
        {
            get
            {
                // Returns null after Dispose, so callers must handle a missing player.
                if (m_AnimationManager == null)
                {
                    return null;
                }

                return m_AnimationManager.Player;
            }
        }

        /// <summary>
        /// Returns the key of the event hub that should be used to register for
        /// the events this control taps into.
        /// </summary>
        public object EventHubKey
        {
            get
            {
                return m_EventHubKey;
            }
        }

        /// <summary>
        /// Returns a read-only version of the <see cref="IKeyFrameDictionary"/> instances
        /// known to the <see cref="IAnimationManager"/> that this wrapper wraps.
        /// </summary>
        public IReadonlyDictionary<string, IKeyFrameDictionary> KeyFrameDictionaries
        {
            get
            {
                return m_AnimationManager.KeyFrameDictionaries;
            }
        }

        /// <summary>
        /// Returns the animations as an <see cref="XmlDocument"/>.
        /// </summary>
        public XmlDocument AnimationXML
        {
            get
            {
                return m_AnimationManager.AnimationXML;
            }
        }
        #endregion

        #region Container

        public AnimationManager(object eventHubKey, IAnimationManager animationManager)
        {
            // The hub itself need not exist yet; if none is registered under the key, no listeners
            // attach and the hub-driven events never fire.
            Precondition.ArgumentNotNull(eventHubKey, "event hub key");
            Precondition.ArgumentNotNull(animationManager, "animationManager");

            m_AnimationManager = animationManager;
            m_EventHubKey = eventHubKey;

            // Handlers are live as soon as construction ends; Dispose is the matching call that
            // removes them.
            RegisterForEvents();
        }

        #endregion

        #region Actions
        public virtual void Play()
        {
            // Does nothing when no animation is selected or the player is not available.
            if (ActiveAnimationID != string.Empty)
            {
                if (IsPlayerAvailable())
                {
                    Player.Play();
                }
            }
        }

        public virtual void Play(string animationID)
        {
            // If the ID is unknown the setter still stops playback, so the previously selected
            // animation is restarted from the beginning instead.
            ActiveAnimationID = animationID;
            Play();
        }

        public virtual void Pause()
        {
            if (IsPlayerAvailable())
            {
                Player.Pause();
            }
        }

        public virtual void Stop()
        {
            if (IsPlayerAvailable())
            {
                m_AnimationManager.Player.Stop();
                // Rewinding after stopping makes the next Play start at zero rather than at the
                // stop point.
                m_AnimationManager.Player.CurrentTime = TimeSpan.Zero;
            }
        }

        public virtual void Resume(AnimationState state)
        {
            if (IsPlayerAvailable())
            {
                // A saved state whose animation is no longer loaded is ignored entirely, with no
                // progress callback.
                if (m_AnimationManager.KeyFrameDictionaries.ContainsKey(state.AnimationID))
                {
                    // This will reset the animation engine so that it will not have any existing keyframe
                    // cache (if any) after the next line is executed.
                    Player.Stop();
                    
                    // Restore the current animation.
                    ActiveAnimationID = state.AnimationID;
                    
                    // Move the player to the last acquired playback time.
                    Player.CurrentTime = state.PlaybackTime;

                    // At time zero the player is left stopped at the start and only the progress
                    // callback fires; a positive time pauses, loads key frames and renders the
                    // frame for that time.
                    if (state.PlaybackTime.TotalSeconds > 0)
                    {
                        // Pause the player to cause the camera to become positioned at the resumed
                        // state.  We need to go through the Pause operation rather than just loading
                        // the frames for the camera since the player will advance immediately if it
                        // is set to playing.
                        Player.Pause();

                        //make sure animation engine is loaded
                        m_AnimationManager.Player.Engine.LoadCurrentAnimationKeyFrames();

                        // Show the current key frame for the resume time so that the UI is updated.
                        m_AnimationManager.Player.ShowKeyInterpolatedFrame(m_AnimationManager.Player.CurrentTime);
                    }

                    // Make sure the ProgressChanged callback gets fired.
                    OnPlayerTimeChanged(this, new RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.PlayerTimeChanged.Arguments(new PlayerTimeChanged.Arguments.Values(state.PlaybackTime, TimeSpan.Zero, Player.CurrentState)));
                }
            }
        }

        /// <summary>
        /// Unregistering needs only EventHubKey, and nulling the manager afterwards makes Player
        /// return null and IsPlayerAvailable false.
        /// </summary>
        public void Dispose()
        {
            UnRegisterForEvents();
            m_AnimationManager = null;
        }

        /// <summary>
        /// Lets callers force list subscribers to rebuild without waiting for an AnimationsLoaded
        /// notification.
        /// </summary>
        public void RefreshAnimations()
        {
            if (AnimationListChanged != null)
            {
                AnimationListChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises AnimationControllerPlayStarting; it does not start the player itself.
        /// </summary>
        internal void StartAnimationControllerPlay()
        {
            if (null != AnimationControllerPlayStarting)
            {
                AnimationControllerPlayStarting(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Ignores notifications with no value and those whose old and new states are equal; states
        /// other than Stopped, Playing and Paused raise nothing.
        /// </summary>
        protected virtual void OnPlayerStateChanged(object sender, RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.PlayerStateChanged.Arguments arguments)
        {
            if (arguments.ValueObject != null)
            {
                if (arguments.ValueObject.OldState != arguments.ValueObject.NewState)
                {
                    switch (arguments.ValueObject.NewState)
                    {
                        case PlayerState.Stopped:
                            // A Ready-to-Stopped change raises nothing. The progress reset sits
                            // inside this branch, so it only happens when AnimationStopped has a
                            // subscriber.
                            if ((AnimationStopped != null) && (arguments.ValueObject.OldState != PlayerState.Ready))
                            {
                                AnimationStopped(this, new EventArgs());
                                if (ProgressChanged != null)
                                {
                                    ProgressChanged(TimeSpan.Zero, AnimationLength);
                                }
                            }
                            break;

                        case PlayerState.Playing:
                            if (AnimationPlayStarted != null)
                            {
                                AnimationPlayStarted(this, new EventArgs());
                            }
                            break;

                        case PlayerState.Paused:
                            if (AnimationPaused != null)
                            {
                                AnimationPaused(this, new EventArgs());
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Resume calls this directly with arguments it builds, so subscribers see the restored
        /// time even when the player raised no time change.
        /// </summary>
        protected void OnPlayerTimeChanged(object sender, PlayerTimeChanged.Arguments arguments)
        {
            if (arguments.ValueObject != null)
            {
                if (ProgressChanged != null)
                {
                    ProgressChanged(arguments.ValueObject.NewTime, AnimationLength);
                }
            }
        }

        /// <summary>
        /// Only the presence of a value is checked; its contents are not read.
        /// </summary>
        protected void OnAnimationsLoaded(object sender, RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.AnimationsLoaded.Arguments arguments)
        {
            if (arguments.ValueObject != null)
            {
                if (AnimationListChanged != null)
                {
                    AnimationListChanged(this, new EventArgs());
                }
            }
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// All four links must be non-null, so until an animation is selected Pause, Stop and
        /// Resume do nothing even if a player exists.
        /// </summary>
        private bool IsPlayerAvailable()
        {
            return m_AnimationManager != null &&
                        m_AnimationManager.Engine != null &&
                        m_AnimationManager.Engine.CurrentKeyFrameDictionary != null &&
                        m_AnimationManager.Player != null;

        }

        /// <summary>
        /// Keys come from a dictionary and are unique, so Hashtable.Add cannot meet a duplicate
        /// here.
        /// </summary>
        private Hashtable GetAvailableAnimations()
        {
            Hashtable animationLookup = new Hashtable(m_AnimationManager.KeyFrameDictionaries.Count);

            foreach (string id in m_AnimationManager.KeyFrameDictionaries.Keys)
            {
                animationLookup.Add(id, m_AnimationManager.KeyFrameDictionaries[id].Name);
            }

            return (animationLookup);
        }

        /// <summary>
        /// The hub is looked up by key at call time; a hub registered later under the same key will
        /// not receive these listeners.
        /// </summary>
        private void RegisterForEvents()
        {
            RallaLia.PKM.Events.EventHub eventHub = RallaLia.PKM.Events.EventHubController.Instance[EventHubKey];
            if (eventHub != null)
            {
                eventHub.RegisterAsListenerForEvent(
                        typeof(RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.PlayerStateChanged),
                        new RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.PlayerStateChanged.Delegate(OnPlayerStateChanged));
                eventHub.RegisterAsListenerForEvent(
                        typeof(RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.PlayerTimeChanged),
                        new RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.PlayerTimeChanged.Delegate(OnPlayerTimeChanged));
                eventHub.RegisterAsListenerForEvent(
                        typeof(RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.AnimationsLoaded),
                        new RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.AnimationsLoaded.Delegate(OnAnimationsLoaded));
            }
        }

        /// <summary>
        /// Mirrors RegisterForEvents for the same three event types and handler methods, so every
        /// listener added at construction has a matching removal.
        /// </summary>
        private void UnRegisterForEvents()
        {
            RallaLia.PKM.Events.EventHub eventHub = RallaLia.PKM.Events.EventHubController.Instance[EventHubKey];
            if (eventHub != null)
            {
                eventHub.UnRegisterAsListenerForEvent(
                        typeof(RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.PlayerStateChanged),
                        new RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.PlayerStateChanged.Delegate(OnPlayerStateChanged));
                eventHub.UnRegisterAsListenerForEvent(
                        typeof(RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.PlayerTimeChanged),
                        new RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.PlayerTimeChanged.Delegate(OnPlayerTimeChanged));
                eventHub.UnRegisterAsListenerForEvent(
                        typeof(RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.AnimationsLoaded),
                        new RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.AnimationsLoaded.Delegate(OnAnimationsLoaded));
            }
        }

        #endregion
    }
}
