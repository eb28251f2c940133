/*
 * Gives a plug-in, through IPlugin.Initialize, the shared knowledge object context, the plug-in
 * loader, the service pool and the 3D factory.
 */
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.Extensibility.Plugins
{
    /// <summary>
    /// Represents a plug-in host layer.
    /// </summary>
    public interface IHost
    {
        IKnowledgeObjectContext Context               { get; }
        IPluginLoader           PluginLoader          { get; }
        IServicePool            ServicePool           { get; }
        I3DFactory              N3DFactory            { get; }
    }
}
