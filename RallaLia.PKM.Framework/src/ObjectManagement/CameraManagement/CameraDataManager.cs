/*
 * Keeps the camera data for one knowledge object context and swaps it out when a matching
 * DataReferenceLoaded event arrives from CameraDataLoader. Callers read the settings, add or
 * delete named camera settings and change the base region size through this class. Settings are
 * stored by view id in the Hashtable inside CameraData, and lookups by name ignore case. The class
 * also provides the schema resource name and the version-dependent transform stylesheets that the
 * loader passes to the metadata translator.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Xml.XPath;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.KnowledgeObject.Configuration;

using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.DataTransport;

using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Framework.Events;

namespace RallaLia.PKM.Framework.ObjectManagement.CameraManagement
{
	/// <summary>
	/// Summary description for CameraDataManager.
	/// </summary>
	public class CameraDataManager : BaseDataManager, ICameraDataManager
	{
		#region Public Fields
		public const string DataReferenceType = "camera";
		public static readonly string SchemaLocation = "RallaLia.PKM.Framework.Resources.Schemas.Camera.cameras.xsd";
		
		public const string CAMERA_XML_NAME = "camera";
		#endregion

		/// <summary>
		/// Provides notification of changes to the base region size.
		/// </summary>
		public event EventHandler BaseRegionSizeChanged;

		/// <summary>
		/// Camera Data Manager Constructor.
		/// </summary>
		/// <param name="context">The KnowledgeObject context.</param>
		/// <param name="eventHubKey">The EventHubKey</param>
		public CameraDataManager(object eventHubKey, IKnowledgeObjectContext context) : base(eventHubKey, context)
		{
			// Starts with an empty table and Size.Empty, so every member works before any data has
			// been loaded.
			m_CameraData = new CameraData(new Hashtable(), Size.Empty);
		}

		#region ICameraDataManager Members
		public Hashtable AllCustomViews
		{
			// Returns a new Hashtable copied from the stored one, so adding or removing entries on
			// the result leaves the stored settings unchanged.
			get { return new Hashtable(m_CameraData.CameraProperties); }
		}

		public CameraData CameraData
		{
			get	{ return m_CameraData; }
		}

		public Size BaseRegionSize
		{
			get { return m_CameraData.BaseRegionSize; }
			set
			{
				// The old size is captured before assignment so the hub event can carry both
				// values. Both events fire on every set, even when the value is unchanged.
				Size oldValue = m_CameraData.BaseRegionSize;
				m_CameraData.BaseRegionSize = value;

				if (BaseRegionSizeChanged != null)
					BaseRegionSizeChanged(this, EventArgs.Empty);

				EventHub eventHub = EventHubController.Instance[this.EventHubKey];
				if (eventHub != null)
					eventHub.Events[typeof(RallaLia.PKM.Framework.Events.BaseRegionSizeChanged)].Invoke(this,
						new RallaLia.PKM.Framework.Events.BaseRegionSizeChanged.Arguments(
						new RallaLia.PKM.Framework.Events.BaseRegionSizeChanged.Arguments.Values(oldValue, value)));
			}
		}

		public override void Dispose()
		{
			base.Dispose ();
		}

		public void AddNewCameraSetting(CameraViewProperties newSetting)
		{
			// The duplicate check goes through HasSetting, so an id that differs only in case from
			// an existing key, e.g. "TOP" against "top", is rejected.
			Precondition.Check(!this.HasSetting(newSetting.viewId), "CameraDataManager.AddNewCameraSetting: setting already exist.");

			m_CameraData.CameraProperties.Add(newSetting.viewId, newSetting);

			Postcondition.Check(this.HasSetting(newSetting.viewId), "CameraDataManager.AddNewCameraSetting: setting addition error.");			
		}

		public void DeleteCameraSetting(string settingName)
		{
			Precondition.Check(this.HasSetting(settingName), "CameraDataManager.AddNewCameraSetting: setting does not exist.");

			m_CameraData.CameraProperties.Remove(settingName);

			Postcondition.Check(!this.HasSetting(settingName), "CameraDataManager.AddNewCameraSetting: setting deletion error.");			
		}

		public bool HasSetting(string settingName)
		{
			Precondition.ArgumentNotNull(settingName, "settingName");
			// Null and empty names are rejected before any scan, so every later step can assume a
			// real name.
			Precondition.ArgumentNotEmpty(settingName, "settingName");

			if(m_CameraData.CameraProperties.Count != 0)
			{
				foreach(string key in m_CameraData.CameraProperties.Keys)
				{
					// Compares every key ignoring case, which means this is a linear scan over the
					// keys rather than a hashed lookup.
					if (String.Compare(key, settingName, true) == 0)
						return true;
				}

				return false;
			}
			else
				return false;
		}
		#endregion
		
		#region Protected Methods
		protected override void SaveLoadedData(object sender, DataReferenceLoaded.Arguments dataReferenceLoadedArgs)
		{
			// Other data managers share the event hub, so only events for this manager's own
			// context and for the "camera" type are taken.
			if (this.m_KnowledgeObjectContext == dataReferenceLoadedArgs.ValueObject.Context &&
				dataReferenceLoadedArgs.ValueObject.DataReferenceType == DataReferenceType)
			{
				m_CurrentDataLocation = dataReferenceLoadedArgs.ValueObject.DataReferencePath;

				CameraData loadedCameraData = dataReferenceLoadedArgs.ValueObject.LoadedData as CameraData;
				// A payload that is not a CameraData fails this invariant.
				Invariant.ObjectNotNull(loadedCameraData, "cameraData");

				// Replaces the whole object with the loader's instance, including its shared
				// table. No base-region change events are raised here.
				m_CameraData = loadedCameraData;
			}
		}

		protected override void CurrentDataLocationChangedHandler(object sender, CurrentDataLocationChanged.Arguments currentDataLocationChangedArgs)
		{
			if (this.m_KnowledgeObjectContext == currentDataLocationChangedArgs.ValueObject.Context &&
				currentDataLocationChangedArgs.ValueObject.DataReferenceType == DataReferenceType)
			{
				// Tracks the new location only for this context's camera data; the loaded settings
				// are left as they are.
				m_CurrentDataLocation = currentDataLocationChangedArgs.ValueObject.CurrentDataLocation;
			}
		}
		#endregion
		#region Private fields and static readers
		private static readonly string CameraTransformStylesheet = "RallaLia.PKM.Framework.Resources.Schemas.Camera.cameras.xslt";
		private static readonly Version Version1_1 = new Version("1.1");

		private CameraData m_CameraData;
		#endregion

		internal static ArrayList PrepareTransformCollections(Version versionToBeLoaded)
		{
			ArrayList arrayList = new ArrayList();
			Assembly currentAssembly = Assembly.GetExecutingAssembly();
			
			// Only data older than 1.1 gets the upgrade stylesheet, e.g. 1.0 yields one transform
			// while 1.1 and later yield an empty list.
			if (versionToBeLoaded < Version1_1)
			{
				XPathDocument steps1to2 = new XPathDocument(currentAssembly.GetManifestResourceStream(CameraTransformStylesheet));
				arrayList.Add(steps1to2);
			}

			return arrayList;
		}
	}
}
