/*
 * Extends the flow manager so that several existing flows can be added in one call.
 */
using System.Collections.Generic;

namespace RallaLia.Extensibility.KnowledgeObject.Flows
{
    public interface IAddableFlowManager : IFlowManager, IModifiable
    {
        void Add(IEnumerable<IFlow> flows);
    }
}
