/*
 * Captures each flow's Id and visibility from a flow manager into FlowStateReferences, and applies
 * such references back onto a manager's flows. Applying looks up each Id with Find, skips Ids that
 * have no flow, sets Visible on found flows, and returns the destination flows that no reference
 * touched.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.KnowledgeObject.Flows.StateReferences;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Flows.Core.StateReferences
{
    public sealed class FlowStateReferencesMapper
    {
        #region Public

        public IFlowStateReferences Map(IFlowManager sourceFlowManager)
        {
            Precondition.ArgumentNotNull(sourceFlowManager, "sourceFlowManager");
            
            var result = new FlowStateReferences();
            IList<IFlowStateReference> references = result.References;

            foreach (IFlow flow in sourceFlowManager.Flows)
            {
                references.Add(new FlowStateReference(flow.Id, flow.Visible));
            }

            return result;
        }

        public IEnumerable<IFlow> Map(IFlowStateReferences sourceFlowStateReferences, IFlowManager destFlowManager)
        {
            Precondition.ArgumentNotNull(sourceFlowStateReferences, "sourceFlowStateReferences");
            Precondition.ArgumentNotNull(destFlowManager, "destFlowManager");

            IList<IFlowStateReference> flowStateReferences = sourceFlowStateReferences.References;
            // Works on a copy, so removing touched flows never alters the manager's own Flows
            // collection.
            var unaffectedFlows = new List<IFlow>(destFlowManager.Flows);

            // Visible references are applied in the first pass and hidden ones in the second. If
            // two references share an Id with different visibility, the hidden pass runs last.
            // Example: [A false, A true] leaves A hidden.
            Map(flowStateReferences, true, destFlowManager, unaffectedFlows);
            Map(flowStateReferences, false, destFlowManager, unaffectedFlows);

            return unaffectedFlows;
        }

        private static void Map(
            IEnumerable<IFlowStateReference> flowStateReferences,
            bool visible,
            IFlowManager destFlowManager,
            ICollection<IFlow> unaffectedFlows)
        {
            foreach (var flowStateReference in flowStateReferences)
            {
                if (flowStateReference.Visible != visible)
                    continue;

                Guid flowGuid = flowStateReference.Id;
                IFlow destFlow = destFlowManager.Find(flowGuid);

                if (destFlow == null)
                    continue;

                Map(flowStateReference, destFlow);

                // Remove drops the first match and does nothing on a later duplicate, so a
                // repeated Id is harmless.
                unaffectedFlows.Remove(destFlow);
            }
        }

        /// <summary>
        /// Only Visible is copied. The flow's other properties are left as they are.
        /// </summary>
        private static void Map(IFlowStateReference sourceFlowStateReference, IFlow destFlow)
        {
            destFlow.Visible = sourceFlowStateReference.Visible;
        }

        #endregion
    }
}
