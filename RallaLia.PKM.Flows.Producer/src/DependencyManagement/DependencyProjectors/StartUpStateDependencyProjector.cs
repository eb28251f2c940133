/*
 * Projects a start-up state as an unnamed node whose direct dependency is its FlowStateReferences,
 * yielded as one object in the same way key frames expose theirs.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Flows.Producer.DependencyManagement.DependencyProjectors
{
    public sealed class StartUpStateDependencyProjector : IDependencyProjector
    {
        #region IDependencyProjector Members

        public Type AcceptedType
        {
            get { return typeof (IStartUpState); }
        }

        public string GetName(object value)
        {
            // No name is read from the state; the start-up data manager projector supplies the
            // label through NamedDependency.
            return null;
        }

        public IEnumerable<object> GetDirectDependencies(object value)
        {
            var startUpState = (IStartUpState) value;

            yield return startUpState.FlowStateReferences;
        }

        #endregion
    }
}
