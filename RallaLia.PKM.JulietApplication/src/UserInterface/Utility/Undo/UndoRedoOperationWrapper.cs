/*
 * Lets an object that is either a framework undo-redo operation or an atomic action be used as
 * both. Each member checks the held object's type at call time and forwards to it: Undo and Redo
 * go through Rollback and Commit, which then call Undo/Redo on a framework operation or
 * Rollback/Commit on an atomic action. GetAtomicAction and GetUndoRedoOperation unwrap nested
 * wrappers recursively and fall back to the wrapper itself. A held object of any other type fails
 * an Invariant check.
 */
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.UndoRedo;
using RallaLia.Extensibility.Producer.UndoActions;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.Undo
{
	/// <summary>
	/// This class is a proxy for the Framework.UndoRedo.IUndoRedoOperation and
	/// Extensibility.IAtomicAction interfaces. It will wrap any operation asked to wrap
	/// and also return the wrapped object as either interface, or itself when the wrapped
	/// object does not implement it.
	/// </summary>
	class UndoRedoOperationWrapper : RallaLia.PKM.Framework.UndoRedo.IUndoRedoOperation, RallaLia.Extensibility.Producer.UndoActions.IAtomicAction
	{
		/// <summary>
		/// Prepended by ToString so a wrapped operation can be told apart from a bare one.
		/// </summary>
		private static readonly string WrapperPrefix = "Proxy: ";

		/// <summary>
		/// Set only by the two constructors, each of which checks for null, so it holds one of the
		/// two interface types.
		/// </summary>
		private object m_UndoOperation;

		public UndoRedoOperationWrapper(RallaLia.PKM.Framework.UndoRedo.IUndoRedoOperation undoAction)
		{
			Precondition.ArgumentNotNull(undoAction, "undoAction");
			m_UndoOperation = undoAction;
		}

		public UndoRedoOperationWrapper(IAtomicAction atomicAction)
		{
			Precondition.ArgumentNotNull(atomicAction, "atomicAction");
			m_UndoOperation = atomicAction;
		}

		/// <summary>
		/// Recurses through nested wrappers, so a wrapper around a wrapper around a BatchAction
		/// returns the BatchAction. A wrapped framework-only operation returns this wrapper, so the
		/// result is never null. UndoStackWrapper's stack listing relies on this to keep wrappers
		/// out of view.
		/// </summary>
		public IAtomicAction GetAtomicAction()
		{
			if (WrappedOperation is UndoRedoOperationWrapper)
			{
				return ((UndoRedoOperationWrapper) WrappedOperation).GetAtomicAction();
			}
			else if (WrappedOperation is IAtomicAction)
			{
				return (IAtomicAction) WrappedOperation;
			}
			else
			{
				return this;
			}
		}

		/// <summary>
		/// Mirrors GetAtomicAction for the framework interface; an atomic-only object yields this
		/// wrapper.
		/// </summary>
		public RallaLia.PKM.Framework.UndoRedo.IUndoRedoOperation GetUndoRedoOperation()
		{
			if (WrappedOperation is UndoRedoOperationWrapper)
			{
				return ((UndoRedoOperationWrapper) WrappedOperation).GetUndoRedoOperation();
			}
			else if (WrappedOperation is RallaLia.PKM.Framework.UndoRedo.IUndoRedoOperation)
			{
				return (RallaLia.PKM.Framework.UndoRedo.IUndoRedoOperation) WrappedOperation;
			}
			else
			{
				return this;
			}
		}

		#region IUndoRedoOperation Members

		/// <summary>
		/// The framework's Undo is routed through Rollback, so both interfaces share one dispatch
		/// path.
		/// </summary>
		public void Undo()
		{
			Rollback();
		}

		public void Redo()
		{
			Commit();
		}

		public string Description
		{
			get 
			{
				// A nested wrapper implements both interfaces, but either branch forwards to the
				// same inner Description.
				if (m_UndoOperation is IAtomicAction)
				{
					return ((IAtomicAction) m_UndoOperation).Description;
				}
				else if (m_UndoOperation is RallaLia.PKM.Framework.UndoRedo.IUndoRedoOperation)
				{
					return ((RallaLia.PKM.Framework.UndoRedo.IUndoRedoOperation) m_UndoOperation).Description;
				}
				else
				{
					Invariant.Check(false, "Invalid undo type in the proxy.");
					return null;
				}
			}
		}

		public bool Valid
		{
			get 
			{
				if (m_UndoOperation is IAtomicAction)
				{
					// An atomic action counts as valid if it can move in either direction. For a
					// BatchAction, an uncommitted start point is valid through CanCommit, and a
					// committed end point through CanRollback.
					return ((IAtomicAction) m_UndoOperation).CanCommit | ((IAtomicAction) m_UndoOperation).CanRollback;
				}
				else if (m_UndoOperation is RallaLia.PKM.Framework.UndoRedo.IUndoRedoOperation)
				{
					return ((RallaLia.PKM.Framework.UndoRedo.IUndoRedoOperation) m_UndoOperation).Valid;
				}
				else
				{
					Invariant.Check(false, "Invalid undo type in the proxy.");
					return false;
				}
			}
		}

		public string StackID
		{
			get 
			{
				if (m_UndoOperation is RallaLia.PKM.Framework.UndoRedo.IUndoRedoOperation)
				{
					return ((RallaLia.PKM.Framework.UndoRedo.IUndoRedoOperation) m_UndoOperation).StackID;
				}
				else if (m_UndoOperation is IAtomicAction)
				{
					// Atomic actions carry no stack identifier, so an empty string is returned
					// instead of failing.
					return string.Empty;
				}
				else
				{
					Invariant.Check(false, "Invalid undo type in the proxy.");
					return null;
				}
			}
		}

		#endregion

		#region IAtomicAction Members

		public void Commit()
		{
			// The framework interface is tested first here, unlike the getters; only a nested
			// wrapper matches both, and it forwards either way.
			if (m_UndoOperation is RallaLia.PKM.Framework.UndoRedo.IUndoRedoOperation)
			{
				((RallaLia.PKM.Framework.UndoRedo.IUndoRedoOperation) m_UndoOperation).Redo();
			}
			else if (m_UndoOperation is IAtomicAction)
			{
				((IAtomicAction) m_UndoOperation).Commit();
			}
			else
			{
				Invariant.Check(false, "Invalid undo type in the proxy.");
			}
		}

		public void Rollback()
		{
			if (m_UndoOperation is RallaLia.PKM.Framework.UndoRedo.IUndoRedoOperation)
			{
				((RallaLia.PKM.Framework.UndoRedo.IUndoRedoOperation) m_UndoOperation).Undo();
			}
			else if (m_UndoOperation is IAtomicAction)
			{
				((IAtomicAction) m_UndoOperation).Rollback();
			}
			else
			{
				Invariant.Check(false, "Invalid undo type in the proxy.");
			}
		}

		public bool CanRollback
		{
			get 
			{ 
				if (m_UndoOperation is IAtomicAction)
				{
					return ((IAtomicAction) m_UndoOperation).CanRollback;
				}
				else if (m_UndoOperation is RallaLia.PKM.Framework.UndoRedo.IUndoRedoOperation)
				{
					// A framework operation exposes no direction-specific check, so its Valid flag
					// answers both CanRollback and CanCommit.
					return ((RallaLia.PKM.Framework.UndoRedo.IUndoRedoOperation) m_UndoOperation).Valid;
				}
				else
				{
					Invariant.Check(false, "Invalid undo type in the proxy.");
					return false;
				}
			}
		}

		public bool CanCommit
		{
			get 
			{ 
				if (m_UndoOperation is IAtomicAction)
				{
					return ((IAtomicAction) m_UndoOperation).CanCommit;
				}
				else if (m_UndoOperation is RallaLia.PKM.Framework.UndoRedo.IUndoRedoOperation)
				{
					return ((RallaLia.PKM.Framework.UndoRedo.IUndoRedoOperation) m_UndoOperation).Valid;
				}
				else
				{
					Invariant.Check(false, "Invalid undo type in the proxy.");
					return false;
				}
			}
		}

		#endregion

		public override string ToString()
		{
			return WrapperPrefix + m_UndoOperation.ToString();
		}

		public object WrappedOperation
		{
			get { return m_UndoOperation; }
		}
	}
}
