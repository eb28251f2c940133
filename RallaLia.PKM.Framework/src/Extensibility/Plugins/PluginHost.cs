using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Extensibility.Plugins
{
	/// <summary>
	/// The plugin host implementation
	/// </summary>
	class PluginHost : IHost
	{
		private IKnowledgeObjectContext m_Context = null;
		private IPluginLoader			m_PluginLoader = null;

		#region IHost Members

		/// <summary>
		/// The kb context associated with the host.
		/// </summary>
		public IKnowledgeObjectContext Context
		{
			get { return m_Context; }
		}

		/// <summary>
		/// Access to the PluginLoader interface
		/// </summary>
		public IPluginLoader PluginLoader
		{
			get { return m_PluginLoader; }
		}

		/// <summary>
		/// IServicesPool interface.
		/// </summary>
		public IServicePool ServicePool
		{
			// This always returns null, so plugins must not depend on getting a service pool from
			// this host.
			get { return null; }
		}

		/// <summary>
		/// The N3DFactory associated with the context.
		/// </summary>
		public I3DFactory N3DFactory
		{
			// This reads through the stored context. The constructor guarantees the context is
			// non-null.
			get { return m_Context.N3DFactory;}
		}

		public PluginHost(IKnowledgeObjectContext context)
		{
			// The check runs before anything is assigned, so a failed check leaves no partially
			// built host.
			Precondition.ArgumentNotNull(context,"context");
			m_Context = context;
			// Each host creates its own loader, which starts with the default search paths and an
			// empty cache.
			m_PluginLoader = new PluginLoader();
			
		}

		#endregion
	}
}
