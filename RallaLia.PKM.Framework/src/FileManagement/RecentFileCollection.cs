using System;
using System.Collections;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.FileManagement
{
	/// <summary>
	/// Summary description for RecentFileCollection.
	/// </summary>
	public class RecentFileCollection : IEnumerable
	{
		// Specifies the maximum capacity of the collection.
		private const int MAX_CAPACITY = 11;

		private Queue m_RecentFilesQueue;
		
		public int ItemCount
		{
			get {return m_RecentFilesQueue.Count;}
		}
		
		public RecentFileCollection()
		{
			m_RecentFilesQueue = new Queue(MAX_CAPACITY);
		}

		/// <summary>
		/// Throws if the queue is empty.
		/// </summary>
		public RecentFileItem Dequeue()
		{
			return (RecentFileItem) m_RecentFilesQueue.Dequeue();
		}

		/// <summary>
		/// The queue never exceeds MAX_CAPACITY - 1 = 10 items. When the 11th arrives, the oldest
		/// one at the front is dropped first. Duplicates are not checked, so the same file can
		/// appear twice.
		/// </summary>
		public void Enqueue(RecentFileItem fileItem)
		{
			Precondition.Check(fileItem != null, "RecentFileCollection.Enqueue: fileItem object not valid.");
			
			// If the current item in the collection is more than 10, then dequeue the last one 
			// and clear some space for the top item coming from the toolkit object.
			if (m_RecentFilesQueue.Count == (MAX_CAPACITY - 1))
			{
				m_RecentFilesQueue.Dequeue();
			}
			
			m_RecentFilesQueue.Enqueue(fileItem);

			Postcondition.Check(m_RecentFilesQueue.Contains(fileItem), "RecentFileCollection.Enqueue: item enqueue error.");
		}

		public void Clear()
		{
			// Clear the collection items only, if the collection contains some objects, else just ignore it.
			if (m_RecentFilesQueue.Count > 0)
			{
				m_RecentFilesQueue.Clear();
			}

			Postcondition.Check(m_RecentFilesQueue.Count == 0, "RecentFileCollection.Clear: error in clearing the collection.");
		}

		#region IEnumerable Members

		/// <summary>
		/// Enumerates from oldest to newest.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return m_RecentFilesQueue.GetEnumerator();
		}

		#endregion
	}
}
