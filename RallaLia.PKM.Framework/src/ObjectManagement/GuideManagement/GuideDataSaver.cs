/*
 * Writes the active configuration's guides to a stream as namespaced XML. SaveData creates a
 * "Guides" root element. BuildMetadata adds a metadata element holding the current data version
 * and attaches the root to the document. BuildGuidesDocument then appends one element per guide,
 * skipping null entries and four fixed IDs. GetTransformationInformation gives the base class the
 * reference type, schema location and version transforms, all taken from GuideManager.
 */
using System;
using System.Xml;
using System.IO;
using RallaLia.PKM.Diagnostics;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using RallaLia.PKM.Framework.DataTransport;

namespace RallaLia.PKM.Framework.ObjectManagement.GuideManagement
{
	/// <summary>
	/// Responsible for saving knowledge object data to a stream.
	/// </summary>
	public class GuideDataSaver : BaseDataSaver
	{
		/// <summary>
		/// The root, metadata and guide elements all use this prefix and namespace URI, but the
		/// attributes written on them have no namespace.
		/// </summary>
		private static readonly string GuideNamespacePrefix = "guides";
		private static readonly string GuideNamespaceUri = "urn:rallalia:pkm:guides";
		private static readonly string GuideTag = "Guide";
		private static readonly string IdTag = "ID";
		private static readonly string TargetXAttribute = "TargetX";
		private static readonly string TargetYAttribute = "TargetY";
		private static readonly string TargetZAttribute = "TargetZ";
		private static readonly string DirectionXAttribute = "DirectionX";
		private static readonly string DirectionYAttribute = "DirectionY";
		private static readonly string DirectionZAttribute = "DirectionZ";

		/// <summary>
		/// Sets up the class prior to the saving of knowledge object data.
		/// </summary>
		/// <param name="tag">The tag containing additional information needed by the data provider in order to save the knowledge object data.</param>
		/// <param name="context">The context of the knowledge object being saved.</param>
		public GuideDataSaver(object tag, KnowledgeObjectContext context)
			: base(tag, context)
		{
		}

		public void SaveData(Stream dataStream)
		{
			XmlDocument document = new XmlDocument();
			XmlElement root = document.CreateElement(GuideNamespacePrefix, "Guides", GuideNamespaceUri);

			// BuildMetadata has to run first, because it is what attaches the root to the
			// document. It also makes metadata the root's first child, so it comes ahead of every
			// guide element.
			BuildMetadata(document, root);
			BuildGuidesDocument(document, root);

			document.Save(dataStream);
		}

        /// <summary>
        /// Reports "guide" as the data reference type, a single schema location, and whatever
        /// transform list GuideManager prepares for the given version.
        /// </summary>
        protected override void GetTransformationInformation(Version version, out string dataReferenceType, out StringCollection schemaLocations, out ArrayList transforms)
		{
			dataReferenceType = "guide";

			schemaLocations = new StringCollection();
            schemaLocations.Add(GuideManager.SchemaLocation);

			transforms = GuideManager.PrepareTransformCollections(version);
		}

		private void BuildGuidesDocument(XmlDocument guideDocument, XmlElement guideRoot)
		{
            // Reads the guides from the guide manager of the context's active configuration, and
            // they are written in the order the Values collection returns them.
            ICollection guides = this.m_KnowledgeObjectContext.ActiveConfiguration.GuideManager.Guides.Values;

			foreach (Guide guide in guides)
			{
				// Null entries and guides with the IDs "CAMERA POSITION", "X-AXIS", "Y-AXIS" and
				// "Z-AXIS" are left out, and every other guide becomes one Guide element.
				if (guide != null && guide.ID != "CAMERA POSITION" && guide.ID != "X-AXIS" && guide.ID != "Y-AXIS" && guide.ID != "Z-AXIS")
				{
					XmlElement element = guideDocument.CreateElement(GuideNamespacePrefix, GuideTag, GuideNamespaceUri);

					// An empty prefix and namespace make the attributes unprefixed, so a guide is
					// written as, for example, ID="A" DirectionX="0" and so on.
					XmlAttribute id = guideDocument.CreateAttribute(string.Empty, IdTag, string.Empty);
					id.Value = guide.ID;
					element.Attributes.Append(id);

					XmlAttribute directionX = guideDocument.CreateAttribute(string.Empty, DirectionXAttribute, string.Empty);
					// Convert.ToString is given the invariant culture, so 1.5 is written as "1.5"
					// whatever the current culture's decimal separator.
					directionX.Value = Convert.ToString(guide.GuideVector.X, CultureInfo.InvariantCulture);
					element.Attributes.Append(directionX);

					XmlAttribute directionY = guideDocument.CreateAttribute(string.Empty, DirectionYAttribute, string.Empty);
					directionY.Value = Convert.ToString(guide.GuideVector.Y, CultureInfo.InvariantCulture);
					element.Attributes.Append(directionY);

					XmlAttribute directionZ = guideDocument.CreateAttribute(string.Empty, DirectionZAttribute, string.Empty);
					directionZ.Value = Convert.ToString(guide.GuideVector.Z, CultureInfo.InvariantCulture);
					element.Attributes.Append(directionZ);

					// The target coordinates are read directly from the guide, while the direction
					// comes from its GuideVector, and both are formatted with the invariant
					// culture.
					XmlAttribute targetX = guideDocument.CreateAttribute(string.Empty, TargetXAttribute, string.Empty);
					targetX.Value = Convert.ToString(guide.TargetX, CultureInfo.InvariantCulture);
					element.Attributes.Append(targetX);

					XmlAttribute targetY = guideDocument.CreateAttribute(string.Empty, TargetYAttribute, string.Empty);
					targetY.Value = Convert.ToString(guide.TargetY, CultureInfo.InvariantCulture);
					element.Attributes.Append(targetY);

					XmlAttribute targetZ = guideDocument.CreateAttribute(string.Empty, TargetZAttribute, string.Empty);
					targetZ.Value = Convert.ToString(guide.TargetZ, CultureInfo.InvariantCulture);
					element.Attributes.Append(targetZ);

					// append to the document
					guideRoot.AppendChild(element);
				}
			}
		}

		/// <summary>
        /// Builds the metadata "file".
		/// </summary>
		/// <param name="sourceDocument"></param>
		/// <param name="documentRoot"></param>
		private void BuildMetadata(XmlDocument sourceDocument, XmlElement documentRoot)
		{
			Precondition.Check(sourceDocument != null, "HierarchyDataSaver.BuildMetadata: sourceDocument is null.");
            Precondition.Check(documentRoot != null, "HierarchyDataSaver.BuildMetadata: documentRoot is null.");

			XmlElement metadata = sourceDocument.CreateElement(GuideNamespacePrefix, "metadata", GuideNamespaceUri);
			// This attribute is unqualified, and its value is
			// ThreeKOKnowledgeObject.CurrentDataVersion at the moment of saving.
			XmlAttribute version = sourceDocument.CreateAttribute("version");
            version.Value = ThreeKOKnowledgeObject.CurrentDataVersion;
			metadata.Attributes.Append(version);

            documentRoot.AppendChild(metadata);
            // Appending the root here makes it the document element, with the metadata already
            // inside it, so later guide elements added to the root become part of the saved
            // document.
            sourceDocument.AppendChild(documentRoot);
		}
	}
}
