/*
 * Keeps a table of workspace objects keyed by their VPixelCube ID and stores each attach
 * (parent–child) relationship as a named transform trait on the child's VPixelCube. A
 * relationship's trait ID packs its type, parent VPC ID and location into three EncodedText
 * fields. Reading relationships walks a child's traits, decodes each ID, and resolves the parent
 * through the table. The trait "Abs" marks the absolute transform and is never read as a
 * relationship. Parents must be registered for their relationships to be reported, and
 * AttachRelationshipInfo is the snapshot handed back to callers.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;

using Quaranor;

using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices.N3DProxies;

#endregion


namespace RallaLia.PKM.N3DServices {

public class AttachmentRegistry : IDisposable {

// Constructor

public AttachmentRegistry() {
}


// IDisposable interface

public void Dispose() {
  // After Dispose the table is null, so any later call that uses it throws; a second Dispose does
  // nothing.
  if (m_WorkspaceObjectTable != null) {
    m_WorkspaceObjectTable.Clear();
    m_WorkspaceObjectTable = null;
  }
}


// Public methods

public void RegisterWorkspaceObject(IWorkspaceObject workspaceObject) {
  Precondition.ArgumentNotNull(workspaceObject, "workspaceObject");

  // The key is the VPC ID, not the object, so registering the same object twice, or two objects
  // sharing a VPC ID, fails this precondition.
  VPixelCube vpc = GetVpc(workspaceObject);
  Precondition.Argument(!m_WorkspaceObjectTable.ContainsKey(vpc.Id),
                        "A workspace object with this VPC ID is already registered.");
  m_WorkspaceObjectTable[vpc.Id] = workspaceObject;
}

public void UnregisterWorkspaceObject(IWorkspaceObject workspaceObject) {
  Precondition.ArgumentNotNull(workspaceObject, "workspaceObject");

  VPixelCube vpc = GetVpc(workspaceObject);
  // Dictionary.Remove ignores absent keys, so unregistering an unknown object is a no-op. Children
  // still holding traits that name this object are then skipped by GetAttachRelationships, but
  // ChildObjectAttached throws for them.
  m_WorkspaceObjectTable.Remove(vpc.Id);
}

/// <summary>
/// Returns the dictionary's live value view, not a snapshot: later registrations show up in it, and
/// changing the table while enumerating it throws.
/// </summary>
public ICollection GetWorkspaceObjects() {
  return m_WorkspaceObjectTable.Values;
}

public ICollection<AttachRelationshipInfo> GetAttachRelationships() {
  List<AttachRelationshipInfo> result = new List<AttachRelationshipInfo>();

  // Every registered object is treated as a possible child; results follow the dictionary's
  // enumeration order.
  foreach (IWorkspaceObject workspaceObject in m_WorkspaceObjectTable.Values) {
    ICollection<AttachRelationshipInfo> relationships = GetAttachRelationships(workspaceObject);
    result.AddRange(relationships);
  }

  return result;
}

public IDictionary<IWorkspaceObject, ICollection<AttachRelationshipInfo>> GetAttachRelationshipsSortedByParent() {
  Dictionary<IWorkspaceObject, ICollection<AttachRelationshipInfo>> result =
      new Dictionary<IWorkspaceObject, ICollection<AttachRelationshipInfo>>();

  foreach (AttachRelationshipInfo relationship in GetAttachRelationships()) {
    IWorkspaceObject parent = relationship.Parent;
    if (parent != null) {
      // A list is created the first time a parent is seen; keys use the parent objects' own
      // equality.
      if (!result.ContainsKey(parent)) {
        result[parent] = new List<AttachRelationshipInfo>();
      }
      result[parent].Add(relationship);
    }
  }

  return result;
}

public ICollection<AttachRelationshipInfo> GetAttachRelationships(
    IWorkspaceObject childWorkspaceObject) {
  Precondition.ArgumentNotNull(childWorkspaceObject, "childWorkspaceObject");

  VPixelCube vpc = GetVpc(childWorkspaceObject);

  List<AttachRelationshipInfo> result = new List<AttachRelationshipInfo>();

  // Checks every trait on the child except "Abs"; each ID is decoded, and a relationship is
  // dropped when its parent ID is not in the table.
  for (int i = 0; i < vpc.TransformCount; i++) {
    string transformID = vpc.TransformId(i);
    if (IsRelativeTransformID(transformID)) {
      TransformableTrait traits = vpc.TransformTrait(transformID);
      AttachRelationshipInfo? relationship = GetAttachRelationship(childWorkspaceObject,
          transformID, new Matrix4x4Proxy(traits.TransformationMatrix));
      if (relationship.HasValue) {
        result.Add(relationship.Value);
      }
    }
  }

  return result;
}

public void DeleteAllAttachRelationships(IWorkspaceObject childWorkspaceObject) {
  Precondition.ArgumentNotNull(childWorkspaceObject, "childWorkspaceObject");

  VPixelCube vpc = GetVpc(childWorkspaceObject);
  // Always removes index 0, because removal shifts the remaining traits down; this also removes
  // "Abs", leaving the VPC with no traits at all.
  while (vpc.TransformCount > 0) {
    vpc.RemoveTransformTrait(vpc.TransformId(0));
  }
}

public bool AttachRelationshipExists(IWorkspaceObject childWorkspaceObject,
    IWorkspaceObject parentWorkspaceObject, string location) {
  Precondition.ArgumentNotNull(childWorkspaceObject, "childWorkspaceObject");
  Precondition.ArgumentNotNull(parentWorkspaceObject, "parentWorkspaceObject");
  Precondition.ArgumentNotNull(location, "location");

  ICollection<AttachRelationshipInfo> relationships = GetAttachRelationships(childWorkspaceObject);
  foreach (AttachRelationshipInfo relationship in relationships) {
    // == on the interface compares references, and string Equals is ordinal and case-sensitive, so
    // "Top" and "top" are different locations.
    if ((relationship.Parent == parentWorkspaceObject) &&
        relationship.Location.Equals(location)) {
      return true;
    }
  }

  return false;
}

public AttachRelationshipInfo GetAttachRelationship(IWorkspaceObject childWorkspaceObject,
    IWorkspaceObject parentWorkspaceObject, string location) {
  Precondition.ArgumentNotNull(childWorkspaceObject, "childWorkspaceObject");
  Precondition.ArgumentNotNull(parentWorkspaceObject, "parentWorkspaceObject");
  Precondition.ArgumentNotNull(location, "location");

  ICollection<AttachRelationshipInfo> relationships = GetAttachRelationships(childWorkspaceObject);
  foreach (AttachRelationshipInfo relationship in relationships) {
    if ((relationship.Parent == parentWorkspaceObject) &&
        relationship.Location.Equals(location)) {
      return relationship;
    }
  }

  // If no relationship matches, the postcondition is failed; the default struct after it has every
  // field null.
  Postcondition.Check(false, "Attach relationship does not exist.");
  return new AttachRelationshipInfo();
}

/// <summary>
/// Records a relationship whose relative transform is whatever the VPC produces when a trait is
/// created while the child is relative to the parent.
/// </summary>
public AttachRelationshipInfo NewAttachRelationship(string type, IWorkspaceObject child,
    IWorkspaceObject parent, string location) {
  Precondition.ArgumentNotNull(type, "type");
  Precondition.ArgumentNotEmpty(type, "type");
  Precondition.ArgumentNotNull(child, "child");
  Precondition.ArgumentNotNull(parent, "parent");
  Precondition.ArgumentNotNull(location, "location");
  Precondition.ArgumentNotEmpty(location, "location");

  // The trait ID depends only on type, parent ID and location, so this check must come before any
  // trait is created.
  Precondition.Argument(!AttachRelationshipExists(child, parent, location),
                        "This relationship already exists.");

  VPixelCube childVpc = GetVpc(child);
  VPixelCube parentVpc = GetVpc(parent);

  // Unlike the overload that takes a matrix, this one refuses a child that is currently relative.
  Precondition.Check(!childVpc.IsRelative,
                     "Child workspace must be unattached to create a new attach releationship.");

  string relativeTransformTraitID = CreateTraitID(type, parentVpc.Id, location);

  // Temporarily modify the child VPC to be relative to the parent so we can
  // precisely record the new relationship.
  Transformable oldParent = childVpc.Parent;
  // Parent and IsRelative are set before NewTransformTrait so that the new trait is created
  // relative to the parent.
  childVpc.Parent = parentVpc;
  childVpc.IsRelative = true;
  childVpc.NewTransformTrait(relativeTransformTraitID);

  AttachRelationshipInfo result;

  // Intentional access to get the transform.
  TransformableTrait traits = childVpc.TransformTrait(relativeTransformTraitID);
  Quaranor.Matrix4x4 relativeChildTransform = traits.TransformationMatrix;

  result = new AttachRelationshipInfo(type, child, parent, location,
      new Matrix4x4Proxy(childVpc.TransformTrait(relativeTransformTraitID).TransformationMatrix),
      relativeTransformTraitID);

  // Restores the child's previous state; the new trait stays on the VPC, so the relationship
  // persists while the child stays unattached.
  childVpc.IsRelative = false;
  childVpc.Parent = oldParent;

  return result;
}

/// <summary>
/// Adds the trait with a caller-supplied relative transform instead of deriving one, and does not
/// check whether the child is currently relative.
/// </summary>
public AttachRelationshipInfo NewAttachRelationship(string type, IWorkspaceObject child,
    IWorkspaceObject parent, IMatrix4x4 relativeChildTransform, string location) {
  Precondition.ArgumentNotNull(type, "type");
  Precondition.ArgumentNotEmpty(type, "type");
  Precondition.ArgumentNotNull(child, "child");
  Precondition.ArgumentNotNull(parent, "parent");
  Precondition.ArgumentNotNull(relativeChildTransform, "relativeChildTransform");
  Precondition.ArgumentNotNull(location, "location");
  Precondition.ArgumentNotEmpty(location, "location");

  Precondition.Argument(!AttachRelationshipExists(child, parent, location),
                        "This relationship already exists.");

  VPixelCube childVpc = GetVpc(child);
  VPixelCube parentVpc = GetVpc(parent);

  string relativeTransformTraitID = CreateTraitID(type, parentVpc.Id, location);

  Matrix4x4Proxy relativeChildTransformProxy =
      relativeChildTransform as Matrix4x4Proxy;
  // Only a Matrix4x4Proxy passes, because its wrapped matrix is what the trait stores; any other
  // IMatrix4x4 implementation fails this check.
  Invariant.Check(relativeChildTransformProxy != null,
                  "Invalid transformation matrix.");

  childVpc.AddTransformTrait(relativeTransformTraitID,
      new TransformableTrait(parentVpc, relativeChildTransformProxy.WrappedObject, true));

  AttachRelationshipInfo result = new AttachRelationshipInfo(type, child, parent,
      location, relativeChildTransform, relativeTransformTraitID);

  return result;
}

public void DeleteAttachRelationship(AttachRelationshipInfo relationship) {
  Precondition.ArgumentNotNull(relationship, "relationship");

  VPixelCube childVpc = GetVpc(relationship.Child);
  VPixelCube parentVpc = GetVpc(relationship.Parent);

  // Rebuilds the ID from Type, the parent's current VPC ID and Location rather than reading
  // TransformTraitID; a default struct has a null Child and fails in GetVpc.
  string relativeTransformTraitID = CreateTraitID(relationship.Type, parentVpc.Id,
      relationship.Location);
  childVpc.RemoveTransformTrait(relativeTransformTraitID);
}

/// <summary>
/// Moves the child to where a stored relationship places it: the first trait matching parent and
/// location is used, whatever its type.
/// </summary>
public void AttachObjects(IWorkspaceObject child, IWorkspaceObject parent, string location) {
  Precondition.ArgumentNotNull(child, "child");
  Precondition.ArgumentNotNull(parent, "parent");
  Precondition.ArgumentNotNull(location, "location");

  VPixelCube childVpc = GetVpc(child);
  VPixelCube parentVpc = GetVpc(parent);

  for (int i = 0; i < childVpc.TransformCount; i++) {
    string transformID = childVpc.TransformId(i);
    if (IsRelativeTransformID(transformID)) {
      EncodedProperties encodedProps = new EncodedProperties(transformID);
      if ((encodedProps.ParentID == parentVpc.Id) &&
          encodedProps.Location.Equals(location)) {

        TransformableTrait traits = childVpc.TransformTrait(transformID);
        IMatrix4x4 relativeTransform = new Matrix4x4Proxy(traits.TransformationMatrix);

        IMatrix4x4 newTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
        // The relative transform is added first and the parent's world transform second; this
        // order produces the child's world transform from the relative one.
        newTransform.AddTransform(relativeTransform);
        newTransform.AddTransform(parent.WorldTransform);
        child.SetWorldTransform(newTransform, true);
        return;
      }
    }
  }

  // Reached only when no trait matched, so a missing relationship fails the postcondition instead
  // of moving the child.
  Postcondition.Check(false, "Attach relationship does not exist.");
}

/// <summary>
/// Makes the child unattached by giving it a fresh "Abs" trait as its current transform.
/// </summary>
public void DetachChildObject(IWorkspaceObject child) {
  Precondition.ArgumentNotNull(child, "child");

  VPixelCube childVpc = GetVpc(child);

  // Remove the temporary traits that may have been added to replay an operation.
  if (childVpc.HasTransformTrait(AbsoluteTransformTraitID)) {
    childVpc.RemoveTransformTrait(AbsoluteTransformTraitID);
  }

  // IsRelative is cleared before the trait is created so that the new trait is absolute, as in
  // NewAttachRelationship.
  childVpc.IsRelative = false;
  childVpc.NewTransformTrait(AbsoluteTransformTraitID);
  childVpc.SetTransformById(AbsoluteTransformTraitID);
}

public bool ChildObjectAttached(IWorkspaceObject child, out IWorkspaceObject parent, out string location) {
  Precondition.ArgumentNotNull(child, "child");

  VPixelCube childVpc = GetVpc(child);
  // The answer comes from the current transform; other relationship traits on the VPC are ignored.
  string transformID = childVpc.CurrentTransformId;
  // An empty current ID fails the precondition in IsRelativeTransformID instead of returning
  // false.
  if (!IsRelativeTransformID(transformID)) {
    parent = null;
    location = null;
    return false;
  }

  EncodedProperties encodedProps = new EncodedProperties(transformID);
  // Uses the indexer, so an unregistered parent throws KeyNotFoundException here, whereas
  // GetAttachRelationships silently skips it.
  parent = m_WorkspaceObjectTable[encodedProps.ParentID];
  location = encodedProps.Location;

  return true;
}


// Internal methods

internal static void RemoveTemporaryTraits(VPixelCube vpc) {
  Precondition.ArgumentNotNull(vpc, "vpc");

  // Loops until HasTransformTrait is false, so repeated copies of "Abs" are all removed.
  while (vpc.HasTransformTrait(AbsoluteTransformTraitID)) {
    vpc.RemoveTransformTrait(AbsoluteTransformTraitID);
  }
}


// Private methods

private AttachRelationshipInfo? GetAttachRelationship(
    IWorkspaceObject childWorkspaceObject,
    string transformTraitID, IMatrix4x4 relativeChildTransform) {
  Precondition.ArgumentNotNull(childWorkspaceObject, "childWorkspaceObject");
  Precondition.ArgumentNotNull(transformTraitID, "transformTraitID");
  Precondition.ArgumentNotEmpty(transformTraitID, "transformTraitID");
  Precondition.ArgumentNotNull(relativeChildTransform, "relativeChildTransform");

  EncodedProperties encodedProps = new EncodedProperties(transformTraitID);
  // Returns null when the parent is not in the table.
  if (m_WorkspaceObjectTable.ContainsKey(encodedProps.ParentID)) {
    IWorkspaceObject parent = m_WorkspaceObjectTable[encodedProps.ParentID];
    return new AttachRelationshipInfo(encodedProps.Type, childWorkspaceObject, parent,
        encodedProps.Location, relativeChildTransform, transformTraitID);
  }

  // The parent has been deleted, so ignore this relationship.
  return null;
}

/// <summary>
/// Decodes a trait ID written by CreateTraitID back into its fields, reading them by the same index
/// constants.
/// </summary>
private struct EncodedProperties {

  // Constructor

  public EncodedProperties(string transformTraitID) {
    Precondition.ArgumentNotNull(transformTraitID, "transformTraitID");
    Precondition.ArgumentNotEmpty(transformTraitID, "transformTraitID");

    EncodedText loader = new EncodedText(transformTraitID);
    IList<string> tokens = loader.GetTextFields();
    // An ID that does not split into exactly three fields, such as "Abs" if it decodes to a single
    // field, fails here.
    Precondition.Argument(tokens.Count == TokenIndexCount, "Invalid Transform Traits ID.");
    Type = tokens[TokenIndexType];
    Location = tokens[TokenIndexLocation];
    ParentID = tokens[TokenIndexParentID];
  }

  // Public fields

  public string Type;
  public string Location;
  public string ParentID;
}

/// <summary>
/// Writes the fields in index order, for example type "Hinge", parent "42", location "Top" become
/// the fields Hinge, 42, Top, so EncodedProperties reads them back by the same indexes.
/// </summary>
private string CreateTraitID(string type, string parentID, string location) {
  Precondition.ArgumentNotNull(type, "type");
  Precondition.ArgumentNotEmpty(type, "type");
  Precondition.ArgumentNotNull(parentID, "parentID");
  Precondition.ArgumentNotEmpty(parentID, "parentID");
  // Location only has to be non-null here, while type and parent ID must also be non-empty.
  Precondition.ArgumentNotNull(location, "location");

  EncodedText writer = new EncodedText();

  for (int index = 0; index < TokenIndexCount; index++) {
    if (index == TokenIndexType) {
      writer.AddTextField(type);
    } else if (index == TokenIndexParentID) {
      writer.AddTextField(parentID);
    } else if (index == TokenIndexLocation) {
      writer.AddTextField(location);
    } else {
      Invariant.Check(false, "Invalid token index for Transform Traits ID.");
    }
  }

  return (string)writer;
}

private static VPixelCube GetVpc(IWorkspaceObject workspaceObject) {
  Precondition.ArgumentNotNull(workspaceObject, "workspaceObject");
  // Every workspace object passed to this class must expose its VPC through IVoxelPixelCubeAccess.
  Precondition.Argument(workspaceObject is IVoxelPixelCubeAccess,
                        "Argument workspaceObject is missing a IVoxelPixelCubeAccess interface.");

  IVoxelPixelCubeAccess vpcAccess = workspaceObject as IVoxelPixelCubeAccess;
  return vpcAccess.Vpc;
}

private static bool IsRelativeTransformID(string transformID) {
  Precondition.ArgumentNotNull(transformID, "transformID");
  Precondition.ArgumentNotEmpty(transformID, "transformID");

  // Any non-empty ID other than "Abs" counts as a relationship trait.
  return (!transformID.Equals(String.Empty) &&
          !transformID.Equals(AbsoluteTransformTraitID));
}

/// <summary>
/// These indexes fix the field order in trait IDs; TokenIndexCount is both the writer's loop bound
/// and the decoder's required field count.
/// </summary>
private static readonly int TokenIndexType = 0;
private static readonly int TokenIndexParentID = 1;
private static readonly int TokenIndexLocation = 2;
private static readonly int TokenIndexCount = 3;

/// <summary>
/// The reserved ID of the absolute transform, distinguished from relationship traits only by this
/// exact string.
/// </summary>
private static readonly string AbsoluteTransformTraitID = "Abs";

/// <summary>
/// The same VPC IDs appear as the parent field inside trait IDs, which is how decoded relationships
/// find their parent objects.
/// </summary>
private Dictionary<string, IWorkspaceObject> m_WorkspaceObjectTable =
    new Dictionary<string, IWorkspaceObject>();
}


/// <summary>
/// A value snapshot of one relationship; its fields are set once in the constructor and are only
/// exposed through getters.
/// </summary>
public struct AttachRelationshipInfo {

// Internal constructors

internal AttachRelationshipInfo(string type, IWorkspaceObject child, IWorkspaceObject parent,
                                string location, IMatrix4x4 relativeChildTransform,
                                string transformTraitID) {
  Precondition.ArgumentNotNull(type, "type");
  Precondition.ArgumentNotEmpty(type, "type");
  Precondition.ArgumentNotNull(child, "child");
  Precondition.ArgumentNotNull(parent, "parent");
  Precondition.ArgumentNotNull(location, "location");
  Precondition.ArgumentNotNull(relativeChildTransform, "relativeChildTransform");
  Precondition.ArgumentNotNull(transformTraitID, "transformTraitID");

  m_Type = type;
  m_Child = child;
  m_Parent = parent;
  m_Location = location;
  // Holds the result of Clone rather than the matrix reference that was passed in.
  m_RelativeChildTransform = relativeChildTransform.Clone();
  m_TransformTraitID = transformTraitID;
}


// Public properties

public string TransformTraitID {
  get {
    return m_TransformTraitID;
  }
}

public string Type {
  get {
    return m_Type;
  }
}

public IWorkspaceObject Child {
  get {
    return m_Child;
  }
}

public IWorkspaceObject Parent {
  get {
    return m_Parent;
  }
}

public string Location {
  get {
    return m_Location;
  }
}

public IMatrix4x4 RelativeChildTransform {
  get {
    return m_RelativeChildTransform;
  }
}


// Private fields

private string m_Type;
private IWorkspaceObject m_Child;
private IWorkspaceObject m_Parent;
private string m_Location;
private IMatrix4x4 m_RelativeChildTransform;
private string m_TransformTraitID;
}

}
