using System.Collections.Generic;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.UndoRedo;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.Undo
{
	/// <summary>
	/// This class defines a composite IAtomicAction. We should define a group of actions as an indivisible
	/// atom so that we can just call Commit or Rollback on a BatchAction and all the changes in it will
	/// be committed or rolled back.
	/// </summary>
	class BatchAction : IAtomicAction
	{
		#region private members

		/// <summary>
		/// Start points stay in this static table only until their end point is set, so a key found
		/// here means the batch is still open.
		/// </summary>
		private static Dictionary<BatchAction, int> m_BatchActionPositions = new Dictionary<BatchAction, int>();
		private UndoRedoManager m_UndoManager;
		private bool m_IsStartPoint;
		private bool m_Comitted;
		private int m_Steps;
		private string m_Description;

		#endregion

		#region Public methods

		public static BatchAction SetStartPoint(UndoRedoManager undoManager, int stackPosition, string description)
		{
			Precondition.ArgumentNotNull(undoManager, "undoManager");
			Precondition.ArgumentRange(stackPosition >= 0, "stackPosition");
			Precondition.ArgumentNotNull(description, "description");

			BatchAction startPoint = new BatchAction(undoManager, description, true);
			m_BatchActionPositions.Add(startPoint, stackPosition);
			return startPoint;
		}

		public static BatchAction SetEndPoint(BatchAction startPoint, int stackPosition)
		{
			Precondition.ArgumentNotNull(startPoint, "startPoint");
			Precondition.Check(m_BatchActionPositions.ContainsKey(startPoint), "Unrecognized start point or an end point is already set.");

			int startPointPosition = m_BatchActionPositions[startPoint];
			// Strictly less: a batch spans at least one stack entry, and UndoStackWrapper always
			// pushes the start marker first, which guarantees this.
			Precondition.Check(startPointPosition < stackPosition, "The end point position cannot be before the start point.");

			// Removing the key closes the batch; a second SetEndPoint on the same start point then
			// fails the check above.
			m_BatchActionPositions.Remove(startPoint);
			// Worked example: start recorded at position 4 and end at 9 gives 5 steps, stored on
			// both the start and the end marker.
			int steps = stackPosition - startPointPosition;
			startPoint.Steps = steps;

			return new BatchAction(startPoint.m_UndoManager, startPoint.Description, false) { Steps = steps };
		}
		#endregion

		#region IAtomicAction Members

		public void Commit()
		{
			if (m_IsStartPoint)
			{
				Precondition.Check(CanCommit, "The action is already comitted.");
				// The start point must have been closed by SetEndPoint, or m_Steps is still zero.
				Precondition.Check(!m_BatchActionPositions.ContainsKey(this), "End point for the batch action is not set.");

				// Redoing m_Steps entries replays the operations recorded between the two markers.
				m_UndoManager.Redo(m_Steps); // this calls commit on all the operations in the BatchAction.
			}
		}

		public void Rollback()
		{
			if (!m_IsStartPoint)
			{
				Precondition.Check(CanRollback, "The action is already rolledback");
				// Undoing m_Steps entries reverts the batch's operations together as one step.
				m_UndoManager.Undo(m_Steps);
			}
		}

		public bool CanRollback
		{
			get { return m_Comitted && !m_IsStartPoint; }
		}

		public bool CanCommit
		{
			get { return !m_Comitted && m_IsStartPoint; }
		}

		#endregion

		#region Public properties

		public string Description
		{
			get { return m_Description; }
		}

		#endregion

		#region Private/Internal properties

		public int Steps
		{
			get { return m_Steps; }
			private set { m_Steps = value; }
		}
		#endregion

		#region Private methods

		private BatchAction(UndoRedoManager undoManager, string description, bool isStartPoint)
		{
			Precondition.ArgumentNotNull(undoManager, "undoManager");
			Precondition.ObjectNotNull(description, "description");
			Precondition.ArgumentNotEmpty(description, "description");

			// An end point starts out committed and a start point does not.
			m_Comitted = !isStartPoint;
			m_IsStartPoint = isStartPoint;
			m_Description = description;
			m_UndoManager = undoManager;
		}
		#endregion
	}
}
