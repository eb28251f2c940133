namespace RallaLia.Viewer.Extensibility
{
	using System;
	using RallaLia.Extensibility.Plugins;

	/// <summary>
	/// A plug-in of the viewer: initialized with the host by the plug-in loader and disposed when
	/// the viewer lets go of it.
	/// </summary>
	public interface IViewerPlugin : IPlugin, IDisposable
	{
	}
}
