/*
 * Mutable list of flow state references, exposed directly through References. Clone builds a new
 * list from each entry's Clone result, so the copy's list can be edited on its own. With
 * FlowStateReference entries, the entries themselves are shared, since that Clone returns itself.
 */
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Flows.StateReferences;

namespace RallaLia.PKM.Flows.Core.StateReferences
{
    public sealed class FlowStateReferences : IFlowStateReferences
    {
        private readonly IList<IFlowStateReference> m_References =
            new List<IFlowStateReference>();

        #region IFlowStateReferences Members

        public IList<IFlowStateReference> References
        {
            get { return m_References; }
        }

        public IFlowStateReferences Clone()
        {
            var clone = new FlowStateReferences();
            IList<IFlowStateReference> cloneReferences = clone.References;

            foreach (IFlowStateReference reference in References)
            {
                cloneReferences.Add(reference.Clone());
            }

            return clone;
        }

        #endregion
    }
}
