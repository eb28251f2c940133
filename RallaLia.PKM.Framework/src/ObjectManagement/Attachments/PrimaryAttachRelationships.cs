/*
 * Answers questions about the tree formed by primary attach relationships in a wrapped
 * IAttachRelationships store, and moves parts within that tree. Lookups filter the store's
 * relationships by type Primary, either all of them, by child or by parent. GetAttachmentLevel
 * walks up from child to parent, and GetAttachedNodes walks down recursively. Every move goes
 * through one private method. It deletes the old primary link, creates a new one with a computed
 * relative transform, and sets the part's attached location.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.Attachments
{
	#region Using Directives

  using RallaLia.Extensibility.KnowledgeObject.Attachments;
  using RallaLia.Extensibility.N3D;
  using RallaLia.Extensibility.KnowledgeObject.Parts;
  using RallaLia.Extensibility.N3DServices;
	using N3DServices;
	using Diagnostics;
  using System.Collections.Generic;
	using System;

	#endregion Using Directives

	/// <summary>
	/// Class for providing special capabilties for workspace objects whose
  /// direct children are primary attach relationships.
	/// </summary>
  public class PrimaryAttachRelationships
    : IPrimaryAttachRelationships, IDisposable
  {
    /// <summary>
    /// Dispose sets this to null, after which any method here throws NullReferenceException.
    /// </summary>
    private IAttachRelationships m_AttachRelationships;

    public PrimaryAttachRelationships(IAttachRelationships attachRelationships)
    {
      Precondition.ArgumentNotNull(attachRelationships, "attachRelationships");
      m_AttachRelationships = attachRelationships;
    }

    #region IDisposable Members

    public void Dispose()
    {
      m_AttachRelationships = null;
    }

    #endregion

    public List<IAttachRelationship> GetAllPrimaryRelationships()
    {
      List<IAttachRelationship> relationships = new List<IAttachRelationship>();
      // Scans every relationship in the store on each call and returns a new list.
      foreach (AttachRelationship attachRelationship
        in m_AttachRelationships.GetAttachRelationships())
	    if (attachRelationship.Type.Equals(AttachRelationshipTypes.Primary))
            relationships.Add(attachRelationship);
      return relationships;
    }

    /// <summary>
    /// Returns the first primary relationship listed for the child, or null if it has none; later
    /// primary ones for the same child are ignored.
    /// </summary>
    public IAttachRelationship GetPrimaryRelationshipByChild(
      IWorkspaceObject child)
    {
      IAttachRelationship relationship = null;
      foreach (IAttachRelationship info
        in m_AttachRelationships.GetAttachRelationshipsForChild(child))
      {
        if (info.Type == AttachRelationshipTypes.Primary)
        {
          relationship = info;
          break;
        }
      }
      return relationship;
    }

    public int GetAttachmentLevel(IWorkspaceObject workspaceObject)
    {
      // Initialize to 1, because the top-level object is considered to
      // have 1 attachment level.
      int levels = 1;

      IAttachRelationship relationship =
        GetPrimaryRelationshipByChild(workspaceObject);
      // Each pass moves to the parent's own primary relationship. A part with no parent gives 1, a
      // part on a top-level parent gives 2, and each further level adds one.
      while (relationship != null)
      {
        levels++;
        relationship = GetPrimaryRelationshipByChild(relationship.Parent);
      }

      return levels;
    }

    public IList<IWorkspaceObject> GetAttachedNodes(IWorkspaceObject part,
        bool includeDescendants)
    {
      Precondition.ArgumentNotNull(part, "part");
      // The starting part itself is never added, only the objects attached below it.
      List<IWorkspaceObject> nodes = new List<IWorkspaceObject>();
      List<IAttachRelationship> parentRelationships =
        this.GetAllPrimaryRelationshipWithParent(part);

      // Declared as null first so the anonymous method can call itself. Nodes come out
      // depth-first, each child followed by its descendants before its next sibling.
      Action<IAttachRelationship> findNodes = null;
      findNodes = delegate(IAttachRelationship relationship)
      {
        nodes.Add(relationship.Child);
        if (includeDescendants)
        {
          List<IAttachRelationship> descendants =
            this.GetAllPrimaryRelationshipWithParent(relationship.Child);
          descendants.ForEach(findNodes);
        }
      };
      parentRelationships.ForEach(findNodes);

      return nodes;
    }

    public void MovePartToNewParent(IWorkspaceObject node,
        IWorkspaceObject newParent)
    {
      MoveNodeToNewParentInternal(node, newParent);
    }

    public void MovePartsToNewParent(IList<IWorkspaceObject> parts,
        IWorkspaceObject newParent)
    {
      Precondition.ArgumentNotNull(parts, "parts");
      // An empty list is rejected here, whereas MovePartsToNewParents accepts an empty dictionary
      // and does nothing.
      Precondition.ArgumentRange(parts.Count > 0, "parts");

      foreach (IWorkspaceObject part in parts)
        this.MoveNodeToNewParentInternal(part, newParent);
    }

    public void MovePartsToNewParents(
        IDictionary<IWorkspaceObject, IWorkspaceObject> partsToNewParent)
    {
      // Moves run in the dictionary's key order, each finishing its deletes and creates before the
      // next starts.
      foreach (IWorkspaceObject part in partsToNewParent.Keys)
      {
        this.MoveNodeToNewParentInternal(part, partsToNewParent[part]);
      }
    }

    /// <summary>
    /// Re-reads all primary relationships on every call, so GetAttachedNodes rescans the store once
    /// per node it visits.
    /// </summary>
    private List<IAttachRelationship> GetAllPrimaryRelationshipWithParent(
        IWorkspaceObject parent)
    {
      List<IAttachRelationship> returnInfoList = this.GetAllPrimaryRelationships();
      List<IAttachRelationship> ret =
        returnInfoList.FindAll(delegate(IAttachRelationship relationship)
      {
        return  relationship.Parent == parent;
      });

      return ret;
    }

    private void MoveNodeToNewParentInternal(IWorkspaceObject node, IWorkspaceObject newParent)
    {
      Precondition.ArgumentNotNull(node, "node");
      Precondition.ArgumentNotNull(newParent, "newParent");

      // Get the existing attach relationship for the node being moved
      IAttachRelationship existingRelationship =
        this.GetPrimaryRelationshipByChild(node);

      // Removes only the node's first primary relationship before the new one is created.
      if (existingRelationship != null)
        m_AttachRelationships.DeleteAttachRelationship(existingRelationship);

      //Note::this will remove existing relationship between the parent and new node.
      //      if the parent itself is not attached by any other object.
      //      A new parent attached to nothing (a part of a file without attachments, shown
      //      under the base part) has none to remove.
      IAttachRelationship newParentRelationship =
        existingRelationship == null ? GetPrimaryRelationshipByChild(newParent) : null;
      // This is non-null only when the node had no primary relationship, so the new parent loses
      // its own primary link only in that case.
      if (newParentRelationship != null)
          m_AttachRelationships.DeleteAttachRelationship(newParentRelationship);

      // Create the new relationship for the node
      IMatrix4x4 relativeTransform =
        N3DFactory.PrimitivesFactory.CreateMatrix4x4();
      // Node and newParent must both be IPart; for any other object the as cast gives null and a
      // NullReferenceException is thrown here.
      relativeTransform.AddTransform(
          (node as IPart).WorldHomeLocation);
      // Combines the node's world home location with the inverse of the new parent's, in that
      // order. The same matrix is stored in the new relationship and passed to
      // SetAttachedLocationRelative.
      relativeTransform.AddTransform(
          (newParent as IPart).WorldHomeLocation.Inverse());
      m_AttachRelationships.NewAttachRelationship(
          AttachRelationshipTypes.Primary, node, newParent, relativeTransform);

      // Attach and set the node to the part
      (node as IPart).SetAttachedLocationRelative(relativeTransform,
          newParent as IPart);
    }
		}
	}
