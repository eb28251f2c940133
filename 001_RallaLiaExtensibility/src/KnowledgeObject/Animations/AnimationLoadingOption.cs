namespace RallaLia.Extensibility.KnowledgeObject.Animations
{
	///<summary>Option for loading animations.</summary>
	public enum AnimationLoadingOption
	{
		/// <summary>Load all animations automatically.</summary>
		AlwaysLoaded=0,

		/// <summary>Load animations the first time they are played.</summary>
		FirstTimePlayed,

		/// <summary>Load animations when requested.</summary>
		LoadedOnDemand
	}//AnimationLoadingOption
}//namespace RallaLia.Extensibility.KnowledgeObject.Animations
