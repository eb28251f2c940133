/*
 * Reads a camera metadata stream and turns it into custom camera views plus a base region size,
 * then announces the result as a loaded data reference. The public LoadData calls
 * MetadataTranslator with CameraDataManager's schema and version-dependent transforms, and the
 * private overload then reads the document's version. If that version is new enough, it extracts
 * every camera, registers each as a custom view on the active camera, reads the base region and
 * raises DataReferenceLoaded with a CameraData. CameraData is the holder for the id-keyed table
 * and size that travels in that event. The loader clears and refills one Hashtable on every
 * extraction and passes that same instance into each CameraData it creates, so a later load on the
 * same loader changes a table that was handed out earlier.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using Mvp.Xml.Common.XPath;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.PKM.Events;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.Events;

namespace RallaLia.PKM.Framework.ObjectManagement.CameraManagement
{
	/// <summary>
	/// Represents the camera data in the knowledge object.
	/// </summary>
	public class CameraData
	{
		/// <summary>
		/// Constructs the CameraData object.
		/// </summary>
		/// <param name="cameraProperties">The Hashtable of camera properties with camera id as keys.</param>
		/// <param name="baseRegionSize">The size of base region in pixels.</param>
		public CameraData(Hashtable cameraProperties, Size baseRegionSize)
		{
			// Only the table is checked; any Size is accepted, including Size.Empty when no base
			// region was found.
			Precondition.ArgumentNotNull(cameraProperties, "cameraProperties");

			// The reference is kept as given, so later changes the caller makes to the table show
			// up here.
			m_CameraProperties = cameraProperties;
			m_BaseRegionSize = baseRegionSize;
		}
	
		/// <summary>
		/// Gets the collection of camera proerties.
		/// </summary>
		public Hashtable CameraProperties
		{
			// Returns the live table, and CameraDataManager adds and removes settings directly
			// through it.
			get	{ return m_CameraProperties; }
		}

		/// <summary>
		/// Gets or sets the base region size.
		/// </summary>
		public Size BaseRegionSize
		{
			get { return m_BaseRegionSize; }
			// Setting this directly raises no event; CameraDataManager.BaseRegionSize wraps this
			// setter to raise its change notifications.
			set { m_BaseRegionSize = value; }
		}

		private Hashtable m_CameraProperties;
		private Size m_BaseRegionSize;
	}

	/// <summary>
	/// Summary description for CameraDataLoader.
	/// </summary>
	public class CameraDataLoader : BaseDataLoader
	{
		private const int DiaplayFrameBorderWidth = 4;
		private const string CameraNamespacePrefix = "cameras";
		private const string CameraNamespaceUri = "urn:rallalia:pkm:cameras";
		/// <summary>
		/// Prefix joined with element names to build XPath queries, e.g. "child::cameras:" +
		/// "Cameras" + "/cameras:" + "Camera" gives "child::cameras:Cameras/cameras:Camera".
		/// </summary>
		private const string XPathChildString = "child::cameras:";

		private const string XmlTagCameras = "Cameras";
		private const string XmlTagCamera = "Camera";
		private const string XmlTagCameraProperties = "cameraProperties";
		private const string XmlTagTarget = "target";
		private const string XmlTagMetadata = "metadata";
		private const string XmlTagBaseRegion = "baseRegion";

		private const string XmlAttributeWidth = "width";
		private const string XmlAttributeHeight = "height";
		private const string XmlAttributeLongitude = "longitude";
		private const string XmlAttributeLatitude = "latitude";
		private const string XmlAttributeRotation = "rotation";
		private const string XmlAttributeZoom = "zoom";
		private const string XmlAttributeX = "X";
		private const string XmlAttributeY = "Y";
		private const string XmlAttributeZ = "Z";
		private const string XmlAttributeVersion = "version";
		private const string XmlAttributeId = "id";

		/// <summary>
		/// Documents whose metadata version is below this are still translated, but they yield no
		/// cameras and no DataReferenceLoaded event.
		/// </summary>
		private const string VersionToStartLoadingCamera = "2.1";

		/// <summary>
		/// Key under which the failing configuration's ID is attached to the Data of any exception
		/// that leaves LoadData.
		/// </summary>
		private static readonly string ConfigurationExceptionDataKey = "[CameraDataLoader] Configuration";

		/// <summary>
		/// Defaults to the current data version, so a document without a metadata element counts as
		/// current. The field keeps its value between loads because it is only overwritten when a
		/// metadata element exists.
		/// </summary>
		private Version m_CurrentLoadedVersion = new Version(ThreeKOKnowledgeObject.CurrentDataVersion);
		private Hashtable m_CameraProperties = new Hashtable();

		/// <summary>
		/// CameraDataLoader Constructor.
		/// </summary>
		/// <param name="context">The KnowledgeObject context.</param>
		/// <param name="eventHubKey">The eventHubKey for registering event handlers.</param>
		public CameraDataLoader(object eventHubKey, IKnowledgeObjectContext context)
			: base(eventHubKey, context, CameraNamespacePrefix, CameraNamespaceUri)
		{
		}

		/// <summary>
		/// Loads the camera information.
		/// </summary>
		/// <param name="metadataStream">The metadata stream.</param>
		/// <param name="configuration">The configuration.</param>
		/// <param name="configurationProperties">The IConfiguration Properties.</param>
		/// <param name="dataReferencePath">The DataReferencePath.</param>
		public void LoadData(Stream metadataStream, IKnowledgeObjectConfiguration configuration,
			ConfigurationProperties configurationProperties, string dataReferencePath)
		{
			Precondition.ArgumentNotNull(metadataStream, "metadataStream");
			Precondition.ArgumentNotNull(configuration, "configuration");
			Precondition.ArgumentNotNull(configurationProperties, "configurationProperties");

			try
			{
				m_CurrentConfiguration = configuration;

				StringCollection schemaCollection = new StringCollection();
				schemaCollection.Add(CameraDataManager.SchemaLocation);

				// Validates against the camera schema and applies the transforms chosen for the
				// configured version, e.g. the stylesheet for versions below 1.1. A null result
				// ends the load silently, with no event.
				XPathDocument cameraData = MetadataTranslator.RetrieveReadOnlyMetadata(metadataStream, CameraDataManager.DataReferenceType, configurationProperties.Version, (Assembly)null,
					schemaCollection, CameraDataManager.PrepareTransformCollections(configurationProperties.Version), (ArrayList)null);
				if (cameraData != null)
					this.LoadData(cameraData, dataReferencePath);
			}
			catch(Exception e)
			{
				// Tags the exception with the configuration ID, and the bare throw rethrows it
				// with its original stack trace.
				e.Data.Add(ConfigurationExceptionDataKey, configuration.ID);
				throw;
			}
		}

		#region Private Methods
		private void LoadData(XPathDocument cameraDataDocument, string dataReferencePath)
		{
			Precondition.ArgumentNotNull(cameraDataDocument, "cameraDataDocument");

			XPathNavigator camerasNavigator = cameraDataDocument.CreateNavigator();

			this.CaptureCurrentlyLoadedVersion(camerasNavigator);

			// System.Version compares component by component, so metadata "2.0" is skipped while
			// "2.1" or "3.0" is loaded.
			if (m_CurrentLoadedVersion >= new Version(VersionToStartLoadingCamera))
			{
				// Must run before the CameraData is built, because it fills m_CameraProperties,
				// which the event payload shares.
				this.ExtractCameraData(camerasNavigator);

				Size baseRegionSize = ExtractBaseRegionSize(camerasNavigator);

				// When no hub is registered for this key the data is parsed and views are added,
				// but no DataReferenceLoaded is raised, so CameraDataManager keeps its previous
				// data.
				EventHub eventHub = EventHubController.Instance[EventHubKey];
				if (eventHub != null)
					eventHub.Events[typeof(DataReferenceLoaded)].Invoke(this,
						new DataReferenceLoaded.Arguments(new DataReferenceLoaded.Arguments.Values(CameraDataManager.DataReferenceType,
							new CameraData(m_CameraProperties, baseRegionSize), dataReferencePath, m_KnowledgeObjectContext)));
			}
		}

		private void ExtractCameraData(XPathNavigator camerasNavigator)
		{
			Precondition.ArgumentNotNull(camerasNavigator, "camerasNavigator");
			
			try
			{
				// Clearing stops entries from a previous load on this loader from carrying over
				// into the new result.
				m_CameraProperties.Clear();
				
				// Get all Camera element
				XPathNodeIterator cameraIterator = XPathCache.Select(XPathChildString + XmlTagCameras + "/" + CameraNamespacePrefix + ":" + XmlTagCamera, camerasNavigator, NamespaceManager);
				
				while(cameraIterator.MoveNext())
				{
					// Camera id
					string id = cameraIterator.Current.GetAttribute(XmlAttributeId, string.Empty);
					
					// Camera properties
					XPathNodeIterator cameraPropertiesIterator =
						XPathCache.Select(XPathChildString + XmlTagCameraProperties, cameraIterator.Current, NamespaceManager);
					bool blnResult = cameraPropertiesIterator.MoveNext();
					// A Camera element without a cameraProperties child fails this check before
					// any of its attributes are read.
					Precondition.Check(blnResult, "ExtractCameraData: cameraProperties is missing.");
		
					// Extract view properties
					CameraViewProperties viewProperties = new CameraViewProperties();
					viewProperties.viewId = id;
					viewProperties.longitude = Convert.ToDouble(cameraPropertiesIterator.Current.GetAttribute(XmlAttributeLongitude, string.Empty), CultureInfo.InvariantCulture);
					viewProperties.latitude = Convert.ToDouble(cameraPropertiesIterator.Current.GetAttribute(XmlAttributeLatitude, string.Empty), CultureInfo.InvariantCulture);
					viewProperties.rotation = Convert.ToDouble(cameraPropertiesIterator.Current.GetAttribute(XmlAttributeRotation, string.Empty), CultureInfo.InvariantCulture);
					viewProperties.zoom = Convert.ToDouble(cameraPropertiesIterator.Current.GetAttribute(XmlAttributeZoom, string.Empty), CultureInfo.InvariantCulture);
					
					// Camera target
					XPathNodeIterator targetIterator = XPathCache.Select(XPathChildString + XmlTagTarget, cameraPropertiesIterator.Current, NamespaceManager);
					blnResult = targetIterator.MoveNext();
					Precondition.Check(blnResult, "ExtractCameraData: target is missing.");
					viewProperties.target = N3DFactory.PrimitivesFactory.CreatePoint3D(
						Convert.ToDouble(targetIterator.Current.GetAttribute(XmlAttributeX, string.Empty), CultureInfo.InvariantCulture),
						Convert.ToDouble(targetIterator.Current.GetAttribute(XmlAttributeY, string.Empty), CultureInfo.InvariantCulture),
						Convert.ToDouble(targetIterator.Current.GetAttribute(XmlAttributeZ, string.Empty), CultureInfo.InvariantCulture));

					// The view is registered on the active camera before it goes into the table,
					// so a later failure for this camera still leaves the view registered.
					this.m_KnowledgeObjectContext.ActiveViewport.ActiveCamera.AddCustomView(viewProperties);

					// Hashtable.Add throws ArgumentException on a repeated id, which lands in the
					// catch below and ends the loop; cameras already added stay in both the table
					// and the active camera.
					m_CameraProperties.Add(viewProperties.viewId, viewProperties);
				}
			}
			catch (NullReferenceException e)
			{
				// These handlers show a message and swallow the error, so the private LoadData
				// goes on to read the base region and publish whatever cameras were collected
				// before the failure.
				MessageBox.Show("CameraDataLoader.ExtractCameraData: " + e.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			catch (XmlException e)
			{
				MessageBox.Show("CameraDataLoader.ExtractCameraData: " + e.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			catch (ArgumentException e)
			{
				MessageBox.Show("CameraDataLoader.ExtractCameraData: " + e.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		private void CaptureCurrentlyLoadedVersion(XPathNavigator cameraNavigator)
		{
			Precondition.ArgumentNotNull(cameraNavigator, "cameraNavigator");

			// Finds the first metadata element anywhere below the root in the camera namespace;
			// matchSelf is false, so the root node itself is not tested.
			XPathNodeIterator metadataNodes = cameraNavigator.SelectDescendants(CameraDataLoader.XmlTagMetadata, CameraDataLoader.CameraNamespaceUri, false);
			if (metadataNodes.MoveNext())
			{
				// A missing or malformed version attribute makes the Version constructor throw,
				// and this surfaces through the public LoadData's catch.
				m_CurrentLoadedVersion = new Version(metadataNodes.Current.GetAttribute(CameraDataLoader.XmlAttributeVersion, string.Empty));
			}
		}

		private Size ExtractBaseRegionSize(XPathNavigator navigator)
		{
			Precondition.ArgumentNotNull(navigator, "navigator");

			XPathNodeIterator baseRegionNodes = navigator.SelectDescendants(CameraDataLoader.XmlTagBaseRegion, CameraDataLoader.CameraNamespaceUri, false);
			if (baseRegionNodes.MoveNext())
			{
				// int.Parse uses the current culture and throws when an attribute is missing or
				// not an integer.
				int width = int.Parse(baseRegionNodes.Current.GetAttribute(CameraDataLoader.XmlAttributeWidth, string.Empty));
				int height = int.Parse(baseRegionNodes.Current.GetAttribute(CameraDataLoader.XmlAttributeHeight, string.Empty));

				return new Size(width, height);
			}
			else
			{
				// Without a baseRegion element the size is Size.Empty (0 by 0) and loading
				// continues.
				return Size.Empty;
			}
		}
		#endregion

	}
}
