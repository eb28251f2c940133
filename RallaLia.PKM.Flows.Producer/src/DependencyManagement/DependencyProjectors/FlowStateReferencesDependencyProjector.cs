/*
 * Projects a collection of flow state references as a node with no name that depends on each
 * reference it contains.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.KnowledgeObject.Flows.StateReferences;

namespace RallaLia.PKM.Flows.Producer.DependencyManagement.DependencyProjectors {

	public sealed class FlowStateReferencesDependencyProjector : IDependencyProjector {

		public Type AcceptedType {
			get { return typeof(IFlowStateReferences); }
		}

		public string GetName(object value) {
			return null;
		}

		public IEnumerable<object> GetDirectDependencies(object value) {
			var flowStateReferences = (IFlowStateReferences)value;
			// Each reference is handed back as is, so Project needs a registered projector that
			// accepts its type, or it throws.
			foreach (IFlowStateReference flowStateReference in flowStateReferences.References) {
				yield return flowStateReference;
			}
		}
	}
}
