namespace RallaLia.PKM.Framework.ObjectManagement.Attachments
{
    using System.Collections.Generic;
    
    using RallaLia.Extensibility.N3DServices;
    using RallaLia.Extensibility.KnowledgeObject.Attachments;
    using RallaLia.Extensibility.KnowledgeObject.Parts;
    using RallaLia.PKM.Diagnostics;

    /// <summary>
    /// Represent an attach point of a workspace object.
    /// </summary>
    public class AttachLocations : IAttachLocations
    {
        /// <summary>
        /// Keyed by owning object then location name; each name is unique per object.
        /// </summary>
        private Dictionary<IWorkspaceObject, Dictionary<string, IAttachLocation>>
            m_LocationTable = new Dictionary<IWorkspaceObject, Dictionary<string, IAttachLocation>>();

        /// <summary>
        /// Gets all workspaceObjects which have associated attach locations.
        /// </summary>
        /// <remarks>
        /// The key is the actual part object which contains the attach locations.
        /// </remarks>
        public ICollection<IWorkspaceObject> WorkspaceObjectsForAttachLocations
        {
            get
            {
                // Live key view, so it reflects later additions and must not be iterated while
                // locations are created.
                return m_LocationTable.Keys;
            }
        }
           
        /// <summary>
        /// Determines whether a part has any attach locations.
        /// </summary>
        /// <param name="workspaceObject">The workspace object to determine attach locations on.</param>
        /// <returns><code>True</code> if part has attach points, <code>False</code> otherwise.</returns>
        public bool HasAttachLocations(IWorkspaceObject workspaceObject)
        {
            // Throws ArgumentNullException for a null object because Dictionary rejects null keys.
            return m_LocationTable.ContainsKey(workspaceObject);
        }
        
        /// <summary>
        /// Returns the collection of attach locations on an object.  It will never return null.  
        /// If the part does not have any locations, then an empty collection is returned.
        /// </summary>
        /// <param name="workspaceObject">The workspace object to get the attach locations from.</param>
        /// <returns><code>ICollection</code> of <code>AttachLocation</code>.</returns>
        public ICollection<IAttachLocation> GetAttachLocations(IWorkspaceObject workspaceObject)
        {
            if (HasAttachLocations(workspaceObject))
            {
                // Returns the live values view, not a copy; the fallback empty list is a fresh
                // instance each call.
                return m_LocationTable[workspaceObject].Values;
            }
            
            // return non-null empty collection
            return new List<IAttachLocation>();
        }
        
        /// <summary>
        /// Gets an attach location by its name and the workspace object where it resides.
        /// </summary>
        /// <param name="location">The name of the location.</param>
        /// <param name="workspaceObject">The workspace object containing the location.</param>
        /// <returns>An attach location.</returns>
        public IAttachLocation GetAttachLocation(string location, IWorkspaceObject workspaceObject)
        {
            Precondition.ArgumentNotNull(workspaceObject, "workspaceObject");
            Precondition.ArgumentNotNull(location, "location");
            Precondition.ArgumentNotEmpty(location, "location");
            
            // Unlike GetAttachLocations, a missing object or location is a precondition failure
            // rather than an empty result.
            Precondition.Check(
                m_LocationTable.ContainsKey(workspaceObject) && m_LocationTable[workspaceObject].ContainsKey(location),
                "Attach location does not exist."
                );

            return m_LocationTable[workspaceObject][location];
        }
        
        internal IAttachLocation CreateAttachLocation(string location, IWorkspaceObject workspaceObject)
        {
            Precondition.ArgumentNotNull(workspaceObject, "workspaceObject");
            Precondition.ArgumentNotNull(location, "location");
            Precondition.ArgumentNotEmpty(location, "location");
            
            // Creates the object and location entries on demand; calling again with the same pair
            // returns the existing instance, so it is idempotent.
            if (!m_LocationTable.ContainsKey(workspaceObject))
            {
                m_LocationTable[workspaceObject] = new Dictionary<string, IAttachLocation>();
            }
            
            IAttachLocation
                attachLocation;
                
            if (!m_LocationTable[workspaceObject].ContainsKey(location))
            {
                attachLocation = new AttachLocation(location, workspaceObject);
                m_LocationTable[workspaceObject][location] = attachLocation;
            }
            else
            {
                attachLocation = m_LocationTable[workspaceObject][location];
            }
            
            return attachLocation;
        }
    }
}
