/*
 * Forms the folders of the snapshot tree: each folder holds an ordered list of child nodes, and
 * every child is either a snapshot or another folder. Children are added and removed through the
 * internal methods, which skip duplicates and absent nodes. GetSnapshots walks the subtree
 * depth-first to flatten every snapshot in it, and disposing a folder disposes its whole subtree.
 */
using RallaLia.Extensibility.KnowledgeObject.Snapshot;
using RallaLia.PKM.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System;

namespace RallaLia.PKM.Framework.ObjectManagement.SnapshotManagement
{

    /// <summary>
    /// This class represents a collection of ISnapshotBase objects.
    /// The collection is nested, so one instance of this class can
    /// represent a folder or a node in the SnapshotTree.
    /// </summary>
    public class SnapshotFolder : SnapshotBase, ISnapshotFolder
    {
        #region Fields
        private static readonly string DefaultFolderName = "Folder";
        private static readonly string RootFolderName = "Workspace Snapshots";
        private List<ISnapshotBase> m_ChildNodeCollection = new List<ISnapshotBase>(); 
        #endregion // Fields

        #region Properties
        /// <summary>
        /// Returns the live list, so a caller that modifies it directly bypasses the duplicate
        /// check in AddChildNode.
        /// </summary>
        public List<ISnapshotBase> ChildNodeCollection
        {
            get
            {
                return m_ChildNodeCollection;
            }
        } 
        #endregion // Properties

        #region Constructors
        public SnapshotFolder(ISnapshotFolder parentFolder, string name) : base(parentFolder)
        {
            Name = name;
        }
        
        public SnapshotFolder(ISnapshotFolder parentFolder) : this(parentFolder, DefaultFolderName)
        {
        }

        /// <summary>
        /// Root-folder constructor, called by SnapshotManager; the root takes the manager instead
        /// of a parent folder.
        /// </summary>
        internal SnapshotFolder(SnapshotManager manager) : base(manager)
        {
            Name = RootFolderName;
        }
        #endregion // Constructors

        #region Destructors
        public override void Dispose()
        {
            if (m_ChildNodeCollection != null)
            {
                // Disposing a folder child releases its whole subtree; after this the list is
                // null, and the methods guarded by the invariant fail.
                foreach (ISnapshotBase child in m_ChildNodeCollection)
                {
                    child.Dispose();
                }
                m_ChildNodeCollection.Clear();
                m_ChildNodeCollection = null;
            }
            base.Dispose();
        }
        #endregion // Destructors

        #region Public Methods
        public bool TryGetChildWithName(string name, out ISnapshotBase child)
        {
            Precondition.ArgumentNotNull(name, "name");
            Precondition.ArgumentNotEmpty(name, "name");
            Invariant.ObjectNotNull(m_ChildNodeCollection, "m_ChildNodeCollection");
            
            child = null;

            // Only direct children are searched, using case-sensitive string.Equals, and the first
            // match in list order wins; for children "A" and "a", a search for "a" returns the
            // second.
            foreach(ISnapshotBase childIterated in m_ChildNodeCollection)
            {
                if(childIterated.Name.Equals(name))
                {
                    child = childIterated;
                    return true;
                }
            }
            return false;
        }

        internal void AddChildNode(ISnapshotBase childNode)
        {
            Precondition.ArgumentNotNull(childNode, "childNode");
            
            // Contains uses Equals, so adding the same node twice leaves a single entry.
            if(!m_ChildNodeCollection.Contains(childNode))
            {
                m_ChildNodeCollection.Add(childNode);
            }
        }

        internal void RemoveChildNode(ISnapshotBase childNode)
        {
            Precondition.ArgumentNotNull(childNode, "childNode");

            if (m_ChildNodeCollection.Contains(childNode))
            {
                m_ChildNodeCollection.Remove(childNode);
            }
        }
        public ICollection<ISnapshot> GetSnapshots()
        {
            Invariant.ObjectNotNull(m_ChildNodeCollection, "m_ChildNodeCollection");
            List<ISnapshot> allSnapshots = new List<ISnapshot>();

            // The walk is depth-first in list order: children [S1, F{S2, S3}, S4] yield S1, S2,
            // S3, S4. A child that is neither a snapshot nor a SnapshotFolder fails the invariant.
            foreach (ISnapshotBase child in m_ChildNodeCollection)
            {
                if (child is ISnapshot)
                    allSnapshots.Add(child as ISnapshot);
                else
                {
                    SnapshotFolder folder = child as SnapshotFolder;
                    Invariant.ObjectNotNull(folder, "folder");
                    allSnapshots.AddRange(folder.GetSnapshots());
                }
            }
            return allSnapshots;
        } 
        #endregion // Public Methods
    }
}
