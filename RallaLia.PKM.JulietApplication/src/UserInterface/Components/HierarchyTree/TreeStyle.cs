/*
 * Defines the hierarchy tree's display style, which has a single hierarchy view value.
 */
namespace RallaLia.PKM.JulietApplication.UserInterface.Components.HierarchyTree
{
    #region Enums

    internal enum TreeStyle
    {
        HierarchyView
    }

    #endregion
}
