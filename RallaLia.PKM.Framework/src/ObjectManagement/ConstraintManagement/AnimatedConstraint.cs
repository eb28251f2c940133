using System;
using System.Collections.Generic;
using System.Drawing;

using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement.Tools;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Framework.Utility;

namespace RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement
{
	/// <summary>
	/// Defines an animated constraint, which applies to a nodes of a knowledge 
	/// object hierarchiy, according to the defined animation.
	/// An animated constraint is a a collection of N constraints, where 
	/// N is the number of key frames in an animation.
	/// </summary>
	public class AnimatedConstraint:
		IAnimatedConstraint
	{
		#region Public Events

		/// <summary>
		/// Raised after the <see cref="Enabled"/> property is changed.
		/// </summary>
		public event EventHandler<EventArgs<bool>> EnabledChanged;

		#endregion

		#region IAnimatedConstraint Members

		/// <summary>
		/// Gets or sets whether an animated constraint is active. This means that 
		/// the assemblies which define parts on which the constraint operates 
		/// are adjusted so that they move with respect to the animation.
		/// </summary>
		public bool Active
		{
			get
			{
				return this.m_Active;
			}
			set
			{
				this.m_Active = value;
				this.UpdatePartsActiveConstraint(value);
			}
		}

		/// <summary>
		/// Gets or sets whether this animated constraint is enabled.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return this.m_Enabled;
			}
			set
			{
				// EnabledChanged is raised only on a real change.
				if (value == this.m_Enabled)
				{
					return;
				}

				this.m_Enabled = value;
				if (!value)
				{
					// Disabling resets the cached delta, so re-enabling starts from zero.
					this.CachedLastDelta = TimeSpan.Zero;
				}
				this.OnEnabledChanged();
			}
		}

		/// <summary>
		/// Gets or sets whether an animated constraint is visible on the canvas.
		/// When a constraint is hiden, the corresponding assemblies are no longer
		/// highlighted on the canvas when the mouse is above the constraint item 
		/// in the <see cref="ConstraintListView"/>.
		/// </summary>
		public bool Visible
		{
			get
			{
				return this.m_Visible;
			}
			set
			{
				// Returning early on an unchanged value avoids recording the colors again while
				// the parts are already highlighted.
				if (this.m_Visible == value)
				{
					return;
				}

				this.m_Visible = value;
				this.HighlightParts();
			}
		}

		/// <summary>
		/// Gets or sets the name of this animated constraint.
		/// </summary>
		public string Name
		{
			get
			{
				return this.m_Name;
			}
			set
			{
				Precondition.ArgumentNotNull(value, "name");
				Precondition.ArgumentNotEmpty(value, "name");

				this.m_Name = value;
			}
		}

		/// <summary>
		/// Gets the unique ID of this animated constraint.
		/// </summary>
		public string ID
		{
			get
			{
				return this.m_ID;
			}
		}

		/// <summary>
		/// Gets the constraint type of this animated constraint.
		/// </summary>
		public ConstraintType Type
		{
			get
			{
				return ConstraintType.Animated;
			}
		}

		/// <summary>
		/// Gets the animation this animated constraint operates by.
		/// </summary>
		public IKeyFrameDictionary Animation
		{
			get
			{
				return this.m_Animation;
			}
			set
			{
				Precondition.ArgumentNotNull(value, "Animation");

				if (this.m_Animation == value)
				{
					return;
				}

				// This constraint owns its animation, so the previous one is disposed when
				// replaced. A caller must not keep using the old instance.
				if (this.m_Animation != null)
				{
					this.m_Animation.Dispose();
				}
				this.m_Animation = value;
				// The order matters. Deactivating first releases the parts of the previous
				// animation before m_Parts is replaced. Filtering must come before
				// UpdateMovingParts, which reads the filtered frames. The world transform
				// conversion needs the new m_Parts.
				this.Active = false;
				this.FilterNoMovementFrames();
				this.UpdateMovingParts();
				this.MakePartsWithOutsideParentsUseWorldTransforms();
			}
		}

		/// <summary>
		/// Gets the ID of the animation configuration that was last run on the knowledge
		/// object this animated constraint belongs to. It could be that this property
		/// returns null, which signifies that the animation described by this animated 
		/// constraint is not bounds to any animation configuration. In such a case, it 
		/// is understood that the animation itself is an animation configuration, which
		/// can be performed on the knowledge object this animated constraint belongs to.
		/// </summary>
		public string ConfigurationId
		{
			get
			{
				return this.m_ConfigurationId;
			}
			set
			{
				Precondition.ArgumentNotNull(value, "ConfigurationId");
				Precondition.ArgumentNotEmpty(value, "ConfigurationId");

				this.m_ConfigurationId = value;
			}
		}

		/// <summary>
		/// Gets or sets the behavior of the start (upper) canvas constraint points of the animated constraint.
		/// </summary>
		public ConstraintPointBehavior StartBehavior
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the behavior of the end (lower) canvas constraint points of the animated constraint.
		/// </summary>
		public ConstraintPointBehavior EndBehavior
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the collection of parts this constraint moves.
		/// </summary>
		public IHierarchyNodeCollection Parts
		{
			get
			{
				// A new collection is built on each call, so changes made to it do not affect
				// m_Parts.
				HierarchyNodeCollection partCollection = new HierarchyNodeCollection();
				foreach (IHierarchyPartNode partNode in this.m_Parts.Keys)
				{
					partCollection.Add((IHierarchyNode)partNode);
				}

				return partCollection;
			}
		}

		/// <summary>
		/// Gets or sets the current time at which the constraint operates.
		/// </summary>
		public TimeSpan CurrentTime
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the Time difference between this constraint and previous.
		/// </summary>
		internal TimeSpan CachedLastDelta
		{
			get;
			set;
		}

		#endregion

		#region Private Static Types

		private struct ColorRecord
		{
			public IColor OldColor;
			public bool Painted;
		}

		#endregion

		#region Private Members

		private readonly string m_ID = null;
		private bool m_Enabled = true;
		private bool m_Visible = true;
		private bool m_Active = false;
		private string m_Name = null;
		private string m_ConfigurationId = null;
		// Holds the collection of movable parts and a boolean value indicating whether the part also contains constrained nodes.
		private IDictionary<IHierarchyPartNode, bool> m_Parts =
			new Dictionary<IHierarchyPartNode, bool>();
		private readonly IDictionary<IHierarchyPartNode, ColorRecord> m_OriginalColor =
			new Dictionary<IHierarchyPartNode, ColorRecord>();
		private IKeyFrameDictionary m_Animation = null;
		private static readonly Color HighlightColor = Color.FromKnownColor(KnownColor.CornflowerBlue);

		#endregion

		#region Constructors

		/// <summary>
		/// Creates an instance of the animated constraint class.
		/// </summary>
		private AnimatedConstraint(string id)
		{
			this.m_ID = id;
			// TimeSpan.MinValue marks that no time has been set yet.
			this.CurrentTime = TimeSpan.MinValue;
		}

		/// <summary>
		/// Creates an instance of the animated constraint object.
		/// </summary>
		public AnimatedConstraint(
			string id,
			string name,
			string configurationId,
			IKeyFrameDictionary animation,
			ConstraintPointBehavior startBehavior,
			ConstraintPointBehavior endBehavior)
		{
			this.m_ID = id;
			this.Name = name;
			this.ConfigurationId = configurationId;
			this.Animation = animation;
			this.StartBehavior = startBehavior;
			this.EndBehavior = endBehavior;
			this.CurrentTime = TimeSpan.MinValue;
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Disposes this instance.
		/// </summary>
		public void Dispose()
		{	
			// Handlers are dropped first, so no subscriber is called during or after teardown.
			this.EnabledChanged = null;

            this.Clear();
        }

		#endregion

		#region IConstraint Members

		/// <summary>
		/// Creates a clone of this animated constraint instance.
		/// </summary>
		/// <returns>The animated constraint clone.</returns>
		public IConstraint Clone()
		{
			// The clone gets a fresh GUID as its ID. Its animation is a copy, and the Animation
			// setter filters and converts that copy on its own, leaving the source's animation
			// untouched.
			AnimatedConstraint clone =
				new AnimatedConstraint(Guid.NewGuid().ToString())
				{
					Enabled = this.Enabled,
					Animation = ((ICloneable)this.Animation).Clone() as IKeyFrameDictionary,
					Active = this.Active,
					ConfigurationId = this.ConfigurationId,
					Name = this.Name,
					Visible = this.Visible,
					StartBehavior = this.StartBehavior,
					EndBehavior = this.EndBehavior,
					CurrentTime = this.CurrentTime
				};
			clone.UpdateMovingParts();

			if (this.Active)
			{
				foreach (IHierarchyPartNode partNode in ((System.Collections.IDictionary)clone.Parts).Values)
				{
					partNode.Part.ActiveConstraint = clone;
				}
			}

			return clone;
		}

		/// <summary>
		/// Replaces the state of this animated constraint with the state of the specified source animated constraint.
		/// </summary>
		/// <param name="source">The animated constraint which state is to be set to this animated constraint.</param>
		public void Replace(IConstraint source)
		{
			Precondition.ArgumentNotNull(source, "source");
			Precondition.Check(
				source is AnimatedConstraint,
				"Cannot replace an animated constraint with a non-animated constraint");

			// Clear disposes the current animation and detaches this constraint from its old parts
			// before the source state is copied.
			this.Clear();
			AnimatedConstraint animatedSource = (AnimatedConstraint)source;
			// The fields are assigned directly, bypassing the Animation setter. The cloned
			// animation is therefore not filtered or converted again, and no Active change happens
			// in between.
			this.m_Animation = ((ICloneable)animatedSource.m_Animation).Clone()  as IKeyFrameDictionary;
			this.m_ConfigurationId = animatedSource.m_ConfigurationId;
			this.m_Name = animatedSource.m_Name;
			this.m_Visible = animatedSource.m_Visible;
			this.StartBehavior = animatedSource.StartBehavior;
			this.EndBehavior = animatedSource.EndBehavior;
			this.CurrentTime = animatedSource.CurrentTime;

			// Parts must be rebuilt before Active is set, so that the new parts, not the old ones,
			// receive this constraint.
			this.UpdateMovingParts();
			this.Active = animatedSource.m_Active;
			// Setting Enabled last raises EnabledChanged only if the value actually differs.
			this.Enabled = animatedSource.m_Enabled;
		}

		/// <summary>
		/// Gets the transform of the specified part, as defined in the start frame
		/// (the first frame) of the assigned animation.
		/// </summary>
		/// <param name="part">The part for which to get the start frame transform</param>
		/// <returns>The part transform at the start frame of the animation.</returns>
		public IMatrix4x4 GetPartStartTransform(IHierarchyPartNode part)
		{
			Precondition.ArgumentNotNull(part, "part");
			Invariant.ObjectNotNull(this.m_Animation, "m_Animation");

			// This needs at least one frame and a state for the part, otherwise the lookup fails.
			return this.m_Animation[0].NodeStates[part.ID].WorldTransformation;
		}

		/// <summary>
		/// Gets the transform of the specified part, as defined in the end frame
		/// (the last frame) of the assigned animation.
		/// </summary>
		/// <param name="part">The part for which to get the end frame transform</param>
		/// <returns>The part transform at the end frame of the animation.</returns>
		public IMatrix4x4 GetPartEndTransform(IHierarchyPartNode part)
		{
			Precondition.ArgumentNotNull(part, "part");
			Invariant.ObjectNotNull(this.m_Animation, "m_Animation");

			// The last frame is used. With a single frame, this is the same frame as the start.
			return this.m_Animation[this.m_Animation.Count - 1].NodeStates[part.ID].WorldTransformation;
		}

		/// <summary>
		/// Snaps part of knowledge object parts into one of the animation's key frames,
		/// depending on the specified parameter for each part.
		/// </summary>
		/// <param name="canvas">The canvas for workspace object that is under mouse.</param>
		/// <param name="partUnderMouse">The part that is under mouse. It can be void.</param>
		/// <param name="initialPositionFirst">
		/// States the key frame preference in the case that the constraint can be 
		/// snapped to either the initial of the end key frame.</param>
		public void SnapPart(IRenderCanvas canvas, IHierarchyPartNode partUnderMouse, bool initialPositionFirst)
		{
			Precondition.ArgumentNotNull(canvas, "canvas");

			bool satisfiedStartCondition, satisfiedEndCondition;
			bool shouldActivate = (partUnderMouse == null) ? PartCollider.ShouldActivateAnimatedConstraint(canvas, this, out satisfiedStartCondition, out satisfiedEndCondition) :
				PartCollider.ShouldActivateAnimatedConstraint(canvas, partUnderMouse, partUnderMouse.Part.WorldTransform, GetPartStartTransform(partUnderMouse), GetPartEndTransform(partUnderMouse), out satisfiedStartCondition, out satisfiedEndCondition);

			if (!shouldActivate)
			{
				return;
			}

			IKeyFrame snapToFrame = null;

			// When initialPositionFirst is set, the first frame is chosen regardless of which
			// conditions were met or how the behaviors are set.
			if (initialPositionFirst || (satisfiedStartCondition && StartBehavior == ConstraintPointBehavior.StickAndStay))
			{
				snapToFrame = this.m_Animation[0];
			}
			else if (satisfiedEndCondition && EndBehavior == ConstraintPointBehavior.StickAndStay)
			{
				snapToFrame = this.m_Animation[this.m_Animation.Count - 1];
			}
			else if (StartBehavior == ConstraintPointBehavior.StickAndMove && EndBehavior == ConstraintPointBehavior.StickAndMove)
			{
				if (satisfiedStartCondition)
				{
					snapToFrame = this.m_Animation[0];
				}
				else if (satisfiedEndCondition)
				{
					snapToFrame = this.m_Animation[this.m_Animation.Count - 1];
				}
			}

			// Simulation should not be activated in this case.
			if(snapToFrame == null)
			{
				// The field is set directly rather than through Active, so the parts'
				// ActiveConstraint is not touched here.
				this.m_Active = false;
				return;
			}

			// CurrentTime is set to the snapped frame's time, so it matches the pose that
			// SnapToFrame applies.
			this.CurrentTime = snapToFrame.Time;
			this.SnapToFrame(snapToFrame);
		}

		/// <summary>
		/// Shows the specified animated constraint at the specified time.
		/// </summary>
		/// <param name="context">The knowledge object context to perform the operation on.</param>
		/// <param name="time">The time at which to put the constraint.</param>
		public void ShowAtTime(IKnowledgeObjectContext context, TimeSpan time)
		{
			Precondition.ArgumentNotNull(context, "context");
			// Both bounds are inclusive, so 0 and the full animation length are both accepted.
			Precondition.ArgumentRange(
				time >= TimeSpan.Zero && time <= this.m_Animation.Length,
				"Invalid animation time");

			this.CurrentTime = time;

			// The enabled set of constraints is saved and then restored in the finally block, even
			// if showing the frame throws.
			context.ConstraintManager.SaveEnabledConstraints(this);
			try
			{
				// The cached delta is reset so that showing a fixed time does not build on a
				// previous step.
				this.CachedLastDelta = TimeSpan.Zero;
				ConstraintInteractionHelper.ShowAnimatedConstraintAtTime(context, this, time, time);
			}
			finally
			{
				context.ConstraintManager.RestoreEnabledConstraints();
			}
		}

		/// <summary>
		/// Determines whether the animated constraint contains a static part from the specified nested constraint parts.
		/// </summary>
		/// <param name="parts">The parts of the nested constraint.</param>
		/// <returns><b>True</b> if the animated constraint contains at least one static part; otherwise, <b>False</b>.</returns>
		public bool ContainsStaticPartFromNestedConstraint(System.Collections.IEnumerable parts)
		{
			// An empty sequence returns false.
			foreach (var item in parts)
			{
				Invariant.Check(item is IHierarchyPartNode, "invalid part type");

				IHierarchyPartNode part = item as IHierarchyPartNode;
				// A false value marks a part without constrained nodes, which counts as static
				// here. Parts not in this constraint are ignored.
				if (this.m_Parts.ContainsKey(part) && !this.m_Parts[part])
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Determines whether the predicate is true for at least one of the constraint's parts.
		/// </summary>
		/// <param name="hierarchyPartNodePredicate">The predicate to be evaluated for the parts.</param>
		/// <returns><b>True</b> if the predicate is <b>True</b> for at least one part, otherwise it returns <b>False</b>.</returns>
		public bool IsTrueForAnyPart(Predicate<IHierarchyPartNode> hierarchyPartNodePredicate)
		{
			Precondition.ArgumentNotNull(hierarchyPartNodePredicate, "hierarchyPartNodePredicate");

			foreach (IHierarchyPartNode partNode in this.m_Parts.Keys)
			{
				if (hierarchyPartNodePredicate(partNode))
				{
					return true;
				}
			}

			return false;
		}
		
		#endregion

		#region Private Methods

		/// <summary>
		/// Snaps all parts of this animated constraint into the specified key frame.
		/// </summary>
		/// <param name="frame">The frame in which parts are to be snapped into.</param>
		private void SnapToFrame(IKeyFrame frame)
		{
			foreach (IHierarchyPartNode partNode in this.m_Parts.Keys)
			{
				INodeState partState = frame.NodeStates[partNode.ID];
				// Parts without a state in the frame keep their current transform.
				if (partState != null)
				{
					partNode.Part.SetWorldTransform(partState.WorldTransformation, true);
				}
			}
		}

		/// <summary>
		/// Updates the parts collection.
		/// </summary>
		private void UpdateMovingParts()
		{
			// This covers the whole animation, from zero to its full length.
			this.m_Parts = this.m_Animation.GetMovingAndConstrainedPartsDictionary(TimeSpan.Zero, this.m_Animation.Length);
			Postcondition.ObjectNotNull(this.m_Parts, "m_Parts");
		}

		/// <summary>
		/// Searches for animated parts that have snap to nodes that are outside of the animation
		/// and replaces these nodes with the world coordinate system node.
		/// </summary>
		private void MakePartsWithOutsideParentsUseWorldTransforms()
		{
			List<IHierarchyPartNode> outsidePartsList = new List<IHierarchyPartNode>();
			foreach (KeyValuePair<IHierarchyPartNode, bool> partDescription in this.m_Parts)
			{
				IHierarchyPartNode part = partDescription.Key;
				IHierarchyPartNode snapToNode = part.Part.GetSnapToNode();
				// A part whose snap-to node is not among the animated parts would otherwise depend
				// on a node the animation does not move. Its pose in every frame is rewritten in
				// world coordinates instead.
				if (snapToNode != null && !this.m_Parts.ContainsKey(snapToNode))
				{
					outsidePartsList.Add(part);
				}
			}

			if (outsidePartsList.Count <= 0)
			{
				return;
			}

			// Each frame gets a stack base that is 1 unit further along X than the frame before.
			// Frame 0 uses the identity, and frame 3 is translated by (3, 0, 0).
			IMatrix4x4 transformationStackBase = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
			IPoint3D frameSafetyDisplacement = N3DFactory.PrimitivesFactory.CreatePoint3D(1, 0, 0);

			for (int i = 0; i < this.m_Animation.Count; ++i)
			{
				IKeyFrame keyFrame = this.m_Animation[i];
				INodeStateDictionary stateDictionary = keyFrame.NodeStates;

				foreach (IHierarchyPartNode part in outsidePartsList)
				{
					INodeState partState = stateDictionary[part.ID];
					IHierarchyPartNode snapToNode = part.Part.GetSnapToNode();
					// The snap-to node's world transform in this same frame is combined with the
					// part's relative transform. This assumes the snap-to node has a state in
					// every frame.
					IMatrix4x4 worldTransformation =
						MathLibrary.CalculateWorldTransform(
							stateDictionary[snapToNode.ID].WorldTransformation,
							partState.RelativeTransformation);

					// The flag, the stored transform and the node state are all updated together,
					// so the frame reads the part consistently as a world transform.
					keyFrame.IsWorldTransformTable[part] = true;
					keyFrame.HierarchyNodeTransformations[part] = worldTransformation;
					partState.SetTransform(worldTransformation, transformationStackBase);
				}
				// Commands are rebuilt once per frame, after all outside parts of that frame have
				// been rewritten.
				keyFrame.BuildCommandsFromCurrentState();
				transformationStackBase.AddTranslation(frameSafetyDisplacement);
			}
		}

		/// <summary>
		/// Raises the <see cref="EnabledChanged"/> event.
		/// </summary>
		private void OnEnabledChanged()
		{
			if (this.EnabledChanged != null)
			{
				this.EnabledChanged(this, new EventArgs<bool>(this.Enabled));
			}
		}

		/// <summary>
		/// Updates the behaviors of the assigned knowledge object parts.
		/// </summary>
		/// <param name="active">The value indicating whether this constraint is currently active or not.</param>
		private void UpdatePartsActiveConstraint(bool active)
		{
			foreach (IHierarchyPartNode partNode in this.m_Parts.Keys)
			{
				if (active)
				{
					// Activation overwrites any other active constraint on the part. Deactivation
					// clears only this one.
					partNode.Part.ActiveConstraint = this;
				}
				else if (partNode.Part.ActiveConstraint == this)
				{
					partNode.Part.ActiveConstraint = null;
				}
			}
		}

		/// <summary>
		/// Highlights all parts of this constraint when it is visible, using the defined
		/// highlight color; otherwise restores the recorded part colors.
		/// </summary>
		private void HighlightParts()
		{
			if (this.Visible)
			{
				this.RecordPartColors();
				// The alpha of HighlightColor is not passed here, while IsHighlightColor compares
				// alpha too.
				IColor color = N3DFactory.PrimitivesFactory.CreateColor(HighlightColor.R, HighlightColor.G, HighlightColor.B);

				foreach (IHierarchyPartNode node in this.m_Parts.Keys)
				{
					node.Part.PaintColor = color;
					node.Part.Painted = true;
				}
			}
			else
			{
				foreach (IHierarchyPartNode node in this.m_Parts.Keys)
				{
					// Parts without a record keep their current paint.
					if (this.m_OriginalColor.ContainsKey(node))
					{
						node.Part.PaintColor = this.m_OriginalColor[node].OldColor;
						node.Part.Painted = this.m_OriginalColor[node].Painted;
					}
				}
			}
		}

		/// <summary>
		/// Saves colors of the assigned knowledge object parts.
		/// </summary>
		private void RecordPartColors()
		{
			this.m_OriginalColor.Clear();
			foreach (IHierarchyPartNode node in this.m_Parts.Keys)
			{
				// Parts that already carry the highlight color are skipped. Without this, a second
				// highlight would record the highlight color as the "original" one.
				if (!node.Part.Painted ||
					!this.IsHighlightColor(node.Part.PaintColor))
				{
					this.m_OriginalColor[node] = new ColorRecord() { OldColor = node.Part.PaintColor, Painted = node.Part.Painted };
				}
			}
		}

		private bool IsHighlightColor(IColor color)
		{
			return HighlightColor.A == color.Alpha &&
				HighlightColor.R == color.Red &&
				HighlightColor.G == color.Green &&
				HighlightColor.B == color.Blue;
		}

		/// <summary>
		/// Filters animation's key frames by removing frames, which do not contain
		/// a single piece of movement. Frames in which all nodes are standing still
		/// are removed from the assigned animation.
		/// </summary>
		private void FilterNoMovementFrames()
		{
			// Walk backwards from the last frame down to index 1 so that removing frame i never
			// shifts the indices still to be visited. Index 0 is never an "end" frame, so the
			// first frame always survives. For example, with frames at 0s, 1s and 2s and no
			// movement between 1s and 2s, the 2s frame is removed and its raw constraints are
			// merged into the 1s frame.
			for (int i = this.m_Animation.Count - 1; i >= 1; i--)
			{
				IKeyFrame start = this.m_Animation[i - 1];
				IKeyFrame end = this.m_Animation[i];
					
				if (!AnimatedConstraint.HasPartMovement(start, end))
				{
					// The raw constraints of the removed frame are merged into the frame that
					// stays, so none are lost with it.
					Dictionary<string, bool> raw = start.RawConstraints;

					// Add constraints from the to frame if they are not there already.
					foreach (KeyValuePair<string, bool> rawConstraint in end.RawConstraints)
					{
						if (!raw.ContainsKey(rawConstraint.Key))
						{
							raw.Add(rawConstraint.Key, rawConstraint.Value);
						}
						else
						{
							// When both frames hold the same key, true wins over false. A false
							// entry never overwrites a true one.
							if (raw[rawConstraint.Key] == false && rawConstraint.Value == true)
							{
								raw[rawConstraint.Key] = rawConstraint.Value;
							}
						}
					}
					start.RawConstraints = raw;
					// Only the later frame of a still pair is removed, by its time. The earlier
					// frame takes its place as the start of the next comparison.
					this.m_Animation.Remove(end.Time);
				}
			}
		}

		/// <summary>
		/// Gets the value which states whether two frames have any piece of movement between them.
		/// Movement is changing a part's transform in such way that its transform in the start frame
		/// is different from its transform in the end frame.
		/// </summary>
		/// <param name="start">The start frame.</param>
		/// <param name="end">The end frame.</param>
		/// <returns>The value which states whether the compared frames have any movement between them.</returns>
		private static bool HasPartMovement(IKeyFrame start, IKeyFrame end)
		{
			Precondition.ArgumentNotNull(start, "start");
			Precondition.ArgumentNotNull(end, "end");

			foreach (INodeState startState in start.NodeStates.AllValues)
			{
				// Only part nodes count as movement. Nodes missing from the end frame are ignored,
				// so two frames that share no parts count as still.
				if (startState.HierarchyNode is IHierarchyPartNode)
				{
					INodeState endState = end.NodeStates[startState.ID];
					if (endState != null)
					{
						if (!MathLibrary.IsMatrixSimilar(startState.WorldTransformation, endState.WorldTransformation))
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Resets the state of this instance to an uninitialized state.
		/// </summary>
		private void Clear()
		{
			if (this.m_Animation != null)
			{
				this.m_Animation.Dispose();
				this.m_Animation = null;
			}

			// The links are removed in both directions: a part's active constraint is cleared only
			// if it is this one, and this constraint is dropped from its associated list.
			foreach (IHierarchyPartNode partNode in this.m_Parts.Keys)
			{
				if (partNode.Part.ActiveConstraint == this)
				{
					partNode.Part.ActiveConstraint = null;
				}
				if (partNode.Part.AssociatedConstraints.Contains(this))
				{
					partNode.Part.AssociatedConstraints.Remove(this);
				}
			}

			this.m_Parts.Clear();
		}

		#endregion
	}
}
