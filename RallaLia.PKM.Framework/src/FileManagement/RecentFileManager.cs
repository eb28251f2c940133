using System;
using Microsoft.Win32;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;

namespace RallaLia.PKM.Framework.FileManagement
{
	/// <summary>
	/// Summary description for RecentFileManager.
	/// </summary>
	public class RecentFileManager : SimpleEventAwareBase
	{
		// Declare the sub key of the application settings in the registry.
		private const string RECENT_CONFIGURATION_SUBKEY_NAME = "RecentConfig";
		// Defines the RecentFile collection object to work with the recent file items.
		private RecentFileCollection m_RecentFileCollection = new RecentFileCollection();
		// Defines the key for the settings at the moment. This key is defined by the developer.
		private string m_CurrentKey = string.Empty;

		#region Constructor

		public RecentFileManager(object eventHubKey, string registryKey)
		{
			Precondition.Check(registryKey != null && registryKey != string.Empty, "RecentFileManager Constructor: registryKey not valid.");

			m_CurrentKey = registryKey;
			RegisterForEventNotification(eventHubKey);

			// Populate the collection with the available files from registry to the collection.
			PopulateRecentFileCollection();
		}
		#endregion Constructor

		#region Public Methods

		public string CurrentKey
		{
			get {return m_CurrentKey;}
		}

		#endregion Public Methods

		#region EventAwareBase implementation

		protected override void OnRegisterEvents(EventHub eventHub)
		{
			base.OnRegisterEvents(eventHub);

			eventHub.RegisterAsListenerForEvent(typeof(ProvideRecentFileList), new ProvideRecentFileList.Delegate(this.ProvideFileList));
			eventHub.RegisterAsListenerForEvent(typeof(ApplicationShuttingDown),  new ApplicationShuttingDown.Delegate(this.SaveListToRegistry));
			eventHub.RegisterAsListenerForEvent(typeof(LoadConfiguration), new LoadConfiguration.Delegate(AddFileEntry));
		}

		protected override void OnUnregisterEvents(EventHub eventHub)
		{
			base.OnUnregisterEvents (eventHub);

			eventHub.UnRegisterAsListenerForEvent(typeof(ProvideRecentFileList), new ProvideRecentFileList.Delegate(this.ProvideFileList));
			eventHub.UnRegisterAsListenerForEvent(typeof(ApplicationShuttingDown),  new ApplicationShuttingDown.Delegate(this.SaveListToRegistry));
			eventHub.UnRegisterAsListenerForEvent(typeof(LoadConfiguration), new LoadConfiguration.Delegate(AddFileEntry));
		}
		#endregion EventAwareBase implementation

		#region Private Methods

		private class SubKeyNameComparer : System.Collections.IComparer
		{
			public int Compare(object x, object y)
			{
				string a = (string) x;
				string b = (string) y;
				if (a.Length != b.Length)
				{
					return a.Length - b.Length;
				}
				return string.CompareOrdinal(a, b);
			}
		}

		private void PopulateRecentFileCollection()
		{
			try
			{
				RegistryKey applicationKey = Registry.CurrentUser.OpenSubKey(m_CurrentKey + "\\RecentConfigurationList");
	
				if (applicationKey != null) 
				{
					// Get the subkeynames available
					string[] keys = applicationKey.GetSubKeyNames();
					// Restore the saved numeric order (RecentConfig2 before RecentConfig10)
					Array.Sort(keys, new SubKeyNameComparer());

					// Get the subkeys from applicationKey, which returns the list of configurations recently used i.e Configuration1, Configuration2
					RegistryKey configurationKey;
					RecentFileItem fileItem;
			
					foreach(string configString in keys)
					{
						configurationKey = applicationKey.OpenSubKey(configString);

						fileItem = new RecentFileItem((string) configurationKey.GetValue("ConfigurationName"),
							(string) configurationKey.GetValue("SourceModelFilePath"), 
							(string) configurationKey.GetValue("ConfigurationDescription", string.Empty),
							(string) configurationKey.GetValue("LastModifiedTime"));

						// Add the new item the to collection, maximum item count is ensured in the collection add API
						m_RecentFileCollection.Enqueue(fileItem);
					}

					// Close the registry key.
					applicationKey.Close();	
				}
			}
			catch(FormatException fex)
			{
				MessageBox.Show("PopulateRecentFileCollection: " + fex.Message);
			}
			catch(System.Security.SecurityException se)
			{
				MessageBox.Show("PopulateRecentFileCollection: " + se.Message);
			}

		}

		/// <summary>
		/// Save the list to the registry.
		/// </summary>
		private void SaveListToRegistry(object sender, ApplicationShuttingDown.Arguments unused)
		{
			// To save the configuration and various parameters in the registry
			try
			{
				// Get the application subkey, if it exists.
				RegistryKey applicationKey = Registry.CurrentUser.OpenSubKey(m_CurrentKey, true);

				if (applicationKey != null)
				{
					RegistryKey configurationListKey = applicationKey.OpenSubKey("RecentConfigurationList", true);

					// If the configuration subkey does not exist, create it.
					if (configurationListKey == null)
					{
						configurationListKey = applicationKey.CreateSubKey("RecentConfigurationList");
					}

					// Delete the sub keys which is presently there in the configurations
					string[] keys = configurationListKey.GetSubKeyNames();
					foreach(string key in keys)
					{
						configurationListKey.DeleteSubKey(key); 
					}
					
					// Now save the items in the queue
					int counter = 1;
					RegistryKey fileKey;
					
					foreach (RecentFileItem fileItem in m_RecentFileCollection)
					{
						// Create a subkey with the given name in the configurationListKey,
						fileKey = configurationListKey.CreateSubKey(RECENT_CONFIGURATION_SUBKEY_NAME + counter.ToString());

						// Set the attributes in the registry for the created key.
						fileKey.SetValue("ConfigurationName",  fileItem.ConfigurationName);
						fileKey.SetValue("SourceModelFilePath",  fileItem.SourceModelFilePath);
						fileKey.SetValue("ConfigurationDescription",  fileItem.ConfigurationDescription);
						fileKey.SetValue("LastModifiedTime",  fileItem.LastModifiedTime.ToString("dd/MM/yyyy"));
						
						counter++;
					}

					// Close the configurationListKey once the save operation is completed.
					configurationListKey.Close();
				}
			}
			catch (System.Security.SecurityException se)
			{
				MessageBox.Show("SaveListToRegistry: " + se.Message);
			}
		
		}
		
		#endregion Private Methods

		#region Event Handlers

		/// <summary>
		/// Provide the list of Configurations recently working on
		/// </summary>
		private void ProvideFileList(object sender, ProvideRecentFileList.Arguments unused)
		{
			EventHub eventHub = EventHubController.Instance[EventHubKey] ;
			if (eventHub != null)
			{
				RecentFileListProvided.Arguments.Values argValues 
					= new RecentFileListProvided.Arguments.Values(m_RecentFileCollection) ;
				RecentFileListProvided.Arguments arg = new RecentFileListProvided.Arguments(argValues) ;
				
				eventHub.Events[typeof(RecentFileListProvided)].Invoke(this, arg) ;
			}
		}

		private void AddFileEntry(object sender, LoadConfiguration.Arguments loadConfigurationArguments)
		{
		}
		#endregion Event Handlers
	}
}
