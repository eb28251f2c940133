/*
 * Declares the disposable set of primary attach relationships. One primary relationship is looked
 * up per child, and an attachment level per workspace object. GetAttachedNodes lists what hangs on
 * a part, with or without descendants. Parts are moved to a new parent in three forms: one part, a
 * list sharing one parent, or a map giving each part its own parent.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.Extensibility.KnowledgeObject.Attachments
{
	public interface IPrimaryAttachRelationships : IDisposable
	{
		List<IAttachRelationship> GetAllPrimaryRelationships();

		IAttachRelationship GetPrimaryRelationshipByChild(IWorkspaceObject child);

		int GetAttachmentLevel(IWorkspaceObject workspaceObject);

		IList<IWorkspaceObject> GetAttachedNodes(IWorkspaceObject part, bool includeDescendants);

		void MovePartToNewParent(IWorkspaceObject part, IWorkspaceObject newParent);

		void MovePartsToNewParent(IList<IWorkspaceObject> parts, IWorkspaceObject newParent);

		void MovePartsToNewParents(IDictionary<IWorkspaceObject, IWorkspaceObject> partsToNewParent);
	}
}
