/*
 * Exposes animation playback of a parent Mobilizer to callers and COM clients by delegating
 * selection, loading, playing, pausing, stopping and seeking to the Mobilizer's AnimationManager
 * and its Player. Player state and time changes arrive from an EventHub once
 * RegisterForEventNotification has been called. The private handlers turn those changes into the
 * controller's own Started, Paused, Stopped and TimeChanged events. While the Mobilizer's task
 * manager is in the Started state, the public PlayAnimation, Play, Stop and Pause calls return
 * without doing anything. PlayDynamicAnimation swaps in a temporary key frame set, and the Stopped
 * handler later puts the previous set back and runs the caller's callback.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Mobilizer.Animations;
using RallaLia.PKM.Mobilizer.API.Tasks;

namespace RallaLia.PKM.Mobilizer.API.Animation
{
    /// <summary>
    /// ComSourceInterfaces exposes the events below to COM clients through IAnimationEvents, and
    /// ClassInterfaceType.None means COM clients see only the interfaces the class implements.
    /// </summary>
    [ComSourceInterfaces(typeof(IAnimationEvents))]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("003AFB2C-5D04-4eda-821F-76D2D9F25EF8")]
    public class AnimationController : IAnimationController, IDisposable
    {
        private const string PREFIX = "rallaliaAnim";
        private const string NAMESPACE_URI = "urn:rallalia:pkm:extension:animation";
        private const string ANIMATION_XML_NAME = "animations";

        /// <summary>
        /// Raised from PlayerStateChangedHandler when the player reports Playing, carrying the
        /// playback time read at that moment.
        /// </summary>
        public event AnimationPlayedDelegate AnimationPlaybackStarted;

        public event AnimationPausedDelegate AnimationPlaybackPaused;

        public event AnimationStoppedDelegate AnimationPlaybackStopped;

        public event AnimationTimeChangedDelegate AnimationTimeChanged;

        /// <summary>
        /// Raised by Play before rendering is suspended and before the player starts, always with a
        /// zero start time whatever the current playback position is.
        /// </summary>
        public event AnimationPlayedDelegate AnimationPlaybackStarting;

        /// <summary>
        /// Every access checks that a parent is set, so once Dispose has cleared m_ParentMobilizer,
        /// any member that goes through this property fails its precondition.
        /// </summary>
        internal AnimationManager AnimationManager
        {
            get
            {
                Precondition.Check(m_ParentMobilizer != null,"AnimationController's parent mobilizer is not yet initialized.");
                return m_ParentMobilizer.AnimationManager;
            }
        }

        internal IKnowledgeObjectContext Context
        {
            get
            {
                Precondition.Check(m_ParentMobilizer != null && m_ParentMobilizer.KnowledgeObjectContext != null,"Context not initialized.");

                return m_ParentMobilizer.KnowledgeObjectContext;
            }
        }

        /// <summary>
        /// True from a Stop() call until the Stopped notification has been handled.
        /// AnimationPlaybackStopped handlers can therefore tell a Stop() call apart from any other
        /// cause of the stop.
        /// </summary>
        internal bool ExplicitStop
        {
            get { return m_ExplicitStop; }
        }

        internal string XmlNamespacePrefix
        {
            get { return PREFIX; }
        }

        internal string XmlNamespaceUri
        {
            get { return NAMESPACE_URI; }
        }

        /// <summary>
        /// The precondition holds once the constructor has run, because the constructor maps PREFIX
        /// before doing anything else.
        /// </summary>
        [Browsable(false)]
        internal XmlNamespaceManager XmlNamespaces
        {
            get
            {
                Precondition.Check(m_XmlNamespaceManager.HasNamespace(PREFIX),"XmlNamespaces for the AnimationController failed to set.");
                return m_XmlNamespaceManager;
            }
        }

        [Browsable(false)]
        public string CurrentAnimationID
        {
            get { return AnimationManager.ActiveAnimationID; }
            // Setting the ID loads that animation and shows its first key frame through
            // LoadAnimation, which does not check whether a task is playing.
            set	{ LoadAnimation(value, true); }
        }

        [Browsable(false)]
        public ArrayList AnimationIDs
        {
            // Returns a new list built from the keys, so changes to it do not reach the manager's
            // collection.
            get	{ return new ArrayList(AnimationManager.AvailableAnimations.Keys); }
        }

        [Browsable(false)]
        public TimeSpan CurrentPlaybackTime
        {
            get { return AnimationManager.Player.CurrentTime; }
            // Seeking: a playing animation is stopped first, then the player's time is set and the
            // interpolated frame for that time is drawn.
            set
            {
                // Only the Playing state triggers a stop, so a paused animation stays paused at
                // the new time. While a task is playing, Stop returns early and the time changes
                // under a running player.
                if (AnimationPlaying)
                {
                    this.Stop();
                }

                AnimationManager.Player.CurrentTime = value;
                AnimationManager.Player.ShowInterpolatedFrame(value);
            }
        }

        [Browsable(false)]
        public int CurrentPlaybackSeconds
        {
            // Truncates toward zero, so 2.9 seconds reads as 2, and the setter accepts whole
            // seconds only.
            get { return (int) CurrentPlaybackTime.TotalSeconds; }
            set	{ CurrentPlaybackTime = TimeSpan.FromSeconds(value); }
        }

        [Browsable(false)]
        public IAnimationProperties CurrentAnimation
        {
            get { return GetAnimationProperties(CurrentAnimationID); }
        }

        [Browsable(false)]
        public bool AnimationPlaying
        {
            // Paused counts as not playing here, which is why Pause and the seek setter leave a
            // paused player alone.
            get { return AnimationManager != null && AnimationManager.Player != null && (AnimationManager.Player.CurrentState == PlayerState.Playing); }
        }

        public bool AttachAllBeforePlay
        {
            get { return m_AttachAllBeforePlay; }
            set { m_AttachAllBeforePlay = value; }
        }

        private XmlNamespaceManager m_XmlNamespaceManager = new XmlNamespaceManager(new NameTable());

        /// <summary>
        /// With the default of true, a Play from the Stopped state calls the Mobilizer's AttachAll
        /// before starting.
        /// </summary>
        private bool m_AttachAllBeforePlay = true;

        public AnimationController(Mobilizer parentMobilizer)
        {
            // The namespace is added before the parent check so that XmlNamespaces finds PREFIX
            // registered.
            m_XmlNamespaceManager.AddNamespace(PREFIX, NAMESPACE_URI);

            Precondition.Check(parentMobilizer != null, "Illegal to create AnimationController with a null Mobilizer parent.");

            m_ParentMobilizer = parentMobilizer;
        }

        /// <summary>
        /// Subscribes both handlers to the hub looked up by key. A null key, or a key with no hub,
        /// registers nothing and reports no error.
        /// </summary>
        internal void RegisterForEventNotification(object eventHubKey)
        {
            if (eventHubKey != null)
            {
                EventHub eventHub = EventHubController.Instance[eventHubKey];
                if (eventHub != null)
                {
                    eventHub.RegisterAsListenerForEvent(
                        typeof(RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.PlayerStateChanged),
                        new RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.PlayerStateChanged.Delegate(this.PlayerStateChangedHandler));

                    eventHub.RegisterAsListenerForEvent(
                        typeof(RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.PlayerTimeChanged),
                        new RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.PlayerTimeChanged.Delegate(this.PlayerTimeChangedHandler));
                }
            }

            Postcondition.Check(m_ParentMobilizer != null, "Failed to set ParentMobilizer field.");
        }

        /// <summary>
        /// Mirrors RegisterForEventNotification by removing the same two handlers from the hub
        /// found for the key.
        /// </summary>
        internal void UnregisterForEventNotification(object eventHubKey)
        {
            EventHub eventHub = EventHubController.Instance[eventHubKey];
            if (eventHub != null)
            {
                eventHub.UnRegisterAsListenerForEvent(
                    typeof(RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.PlayerStateChanged),
                    new RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.PlayerStateChanged.Delegate(this.PlayerStateChangedHandler));

                eventHub.UnRegisterAsListenerForEvent(
                    typeof(RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.PlayerTimeChanged),
                    new RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.PlayerTimeChanged.Delegate(this.PlayerTimeChangedHandler));
            }

            Postcondition.Check(m_ParentMobilizer != null, "Failed to set ParentMobilizer field.");
        }

        /// <summary>
        /// Unregisters from the hub named by the manager's own EventHubKey, stops playback, and
        /// then detaches from the parent.
        /// </summary>
        public void Dispose()
        {
            if (AnimationManager != null)
            {
                EventHub eventHub = EventHubController.Instance[AnimationManager.EventHubKey];
                if (eventHub != null)
                {
                    eventHub.UnRegisterAsListenerForEvent(
                        typeof(RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.PlayerStateChanged),
                        new RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.PlayerStateChanged.Delegate(this.PlayerStateChangedHandler));

                    eventHub.UnRegisterAsListenerForEvent(
                        typeof(RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.PlayerTimeChanged),
                        new RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.PlayerTimeChanged.Delegate(this.PlayerTimeChangedHandler));
                }

                AnimationManager.Stop();
            }

            m_ParentMobilizer = null;
        }

        /// <summary>
        /// Makes animationID the active animation and loads its key frames. If showStartFrame is
        /// true, key frame 0 is drawn so the view shows the animation's opening pose without
        /// playing.
        /// </summary>
        internal void LoadAnimation(string animationID, bool showStartFrame)
        {
            Precondition.ObjectNotNull(AnimationManager, "AnimationManager");
            Precondition.ObjectNotNull(AnimationManager.Player, "AnimationManager.Player");

            SetCurrentAnimation(animationID);
            // A null ID fails here, because the active ID must be set after SetCurrentAnimation.
            Invariant.ObjectNotNull(AnimationManager.ActiveAnimationID, "AnimationManager.ActiveAnimationID");

            // Runs after SetCurrentAnimation so that the load works on the newly active animation.
            AnimationManager.Player.Engine.LoadCurrentAnimationKeyFrames();

            if(showStartFrame)
            {
                AnimationManager.Player.ShowKeyFrame(0);
            }
        }

        /// <summary>
        /// The task check comes before LoadAnimation, so nothing is loaded while a task plays.
        /// LoadAnimation skips drawing the start frame because Play starts playback right after.
        /// </summary>
        public void PlayAnimation(string animationID)
        {
            Precondition.ObjectNotNull(AnimationManager, "AnimationManager");
            Precondition.ObjectNotNull(AnimationManager.Player, "AnimationManager.Player");
            if (IsTaskPlaying)
            {
                return;
            }

            LoadAnimation(animationID, false);

            this.Play();
        }

        /// <summary>
        /// Starts or resumes the active animation, raising AnimationPlaybackStarting first. The
        /// attach step and the player start are bracketed by SuspendRender and ResumeRender.
        /// </summary>
        public void Play()
        {
            Precondition.Check(m_ParentMobilizer != null && m_ParentMobilizer.AnimationManager != null, "AnimationController's AnimationManager is not yet initialized.");

            if (IsTaskPlaying)
            {
                return;
            }

            Invariant.ObjectNotNull(AnimationManager.ActiveAnimationID, "AnimationManager.ActiveAnimationID");

            // Key frames are reloaded on every Play, including a resume from Paused.
            AnimationManager.Player.Engine.LoadCurrentAnimationKeyFrames();

            if (AnimationPlaybackStarting != null)
            {
                AnimationPlaybackStarting(
                    this,
                    new AnimationPlaybackStartedEventArguments(TimeSpan.Zero));
            }

            m_ParentMobilizer.UserInterfaceController.SuspendRender();
            // AttachAll runs only from Stopped. Resuming from Paused skips it, as does
            // AttachAllBeforePlay being false.
            if (AttachAllBeforePlay && (AnimationManager.Player.CurrentState == PlayerState.Stopped))
            {
                m_ParentMobilizer.AttachAll();
            }

            AnimationManager.Play();
            m_ParentMobilizer.UserInterfaceController.ResumeRender();
        }

        public void Stop()
        {
            Precondition.Check(m_ParentMobilizer != null && m_ParentMobilizer.AnimationManager != null, "AnimationController's AnimationManager is not yet initialized.");
            Precondition.ObjectNotNull(AnimationManager.Player, "AnimationManager.Player");

            if (IsTaskPlaying)
            {
                return;
            }

            // A player that is already stopped is left alone, and m_ExplicitStop stays false.
            if ((AnimationManager.Player.CurrentState == PlayerState.Playing) || (AnimationManager.Player.CurrentState == PlayerState.Paused))
            {
                // Fails if a previous Stop() was never followed by a Stopped notification to reset
                // the flag.
                Invariant.Check(!m_ExplicitStop,"Member m_ExplicitStop not reset.");
                // Set before AnimationManager.Stop so that the flag is already true when the
                // Stopped handler runs and reads it, and then resets it.
                m_ExplicitStop = true;
                AnimationManager.Stop();
            }
        }

        public void Pause()
        {
            Precondition.Check(m_ParentMobilizer != null && m_ParentMobilizer.AnimationManager != null, "AnimationController's AnimationManager is not yet initialized.");

            if (IsTaskPlaying)
            {
                return;
            }

            if (AnimationPlaying)
            {
                AnimationManager.Pause();
            }
        }

        /// <summary>
        /// Returns null for an ID with no key frame dictionary, rather than letting the
        /// AnimationProperties constructor fail its precondition.
        /// </summary>
        public IAnimationProperties GetAnimationProperties(string animationID)
        {
            if (!AnimationManager.KeyFrameDictionaries.ContainsKey(animationID))
            {
                return null;
            }

            return new AnimationProperties(animationID, AnimationManager, m_ParentMobilizer.KnowledgeObjectContext);
        }

        public void SetCurrentAnimation(string animationID)
        {
            Precondition.ObjectNotNull(AnimationManager, "AnimationManager");
            AnimationManager.ActiveAnimationID = animationID;
        }

        /// <summary>
        /// True while the Mobilizer's task manager reports Started; false if there is no parent or
        /// no task manager.
        /// </summary>
        private bool IsTaskPlaying
        {
            get { return ((m_ParentMobilizer != null) && (m_ParentMobilizer.TaskManager != null) && (m_ParentMobilizer.TaskManager.State == TaskControllerState.Started)); }
        }

        /// <summary>
        /// Translates player state changes into the controller's events; states other than the
        /// three handled are ignored.
        /// </summary>
        private void PlayerStateChangedHandler(object sender, RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.PlayerStateChanged.Arguments arguments)
        {
            switch (arguments.ValueObject.NewState)
            {
                case PlayerState.Playing:
                    if (AnimationPlaybackStarted != null)
                    {
                        AnimationPlaybackStarted(
                            this, 
                            new AnimationPlaybackStartedEventArguments(this.CurrentPlaybackTime));
                    }
                    break;
                case PlayerState.Paused:
                    if (AnimationPlaybackPaused != null)
                    {
                        AnimationPlaybackPaused(
                            this, 
                            new AnimationPlaybackPausedEventArguments(this.CurrentPlaybackTime));
                    }
                    break;
                case PlayerState.Stopped:
                    // Copies the dynamic-animation state and clears the callback field before
                    // raising the event. A later stop therefore cannot run the same callback
                    // twice, and a callback stored by an event handler is not wiped.
                    IKeyFrameDictionary previousSelectedAnimation = m_PreviousSelectedAnimation;
                    InPlaceAnimationPlaybackStopped callback = m_InPlaceAnimationPlaybackStoppedCallback;
                    m_InPlaceAnimationPlaybackStoppedCallback = null;
                    if (AnimationPlaybackStopped != null)
                    {
                        AnimationPlaybackStopped(
                            this, 
                            new AnimationPlaybackStoppedEventArguments(this.CurrentPlaybackTime));
                    }
                    // Reset only after the Stopped event, so that handlers still see ExplicitStop
                    // as set by Stop().
                    m_ExplicitStop = false;

                    CleanupAfterStop(callback,previousSelectedAnimation);
                    break;
            }
        }

        /// <summary>
        /// Does nothing after an ordinary animation stops. After a dynamic animation stops, it
        /// restores the key frame dictionary saved by PlayDynamicAnimation on the player's engine
        /// and on the active configuration's AnimationManager, then calls the callback.
        /// </summary>
        private void CleanupAfterStop(
            InPlaceAnimationPlaybackStopped inPlaceAnimationPlaybackStoppedCallback,
            IKeyFrameDictionary previousSelectedAnimation)
        {
            if (inPlaceAnimationPlaybackStoppedCallback == null)
            {
                return;
            }

            AnimationManager.Player.Engine.CurrentKeyFrameDictionary = previousSelectedAnimation;
            m_ParentMobilizer.KnowledgeObjectContext.ActiveConfiguration.AnimationManager.CurrentKeyFrameDictionary = previousSelectedAnimation;
            // The callback runs last so it sees the restored key frame dictionary.
            inPlaceAnimationPlaybackStoppedCallback();
        }

        /// <summary>
        /// Forwards the player's new time unchanged to AnimationTimeChanged subscribers.
        /// </summary>
        private void PlayerTimeChangedHandler(object sender, RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.PlayerTimeChanged.Arguments arguments)
        {
            if (AnimationTimeChanged != null)
            {
                AnimationTimeChanged(
                    this, 
                    new AnimationTimeChangedEventArguments(arguments.ValueObject.NewTime));
            }
        }

        /// <summary>
        /// Set by the constructor and cleared by Dispose; most members reach the AnimationManager
        /// through it.
        /// </summary>
        private Mobilizer m_ParentMobilizer = null;

        private bool m_ExplicitStop = false;
        /// <summary>
        /// Key frame dictionary that was current before PlayDynamicAnimation replaced it; restored
        /// by CleanupAfterStop.
        /// </summary>
        private IKeyFrameDictionary m_PreviousSelectedAnimation = null;
        /// <summary>
        /// Non-null only between PlayDynamicAnimation and the next Stopped notification.
        /// </summary>
        private InPlaceAnimationPlaybackStopped m_InPlaceAnimationPlaybackStoppedCallback = null;

        public delegate void AnimationPlayedDelegate(object sender, AnimationPlaybackStartedEventArguments argument);
        public delegate void AnimationPausedDelegate(object sender, AnimationPlaybackPausedEventArguments argument);
        public delegate void AnimationStoppedDelegate(object sender, AnimationPlaybackStoppedEventArguments argument);
        public delegate void AnimationTimeChangedDelegate(object sender, AnimationTimeChangedEventArguments argument);

        internal delegate void InPlaceAnimationPlaybackStopped();

        /// <summary>
        /// Plays a temporary key frame set in place of the current one by calling
        /// AnimationManager.Play directly. That skips the task check, the Starting event, AttachAll
        /// and render suspension that Play() performs. The current dictionary is saved first so
        /// CleanupAfterStop can restore it when the player reports Stopped.
        /// </summary>
        internal void PlayDynamicAnimation(IKeyFrameDictionary dynamicAnimation, InPlaceAnimationPlaybackStopped callback)
        {
            Precondition.ArgumentNotNull(dynamicAnimation,"dynamicAnimation");
            Precondition.ArgumentNotNull(callback,"callback");

            Invariant.ObjectNotNull(AnimationManager,"AnimationManager");

            m_PreviousSelectedAnimation = AnimationManager.Player.Engine.CurrentKeyFrameDictionary;
            m_InPlaceAnimationPlaybackStoppedCallback = callback;
            AnimationManager.Player.Engine.CurrentKeyFrameDictionary = dynamicAnimation;
            this.AnimationManager.Play();
        }
    }
}
