/*
 * Holds the current animation's key frames and a sound manager, loads key frames and audio on
 * demand, computes in-between frames, and edits key frames in response to event-hub messages.
 * FindInterpolatedFrame takes the two key frames around a time and builds a new KeyFrame whose
 * commands carry interpolated constraint times, node transforms, camera views and clipping. For
 * interpolation it uses two scratch tables that are cleared on each call. The Update methods copy
 * live scene state into the key frames at given times, rebuild their commands and raise
 * KeyFrameUpdated. The engine handles KeyFrameUpdated itself and re-syncs sounds through
 * CreateSound, so key-frame edits and audio stay matched by time. The create, move and delete
 * handlers keep the dictionary and sound manager aligned and raise ContextModified.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Parts;


using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Events;
using RallaLia.PKM.Sound;
using RallaLia.PKM.Sound.Events;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement.CameraManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.Attachments;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine
{
    public class Engine : SimpleEventAwareBase, IEngine
    {
        /// <summary>
        /// Both tolerances are applied to absolute element differences in IsMatrixSimilar. Raising
        /// them makes more nodes count as unchanged between two key frames, which sends them down
        /// the cheaper relative-transform or cloned-world branches of InterpolateNode.
        /// </summary>
        private static readonly double TranslationEpsilon = 0.001;
        private static readonly double RotationEpsilon = 0.00001;

        #region Events

        /// <summary>
        /// Raised with a null EventArgs around the lazy load inside the parameterless
        /// LoadCurrentAnimationKeyFrames, and only when that call actually loads data.
        /// </summary>
        public event EventHandler DynamicAnimationLoadingStarting;
        public event EventHandler DynamicAnimationLoadingCompleted;
        /// <summary>
        /// The argument carries the new dictionary's ID, or an empty string when the dictionary was
        /// set to null.
        /// </summary>
        public event EventHandler<EventArgs<string>> CurrentKeyFrameDictionaryChanged;

        #endregion

        #region IEngine Members

        /// <summary>
        /// The animation every time-based method reads and edits; indexed by key-frame TimeSpan.
        /// </summary>
        private IKeyFrameDictionary m_KeyFrames;
        private ISoundManager m_SoundManager;
        private IKnowledgeObjectContext m_Context;
        private readonly FileFinder m_FileFinder;
        /// <summary>
        /// Remembers the dictionary last filled by the parameterless loader, so
        /// UnloadPreviousAnimationKeyFrames can release it when another animation becomes current.
        /// </summary>
        private IKeyFrameDictionary m_PreviouslyLoadedAnimation;

        public IKeyFrameDictionary CurrentKeyFrameDictionary
        {
            get { return m_KeyFrames; }

            // Assigning through the property always raises CurrentKeyFrameDictionaryChanged when
            // the reference changes; call SetKeyFrameDictionary with false to switch silently.
            set
            {
                SetKeyFrameDictionary(value, true);
            }
        }

        /// <summary>
        /// Set to true by every load overload, even when no data had to be read, and reset only by
        /// UnloadCurrentAnimationKeyFrames.
        /// </summary>
        public bool IsCurrentAnimationLoaded{ get; set; }

        public ISoundManager CurrentSoundManager
        {
            get { return m_SoundManager; }
            set { m_SoundManager = value; }
        }

        #endregion

        /// <summary>
        /// Scratch tables for one FindInterpolatedFrame call, keyed by hierarchy node. The first
        /// holds the computed matrix, and the second holds true when that matrix is a world
        /// transform and false when it is a relative one. BuildChangeNodesTransforms then copies
        /// both into the interpolated frame. Because both are instance fields reused across calls,
        /// two interpolations running on one engine at the same time would share them.
        /// </summary>
        private readonly Hashtable m_HierarchyNodeTransformations = new Hashtable();
        private readonly Hashtable m_WorldTransformTable = new Hashtable();

        #region Public Methods

        public Engine( IKnowledgeObjectContext context, FileFinder fileFinder)
        {
            // The context must be a KnowledgeObjectContext, because its EventHubKey is reached
            // through a cast below; any other implementation throws InvalidCastException.
            Precondition.Check(context != null, "Engine can't be constructed with a null context.");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
			
            m_Context = context;
            // Starts with an empty dictionary on the same event hub as the context, so a new
            // engine has nothing to interpolate until a dictionary is assigned or loaded.
            m_KeyFrames = new KeyFrameDictionary(((KnowledgeObjectContext)context).EventHubKey);
            m_SoundManager = new SoundManager(context.IsAnimationDataReadOnly);
            m_FileFinder = fileFinder;
            // Registration calls OnRegisterEvents, which subscribes this engine's handlers on the
            // context's hub; the postcondition confirms that the engine and its context share one
            // hub.
            RegisterForEventNotification(((KnowledgeObjectContext) context).EventHubKey);
            Postcondition.Check(EventHubKey == ((KnowledgeObjectContext)context).EventHubKey, "Engine must have same EventHub Tag as the engine's context.");
        }

        /// <summary>
        /// Lazy loader used before any interpolation. A dictionary marked PERSISTENT is skipped
        /// unless the configuration forces delayed loading. Otherwise the previously loaded
        /// animation may be released first, and the current one is read only when it holds no key
        /// frames, so a second call on an already filled dictionary reads nothing.
        /// </summary>
        public void LoadCurrentAnimationKeyFrames()
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");

            // Example: with AlwaysDelayLoad false and LoadingPreference PERSISTENT, the whole
            // block is skipped and only the loaded flag is set.
            if (m_Context.ActiveConfiguration.AnimationManager.AlwaysDelayLoad
                || m_KeyFrames.LoadingPreference != AnimationLoadingOption.PERSISTENT)
            {
                // Unload previous animation if loaded
                UnloadPreviousAnimationKeyFrames(m_KeyFrames);

                // Load current animation
                if (m_KeyFrames.Count == 0)
                {
                    AnimationDataLoader loader = new AnimationDataLoader(m_Context.EventHubKey, m_Context);
                    loader.DisplayAudioWarnings = true;

                    // The completed event is raised in finally, so listeners are told the load has
                    // ended even when LoadKeyFrames or the sound step throws.
                    try
                    {
                        FireDynamicAnimationLoadingStartEvent();
                        // The `as` cast gives null for a dictionary that is not a
                        // KeyFrameDictionary, and the loader then receives null.
                        loader.LoadKeyFrames(m_FileFinder, m_KeyFrames as KeyFrameDictionary,
                                                m_Context.ActiveConfiguration.ID);
                        // Recorded only after a successful load, so a failed load leaves the old
                        // reference for the next unload check.
                        m_PreviouslyLoadedAnimation = m_KeyFrames;
                        // Sound data is rebuilt from the key frames that were just loaded, so it
                        // must follow LoadKeyFrames.
                        LoadCurrentAnimationSoundData();
                    }
                    finally
                    {
                        FireDynamicAnimationLoadingCompleteEvent();
                    }
                }
            }

            IsCurrentAnimationLoaded = true;
        }

        /// <summary>
        /// Fills a given animation, which need not be the current one, using the engine's own file
        /// finder; audio warnings stay on.
        /// </summary>
        public void LoadCurrentAnimationKeyFrames(IKeyFrameDictionary animation)
        {
            Precondition.ObjectNotNull(m_FileFinder, "m_FileFinder");
            LoadCurrentAnimationKeyFrames(animation, m_FileFinder);
        }

        public void LoadCurrentAnimationKeyFrames(IKeyFrameDictionary animation, IFileFinder fileFinder)
        {
            LoadCurrentAnimationKeyFrames(animation, fileFinder, true);
        }

        /// <summary>
        /// Unlike the parameterless overload, this one always reads, never unloads another
        /// animation, raises no loading events and does not rebuild sound data. Callers who need
        /// audio must call LoadCurrentAnimationSoundData afterwards.
        /// </summary>
        public void LoadCurrentAnimationKeyFrames(IKeyFrameDictionary animation, IFileFinder fileFinder, bool showAudioWarnings)
        {
            Precondition.ArgumentNotNull(animation, "animation");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Precondition.ObjectNotNull(m_Context, "m_Context");

            AnimationDataLoader loader = new AnimationDataLoader(m_Context.EventHubKey, m_Context);
            loader.DisplayAudioWarnings = showAudioWarnings;

            loader.LoadKeyFrames(fileFinder, 
                                 animation as KeyFrameDictionary,
                                 m_Context.ActiveConfiguration.ID);
            IsCurrentAnimationLoaded = true;
        }

        /// <summary>
        /// Rebuilds the sound manager from scratch. Each key frame's AudioPath is resolved against
        /// the folder of the knowledge object's original location, and a sound is registered under
        /// that key frame's time only when the file exists. If two entries resolve to the same
        /// time, the first one registered is kept.
        /// </summary>
        public void LoadCurrentAnimationSoundData()
        {
            Invariant.ObjectNotNull(m_SoundManager, "m_SoundManager");
            m_SoundManager.Clear();

            // Relative audio paths are stored next to the knowledge object file, not next to the
            // working directory.
            string kODirectory = Path.GetDirectoryName(m_Context.KnowledgeObject.KnowledgeObjectOriginalLocation);

            foreach (IKeyFrame keyFrame in m_KeyFrames.Values)
            {
                // Path.Combine returns AudioPath unchanged when it is already rooted, so absolute
                // paths also work.
                string location = Path.Combine(kODirectory, keyFrame.AudioPath);
                if (File.Exists(location) && !m_SoundManager.Contains(keyFrame.Time))
                {
                    m_SoundManager.Add(keyFrame.Time, location);
                }
            }
        }

        public void UnloadCurrentAnimationKeyFrames()
        {
            // Passing null means no animation is protected by the differs-from-new check in
            // UnloadPreviousAnimationKeyFrames. The previous animation is then released when the
            // configuration forces delayed loading, or when it is an ONDEMAND animation other than
            // the current one.
            UnloadPreviousAnimationKeyFrames(null);
            IsCurrentAnimationLoaded = false;
        }

        /// <summary>
        /// Precondition: the key frame's time must exist in the current dictionary. The duration is
        /// looked up in the sound manager by that time, so a key frame without a registered sound
        /// can give null.
        /// </summary>
        public TimeSpan? GetAudioDuration(IKeyFrame keyframe)
        {
            Precondition.Check((m_KeyFrames.Contains(keyframe.Time)), "The key frame does not belong to the current animation.");
            return m_SoundManager.GetAudioDuration(keyframe.Time);
        }

        /// <summary>
        /// Builds the frame shown at a given time. The greatest key frame at or before the time and
        /// the least one at or after it are interpolated by the elapsed fraction between them. When
        /// both bounds share one time, the stored key frame itself is returned, not a copy. If
        /// reading a bound throws InvalidOperationException, the method falls back to the end
        /// bound, and null is returned when that also fails.
        /// </summary>
        public IKeyFrame FindInterpolatedFrame(double milliseconds)
        {
            // Ensures key frames exist before the bounds are searched; for a non-persistent
            // animation this can trigger a file load.
            LoadCurrentAnimationKeyFrames();

            TimeSpan interpolatedTimeSpan = TimeSpan.FromMilliseconds(milliseconds);

            // Find start and end state
            KeyFrameDictionaryEnumerator startFrameEnumerator =
                m_KeyFrames.GreatestLowerBound(interpolatedTimeSpan) as KeyFrameDictionaryEnumerator;
            // Example: key frames at 1000 ms and 3000 ms with a request for 1500 ms give start
            // 1000, end 3000, a duration of 2000 and a ratio of 0.25.
            KeyFrameDictionaryEnumerator endFrameEnumerator =
                m_KeyFrames.LeastUpperBound(interpolatedTimeSpan) as KeyFrameDictionaryEnumerator;

            // Create node list from 
            KeyFrame interpolatedFrame = null;
            // Any InvalidOperationException thrown inside this block, including one from the
            // interpolation steps, is silently caught, and the method continues to the end-bound
            // fallback.
            try
            {
                INodeStateDictionary startStates = startFrameEnumerator.Value.NodeStates;
                INodeStateDictionary endStates = endFrameEnumerator.Value.NodeStates;

                // Create initial animation frame
                double frameToFrameDuration = endFrameEnumerator.Key.TotalMilliseconds -
                                              startFrameEnumerator.Key.TotalMilliseconds;

                // A zero duration means both bounds sit at the same time, because the request
                // matches a key frame exactly.
                if (frameToFrameDuration != 0)
                {
                    // The new frame is built on this engine's hub, which is the same hub the
                    // commands below are looked up on.
                    interpolatedFrame = new KeyFrame(m_Context, EventHubKey, true);
                    interpolatedFrame.Time = interpolatedTimeSpan;

                    // Modify initial animation frame to be intermediated frame
                    EventHub hub = EventHubController.Instance[interpolatedFrame.EventHubKey];

                    // Without a hub the frame is returned with only its Time set and no commands.
                    if (null != hub)
                    {
                        //Interpolate constraints
                        InterpolateAnimatedConstraints(startFrameEnumerator.Value, endFrameEnumerator.Value,
                                                       interpolatedFrame, milliseconds, hub);

                        // Compute nodes transformations
                        double interpolationRatio = (interpolatedTimeSpan.TotalMilliseconds - startFrameEnumerator.Key.TotalMilliseconds)/
                                                    frameToFrameDuration;
                        // Both tables are filled with Hashtable.Add, which throws on a duplicate
                        // key, so they must be cleared before every hierarchy pass.
                        m_HierarchyNodeTransformations.Clear();
                        m_WorldTransformTable.Clear();
                        // Fills the two scratch tables for every node under the root whose branch
                        // contains at least one part.
                        InterpolateHierarchy(m_Context.HierarchyRoot, startStates as NodeStateDictionary,
                                             endStates as NodeStateDictionary, interpolationRatio);
                        KeyFrame endFrame = endFrameEnumerator.Entry.Value as KeyFrame;
                        // Parts driven by an animated constraint are collected so that their
                        // hierarchy-derived transforms can be left out; the constraint animation
                        // positions them instead.
                        List<IHierarchyPartNode> partsMovingInConstraints = CaptureMovingPartsInAnimatedConstraints(endFrameEnumerator.Value, startFrameEnumerator.Value, interpolatedFrame);
                        // The end frame supplies the locked-assembly list copied into the
                        // interpolated frame.
                        BuildChangeNodesTransforms(endFrame, hub, interpolatedFrame, partsMovingInConstraints);

                        // Interpolate camera data.
                        CameraPropertiesDictionary startCameraProperties = startFrameEnumerator.Value.CameraProperties as CameraPropertiesDictionary;
                        CameraPropertiesDictionary endCameraProperties = endFrameEnumerator.Value.CameraProperties as CameraPropertiesDictionary;

                        // Cameras are taken from the start frame, and each one is looked up by the
                        // same key in the end frame and in the context's camera table, so every
                        // camera recorded at the start should also exist in both of those.
                        foreach (DictionaryEntry startEntry in startCameraProperties)
                        {
                            RallaLia.PKM.Framework.ObjectManagement.CameraManagement.Camera camera = (RallaLia.PKM.Framework.ObjectManagement.CameraManagement.Camera)m_Context.Cameras[startEntry.Key];

                            // Locked cameras get no command and keep whatever view they already
                            // show.
                            if (!camera.Locked)
                            {
                                CameraViewProperties cameraViewProperties =
                                    TweeningUtilities.InterpolateCamera(camera,
                                                                        (CameraViewProperties)startEntry.Value,
                                                                        endCameraProperties[(string)startEntry.Key],
                                                                        interpolationRatio);
                                // A view with no target produces no command, so that camera is
                                // left unchanged for this frame.
                                if (null != cameraViewProperties.target)
                                {
                                    Command commandC = new Command(hub.Events[typeof(ChangeCameraProperties)],
                                                                   new ChangeCameraProperties.Arguments(
                                                                       new ChangeCameraProperties.Arguments.Values(camera, cameraViewProperties)));
                                    interpolatedFrame.Commands.Add(commandC);
                                }
                            }

                        }

                        // Interpolate clipping planes data if there are any.
                        if (startFrameEnumerator.Value.ClippingSets.Count > 0 || endFrameEnumerator.Value.ClippingSets.Count > 0)
                        {
                            // The clear command is always added first, so if interpolation yields
                            // an empty list the interpolated frame ends with no clipping at all.
                            Command clearClippingCommand = new Command(hub.Events[typeof(ClearClippingValues)],
                                                       new ClearClippingValues.Arguments(
                                                           new ClearClippingValues.Arguments.Values()));
                            interpolatedFrame.Commands.Add(clearClippingCommand);


                            ArrayList clippingList = m_Context.ActiveConfiguration.ClippingDataManager.InterpolateClipping(startFrameEnumerator.Value.ClippingSets, endFrameEnumerator.Value.ClippingSets, interpolationRatio);

                            if (clippingList.Count > 0)
                            {
                                Command setClippingCommand = new Command(hub.Events[typeof(SetWorldSpaceClipping)],
                                                           new SetWorldSpaceClipping.Arguments(
                                                               new SetWorldSpaceClipping.Arguments.Values(clippingList)));
                                interpolatedFrame.Commands.Add(setClippingCommand);
                            }
                        }
                    }
                }
                else
                {
                    // The stored key frame is returned directly, so any change a caller makes to
                    // it alters the animation.
                    interpolatedFrame = startFrameEnumerator.Value as KeyFrame;
                }
            }
            catch (InvalidOperationException)
            {
            }

            // Reached when the try block threw before a frame was assigned; the end bound is the
            // fallback.
            if (null == interpolatedFrame)
            {
                try
                {
                    interpolatedFrame = endFrameEnumerator.Value as KeyFrame;
                }
                catch (InvalidOperationException)
                {
                }
            }

            return interpolatedFrame;
        }

        /// <summary>
        /// Collects the parts moved by each constraint that was actually interpolated. Only the
        /// interpolated frame's constraint IDs are used, and InterpolateAnimatedConstraints adds
        /// only IDs present in both key frames, so indexing both frames by each ID finds an entry.
        /// A part moved by several constraints can appear more than once.
        /// </summary>
        private List<IHierarchyPartNode> CaptureMovingPartsInAnimatedConstraints(IKeyFrame keyFrameBefore, IKeyFrame keyFrameAfter, IKeyFrame interpolatedFrame)
        {
            Precondition.ArgumentNotNull(keyFrameBefore, "keyFrameBefore");
            Precondition.ArgumentNotNull(keyFrameAfter, "keyFrameAfter");
            Precondition.ArgumentNotNull(interpolatedFrame, "interpolatedFrame");

            List<IHierarchyPartNode> result = new List<IHierarchyPartNode>();

            if (interpolatedFrame.AnimatedConstraints.Count > 0)
            {
                foreach(string constraintId in interpolatedFrame.AnimatedConstraints.Keys)
                {
                    result.AddRange(GetPartsMovingByAnimatedConstraint(constraintId,
                                                                       keyFrameBefore.AnimatedConstraints[constraintId],
                                                                       keyFrameAfter.AnimatedConstraints[constraintId]));
                }
            }

            return result;
        }

        public void SetKeyFrameDictionary(IKeyFrameDictionary newAnimation, bool fireEvents = true)
        {
            // Compared by reference; assigning the same dictionary again raises no event.
            if(m_KeyFrames == newAnimation)
                return;

            m_KeyFrames = newAnimation;

            if (fireEvents && CurrentKeyFrameDictionaryChanged != null)
                   CurrentKeyFrameDictionaryChanged(this, new EventArgs<string>(m_KeyFrames != null ? m_KeyFrames.ID : string.Empty));
        }

        #region Updating Functions

        /// <summary>
        /// Snapshots the visible state of the selected, non-disposed callouts once. That snapshot
        /// is merged into the key frame at each given time, and then one KeyFrameUpdated event
        /// covers every time. Each time must exist in the current dictionary.
        /// </summary>
        public void UpdateVisibleCallouts(IEnumerable<TimeSpan> timesToUpdate)
        {
            Precondition.ArgumentNotNull(timesToUpdate, "timesToUpdate");

            Dictionary<ICallout, bool> calloutVisibility = new Dictionary<ICallout, bool>();

            // Save visibility of callouts before continuing
            foreach (ICallout callout in m_Context.CalloutManager.Callouts)
            {
                if (callout.IsDisposed) continue;

                ICalloutBox calloutBox = callout.CalloutBox;
                Invariant.ObjectNotNull(calloutBox, "calloutBox");
                // Only selected callout boxes go into the snapshot; unselected callouts keep
                // whatever membership each key frame already had.
                if (calloutBox.IsSelected)
                {
                    calloutVisibility.Add(callout, calloutBox.Visible);
                }
            }

            // Update visible callouts for each time to update
            foreach (TimeSpan time in timesToUpdate)
            {
                // The per-frame overload keeps its default fireEvents of true, so InformUpdate
                // also runs once per frame as well as once at the end.
                UpdateVisibleCallouts(calloutVisibility, m_KeyFrames[time]);
            }

            // Inform updates
            EventHub eventHub = EventHubController.Instance[EventHubKey];
            Invariant.ObjectNotNull(eventHub, "eventHub");
            // The engine also listens to KeyFrameUpdated, so this event also re-syncs sounds for
            // these times through KeyFrameUpdatedHandler.
            FireKeyFramesUpdated(timesToUpdate, eventHub);
            TriggerUpdate();
        }

        /// <summary>
        /// Merges a visibility snapshot into one key frame. Callouts missing from the snapshot keep
        /// their membership, callouts in the snapshot keep it only if they are visible, and visible
        /// snapshot callouts missing from the frame are appended. Example: a frame with {A, B} and
        /// a snapshot {B: hidden, C: visible} ends with {A, C}.
        /// </summary>
        public void UpdateVisibleCallouts(Dictionary<ICallout, bool> calloutsAndVisible,
                                          IKeyFrame frameToUpdate,
                                          bool fireEvents = true)
        {
            Precondition.ArgumentNotNull(calloutsAndVisible, "calloutsAndVisible");
            Precondition.ArgumentNotNull(frameToUpdate, "frameToUpdate");

            List<ICallout> updatedCalloutList = new List<ICallout>();

            // Update list of visible callouts in frame
            foreach (ICallout callout in frameToUpdate.VisibleCallouts)
            {
                if (calloutsAndVisible.ContainsKey(callout))
                {
                    if (calloutsAndVisible[callout])
                    {
                        updatedCalloutList.Add(callout);
                    }
                }
                else
                {
                    updatedCalloutList.Add(callout);
                }

            }

            // Add callouts not visible at initial frame but visible at current frame
            foreach (KeyValuePair<ICallout, bool> pair in calloutsAndVisible)
            {
                ICallout callout = pair.Key;
                bool visible = pair.Value;
                if (!frameToUpdate.VisibleCallouts.Contains(callout) && visible)
                    updatedCalloutList.Add(callout);
            }

            // The list is replaced as a whole. Frame callouts keep their order, and newly visible
            // ones follow them.
            frameToUpdate.VisibleCallouts = updatedCalloutList;

            if (fireEvents)
            {
                TriggerUpdate();
            }
        }
        #endregion

        #region Updating Camera

        /// <summary>
        /// Captures every camera in the context under its ID. Each view's zoom is capped at that
        /// camera's maximum scaling for this context; for example, a zoom of 5 with a maximum of 3
        /// is stored as 3.
        /// </summary>
        public ICameraPropertiesDictionary GetCurrentCameraViews()
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");

            CameraPropertiesDictionary cameraViews = new CameraPropertiesDictionary();

            // Get camera properties of current views.
            foreach (RallaLia.PKM.Framework.ObjectManagement.CameraManagement.Camera camera in m_Context.Cameras.Values)
            {
                // Get camera's current view.
                CameraViewProperties cameraCurView = camera.CurrentView;

                // Clamp zoom if needed.
                cameraCurView.zoom = System.Math.Min(cameraCurView.zoom, camera.GetMaxScaling(m_Context));

                // Add actual camera's current view to the dictionary.
                cameraViews.Add(camera.ID, cameraCurView);
            }

            return cameraViews;
        }

        /// <summary>
        /// Captures the live camera views once and writes the same views into the key frame at each
        /// time. It then raises one KeyFrameUpdated for all times and calls InformUpdate. Each time
        /// must exist in the current dictionary.
        /// </summary>
        public void UpdateKeyFrameCamera(IEnumerable<TimeSpan> timesToUpdate)
        {
            Precondition.ArgumentNotNull(timesToUpdate, "timesToUpdate");

            ICameraPropertiesDictionary cameraViews = GetCurrentCameraViews();

            foreach (TimeSpan time in timesToUpdate)
            {
                UpdateKeyFrameCamera(cameraViews, m_KeyFrames[time], false);
            }

            EventHub eventHub = EventHubController.Instance[EventHubKey];
            Invariant.ObjectNotNull(eventHub, "eventHub");
            FireKeyFramesUpdated(timesToUpdate, eventHub);
            TriggerUpdate();
        }

        /// <summary>
        /// Replaces, not merges. The frame's camera properties are cleared first, so a camera
        /// missing from targetCameraViews loses its entry in this frame.
        /// </summary>
        public void UpdateKeyFrameCamera(ICameraPropertiesDictionary targetCameraViews,
                                         IKeyFrame frameToUpdate,
                                         bool fireEvents = true)
        {
            Precondition.ArgumentNotNull(targetCameraViews, "targetCameraViews");
            Precondition.ArgumentNotNull(frameToUpdate, "frameToUpdate");

            // The cast requires the concrete CameraPropertiesDictionary, and any other
            // implementation throws InvalidCastException.
            CameraPropertiesDictionary cameraProperties = (CameraPropertiesDictionary)frameToUpdate.CameraProperties;
            cameraProperties.Clear();

            foreach (DictionaryEntry entry in targetCameraViews)
            {
                string cameraId = entry.Key as string;
                Invariant.ObjectNotNull(cameraId, "cameraId");
                cameraProperties.Add(cameraId, targetCameraViews[cameraId]);
            }

            // Commands are rebuilt from the changed properties, so that playing the frame applies
            // the new camera views.
            frameToUpdate.BuildCommandsFromCurrentState();

            if (fireEvents)
            {
                TriggerUpdate();
            }
        }

        #endregion

        #region Updating Nodes Visibility

        /// <summary>
        /// Collects the nodes once with the combined SelectedNodes and PartNodes selector, then
        /// copies their current Visible flags into the key frame at each time before raising a
        /// single KeyFrameUpdated.
        /// </summary>
        public void UpdateKeyFramePartsVisibility(IEnumerable<TimeSpan> timesToUpdate)
        {
            Precondition.ArgumentNotNull(timesToUpdate, "timesToUpdate");

            EventHub eventHub = EventHubController.Instance[EventHubKey];
            Invariant.ObjectNotNull(eventHub, "event hub.");

            IHierarchyNodeCollection nodes = m_Context.HierarchyRoot.Collect(
                NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes);

            foreach (TimeSpan time in timesToUpdate)
            {
                IKeyFrame frameToUpdate = m_KeyFrames[time];

                UpdateKeyFramePartsVisibility(frameToUpdate, nodes.Values, false);
            }

            FireKeyFramesUpdated(timesToUpdate, eventHub);
            TriggerUpdate();
        }

        /// <summary>
        /// Updates a keyframe visibility of the input nodes.
        /// </summary>
        public void UpdateKeyFramePartsVisibility(IKeyFrame frameToUpdate, ICollection nodes, bool fireEvents = true)
        {
            Precondition.ArgumentNotNull(frameToUpdate, "frameToUpdate");
            Precondition.ArgumentNotNull(nodes, "nodes");

            foreach (IHierarchyNode node in nodes)
            {
                // Every node passed in must already have a state in the frame under its ID.
                frameToUpdate.NodeStates[node.ID].Visible = node.Visible;
            }

            // Rebuild commands
            frameToUpdate.BuildCommandsFromCurrentState();

            if (fireEvents)
            {
                TriggerUpdate();
            }
        }

        #endregion

        #region Updating Flow State's Reference

        /// <summary>
        /// Re-captures flow-state references from the active configuration's flow manager into the
        /// key frame at each time, then raises one KeyFrameUpdated for all of them.
        /// </summary>
        public void UpdateKeyFrameFlowStateReferences(System.Collections.Generic.IEnumerable<TimeSpan> timesToUpdate)
        {
            // Verify preconditions.
            Precondition.ArgumentNotNull(timesToUpdate, "timesToUpdate");

            // Get the event hub object.
            EventHub eventHub = EventHubController.Instance[EventHubKey];
            // Unlike the sibling batch updaters, this one checks the hub as a precondition before
            // any frame is touched.
            Precondition.ObjectNotNull(eventHub, "eventHub");

            // Update selected key frame(s).
            foreach (TimeSpan time in timesToUpdate)
            {
                UpdateKeyFrameFlowStateReferences(m_KeyFrames[time], false);
            }

            // Fire events.
            FireKeyFramesUpdated(timesToUpdate, eventHub);
            TriggerUpdate();
        }

        /// <summary>
        /// Captures from the active configuration's flow manager. Commands are rebuilt afterwards,
        /// so the frame replays the captured references.
        /// </summary>
        public void UpdateKeyFrameFlowStateReferences(IKeyFrame frameToUpdate, bool fireEvents = true)
        {
            Precondition.ArgumentNotNull(frameToUpdate, "frameToUpdate");
            
            // Get flow manager.
            IFlowManager flowManager = m_Context.ActiveConfiguration.FlowManager;
			
            // Update flow state references.
            frameToUpdate.CaptureFlowStateReferences(flowManager);
            
            // Rebuild commands for current state.
            frameToUpdate.BuildCommandsFromCurrentState();

            // Fire events.
            if (fireEvents)
            {
                TriggerUpdate();
            }
        }

        #endregion

        #region Update Part's Transform

        /// <summary>
        /// Collects the nodes once with the combined SelectedNodes and PartNodes selector, and
        /// stores each node's live world transform, with a recomputed relative transform, into the
        /// key frame at each time. One KeyFrameUpdated then covers them all.
        /// </summary>
        public void UpdateKeyFramePartsTransform(IEnumerable<TimeSpan> timesToUpdate)
        {
            Precondition.ArgumentNotNull(timesToUpdate, "timesToUpdate");
            EventHub eventHub = EventHubController.Instance[EventHubKey];
            Invariant.ObjectNotNull(eventHub, "event hub.");

            IHierarchyNodeCollection nodes = m_Context.HierarchyRoot.Collect(
                NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes);

            foreach (TimeSpan time in timesToUpdate)
            {
                IKeyFrame frameToUpdate = m_KeyFrames[time];

                UpdateKeyFramePartsTransform(frameToUpdate, nodes.Values, false);
            }

            FireKeyFramesUpdated(timesToUpdate, eventHub);
            TriggerUpdate();
        }

        /// <summary>
        /// Updates a keyframe object's world and relative transforms of the input nodes 
        /// based on their current world transform.
        /// </summary>
        /// <param name="keyframe">Keyframe where the transform will be saved</param>
        /// <param name="nodes">Collection of nodes that have to be captured</param>
        public void UpdateKeyFramePartsTransform(IKeyFrame keyframe, ICollection nodes, bool fireEvents = true)
        {
            Precondition.ArgumentNotNull(keyframe, "keyframe");
            Precondition.ArgumentNotNull(nodes, "nodes");
            Invariant.ObjectNotNull(m_Context, "m_Context");

            // Fetched once before the loop, so every node sees the same grouping of attach
            // relationships by parent.
            IDictionary<IWorkspaceObject, ICollection<IAttachRelationship>> attachRelationships =
                m_Context.AttachRelationships.GetAttachRelationshipsSortedByParent();

            foreach (IHierarchyPartNode node in nodes)
            {
                // calculate part transform in the frame
                IPart part = node.Part;
                // The relative transform is taken against the snap-to node's world transform as
                // stored in this key frame, not against that node's live transform.
                IHierarchyNode parentNode = node.Part.GetSnapToNode();

                IMatrix4x4 newRelativeTransform;
                if (parentNode != null)
                {
                    newRelativeTransform =
                        CalculateRelativeTransform(keyframe.NodeStates[parentNode.ID].
                                                       WorldTransformation,
                                                   part.WorldTransform);
                }
                else
                {
                    // With no snap-to node, only the part's world transform is composed into the
                    // relative matrix.
                    newRelativeTransform = CalculateRelativeTransform(null,
                                                                      part.WorldTransform);
                }

                SetTransform(keyframe, node, part.WorldTransform, newRelativeTransform);

                // Only Primary relationships are updated. The child's world transform stays as
                // recorded in the key frame, and only its relative transform is recomputed against
                // the parent's new world transform.
                if (attachRelationships.ContainsKey(part))
                {
                    foreach (IAttachRelationship relationship in attachRelationships[part])
                    {
                        if (relationship.Type == AttachRelationshipTypes.Primary)
                        {
                            // The child must be a Part with an associated hierarchy node and a
                            // state in the frame; any other child type gives null here and fails
                            // on the lookup below.
                            IHierarchyPartNode child =
                                (relationship.Child as Part).AssociatedHierarchyNode;
                            IMatrix4x4 childWorldTransform =
                                keyframe.NodeStates[child.ID].WorldTransformation;
                            IMatrix4x4 newChildRelativeTransform =
                                CalculateRelativeTransform(part.WorldTransform,
                                                           childWorldTransform);
                            SetTransform(keyframe, child, childWorldTransform,
                                         newChildRelativeTransform);
                        }
                    }
                }
            }

            // Update keyframe commands.
            keyframe.BuildCommandsFromCurrentState();

            if (fireEvents)
            {
                TriggerUpdate();
            }
        }

        #endregion

        /// <summary>
        /// Base disposal runs first, which unregisters the event handlers before the fields they
        /// use are cleared. After this, most methods would meet null fields.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (m_KeyFrames != null)
            {
                m_KeyFrames.Dispose();
                m_KeyFrames = null;
            }

            m_SoundManager = null;

            m_PreviouslyLoadedAnimation = null;
            m_Context = null;
        }

        #endregion

        #region Protected Overridden Methods

        /// <summary>
        /// Nine handlers are subscribed here, and OnUnregisterEvents must remove the same nine.
        /// </summary>
        protected override void OnRegisterEvents(EventHub eventHub)
        {
            base.OnRegisterEvents(eventHub);
            eventHub.RegisterAsListenerForEvent(typeof(CreateKeyFrame), new CreateKeyFrame.Delegate(CreateKeyFrameHandler));
            eventHub.RegisterAsListenerForEvent(typeof(KeyFrameCreated), new KeyFrameCreated.Delegate(KeyFrameCreatedHandler));
            eventHub.RegisterAsListenerForEvent(typeof(MoveKeyFrame), new MoveKeyFrame.Delegate(MoveKeyFrameHandler));
            eventHub.RegisterAsListenerForEvent(typeof(DeleteKeyFrame), new DeleteKeyFrame.Delegate(DeleteKeyFrameHandler));
            eventHub.RegisterAsListenerForEvent(typeof(UpdateKeyFrame), new UpdateKeyFrame.Delegate(UpdateKeyFrameHandler));
            eventHub.RegisterAsListenerForEvent(typeof(KeyFrameUpdated), new KeyFrameUpdated.Delegate(KeyFrameUpdatedHandler));
            eventHub.RegisterAsListenerForEvent(typeof(UpdateViewport), new UpdateViewport.Delegate(UpdateViewportHandler));
            eventHub.RegisterAsListenerForEvent(typeof(CreateSound), new CreateSound.Delegate(CreateSoundHandler));
            eventHub.RegisterAsListenerForEvent(typeof(DeleteSound), new DeleteSound.Delegate(DeleteSoundHandler));
        }

        /// <summary>
        /// The handlers are removed by passing newly built delegates for the same methods, so this
        /// list has to match the registrations in OnRegisterEvents.
        /// </summary>
        protected override void OnUnregisterEvents(EventHub eventHub)
        {
            // Must call base Unregister to clean up
            base.OnUnregisterEvents(eventHub);

            eventHub.UnRegisterAsListenerForEvent(typeof(CreateKeyFrame), new CreateKeyFrame.Delegate(CreateKeyFrameHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(KeyFrameCreated), new KeyFrameCreated.Delegate(KeyFrameCreatedHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(MoveKeyFrame), new MoveKeyFrame.Delegate(MoveKeyFrameHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(DeleteKeyFrame), new DeleteKeyFrame.Delegate(DeleteKeyFrameHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(UpdateKeyFrame), new UpdateKeyFrame.Delegate(UpdateKeyFrameHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(KeyFrameUpdated), new KeyFrameUpdated.Delegate(KeyFrameUpdatedHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(UpdateViewport), new UpdateViewport.Delegate(UpdateViewportHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(CreateSound), new CreateSound.Delegate(CreateSoundHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(DeleteSound), new DeleteSound.Delegate(DeleteSoundHandler));
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// For each constraint present in both frames with differing times, sets a time at the same
        /// fraction between them. Example: frames at 1000 ms and 2000 ms with currentTime 1250 give
        /// a ratio of 0.25, so constraint times of 0 s and 4 s give 1 s. The
        /// ShowAnimatedConstraints command is added even when nothing was interpolated.
        /// </summary>
        void InterpolateAnimatedConstraints(IKeyFrame startFrame, IKeyFrame endFrame, 
                                           IKeyFrame targetFrame, double currentTime, EventHub hub)
        {
            Precondition.ArgumentNotNull(startFrame, "startFrame");
            Precondition.ArgumentNotNull(endFrame, "endFrame");
            Precondition.ArgumentNotNull(targetFrame, "targetFrame");
            Precondition.ArgumentNotNull(hub, "hub");
            // The current time must be strictly above zero.
            Precondition.ArgumentRange((currentTime > 0f), "currentTime");

            IDictionary<string, TimeSpan> startData = startFrame.AnimatedConstraints;
            IDictionary<string, TimeSpan> endData = endFrame.AnimatedConstraints;

            Dictionary<string, TimeSpan> interpolationData = new Dictionary<string, TimeSpan>();

            foreach(string id in startData.Keys)
            {
                // Constraints present in only one of the frames are skipped, so they are neither
                // shown nor added to the target frame.
                if(!endData.ContainsKey(id)) continue;

                TimeSpan startTime = startData[id];
                TimeSpan endTime = endData[id];
                TimeSpan deltaTime = endTime - startTime;

                // A constraint whose time does not change between the frames is left out, and so
                // it is also absent from CaptureMovingPartsInAnimatedConstraints.
                if(deltaTime == TimeSpan.Zero) continue;

                double interpolationRatio = ((double)(currentTime - startFrame.Time.TotalMilliseconds) /
                                                    (endFrame.Time.TotalMilliseconds - startFrame.Time.TotalMilliseconds));

                TimeSpan newValue =
                    TimeSpan.FromMilliseconds(startTime.TotalMilliseconds +
                                      deltaTime.TotalMilliseconds * interpolationRatio);
                interpolationData.Add(id, newValue);
                // Adding to the target frame's dictionary throws if that ID is already present, so
                // the target frame must start without animated constraints.
                targetFrame.AnimatedConstraints.Add(id, newValue);
            }
            targetFrame.Commands.Add(new Command(hub.Events[typeof(ShowAnimatedConstraints)],
                                                new ShowAnimatedConstraints.Arguments(
                                                    new ShowAnimatedConstraints.Arguments.Values(interpolationData))));
        }

        /// <summary>
        /// Moves the scratch-table results into the interpolated frame, except for parts in
        /// partsToIgnore. It then appends source's locked assemblies and adds one
        /// ChangeNodesTransforms command built from the frame's own tables.
        /// </summary>
        private void BuildChangeNodesTransforms(KeyFrame source, EventHub hub, KeyFrame interpolatedFrame, ICollection<IHierarchyPartNode> partsToIgnore)
        {
            foreach (DictionaryEntry entry in m_HierarchyNodeTransformations)
            {
                IHierarchyPartNode part = (entry.Key as IHierarchyPartNode);
                // Non-part nodes such as branches are never filtered out.
                if (part != null && partsToIgnore.Contains(part))
                    continue;
                interpolatedFrame.HierarchyNodeTransformations.Add(entry.Key, entry.Value);
            }

            foreach (DictionaryEntry entry in m_WorldTransformTable)
            {
                IHierarchyPartNode part = (entry.Key as IHierarchyPartNode);
                if (part != null && partsToIgnore.Contains(part))
                    continue;
                interpolatedFrame.IsWorldTransformTable.Add(entry.Key, entry.Value);
            }

            foreach (string id in source.LockedAssemblies)
            {
                interpolatedFrame.LockedAssemblies.Add(id);
            }

            Command cmd = new Command(hub.Events[typeof(ChangeNodesTransforms)],
                                        new ChangeNodesTransforms.Arguments(
                                            new ChangeNodesTransforms.Arguments.Values(
                                                interpolatedFrame.HierarchyNodeTransformations,
                                                interpolatedFrame.IsWorldTransformTable,
                                                interpolatedFrame.LockedAssemblies)));
            interpolatedFrame.Commands.Add(cmd);
        }

        /// <summary>
        /// Releases the previously loaded animation when it is not newAnimation and has no unsaved
        /// edits. If the active configuration no longer lists it, the reference is dropped without
        /// unloading. Otherwise it is unloaded when delayed loading is forced, or when it is an
        /// ONDEMAND animation other than the current one.
        /// </summary>
        private void UnloadPreviousAnimationKeyFrames(IKeyFrameDictionary newAnimation)
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");
            // A dirty animation is never unloaded here, so unsaved edits survive a switch of
            // animation.
            if ((m_PreviouslyLoadedAnimation != null) &&
                (m_PreviouslyLoadedAnimation != newAnimation) &&
                (m_PreviouslyLoadedAnimation.IsDirty == false))
            {
                Invariant.ObjectNotNull(m_Context.ActiveConfiguration, "active configuration");
                Invariant.ObjectNotNull(m_Context.ActiveConfiguration.AnimationManager, "animation manager");
                IReadonlyDictionary<string, IKeyFrameDictionary> keyFrameDictionaries = m_Context.ActiveConfiguration.
                                                                                            AnimationManager.
                                                                                            KeyFrameDictionaries;
                if (keyFrameDictionaries != null)
                {
                    if (!keyFrameDictionaries.ContainsKey(m_PreviouslyLoadedAnimation.ID))
                    {
                        // Animation deleted in current configuration
                        m_PreviouslyLoadedAnimation = null;
                        return;
                    }
                }
                // Example: AlwaysDelayLoad false, a previous ONDEMAND animation and a different
                // current one lead to an unload; a previous PERSISTENT one is kept.
                if (m_Context.ActiveConfiguration.AnimationManager.AlwaysDelayLoad ||
                    ((m_PreviouslyLoadedAnimation != m_KeyFrames) &&
                     (m_PreviouslyLoadedAnimation.LoadingPreference == AnimationLoadingOption.ONDEMAND)))
                {
                    m_PreviouslyLoadedAnimation.UnloadKeyFrames();
                    m_PreviouslyLoadedAnimation = null;
                    //People shouldn't use the same animation twice, because when you load the
                    //animation data, it will overwrite the animation data on the current animation.
                }
                Invariant.ObjectNotNull(m_SoundManager, "m_SoundManager");
            }
        }

        // Keyframes
        private void UpdateKeyFrameHandler(object sender, UpdateKeyFrame.Arguments arguments)
        {
            // Rebuilds the commands of the key frame at the event's time from the context. It then
            // marks the context modified and raises KeyFrameUpdated, whose handler re-syncs that
            // frame's sound.
            EventHub hub = EventHubController.Instance[EventHubKey];
            IKeyFrame frame = m_KeyFrames[arguments.ValueObject.Time];
            frame.BuildCommands(m_Context, true);
            ContextModified();
            FireKeyFrameUpdated(arguments.ValueObject.Time, hub);
            TriggerUpdate();
        }

        private void FireKeyFrameUpdated(TimeSpan time, EventHub eventHub)
        {
            Precondition.ArgumentNotNull(eventHub, "eventHub");

            KeyFrameUpdated.Arguments.Values args = new KeyFrameUpdated.Arguments.Values(time);
            KeyFrameUpdated.Arguments updatedArguments = new KeyFrameUpdated.Arguments(args);
            eventHub.Events[typeof(KeyFrameUpdated)].Invoke(this, updatedArguments);
        }

        /// <summary>
        /// Batch form of FireKeyFrameUpdated: one event carries every updated time.
        /// </summary>
        private void FireKeyFramesUpdated(IEnumerable<TimeSpan> updatedTimes, EventHub eventHub)
        {
            Precondition.ArgumentNotNull(updatedTimes, "updatedTimes");
            Precondition.ArgumentNotNull(eventHub, "eventHub");

            KeyFrameUpdated.Arguments.Values args = new KeyFrameUpdated.Arguments.Values(updatedTimes);
            KeyFrameUpdated.Arguments updatedArguments = new KeyFrameUpdated.Arguments(args);
            eventHub.Events[typeof(KeyFrameUpdated)].Invoke(this, updatedArguments);
        }

        /// <summary>
        /// For each updated time, re-requests a sound when the key frame still exists and has an
        /// audio path; otherwise it drops any sound at that time. Deleted key frames therefore also
        /// lose their audio.
        /// </summary>
        private void KeyFrameUpdatedHandler(object sender, KeyFrameUpdated.Arguments arguments)
        {
            // Code Contract
            Precondition.ObjectNotNull(m_Context, "Null knowledge object context.");
            Precondition.ArgumentNotNull(arguments, "arguments");
            Precondition.ArgumentNotNull(arguments.ValueObject, "ValueObject");
            Precondition.ArgumentNotNull(arguments.ValueObject.UpdatedFrameTimes, "UpdatedFrameTimes");

            EventHub eventHub = EventHubController.Instance[EventHubKey];
            Invariant.ObjectNotNull(eventHub, "eventHub");
            foreach (TimeSpan time in arguments.ValueObject.UpdatedFrameTimes)
            {
                if (m_KeyFrames.Contains(time) && m_KeyFrames[time].AudioPath != string.Empty)
                {
                    // The sound is reloaded through the CreateSound event rather than directly, so
                    // CreateSoundHandler is the one place that resolves and checks the file.
                    eventHub.Events[typeof (CreateSound)].Invoke(this,
                                                                 new CreateSound.Arguments(
                                                                     new CreateSound.Arguments.Values(m_KeyFrames[time].
                                                                                                          AudioPath,
                                                                                                      time)));
                }
                else
                {
                    if ((m_SoundManager != null) && m_SoundManager.Contains(time))
                    {
                        m_SoundManager.Remove(time);
                    }
                }
            }
        }


        private void UpdateViewportHandler(object sender, UpdateViewport.Arguments arguments)
        {
            // The frame is looked up by exact time, so the time must match a key frame.
            m_KeyFrames[arguments.ValueObject.Time].Invoke();
        }

        /// <summary>
        /// Removes each requested key frame with its sound, then raises one KeyFrameDeleted event
        /// that pairs the times with the removed frames in the same order. Every time must exist;
        /// if one does not, the invariant fails after the earlier ones were already removed.
        /// </summary>
        private void DeleteKeyFrameHandler(object sender, DeleteKeyFrame.Arguments arguments)
        {
            EventHub hub = EventHubController.Instance[EventHubKey];

            List<IKeyFrame> deletedKeyFrames = new List<IKeyFrame>();

            foreach(TimeSpan timeSpan in arguments.ValueObject.TimeSpansToBeDeleted)
            {
                Invariant.Check(m_KeyFrames.Contains(timeSpan), "The timespan is not in the animaiton");

                //Must verify that sound manager supports KeyFrames.
                if ((m_SoundManager != null) && m_SoundManager.Contains(timeSpan))
                {
                    m_SoundManager.Remove(timeSpan);
                }

                // The frame is captured before removal, so KeyFrameDeleted listeners still receive
                // the objects.
                deletedKeyFrames.Add(m_KeyFrames[timeSpan]);
                m_KeyFrames.Remove(timeSpan);
            }

            KeyFrameDeleted.Arguments.Values values = new KeyFrameDeleted.Arguments.Values(
                arguments.ValueObject.TimeSpansToBeDeleted, deletedKeyFrames);
            KeyFrameDeleted.Arguments passToHub = new KeyFrameDeleted.Arguments(values);

            hub.Events[typeof(KeyFrameDeleted)].Invoke(this, passToHub);
            CurrentKeyFrameDictionary.InformUpdate();
            ContextModified();
        }

        /// <summary>
        /// Removes the sound at the event's start time and refreshes the properties panel for that
        /// time; it does nothing when there is no sound manager.
        /// </summary>
        private void DeleteSoundHandler(object sender, DeleteSound.Arguments arguments)
        {
            if (m_SoundManager == null)
            {
                return;
            }
            m_SoundManager.Remove(arguments.ValueObject.StartTime);
			
            EventHub eventHub = EventHubController.Instance[EventHubKey];
            Invariant.ObjectNotNull(eventHub, "eventHub");
            eventHub.Events[typeof(UpdatePropertiesPanel)].Invoke(this,
                                                                  new UpdatePropertiesPanel.Arguments(
                                                                      new
                                                                          UpdatePropertiesPanel.Arguments.Values(
                                                                          arguments.ValueObject.StartTime)));
            ContextModified();
        }

        /// <summary>
        /// Shifts each selected key frame by Offset seconds. Anything already at the target time is
        /// overwritten, and the sound is re-registered from the frame's audio path. The processing
        /// order keeps a frame that is still waiting to move from being overwritten. Example:
        /// selected 1 s and 2 s with offset +1 move 2 s to 3 s first, then 1 s to 2 s.
        /// </summary>
        private void MoveKeyFrameHandler(object sender, MoveKeyFrame.Arguments arguments)
        {
            double offset = arguments.ValueObject.Offset;
            ArrayList selectedTimeSpans = arguments.ValueObject.SelectedTimeSpans;

            for (int i = 0; i < selectedTimeSpans.Count; i++)
            {
                //if the offset is positive, we would like to remove the last element first.
                //if the offset is negative, we would like to remove the first element first.
                int timeSpanIndex = offset > 0 ? (selectedTimeSpans.Count - i - 1) : i;
                TimeSpan timeSpan = (TimeSpan) selectedTimeSpans[timeSpanIndex];
                TimeSpan newTime = TimeSpan.FromSeconds(timeSpan.TotalSeconds + offset);
                IKeyFrame frame = m_KeyFrames[timeSpan];

                m_KeyFrames.Remove(timeSpan);
                // Unlike other handlers, this one uses the sound manager without a null check, so
                // it must exist.
                m_SoundManager.Remove(timeSpan);

                //Maybe it isn't going to move, maybe it's being replaced and overridden?
                if (m_KeyFrames.Contains(newTime))
                {
                    m_KeyFrames.Remove(newTime);
                    m_SoundManager.Remove(newTime);
                }

                frame.Time = newTime;
                string knowledgeObjectDirectory = Path.GetDirectoryName(m_Context.KnowledgeObject.
                                                                            KnowledgeObjectOriginalLocation);

                string location = Path.Combine(knowledgeObjectDirectory, frame.AudioPath);
                // Sound is re-added only when the resolved file exists, so a frame whose file has
                // gone moves without audio.
                if (File.Exists(location))
                {
                    m_SoundManager.Add(frame.Time, location);
                }
                m_KeyFrames.Add(newTime, frame);
            }

            EventHub hub = EventHubController.Instance[EventHubKey];
            // Listeners get the whole dictionary plus the original, unshifted selected times and
            // the offset, from which they can recompute the new times.
            KeyFramesMoved.Arguments.Values values =
                new KeyFramesMoved.Arguments.Values(m_KeyFrames, selectedTimeSpans, offset,
                                                    arguments.ValueObject.IsUserAction);
            KeyFramesMoved.Arguments newArguments = new KeyFramesMoved.Arguments(values);
            hub.Events[typeof(KeyFramesMoved)].Invoke(this, newArguments);
            CurrentKeyFrameDictionary.InformUpdate();
            ContextModified();
        }

        /// <summary>
        /// Creates a key frame from the current context at the event's time, replacing any frame
        /// already there, and optionally raises KeyFrameCreated, which this engine also handles to
        /// register the frame's audio.
        /// </summary>
        private void CreateKeyFrameHandler(object sender, CreateKeyFrame.Arguments arguments)
        {
            // Code Contract
            Precondition.Check(m_Context != null, "Null knowledge object context.");


            TimeSpan keyFrameTime = arguments.ValueObject.Time;
            // The render canvas is switched to the primary canvas before the KeyFrame is
            // constructed from the context.
            m_Context.RenderCanvas = m_Context.PrimaryCanvas;
            KeyFrame generatedFrame = new KeyFrame(m_Context, EventHubKey);

            // Add would meet an existing key, so an existing frame at this time is removed first;
            // any sound stored at that time is not touched here.
            if (CurrentKeyFrameDictionary.Contains(keyFrameTime))
            {
                CurrentKeyFrameDictionary.Remove(keyFrameTime);
            }
            generatedFrame.Time = keyFrameTime;
            CurrentKeyFrameDictionary.Add(keyFrameTime, generatedFrame);

            if (arguments.ValueObject.GenerateEvents)
            {
                KeyFrameCreated.Arguments.Values args =
                    new KeyFrameCreated.Arguments.Values(CurrentKeyFrameDictionary, keyFrameTime);

                KeyFrameCreated.Arguments passArgument = new KeyFrameCreated.Arguments(args);

                EventHub hub = EventHubController.Instance[EventHubKey];
                hub.Events[typeof(KeyFrameCreated)].Invoke(this, passArgument);
            }

            CurrentKeyFrameDictionary.InformUpdate();
            ContextModified();
        }

        /// <summary>
        /// Requests a sound for the newly created frame when it has an audio path; a frame not
        /// found in the given dictionary is ignored.
        /// </summary>
        private void KeyFrameCreatedHandler(object sender, KeyFrameCreated.Arguments arguments)
        {
            Precondition.ObjectNotNull(m_Context, "Null knowledge object context.");
            Precondition.ArgumentNotNull(arguments, "arguments");
            Precondition.ArgumentNotNull(arguments.ValueObject, "ValueObject");
            Precondition.ArgumentNotNull(arguments.ValueObject.KeyFrameDictionary, "KeyFrameDictionary");
            Precondition.ArgumentNotNull(arguments.ValueObject.Time, "Time");

            if (arguments.ValueObject.KeyFrameDictionary.Contains(arguments.ValueObject.Time))
            {
                IKeyFrame keyFrame = arguments.ValueObject.KeyFrameDictionary[arguments.ValueObject.Time];

                if (keyFrame.AudioPath != string.Empty)
                {
                    EventHub eventHub = EventHubController.Instance[EventHubKey];
                    Invariant.ObjectNotNull(eventHub, "eventHub");
                    eventHub.Events[typeof(CreateSound)].Invoke(this,
                                                                new CreateSound.Arguments(
                                                                    new CreateSound.Arguments.Values(keyFrame.AudioPath,
                                                                                                     keyFrame.Time)));
                }
            }
        }

        //Create Sound

        private void CreateSoundHandler(object sender, CreateSound.Arguments arguments)
        {
            //Code Contract
            Precondition.Check(m_Context != null, "Null knowledge object context.");
            // Replaces any sound at the start time with the file resolved against the knowledge
            // object's folder, adding it only if the file exists. It then refreshes the properties
            // panel and marks the context modified. A missing file therefore leaves that time
            // without sound.
            if (CurrentSoundManager == null)
            {
                return;
            }
            TimeSpan sourceTimeSpan = arguments.ValueObject.StartTime;
            if (CurrentSoundManager.Contains(sourceTimeSpan))
            {
                CurrentSoundManager.Remove(sourceTimeSpan);
            }
            string knowledgeObjectDirectory = Path.GetDirectoryName(m_Context.KnowledgeObject.
                                                                        KnowledgeObjectOriginalLocation);
            string location = Path.Combine(knowledgeObjectDirectory, arguments.ValueObject.FilePath);
            if (File.Exists(location))
            {
                CurrentSoundManager.Add(arguments.ValueObject.StartTime, location);
            }
            EventHub eventHub = EventHubController.Instance[EventHubKey];
            Invariant.ObjectNotNull(eventHub, "eventHub");
            eventHub.Events[typeof(UpdatePropertiesPanel)].Invoke(this,
                                                                  new UpdatePropertiesPanel.Arguments(
                                                                      new
                                                                          UpdatePropertiesPanel.Arguments.Values(
                                                                          arguments.ValueObject.StartTime)));
            ContextModified();
        }

        /// <summary>
        /// Quietly does nothing when the hub is gone, whereas most callers assert that the hub
        /// exists.
        /// </summary>
        private void ContextModified()
        {
            //Call to EventHub
            EventHub eventHub = EventHubController.Instance[EventHubKey];
            if (eventHub != null)
            {
                eventHub.Events[typeof (ContextModified)].Invoke(this,
                                                                 new ContextModified.Arguments(
                                                                     new ContextModified.Arguments.Values(m_Context,
                                                                                                          true)));
            }
        }

        /// <summary>
        /// Recursive test for whether any descendant at any depth is a part node; it returns false
        /// for null and for childless branches.
        /// </summary>
        private static bool BranchHasChildPart(IHierarchyBranchNode branch)
        {
            if (branch != null && branch.HasChildren)
            {
                foreach (IHierarchyNode child in ((IDictionary) branch.Children).Values)
                {
                    if (child is IHierarchyPartNode || BranchHasChildPart(child as IHierarchyBranchNode))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns an empty list when the ID does not resolve to an animated constraint; otherwise
        /// returns the parts that its animation reports as moving or constrained between the two
        /// times.
        /// </summary>
        private IEnumerable<IHierarchyPartNode> GetPartsMovingByAnimatedConstraint(string constraintID,
                                                                                   TimeSpan startTime, TimeSpan endTime)
        {
            Precondition.ArgumentNotNull(constraintID, "constraintID");
            Precondition.ArgumentNotEmpty(constraintID, "constraintID");

            // Get animated constraint.
            IAnimatedConstraint ac = m_Context.ConstraintManager.GetConstraintByID(constraintID) as IAnimatedConstraint;

            if (ac == null)
                return new List<IHierarchyPartNode>();

            return ac.Animation.GetMovingAndConstrainedPartsDictionary(startTime, endTime).Keys;
        }
        
        ///<summary>
        /// Interpolate the hierarchy between the start states and the end states.
        ///
        /// Push the interpolated transformation in the m_HierarchyNodeTransformations map
        /// </summary>
        /// <param name="hierarchyBranch">
        /// The root node of the hierarchy tree to be interpolated. For example, in the common case we would call
        /// this function for the root node of the hierarchy.
        /// </param>
        /// <param name="startStates">
        /// The state of each matrix associated to each node in the hierarchy tree at the start time.
        /// The list is indexed by node ID.
        /// </param>
        /// <param name="endStates">
        /// The state of each matrix associated to each node in the hierarchy tree at the end time.
        /// The list is indexed by node ID.
        /// </param>
        /// <param name="ratio">
        /// Value between 0 and 1 , that correspond to the location of the desired interpolation between
        /// the states "start" and "end".
        /// </param>
        private void InterpolateHierarchy(IHierarchyBranchNode hierarchyBranch,
                                          INodeStateDictionary startStates,
                                          INodeStateDictionary endStates, double ratio)
        {
            // Whole branches without any part below them are skipped, so nothing under them
            // reaches the scratch tables.
            if (BranchHasChildPart(hierarchyBranch))
            {
                // Interpolate the transformation of the branch
                if (!hierarchyBranch.IsRoot)
                {
                    INodeState startState = startStates[hierarchyBranch.ID];
                    INodeState endState = endStates[hierarchyBranch.ID];

                    // Nodes missing a state in either frame are left out, so no transform command
                    // is produced for them.
                    if ((startState != null) && (endState != null))
                    {
                        IMatrix4x4 newWorldTransf = InterpolateNode(startState as NodeStateDictionary.NodeState,
                                                                       endState as NodeStateDictionary.NodeState,
                                                                       hierarchyBranch, ratio);
                        if (newWorldTransf != null)
                        {
                            // A non-null result means InterpolateNode has already recorded the
                            // node in the world-transform table, which this check confirms.
                            Invariant.ObjectNotNull(m_WorldTransformTable[hierarchyBranch],
                                                        "m_WorldTransformTable[hierarchyBranch]");
                            m_HierarchyNodeTransformations.Add(hierarchyBranch,
                                                               newWorldTransf);
                        }
                    }
                }

                foreach (IHierarchyNode child in ((IDictionary) hierarchyBranch.Children).Values)
                {
                    if (child is IHierarchyBranchNode)
                    {
                        InterpolateHierarchy(child as IHierarchyBranchNode, startStates, endStates, ratio);
                    }
                    else
                    {
                        INodeState startState = startStates[child.ID];
                        INodeState endState = endStates[child.ID];

                        if ((startState != null) && (endState != null))
                        {
                            IMatrix4x4 newWorldTransf = InterpolateNode(startState as NodeStateDictionary.NodeState,
                                                                           endState as NodeStateDictionary.NodeState,
                                                                           child, ratio);
                            if (newWorldTransf != null)
                            {
                                Invariant.ObjectNotNull(m_WorldTransformTable[child],
                                                            "WorldTransformTable[child]");
                                m_HierarchyNodeTransformations.Add(child,
                                                                   newWorldTransf);
                            }
                        }
                    }
                }
            }
        }

        /// <param name="startState">The start state for the node</param>
        /// <param name="endState">The end state for the node</param>
        /// <param name="hierarchyNode">The node </param>
        private IMatrix4x4 InterpolateNode(INodeState startState, 
                                             INodeState endState, 
                                             IHierarchyNode hierarchyNode, 
                                             double ratio)
        {
            // Returns null for a HierarchyBranchNode, so such branches get no entry. Otherwise it
            // records in the world-transform table whether the returned matrix is world (true) or
            // relative (false). An unchanged relative transform is returned as is; otherwise the
            // world transform is cloned when unchanged or interpolated by ratio.
            Precondition.ArgumentNotNull(hierarchyNode, "hierarchyNode");
            Precondition.ArgumentNotNull(startState, "startState");
            Precondition.ArgumentNotNull(endState, "endState");
            Invariant.ObjectNotNull(m_WorldTransformTable, "m_WorldTransformTable");

            if ((hierarchyNode as HierarchyBranchNode) != null)
                return null;

            // When the local transform is the same at both ends, reusing it lets the node follow
            // its parent's movement instead of being pinned in world space.
            if (IsMatrixSimilar(startState.RelativeTransformation, endState.RelativeTransformation))
            {
                m_WorldTransformTable.Add(hierarchyNode, false);
                return startState.RelativeTransformation;
            }

            IMatrix4x4 newWorldTransf;
            if (IsMatrixSimilar(startState.WorldTransformation, endState.WorldTransformation))
            {
                // Cloned so that the returned matrix is not the same object as the one stored in
                // the start state.
                newWorldTransf = startState.WorldTransformation.Clone();
            }
            else
            {

                newWorldTransf =
                    TweeningUtilities.InterpolateMatrix4x4(startState.WorldTransformation,
                                                           endState.WorldTransformation,
                                                           ratio);
            }
            m_WorldTransformTable.Add(hierarchyNode, true);

            return newWorldTransf;
        }

        /// <summary>
        /// Compares two matrices element by element within a tolerance. The translation column
        /// (column 3, rows 0 to 2) uses TranslationEpsilon. Every other element uses the tighter
        /// RotationEpsilon. For example, translations differing by 0.0005 still count as similar,
        /// but a rotation term differing by 0.0005 does not. The break only leaves the inner loop;
        /// once isSimilar is false it stays false, so the result is still correct.
        /// </summary>
        private static bool IsMatrixSimilar(IMatrix4x4 m1, IMatrix4x4 m2)
        {
            bool isSimilar = true;
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {

                    double epsilon = j == 3 && i != 3 ? TranslationEpsilon : RotationEpsilon;
                    if (System.Math.Abs(m1.Get(i, j) - m2.Get(i, j)) > epsilon)
                    {
                        isSimilar = false;
                        break;
                    }
                }
            }
            return isSimilar;
        }

        /// <summary>
        /// Composes childWorld and then the inverse of parentWorld onto a freshly created matrix;
        /// without a parent, only childWorld is composed. Both inputs and the result must be
        /// invertible, and each of these checks is an invariant.
        /// </summary>
        private static IMatrix4x4 CalculateRelativeTransform(IMatrix4x4 parentWorld, IMatrix4x4 childWorld)
        {
            if(parentWorld != null) {
                Invariant.Check(parentWorld.IsInvertible(), "parent transform not invertible");
            }
            Invariant.Check(childWorld.IsInvertible(), "children transform not invertible");

            IMatrix4x4 relativeTransform = PKM.N3DServices.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            relativeTransform.AddTransform(childWorld);
            if (parentWorld != null)
            {
                relativeTransform.AddTransform(parentWorld.Inverse());
            }

            Invariant.Check(relativeTransform.IsInvertible(), "matrix is not invertible");
            return relativeTransform;
        }

        private void FireDynamicAnimationLoadingStartEvent()
        {
            if ( DynamicAnimationLoadingStarting != null )
                DynamicAnimationLoadingStarting( this, null );
        }

        private void FireDynamicAnimationLoadingCompleteEvent()
        {
            if ( DynamicAnimationLoadingCompleted != null )
                DynamicAnimationLoadingCompleted( this, null );
        }

        /// <summary>
        /// Stores a relative transform for the node in the frame and marks it as relative (false)
        /// in the world-transform table. It also updates the node state with both the world and the
        /// relative matrices. Removing before adding lets each Add replace an entry instead of
        /// meeting a duplicate key.
        /// </summary>
        private static void SetTransform(IKeyFrame frameToUpdate,
            IHierarchyNode node,
            IMatrix4x4 newWorldTransform,
            IMatrix4x4 newRelativeTransform)
        {
            frameToUpdate.HierarchyNodeTransformations.Remove(node);
            frameToUpdate.HierarchyNodeTransformations.Add(node,
                newRelativeTransform);
            frameToUpdate.IsWorldTransformTable.Remove(node);
            frameToUpdate.IsWorldTransformTable.Add(node, false);
            frameToUpdate.NodeStates[node.ID].SetTransform(
                newWorldTransform, newRelativeTransform);
        }

        /// <summary>
        /// Notifies listeners of the current dictionary, if any; every edit path calls this last so
        /// that views refresh after the changes are complete.
        /// </summary>
        private void TriggerUpdate()
        {
            if (m_KeyFrames != null)
            {
                m_KeyFrames.InformUpdate();
            }
        }

        #endregion
    }
}
