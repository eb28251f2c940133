/*
 * Immutable model record of a flow's Id and visibility. Clone returns this same instance, which is
 * enough because neither field can change after construction.
 */
using System;
using RallaLia.Extensibility.KnowledgeObject.Flows.StateReferences;

namespace RallaLia.PKM.Flows.Core.StateReferences
{
    public sealed class FlowStateReference : IFlowStateReference
    {
        private readonly Guid m_Id;

        private readonly bool m_Visible;

        public FlowStateReference(Guid id, bool visible)
        {
            m_Id = id;
            m_Visible = visible;
        }

        public Guid Id
        {
            get { return m_Id; }
        }

        public bool Visible
        {
            get { return m_Visible; }
        }

        public IFlowStateReference Clone()
        {
            return this;
        }
    }
}
