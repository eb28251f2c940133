
/*
 * Lists the regions a pane can dock into: four outer edges and four inner edges, with None as
 * zero.
 */
namespace RallaLia.PKM.UserInterface.Docking.Pane
{
    internal enum DockableArea
    {
        None        = 0,
        OuterTop    = 1,
        OuterLeft   = 2,
        OuterBottom = 3,
        OuterRight  = 4,
        InnerTop    = 5,
        InnerLeft   = 6,
        InnerBottom = 7,
        InnerRight  = 8
    }
}
