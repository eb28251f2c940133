/*
 * Declares the disposable store of attach relationships. Queries return collections, either all of
 * them or filtered by classification, child or parent, or grouped into a dictionary keyed by
 * parent. New relationships come from NewAttachRelationship overloads, and single relationships
 * are deleted or restored one at a time. The store also hands out separate location and
 * classification views.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject.Attachments
{
	public interface IAttachRelationships : IDisposable
	{
		ICollection<IAttachRelationship> GetAttachRelationships();

		ICollection<IAttachRelationship> GetAttachRelationships(string classification);

        ICollection<IAttachRelationship> GetAttachRelationshipsForChild(IWorkspaceObject child);
        
        /// <summary>
        /// This deletes all undeletable relationships
        /// ie. ones with (del) classification
        /// AND all Attach Relationships for this child
        /// </summary>
        void DeleteAllAttachRelationshipsForChild(IWorkspaceObject child);

        ICollection<IAttachRelationship> GetAttachRelationshipsForParent(IWorkspaceObject parent);

        IDictionary<IWorkspaceObject, ICollection<IAttachRelationship>> GetAttachRelationshipsSortedByParent();

		/// <summary>
		/// Takes the same child, parent and location triple as AttachRelationshipExists, so the
		/// existence check and the fetch can be paired.
		/// </summary>
		IAttachRelationship GetAttachRelationship(IWorkspaceObject child, IWorkspaceObject parent,
			string location);


		bool AttachRelationshipExists(IWorkspaceObject child, IWorkspaceObject parent, string location);
        
		/// <summary>
		/// Every overload needs the type, child and parent; they differ only in whether a relative
		/// child transform, a location, or both are also given.
		/// </summary>
		IAttachRelationship NewAttachRelationship(string type, IWorkspaceObject child, IWorkspaceObject parent);

        IAttachRelationship NewAttachRelationship(string type, IWorkspaceObject child, IWorkspaceObject parent, string location);

		IAttachRelationship NewAttachRelationship(string type, IWorkspaceObject child, IWorkspaceObject parent, 
            IMatrix4x4 relativeChildTransform);

        IAttachRelationship NewAttachRelationship(string type, IWorkspaceObject child, IWorkspaceObject parent,
            IMatrix4x4 relativeChildTransform, string location);

		/// <summary>
		/// Takes an existing relationship object and returns an IAttachRelationship.
		/// </summary>
		IAttachRelationship RestoreAttachRelationship(IAttachRelationship relationship);

		void DeleteAttachRelationship(IAttachRelationship relationship);

		/// <summary>
		/// These two return view objects rather than collections, so location and classification
		/// queries go through IAttachLocations and IClassificationInformation.
		/// </summary>
		IAttachLocations GetAttachLocations();

        IClassificationInformation GetClassificationInformation();
	}
}
