/*
 * Declares an animated constraint: a constraint whose parts follow a key-frame animation. It has a
 * behavior at its start and at its end, a transform for each part at both ends, and calls that
 * snap a part or show the parts at a given time.
 */
using System;
using System.Collections;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject.Constraint
{
	public interface IAnimatedConstraint : IConstraint, IDisposable
	{
		IKeyFrameDictionary Animation { get; set; }
		String ConfigurationId { get; set; }
		IHierarchyNodeCollection Parts { get; }
		ConstraintPointBehavior StartBehavior { get; set; }
		ConstraintPointBehavior EndBehavior { get; set; }
		TimeSpan CurrentTime { get; set; }
		IMatrix4x4 GetPartStartTransform(IHierarchyPartNode part);
		IMatrix4x4 GetPartEndTransform(IHierarchyPartNode part);
		void SnapPart(IRenderCanvas canvas, IHierarchyPartNode partUnderMouse, bool initialPositionFirst);
		void ShowAtTime(IKnowledgeObjectContext context, TimeSpan time);
		bool ContainsStaticPartFromNestedConstraint(IEnumerable parts);
		/// <summary>
		/// Takes a predicate, so callers can test the parts without getting the collection.
		/// </summary>
		bool IsTrueForAnyPart(Predicate<IHierarchyPartNode> hierarchyPartNodePredicate);
	}
}
