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
		StaticPart,

		// Names other parts use for the alignments above.
		Neither = None,
		NotAligned = None,
		Part = ConstrainedPart,
		OriginalConstrainedPart = ConstrainedPart,
		ConstrainedPartIsNonStatic = ConstrainedPart,
		ConstrainedPartIsStatic = StaticPart
	}
}
