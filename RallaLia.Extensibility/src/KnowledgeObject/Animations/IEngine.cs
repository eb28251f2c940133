using System;
using System.Collections.Generic;
using System.Collections;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.Extensibility.KnowledgeObject.Animations
{
	/// <summary>
	/// The interface to define the animation running engine.
	/// </summary>
	public interface IEngine
	{
		/// <summary>
		/// The animation the engine runs; SetKeyFrameDictionary is the other way to replace it and
		/// can suppress events.
		/// </summary>
		IKeyFrameDictionary CurrentKeyFrameDictionary { get; set; }

        /// <summary>
        /// Tells whether audio and image data of the current animation are loaded, so callers can
        /// skip a repeated load.
        /// </summary>
        bool IsCurrentAnimationLoaded { get; set; }
        /// <summary>
        /// Sound manager paired with the current animation; replace it together with the
        /// dictionary.
        /// </summary>
        ISoundManager CurrentSoundManager { get; set; }

        /// <summary>
        /// Raised before and after key frame data is loaded on demand, so the UI can block input
        /// meanwhile.
        /// </summary>
        event EventHandler DynamicAnimationLoadingStarting;
        event EventHandler DynamicAnimationLoadingCompleted;

        /// <summary>
        /// This event is fired when the CurrentKeyFrameDictionary is changed.
        /// </summary>
        event EventHandler<EventArgs<string>> CurrentKeyFrameDictionaryChanged; 

		/// <summary>
		/// This methods returns the duration of the audio used for the given keyframe
		/// </summary>
		/// <param name="keyframe">The Key Frame for which the audio duration is required</param>
		/// <returns>The duration of the audio for the given keyframe, null if the keyframe 
		/// doesn't reference any audio file</returns>
		TimeSpan? GetAudioDuration(IKeyFrame keyframe);

	    /// <summary>
	    /// Declared directly rather than through IDisposable, so a using block cannot take an
	    /// IEngine.
	    /// </summary>
	    void Dispose();

		/// <summary>
		/// Finds the interpolated frame by specifying the milliseconds.
		/// </summary>
		/// <param name="milliseconds">The milliseconds to specify the interpolated frame.</param>
		/// <returns>An interpolated frame specified by the milliseconds.</returns>
		IKeyFrame FindInterpolatedFrame(double milliseconds);

		/// <summary>
		/// Get the current camera views of the animation to save them in the current keyframe
		/// </summary>
		/// <returns>The camera properties to save.</returns>
		ICameraPropertiesDictionary GetCurrentCameraViews();

		/// <summary>
		/// Updates the key frame's camera with the current camera settings (camera properties and clipping set)
		/// for keyframes specified with given times
		/// </summary>
		/// <param name="timesToUpdate">TImes of the keyframes to update</param>
		void UpdateKeyFrameCamera(IEnumerable<TimeSpan> timesToUpdate);

		/// <summary>
		/// Updates the key frame's camera with the given target camera views (camera properties and clipping set)
		/// </summary>
		/// <param name="targetCameraViews">Target camera views to be set</param>
		/// <param name="frameToUpdate">Frame to update</param>
		/// <param name="fireEvents">True if CameraChanged event should be fired (for transactions)</param>
		void UpdateKeyFrameCamera(ICameraPropertiesDictionary targetCameraViews, IKeyFrame frameToUpdate, bool fireEvents = true);

		/// <summary>
		/// Updates the key frame's visible callouts with the current visibility (that is, if callout has <see cref="Callout.View"/>,
		/// every key frame gets the callout with <see cref="ICallout.HasView"/> true).
		/// for keyframes specified with given times
		/// </summary>
		/// <param name="timesToUpdate">TImes of the keyframes to update</param>
		void UpdateVisibleCallouts(IEnumerable<TimeSpan> timesToUpdate);

		/// <summary>
		/// Updates the key frame's visible callouts with the given status.
		/// </summary>
		/// <param name="calloutsAndVisible">Target key frame visible callouts to be set</param>
		/// <param name="frameToUpdate">Frame to update</param>
		/// <param name="fireEvents">True if ViewChanged event should be fired (for transactions)</param>
		void UpdateVisibleCallouts(Dictionary<ICallout, bool> calloutsAndVisible, IKeyFrame frameToUpdate, bool fireEvents = true);

		/// <summary>
		/// Updates frames at specified time instants with nodes current visibility.
		/// </summary>
		/// <param name="timesToUpdate">The time instants which keyframes should be updated with.</param>
		void UpdateKeyFramePartsVisibility(IEnumerable<TimeSpan> timesToUpdate);
		
		/// <summary>
		/// Updates given frame with nodes' visibility.
		/// </summary>
		/// <param name="frameToUpdate">The frame that will be updated with given nodes' visibility.</param>
		/// <param name="nodes">The nodes those visibility will be updated.</param>
		/// <param name="fireEvents">True if VisibilityChanged event should be fired (for transactions)</param>
		void UpdateKeyFramePartsVisibility(IKeyFrame frameToUpdate, ICollection nodes, bool fireEvents = true);
		
		/// <summary>
		/// Updates frames at specified time instants with nodes current transforms.
		/// </summary>
        /// <param name="timesToUpdate">The time instants which keyframes should be updated with</param>
        void UpdateKeyFramePartsTransform(IEnumerable<TimeSpan> timesToUpdate);
		
		/// <summary>
		/// Updates given keyframe with nodes' transformations.
		/// </summary>
		/// <param name="keyframe">The keyframe that will be updated with given nodes' parameters.</param>
		/// <param name="nodes">The nodes those parameters belong to and will be saved in the given keyframe.</param>
		/// <param name="fireEvents">True if TransformChanged event should be fired (for transactions)</param>
		void UpdateKeyFramePartsTransform(IKeyFrame keyframe, ICollection nodes, bool fireEvents = true);

		/// <summary>
		/// Updates frames at specified time instants with flow state references.
		/// </summary>
		/// <param name="timesToUpdate">Times of the keyframes to update. If null, all frames will be updated</param>
        void UpdateKeyFrameFlowStateReferences(IEnumerable<TimeSpan> timesToUpdate);
		
		/// <summary>
		/// Updates given keyframe with flow states' references.
		/// </summary>
		/// <param name="frameToUpdate">The keyframe that will be updated with given flow-states' references.</param>
		/// <param name="fireEvents">True if references should be loaded after frame is updated</param>
		void UpdateKeyFrameFlowStateReferences(IKeyFrame frameToUpdate, bool fireEvents = true);
        /// <summary>
        /// Loads all audio and image data.
        /// </summary>
        void LoadCurrentAnimationKeyFrames();
        /// <summary>
        /// Overloads add an explicit animation, a file finder for audio and image paths, and
        /// whether audio warnings are shown.
        /// </summary>
        void LoadCurrentAnimationKeyFrames(IKeyFrameDictionary animation);
		void LoadCurrentAnimationKeyFrames(IKeyFrameDictionary animation, IFileFinder fileFinder);
        void LoadCurrentAnimationKeyFrames(IKeyFrameDictionary animation, IFileFinder fileFinder, bool showAudioWarnings);

        /// <summary>
        /// Unloads all audio and image data.
        /// This allows sound to be garbage collected; the object persists.
        /// </summary>
        void UnloadCurrentAnimationKeyFrames();
		/// <summary>
		/// Loads only the sound data of the current animation, leaving image data as it is.
		/// </summary>
		void LoadCurrentAnimationSoundData();

        /// <summary>
        /// Pass fireEvents false when a caller batches changes and raises its own notification
        /// afterwards.
        /// </summary>
        void SetKeyFrameDictionary(IKeyFrameDictionary newAnimation, bool fireEvents = true);
	}
}
