using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.Plugins;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;

using RallaLia.Viewer.Extensibility;
using RallaLia.Viewer.Extensibility.Tasks;

namespace RallaLia.PKM.Mobilizer.API.Extensibility
{
    /// <summary>
    /// This is a concrete implementation of IViewerHost.  It functions as a container which gives 
    /// Plugins access to the Viewer.
    /// </summary>
    /// <remarks>ViewerHost should only be instantiated within an instance of Viewer.</remarks>
    internal class ViewerHost : IViewerHost
    {
        #region IViewerHost Members

        /// <summary>
        /// Gets/Sets the reference to the currently opened knowledge object.
        /// </summary>
        public IKnowledgeObjectContext Context
        {
            get
            {
                return this.m_Context;
            }
            set
            {
                // No null check here, unlike the other setters: a null context is allowed and
                // stands for "no model open". N3DFactory then returns null.
                this.m_Context = value;
            }
        }

        /// <summary>
        /// Gets/Sets the reference to the plugin loader.  This will be used by the plugins to load more
        /// plugins at runtime.
        /// </summary>
        public IPluginLoader PluginLoader
        {
            get
            {
                return this.m_PluginLoader;
            }
            set
            {
                // Null is rejected, so once a loader is set it can be replaced but never cleared
                // through this property.
                Precondition.ArgumentNotNull(value, "value");

                this.m_PluginLoader = value;
            }
        }

        /// <summary>
        /// Gets/Sets the reference to the Pluging service pool.
        /// </summary>
        public IServicePool ServicePool
        {
            get
            {
                return this.m_ServicePool;
            }
            set
            {
                Precondition.ArgumentNotNull(value, "value");

                this.m_ServicePool = value;
            }
        }

        /// <summary>
        /// Gets the reference to the central 3D factory of the opened knowledge object. 
        /// </summary>
        public I3DFactory N3DFactory
        {
            get
            {
                // With no context this returns null instead of throwing, so plugins must check the
                // result before use.
                if (m_Context != null)
                {
                    return m_Context.N3DFactory;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets/Sets the reference to the currently opened parts bin link.  This can be null.
        /// </summary>
        public IPartsBin PartsBin
        {
            get
            {
                return this.m_PartsBin;
            }
            set
            {
                // Only the initial value can be null. The setter rejects null, so a bin once set
                // cannot be cleared through this property.
                Precondition.ArgumentNotNull(value, "value");

                this.m_PartsBin = value;
            }
        }
        /// <summary>
        /// Gets/Sets the reference to the main viewer instance.
        /// </summary>
        public IMobilizer Viewer
        {
            get
            {
                return this.m_Viewer;
            }
            set
            {
                // Null is rejected here, so the viewer reference stays set once assigned.
                Precondition.ArgumentNotNull(value, "value");

                this.m_Viewer = value;
            }
        }
        #endregion

        #region Private data members

        /// <summary>
        /// Stores the currently opened knowledge object instance.
        /// </summary>
        private IKnowledgeObjectContext m_Context = null;
        /// <summary>
        /// Stores the global plugin loader.
        /// </summary>
        private IPluginLoader m_PluginLoader = null;
        /// <summary>
        /// Stores the plugin service pool.
        /// </summary>
        private IServicePool m_ServicePool = null;
        /// <summary>
        /// Stores the global parts bin.
        /// </summary>
        private IPartsBin m_PartsBin = null;
        /// <summary>
        /// Stores the global pointer to the Viewer.
        /// </summary>
        private IMobilizer m_Viewer = null;

        #endregion
    }
}
