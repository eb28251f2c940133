namespace RallaLia.PKM.Framework.ObjectManagement.SnapshotManagement
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.IO;
    using System.Xml;
    using RallaLia;
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.Framework.DataTransport;
    using RallaLia.PKM.Framework.FileManagement;
    using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.DataTransport;
    using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
    using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
    using RallaLia.PKM.Framework.Utility;
    using RallaLia.Extensibility.KnowledgeObject;
    using RallaLia.Extensibility.KnowledgeObject.Animations;
    using RallaLia.Extensibility.KnowledgeObject.Constraint;
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
    using RallaLia.Extensibility.KnowledgeObject.Snapshot;
    using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

    /// <summary>
    /// Defines how to save 3KO snapshots as an XML file.
    /// </summary>
    /// <seealso cref="SnapshotDataLoader"/>
    /// <seealso cref="IDataSaver"/>
    /// <seealso cref="DataSaverManager"/>
    public class SnapshotDataSaver : BaseDataSaver
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SnapshotDataSaver"/> class.
        /// </summary>
        /// <param name="eventHubKey">Key to event hub instance.</param>
        /// <param name="context">Knowledge object context.</param>
        public SnapshotDataSaver(object eventHubKey, KnowledgeObjectContext context)
            : base(eventHubKey, context)
        {
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Saves the 3KO snapshots as XML to the given stream.
        /// </summary>
        /// <param name="dataStream">The stream to save the snapshots data.</param>
        /// <param name="fileFinder">File finder.</param>
        public void SaveData(Stream dataStream, FileFinder fileFinder)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            XmlDocument document = new XmlDocument();

            // Root node for conversion
            XmlElement documentRoot = document.CreateElement(SnapshotXmlConstants.SnapshotNamespace, SnapshotXmlConstants.RootName, SnapshotXmlConstants.SnapshotNamespaceUri);

            this.BuildMetadata(document, documentRoot);
            this.BuildSnapshotDocument(document, documentRoot, fileFinder);           
            // By this point the background images have already been written to their folder, so an
            // exception from the image save leaves the stream unwritten.
            document.Save(dataStream);
        }
        #endregion

        #region Private/Protected methods

        internal static void RemoveInvalidConstraintsFromXml(IKnowledgeObjectContext context, XmlDocument sourceDocument, 
            ICollection<IConstraint> constraintsToRemove)
        {
            Precondition.ArgumentNotNull(sourceDocument, "sourceDocument");
            Precondition.ArgumentNotNull(constraintsToRemove, "constraintsToRemove");

            // Both arguments are checked here before the base class does the removal.
            BaseDataSaver.RemoveInvalidConstraintsFromXml(sourceDocument, constraintsToRemove);
        }

        /// <summary>
        /// Gets the data reference type, schema locations and transforms for the snapshot data.
        /// </summary>
        /// <param name="version">version</param>
        /// <param name="dataReferenceType">dataReferenceType</param>
        /// <param name="schemaLocations">schemaLocations</param>
        /// <param name="transforms">transforms</param>
        protected override void GetTransformationInformation(Version version, out string dataReferenceType,
            out StringCollection schemaLocations, out ArrayList transforms)
        {
            dataReferenceType = "snapshots";
            schemaLocations = new StringCollection();
            schemaLocations.Add(SnapshotManager.SchemaLocation);
            // The transform list depends on the version passed in. Only the snapshot schema
            // location is supplied.
            transforms = SnapshotManager.PrepareTransformCollections(version);
        }

        /// <summary>
        /// Builds the meta data and add to the <paramref name="documentRoot"/>.
        /// </summary>
        /// <param name="sourceDocument">XML document.</param>
        /// <param name="documentRoot">XmlElement directly child of XMLDocument.</param>
        private void BuildMetadata(XmlDocument sourceDocument, XmlElement documentRoot)
        {
            Precondition.ArgumentNotNull(sourceDocument, "sourceDocument");
            Precondition.ArgumentNotNull(documentRoot, "documentRoot");

            // Metadata
            XmlElement metadataNode = sourceDocument.CreateElement(
                SnapshotXmlConstants.SnapshotNamespace,
                SnapshotXmlConstants.MetadataNode,
                SnapshotXmlConstants.SnapshotNamespaceUri
            );
            // Records the data version current at save time. Transforms for upgrading are chosen
            // per version.
            metadataNode.SetAttribute(SnapshotXmlConstants.VersionAttribute, ThreeKOKnowledgeObject.CurrentDataVersion);
            documentRoot.AppendChild(metadataNode);
            // The root element joins the document only here, so SaveData must call this before
            // building the items. Doing it first also makes the metadata element the root's first
            // child, ahead of the items element.
            sourceDocument.AppendChild(documentRoot);
        }

        /// <summary>
        /// Builds the snapshot document and add to the <paramref name="documentRoot"/>.
        /// </summary>
        /// <param name="sourceDocument">XML document.</param>
        /// <param name="documentRoot">XmlElement directly child of XMLDocument.</param>
        /// <param name="fileFinder">File finder for data save.</param>
        private void BuildSnapshotDocument(XmlDocument sourceDocument, XmlElement documentRoot, FileFinder fileFinder)
        {
            Precondition.ArgumentNotNull(sourceDocument, "sourceDocument");
            Precondition.ArgumentNotNull(documentRoot, "documentRoot");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            // Filled while the tree is built and consumed once afterwards by the image save.
            IList<IHasImage> snapshotsWithImages = new List<IHasImage>();
            
            XmlElement itemsNode = sourceDocument.CreateElement(
                SnapshotXmlConstants.SnapshotNamespace,
                SnapshotXmlConstants.ItemsNode,
                SnapshotXmlConstants.SnapshotNamespaceUri);

            // Only snapshots of the active configuration are written.
            ISnapshotManager snapshotManager = this.m_KnowledgeObjectContext.ActiveConfiguration.SnapshotManager;

            // Iterate through all the children
            foreach (ISnapshotBase child in snapshotManager.RootFolder.ChildNodeCollection)
            {
                // The root folder gets no element of its own; its direct children become children
                // of the items node.
                itemsNode.AppendChild(this.BuildItem(sourceDocument, child, fileFinder, snapshotsWithImages));
            }
            // Save the images
            string imageFolderPath = SnapshotManager.GetBackgroundImageFolderPath(fileFinder, this.m_KnowledgeObjectContext.ActiveConfiguration.ID);            
            // Images are written only after the whole tree has been walked, so the list holds
            // background images from every folder depth. The folder is keyed by the same active
            // configuration whose snapshots are being saved.
            ImageIO.SaveImages(snapshotsWithImages, imageFolderPath, fileFinder);

            documentRoot.AppendChild(itemsNode);
        }

        /// <summary>
        /// Stores an item (either a snapshot or a snapshot folder), and then recursively through its children.
        /// </summary>
        /// <param name="sourceDocument">XML document.</param>
        /// <param name="item">item to build.</param>
        /// <param name="fileFinder">File finder for generating background image file path.</param>
        /// <param name="snapshotsWithImages">The collection for storing snapshot with backgroundImages. So the images could be saved after snapshot data saved.</param>
        /// <returns>XmlElement of <paramref name="item"/>.</returns>
        private XmlElement BuildItem(XmlDocument sourceDocument, ISnapshotBase item, FileFinder fileFinder, IList<IHasImage> snapshotsWithImages)
        {
            Precondition.ArgumentNotNull(sourceDocument, "sourceDocument");
            Precondition.ArgumentNotNull(item, "item");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            // Create the element
            if (item is ISnapshot)
            {
                // The snapshot test comes first, so an item implementing both interfaces is
                // written as a snapshot.
                return this.BuildSnapshot(sourceDocument, item as ISnapshot, fileFinder, snapshotsWithImages);
            }

            // Any ISnapshotBase that is neither a snapshot nor a folder fails this check.
            Invariant.Check(item is ISnapshotFolder, "item is neither snapshot nor snapshot folder");
            return this.BuildSnapshotFolder(sourceDocument, item as ISnapshotFolder, fileFinder, snapshotsWithImages);
        }

        /// <summary>
        /// Stores a snapshot node.
        /// </summary>
        /// <param name="sourceDocument">XML document.</param>
        /// <param name="snapshot">snapshot to build.</param>
        /// <param name="fileFinder">File finder for generating background image file path.</param>
        /// <param name="snapshotsWithImages">The collection for storing snapshot with backgroundImages. So the images could be saved after snapshot data saved.</param>
        /// <returns>XmlElement of <paramref name="snapshot"/>.</returns>
        private XmlElement BuildSnapshot(XmlDocument sourceDocument, ISnapshot snapshot, FileFinder fileFinder, IList<IHasImage> snapshotsWithImages)
        {
            Precondition.ArgumentNotNull(sourceDocument, "sourceDocument");
            Precondition.ArgumentNotNull(snapshot, "snapshot");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            // Create snapshot element
            XmlElement snapshotNode = sourceDocument.CreateElement(SnapshotXmlConstants.SnapshotNamespace, SnapshotXmlConstants.SnapshotNode, SnapshotXmlConstants.SnapshotNamespaceUri);

            // Set the name and id attribute for snapshot.
            snapshotNode.SetAttribute(SnapshotXmlConstants.NameAttribute, snapshot.Name);
            snapshotNode.SetAttribute(SnapshotXmlConstants.IdAttribute, snapshot.ID);

            // Create background color element. This element should always exist.            
            XmlElement backgroundColorNode = sourceDocument.CreateElement(SnapshotXmlConstants.SnapshotNamespace, SnapshotXmlConstants.BackgroundColorNode, SnapshotXmlConstants.SnapshotNamespaceUri);
            // Invariant culture keeps the colour numbers independent of the current culture. Each
            // component goes into its own attribute.
            backgroundColorNode.SetAttribute(SnapshotXmlConstants.RedAttribute, snapshot.BackgroundColor.R.ToString(CultureInfo.InvariantCulture));
            backgroundColorNode.SetAttribute(SnapshotXmlConstants.GreenAttribute, snapshot.BackgroundColor.G.ToString(CultureInfo.InvariantCulture));
            backgroundColorNode.SetAttribute(SnapshotXmlConstants.BlueAttribute, snapshot.BackgroundColor.B.ToString(CultureInfo.InvariantCulture));
            // Append the element
            snapshotNode.AppendChild(backgroundColorNode);

            // Create background image element.
            if (snapshot.BackgroundImage != null)
            {
                // Add the background image to the collection, which will be later processed.
                snapshotsWithImages.Add(snapshot.BackgroundImage);
                // The image is recorded for the later ImageIO pass and is not embedded. Only its
                // guid and name are stored in this element.
                XmlElement backgroundImageNode = sourceDocument.CreateElement(SnapshotXmlConstants.SnapshotNamespace, SnapshotXmlConstants.BackgroundImageNode, SnapshotXmlConstants.SnapshotNamespaceUri);
                // Guid.ToString() with no format argument gives the hyphenated 32-digit form.
                backgroundImageNode.SetAttribute(SnapshotXmlConstants.ImageGuidAttribute, snapshot.BackgroundImage.ImageGuid.ToString());
                backgroundImageNode.SetAttribute(SnapshotXmlConstants.ImageNameAttribute, snapshot.BackgroundImage.ImageName);
                // Append the image element
                snapshotNode.AppendChild(backgroundImageNode);
            }

            // Save the keyframe data            
            XmlElement snapshotDataNode = sourceDocument.CreateElement(SnapshotXmlConstants.SnapshotNamespace, SnapshotXmlConstants.SnapshotDataNode, SnapshotXmlConstants.SnapshotNamespaceUri);

            // A snapshot is a single pose, so it is wrapped as a one-entry keyframe dictionary at
            // time zero. This lets the animation keyframe writer produce the pose data.
            IKeyFrameDictionary keyFrameDictionary = new KeyFrameDictionary(m_KnowledgeObjectContext.EventHubKey);
            keyFrameDictionary.Add(TimeSpan.Zero, snapshot.KeyFrameData);
            // Keyframe elements use their own namespace prefix and URI, separate from the snapshot
            // namespace. The node list is collected with the hierarchy root selector negated.
            AnimationDataSaver.CreateKeyFrameElement(snapshotDataNode, snapshot.KeyFrameData, null,
                m_KnowledgeObjectContext.HierarchyRoot.Collect(!NodeCollector.Selector.Root), keyFrameDictionary, sourceDocument, SnapshotXmlConstants.KeyFrameNamespacePrefix,
                SnapshotXmlConstants.KeyFrameNamespaceUri);
            // Append the element.
            snapshotNode.AppendChild(snapshotDataNode);

            // Return the node
            return snapshotNode;
        }

        /// <summary>
        /// Stores a snapshot folder node.
        /// </summary>
        /// <param name="sourceDocument">XML document.</param>
        /// <param name="folder">snapshot folder to build.</param>
        /// <param name="fileFinder">File finder for generating background image file path.</param>
        /// <param name="snapshotsWithImages">The collection for storing snapshot with backgroundImages. So the images could be saved after snapshot data saved.</param>
        /// <returns>XmlElement of <paramref name="folder"/>.</returns>
        private XmlElement BuildSnapshotFolder(XmlDocument sourceDocument, ISnapshotFolder folder, FileFinder fileFinder, IList<IHasImage> snapshotsWithImages)
        {
            Precondition.ArgumentNotNull(sourceDocument, "sourceDocument");
            Precondition.ArgumentNotNull(folder, "folder");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            // Wrap the snapshots in a folder node
            XmlElement folderNode = sourceDocument.CreateElement(SnapshotXmlConstants.SnapshotNamespace, SnapshotXmlConstants.SnapshotFolderNode, SnapshotXmlConstants.SnapshotNamespaceUri);
            // A folder without a parent folder is written with no name attribute.
            if (folder.ParentFolder != null)
            {
                folderNode.SetAttribute(SnapshotXmlConstants.NameAttribute, folder.Name);
            }

            foreach (ISnapshotBase child in folder.ChildNodeCollection)
            {
                // Children are written depth first in collection order, with one level of
                // recursion per folder nesting level.
                folderNode.AppendChild(this.BuildItem(sourceDocument, child, fileFinder, snapshotsWithImages));
            }

            return folderNode;
        }
        #endregion
    }
}
