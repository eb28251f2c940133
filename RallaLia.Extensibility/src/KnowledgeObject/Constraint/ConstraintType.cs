using System;

namespace RallaLia.Extensibility.KnowledgeObject.Constraint
{
	/// <summary>
	/// Serializable because the value is stored with constraints; appending members keeps existing
	/// ordinals, but reordering them changes them.
	/// </summary>
	[Serializable]
	public enum ConstraintType
	{
		Bolt,
		Hinge,
		Movement
        ,
        Custom   // Used to support constraints not natively defined in the representation of constraints in IKnowledgeObjectContext
       , Animated
       // Kinds other parts name that have none of the meanings above (saved by name).
       , SlidingDistance, Axial, Binary, Planar, Point, AngledSlide, Pin, Floating
       , CoincidentLocus, PointLocus, PlanarLocus, All, Angle, HydraulicActuatorConstraint, Spring
       , ComplianceOnly
       // Names other parts use for the kinds above.
       , BoltConstraint = Bolt, Rigid = Bolt, ReferencedPart = Bolt
       , HingeConstraint = Hinge, Rotational = Hinge, Rotation = Hinge, RigidHingeConstraint = Hinge
       , MovementConstraint = Movement, Slider = Movement, SlidingPart = Movement
       , CustomConstraint = Custom
       , AnimatedConstraint = Animated
       , Line = Axial, Plane = Planar, RigidPinConstraint = Pin
	};
}
