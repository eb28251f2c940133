using System;

namespace RallaLia.PKM.Framework.UndoRedo
{
    /// <summary>
    /// Base of the operations kept on an <see cref="UndoRedoStack"/>; the stack disposes them when
    /// it is disposed.
    /// </summary>
    public abstract class BaseUndoRedoOperation : IUndoRedoOperation, IDisposable
    {
        public abstract string Description { get; }

        public abstract bool Valid { get; }

        public abstract string StackID { get; }

        public abstract void Undo();

        public abstract void Redo();

        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// An operation that does nothing; carries the stack ID of stack-wide notifications (clear,
    /// marked mode).
    /// </summary>
    public class NullOperation : BaseUndoRedoOperation
    {
        private readonly string m_StackID;

        public NullOperation(string stackID)
        {
            m_StackID = stackID;
        }

        public override string Description
        {
            get { return string.Empty; }
        }

        public override bool Valid
        {
            get { return false; }
        }

        public override string StackID
        {
            get { return m_StackID; }
        }

        public override void Undo()
        {
        }

        public override void Redo()
        {
        }
    }

    /// <summary>
    /// Arguments of <see cref="UndoRedoStack.GUIEvent"/>: which stack changed, the description of
    /// the operation concerned and the kind of change.
    /// </summary>
    public class UndoRedoEventArgs : EventArgs
    {
        private readonly string m_StackID;
        private readonly string m_Description;
        private readonly EventType m_OperationType;

        public UndoRedoEventArgs(string stackID, string description, EventType operationType)
        {
            m_StackID = stackID;
            m_Description = description;
            m_OperationType = operationType;
        }

        public string StackID
        {
            get { return m_StackID; }
        }

        public string Description
        {
            get { return m_Description; }
        }

        public EventType OperationType
        {
            get { return m_OperationType; }
        }
    }
}
