using System;
namespace RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement
{
	/// <summary>
	/// Defines all the constraint XML constants
	/// </summary>
	class ConstraintXmlConstants
	{
		#region Internal Constants

		/// <summary>
		/// Root element of a list of constraints.
		/// </summary>
		internal static readonly string RootName = "Constraints";

		/// <summary>
		/// Name of the element representing a constraint.
		/// </summary>
		internal static readonly string ConstraintElementName = "Constraint";

		/// <summary>
		/// Name attribute of the constraint.
		/// </summary>
		internal static readonly string ConstraintNameAttribute = "name";

		/// <summary>
		/// Type attribute of the constraint.
		/// </summary>
		internal static readonly string ConstraintTypeAttribute = "type";

		/// <summary>
		/// Constraint visibility
		/// </summary>
		internal static readonly string VisibilityAttribute = "visible";

		/// <summary>
		/// ID Attribute of the constraint.
		/// </summary>
		internal const string ConstraintIDAttribute = "id";

		/// <summary>
		/// Name of the constrained part attribute.
		/// </summary>
		internal static readonly string ConstrainedPartAttribute = "constrainedPart";

		/// <summary>
		/// Name of the static part attribute.
		/// </summary>
		internal static readonly string StaticPartAttribute = "staticPart";

		/// <summary>
		/// Name of the position element.
		/// </summary>
		internal static readonly string PositionElementName = "Position";

		/// <summary>
		/// Name of the orientation element.
		/// </summary>
		internal static readonly string OrientationElementName = "Orientation";

		/// <summary>
		/// The x vector attribute.
		/// </summary>
		internal static readonly string VectorXAttribute = "x";

		/// <summary>
		/// The y vector attribute.
		/// </summary>
		internal static readonly string VectorYAttribute = "y";

		/// <summary>
		/// The z vector attribute.
		/// </summary>
		internal static readonly string VectorZAttribute = "z";

		/// <summary>
		/// The w vector attribute
		/// </summary>
		internal static readonly string VectorWAttribute = "w";

		/// <summary>
		/// The name of the constrained part to static part transform element.
		/// </summary>
		internal static readonly string ConstrainedPartToStaticPartTransformElementName = "ConstrainedPartToStaticPartTransform";

		/// <summary>
		/// The row vector element name.
		/// </summary>
		internal static readonly string RowVectorElementName = "RowVector";

		/// <summary>
		/// The name of the point transform table element.
		/// </summary>
		internal static readonly string PointTransformTableElementName = "PointTransformTable";

		/// <summary>
		/// The name of the point transform pair element.
		/// </summary>
		internal static readonly string PointTransformPairElementName = "PointTransformPair";

		/// <summary>
		/// The name of the transform points element.
		/// </summary>
		internal static readonly string TransformPointsElementName = "EndPoints";

		/// <summary>
		/// The name of the transform point element.
		/// </summary>
		internal static readonly string TransformPointElementName = "EndPoint";

		/// <summary>
		/// The transform point reference attribute.
		/// </summary>
		internal static readonly string TransformPointReferenceAttribute = "endPointName";

		/// <summary>
		/// The transform point name attribute.
		/// </summary>
		internal static readonly string TransformPointNameAttribute = "name";

		/// <summary>
		/// The transform point distance between parts attribute.
		/// </summary>
		internal static readonly string TransformPointDistanceBetweenPartsAttribute = "distanceBetweenParts";

		/// <summary>
		/// The transform point constrained part transform element.
		/// </summary>
		internal static readonly string TransformPointConstrainedPartTransformElementName = "ConstrainedPartTransform";

		/// <summary>
		/// The transform point static part transform element.
		/// </summary>
		internal static readonly string TransformPointStaticPartTransformElementName = "StaticPartTransform";

		/// <summary>
		/// The transform point behavior attribute.
		/// </summary>
		internal static readonly string TransformPointBehaviorAttribute = "behavior";

		/// <summary>
		/// The name of the transform element.
		/// </summary>
		internal static readonly string TransformElementName = "Transform";

		/// <summary>
		/// The transform type attribute.
		/// </summary>
		internal static readonly string TransformTypeAttribute = "type";

		/// <summary>
		/// The rotation transform start angle attribute.
		/// </summary>
		internal static readonly string RotationTransformStartAngleAttribute = "startAngle";

		/// <summary>
		/// The rotation transform stop angle attribute.
		/// </summary>
		internal static readonly string RotationTransformStopAngleAttribute = "stopAngle";

		/// <summary>
		/// The translation transform start point name attribute.
		/// </summary>
		internal static readonly string TranslationTransformStartPointNameAttribute = "startPointName";

		/// <summary>
		/// The translation transform stop point name attribute.
		/// </summary>
		internal static readonly string TranslationTransformStopPointNameAttribute = "stopPointName";

		/// <summary>
		/// The name of the child transform element.
		/// </summary>
		internal static readonly string ChildTransformElementName = "ChildTransforms";

		/// <summary>
		/// The name of the metadata element.
		/// </summary>
		internal static readonly string MetadataElementName = "metadata";

		/// <summary>
		/// The metadata version attribute.
		/// </summary>
		internal static readonly string MetadataVersionAttribute = "version";

		/// <summary>
		/// The bolt type attribute.
		/// </summary>
		internal static readonly string BoltTypeAttribute = "threadType";

		/// <summary>
		/// The number of rotations attribute.
		/// </summary>
		internal static readonly string NumberOfRotationsAttribute = "numberOfRotations";

		/// <summary>
		/// The name of the relative matrix from static part element.
		/// </summary>
		internal static readonly string RelativeMatrixFromStaticPartElementName = "RelativeMatrixFromStaticPart";

		/// <summary>
		/// The configuration id attribute.
		/// </summary>
		internal static readonly string ConfigurationIdAttribute = "configurationId";
		
		/// <summary>
		/// The animation id attribute of the constraint.
		/// </summary>
		internal static readonly string AnimationIdAttribute = "animationId";

		/// <summary>
		/// The start frame behaviour of the constraint point.
		/// </summary>
		internal static readonly string StartKeyFrameBehaviorAttribute = "startFrameBehavior";

		/// <summary>
		/// The end frame behaviour of the constraint point.
		/// </summary>
		internal static readonly string EndKeyFrameBehaviorAttribute = "endFrameBehavior";
		#endregion
	}
}
