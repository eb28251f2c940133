using System;
using System.Collections.Generic;

namespace RallaLia.Extensibility.KnowledgeObject.Constraint
{
	/// <summary>
	/// This interface represents the diplacement mapping of a list of transforms which are applied sequentially
	/// to a given constrained part as it moves between two or more points along a physical constraint. Essentially,
	/// it represents how the part moves in each subsegment along a constraint controlled by each sequential transform.
	/// </summary>
	/// <remarks>
	/// This interface is designed to described the interface used to gather transform data from RallaLia for 
	/// each constrained part in order to attach them using animations in Posers. We recognize an inconsistency here
	/// in that each pair of constraint points along a physical constraint can have multiple transforms associated with
	/// it and this interface does not really attempt to model the entire physical constraint fully. This "modes" transforms
	/// in such a way that is primarily aimed towards supporting the Poser workflow which assumes that only one transform
	/// per subsegment of a constraint or choose to sidestep the issue completely by only supporting one transform
	/// per subsegment.
	/// 
	/// It's also likely that we want a way to determine how a transform applies when multiple constrained parts are
	/// involved, this interface also does not currently deal with this aspect and probably will need some additional
	/// work for Poser handoff.
	/// 
	/// Lastly, once we want to support the edit side of this with the LearningUnitAssembler application in the future,
	/// it will be necessary to support and update to this interface which will probably also involve some work on
	/// the basic transform objects as well to support this.
	/// 
	/// This interface does not currently live in the combined data model for constraints, bringing it up to this level
	/// could assist in the above but would also require a rename.
	/// </remarks>
	public interface IReadOnlySequentialTransforms : IEnumerable<IPointTransformPair>, IDisposable
	{
		/// <summary>
		/// The overload with a point also requires the transform to be attached to that specific
		/// point.
		/// </summary>
		bool Contains(IBaseTransform transform);
		bool Contains(IConstraintPoint point, IBaseTransform transform);
	}
}
