using System.Collections;
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using System.Runtime.Serialization;
using RallaLia.Extensibility.KnowledgeObject.Flows.StateReferences;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Flows;


namespace RallaLia.Extensibility.KnowledgeObject.Animations
{
	/// <summary>
	/// The interface to define the frame of animation.
	/// </summary>
    public interface IKeyFrame : IFrame, ISerializable
    {
        /// <summary>
        /// Rebuilds Commands from stored state; call again after changing node states, camera or
        /// callouts, or Invoke replays stale data.
        /// </summary>
        void BuildCommands();

        /// <summary>
        /// updateInternals also refreshes internal state from the context before the commands are
        /// built.
        /// </summary>
        void BuildCommands(IKnowledgeObjectContext context, bool updateInternals);
		
		/// <summary>
		/// Builds commands from the live scene rather than from the stored node states.
		/// </summary>
		void BuildCommandsFromCurrentState();

		ICameraPropertiesDictionary CameraProperties { get; set; }

		/// <summary>
		/// Untyped list of clipping plane sets; elements are expected to be IClipPlaneSet.
		/// </summary>
		ArrayList ClippingSets { get; set; }

        List<ICallout> VisibleCallouts { get; set; }

		/// <summary>
		/// Clone returns a separate frame; CopyFrom overwrites this frame from any IFrame, key
		/// frame or not.
		/// </summary>
		IKeyFrame Clone();
        
		void CopyFrom(IFrame sourceFrame);

        /// <summary>
        /// Snapshot of the context state; SaveCurrentState refills it together with the node
        /// states.
        /// </summary>
        KnowledgeObjectContextState CurrentState { get; set; }

        IHierarchyNodeCollection DetachedNodes { get; }

		List<IGraphicDrawing> GraphicDrawingsInZorder { get; set; }

        /// <summary>
		/// Specifies the physical size of the line (line Width)
        /// </summary>
		float? LineDrawingDetailLevel { get; set; }

		/// <summary>
		/// Maps each constraint to whether it is active in this frame; RawConstraints holds the
		/// same by string key.
		/// </summary>
		Dictionary<IConstraint, bool> Constraints { get; }

		/// <summary>
		/// Contains the current state of animated constraints. Each time a keyframe has been updated, 
		/// this dictionary has been also updated with the current state of animated constraints.
		/// </summary>
		Dictionary<string, bool> RawConstraints { get; set; }

		/// <summary>
		/// Returns a list of constraints that are active (is key "true") from the <see cref="RawConstraints"/> dictionary
		/// </summary>
		List<IConstraint> ActiveConstraints { get; }
        
		/// <summary>
		/// Set it to null when the frame shows no indicator.
		/// </summary>
		IGraphicIndicator GraphicIndicator { get; set; }

        IHierarchyNodeCollection InvisibleNodes { get; }

        IHierarchyNodeCollection VisibleNodes { get; }

        /// <summary>
        /// Per node state keyed by node ID, from which visibility and transforms are rebuilt.
        /// </summary>
        INodeStateDictionary NodeStates { get; }

        void SaveCurrentState();

        IHierarchyNodeCollection SelectedHierarchyParts { get; set; }

		/// <summary>
		/// Gets or sets the time.
		/// </summary>
		/// <value>The time.</value>
        TimeSpan Time { get; set; }

		/// <summary>
		/// Time as display text, derived from Time and not settable.
		/// </summary>
		string FormattedTime { get; }

		/// <summary>
		/// Gets or sets the name of the key frame.
		/// </summary>
		/// <value>The name of the key frame.</value>
		string Name { get; set; }

		/// <summary>
		/// True when a visible callout needs the user to acknowledge it before playback continues.
		/// </summary>
		bool HasAcknowledgeableCallouts { get; }

		IFlowStateReferences FlowStateReferences { get; set; }

        /// <summary>
        /// Maps a constraint key to the time at which its animation applies.
        /// </summary>
        IDictionary<string, TimeSpan> AnimatedConstraints { get; set; }

        /// <summary>
        /// Keeps world and relative transforms together for a node; pass the dictionary when other
        /// frames must see the change.
        /// </summary>
        void UpdateHierarchyTransform(IHierarchyNode node, IMatrix4x4 worldTransform, IMatrix4x4 relativeTransform);

        void UpdateHierarchyTransform(IHierarchyNode node, IMatrix4x4 worldTransform,
            IMatrix4x4 relativeTransform, IKeyFrameDictionary dictionary);

        /// <summary>
        /// Either holds the Absolute Path or Relative Path depending on animation setting
        /// </summary>
        string AudioPath { get; set; }

        /// <summary>
        /// Recomputes the base part's transform, which the others are relative to.
        /// </summary>
        void UpdateTransformForBasePart();

        /// <summary>
        /// Marks every node transform as world, overriding relative entries in
        /// IsWorldTransformTable.
        /// </summary>
        void UseWorldTransformsForAll();

        /// <summary>
		/// Sets [RELATIVE] audio path. 
        /// </summary>
		void SetRelativeAudioPath(string audioPath);

        /// <summary>
        /// Executes commands of the receiver but skips the interpolated commands.
        /// </summary>
        void InvokeNonInterpolatedCommandsOnly();

        /// <summary>
        /// Executes interpolated commands of the receiver.
        /// </summary>
        void InvokeInterpolatedCommandsOnly();

        /// <summary>
        /// Stores references to the current flow states so playback can restore them at this time.
        /// </summary>
        void CaptureFlowStateReferences(IFlowManager flowManager);

        /// <summary>
        /// Drops callouts that were disposed since the frame was saved, so Invoke does not touch
        /// them.
        /// </summary>
        void RemoveDisposedCallouts();

		void RemoveVisibleAcknowledgeableCallouts();
		
		/// <summary>
		/// Sets all animated constraints inactive for this frame.
		/// </summary>
		void DisableAllAnimatedConstraints();
    }
}
