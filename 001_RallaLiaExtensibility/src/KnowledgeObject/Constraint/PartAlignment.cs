using System;

namespace RallaLia.Extensibility.KnowledgeObject.Constraint
{
	/// <summary>
	/// Tells AlignConstraint which part to align to; None leaves the alignment unbound to a part.
	/// </summary>
	[Serializable]
	public enum PartAlignment
	{
		None,
		ConstrainedPart,
		StaticPart
	}
}
