namespace RallaLia.PKM.Framework.ObjectManagement.Attachments
{
	#region Using Directives

	using RallaLia.Extensibility.KnowledgeObject.PartClassification;
	using RallaLia.Extensibility.N3D;
	using RallaLia.Extensibility.N3DServices;
	using RallaLia.Extensibility.KnowledgeObject.Parts;
	using N3DServices;
	using Diagnostics;
	using System.Collections.Generic;
	using System.Collections;
	using System;

	#endregion Using Directives

	/// <summary>
	/// Wraps AttachmentRegistry, keeps part classifications in step with registration and caches
	/// the by-parent grouping.
	/// </summary>
	internal class FrameworkAttachmentRegistry : IDisposable
	{
		private IPartClassifications m_PartClassifications;
		private AttachmentRegistry m_AttachmentRegistry = new AttachmentRegistry();
		private IDictionary<IWorkspaceObject, ICollection<AttachRelationshipInfo>>
			m_CachedAttachRelationshipsSortedByParent;

		public FrameworkAttachmentRegistry(IPartClassifications partClassifications)
		{
			Precondition.ArgumentNotNull(partClassifications, "partClassifications");
			m_PartClassifications = partClassifications;
		}

		#region IDisposable members

		public void Dispose()
		{
			m_PartClassifications = null;
			if (m_AttachmentRegistry != null)
			{
				m_AttachmentRegistry.Dispose();
				m_AttachmentRegistry = null;
			}
			// Cleared so a disposed instance cannot hand out a stale grouping.
			m_CachedAttachRelationshipsSortedByParent = null;
		}

		#endregion IDisposable members

		private FrameworkAttachmentRegistry()
		{
		}

		public void RegisterWorkspaceObject(IWorkspaceObject workspaceObject)
		{
			Precondition.ArgumentNotNull(workspaceObject, "workspaceObject");
			m_AttachmentRegistry.RegisterWorkspaceObject(workspaceObject);
			// Only parts carry a classification, so other workspace objects are registered with
			// the attachment registry alone.
			if (workspaceObject is IPart)
				m_PartClassifications.RegisterPart(workspaceObject as IPart);
		}

		public void UnregisterWorkspaceObject(IWorkspaceObject workspaceObject)
		{
			Precondition.ArgumentNotNull(workspaceObject, "workspaceObject");
			// Classifications are dropped before the attachment registry forgets the object, the
			// reverse of registration order.
			if (workspaceObject is IPart)
				m_PartClassifications.UnregisterPart(workspaceObject as IPart);
			m_AttachmentRegistry.UnregisterWorkspaceObject(workspaceObject);
		}

		public ICollection GetWorkspaceObjects()
		{
			return m_AttachmentRegistry.GetWorkspaceObjects();
		}

		public ICollection<AttachRelationshipInfo> GetAttachRelationships()
		{
			return m_AttachmentRegistry.GetAttachRelationships();
		}

		public IDictionary<IWorkspaceObject, ICollection<AttachRelationshipInfo>>
			GetAttachRelationshipsSortedByParent()
		{
			// Built lazily and reused until a create or delete through this class sets it back to
			// null; changes made directly on the inner registry do not clear it.
			if (m_CachedAttachRelationshipsSortedByParent == null)
				m_CachedAttachRelationshipsSortedByParent =
					m_AttachmentRegistry.GetAttachRelationshipsSortedByParent();
			return m_CachedAttachRelationshipsSortedByParent;
		}

		public ICollection<AttachRelationshipInfo> GetAttachRelationships(string classification)
		{
			Precondition.ArgumentNotNull(classification, "classification");
			Precondition.ArgumentNotEmpty(classification, "classification");

			IDictionary<string, AttachRelationshipInfo> relationships =
          new Dictionary<string, AttachRelationshipInfo>();

			ICollection<IPart> parts = m_PartClassifications.GetParts(classification);
			ICollection<AttachRelationshipInfo> partRelationships;
			foreach (IWorkspaceObject component in parts)
			{
				partRelationships = GetAttachRelationships(component);
				foreach (AttachRelationshipInfo info in partRelationships)
				{
					// Relationships are keyed by TransformTraitID, so a link reached through
					// several parts of the same classification is returned once and the first one
					// seen wins.
					if (!relationships.ContainsKey(info.TransformTraitID))
						relationships.Add(info.TransformTraitID, info);
				}
			}

			return relationships.Values;
		}

		public ICollection<AttachRelationshipInfo> GetAttachRelationships(IWorkspaceObject childWorkspaceObject)
		{
			return m_AttachmentRegistry.GetAttachRelationships(childWorkspaceObject);
		}

		public void DeleteAllAttachRelationships(IWorkspaceObject childWorkspaceObject)
		{
			// Any change to the links invalidates the cached by-parent grouping.
			m_CachedAttachRelationshipsSortedByParent = null;
			m_AttachmentRegistry.DeleteAllAttachRelationships(childWorkspaceObject);
		}

		public bool AttachRelationshipExists(IWorkspaceObject childWorkspaceObject, IWorkspaceObject parentWorkspaceObject, string location)
		{
			return m_AttachmentRegistry.AttachRelationshipExists(childWorkspaceObject, parentWorkspaceObject, location);
		}

		public AttachRelationshipInfo GetAttachRelationship(IWorkspaceObject childWorkspaceObject, IWorkspaceObject parentWorkspaceObject, string location)
		{
			return m_AttachmentRegistry.GetAttachRelationship(childWorkspaceObject, parentWorkspaceObject, location);
		}

		public AttachRelationshipInfo NewAttachRelationship(string type, IWorkspaceObject child, IWorkspaceObject parent, string location)
		{
			m_CachedAttachRelationshipsSortedByParent = null;
			return m_AttachmentRegistry.NewAttachRelationship(type, child, parent, location);
		}

		public AttachRelationshipInfo NewAttachRelationship(string type, IWorkspaceObject child, IWorkspaceObject parent, IMatrix4x4 relativeChildTransform, string location)
		{
			m_CachedAttachRelationshipsSortedByParent = null;
			return m_AttachmentRegistry.NewAttachRelationship(type, child, parent, relativeChildTransform, location);
		}

		public void DeleteAttachRelationship(AttachRelationshipInfo relationship)
		{
			m_AttachmentRegistry.DeleteAttachRelationship(relationship);
			// Cleared after the delete here, unlike the create paths, which clear it before
			// delegating.
			m_CachedAttachRelationshipsSortedByParent = null;
		}

		public void AttachObjects(IWorkspaceObject child, IWorkspaceObject parent, string location)
		{
			Precondition.ArgumentNotNull(child, "child");
			Precondition.ArgumentNotNull(parent, "parent");
			Precondition.ArgumentNotNull(location, "location");

			// When attaching a new child to a parent, normally there is some
			// number of children that are already attached at the same location.
			// All the existing children need to have a temporary relationship
			// to the new parent so they don't appear in the browser when the
			// object graph is about to be written to file.  Otherwise, when
			// either the antecedent or dependent are deleted, all the children
			// that were in the way will show up in their original place
			// according to the last transform in the persistent object graph.

			IPart childPart = child as IPart;
			bool newTempRelationship = false;

			// The temporary-link step runs only for parts that are not already attached to this
			// parent at this location; non-parts go straight to the plain attach.
			if (childPart != null
				&& !AttachRelationshipExists(child, parent, location))
			{
				// Find any other components that are already attached to the
				// parent at the specified location.
				ICollection<AttachRelationshipInfo> relationships =
					GetAttachRelationships(childPart.Classification);

				bool foundExistingChild = false;
				foreach (AttachRelationshipInfo info in relationships)
				{
					// Only look for primary relationships; generally, there
					// will only be one of these per component.  In the future
					// if secondary relationships are allowed to be created at
					// run-time, we will want to duplicate other aspects of the
					// relationship as well.
					if (info.Parent == parent
						&& info.Location == location && !foundExistingChild)
					{
						foundExistingChild = true;
						// A match must belong to another child, since the check above ruled out an
						// existing link for this one.
						Invariant.Check(info.Child != child,
            	"Expecting to find a relationship with a different child.");

						// Add a temporary relationship from the existing child
						// to the new parent, that duplicates the transforms
						// from the existing relationship.
						m_AttachmentRegistry.NewAttachRelationship(
							AttachRelationshipTypes.Temporary, child, info.Parent,
							info.RelativeChildTransform, info.Location);

						newTempRelationship = true;
					}
				}
			}

			// Runs whether or not a temporary link was added.
			m_AttachmentRegistry.AttachObjects(child, parent, location);

			// Remove all the temporary relationships we added.
			if (newTempRelationship)
			{
				// Every Temporary link on the child is removed, including any that existed before
				// this call.
				ICollection<AttachRelationshipInfo> info =
					m_AttachmentRegistry.GetAttachRelationships(child);
				foreach (AttachRelationshipInfo relationship in info)
				{
					if (relationship.Type.Equals(AttachRelationshipTypes.Temporary))
						m_AttachmentRegistry.DeleteAttachRelationship(relationship);
				}
				newTempRelationship = false;
			}
		}

		public void DetachChildObject(IWorkspaceObject child)
		{
			m_AttachmentRegistry.DetachChildObject(child);
		}

		public bool ChildObjectAttached(IWorkspaceObject child, out IWorkspaceObject parent, out string location)
		{
			return m_AttachmentRegistry.ChildObjectAttached(child, out parent, out location);
		}
	}
}
