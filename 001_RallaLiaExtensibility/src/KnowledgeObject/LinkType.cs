namespace RallaLia.Extensibility.KnowledgeObject
{
	///<summary>Type of data linked.</summary>
	public enum LinkType
	{
		/// <summary>RALLALIA KO</summary>
		RALLALIA,

		/// <summary>E-mail address</summary>
		Email,

		/// <summary>HTML documents</summary>
		Html,

		/// <summary>Other files</summary>
		Other,

		/// <summary>Animation</summary>
		Animation,

		/// <summary>Snapshot</summary>
		Snapshot

	}//LinkType
}//namespace RallaLia.Extensibility.KnowledgeObject
