using System;

namespace RallaLia.PKM.Framework.UndoRedo
{
  /// <summary>
  /// The list of UndoRedo.EventArgs types.
  /// </summary>
    public enum EventType
  {
    /// <summary>
    /// When both the Undo buffer contains operations that can be undone, and the Redo
    /// buffer is empty.
    /// </summary>
    Undoable,
    /// <summary>
    /// When an Undo operation has been performed.
    /// </summary>
    Undo,
    /// /// <summary>
    /// When a Redo operation has been performed.
    /// </summary>
    Redo,
    /// /// <summary>
    /// When the Undo buffer becomes empty.
    /// </summary>
    ClearUndo,
    /// /// <summary>
    /// When the Redo buffer becomes empty.
    /// </summary>
    ClearRedo,
    /// /// <summary>
    /// When the bottom operation in the Undo buffer is removed.
    /// </summary>
    RemoveUndoBottom,
    /// /// <summary>
    ///When informed that the Undo/Redo buffer is in a state of marked mode.
    /// </summary>
    BeginMarkedMode,
    /// /// <summary>
    /// When informed that the Undo/Redo buffer is in a state of un-marked mode.
    /// </summary>
    EndMarkedMode
  };
}
