/*
 * Holds the user's screen tip and warning dialog preferences, loads them from an XML file under
 * the roaming application data folder when constructed, and writes them back on request.
 * PreferenceXmlDataManager is the serialized shape, but it stores nothing itself. Its properties
 * read and write the static PreferenceManager that Load last received, so deserializing the file
 * sets that manager's fields directly. The manager answers ApplyPreferences on its event hub by
 * raising ChangeScreenTipsVisibility with the current screen tip setting, and SavePreferences
 * raises the same event before writing the file.
 */
using System;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using System.Windows.Forms;

using RallaLia.PKM.DialogManagement;

using System.Xml.Serialization;
using System.IO;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility
{
	public class PreferenceManager
	{
		#region Public Members
		/// <summary>
		/// Folder for the preferences file under the user's roaming application data; the file path
		/// is built from it.
		/// </summary>
		public readonly static string s_UserApplicationFolder = Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ) + "\\RALLALIA\\Producer\\3.0\\Preferences";
		public bool ShowScreenTips { get { return m_ShowScreenTips; } set { m_ShowScreenTips = value; } }
		public bool ShowWarningDialogs { get { return m_ShowWarningDialogs; } set { m_ShowWarningDialogs = value; } }
		public RallaLia.PKM.DialogManagement.DialogManager DialogManager { get { return m_DialogManager; } }

		private static XmlSerializer m_PreferenceXmlSerializer = null;
		/// <summary>
		/// Built on first access and then shared by Load and Save.
		/// </summary>
		public static XmlSerializer PreferenceXmlSerializer
		{
			get
			{
				if ( m_PreferenceXmlSerializer == null )
				{
					m_PreferenceXmlSerializer = new XmlSerializer( typeof( PreferenceXmlDataManager ) );
				}
				return m_PreferenceXmlSerializer;
			}
		}

		#endregion Public Members


		#region Private Members
		/// <summary>
		/// Both default to true and keep that value when Load finds no file or fails.
		/// </summary>
		private bool m_ShowScreenTips = true;
		private bool m_ShowWarningDialogs = true;

		private object m_EventHubKey;
		private DialogManager m_DialogManager = DoNotShowAgainDialog.DialogManager;
		#endregion // Private Members

		public PreferenceManager( object eventHubKey )
		{
			m_EventHubKey = eventHubKey;
			// The returned object is ignored, because the file's values reach this instance
			// through the property setters during deserialization.
			PreferenceXmlDataManager.Load( this );

			RegisterForEventNotification( m_EventHubKey );
		}

		public void RegisterForEventNotification( object eventHubKey )
		{
			EventHub theEventHub = EventHubController.Instance[eventHubKey];
			EventHubController.Instance[eventHubKey].RegisterAsListenerForEvent( typeof( ApplyPreferences ), 
				new ApplyPreferences.Delegate( this.ApplyPreferencesHandler ) );
		}

		public void UnregisterForEventNotification( object eventHubKey )
		{
			EventHub theEventHub = EventHubController.Instance[eventHubKey];
			EventHubController.Instance[eventHubKey].UnRegisterAsListenerForEvent( typeof( ApplyPreferences ), 
				new ApplyPreferences.Delegate( this.ApplyPreferencesHandler ) );
		}

		public void SavePreferences()
		{
			EventHubController.Instance[m_EventHubKey].Events[typeof( ChangeScreenTipsVisibility )].Invoke(
				this,
				new ChangeScreenTipsVisibility.Arguments( new ChangeScreenTipsVisibility.Arguments.Values( m_ShowScreenTips ) ) );

			// A new instance is enough because its properties read the static manager set by Load,
			// which is this manager only if it was the last one passed to Load.
			PreferenceXmlDataManager xmlPreference = new PreferenceXmlDataManager();
			xmlPreference.Save();
		}

		void ApplyPreferencesHandler( object sender, ApplyPreferences.Arguments arguments )
		{
			EventHubController.Instance[m_EventHubKey].Events[typeof( ChangeScreenTipsVisibility )].Invoke(
				this,
				new ChangeScreenTipsVisibility.Arguments( new ChangeScreenTipsVisibility.Arguments.Values( m_ShowScreenTips ) ) );
		}

		[XmlRoot( "Preference" )]
		public class PreferenceXmlDataManager
		{
			private readonly static string s_UserPreferencesFileName = s_UserApplicationFolder + "\\UserPreferences.xml";
			static PreferenceManager s_PreferenceManager;

			public PreferenceXmlDataManager()
			{
			}

			public bool ShowScreentips
			{
				get { return s_PreferenceManager.ShowScreenTips; }
				set { s_PreferenceManager.ShowScreenTips = value; }
			}

			public bool ShowWarningDialogs
			{
				get { return s_PreferenceManager.ShowWarningDialogs; }
				set { s_PreferenceManager.ShowWarningDialogs = value; }
			}

			internal void Save()
			{
				XmlSerializer xmlSerializer = PreferenceXmlSerializer;

				DirectoryInfo xmlDir = new DirectoryInfo( s_UserApplicationFolder );
				if ( !xmlDir.Exists )
				{
					xmlDir.Create();
				}

				// An existing file is truncated so a shorter document leaves no old content
				// behind; otherwise a new file is created.
				FileMode xmlAccess = File.Exists( s_UserPreferencesFileName ) ? FileMode.Truncate : FileMode.CreateNew;
				Stream xmlStream = new FileStream( s_UserPreferencesFileName, xmlAccess, FileAccess.Write );

				xmlSerializer.Serialize( xmlStream, this );

				xmlStream.Close();
			}

			/// <summary>
			/// Returns null when the file is missing or when opening or deserializing throws any
			/// exception; the finally block closes the stream in every case.
			/// </summary>
			internal static PreferenceXmlDataManager Load( PreferenceManager preferenceManager )
			{
				// Stored before reading so that the property setters called by Deserialize have a
				// manager to write into.
				s_PreferenceManager = preferenceManager;
				PreferenceXmlDataManager data;

				Stream stream = null;
				try
				{
					XmlSerializer xmlSerializer = PreferenceXmlSerializer;

					if ( File.Exists( s_UserPreferencesFileName ) == true )
					{
						stream = new FileStream( s_UserPreferencesFileName, FileMode.Open, FileAccess.Read );
						data = ( PreferenceXmlDataManager )xmlSerializer.Deserialize( stream );
					}
					else
					{
						return null;
					}
				}
				catch
				{
					return null;
				}
				finally
				{
					if ( stream != null )
						stream.Close();
				}
				return data;
			}
		};
	}
}
