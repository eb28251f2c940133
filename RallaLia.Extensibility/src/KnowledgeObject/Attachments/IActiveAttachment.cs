/*
 * Declares a disposable link that ties a child workspace object to a parent at a named location
 * string, with all three exposed read-only.
 */
using System;
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.Extensibility.KnowledgeObject.Attachments
{
    public interface IActiveAttachment : IDisposable
    {
        IWorkspaceObject Child { get; }

        IWorkspaceObject Parent { get; }

        string Location { get; }
    }
}
