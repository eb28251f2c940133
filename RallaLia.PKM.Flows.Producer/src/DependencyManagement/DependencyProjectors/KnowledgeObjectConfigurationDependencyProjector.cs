/*
 * Projects a knowledge object configuration onto its managers, yielding the task data, animation,
 * start-up data and snapshot managers in that fixed order as its direct dependencies; GetName
 * returns the configuration's Name.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Flows.Producer.DependencyManagement.DependencyProjectors
{
    public sealed class KnowledgeObjectConfigurationDependencyProjector : IDependencyProjector
    {
        #region IDependencyProjector Members

        public Type AcceptedType
        {
            get { return typeof (IKnowledgeObjectConfiguration); }
        }

        public string GetName(object value)
        {
            var knowldedgeObjectConfiguration = (IKnowledgeObjectConfiguration) value;
            return knowldedgeObjectConfiguration.Name;
        }

        public IEnumerable<object> GetDirectDependencies(object value)
        {
            // Because the method is an iterator, this cast runs only when enumeration starts, so a
            // value of the wrong type fails at the first MoveNext rather than at the call.
            var knowldedgeObjectConfiguration = (IKnowledgeObjectConfiguration) value;

            // Managers are yielded as they are, with no null check.
            yield return knowldedgeObjectConfiguration.TaskDataManager;
            yield return knowldedgeObjectConfiguration.AnimationManager;
            yield return knowldedgeObjectConfiguration.StartUpDataManager;
            yield return knowldedgeObjectConfiguration.SnapshotManager;
        }

        #endregion
    }
}
