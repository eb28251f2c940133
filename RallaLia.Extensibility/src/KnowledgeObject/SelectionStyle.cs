namespace RallaLia.Extensibility.KnowledgeObject
{
	///<summary>List of selection styles.</summary>
	public enum SelectionStyle
	{
		/// <summary>Normal selection style, selects a single part.</summary>
		Normal,

		/// <summary>
		/// Selection where the specified part is selected along with the parts to which the
		/// specified part is attached and all the parts to which those attach.
		/// </summary>
		AttachedAndConstrainedParts,

		/// <summary>Clicks select nothing (while an animation plays).</summary>
		Ignore,

		/// <summary>Selection while the model is being edited.</summary>
		EditStyle,

		// Names other parts use for the styles above.
		NodeSelection = Normal,
		IncludeConstrainedAndAttachedParts = AttachedAndConstrainedParts,
		SelectAttachedAndConstrainedParts = AttachedAndConstrainedParts
	}//SelectionStyle
}//namespace RallaLia.Extensibility.KnowledgeObject
