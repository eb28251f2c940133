namespace RallaLia.Extensibility.Producer.UndoActions
{
    /// <summary>
    /// Represents an undo action. These actions are sent to the UndoStack,
    /// and execute or rollback are invoked.
    /// </summary>
    public interface IAtomicAction
    {
        /// <summary>
        /// Rollback the action.
        /// </summary>
        void Rollback();

        /// <summary>
        /// Commit the action.
        /// </summary>
        void Commit();

        /// <summary>
        /// Whether the action can be rolled back.
        /// </summary>
        bool CanRollback { get; }

        /// <summary>
        /// Whether the action can be committed.
        /// </summary>
        bool CanCommit { get; }

        /// <summary>
        /// A text description of the action.
        /// </summary>
        string Description { get; }
    }
}
