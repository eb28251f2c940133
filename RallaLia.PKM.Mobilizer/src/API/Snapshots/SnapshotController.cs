/*
 * Exposes the snapshots of the active configuration to COM clients. SnapshotController fetches the
 * snapshot manager anew through the parent Mobilizer on every call. It hands out
 * SnapshotNodeProperties wrappers, which tell folders from snapshots by a type test. A folder's
 * children are listed as new wrappers, and only nodes that are snapshots get invoked.
 */
using System.Collections;
using System.Runtime.InteropServices;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Snapshot;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Mobilizer.API.Snapshots
{
	/// <summary>
	/// Automation view of the snapshots of the loaded configuration.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class SnapshotController : ISnapshotController
	{
		private readonly Mobilizer m_ParentMobilizer;

		internal SnapshotController(Mobilizer parentMobilizer)
		{
			Precondition.ArgumentNotNull(parentMobilizer, "parentMobilizer");
			m_ParentMobilizer = parentMobilizer;
		}

		/// <summary>
		/// Returns null when the Mobilizer has no context or no active configuration. Every public
		/// member turns that into null or an empty list instead of failing.
		/// </summary>
		private ISnapshotManager SnapshotManager
		{
			get
			{
				IKnowledgeObjectContext context = m_ParentMobilizer.KnowledgeObjectContext;
				if (context == null || context.ActiveConfiguration == null)
				{
					return null;
				}
				return context.ActiveConfiguration.SnapshotManager;
			}
		}

		/// <summary>
		/// The root snapshot folder; null while no configuration is loaded.
		/// </summary>
		public SnapshotNodeProperties RootFolder
		{
			get
			{
				ISnapshotManager manager = SnapshotManager;
				// A new wrapper is built on each read, so two reads give distinct objects.
				return (manager == null || manager.RootFolder == null) ? null : new SnapshotNodeProperties(manager.RootFolder);
			}
		}

		/// <summary>
		/// Every snapshot of the configuration, folders left out.
		/// </summary>
		public ArrayList DisplayableSnapshots
		{
			get
			{
				ArrayList snapshots = new ArrayList();
				ISnapshotManager manager = SnapshotManager;
				if (manager != null)
				{
					foreach (ISnapshot snapshot in manager.GetAllSnapshots())
					{
						snapshots.Add(new SnapshotNodeProperties(snapshot));
					}
				}
				return snapshots;
			}
		}

		/// <summary>
		/// Builds the full list just to count it, so the count is 0 while no configuration is
		/// loaded.
		/// </summary>
		public int DisplayableSnapshotCount
		{
			get { return DisplayableSnapshots.Count; }
		}
	}

	/// <summary>
	/// A snapshot or a snapshot folder. Invoke shows a snapshot; it does nothing for a folder.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class SnapshotNodeProperties
	{
		private readonly ISnapshotBase m_Node;

		internal SnapshotNodeProperties(ISnapshotBase node)
		{
			Precondition.ArgumentNotNull(node, "node");
			m_Node = node;
		}

		public string ID { get { return m_Node.ID; } }

		public string Name { get { return m_Node.Name; } }

		public SnapshotNodeType NodeType
		{
			// Any node that is not an ISnapshotFolder is reported as Snapshot.
			get { return m_Node is ISnapshotFolder ? SnapshotNodeType.Folder : SnapshotNodeType.Snapshot; }
		}

		public ArrayList Children
		{
			get
			{
				// The list stays empty for a node that is not a folder.
				ArrayList children = new ArrayList();
				ISnapshotFolder folder = m_Node as ISnapshotFolder;
				if (folder != null)
				{
					foreach (ISnapshotBase child in folder.ChildNodeCollection)
					{
						children.Add(new SnapshotNodeProperties(child));
					}
				}
				return children;
			}
		}

		public void Invoke()
		{
			// This cast skips folders, and it also skips any other node that is not an ISnapshot.
			ISnapshot snapshot = m_Node as ISnapshot;
			if (snapshot != null)
			{
				snapshot.Invoke();
			}
		}
	}
}
