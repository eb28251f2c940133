/*
 * Projects a snapshot: it is named by its Name and depends directly on its KeyFrameData, which is
 * yielded as one object rather than split into its entries.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Snapshot;

namespace RallaLia.PKM.Flows.Producer.DependencyManagement.DependencyProjectors
{
    public sealed class SnapshotDependencyProjector : IDependencyProjector
    {
        #region IDependencyProjector Members

        public Type AcceptedType
        {
            get { return typeof (ISnapshot); }
        }

        public string GetName(object value)
        {
            var snapshot = (ISnapshot) value;
            return snapshot.Name;
        }

        public IEnumerable<object> GetDirectDependencies(object value)
        {
            var snapshot = (ISnapshot) value;
            // When this data is an IKeyFrameDictionary, the key frame dictionary projector expands
            // it into time-labelled dependencies.
            yield return snapshot.KeyFrameData;
        }

        #endregion
    }
}
