using System;
using System.Collections.Generic;
using RallaLia.PKM.Diagnostics;
using System.Linq;

namespace RallaLia.PKM.Framework.UndoRedo
{
    /// <summary>
    /// Implements the undo/redo stack to store operations.
    /// </summary>
    public class UndoRedoStack
    {
        private const int COUNT = 10;
        private const string ERROR_ARGUMENT = "parameter operation can't be null";

        private int m_Count;

        //removed from the front to store items,for 
        //the limit of the size of the stack
        private LinkedList<IUndoRedoOperation> m_UndoStack;

        //LIFO
        private Stack<IUndoRedoOperation> m_RedoStack;

        //notify the gui of data changes
        private EventHandler m_Event;

        private string m_ID = string.Empty;
        

        #region - temporarily stacks for mark mode -
        
        //LIFO,for mark mode to backup the undo stack.
        private Stack<IUndoRedoOperation> m_BackupUndoStack;
        
        //LIFO,for mark mode to backup the redo stack.
        private Stack<IUndoRedoOperation> m_BackupRedoStack;
        #endregion
        /// <summary>
        /// get an instance of the undo/redo stack
        /// </summary>
        /// <param name="StackID">the identifier of the stack.</param>
        public UndoRedoStack(string StackID) : this(StackID,COUNT)
        {
           
        }
        /// <summary>
        /// Construct a new instance of the UndoRedoStack
        /// </summary>
        /// <param name="StackID">the identifier of the stack.</param>
        /// <param name="count">max size of the stack</param>
        public UndoRedoStack(string StackID,int count) 
        {
            m_ID = StackID;
            // Zero or negative sizes fall back to the default of 10, so the limit is always at
            // least 1.
            m_Count = count <= 0 ? COUNT : count;
            m_UndoStack = new LinkedList<IUndoRedoOperation>();
            m_RedoStack = new Stack<IUndoRedoOperation>(m_Count);
        }
        public event EventHandler GUIEvent
        {
            add { m_Event += value; }
            remove { m_Event -= value; }
        }
        //max size of the stack
        public int Size
        {
            get { return m_Count; }
        }

        public int UndosAvailable
        {
            get { return m_UndoStack.Count; }
        }

        public bool Undoable
        {
            get { return m_UndoStack.Count > 0; }
        }

        public bool Redoable
        {
            get { return m_RedoStack.Count > 0; }
        }
        /// <summary>
        /// Take undo action.
        /// </summary>
        public void Undo()
        {
            if (m_UndoStack.Count > 0)
            {
                IUndoRedoOperation operation = m_UndoStack.Last.Value;
                m_UndoStack.RemoveLast();

                //push it into the redo stack
                m_RedoStack.Push(operation);

                operation.Undo();
                RaiseGuiEvent(operation, EventType.Undo);
            }
        }
        /// <summary>
        /// Take redo action.
        /// </summary>
        public void Redo()
        {
            if (m_RedoStack.Count > 0)
            {
                IUndoRedoOperation operation = m_RedoStack.Pop();
                // No trimming is needed here, because every redo entry came out of the undo list,
                // so the limit cannot be exceeded.
                m_UndoStack.AddLast(operation);

                operation.Redo();
                RaiseGuiEvent(operation, EventType.Redo);
            }
        }

        /// <summary>
        /// Pop the latest item in UndoStack without acting it.
        /// </summary>
        public void PopUndoStackWithoutActing()
        {
            Invariant.Check(m_UndoStack.Count > 0,"Undo stack has not element.");

            // Unlike Undo, this neither moves the entry to the redo stack nor raises an event.
            m_UndoStack.RemoveLast();
        }

        /// <summary>
        /// Push a new item into the stack.
        /// </summary>
        /// <param name="operation"></param>
        public void Push(IUndoRedoOperation operation)
        {
            if (operation == null)
            {
                throw new ArgumentNullException(ERROR_ARGUMENT);
            }

            //check whether to remove the first element
            if (m_UndoStack.Count > 0 && m_UndoStack.Count >= m_Count)
            {
                m_UndoStack.RemoveFirst();
            }

            m_UndoStack.AddLast(operation);    //store to the undo stack
            // A new operation makes the redo history invalid. Listeners receive ClearRedo, if
            // there was anything to clear, before Undoable.
            ClearRedoStack();     //clear redo stack
            RaiseGuiEvent(operation, EventType.Undoable);
        }

        public void ClearUndoStack()
        {
            if (m_UndoStack.Count > 0)
            {
                m_UndoStack.Clear();

                // Clear notifications carry a NullOperation so that listeners still receive this
                // stack's ID.
                RaiseGuiEvent(new NullOperation(m_ID), EventType.ClearUndo);
            }
        }

        public void ClearRedoStack()
        {
            if (m_RedoStack.Count > 0)
            {
                m_RedoStack.Clear();

                RaiseGuiEvent(new NullOperation(m_ID), EventType.ClearRedo);
            }
        }

        public IList<IUndoRedoOperation> GetUndoStack()
        {
            List<IUndoRedoOperation> items = new List<IUndoRedoOperation>(m_UndoStack.Count);

            // The list is returned newest first, so index 0 is the next operation to undo.
            for (LinkedListNode<IUndoRedoOperation> node = m_UndoStack.Last; node != null; node = node.Previous)
            {
                items.Add(node.Value);
            }

            return items;
        }

        public IList<IUndoRedoOperation> GetRedoStack()
        {
            List<IUndoRedoOperation> items = new List<IUndoRedoOperation>(m_RedoStack.Count);

            // Stack enumeration is top first, so index 0 is the next operation to redo.
            foreach (IUndoRedoOperation operation in m_RedoStack)
            {
                items.Add(operation);
            }

            return items;
        }
        /// <summary>
        /// Disposes all the stored operations.
        /// </summary>
        public void Dispose()
        {
            while (m_UndoStack.Count > 0)
            {
                ((m_UndoStack.Last.Value as BaseUndoRedoOperation)).Dispose();
                m_UndoStack.RemoveLast();
            }

            while (m_RedoStack.Count > 0)
            {
                ((m_RedoStack.Pop() as BaseUndoRedoOperation)).Dispose();
            }
        }
        /// <summary>
        /// Enter into mark mode.
        /// </summary>
        public void BeginMarkedMode()
        {
            // Copying a Stack enumerates it top first, so this backup holds the redo entries in
            // reverse. EndMarkedMode copies it once more, which restores the original order. For
            // example, redo top A over B is backed up with B on top and restored with A on top
            // again.
            m_BackupRedoStack = new Stack<IUndoRedoOperation>(m_RedoStack);
            // The linked list enumerates oldest first, so the newest undo entry ends up on top of
            // this backup. EndMarkedMode relies on that when it reverses the backup.
            m_BackupUndoStack = new Stack<IUndoRedoOperation>(m_UndoStack);

            // The live stacks are emptied in place, and only the BeginMarkedMode event is raised,
            // with no ClearUndo or ClearRedo.
            m_RedoStack.Clear();
            m_UndoStack.Clear();

            RaiseGuiEvent(new NullOperation(m_ID), EventType.BeginMarkedMode);
        }

        public void EndMarkedMode()
        {
            // BeginMarkedMode must run first, because the backups are created only there.
            m_RedoStack = new Stack<IUndoRedoOperation>(m_BackupRedoStack);
            // Reverse() yields the backup from bottom to top, oldest first, which rebuilds the
            // list with the newest entry last.
            m_UndoStack = new LinkedList<IUndoRedoOperation>(m_BackupUndoStack.Reverse());

            m_BackupRedoStack.Clear();
            m_BackupUndoStack.Clear();

            RaiseGuiEvent(new NullOperation(m_ID), EventType.EndMarkedMode);
        }
        
        /// <summary>
        /// fire the  GUI event.
        /// </summary>
        /// <param name="operation">the operation whose description is displayed in GUI</param>
        /// <param name="OperationType">the kind of change</param>
        private void RaiseGuiEvent(IUndoRedoOperation operation,EventType OperationType)
        {
            //check whether anybody has hooked the GUI event
            if (m_Event != null)
            {
                // The sender is the stack ID rather than this object, which lets a listener shared
                // by several stacks tell them apart.
                m_Event(operation.StackID,new UndoRedoEventArgs(operation.StackID,operation.Description,OperationType));
            }
        }
    }
}
