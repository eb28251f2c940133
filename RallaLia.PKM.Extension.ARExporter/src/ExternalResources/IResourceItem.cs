/*
 * Declares the settable data of one resource item: title, original file name, Guid identity, file
 * path, type and ordering.
 */
using System;

namespace RallaLia.PKM.Extension.ARExporter.ExternalResources
{
    public interface IResourceItem
    {
        string Title { get; set; }
        string OriginalFileName { get; set; }
        Guid UniqueId { get; set; }
        string KnowledgeFilePath { get; set; }
        string ResourceType { get; set; }
        int Order { get; set; }
    }
}
