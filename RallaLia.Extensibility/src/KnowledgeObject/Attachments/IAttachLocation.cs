/*
 * Describes one named attach location that belongs to a workspace object, exposing its
 * relationships as a collection and an add method for one more relationship.
 */
using System.Collections.Generic;
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.Extensibility.KnowledgeObject.Attachments
{
    public interface IAttachLocation
    {
        string Name { get; }

        IWorkspaceObject AssociatedObject { get; }

        ICollection<IAttachRelationship> AttachRelationships { get; }

        void AddAttachRelationship(IAttachRelationship relationship);
    }
}
