/*
 * Models an e-mail link that adds a subject and a message body to the base link data, with its
 * type set to Email by both constructors. The full constructor rejects a null subject or message,
 * while the properties accept any value. Clone copies name, file, subject, message and
 * interaction, but passes null for the part reference and hotspot. IsSameData compares only
 * subject and message.
 */
using System;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

namespace RallaLia.PKM.Framework.ObjectManagement.LinkManagement
{
    public class EmailLink : Link
    {
        #region Member Variables

        /// <summary>
        /// Starts empty so a link built with the parameterless constructor has non-null text.
        /// </summary>
        private string m_Subject = string.Empty;

        private string m_Message = string.Empty;

        #endregion // Member Variables

        #region Constructor

        public EmailLink()
        {
            Type = LinkType.Email;
        }

        public EmailLink(string linkName, string fileName, string subject,
            string message, IHierarchyNodeReference partID, int interaction, IHotspot hotspotID)
            : base(linkName, fileName, LinkType.Email, partID, interaction, hotspotID)
        {
            if (null == subject)
            {
                throw new ArgumentNullException("subject");
            }
            if (null == message)
            {
                throw new ArgumentNullException("message");
            }

            m_Subject = subject;
            m_Message = message;
        }

        #endregion // Constructor

        #region ILink Members

        public override ILink Clone()
        {
            // Unlike LinkCollection.DeepCopy, which keeps the hotspot and builds a fresh node
            // reference, this copy is detached from any part and hotspot.
            return new EmailLink(Name, FileName, MailSubject, MailMessage, null, Interaction, null);
        }

        protected override bool IsSameData(ILink otherLink)
        {
            // A direct cast, so otherLink must be an EmailLink or an InvalidCastException is
            // thrown.
            EmailLink otherEmail = (EmailLink)otherLink;
            return ((m_Subject == otherEmail.MailSubject) && (m_Message == otherEmail.MailMessage));
        }
        #endregion // ILink Members

        #region Public Members

        public string MailSubject
        {
            get
            {
                return m_Subject;
            }
            set
            {
                m_Subject = value;
            }
        }

        public string MailMessage
        {
            get
            {
                return m_Message;
            }
            set
            {
                m_Message = value;
            }
        }

        #endregion // Public Members
    }
}
