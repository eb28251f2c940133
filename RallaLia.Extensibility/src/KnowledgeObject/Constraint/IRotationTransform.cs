using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject.Constraint
{
	/// <summary>
	/// A transform driven by an orbital rotation angle.
	/// </summary>
	public interface IRotationTransform : IBaseTransform
	{		
		/// <summary>
		/// Used to compute a constrained transform based on an orbital rotation angle
		/// </summary>
		/// <param name="node">the node </param>
		/// <param name="rotationAngle">the rotation angle to use to determine the final transform</param>
		/// <returns>A matrix representing the computed transform</returns>
		IMatrix4x4 ComputeConstrainedTransform(IHierarchyPartNode node, double rotationAngle);
		/// <summary>
		/// Same as ComputeConstrainedTransform, but the angle is capped.
		/// </summary>
		IMatrix4x4 ComputeConstrainedTransformWithCap(IHierarchyPartNode node, double rotationAngle);
	}
}
