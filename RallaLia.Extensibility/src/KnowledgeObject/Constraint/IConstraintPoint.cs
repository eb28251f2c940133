/*
 * Declares a constraint point: matrices for the constrained and static parts, a distance between
 * the parts, a name and a point behavior.
 */
using System;
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject.Constraint
{
	public interface IConstraintPoint : IDisposable
	{
		double DistanceBetweenParts { get; set; }
		IMatrix4x4 ConstrainedPartMatrix { get; set; }
		IMatrix4x4 StaticPartMatrix { get; set; }
		string Name { get; set; }
		ConstraintPointBehavior Behavior { get; set; }
		IMatrix4x4 ConstrainedPartToStaticPartMatrix { get; }
		IConstraintPoint Clone();
	}
}
