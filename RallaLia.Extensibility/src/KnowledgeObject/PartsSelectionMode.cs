namespace  RallaLia.Extensibility.KnowledgeObject
{
	///<summary>Parts selection mode flags.</summary>
	public enum PartsSelectionMode
	{
		/// <summary>Selections select only one part</summary>
		SelectPartOnly = 0,
		/// <summary>Selections select Locked Assemblies. </summary>
		SelectLockedAssemblies,

		// Names other parts use for the modes above.
		PartSelection = SelectPartOnly,
		AssemblySelection = SelectLockedAssemblies
	}//PartsSelectionMode
}//namespace RallaLia.Extensibility.KnowledgeObject
