using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Player;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.LinkManagement;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.Sound;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement
{
	/// <summary>
	/// Class responsible for the handling of animations.
	/// </summary>
	public class AnimationManager : BaseDataManager, IAnimationManager
	{
        /// <summary>
        /// The data reference type handled by this manager.
        /// </summary>
        public const string DataReferenceType = "animations";

        public static readonly string ANIMATION_XML_NAME = "animations";

		#region constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public AnimationManager(
            object eventHubKey, IKnowledgeObjectContext context, FileFinder fileFinder)
			: base(eventHubKey, context)
		{
            Precondition.ArgumentNotNull(eventHubKey, "event hub key");
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            // The read-only flag is fixed at construction and passed to every sound manager made
            // here.
            m_IsAnimationDataReadOnly = context.IsAnimationDataReadOnly;
            //! if a user does not load an animation file for a pkt, they are allowed to add animations.
            //! subsequently, if the existing pkt is saved as a new pkt, the user can save animations.
			m_CurrentSoundManager = new SoundManager(m_IsAnimationDataReadOnly);
            
			m_AnimationLoader = 
                new AnimationDataLoader(eventHubKey, m_KnowledgeObjectContext)
                    {
                        DisplayAudioWarnings = true
                    };
            m_ClipboardDictionary = new KeyFrameDictionary(eventHubKey);
            this.m_FileFinder = fileFinder;
            this.RegisterForEventNotification(eventHubKey);
		}
		#endregion
        //! an enum for the type of data that is in the clipboard
        public enum ClipboardState
        {
            Neither,
            Cut,
            Copied
        }
        #region event handlers

        /// <summary>
        /// Selects an animation and loads the stransform animations, if any.
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="arguments">arguments of the event</param>
        private void SelectAnimationHandler(
            object sender, SelectAnimation.Arguments arguments)
        {
            this.CurrentKeyFrameDictionary = arguments.ValueObject.SelectedKeyFrameDictionary;                                             
            this.InitializeSoundManager();
        }

        /// <summary>
        /// Empties the data structures of AnimationManager (e.g., m_CurrentKeyFrameDictionary, m_CurrentSoundManager). 
        /// Remember that if you add a data structure to the AnimtionManager (e.g. m_CurrentSoundManager) you will need
        /// to put it in this event handler to be cleared out.
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="arguments">arguments of the event</param>
        private void AnimationSelectedHandler(
            object sender, AnimationSelected.Arguments arguments)
        {
            // A non-null selection means an animation was chosen; only a cleared selection resets
            // the manager state.
            if (arguments.ValueObject.SelectedKeyFrameDictionary != null)
            {
                return;
            }

            this.ClearCurrentAnimationData();
        }

        /// <summary>
        /// Clears the data of current animation.
        /// </summary>
        private void ClearCurrentAnimationData()
        {
            // m_CurrentKeyFrameDictionary contains other data that needs to be cleared, (e.g. TransformAnimatorManager, SoundManager)
            this.CurrentKeyFrameDictionary = null;
            if (m_CurrentSoundManager != null)
            {
                m_CurrentSoundManager.Clear();
            }
            if (m_ClipboardDictionary != null)
            {
                m_ClipboardDictionary.Clear();
            }
            if (m_ClonedTimeSpans != null)
            {
                m_ClonedTimeSpans.Clear();
            }
            if (m_SelectedTimeSpans != null)
            {
                m_SelectedTimeSpans.Clear();
            }

            // remove all the sound managers
            if(this.m_SoundManagers != null)
            {
                this.m_SoundManagers.Clear();
            }
        }

        /// <summary>
        /// Handler for the KeyFrameIndicatorsSelected event.
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="arguments">arguments of the event</param>
        private void KeyFrameIndicatorsSelectedHandler(object sender, KeyFrameIndicatorsSelected.Arguments arguments)
        {
            // The event's list is held by reference; the later Clear calls empty the caller's list
            // too.
            m_SelectedTimeSpans = arguments.ValueObject.SelectedTime;
            // An empty selection rewinds the player to zero; this handler does so even with no
            // current animation, unlike the node handler below.
            if (m_SelectedTimeSpans.Count == 0)
            {
                EventHub eventHub = EventHubController.Instance[this.EventHubKey];
                this.FireChangePlayerTime(new TimeSpan(0), eventHub);
            }
        }

        /// <summary>
        /// Raise a ChangePlayerTime event.
        /// </summary>
        /// <param name="newTime">the new ChangePlayerTime</param>
        /// <param name="eventHub">the event hub</param>
        private void FireChangePlayerTime(TimeSpan newTime, EventHub eventHub)
        {
            Precondition.ArgumentNotNull(eventHub, "eventHub");

            ChangePlayerTime.Arguments.Values eventValues = new ChangePlayerTime.Arguments.Values(newTime);
            ChangePlayerTime.Arguments eventArgument = new ChangePlayerTime.Arguments(eventValues);
            eventHub.Events[typeof(ChangePlayerTime)].Invoke(this, eventArgument);
        }

        /// <summary>
        /// Handler for the KeyFrameNodesSelected event.
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="arguments">arguments of the event</param>
        private void KeyFrameNodesSelectedHandler(object sender, KeyFrameNodesSelected.Arguments arguments)
        {
            m_SelectedTimeSpans = arguments.ValueObject.SelectedTimes;
            // Rewinding is skipped with no current animation, since there would be nothing to
            // play.
            if (m_SelectedTimeSpans.Count == 0 && CurrentKeyFrameDictionary != null)
            {
                EventHub eventHub = EventHubController.Instance[this.EventHubKey];
                this.FireChangePlayerTime(new TimeSpan(0), eventHub);
            }
            
        }
		#endregion

		#region public properties

		/// <summary>
		/// Gets the current engine that is used for playing animations.
		/// </summary>
		/// <remarks>
		/// This property should be used by objects to sample transforms from the pkt. It provides
		/// ability to place constraints on obejct's parent, siblings and/or children to 
		/// make them work together in a systematic fashion.
		/// </remarks>
		public RallaLia.Extensibility.KnowledgeObject.Animations.IEngine Engine
		{
			get
			{
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
				return this.m_Engine;
			}
		}

		/// <summary>
		/// Gets the current player that is used for playing animations.
		/// </summary>
		/// <remarks>
		/// Animations are played in a unified player. This provides a central point for steering 
		/// over all the animation sequences in a PKT.
		/// </remarks>
		public RallaLia.Extensibility.KnowledgeObject.Animations.IPlayer Player
		{
			get
			{
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
				return this.m_Player;
			}
		}

        /// <summary>
        /// Gets the animation document containing all encoded animation data.
        /// </summary>
        public XmlDocument AnimationXML
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "xml")]
            get
            {
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                if (this.m_AnimationLoader == null)
                    return null;
                else
                    return this.m_AnimationLoader.AnimationXML;
            }
        }

        /// <summary>
        /// Gets the sound manager that is presently associated with the animation.
        /// </summary>
        public ISoundManager CurrentSoundManager
        {
            get
            {
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                return this.m_CurrentSoundManager;
            }
            set
            {
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                this.m_CurrentSoundManager = value;
            }
        }


        /// <summary>
        /// Gets the list of sound managers for animations that exist in the pkt file.
        /// </summary>
        public Dictionary<string, ISoundManager> SoundManagers
        {
            get
            {
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                // Callers receive the live dictionary, not a copy.
                return this.m_SoundManagers;
            }
        }

		/// <summary>
        /// Gets or sets the key frame dictionary presently associated with the animation engine.
		/// </summary>
		public IKeyFrameDictionary CurrentKeyFrameDictionary
		{
			get
			{
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
				IEngine engine = this.Engine;
                Precondition.Check(engine != null,
                    "Animation manager CurrentKeyFrameDictionary get requires an available engine.");
				return engine.CurrentKeyFrameDictionary;
			}
			set
			{
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
				IEngine engine = this.Engine;
                Precondition.Check(engine != null,
                    "Animation manager CurrentKeyFrameDictionary set requires an available engine.");
				engine.CurrentKeyFrameDictionary = value;
			}
		}

		/// <summary>
		/// Gets the list of key frame dictionaries for animations that exist in this pkt file.
		/// </summary>
		public IReadonlyDictionary<string, IKeyFrameDictionary> KeyFrameDictionaries
		{
			get
			{
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
				// A new wrapper is created on each call over the live map, so it reflects later
				// adds and deletes.
				return new ReadonlyDictionary<string, IKeyFrameDictionary>(this.m_KeyFrameDictionaries);
			}
		}

		/// <summary>
		/// Gets the list of animation IDs that are being read from the pkt file.
		/// </summary>
		public List<string> ListOfAnimationIDs
		{
			get
			{
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
				return this.m_ListOfAnimationIDs;
			}
		}

		/// <summary>
		/// Gets the list of selected time spans.
		/// </summary>
		public List<TimeSpan> SelectedTimeSpans
		{
			get
			{
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
				return this.m_SelectedTimeSpans;
			}
			set
			{
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
				this.m_SelectedTimeSpans = value;
			}
		}

		/// <summary>
        /// Gets the list of cloned time spans.
		/// </summary>
		public List<TimeSpan> ClonedTimeSpans
		{
			get
			{
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
				return this.m_ClonedTimeSpans;
			}
		}

		/// <summary>
		/// Gets the clipboard dictionary.
		/// </summary>
        public IKeyFrameDictionary ClipboardDictionary
        {
            get
            {
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                return this.m_ClipboardDictionary;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether animations are delay loaded.
        /// </summary>
        public bool AlwaysDelayLoad
        {
            get;
            set;
        }

		#endregion

        public RallaLia.Extensibility.KnowledgeObject.Animations.IKeyFrame ReadKeyFrame(
            XPathNavigator keyFrameData,
            string namespacePrefix,
            string namespaceUri,
            Version metaDataVersion)
        {
            if (m_IsDisposed)
            {
                throw new ObjectDisposedException(string.Empty);
            }

            Precondition.ArgumentNotNull(keyFrameData, "keyFrameData");
            
            Precondition.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
            Precondition.ObjectNotNull(m_KnowledgeObjectContext.ActiveConfiguration, "ActiveConfiguration");
            // Key frames are resolved against the hierarchy collected from the root of the active
            // configuration.
            IHierarchyNodeCollection nodesCollection = 
                m_KnowledgeObjectContext.ActiveConfiguration.
                    HierarchyDataManager.HierarchyRoot.Collect(!NodeCollector.Selector.Root);
            // Each call reads into a fresh KeyFrameDictionary, so the result is not attached to
            // any loaded animation.
            return m_AnimationLoader.ReadKeyFrame(
                keyFrameData,
                nodesCollection,
                null, /* referenced objects */
                new KeyFrameDictionary(m_KnowledgeObjectContext.EventHubKey), 
                namespacePrefix, 
                namespaceUri, 
                metaDataVersion);
            
        }

		/// <summary>
		/// This method initiates the sound manager to a new state. This method should be used by
        /// any AnimationManager specific events that want to initiate the sound manager. The sound
        /// manager should always be remembered to be initiated when there is a need for a new/cleared out one.
		/// </summary>
		public void InitializeSoundManager()
		{
            if (m_IsDisposed)
            {
                throw new ObjectDisposedException(string.Empty);
            }

            if (m_CurrentSoundManager != null)
            {
                this.m_CurrentSoundManager.Clear();
            }

            // With no selected animation the manager stays cleared and the engine is left as it
            // was.
            IKeyFrameDictionary keyframedictionary = this.CurrentKeyFrameDictionary;
            if (keyframedictionary == null)
            {
                return;
            }

            string animationId = keyframedictionary.ID;

            // One sound manager is kept per animation ID and reused, so sound data for an
            // animation survives reselection.
            if (m_SoundManagers.ContainsKey(animationId))
            {
                m_CurrentSoundManager = m_SoundManagers[animationId];
            }
            else
            {
                m_CurrentSoundManager = new SoundManager(animationId, this.m_IsAnimationDataReadOnly);
                m_SoundManagers.Add(m_CurrentSoundManager.ID, m_CurrentSoundManager);
            }

            //! even if a user is not allowed to save animation, they are allowed to "run"
            //! animations, thus a need for the above code and the following code:
            this.m_Engine.CurrentSoundManager = m_CurrentSoundManager;
		    this.m_Engine.LoadCurrentAnimationSoundData();   
        }

		#region BaseDataManager member overrides

		/// <summary>
		/// Disposes the unmanaged resources allocated to this instance. Specializing types
		/// should dispose unmanaged resources in this method and also invoke the base
		/// class' Dispose() implementation.
		/// </summary>
		public override void Dispose()
		{
            // A second Dispose throws instead of being ignored.
            if (m_IsDisposed)
            {
                throw new ObjectDisposedException(string.Empty);
            }

            // Dropping subscribers first keeps disposal of dictionaries below from notifying
            // outside listeners.
            this.AnimationModified = null;

            // The player is disposed before the engine it plays through.
            if (this.m_Player != null)
            {
                this.m_Player.Dispose();
                this.m_Player = null;
            }

            base.Dispose();

            if (this.m_AnimationLoader != null)
            {
                this.m_AnimationLoader.Dispose();
                this.m_AnimationLoader = null;
            }

            if (this.m_Engine != null)
            {
                this.m_Engine.Dispose();
                this.m_Engine = null;
            }

            // dispose keyframedictionaries
            if (this.m_KeyFrameDictionaries != null)
            {
                // The cast assumes every stored dictionary is a KeyFrameDictionary; any other
                // implementation throws here.
                foreach (KeyFrameDictionary keyframedictionary in this.m_KeyFrameDictionaries.Values)
                {
                    keyframedictionary.Dispose();
                }

                this.m_KeyFrameDictionaries.Clear();
            }

            // remove sound managers
            if (this.m_SoundManagers != null)
            {
                this.m_SoundManagers.Clear();
            }

            if (this.m_ListOfAnimationIDs != null)
            {
                this.m_ListOfAnimationIDs.Clear();
                this.m_ListOfAnimationIDs = null;
            }

            if (this.m_SelectedTimeSpans != null)
            {
                this.m_SelectedTimeSpans.Clear();
            }

            if (this.m_ClonedTimeSpans != null)
            {
                this.m_ClonedTimeSpans.Clear();
            }

            if (this.m_ClipboardDictionary != null)
            {
                this.m_ClipboardDictionary.Dispose();
                this.m_ClipboardDictionary = null;
            }

            this.m_CurrentSoundManager = null;

            this.m_KnowledgeObjectContext = null;
		}

        /// <summary>
        /// Creates a new animation based on the specified key frame dictionary. Event is needed in order to fire a UI WPF animation.
        /// </summary>
        /// <param name="animation">The animation to be created.</param>
        /// <returns>True if animation is loaded, false if duplicate animation exists.</returns>
        public bool CreateAnimationWithoutUI(IKeyFrameDictionary animation)
        {
            if (m_IsDisposed)
            {
                throw new ObjectDisposedException(string.Empty);
            }
            Precondition.ArgumentNotNull(animation, "animation");
            Precondition.ArgumentNotNull(animation.Name, "animation.Name");
            Precondition.ArgumentNotEmpty(animation.Name, "animation.Name");
            // Locking makes the duplicate name check and the add one step for callers that also
            // lock on this instance.
            lock (this)
            {
                // Names must be unique; a duplicate returns false and adds nothing, not even a
                // sound manager.
                foreach (IKeyFrameDictionary eachAnimation in this.KeyFrameDictionaries.Values)
                {
                    if (eachAnimation.Name == animation.Name)
                    {
                        return false;
                    }
                }
                // The sound manager is registered before the animation is added so it exists when
                // AnimationCreated listeners select the animation.
                SoundManager soundManager = new SoundManager(animation.ID, this.m_IsAnimationDataReadOnly);
                this.SoundManagers.Add(soundManager.ID, soundManager);
                this.AddAnimationInternal(animation);
                if (this.AnimationCreated != null)
                {
                    this.AnimationCreated(this, animation);
                }

                return true;
            }
        }

        /// <summary>
        /// Deletes the animation with the given ID.
        /// </summary>
        /// <param name="animationID">The key frame dictionary ID of the animation to be deleted.</param>
        public void DeleteAnimation(string animationID)
        {
            this.DeleteAnimationInternal(animationID);
        }

		#endregion
		
		/// <summary>
		/// Gets the list of animation IDs -> animation names that exist in this pkt file.
		/// </summary>
		public IDictionary<string, string> GetAnimationIdsToAnimationNames()
		{
			Dictionary<string, string> idNameMapping = new Dictionary<string, string>();
			
			// The property never returns null, so this check never triggers; the dictionary map
			// can still be null after a failed load cast.
			if (this.KeyFrameDictionaries == null)
			{
				return idNameMapping;
			}
			foreach (var entry in this.KeyFrameDictionaries)
			{
				// Adding by dictionary key cannot collide since the source keys are unique.
				idNameMapping.Add(entry.Key, entry.Value.Name);
			}
			
			return idNameMapping;
		}		

        /// <summary>
        /// Adds the animation to the list of keyframe dictionaries.
        /// </summary>
        /// <param name="animation">
        /// The animation that needs to be added to the list of keyframe dictionaries.
        /// </param>
        public void AddAnimation(IKeyFrameDictionary animation)
        {
            this.AddAnimationInternal(animation);
        }

        /// <summary>
        /// Registers with the event hub.
        /// </summary>
        /// <param name="eventHub">
        /// The event hub with which to register.
        /// </param>
        protected override void OnRegisterEvents(EventHub eventHub)
        {
            base.OnRegisterEvents(eventHub);

            eventHub.RegisterAsListenerForEvent(
                typeof(SelectAnimation), new global::RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.SelectAnimation.Delegate(this.SelectAnimationHandler));
            eventHub.RegisterAsListenerForEvent(
                typeof(AnimationSelected), new global::RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.AnimationSelected.Delegate(this.AnimationSelectedHandler));
            eventHub.RegisterAsListenerForEvent(typeof(KeyFrameNodesSelected), new global::RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.KeyFrameNodesSelected.Delegate(this.KeyFrameNodesSelectedHandler));
            eventHub.RegisterAsListenerForEvent(
                typeof(KeyFrameIndicatorsSelected), new global::RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.KeyFrameIndicatorsSelected.Delegate(this.KeyFrameIndicatorsSelectedHandler));
            eventHub.RegisterAsListenerForEvent(typeof(UpdateViewport), new Events.UpdateViewport.Delegate(this.UpdateViewportHandler));
            eventHub.RegisterAsListenerForEvent(typeof(ConfigurationClosing), new ConfigurationClosing.Delegate(this.ConfigurationClosingHandler));
        }

        /// <summary>
        /// Unregisters from the event hub.
        /// </summary>
        /// <param name="eventHub">
        /// The event hub from which to unregister.
        /// </param>
        protected override void OnUnregisterEvents(EventHub eventHub)
        {
            base.OnUnregisterEvents(eventHub);

           // New delegate instances unregister correctly because delegates compare equal by target
           // and method.
           eventHub.UnRegisterAsListenerForEvent(
                typeof(SelectAnimation), new global::RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.SelectAnimation.Delegate(this.SelectAnimationHandler));
            eventHub.UnRegisterAsListenerForEvent(
                typeof(AnimationSelected), new global::RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.AnimationSelected.Delegate(this.AnimationSelectedHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(KeyFrameNodesSelected), new global::RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.KeyFrameNodesSelected.Delegate(this.KeyFrameNodesSelectedHandler));
            eventHub.UnRegisterAsListenerForEvent(
                typeof(KeyFrameIndicatorsSelected), new global::RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.KeyFrameIndicatorsSelected.Delegate(this.KeyFrameIndicatorsSelectedHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(UpdateViewport), new global::RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.UpdateViewport.Delegate(this.UpdateViewportHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(ConfigurationClosing), new ConfigurationClosing.Delegate(this.ConfigurationClosingHandler));
        }
        
        
        
        /// <summary>
        /// Handle the DataReferenceLoaded event. This needs to be on this class because 
        /// it is sending an "AnimationLoaded" event after it loads the animation data.
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="dataReferenceLoadedArgs">
        /// The event args.
        /// </param>
        protected override void SaveLoadedData(
            object sender, DataReferenceLoaded.Arguments dataReferenceLoadedArgs)
        {
            Diagnostics.Invariant.ObjectNotNull(
                dataReferenceLoadedArgs.ValueObject.LoadedData, "Loaded animation dictionary");

            // DataReferenceLoaded is shared by all data managers; only the animations reference
            // type is handled here, although the non-null check above runs for every type.
            if (dataReferenceLoadedArgs.ValueObject.DataReferenceType != ANIMATION_XML_NAME)
            {
                return;
            }

            // Playback must stop before the engine and player it drives are disposed and replaced
            // below.
            this.EnsurePlayerIsStopped();
            if(m_Engine != null)
                m_Engine.Dispose();
            Invariant.ObjectNotNull(m_FileFinder, "fileFinder");
            this.m_Engine = new Engine.Engine(m_KnowledgeObjectContext,  m_FileFinder);
            if (this.m_Player != null)
                this.m_Player.Dispose();
            if (m_SoundManagers != null)
            {
                m_SoundManagers.Clear();
            }
            this.m_CurrentSoundManager = null;
            this.m_Player = new Player.Player(this.m_Engine,
                                                m_KnowledgeObjectContext,
                                                this.EventHubKey);
            // The fresh engine starts with no selected animation; selection arrives later through
            // SelectAnimation, which also builds the matching sound manager.
            this.m_Engine.CurrentKeyFrameDictionary = null;
            // The incoming dictionary replaces this one; a cast failure leaves the field null, and
            // the loop below and later adds then fail on it.
            this.m_KeyFrameDictionaries.Clear();          
            this.m_KeyFrameDictionaries = 
                dataReferenceLoadedArgs.ValueObject.LoadedData as Dictionary<string, IKeyFrameDictionary>;
            // Forces a collection so key frame data from the previous load, now unreferenced by
            // the engine, player and dictionary, is released before the new set is used.
            GC.Collect();
            if (this.m_ListOfAnimationIDs != null)
            {
                this.m_ListOfAnimationIDs.Clear();
                this.m_ListOfAnimationIDs = null;
            }
            this.m_ListOfAnimationIDs = new List<string>();

            // Each loaded animation is listed by ID and hooked to OnAnimationModified so its edits
            // surface through AnimationModified; DeleteAnimationInternal unhooks the same handler.
            foreach (var kvp in this.m_KeyFrameDictionaries)
            {
                this.m_ListOfAnimationIDs.Add(kvp.Key);
                kvp.Value.Modified += this.OnAnimationModified;
            }
            {
                EventHub eventHub = EventHubController.Instance[this.EventHubKey];
                Invariant.ObjectNotNull(eventHub, "event hub");

                // AnimationsLoaded is raised only after the engine, player, ID list and handlers
                // are in place, so listeners see a consistent state.
                eventHub.Events[typeof(AnimationsLoaded)].Invoke(
                    this,
                    new AnimationsLoaded.Arguments(
                        new AnimationsLoaded.Arguments.Values(
                            this.m_KeyFrameDictionaries)));
            }
        }
        
        
        /// <summary>
        /// On modified pass info along, as appropriate.
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="args">
        /// The event args.
        /// </param>
        private void OnAnimationModified(object sender, EventArgs<string> args)
        {
            if (this.AnimationModified != null)
            {
                this.AnimationModified(this, args);
            }
        }

		/// <summary>
		/// Updates the viewport based on the current time.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="arguments">The arguments of the event.</param>
		private void UpdateViewportHandler(object sender, UpdateViewport.Arguments arguments)
		{
            // Throws if no animation is selected; the key frame for the given time is applied
            // before attachments are re-evaluated at the new locations.
            this.CurrentKeyFrameDictionary[arguments.ValueObject.Time].Invoke();
			this.m_KnowledgeObjectContext.ActiveAttachments.InterpretUsingCurrentLocations();
		}
		
		/// <summary>
        /// Deletes the animation with the given ID.
		/// </summary>
		/// <param name="animationID">The key frame dictionary ID of the animation to be deleted.</param>
        private void DeleteAnimationInternal(string animationID)
        {
            Precondition.ArgumentNotNull(animationID, "animationID");
            Precondition.ArgumentNotEmpty(animationID, "animationID");


            Invariant.ObjectNotNull(this.m_KeyFrameDictionaries, "m_KeyFrameDictionaries");
            Invariant.ObjectNotNull(this.m_SoundManagers, "m_SoundManagers");
            // Deletion requires a selected animation, a current sound manager and an engine; each
            // check throws rather than skipping the work.
            IKeyFrameDictionary currentKeyFrameDictionary = this.CurrentKeyFrameDictionary;
            Invariant.ObjectNotNull(currentKeyFrameDictionary, "CurrentKeyFrameDictionary");
            Invariant.ObjectNotNull(
                this.m_CurrentSoundManager, "m_CurrentSoundManager");
            Invariant.ObjectNotNull(this.m_Engine, "m_Engine");

            if (this.m_KeyFrameDictionaries.ContainsKey(animationID))
            {
                var dictionaryToDelete = this.m_KeyFrameDictionaries[animationID];
                dictionaryToDelete.Modified -= this.OnAnimationModified;
                this.m_KeyFrameDictionaries.Remove(animationID);
            }
            
            // Removing a missing key is a no-op, so this runs whether or not the ID was in the
            // dictionary map.
            this.m_SoundManagers.Remove(animationID);

            // The current dictionary is captured before the ID comparisons because clearing the
            // engine's selection changes what CurrentKeyFrameDictionary returns.
            if (currentKeyFrameDictionary.ID == animationID)
            {
                this.CurrentKeyFrameDictionary = null;
            }

            if (this.m_CurrentSoundManager.ID == animationID)
            {
                this.m_CurrentSoundManager = null;
            }
            
            // Key frames are unloaded from the engine whether or not the deleted animation was the
            // selected one.
            this.m_Engine.UnloadCurrentAnimationKeyFrames();

            // This reads the engine's sound manager, which can differ from m_CurrentSoundManager
            // after the assignments above, and it must be non-null here.
            if (this.m_Engine.CurrentSoundManager.ID == animationID)
            {
                this.m_Engine.CurrentSoundManager = null;
            }

            // Unloading uses the captured reference, since the engine no longer holds it once the
            // selection was cleared above.
            if (currentKeyFrameDictionary.ID == animationID)
            {
                currentKeyFrameDictionary.UnloadKeyFrames();
            }

            // Removing the animation from tasks, part links, callouts and constraints keeps
            // references to the deleted ID from remaining in the active configuration.
            IKnowledgeObjectConfiguration activeConfiguration = this.m_KnowledgeObjectContext.ActiveConfiguration;
            activeConfiguration.TaskDataManager.RemoveAnimationFromTask(animationID);
            EventHub eventHub = EventHubController.Instance[this.EventHubKey];
            Invariant.ObjectNotNull(eventHub, "event hub");
            LinkDataManager.RemoveAnimationFromPartLinks(
                animationID, 
                this.m_KnowledgeObjectContext, 
                eventHub, 
                this);
            this.m_KnowledgeObjectContext.CalloutManager.RemoveAnimationFromCallouts(animationID);
            this.m_KnowledgeObjectContext.ConstraintManager.RemoveAnimatedConstraintsFromConfigurationWithAnimationId(
                this.m_KnowledgeObjectContext.ActiveConfiguration.ID, animationID);
        }

        /// <summary>
        /// Adds the given animation to this dictionary.
		/// </summary>
        /// <param name="animation">
        /// The dictionary of animation.
		/// </param>
        private void AddAnimationInternal(IKeyFrameDictionary animation)
		{
            Precondition.ArgumentNotNull(animation, "animation");
            // A duplicate ID throws here before the ID list or handler are touched.
            this.m_KeyFrameDictionaries.Add(animation.ID, animation);
            // Goes through the property, so this throws once the manager is disposed and the list
            // is null.
            this.ListOfAnimationIDs.Add(animation.ID);
            animation.Modified += this.OnAnimationModified;
		}

        /// <summary>
        /// The configuration is closing, ensure the player is stopped.
        /// </summary>
        /// <param name="sender">
        /// The event generator.
        /// </param>
        /// <param name="arguments">
        /// The event arguments.
        /// </param>
        private void ConfigurationClosingHandler(
            object sender, ConfigurationClosing.Arguments arguments)
        {
            this.EnsurePlayerIsStopped();
        }
        
        
        /// <summary>
        /// Ensure the player is stopped.
        /// </summary>
        private void EnsurePlayerIsStopped()
        {
            if (m_Player != null)
            {
                // Only playing or recording states are stopped; a paused or stopped player is left
                // as is.
                if (m_Player.CurrentState == PlayerState.Playing ||
                    m_Player.CurrentState == PlayerState.Recording)
                    {
                        m_Player.Stop();
                    }
            }
        }

		/// <summary>
		/// The animation engine property cache.
		/// </summary>
		private RallaLia.Extensibility.KnowledgeObject.Animations.IEngine m_Engine;

		/// <summary>
		/// The player property cache.
		/// </summary>
		private RallaLia.Extensibility.KnowledgeObject.Animations.IPlayer m_Player;
		
		/// <summary>
		/// The dictionary of key frame dictionaries.
		/// </summary>
		private Dictionary<string , IKeyFrameDictionary> m_KeyFrameDictionaries = new Dictionary<string, IKeyFrameDictionary>();

        /// <summary>
        /// The dictionary of sound managers.
        /// </summary>
        private readonly Dictionary<string, ISoundManager> m_SoundManagers = 
            new Dictionary<string, ISoundManager>();

        /// <summary>
        /// The cached sound manager property.
        /// </summary>
        private ISoundManager m_CurrentSoundManager;
        
		/// <summary>
		/// The list of TimeSpan to which the selected animations have been mapped.
		/// </summary>
		private List<TimeSpan> m_SelectedTimeSpans = new List<TimeSpan>();

		/// <summary>
		/// The list of cloned TimeSpan to which selected animations have been mapped.
		/// </summary>
		private readonly List<TimeSpan> m_ClonedTimeSpans = new List<TimeSpan>();
		
		/// <summary>
		/// The key frame dictionary to be used for cut, copy or paste operations.
		/// </summary>
		private RallaLia.Extensibility.KnowledgeObject.Animations.IKeyFrameDictionary m_ClipboardDictionary;

        /// <summary>
        /// The key frame dictionary loader.
        /// </summary>
        private AnimationDataLoader m_AnimationLoader;

        /// <summary>
        /// The list of animation IDs.
        /// </summary>
        private List<String> m_ListOfAnimationIDs;

        /// <summary>
        /// A flag for whether or not the animation data has been initialized to be read-only.
        /// </summary>
        private bool m_IsAnimationDataReadOnly;

        /// <summary>
        /// Occurs when a new animation is created.
        /// </summary>
        public event AnimationEventHandler AnimationCreated;

        /// <summary>
        /// Occurs when an animation is modified.
        /// </summary>
        public event EventHandler<EventArgs<string>> AnimationModified;
        /// <summary>
        /// The file finder that can translate a cached file path into a network path.
        /// </summary>
        private readonly FileFinder m_FileFinder;
	}
}
