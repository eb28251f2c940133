using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.Extensibility.Producer.UserInterfaces;
using RallaLia.PKM.DialogManagement;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.Framework.UserInterface;
using RallaLia.PKM.JulietApplication.Properties;
using RallaLia.PKM.JulietApplication.Resources.Icons;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using RallaLia.PKM.JulietApplication.UndoRedo.Attachments;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.JulietApplication.UserInterface.Windows;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.PartsTree
{
    /// <summary>
    /// The tree view that displays Parts.
    /// </summary>
    internal partial class PartsTree : MultiSelectTreeView, IMenuBarController
    {
        #region Constants

        /// <summary>
        /// Nested class that holds the constants of the parts tree.
        /// </summary>
        private static class Constants
        {
            #region Constants

            /// <summary>
            /// Windows message id defined by Windows for view level notification.
            /// </summary>
            public static readonly int WM_SETFOCUS = 0x7;

            /// <summary>
            /// Windows message id defined by Windows for view level notification.
            /// </summary>
            public static readonly int WM_KILLFOCUS = 0x8;

            /// <summary>
            /// Name of original Part context menu.
            /// </summary>
            public static readonly string PartsContextMenuName = "Parts Tree";

            #endregion Constants
        }

        #endregion Constants

        #region IMenuBarController

        /// <summary>
        /// Gets the menu bars exposed by this control.
        /// </summary>
        /// <returns>The menu bars keyed by their names.</returns>
        IDictionary<string, IMenuBar> IMenuBarController.GetMenuBars()
        {
            // The key must match the name under which external code looks up this menu; the
            // dictionary is rebuilt on every call, so callers may keep or alter it.
            Dictionary<string, IMenuBar> menuBars = new Dictionary<string, IMenuBar>();
            menuBars.Add(Constants.PartsContextMenuName, m_PartContextMenu);
            return menuBars;
        }

        #endregion IMenuBarController

        #region Methods

        /// <summary>
        /// A comparer class that sorts the tree node alphabetically with branches
        /// appearing before parts.
        /// </summary>
        private class TreeViewNodeComparer : IComparer
        {
            #region Methods

            /// <summary>
            /// Compare two nodes for sorting.
            /// </summary>
            /// <param name="x">First node.</param>
            /// <param name="y">Second node.</param>
            /// <returns> 
            /// Branches are sorted before parts.
            /// Alphabetically first is smaller.
            /// </returns>
            public int Compare(object x, object y)
            {
                // Non-TreeNode arguments become null here and are ordered with the null case
                // below.
                TreeNode nodeX = x as TreeNode;
                TreeNode nodeY = y as TreeNode;
                if (nodeX == nodeY) { return 0; }

                // Exactly one side is null at this point; the null node sorts first, so 1 means x
                // is the larger.
                if (nodeX == null || nodeY == null)
                {
                    if (nodeX != null) { return 1; }
                    return -1;
                }

                HierarchyNodeBase hiNodeX = nodeX.Tag as HierarchyNodeBase;
                HierarchyNodeBase hiNodeY = nodeY.Tag as HierarchyNodeBase;

                // Every node in this tree must carry a hierarchy node in its Tag, or sorting
                // fails.
                Invariant.ObjectNotNull(hiNodeX, "hiNodeX");
                Invariant.ObjectNotNull(hiNodeY, "hiNodeY");

                // Only a mixed pair of branch and part is ordered by kind; two nodes of the same
                // kind, or of any other kind, fall through to the name comparison.
                if ((hiNodeX is HierarchyPartNode && hiNodeY is HierarchyBranchNode)
                    || (hiNodeX is HierarchyBranchNode && hiNodeY is HierarchyPartNode))
                {
                    // A branch always sorts before a part regardless of name.
                    if (hiNodeX is HierarchyBranchNode) { return -1; }
                    else { return 1; }
                }
                else
                {
                    // Uses culture-sensitive string comparison, so order can differ from ordinal
                    // order, and a null Name on x throws.
                    return hiNodeX.Name.CompareTo(hiNodeY.Name);
                }
            }

            #endregion Methods
        }

        #endregion Methods
    }
}
