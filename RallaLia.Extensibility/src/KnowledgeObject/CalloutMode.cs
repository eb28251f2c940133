namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>
	/// What a callout box lets the user do.
	/// </summary>
	public enum CalloutMode
	{
		/// <summary>Shown; its text is not being edited (the usual mode).</summary>
		Issued = 0,
		Viewing = Issued,
		NeverEditable = Issued,
		Closed = Issued,
		NonHotspot = Issued,

		/// <summary>Its text can be edited (recording).</summary>
		Editable = 1,
		Open = Editable,

		/// <summary>Its text is being edited.</summary>
		Editing = 2,
		EditMode = Editing,

		/// <summary>Read-only, waiting for the user to acknowledge it.</summary>
		ReadOnlyAcknowledging = 3,

		/// <summary>Hotspots can be created on it and are shown.</summary>
		HotspotCreationAndVisibility = 4,
		Hotspot = HotspotCreationAndVisibility,

		/// <summary>Drawn flat, only used for hit tests.</summary>
		FlatForHitTestOnly = 5,

		/// <summary>Its text selection is open to read or set the font.</summary>
		FontEdit = 6
	}
}
