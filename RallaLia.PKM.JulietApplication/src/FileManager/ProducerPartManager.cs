using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Windows.Forms;

using RallaLia.Extensibility;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.KnowledgeObject.Parts;

using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.FileManagement;

using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.JulietApplication.FileManager
{
	/// <summary>
	/// This part role class is designed for operations that a Producer needs to create a *.KO file.
	/// </summary>
	public class ProducerPartManager : PartManager
	{
		#region Fields and Constructors

		// The "6.0" version starts "PivotPoint" XML tag which indicates a part's absolute position
		private static readonly Version VersionToHavePivotPoint = new Version("6.0");

		/// <summary>
		/// These names are shared by SaveParts and LoadPartsInternal. Renaming one breaks reading
		/// files already written.
		/// </summary>
		private static readonly string PivotPointXmlTag = "PivotPoint";
		private static readonly string PivotPointXValueAttribute = "x";
		private static readonly string PivotPointYValueAttribute = "y";
		private static readonly string PivotPointZValueAttribute = "z";

		public ProducerPartManager(object eventHubKey, ModelDataManager modelDataManager)
			: base(eventHubKey, modelDataManager)
		{
		}

		#endregion

		/// <summary>
		/// Save the parts/metadata to the given file.
		/// This method asserts that the file is available for write and
		/// completely overwrites the file if it already exists.
		/// 
		/// This method will throw an IOException if it cannot write to
		/// the given file.
		/// </summary>
		/// <param name="fileFinder">A FileFinder containing information about the file to which
		/// this model data should be written</param>
		public void SaveParts(FileFinder fileFinder)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");

			XmlDocument document = new XmlDocument();
			// The root is never attached to the document. PerformSerialization serializes this
			// element directly.
			XmlElement documentRoot = document.CreateElement(NAMESPACE_PREFIX, XML_TAG_PARTS, NAMESPACE_URI);

			// Build and append metadata for this source
			BuildMetadata(document, documentRoot);

			foreach (IPart part in m_Parts.Values)
			{
				// Create the entry for this part
				XmlElement partElement = document.CreateElement(NAMESPACE_PREFIX, XML_TAG_PART, NAMESPACE_URI);

				XmlAttribute vpcIDAttribute = document.CreateAttribute(string.Empty, XML_ATTRIBUTE_VPC_ID, string.Empty);
				vpcIDAttribute.Value = part.ID;
				partElement.Attributes.Append(vpcIDAttribute);

				XmlAttribute orderAttribute = document.CreateAttribute(string.Empty, XML_ATTRIBUTE_ORDER, string.Empty);
				orderAttribute.Value = part.Order.ToString();
				partElement.Attributes.Append(orderAttribute);

				XmlAttribute nameAttribute = document.CreateAttribute(string.Empty, XML_ATTRIBUTE_NAME, string.Empty);
				nameAttribute.Value = part.Details.Name;
				partElement.Attributes.Append(nameAttribute);

				XmlAttribute classificationAttribute = document.CreateAttribute(string.Empty, XML_ATTRIBUTE_CLASSIFICATION, string.Empty);
				if (part.IsClassified)
				{
					classificationAttribute.Value = part.Classification;
				}
				else
				{
					// The attribute is always written, empty for unclassified parts, so every part
					// element carries the same attribute set.
					classificationAttribute.Value = string.Empty;
				}
				partElement.Attributes.Append(classificationAttribute);

				// A pivot element is written only for a non-default pivot. On load, its absence
				// leaves the pivot at its default.
				if (!part.IsDefaultPivotPoint)
				{
					XmlElement pivotElement = document.CreateElement(NAMESPACE_PREFIX, PivotPointXmlTag, NAMESPACE_URI);
					// The pivot is taken at the part's world home location, so the stored value
					// does not depend on where the part currently sits.
					IPoint3D pivotPoint = part.GetPivotPointAtLocation(part.WorldHomeLocation);
					pivotElement.SetAttribute(PivotPointXValueAttribute, XmlConvert.ToString(pivotPoint.X));
					pivotElement.SetAttribute(PivotPointYValueAttribute, XmlConvert.ToString(pivotPoint.Y));
					pivotElement.SetAttribute(PivotPointZValueAttribute, XmlConvert.ToString(pivotPoint.Z));
					partElement.AppendChild(pivotElement);
				}


				// Append this part entry to the document
				documentRoot.AppendChild(partElement);
			}

			// Serialize the document out to the given target knowledge object file.
			PerformSerialization(fileFinder, documentRoot);
		}

		/// <summary>
		/// Delete the part specified by the given part ID.  Asserts that the part
		/// does indeed exist within this interaction plan.
		/// </summary>
		/// <param name="partID">The ID of the part to delete.</param>
		public void DeletePart(string partID)
		{
			// An unknown ID fails this precondition instead of being passed to Remove.
			Precondition.Argument(m_Parts.ContainsKey(partID), "Part " + partID + " does not exist");
			m_Parts.Remove(partID);
		}

		// When loading the file, we need to load the PivotPoint node, in addition to or overriding what the base class does.
		protected override void LoadPartsInternal(XPathDocument document)
		{
			// The base load must run first because it fills m_Parts, and the pivot lookup below
			// indexes m_Parts by ID and would throw for an ID it has not added.
			base.LoadPartsInternal(document);

			XPathNavigator parsedData = document.CreateNavigator();

			// Find pivot point data for any part that has them
			foreach (XPathNavigator partNode in parsedData.SelectDescendants(PartManager.XML_TAG_PART, PartManager.NAMESPACE_URI, false))
			{
				string sourceVPCID = partNode.GetAttribute(PartManager.XML_ATTRIBUTE_VPC_ID, String.Empty);

				// observe a part's children
				if (partNode.MoveToFirstChild())
				{
					// Only the first child of a part is inspected, and it must be PivotPoint,
					// which matches what SaveParts writes. A part with no children keeps its
					// default pivot.
					Invariant.Check(partNode.LocalName.Equals(PivotPointXmlTag), "Invalid child of the part node. PivotPoint tag expected.");

					// XmlConvert parses culture-independently, mirroring the XmlConvert.ToString
					// calls used when saving, so values round-trip regardless of the machine
					// locale.
					m_Parts[sourceVPCID].PivotPoint = N3DFactory.PrimitivesFactory.CreatePoint3D(
						XmlConvert.ToDouble(partNode.GetAttribute(PivotPointXValueAttribute, string.Empty)),
						XmlConvert.ToDouble(partNode.GetAttribute(PivotPointYValueAttribute, string.Empty)),
						XmlConvert.ToDouble(partNode.GetAttribute(PivotPointZValueAttribute, string.Empty)));
				}
			}
		}
	
		private static void PerformSerialization(FileFinder fileFinder, XmlElement rootElement)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");
			Precondition.Check(rootElement != null, "HierarchyDataSaver: rootElement cannot be null.");

			using (MemoryStream ms = new MemoryStream())
			{
				// Serialize the data portion to a stream
				XmlSerializer serializer = new XmlSerializer(typeof(XmlElement));
				serializer.Serialize(ms, rootElement);
				// Rewind so SaveStream reads the serialized XML from the start. Otherwise it would
				// read from the end and get nothing.
				ms.Position = 0;

				// Save to a file stream
				fileFinder.SaveStream(KOFiles.PartData, ms);
				ms.Close();
			}
		}

		private static void BuildMetadata(XmlDocument sourceDocument, XmlElement documentRoot)
		{
			Precondition.Check(sourceDocument != null, "HierarchyDataSaver.BuildMetadata: sourceDocument is null.");
			Precondition.Check(documentRoot != null, "HierarchyDataSaver.BuildMetadata: documentRoot is null.");

			// Create the metadata element
			XmlElement metadataElement = sourceDocument.CreateElement(NAMESPACE_PREFIX, XML_TAG_METADATA, NAMESPACE_URI);

			// Create the metadata version attribute
			XmlAttribute versionAttribute = sourceDocument.CreateAttribute(XML_ATTRIBUTE_VERSION);
			// Each saved file is stamped with the current data version, not the version the parts
			// were loaded from.
			versionAttribute.Value = ThreeKOKnowledgeObject.CurrentDataVersion;
			metadataElement.Attributes.Append(versionAttribute);

			documentRoot.AppendChild(metadataElement);
		}

	}
}
