/*
 * Projects the start-up data manager as an unnamed node whose only dependency is its StartUpState,
 * wrapped in a NamedDependency labelled "Startup Snapshot".
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Configuration;

namespace RallaLia.PKM.Flows.Producer.DependencyManagement.DependencyProjectors
{
    public sealed class StartUpDataManagerDependencyProjector : IDependencyProjector
    {
        #region IDependencyProjector Members

        public Type AcceptedType
        {
            get { return typeof (IStartUpDataManager); }
        }

        public string GetName(object value)
        {
            return null;
        }

        public IEnumerable<object> GetDirectDependencies(object value)
        {
            var startUpDataManager = (IStartUpDataManager) value;

            // The label is fixed text because the start-up state projector returns null from
            // GetName; a null StartUpState is still wrapped, since NamedDependency checks only the
            // name.
            yield return new NamedDependency("Startup Snapshot", startUpDataManager.StartUpState);
        }

        #endregion
    }
}
