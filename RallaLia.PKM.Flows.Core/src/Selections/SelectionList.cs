/*
 * Keeps one selection flag per item, plus an optional anchor index that range extensions start
 * from. ModifySelectionStates first clears everything unless the kind has the Discontinuous bit.
 * It then sets the item, toggles it, or fills the range between the anchor and the item. Last, it
 * moves the anchor to the item unless the kind has the Extension bit, so consecutive extensions
 * all measure from the same anchor.
 */
using System;
using System.Collections.Generic;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Flows.Core.Selections
{
    /// <summary>
    /// Encapsulates a <see cref="IList{T}"/> of <see cref="bool"/>s and controlled modification
    /// of its items.
    /// </summary>
    public sealed class SelectionList
    {
        private readonly List<bool> m_Selection;
        /// <summary>
        /// Null means there is no anchor yet.
        /// </summary>
        private int? m_ReferenceIndex;

        #region Constructor

        public SelectionList(IEnumerable<bool> selectionStates)
        {
            Precondition.ArgumentNotNull(selectionStates, "selection");

            m_Selection = new List<bool>(selectionStates);
            Precondition.Argument(m_Selection.Count != 0, "selection must contain at least one item");

            // The anchor starts at the first selected item. IndexOf gives -1 when nothing is
            // selected, and the check below turns that into null.
            m_ReferenceIndex = m_Selection.IndexOf(true);
            if (m_ReferenceIndex == -1 && m_ReferenceIndex.HasValue)
                m_ReferenceIndex = null;
        }

        #endregion

        #region Public

        public IEnumerable<bool> SelectionStates
        {
            get { return m_Selection.AsReadOnly(); }
        }

        public void DeselectAll()
        {
            for (int i = 0; i < m_Selection.Count; ++i)
                m_Selection[i] = false;
        }

        public void ModifySelectionStates(
            int modificationIndex, SelectionModificationKind selectionModificationKind)
        {
            Precondition.ArgumentRange((modificationIndex >= 0) && (modificationIndex < m_Selection.Count), "index");

            if (DoesNotInclude(selectionModificationKind, SelectionModificationKind.Discontinuous))
                DeselectAll();

            switch (selectionModificationKind)
            {
                case SelectionModificationKind.Normal:
                    m_Selection[modificationIndex] = true;
                    break;

                case SelectionModificationKind.Discontinuous:
                    m_Selection[modificationIndex] = !m_Selection[modificationIndex];
                    break;

                case SelectionModificationKind.Extension:
                    // With no anchor, a plain extension starts at item 0. Example: extending to
                    // index 3 with no anchor selects items 0 through 3.
                    if (!m_ReferenceIndex.HasValue)
                        m_ReferenceIndex = 0;
                    ExtendSelection(modificationIndex);
                    break;

                case SelectionModificationKind.DiscontinuousExtension:
                    // Unlike plain Extension, no default anchor is set here, so ExtendSelection
                    // changes nothing when there is no anchor.
                    ExtendSelection(modificationIndex);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("selectionModificationKind");
            }

            if (DoesNotInclude(selectionModificationKind, SelectionModificationKind.Extension))
                m_ReferenceIndex = modificationIndex;
        }

        #endregion

        private static bool DoesNotInclude(
            SelectionModificationKind selectionModificationKind,
            SelectionModificationKind notToBeIncluded)
        {
            // Bitwise test on the flags enum. It is true when none of the bits in notToBeIncluded
            // are set in the kind.
            return ((selectionModificationKind & notToBeIncluded) == 0);
        }

        private void ExtendSelection(int modificationIndex)
        {
            if (m_ReferenceIndex.HasValue)
            {
                int referenceIndex = m_ReferenceIndex.Value;

                // Example: anchor 5 and modification 2 give start 2 and end 5, so items 2 through
                // 5 inclusive become selected. Items outside the range keep whatever the earlier
                // clear step left.
                int start = Math.Min(referenceIndex, modificationIndex);
                int end = Math.Max(referenceIndex, modificationIndex);

                for (int i = start; i <= end; ++i)
                    m_Selection[i] = true;
            }
        }
    }
}
