/*
 * Abstract base for a named link that refers to a file, a hierarchy node reference, an interaction
 * index and a hotspot. The constructors check the name and file name, and every field can also be
 * assigned later through its property. IsSimilar compares type, file name and name first, then
 * hands over to the overridable IsSameData. Creating copies through Clone is left to derived
 * classes.
 */
using System;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;

namespace RallaLia.PKM.Framework.ObjectManagement.LinkManagement
{
    public abstract class Link : ILink, IDisposable
    {
        private string m_Name = string.Empty;
        private string m_FileName = string.Empty;
        private IHierarchyNodeReference m_NodeReference;
        private LinkType m_TypeOfLink;
        /// <summary>
        /// Stays -1 unless the full constructor or the Interaction setter supplies a value.
        /// </summary>
        private int m_Interaction = -1;
        private IHotspot m_Hotspot;

        public abstract ILink Clone();

        public IHotspot Hotspot
        {
            get
            {
                return m_Hotspot;
            }
            set
            {
                m_Hotspot = value;
            }
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        public string FileName
        {
            get
            {
                return m_FileName;
            }
            set
            {
                m_FileName = value;
            }
        }

        public IHierarchyNodeReference NodeReference
        {
            get
            {
                return m_NodeReference;
            }
            set
            {
                m_NodeReference = value;
            }
        }

        public LinkType Type
        {
            get
            {
                return m_TypeOfLink;
            }
            set
            {
                m_TypeOfLink = value;
            }
        }

        public int Interaction
        {
            get
            {
                return m_Interaction;
            }
            set
            {
                m_Interaction = value;
            }
        }

        /// <summary>
        /// Only this constructor creates a new HierarchyNodeReference. The name-only overload
        /// leaves NodeReference null, and the full overload stores whatever reference is passed.
        /// </summary>
        public Link()
        {
            m_NodeReference = new HierarchyNodeReference();
        }

        public Link(string linkName)
        {
            // An empty name is treated like null and also raises ArgumentNullException.
            if (linkName == null || linkName == string.Empty)
            {
                throw new ArgumentNullException("linkName");
            }

            m_Name = linkName;
        }

        public Link(string linkName, string fileName, LinkType typeOfLink, IHierarchyNodeReference partID, int interaction, IHotspot hotspotID)
        {
            if (linkName == null || linkName == string.Empty)
            {
                throw new ArgumentNullException("linkName");
            }
            if (fileName == null || fileName == string.Empty)
            {
                throw new ArgumentNullException("fileName");
            }

            m_Name = linkName;
            m_FileName = fileName;
            m_TypeOfLink = typeOfLink;
            m_Interaction = interaction;
            m_NodeReference = partID;
            m_Hotspot = hotspotID;
        }

        /// <summary>
        /// String Equals here is ordinal and case-sensitive. IsSameData is only called when type,
        /// file name and name all match, so derived checks never run for links that differ in those
        /// fields.
        /// </summary>
        public bool IsSimilar(ILink otherLink)
        {
            bool isSimilar = 
                this.Type == otherLink.Type
                && this.FileName.Equals(otherLink.FileName)
                && this.Name.Equals(otherLink.Name);

            if (isSimilar)
            {
                isSimilar = IsSameData(otherLink);
            }

            return isSimilar;
        }

        /// <summary>
        /// Returns false for null, then repeats the type and file name comparison. Overrides can
        /// add checks for data held in derived classes.
        /// </summary>
        protected virtual bool IsSameData(ILink otherLink)
        {
            if (otherLink == null)
            {
                return false;
            }

            if (otherLink.Type != this.Type)
            {
                return false;
            }

            return this.FileName == otherLink.FileName;
        }

        public void Dispose()
        {
            // Only drops the node reference without disposing it, so calling Dispose more than
            // once has no further effect.
            if (this.m_NodeReference != null)
            {
                this.m_NodeReference = null;
            }

        }

        public override string ToString()
        {
            // Returns the name, which is empty for links made with the parameterless constructor
            // unless Name is assigned later.
            return m_Name;
        }
    }
}
