/*
 * Converts in both directions between the transport FlowStateReferencesData and the
 * IFlowStateReferences model. Each record's Id and Visible are copied into a new object of the
 * other kind, in list order. The public Map overloads check for null, create the target container,
 * and pass both lists to private overloads that append to the target list.
 */
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Flows.StateReferences;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Flows.Core.StateReferences.DataTransport
{
    public sealed class FlowStateReferencesDataMapper
    {
        #region Public

        public IFlowStateReferences Map(FlowStateReferencesData flowStateReferencesData)
        {
            Precondition.ArgumentNotNull(flowStateReferencesData, "flowStateReferencesData");

            FlowStateReferences result = new FlowStateReferences();

            // Records are appended as they come, so duplicate Ids pass through unchanged.
            Map(flowStateReferencesData.References, result.References);

            return result;
        }

        private void Map(
            IEnumerable<FlowStateReferenceData> flowStateReferenceDatas,
            IList<IFlowStateReference> flowStateReferences)
        {
            foreach (FlowStateReferenceData flowStateReferenceData in flowStateReferenceDatas)
            {
                IFlowStateReference flowStateReference =
                    new FlowStateReference(flowStateReferenceData.Id, flowStateReferenceData.Visible);

                flowStateReferences.Add(flowStateReference);
            }
        }

        /// <summary>
        /// Inverse of the first Map. A round trip gives new instances with equal Id and Visible
        /// values.
        /// </summary>
        public FlowStateReferencesData Map(IFlowStateReferences flowStateReferences)
        {
            Precondition.ArgumentNotNull(flowStateReferences, "flowStateReferences");

            var result = new FlowStateReferencesData();

            Map(flowStateReferences.References, result.References);

            return result;
        }

        private void Map(
            IEnumerable<IFlowStateReference> flowStateReferences,
            IList<FlowStateReferenceData> flowStateReferenceDatas)
        {
            // Each model reference becomes a fresh immutable data record, so later changes to the
            // model list do not affect the result.
            foreach (IFlowStateReference flowStateReference in flowStateReferences)
            {
                flowStateReferenceDatas.Add(new FlowStateReferenceData(flowStateReference.Id, flowStateReference.Visible));
            }
        }

        #endregion
    }
}
