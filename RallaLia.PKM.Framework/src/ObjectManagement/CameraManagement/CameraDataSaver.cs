/*
 * Serializes the active configuration's custom camera views into a namespaced XML document and
 * writes it to a caller-supplied stream. SaveData creates the root element. BuildMetadata adds a
 * metadata child carrying the data version and attaches the root to the document.
 * BuildCameraDocument then appends one baseRegion element and one Camera element per custom view.
 * The order of these calls fixes the output's child order: metadata first, then baseRegion, then
 * cameras. GetTransformationInformation separately gives the base class the schema location and
 * the stylesheets chosen for a data version.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;

using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.ErrorManagement;
using RallaLia.PKM.Framework.DataTransport;

namespace RallaLia.PKM.Framework.ObjectManagement.CameraManagement
{
	public class CameraDataSaver : BaseDataSaver
	{
		/// <summary>
		/// Every element gets this prefix and namespace URI, while attributes are created without a
		/// namespace, so readers must look up attributes unqualified.
		/// </summary>
		private static readonly string CameraNamespacePrefix = "cameras";
		private static readonly string CameraNamespaceUri = "urn:rallalia:pkm:cameras";

		private static readonly string XmlTagCameras = "Cameras";
		private static readonly string XmlTagCamera = "Camera";
		private static readonly string XmlTagCameraProperties = "cameraProperties";
		private static readonly string XmlTagTarget = "target";
		private static readonly string XmlTagMetadata = "metadata";
		private static readonly string XmlTagBaseRegion = "baseRegion";

		private static readonly string XmlAttributeWidth = "width";
		private static readonly string XmlAttributeHeight = "height";
		private static readonly string XmlAttributeLongitude = "longitude";
		private static readonly string XmlAttributeLatitude = "latitude";
		private static readonly string XmlAttributeRotation = "rotation";
		private static readonly string XmlAttributeZoom = "zoom";
		private static readonly string XmlAttributeX = "X";
		private static readonly string XmlAttributeY = "Y";
		private static readonly string XmlAttributeZ = "Z";
		private static readonly string XmlAttributeVersion = "version";
		private static readonly string XmlAttributeId = "id";

		public CameraDataSaver( object eventHubKey, KnowledgeObjectContext context ) : base( eventHubKey, context )
		{
		}

		/// <summary>
		/// The stream is only written through XmlDocument.Save, so the caller keeps ownership and
		/// must close it.
		/// </summary>
		public void SaveData( Stream dataStream )
		{
			XmlDocument sourceDocument = new XmlDocument();
			// The root is not yet part of the document here; BuildMetadata is what appends it, so
			// skipping that call would leave the document without a root.
			XmlElement documentRoot = sourceDocument.CreateElement( CameraNamespacePrefix, XmlTagCameras, CameraNamespaceUri );

			BuildMetadata( sourceDocument, documentRoot );
			BuildCameraDocument( sourceDocument, documentRoot );

			sourceDocument.Save( dataStream );
		}

		/// <summary>
		/// Supplies the out values the base class needs: the fixed reference type "camera", a
		/// single schema location, and the transforms CameraDataManager prepares for the given
		/// version.
		/// </summary>
		protected override void GetTransformationInformation( Version version, out string dataReferenceType, out StringCollection schemaLocations, out ArrayList transforms )
		{
			dataReferenceType = "camera";
			schemaLocations = new StringCollection();

			// get the camera data schema
			schemaLocations.Add( CameraDataManager.SchemaLocation );

			// get a collection of stylesheets to apply based on the version of the data
			transforms = CameraDataManager.PrepareTransformCollections( version );
		}

		private void BuildMetadata( XmlDocument sourceDocument, XmlElement documentRoot )
		{
			Precondition.ArgumentNotNull( sourceDocument, "sourceDocument" );
			Precondition.ArgumentNotNull( documentRoot, "documentRoot" );

			Hashtable cameraViewProperties = m_KnowledgeObjectContext.ActiveConfiguration.CameraDataManager.AllCustomViews;

			XmlElement metadataElement = sourceDocument.CreateElement( CameraNamespacePrefix, XmlTagMetadata, CameraNamespaceUri );

			// PKM app version
			XmlAttribute appVersionAttr = sourceDocument.CreateAttribute( XmlAttributeVersion );
			// Stamps the document with the current data version string.
			appVersionAttr.Value = ThreeKOKnowledgeObject.CurrentDataVersion;
			metadataElement.Attributes.Append( appVersionAttr );

			documentRoot.AppendChild( metadataElement );

			// Appending the root after its metadata child is added makes metadata the first child
			// and the root the document element.
			sourceDocument.AppendChild( documentRoot );
		}

		private void BuildCameraDocument( XmlDocument sourceDocument, XmlElement documentRoot )
		{
			// Hashtable enumeration order is unspecified, so the Camera elements are not written
			// in any guaranteed order.
			Hashtable cameraViewProperties = m_KnowledgeObjectContext.ActiveConfiguration.CameraDataManager.AllCustomViews;

			// add base region node to the document root
			BuildBaseRegionData( sourceDocument, documentRoot, m_KnowledgeObjectContext.ActiveConfiguration.CameraDataManager.BaseRegionSize );

			// The foreach casts each value to CameraViewProperties, so a value of any other type
			// throws InvalidCastException. An empty table yields a document with only metadata and
			// baseRegion.
			foreach ( CameraViewProperties cvp in cameraViewProperties.Values )
			{
				XmlElement cameraEl = sourceDocument.CreateElement( CameraNamespacePrefix, XmlTagCamera, CameraNamespaceUri );
				documentRoot.AppendChild( cameraEl );
				XmlAttribute uriAttr = sourceDocument.CreateAttribute( XmlAttributeId );
				// The view id is copied as-is into the id attribute; nothing here rejects
				// duplicate or empty ids.
				uriAttr.Value = cvp.viewId;
				cameraEl.Attributes.Append( uriAttr );

				// Scalar view settings become attributes on cameraProperties, while the target
				// point is written as a nested target element.
				XmlElement cameraPropsEl = sourceDocument.CreateElement( CameraNamespacePrefix, XmlTagCameraProperties, CameraNamespaceUri );
				cameraEl.AppendChild( cameraPropsEl );

				XmlAttribute longAttr = sourceDocument.CreateAttribute( XmlAttributeLongitude );
				// Values are formatted with the invariant culture, so whatever reads these
				// values must parse them with the invariant culture.
				longAttr.Value = cvp.longitude.ToString( CultureInfo.InvariantCulture );
				cameraPropsEl.Attributes.Append( longAttr );

				XmlAttribute latAttr = sourceDocument.CreateAttribute( XmlAttributeLatitude );
				latAttr.Value = cvp.latitude.ToString( CultureInfo.InvariantCulture );
				cameraPropsEl.Attributes.Append( latAttr );

				XmlAttribute rotAttr = sourceDocument.CreateAttribute( XmlAttributeRotation );
				rotAttr.Value = cvp.rotation.ToString( CultureInfo.InvariantCulture );
				cameraPropsEl.Attributes.Append( rotAttr );

				XmlAttribute zoomAttr = sourceDocument.CreateAttribute( XmlAttributeZoom );
				zoomAttr.Value = cvp.zoom.ToString( CultureInfo.InvariantCulture );
				cameraPropsEl.Attributes.Append( zoomAttr );

				// For a target of (1.5, 0, -2), the element gets X="1.5", Y="0" and Z="-2" in
				// invariant form.
				XmlElement cameraTargetEl = sourceDocument.CreateElement( CameraNamespacePrefix, XmlTagTarget, CameraNamespaceUri );
				cameraPropsEl.AppendChild( cameraTargetEl );

				XmlAttribute tgtXAttr = sourceDocument.CreateAttribute( XmlAttributeX );
				tgtXAttr.Value = cvp.target.X.ToString( CultureInfo.InvariantCulture );
				cameraTargetEl.Attributes.Append( tgtXAttr );

				XmlAttribute tgtYAttr = sourceDocument.CreateAttribute( XmlAttributeY );
				tgtYAttr.Value = cvp.target.Y.ToString( CultureInfo.InvariantCulture );
				cameraTargetEl.Attributes.Append( tgtYAttr );

				XmlAttribute tgtZAttr = sourceDocument.CreateAttribute( XmlAttributeZ );
				tgtZAttr.Value = cvp.target.Z.ToString( CultureInfo.InvariantCulture );
				cameraTargetEl.Attributes.Append( tgtZAttr );
			}
		}

		private void BuildBaseRegionData( XmlDocument sourceDocument, XmlElement documentRoot, Size baseRegionSize )
		{
			Precondition.Check( sourceDocument != null, "HierarchyDataSaver.BuildBaseRegionData: sourceDocument is null." );
			Precondition.Check( documentRoot != null, "HierarchyDataSaver.BuildBaseRegionData: documentRoot is null." );

			// Called before the camera loop, so baseRegion sits between metadata and the first
			// Camera element.
			XmlElement regionRootEl = sourceDocument.CreateElement( CameraNamespacePrefix, XmlTagBaseRegion, CameraNamespaceUri );
			XmlAttribute regionWidthAttr = sourceDocument.CreateAttribute( XmlAttributeWidth );
			// Width and height are integers formatted with the parameterless ToString, which uses
			// the current culture, unlike the invariant formatting of the camera values; for a
			// size of 800 by 600 this gives width="800" and height="600".
			regionWidthAttr.Value = baseRegionSize.Width.ToString();
			regionRootEl.Attributes.Append( regionWidthAttr );
			XmlAttribute regionHeightAttr = sourceDocument.CreateAttribute( XmlAttributeHeight );
			regionHeightAttr.Value = baseRegionSize.Height.ToString();
			regionRootEl.Attributes.Append( regionHeightAttr );

			documentRoot.AppendChild( regionRootEl );
		}
	}
}
