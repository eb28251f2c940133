using System;
using System.Collections.Generic;

using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.KnowledgeObject.PartClassification;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.PartClassification
{
    /// <summary>
    /// Data structure and utility class for the management of component
    /// classifications and its associated information.
    /// Access to this collection is not synchronized.
    /// </summary>
    public class PartClassifications : IPartClassifications {
        /// <summary>
        /// A collection that associates a classification
        /// to all parts with that classification.
        /// </summary>
        Dictionary<string, ICollection<IPart>> m_ClassificationTable
            = new Dictionary<string, ICollection<IPart>>();

        /// <summary>
        /// Registers a component and classifies it as the
        /// part's classification, if supported.
        /// </summary>
        /// <param name="part"> Specifies the component to be registered. </param>
        /// <remarks> If the given component is already
        /// registered, nothing is done. </remarks>
        public void RegisterPart(IPart part) {
            Precondition.ArgumentNotNull(part, "part");
            // Unclassified parts are not stored at all; they enter the table only when they are
            // given a classification.
            if (part.IsClassified) {
                SetClassificationInternal(part, part.Classification);
            }
        }

        /// <summary>
        /// Unregisters a given component.
        /// </summary>
        /// <param name="part"> Specifies the component to be unregistered. </param>
        /// <remarks> If the given component is not registered,
        /// nothing is done. </remarks>
        public void UnregisterPart(IPart part) {
            Precondition.ArgumentNotNull(part, "part");
            DeclassifyPart(part);
        }

        /// <summary>
        /// Clears all registered components and
        /// their classifications, if any.
        /// </summary>
        public void Clear() {
            m_ClassificationTable.Clear();
        }

        /// <summary>
        /// Sets a given component's classification.
        /// </summary>
        /// <param name="part"> Specifies the component whose
        /// classification is to be modified. </param>
        /// <param name="classification"> Specifies the desired
        /// classification for the given component. </param>
        /// <exception cref="PreconditionException"> Thrown if the component
        /// is null, or if <paramref name="classification" />
        /// is null or empty. </exception>
        /// <remarks> If the component already has the desired classification,
        /// nothing is done. </remarks>
        public void SetClassification(IPart part, string classification) {
            Precondition.ArgumentNotNull(part, "part");
            Precondition.ArgumentNotNull(classification, "classification");
            Precondition.ArgumentNotEmpty(classification, "classification");

            // Skipping an unchanged classification avoids moving the part within its own bucket.
            if (part.IsClassified && part.Classification.Equals(classification)) {
                return;
            }

            SetClassificationInternal(part, classification);
        }

        /// <summary>
        /// Resets a given component's classification.
        /// </summary>
        /// <param name="part"> Specifies the component whose
        /// classification is forgotten. </param>
        /// <exception cref="PreconditionException"> Thrown if the
        /// component is null. </exception>
        public void ResetClassification(IPart part) {
            Precondition.ArgumentNotNull(part, "part");
            var partImpl = part as HierarchyManagement.Part;
            Invariant.ObjectNotNull(partImpl, "Invalid part.");

            // The part must leave its bucket before its classification is reset, because
            // DeclassifyPart finds the bucket through part.Classification.
            DeclassifyPart(part);
            partImpl.ResetClassification();
        }

        /// <summary>
        /// Sets a given component's classification.
        /// </summary>
        /// <param name="part"> Specifies the component whose
        /// classification is to be modified. </param>
        /// <param name="classification"> Specifies the desired
        /// classification for the given component. </param>
        /// <remarks> Classification validity and availability verification
        /// are not done in this method! </remarks>
        private void SetClassificationInternal(IPart part, string classification) {
            var partImpl = part as HierarchyManagement.Part;
            Invariant.ObjectNotNull(partImpl, "Invalid part.");

            // The part is removed under its old classification, updated, then added under the new
            // one; reordering these steps would leave it listed in the wrong bucket.
            DeclassifyPart(part);
            partImpl.SetClassification(classification);
            // Declassifying first ensures a part already in this bucket is not added twice.
            ClassifyPart(part);
        }

        /// <summary>
        /// Returns all the components with a given classification.
        /// </summary>
        /// <param name="classification"> Specifies the desired classification. </param>
        /// <returns> A collection of all the components that share
        /// the given classification. </returns>
        /// <exception cref="PreconditionException"> Thrown if
        /// the given classification isn't associated with any
        /// classified component. </exception>
        public ICollection<IPart> GetParts(string classification) {
            // A null classification makes ContainsKey throw ArgumentNullException instead of
            // failing this precondition.
            Precondition.Argument(
                m_ClassificationTable.ContainsKey(classification)
                && (m_ClassificationTable[classification].Count > 0),
                "No parts with this classification are registered.");

            // Returns the live bucket, so changing it alters the table directly.
            return GetPartCollection(classification);
        }

        /// <summary>
        /// Classifies a given component with its current classification.
        /// </summary>
        private void ClassifyPart(IPart part) {
            // Creates the bucket if it is missing, so adding a part never fails for a new
            // classification.
            ICollection<IPart> parts = GetPartCollection(part.Classification);
            parts.Add(part);
        }

        /// <summary>
        /// Removes a component classification from the
        /// classification collection.
        /// </summary>
        /// <param name="part"> Specifies the component that's to be
        /// removed from the classification collection. </param>
        void DeclassifyPart(IPart part) {
            // Unclassified parts have no bucket, so there is nothing to remove.
            if (part.IsClassified == false) {
                return;
            }

            // For a part that was never registered, this creates an empty bucket, which the check
            // below deletes again.
            ICollection<IPart> parts = GetPartCollection(part.Classification);
            parts.Remove(part);

            // Empty buckets are dropped so that a key in the table always means at least one part
            // has that classification.
            if (parts.Count == 0) {
                m_ClassificationTable.Remove(part.Classification);
            }
        }

        /// <summary>
        /// Returns a collection of parts with a given classification.
        /// </summary>
        /// <returns> The collection of parts with the given
        /// classification if classification is already in
        /// the collection, a new collection for the given
        /// classification otherwise. </returns>
        ICollection<IPart> GetPartCollection(string classification) {
            ICollection<IPart> parts;
            if (m_ClassificationTable.ContainsKey(classification)) {
                parts = m_ClassificationTable[classification];
            }
            else {
                parts = new List<IPart>();
                m_ClassificationTable.Add(classification, parts);
            }

            Postcondition.ObjectNotNull(parts, "parts");
            return parts;
        }
    }
}
