/*
 * Projects a flow state reference as a node with no name that depends on the flow it refers to,
 * looked up by its Id through the injected flow manager.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.KnowledgeObject.Flows.StateReferences;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Flows.Producer.DependencyManagement.DependencyProjectors {

	public sealed class FlowStateReferenceDependencyProjector : IDependencyProjector {

		readonly IFlowManager m_FlowManager;

		public FlowStateReferenceDependencyProjector(IFlowManager flowManager) {
			Precondition.ArgumentNotNull(flowManager, "flowManager");
			m_FlowManager = flowManager;
		}

		public Type AcceptedType {
			get { return typeof(IFlowStateReference); }
		}

		public string GetName(object value) {
			return null;
		}

		public IEnumerable<object> GetDirectDependencies(object value) {
			var flowStateReference = (IFlowStateReference)value;
			// A reference that is not visible yields nothing and so gets no edge. If Find returns
			// null, MapDirectDependencies drops that entry as well.
			if (flowStateReference.Visible) {
				yield return m_FlowManager.Find(flowStateReference.Id);
			}
		}
	}
}
