using System.Collections.Generic;

namespace RallaLia.Extensibility.KnowledgeObject.Snapshot
{
	/// <summary>
	/// The root folder is the top of the whole snapshot tree.
	/// </summary>
	public interface ISnapshotManager
	{
		ISnapshotFolder RootFolder { get; }

		/// <summary>
		/// Returns all the snapshots contained within the snapshot manager
		/// </summary>
		/// <returns>A collection of snapshots</returns>
		ICollection<ISnapshot> GetAllSnapshots();
		/// <summary>
		/// Tells the manager that the snapshot was deleted.
		/// </summary>
		void NotifyDeletion(ISnapshot snapshot);

		/// <summary>
		/// Returns the snapshot name that matches the specified snapshot ID, otherwise blank.
		/// </summary>
		string GetSnapshotName(string snapshotID);

		/// <summary>
		/// Returns a list of snapshot colllections based on snapshot IDs to snapshot names
		/// </summary>
		/// <returns></returns>
		IDictionary<string, string> GetSnapshotIdsToSnapshotNames();
	}
}
