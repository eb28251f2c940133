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
		Snapshot,

		// Names other parts use for the types above.
		ModelLink = RALLALIA,
		N3DService = RALLALIA,
		MPC = RALLALIA,
		EmailLink = Email,
		EMAIL = Email,
		HtmlLink = Html,
		HTML = Html,
		WEB = Html,
		Web = Html,
		OtherLink = Other,
		OTHER = Other,
		AnimationLink = Animation,
		ANIMATION = Animation,
		SnapshotLink = Snapshot,
		SNAPSHOT = Snapshot

	}//LinkType
}//namespace RallaLia.Extensibility.KnowledgeObject
