using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.Producer.Tasks;
using RallaLia.Extensibility.Producer.UserInterfaces;

namespace RallaLia.Extensibility.Producer
{
    /// <summary>
    /// the provided services to the loaded Producer plugins.
    /// </summary>
    public interface IProducerHost : IHost
    {
        /// <summary>
        /// The reference to the Model Window Interface.
        /// </summary>
        IProducerModelWindow ModelWindow { get; }

        /// <summary>
        /// The reference to the Configuration Window Interface.
        /// </summary>
        IProducerWindow ConfigurationWindow { get; }

        /// <summary>
        /// returns the current session.
        /// </summary>
        ISession CurrentSession { get; }

        /// <summary>
        /// Retrieves a reference to the producer plugin loader.
        /// </summary>
        IProducerPluginLoader PluginLoader { get; }

        /// <summary>
        /// Gets or sets the grid visibility.
        /// </summary>
        /// <value>The grid visibility.</value>
        bool GridVisibility { get; set; }

        /// <summary>
        /// Gets or sets the display frame visibility.
        /// </summary>
        /// <value>The display frame visibility.</value>
        bool DisplayFrameVisibility { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [part gizmo enabled].
        /// </summary>
        /// <value><c>true</c> if [part gizmo enabled]; otherwise, <c>false</c>.</value>
        bool PartGizmoEnabled { get; set; }

        /// <summary>
        /// Gets the task UI manager.
        /// </summary>
        /// <value>The task UI manager.</value>
        ITaskUIManager TaskUIManager { get; }
    }

    /// <summary>
    /// Describes a plugin to the Producer.
    /// </summary>
    public interface IProducerPlugin : IPlugin
    {
        /// <summary>
        /// Initialize the plugin.
        /// </summary>
        /// <param name="host">The host of the plugin.</param>
        void Initialize(IProducerHost host);
    }

    /// <summary>
    /// Describes the loader for the producer plugin.
    /// </summary>
    public interface IProducerPluginLoader : IPluginLoader
    {
        /// <summary>
        /// Activate a Producer plugin assuming the specified type derives from ProducerPlugin.
        /// </summary>
        /// <param name="type">The type of the plugin.</param>
        /// <returns>The initialized plugin</returns>
        IProducerPlugin Activate(System.Type type);
    }
}
