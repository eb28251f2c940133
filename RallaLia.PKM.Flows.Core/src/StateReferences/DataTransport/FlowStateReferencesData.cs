/*
 * Holds the list of flow state reference records. The list is created once, and callers add to it
 * directly through References, which has no setter.
 */
using System.Collections.Generic;

namespace RallaLia.PKM.Flows.Core.StateReferences.DataTransport
{
    public sealed class FlowStateReferencesData
    {
        private readonly IList<FlowStateReferenceData> m_References =
            new List<FlowStateReferenceData>();

        #region Public

        public IList<FlowStateReferenceData> References
        {
            get { return m_References; }
        }

        #endregion
    }
}
