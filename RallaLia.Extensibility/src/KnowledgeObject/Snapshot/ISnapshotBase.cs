/*
 * Shared by snapshots and folders: name, ID, parent folder and deletion.
 */
using System;

namespace RallaLia.Extensibility.KnowledgeObject.Snapshot
{
	public interface ISnapshotBase : IDisposable
	{
		void Delete();

		string Name { get; set; }
		string ID { get; }
		ISnapshotFolder ParentFolder { get; set; }
	}
}
