using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Snapshot;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.Utility;

namespace RallaLia.PKM.Framework.ObjectManagement.SnapshotManagement
{
    /// <summary>
    /// SnapshotDataLoader is responsible for extracting snapshot data from an XmlReader and populating the
    /// Snapshots in a snapshot manager (also retrieved from a configuration).
    /// </summary>
	public class SnapshotDataLoader : BaseDataLoader
	{
        /// <summary>
        /// This key is used to stash an id of the configuration currently being loaded onto an exception.
        /// </summary>
        private static readonly string ConfigurationExceptionDataKey = @"[SnapshotDataLoader] Configuration";

        /// <summary>
        /// Metadata older than 6.0 has no background image data, so none is loaded for it.
        /// </summary>
        private static readonly Version BackgroundImagesIncludedBaseVersion = new Version(@"6.0");

        public SnapshotDataLoader(object eventHubKey, IKnowledgeObjectContext context)
            : base(eventHubKey, context, SnapshotXmlConstants.SnapshotNamespace, SnapshotXmlConstants.SnapshotNamespaceUri)
        {
        }

        public void LoadData(Stream metadataStream, IKnowledgeObjectConfiguration configuration, ConfigurationProperties properties, FileFinder fileFinder)
        {
            Precondition.ArgumentNotNull(metadataStream, @"metadataStream");
            Precondition.ArgumentNotNull(configuration, @"configuration");
            Precondition.ArgumentNotNull(properties, @"properties");
            Precondition.ArgumentNotNull(fileFinder, @"fileFinder");

            try
            {
                // Kept on the instance so the nested parse methods reach the manager, animation
                // manager and ID without passing it down.
                m_CurrentConfiguration = configuration;

                // Prepare the list of schemas to use for validation.
                StringCollection validationSchemaCollection = new StringCollection();
                validationSchemaCollection.Add(SnapshotManager.SchemaLocation);
                validationSchemaCollection.Add(SnapshotManager.SnapshotCacheSchema);

                // Retrieve the snapshot data as an XPathDocument
                XPathDocument snapshotDataXPathDoc = MetadataTranslator.RetrieveReadOnlyMetadata(
                                                        metadataStream, 
                                                        @"snapshots", 
                                                        properties.Version, 
                                                        null,
                                                        validationSchemaCollection,
                                                        SnapshotManager.PrepareTransformCollections(properties.Version),
                                                        null);

                // A null document leaves the snapshot manager unchanged, with no error.
                if(snapshotDataXPathDoc != null)
                {
                    ExtractSnapshotData(snapshotDataXPathDoc.CreateNavigator(), fileFinder, properties.Version);
                }
            }
            catch(Exception e)
            {
                // Tags any failure with the configuration ID, then rethrows with the original
                // stack. Data.Add throws if the key is already present.
                e.Data.Add(ConfigurationExceptionDataKey, configuration.ID);
                throw;
            }
        }

        /// <summary>
        /// ExtractSnapshotData is responsible for extracting the snapshot data from the document navigator.
        /// </summary>
        /// <param name="snapshotDataDocumentNavigator"></param>
        /// <param name="fileFinder"></param>
        /// <param name="version"></param>
        private void ExtractSnapshotData(XPathNavigator snapshotDataDocumentNavigator, FileFinder fileFinder, Version version)
        {
            Precondition.ArgumentNotNull(snapshotDataDocumentNavigator, @"snapshotDataDocumentNavigator");
            Precondition.ArgumentNotNull(fileFinder, @"fileFinder");
            Precondition.ArgumentNotNull(version, @"version");

            // Navigate to the <items> node.
            XPathNavigator snapshotItemsNode = snapshotDataDocumentNavigator.SelectSingleNode(string.Format(SnapshotXmlConstants.DescendantFormattableSearchString, SnapshotXmlConstants.ItemsNode));

            // Parse the items, starting with empty parent folder.
            ParseItems(m_CurrentConfiguration.SnapshotManager.RootFolder, snapshotItemsNode.SelectChildren(XPathNodeType.Element), fileFinder, version);
        }

        /// <summary>
        /// ParseItems is responsible for parsing and/or building the elements related to items in the snapshot manager xml.
        /// </summary>
        /// <param name="parentFolder"></param>
        /// <param name="items"></param>
        /// <param name="fileFinder"></param>
        /// <param name="version"></param>
        private void ParseItems(ISnapshotFolder parentFolder, XPathNodeIterator items, FileFinder fileFinder, Version version)
        {
            Precondition.ArgumentNotNull(parentFolder, @"parentFolder");
            Precondition.ArgumentNotNull(items, @"items");
            Precondition.ArgumentNotNull(fileFinder, @"fileFinder");
            Precondition.ArgumentNotNull(version, @"version");

			// Elements that are neither folders nor snapshots are skipped in silence.
			while(items.MoveNext())
			{
                XPathNavigator itemNode = items.Current;

                ParseItem(parentFolder, itemNode, fileFinder, version);
			}
        }

        /// <summary>
        /// ParseItem is responsible for parsing and/or building the elements associated with an item in the
        /// snapshot xml.  Items could be folders (which _may_ have nested children) or indivdual snapshots.
        /// </summary>
        /// <param name="parentFolder">The parent folder of the item.</param>
        /// <param name="item">The item node of the XPathDocument.</param>
        /// <param name="fileFinder"></param>
        /// <param name="version"></param>
        private void ParseItem(ISnapshotFolder parentFolder, XPathNavigator item, FileFinder fileFinder, Version version)
        {
            Precondition.ArgumentNotNull(parentFolder, @"parentFolder");
            Precondition.ArgumentNotNull(item, @"item");
            Precondition.ArgumentNotNull(fileFinder, @"fileFinder");
            Precondition.ArgumentNotNull(version, @"version");

			// Dispatch the parsing of the node based on the name of the node.
			if(item.LocalName == SnapshotXmlConstants.SnapshotFolderNode)
			{
				ParseFolder(parentFolder, item, fileFinder, version);
			}
			else if(item.LocalName == SnapshotXmlConstants.SnapshotNode)
			{
				ParseSnapshot(parentFolder, item, fileFinder, version);
            }
        }

        private void ParseSnapshot(ISnapshotFolder parentFolder, XPathNavigator snapshotNode, FileFinder fileFinder, Version version)
        {
            Precondition.ArgumentNotNull(parentFolder, @"parentFolder");
            Precondition.ArgumentNotNull(snapshotNode, @"snapshotNode");
            Precondition.ArgumentNotNull(fileFinder, @"fileFinder");
            Precondition.ArgumentNotNull(version, @"version");

            // The constructor already adds the snapshot to the parent, so a later exception while
            // parsing leaves a half-filled snapshot in the folder.
            Snapshot newSnapshot = new Snapshot(parentFolder);

            // Get the Name from the snapshot node.
			newSnapshot.Name = snapshotNode.GetAttribute(SnapshotXmlConstants.NameAttribute, string.Empty);

            // Get ID from snapshot node if possible.
            string tempID = newSnapshot.ID;
            // A missing id attribute gives an empty string, in which case the generated GUID is
            // kept.
            newSnapshot.ID = snapshotNode.GetAttribute(SnapshotXmlConstants.IdAttribute, string.Empty);
            if(newSnapshot.ID.Equals(string.Empty))
            {
                newSnapshot.ID = tempID;
            }

            // Get the keyframenode
            XPathNavigator keyframeNode = snapshotNode.SelectSingleNode(string.Format(SnapshotXmlConstants.ChildItemFormattableSearchString, SnapshotXmlConstants.SnapshotDataNode));
            Invariant.ObjectNotNull(keyframeNode, @"keyframeNode");

            // Keyframes are read as the current data version, whatever version the metadata file
            // has.
            newSnapshot.KeyFrameData = m_CurrentConfiguration.AnimationManager.ReadKeyFrame(keyframeNode, 
                                                                                            SnapshotXmlConstants.KeyFrameNamespacePrefix, 
                                                                                            SnapshotXmlConstants.KeyFrameNamespaceUri, 
                                                                                            new Version(ThreeKOKnowledgeObject.CurrentDataVersion));

            // Get the BackgroundColor node
            XPathNavigator colorNode = snapshotNode.SelectSingleNode(string.Format(SnapshotXmlConstants.ChildItemFormattableSearchString, SnapshotXmlConstants.BackgroundColorNode));
            Invariant.ObjectNotNull(colorNode, @"colorNode");

            // Colour is opaque RGB; values outside 0 to 255 make Color.FromArgb throw, and a
            // missing attribute makes XmlConvert throw.
            newSnapshot.BackgroundColor = Color.FromArgb(XmlConvert.ToInt32(colorNode.GetAttribute(SnapshotXmlConstants.RedAttribute, string.Empty)), XmlConvert.ToInt32(colorNode.GetAttribute(SnapshotXmlConstants.GreenAttribute, string.Empty)), XmlConvert.ToInt32(colorNode.GetAttribute(SnapshotXmlConstants.BlueAttribute, string.Empty)));

            // Release any background image the new snapshot may already hold.
            if(newSnapshot.BackgroundImage != null)
            {
                newSnapshot.BackgroundImage.Dispose();
                newSnapshot.BackgroundImage = null;
            }

            if(version >= BackgroundImagesIncludedBaseVersion)
            {
                // In the 6.0 metadata, we assume that the image node is not empty.
                XPathNavigator backgroundImagePathNode = snapshotNode.SelectSingleNode(string.Format(SnapshotXmlConstants.ChildItemFormattableSearchString, SnapshotXmlConstants.BackgroundImageNode));

                // Ok, the snapshot may be somewhere in between 6.0 and current which could not have the needed 
                // information to reconstruct the id and image name for loading the backrgound image.
                if(backgroundImagePathNode != null)
                {
                    string imageIdText = backgroundImagePathNode.GetAttribute(SnapshotXmlConstants.ImageGuidAttribute, string.Empty);
                    // A malformed guid string throws FormatException and stops the whole load.
                    Guid imageId = string.IsNullOrEmpty(imageIdText) ? Guid.Empty : new Guid(imageIdText);
                    // Keep the original file name
                    string imageName = backgroundImagePathNode.GetAttribute(SnapshotXmlConstants.ImageNameAttribute, string.Empty);
                    string fullImagePath = ImageIO.GetFullImagePath(SnapshotManager.GetBackgroundImageFolderPath(fileFinder, m_CurrentConfiguration.ID), imageId, imageName);
                    // PopulateBackgroundImage sets BackgroundImagePath so don't set it again.  Pass along relative path...
                    PopulateBackgroundImage(fileFinder, newSnapshot, fullImagePath, imageName, imageId);
                }
                else
                {
                    // No background image node, get the image directly from the cache, if possible.
                    string fullImagePath = SnapshotManager.GetBackgroundImageFileName(newSnapshot.ID, fileFinder, m_CurrentConfiguration.ID);
                    // Need the orginal file name
                    string imageName = System.IO.Path.GetFileName(fullImagePath);
                    // Without a stored image guid a new one is made, so this image gets a
                    // different ID on each load.
                    PopulateBackgroundImage(fileFinder, newSnapshot, fullImagePath, imageName, Guid.NewGuid());
                }
            }
        }

        /// <summary>
        /// Folders nest by recursion, so depth is bounded only by the XML.
        /// </summary>
        private void ParseFolder(ISnapshotFolder parentFolder, XPathNavigator folderNode, FileFinder fileFinder, Version version)
        {
            Precondition.ArgumentNotNull(parentFolder, @"parentFolder");
            Precondition.ArgumentNotNull(folderNode, @"folderNode");
            Precondition.ArgumentNotNull(fileFinder, @"fileFinder");
            Precondition.ArgumentNotNull(version, @"version");

            SnapshotFolder newSnapshotFolder = new SnapshotFolder(parentFolder);

            // Get the Name from the folder node.
			newSnapshotFolder.Name = folderNode.GetAttribute(SnapshotXmlConstants.NameAttribute, string.Empty);

            // Get the child items node.
            ParseItems(newSnapshotFolder, folderNode.SelectChildren(XPathNodeType.Element), fileFinder, version);
        }

        /// <summary>
        /// PopulateBackgroundImage attempts to load the background image from the cached location and add it to the snapshot background
        /// image property.  If the file does not exist, the snapshot is left unchanged.
        /// </summary>
        /// <param name="fileFinder">The FileFinder instace that retrieves image.</param>
        /// <param name="snapShot">The snapshot that needs the image updated.</param>
        /// <param name="imagePath">The imagePath to use when retrieving the image.</param>
        private void PopulateBackgroundImage(FileFinder fileFinder, ISnapshot snapShot, string imagePath, string imageName, Guid imageGuid)
        {
            Precondition.ObjectNotNull(fileFinder, @"fileFinder");
            Precondition.ObjectNotNull(snapShot, @"start");
            Precondition.Check(!string.IsNullOrEmpty(imagePath), @"imagePath");

            // A missing file leaves the snapshot without a background image; it is not an error.
            if(fileFinder.FileExists(imagePath))
            {
                // The tag value returned by GetStream is not used.
                int dummyTag = 0;
                using(Stream imageStream = fileFinder.GetStream(imagePath, ref dummyTag))
                {
                    if(imageStream != null)
                    {
                        // Dispose the old image first - NOTE: This should not happen, since typically a new snapshot is just created and passed in, but
                        // it could in theory happen.
                        if(snapShot.BackgroundImage != null)
                        {
                            snapShot.BackgroundImage.Dispose();
                            snapShot.BackgroundImage = null;
                        }

                        // Clone lets the image outlive the stream disposed at the end of the using
                        // block; Image.FromStream needs its stream kept open.
                        snapShot.BackgroundImage = new EmbeddedImage(Image.FromStream(imageStream).Clone() as System.Drawing.Image, imageName, imageGuid);
                    }
                }
            }
        }
	}
}
