using System;
using System.Collections.Generic;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.UndoRedo;
using RallaLia.Extensibility.Producer.UndoActions;
using System.Collections.ObjectModel;
using UndoRedoManager = RallaLia.PKM.UndoRedo.UndoRedoManager;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.Undo
{
	class UndoStackWrapper : IUndoStack, IDisposable
	{
		private EventFiringManager	m_EventFiringManager;
		private UndoRedoManager		m_UndoRedoManager;
		private int					m_BatchCallCount;
		private BatchAction m_BatchStartPoint;
		
		public event EventHandler UndoRedoEvent
		{
			// Handlers are attached directly to the manager; after Dispose, adding or removing one
			// throws because the manager reference is null.
			add { m_UndoRedoManager.UndoRedoEvent += value; }
			remove { m_UndoRedoManager.UndoRedoEvent -= value; }
		}

		public UndoStackWrapper(object eventHubKey, string contextId)
		{
			Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");
			Precondition.ArgumentNotNull(contextId, "contextId");
			Precondition.ArgumentNotEmpty(contextId, "contextId");

			m_UndoRedoManager = UndoRedoManager.Instance(contextId);
			m_EventFiringManager = new EventFiringManager(this, eventHubKey);
		}

		#region IDisposable Members

		public void Dispose()
		{
			// Dispose only drops the references; any later call on this wrapper that uses them
			// throws NullReferenceException.
			if (m_EventFiringManager != null)
			{
				m_EventFiringManager = null;
			}
			if ((object) m_UndoRedoManager != null)
			{
				m_UndoRedoManager = null;
			}
		}

		#endregion

		#region IUndoStack methods

		/// <summary>
		/// Commits the specified IAtomicAction execution and pushes the
		/// operation on the undo stack.
		/// </summary>
		/// <param name="action"></param>
		public void Commit(IAtomicAction action)
		{
			Precondition.ArgumentNotNull(action, "action");
			Precondition.Check(action.CanCommit, "Cannot commit the action.");
			// Commit runs before Push, so an action that throws on commit never reaches the stack.
			action.Commit();
			Push(action);
		}

		/// <summary>
		/// Pushes the specified action on the undo stack. The action's Commit method should
		/// have returned successfully before pushing the action on the stack. It's discouraged
		/// to push an action before actually completing it.
		/// </summary>
		/// <param name="action"></param>
		public void Push(IUndoRedoOperation action)
		{
			Precondition.ArgumentNotNull(action, "action");
			m_UndoRedoManager.Push(action);
		}

		/// <summary>
		/// Pushes the specified action on the undo stack. The action's Commit method should
		/// have returned successfully before pushing the action on the stack. It's discouraged
		/// to push an action before actually completing it.
		/// </summary>
		/// <param name="action"></param>
		public void Push(IAtomicAction action)
		{
			Precondition.ArgumentNotNull(action, "action");
			// The manager stores IUndoRedoOperation, so atomic actions go on the stack inside a
			// wrapper.
			UndoRedoOperationWrapper wrapper = new UndoRedoOperationWrapper(action);
			m_UndoRedoManager.Push(wrapper);
		}

		public void SaveBeforeState(FrameworkActionData stateData)
		{
			// The parameters are copied into an array, so later changes to the collection do not
			// change the recorded state; the elements themselves are not copied.
			object[] stateObject = new object[stateData.Parameters.Count];
			stateData.Parameters.CopyTo(stateObject, 0);
			
			m_EventFiringManager.SetUndoBeforeAction((UndoRedoType)stateData.ActionType, 
				new UndoableActionArgs(stateData.Context, stateObject));
		}

		public void SaveAfterState(FrameworkActionData stateData)
		{
			object[] stateObject = new object[stateData.Parameters.Count];
			stateData.Parameters.CopyTo(stateObject, 0);
			
			m_EventFiringManager.SetUndoAfterAction((UndoRedoType)stateData.ActionType,
				new UndoableActionArgs(stateData.Context, stateObject));
		}

		public void Redo()
		{
			m_UndoRedoManager.Redo();
		}

		public void Undo()
		{
			m_UndoRedoManager.Undo();
		}

		public void Redo(int steps)
		{
			m_UndoRedoManager.Redo(steps);
		}

		public void Undo(int steps)
		{
			m_UndoRedoManager.Undo(steps);
		}

		public void Clear()
		{
			// Redo entries are cleared first, then undo entries.
			m_UndoRedoManager.ClearRedo();
			m_UndoRedoManager.ClearUndo();
		}

		#endregion

		#region Methods for batch actions.
		/// <summary>
		/// This should be called to mark a start point at the current position of undo stack for batching.
		/// </summary>
		public void StartBatchAction(string description)
		{
			Precondition.Check(m_BatchCallCount >= 0, "Batch call count is smaller than zero. The start and end method are not paired.");
			
			// Only the outermost Start call creates a start marker; nested calls just raise the
			// count so they join the same batch.
			if (m_BatchCallCount == 0)
			{
				// The start position is taken before the start marker is pushed. Example: 3
				// entries gives position 2; after the marker and two edits the end position is 5,
				// so Steps is 3.
				m_BatchStartPoint = BatchAction.SetStartPoint(m_UndoRedoManager, m_UndoRedoManager.GetUndoStack().Count - 1, description);
				Push(m_BatchStartPoint);
			}
			m_BatchCallCount ++;
		}

		public void EndBatchAction()
		{
			// Decrementing before the check makes an unmatched End fail here instead of closing a
			// batch.
			m_BatchCallCount --;

			Precondition.Check(m_BatchCallCount >= 0, "Batch call count is smaller than zero. The start and end method are not paired.");
			Precondition.ObjectNotNull(m_BatchStartPoint, "m_BatchStartPoint");

			// Only the call that balances the outermost Start closes the batch.
			if (m_BatchCallCount == 0)
			{
				// Taken after the batch's own operations are pushed but before the end marker, so
				// Steps counts the start marker and the inner operations.
				BatchAction endPoint = BatchAction.SetEndPoint(m_BatchStartPoint, m_UndoRedoManager.GetUndoStack().Count - 1);
				Push(endPoint);
				// Cleared so the next outermost Start creates a fresh start point and an End
				// without a Start fails the null check.
				m_BatchStartPoint = null;
			}
		}

		#endregion

		/// <summary>
		/// Returns the Undo stack. The undo stack doesn't contain the UndoRedoOperationWrapper, instead it returns
		/// the an object(if any) wrapped in UndoRedoOperationWrapper.
		/// </summary>
		/// <returns>ReadOnly collection for the undo stack operations.</returns>
		public ReadOnlyCollection<IAtomicAction> GetUndoStack()
		{
			IList<IUndoRedoOperation> undoStack = m_UndoRedoManager.GetUndoStack();
			return UndoRedoArrayToAtomicActionList(undoStack).AsReadOnly();
		}

		/// <summary>
		/// Returns the Redo stack. The redo stack doesn't contain the UndoRedoOperationWrapper, instead it returns
		/// the an object(if any) wrapped in UndoRedoOperationWrapper.
		/// </summary>
		/// <returns>ReadOnly collection for the redo stack operations.</returns>
		public ReadOnlyCollection<IAtomicAction> GetRedoStack()
		{
			IList<IUndoRedoOperation> redoStack = m_UndoRedoManager.GetRedoStack();
			return UndoRedoArrayToAtomicActionList(redoStack).AsReadOnly();
		}

		public void BeginMarkedMode()
		{
			m_UndoRedoManager.BeginMarkedMode();
		}

		public void EndMarkedMode()
		{
			m_UndoRedoManager.EndMarkedMode();
		}

		private List<IAtomicAction> UndoRedoArrayToAtomicActionList(IList<IUndoRedoOperation> operations)
		{
			Precondition.ArgumentNotNull(operations, "operations");

			List<IAtomicAction> actions = new List<IAtomicAction>();
			for (int i = 0; i < operations.Count; i ++)
			{
				IUndoRedoOperation op = operations[i];

				// If we put a UndoRedoOperationWrapper on the stack, it should not be shown outside. 
				// Instead, the object it is wrapping should be shown.
				IAtomicAction tempAction = null;
				if (op is UndoRedoOperationWrapper)
				{
					// Wrappers are unwrapped so callers see the object that was pushed, not the
					// proxy.
					tempAction = ((UndoRedoOperationWrapper) op).GetAtomicAction();
				}
				else if (op is IAtomicAction)
				{
					tempAction = (IAtomicAction)op;
				}
				else
				{
					// A plain undo operation is wrapped so it can be returned as an IAtomicAction.
					tempAction = new UndoRedoOperationWrapper(op);
				}
				
				actions.Add(tempAction); 

				// If we have found a batch action, we need to move i forward by that number of operations.
				if (tempAction is BatchAction)
				{
					// Skips the Steps entries that belong to the batch, so a batch appears as a
					// single entry in the returned list.
					i += ((BatchAction) tempAction).Steps;
				}
			}
			return actions;
		}
	}
}
