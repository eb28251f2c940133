/*
 * Looks up attach locations per workspace object: which objects have any, a yes/no check, every
 * location of one object, or a single location.
 */
using System.Collections.Generic;
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.Extensibility.KnowledgeObject.Attachments
{
    public interface IAttachLocations
    {
        ICollection<IWorkspaceObject> WorkspaceObjectsForAttachLocations { get; }

        bool HasAttachLocations(IWorkspaceObject workspaceObject);

        ICollection<IAttachLocation> GetAttachLocations(IWorkspaceObject workspaceObject);

        /// <summary>
        /// Takes both the location name and the object, so the same name can be looked up on
        /// different objects.
        /// </summary>
        IAttachLocation GetAttachLocation(string location, IWorkspaceObject workspaceObject);
    }
}
