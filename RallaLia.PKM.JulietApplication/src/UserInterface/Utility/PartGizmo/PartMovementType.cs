/*
 * Enumerates the kinds of part movement, from gizmo and direct drags to programmatic and unhandled
 * moves.
 */
namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.PartGizmo
{
    internal enum PartMovementType
    {
        GizmoDrag,
        
        DirectDrag,

        Programatic,

        Unhandled
    }
}
