/*
 * Names and format strings for snapshot XML: the file path pattern, namespace prefixes and URIs,
 * element and attribute names, and XPath templates.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.SnapshotManagement
{
    internal class SnapshotXmlConstants
    {
        public SnapshotXmlConstants()
        {
        }

        /// <summary>
        /// {0} is filled by string formatting; for example, "abc" gives .\abc\snapshots.zmd.
        /// </summary>
        internal static readonly string SnapshotFilePath = @".\{0}\snapshots.zmd";

        internal static readonly string SnapshotNamespace = "snapshot";
        internal static readonly string SnapshotNamespaceUri = "urn:rallalia:pkm:snapshot";
        internal static readonly string KeyFrameNamespacePrefix = "snapshotCache";
        internal static readonly string KeyFrameNamespaceUri = "urn:rallalia:pkm:snapshotCache";

        internal static readonly string RootName = "Snapshots";
        internal static readonly string MetadataNode = "metadata";
        internal static readonly string VersionAttribute = "version";

        internal static readonly string ItemsNode = "Items";
        internal static readonly string SnapshotNode = "Snapshot";

        internal static readonly string BackgroundColorNode = "BackgroundColor";
        /// <summary>
        /// The background color is stored as separate red, green and blue attributes.
        /// </summary>
        internal static readonly string RedAttribute = "red";
        internal static readonly string GreenAttribute = "green";
        internal static readonly string BlueAttribute = "blue";

        internal static readonly string BackgroundImageNode = "BackgroundImage";
        internal static readonly string ImageGuidAttribute = "guid";
        internal static readonly string ImageNameAttribute = "name";

        internal static readonly string NameAttribute = "name";
        internal static readonly string IdAttribute = "id";

        internal static readonly string SnapshotDataNode = "SnapshotData";
        internal static readonly string SnapshotFolderNode = "SnapshotFolder";

        /// <summary>
        /// Matching on local-name() ignores namespace prefixes; for "Snapshot", string.Format gives
        /// child::*[local-name()='Snapshot'], which selects direct children, while the descendant
        /// form matches at any depth.
        /// </summary>
        internal static readonly string ChildItemFormattableSearchString = "child::*[local-name()='{0}']";
        internal static readonly string DescendantFormattableSearchString = "descendant::*[local-name()='{0}']";
    }
}
