using System;
using System.Collections;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using System.Collections.Generic;
using RallaLia.Extensibility.N3DServices;
using System.Runtime.Serialization;
using RallaLia.Extensibility.Events;

namespace RallaLia.Extensibility.KnowledgeObject.Animations
{
	/// <summary>
	/// The interface to define a collection of key frames in it.
	/// </summary>
	public interface IKeyFrameDictionary : IComparable, 
		ISerializable, IDeserializationCallback, ICloneable
    {
		/// <summary>
		/// ID is the key in IAnimationManager.KeyFrameDictionaries, so it must stay unique among
		/// animations.
		/// </summary>
		string ID { get; set; }
		string Name { get; set; }
		string Description { get; set; }

		/// <summary>
		/// Order represents the index of animation when it will be shown to the Engineer. 
		/// Should be unique for each different animation, important to keep order consecutive.
		/// </summary>
		int Order { get; set; }
		
		/// <summary>
		/// Length follows from the key frame times and cannot be set directly.
		/// </summary>
		TimeSpan Length { get; }
		/// <summary>
		/// Whether key frame data loads at once or on demand.
		/// </summary>
		AnimationLoadingOption LoadingPreference { get; set; }

		/// <summary>
		/// Hidden animations stay stored but are not offered to the user.
		/// </summary>
		bool IsHidden { get; set; }

		string Author { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this animation contains unsaved data.
		/// </summary>
		/// <value><c>true</c> if this instance is dirty; otherwise, <c>false</c>.</value>
		bool IsDirty { get; set; }

		/// <summary>
		/// Named segments of the timeline, keyed by start time.
		/// </summary>
		IDictionary<TimeSpan, string> Segments { get; }

		/// <summary>
		/// This event is fired only from the Add functions
		/// </summary>
		event EventHandler<EventArgs<string>> Modified;

		/// <summary>
		/// Adding at an existing time depends on the implementation; use Contains first to avoid
		/// clashing frames.
		/// </summary>
		void Add(TimeSpan time, IKeyFrame frame);

		/// <summary>
		/// Disposes all frames.
		/// </summary>
		void Dispose();

		/// <summary>
		/// Clear removes frames without disposing them; call Dispose when their commands must be
		/// released too.
		/// </summary>
		void Clear();

		/// <summary>
		/// Time keys are exact TimeSpan values, so a time a tick off is not found.
		/// </summary>
		bool Contains(TimeSpan time);

		void CopyTo(Array array, int index);

		int Count { get; }

        /// <summary>
        /// each N3DDemo Animation has a "Version" int that allows us to create transformations
        /// based upon older animations. 0 is used for animations that don't have the Version
        /// tag.
        /// </summary>
        int Version {get; set;} 

		/// <summary>
		/// Yields DictionaryEntry pairs of TimeSpan key and IKeyFrame value, ordered by time.
		/// </summary>
		IDictionaryEnumerator GetEnumerator();
        
		/// <summary>
		/// Gets the key specified with an index.
		/// </summary>
		/// <param name="index">The index for the key.</param>
		/// <returns>The key specified by the index.</returns>
		TimeSpan GetKey(int index);

		/// <summary>
		/// Returns the GLB corresponding to the time. The next valid key frame
		/// </summary>
		/// <param name="time">Time for the key to check against</param>
		/// <returns>The Dictionary Entry of the KeyTime (key-value)
		/// pair if such time exists, else null</returns>
		IDictionaryEnumerator GreatestLowerBound(TimeSpan time);

		/// <summary>
		/// Determines if this dictionary is affected by the specified node.
		/// </summary>
		/// <param name="node">The node to check.</param>
		bool IsAffectedBy(IHierarchyNode node);

		/// <summary>
		/// These members follow the System.Collections dictionary pattern.
		/// </summary>
		bool IsFixedSize { get; }

		bool IsReadOnly { get; }

		bool IsSynchronized { get; }

		ICollection Keys { get; }

		/// <summary>
		/// Returns the LUB corresponding to the time. The previous valid key frame.
		/// </summary>
		/// <param name="time">Time for the key to check against</param>
		/// <returns>The Dictionary Entry of the KeyTime (key-value)
		/// pair if such time exists, else null</returns>
		IDictionaryEnumerator LeastUpperBound(TimeSpan time);

		/// <summary>
		/// Removes by frame reference; the TimeSpan overload removes whatever frame sits at that
		/// time.
		/// </summary>
		void Remove(IKeyFrame keyFrame);

		void Remove(TimeSpan time);

		object SyncRoot { get; }

		/// <summary>
		/// Index is the position in time order and matches GetKey.
		/// </summary>
		IKeyFrame this[int index] { get; set; }

		IKeyFrame this[TimeSpan time] { get; set; }

		ICollection Values { get; }

		/// <summary>
		/// HasAudio reflects loaded frames; HasAudioForAnimation can check without loading when
		/// delayed loading is used.
		/// </summary>
		bool HasAudio { get; }

		/// <summary>
		/// False after UnloadKeyFrames until frame data is loaded again.
		/// </summary>
		bool IsLoaded { get; }

		/// <summary>
		/// Determines references to parent nodes that were not serialised (and not all hierarchy is available),
		/// and updates them instead to the specified nodes.
		/// </summary>
		/// <param name="childToParent">A dictionary of node as key and their current parent as values.</param>
		void UpdateAffectedNodes(IDictionary<IWorkspaceObject, IWorkspaceObject> childToParent);

		bool HasAudioForAnimation(bool alwaysDelayLoad);

		/// <summary>
		/// Gets the moving and constrained hierarchy nodes.
		/// </summary>
		IEnumerable<IHierarchyPartNode> GetMovingAndConstrainedParts();

		/// <summary>
		/// Gets the moving and constrained hierarchy nodes between given times.
		/// </summary>
		/// <param name="startFrameTime">The start frame time.</param>
		/// <param name="endFrameTime">The end frame time.</param>
		IEnumerable<IHierarchyPartNode> GetMovingAndConstrainedParts(TimeSpan startFrameTime, TimeSpan endFrameTime);

		/// <summary>
		/// Creates a dictionary for moving and constrained keys with the default values specified.
		/// </summary>
		/// <param name="startFrameTime">The start frame time.</param>
		/// <param name="endFrameTime">The end frame time.</param>
		/// <returns>A dictionary for nodes and their moving status.</returns>
		IDictionary<IHierarchyPartNode, bool> GetMovingAndConstrainedPartsDictionary(TimeSpan startFrameTime, TimeSpan endFrameTime);

		/// <summary>
		/// True if the part moves or is constrained between the two frame times.
		/// </summary>
		bool DoesPartMove(IHierarchyPartNode hierarchyPartNode, TimeSpan startFrameTime, TimeSpan endFrameTime);

        /// <summary>
        /// Recursive function that returns same index if time is within start and end
        /// </summary>
        int IndexOf(TimeSpan time);

        /// <summary>
        /// Unloads all key frames in the receiver.
        /// </summary>
        void UnloadKeyFrames();

        /// <summary>
        /// Notifies listeners that the animation changed outside the Add functions, which alone
        /// raise Modified.
        /// </summary>
        void InformUpdate();
    }
}
