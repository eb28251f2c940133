/*
 * Extends the base transform with two linear overloads: one takes a scalar amount and the other a
 * force vector.
 */
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject.Constraint
{
	public interface ILinearTransform : IBaseTransform
	{
		IMatrix4x4 ComputeConstrainedTransform(IHierarchyPartNode node, double amount);
        IMatrix4x4 ComputeConstrainedTransform(IHierarchyPartNode node, IPoint3D forceVector);
	}
}
