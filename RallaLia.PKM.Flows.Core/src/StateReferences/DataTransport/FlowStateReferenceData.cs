/*
 * Immutable transport record of a flow's Guid and visibility. The binary and XML parsers and
 * writers read and write this form.
 */
using System;

namespace RallaLia.PKM.Flows.Core.StateReferences.DataTransport
{
    public sealed class FlowStateReferenceData
    {
        private readonly Guid m_Id;
        private readonly bool m_Visible;

        public FlowStateReferenceData(Guid id, bool visible)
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
    }
}
