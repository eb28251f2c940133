using System;
using System.Collections.Generic;

using RallaLia.Extensibility.Plugins;

namespace RallaLia.PKM.Framework.Extensibility.Plugins
{
	/// <summary>
	/// Abstract base class for plugin
	/// </summary>
	public abstract class PluginBase : IPlugin
	{
		private static readonly string DefaultAuthor = "Example Software Corporation";
		private static readonly string DefaultCopyright = "© 2002-2007 Example Software Corporation. All rights reserved.";

		protected string m_Name = string.Empty;
		/// <summary>
		/// A new GUID is generated for every instance unless a subclass assigns m_ID, so two
		/// instances of the same plugin class report different IDs.
		/// </summary>
		protected Guid m_ID = Guid.NewGuid();
		protected string m_Description = string.Empty;
		protected string m_Author = DefaultAuthor;
		/// <summary>
		/// The default version is 0.0, which is what a plugin reports when it does not set
		/// m_Version.
		/// </summary>
		protected Version m_Version = new Version();
		protected string m_Copyright = DefaultCopyright;
		/// <summary>
		/// The dictionary is returned directly from AdditionalAttributes, not copied, so callers
		/// can add or change entries.
		/// </summary>
		protected Dictionary<string, string> m_AdditionalAttributes = new Dictionary<string,string>();

		/// <summary>
		/// Constructs an abstract plugin
		/// </summary>
		protected PluginBase()
		{
		}

		#region IPlugin Members

		/// <summary>
		/// An user friendly name
		/// </summary>
		public virtual string Name
		{
			get { return m_Name; }
		}

		/// <summary>
		/// A globally unique id for this class of plugins
		/// </summary>
		public virtual Guid ID
		{
			get { return m_ID; }
		}

		/// <summary>
		/// User friendly description of the plugin
		/// </summary>
		public virtual string Description
		{
			get { return m_Description; }
		}

		/// <summary>
		/// User friendly name of the author of the plugin
		/// </summary>
		public virtual string Author
		{
			get { return m_Author; }
		}

		/// <summary>
		/// Version number of the plugin
		/// </summary>
		public virtual Version Version
		{
			get { return m_Version; }
		}

		/// <summary>
		/// Copyright information for the plugin
		/// </summary>
		public virtual string Copyright
		{
			get { return m_Copyright; }
		}

		/// <summary>
		/// The initialize method is called once to initialize the plugin.
		/// After the plugin has been initialized no further methods can be called.
		/// </summary>
		/// <param name="host">The Host interface</param>
		public abstract void Initialize(IHost host);

		/// <summary>
		/// Additional plugin attributes
		/// </summary>
		public IDictionary<string,string> AdditionalAttributes
		{
			get
			{
				return m_AdditionalAttributes;
			}
		}
		#endregion
	}
}
