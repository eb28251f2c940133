using System;

namespace RallaLia.Extensibility.KnowledgeObject.Constraint
{
	/// <summary>
	/// Serializable because the value is stored with constraint points.
	/// </summary>
	[Serializable]
	public enum ConstraintPointBehavior
	{
		/// <summary>
		/// Free movement along a constraint line
		/// </summary>
		FreeMovement,

		/// <summary>
		/// No movement along constraint line.
		/// </summary>
		CannotMove,

		/// <summary>The part snaps to the point.</summary>
		Snap,

		/// <summary>The constraint point takes precedence over animations.</summary>
		AboveAnimations,

		/// <summary>Animations take precedence over the constraint point.</summary>
		BelowAnimations,

		// Names other parts use for the behaviours above.
		Free = FreeMovement,
		MoveFreely = FreeMovement,
		Mobile = FreeMovement,
		Movable = FreeMovement,
		Unlimited = FreeMovement,
		StickAndMove = FreeMovement,
		AcceptsUserInput = FreeMovement,
		Fixed = CannotMove,
		DisableMotion = CannotMove,
		Static = CannotMove,
		Stay = CannotMove,
		Limited = CannotMove,
		StickAndStay = CannotMove
	};
}
