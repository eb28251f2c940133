/*
 * Models an HTML link that adds a target string and an absolute-path flag to the base link data,
 * with its type set to Html by both constructors. The full constructor rejects a null target.
 * Clone keeps name, file, flag, target and interaction but passes null for the part reference and
 * hotspot. IsSameData compares only target and flag.
 */
using System;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

namespace RallaLia.PKM.Framework.ObjectManagement.LinkManagement
{
    public class HtmlLink : Link
    {
        #region Member Variables

        /// <summary>
        /// Left false when the parameterless constructor is used.
        /// </summary>
        private bool m_UseAbsolutePath;

        private string m_Target = string.Empty;

        #endregion // Member Variables


        #region Constructor

        public HtmlLink()
        {
            Type = LinkType.Html;
        }

        public HtmlLink(string linkName, string fileName, bool useAbsolutePath, string target,
            IHierarchyNodeReference partID, int interaction, IHotspot hotspotID)
            : base(linkName, fileName, LinkType.Html, partID, interaction, hotspotID)
        {
            if (null == target)
            {
                throw new ArgumentNullException("target");
            }

            m_UseAbsolutePath = useAbsolutePath;

            m_Target = target;
        }

        #endregion // Constructor

        #region ILink Members

        public override ILink Clone()
        {
            // Part reference and hotspot are dropped; LinkCollection.DeepCopy keeps them instead.
            return new HtmlLink(Name, FileName, UseAbsolutePath, Target, null, Interaction, null);
        }

        protected override bool IsSameData(ILink otherLink)
        {
            // A direct cast, so otherLink must be an HtmlLink or an InvalidCastException is
            // thrown.
            HtmlLink otherHtml = (HtmlLink)otherLink;
            return ((m_Target == otherHtml.Target) && (m_UseAbsolutePath == otherHtml.UseAbsolutePath));
        }

        #endregion // ILink Members

        #region Public Members

        public bool UseAbsolutePath
        {
            get
            {
                return m_UseAbsolutePath;
            }
            set
            {
                m_UseAbsolutePath = value;
            }
        }

        public string Target
        {
            get
            {
                return m_Target;
            }
            set
            {
                m_Target = value;
            }
        }

        #endregion // Public Members
    }
}
