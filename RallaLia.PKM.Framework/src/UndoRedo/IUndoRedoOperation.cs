namespace RallaLia.PKM.Framework.UndoRedo
{
  /// <summary>
  /// All operations that can be placed on the undo stack must implement
  /// this interface.
  /// </summary>
  public interface IUndoRedoOperation
  {
    #region Properties
    /// <summary>
    /// Description of the operation.
    /// </summary>
    string Description { get; }
    /// <summary>
    /// Describes whether the operation is valid and can be performed or not.
    /// </summary>
    bool Valid { get; }
    /// <summary>
    /// The stack ID this operation is associated with.
    /// </summary>
    string StackID { get; }
    #endregion

    #region Method calls
    /// <summary>
    /// Undoes the requested operation and refreshes the visualizations accordingly.
    /// </summary>
    void Undo();
    /// <summary>
    /// Redoes the requested operation and refreshes the visualizations accordingly.
    /// </summary>
    void Redo();
    #endregion
  }
}
