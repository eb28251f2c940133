/*
 * Projects the snapshot manager as an unnamed node whose single direct dependency is its
 * RootFolder, the entry into the snapshot folder tree.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Snapshot;

namespace RallaLia.PKM.Flows.Producer.DependencyManagement.DependencyProjectors
{
    public sealed class SnapshotManagerDependencyProjector : IDependencyProjector
    {
        #region IDependencyProjector Members

        public Type AcceptedType
        {
            get { return typeof (ISnapshotManager); }
        }

        public string GetName(object value)
        {
            // Returns null for any input without casting it, so the manager itself carries no
            // name.
            return null;
        }

        public IEnumerable<object> GetDirectDependencies(object value)
        {
            var snapshotManager = (ISnapshotManager) value;

            yield return snapshotManager.RootFolder;
        }

        #endregion
    }
}
