namespace RallaLia.PKM.Framework.ObjectManagement.Attachments
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using RallaLia.Extensibility.N3D;
    using RallaLia.Extensibility.N3DServices;
    using RallaLia.Extensibility.KnowledgeObject;
    using RallaLia.Extensibility.KnowledgeObject.Attachments;    
    using RallaLia.PKM.Diagnostics;
    
    /// <summary>
    /// Represent information about all active attachments.
    /// </summary>
    internal class ActiveAttachmentInformation : IDisposable
    {
        /// <summary>
        /// One entry per child: a child can be attached to at most one parent at a time, which Add
        /// enforces.
        /// </summary>
        private Dictionary<IWorkspaceObject, IActiveAttachment> m_ChildAttachmentTable = new Dictionary<IWorkspaceObject, IActiveAttachment>();
        /// <summary>
        /// Lists per parent in insertion order; an entry stays in place with an empty list once its
        /// last child is removed.
        /// </summary>
        private Dictionary<IWorkspaceObject, List<IActiveAttachment>> m_ParentAttachmentsTable = new Dictionary<IWorkspaceObject, List<IActiveAttachment>>();
        /// <summary>
        /// Keyed by parent then location name, so each location on a parent holds at most one
        /// attachment; a second Add at the same location replaces the first entry here.
        /// </summary>
        private Dictionary<IWorkspaceObject, Dictionary<string, IActiveAttachment>> m_LocationOccupiedTable = new Dictionary<IWorkspaceObject,Dictionary<string,IActiveAttachment>>();

        /// <summary>
        /// Gets the number of attached children.
        /// </summary>
        public int AttachedChildren
        {
            get {return m_ChildAttachmentTable.Count;}
        }
        
        /// <summary>
        /// Determines if a location is occupied given a parent object.
        /// </summary>
        /// <param name="location">The location to check.</param>
        /// <param name="parent">The parent object whose location should be checked.</param>
        /// <returns>
        /// true - the location is occupied.
        /// false - the location is not occupied.
        /// </returns>
        public bool IsLocationOccupied(string location, IWorkspaceObject parent)
        {
            Precondition.ArgumentNotNull(location, "location");
            Precondition.ArgumentNotEmpty(location, "location");
            Precondition.ArgumentNotNull(parent, "parent");
            return m_LocationOccupiedTable.ContainsKey(parent)
                && m_LocationOccupiedTable[parent].ContainsKey(location);
        }

        /// <summary>
        /// Returns the active attachment given the parent and location.
        /// </summary>
        /// <param name="location">The location of the attachment to return.</param>
        /// <param name="parent">The parent of the attachment.</param>
        /// <remarks>
        /// Returns null if nothing is attached at a location.
        /// </remarks>
        /// <returns>Attachment information given a parents location.</returns>
        public IActiveAttachment GetActiveAttachment(string location, IWorkspaceObject parent)
        {
            Precondition.ArgumentNotNull(location, "location");
            Precondition.ArgumentNotEmpty(location, "location");
            Precondition.ArgumentNotNull(parent, "parent");
            IActiveAttachment attachment = null;
            if (IsLocationOccupied(location, parent))
            {
                attachment = m_LocationOccupiedTable[parent][location];
            }
            return attachment;
        }
        
        /// <summary>
        /// Determines if a child object is attached.
        /// </summary>
        /// <param name="child">The child object in question.</param>
        /// <returns>
        /// true - the object is attached
        /// false - the object is not attached.
        /// </returns>
        public bool IsAttached(IWorkspaceObject child)
        {
            Precondition.ArgumentNotNull(child, "child");
            return m_ChildAttachmentTable.ContainsKey(child);
        }

        /// <summary>
        /// Returns the active attachment given the child.
        /// </summary>
        /// <param name="child">The child whose attachment information to return.</param>
        /// <returns>The attachment information associated with the child.</returns>
        /// <remarks>
        /// Returns null if the child is not attached.
        /// </remarks>
        public IActiveAttachment GetAttachment(IWorkspaceObject child)
        {
            Precondition.ArgumentNotNull(child, "child");
            IActiveAttachment attachment = null;
            if (IsAttached(child))
            {
                attachment = m_ChildAttachmentTable[child];
            }
            return attachment;
        }
        
        /// <summary>
        /// Determines if the given parent object has any attachments.
        /// </summary>
        /// <param name="parent">The parent object in question.</param>
        /// <returns>
        /// true - the parent object has attachments.
        /// false - the parent object does not have attachments.
        /// </returns>
        public bool HasAttachments(IWorkspaceObject parent)
        {
            Precondition.ArgumentNotNull(parent, "parent");
            // Remove leaves the emptied list in the table, so the list must also be non-empty.
            return m_ParentAttachmentsTable.ContainsKey(parent)
                && m_ParentAttachmentsTable[parent].Count > 0;
        }
        
        /// <summary>
        /// Gets the collection of active attachments given a parent object.
        /// </summary>
        /// <param name="parent">The parent object in question.</param>
        /// <remarks>
        /// Returns an empty collection if the parent object has no attachments.
        /// </remarks>
        /// <returns>The collection of active attachments.</returns>
        public ICollection<IActiveAttachment> GetAttachments(IWorkspaceObject parent)
        {
            Precondition.ArgumentNotNull(parent, "parent");
            List<IActiveAttachment>
                attachments;
            if (HasAttachments(parent))
            {
                // Returns a copy, so callers can change the result without affecting the table and
                // the table can change while callers iterate.
                attachments = new List<IActiveAttachment>(m_ParentAttachmentsTable[parent]);
            }
            else
            {
                attachments = new List<IActiveAttachment>();
            }
            
            return attachments;
        }
                
        /// <summary>
        /// Adds attachment information for an attached object.
        /// </summary>
        /// <param name="attachment">The attachment information.</param>
        public void Add(IActiveAttachment attachment)
        {
            Precondition.ArgumentNotNull(attachment, "attachment");
            
            // A child must be removed before it is added again; Attach and
            // InterpretUsingCurrentLocationForChild both call Remove first for this reason.
            Precondition.Check(
                IsAttached(attachment.Child) == false,
                "This attachment conflicts with an existing attachment."
                );
                
            m_ChildAttachmentTable[attachment.Child] = attachment;
            AddActiveAttachmentForParent(attachment);
            if (!m_LocationOccupiedTable.ContainsKey(attachment.Parent))
            {
                m_LocationOccupiedTable[attachment.Parent] = new Dictionary<string, IActiveAttachment>();
            }
            // If another child already sits at this location, it is overwritten here but stays in
            // the child and parent tables, so the three tables no longer agree.
            m_LocationOccupiedTable[attachment.Parent][attachment.Location] = attachment;
        }
        
        /// <summary>
        /// Removes attachment information for the specified child.
        /// </summary>
        /// <param name="child">The child who is attached.</param>
        public void Remove(IWorkspaceObject child)
        {
            Precondition.ArgumentNotNull(child, "child");
            
            if (!m_ChildAttachmentTable.ContainsKey(child))
            {
                return;
            }
            
            IActiveAttachment attachment = m_ChildAttachmentTable[child];
            // Safe to index directly: Add always creates the parent's location table, and Remove
            // never deletes it.
            m_LocationOccupiedTable[attachment.Parent].Remove(attachment.Location);
            RemoveActiveAttachmentForParent(attachment);
            m_ChildAttachmentTable.Remove(child);
        }
        
        /// <summary>
        /// Removes all information about active attachments.
        /// </summary>
        public void Clear()
        {
            m_ChildAttachmentTable.Clear();
            m_ParentAttachmentsTable.Clear();
            m_LocationOccupiedTable.Clear();
        }
        
        /// <summary>
        /// Releases all references to workspace objects.
        /// </summary>
        public void Dispose()
        {
            if (m_ChildAttachmentTable != null)
            {
                // Casts each value to the concrete ActiveAttachment; an Add of any other
                // IActiveAttachment implementation would make this loop throw an
                // InvalidCastException.
                foreach (ActiveAttachment attachment in m_ChildAttachmentTable.Values)
                {
                    attachment.Dispose();
                }
                m_ChildAttachmentTable.Clear();
                m_ChildAttachmentTable = null;
            }
            if (m_LocationOccupiedTable != null)
            {
                m_LocationOccupiedTable.Clear();
                m_LocationOccupiedTable = null;
            }
            if (m_ParentAttachmentsTable != null)
            {
                m_ParentAttachmentsTable.Clear();
                m_ParentAttachmentsTable = null;
            }
        }
        
        private void AddActiveAttachmentForParent(IActiveAttachment attachment)
        {
            Precondition.ArgumentNotNull(attachment, "attachment");
            
            List<IActiveAttachment>
                attachments;
                
            if (!m_ParentAttachmentsTable.ContainsKey(attachment.Parent))
            {
                attachments = new List<IActiveAttachment>();
                m_ParentAttachmentsTable[attachment.Parent] = attachments;
            }
            else
            {
                attachments = m_ParentAttachmentsTable[attachment.Parent];
            }
            Invariant.ObjectNotNull(attachments, "attachments");
            attachments.Add(attachment);
        }

        private void RemoveActiveAttachmentForParent(IActiveAttachment attachment)
        {
            Precondition.ArgumentNotNull(attachment, "attachment");
            Precondition.ArgumentNotNull(attachment.Parent, "attachment.Parent");
            
            List<IActiveAttachment>
                attachments;
                
            // Assumes the parent has an entry; Remove only calls this for attachments that went
            // through Add, which always creates one.
            attachments = m_ParentAttachmentsTable[attachment.Parent];
            Invariant.ObjectNotNull(attachments, "attachments");
            attachments.Remove(attachment);
        }
    }
}
