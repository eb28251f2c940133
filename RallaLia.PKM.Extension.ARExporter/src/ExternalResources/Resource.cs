/*
 * Holds one external resource's title, file names, type and order. Each new instance gets a fresh
 * Guid, so items start with distinct identifiers.
 */
namespace RallaLia.PKM.Extension.ARExporter.ExternalResources
{
    using System;

    public class Resource : IResourceItem
    {
        // Constructors
        public Resource()
        {
            // UniqueId keeps a public setter, so this generated value can be overwritten later.
            UniqueId = Guid.NewGuid();
        }

        // Properties
        public string Title { get; set; }

        public string OriginalFileName { get; set; }

        public string KnowledgeFilePath { get; set; }

        public Guid UniqueId { get; set; }

        public string ResourceType { get; set; }

        public int Order { get; set; }
    } // Class.
} // Namespace.
