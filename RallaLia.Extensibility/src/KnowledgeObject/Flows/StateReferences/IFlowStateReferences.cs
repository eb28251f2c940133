/*
 * Holds a list of flow state references and can clone the whole set.
 */
using System.Collections.Generic;

namespace RallaLia.Extensibility.KnowledgeObject.Flows.StateReferences
{
    public interface IFlowStateReferences
    {
        IList<IFlowStateReference> References { get;}

        IFlowStateReferences Clone();
    }
}
