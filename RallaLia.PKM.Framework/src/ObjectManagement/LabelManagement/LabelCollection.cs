using System;
using System.Collections.Specialized;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.ObjectManagement.LabelManagement
{
    /// <summary>
    /// Holds the label names and values of a hierarchy node.
    /// </summary>
    public class LabelCollection : ILabelCollection
    {
        #region Constructors

        /// <summary>
        /// Creates an empty label collection.
        /// </summary>
        public LabelCollection()
		{
            // The field initializer already creates a collection; this replaces it with another
            // empty one.
            m_LabelNameValuePair = new NameValueCollection();
        }

        #endregion

        /// <summary>
        /// Adds the given label name and value to the current collection.
        /// </summary>
        /// <param name="labelName">The label name to add.</param>
        /// <param name="labelValue">The label value to add.</param>
		public void Add(string labelName, string labelValue)
		{
            Precondition.Check(
                labelName != null && labelName != string.Empty,
                "LabelCollection.Add: invalid label name.");
            Precondition.Check(
                labelValue != null,
                "LabelCollection.Add: invalid label value.");
            // NameValueCollection.Add would append a second value under an existing key, so
            // duplicates are refused here to keep one value per name.
            Precondition.Check(
                !ContainsLabel(labelName),
                "LabelCollection.Add: label already exists.");
            m_LabelNameValuePair.Add(labelName, labelValue);
            Postcondition.Check(
                ContainsLabel(labelName),
                "LabelCollection.Add: label not added properly.");
            // Holds only because a fresh name has exactly one value; with two values Get would
            // return them comma-joined and this would fail.
            Postcondition.Check(
                m_LabelNameValuePair.Get(labelName).Equals(labelValue),
                "LabelCollection.Add: label value not set properly.");
		}

        /// <summary>
        /// Removes the given label name and value from the current collection.
        /// </summary>
        /// <param name="labelName">The label to remove.</param>
		public void Remove(string labelName)
		{
            Precondition.Check(
                labelName != null && labelName != string.Empty,
                "LabelCollection.Remove: invalid label name.");
            Precondition.Check(
                ContainsLabel(labelName),
                "LabelCollection.Remove: label does not exist.");
            m_LabelNameValuePair.Remove(labelName);
            // Checks the result of the removal although it uses the precondition helper.
            Precondition.Check(
                !ContainsLabel(labelName),
                "LabelCollection.Remove: label removal not successful.");
		}

        /// <summary>
        /// Returns the value corresponding to the specified label name.
        /// </summary>
        /// <param name="labelName">The label name.</param>
        /// <returns>The label value associated with the specified label name.</returns>
        public string GetByLabelName(string labelName)
        {
            Precondition.ArgumentNotNull(labelName, "labelName");
            Precondition.ArgumentNotEmpty(labelName, "labelName");

            // Unlike the other members, this reports a missing label as an argument error rather
            // than a plain check failure.
            Precondition.Argument(
                ContainsLabel(labelName),
                "LabelCollection.GetByLabelName: label does not exist.");

            return m_LabelNameValuePair.Get(labelName);
        }

        /// <summary>
        /// Sets the value corresponding to the specified label name.
        /// </summary>
        /// <param name="labelName">The label name.</param>
        /// <param name="labelValue">The label value.</param>
        public void SetByLabelName(string labelName, string labelValue)
        {
            Precondition.Check(
                labelName != null && labelName != string.Empty,
                "LabelCollection.SetByLabelName: invalid label name.");
            Precondition.Check(
                ContainsLabel(labelName),
                "LabelCollection.SetByLabelName: label does not exist.");
            Precondition.Check(
                labelValue != null,
                "LabelCollection.Add: invalid label value.");
            // Set replaces any existing values, so the label keeps exactly one value.
            m_LabelNameValuePair.Set(labelName, labelValue);
            Postcondition.Check(
                m_LabelNameValuePair.Get(labelName).Equals(labelValue),
                "LabelCollection.SetByLabelName: label value not set properly.");
        }

        #region ILabelCollection Members

        /// <summary>
        /// Indicates whether the collection contains the given label.
        /// </summary>
        /// <param name="labelName">The label name.</param>
        /// <returns>True if the label exists.</returns>
        public bool ContainsLabel(string labelName)
        {
            Precondition.Check(
                labelName != null && labelName != string.Empty,
                "LabelCollection.SetByLabelName: invalid label name.");
            // Looks the key up the same way the NameValueCollection does, without regard to case;
            // stored values are never null, so a null result means the label is absent.
            return (m_LabelNameValuePair.Get(labelName) != null);
        }

        /// <summary>
        /// Returns all label names in the collection.
        /// </summary>
        /// <returns>The label names.</returns>
        public string[] GetLabelNames()
        {
            // Keys come back in insertion order.
            return m_LabelNameValuePair.AllKeys;
        }

        #endregion

        #region local fields

        private NameValueCollection m_LabelNameValuePair = new NameValueCollection();

        #endregion
        
    }
}
