/*
 * Declares the disposable set of live attachments. Attach links one child to a parent at a
 * location and returns the new IActiveAttachment; lookups then go by child (GetAttachment,
 * IsAttached) or by parent (GetAttachments). The Interpret methods share one name pattern at four
 * scopes: everything, a collection of workspace objects, a collection of hierarchy part nodes, or
 * one workspace object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.Extensibility.KnowledgeObject.Attachments
{
    public interface IActiveAttachments : IDisposable
    {
        int AttachedChildren { get; }

        int DetachedChildren { get; }
        
        IActiveAttachment Attach(IWorkspaceObject child, IWorkspaceObject parent, string location);
        
        void DetachChild(IWorkspaceObject child);
        
        IActiveAttachment GetAttachment(IWorkspaceObject child);

        ICollection<IActiveAttachment> GetAttachments(IWorkspaceObject parent);

		/// <summary>
		/// Takes a typed collection of relationships and returns a collection of the same element
		/// type.
		/// </summary>
		ICollection<IAttachRelationship> GetUnoccupiedAttachRelationships(ICollection<IAttachRelationship> attachRelationships);

        void InterpretUsingCurrentLocations();

        /// <summary>
        /// This overload and the next take the non-generic ICollection, so the element type of what
        /// is passed is not checked at compile time.
        /// </summary>
        void InterpretUsingCurrentLocationsForWorkspaceObjects(ICollection workspaceObjects);

        void InterpretUsingCurrentLocationsForHierarchyNodes(ICollection partNodes);

        void InterpretUsingCurrentLocation(IWorkspaceObject workspaceObject);

        bool IsAttached(IWorkspaceObject child);
    }
}
