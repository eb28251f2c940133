/*
 * Pairs a constraint point with a transform; because it is IComparable, pairs can be sorted.
 */
using System;

namespace RallaLia.Extensibility.KnowledgeObject.Constraint
{
	public interface IPointTransformPair : IComparable
	{
		IBaseTransform Transform { get; }
		IConstraintPoint Point { get; }
	}
}
