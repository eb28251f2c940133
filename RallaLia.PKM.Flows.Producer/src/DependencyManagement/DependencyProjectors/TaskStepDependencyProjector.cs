/*
 * Describes a task step for dependency tracking: its name is the step's Name, and its direct
 * dependencies are exactly two labelled entries, the start state and then the end state.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Tasks;

namespace RallaLia.PKM.Flows.Producer.DependencyManagement.DependencyProjectors
{
    public sealed class TaskStepDependencyProjector : IDependencyProjector
    {
        // IDependencyProjector Members

        public Type AcceptedType
        {
            get { return typeof(ITaskStep); }
        }

        public string GetName(object value)
        {
            var taskStep = (ITaskStep)value;
            return taskStep.Name;
        }

        public IEnumerable<Object> GetDirectDependencies(Object value)
        {
            // This is an iterator, so a value that is not an ITaskStep fails only when enumeration
            // begins.
            var taskStep = (ITaskStep)value;
            yield return new NamedDependency("Start State", taskStep.StartState);
            yield return new NamedDependency("End State", taskStep.EndState);
        }
    }
}
