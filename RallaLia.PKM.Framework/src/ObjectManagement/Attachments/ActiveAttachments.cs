namespace RallaLia.PKM.Framework.ObjectManagement.Attachments
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using RallaLia.Extensibility.N3D;
    using RallaLia.Extensibility.N3DServices;
    using RallaLia.Extensibility.KnowledgeObject;
    using RallaLia.Extensibility.KnowledgeObject.Attachments;
    using RallaLia.Extensibility.KnowledgeObject.Parts;
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.Framework.Utility;
    using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
    
    /// <summary>
    /// Provides access to information about what is attached.
    /// </summary>
    public class ActiveAttachments : IActiveAttachments, IDisposable
    {
        private ActiveAttachmentInformation m_AttachmentInformation = new ActiveAttachmentInformation();
        private FrameworkAttachmentRegistry m_ActiveAttachmentManager;
        private IKnowledgeObjectContext m_Context;
        
        /// <summary>
        /// Gets the number of children attached to parent objects.
        /// </summary>
        public int AttachedChildren
        {
            get {return m_AttachmentInformation.AttachedChildren;}
        }
        
        /// <summary>
        /// Gets the number of children not attached to parent objects.
        /// </summary>
        public int DetachedChildren
        {
            // Counts attached children against every object the registry knows, including objects
            // that never had an attach relationship.
            get {return m_ActiveAttachmentManager.GetWorkspaceObjects().Count - m_AttachmentInformation.AttachedChildren;}
        }
        
        internal ActiveAttachments(FrameworkAttachmentRegistry activeAttachmentManager, IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(activeAttachmentManager, "activeAttachmentManager");
            Precondition.ArgumentNotNull(context, "context");
            
            m_ActiveAttachmentManager = activeAttachmentManager;
            m_Context = context;
        }
        
        /// <summary>
        /// Unused parameterless constructor; an instance built this way has no registry or context
        /// and any member that uses them throws.
        /// </summary>
        private ActiveAttachments()
        {
            
        }
        
        /// <summary>
        /// Releases all references to any workspace objects.
        /// </summary>
        public void Dispose()
        {
            m_Context = null;
            m_ActiveAttachmentManager = null;
        }
        
        /// <summary>
        /// Attaches a child object to a parent object at a specific location relative to the parent object.
        /// </summary>
        /// <param name="child">The child object to attach.</param>
        /// <param name="parent">The parent object which the child object is attached to.</param>
        /// <param name="location">The attachment location relative to the parent object.</param>
        public IActiveAttachment Attach(IWorkspaceObject child, IWorkspaceObject parent, string location)
        {
            Precondition.ArgumentNotNull(child, "child");
            Precondition.ArgumentNotNull(parent, "parent");
            
            // if object is already attached to something, remove that information
            DetachChild(child);
            
            // call to attach the child to the parent
            ConstraintManager cm = m_Context.ConstraintManager as ConstraintManager;
            // The registry attaches and detaches within attach mode; EndAttachMode must run after
            // both calls to close the mode.
            cm.BeginAttachMode();
            m_ActiveAttachmentManager.AttachObjects(child, parent, location);
            
            // forces constraint solving
            m_ActiveAttachmentManager.DetachChildObject(child);
            
            cm.EndAttachMode();
            
            // if the child is an IPart, then set the attached location
            IPart
                childPart = child as IPart,
                parentPart = parent as IPart;
            if (childPart != null && parentPart != null)
            {
                // Records the child's world transform as its attached location relative to the
                // parent; skipped unless both objects are parts.
                childPart.SetAttachedLocationAbsolute(child.WorldTransform, parentPart);
            }
            
            // add attachment information for child
            IActiveAttachment attachmentInformation = new ActiveAttachment(child, parent, location);
            m_AttachmentInformation.Add(attachmentInformation);
            return attachmentInformation;
        }

        /// <summary>
        /// Detaches a child.
        /// </summary>
        /// <param name="child">The child to detach.</param>
        public void DetachChild(IWorkspaceObject child)
        {
            Precondition.ArgumentNotNull(child, "child");
            
            m_AttachmentInformation.Remove(child);
        }

        /// <summary>
        /// Gets active attachment information about a child.
        /// </summary>
        /// <param name="child">The child whose attachment information should be returned.</param>
        /// <remarks>
        /// Returns null if the child is not attached.
        /// Throws an exception if the child is null.
        /// </remarks>
        /// <returns>The attachment information for the child object.</returns>
        public IActiveAttachment GetAttachment(IWorkspaceObject child)
        {
            return m_AttachmentInformation.GetAttachment(child);
        }
        
        /// <summary>
        /// Gets collection of attachment information for object's attached to a parent.
        /// </summary>
        /// <param name="parent">The parent object to find attachment information for.</param>
        /// <remarks>
        /// If the parent has no attachments, an empty collection will be returned.
        /// Throws an exception if the parent is null.
        /// </remarks>
        /// <returns>Attachment information for child objects attached to the parent.</returns>
        public ICollection<IActiveAttachment> GetAttachments(IWorkspaceObject parent)
        {
            return m_AttachmentInformation.GetAttachments(parent);
        }
        
        /// <summary>
        /// Gets attachments which specify a location which is not occupied from a collection of attach relationships.
        /// </summary>
        /// <param name="attachRelationships">The collection of attach relationships to filter.</param>
        /// <remarks>
        /// Returns all attach relationships without specified locations.
        /// </remarks>
        /// <returns>A filtered collection of attachments.</returns>
        public ICollection<IAttachRelationship> GetUnoccupiedAttachRelationships(ICollection<IAttachRelationship> attachRelationships)
        {
            List<IAttachRelationship>
                unoccupiedAttachRelationships = new List<IAttachRelationship>();

            foreach (IAttachRelationship attachRelationship in attachRelationships)
            {
                // if this attach relationship is a temporary relationship then continue
                if (attachRelationship.Type == AttachRelationshipTypes.Temporary)
                {
                    continue;
                }
                
                // if the attachment does not specify a location, add to the list of unoccupied attachments
                if (attachRelationship.Location == string.Empty)
                {
                    unoccupiedAttachRelationships.Add(attachRelationship);
                    continue;
                }
                
                // if the attachment has a specified location which is not occupied, add it to the list
                if (!m_AttachmentInformation.IsLocationOccupied(attachRelationship.Location, attachRelationship.Parent))
                {
                    unoccupiedAttachRelationships.Add(attachRelationship);
                    continue;
                }
            }
            
            return unoccupiedAttachRelationships;
        }

        /// <summary>
        /// Interprets all active attachments using current object locations.
        /// </summary>
        /// <remarks>
        /// Can be used to refresh attachment information.
        /// Since attachment information is not automatically updated, using this function will 
        /// update it so that queries will return up-to-date information about what is attached.
        /// </remarks>
        public void InterpretUsingCurrentLocations()
        {
            // Rebuilds everything from scratch, so attachments not rediscovered from current
            // positions disappear.
            m_AttachmentInformation.Clear();
            
            foreach (IWorkspaceObject workspaceObject in m_ActiveAttachmentManager.GetWorkspaceObjects())
            {
                IActiveAttachment attachmentInformation = DiscoverAttachment(workspaceObject);
                if (attachmentInformation != null)
                {
                    m_AttachmentInformation.Add(attachmentInformation);
                }
            }
        }

        /// <summary>
        /// Performs location detection for specified workspace objects.
        /// </summary>
        /// <param name="workspaceObjects">The workspace objects to reinterpret attachments for.</param>
        public void InterpretUsingCurrentLocationsForWorkspaceObjects(ICollection workspaceObjects)
        {
            Precondition.ArgumentNotNull(workspaceObjects, "workspaceObjects");
            
            IDictionary<IWorkspaceObject, ICollection<IAttachRelationship>>
                parentRelationships = m_Context.AttachRelationships.GetAttachRelationshipsSortedByParent();
            
            ICollection<IAttachRelationship>
                matchingRelationships;
                
            foreach (IWorkspaceObject workspaceObject in workspaceObjects)
            {
                matchingRelationships = null;
            
                // Objects that are not parents of any relationship still get their own attachment
                // rediscovered, using an empty list.
                if (parentRelationships.ContainsKey(workspaceObject))
                {
                    matchingRelationships = parentRelationships[workspaceObject];
                }
                else
                {
                    matchingRelationships = new List<IAttachRelationship>();
                }
                
                InterpretUsingCurrentLocation(workspaceObject, matchingRelationships);
            }
        }
        
        /// <summary>
        /// Performs attachment detection for specific part nodes.
        /// </summary>
        /// <param name="partNodes">The part nodes to discover attachments for.</param>
        public void InterpretUsingCurrentLocationsForHierarchyNodes(ICollection partNodes)
        {
            Precondition.ArgumentNotNull(partNodes, "partNodes");
        
            ArrayList
                workspaceObjectsList = new ArrayList();
                
            foreach (IHierarchyPartNode partNode in partNodes)
            {
                workspaceObjectsList.Add(partNode.Part);
            }
            
            InterpretUsingCurrentLocationsForWorkspaceObjects(workspaceObjectsList);
        }
        
        /// <summary>
        /// Performs attachment detection for a single workspace object.
        /// </summary>
        /// <param name="workspaceObject">The workspace object to discover an attachment for.</param>
        public void InterpretUsingCurrentLocation(IWorkspaceObject workspaceObject)
        {
            // update state for parent's child attachments
            ICollection<IAttachRelationship>
                parentAttachments = m_Context.AttachRelationships.GetAttachRelationshipsForParent(workspaceObject);
            
            // Children of this object are refreshed first because moving a parent can make or
            // break their attachments; the object itself is refreshed last.
            foreach (IAttachRelationship attachRelationship in parentAttachments)
            {
                InterpretUsingCurrentLocationForChild(attachRelationship.Child);
            }                
            
            // update attachment information for this object
            InterpretUsingCurrentLocationForChild(workspaceObject);
        }
        
        /// <summary>
        /// Performs attachment detection for a workspace object assuming that its parent attachments are specified.
        /// </summary>
        /// <param name="workspaceObject">The workspace object to discover an attachment for (the child).</param>
        /// <param name="parentAttachments">The attach relationships where the workspace object is the parent.</param>
        public void InterpretUsingCurrentLocation(
            IWorkspaceObject workspaceObject,
            ICollection<IAttachRelationship> parentAttachments)
        {
            // update state for parent's child attachments
            foreach (IAttachRelationship attachRelationship in parentAttachments)
            {
                InterpretUsingCurrentLocationForChild(attachRelationship.Child);
            }                
            
            // update attachment information for this object
            InterpretUsingCurrentLocationForChild(workspaceObject);
        }
        
        /// <summary>
        /// Determines if the child is attached to any parent.
        /// </summary>
        /// <param name="child">The child in question.</param>
        /// <returns>
        /// true - the child is attached.
        /// false - the child is not attached.
        /// </returns>
        public bool IsAttached(IWorkspaceObject child)
        {
            return m_AttachmentInformation.IsAttached(child);
        }
        
        private void InterpretUsingCurrentLocationForChild(IWorkspaceObject child)
        {
            // remove all information about what this object is attached to
            m_AttachmentInformation.Remove(child);
            
            // add back new information about attachment
            IActiveAttachment attachmentInformation = DiscoverAttachment(child);
            if (attachmentInformation != null)
            {
                m_AttachmentInformation.Add(attachmentInformation);
            }
        }
        
        private IActiveAttachment DiscoverAttachment(IWorkspaceObject child)
        {            
            IPart childPart = child as IPart;
            // Throws for any workspace object that is not an IPart.
            Invariant.ObjectNotNull(childPart, "We only support IPart attachments at the moment.");
        
            ICollection<RallaLia.PKM.N3DServices.AttachRelationshipInfo>
                attachmentCollection = m_ActiveAttachmentManager.GetAttachRelationships(child);
                
            foreach (RallaLia.PKM.N3DServices.AttachRelationshipInfo attachmentInfo in attachmentCollection)
            {
                // Relative transform of the child in parent space from current world positions,
                // compared with the stored one; the first similar match wins, so order in the
                // registry decides ties.
                IMatrix4x4
                    computed = MathLibrary.CalculateRelativeTransform(
                        attachmentInfo.Parent.WorldTransform,
                        attachmentInfo.Child.WorldTransform
                        );
                bool match = MathLibrary.IsMatrixSimilar(computed, attachmentInfo.RelativeChildTransform);
                if (match)
                {
                    return new ActiveAttachment(child, attachmentInfo.Parent, attachmentInfo.Location);
                }
            }
            return null;
        }        
    }
}
