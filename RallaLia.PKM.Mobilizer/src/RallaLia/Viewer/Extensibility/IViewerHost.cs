namespace RallaLia.Viewer.Extensibility
{
	using RallaLia.Viewer.Extensibility.Tasks;
	using RallaLia.PKM.Mobilizer;

	/// <summary>
	/// Defines services provided by the Orbiter viewer to extensions.
	/// </summary>
	internal interface IViewerHost : RallaLia.Extensibility.Plugins.IHost
	{
		/// <summary>
		/// Extensions get the parts bin and the viewer here, in addition to the inherited IHost
		/// services.
		/// </summary>
		IPartsBin PartsBin { get; }
		IMobilizer Viewer { get; }
	}
}
