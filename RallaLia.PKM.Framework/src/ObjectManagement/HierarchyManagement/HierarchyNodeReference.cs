/*
 * Holds a reference ID and a label value for a node reference, with constructors that check their
 * inputs while the property setters accept any value. The one-argument constructor requires a
 * non-null, non-empty ID and leaves the label empty. The two-argument constructor also requires a
 * non-null label, though that label may be empty.
 */
using System;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement
{
    public class HierarchyNodeReference : IHierarchyNodeReference
    {
        #region Data members
        private string         m_ReferenceID = String.Empty;

        /// <summary>
        /// The setter does not repeat the constructor's checks, so a null or empty ID can be stored
        /// through it.
        /// </summary>
        public string ReferenceID
        {
            get { return m_ReferenceID; }
            set { m_ReferenceID = value; }
            }

        private string         m_labelValue = String.Empty;

        public string LabelValue
        {
            get { return m_labelValue; }
            set { m_labelValue = value; }
        }


        #endregion Data members
        #region Constructors and Destructors

        public HierarchyNodeReference ()
        {}

        public HierarchyNodeReference(string referenceID)
        {
            Precondition.Check(
                (referenceID != null) && (referenceID != String.Empty), 
                "HierarchyNodeReference Constructor: referenceID string not valid." );

            m_ReferenceID = referenceID;
        }

        public HierarchyNodeReference( string referenceID, string labelValue )
        {
            // Test id.
            Precondition.Check(
                (referenceID != null) && (referenceID != String.Empty), 
                "HierarchyNodeReference Constructor: referenceID string not valid." );

            Precondition.Check(
                (labelValue != null), 
                "HierarchyNodeReference Constructor: labelValue string not valid." );

            m_ReferenceID = referenceID;
            m_labelValue = labelValue;
        }

        #endregion Constructors and Destructors
    }
}
