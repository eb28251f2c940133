using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using RallaLia.Extensibility.Plugins;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Extensibility.Plugins
{
	/// <summary>
	/// Interface for loading plugins
	/// </summary>
	public class PluginLoader : IPluginLoader
	{
		private List<string> m_SearchPaths = new List<string>();
		private List<Type> m_PluginCache = new List<Type>();

		private static readonly string ExtensionSearchPattern = "*.dll";
		private static readonly Type PluginInterface = typeof(IPlugin);

		/// <summary>
		/// Initializes the <see cref="PluginLoader" /> with default search paths
		/// </summary>
		public PluginLoader()
		{
			// the location of the executable loads
			// with no extension
			string location = Path.GetDirectoryName(Application.ExecutablePath);
			// The executable directory is searched first. The duplicate check keeps one entry when
			// it is the same as the loader assembly's directory.
			if(!m_SearchPaths.Contains(location))
			{
				m_SearchPaths.Add(location);
			}

			// the location of the loader assembly
			// must be in the path

			location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			// The string comparison is exact, so the same directory written differently, for
			// example with different case, is added twice.
			if(!m_SearchPaths.Contains(location))
			{
				m_SearchPaths.Add(location);
			}
		}

		/// <summary>
		/// Initializes the <see cref="PluginLoader" /> with the specified <paramref name="searchPaths" />
		/// </summary>
		/// <param name="searchPaths">The search paths for loading plugins</param>
		public PluginLoader(List<string> searchPaths)
			: this()
		{
			// this() has already run, so the default directories come first and the caller's paths
			// are appended after them, skipping duplicates.
			Precondition.ArgumentNotNull(searchPaths,"searchPaths");

			foreach(string searchPath in searchPaths)
			{
				if(!m_SearchPaths.Contains(searchPath))
				{
					m_SearchPaths.Add(searchPath);
				}
			}

		}

		#region IPluginLoader Members

		/// <summary>
		/// Search paths for loading plugins
		/// </summary>
		public List<string> SearchPaths
		{
			get
			{
				return m_SearchPaths;
			}
			// Replacing the list does not clear the cache. The new paths take effect only on the
			// next rebuild. Setting null makes PopulateCache fail its precondition.
			set
			{
				m_SearchPaths = value;
			}
		}

		/// <summary>
		/// Finds all plugin components of a particular interface
		/// </summary>
		/// <param name="interfaceType">The requested interface type</param>
		/// <param name="useCache">If true uses the cached internal plugin list</param>
		/// <returns>The plugin interface type instances</returns>
		public virtual List<Type> FindPlugins(Type interfaceType, bool useCache)
		{
			// check the cache

			if (!useCache || m_PluginCache.Count <= 0)
			{
				// The cache is rebuilt when the caller asks for it, and also whenever it is empty.
				// So if no plugins are found, every call rescans the disk.
				PopulateCache();
			}

			// find matching plugins in the cache
			List<Type> result = new List<Type>();
			foreach (Type type in m_PluginCache)
			{
				
				// A null interfaceType returns every cached type, including abstract types and
				// interfaces. Matching is by simple interface name only, so two interfaces with
				// the same name in different namespaces both match.
				if (interfaceType == null ||
					(type.IsClass && !type.IsAbstract
					&& (type.GetInterface(interfaceType.Name) != null
					|| (type.IsClass && type.Equals(interfaceType)))))
				{
					// because we only check classes that inherit IPlugin, the object type
					// will only match if the interfaceType was IPlugin or and extending interface
					result.Add(type);
				}
			}

			return result;
		}

		/// <summary>
		/// Activates an instance of a particular plugin
		/// </summary>
		/// <param name="pluginType">The plugin class type</param>
		/// <returns>A instance of the specified plugin</returns>
		public virtual IPlugin Activate(Type pluginType)
		{
			Precondition.ArgumentNotNull(pluginType,"pluginType");
			// The argument check rejects types that do not implement IPlugin before any instance
			// is created.
			Precondition.Argument(PluginInterface.IsAssignableFrom(pluginType),
				"The plugin cannot be activated for this application.");

			IPlugin result = null;

            // An interface or abstract type gives null instead of an exception. Callers must check
            // the result.
            if (pluginType.BaseType != null && pluginType.IsClass && !pluginType.IsAbstract)
            {
                // This needs a public parameterless constructor. Otherwise CreateInstance throws,
                // and any exception thrown by the constructor also propagates from here.
                result = (IPlugin)Activator.CreateInstance(pluginType);
            }

			return result;
		}

		#endregion

		private void PopulateCache()
		{
			Precondition.ObjectNotNull(m_PluginCache, "m_PluginCache");
			Precondition.ObjectNotNull(m_SearchPaths, "m_SearchPaths");

			// The cache is cleared first, so a failure partway through the scan leaves it only
			// partly filled.
			m_PluginCache.Clear();

			foreach (string path in m_SearchPaths)
			{
				if (Directory.Exists(path))
				{			
					// Only the top directory is searched; subfolders are not scanned.
					foreach(string fileName in Directory.GetFiles(path,ExtensionSearchPattern))
					{
						Assembly assembly = null;
						try
						{
							// Only BadImageFormatException is caught. Other load failures, such as
							// access denied or a file that cannot be loaded, abort the whole scan.
							assembly = Assembly.LoadFrom(fileName);
						}
						catch (BadImageFormatException)
						{
							/* file is obviously not a valid assembly = let's ignore it; */
							continue;
						}
						Invariant.ObjectNotNull(assembly, "assembly");

                        try
                        {
                            // GetExportedTypes can fail when a dependency is missing. In that case
                            // that one assembly is reported to the user and skipped, and the scan
                            // continues.
                            foreach (Type type in assembly.GetExportedTypes())
                            {
                                if (PluginInterface.IsAssignableFrom(type) && !m_PluginCache.Contains(type))
                                {
                                    m_PluginCache.Add(type);
                                }
                            }
                        }
                        catch (FileNotFoundException ex)
                        {
                            string message =
                                String.Format(Resources.Strings.StringsResources.LoadPluginFailedMessageFormat,
                                              Path.GetFileName(fileName), ex.Message);
                            // A modal warning box is shown for each assembly that fails, which
                            // blocks the caller until the user responds.
                            MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
					}
				}
			}

			//Processing transient calls (doesn't belong to any particular assembly)
			foreach (Type type in Assembly.GetExecutingAssembly().GetTypes())
			{
				// Internal top-level plugin types of this assembly are added as well. Public ones
				// here are already found through the directory scan when this assembly's file lies
				// in a search path.
				if (!type.IsPublic && !type.IsNested && PluginInterface.IsAssignableFrom(type) && !m_PluginCache.Contains(type))
				{
					m_PluginCache.Add(type);
				}
			}
		}
	}
}
