using System;
using System.Collections.ObjectModel;

namespace RallaLia.Extensibility.Producer.UndoActions
{
    /// <summary>
    /// Manages undo / redo stacks.
    /// </summary>
    public interface IUndoStack
    {
        /// <summary>
        /// Commit an operation to the stack. This will clear out 
        /// all items currently in the redo stack.
        /// </summary>
        /// <param name="action">the action to commit</param>
        void Commit(IAtomicAction action);

        /// <summary>
        /// UGH! DON'T USE THIS! THIS WILL BE REMOVED VERY QUICKLY
        /// </summary>
        /// <param name="action">the action to push</param>
        void Push(IAtomicAction action);

        /// <summary>
        /// Push the state before an action to the undo manager. This is 
        /// a simpler mechanism for the app to invoke then commit. 
        /// </summary>
        /// <param name="stateData">the data for the state</param>
        void SaveBeforeState(FrameworkActionData stateData);

        /// <summary>
        /// Save the after state to the undo manager. This can conveniently be 
        /// done some time after the before state has been saved.
        /// </summary>
        /// <param name="stateData">the state data</param>
        void SaveAfterState(FrameworkActionData stateData);

        /// <summary>
        /// redo a unit of work
        /// that should be committed to the stack
        /// </summary>
        void Redo();

        /// <summary>
        /// undo a unit of work that should be committed to the stack
        /// </summary>
        void Undo();

        /// <summary>
        /// Redo a number of steps
        /// </summary>
        /// <param name="steps">The number of steps to redo.</param>
        void Redo(int steps);

        /// <summary>
        /// Undo a number of steps
        /// </summary>
        /// <param name="steps">The number of steps to undo.</param>
        void Undo(int steps);

        /// <summary>
        /// Items committed will be cleared
        /// This will wipe out the undo manager's null pointer. But when undo/redo,
        /// it will be referrencing the last null pointer
        /// </summary>
        void Clear();

        /// <summary>
        /// Starts a batch action which needs to be ended with EndBatchAction
        /// </summary>
        /// <param name="description">The user readable description of the batch action</param>
        void StartBatchAction(String description);

        /// <summary>
        /// Ends the batch action which was started with StartBatchAction
        /// </summary>
        void EndBatchAction();

        /// <summary>
        /// Gets the items in the undo stack to display them to the user.
        /// </summary>
        /// <returns>the items in the undo stack</returns>
        ReadOnlyCollection<IAtomicAction> GetUndoStack();

        /// <summary>
        /// Gets the items in the redo stack to display them to the user.
        /// </summary>
        /// <returns>the items in the redo stack</returns>
        ReadOnlyCollection<IAtomicAction> GetRedoStack();

        /// <summary>
        /// Starts the marked undo mode. All actions which should be undoable must
        /// be created with the parameter isMarked as true.
        /// Example:
        /// UndoRedoStack.BeginMarkedMode();
        /// ManipAction = new PartManipAction(partList, true);
        /// UndoRedoStack.EndMarkedMode();
        /// </summary>
        void BeginMarkedMode();

        /// <summary>
        /// Ends the marked undo mode.
        /// </summary>
        void EndMarkedMode();
    }
}
