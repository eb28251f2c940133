using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Globalization;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.Framework.ObjectManagement.LinkManagement
{
	/// <summary>
	/// The saver/checker of links
	/// </summary>
	public class LinkDataSaver : BaseDataSaver
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LinkDataSaver"/> class.
		/// </summary>
		/// <param name="tag">The tag.</param>
		/// <param name="context">The context.</param>
		public LinkDataSaver(
			object tag, 
			KnowledgeObjectContext context) : 
			base(tag, context)
		{
		}

		/// <summary>
		/// Every element is created with this prefix and URI. Attributes are created with an empty
		/// namespace, so they stay unqualified.
		/// </summary>
		private static readonly string LinkNamespacePrefix = "links";
		private static readonly string LinkNamespaceUri = 
			"urn:rallalia:pkm:links";
		private static readonly string AnimationLengthFormat = 
			"0.0";
	 
		#region Implementation of Public Interface

		/// <summary>
		/// Saves data to the specified data stream.
		/// </summary>
		/// <param name="dataStream">The data stream.</param>
		public void SaveData(Stream dataStream)
		{
			// The root element is attached to the document inside BuildMetadata, not here.
			// SaveData depends on BuildMetadata running before Save.
			XmlDocument sourceDocument = new XmlDocument();
			XmlElement documentRoot = sourceDocument.CreateElement(
				LinkNamespacePrefix, "Links", LinkNamespaceUri);

			// BuildMetadata runs first so that <metadata> is the first child of the root and every
			// <Link> element follows it.
			BuildMetadata(sourceDocument, documentRoot);
			BuildLinksDocument(sourceDocument, documentRoot);

			sourceDocument.Save(dataStream);
		}

		#endregion

		/// <summary>
		/// Gets the transformation information needed to transfrom link
		/// file.
		/// </summary>
		/// <param name="version">The version to transform to.</param>
		/// <param name="dataReferenceType">Type of the data reference.</param>
		/// <param name="schemaLocations">The schema locations.</param>
		/// <param name="transforms">
		/// 	Each item of this collection must be a collection with the 
		/// following components:
		/// 	<list type="table">
		/// 		<item>
		/// 			<term>
		/// 				0
		/// 			</term>
		/// 			<description>
		/// 				The version this tranform transforms to.
		/// 			</description>
		/// 		</item>
		/// 		<item>
		/// 			<term>
		/// 				1
		/// 			</term>
		/// 			<description>
		/// 				The uri to the tranform.
		/// 			</description>
		/// 		</item>
		/// 		<item>
		/// 			<term>
		/// 				2
		/// 			</term>
		/// 			<description>
		/// 				The local path to the transform, may be null or empty.
		/// 			</description>
		/// 		</item>
		/// 	</list>	
		/// </param>
		override protected void GetTransformationInformation(Version version,
			out string dataReferenceType,
			out System.Collections.Specialized.StringCollection schemaLocations,
			out ArrayList transforms)
		{
			// These outputs tell the base class which kind of data this is, which schema applies,
			// and how to transform the file to the requested version.
			dataReferenceType = "link";
			schemaLocations = new System.Collections.Specialized.StringCollection();
			schemaLocations.Add(LinkDataManager.SchemaLocation);
			transforms = LinkDataManager.PrepareTransformCollections(version);
		}

		/// <summary>
		/// Creates the XML node for an HTML link.
		/// </summary>
		/// <param name="link">The link.</param>
		/// <param name="linkDocument">The XmlDocument to which the nodes are
		/// to be addded.</param>
		/// <returns></returns>
		private XmlElement CreateHtmlLinkNode(
			HtmlLink link,
			XmlDocument linkDocument)
		{
			XmlElement linkNode = CreateLinkNode(link, linkDocument);

			//Build <UseAbsolutePath/> element.
			XmlElement aplNode = linkDocument.CreateElement(
				LinkNamespacePrefix, "UseAbsolutePath", LinkNamespaceUri);

			// An empty prefix and an empty namespace give an unqualified "value" attribute on a
			// namespaced element.
			XmlAttribute apvNode = linkDocument.CreateAttribute(string.Empty, "value", string.Empty);
			// bool.ToString gives "True" or "False". Lowercasing gives "true" or "false".
			apvNode.Value = link.UseAbsolutePath.ToString().ToLower();
			aplNode.Attributes.Append(apvNode);
			linkNode.AppendChild(aplNode);

			//Build <Target/> element.
			XmlElement targetNode = 
				linkDocument.CreateElement(LinkNamespacePrefix, "Target", LinkNamespaceUri);
			XmlAttribute targetValueNode = linkDocument.CreateAttribute(string.Empty, "value", string.Empty);
			targetValueNode.Value = link.Target;
			targetNode.Attributes.Append(targetValueNode);
			linkNode.AppendChild(targetNode);

			return linkNode;
		}

		/// <summary>
		/// Creates the XML node for an other link.
		/// </summary>
		/// <param name="link">The link.</param>
		/// <param name="linkDocument">The XmlDocument to which the nodes are
		/// to be addded.</param>
		/// <returns></returns>
		private XmlElement CreateOtherLinkNode(
			OtherLink link,
			XmlDocument linkDocument)
		{
			XmlElement linkNode = CreateLinkNode(link, linkDocument);

			//Build <UseAbsolutePath/> element.
			XmlElement aplNode = linkDocument.CreateElement(
				LinkNamespacePrefix, "UseAbsolutePath", LinkNamespaceUri);

			XmlAttribute apvNode = linkDocument.CreateAttribute(string.Empty, "value", string.Empty);
			apvNode.Value = link.UseAbsolutePath.ToString().ToLower();
			aplNode.Attributes.Append(apvNode);
			linkNode.AppendChild(aplNode);

			return linkNode;
		}

		/// <summary>
		/// Creates the XML node for an animation link.
		/// </summary>
		/// <param name="link">The link.</param>
		/// <param name="linkDocument">The XmlDocument to which the nodes are
		/// to be addded.</param>
		/// <returns></returns>
		private XmlElement CreateAnimationLinkNode(
			AnimationLink link,
			XmlDocument linkDocument)
		{
			// Animation links add no elements beyond the common ones.
			return CreateLinkNode(link, linkDocument);
		}

		/// <summary>
		/// Creates the XML node for a snapshot link.
		/// </summary>
		/// <param name="link">The link.</param>
		/// <param name="linkDocument">The XmlDocument to which the nodes are
		/// to be addded.</param>
		/// <returns></returns>
		private XmlElement CreateSnapshotLinkNode(
			SnapshotLink link,
			XmlDocument linkDocument)
		{
			// Snapshot links add only AnimationLength after the common elements.
			XmlElement linkNode = CreateLinkNode(link, linkDocument);

			//Build <AnimationLength/> element.
			XmlElement aplNode = linkDocument.CreateElement(
				LinkNamespacePrefix, "AnimationLength", LinkNamespaceUri);

			XmlAttribute apvNode = linkDocument.CreateAttribute(string.Empty, "value", string.Empty);
			// The invariant culture keeps '.' as the decimal separator whatever the user's locale
			// is. With the "0.0" format, 3 is written as "3.0" and 1.26 as "1.3".
			apvNode.Value = 
				link.AnimationLength.ToString(
				AnimationLengthFormat,
				CultureInfo.InvariantCulture);
			aplNode.Attributes.Append(apvNode);
			linkNode.AppendChild(aplNode);

			return linkNode;
		}

		/// <summary>
		/// Creates the XML node for an email link.
		/// </summary>
		/// <param name="link">The link.</param>
		/// <param name="linkDocument">The XmlDocument to which the nodes are
		/// to be addded.</param>
		/// <returns></returns>
		private XmlElement CreateEmailLinkNode(
			EmailLink link,
			XmlDocument linkDocument)
		{
			// Subject comes before Message. Each is stored in a value attribute.
			XmlElement linkNode = CreateLinkNode(link, linkDocument);

			//Build <Subject/> element.
			XmlElement aplNode = linkDocument.CreateElement(
				LinkNamespacePrefix, "Subject", LinkNamespaceUri);

			XmlAttribute apvNode = linkDocument.CreateAttribute(string.Empty, "value", string.Empty);
			apvNode.Value = link.MailSubject;
			aplNode.Attributes.Append(apvNode);
			linkNode.AppendChild(aplNode);

			//Build <Message/> element.
			XmlElement targetNode = linkDocument.CreateElement(LinkNamespacePrefix, "Message", LinkNamespaceUri);
			XmlAttribute targetValueNode = linkDocument.CreateAttribute(string.Empty, "value", string.Empty);
			targetValueNode.Value = link.MailMessage;
			targetNode.Attributes.Append(targetValueNode);
			linkNode.AppendChild(targetNode);

			return linkNode;
		}

		/// <summary>
		/// Creates the XML node for a model link.
		/// </summary>
		/// <param name="link">The link.</param>
		/// <param name="linkDocument">The XmlDocument to which the nodes are
		/// to be addded.</param>
		/// <returns></returns>
		private XmlElement CreateModelLinkNode(
			ModelLink link,
			XmlDocument linkDocument)
		{
			// Model links add Configuration, UseAbsolutePath and Scale, in that order, after the
			// common elements.
			XmlElement linkNode = CreateLinkNode(link, linkDocument);

			//Build <Configuration/> element.
			XmlElement cfgNode = linkDocument.CreateElement
				(LinkNamespacePrefix, "Configuration", LinkNamespaceUri);

			XmlAttribute cfgAttribute = linkDocument.CreateAttribute(string.Empty, "value", string.Empty);
			cfgAttribute.Value = link.ConfigurationTitle;
			cfgNode.Attributes.Append(cfgAttribute);
			linkNode.AppendChild(cfgNode);

			//Build <UseAbsolutePath/> element.
			XmlElement aplNode = linkDocument.CreateElement(
				LinkNamespacePrefix, "UseAbsolutePath", LinkNamespaceUri);

			XmlAttribute apvNode = linkDocument.CreateAttribute(string.Empty, "value", string.Empty);
			apvNode.Value = link.UseAbsolutePath.ToString().ToLower();
			aplNode.Attributes.Append(apvNode);
			linkNode.AppendChild(aplNode);

			//Build <Scale/> element.
			XmlElement scaleNode = 
				linkDocument.CreateElement(LinkNamespacePrefix, "Scale", LinkNamespaceUri);
			XmlAttribute scaleValueNode = linkDocument.CreateAttribute(string.Empty, "value", string.Empty);
			scaleValueNode.Value = link.ModelScale.ToString().ToLower();
			scaleNode.Attributes.Append(scaleValueNode);
			linkNode.AppendChild(scaleNode);

			return linkNode;
		}

		/// <summary>
		/// Create the base link node.
		/// </summary>
		/// <param name="link">The link.</param>
		/// <param name="linkDocument">The XmlDocument to which the nodes are
		/// to be addded.</param>
		/// <returns>
		/// A <see cref="XmlNode"/> instance.
		/// </returns>
		private XmlElement CreateLinkNode(
			Link link,
			XmlDocument linkDocument)
		{
			#region Parameter Validation

			// A link must point at exactly one target, either a hierarchy node or a hotspot. These
			// two checks reject a link that has neither or both, so the element has one
			// NodeReference or one HotspotReference and never both.
			Precondition.Check(
				(link.Hotspot != null) || (link.NodeReference != null),
				"Link has no references");

			Precondition.Check(
				(link.Hotspot == null) || (link.NodeReference == null),
				"Link has multiple references");

			#endregion

			//Build <Link/> element.
			XmlElement linkNode = linkDocument.CreateElement(
				LinkNamespacePrefix, "Link", LinkNamespaceUri);

			//Build <Name/> element.
			XmlElement nlNode = linkDocument.CreateElement(
				LinkNamespacePrefix, "Name", LinkNamespaceUri);

			XmlAttribute nvNode = linkDocument.CreateAttribute(
				string.Empty, "value", string.Empty);
			
			nvNode.Value = link.Name;
			nlNode.Attributes.Append(nvNode);
			linkNode.AppendChild(nlNode);

			//Build <Value/> element.
			XmlElement vlNode = linkDocument.CreateElement
				(LinkNamespacePrefix, "Value", LinkNamespaceUri);

			//Build <FileName/> element.
			XmlElement flNode = linkDocument.CreateElement
				(LinkNamespacePrefix, "FileName", LinkNamespaceUri);

			XmlAttribute fnNode = linkDocument.CreateAttribute(string.Empty, "value", string.Empty);
			fnNode.Value = link.FileName;
			flNode.Attributes.Append(fnNode);
			vlNode.AppendChild(flNode);
			linkNode.AppendChild(vlNode);

			// The common elements are written in this order: Name, Value/FileName, an optional
			// NodeReference, Interaction, Type, and an optional HotspotReference. Each
			// Create*LinkNode method appends its own elements after these.
			if (link.NodeReference != null)
			{
				//Build <NodeReference/> element.
				XmlElement refNode = linkDocument.CreateElement
					(LinkNamespacePrefix,
					"NodeReference", 
					LinkNamespaceUri);

				XmlAttribute objectIDAttribute = 
					linkDocument.CreateAttribute(
					string.Empty,"hierarchyNodeId", string.Empty);

				objectIDAttribute.Value = link.NodeReference.ReferenceID;
				refNode.Attributes.Append(objectIDAttribute);

				XmlAttribute emptyValueAttribute = 
					linkDocument.CreateAttribute(string.Empty, "value", string.Empty);
				// The value attribute is always present and always empty. The node is identified
				// only by hierarchyNodeId.
				emptyValueAttribute.Value = string.Empty;
				refNode.Attributes.Append(emptyValueAttribute);

				linkNode.AppendChild(refNode);
			}

			//Build <Interaction/> element.
			XmlElement trgNode = linkDocument.CreateElement
				(LinkNamespacePrefix, "Interaction", LinkNamespaceUri);

			XmlAttribute ordNode = linkDocument.CreateAttribute(string.Empty, "order", string.Empty);
			// Interaction is written as its plain string form.
			ordNode.Value = link.Interaction.ToString();
			trgNode.Attributes.Append(ordNode);
			
			XmlAttribute prefNode = linkDocument.CreateAttribute(string.Empty, "value", string.Empty);
			prefNode.Value = string.Empty;//reservered for prefix;
			trgNode.Attributes.Append(prefNode);
			linkNode.AppendChild(trgNode);

			//Build <Type/> element.
			XmlElement typNode = linkDocument.CreateElement
				(LinkNamespacePrefix, "Type", LinkNamespaceUri);

			XmlAttribute typValueNode = 
				linkDocument.CreateAttribute(string.Empty, "value", string.Empty);
			// The name the loader reads (the enum's aliases make ToString give another name).
			typValueNode.Value = new[] { LinkDataLoader.LINK_TYPE_RALLALIA, LinkDataLoader.LINK_TYPE_EMAIL, LinkDataLoader.LINK_TYPE_HTML,
				LinkDataLoader.LINK_TYPE_OTHER, LinkDataLoader.LINK_TYPE_ANIMATION, LinkDataLoader.LINK_TYPE_SNAPSHOT }[(int)link.Type];
			typNode.Attributes.Append(typValueNode);
			linkNode.AppendChild(typNode);

			if (link.Hotspot != null)
			{
				//Build <HotspotReference/> element.
				XmlElement hlNode = linkDocument.CreateElement
					(LinkNamespacePrefix,
					"HotspotReference",
					LinkNamespaceUri);

				XmlAttribute hsValueNode = 
					linkDocument.CreateAttribute(string.Empty, "hotspotId", string.Empty);
				// A hotspot link is identified by the hotspot's ID alone.
				hsValueNode.Value = link.Hotspot.ID.ToString();
				hlNode.Attributes.Append(hsValueNode);

				XmlAttribute hsPrefNode = 
					linkDocument.CreateAttribute(string.Empty, "value", string.Empty);
				hsPrefNode.Value = string.Empty;//reservered for prefix;
				hlNode.Attributes.Append(hsPrefNode);

				linkNode.AppendChild(hlNode);
			}

			return linkNode;
		}

		/// <summary>
		/// Builds the metadata of the links XML document.
		/// </summary>
		/// <param name="sourceDocument">The XmlDocument to which the nodes are
		/// to be addded.</param>
		/// <param name="documentRoot">The links root node in the XmlDocument.</param>
		private void BuildMetadata(XmlDocument sourceDocument, XmlElement documentRoot)
		{
			#region Parameter Validation

			Precondition.ArgumentNotNull(sourceDocument, "sourceDocument");
			Precondition.ArgumentNotNull(documentRoot, "documentRoot");

			#endregion

			XmlElement metadata = sourceDocument.CreateElement(
				LinkNamespacePrefix, 
				"metadata",
				LinkNamespaceUri);
			// This attribute is created without a prefix or namespace, unlike the elements, which
			// all use the links namespace.
			XmlAttribute versionAttribute = sourceDocument.CreateAttribute("version");
			versionAttribute.Value = ThreeKOKnowledgeObject.CurrentDataVersion;
			metadata.Attributes.Append(versionAttribute);
			documentRoot.AppendChild(metadata);

			// This attaches the root to the document. Elements appended to the root later still
			// end up in the saved output.
			sourceDocument.AppendChild(documentRoot);
		}

		/// <summary>
		/// Builds the links document.
		/// </summary>
		/// <param name="sourceDocument">The source document.</param>
		/// <param name="documentRoot">The document root.</param>
		private void BuildLinksDocument(XmlDocument sourceDocument, XmlElement documentRoot)
		{
			// Links on hierarchy nodes are written before links on callout hotspots. Within each
			// group, output order follows the enumeration order.
			foreach (HierarchyNodeBase node in
				m_KnowledgeObjectContext.HierarchyRoot.Enumerate(NodeCollector.Selector.AllNodes))
			{
				foreach (Link link in node.Details.Links.Values)
				{
					SaveLink(sourceDocument, documentRoot, link);
				}
			}

			foreach (RallaLia.Extensibility.KnowledgeObject.ICallout callout in
				 m_KnowledgeObjectContext.CalloutManager.Callouts)
			{
				if (callout.IsDisposed)
				{
					//For disposed callouts, ignore link.
					continue;
				}
				foreach (RallaLia.Extensibility.KnowledgeObject.IHotspot hotspot in
					 callout.Hotspots)
				{
					// Every hotspot on a live callout must carry a link, and that link must be a
					// Link so the cast succeeds.
					Invariant.ObjectNotNull(hotspot.Link, "hotspot.Link");
					SaveLink(sourceDocument, documentRoot, (Link)hotspot.Link);
				}
			}
		}

		private void SaveLink(XmlDocument sourceDocument, XmlElement documentRoot, Link link)
		{
			XmlElement linkNode = null;
			// Each cast below assumes that link.Type matches the concrete class. If a link reports
			// one type but is another class, the cast throws InvalidCastException.
			switch (link.Type)
			{
				case RallaLia.Extensibility.KnowledgeObject.LinkType.HtmlLink:
					linkNode = CreateHtmlLinkNode(
						(HtmlLink)link, sourceDocument);
					break;
				case RallaLia.Extensibility.KnowledgeObject.LinkType.EmailLink:
					linkNode = CreateEmailLinkNode(
						(EmailLink)link, sourceDocument);
					break;
				case RallaLia.Extensibility.KnowledgeObject.LinkType.ModelLink:
					linkNode = CreateModelLinkNode(
						(ModelLink)link, sourceDocument);
					break;
				case RallaLia.Extensibility.KnowledgeObject.LinkType.OtherLink:
					linkNode = CreateOtherLinkNode(
						(OtherLink)link, sourceDocument);
					break;
				case RallaLia.Extensibility.KnowledgeObject.LinkType.AnimationLink:
					linkNode = CreateAnimationLinkNode(
						(AnimationLink)link, sourceDocument);
					break;
				case RallaLia.Extensibility.KnowledgeObject.LinkType.SnapshotLink:
					linkNode = CreateSnapshotLinkNode(
						(SnapshotLink)link, sourceDocument);
					break;
				default:
					Invariant.Check(
						false, "wrong link type in saving links");
					break;
			}
			// linkNode stays null only after the default branch. This check keeps an unrecognised
			// type from appending anything.
			if (linkNode != null)
			{
				documentRoot.AppendChild(linkNode);	
			}
		}
	}
}
