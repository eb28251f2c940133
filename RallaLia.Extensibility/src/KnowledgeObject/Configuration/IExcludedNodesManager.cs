using System;
using System.Collections.Generic;
using System.IO;

namespace RallaLia.Extensibility.KnowledgeObject.Configuration
{
    /// <summary>
    /// Part excludes one node; Branch excludes a node with its descendants.
    /// </summary>
    public enum ExcludedNodeType
    {
        Part,
        Branch,
        // Saved by name: each of these keeps its own value so that its name is written back.
        Hidden,
        Selectable,
        Mapped,
        Assembly = Branch
    }

    /// <summary>
    /// Excluded nodes by ID, loaded from and saved to a stream.
    /// </summary>
    public interface IExcludedNodesManager : IDisposable
    {
        IEnumerable<string> ExcludedNodesIds { get; }

        /// <summary>
        /// Check this before GetExcludedNodeType or GetExcludedNodeName.
        /// </summary>
        bool IsNodeExcluded(string nodeId);

        ExcludedNodeType GetExcludedNodeType(string nodeId);

        string GetExcludedNodeName(string nodeId);

        void Load(Stream inputStream);

        void Save(Stream outputStream);
    }
}
