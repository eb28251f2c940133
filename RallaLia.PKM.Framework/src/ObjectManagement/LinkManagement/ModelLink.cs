using System;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.LinkManagement
{
    /// <summary>
    /// Data type that represents an N3D Service object link. See
    /// <see cref="RallaLia.Extensibility.KnowledgeObject.ILink"/>
    /// for note on the thread-safeness of this class.
    /// </summary>
    public class ModelLink : Link {
        /// <summary>
        /// Parameterless construction fixes the link type to N3DService and leaves scale and
        /// absolute path false and the configuration title empty.
        /// </summary>
        public ModelLink()
            :base()
        {
            // may be used by copy constructor or deserialization;
            // keep default settings to avoid exceptions
            this.Type = LinkType.N3DService;
        }

        /// <summary>
        /// Initializes a new instance of the <c>ModelLink</c> class.
        /// </summary>
        /// <param name="fileName"> Specifies the location of the object link. </param>
        /// <param name="scale"> Specified if this object should be rescaled
        /// to match the current representation. </param>
        /// <param name="configurationTitle"> Specifies the configuration title of this object
        /// within the object file. </param>
        public ModelLink
            (string linkName, string fileName, bool scale, bool useAbsolutePath,
             string configurationTitle, IHierarchyNodeReference partID, 
             int interaction, IHotspot hotspotID)
            : base(linkName, fileName, LinkType.N3DService, partID, interaction, hotspotID) {
            // A null title is rejected here, but an empty one is accepted; the property setter
            // performs no check at all.
            if (configurationTitle == null) {
                throw new ArgumentNullException("configurationTitle");
            }

            m_Scale = scale;
            m_UseAbsolutePath= useAbsolutePath;
            m_ConfigurationTitle = configurationTitle;
        }


        private string m_ConfigurationTitle = string.Empty;

        private bool m_Scale;

        private bool m_UseAbsolutePath;

        /// <summary>
        /// Specifies if this object should be rescaled to match the current representation.
        /// </summary>
        public bool ModelScale {
            get { return m_Scale; }
            set { m_Scale = value; }
        }

        public bool UseAbsolutePath {
            get { return m_UseAbsolutePath; }
            set { m_UseAbsolutePath = value; }
        }

        /// <summary>
        /// Specifies the configuration title of this object within the object file.
        /// </summary>
        public string ConfigurationTitle {
            get { return m_ConfigurationTitle; }
            set { m_ConfigurationTitle = value; }
        }

        /// <summary>
        /// Creates a copy of this object link.
        /// </summary>
        /// <returns> A copy of the object link with all the properties except
        /// the parent PKM Part and Hotspot set to their default values. </returns>
        public override ILink Clone() {
            // Part and hotspot are passed as null, so the copy is detached from any part; name,
            // file, scale, path mode, title and interaction carry over.
            return new ModelLink(
                this.Name, FileName, ModelScale,
                UseAbsolutePath,
                ConfigurationTitle,
                null, this.Interaction, null);
        }

        /// <summary>
        /// Performs a deep comparison of two <see cref="ModelLink" /> objects.
        /// </summary>
        /// <param name="otherLink"> The object to compare to. </param>
        /// <returns> True if both objects contain equivalent data.</returns>
        protected override bool IsSameData(ILink otherLink) {
            // A direct cast, so a non-ModelLink argument throws InvalidCastException instead of
            // returning false.
            ModelLink link = (ModelLink) otherLink;

            // Only the fields added by this class are compared; name, file name and the other base
            // data are not part of this check.
            return
                (this.m_ConfigurationTitle == link.ConfigurationTitle) &&
                (this.m_Scale == link.ModelScale) &&
                (this.m_UseAbsolutePath == link.UseAbsolutePath);
        }
    }
}
