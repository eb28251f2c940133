/*
 * Refers to a flow by Guid, with a visibility flag; it can be cloned.
 */
using System;

namespace RallaLia.Extensibility.KnowledgeObject.Flows.StateReferences
{
    public interface IFlowStateReference
    {
        Guid Id { get; }
        bool Visible { get;}

        IFlowStateReference Clone();
    }
}
