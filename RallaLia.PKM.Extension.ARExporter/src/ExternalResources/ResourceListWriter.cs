/*
 * Serializes resource lists to XML on a stream. Write builds one root element and appends one
 * element per list through the list overload of XmlElementFrom. That overload appends one child
 * per item through the item overload, and then the document is saved. Lists and items keep their
 * enumeration order. All element and attribute names come from the base class.
 */
namespace RallaLia.PKM.Extension.ARExporter.ExternalResources
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Xml;
    using PKM.Diagnostics;

    public class ResourceListWriter : ResourceListPersistenceBase
    {
        // Methods
        public void Write(IEnumerable<ResourceListData> resourceLists, Stream stream)
        {
            Precondition.ArgumentNotNull(resourceLists, "resourceLists");
            Precondition.ArgumentNotNull(stream, "stream");

            // The document is built in memory and saved only at the end, so an exception while
            // building writes nothing to the stream.
            var document = new XmlDocument();

            var root = document.CreateElement(ResourcesElementName);
            document.AppendChild(root);

            foreach (var list in resourceLists)
            {
                root.AppendChild(XmlElementFrom(list, document));
            }

            document.Save(stream);
        } // Write()

        private static XmlElement XmlElementFrom(IResourceItem resource, XmlDocument document)
        {
            var element = document.CreateElement(ResourceDataElementName);

            element.SetAttribute(TitleAtrributeName, resource.Title);
            element.SetAttribute(IdAttributeName, resource.UniqueId.ToString());
            // Only the file name part of the original path is stored, e.g. a path ending in
            // media\clip.mp4 is written as clip.mp4.
            element.SetAttribute(OriginalPathAttributeName, Path.GetFileName(resource.OriginalFileName));
            element.SetAttribute(KnowledgePathAttributeName, resource.KnowledgeFilePath);
            element.SetAttribute(TypeAttributeName, resource.ResourceType);
            // Invariant culture keeps the number format independent of the machine's regional
            // settings.
            element.SetAttribute(OrderAttributeName, resource.Order.ToString(CultureInfo.InvariantCulture));

            return element;
        } // XmlElementFrom()

        private static XmlElement XmlElementFrom(ResourceListData resourceList, XmlDocument document)
        {
            var element = document.CreateElement(ResourceListDataElementName);
            element.SetAttribute(ResourceListAttributeName, resourceList.Name);

            foreach (var resource in resourceList.Items)
            {
                element.AppendChild(XmlElementFrom(resource, document));
            }

            return element;
        } // XmlElementFrom()
    } // Class.
} // Namespace.
