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
		CannotMove
	};
}
