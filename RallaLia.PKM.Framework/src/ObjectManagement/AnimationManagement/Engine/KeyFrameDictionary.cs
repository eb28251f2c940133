using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using RallaLia.Extensibility;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.DataTransport;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine
{
	/// <summary>
	/// Class representing an ordered list of AnimationKeyFrameObject. Order is undetermined.
	/// <br/>Each Animation is responsible for its own key frames.
	/// </summary>
	[Serializable()]
	public class KeyFrameDictionary :
		KeyFrameDictionaryMetadata,
		IDictionary,
		IDisposable,
		IKeyFrameDictionary,
		IComparable,
		ISerializable,
		IDeserializationCallback,
		ICloneable
	{
		#region Constants
		/// <summary>
		/// Max time in seconds for timestamp: 15 min.
		/// </summary>
		private const int MaximumTime = 900;
		#endregion

		#region Fields
		EventHandler<EventArgs<string>> m_Modified_Event;
		/// <summary>
		/// Check whether a dictionary has been modified between two calls.
		/// </summary>
		protected int m_Version;
		/// <summary>
		/// Map-like dictionary containing key frames.
		/// </summary>
		private SortedList m_KeyFrames = new SortedList();

		private readonly static string FramesKey = "Frames";

		/// <summary>
		/// Correct for during deserialization callbacks.
		/// </summary>
		[NonSerialized]
		private SerializationInfo m_SerializedInfo;

		[NonSerialized]
		private bool m_IsUnloadingKeyFrames;
		#endregion

		#region Constructors
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="eventHubKey">event hub key</param>
		public KeyFrameDictionary(object eventHubKey)
			: base(eventHubKey)
		{
		}
		#endregion

		#region KeyFrameDictionary Members
		/// <summary>
		/// Returns the index of the entry having <paramref name="time"/> as a key.
		/// </summary>
		/// <param name="time"> time of key frame to look for</param>
		public int IndexOf(TimeSpan time)
		{
			return m_KeyFrames.IndexOfKey(time);
		}

		/// <summary>
		/// Dispose method
		/// </summary>
		public void Dispose()
		{
			// UnloadKeyFrames relies on Dispose leaving m_KeyFrames null, and then replaces it.
			// Any other caller leaves the dictionary unusable afterward.
			if (m_KeyFrames != null)
			{
				// Frames that are already disposed are skipped, so their handlers and segment
				// names are left untouched.
				foreach (KeyFrame keyFrame in m_KeyFrames.Values)
				{
					if (!keyFrame.IsDisposed)
					{
						KeyFrameRemoved(keyFrame);
						keyFrame.Dispose();
					}
				}

				m_KeyFrames.Clear();
				m_KeyFrames = null;
			}
		}
		#endregion
		#region Specialized CollectionBase Members

		/// <summary>
		/// the keyFrame at the index.
		/// </summary>
		/// <value>keyFrame</value>
		public IKeyFrame this[int index]
		{
			get
			{
				return (KeyFrame)m_KeyFrames.GetByIndex(index);
			}
			set
			{
				// The old frame must be unhooked before it is replaced. Otherwise its name-change
				// handler would keep updating segments for a frame that is no longer stored.
				KeyFrameRemoved(this[index]);
				m_KeyFrames.SetByIndex(index, value);
				Invariant.Check(Count > 0,
					"The animation should contain at least one key frame.");
				// Length always tracks the greatest key. SortedList keeps the keys ordered, so the
				// greatest key is the one at index Count - 1.
				m_Length = GetKey(Count - 1);
				KeyFrameAdded(value);
				OnModification();
			}
		}

		/// <summary>
		/// Copy to array.
		/// </summary>
		/// <param name="array"></param>
		/// <param name="index"></param>
		public void CopyTo(Array array, int index)
		{
			m_KeyFrames.CopyTo(array, index);
		}
		#endregion
		#region dictionary interface implementation (non-ICollection methods)
		/// <summary>
		/// Returns the dictionary enumerator as a DictionaryEntry (non-generic).
		/// </summary>
		/// <returns>non-generic DictionaryEntry enumerator</returns>
		public IDictionaryEnumerator GetEnumerator()
		{
			return new KeyFrameDictionaryEnumerator(this);
		}

		/// <summary>
		/// Key frame.
		/// </summary>
		/// <value></value>
		public IKeyFrame this[TimeSpan time]
		{
			get
			{
				if (time.TotalMilliseconds < 0)
				{
					throw new ArgumentOutOfRangeException();
				}

				return (KeyFrame)m_KeyFrames[time];
			}
			set
			{
				if (time.TotalMilliseconds < 0)
				{
					throw new ArgumentOutOfRangeException();
				}

				// This unhooks the previous frame at this time, if there is one. KeyFrameRemoved
				// ignores null, so setting a value at a time that has no frame yet simply adds it.
				KeyFrameRemoved(this[time]);
				m_KeyFrames[time] = value;
				Invariant.Check(Count > 0,
					"The animation should contain at least one key frame.");
				m_Length = GetKey(Count - 1);
				KeyFrameAdded(value);
				OnModification();
			}
		}

		/// <summary>
		/// Returns key frame time.
		/// </summary>
		/// <param name="index"> index of the key to get</param>
		public TimeSpan GetKey(int index)
		{
			return (TimeSpan)m_KeyFrames.GetKey(index);
		}

		/// <summary>
		/// Adds a key frame.
		/// </summary>
		/// <param name="time"> key frame time.</param>
		/// <param name="frame"> key frame. </param>
		public void Add(TimeSpan time, IKeyFrame frame)
		{

			Precondition.ArgumentNotNull(frame, "frame");
			Precondition.ArgumentRange(time.TotalMilliseconds >= 0, "time");
			// Times are limited to the range 0 to 900 seconds (15 minutes) inclusive.
			Precondition.ArgumentRange(time.TotalSeconds <= MaximumTime, "time");

			if (time.TotalMilliseconds < 0)
			{
				throw new ArgumentOutOfRangeException();
			}

			// SortedList.Add throws ArgumentException on a duplicate time. To replace a frame at
			// an existing time, use the time indexer instead.
			m_KeyFrames.Add(time, frame);

			Invariant.Check(Count > 0,
				"The animation should contain at least one key frame.");
			m_Length = GetKey(Count - 1);
			KeyFrameAdded(frame);
			OnModification();
		}

		/// <summary>
		/// Removes every entry.
		/// </summary>
		public void Clear()
		{
			// This unhooks every frame before the list is emptied, so no handler stays attached to
			// a discarded frame. The segment names of these frames are removed too.
			foreach (KeyFrame keyFrame in Values) KeyFrameRemoved(keyFrame);
			m_KeyFrames.Clear();
			m_Length = new TimeSpan();
			OnModification();
		}

		/// <summary>
		/// Checks whether a keyFrame time is already used as a key.
		/// </summary>
		/// <param name="time">time to check</param>
		/// <returns>true if the dictionary already contains a keyframe with this time, else false.</returns>
		public bool Contains(TimeSpan time)
		{
			return m_KeyFrames.Contains(time);
		}

		/// <summary>
		/// Removes a keyFrame entry.
		/// </summary>
		/// <param name="time">time used as a key for the entry to remove</param>
		public void Remove(TimeSpan time)
		{
			// If no frame exists at this time, the indexer returns null and both calls do nothing,
			// but the version still changes.
			KeyFrameRemoved(this[time]);
			m_KeyFrames.Remove(time);
			m_Length = Count > 0 ? GetKey(Count - 1) : new TimeSpan();
			OnModification();
		}

		/// <summary>
		/// Removes the entry that contains <paramref name="keyFrame" /> as a value.
		/// <para>Performance severe: do not use!</para>
		/// </summary>
		/// <param name="keyFrame">key frame for which the entry is to be removed</param>
		public void Remove(IKeyFrame keyFrame)
		{
			// This is a linear search by reference equality. If the frame is not present, the
			// index is -1 and the next line throws.
			int index = m_KeyFrames.IndexOfValue(keyFrame);

			KeyFrameRemoved(this[index]);
			m_KeyFrames.RemoveAt(index);
			m_Length = Count > 0 ? GetKey(Count - 1) : new TimeSpan();
			// After RemoveAt, the following frame shifts into this index, so the check compares
			// against that frame. An index equal to Count means the removed frame was the last
			// one.
			Postcondition.Check(index >= Count || this[index] != keyFrame,
				"We removed a keyFrame from our KeyFrameDictionary butit still exists. How?!?!");
			OnModification();
		}

		/// <summary>
		/// See IDictionaryEnumerator documentation.
		/// Warning: Current property of the returned enumerator is a DictionaryEntry.
		/// Key/Value properties of the enumerator are affected
		/// only by the first call to the MoveNext method.
		/// </summary>
		/// <param name="time">a lower key we want to found an upper bound for</param>
		/// <returns>a pointer to the element of the dicionary whose key is the lower bound of time if exists</returns>
		public IDictionaryEnumerator LeastUpperBound(TimeSpan time)
		{
			int currentVersion = m_Version;
			// The enumerator sits on the greatest key <= time; if that key is not time itself,
			// stepping once lands on the least key > time. When time is past the last key,
			// MoveNext leaves the index at Count and reading Key or Value throws
			// InvalidOperationException.
			KeyFrameDictionaryEnumerator enumerator = GreatestLowerBound(time) as KeyFrameDictionaryEnumerator;
			// When time is before the first key, the greatest lower bound is at index -1, so
			// stepping once lands on the first key.
			if (Count == 0 || time < GetKey(0) || enumerator.Key != time)
			{
				enumerator.MoveNext();
			}
			Postcondition.Check(currentVersion == m_Version,
				"KeyFrameDictionary.LeastUpperBound can't modify a collection.");
			return enumerator;
		}

		/// <summary>
		/// See IDictionaryEnumerator documentation.
		/// Warning: Current property of the returned enumerator is a DictionaryEntry.
		/// Key/Value properties of the enumerator are affected
		/// only by the first call to the MovePrevious method.
		/// </summary>
		/// <param name="time">an upper key we want to found a lower bound for</param>
		/// <returns>a pointer to the element of the dicionary whose key is the lower bound of time if exists</returns>
		public IDictionaryEnumerator GreatestLowerBound(TimeSpan time)
		{
			int currentVersion = m_Version;
			KeyFrameDictionaryEnumerator enumerator = GetEnumerator() as KeyFrameDictionaryEnumerator;
			while (enumerator.MoveNext() && enumerator.Key <= time) ;
			// If time is below the first key, this leaves the index at -1, so reading Key or Value
			// on the result throws.
			enumerator.MovePrevious();
			Postcondition.Check(currentVersion == m_Version,
				"KeyFrameDictionary.LeastUpperBound can't modify a collection.");
			return enumerator;
		}
		#endregion
		#region KeyFrameDictionary

		/// <summary>
		/// Given a mapping of child nodes to new parent nodes, updates all the
		/// AnimationNodeStates to use the new parent nodes. This has the effect
		/// of keeping affected nodes in the same location, while they are reparented.
		/// </summary>
		/// <remarks>This will approximate transformation space for real number rounding errors.</remarks>
		/// <param name="childToParent">The mapping of child node to new parent node.</param>
		public void UpdateAffectedNodes(IDictionary<IWorkspaceObject, IWorkspaceObject> childToParent)
		{
			Precondition.ArgumentNotNull(childToParent, "childToParent");

			foreach (IKeyFrame keyFrame in Values)
			{
				foreach (KeyValuePair<IWorkspaceObject, IWorkspaceObject> pair in childToParent)
				{
					IHierarchyPartNode hierarchyPartNode =
						(pair.Key as IPart).AssociatedHierarchyNode;
					IHierarchyPartNode newHierarchyPartNode =
						(pair.Value as IPart).AssociatedHierarchyNode;
					// Both parts must have a node state in every frame; otherwise the invariant
					// checks below fail.
					INodeState affectedNodeState = keyFrame.NodeStates[hierarchyPartNode.ID];
					INodeState newParentNodeState = keyFrame.NodeStates[newHierarchyPartNode.ID];

					Invariant.ObjectNotNull(affectedNodeState, "affectedNodeState");
					Invariant.ObjectNotNull(newParentNodeState, "newParentNodeState");

					IMatrix4x4 deltaTransform =
						N3DFactory.PrimitivesFactory.CreateMatrix4x4();
					deltaTransform.AddTransform(affectedNodeState.WorldTransformation);
					// The first transform is the node's old world transform; the second maps that
					// transform into the new parent's space by applying the parent's inverse.
					deltaTransform.AddTransform(newParentNodeState.WorldTransformation.Inverse());

					// The 1st transform of deltaTransform is the affected node's previous world transform.
					// Any other transform is the delta between that previous world transform and its new
					// parent.
					keyFrame.UpdateHierarchyTransform(hierarchyPartNode,
						affectedNodeState.WorldTransformation, deltaTransform);
				}

				// now that we've modified the hierarchy to accomodate reparenting, walk the hierarchy
				// and do the transforms.
				keyFrame.UpdateTransformForBasePart();
				// Commands are rebuilt only after every reparenting in the mapping has been
				// applied to this frame.
				keyFrame.BuildCommandsFromCurrentState();
			}
			OnModification();
		}

		/// <summary>
		/// Copies key frames from another key frame dictionary. It only copies the frames, 
		/// it doesn't copy any other data such as name, guid, etc.
		/// </summary>
		public void CopyKeyFramesFrom(IKeyFrameDictionary source)
		{
			// The clear runs first, so a source that shares keys does not cause a duplicate-key
			// exception. The frames are added by reference, not cloned.
			this.Clear();
			foreach (TimeSpan time in source.Keys)
			{
				this.Add(time, source[time]);
			}
		}

		/// <summary>
		/// Unloads all the keyframes in this dictionary. Also causes the IsDirty flag to be reset since
		/// no unsaved keyframes remain in memory.
		/// </summary>
		public void UnloadKeyFrames()
		{
			m_IsUnloadingKeyFrames = true;
			try
			{
				// Dispose calls KeyFrameRemoved for each frame. The m_IsUnloadingKeyFrames flag
				// stops that call from removing segment names, so named segments stay known while
				// the frames themselves are unloaded.
				Dispose();
				// After Dispose, m_KeyFrames is null. It has to be replaced before any other
				// member runs, because nearly every member dereferences it.
				GC.Collect();
				m_KeyFrames = new SortedList();
				// IsDirty is reset because nothing unsaved remains in memory after unloading.
				IsDirty = false;
			}
			finally
			{
				m_IsUnloadingKeyFrames = false;
			}
		}

		/// <summary>
		/// Update whether the animation currently has audio.
		/// </summary>
		public void UpdateHasSavedAudioStatus()
		{
			// When nothing is dirty, the saved flag is kept, because the frames may not be loaded.
			if (IsDirty)
			{
				m_HasSavedAudio = CheckKeyFramesForAudio();
			}
		}

		/// <summary>
		/// Whether this keyframe dictionary has audio associated with any of its keyframes.
		/// 
		/// <para>
		/// WARNING: This method has side effects.  Specifically, it may load all of the keyframes
		/// in this animation (if the alwaysDelayLoad argument is false and the animation is
		/// loaded immediately).  Be aware before calling.
		/// </para>
		/// 
		/// </summary>
		/// <param name="alwaysDelayLoad"><code>True</code> if you don't want to result in frames being loaded.</param>
		public bool HasAudioForAnimation(bool alwaysDelayLoad)
		{
			// The frames are scanned when there are unsaved changes, or when immediate loading is
			// allowed. In every other case the cached flag is returned, which avoids loading the
			// frames.
			bool result =
				IsDirty ||
				(!alwaysDelayLoad &&
				 (LoadingPreference == AnimationLoadingOption.Immediate));
			return (result) ? CheckKeyFramesForAudio() : m_HasSavedAudio;
		}

		/// <summary>
		/// Whether this animation has audio associated with any of its keyframes.
		/// </summary>
		public bool HasAudio
		{
			get { return HasAudioForAnimation(false); }
		}

		/// <summary>
		/// Get the parts that are affected by either moving or constraints. 
		/// </summary>
		/// <returns>The collection of parts that move in the keyframes.</returns>
		public IEnumerable<IHierarchyPartNode> GetMovingAndConstrainedParts()
		{
			return GetMovingAndConstrainedParts(TimeSpan.Zero, Length);
		}

		/// <summary>
		/// Get the parts that are affected by either moving or constraints for keyframes in the specified keyframe range. 
		/// </summary>
		/// <param name="startFrameTime">The first keyframe time to analyize.</param>
		/// <param name="endFrameTime">The last keyframe time to analyize.</param>
		/// <returns>The collection of parts that move in the keyframes.</returns>
		public IEnumerable<IHierarchyPartNode> GetMovingAndConstrainedParts(TimeSpan startFrameTime, TimeSpan endFrameTime)
		{
			return GetMovingAndConstrainedPartsDictionary(startFrameTime, endFrameTime).Keys;
		}

		/// <summary>
		/// Get the parts that are affected by either moving or constraints for keyframes in the specified keyframe range. 
		/// </summary>
		/// <param name="startFrameTime">The first keyframe time to analyize.</param>
		/// <param name="endFrameTime">The last keyframe time to analyize.</param>
		/// <returns>The dictonary whose key is a part and whose value is indication of whether the part is moving.</returns>
		public IDictionary<IHierarchyPartNode, bool> GetMovingAndConstrainedPartsDictionary(TimeSpan startFrameTime, TimeSpan endFrameTime)
		{
			TimeSpan start = startFrameTime;
			TimeSpan end = endFrameTime;
			if (startFrameTime > endFrameTime)
			{
				TimeSpan temp = start;
				start = end;
				end = temp;
			}

			Dictionary<IHierarchyPartNode, bool> movingPartToResultDictionary = new Dictionary<IHierarchyPartNode, bool>();
			Dictionary<IHierarchyPartNode, IList<IPhysicalConstraint>> staticPartToConstraintDictionary = new Dictionary<IHierarchyPartNode, IList<IPhysicalConstraint>>();
			Dictionary<string, IMatrix4x4> partToTransformDictionary = new Dictionary<string, IMatrix4x4>();

			// The range is widened outward to existing frames: the start snaps down to the nearest
			// frame at or before it, and the end snaps up to the nearest frame at or after it.
			// Both lookups throw if no such frame exists.
			IKeyFrame firstKeyFrame = (IKeyFrame)GreatestLowerBound(start).Value;
			IKeyFrame lastKeyFrame = (IKeyFrame)LeastUpperBound(end).Value;

			foreach (IKeyFrame keyFrame in m_KeyFrames.Values)
			{
				if ((keyFrame.Time < firstKeyFrame.Time))
				{
					continue;
				}
				if (keyFrame.Time > lastKeyFrame.Time)
				{
					break;
				}

				//add any static parts of enabled constraints to the static parts dictionary.
				AddStaticPartsOfAnyEnabledConsraints(keyFrame, staticPartToConstraintDictionary);
				foreach (INodeState nodeState in keyFrame.NodeStates.AllValues)
				{
					IHierarchyPartNode pn = nodeState.HierarchyNode as IHierarchyPartNode;
					if (pn != null)
					{
						string key = nodeState.ID;
						IMatrix4x4 xForm = nodeState.WorldTransformation;
						if (!partToTransformDictionary.ContainsKey(nodeState.ID))
						{
							// The stored transform is a clone, so the comparison baseline is not
							// tied to the node state's own matrix object.
							partToTransformDictionary.Add(key, xForm.Clone());
						}
						else
						{
							// Only parts whose transform differs from the one seen in the first
							// frame of the range are marked moving. A part that moves away and
							// comes back still counts, because a later frame differs from the
							// stored one.
							bool change = !MathLibrary.IsMatrixSimilar(xForm, partToTransformDictionary[key]);
							if (change && !movingPartToResultDictionary.ContainsKey(pn))
							{
								movingPartToResultDictionary.Add(pn, true);
							}
						}
					}
				}
			}

			//we need to go through the constraints to make sure if the constrained part moves
			//then the constraining part is part of dependency graph.
			foreach (KeyValuePair<IHierarchyPartNode, IList<IPhysicalConstraint>> pair in staticPartToConstraintDictionary)
			{
				IHierarchyPartNode staticPart = pair.Key;
				IList<IPhysicalConstraint> constraints = pair.Value;
				if (!movingPartToResultDictionary.ContainsKey(staticPart))
				{
					foreach (IPhysicalConstraint constraint in constraints)
					{
						if (movingPartToResultDictionary.ContainsKey(constraint.ConstrainedPart) &&
							movingPartToResultDictionary[constraint.ConstrainedPart])
						{
							movingPartToResultDictionary.Add(staticPart, false); //false because it is constrained, not inherently moving
							break;
						}
					}
				}
			}

			return movingPartToResultDictionary;
		}

		/// <summary>
		/// Checks whether the given part changes its world transformation between the
		/// key frames bounding the specified time range.
		/// </summary>
		public bool DoesPartMove(IHierarchyPartNode hierarchyPartNode, TimeSpan startFrameTime, TimeSpan endFrameTime)
		{
			TimeSpan start = startFrameTime;
			TimeSpan end = endFrameTime;
			if (startFrameTime > endFrameTime)
			{
				TimeSpan temp = start;
				start = end;
				end = temp;
			}

			// The frames just outside the range are included, so motion between them is detected.
			// If the part never appears, or appears only once, the result is false.
			IKeyFrame firstKeyFrame = (IKeyFrame)GreatestLowerBound(start).Value;
			IKeyFrame lastKeyFrame = (IKeyFrame)LeastUpperBound(end).Value;

			IMatrix4x4 firstTransform = null;
			foreach (IKeyFrame keyFrame in m_KeyFrames.Values)
			{
				if ((keyFrame.Time < firstKeyFrame.Time))
				{
					continue;
				}
				if (keyFrame.Time > lastKeyFrame.Time)
				{
					break;
				}

				foreach (INodeState nodeState in keyFrame.NodeStates.AllValues)
				{
					IHierarchyPartNode pn = nodeState.HierarchyNode as IHierarchyPartNode;
					if (pn == hierarchyPartNode)
					{
						IMatrix4x4 xForm = nodeState.WorldTransformation;
						if (firstTransform == null)
						{
							firstTransform = xForm;
						}
						else
						{
							if (!MathLibrary.IsMatrixSimilar(xForm, firstTransform))
							{
								return true;
							}
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Returns a deep clone of this object
		/// </summary>
		public object Clone()
		{
			Invariant.ObjectNotNull(m_KeyFrames, "m_KeyFrames");
			// The clone shares the event hub key and the metadata. Each frame is cloned and added
			// through Add, so handlers and segment names are wired to the new frames.
			KeyFrameDictionary result = new KeyFrameDictionary(EventHubKey);
			result.CopyMetadataFrom(this);
			foreach (IKeyFrame keyFrame in m_KeyFrames.Values)
			{
				result.Add(keyFrame.Time, keyFrame.Clone());
			}

			return result;
		}

		/// <summary>
		/// Informs the node that the AnimationKeyFrameObject has been modified.
		/// </summary>
		public void InformUpdate()
		{
			if (m_Modified_Event != null)
			{
				m_Modified_Event(this, new EventArgs<string>(m_ID));
			}
		}

		/// <summary>
		/// This always returns false, whatever node is passed in.
		/// </summary>
		public bool IsAffectedBy(IHierarchyNode node)
		{
			return false;
		}

		/// <summary>
		/// Keys.
		/// </summary>
		/// <value></value>
		[System.ComponentModel.Browsable(false)]
		public ICollection Keys
		{
			get
			{
				return m_KeyFrames.Keys;
			}
		}

		/// <summary>
		/// Values.
		/// </summary>
		/// <value></value>
		[System.ComponentModel.Browsable(false)]
		public ICollection Values
		{
			get
			{
				return m_KeyFrames.Values;
			}
		}
		#endregion

		#region IDictionary Members

		IDictionaryEnumerator IDictionary.GetEnumerator()
		{
			return GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		object IDictionary.this[object key]
		{
			get
			{
				return this[(TimeSpan)key];
			}
			set
			{
				this[(TimeSpan)key] = (KeyFrame)value;
			}
		}

		void IDictionary.Add(object time, object keyFrame)
		{
			Add((TimeSpan)time, (KeyFrame)keyFrame);
		}

		bool IDictionary.Contains(object key)
		{
			return Contains((TimeSpan)key);
		}

		void IDictionary.Remove(object key)
		{
			Remove((TimeSpan)key);
		}
		#endregion
		#region ICollection Members

		/// <summary>
		/// Count.
		/// </summary>
		/// <value></value>
		[System.ComponentModel.Browsable(false)]
		public int Count
		{
			get
			{
				return m_KeyFrames.Count;
			}
		}

		/// <summary>
		/// SynchroRoot.
		/// </summary>
		/// <value></value>
		[System.ComponentModel.Browsable(false)]
		public bool IsSynchronized
		{
			get
			{
				return m_KeyFrames.IsSynchronized;
			}
		}

		/// <summary>
		/// SynchroRoot.
		/// </summary>
		/// <value></value>
		[System.ComponentModel.Browsable(false)]
		public object SyncRoot
		{
			get
			{
				return m_KeyFrames.SyncRoot;
			}
		}
		#endregion
		#region IList Members

		/// <summary>
		/// FixedSize.
		/// </summary>
		/// <value></value>
		[System.ComponentModel.Browsable(false)]
		public bool IsFixedSize
		{
			get
			{
				return m_KeyFrames.IsFixedSize;
			}
		}

		/// <summary>
		/// ReadOnly.
		/// </summary>
		/// <value></value>
		[System.ComponentModel.Browsable(false)]
		public bool IsReadOnly
		{
			get
			{
				return m_KeyFrames.IsReadOnly;
			}
		}
		#endregion

		#region Version
		/// <summary>
		/// Check whether a dictionary has been modified between two calls.
		/// </summary>
		/// <value></value>
		[System.ComponentModel.Browsable(false)]
		public int Version
		{
			get
			{
				return m_Version;
			}
			set
			{
				m_Version = value;
			}
		}
		#endregion

		/// <summary>
		/// Returns true if the animation is loaded.
		/// </summary>
		public bool IsLoaded
		{
			get { return Count > 0; }
		}

		protected void OnModification()
		{
			int version = Version;
			// Every change increments the version, which makes any open enumerator throw on its
			// next use.
			m_Version++;
			Postcondition.Check(version != Version,
				"Version has not changed.");
		}

		/// <summary>
		/// Add non-null static parts of the givern keyframes enabled constraints to the staticPartToConstraintDictionary
		/// </summary>
		/// <param name="frame"></param>
		/// <param name="staticParts"></param>
		private static void AddStaticPartsOfAnyEnabledConsraints(
			IKeyFrame frame,
			Dictionary<IHierarchyPartNode, IList<IPhysicalConstraint>> staticParts)
		{
			Precondition.ArgumentNotNull(frame, "frame");
			Precondition.ArgumentNotNull(staticParts, "staticParts");

			foreach (IConstraint constraint in frame.ActiveConstraints)
			{
				if (constraint is IPhysicalConstraint)
				{
					IPhysicalConstraint pc = constraint as IPhysicalConstraint;
					// Constraints are grouped by static part, and the same constraint is kept only
					// once when it is active in several frames.
					if (!staticParts.ContainsKey(pc.StaticPart))
					{
						staticParts.Add(
							pc.StaticPart,
							new List<IPhysicalConstraint>()
							{
								pc
							});
					}
					else if (!staticParts[pc.StaticPart].Contains(pc))
					{
						staticParts[pc.StaticPart].Add(pc);
					}
				}
			}
		}

		/// <summary>
		/// Whether this animation is affected by audio.  By calling this method, you
		/// may cause all of the keyframes in this animation to be loaded.
		/// </summary>
		/// <returns>true, if there is any audio associated with any keyframe.</returns>
		private bool CheckKeyFramesForAudio()
		{
			Invariant.ObjectNotNull(m_KeyFrames, "m_KeyFrames");
			foreach (IKeyFrame keyFrame in m_KeyFrames.Values)
			{
				if (!String.IsNullOrEmpty(keyFrame.AudioPath))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Called whenever a keyFrame is being added. Hooks up all event handlers.
		/// </summary>
		private void KeyFrameAdded(IKeyFrame keyFrame)
		{
			if (keyFrame == null)
			{
				return;
			}

			((KeyFrame)keyFrame).KeyFrameNameChanged += OnKeyFrameNameChanged;

			// An unnamed frame adds no segment entry, but the handler is still attached so that a
			// later rename gets recorded.
			if (!string.IsNullOrEmpty(keyFrame.Name))
			{
				// Not worried about a concurrency issue between here and OnKeyFrameNameChanged
				m_Segments[keyFrame.Time] = keyFrame.Name;
			}
		}

		/// <summary>
		/// Event Handler for keyframe name changes. Updates the segments collection.
		/// </summary>
		/// <param name="sender">Keyframe whose name changed.</param>
		/// <param name="keyFrame">Keyframe whose name changed.</param>
		private void OnKeyFrameNameChanged(object sender, IKeyFrame keyFrame)
		{
			Precondition.ObjectNotNull(m_Segments, "m_Segments");
			Precondition.ArgumentNotNull(keyFrame, "keyFrame");

			if (string.IsNullOrEmpty(keyFrame.Name))
			{
				if (m_Segments.ContainsKey(keyFrame.Time))
				{
					m_Segments.Remove(keyFrame.Time);
					IsDirty = true;
				}
			}
			else
			{
				Invariant.Check(!string.IsNullOrEmpty(keyFrame.Name), "Keyframe name is null or empty");
				if (!m_Segments.ContainsKey(keyFrame.Time) ||
					m_Segments[keyFrame.Time] != keyFrame.Name)
				{
					m_Segments[keyFrame.Time] = keyFrame.Name;
					IsDirty = true;
				}
			}
		}

		/// <summary>
		/// Called whenever a keyFrame is being removed. UnHooks all event handlers.
		/// </summary>
		private void KeyFrameRemoved(IKeyFrame keyFrame)
		{
			if (keyFrame == null)
			{
				return;
			}

			((KeyFrame)keyFrame).KeyFrameNameChanged -= OnKeyFrameNameChanged;

			// Segment names are kept while unloading, so segments survive without their frames
			// being loaded.
			if (!m_IsUnloadingKeyFrames)
			{
				m_Segments.Remove(keyFrame.Time);
			}
		}

		#region GetObjectData
		/// <summary>
		/// Serialization/Deserialization
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Only the frames are written. Their times are taken from each frame's Time property
			// again when the object is restored.
			KeyFrame[] serializedArray = new KeyFrame[m_KeyFrames.Count];
			m_KeyFrames.Values.CopyTo(serializedArray, 0);
			info.AddValue(FramesKey, serializedArray, typeof(KeyFrame[]));
		}
		#endregion

		#region Entry
		public class Entry
		{
			#region Constructors
			public Entry(TimeSpan time, IKeyFrame keyFrame)
			{
				Precondition.Check(time.TotalMilliseconds >= 0,
					"A key frame's time key must be positive or zero.");
				m_Time = time;
				m_KeyFrame = keyFrame;
			}
			#endregion

			#region Entry properties
			/// <summary>
			/// AnimationKeyFrameObject time.
			/// </summary>
			/// <value></value>
			public TimeSpan Key
			{
				get
				{
					return m_Time;
				}
			}

			/// <summary>
			/// AnimationKeyFrameObject.
			/// </summary>
			/// <value></value>
			public IKeyFrame Value
			{
				get
				{
					return m_KeyFrame;
				}
			}
			#endregion
			#region Entry fields
			private readonly TimeSpan m_Time;
			private readonly IKeyFrame m_KeyFrame;
			#endregion
		}
		#endregion

		/// <summary>
		/// The streaming context must carry an AnimationDataContext; otherwise this throws
		/// NullReferenceException before the base constructor runs.
		/// </summary>
		protected KeyFrameDictionary(SerializationInfo info, StreamingContext context)
			: base((context.Context as AnimationDataContext).Context.EventHubKey)
		{
			// The frames cannot be read here, because the object graph is not yet complete. They
			// are read in OnDeserialization.
			m_SerializedInfo = info;
		}

		#region Compare To
		/// <summary>
		/// Compares to another keyFrameDictionary. Uses order to compare.
		/// </summary>
		/// <param name="obj">Object to compare to.</param>
		/// <returns>-1 if less than, 0 if equal and 1 if greater than</returns>
		public int CompareTo(object obj)
		{
			Precondition.Check(obj is IKeyFrameDictionary,
				"Unsupported type");
			// Dictionaries are ordered by their Order value alone, with a lower Order sorting
			// first.
			int comparison = (obj as IKeyFrameDictionary).Order;
			if (comparison < Order)
			{
				return 1;
			}
			else if (comparison > Order)
			{
				return -1;
			}
			else
			{
				return 0;
			}
		}
		#endregion

		#region IDeserializationCallback Members

		void IDeserializationCallback.OnDeserialization(object sender)
		{
			Invariant.ObjectNotNull(m_SerializedInfo, "m_SerializedInfo");
			KeyFrame[] frames =
				m_SerializedInfo.GetValue(FramesKey, typeof(KeyFrame[])) as KeyFrame[];

			foreach (KeyFrame keyFrame in frames)
			{
				// The time indexer is used, so a repeated time overwrites the earlier frame
				// instead of throwing. Frames restored here are hooked to name-change events,
				// and Length is recomputed afterward.
				m_KeyFrames[keyFrame.Time] = keyFrame;
				KeyFrameAdded(keyFrame);
			}
			if (Count > 0)
			{
				m_Length = GetKey(Count - 1);
			}

			// The info is released once the frames are restored, because it is needed only for
			// this callback.
			m_SerializedInfo = null;
		}

		#endregion

		/// <summary>
		/// Modified.
		/// </summary>
		/// <value></value>
		public event EventHandler<EventArgs<string>> Modified
		{
			add
			{
				EventHandler<RallaLia.Extensibility.Events.EventArgs<System.String>> initialHandler;
				EventHandler<RallaLia.Extensibility.Events.EventArgs<System.String>> multiCastHandler;
				// This is a lock-free add. It retries until no other thread has changed the
				// handler list between the read and the swap.
				do
				{
					initialHandler = m_Modified_Event;
					multiCastHandler = (EventHandler<RallaLia.Extensibility.Events.EventArgs<System.String>>)Delegate.Combine(
						initialHandler, value);
				} while (System.Threading.Interlocked.CompareExchange(ref m_Modified_Event, multiCastHandler,
					initialHandler) != initialHandler);
			}

			remove
			{
				EventHandler<RallaLia.Extensibility.Events.EventArgs<System.String>> initialHandler;
				EventHandler<RallaLia.Extensibility.Events.EventArgs<System.String>> multiCastHandler;
				do
				{
					initialHandler = m_Modified_Event;
					multiCastHandler = (EventHandler<RallaLia.Extensibility.Events.EventArgs<System.String>>)Delegate.
						Remove(initialHandler, value);
				} while (System.Threading.Interlocked.CompareExchange(ref m_Modified_Event, multiCastHandler,
					initialHandler) != initialHandler);
			}
		}
	}

	/// <summary>
	/// Enumerator that iterates on a KeyFrameDictionary.
	/// Warning: Current property of the enumerator is a DictionaryEntry.
	/// Key/Value properties of the enumerator are affected
	/// only by the first call to the MoveNext method.
	/// </summary>
	public class KeyFrameDictionaryEnumerator :
		IDictionaryEnumerator
	{
		#region Constructors
		public KeyFrameDictionaryEnumerator(KeyFrameDictionary collection)
		{
			Precondition.Check(collection != null,
				"Can't create a KeyFrameDictionary.Enumerator with a null collection.");
			m_Dictionary = collection;
			// The enumerator records the version at creation, so any change to the dictionary
			// afterward makes every access throw.
			m_DictionaryVersion = collection.Version;
		}
		#endregion

		#region Enumerator Members
		/// <summary>
		/// Current.
		/// </summary>
		/// <value></value>
		public object Current
		{
			get
			{
				AssertDictionaryValidity();
				AssertIndexValidity();
				return Entry;
			}
		}

		/// <summary>
		/// Entry.
		/// </summary>
		/// <value></value>
		public KeyFrameDictionary.Entry Entry
		{
			get
			{
				AssertDictionaryValidity();
				AssertIndexValidity();
				// below "new" warrants the need of objPooling for enumerators
				return new KeyFrameDictionary.Entry(Key, Value);
			}
		}

		/// <summary>
		/// Key.
		/// </summary>
		/// <value></value>
		public TimeSpan Key
		{
			get
			{
				AssertDictionaryValidity();
				AssertIndexValidity();
				return m_Dictionary.GetKey(m_CurrentIndex);
			}
		}

		/// <summary>
		/// Value.
		/// </summary>
		/// <value></value>
		public IKeyFrame Value
		{
			get
			{
				AssertDictionaryValidity();
				AssertIndexValidity();
				return m_Dictionary[m_CurrentIndex];
			}
		}

		/// <summary>
		/// Reset to the beginning of the underlying array (upper bound sem.).
		/// </summary>
		public void Reset()
		{
			AssertDictionaryValidity();
			m_CurrentIndex = -1;
		}

		/// <summary>
		/// Moves the current index by one.
		/// </summary>
		/// <returns>true if the index is within the bounds of the underlying array, else false</returns>
		public bool MoveNext()
		{
			AssertDictionaryValidity();
			// The index is capped at Count and at -1, so repeated moves past either end stay at
			// that end, and one step in the opposite direction returns to a valid entry.
			if (m_CurrentIndex < m_Dictionary.Count) m_CurrentIndex++;
			return (m_CurrentIndex < m_Dictionary.Count);
		}

		/// <summary>
		/// Moves the current index to the previous entry.
		/// </summary>
		/// <returns>true if the index is within the bounds of the underlying array, else false</returns>
		public bool MovePrevious()
		{
			AssertDictionaryValidity();
			if (m_CurrentIndex >= 0) m_CurrentIndex--;
			return (m_CurrentIndex >= 0);
		}
		#endregion
		#region IDictionaryEnumerator Members

		object IDictionaryEnumerator.Value
		{
			get
			{
				return Value;
			}
		}

		object IDictionaryEnumerator.Key
		{
			get
			{
				return Key;
			}
		}

		DictionaryEntry IDictionaryEnumerator.Entry
		{
			get
			{
				return new DictionaryEntry(Key, Value);
			}
		}

		#endregion

		#region fields
		private KeyFrameDictionary m_Dictionary;
		private int m_DictionaryVersion = -1;
		private int m_CurrentIndex = -1;
		#endregion

		#region Assertions
		private void AssertDictionaryValidity()
		{
			if (m_DictionaryVersion != m_Dictionary.Version)
			{
				throw new InvalidOperationException();
			}
		}

		private void AssertIndexValidity()
		{
			if (m_CurrentIndex < 0 || m_CurrentIndex >= m_Dictionary.Count)
			{
				throw new InvalidOperationException();
			}
		}
		#endregion
	}
}
