/*
 * Each kind of framework action is a member with an explicit number, so reordering or inserting
 * members does not change the value of any existing one.
 */
namespace RallaLia.Extensibility.Producer.UndoActions
{
    /// <summary>
    /// The kinds of framework actions that can be recorded for undo.
    /// </summary>
    public enum FrameworkActions
    {
        /// <summary>
        /// Holds zero, so a field of this enum type that is never assigned reads as this member.
        /// </summary>
        Unkown = 0,
        Select = 1,
        Manipulate = 2,
        Rotate = 3,
        Scale = 4,
        Lock = 5,
        Unlock = 6,
        Import = 7,
        ContextView = 8,
        NormalView = 9,
        MoveHierarchyNodes = 10,
        ManipulateCamera = 11,
        ChangeAnchor = 12,
        AttachPartSelection = 13,
        AttachAll = 14,
        GroupBranch = 15,
        UngroupBranch = 16,
        DeleteBranches = 17,
        DeletePart = 18,
        SetVisibilityOfNodes = 19,
        SetVisibilityOfCallouts = 20,
        ChangeState = 21
    }
}
