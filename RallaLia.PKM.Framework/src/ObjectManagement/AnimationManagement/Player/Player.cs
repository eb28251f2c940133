namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Player
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Windows.Forms;

    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.Events;
    using RallaLia.PKM.Framework.Events;
    using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
    using RallaLia.Extensibility.KnowledgeObject;
    using RallaLia.Extensibility.KnowledgeObject.Animations;
    using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;

    using RallaLia.PKM.N3DServices.Utilities;

    #endregion Using Directives

    /// <summary>
    /// Class that will handle playback of animation aspects
    /// </summary>
    public class Player : SimpleEventAwareBase, IPlayer
    {
        /// <summary>
        /// If we are playing an animation, create more
        /// responsiveness by calling Application.DoEvents so we
        /// don't make the user wait for all the ticks they have queued
        /// (ex. right click context menu)
        /// </summary>
        private const int FRAMES_BETWEEN_DO_EVENTS = 3;
        /// <summary>
        /// In an attempt to enhance WYSIWYG between playback and final
        /// test, a constant will be used to determine the amount of
        /// time to wait in milliseconds between ticks.
        /// </summary>
        private const int MILLISECONDS_PER_FRAME = 16;

        /// <summary>
        /// This covers every bit describing the active tool. Playback saves and restores them
        /// together so invoked frames cannot leave a different tool selected.
        /// </summary>
        private const KnowledgeObjectContextState TOOL_STATES =
            KnowledgeObjectContextState.Tools | 
            KnowledgeObjectContextState.IsToolActive |
            KnowledgeObjectContextState.IsToolAvailable;

        #region Event Handlers

        /// <summary>
        /// Event handler that is triggered whenever this object's
        /// state changes.
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// Event handler that is triggered when playback is about to start.
        /// </summary>
        public event EventHandler PlaybackStarting;

        #endregion
        
        #region Private Members

        /// <summary>
        /// Determines when a tick is being handled and will not accept
        /// another until this is false.
        /// </summary>
        private bool m_HandlingTick;
        /// <summary>
        /// To create more responsiveness, when a new tick is processed
        /// at certain intervals, the Application.DoEvents method is called.
        /// This variable keeps track of the frames since the last time
        /// that method was invoked.
        /// </summary>
        private int m_FramesSinceDoEvents = 0;
        /// <summary>
        /// Timer class that will let the player know when to
        /// progress.
        /// </summary>
        private Timer m_Timer = new Timer();
        /// <summary>
        /// Animation frame the player is representing
        /// </summary>
        private IEngine m_Engine;
        /// <summary>
        /// Keeps track of the knowledge object context.
        /// </summary>
        private IKnowledgeObjectContext m_Context;
        /// <summary>
        /// Stores the selection style independent of engine changes.
        /// </summary>
        private SelectionStyle m_SelectionStyle;
        /// <summary>
        /// Tracks the animation playback current time
        /// </summary>
        private TimeSpan m_CurrentTime;
        /// <summary>
        /// Tracks the animation playback start time
        /// </summary>
        private TimeSpan m_StartTime = new TimeSpan(0);
        /// <summary>
        /// Tracks the current state of the player
        /// </summary>
        private PlayerState m_State = PlayerState.Unknown;

        private KnowledgeObjectContextState m_CurrentTool;

        private double m_OriginalMaximumZoom;
        private double m_OriginalMinimumZoom;

        #region Callout Acknowledgement Members

        /// <summary>
        /// This flag identifies whether the keyframe that has been frozen due to
        /// callout acknowledgement is still pending. The flag is true normally
        /// once callouts are acknowledged.
        /// </summary>
        private bool m_PendingCalloutAcknowledgement = false;
        /// <summary>
        /// This value will hold the time of the pending keyframe when callouts are
        /// still pending acknowledgement.
        /// </summary>
        private TimeSpan m_PendingCalloutKeyframeTime = TimeSpan.MinValue;
        /// <summary>
        /// This flag enables/disables the confirmation of a keyframe's callouts when
        /// a keyframe is reached during playback. The default value of this flag is true.
        /// </summary>
        private bool m_EnableCalloutAcknowledgement = true;
        /// <summary>
        /// This flag can be used to temporarily enable/disable constraint
        /// movements generated by a tween frame.
        /// </summary>
        private bool m_IsConstraintMovementEnabled = false;

        #endregion

        /// <summary>
        /// Currently used to specify the ending time to allow playback
        /// only until a certain point is reached
        /// </summary>
        private Nullable<TimeSpan> m_EndTime = null;
        #endregion Private

        #region Constructor

        /// <summary>
        /// Constructor used to initialize this object
        /// </summary>
        /// <param name="engine">Engine that will be attached to this object</param>
        /// <param name="context">The context that this player resides in.</param>
        /// <param name="eventHubKey">Key for event notification registration</param>
        public Player (IEngine engine, IKnowledgeObjectContext context, object eventHubKey)
        {
            this.RegisterForEventNotification (eventHubKey);
            m_State = PlayerState.Unknown;
            m_CurrentTime = TimeSpan.Zero;
            // 16 ms per tick gives about 62 frames per second. Frame time comes from the wall
            // clock, not from counting ticks.
            m_Timer.Interval = MILLISECONDS_PER_FRAME;
            m_Timer.Tick += new EventHandler (Timer_Tick);
            m_Engine = engine;
            RegisterEngineEvents();
            m_Context = context;
            m_State = PlayerState.Stopped;
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Method that will activate the playback of this animation
        /// worker class.
        /// </summary>
        public void Play ()
        {
            if (m_State != PlayerState.Playing)
            {
                // Make sure the current animation key frame dictionary is always up to date with the current animation.
                m_Engine.LoadCurrentAnimationKeyFrames ();

                // These two checks require a non-null engine with a loaded, non-empty keyframe
                // dictionary before any UI state is changed.
                AssertEngineValidity ();
                Invariant.Check (m_Engine.CurrentKeyFrameDictionary.Count>0, "The current animation key frames have not been loaded.");

                this.OnPlaybackStarting();

                // Controls are disabled for playback and re-enabled in Stop and Pause.
                EventHubController.Instance[this.EventHubKey].Events[typeof(ToggleAllControls)].Invoke (this, new ToggleAllControls.Arguments (new ToggleAllControls.Arguments.Values (false)));

                // Save off any current selection style independent of the engine.
                m_SelectionStyle = m_Context.SelectionController.SelectionStyle;
                // Selection is ignored during playback so clicks cannot change the selection. The
                // saved style is restored by Stop and Pause.
                m_Context.SelectionController.SelectionStyle = SelectionStyle.Ignore;

                EventHub eventHub = EventHubController.Instance[this.EventHubKey];
                Invariant.ObjectNotNull (eventHub, "hub");
                // The display stays locked through all setup and is unlocked in the finally block
                // at the end.
                eventHub.Events[typeof(LockDisplay)].Invoke (this, null);

                try
                {
                // Save off current state
                PlayerState previousState = m_State;
                // Set new state
                m_State = PlayerState.Playing;

                // Allow actors to redraw.
                m_Context.PrimaryCanvas.RedrawChildrenOnInvalidate = false;

                // Make sure time is within bounds
                if (m_CurrentTime.TotalMilliseconds < 0 ||
                    m_CurrentTime > Duration)
                {
                    m_CurrentTime = TimeSpan.Zero;
                }

                // Disable zoom limits to prevent camera jumps.
                DisableZoomLimits();

                // The tool bits are kept so Stop and Pause can restore the tool that playback
                // frames may switch.
                m_CurrentTool = m_Context.CurrentState & TOOL_STATES;
                // The current frame is shown before any selected time span overrides
                // m_CurrentTime. This means the first frame drawn is the old time, not the span
                // start.
                ShowKeyInterpolatedFrame (m_CurrentTime);

                // Check selected time span
                int selectedTimeSpanCount = m_Context.ActiveConfiguration.AnimationManager.SelectedTimeSpans.Count;
                // Only setup start and end time when running at the same time in the beginning and isn't a callout acknowledgement scenario
                if (previousState == PlayerState.Stopped && selectedTimeSpanCount > 1)
                {
                    // Take the start time as the onset time
                    m_CurrentTime = m_Context.ActiveConfiguration.AnimationManager.SelectedTimeSpans[0];
                    // Take the end time
                    m_EndTime = m_Context.ActiveConfiguration.AnimationManager.SelectedTimeSpans[selectedTimeSpanCount-1];
                }

                // Proper processing of audio files upon startup
                m_Engine.CurrentSoundManager.DetermineActionAtCurrentTime (m_CurrentTime, m_Engine.CurrentKeyFrameDictionary);

                // A null result here, meaning no keyframe at exactly this time, simply skips
                // callout handling.
                KeyFrame keyframe = m_Engine.CurrentKeyFrameDictionary[m_CurrentTime] as KeyFrame;
                // While an acknowledgement is pending, the timer is not started.
                // CompleteCalloutAcknowledgement starts it once the callouts are confirmed.
                if (!m_PendingCalloutAcknowledgement)
                {
                    // Check if there are callouts that need to be acknowledged at the 
                    // current time. If there are then stop the animation playback until
                    // those callouts are acknowledged, just like a keyframe.
                    if (keyframe != null && keyframe.HasAcknowledgeableCallouts && m_EnableCalloutAcknowledgement)
                    {
                        this.SetupCalloutNotification (keyframe);
                    }
                    else
                    {
                        // Fill the tick positioning
                        m_StartTime = new TimeSpan (DateTime.Now.Ticks - m_CurrentTime.Ticks);
                        m_Timer.Start();
                    }
                }
                else
                {
                    // If there are no pending callouts, then are there any 
                    // callouts that need to be hidden? This will happen since
                    // ShowKeyInterpolatedFrame does not hide callouts that
                    // need to be acknowledged.
                    if (keyframe != null && keyframe.HasAcknowledgeableCallouts && m_EnableCalloutAcknowledgement)
                        HideAcknowledgedCallouts (keyframe);
                }

                OnPlayerStateChanged();
                eventHub.Events[typeof(PlayerStateChanged)].Invoke (this, new PlayerStateChanged.Arguments (new PlayerStateChanged.Arguments.Values (m_State, previousState)));
                }
                finally
                {
                    eventHub.Events[typeof(UnlockDisplay)].Invoke (this, null);
                }
            }
        }

        /// <summary>
        /// Method that will end the playback of the animation
        /// </summary>
        public void Stop ()
        {
            this.Stop (false);
        }

        /// <summary>
        /// Method that will end the playback of the animation
        /// </summary>
        public void Stop (bool forceCurrentTimeToZero)
        {
            if (m_State != PlayerState.Stopped)
            {
                // Restore the saved off selection style.
                m_Context.SelectionController.SelectionStyle = m_SelectionStyle;

                // Save off current state
                PlayerState previousState = m_State;

                m_Timer.Stop();

                // Stop all the sound within the animation
                m_Engine.CurrentSoundManager.StopAllSound ();

                // If we had pending callouts waiting for acknowledgement, cancel them.
                m_Context.CalloutManager.CancelCalloutAcknowledgement ();
                // The flag is cleared after the cancel, so that an acknowledgement arriving late
                // does not resume a stopped player.
                m_PendingCalloutAcknowledgement = false;

                // Set new state
                m_State = PlayerState.Stopped;
                // Restore the saved tool.
                m_Context.CurrentState = (m_Context.CurrentState & ~TOOL_STATES) | m_CurrentTool;

                // Reset zoom limits to original.
                EnableZoomLimits();

                // Get current time
                TimeSpan currentTime = m_Context.ActiveConfiguration.AnimationManager.Player.CurrentTime;
                // The time is kept unless it has reached the duration or a reset is forced, so
                // stopping at the end rewinds to zero for the next Play.
                m_CurrentTime = (currentTime < this.Duration && !forceCurrentTimeToZero) ? currentTime : TimeSpan.Zero;

                // Reset end time
                m_EndTime = null;

                // Interpret the current frame.
                m_Context.ActiveAttachments.InterpretUsingCurrentLocations();

                EventHubController.Instance[this.EventHubKey].Events[typeof(ToggleAllControls)].Invoke (this, new ToggleAllControls.Arguments (new ToggleAllControls.Arguments.Values (true)));

                EventHub eventHub = EventHubController.Instance[this.EventHubKey];
                Invariant.ObjectNotNull (eventHub, "hub");
                eventHub.Events[typeof(LockDisplay)].Invoke (this, null);

                // The state-changed handlers run inside try/finally so the display lock taken
                // above is always released.
                try
                {
                    eventHub.Events[typeof(PlayerStateChanged)].Invoke (this, new PlayerStateChanged.Arguments (new PlayerStateChanged.Arguments.Values (m_State, previousState)));
                    // Child redraw on invalidate is turned back on only after the state change is
                    // broadcast. Play turns it off for the duration of playback.
                    m_Context.PrimaryCanvas.RedrawChildrenOnInvalidate = true;
                    OnPlayerStateChanged();
                }
                finally
                {
                    eventHub.Events[typeof(UnlockDisplay)].Invoke (this, null);
                }
            }
        }

        /// <summary>
        /// Method that will pause the playback of the animation
        /// </summary>
        public void Pause ()
        {
            // Pause does not cancel a pending callout acknowledgement. If the callouts are
            // acknowledged while paused, the timer stays stopped because of the state check in
            // CompleteCalloutAcknowledgement.
            if (m_State != PlayerState.Paused)
            {
                // Restore the saved off selection style.
                m_Context.SelectionController.SelectionStyle = m_SelectionStyle;

                // Save off current state
                PlayerState previousState = m_State;

                m_Timer.Stop();

                // Pause all sound within the animation
                m_Engine.CurrentSoundManager.PauseAllSound ();

                // Set new state
                m_State = PlayerState.Paused;
                // Restore the saved tool.
                m_Context.CurrentState = (m_Context.CurrentState & ~TOOL_STATES) | m_CurrentTool;

                // Reset zoom limits to original.
                EnableZoomLimits();

                // Interpret the current frame.
                m_Context.ActiveAttachments.InterpretUsingCurrentLocations();

                EventHubController.Instance[this.EventHubKey].Events[typeof(ToggleAllControls)].Invoke (this, new ToggleAllControls.Arguments (new ToggleAllControls.Arguments.Values (true)));

                EventHub eventHub = EventHubController.Instance[this.EventHubKey];
                Invariant.ObjectNotNull (eventHub, "hub");
                eventHub.Events[typeof(PlayerStateChanged)].Invoke (this, new PlayerStateChanged.Arguments (new PlayerStateChanged.Arguments.Values (m_State, previousState)));
                m_Context.PrimaryCanvas.RedrawChildrenOnInvalidate = true;
                OnPlayerStateChanged();
            }
        }

        /// <summary>
        /// Forces update at specific time within current object manager.  If
        /// this time happens to fall in between kay frames, then an interpolated
        /// frame will be calculated.
        /// </summary>
        /// <param name="time"></param>
        public void ShowInterpolatedFrame (TimeSpan time)
        {
            // The time is passed as a double of milliseconds, so sub-millisecond precision in the
            // TimeSpan is not carried into interpolation.
            IKeyFrame interpolated = m_Engine.FindInterpolatedFrame (time.TotalMilliseconds);

            // Invoke the keyframe with constraint movement to get rid of
            // possible clear object constraints problems when current time
            // is withing acknowledement callouts limit
            this.InvokeKeyFrameWithConstraint (interpolated);

            // Only dispose if not added to the KeyFrameDictionary
            if (m_Engine.CurrentKeyFrameDictionary.Contains (interpolated.Time) == false)
            {
                interpolated.Dispose ();
            }
        }

        /// <summary>
        /// Method that will show the specific animation frame within the overall collection of frames
        /// </summary>
        /// <param name="keyFrameIndex">Index into the animation frame that needs to be shown at the current time</param>
        public void ShowKeyFrame (int keyFrameIndex)
        {
            m_CurrentTool = m_Context.CurrentState & TOOL_STATES;
            // A single keyframe invoke can change the tool, so the tool state is captured before
            // the invoke and restored after it.
            IKeyFrame keyframe = m_Engine.CurrentKeyFrameDictionary[keyFrameIndex];
            keyframe.Invoke();
            m_Context.CurrentState = (m_Context.CurrentState & ~TOOL_STATES) | m_CurrentTool;
        }

        /// <summary>
        /// Forces update at specific time within current object manager.  If
        /// this time happens to fall in between kay frames, then an interpolated
        /// frame will be calculated.
        /// </summary>
        /// <param name="time"></param>
        public void ShowKeyInterpolatedFrame (TimeSpan time)
        {
            EventHub eventHub = EventHubController.Instance[this.EventHubKey];
            if (eventHub != null)
            {
                eventHub.Events[typeof(LockDisplay)].Invoke (this, null);

                try
                {
                // A time that precedes every keyframe would give a null or empty enumerator here,
                // so the dictionary is expected to hold a frame at or before every valid time.
                KeyFrameDictionaryEnumerator found = this.Engine.CurrentKeyFrameDictionary.GreatestLowerBound (time) as KeyFrameDictionaryEnumerator;
                // Invoking a keyframe can change the active tool. The tool bits are captured first
                // and written back after the frame.
                m_CurrentTool = m_Context.CurrentState & TOOL_STATES;
                // The lower-bound keyframe is invoked only when the time is strictly past it. When
                // the time sits exactly on a keyframe, ShowInterpolatedFrame invokes that frame
                // itself, so it is not invoked twice.
                if (time.Equals (found.Value.Time) == false) found.Value.Invoke ();
                
                m_Context.CurrentState = (m_Context.CurrentState & ~TOOL_STATES) | m_CurrentTool;

                this.ShowInterpolatedFrame (time);

                // Test the time passed to see if we're after the time of the
                // keyframe we have just shown. If we are, then callouts that are acknowledgeable MUST be hidden
                // so that the user can't act on them. If they can see and move these callouts, then it will
                // in turn move the attachment, and we don't want that. If this is a callout acknowledgement scenario,
                // in which we've frozen at a keyframe, then this method isn't called because the role of this method
                // is to constantly show interpolated frames and it is now frozen at a keyframe. So no processing will
                // be done. However, in the code after the InvokeKeyFrameWithConstraint method is invoked, the
                // acknowledgeable callouts are hidden. So, acknowledgeable callouts are hidden twice in this process
                // which is fine.
                if (time > found.Value.Time)
                    this.HideAcknowledgedCallouts (found.Value);
                }
                finally
                {
                    eventHub.Events[typeof(UnlockDisplay)].Invoke (this, null);
                }
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes this object and all resources associated with it
        /// </summary>
        public override void Dispose ()
        {
            // The timer is stopped and unhooked so that no tick can run against the engine and
            // context nulled below.
            base.Dispose();
            if (m_Timer != null)
            {
                m_Timer.Stop();
                m_Timer.Enabled = false;
                m_Timer.Tick -= new EventHandler (Timer_Tick);
                m_Timer.Dispose();
                m_Timer = null;
            }

	        // Do not need to dispose the engine, it is a reference
            // Need to clean up 
            m_Engine = null;
            m_Context = null;
        }
        #endregion

        #region Set Functions

        /// <summary>
        /// Method that will set the player's playback time
        /// </summary>
        /// <param name="value">Current time at which to have the player set</param>
        /// <param name="fireUpdate">This flag determines whether or not to fire the PlayerTimeChanged event
        /// so the rest of the application can realize to update their states accordingly. If the flag is
        /// set to false then this method should not do any of the processing that needs to be performed
        /// after a PlayerTimeChanged event has been fired.</param>
        public void SetPlayerTime(TimeSpan value, bool fireUpdate)
        {
            TimeSpan oldTime = m_CurrentTime;

            this.AssertEngineValidity ();
            // Times outside zero to Duration throw before the display is locked or any event
            // fires.
            this.AssertTimeValidity (value);
            
            EventHub eventHub = EventHubController.Instance[this.EventHubKey];
            Invariant.ObjectNotNull (eventHub, "hub");
            eventHub.Events[typeof(LockDisplay)].Invoke (this, null);

            try
            {
                // The changing event receives the old time before it is overwritten, and the
                // changed event receives the old and new time after.
                if (fireUpdate)
                    FireChangingPlayerTime (m_CurrentTime, value);

                m_CurrentTime = value;

                if (fireUpdate)
                    FirePlayerTimeChanged (oldTime, m_CurrentTime);
            }
            finally
            {
                eventHub.Events[typeof(UnlockDisplay)].Invoke (this, null);
            }
        }

        #endregion Set Functions

        #endregion Methods

        #region Properties

        /// <summary>
        /// Property that will return the engine for this object,
        /// or set the engine to be used.
        /// </summary>
        public IEngine Engine
        {
            get
            {
                Debug.Assert (m_Engine != null, "Engine is null, unable to return this value");

                return m_Engine;
            }
            set
            {
                Precondition.ArgumentNotNull (value, "Engine");

                if (value == m_Engine) return;
                // The engine cannot be swapped during playback or pause, because the timer and
                // sound manager work against the current engine.
                if (m_State == PlayerState.Playing || m_State == PlayerState.Paused) throw new InvalidOperationException();

                // Events are moved from the old engine to the new one so that only the active
                // engine's animation changes reset this player.
                UnregisterEngineEvents();
                m_Engine = value;
                // This check runs after assignment, so an invalid engine stays assigned when it
                // throws.
                this.AssertEngineValidity();
                RegisterEngineEvents();
                // Reset whenever setting the animation since the new animation probably doesn't need to be played
                m_State = PlayerState.Stopped;
            }
        }

        /// <summary>
        /// Gets the length of the current animation in the animation engine.
        /// This property is read-only.
        /// </summary>
        public TimeSpan Duration
        {
            get
            {
                this.AssertEngineValidity ();
                return m_Engine.CurrentKeyFrameDictionary.Length;
            }
        }

        /// <summary>
        /// Gets or sets the player's playback time.  If setting the playback time, this method will
        /// clear the draw queue and try to force the player to change.
        /// </summary>
        public TimeSpan CurrentTime
        {
            get
            {
                return m_CurrentTime;
            }
            set
            {
                this.SetPlayerTime (value, true);
            }
        }

        /// <summary>
        /// Property that will return the current state of this object
        /// </summary>
        public PlayerState CurrentState
        {
            get
            {
                return m_State;
            }
        }

        /// <summary>
        /// This property controls whether or not actors will
        /// have their constraints and restrictions in the
        /// animation evaluated. This can used to prevent their
        /// movement during tween frames.
        /// NOTE: This property is only used internally.
        /// </summary>
        public bool IsConstraintMovementEnabled
        {
            get
            {
                Invariant.ObjectNotNull (m_Engine, "m_Engine");
                // With no dictionary loaded, constraints report as disabled instead of throwing.
                if (m_Engine.CurrentKeyFrameDictionary == null)
                    return false;

                // Movement constraints apply only between keyframes. Exactly on a keyframe,
                // positions come from the frame itself.
                bool isKeyframe = m_Engine.CurrentKeyFrameDictionary.Contains (m_CurrentTime);
                return m_IsConstraintMovementEnabled && !isKeyframe;
            }
            set
            {
                m_IsConstraintMovementEnabled = value;
            }
        }

        /// <summary>
        /// This property can be used to disable the confirmation of keyframes' callouts
        /// during the playback of an animation. Disabling it while an acknowledgement is
        /// pending cancels that acknowledgement and resumes playback.
        /// </summary>
        public bool EnableCalloutAcknowledgement
        {
            get
            {
                return m_EnableCalloutAcknowledgement;
            }
            set
            {
                m_EnableCalloutAcknowledgement = value;
                // Turning acknowledgement off during a wait cancels the wait and resumes playback
                // immediately.
                if (!m_EnableCalloutAcknowledgement && m_PendingCalloutAcknowledgement)
                {
                    Invariant.ObjectNotNull (m_Context, "m_Context");
                    m_Context.CalloutManager.CancelCalloutAcknowledgement();
                    this.CompleteCalloutAcknowledgement();
                }
            }
        }
        #endregion Properties

        #region BaseEventAwareClass Members

        /// <summary>
        /// Performs registration for all events this object listens for
        /// </summary>
        /// <param name="eventHub">Event hub this object will register on</param>
        protected override void OnRegisterEvents (EventHub eventHub)
        {
            base.OnRegisterEvents (eventHub);
            eventHub.RegisterAsListenerForEvent (typeof(ChangePlayerState),
                new ChangePlayerState.Delegate (this.OnChangeState));
            eventHub.RegisterAsListenerForEvent (typeof(ChangePlayerTime),
                new ChangePlayerTime.Delegate (this.OnChangeTime));
            eventHub.RegisterAsListenerForEvent (typeof(PlayerStateChanged),
                new PlayerStateChanged.Delegate (this.PlayerStateChangedHandler));
        }

        /// <summary>
        /// Performs unregistration for all events this object listens for if it has registered previously
        /// </summary>
        /// <param name="eventHub">Event hub this object will register on</param>
        protected override void OnUnregisterEvents (EventHub eventHub)
        {
            base.OnUnregisterEvents (eventHub);
            eventHub.UnRegisterAsListenerForEvent (typeof(ChangePlayerState),
                new ChangePlayerState.Delegate (this.OnChangeState));
            eventHub.UnRegisterAsListenerForEvent (typeof(ChangePlayerTime),
                new ChangePlayerTime.Delegate (this.OnChangeTime));
            eventHub.UnRegisterAsListenerForEvent (typeof(PlayerStateChanged),
                new PlayerStateChanged.Delegate (this.PlayerStateChangedHandler));
        }

        #endregion // BaseEventAwareClass Members

        #region Event Handlers

        /// <summary>
        /// Event handler for when the state of the animation player changes. This handles
        /// enabling and disabling the animation guide.
        /// </summary>
        /// <param name="sender">The object that fired the event.</param>
        /// <param name="arguments">The arguments of the event that was fired.</param>
        private void PlayerStateChangedHandler (object sender, PlayerStateChanged.Arguments arguments)
        {
            // Any state other than Playing refreshes the user interface. The guide is hidden while
            // playing and shown otherwise.
            bool newState = (arguments.ValueObject.NewState == PlayerState.Playing);

            // Refresh the UI in case any changes must be made.
            if (newState != true)
            {
                RefreshUserInterface.Arguments.Values refreshValues = new RefreshUserInterface.Arguments.Values ();
                RefreshUserInterface.Arguments refreshArguments = new RefreshUserInterface.Arguments (refreshValues);
                EventHubController.Instance[this.EventHubKey].Events[typeof (RefreshUserInterface)].Invoke (this, refreshArguments);
            }

            EventHubController.Instance[this.EventHubKey].Events[typeof(ChangeGuideVisibility)].Invoke (this, 
                new ChangeGuideVisibility.Arguments (new ChangeGuideVisibility.Arguments.Values (!newState, true)));
        }

        #endregion Event Handlers

        #region Helper Methods

        /// <summary>
        /// Method that will assert the validity of the current engine.
        /// Null references can not pass this method
        /// </summary>
        private void AssertEngineValidity ()
        {
            if (m_Engine == null || m_Engine.CurrentKeyFrameDictionary == null)
            {
                throw new NullReferenceException();
            }
        }

        /// <summary>
        /// Method that will assert the validity of time
        /// Times less than 0 or greater than the overall animation duration
        /// will not pass this method.
        /// </summary>
        /// <param name="Time"></param>
        private void AssertTimeValidity (TimeSpan time)
        {
            // Duration is inclusive, so a time equal to the length is valid.
            if (time.TotalMilliseconds < 0 || time > this.Duration)
            {
                throw new ArgumentOutOfRangeException();
            }

        }

        /// <summary>
        /// Helper method to fire the ChangingPlayerTime event.
        /// </summary>
        /// <param name="oldTime">Time this animation was at before changing</param>
        /// <param name="newTime">Time this animation will be changed to</param>
        private void FireChangingPlayerTime (TimeSpan oldTime, TimeSpan newTime)
        {
            ChangingPlayerTime.Arguments arguments = new ChangingPlayerTime.Arguments (
                    new ChangingPlayerTime.Arguments.Values (oldTime, newTime, this.m_State));

            EventHub eventHub = EventHubController.Instance[this.EventHubKey];
            if (eventHub != null)
            {
                eventHub.Events[typeof(ChangingPlayerTime)].Invoke (this, arguments);
            }
        }

        /// <summary>
        /// Helper method to fire the PlayerTimeChanged event.
        /// </summary>
        /// <param name="oldTime">Time this animation was at before changing</param>
        /// <param name="newTime">Time this animation was changed to</param>
        private void FirePlayerTimeChanged (TimeSpan oldTime, TimeSpan newTime)
        {
            PlayerTimeChanged.Arguments arguments = new PlayerTimeChanged.Arguments (
                    new PlayerTimeChanged.Arguments.Values (m_CurrentTime, oldTime, this.m_State));

            EventHub eventHub = EventHubController.Instance[this.EventHubKey];
            if (eventHub != null)
            {
                eventHub.Events[typeof(PlayerTimeChanged)].Invoke (this, arguments);
            }
        }

        #endregion // Helper Methods

        #region Helper To Raise Events

        /// <summary>
        /// Helper method to raise the PlaybackStarting event.
        /// </summary>
        private void OnPlaybackStarting ()
        {
            if (this.PlaybackStarting != null)
            {
                this.PlaybackStarting (this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Helper method to raise the StateChanged event.
        /// </summary>
        private void OnPlayerStateChanged ()
        {
            // The current locations are reinterpreted on Stop and Pause before listeners are told,
            // so handlers see settled attachment positions.
            if (m_State == PlayerState.Stopped || m_State == PlayerState.Paused)
                m_Context.ActiveAttachments.InterpretUsingCurrentLocations ();
            
            if (this.StateChanged != null)
            {
                this.StateChanged (this, EventArgs.Empty);
            }
        }

        #endregion // Helper To Raise Events

        #region Time Change Helper Methods

        /// <summary>
        /// Method that will set the time at which the player should be at.
        /// </summary>
        /// <param name="newTime"></param>
        private void OnTimeChanging (TimeSpan oldTime, TimeSpan newTime)
        {
            // Times outside zero to Duration fail this precondition; Timer_Tick clamps its time
            // before calling.
            Precondition.Check (newTime <= this.Duration && newTime >= TimeSpan.Zero,
                    "New time is not within the duration of the animation.");

            KeyFrameDictionaryEnumerator newFound = this.Engine.CurrentKeyFrameDictionary.GreatestLowerBound (newTime) as KeyFrameDictionaryEnumerator;
            KeyFrameDictionaryEnumerator oldFound = this.Engine.CurrentKeyFrameDictionary.GreatestLowerBound (oldTime) as KeyFrameDictionaryEnumerator;
            
            // Keyframe work is done only when the tick crosses into a different keyframe span.
            // Within one span only the interpolated frame is shown.
            if (newFound.Key != oldFound.Key)
            {
                // Check for keyframes that need their callouts acknowledged.
                KeyFrame keyframe = newFound.Value as KeyFrame;
                // The cast result is used without a null check, so every frame stored in the
                // dictionary must be a KeyFrame here.
                if (keyframe.HasAcknowledgeableCallouts && m_EnableCalloutAcknowledgement)
                {
                    // The timer is stopped before the notification is raised, which freezes
                    // playback at this keyframe until OnCalloutsNotified restarts it. The keyframe
                    // is still invoked below so it is displayed while frozen.
                    m_Timer.Stop();
                    this.SetupCalloutNotification (keyframe);
                }

                newFound.Value.Invoke ();
                // Sound is re-evaluated only for keyframes that carry audio. AudioPath must not be
                // null, or Equals throws.
                if (!newFound.Value.AudioPath.Equals (string.Empty))
                {
                    m_Engine.CurrentSoundManager.DetermineActionAtCurrentTime (newTime, m_Engine.CurrentKeyFrameDictionary);
                }
              }

            this.ShowInterpolatedFrame (newTime);
        }
        #endregion Time Change Helper Methods

        #region Callout Acknowledgement Helper Methods

        /// <summary>
        /// Helper method that when called will trigger the callout acknowledgement process
        /// whereby the playback of the animation is frozen until the user acknowledges
        /// a keyframe's callouts.
        /// </summary>
        /// <param name="frame">The Keyframe whose callout are to be acknowledged.</param>
        private void SetupCalloutNotification (KeyFrame frame)
        {
            Precondition.ArgumentNotNull (frame, "frame");
            Invariant.ObjectNotNull (m_Context, "m_Context");

            // Set that we're waiting on the acknowledgement of some callouts
            m_PendingCalloutAcknowledgement = true;
            // Save the keyframe time
            m_PendingCalloutKeyframeTime = frame.Time;

            // Trigger the callout acknowledgement.
            m_Context.CalloutManager.NotifyCalloutAcknowledgement(frame.AcknowledgeableCallouts,
                new CalloutAcknowledgedCallback (this.OnCalloutsNotified), null);
        }

        /// <summary>
        /// Method that will look for callouts that need to be confirmed and
        /// hides them if they are visible and no longer awaiting acknowledgement.
        /// </summary>
        /// <param name="frame">The keyframe callouts to be hidden.</param>
        private void HideAcknowledgedCallouts (IKeyFrame frame)
        {
            Precondition.ArgumentNotNull (frame, "frame");

            if (frame.HasAcknowledgeableCallouts)
            {
                // This cast assumes any frame with acknowledgeable callouts is a KeyFrame. For any
                // other type, the foreach throws.
                IEnumerable<ICallout> callouts = (frame as KeyFrame).AcknowledgeableCallouts;

                foreach (ICallout callout in callouts)
                {
                    // Callouts still awaiting acknowledgement, already hidden, or disposed are
                    // left untouched.
                    if (!callout.IsDisposed && !callout.AwaitingAcknowledgement && callout.IsVisible)
                    {
                        callout.IsVisible = false;
                    }
                }
            }
        }

        #endregion // Callout Acknowledgement Helper Methods

        #region Engine Event Handlers

        /// <summary>
        /// Helper method for registering for events the engine fires that
        /// we are interested in.
        /// </summary>
        private void RegisterEngineEvents ()
        {
            m_Engine.CurrentKeyFrameDictionaryChanged += this.OnEngineAnimationChanged;
        }

        /// <summary>
        /// Helper method for unregistering from events the engine fires that
        /// we are interested in.
        /// </summary>
        private void UnregisterEngineEvents ()
        {
            m_Engine.CurrentKeyFrameDictionaryChanged -= this.OnEngineAnimationChanged;
        }

        /// <summary>
        /// Event handler for when the engine's animation changes.
        /// </summary>
        /// <param name="sender">The object raising the event.</param>
        /// <param name="e">Information about the event that was raised.</param>
        private void OnEngineAnimationChanged (object sender, RallaLia.Extensibility.Events.EventArgs<string> e)
        {
            // A new animation invalidates the old position and any selected end time.
            m_CurrentTime = TimeSpan.Zero;
            m_EndTime = null;
        }

        #endregion // Engine Event Handlers

        #region Timer Event Handler

        /// <summary>
        /// Event handler for when the timer has fired to process animation playback.
        /// </summary>
        /// <param name="sender">The object notifying of the timer's expiration</param>
        /// <param name="e">EventArgs which are not used</param>
        private void Timer_Tick (object sender, EventArgs e)
        {
            // The tick handler can be re-entered when DoEvents pumps queued timer messages, so the
            // tick is guarded. A nested tick is dropped rather than queued.
            if (!m_HandlingTick)
            {
                m_HandlingTick = true;

                TimeSpan oldTime = m_CurrentTime;
                // Elapsed time is wall clock minus m_StartTime, so a tick that fires late still
                // lands on the right frame instead of drifting. For example, with a start of
                // 1,000,000 ticks and a current clock of 1,160,000 ticks, the time becomes 160,000
                // ticks, which is 16 ms.
                m_CurrentTime = new TimeSpan (DateTime.Now.Ticks - m_StartTime.Ticks);

               // Time is clamped first to the duration and then to any selected end time. This
               // keeps OnTimeChanging within its precondition and lets IsAnimationTimeAtEnd see
               // the exact end.
               if (m_CurrentTime > this.Duration)
               {
                   m_CurrentTime = this.Duration;
               }

                // Check if the current timespan is larger than end time
                if (m_EndTime.HasValue && m_CurrentTime > m_EndTime)
                {
                    // Re-set it back to the end time
                    m_CurrentTime = m_EndTime.Value;
                }

                EventHub eventHub = EventHubController.Instance[this.EventHubKey];
                // UnlockDisplay sits in a finally block so an exception in time processing cannot
                // leave the display locked.
                try
                {
                    eventHub.Events[typeof (LockDisplay)].Invoke (this, null);

                    OnTimeChanging (oldTime, m_CurrentTime);
                    FireChangingPlayerTime (oldTime, m_CurrentTime);
                    FirePlayerTimeChanged (oldTime, m_CurrentTime);

                    // Reaching the end while callouts still wait for acknowledgement must not stop
                    // playback. Stopping would cancel the pending acknowledgement.
                    if (this.IsAnimationTimeAtEnd () && !m_PendingCalloutAcknowledgement)
                    {
                        // End Tick and Play
                        eventHub.Events[typeof (ChangePlayerState)].Invoke (this,
                            new ChangePlayerState.Arguments (new ChangePlayerState.Arguments.Values (PlayerState.Stopped)));
                    }
                }
                finally
                {
                    // This will lock and unlock the display at the same time
                    eventHub.Events[typeof (UnlockDisplay)].Invoke (this, null);
                }

                // The department has determined it to be the best place to do this.
                // Give the UI enough time to respond to events that were raised outside of us.
                //
                // If we are playing an animation, create more
                // responsiveness by calling Application.DoEvents so we
                // don't make the user wait for all the ticks they have queued
                // (ex. right click context menu)
                if (m_FramesSinceDoEvents++ > FRAMES_BETWEEN_DO_EVENTS)
                {
                    ApplicationHack.DoEvents ();
                    m_FramesSinceDoEvents = 0;
                }

                m_HandlingTick = false;
            }
        }

        #endregion Timer Event Handler

        #region Internal Event Handling

        /// <summary>
        /// This can be used to update and change the animation playback mode.
        /// </summary>
        /// <param name="sender">The object that fired of the event.</param>
        /// <param name="eventArguments">Arguments containing the player state to change to.</param>
        private void OnChangeState (object sender, ChangePlayerState.Arguments eventArguments)
        {
            ChangePlayerState.Arguments.Values values = eventArguments.ValueObject;
            switch (values.PlayerState)
            {
                case PlayerState.Playing:
                    // Requests for the state the player is already in are ignored, which makes
                    // repeated hub events harmless.
                    if (this.CurrentState != PlayerState.Playing)
                    {
                        this.Play ();
                    }
                    break;
                case PlayerState.Stopped:
                    if (this.CurrentState != PlayerState.Stopped)
                    {
                        this.Stop ();
                    }
                    break;
                case PlayerState.Paused:
                    if (this.CurrentState != PlayerState.Paused)
                    {
                        this.Pause ();
                    }
                    break;
                default:
                    // Any state other than Playing, Stopped or Paused, including Unknown, is
                    // rejected.
                    throw new ArgumentException ();
            }
        }

        /// <summary>
        /// This method can be used to change the current time in the animation.
        /// </summary>
        /// <param name="sender">The object that fired of the event.</param>
        /// <param name="eventArguments">Arguments containing the time to change the animation to.</param>
        private void OnChangeTime (object sender, ChangePlayerTime.Arguments eventArguments)
        {
            ChangePlayerTime.Arguments.Values values = eventArguments.ValueObject;
            this.CurrentTime = values.Time;
        }

        #endregion Internal Event Handling

        #region Zoom Limit Helpers

        /// <summary>
        /// Restores the stored zoom limits.
        /// </summary>
        private void EnableZoomLimits ()
        {
            Invariant.ObjectNotNull (m_Context, "m_Context");

            // Zero serves as the "nothing saved" marker. Limits are restored only if both were
            // captured, and are cleared afterwards so DisableZoomLimits can capture again.
            if (m_OriginalMaximumZoom != 0  &&  m_OriginalMinimumZoom != 0)
            {
                // Restore Zoom Limits
                m_Context.ActiveViewport.ActiveCamera.MaximumZoom = m_OriginalMaximumZoom;
                m_Context.ActiveViewport.ActiveCamera.MinimumZoom = m_OriginalMinimumZoom;

                // These are reset to the zero marker so that a second Stop or Pause does not
                // restore the limits again.
                m_OriginalMaximumZoom = 0;
                m_OriginalMinimumZoom = 0;
            }
        }

        /// <summary>
        /// Stores the current zoom limits and disables them.
        /// </summary>
        private void DisableZoomLimits ()
        {
            Invariant.ObjectNotNull (m_Context, "m_Context");

            // Make sure we haven't already disabled the zoom and since enabled.
            Invariant.Check (m_OriginalMaximumZoom == 0, "Original Max Zoom was not cleared.");
            Invariant.Check (m_OriginalMinimumZoom == 0, "Original Min Zoom was not cleared.");

            // Remove Zoom Limits
            m_OriginalMaximumZoom = m_Context.ActiveViewport.ActiveCamera.MaximumZoom;
            m_OriginalMinimumZoom = m_Context.ActiveViewport.ActiveCamera.MinimumZoom;
            m_Context.ActiveViewport.ActiveCamera.MaximumZoom = CameraManagement.Camera.MaxZoom;
            m_Context.ActiveViewport.ActiveCamera.MinimumZoom = CameraManagement.Camera.MinZoom;
        }

        #endregion // Zoom Limit Helpers  

        #region Constraint Movement Helpers

        /// <summary>
        /// Method that safely invokes a keyframe with the movement constraint enabled.
        /// </summary>
        /// <param name="keyframe">Keyframe to be invoked with the movement constraint enabled.</param>
        private void InvokeKeyFrameWithConstraint (IKeyFrame keyframe)
        {
            // This flag must be false on entry. A re-entrant or failed earlier call that left it
            // set is reported here rather than nested.
            Invariant.Check (!m_IsConstraintMovementEnabled, "m_IsConstraintMovementEnabled was not reset correctly.");

            lock (this)
            {
                // Save local and enable movement restrictions
                // while invoking the keyframe.
                TimeSpan time = m_CurrentTime;
                m_IsConstraintMovementEnabled = true;

                // Restrictions need to to take into account current time.
                // Reset state to proper time for restrictions to work properly.
                // We will just set the time while invoking the frame.
                m_CurrentTime = keyframe.Time;

                // If Invoke throws, the time and the flag are not restored, and the next call
                // fails the invariant above.
                keyframe.Invoke ();

                // Test this like ShowKeyInterpolatedFrame does of a keyframe exists
                // at the current time, and if it does, then hide callouts awaiting acknowledgement.
                if (this.IsAnimationTimeAtEnd ())
                    this.HideAcknowledgedCallouts (keyframe);

                // Restore local time
                m_CurrentTime = time;

                // Forbid constraint movements
                m_IsConstraintMovementEnabled = false;
            }
        }

        #endregion // Constraint Movement Helpers

        #region Callout Callbacks and Helpers

        /// <summary>
        /// Callback method that when called will inform the class
        /// that all callout acknowledgements are fulfilled and it can resume
        /// playback.
        /// </summary>
        /// <param name="unused">This parameter is used by the application for state stuff, but it doesn't apply here</param>
        private void OnCalloutsNotified (object unused)
        {
            Invariant.Check (m_EnableCalloutAcknowledgement, "Should not be in here if callout acknowledgement is disabled.");

            // Complete callout acknowledgement code.
            this.CompleteCalloutAcknowledgement ();
        }

        /// <summary>
        /// Helper method that resumes playback after confirmation of the callouts
        /// before an animation passes over a keyframe.
        /// </summary>
        private void CompleteCalloutAcknowledgement ()
        {
            Invariant.ObjectNotNull (m_Engine, "m_Engine");

            // Set flag indicating that we are no longer waiting for callout acknowledgement
            m_PendingCalloutAcknowledgement = false;

            // Completing requires the keyframe time that SetupCalloutNotification recorded. The
            // MinValue marker means no keyframe is pending.
            Invariant.Check (m_PendingCalloutKeyframeTime != TimeSpan.MinValue, "Invalid callout pending keyframe time");
            // The sound started at the frozen keyframe is stopped so it does not keep playing over
            // the resumed animation.
            if (m_Engine.CurrentSoundManager.Contains (m_PendingCalloutKeyframeTime))
                m_Engine.CurrentSoundManager.StopSound (m_PendingCalloutKeyframeTime);
            m_PendingCalloutKeyframeTime = TimeSpan.MinValue;

            // Playback resumes only if still Playing. After a Pause or Stop, acknowledging the
            // callouts just clears the pending state.
            if (m_State == PlayerState.Playing)
            {
                // Restart the animation timer with a fresh start time based on the current time
                m_StartTime = new TimeSpan (DateTime.Now.Ticks - m_CurrentTime.Ticks);
                m_Timer.Start ();
            }
        }

        /// <summary>
        /// Determines if the animation has reached the end when callout
        /// acknowledgement is happening
        /// </summary>
        /// <returns>True if the animation has reached its end, false otherwise</returns>
        private bool IsAnimationTimeAtEnd ()
        {
            // Normal end of the animation when reaching the duration
            if (m_CurrentTime >= this.Duration)
                return true;

            // Check the end with selected timespan
            if (m_EndTime != null && m_CurrentTime >= m_EndTime)
                return true;

            return false;
        }

        #endregion // Callout Callbacks and Helpers
    }
}
