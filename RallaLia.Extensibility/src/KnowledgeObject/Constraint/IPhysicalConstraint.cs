/*
 * Declares a physical constraint joining a constrained part to a static part at a position and
 * orientation. Named end points and point-transform pairs describe where the part may go.
 * Translate and rotate calls move the constrained parts, and the compute methods return the matrix
 * for a part dragged between two points. Events report changes to position, orientation and static
 * part.
 */
using System;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject.Constraint
{
	public interface IPhysicalConstraint : IConstraint
	{
		event EventHandler PositionChanged;

		event EventHandler OrientationChanged;

		event EventHandler StaticPartChanged;

        IHierarchyPartNode ConstrainedPart { get; }
        IHierarchyPartNode StaticPart { get; }

        IPoint3D Position { get; set; }

        IPoint3D Orientation { get; set; }

        void SnapPart(IHierarchyPartNode partToSnap);
        void SnapPart(IHierarchyPartNode partToSnap, bool initialPositionFirst);

        void CaptureStartState();

        /// <summary>
        /// End points are keyed by name here and in RemoveEndPoint and GetEndPoint, while the other
        /// GetEndPoint overload looks one up by a distance.
        /// </summary>
        void CaptureEndPoint(string endPointName);
        void RemoveEndPoint(string endPointName);
        
        void AddTransform(IConstraintPoint point, IBaseTransform transform);
        void RemoveTransform(IBaseTransform transform);

        void AlignConstraint(PartAlignment part, AxisAlignment alignment);

        /// <summary>
        /// Translates the constrained parts by the given vector.
        /// The coordinate system of the translation is assumed to be the same as the origin coordinate system.
        /// </summary>
        /// <param name="delta">amount to translate</param>
        void Translate(IPoint3D delta);
        void Rotate(IPoint3D axis, double degree);
        /// <summary>
        /// The rotation can be given as an axis with an angle in degrees or as a full matrix.
        /// </summary>
        void Rotate(IMatrix4x4 rotationMatrix);

        IConstraintPoint GetEndPoint(string endPointName);
		IConstraintPoint GetEndPoint(double distance);

        IMatrix4x4 ComputeTranslationForPart(IHierarchyPartNode node, IPoint3D startPosition, IPoint3D endPosition, IPoint3D worldOffset);

        IMatrix4x4 ComputeRotationForPart(IHierarchyPartNode node, IPoint3D mouseDownWorldPoint, IPoint3D startPoint, IPoint3D endPoint);

        void UpdateStaticPartData(IHierarchyPartNode staticPart);
        void UpdateConstrainedParts(IHierarchyPartNode nodeToUpdate, IHierarchyPartNode newNode);

        bool IsWithinEndPointPosition(IHierarchyPartNode movingPart, IConstraintPoint endPoint, double areaRatio);
    }
}
