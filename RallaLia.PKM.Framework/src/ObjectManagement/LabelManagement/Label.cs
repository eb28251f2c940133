using System;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;

namespace RallaLia.PKM.Framework.ObjectManagement.LabelManagement
{
	/// <summary>
	/// This class holds a label and its values for the hierarchy nodes
	/// that reference it.
	/// </summary>
	public class Label : IDisposable
	{
        private string m_LabelID = string.Empty;
		private HierarchyNodeReferenceCollection m_HierarchyNodeReferenceMapping;

        #region props

        /// <summary>
        /// The unique ID of this label.
        /// </summary>
        public string LabelID
        {
            get
            {
                return m_LabelID;
            }
            set
            {
                m_LabelID = value;
            }
        }

        /// <summary>
        /// The hierarchy node reference table for this label.
        /// </summary>
        public HierarchyNodeReferenceCollection HierarchyNodeReferenceMapping
        {
            get
            {
                return m_HierarchyNodeReferenceMapping;
            }
        }

        #endregion

        /// <summary>
		/// The default constructor.
		/// </summary>
		public Label()
		{
			m_HierarchyNodeReferenceMapping = new HierarchyNodeReferenceCollection();
            Postcondition.Check(
                m_HierarchyNodeReferenceMapping != null,
                "Label Constructor: m_HierarchyNodeReferenceMapping creation error.");
		}

		/// <summary>
		/// Overloaded constructor.
		/// </summary>
		/// <param name="labelID">The unique ID of this label.</param>
		public Label(string labelID)
		{
            // The ID must be non-empty; the parameterless constructor is the only way to get a
            // label with an empty ID.
            Precondition.Check(
                labelID != null && labelID != string.Empty,
                "Label Constructor: labelID is not a valid string.");
            m_LabelID = labelID;
			m_HierarchyNodeReferenceMapping = new HierarchyNodeReferenceCollection();
            Postcondition.Check(
                m_HierarchyNodeReferenceMapping != null,
                "Label Constructor: m_HierarchyNodeReferenceMapping creation error.");
		}

		/// <summary>
		/// Overloaded constructor.
		/// </summary>
		/// <param name="labelID">The unique ID of this label.</param>
		/// <param name="hierarchyNodeReferenceMapping">The hierarchy node reference table for this label.</param>
		public Label(string labelID, HierarchyNodeReferenceCollection hierarchyNodeReferenceMapping)
		{
            Precondition.Check(
                labelID != null && labelID != string.Empty,
                "Label Constructor: labelID is not a valid string.");
            Precondition.Check(
                hierarchyNodeReferenceMapping != null,
                "Label Constructor: hierarchyNodeReferenceMapping cannot be null.");
            // Kept alongside the precondition so a null mapping fails with ArgumentNullException
            // even if precondition checks do not throw.
            if (hierarchyNodeReferenceMapping == null)
                throw new ArgumentNullException("hierarchyNodeReferenceMapping");

            m_LabelID = labelID;
			// The caller's collection is kept by reference, not copied, so later changes to it
			// show through this label.
			m_HierarchyNodeReferenceMapping = hierarchyNodeReferenceMapping;
            // Confirms the same instance was stored, not a copy.
            Postcondition.Check(
                System.Object.ReferenceEquals(m_HierarchyNodeReferenceMapping, hierarchyNodeReferenceMapping),
                "Label Constructor: m_HierarchyNodeReferenceMapping creation error.");
		}

        #region IDisposable Members

        /// <summary>
        /// Release all resources used by the Label instance.
        /// </summary>
        public void Dispose()
        {
            if (m_HierarchyNodeReferenceMapping != null)
            {
                // Clearing also empties the collection for anyone else holding it, since the
                // constructor may have received a shared instance.
                m_HierarchyNodeReferenceMapping.Clear();
                m_HierarchyNodeReferenceMapping = null;
            }
            // After Dispose both LabelID and HierarchyNodeReferenceMapping are null, so the label
            // must not be used again.
            m_LabelID = null;
        }

        #endregion
    }
}
