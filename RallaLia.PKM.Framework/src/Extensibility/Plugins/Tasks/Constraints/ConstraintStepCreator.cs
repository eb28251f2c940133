/*
 * Turns a pair of key frames and their parts-bin states into a constraint step, but only when
 * constraints actually moved between the two frames. CreateStep first rejects transitions that
 * re-attach detached nodes or whose end frame has no constraints. It then walks the end frame's
 * active constraints and sends physical ones to AddPhysicalConstraintData and animated ones to
 * AddAnimatedConstraintData. Each helper adds an entry to one shared map only when its own change
 * tests pass. A non-empty map becomes a ConstraintStep named by GenerateStepName. Initialize must
 * run before CreateStep because m_Host supplies the context, and Dispose clears it.
 */
namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks.Constraints {
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using RallaLia.Extensibility.KnowledgeObject;
	using RallaLia.Extensibility.KnowledgeObject.Animations;
	using RallaLia.Extensibility.KnowledgeObject.Attachments;
	using RallaLia.Extensibility.KnowledgeObject.Constraint;
	using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
	using RallaLia.Extensibility.KnowledgeObject.Tasks;
	using RallaLia.Extensibility.N3D;
	using RallaLia.Extensibility.Plugins;
	using RallaLia.Extensibility.Plugins.Tasks;
	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
	using RallaLia.PKM.Framework.Utility;

	/// <summary>
	/// Creates <see cref="ConstraintStep"/> when needed.
	/// </summary>
	/// <seealso cref="ConstraintStep"/>
	internal class ConstraintStepCreator : PluginBase, ITaskStepCreator
	{
		/// <summary>
		/// Fixed plugin identity; the name is the step type string plus a suffix, as the loader and
		/// saver also build theirs.
		/// </summary>
		private static readonly Guid PluginId = new Guid("1FD2B2F7-6D52-44e2-B504-9C86486425B6");
		private static readonly string PluginName = ConstraintStep.ConstraintStepType + "Creator";
		private static readonly Version PluginVersion = new Version(1, 0);

		/// <summary>
		/// Filled by GenerateStepName with the count of distinct moving root nodes, so three roots
		/// give "Move 3 parts".
		/// </summary>
		private static readonly string DefaultMovementName = "Move {0} parts";

		/// <summary>
		/// Set by Initialize and cleared by Dispose; CreateStep asserts it is non-null, so it works
		/// only between those two calls.
		/// </summary>
		private IHost m_Host;

		public ConstraintStepCreator()
		{
			m_ID = PluginId;
			m_Name = PluginName;
			m_Version = PluginVersion;
		}

		/// <summary>
		/// Returns null unless at least one active constraint in the end frame passes its helper's
		/// change test; both key frames are required, and the bin collections must be non-null
		/// because GetNodesInBin checks them.
		/// </summary>
		public ITaskStep CreateStep(IKeyFrame startState, IKeyFrame endState,
			ICollection<ITaskPartsBinData> startPartsBinState,
			ICollection<ITaskPartsBinData> endPartsBinState)
		{
			Precondition.ArgumentNotNull(startState, "startState");
			Precondition.ArgumentNotNull(endState, "endState");
			Invariant.ObjectNotNull(m_Host, "m_Host");

			// Avoid jumping to root nodes.
			if (startState.DetachedNodes.Count > endState.DetachedNodes.Count)
			{
				// The end frame has fewer detached nodes than the start, for example 2 at start
				// and 1 at end, so nodes were re-attached and this is not treated as a constraint
				// movement.
				return null;
			}

			// Avoid static constraints.
			if (endState.Constraints.Count == 0)
			{
				// With no constraints in the end frame, no entry could be added, so the scan is
				// skipped.
				return null;
			}

			List<IConstraint> endStateActiveConstraints = endState.ActiveConstraints;
			// Both bins are flattened to distinct part IDs; a physical constraint touching a part
			// that is in a bin at either end is left out.
			List<string> nodesInBinAtStart = GetNodesInBin(startPartsBinState);
			List<string> nodesInBinAtEnd = GetNodesInBin(endPartsBinState);

			// Shared accumulator filled by both helpers, at most one entry per constraint visited.
			Dictionary<IConstraint, IConstraintActionData> map = new Dictionary<IConstraint, IConstraintActionData>();

			IAttachRelationships relationships = m_Host.Context.AttachRelationships;
			endStateActiveConstraints.ForEach(constraint =>
				{
					// The physical test comes first, so a constraint implementing both interfaces
					// is treated as physical; constraints of neither kind add nothing.
					if (constraint is IPhysicalConstraint)
					{
						AddPhysicalConstraintData(startState, endState, relationships, nodesInBinAtStart, nodesInBinAtEnd, constraint, map);
					}
					else if (constraint is IAnimatedConstraint)
					{
						AddAnimatedConstraintData(startState, endState, constraint as IAnimatedConstraint, map);
					}
				});

			if (map.Count > 0)
			{
				ConstraintStep step = new ConstraintStep(map, m_Host.Context);
				// Naming happens after construction because GenerateStepName reads the data back
				// through step.ConstraintData.
				GenerateStepName(step);
				return step;
			}
			else
			{
				// No active constraint passed its change test, so there is no step to create.
				return null;
			}
		}

		/// <summary>
		/// Records start and end animation times only when four tests pass: every part is in the
		/// primary canvas's target workspace, the start frame has a time for this constraint, the
		/// two times differ beyond IsSimilar, and the detached nodes did not simply swap.
		/// </summary>
		private void AddAnimatedConstraintData(IKeyFrame startState, IKeyFrame endState, IAnimatedConstraint constraint, IDictionary<IConstraint, IConstraintActionData> map)
		{
			// Parts in different workspaces are ignored.
			if (!m_Host.Context.PrimaryCanvas.TargetWorkspace.ContainsRange(constraint.Parts))
			{
				return;
			}

			// change parts are ignored.
			if(!startState.AnimatedConstraints.ContainsKey(constraint.ID))
			{
				// Without a recorded start time there is no position to animate from.
				return;
			}

			TimeSpan startTime = startState.AnimatedConstraints[constraint.ID];
			TimeSpan endTime = endState.AnimatedConstraints[constraint.ID];

			if(ConstraintCalculator.IsSimilar(endTime, startTime))
			{
				// Times that are similar within the calculator's tolerance mean the animation did
				// not advance.
				return;
			}
			IHierarchyNodeCollection startDetachedNodes = startState.DetachedNodes;
			IHierarchyNodeCollection endDetachedNodes = endState.DetachedNodes;
			// Equal counts with a different set mean detached nodes were exchanged, so no entry is
			// added. When the counts differ (CreateStep has already ensured end ≥ start), this
			// test is skipped.
			if (startDetachedNodes.Count == endDetachedNodes.Count && !startDetachedNodes.Matches(endDetachedNodes))
			{
				return;
			}

			map.Add(constraint, new AnimatedConstraintActionData(startTime, endTime));
		}

		/// <summary>
		/// Records projected distance and relative angle for a physical constraint when three tests
		/// pass: the static part stayed put, the constrained part moved relative to it by more than
		/// PointTolearnce in distance or angle, and neither part is in a bin at start or end.
		/// </summary>
		private void AddPhysicalConstraintData(
			IKeyFrame startState,
			IKeyFrame endState,
			IAttachRelationships relationships,
			ICollection<string> nodesInBinAtStart,
			ICollection<string> nodesInBinAtEnd,
			IConstraint constraint, IDictionary<IConstraint, IConstraintActionData> map)
		{
			// Direct cast to the concrete class, so an IPhysicalConstraint of another type throws
			// InvalidCastException here.
			PhysicalConstraint physicalConstraint = (PhysicalConstraint) constraint;
			// If the static part's world transform changed, the motion is not attributed to this
			// constraint and nothing is added.
			if (!MathLibrary.IsMatrixSimilar(startState.NodeStates[physicalConstraint.StaticPart.ID].WorldTransformation,
				endState.NodeStates[physicalConstraint.StaticPart.ID].WorldTransformation))
			{
				return;
			}

			Invariant.ObjectNotNull(startState.NodeStates[physicalConstraint.ConstrainedPart.ID], "part A node state in start state");
			Invariant.ObjectNotNull(endState.NodeStates[physicalConstraint.ConstrainedPart.ID], "part A node state in end state");
			
			// Transform in world for part A in start state.
			IMatrix4x4 startPartATransform = startState.NodeStates[physicalConstraint.ConstrainedPart.ID].WorldTransformation;

			// Transform in world for part A in end state.
			IMatrix4x4 endPartATransform = endState.NodeStates[physicalConstraint.ConstrainedPart.ID].WorldTransformation;

			Invariant.ObjectNotNull(startState.NodeStates[physicalConstraint.StaticPart.ID], "part A node state in start state");
			Invariant.ObjectNotNull(endState.NodeStates[physicalConstraint.StaticPart.ID], "part A node state in end state");
			// Transform in world for part B in start state.
			IMatrix4x4 startPartBTransform = startState.NodeStates[physicalConstraint.StaticPart.ID].WorldTransformation;

			// Transform in world for part B in end state.
			IMatrix4x4 endPartBTransform = endState.NodeStates[physicalConstraint.StaticPart.ID].WorldTransformation;

			// Distances come from the world translations of the two parts, measured by the
			// constraint's own projection, once for each frame.
			double startPartsProjectedDistance = physicalConstraint.GetPartsProjectedDistance(startPartATransform.
				Translation, startPartBTransform.Translation);
			double endPartsProjectedDistance = physicalConstraint.GetPartsProjectedDistance(endPartATransform.
				Translation, endPartBTransform.Translation);

			double startAngle = ConstraintCalculator.
				FindRelativeAngleBetweenParts(startPartATransform, startPartBTransform, physicalConstraint);
			double endAngle = ConstraintCalculator.
				FindRelativeAngleBetweenParts(endPartATransform, endPartBTransform, physicalConstraint);
			// Only the magnitudes are tested below; for example, distances 10.0 and 7.5 give 2.5,
			// which counts only if it exceeds PointTolearnce.
			double distanceChange = startPartsProjectedDistance - endPartsProjectedDistance;
			double angleChange = startAngle - endAngle;

			// Create a step for constraint if and only if the constraint has just changed.
			if ((Math.Abs(distanceChange) > PhysicalConstraint.PointTolearnce
				|| Math.Abs(angleChange) > PhysicalConstraint.PointTolearnce)
				&& !nodesInBinAtStart.Contains(physicalConstraint.ConstrainedPart.ID)
				&& !nodesInBinAtStart.Contains(physicalConstraint.StaticPart.ID)
				&& !nodesInBinAtEnd.Contains(physicalConstraint.ConstrainedPart.ID)
				&& !nodesInBinAtEnd.Contains(physicalConstraint.StaticPart.ID))
			{
				// Absolute start and end values are stored, not the differences, so the step can
				// replay the movement.
				map.Add(constraint, new PhysicalConstraintActionData(startPartsProjectedDistance,
					endPartsProjectedDistance, startAngle, endAngle));
			}
		}

		/// <summary>
		/// Must be called before CreateStep, which reads the host's context and attach
		/// relationships.
		/// </summary>
		public override void Initialize(IHost host)
		{
			Precondition.ArgumentNotNull(host, "host");
			m_Host = host;
		}

		public void Dispose()
		{
			// After this, CreateStep fails its m_Host invariant until Initialize is called again.
			m_Host = null;
		}

		/// <summary>
		/// Counts distinct moving roots. A physical constraint contributes its constrained part, or
		/// that part's LockedAssemblyRoot when the part is locked, so two parts locked into one
		/// assembly count once. An animated constraint contributes each part its animation flags
		/// true between the stored times.
		/// </summary>
		private static void GenerateStepName(ConstraintStep step)
		{
			Precondition.ArgumentNotNull(step, "step");
			List<IHierarchyNode> movingRootNodes = new List<IHierarchyNode>();

			foreach (KeyValuePair<IConstraint, IConstraintActionData> pair in step.ConstraintData)
			{
				if (pair.Key is IPhysicalConstraint)
				{
					IPhysicalConstraint constraint = pair.Key as IPhysicalConstraint;
					IHierarchyPartNode constrainedPart = constraint.ConstrainedPart;
					IHierarchyNode rootNode = constrainedPart.IsLocked ? constrainedPart.LockedAssemblyRoot : constrainedPart;
					if (!movingRootNodes.Contains(rootNode))
					{
						movingRootNodes.Add(rootNode);
					}
				}
				else if (pair.Key is IAnimatedConstraint)
				{
					// The cast relies on animated constraints always being paired with
					// AnimatedConstraintActionData, which is how the creator and the loader build
					// the map.
					AnimatedConstraintActionData data = (AnimatedConstraintActionData)pair.Value;
					IAnimatedConstraint constraint = pair.Key as IAnimatedConstraint;
					IDictionary<IHierarchyPartNode, bool> dict = constraint.Animation.GetMovingAndConstrainedPartsDictionary(data.StartTime, data.EndTime);
					foreach(KeyValuePair<IHierarchyPartNode, bool> parts in dict)
					{
						// Only parts flagged true are counted, and they are added as-is rather
						// than mapped to a locked root.
						if(parts.Value && !movingRootNodes.Contains(parts.Key))
						{
							movingRootNodes.Add(parts.Key);
						}
					}
				}
			}
			step.Name = String.Format(DefaultMovementName, movingRootNodes.Count);
		}

		/// <summary>
		/// Returns the distinct part IDs from the Parts keys of every bin, in first-seen order; an
		/// empty collection gives an empty list, and null fails the precondition.
		/// </summary>
		private static List<string> GetNodesInBin(IEnumerable<ITaskPartsBinData> binState)
		{
			Precondition.ArgumentNotNull(binState, "binState");

			List<string> nodes = new List<string>();
			foreach (ITaskPartsBinData binData in binState)
			{
				foreach (string partId in binData.Parts.Keys)
				{
					if (!nodes.Contains(partId))
					{
						nodes.Add(partId);
					}
				}
			}
			return nodes;
		}
	}
}
