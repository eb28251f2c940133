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
	};
}
