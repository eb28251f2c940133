namespace RallaLia.PKM.Framework.ObjectManagement.Attachments
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    
    using RallaLia.Extensibility.N3DServices;
    using RallaLia.Extensibility.KnowledgeObject.Attachments;
    using RallaLia.Extensibility.KnowledgeObject.Parts;
    
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.N3DServices;
    
    /// <summary>
    /// Represent an attach point of a workspace object.
    /// </summary>
    public class AttachLocation : IAttachLocation
    {
        private string m_Name;
        private IWorkspaceObject m_AssociatedObject;

        /// <summary>
        /// Relationships are only appended; duplicates are not rejected.
        /// </summary>
        private List<IAttachRelationship> m_AttachRelationships = new List<IAttachRelationship> ();
        
        /// <summary>
        /// Gets the name of the attach location.
        /// </summary>
        public string Name
        {
            get
            {
                return m_Name;
            }
        }

        /// <summary>
        /// Gets the associated object which is the parent of these attachments.
        /// </summary>
        /// <remarks>
        /// Returns a workspace object since it is possible that an attach location is used for any workspace object (i.e. sub-assemblies).
        /// </remarks>
        public IWorkspaceObject AssociatedObject
        {
            get
            {
                return m_AssociatedObject;
            }
        }
        
        /// <summary>
        /// Gets the attach relationships which reference this location.
        /// </summary>
        public ICollection<IAttachRelationship> AttachRelationships
        {
            get
            {
                return m_AttachRelationships;
            }
        }
        
        /// <summary>
        /// Constructs an instance of an Attach Location.
        /// </summary>
        /// <param name="name">The name of the attach location.</param>
        /// <param name="associatedObject">The associated workspace object.</param>
        public AttachLocation(string name, IWorkspaceObject associatedObject)
        {
            Precondition.ArgumentNotNull(name, "name");
            Precondition.ArgumentNotEmpty(name, "name");
            // The reported argument name differs from the parameter name.
            Precondition.ArgumentNotNull(associatedObject, "associatedPart");
            
            m_Name = name;
            m_AssociatedObject = associatedObject;
        }
        
        /// <summary>
        /// Adds an attach relationship.
        /// </summary>
        /// <param name="relationship">A relationship to add.</param>
        public void AddAttachRelationship(IAttachRelationship relationship)
        {
            Precondition.ArgumentNotNull(relationship, "relationship");
            // Reference comparison: the relationship must name this exact object as parent.
            Precondition.Argument(relationship.Parent == m_AssociatedObject, "The parent of the relationship is invalid.");
            // Case-sensitive ordinal match; a null relationship location throws a
            // NullReferenceException here.
            Precondition.Argument(relationship.Location.Equals(m_Name), "The location of the relationship is invalid.");

            m_AttachRelationships.Add(relationship);
        }
    }
}
