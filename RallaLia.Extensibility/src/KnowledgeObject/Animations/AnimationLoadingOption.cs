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
		LoadedOnDemand,
		/// <summary>Loaded by the animated constraint that uses the animation.</summary>
		Forward,

		// Names other parts use for the options above.
		Default = AlwaysLoaded,
		None = AlwaysLoaded,
		Immediate = AlwaysLoaded,
		ImmediateLoading = AlwaysLoaded,
		EagerLoad = AlwaysLoaded,
		LoadOnAppLaunch = AlwaysLoaded,
		PERSISTENT = AlwaysLoaded,
		OnDemand = LoadedOnDemand,
		ONDEMAND = LoadedOnDemand,
		LoadOnDemand = LoadedOnDemand,
		Lazy = LoadedOnDemand
	}//AnimationLoadingOption
}//namespace RallaLia.Extensibility.KnowledgeObject.Animations
