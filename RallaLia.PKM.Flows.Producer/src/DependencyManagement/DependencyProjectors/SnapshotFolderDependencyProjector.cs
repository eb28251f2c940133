/*
 * Projects a snapshot folder into its children: GetName reads the folder's Name, and
 * GetDirectDependencies yields each ISnapshotBase in ChildNodeCollection in collection order.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Snapshot;

namespace RallaLia.PKM.Flows.Producer.DependencyManagement.DependencyProjectors
{
    public sealed class SnapshotFolderDependencyProjector : IDependencyProjector
    {
        #region IDependencyProjector Members

        public Type AcceptedType
        {
            get { return typeof (ISnapshotFolder); }
        }

        public string GetName(object value)
        {
            var snapshotFolder = (ISnapshotFolder) value;

            return snapshotFolder.Name;
        }

        public IEnumerable<object> GetDirectDependencies(object value)
        {
            var snapshotFolder = (ISnapshotFolder) value;

            // Each child is yielded as ISnapshotBase, leaving its concrete type to select the next
            // projector; an empty folder yields no dependencies.
            foreach (ISnapshotBase snapshotBase in snapshotFolder.ChildNodeCollection)
            {
                yield return snapshotBase;
            }
        }

        #endregion
    }
}
