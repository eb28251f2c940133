/*
 * Declares the base transform: it maps a part node and a start and end point to a matrix, and can
 * be cloned.
 */
using System;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject.Constraint
{
	public interface IBaseTransform : IDisposable
	{
		IMatrix4x4 ComputeConstrainedTransform(IHierarchyPartNode node, IPoint3D startPoint, IPoint3D endPoint);
		IBaseTransform Clone();
	}
}
