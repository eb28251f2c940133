using System;
using System.Collections.Generic;

using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.Extensibility.Plugins
{
    /// <summary>
    /// This interafce encapsulates all the functionality necessary
    /// to load plug-ins.
    /// </summary>
    public interface IPluginLoader
    {
        /// <summary>
        /// Returns the types that implement interfaceType. When useCache is false, the types are
        /// searched again.
        /// </summary>
        List<Type> FindPlugins(Type interfaceType, bool useCache);
        /// <summary>
        /// Creates a plug-in instance of the given type.
        /// </summary>
        IPlugin Activate(Type pluginType);
    }
}
