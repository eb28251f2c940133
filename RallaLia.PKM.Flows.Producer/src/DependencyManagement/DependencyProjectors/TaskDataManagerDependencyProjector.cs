/*
 * Projects the task data manager as an unnamed node whose direct dependencies are the tasks in its
 * Tasks collection, yielded one at a time in collection order.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Tasks;

namespace RallaLia.PKM.Flows.Producer.DependencyManagement.DependencyProjectors
{
    public sealed class TaskDataManagerDependencyProjector : IDependencyProjector
    {
        #region IDependencyProjector Members

        public Type AcceptedType
        {
            get { return typeof (ITaskDataManager); }
        }

        public string GetName(object value)
        {
            return null;
        }

        public IEnumerable<object> GetDirectDependencies(object value)
        {
            var taskDataManager = (ITaskDataManager) value;

            // Tasks is enumerated only when the caller iterates the result, so changes made to it
            // before then are seen; an empty collection yields nothing.
            foreach (ITask task in taskDataManager.Tasks)
            {
                yield return task;
            }
        }

        #endregion
    }
}
