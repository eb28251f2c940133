/*
 * A snapshot folder holding child snapshots and folders, with lookup by name and a listing of its
 * snapshots.
 */
using System;
using System.Collections.Generic;

namespace RallaLia.Extensibility.KnowledgeObject.Snapshot
{
	public interface ISnapshotFolder : ISnapshotBase, IDisposable
	{
		List<ISnapshotBase> ChildNodeCollection { get; }

		bool TryGetChildWithName(string name, out ISnapshotBase child);
		ICollection<ISnapshot> GetSnapshots();
	}
}
