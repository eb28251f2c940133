/*
 * Projects a flow as a node named after the flow, with no dependencies of its own.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Flows;

namespace RallaLia.PKM.Flows.Producer.DependencyManagement.DependencyProjectors {

	public sealed class FlowDependencyProjector : IDependencyProjector {

		public Type AcceptedType {
			get { return typeof(IFlow); }
		}

		public string GetName(object value) {
			var flow = (IFlow)value;
			return flow.Name;
		}

		public IEnumerable<object> GetDirectDependencies(object value) {
			// A flow node gets no outbound edges from this projector, so a path search cannot go
			// past a flow.
			yield break;
		}
	}
}
