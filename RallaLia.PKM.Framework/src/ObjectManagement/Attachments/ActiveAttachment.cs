namespace RallaLia.PKM.Framework.ObjectManagement.Attachments
{
    using System;
    using RallaLia.Extensibility.N3D;
    using RallaLia.Extensibility.N3DServices;
    using RallaLia.Extensibility.KnowledgeObject;
    using RallaLia.Extensibility.KnowledgeObject.Attachments;
    using RallaLia.PKM.Diagnostics;
    
    /// <summary>
    /// Represent information about an active attachment.
    /// </summary>
    public class ActiveAttachment : IActiveAttachment, IDisposable
    {
        /// <summary>
        /// Child and parent are nulled by Dispose, so the Child and Parent properties return null
        /// after disposal while Location keeps its value.
        /// </summary>
        private IWorkspaceObject m_Child;
        private IWorkspaceObject m_Parent;
        private string m_Location;
        
        /// <summary>
        /// Gets the child object representing the attachment information.
        /// </summary>
        public IWorkspaceObject Child
        {
            get {return m_Child;}
        }
        
        /// <summary>
        /// Gets the parent object which the attachment information pertains to.
        /// </summary>
        public IWorkspaceObject Parent
        {
            get {return m_Parent;}
        }
        
        /// <summary>
        /// Gets the attach location where the attachment resides.
        /// </summary>
        public string Location
        {
            get {return m_Location;}
        }        

        /// <summary>
        /// No argument checks here; callers in this assembly pass the child, parent and location as
        /// found, and a null or empty location is stored unchanged.
        /// </summary>
        internal ActiveAttachment(IWorkspaceObject child, IWorkspaceObject parent, string location)
        {
            m_Child = child;
            m_Parent = parent;
            m_Location = location;
        }
        
        /// <summary>
        /// Releases all references to any workspace objects.
        /// </summary>
        public void Dispose()
        {
            m_Child = null;
            m_Parent = null;
        }
    }
}
