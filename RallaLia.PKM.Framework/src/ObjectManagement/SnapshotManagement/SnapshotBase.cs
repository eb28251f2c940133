/*
 * Base for snapshot items, both snapshots and folders. It keeps each item's parent link in step
 * with that folder's child list and holds the snapshot manager used for deletion notices. Each
 * instance gets a new GUID string ID, which callers may overwrite. Delete detaches the item and
 * notifies the manager.
 */
using System;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Snapshot;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.Utility;

namespace RallaLia.PKM.Framework.ObjectManagement.SnapshotManagement
{
    public abstract class SnapshotBase: ISnapshotBase, IDisposable
    {
		private string m_Name;
		private ISnapshotFolder m_ParentFolder;
		private string m_id = string.Empty;
		private ISnapshotManager m_SnapshotManager = null;

		/// <summary>
		/// ID is used to universally distinguish a snapshot from other snapshots, whether the
		/// are in the same or different snapshot managers/snapshot caches.
		/// </summary>
		public string ID
		{
			get { return m_id; }
			set { m_id = value; }
		}

		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}
		
		public ISnapshotFolder ParentFolder
		{
			get { return m_ParentFolder; }
			set
			{
				// Moves the item: it is removed from the old folder's children and added to the
				// new one. Assigning the same folder does nothing and null only detaches, and a
				// non-SnapshotFolder parent makes the cast throw.
				if(m_ParentFolder != value)
				{
					if(m_ParentFolder != null)
					{
						// Remove this snapshot from its current parent.
						((SnapshotFolder)(m_ParentFolder)).RemoveChildNode(this);
					}

					// Reset this snapshot's parent.
					m_ParentFolder = value;

					if(m_ParentFolder != null)
					{
						// Set the parent to include this snapshot.
						((SnapshotFolder)(m_ParentFolder)).AddChildNode(this);
					}
				}
			}
		}

		/// <summary>
		/// Only drops references; the item stays in its parent folder's child list.
		/// </summary>
		public virtual void Dispose()
		{
			m_ParentFolder = null;
			m_SnapshotManager = null;
		}

		/// <summary>
		/// Joins the folder's child list and takes the folder's manager.
		/// </summary>
		protected SnapshotBase(ISnapshotFolder parentFolder)
		{
			Precondition.ArgumentNotNull(parentFolder, @"parentFolder");
			m_ParentFolder = parentFolder;
			((SnapshotFolder)(m_ParentFolder)).AddChildNode(this);

			m_SnapshotManager = ((SnapshotFolder)parentFolder).Manager;
			m_id = Guid.NewGuid().ToString();
		}

		/// <summary>
		/// Builds an item with no parent; Delete requires a parent, so it fails for such an item.
		/// </summary>
		protected SnapshotBase(ISnapshotManager manager)
		{
			Precondition.ArgumentNotNull(manager, @"manager");
			m_SnapshotManager = manager;
			m_id = Guid.NewGuid().ToString();
		}

		internal ISnapshotManager Manager 
		{
			get{ return m_SnapshotManager; }
		}

		public void Delete()
		{
			Precondition.ObjectNotNull(m_ParentFolder, @"m_ParentFolder");
			Precondition.ObjectNotNull(m_SnapshotManager, @"m_ParentFolder");

			((SnapshotFolder)(m_ParentFolder)).RemoveChildNode(this);
			m_ParentFolder = null;

			// A snapshot reports itself, while a folder reports each snapshot GetSnapshots returns
			// and never itself.
			if(this is ISnapshot)
			{
				m_SnapshotManager.NotifyDeletion((ISnapshot)(this));
			}
			else if(this is ISnapshotFolder)
			{
				System.Collections.Generic.ICollection<ISnapshot> dependents = ((ISnapshotFolder)(this)).GetSnapshots();

				foreach(ISnapshot dependentSnapshot in dependents)
				{
					m_SnapshotManager.NotifyDeletion(dependentSnapshot);
				}
			}
		}
    }
}
