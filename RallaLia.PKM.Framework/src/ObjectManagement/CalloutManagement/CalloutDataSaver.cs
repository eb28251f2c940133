/*
 * Writes the context's callouts to a stream as XML, then saves the images of callouts that have
 * one into a folder beside the configuration file. The two GetTransformationInformation overloads
 * give the schema and the chain of upgrade stylesheets for an older data version, built by
 * CalloutDataManager.PrepareTransformCollections.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Xml.Serialization;
using System.Xml.XPath;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml;
using RallaLia.PKM.Framework.Utility;

namespace RallaLia.PKM.Framework.ObjectManagement.CalloutManagement
{
	/// <summary>
	/// Handles the saving of Callout data.
	/// </summary>
	public class CalloutDataSaver : BaseDataSaver
	{
        public CalloutDataSaver(object eventHubKey, KnowledgeObjectContext context)
			: base(eventHubKey, context)
		{
		}

		#region Saving Methods
		public void SaveData(Stream dataStream, FileFinder fileFinder)
		{
            // Wraps the manager's callout collection in the Callouts root that the shared
            // serializer writes.
            Callouts xmlCallouts = new Callouts(m_KnowledgeObjectContext.CalloutManager.Callouts as CalloutCollection);

			XmlSerializer calloutSerializer = CalloutDataManager.CalloutXmlSerializer;
			XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
			// An empty prefix and namespace keep XmlSerializer from writing its default xsi and
			// xsd declarations.
			namespaces.Add(String.Empty, String.Empty);
            namespaces.Add(CalloutNamespacePrefix, CalloutNamespaceUri);
            calloutSerializer.Serialize(dataStream, xmlCallouts, namespaces);

            // CalloutXmlPathToImageDirectory keeps everything up to the last separator, so the
            // added "callouts" part is dropped. For example, a configuration path
            // "C:\data\map.cfg" gives "C:\data\callouts", and images go to
            // "C:\data\calloutimages\".
            string path = Path.Combine(Path.GetDirectoryName(fileFinder.ConfigurationPath), CalloutDataManager.CALLOUT_XML_NAME);
            ImageIO.SaveImages(m_KnowledgeObjectContext.CalloutManager.Callouts.CalloutsWithImage, CalloutDataManager.CalloutXmlPathToImageDirectory(path), fileFinder);
		}
		#endregion

		#region BaseDataSaver Implementation

		protected override void GetTransformationInformation(Version version, out string dataReferenceType, out StringCollection schemaLocations, out ArrayList transforms)
		{
            dataReferenceType = "callout";

            schemaLocations = new StringCollection();
            schemaLocations.Add(CalloutDataManager.SchemaLocation);

            ArrayList xslArgumentsDummy;
            // The stylesheet arguments are thrown away here, including the viewport sizes used for
            // versions below 3.1.
            CalloutDataManager.PrepareTransformCollections(version, m_KnowledgeObjectContext, out transforms, out xslArgumentsDummy);
		}

        /// <summary>
        /// Version 3.0 gives three stylesheets: 1_1 with viewport arguments, then 4_0 and 4_1 with
        /// null arguments. Version 4.0 gives only 4_1.
        /// </summary>
        protected override void GetTransformationInformation(Version version, out string dataReferenceType, out StringCollection schemaLocations, out ArrayList transforms, out ArrayList xslArguments)
        {
            dataReferenceType = "callout";

            schemaLocations = new StringCollection();
            schemaLocations.Add(CalloutDataManager.SchemaLocation);

            // Use the Callout specific 'PrepareTransformCollections' method as we are using the current/latest Callout xml data.
            CalloutDataManager.PrepareTransformCollections(version, m_KnowledgeObjectContext, out transforms, out xslArguments);
        }

		#endregion
        #region Fields
        private static readonly string CalloutNamespacePrefix = "callouts";
        private static readonly string CalloutNamespaceUri = "urn:rallalia:pkm:callouts";

        #endregion
    }
}
