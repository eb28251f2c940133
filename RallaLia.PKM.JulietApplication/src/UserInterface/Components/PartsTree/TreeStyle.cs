/*
 * Defines the two display styles of the parts tree: hierarchical and flat.
 */
namespace RallaLia.PKM.JulietApplication.UserInterface.Components.PartsTree
{
    #region Enums
    internal enum TreeStyle
    {
        HierarchyView,

        FlatView
    }
    #endregion
}
