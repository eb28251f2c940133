/*
 * Reads callout definitions from a metadata stream and rebuilds them as callouts in the knowledge
 * object context. The public LoadData stores the configuration and the delay flag, then gets a
 * translated read-only XPath document. The private overload suspends event handling, runs
 * DeserializeCallouts, resumes handling and raises DataReferenceLoaded. DeserializeCallouts clears
 * the callout manager and calls CreateCallout for each anchored callout and then each floating
 * one. CreateCallout reads attributes through the static Extract helpers and applies them to the
 * callout the manager creates. m_CurrentConfiguration is set only in the public LoadData, so that
 * method must run before the rest. When image loading is delayed, external images are queued in
 * DelayedExternalImages instead of being read.
 */
using System.Reflection;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Sound;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Soap;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using Mvp.Xml.Common.XPath;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.LinkManagement;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Diagnostics;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.Framework.ObjectManagement.CalloutManagement
{
	/// <summary>
	/// Loads callout data from metadata into the knowledge object context
	/// </summary>
	public class CalloutDataLoader : BaseDataLoader
	{
		/// <summary>
		/// Version threshold, parsed into a Version at each use. Configurations at or below it skip
		/// the file existence check for web paths in ExtractCalloutImage, and in CreateCallout they
		/// have a non-branch node's ID replace the part id.
		/// </summary>
		private static readonly string Version3_2 = "3.1";
		/// <summary>
		/// At or below this version, CreateCallout appends ".png" to image names that lack it.
		/// Above it, GetFullImagePath keeps the image name's own extension.
		/// </summary>
		private static readonly Version Version4_0 = new Version("4.0");
		
		/// <summary>
		/// Row height in pixels at DefaultDPI. At 120 DPI it scales to 16 * (120 / 96) = 20 pixels
		/// per line when a plain-text callout is widened.
		/// </summary>
		private const double DefaultHeightOfCharacters = 16;
		private const double DefaultDPI = 96;
		/// <summary>
		/// Hotspot border width used when a Hotspot element has no borderLineWidth attribute.
		/// </summary>
		private const int DefaultBorderLineWidth = 2;

		/// <summary>
		/// XPath step prefix for child elements. It only resolves when the NamespaceManager passed
		/// to Select maps the "callouts" prefix; the base constructor receives that prefix.
		/// </summary>
		private static readonly string XpathChildString = "child::callouts:";
		private static readonly string XpathHotspotsString = XpathChildString + "Hotspots";
		private static readonly string XpathHotspotString = XpathChildString + "Hotspot";

		/// <summary>
		/// The prefix and namespace URI are handed to the base constructor. Every XPath string
		/// built here uses this prefix, so the two must stay in step.
		/// </summary>
		private static readonly string CalloutNamespacePrefix = "callouts";
		private static readonly string CalloutNamespaceUri = "urn:rallalia:pkm:callouts";

		/// <summary>
		/// Element names joined into paths such as
		/// "child::callouts:Callouts/callouts:AnchoredCallouts" in DeserializeCallouts.
		/// </summary>
		private static readonly string XmlTagCallouts = "Callouts";
		private static readonly string XmlTagAnchoredCallouts = "AnchoredCallouts";
		private static readonly string XmlTagAnchoredCallout = "AnchoredCallout";
		private static readonly string XmlTagFloatingCallouts = "FloatingCallouts";
		private static readonly string XmlTagFloatingCallout = "FloatingCallout";

		/// <summary>
		/// Callout attribute names. They are all read with an empty namespace URI, and a missing
		/// attribute comes back from GetAttribute as an empty string.
		/// </summary>
		private static readonly string XmlAttributeId = "id";
		private static readonly string XmlAttributeName = "name";
		private static readonly string XmlAttributeTargetNodeId = "targetNodeId";
		private static readonly string XmlAttributeIsFixed = "IsFixed";
		private static readonly string XmlAttributeTargetVoxelX = "targetVoxelX";
		private static readonly string XmlAttributeTargetVoxelY = "targetVoxelY";
		private static readonly string XmlAttributeTargetVoxelZ = "targetVoxelZ";
		private static readonly string XmlAttributeCalloutBoxCentreOffsetX = "calloutBoxCentreOffsetX";
		private static readonly string XmlAttributeCalloutBoxCentreOffsetY = "calloutBoxCentreOffsetY";
		private static readonly string XmlAttributeCalloutBoxSizeWidth = "calloutBoxSizeWidth";
		private static readonly string XmlAttributeCalloutBoxSizeHeight = "calloutBoxSizeHeight";
		private static readonly string XmlAttributeText = "text";
		private static readonly string XmlAttributeVisibility = "visibility";
		private static readonly string XmlAttributeImageName = "imageName";
		/// <summary>
		/// Holds the part id that CreateCallout passes to PartManager.GetPart for callouts that
		/// have a target node.
		/// </summary>
		private static readonly string XmlAttributeLayerId = "partId";
		private static readonly string XmlAttributeImage = "image";
		private static readonly string XmlAttributeImageGuid = "imageGuid";
		private static readonly string XmlAttributeImageAlignment = "imageAlignment";
		private static readonly string XmlAttributeAbsoluteLocationX = "absoluteLocationX";
		private static readonly string XmlAttributeAbsoluteLocationY = "absoluteLocationY";
		private static readonly string XmlAttributeBackgroundColor = "BackgroundColor";
		private static readonly string XmlAttributeBorderColor = "BorderColor";
		private static readonly string XmlAttributeBorderWidth = "BorderWidth";
		private static readonly string XmlAttributeTextMargin = "textMargin";
		private static readonly string XmlAttributeLineColor = "LineColor";
		private static readonly string XmlAttributeLineWidth = "LineWidth";
		private static readonly string XmlAttributeLineDashStyle = "LineDashStyle";

		/// <summary>
		/// Attribute names on each Hotspot element, read by ExtractCalloutHotspot.
		/// </summary>
		private static readonly string XmlAttributeHotspotId = "id";
		private static readonly string XmlAttributeHotspotType = "type";
		private static readonly string XmlAttributeHotspotBorderColor = "borderColor";
		private static readonly string XmlAttributeHotspotTooltip = "tooltip";
		private static readonly string XmlAttributeHotspotBorderLineWidth = "borderLineWidth";
		private static readonly string XmlAttributeHotspotBorderLineStyle = "borderLineStyle";
		private static readonly string XmlAttributeHotspotRotation = "rotation";
		private static readonly string XmlAttributeHotspotRectangle = "rectangle";

		/// <summary>
		/// Leading relative prefix that ExtractCalloutImage strips from the image folder path. For
		/// example, ".\images\" becomes "images\".
		/// </summary>
		private static readonly string DotSlash = @".\";
		private static readonly string PngExtension = ".png";

		/// <summary>
		/// Key under which LoadData attaches the configuration ID to any exception it rethrows.
		/// </summary>
		private static readonly string ConfigurationExceptionDataKey = "[CalloutDataLoader] Configuration";

		private static readonly string XmlAttributeIsAcknowledgeable = "isAcknowledgeable";
		private static readonly string XmlAttributeCalloutStyleID = "CalloutStyleID";

		/// <summary>
		/// Set on every public LoadData call and read by CreateCallout to choose between reading an
		/// external image now and queuing it.
		/// </summary>
		private bool m_DelayExternalImageLoad;
		/// <summary>
		/// Holds CalloutImageData entries for deferred external images. It is cleared at the start
		/// of each public LoadData, so callers must take DelayedExternalImages before the next
		/// load.
		/// </summary>
		private readonly ArrayList m_ExternalCalloutImages = new ArrayList();

		/// <summary>
		/// Creates a callout data loader
		/// </summary>
		/// <param name="eventHubKey"></param>
		/// <param name="context"></param>
		public CalloutDataLoader(object eventHubKey, IKnowledgeObjectContext context)
			: base(eventHubKey, context, CalloutNamespacePrefix, CalloutNamespaceUri)
		{
		}


		/// <summary>
		/// Called to load callout data from the PKM metadata file
		/// </summary>
		/// <param name="metadataStream"></param>
		/// <param name="configuration"></param>
		/// <param name="configurationProperties"></param>
		/// <param name="dataReferencePath"></param>
		/// <param name="delayExternalImageLoad">if true, external callout images will not be loaded (use this after a PKM version upgrade)</param>
		/// <param name="fileFinder"></param>
		public void LoadData(Stream metadataStream, IKnowledgeObjectConfiguration configuration,
							 ConfigurationProperties configurationProperties, string dataReferencePath,
							 bool delayExternalImageLoad, FileFinder fileFinder)
		{
			// dataReferencePath and fileFinder are not checked here. fileFinder is checked later,
			// in DeserializeCallouts.
			Precondition.ArgumentNotNull(metadataStream, "metadataStream");
			Precondition.ArgumentNotNull(configuration, "configuration");
			Precondition.ArgumentNotNull(configurationProperties, "configurationProperties");

			try
			{
				// Stored in a field because CreateCallout and DeserializeCallouts take the
				// hierarchy root from this configuration.
				m_CurrentConfiguration = configuration;
				m_DelayExternalImageLoad = delayExternalImageLoad;
				// Drops any queue from an earlier load, so the list only ever describes the
				// current document.
				m_ExternalCalloutImages.Clear();

				ArrayList xmlPropertyPaths;
				ArrayList transformFilePaths;
				// Fills the property paths and transform file paths for the configuration's
				// version. They go to MetadataTranslator with the callout schema so older metadata
				// is brought to the current form.
				CalloutDataManager.PrepareTransformCollections(configurationProperties.Version, configuration.ParentContext, out xmlPropertyPaths,
											out transformFilePaths);

				StringCollection schemaLocations = new StringCollection();
				schemaLocations.Add(CalloutDataManager.SchemaLocation);

				// A null document means nothing is loaded, and no DataReferenceLoaded event is
				// raised.
				XPathDocument xpathDocument = MetadataTranslator.RetrieveReadOnlyMetadata(metadataStream, "callout",
																						  configurationProperties.Version,
																						  null, schemaLocations,
																						  xmlPropertyPaths, transformFilePaths);
				if (xpathDocument != null)
				{
					LoadData(xpathDocument, dataReferencePath, configurationProperties.Version, fileFinder);
				}
			}
			catch (Exception e)
			{
				// The configuration ID is attached to the exception's Data, and a bare throw
				// rethrows it with its stack intact. NullReference, Xml and Argument exceptions
				// never reach here, because DeserializeCallouts catches them and shows a message
				// box.
				e.Data.Add(ConfigurationExceptionDataKey, configuration.ID);
				throw;
			}
		}

		/// <summary>
		/// Loads callout data from a translated metadata document
		/// </summary>
		/// <param name="calloutDataDocument"></param>
		/// <param name="dataReferencePath"></param>
		/// <param name="configurationVersion"></param>
		/// <param name="fileFinder"></param>
		private void LoadData(XPathDocument calloutDataDocument, string dataReferencePath, Version configurationVersion,
							  FileFinder fileFinder)
		{
			Precondition.ArgumentNotNull(calloutDataDocument, "calloutDataDocument");
			Precondition.ArgumentNotNull(configurationVersion, "configurationVersion");
			Precondition.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");

			// The hub is looked up with the key given to the constructor, so the events below go
			// to the subscribers of that hub.
			EventHub eventHub = EventHubController.Instance[EventHubKey];
			Invariant.ObjectNotNull(eventHub, "event hub is null");
			// Handling is suspended around deserialization, so the many callout changes made
			// during the load are bracketed by one suspend and resume pair.
			eventHub.Events[typeof(SuspendHandling)].Invoke(this, null);
			DeserializeCallouts(calloutDataDocument, dataReferencePath, configurationVersion, fileFinder);
			eventHub.Events[typeof(ResumeHandling)].Invoke(this, null);

			// Raised after loading. It carries the "callout" type, the manager's full callout
			// collection, the data reference path and the context.
			eventHub.Events[typeof(DataReferenceLoaded)].Invoke(this,
																new DataReferenceLoaded.Arguments(
																	new DataReferenceLoaded.Arguments.Values("callout",
																											 m_KnowledgeObjectContext.
																												 CalloutManager.
																												 Callouts,
																											 dataReferencePath,
																											 m_KnowledgeObjectContext)));
		}

		/// <summary>
		/// Retrieve callout id value from XML node.
		/// </summary>
		/// <param name="navigator">callout xml node.</param>
		/// <returns></returns>
		private static string ExtractCalloutId(XPathNavigator navigator)
		{
			Precondition.ArgumentNotNull(navigator, "navigator");

			// Empty when the attribute is missing. CreateCallout uses the id as the callout key
			// and for duplicate checks.
			return navigator.GetAttribute(XmlAttributeId, string.Empty);
		}

		private static string ExtractCalloutName(XPathNavigator navigator)
		{
			Precondition.ArgumentNotNull(navigator, "navigator");

			return navigator.GetAttribute(XmlAttributeName, string.Empty);
		}

		private static string ExtractCalloutAcknowledgeable(XPathNavigator navigator)
		{
			Precondition.ArgumentNotNull(navigator, "navigator");

			return navigator.GetAttribute(XmlAttributeIsAcknowledgeable, string.Empty);
		}

		private static string ExtractCalloutAcknowledgeText(XPathNavigator navigator)
		{
			Precondition.ArgumentNotNull(navigator, "navigator");

			// Attribute name given inline. A missing attribute yields an empty AcknowledgeText.
			return navigator.GetAttribute("acknowledgeText", string.Empty);
		}

		/// <summary>
		/// Extract the absolute location of the callout, if it is available
		/// </summary>
		/// <param name="navigator"></param>
		/// <returns></returns>
		private static Point? ExtractCalloutAbsoluteLocation(XPathNavigator navigator)
		{
			Precondition.ArgumentNotNull(navigator, "navigator");

			// Returns null unless both values are present and parse as Int32. For example, x "10"
			// with y "abc" gives null instead of an exception.
			String absoluteLocationXStr = navigator.GetAttribute(XmlAttributeAbsoluteLocationX, string.Empty);
			String absoluteLocationYStr = navigator.GetAttribute(XmlAttributeAbsoluteLocationY, string.Empty);

			Int32 absoluteLocationX, absoluteLocationY;
			if (String.IsNullOrEmpty(absoluteLocationXStr) || String.IsNullOrEmpty(absoluteLocationYStr) ||
				!Int32.TryParse(absoluteLocationXStr, out absoluteLocationX) ||
				!Int32.TryParse(absoluteLocationYStr, out absoluteLocationY))
				return null;

			return new Point(absoluteLocationX, absoluteLocationY);
		}

		private static Size ExtractCalloutSize(XPathNavigator navigator)
		{
			Precondition.ArgumentNotNull(navigator, "navigator");

			string widthStr = navigator.GetAttribute(XmlAttributeCalloutBoxSizeWidth, string.Empty);
			string heightStr = navigator.GetAttribute(XmlAttributeCalloutBoxSizeHeight, string.Empty);

			// Size.Empty when either dimension is missing. Non-numeric text makes int.Parse throw,
			// and DeserializeCallouts does not catch that, so it reaches LoadData.
			if (widthStr == null || widthStr == string.Empty || heightStr == null || heightStr == string.Empty)
			{
				return Size.Empty;
			}

			int width = int.Parse(widthStr);
			int height = int.Parse(heightStr);
			return new Size(width, height);
		}

		private static string ExtractCalloutText(XPathNavigator navigator)
		{
			Precondition.ArgumentNotNull(navigator, "navigator");

			return navigator.GetAttribute(XmlAttributeText, string.Empty);
		}

		private static bool ExtractCalloutVisibility(XPathNavigator navigator)
		{
			Precondition.ArgumentNotNull(navigator, "navigator");

			// The visibility attribute is required. An empty or non-boolean value makes
			// Boolean.Parse throw FormatException, which accepts "True" or "False" in any case.
			return Boolean.Parse(navigator.GetAttribute(XmlAttributeVisibility, string.Empty));
		}

		private static string ExtractCalloutImageName(XPathNavigator navigator)
		{
			Precondition.ArgumentNotNull(navigator, "navigator");

			return navigator.GetAttribute(XmlAttributeImageName, string.Empty);
		}

		/// <summary>
		/// If you pass version 1 metadata to version 2 knowledge object manager,
		/// the older callout with embedded images can still be loaded.
		/// </summary>
		/// <param name="navigator"></param>
		/// <returns></returns>
		private static Image ExtractCalloutEmbeddedImage(XPathNavigator navigator)
		{
			Precondition.ArgumentNotNull(navigator, "navigator");

			// An empty attribute decodes to a zero-length array, so a callout with neither
			// imageGuid nor image ends up with a null image.
			string imageBase64String = navigator.GetAttribute(XmlAttributeImage, string.Empty);
			byte[] imageByteArray = Convert.FromBase64String(imageBase64String);

			if (imageByteArray != null && imageByteArray.Length > 0)
			{
				using (MemoryStream stream = new MemoryStream(imageByteArray))
				{
					// Use SOAP Formatter to deserialize an image from MemoryStream
					SoapFormatter formatter = new SoapFormatter();
					// The binder decides every type named in the stream, so deserialization only
					// produces Image-derived objects.
					formatter.Binder = new EmbeddedImageBinder();
					// The deserialized object is cast to Image and returned while the memory
					// stream is still open.
					return (Image) formatter.Deserialize(stream);
				}
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Only allows image types to be created when deserializing embedded callout images.
		/// </summary>
		private sealed class EmbeddedImageBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				// Resolves the assembly-qualified name without throwing. An unresolvable type, or
				// one not assignable to Image, ends deserialization with a SerializationException.
				Type type = Type.GetType(typeName + ", " + assemblyName, false);
				if (type == null || !typeof(Image).IsAssignableFrom(type))
				{
					throw new SerializationException("Unexpected type in embedded callout image: " + typeName);
				}
				return type;
			}
		}

		private static Image ExtractCalloutImage(string imageName, Guid imageGuid, string imageFolderPath, FileFinder fileFinder)
		{
			// With no guid there is no external file, so the result is null.
			if (imageGuid == Guid.Empty)
			{
				return null;
			}
			if (imageFolderPath.StartsWith(DotSlash))
			{
				imageFolderPath = imageFolderPath.Remove(0, 2);
			}
			// Builds directory + lowercase guid + extension, following the version rules in
			// GetFullImagePath.
			string imagePath = GetFullImagePath(imageFolderPath, imageGuid, imageName, fileFinder.ConfigurationVersion);

			Image calloutImage = null;

			// The file is read if it exists in the folder. For web paths at or below the old
			// version threshold it is requested without the existence check, and a WebException
			// then yields null.
			if (fileFinder.Folder.IsFile(imagePath) ||
				(((fileFinder.IsWebPath) &&
				  (fileFinder.ConfigurationVersion <= new Version(Version3_2)))))
			{
				int streamSize = 0;
				try
				{
					using (Stream pngFileStream = fileFinder.GetStream(imagePath, ref streamSize))
					{
						// Only the clone is kept, because the stream is disposed when the using
						// block ends. Exceptions other than WebException propagate.
						calloutImage = Image.FromStream(pngFileStream).Clone() as Image;
					}
				}
				catch (WebException)
				{
					calloutImage = null;
				}
			}
			return calloutImage;
		}

		private static Guid ExtractCalloutImageGuid(XPathNavigator navigator)
		{
			Precondition.ArgumentNotNull(navigator, "navigator");

			string imageGuidBase64String = navigator.GetAttribute(XmlAttributeImageGuid, string.Empty);
			// An empty attribute decodes to zero bytes and gives Guid.Empty. Any other length but
			// 16 makes the Guid constructor throw ArgumentException, which DeserializeCallouts
			// catches.
			byte[] guidByteArray = Convert.FromBase64String(imageGuidBase64String);
			if (guidByteArray == null || guidByteArray.Length == 0)
			{
				return Guid.Empty;
			}
			else
			{
				return new Guid(guidByteArray);
			}
		}

		/// <summary>
		/// Extracts the CalloutImageAlignment enumeration.
		/// </summary>
		/// <param name="navigator">The navigator.</param>
		/// <returns></returns>
		private static ContentAlignment ExtractCalloutImageAlignment(XPathNavigator navigator)
		{
			Precondition.ArgumentNotNull(navigator, "navigator");

			string imageAlignmentString = navigator.GetAttribute(XmlAttributeImageAlignment, string.Empty);

			// A missing alignment defaults to MiddleCenter.
			if (imageAlignmentString.Equals(string.Empty))
			{
				return ContentAlignment.MiddleCenter;
			}
			else
			{
				// Enum.Parse needs a ContentAlignment member name such as "TopLeft" or a numeric
				// value. An unknown name throws ArgumentException.
				return ((ContentAlignment) Enum.Parse(typeof (ContentAlignment), imageAlignmentString));
			}
		}

		/// <summary>
		/// Extracts the target point.
		/// </summary>
		/// <param name="navigator">The navigator.</param>
		/// <returns></returns>
		private static IPoint3D ExtractCalloutTargetPoint(XPathNavigator navigator)
		{
			Precondition.ArgumentNotNull(navigator, "navigator");

			string targetVoxelXString = navigator.GetAttribute(XmlAttributeTargetVoxelX, string.Empty);
			string targetVoxelYString = navigator.GetAttribute(XmlAttributeTargetVoxelY, string.Empty);
			string targetVoxelZString = navigator.GetAttribute(XmlAttributeTargetVoxelZ, string.Empty);

			// All three coordinates must be present, or there is no target point. CreateCallout
			// only calls this when a target node was found.
			if (targetVoxelXString == null || targetVoxelXString == string.Empty || targetVoxelYString == null ||
				targetVoxelYString == string.Empty || targetVoxelZString == null || targetVoxelZString == string.Empty)
			{
				return null;
			}

			double targetVoxelX = Double.Parse(targetVoxelXString);
			double targetVoxelY = Double.Parse(targetVoxelYString);
			double targetVoxelZ = Double.Parse(targetVoxelZString);

			// The point is created through the N3D primitives factory from the three parsed
			// doubles.
			return N3DFactory.PrimitivesFactory.CreatePoint3D(targetVoxelX, targetVoxelY, targetVoxelZ);
		}

		private static Point ExtractCalloutCentreOffset(XPathNavigator navigator)
		{
			Precondition.ArgumentNotNull(navigator, "navigator");

			string calloutBoxCentreOffsetXString = navigator.GetAttribute(XmlAttributeCalloutBoxCentreOffsetX, string.Empty);
			string calloutBoxCentreOffsetYString = navigator.GetAttribute(XmlAttributeCalloutBoxCentreOffsetY, string.Empty);
			if (calloutBoxCentreOffsetXString == null || calloutBoxCentreOffsetXString == string.Empty ||
				calloutBoxCentreOffsetYString == null || calloutBoxCentreOffsetYString == string.Empty)
			{
				// Point.Empty, that is (0,0), when either offset coordinate is missing.
				return Point.Empty;
			}

			int calloutBoxCentreOffsetX = int.Parse(calloutBoxCentreOffsetXString);
			int calloutBoxCentreOffsetY = int.Parse(calloutBoxCentreOffsetYString);
			return new Point(calloutBoxCentreOffsetX, calloutBoxCentreOffsetY);
		}

		private static IHierarchyNode ExtractCalloutNode(XPathNavigator navigator, IHierarchyNodeCollection allNodes)
		{
			Precondition.ArgumentNotNull(navigator, "navigator");
			Precondition.ArgumentNotNull(allNodes, "allNodes");

			string nodeId = ExtractCalloutNodeId(navigator);
			// A missing target node id returns null, which CreateCallout turns into the hierarchy
			// root.
			if ((nodeId == null) || (nodeId == string.Empty))
				return null;

			// The id must exist in the collected nodes, or the invariant check fails.
			IHierarchyNode node = allNodes.GetByKey(nodeId);
			Invariant.ObjectNotNull(node, "node");

			return node;
		}

		private static string ExtractCalloutNodeId(XPathNavigator navigator)
		{
			Precondition.ArgumentNotNull(navigator, "navigator");

			return navigator.GetAttribute(XmlAttributeTargetNodeId, string.Empty);
		}

		private static bool ExtractIsFixedStatus(XPathNavigator navigator)
		{
			Precondition.ArgumentNotNull(navigator, "navigator");

			// XmlConvert accepts "true", "false", "1" or "0". An empty value throws
			// FormatException, so anchored callouts must carry IsFixed.
			return XmlConvert.ToBoolean(navigator.GetAttribute(XmlAttributeIsFixed, String.Empty));
		}

		private static string ExtractCalloutStyleID(XPathNavigator navigator)
		{
			Precondition.ArgumentNotNull(navigator, "navigator");

			return navigator.GetAttribute(XmlAttributeCalloutStyleID, String.Empty);
		}

		/// <summary>
		/// Builds one callout from its XML element. It resolves the target node and part, has
		/// CalloutManager create the callout, then sets style, text, visibility, image, line style,
		/// position and hotspots in that order.
		/// </summary>
		private void CreateCallout(XPathNavigator navigator, FileFinder fileFinder, string calloutDataPath, IHierarchyNodeCollection allNodes, IDictionary<Guid, ILink> hotspotIdToLink)
		{
			Precondition.ArgumentNotNull(navigator, "navigator");
			Invariant.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
			Precondition.ArgumentNotNull(hotspotIdToLink, "hotspotIdToLink");

			#region Exclude Nodes
			string nodeId = ExtractCalloutNodeId(navigator);
			// Callouts that target an excluded node are skipped entirely, including their
			// hotspots.
			if (nodeId != string.Empty && m_KnowledgeObjectContext.ActiveConfiguration.ExcludedNodesManager.IsNodeExcluded(nodeId))
				return;
			#endregion

			string id = ExtractCalloutId(navigator);
			string name = ExtractCalloutName(navigator);
			// The manager was cleared before the loop, so this only catches repeated ids within
			// the document. The first occurrence wins, and later ones are ignored.
			if (m_KnowledgeObjectContext.CalloutManager.Callouts.Contains(id))
			{
				return;
			}

			Size size = ExtractCalloutSize(navigator);
			IHierarchyNode node = ExtractCalloutNode(navigator, allNodes);
			Point offset = ExtractCalloutCentreOffset(navigator);
			IPoint3D targetPoint = null;
			IPart channel = null;
			// Callouts with no target node hang off the hierarchy root, with a null target point
			// and no part.
			if (node == null)
			{
				node = m_CurrentConfiguration.HierarchyDataManager.HierarchyRoot;
			}
			else
			{
				string partId = navigator.GetAttribute(XmlAttributeLayerId, string.Empty);
				// For old versions, a non-branch node's ID overrides the stored part id. For
				// example, node "N7" with partId "P2" looks up part "N7".
				if (fileFinder.ConfigurationVersion <= new Version(Version3_2) &&
					(!(node is HierarchyBranchNode) && partId != node.ID))
				{
					partId = node.ID;
				}
                channel = m_KnowledgeObjectContext.PartManager.GetPart(partId);
				targetPoint = ExtractCalloutTargetPoint(navigator);
				if (node is HierarchyBranchNode)
				{  // Pre version 4.0, BranchNode may be a target node, not ChannelNode.
					// Voxels of callout in Lux and Lux+ are initialized by bounding box of
					// a channel. Before saving version 3.1 metadata, voxels of callout in 
					// Lux+ are changed to be those relative to the node. When it is being
					// loaded and saved by Lux version that supports version 4.0 metadata, 
					// the voxels should be restored to the original values in order to make
					// Lux+ work.
					IPointInt3D channelMinPoint = node.BoundingBox.MinPoint;
					// The target point is shifted by the difference between the part's and the
					// node's minimum corners. With node min (0,0,0), part min (10,20,5) and target
					// (15,25,10), the result is (5,5,5).
					IPointInt3D minPoint = channel.BoundingBox.MinPoint;
					int diffX = minPoint.X - channelMinPoint.X;
					int diffY = minPoint.Y - channelMinPoint.Y;
					int diffZ = minPoint.Z - channelMinPoint.Z;
					targetPoint.Set(targetPoint.X - diffX, targetPoint.Y - diffY, targetPoint.Z - diffZ);
					// Version 3.1 callout is a channel callout. We should let it have the one-to-one
					// map of a node and a channel.
					node = channel.AssociatedHierarchyNode;
				}
			}

			// CreateNewCallout takes the canvas as a Control, so a canvas of any other type fails
			// here.
			Invariant.Check(m_KnowledgeObjectContext.RenderCanvas is Control,
							"Render canvas is not Control");

			m_KnowledgeObjectContext.CalloutManager.CreateNewCallout(
				m_KnowledgeObjectContext.RenderCanvas as Control, node, targetPoint, size, offset, id, name, channel);

			// The callout is fetched back by id, which is why duplicate ids were rejected earlier.
			ICallout newCallout = m_KnowledgeObjectContext.CalloutManager.GetCallout(id);

			// Extract callout style which will override the overall color scheme
			ExtractCalloutDecorations(navigator, newCallout);

			Invariant.ObjectNotNull(newCallout, "newCallout");

			// Extract Callout textmargin
			newCallout.TextMargin = ExtractCalloutTextMargin(navigator);

			string isAcknowledgeableString = ExtractCalloutAcknowledgeable(navigator);
			// Acknowledgeability is changed only when the attribute is present. XmlConvert rules
			// apply to its value.
			if (isAcknowledgeableString.Length > 0)
			{
				newCallout.IsAcknowledgeable = XmlConvert.ToBoolean(isAcknowledgeableString);
			}

			newCallout.AcknowledgeText = ExtractCalloutAcknowledgeText(navigator);

			// Extract styling of controls
			string calloutTextString = ExtractCalloutText(navigator);
			if (calloutTextString.Equals(String.Empty))
			{
				newCallout.Text = String.Empty;
			}
			else
			{
				// If it is Rtf formated text, set Rtf else set Text
				try
				{
					// Any exception from assigning RtfText is treated as meaning the text is
					// plain, and the catch block falls back to Text.
					newCallout.RtfText = calloutTextString;
				}
				catch (Exception inner)
				{
					// Setting to RtfText failed, so set callout's Text
					newCallout.RtfText = String.Empty;
					newCallout.Text = calloutTextString;

					// Need to resize callout depending on what is contained
					// First try to retrieve the DPI currently set
					float rowNumberDPI = (newCallout.Control.CreateGraphics()).DpiY;

					// Convert the Callout Row height to the current DPI
					double heightOfCharacters = DefaultHeightOfCharacters * (rowNumberDPI / DefaultDPI);

					// Grow the height of the callout depending on how many rows there are
					int linesOfText = newCallout.CalloutBox.GetNumberOfLines();
					double TextHeight = linesOfText * heightOfCharacters;
					// Counts newline-separated lines. Widening cannot bring the wrapped line count
					// below this number, so the loop stops there.
					int explicitLinesOfText = calloutTextString.Split('\n').Length;

					// Increase the size of the callout while widening can still reduce the line count
					while (newCallout.CalloutBox.AbsoluteCustomRectangle.Height < TextHeight && linesOfText > explicitLinesOfText)
					{
						// Each pass moves the location one pixel left after resizing, so widening
						// also extends the box to the left.
						newCallout.CalloutBox.ResizeDrawing(new Point(2, 0));
						// We want to grow from the left side
						newCallout.CalloutBox.AbsoluteCustomLocation = new Point(
							newCallout.CalloutBox.AbsoluteCustomLocation.X - 1,
							newCallout.CalloutBox.AbsoluteCustomLocation.Y);
						// Test to see if the callout is now big enough
						linesOfText = newCallout.CalloutBox.GetNumberOfLines();
						TextHeight = linesOfText * heightOfCharacters;
					}
				}
			}

			// Visibility is read after the text, so the text sizing above runs before IsVisible is
			// set.
			newCallout.IsVisible = ExtractCalloutVisibility(navigator);

			// Extract Callout Image name and image
			Guid calloutImageGuid = ExtractCalloutImageGuid(navigator);
			string imageName = ExtractCalloutImageName(navigator);

			// after ver 4.0, image name contains file extension.
			if (imageName == null)
				imageName = string.Empty;
			else if (fileFinder.ConfigurationVersion <= Version4_0 && !imageName.ToLower().EndsWith(PngExtension) && !imageName.Equals(string.Empty))
				imageName += PngExtension;

			Image calloutImage = null;
			// An empty guid means any image is embedded in the XML, and SetImage may receive null
			// when there is none.
			if (calloutImageGuid == Guid.Empty)
			{
				// Embedded image (for backwards compatibility)
				calloutImage = ExtractCalloutEmbeddedImage(navigator);

				// Set the source image for the callout, load it when all data is loaded
				// This is done seperately so the overall loading time is not affected by the Image Loading times
				newCallout.SetImage(calloutImage, imageName);
			}
			else
			{
				// Get the Callout image folder
				string calloutImageFolderPath = CalloutDataManager.CalloutXmlPathToImageDirectory(calloutDataPath);

				// External image
				if (!m_DelayExternalImageLoad)
				{
					calloutImage = ExtractCalloutImage(imageName, calloutImageGuid, calloutImageFolderPath, fileFinder);
					newCallout.SetImage(calloutImage, imageName);
				}
				else
				{
					// Add this to the list for loading later, when the main data load event is finished
					m_ExternalCalloutImages.Add(new CalloutImageData(
						newCallout, imageName, GetFullImagePath(calloutImageFolderPath, calloutImageGuid, imageName, fileFinder.ConfigurationVersion)));
				}
				// Set the guid of the image so it can be written out on exit
				newCallout.ImageGuid = calloutImageGuid;
			}
			// Set the Image Alignment
			newCallout.ImageAlignment = ExtractCalloutImageAlignment(navigator);

			// Don't set the centre position here... href links need it first, as it forces a redraw
			// Since all other values need to be loaded first, set the value in the Callout.AddHref and
			// Callout.Visible_Changed functions

			// Floating callouts don't possess connecting lines
			if (!newCallout.IsFloatingCallout)
			{
				// Fixed state and connector line style apply only to anchored callouts.
				newCallout.SetIsFixed(ExtractIsFixedStatus(navigator), false);
				ExtractConnectorLineStyle(navigator, newCallout);
			}

			// The style ID is stored as read. An empty string means the attribute was absent.
			newCallout.CalloutStyleID = ExtractCalloutStyleID(navigator);

			Point? absoluteCalloutLocation = ExtractCalloutAbsoluteLocation(navigator);
			// An absolute location overrides the offset-based placement only when both coordinates
			// parsed. The position is then recomputed.
			if (absoluteCalloutLocation != null)
			{
				newCallout.SetCalloutBoxAbsoluteCustomLocation(absoluteCalloutLocation.Value);
				newCallout.UpdateCalloutPosition(true);
			}
			

			// Extract hotspots from xml file format
			ExtractCalloutHotspots(navigator, newCallout, hotspotIdToLink);
		}

		/// <summary>
		/// Replaces all callouts in the manager with those in the document. Anchored callouts are
		/// processed before floating ones.
		/// </summary>
		private void DeserializeCallouts(XPathDocument calloutDataDocument, string calloutDataLocation, Version versionToBeLoaded, FileFinder fileFinder)
		{
			Precondition.ArgumentNotNull(calloutDataDocument, "calloutDataDocument");
			Precondition.ArgumentNotNull(versionToBeLoaded, "versionToBeLoaded");
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");
			Precondition.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");

			Control canvas = m_KnowledgeObjectContext.RenderCanvas as Control;
			Invariant.ObjectNotNull(canvas, "canvas");

			// Prepared by the callout manager, this map must hold a link for every hotspot id in
			// the document, or FindLinkByHotspotID fails its precondition.
			IDictionary<Guid, ILink> hotspotIdToLink = m_KnowledgeObjectContext.CalloutManager.HotspotLinkInitializationData;
			Invariant.ObjectNotNull(hotspotIdToLink, "hotspotIdToLink");

			try
			{
				// ensure any existing callouts are deleted
				m_KnowledgeObjectContext.CalloutManager.Clear();
				canvas.Invalidate();
				// Layout is suspended while callouts are added. The finally block resumes it and
				// repaints, even after an error.
				canvas.SuspendLayout();

				XPathNavigator navigator = calloutDataDocument.CreateNavigator();
				// Only the first AnchoredCallouts element is used, because the iterator is
				// advanced once; each of its AnchoredCallout children becomes a callout.
				XPathNodeIterator calloutsIterator = XPathCache.Select(XpathChildString + XmlTagCallouts + "/" + CalloutNamespacePrefix + ":" + XmlTagAnchoredCallouts, navigator, NamespaceManager);
				// All hierarchy nodes except the root are collected once and shared by every
				// CreateCallout call for id lookups.
				IHierarchyNodeCollection allNodes =
					m_CurrentConfiguration.HierarchyDataManager.HierarchyRoot.Collect(
						!NodeCollector.Selector.Root);

				// create and append callout objects from child nodes
				if (calloutsIterator.MoveNext())
				{
					XPathNodeIterator calloutsChildIterator = XPathCache.Select(XpathChildString + XmlTagAnchoredCallout, calloutsIterator.Current, NamespaceManager);
					while (calloutsChildIterator.MoveNext())
					{
						CreateCallout(calloutsChildIterator.Current, fileFinder, calloutDataLocation, allNodes, hotspotIdToLink);
					}
				}
				// Floating callouts follow anchored ones. An id used in both lists keeps the
				// anchored callout.
				XPathNodeIterator floatingCalloutsIterator = XPathCache.Select(XpathChildString + XmlTagCallouts + "/" + CalloutNamespacePrefix + ":" + XmlTagFloatingCallouts, navigator, NamespaceManager);

				// create and append floating callout objects from child nodes
				if (floatingCalloutsIterator.MoveNext())
				{
					XPathNodeIterator floatingCalloutsChildIterator = XPathCache.Select(XpathChildString + XmlTagFloatingCallout, floatingCalloutsIterator.Current, NamespaceManager);
					while (floatingCalloutsChildIterator.MoveNext())
					{
						CreateCallout(floatingCalloutsChildIterator.Current, fileFinder, calloutDataLocation, allNodes, hotspotIdToLink);
					}
				}
			}
			catch (NullReferenceException ex)
			{
				// These three exception types end the load with a message box instead of
				// propagating. Callouts created before the failure stay in the manager.
				ShowMessageBox("CalloutDataLoader.LoadData: " + ex.Message);
			}
			catch (XmlException ex)
			{
				ShowMessageBox("CalloutDataLoader.LoadData: " + ex.Message);
			}
			catch (ArgumentException ex)
			{
				ShowMessageBox("CalloutDataLoader.LoadData: " + ex.Message);
			}
			finally
			{
				// allow layout and repainting to occur.

				canvas.ResumeLayout();
				// Repaints after layout resumes, so the canvas shows the callouts that were
				// loaded.
				canvas.Invalidate();
			}
		}

		private void ShowMessageBox(string text)
		{
			// Uses the application's product name as the caption and a single OK button.
			MessageBox.Show(text, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// Extracts the hotspots.
		/// </summary>
		/// <param name="navigator">The navigator.</param>
		/// <param name="newCallout">The new callout.</param>
		/// <param name="hotspotIdToLink">A dictionary containing the hotspots-to-links mappings</param>
		private void ExtractCalloutHotspots(XPathNavigator navigator, ICallout newCallout, IDictionary<Guid, ILink> hotspotIdToLink)
		{
			Precondition.ArgumentNotNull(navigator, "ExtractCalloutHotspots.navigator");
			Precondition.ArgumentNotNull(newCallout, "ExtractCalloutHotspots.newCallout");

			// Only the first Hotspots child of the callout element is read.
			XPathNodeIterator hotspotsIterator = navigator.Select(XpathHotspotsString, NamespaceManager);
			List<IHotspot> hotspotList = new List<IHotspot>();
			// Assigned before any checks, so a callout without a Hotspots element ends up with an
			// empty list rather than keeping old hotspots.
			newCallout.Hotspots = hotspotList;

			// Don't need hotspot list to be populated
			// it will default to empty

			if (!hotspotsIterator.MoveNext())
			{
				return;
			}

			// Populate the hotspot list

			XPathNavigator hotspotsNavigator = hotspotsIterator.Current;
			XPathNodeIterator hotspotIterator = hotspotsNavigator.Select(XpathHotspotString, NamespaceManager);
			
			while (hotspotIterator.MoveNext())
			{
				XPathNavigator hotspotNavigator = hotspotIterator.Current;
				
				// Throws through Precondition or Invariant when a hotspot has a bad id, type or
				// rectangle, or when it has no link in the map.
				Hotspot hotspot = ExtractCalloutHotspot(hotspotNavigator, hotspotIdToLink);
				// The hotspot isn't fully initialized yet.  Manually set the link's
				// hotspot reference to the newly created hotspot.  This would
				// potentially be set in the constructor if we're not using the "Lazy"
				// creation policy.  The post step of initialization will then set the
				// Link.Object to point at the newly revived hotspot.
				hotspot.Link.Hotspot = hotspot;
				hotspotList.Add(hotspot);
			}
			newCallout.Hotspots = hotspotList;
		}

		/// <summary>
		/// Extracts the hotspot.
		/// </summary>
		/// <param name="hotspotNavigator">The hotspot navigator.</param>
		/// <param name="hotspotIdToLink">A dictionary containing the hotspots-to-links mappings</param>
		/// <returns>A fully populated, but NOT initialized hotspot</returns>
		private Hotspot ExtractCalloutHotspot(XPathNavigator hotspotNavigator, IDictionary<Guid, ILink> hotspotIdToLink)
		{
			// The id is required and must be in a Guid string format, or the Guid constructor
			// throws.
			string idString = hotspotNavigator.GetAttribute(XmlAttributeHotspotId, string.Empty);
			Precondition.Check(!string.IsNullOrEmpty(idString), "Hotspot id does not exist");
			Guid hotspotID = new Guid(idString);

			string hotspotTypeString = hotspotNavigator.GetAttribute(XmlAttributeHotspotType, string.Empty);
			// Enum.IsDefined with a string matches member names exactly and case-sensitively. Only
			// Rectangular passes the invariant below.
			Precondition.Check(Enum.IsDefined(typeof(HotspotType),hotspotTypeString), "Invalid HotspotType from XML.");
			HotspotType hotspotType = (HotspotType)Enum.Parse(typeof(HotspotType), hotspotTypeString);
			Invariant.Check(hotspotType == HotspotType.Rectangular, "Unknown HotspotType");

			Color? borderColor = null;
			string borderColorString = hotspotNavigator.GetAttribute(XmlAttributeHotspotBorderColor, string.Empty);
			if (borderColorString != string.Empty)
			{
				// The border color is a signed ARGB integer. For example, "-16777216" is
				// 0xFF000000, which is opaque black.
				int borderColorInt = XmlConvert.ToInt32(borderColorString);
				borderColor = Color.FromArgb(borderColorInt);
			}

			string tooltip = hotspotNavigator.GetAttribute(XmlAttributeHotspotTooltip, string.Empty);

			int borderLineWidth = DefaultBorderLineWidth;
			string borderLineWidthString = hotspotNavigator.GetAttribute(XmlAttributeHotspotBorderLineWidth, string.Empty);
			if (borderLineWidthString != string.Empty)
			{
				int lineWidth = XmlConvert.ToInt32(borderLineWidthString);
				borderLineWidth = lineWidth;
			}

			// Solid is the default dash style. A present value must name an OutlineDashStyle
			// member exactly.
			OutlineDashStyle borderLineStyle = OutlineDashStyle.Solid;
			string dashStyleString = hotspotNavigator.GetAttribute(XmlAttributeHotspotBorderLineStyle, string.Empty);
			if (dashStyleString != string.Empty)
			{
				Precondition.Check(Enum.IsDefined(typeof(OutlineDashStyle), dashStyleString), "Invalid Dash Style Type from XML.");
				OutlineDashStyle existingDashStyle = (OutlineDashStyle)Enum.Parse(typeof(OutlineDashStyle), dashStyleString);
				borderLineStyle = existingDashStyle;
			}
			
			// Rotation defaults to 0 and is parsed with XmlConvert, so it uses invariant number
			// syntax.
			double rotation = 0;
			string rotationString = hotspotNavigator.GetAttribute(XmlAttributeHotspotRotation, string.Empty);
			if (rotationString != string.Empty)
			{
				double parsedRotation = XmlConvert.ToDouble(rotationString);
				rotation = parsedRotation;
			}

			Rectangle rect = Rectangle.Empty;
			string rectangleString = hotspotNavigator.GetAttribute(XmlAttributeHotspotRectangle, string.Empty);
			Invariant.Check(!string.IsNullOrEmpty(rectangleString), "Invalid hotspot rectangle");
			
			// The rectangle is "x,y,width,height" with exactly four parts. For example,
			// "10,20,100,50" is a 100 by 50 rectangle at (10,20).
			string[] dims = rectangleString.Split(',');
			Invariant.Check(dims.Length == 4, "Incorrect number of rectangular values parsed - expected 4, got " + dims.Length);
			
			rect.X = Int32.Parse(dims[0]);
			rect.Y = Int32.Parse(dims[1]);
			rect.Width = Int32.Parse(dims[2]);
			rect.Height = Int32.Parse(dims[3]);

			// Returned with its link attached but not yet initialized. The caller sets the link's
			// back-reference to this hotspot.
			return new RectangularHotspot(hotspotID)
			{
				Rectangle = rect,
				BorderColor = borderColor,
				Tooltip = tooltip,
				BorderLineWidth = borderLineWidth,
				BorderLineStyle = borderLineStyle,
				Rotation = rotation,
				Link = FindLinkByHotspotID(hotspotID, hotspotIdToLink)
			};
		}

		private ILink FindLinkByHotspotID(Guid id, IDictionary<Guid, ILink> hotspotIdToLink)
		{
			// Every hotspot id must be a key in the map. A missing id fails this precondition
			// instead of throwing KeyNotFoundException.
			Precondition.Check(hotspotIdToLink.ContainsKey(id), "!hotspotIdToLink.ContainsKey(id)");
			return hotspotIdToLink[id];
		}

		/// <summary>
		/// Extracts the callout decorations.
		/// </summary>
		/// <param name="navigator">The navigator.</param>
		/// <param name="newCallout">The new callout.</param>
		private void ExtractCalloutDecorations(XPathNavigator navigator, ICallout newCallout)
		{
			// Each of the three attributes is optional. Colors are signed ARGB integers passed to
			// Color.FromArgb.
			Precondition.ArgumentNotNull(navigator, "ExtractCalloutDecorations.navigator");
			Precondition.ArgumentNotNull(newCallout, "ExtractCalloutDecorations.newCallout");

			string backgroundColour = navigator.GetAttribute(XmlAttributeBackgroundColor, string.Empty);

			if (backgroundColour != string.Empty)
			{
				int existingColor = XmlConvert.ToInt32(backgroundColour);
				newCallout.BackgroundColor = Color.FromArgb(existingColor);
			}

			string borderColour = navigator.GetAttribute(XmlAttributeBorderColor, string.Empty);

			if (borderColour != string.Empty)
			{
				int existingColor = XmlConvert.ToInt32(borderColour);
				newCallout.BorderColor = Color.FromArgb(existingColor);
			}

			string borderWidth = navigator.GetAttribute(XmlAttributeBorderWidth, string.Empty);

			if (borderWidth != string.Empty)
			{
				int existingWidth = XmlConvert.ToInt32(borderWidth);
				newCallout.BorderWidth = existingWidth;
			}
		}

		private Padding ExtractCalloutTextMargin(XPathNavigator navigator)
		{
			// Parses the margin as "left,top,right,bottom", for example "4,2,4,2".
			string calloutMargin = navigator.GetAttribute(XmlAttributeTextMargin, string.Empty);
			if (calloutMargin == string.Empty)
			{
				return Padding.Empty;
			}

			Padding margin = Padding.Empty;
			try
			{
				// Fewer than four values throw inside the try and give Padding.Empty, so "1,2,3"
				// yields Empty. Extra values are ignored, so "1,2,3,4,5" gives (1,2,3,4).
				string[] marginValues = calloutMargin.Split(',');
				margin.Left = int.Parse(marginValues[0]);
				margin.Top = int.Parse(marginValues[1]);
				margin.Right = int.Parse(marginValues[2]);
				margin.Bottom = int.Parse(marginValues[3]);
			}
			catch (Exception)
			{
				return Padding.Empty;
			}
			return margin;
		}

		/// <summary>
		/// Extracts the connector line style.
		/// </summary>
		/// <param name="navigator">The navigator.</param>
		/// <param name="newCallout">The new callout.</param>
		private void ExtractConnectorLineStyle(XPathNavigator navigator, ICallout newCallout)
		{
			// Sets only the line properties whose attributes are present. CreateCallout calls this
			// for anchored callouts alone.
			Precondition.ArgumentNotNull(navigator, "ExtractConnectorLineStyle.navigator");
			Precondition.ArgumentNotNull(newCallout, "ExtractConnectorLineStyle.newCallout");

			string lineColour = navigator.GetAttribute(XmlAttributeLineColor, string.Empty);

			if (lineColour != string.Empty)
			{
				int existingColor = XmlConvert.ToInt32(lineColour);
				newCallout.LineColor = Color.FromArgb(existingColor);
			}

			string lineWidth = navigator.GetAttribute(XmlAttributeLineWidth, string.Empty);

			if (lineWidth != string.Empty)
			{
				int existingWidth = XmlConvert.ToInt32(lineWidth);
				newCallout.LineWidth = existingWidth;
			}

			string dashStyleString = navigator.GetAttribute(XmlAttributeLineDashStyle, string.Empty);
			if (dashStyleString != string.Empty)
			{
				// The dash style must be an exact OutlineDashStyle member name, as for hotspot
				// borders.
				Precondition.Check(Enum.IsDefined(typeof(OutlineDashStyle), dashStyleString), "Invalid Dash Style Type from XML.");
				OutlineDashStyle existingDashStyle = (OutlineDashStyle)Enum.Parse(typeof(OutlineDashStyle), dashStyleString);
				newCallout.LineDashStyle = existingDashStyle;
			}
		}

		/// <summary>
		/// When external resource loading is delayed and images are loaded later.
		/// </summary>
		public ArrayList DelayedExternalImages
		{
			// Returns the live list rather than a copy. The next public LoadData clears it.
			get { return m_ExternalCalloutImages; }
		}

		private static string GetFullImagePath(string imageDirectory, Guid imageGuid, string imageName, Version metadataVersion)
		{
			// The guid check never fails, because a Guid value is boxed and cannot be null.
			Precondition.ArgumentNotNull(imageDirectory, "imageDirectory");
			Precondition.ArgumentNotNull(imageGuid, "imageGuid");
			Precondition.ArgumentNotNull(imageName, "imageName");

			// Directory, lowercase guid and extension are joined with no separator, so the
			// directory must end with one. For example, "img\" with "photo.jpg" at version 4.1
			// gives "img\<guid>.jpg". At 4.0 or below, or with an empty name, the extension is
			// ".png".
			return imageDirectory + imageGuid.ToString().ToLower() + ((imageName != string.Empty && metadataVersion > Version4_0) ? Path.GetExtension(imageName) : PngExtension);
		}
	}
}
