/*
 * Kinds of operation an undo/redo entry can stand for, covering selection, moving, rotating,
 * scaling, locking, views, hierarchy edits, visibility, deletion and animation key frames.
 */
namespace RallaLia.PKM.Framework.UndoRedo
{
  public enum UndoRedoType
  {
    /// <summary>
    /// First member, so it has value zero and is what an unassigned field of this type holds.
    /// </summary>
    Unkown,
    SelectAction,
    ManipulateAction,
    RotateAction,
    ScaleAction,
    LockAction,
    UnlockAction,
    ImportAction,
    ContextViewAction,
    NormalViewAction,
    MoveHierarchyNodesAction,
    ManipulateCameraAction,
    ChangeAnchorAction,
    AttachPartSelectionAction,
    AttachAllAction,
    GroupBranchAction,
    UngroupBranchAction,
    DeleteBranchesAction,
    DeletePartAction,
    SetVisibilityOfNodesAction,
    SetVisibilityOfCalloutsAction,
    AddUpdateKeyFrameAction,
    DeleteAnimationKeyFrameAction,
    UpdateWorkspaceAction,
    MoveKeyFrameAction,
    CutKeyFrameAction,
    RestorePartsLocationAction
  }
}
