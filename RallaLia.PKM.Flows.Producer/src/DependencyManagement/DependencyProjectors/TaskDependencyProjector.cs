/*
 * Describes a task for dependency tracking: its name is the task's Name, and its direct
 * dependencies are its start state followed by each step in list order, each wrapped in a labelled
 * NamedDependency.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Tasks;

namespace RallaLia.PKM.Flows.Producer.DependencyManagement.DependencyProjectors
{
    public sealed class TaskDependencyProjector : IDependencyProjector
    {
        // IDependencyProjector Members

        public Type AcceptedType
        {
            get { return typeof(ITask); }
        }

        public string GetName(object value)
        {
            var task = (ITask)value;
            return task.Name;
        }

        public IEnumerable<Object> GetDirectDependencies(Object value)
        {
            // This is an iterator, so the cast runs only when enumeration starts, not when the
            // method is called.
            var task = (ITask)value;

            yield return new NamedDependency("Start State", task.StartState);

            int stepId = 1;

            foreach (ITaskStep step in task.StepList)
            {
                // The post-increment labels the first step "Step 1", the second "Step 2", and so
                // on.
                yield return new NamedDependency("Step " + stepId++, step);
            }
        }
    }
}
