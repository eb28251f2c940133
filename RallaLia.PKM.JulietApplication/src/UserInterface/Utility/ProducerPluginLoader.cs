using RallaLia.Extensibility.Producer;
using RallaLia.PKM.Framework.Extensibility.Plugins;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility
{
    /// <summary>
    /// This concrete plugin loader knows how to create and initialize Producer plugins(<see cref="IProducerPlugin"/>).
    /// </summary>
    public class ProducerPluginLoader : PluginLoader, IProducerPluginLoader
    {
        /// <summary>
        /// The host handed to every plugin that Activate creates; it is stored without a null
        /// check.
        /// </summary>
        private readonly IProducerHost m_Host;

        /// <summary>
        /// Constructs a plugin loader instance.
        /// </summary>
        /// <param name="host">The producer host.</param>
        /// <param name="searchPaths">The search paths.</param>
        public ProducerPluginLoader(IProducerHost host, List<string> searchPaths)
            : base(searchPaths)
        {
            m_Host = host;
        }

        /// <summary>
        /// Finds plugins that are compatible with the given type. This variant
        /// does not allow abstract types.
        /// </summary>
        /// <param name="type">The type for which we are looking for compatible
        /// plugins.</param>
        /// <returns>A list of the compatible plugin types.</returns>
        public List<Type> FindPlugins(Type type)
        {
            // Passing false excludes abstract types, which cannot be instantiated by Activate.
            return FindPlugins(type, false);
        }

        /// <summary>
        /// Finds plugins without restricting them to a given type. This variant
        /// does not allow abstract types.
        /// </summary>
        /// <returns>A list of the compatible plugin types.</returns>
        public List<Type> FindPlugins()
        {
            return FindPlugins(null, false);
        }

        /// <summary>
        /// Hides the original method by initializing the plugin with the
        /// producer host after construction.
        /// </summary>
        public IProducerPlugin Activate(Type type)
        {
            // The "as" cast yields null for a type that does not implement IProducerPlugin, and
            // the Initialize call on the next line would then throw NullReferenceException.
            IProducerPlugin plugin = base.Activate(type) as IProducerPlugin;
            // Initialize runs straight after construction, so no caller receives a plugin that has
            // not been given the host.
            plugin.Initialize(m_Host);
            return plugin;
        }

        /// <summary>
        /// Tries to make producer plugin instances out of the discovered plugin types.
        /// </summary>
        /// <returns>THe successfully constructed plugin instances.</returns>
        public List<IProducerPlugin> LoadPlugins()
        {
            // Activate runs once per found type; a type whose activation throws is skipped.
            List<IProducerPlugin> plugins = new List<IProducerPlugin>();
            foreach (Type type in FindPlugins(typeof(IProducerPlugin)))
            {
                try
                {
                    plugins.Add(Activate(type));
                }
                catch (Exception)
                {
                }
            }
            return plugins;
        }
    }
}
